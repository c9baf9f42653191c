/*
 * Wall data exported as parameters: integer thickness, separate top and bottom elevations at the
 * start and end points, and three rebar description strings.
 */
namespace ZenbeZa.GModel.Structure
{
    public class GWallElement : GFCStructureElement
    {
        public GWallElement()
        {
            // The three bar strings start empty rather than null, so an unassigned value is
            // exported as an empty parameter. The type code set here is 0.
            ElementTypeID = 0;
            HoriDistributionBar = "";
            VertDistributionBar = "";
            TieBar = "";
        }
        [G(ExportType.Parameter)]
        public int Thickness { get; set; }
        [G(ExportType.Parameter)]
        public double StartPtTopElev { get; set; }
        [G(ExportType.Parameter)]
        public double StartPtBottomElev { get; set; }
        [G(ExportType.Parameter)]
        public double EndPtTopElev { get; set; }
        [G(ExportType.Parameter)]
        public double EndPtBottomElev { get; set; }
        /// <summary>
        /// 墙的横向分布钢筋信息
        /// </summary>
        [G(ExportType.Parameter)]
        public string HoriDistributionBar { get; set; }
        /// <summary>
        /// 墙的竖向分布钢筋信息
        /// </summary>
        [G(ExportType.Parameter)]
        public string VertDistributionBar { get; set; }
        /// <summary>
        /// 墙的拉接筋信息
        /// </summary>
        [G(ExportType.Parameter)]
        public string TieBar { get; set; }

    }
}
