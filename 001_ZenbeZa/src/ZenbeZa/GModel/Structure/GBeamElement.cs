/*
 * Beam component record that fixes its element type ID when constructed. It carries beam type,
 * section size, end elevations, the span list and the centralised rebar texts as export
 * parameters.
 */
namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 梁构件（一个梁单元），构件类型ID为15；截面尺寸为毫米，标高为米
    /// </summary>
    public class GBeamElement : GFCStructureElement
    {
        public GBeamElement()
        {
            // Set here so a new beam reports type 15 without the caller setting it.
            ElementTypeID = 15;
        }

        [G(ExportType.Parameter)]
        public BeamType GARTADORType { get; set; }

        [G(ExportType.Parameter)]
        public int SectionWidth_JZBZ { get; set; }

        [G(ExportType.Parameter)]
        public int SectionHeight_JZBZ { get; set; }

        [G(ExportType.Parameter)]
        public double StartPtTopElev { get; set; }

        [G(ExportType.Parameter)]
        public double EndPtTopElev { get; set; }

        /// <summary>
        /// 各跨，首个为支座信息
        /// </summary>
        [G(ExportType.Parameter)]
        public GPropertySet BeamSpans { get; set; }

        /// <summary>
        /// This count is stored separately and is not computed from BeamSpans, so whoever fills
        /// them must keep the two consistent.
        /// </summary>
        [G(ExportType.Parameter)]
        public int SpanCount { get; set; }

        /// <summary>
        /// 集中标注：上部通长筋、下部通长筋、侧面钢筋、箍筋
        /// </summary>
        [G(ExportType.Parameter)]
        public string TopThroughBar { get; set; }

        [G(ExportType.Parameter)]
        public string BottomThroughBar { get; set; }

        [G(ExportType.Parameter)]
        public string SideBar { get; set; }

        [G(ExportType.Parameter)]
        public string HoopBar { get; set; }
    }
}
