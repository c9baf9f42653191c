/*
 * 3D vector used for lengths, angles and rotations about the Z axis. Normalize changes the vector
 * in place. GetNormal and the rotations return new values, so a unit copy can be taken without
 * touching the original.
 */
using System;

namespace ZenbeZa.GModel.Geometry
{
    /// <summary>
    /// 三维向量，角度以度为单位，旋转以弧度绕Z轴逆时针
    /// </summary>
    public struct Vector3D
    {
        private double m_X;
        private double m_Y;
        private double m_Z;

        public Vector3D(double x, double y, double z)
        {
            m_X = x;
            m_Y = y;
            m_Z = z;
        }

        public double X { get { return m_X; } }
        public double Y { get { return m_Y; } }
        public double Z { get { return m_Z; } set { m_Z = value; } }

        public double Length
        {
            get { return Math.Sqrt(m_X * m_X + m_Y * m_Y + m_Z * m_Z); }
        }

        /// <summary>
        /// 单位化，零向量保持为零
        /// </summary>
        public void Normalize()
        {
            double length = Length;
            if (length == 0)
            {
                return;
            }
            m_X /= length;
            m_Y /= length;
            m_Z /= length;
        }

        /// <summary>
        /// 返回单位向量副本
        /// </summary>
        public Vector3D GetNormal()
        {
            // Normalize works on this local copy, so the original vector stays unchanged.
            Vector3D vec = this;
            vec.Normalize();
            return vec;
        }

        /// <summary>
        /// 绕Z轴逆时针旋转（弧度）
        /// </summary>
        public Vector3D RotationVector(double angle)
        {
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            // Only X and Y turn; Z is carried over unchanged.
            return new Vector3D(m_X * cos - m_Y * sin, m_X * sin + m_Y * cos, m_Z);
        }

        /// <summary>
        /// 逆时针旋转90度
        /// </summary>
        public Vector3D RotationVector()
        {
            return RotationVector(Math.PI / 2);
        }

        public double AngleBetween(Vector3D other)
        {
            return AngleBetween(this, other);
        }

        /// <summary>
        /// 两向量夹角（度，0-180）
        /// </summary>
        public static double AngleBetween(Vector3D a, Vector3D b)
        {
            double cos = DotProduct(a.GetNormal(), b.GetNormal());
            // Clamping keeps Acos from receiving rounding results just outside −1..1, which would
            // give NaN for parallel vectors.
            cos = Math.Max(-1, Math.Min(1, cos));
            // For example, (1,0,0) and (0,1,0) give a cosine of 0 and an angle of 90. If either
            // vector is zero, its normal stays zero, the cosine is 0 and the result is also 90.
            return Math.Acos(cos) * 180 / Math.PI;
        }

        public static double DotProduct(Vector3D a, Vector3D b)
        {
            return a.m_X * b.m_X + a.m_Y * b.m_Y + a.m_Z * b.m_Z;
        }

        public static Vector3D operator *(Vector3D v, double s)
        {
            return new Vector3D(v.m_X * s, v.m_Y * s, v.m_Z * s);
        }
    }
}
