/*
 * Drawable wall-opening data for an integer id, holding a single curve exported as shape.
 */
using ZenbeZa.Shape;

namespace ZenbeZa.GModel.Structure
{
    public class GWallOpeningEdo : GElementDrawObject
    {
        public GWallOpeningEdo(int revitID)
            : base( revitID)
        {

        }
        [G(ExportType.Shape)]
        public GCurveShape Line { get; set; }
    }
}
