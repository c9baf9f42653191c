/*
 * Base curve holding just a 2D start point, named StarPoint, and an end point; GLine2D and GArc2D
 * derive from it.
 */
using ZenbeZa.GModel.Geometry;

namespace ZenbeZa.Geometry
{
    public class GCurve
    {
        /// <summary>
        /// 起点
        /// </summary>
        public Point2D StarPoint
        {
            get;
            set;
        }

        /// <summary>
        ///终点
        /// </summary>
        public Point2D EndPoint
        {
            get;
            set;
        }
    }
}
