/*
 * Column component record with a fixed element type ID. It carries column type, joint-core
 * stirrups, top and bottom elevations, section kind and size, the section outline polygon and the
 * section rebar set as export parameters.
 */
using ZenbeZa.Shape;
using ZenbeZa.Structure;

namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 柱构件，构件类型ID为25；标高为米，截面尺寸为毫米（圆柱的宽度为半径）
    /// </summary>
    public class GColumnElement : GFCStructureElement
    {
        public GColumnElement()
        {
            // Assigned here so a new column reports type 25 without the caller setting it. The
            // outline and rebar set stay null until assigned.
            ElementTypeID = 25;
        }

        [G(ExportType.Parameter)]
        public GCType Type { get; set; }

        /// <summary>
        /// 节点核心区箍筋
        /// </summary>
        [G(ExportType.Parameter)]
        public string NodeHoopBar { get; set; }

        [G(ExportType.Parameter)]
        public double TopElev { get; set; }

        [G(ExportType.Parameter)]
        public double BottomElev { get; set; }

        [G(ExportType.Parameter)]
        public ProfileType SectionType { get; set; }

        [G(ExportType.Parameter)]
        public int SectionWidth { get; set; }

        [G(ExportType.Parameter)]
        public int SectionHeight { get; set; }

        /// <summary>
        /// 截面轮廓，相对截面中心
        /// </summary>
        [G(ExportType.Parameter)]
        public Polygon2D SectionInfo { get; set; }

        /// <summary>
        /// 截面钢筋
        /// </summary>
        [G(ExportType.Parameter)]
        public GRebarSet BarSectionInfo { get; set; }
    }
}
