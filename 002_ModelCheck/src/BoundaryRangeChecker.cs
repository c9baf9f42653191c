/*
 * Flags doors and windows, picked by matching RevitController.GetGLDType against OPENNING, whose
 * family type width or height goes past 100000 mm. It returns one manual-repair result naming the
 * element. Width is tested first. Height is read only when width passed, so val and limitName
 * always describe the parameter that tripped. Elements of any other type, elements that are not
 * family instances, and openings within the limit all yield null.
 */
using Autodesk.Revit.DB;
using RevitGeometryUtil;
using Revit2GFCCore;
using Revit2GFCModel;
using System.Linq;

namespace ModelCheck
{
    class BoundaryRangeChecker : ElementChecker
    {
        public BoundaryRangeChecker(RevitData data) : base(data) { }
        /// <summary>
        /// The match ignores case and needs the whole string to be equal, so a type that only
        /// contains one of these names is not treated as an opening.
        /// </summary>
        string[] OPENNING = { "门", "窗" };
        public override CheckResult Check(Element element)
        {
            var gldType = RevitController.GetGLDType(element, curData);
            if (!OPENNING.ToList().Exists(e => string.Compare(e, gldType, true) == 0))
            { return null; }
            var overLimit = false;
            double val = 0;
            string limitName = "宽度";
            // The sizes come from fam.Symbol, the family type, so every instance of one type
            // passes or fails together. A matching element that is not a FamilyInstance leaves
            // overLimit false and returns null.
            var fam = element as FamilyInstance;
            if (fam != null)
            {
                //width
                var wp = fam.Symbol.get_Parameter(BuiltInParameter.FAMILY_WIDTH_PARAM);
                if (wp != null)
                {
                    // The raw double is in Revit's internal units and is converted with
                    // DUT_MILLIMETERS, so it can be compared with the 100000 in the message text.
                    val = UnitConverter.CovertFromAPI(wp.AsDouble(), DisplayUnitType.DUT_MILLIMETERS);
                    if (MathUtil.CompareValue(val, 100000) == 1)
                    {
                        overLimit = true;
                    }
                }
                // Height is only checked when width passed, and the message names the one that
                // exceeded the limit.
                if (!overLimit)
                {
                    var hp = fam.Symbol.get_Parameter(BuiltInParameter.FAMILY_HEIGHT_PARAM);
                    if (hp != null)
                    {
                        val = UnitConverter.CovertFromAPI(hp.AsDouble(), DisplayUnitType.DUT_MILLIMETERS);
                        if (MathUtil.CompareValue(val, 100000) == 1)
                        {
                            overLimit = true;
                            limitName = "高度";
                        }
                    }
                }
            }
            // The result has no Relations, so ErrInfo prints only this element's id and type
            // before the limit message.
            if (overLimit)
            {
                var result = new CheckResult();
                result.GLDType = gldType;
                result.CurElement = element.Id.IntegerValue;
                result.CheckKind = this.CheckKind;
                result.Content = CheckKindUtil.ToString(this.CheckKind);
                result.Descript = ErrInfo(result, limitName + "超出限值100000mm，请修改尺寸");
                result.State = RepairState.Manual;
                result.Perfect = false;
                return result;
            }
            return null;
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.BoundaryRange;
            }
        }
    }
}
