/*
 * Holds one longitudinal reinforcement record: up to two bar groups (Number/Diameter and
 * Number2/Diameter2) sharing one LongitudeBarClass grade, the bar counts of up to three rows, and
 * per-row cut counts kept separately for each group. Derived properties read the same fields.
 * BarClass is 2 only when both groups carry bars, RowCount follows the row counts, and Diameter2
 * hides a leftover diameter when Number2 is 0. IsSameWith and IsSameExceptNum compare records,
 * GetFormString renders the text notation through ReinBarTools, and Reset folds group two into
 * group one when their diameters match.
 */
using System;
using ZenbeZa.GModel;

namespace Prilelia.Velo.BimDataModel
{
    public class LongitudeBar : BimObject
    {
        private int _number = 0;
        private int _diameter = 0;
        private int _spacing = 0;
        private int _diameter2 = 0;
        private int _number2 = 0;
        private int _rowOneNumber = 0;
        private int _rowTwoNumber = 0;
        private int _rowThreeNumber = 0;
        private int _cutRowOneNumber = 0;
        private int _cutRowTwoNumber = 0;
        private int _cutRowThreeNumber = 0;
        private int _cutRowOneNumber2 = 0;
        private int _cutRowTwoNumber2 = 0;
        private int _cutRowThreeNumber2 = 0;
        /// <summary>
        /// New records default to grade HPB300.
        /// </summary>
        private ReinBarGrade _longitudeBarClass = ReinBarGrade.HPB300;

        public int CutRowThreeNumber
        {
            get { return _cutRowThreeNumber; }
            set { _cutRowThreeNumber = value; }
        }

        public int CutRowTwoNumber
        {
            get { return _cutRowTwoNumber; }
            set { _cutRowTwoNumber = value; }
        }

        public int CutRowOneNumber
        {
            get { return _cutRowOneNumber; }
            set { _cutRowOneNumber = value; }
        }

        public int CutRowThreeNumber2
        {
            get { return _cutRowThreeNumber2; }
            set { _cutRowThreeNumber2 = value; }
        }

        public int CutRowTwoNumber2
        {
            get { return _cutRowTwoNumber2; }
            set { _cutRowTwoNumber2 = value; }
        }

        public int CutRowOneNumber2
        {
            get { return _cutRowOneNumber2; }
            set { _cutRowOneNumber2 = value; }
        }

        public ReinBarGrade LongitudeBarClass
        {
            get { return _longitudeBarClass; }
            set { _longitudeBarClass = value; }
        }

        public int BarClass
        {
            get
            {
                // Returns 1 when either group has no bars, including when both are empty, and 2
                // only when both groups carry bars.
                if (_number == 0 || _number2 == 0)
                {
                    return 1;
                }
                return 2;
            }
        }

        public int RowCount
        {
            get
            {
                // A third row counts only when row two is set: RowTwoNumber 0 with RowThreeNumber
                // 4 still gives 1.
                if (RowTwoNumber > 0)
                {
                    if (RowThreeNumber > 0)
                    {
                        return 3;
                    }
                    return 2;
                }
                return 1;
            }
        }

        public int Spacing
        {
            get { return _spacing; }
            set { _spacing = value; }
        }

        public int Diameter
        {
            get { return _diameter; }
            set { _diameter = value; }
        }

        public string BarGrade { get; set; }

        public int Number
        {
            get { return _number; }
            set { _number = value; }
        }

        public int Diameter2
        {
            get
            {
                // With no group-two bars the diameter reads as 0, so comparisons, ReinArea and
                // Reset ignore a leftover _diameter2.
                if (_number2 == 0)
                {
                    return 0;
                }
                return _diameter2;
            }
            set { _diameter2 = value; }
        }

        public int Number2
        {
            get { return _number2; }
            set { _number2 = value; }
        }

        public int RowThreeNumber
        {
            get { return _rowThreeNumber; }
            set { _rowThreeNumber = value; }
        }

        public int RowTwoNumber
        {
            get { return _rowTwoNumber; }
            set { _rowTwoNumber = value; }
        }

