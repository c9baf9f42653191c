/*
 * Drawable wall data for an integer id: a curve exported as shape plus an axis offset exported as
 * a parameter.
 */
using ZenbeZa.Shape;

namespace ZenbeZa.GModel.Structure
{
    public class GWallEdo:GElementDrawObject
    {
        public GWallEdo(int revitID)
            : base(revitID)
        {
        }
        [G(ExportType.Parameter)]
        public double AxisOffset { get; set; }
        [G(ExportType.Shape)]
        public GCurveShape Line { get; set; }

    }
}
