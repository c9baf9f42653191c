/*
 * Drawing object for a column, built from its Revit element ID, holding an insertion point shape,
 * a rotation angle and a mirror flag.
 */
using ZenbeZa.Shape;

namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 柱图元：插入点（毫米）、转角（弧度）、是否镜像
    /// </summary>
    public class GColumnEdo : GElementDrawObject
    {
        public GColumnEdo(int revitID)
            : base(revitID)
        {
        }

        [G(ExportType.Shape)]
        public PointShape2D InsertPt { get; set; }

        [G(ExportType.Parameter)]
        public double Angle { get; set; }

        [G(ExportType.Parameter)]
        public bool IsMirror { get; set; }
    }
}
