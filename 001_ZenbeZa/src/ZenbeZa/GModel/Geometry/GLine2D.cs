/*
 * Straight 2D curve whose constructor fills the start and end points inherited from GCurve.
 */
using ZenbeZa.Geometry;

namespace ZenbeZa.GModel.Geometry
{
    public class GLine2D : GCurve
    {
        public GLine2D()
        {
        }

        public GLine2D(Point2D spt,Point2D ept)
        {
            this.StarPoint = spt;
            this.EndPoint = ept;
        }
    }
}
