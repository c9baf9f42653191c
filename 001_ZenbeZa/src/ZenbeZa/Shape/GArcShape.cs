/*
 * Arc shape whose text form casts its location to an arc, so Location must hold a GArc2D. The
 * radius is written with one decimal.
 */
using ZenbeZa.Geometry;

namespace ZenbeZa.Shape
{
    /// <summary>
    /// 弧线图形，文本为"起点x,y;终点x,y;半径;弧类型"
    /// </summary>
    public class GArcShape : GCurveShape
    {
        public override string ToString()
        {
            GArc2D arc = (GArc2D)Location;
            return PointShape2D.ToString(arc.StarPoint) + ";" + PointShape2D.ToString(arc.EndPoint) + ";" + arc.Radius.ToString("F1") + ";" + arc.ArcType;
        }
    }
}
