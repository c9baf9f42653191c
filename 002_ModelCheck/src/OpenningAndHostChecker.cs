using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ModelCheck.Utility;
using Revit2GFCCore;
using Revit2GFCModel;

namespace ModelCheck
{
    /// <summary>
    /// 洞口与主体：门、窗、墙洞要在墙上，板洞要在楼板上；先看洞口的主体，再看与之相交的构件
    /// </summary>
    class OpenningAndHostChecker : ElementChecker
    {
        private static readonly Dictionary<string, Type> HOSTS = new Dictionary<string, Type>
        {
            { "门", typeof(Wall) }, { "窗", typeof(Wall) }, { "墙洞", typeof(Wall) }, { "板洞", typeof(Floor) }
        };

        public OpenningAndHostChecker(RevitData data) : base(data) { }

        public override CheckResult Check(Element element)
        {
            string gldType = RevitController.GetGLDType(element, curData);
            Type hostType;
            if (gldType == null || !HOSTS.TryGetValue(gldType, out hostType))
            {
                return null;
            }
            Element host = element is FamilyInstance ? (element as FamilyInstance).Host : element is Opening ? (element as Opening).Host : null;
            if (hostType.IsInstanceOfType(host))
            {
                return null;
            }
            IList<Element> intersected = EdoCommonOperation.GetIntersectedElement(curDoc, element, null, false);
            if (intersected != null && intersected.Any(hostType.IsInstanceOfType))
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
