/*
 * Turns rebar notation text stored in Revit element parameters into the strings written to the
 * beam-wide (GBeamElement) and per-span (BeamSpan) model fields. Each beam-wide value is read
 * first from the parameters named by the F_ constants on the span elements. When none is found, it
 * is rebuilt from the per-span parameters named by the other constants. Per-span values prefer the
 * P_ parameters and fall back the same way. ObtainFocusInfo fills the beam-wide fields, and
 * ObtainSpanRebarInfo fills one span, comparing against beam-wide top and bottom strings passed in
 * so a span can leave out what they already cover.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RevitExport.GARTADOR
{
    internal static class BeamRebarObtain
    {
        /// <summary>
        /// Character that can appear in parameter text next to or in place of a grade letter.
        /// REBARLEVEL accepts it as a grade, and the normalization steps trim it from the ends and
        /// rewrite the remaining ones, like spaces, as 'C'.
        /// </summary>
        private const char WSPACE = '\uE002';
        /// <summary>
        /// Matches a grade letter (or the grade glyph) followed by digits. It picks out the bar
        /// grade and diameter part of a notation.
        /// </summary>
        private const string REBARLEVEL = @"[A-Za-z\uE002]\d+";
        /// <summary>
        /// Matches one or more digits followed by one word character, which may itself be a digit:
        /// in "2C25" the first match is "2C", and in "C25" it is "25". It is used only as a gate
        /// before the first digit run is parsed.
        /// </summary>
        private const string NUMBER = @"\d+\w";
        /// <summary>
        /// Parameter names read first for beam-wide values. F_TOTALREBAR holds either "top;bottom"
        /// or a single '+' form with no bottom part, F_SIDEREBAR and F_SIDEREBARSWING hold the side
        /// bars, and F_HOOPREBAR holds the stirrups.
        /// </summary>
        private const string F_TOTALREBAR = "0";
        private const string F_SIDEREBAR = "1";
        private const string F_SIDEREBARSWING = "2";
        private const string F_HOOPREBAR = "4";
        /// <summary>
        /// Per-span parameter names used as the fallback. The P_ names paired with some of them are
        /// the parameters read first for a single span.
        /// </summary>
        private const string TOTALREBAR = "通长负筋";
        private const string TOTALBOTTOMREBAR = "入支座梁下筋";
        private const string NOTTOTALBOTTOMREBAR = "不入支座梁下筋";
        private const string SIDEREBAR = "腰筋";
        private const string HOOPREBAR = "箍筋";
        private const string LEFTREBAR = "左支座负筋";
        private const string P_LEFTREBAR = "2";
        private const string CENTERREBAR = "架立筋";
        private const string P_CENTERREBAR = "8";
        private const string RIGHTREBAR = "右支座负筋";
        private const string P_RIGHTREBAR = "5";
        private const string BOTTOMREBAR = "下部钢筋";
        private const string P_BOTTOMREBAR = "7";
        private const string P_SIDEREBAR = "9";
        private const string WAISTPULLREBAR = "腰拉筋";
        private const string P_HOOPBAR = "6";
        /// <summary>
        /// 获得跨的顶部钢筋
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static string ObtainTopTotalRebar(IList<Autodesk.Revit.DB.Element> elements)
        {
            // The top through bar comes from F_TOTALREBAR when a usable value exists; otherwise it
            // is rebuilt from each span's TOTALREBAR and CENTERREBAR.
            var result = "";
            //优先从梁跨上下文获得
            #region 获得梁跨上下文
            foreach (var item in elements)
            {
                result = item.GetParaValueByName(F_TOTALREBAR, true);
                if (!string.IsNullOrEmpty(result))
                {
                    
                    // A value without ';' or '+' falls through, and the next element overwrites
                    // result. A '+' value ends the search and is kept.
                    if (result.Contains(";"))
                    {
                        var arrays = result.Split(';');
                        if (arrays.Count() < 1)
                        {
                            continue;
                        }
                        // Normalized before the split, so "2C25;3C22" returns "2C25"; the part
                        // after ';' is what ObtainBottomTotalRebar takes.
                        result = result.Trim();
                        result = result.Trim(WSPACE);
                        result = result.Replace(WSPACE, 'C');
                        result = result.Replace(' ', 'C');
                        return result.Split(';')[0];
                    }
                    else if (result.Contains("+"))
                    {
                        result = result.Trim();
                        result = result.Replace(WSPACE, 'C');
                        result = result.Replace(' ', 'C');
                        break;
                    }
                }
            }
            #endregion
            // The loop overwrites result on every pass, so this rebuild runs only when the list is
            // empty or the last element's F_TOTALREBAR is empty. A non-empty value from the last
            // element that has neither ';' nor '+' is returned as read.
            if (string.IsNullOrEmpty(result))
            {
                #region 获得梁名称
                // Collects the distinct grade-and-diameter tokens. Regex.Match gives only the
                // first match, and with no capture groups match.Groups holds just that match, so
                // "2C25" adds "C25".
                var levelSet = new HashSet<string>();
                foreach (var item in elements)
                {
                    var value = item.GetParaValueByName(TOTALREBAR, true);
                    if (!string.IsNullOrEmpty(value))
                    {
                        Match match = Regex.Match(value, REBARLEVEL);
                        if (match.Success)
                        {
                            foreach (Group group in match.Groups)
                                levelSet.Add(group.Value);
                        }
                    }
                }
                //如果存在两个，则下一步生成合并形式
                if (levelSet.Count > 1)
                {
                    // With mixed tokens such as "C25" and "C22", result becomes the first
                    // non-empty TOTALREBAR value, as read and without normalization.
                    foreach (var item in elements)
                    {
                        result = item.GetParaValueByName(TOTALREBAR, true);
                        if (!string.IsNullOrEmpty(result))
                        {
                            break;
                        }
                    }
                }
                else if (levelSet.Count == 1)
                {
                    // With one shared token, the smallest bar count over the spans is paired with
                    // it: "2C25" and "4C25" give counts 2 and 4 and the result "2C25".
                    var numberList = new List<int>();
                    foreach (var item in elements)
                    {
                        var value = item.GetParaValueByName(TOTALREBAR, true);
                        if (!string.IsNullOrEmpty(value))
                        {
                            Match match = Regex.Match(value, NUMBER);
                            if (match.Success)
                            {
                                foreach (Group group in match.Groups)
                                {
                                    // The count is the first digit run in the whole value, e.g.
                                    // "2" in "2C25" but "25" in "C25". A run too long for int
                                    // makes TryParse add 0.
                                    Match m = Regex.Match(value, @"\d+");
                                    if (m.Success)
                                    {
                                        foreach (Group g in m.Groups)
                                        {
                                            int number = 1;
                                            int.TryParse(g.Value, out number);
                                            numberList.Add(number);
                                        }
                                    }
                                }
                            }
                            // numberList is shared across elements and result is rebuilt after
                            // each one, so the final value uses the minimum over every span read.
                            numberList.Sort();
                            if (numberList.Count > 0)
                            {
                                result = numberList[0].ToString() + levelSet.First();
                            }
                        }
                    }
                }
                #endregion
                #region 合并架立筋
                // Only a rebuilt result gets the support bar appended, e.g. "2C25" with
                // CENTERREBAR "2C12" gives "2C25+(2C12)". Values taken from F_TOTALREBAR skip this
                // step.
                if (!string.IsNullOrEmpty(result))
                {
                    var centerRebar = "";
                    // The first span with a support bar gives it.
                    foreach (var item in elements)
                    {
                        centerRebar = item.GetParaValueByName(CENTERREBAR, true);
                        if (!string.IsNullOrEmpty(centerRebar))
                        {
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(centerRebar))
                    {
                        result = result + "+(" + centerRebar + ")";
                    }
                }
                #endregion
            }
            return result;
        }
        /// <summary>
        /// 获得跨的底部钢筋
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static string ObtainBottomTotalRebar(IList<Autodesk.Revit.DB.Element> elements)
        {
            var result = "";
            //优先从梁跨上下文获得
            #region 获得梁跨上下文
            foreach (var item in elements)
            {
                // Same search as for the top bar, but the bottom through bar is the part after
                // ';'.
                result = item.GetParaValueByName(F_TOTALREBAR, true);
                if (!string.IsNullOrEmpty(result))
                {
                    if (result.Contains(";"))
                    {
                        var arrays = result.Split(';');
                        if (arrays.Count() < 2)
                        {
                            continue;
                        }
                        result = result.Trim();
                        result = result.Trim(WSPACE);
                        result = result.Replace(WSPACE, 'C');
                        result = result.Replace(' ', 'C');
                        // For "2C25;3C22" this returns "3C22".
                        return result.Split(';')[1];
                    }
                    else if (result.Contains("+"))
                    {
                        // A '+' value has no bottom part, so "" is returned at once and the
                        // per-span rebuild is skipped.
                        return "";
                    }
                }
            }
            #endregion
            // As for the top bar, result here is the last element's raw value, so the rebuild runs
            // only when that is empty or the list is empty.
            if (string.IsNullOrEmpty(result))
            {
                #region 获得梁名称
                var levelSet = new HashSet<string>();
                foreach (var item in elements)
                {
                    // Spans with NOTTOTALBOTTOMREBAR set are left out of the grade check. The
                    // count loop below still reads TOTALBOTTOMREBAR from every span.
                    if (string.IsNullOrEmpty(item.GetParaValueByName(NOTTOTALBOTTOMREBAR, true)))
                    {
                        var value = item.GetParaValueByName(TOTALBOTTOMREBAR, true);
                        if (!string.IsNullOrEmpty(value))
                        {
                            Match match = Regex.Match(value, REBARLEVEL);
                            if (match.Success)
                            {
                                foreach (Group group in match.Groups)
                                    levelSet.Add(group.Value);
                            }
                        }
                    }
                }
                //如果存在两个，则下一步生成合并形式
                if (levelSet.Count > 1)
                {
                    // Mixed grades give no bottom through bar at all. The top bar in the same case
                    // falls back to a raw value.
                    result = "";
                }
                else if (levelSet.Count == 1)
                {
                    var numberList = new List<int>();
                    foreach (var item in elements)
                    {
                        var value = item.GetParaValueByName(TOTALBOTTOMREBAR, true);
                        if (!string.IsNullOrEmpty(value))
                        {
                            Match match = Regex.Match(value, NUMBER);
                            if (match.Success)
                            {
                                foreach (Group group in match.Groups)
                                {
                                    Match m = Regex.Match(value, @"\d+");
                                    if (m.Success)
                                    {
                                        foreach (Group g in m.Groups)
                                        {
                                            int number = 1;
                                            int.TryParse(g.Value, out number);
                                            numberList.Add(number);
                                        }
                                    }
                                }
                            }
                            // Same running minimum as for the top bar: "3C22" and "2C22" give
                            // "2C22".
                            numberList.Sort();
                            if (numberList.Count > 0)
                            {
                                result = numberList[0].ToString() + levelSet.First();
                            }
                        }
                    }
                }
                #endregion
            }
            return result;
        }
        /// <summary>
        /// 获得总共的侧面筋信息
        /// </summary>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static string ObtainSideTotalRebar(IList<Autodesk.Revit.DB.Element> elements)
        {
            var result = "";
            foreach (var item in elements)
            {
                // The first element that has F_SIDEREBAR, or F_SIDEREBARSWING when that is empty,
                // supplies the side bar.
                result = item.GetParaValueByName(F_SIDEREBAR, true);
                if (string.IsNullOrEmpty(result))
                {
                    result = item.GetParaValueByName(F_SIDEREBARSWING, true);
                }
                if (!string.IsNullOrEmpty(result))
                {
                    result = result.Trim();
                    result = result.Trim(WSPACE);
                    result = result.Replace(WSPACE, 'C');
                    result = result.Replace(' ', 'C');
                    return result;
                }
            }
            #region 分跨计算信息
            if (string.IsNullOrEmpty(result))
            {
                // Only when no element has either beam-wide parameter is the first span's
                // SIDEREBAR used. If no span has it, "" is returned.
                foreach (var item in elements)
                {
                    result = item.GetParaValueByName(SIDEREBAR, true);
                    if (!string.IsNullOrEmpty(result))
                    {
                        result = result.Trim();
                        result = result.Trim(WSPACE);
                        result = result.Replace(WSPACE, 'C');
                        result = result.Replace(' ', 'C');
                        return result;
                    }
                }
            }
            #endregion
            return result;
        }

        public static string ObtainTotalHoopBar(IList<Autodesk.Revit.DB.Element> elements)
        {
            var result = "";
            foreach (var item in elements)
            {
                // A single beam-wide stirrup value is taken from the first element that has one. A
                // stirrup begins with its grade, so the grade glyph is trimmed from the end only.
                result = item.GetParaValueByName(F_HOOPREBAR, true);
                if (!string.IsNullOrEmpty(result))
                {
                    result = result.Trim();
                    result = result.TrimEnd(WSPACE);
                    result = result.Replace(WSPACE, 'C');
                    result = result.Replace(' ', 'C');
                    return result;
                }
            }
            // Falls back to the first span whose HOOPREBAR is set, normalized the same way;
            // returns "" if there is none.
            foreach (var item in elements)
            {
                result = item.GetParaValueByName(HOOPREBAR, true);
                if (!string.IsNullOrEmpty(result))
                {
                    result = result.Trim();
                    result = result.TrimEnd(WSPACE);
                    result = result.Replace(WSPACE, 'C');
                    result = result.Replace(' ', 'C');
                    return result;
                }
            }
            return result;
        }
        /// <summary>
        /// 获得梁聚焦信息
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="beam"></param>
        public static void ObtainFocusInfo(BeamUnit unit, ref ZenbeZa.GModel.Structure.GBeamElement beam)
        {
            // beam is passed by ref so that a newly created element reaches the caller.
            if (beam == null)
            {
                beam = new ZenbeZa.GModel.Structure.GBeamElement();
            }
            // Each reader takes the first element with a value in the current order of
            // SpanElements, which BeamUnit.Sort, when called, orders from the Left end.
            beam.TopThroughBar = ObtainTopTotalRebar(unit.SpanElements);
            beam.BottomThroughBar = ObtainBottomTotalRebar(unit.SpanElements);
            beam.SideBar = ObtainSideTotalRebar(unit.SpanElements);
            beam.HoopBar = ObtainTotalHoopBar(unit.SpanElements);
        }
        /// <summary>
        /// 获得梁位置主筋信息
        /// 左支座筋，右支座筋，侧面筋
        /// </summary>
        /// <param name="element"></param>
        /// <param name="p_Name"></param>
        /// <param name="f_Name"></param>
        /// <returns></returns>
        public static string ObtainPositionRebar(
            Autodesk.Revit.DB.Element element,
            string p_Name,
            string f_Name)
        {
            var result = "";
            //从梁跨上下文获得
            result = element.GetParaValueByName(p_Name, true);
            //从属性面板上获得
            if (string.IsNullOrEmpty(result))
            {
                result = element.GetParaValueByName(f_Name, true);
            }
            result = result.Trim();
            result = result.Trim(WSPACE);
            result = result.Replace(WSPACE, 'C');
            result = result.Replace(' ', 'C');
            // GetParaValueByName gives "" rather than null, so with neither parameter set the
            // result is "".
            return result;
        }
        /// <summary>
        /// 获得支座钢筋
        /// </summary>
        /// <param name="element"></param>
        /// <param name="centerBar"></param>
        /// <returns></returns>
        public static string ObtainPositionSupportRebar(
            Autodesk.Revit.DB.Element element, 
            string centerBar)
        {
            // A P_CENTERREBAR value, when set, is returned as read, with no normalization and no
            // comparison with centerBar.
            var result = "";
            //从梁跨上下文获得中间钢筋
            result = element.GetParaValueByName(P_CENTERREBAR, true);
            //从属性面板上获得
            if (string.IsNullOrEmpty(result))
            {
                //从梁跨上下文获得架立筋
                var centerR = element.GetParaValueByName(CENTERREBAR, true);
                var totalR = element.GetParaValueByName(TOTALREBAR, true);
                if (string.IsNullOrEmpty(centerR))
                {
                    return "";
                }
                else
                {
                    // centerBar must not be null. A support bar already inside the beam-wide top
                    // string is written alone: with centerBar "2C25+(2C12)", CENTERREBAR "2C12"
                    // gives "(2C12)". CENTERREBAR "2C14" with TOTALREBAR "2C25" gives
                    // "2C25+(2C14)".
                    if (centerBar.Contains(centerR))
                    {
                        result = "(" + centerR + ")";
                    }
                    else
                    {
                        result = totalR + "+(" + centerR + ")";
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 获得跨底部钢筋
        /// </summary>
        /// <param name="element"></param>
        /// <param name="bottomBar"></param>
        /// <returns></returns>
        public static string ObtainPositionBottomRebar(
            Autodesk.Revit.DB.Element element,
            string bottomBar)
        {
            var result = "";
            //从梁跨上下文获得底部钢筋
            result = element.GetParaValueByName(P_BOTTOMREBAR, true);
            //从属性面板上获得
            if (string.IsNullOrEmpty(result))
            {
                var centerR = element.GetParaValueByName(TOTALBOTTOMREBAR, true);
                var totalR = element.GetParaValueByName(NOTTOTALBOTTOMREBAR, true);
                // The comparison ignores case. A span whose TOTALBOTTOMREBAR equals the beam-wide
                // bottomBar and that has no NOTTOTALBOTTOMREBAR adds nothing beyond it, so "" is
                // written.
                if (string.Compare(centerR,bottomBar,true) == 0 && 
                    string.IsNullOrEmpty(totalR))
                {
                    result = "";
                }
                else
                {
                    // With no NOTTOTALBOTTOMREBAR, the span's own TOTALBOTTOMREBAR is written as
                    // read.
                    if (string.IsNullOrEmpty(totalR))
                    {
                        result = centerR;
                    }
                    else
                    {
                        //获得非通长钢筋和通长的连接
                        Match total = Regex.Match(totalR, @"\d+\w\d+");
                        // Takes the first count-grade-diameter match from NOTTOTALBOTTOMREBAR, or
                        // "" if none. For example, TOTALBOTTOMREBAR "3C22" with
                        // NOTTOTALBOTTOMREBAR "2C20" gives "3C22+2C20(-2)".
                        string center = "";
                        if (total.Success)
                        {
                            foreach (Group group in total.Groups)
                            {
                                center = group.Value;
                                break;
                            }
                        }
                        result = centerR + "+" + center + "(-" + GetRebaraNumber(totalR) + ")";
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 获得跨主筋信息
        /// </summary>
        /// <param name="element"></param>
        /// <param name="centerBar"></param>
        /// <param name="bottomBar"></param>
        /// <param name="span"></param>
        public static void ObtainSpanRebarInfo(
            Autodesk.Revit.DB.Element element,
            string centerBar, string bottomBar,
            ref ZenbeZa.GModel.Structure.BeamSpan span)
        {
            // span is passed by ref so that a newly created span reaches the caller.
            if (span == null)
            {
                span = new ZenbeZa.GModel.Structure.BeamSpan();
            }
            // The side, left-support and right-support bars share one rule: the P_ parameter
            // first, then the named one, normalized.
            span.SideBar = ObtainPositionRebar(element, 
                P_SIDEREBAR, SIDEREBAR);
            span.LeftPileBar = ObtainPositionRebar(element,
                P_LEFTREBAR, LEFTREBAR);
            span.RightPileBar = ObtainPositionRebar(element,
                P_RIGHTREBAR, RIGHTREBAR);
            span.SpanBar = ObtainPositionSupportRebar(element, centerBar);
            // Span stirrups are always written empty; only ObtainFocusInfo sets a HoopBar value.
            span.HoopBar = "";
            span.BottomBar = ObtainPositionBottomRebar(element, bottomBar);
        }
        /// <summary>
        /// 获得钢筋数量
        /// </summary>
        /// <param name="sRebar"></param>
        /// <returns></returns>
        public static int GetRebaraNumber(string sRebar)
        {
            // Returns the leading bar count of a notation. It returns -1 when NUMBER finds no
            // match, and 0 when the digit run does not fit an int.
            var result = -1;
            Match match = Regex.Match(sRebar, NUMBER);
            if (match.Success)
            {
                foreach (Group group in match.Groups)
                {
                    // The loop body runs once and parses the first digit run of the whole string,
                    // so "2C20" gives 2 but "C20" gives 20.
                    Match m = Regex.Match(sRebar, @"\d+");
                    if (m.Success)
                    {
                        int.TryParse(m.Value, out result);
                        break;
                    }
                }
            }
            return result;
        }
    }
}
