/*
 * Static helpers for reinforcement bars. One sums the cross-section area of two bar groups. The
 * other builds longitudinal bar text from the count, a grade letter and the diameter.
 */
using System;
using ZenbeZa.GModel;

namespace Prilelia.Velo.BimDataModel
{
    /// <summary>
    /// 钢筋计算工具
    /// </summary>
    public static class ReinBarTools
    {
        /// <summary>
        /// 两组钢筋的截面面积(mm²)
        /// </summary>
        public static double GetSteelArea(int number, int diameter, int number2, int diameter2)
        {
            // Each group adds n·d²·π/4. For example, 4 bars of 20 plus 2 bars of 16 gives (1600 +
            // 512)·π/4 ≈ 1658.8.
            return (number * diameter * diameter + number2 * diameter2 * diameter2) * Math.PI / 4;
        }

        /// <summary>
        /// 纵筋文字，如 4C20（A:HPB300, B:335级, C:400级, D:500级）
        /// </summary>
        public static string GetLongitudeBarString(int number, ReinBarGrade grade, int diameter)
        {
            // The order is count, grade letter, then diameter, so 2 bars of HPB300 at 12 gives
            // "2A12".
            return String.Format("{0}{1}{2}", number, GetGradeString(grade), diameter);
        }

        private static string GetGradeString(ReinBarGrade grade)
        {
            switch (grade)
            {
                case ReinBarGrade.HPB300:
                    return "A";
                case ReinBarGrade.HRB335:
                case ReinBarGrade.HRBF335:
                    return "B";
                case ReinBarGrade.HRB400:
                case ReinBarGrade.HRBF400:
                case ReinBarGrade.RRB400:
                    return "C";
                case ReinBarGrade.HRB500:
                case ReinBarGrade.HRBF500:
                    return "D";
                default:
                    // Grades not listed map to an empty letter, so 4 such bars at 20 give "420".
                    return "";
            }
        }
    }
}
