/*
 * Drawable slab data tied to the integer id passed to its base: a polygon outline exported as
 * shape and a slope string exported as a parameter.
 */
using ZenbeZa.Shape;

namespace ZenbeZa.GModel.Structure
{
    public class GSlabEdo : GElementDrawObject
    {
        public GSlabEdo(int revitID)
            : base(revitID)
        {
        }
        [G(ExportType.Shape)]
        public Polygon2DForCurve Poly
        {
            get;
            set;
        }
        [G(ExportType.Parameter)]
        public string SlopeInfo
        {
            get;
            set;
        }
    }
}
