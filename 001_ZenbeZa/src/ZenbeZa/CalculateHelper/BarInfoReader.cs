/*
 * Parses a bar notation string into count, diameter, grade letter and spacing by trying three
 * patterns in order and stopping at the first one found anywhere in the text. Only the fields a
 * pattern carries are written; the others keep the caller's values, and an unmatched string
 * changes nothing.
 */
using System;
using Prilelia.Velo.BimDataModel;
using System.Text.RegularExpressions;

namespace ZenbeZa.CalculateHelper
{
    public class BarInfoReader
    {
        public static void Parse(string barInfoStr, ref int barNum, ref int barD, ref string barGrade, ref string barSpac)
        {
            Regex r = new Regex(@"(A|B|C)\d+@\d+\(\d+\)");
            Match m = r.Match(barInfoStr);
            if (m.Success)
            {
                // 3A10@130(5)
                barGrade = m.Value.Substring(0, 1);
                // For input 3A10@130(5) the match is A10@130(5): grade A, diameter 10, spacing
                // @130 with the @ kept, count 5 from the brackets; the leading 3 is not read.
                int index = m.Value.IndexOf("@");
                barD = Convert.ToInt32(m.Value.Substring(1, index - 1));
                int index1 = m.Value.IndexOf("(");
                int index2 = m.Value.IndexOf(")");
                barNum = Convert.ToInt32(m.Value.Substring(index1 + 1, index2 - index1 - 1));
                barSpac = m.Value.Substring(index, index1 - index);
                return;
            }

            Regex r1 = new Regex(@"\d+(A|B|C)\d+");
            Match m1 = r1.Match(barInfoStr);
            if (m1.Success)
            {
                // 3A10
                Regex gradeRegex = new Regex(@"(A|B|C)");
                // For 3A10: count 3, grade A, diameter 10; spacing is left unchanged.
                Match gradeMatch = gradeRegex.Match(m1.Value);
                int index = m1.Value.IndexOf(gradeMatch.Value);

                barGrade = m1.Value.Substring(index, 1); // 钢筋级别
                barNum = Convert.ToInt32(m1.Value.Substring(0, index)); // 钢筋数量
                barD = Convert.ToInt32(m1.Value.Substring(index + 1, m1.Value.Length - index - 1)); // 钢筋直径
                return;
            }

            Regex r2 = new Regex(@"(A|B|C)\d+@\d+");
            Match m2 = r2.Match(barInfoStr);
            if (m2.Success)
            {
                // For A10@130: grade A, diameter 10, spacing @130 with the @ kept; barNum is left
                // unchanged.
                barGrade = m2.Value.Substring(0, 1);
                int index = m2.Value.IndexOf("@");
                barD = Convert.ToInt32(m2.Value.Substring(1, index - 1));
                string spacing = m2.Value.Substring(index, m2.Value.Length - index);
                if (!string.IsNullOrEmpty(spacing))
                {
                    barSpac = spacing;
                }
            }
        }
    }
}
