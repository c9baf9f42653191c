/*
 * Affine transform over a 4x4 value array, applied to points. When no array was supplied,
 * Transform returns the point unchanged, so it acts as identity.
 */
namespace ZenbeZa.GModel.Geometry
{
    /// <summary>
    /// 4x4仿射变换矩阵，默认为单位矩阵
    /// </summary>
    public struct Matrix3D
    {
        private double[,] m_Values;

        public Matrix3D(double[,] values)
        {
            m_Values = values;
        }

        public Point3D Transform(Point3D p)
        {
            if (m_Values == null)
            {
                return p;
            }
            double[,] m = m_Values;
            // Only the top three rows are read: columns 0–2 give the linear part and column 3 the
            // translation.
            return new Point3D(m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + m[0, 3],
                m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + m[1, 3],
                m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + m[2, 3]);
        }
    }
}
