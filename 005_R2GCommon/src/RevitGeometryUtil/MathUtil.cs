using System;
using Autodesk.Revit.DB;

namespace RevitGeometryUtil
{
    /// <summary>
    /// 数值计算工具
    /// </summary>
    public static class MathUtil
    {
        /// <summary>
        /// 英尺到毫米
        /// </summary>
        public const double FT2MM = 304.8;

        public static bool IsAlmostEqual(double a, double b, double tolerance = 1e-6)
        {
            return Math.Abs(a - b) <= tolerance;
        }

        /// <summary>
        /// a大于b返回1，小于返回-1，几乎相等返回0
        /// </summary>
        public static int CompareValue(double a, double b)
        {
            if (IsAlmostEqual(a, b))
            {
                return 0;
            }
            return a > b ? 1 : -1;
        }

        public static bool IsLessAndEqual(double a, double b)
        {
            return a < b || IsAlmostEqual(a, b);
        }

        /// <summary>
        /// 英尺到米
        /// </summary>
        public static double FeetConvert2Meter(double value)
        {
            return value * FT2MM / 1000;
        }

        /// <summary>
        /// 直线方向与X轴的夹角（弧度，-π到π）
        /// </summary>
        public static double GetLineRotationAngle(Line line)
        {
            XYZ direction = line.Direction;
            return Math.Atan2(direction.Y, direction.X);
        }
    }
}
