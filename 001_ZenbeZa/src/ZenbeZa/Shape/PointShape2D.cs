/*
 * 2D point shape whose static text helper is shared with the line, arc and polygon shapes.
 */
using ZenbeZa.GModel;
using ZenbeZa.GModel.Geometry;

namespace ZenbeZa.Shape
{
    /// <summary>
    /// 二维点图形，文本为"x,y"（毫米）
    /// </summary>
    public class PointShape2D : GProperty
    {
        public Point2D Location { get; set; }

        public override string ToString()
        {
            return ToString(Location);
        }

        internal static string ToString(Point2D point)
        {
            // Uses the current culture, so (1234.56, 0) becomes "1234.6,0.0" where '.' is the
            // separator.
            return string.Format("{0:F1},{1:F1}", point.X, point.Y);
        }
    }
}
