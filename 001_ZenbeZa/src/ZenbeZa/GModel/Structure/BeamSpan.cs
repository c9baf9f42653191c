/*
 * One span of a beam as an exportable property. It holds the span number, support type and
 * positions, section size, start and end top elevations, and in-place rebar texts, each written as
 * an attribute.
 */
namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 梁的一跨：跨号、支座、截面（毫米）、顶标高（米）及原位标注
    /// </summary>
    public class BeamSpan : GProperty
    {
        public BeamSpan()
        {
            // Numeric fields start at their type's MinValue to mark them as not set, so a real 0
            // can still be told apart from an unset value. Code reading them must check for
            // MinValue first. The six bar strings are not initialised and stay null until
            // assigned.
            ID = int.MinValue;
            SptType = int.MinValue;
            SptLeft = double.MinValue;
            SptRight = double.MinValue;
            SptParam = double.MinValue;
            SectionWidth = int.MinValue;
            SectionHeight = int.MinValue;
            StartPtTopElev = double.MinValue;
            EndPtTopElev = double.MinValue;
        }

        [G(ExportType.Attribute)]
        public int ID { get; set; }

        [G(ExportType.Attribute)]
        public int SptType { get; set; }

        [G(ExportType.Attribute)]
        public double SptLeft { get; set; }

        [G(ExportType.Attribute)]
        public double SptRight { get; set; }

        [G(ExportType.Attribute)]
        public double SptParam { get; set; }

        [G(ExportType.Attribute)]
        public int SectionWidth { get; set; }

        [G(ExportType.Attribute)]
        public int SectionHeight { get; set; }

        [G(ExportType.Attribute)]
        public double StartPtTopElev { get; set; }

        [G(ExportType.Attribute)]
        public double EndPtTopElev { get; set; }

        [G(ExportType.Attribute)]
        public string SideBar { get; set; }

        [G(ExportType.Attribute)]
        public string LeftPileBar { get; set; }

        [G(ExportType.Attribute)]
        public string RightPileBar { get; set; }

        [G(ExportType.Attribute)]
        public string SpanBar { get; set; }

        [G(ExportType.Attribute)]
        public string HoopBar { get; set; }

        [G(ExportType.Attribute)]
        public string BottomBar { get; set; }
    }
}
