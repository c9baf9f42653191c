/*
 * Flags attachment elements, matched by GLD type against EdoCommonOperation.AttachmentNames, that
 * lack the named diameter parameter. The lookup goes through GLDRevitAPI.MultiVersionFunctions.
 * Only FamilyInstances are searched, so an attachment of any other class always yields a manual
 * result with the missing-property text. An element whose parameter is found yields null.
 */
using Autodesk.Revit.DB;
using Revit2GFCModel;
using System;

namespace ModelCheck.Checker
{
    class ConnectorInfoLostChecker : ElementChecker
    {
        public ConnectorInfoLostChecker(RevitData data) : base(data) { }

        public override CheckResult Check(Element element)
        {
            CheckResult result = null;
            var gldType = Revit2GFCCore.RevitController.GetGLDType(element, curData);
            if (string.IsNullOrEmpty(gldType))
            {
                return null;
            }
            if (!Utility.EdoCommonOperation.AttachmentNames.Exists(e => string.Compare(e, gldType, StringComparison.OrdinalIgnoreCase) == 0))
            {
                return null;
            }
            Parameter param = null;
            var fam = element as FamilyInstance;
            if (fam != null)
            {
                param = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(fam, "公称直径");
            }
            // Only whether the parameter exists is checked; its value, even if empty or zero, is
            // never read.
            if (param == null)
            {
                result = new CheckResult();
                result.GLDType = gldType;
                result.State = RepairState.Manual;
                result.Perfect = false;
                result.CurElement = element.Id.IntegerValue;
                result.CheckKind = this.CheckKind;
                result.Content = CheckKindUtil.ToString(this.CheckKind);
                result.Descript = ErrInfo(result, "属性缺失");
            }
            return result;
        }
        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.ConnectorInfoLost;
            }
        }
    }
}
