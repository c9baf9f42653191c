/*
 * Immutable 2D point with arithmetic against Vector2D. Subtracting two points gives the vector
 * between them, and adding or subtracting a vector gives a new point.
 */
namespace ZenbeZa.GModel.Geometry
{
    /// <summary>
    /// 二维点
    /// </summary>
    public struct Point2D
    {
        private double m_X;
        private double m_Y;

        public Point2D(double x, double y)
        {
            m_X = x;
            m_Y = y;
        }

        public double X { get { return m_X; } }
        public double Y { get { return m_Y; } }

        /// <summary>
        /// The result points from b to a, so (5,3) − (2,1) gives (3,2).
        /// </summary>
        public static Vector2D operator -(Point2D a, Point2D b)
        {
            return new Vector2D(a.m_X - b.m_X, a.m_Y - b.m_Y);
        }

        public static Point2D operator +(Point2D p, Vector2D v)
        {
            return new Point2D(p.m_X + v.X, p.m_Y + v.Y);
        }

        public static Point2D operator -(Point2D p, Vector2D v)
        {
            return new Point2D(p.m_X - v.X, p.m_Y - v.Y);
        }
    }
}
