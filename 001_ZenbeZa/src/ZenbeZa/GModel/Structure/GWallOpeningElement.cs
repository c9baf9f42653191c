/*
 * Wall-opening data tagged with ElementTypeID 7 when constructed. Width, height and height above
 * floor are all integers exported as parameters.
 */
namespace ZenbeZa.GModel.Structure
{
    public class GWallOpeningElement : GFCStructureElement
    {
        public GWallOpeningElement()
        {
            ElementTypeID = 7;
        }
        [G(ExportType.Parameter)]
        public int OpeningWidth { get; set; }
        [G(ExportType.Parameter)]
        public int OpeningHeight { get; set; }

        [G(ExportType.Parameter)]
        public int AboveFloorHeight { get; set; }

    }
}
