/*
 * Immutable 2D vector supporting normalisation, counter-clockwise rotation by radians and scaling.
 */
using System;

namespace ZenbeZa.GModel.Geometry
{
    /// <summary>
    /// 二维向量，旋转以弧度逆时针
    /// </summary>
    public struct Vector2D
    {
        private double m_X;
        private double m_Y;

        public Vector2D(double x, double y)
        {
            m_X = x;
            m_Y = y;
        }

        public double X { get { return m_X; } }
        public double Y { get { return m_Y; } }

        /// <summary>
        /// 返回单位向量副本
        /// </summary>
        public Vector2D GetNormal()
        {
            double length = Math.Sqrt(m_X * m_X + m_Y * m_Y);
            // A zero-length vector is returned as is instead of dividing by zero, so the result
            // may still be zero.
            return length == 0 ? this : new Vector2D(m_X / length, m_Y / length);
        }

        public Vector2D RotationVector(double angle)
        {
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            // This is the standard rotation matrix: rotating (1,0) by π/2 gives about (0,1), with
            // tiny floating error in X.
            return new Vector2D(m_X * cos - m_Y * sin, m_X * sin + m_Y * cos);
        }

        public static Vector2D operator *(Vector2D v, double s)
        {
            return new Vector2D(v.m_X * s, v.m_Y * s);
        }
    }
}
