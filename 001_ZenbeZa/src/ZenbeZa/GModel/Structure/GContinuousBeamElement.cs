/*
 * Coupling beam record whose element type ID is fixed in its constructor. It carries section size,
 * start and end top elevations, and top, bottom, side and stirrup bar texts as export parameters.
 */
namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 连梁构件，构件类型ID为17；截面尺寸为毫米，标高为米
    /// </summary>
    public class GContinuousBeamElement : GFCStructureElement
    {
        public GContinuousBeamElement()
        {
            // Unlike GBeamElement there is no span list, so the whole beam shares one section and
            // one set of bar texts.
            ElementTypeID = 17;
        }

        [G(ExportType.Parameter)]
        public int SectionWidth { get; set; }

        [G(ExportType.Parameter)]
        public int SectionHeight { get; set; }

        [G(ExportType.Parameter)]
        public double StartPtTopElev { get; set; }

        [G(ExportType.Parameter)]
        public double EndPtTopElev { get; set; }

        [G(ExportType.Parameter)]
        public string TopHoriBar { get; set; }

        [G(ExportType.Parameter)]
        public string BottomHoriBar { get; set; }

        [G(ExportType.Parameter)]
        public string SideBar { get; set; }

        [G(ExportType.Parameter)]
        public string HoopBar { get; set; }
    }
}