        public int RowOneNumber
        {
            get { return _rowOneNumber; }
            set { _rowOneNumber = value; }
        }

        public bool IsSameWith(LongitudeBar bar)
        {
            // Two records with no bars in any count field are equal whatever their diameters or
            // grade. Otherwise diameters, group counts, row counts and grade must all match, while
            // Spacing and cut counts are ignored. Diameter2 goes through its getter, so a record
            // with Number2 0 compares as diameter 0.
            int totalNumber = Number + Number2 + RowOneNumber + RowTwoNumber + RowThreeNumber;
            int barTotalNumber = bar.Number + bar.Number2 + bar.RowOneNumber + bar.RowTwoNumber + bar.RowThreeNumber;
            if (totalNumber == barTotalNumber && totalNumber == 0)
            {
                return true;
            }

            bool isSame = Diameter == bar.Diameter && Number == bar.Number && LongitudeBarClass == bar.LongitudeBarClass &&
                       RowOneNumber == bar.RowOneNumber && RowTwoNumber == bar.RowTwoNumber && RowThreeNumber == bar.RowThreeNumber &&
                       Diameter2 == bar.Diameter2 && Number2 == bar.Number2;

            return isSame;
        }

        /// <summary>
        /// 除去数量外的信息判断
        /// </summary>
        /// <param name="bar"></param>
        /// <returns></returns>
        public bool IsSameExceptNum(LongitudeBar bar)
        {
            // A side with no diameters, or with grade None, acts as a wildcard and matches
            // anything. Otherwise BarClass, both diameters and the grade must match, and the bar
            // counts per group or row are not compared.
            if (Diameter == 0 && Diameter2 == 0)
            {
                return true;
            }
            if (bar.Diameter == 0 && bar.Diameter2 == 0)
            {
                return true;
            }
            if (bar.LongitudeBarClass == ReinBarGrade.None)
            {
                return true;
            }
            if (LongitudeBarClass == ReinBarGrade.None)
            {
                return true;
            }
            return BarClass == bar.BarClass && Diameter == bar.Diameter && Diameter2 == bar.Diameter2 && LongitudeBarClass == bar.LongitudeBarClass;
        }

        public LongitudeBar Clone()
        {
            // Copies every backing field directly, so Diameter2's zero-masking is not applied.
            // Name is copied only when non-empty and otherwise keeps the new object's default.
            var destination = new LongitudeBar();
            destination._number = _number;
            destination._diameter = _diameter;
            destination._spacing = _spacing;
            destination._diameter2 = _diameter2;
            destination._number2 = _number2;
            destination._rowOneNumber = _rowOneNumber;
            destination._rowTwoNumber = _rowTwoNumber;
            destination._rowThreeNumber = _rowThreeNumber;
            destination._cutRowOneNumber = _cutRowOneNumber;
            destination._cutRowTwoNumber = _cutRowTwoNumber;
            destination._cutRowThreeNumber = _cutRowThreeNumber;
            destination._cutRowOneNumber2 = _cutRowOneNumber2;
            destination._cutRowTwoNumber2 = _cutRowTwoNumber2;
            destination._cutRowThreeNumber2 = _cutRowThreeNumber2;
            destination._longitudeBarClass = _longitudeBarClass;
            if (!String.IsNullOrEmpty(this.Name))
            {
                destination.Name = this.Name;
            }
            return destination;
        }

        public double ReinArea()
        {
            // Diameter2 goes through its getter here, so it is 0 whenever Number2 is 0.
            return ReinBarTools.GetSteelArea(Number, Diameter, Number2, Diameter2);
        }

