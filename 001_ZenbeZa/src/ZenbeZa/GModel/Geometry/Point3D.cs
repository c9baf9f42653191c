/*
 * Mutable 3D point with vector arithmetic, exact equality, hashing for dictionary keys, a
 * tolerance comparison and a comma-joined text form. Equality and == compare each coordinate with
 * double.Equals. CompareInRange is the check to use when small numeric noise must be ignored.
 */
using System;

namespace ZenbeZa.GModel.Geometry
{
    /// <summary>
    /// 三维点，按精确值比较（可作字典键）
    /// </summary>
    public struct Point3D
    {
        private double m_X;
        private double m_Y;
        private double m_Z;

        public Point3D(double x, double y, double z)
        {
            m_X = x;
            m_Y = y;
            m_Z = z;
        }

        public double X { get { return m_X; } set { m_X = value; } }
        public double Y { get { return m_Y; } set { m_Y = value; } }
        public double Z { get { return m_Z; } set { m_Z = value; } }

        /// <summary>
        /// 在容差范围内是否为同一点
        /// </summary>
        public bool CompareInRange(Point3D other, double range)
        {
            // Each axis is tested separately, so this is a box test, not a distance test. With
            // range 1, points (0,0,0) and (1,1,1) match even though they are about 1.73 apart.
            return Math.Abs(m_X - other.m_X) <= range && Math.Abs(m_Y - other.m_Y) <= range && Math.Abs(m_Z - other.m_Z) <= range;
        }

        public double DistanceTo(Point3D other)
        {
            return (other - this).Length;
        }

        public static Vector3D operator -(Point3D a, Point3D b)
        {
            return new Vector3D(a.m_X - b.m_X, a.m_Y - b.m_Y, a.m_Z - b.m_Z);
        }

        public static Point3D operator +(Point3D p, Vector3D v)
        {
            return new Point3D(p.m_X + v.X, p.m_Y + v.Y, p.m_Z + v.Z);
        }

        public static Point3D operator -(Point3D p, Vector3D v)
        {
            return new Point3D(p.m_X - v.X, p.m_Y - v.Y, p.m_Z - v.Z);
        }

        public static bool operator ==(Point3D a, Point3D b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Point3D a, Point3D b)
        {
            return !a.Equals(b);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Point3D))
            {
                return false;
            }
            Point3D other = (Point3D)obj;
            // double.Equals treats NaN as equal to NaN, unlike ==, so a point holding NaN still
            // equals itself as a key.
            return m_X.Equals(other.m_X) && m_Y.Equals(other.m_Y) && m_Z.Equals(other.m_Z);
        }

        public override int GetHashCode()
        {
            // Each coordinate gets a different multiplier, so swapped points such as (1,2,0) and
            // (2,1,0) tend to hash differently.
            return m_X.GetHashCode() ^ (m_Y.GetHashCode() * 397) ^ (m_Z.GetHashCode() * 7919);
        }

        public override string ToString()
        {
            // Concatenating doubles uses the current culture, so the decimal separator follows the
            // thread's culture.
            return m_X + "," + m_Y + "," + m_Z;
        }
    }
}
