/*
 * Slab data exported as parameters (integer thickness and top elevation), tagged with
 * ElementTypeID 19 when constructed.
 */
namespace ZenbeZa.GModel.Structure
{
    public class GSlabElement : GFCStructureElement
    {
        public GSlabElement()
        {
            ElementTypeID = 19;
        }
        [G(ExportType.Parameter)]
        public int Thickness { get; set; }
        [G(ExportType.Parameter)]
        public double TopElev { get; set; }
    }
}