        public string GetFormString(bool isTopRein = true, bool hasNumberString = true)
        {
            // Records named "G" or "N" are rendered as the name followed by group one only,
            // leaving out rows and group two; the result is empty when group one has no bars.
            if (!String.IsNullOrEmpty(Name))
            {
                if (Name == "G" || Name == "N")
                {
                    if (_diameter > 0 && _number > 0)
                    {
                        return String.Format("{0}{1}", Name, ReinBarTools.GetLongitudeBarString(_number, _longitudeBarClass, _diameter));
                    }
                    return String.Empty;
                }
            }

            #region 钢筋层

            // Top bars list the rows as " r1/r2/r3". Bottom bars list them in reverse with cut
            // counts in brackets: rows 4, 2, 2 with 1 cut in row two give " 2/2(-1)/4". When
            // hasNumberString is false, the row part stays empty.
            String rowString = String.Empty;
            if (hasNumberString)
            {
                if (RowTwoNumber > 0 && RowOneNumber > 0)
                {
                    if (isTopRein)
                    {
                        rowString = String.Format(" {0}/{1}", RowOneNumber, RowTwoNumber);
                    }
                    else
                    {
                        // Cut counts of both groups are summed per row.
                        int cutRowTwoNumer = CutRowTwoNumber + CutRowTwoNumber2;
                        int cutRowOneNumer = CutRowOneNumber + CutRowOneNumber2;

                        rowString = String.Format(" {0}{2}/{1}{3}",
                                                  RowTwoNumber,
                                                  RowOneNumber,
                                                  cutRowTwoNumer > 0 ? String.Format("(-{0})", cutRowTwoNumer) : "",
                                                  cutRowOneNumer > 0 ? String.Format("(-{0})", cutRowOneNumer) : "");
                    }
                }
                else if (RowOneNumber > 0 && !isTopRein && CutRowOneNumber + CutRowOneNumber2 > 0)
                {
                    // With only row one on bottom bars, just the cut count appears, as "(-3)" with
                    // no leading space.
                    rowString = String.Format("(-{0})", CutRowOneNumber + CutRowOneNumber2);
                }

                if (RowThreeNumber > 0)
                {
                    if (isTopRein)
                    {
                        rowString = String.Format("{0}/{1}", rowString, RowThreeNumber);
                    }
                    else
                    {
                        int cutRowThreeNumer = CutRowThreeNumber + CutRowThreeNumber2;
                        rowString = String.Format(" {0}{2}/{1}", RowThreeNumber, rowString.TrimStart(' '), cutRowThreeNumer > 0 ? String.Format("(-{0})", cutRowThreeNumer) : "");
                    }
                }
            }
            #endregion

            // With group two empty, group one is rendered alone, or an empty string when it lacks
            // a diameter or bars; a record with neither group therefore renders as empty.
            if (_number2 == 0)
            {
                if (_diameter > 0 && _number > 0)
                {
                    return String.Format("{0}{1}", ReinBarTools.GetLongitudeBarString(_number, _longitudeBarClass, _diameter), rowString);
                }
                return String.Empty;
            }

            // With group one empty, group two is rendered with the shared grade.
            if (_number == 0)
            {
                if (_diameter2 > 0 && _number2 > 0)
                {
                    return String.Format("{0}{1}", ReinBarTools.GetLongitudeBarString(_number2, _longitudeBarClass, _diameter2), rowString);
                }
                return String.Empty;
            }
            // With both groups present, the two group strings are joined by "+" and followed by
            // the row part.
            return String.Format("{0}{1}{2}{3}",
                                 ReinBarTools.GetLongitudeBarString(_number, _longitudeBarClass, _diameter), "+",
                                 ReinBarTools.GetLongitudeBarString(_number2, _longitudeBarClass, _diameter2), rowString);
        }

        /// <summary>
        /// 重置筋位置
        /// </summary>
        public void Reset()
        {
            // Example: Number 0, Number2 3 and Diameter2 20 give Diameter 20, then Number 3 and
            // Number2 0. Groups of different diameters stay as they are, and with Number2 0 the
            // merge only happens when Diameter is also 0, adding nothing.
            if (Number <= 0 && Number2 > 0)
            {
                Diameter = Diameter2;
            }
            if (Diameter == Diameter2)
            {
                Number += Number2;
                Number2 = 0;
            }
        }

        /// <summary>
        /// 获取给墙柱处理的公称直径（输入墙身布置中的记录比较特殊）
        /// </summary>
        /// <returns></returns>
        public int GetDiaForWallColumn()
        {
            // Returns group one's Diameter unchanged; group two is not consulted.
            return Diameter;
        }
    }
}
