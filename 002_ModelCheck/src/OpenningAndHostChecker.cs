using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ModelCheck.Utility;
using Revit2GFCCore;
using Revit2GFCModel;

namespace ModelCheck
{
    /// <summary>
    /// 洞口与主体：门、窗、墙洞要在墙上，板洞要在现浇板上；先看洞口的主体，再看与之相交的构件
    /// </summary>
    class OpenningAndHostChecker : ElementChecker
    {
        private static readonly Dictionary<string, string> HOSTS = new Dictionary<string, string>
        {
            { "门", "墙" }, { "窗", "墙" }, { "墙洞", "墙" }, { "板洞", "现浇板" }
        };

        public OpenningAndHostChecker(RevitData data) : base(data) { }

        public override CheckResult Check(Element element)
        {
            string gldType = RevitController.GetGLDType(element, curData);
            string hostType;
            if (gldType == null || !HOSTS.TryGetValue(gldType, out hostType))
            {
                return null;
            }
            Element host = element is FamilyInstance ? (element as FamilyInstance).Host : element is Opening ? (element as Opening).Host : null;
            if (host != null && RevitController.GetGLDType(host, curData) == hostType)
            {
                return null;
            }
            IList<Element> intersected = EdoCommonOperation.GetIntersectedElement(curDoc, element, null, false);
            if (intersected != null && intersected.Any(e => RevitController.GetGLDType(e, curData) == hostType))
            {
                return null;
            }
            CheckResult result = new CheckResult();
            result.CheckKind = CheckKind;
            result.CurElement = element.Id.IntegerValue;
            result.GLDType = gldType;
            result.State = RepairState.Manual;
            result.Perfect = false;
            result.Content = CheckKindUtil.ToString(CheckKind);
            result.Descript = ErrInfo(result, "无主体");
            return result;
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.OpenningAndHost;
            }
        }
    }
}
