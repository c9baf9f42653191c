/*
 * Straight line shape whose text joins its location's start and end points, each written with one
 * decimal.
 */
namespace ZenbeZa.Shape
{
    /// <summary>
    /// 直线图形，文本为"起点x,y;终点x,y"
    /// </summary>
    public class GLineShape : GCurveShape
    {
        public override string ToString()
        {
            return PointShape2D.ToString(Location.StarPoint) + ";" + PointShape2D.ToString(Location.EndPoint);
        }
    }
}
