/*
 * An axis-aligned box given by two corner points that answers whether a point lies within its X
 * and Y range, edges included. Z is stored in the corners and centre but never tested.
 */
namespace ZenbeZa.GModel.Geometry
{
    /// <summary>
    /// 构件碰撞检验边界
    /// </summary>
    public struct BoundingBox
    {

        private Point3D m_MinPt;
        private Point3D m_MaxPt;
        private Point3D m_CenterPt;

        /// <summary>
        /// 使用左下角点和右上角点构造边界盒子
        /// </summary>
        /// <param name="minPt"></param>
        /// <param name="maxPt"></param>
        public BoundingBox(Point3D minPt, Point3D maxPt)
        {
            this.m_MinPt = minPt;
            this.m_MaxPt = maxPt;
            this.m_MinX = minPt.X;
            this.m_MinY = minPt.Y;
            this.m_MaxX = maxPt.X;
            this.m_MaxY = maxPt.Y;
            // The centre is the midpoint on each axis; corners (0,0,0) and (10,20,4) give
            // (5,10,2).
            this.m_CenterPt = new Point3D((maxPt.X + minPt.X) / 2, (maxPt.Y + minPt.Y) / 2, (maxPt.Z + minPt.Z) / 2);
        }
        /// <summary>
        /// 边界盒子左下角点
        /// </summary>
        public Point3D MinPt
        {
            get
            {
                return m_MinPt;
            }
            set
            {
                m_MinPt = value;
            }
        }
        /// <summary>
        /// 边界盒子右上角点
        /// </summary>
        public Point3D MaxPt
        {
            get
            {
                return m_MaxPt;
            }
            set
            {
                m_MaxPt = value;
            }
        }
        /// <summary>
        /// 边界盒子中心点
        /// </summary>
        public Point3D CenterPt
        {
            get
            {
                return m_CenterPt;
            }
            set
            {
                m_CenterPt = value;
            }
        }

        /// <summary>
        /// These limits are set only by the constructor, so assigning MinPt or MaxPt later changes
        /// the points but not what Contains tests.
        /// </summary>
        private double m_MinX;

        private double m_MinY;
        private double m_MaxX;
        private double m_MaxY;

        public bool Contains(Point3D point3D)
        {
            return point3D.X <= m_MaxX && point3D.X >= m_MinX &&
               point3D.Y <= m_MaxY && point3D.Y >= m_MinY;
        }

        /// <summary>
        /// The z argument is accepted but ignored.
        /// </summary>
        public bool Contains(double x, double y,double z)
        {
            return
                 x <= m_MaxX && x >= m_MinX &&
                 y <= m_MaxY && y >= m_MinY;
        }
    }
}
