/*
 * Static lookup from each check kind to a short item name and a longer description, used to label
 * model check results. Both methods index one table, taking element 0 for the name and element 1
 * for the description.
 */
using System.Collections.Generic;

namespace ModelCheck
{
    /// <summary>
    /// 检查种类的名称（检查项）和说明
    /// </summary>
    public static class CheckKindUtil
    {
        /// <summary>
        /// Every entry holds two strings, name first, then description. A kind missing from this
        /// table makes both lookups throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<CheckKind, string[]> m_Texts = new Dictionary<CheckKind, string[]>
        {
            { CheckKind.SameKindInside, new[] { "同类构件包含", "同类构件位置重合或一个在另一个之内" } },
            { CheckKind.SameKindIntersects, new[] { "同类构件相交", "同类构件部分重叠" } },
            { CheckKind.CenterLineNotCross, new[] { "中心线不相交", "构件中心线没有相交" } },
            { CheckKind.NotSplitAsFloor, new[] { "未按楼层拆分", "构件跨越楼层没有拆分" } },
            { CheckKind.OpenningAndHost, new[] { "洞口与主体", "门窗洞口没有所在的墙或板" } },
            { CheckKind.SurfaceAndStructureLayer, new[] { "面层与结构层", "墙面、天棚等面层没有所附的墙或板" } },
            { CheckKind.SumpAndFoundation, new[] { "集水坑与基础", "集水坑没有所在的基础" } },
            { CheckKind.SectionDisplace, new[] { "截面偏移", "构件截面偏离定位线" } },
            { CheckKind.SizeCheck, new[] { "尺寸检查", "构件尺寸不合理" } },
            { CheckKind.SolidException, new[] { "实体异常", "构件几何实体异常" } },
            { CheckKind.ContinuousBeamException, new[] { "连梁异常", "连梁与墙的关系异常" } },
            { CheckKind.BeamAndOpenningOverlay, new[] { "梁与洞口重叠", "梁与门窗洞口重叠" } },
            { CheckKind.BoundaryRange, new[] { "尺寸超限", "门窗宽度或高度超过100000mm" } },
            { CheckKind.WallMaterialIsNull, new[] { "墙结构材质为空", "墙的结构层没有材质" } },
            { CheckKind.ConnectorLost, new[] { "管件丢失", "管件所连的管道不相交" } },
            { CheckKind.PipeOverlay, new[] { "管道重叠", "同类管道重叠" } },
            { CheckKind.ConnectorNotLink, new[] { "设备未连接", "设备的连接点没有连接管线" } },
            { CheckKind.ConnectorAndHost, new[] { "附件无主体", "管道附件没有所在的管道" } },
            { CheckKind.ConnectorInfoLost, new[] { "附件属性缺失", "管道附件缺少公称直径" } },
            { CheckKind.Others, new[] { "其他", "其他问题" } }
        };

        public static string ToString(CheckKind kind)
        {
            return m_Texts[kind][0];
        }

        public static string ToDescript(CheckKind kind)
        {
            // For example, CheckKind.Others yields its description here and its short name from
            // ToString.
            return m_Texts[kind][1];
        }
    }
}
