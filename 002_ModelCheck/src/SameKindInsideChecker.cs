using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ModelCheck.Utility;
using Revit2GFCCore;
using Revit2GFCModel;

namespace ModelCheck
{
    /// <summary>
    /// 同类构件包含：与本构件同类（柱与结构柱视为同类）的构件，包围盒与本构件重合或在其内
    /// </summary>
    class SameKindInsideChecker : ElementChecker
    {
        public SameKindInsideChecker(RevitData data) : base(data) { }

        /// <summary>
        /// 与构件同类且需要检查重叠的构件中，与之相交的构件；不需检查时返回null
        /// </summary>
        internal static IList<Element> GetSameKindIntersected(Document doc, RevitData data, Element element, ref IntersectCheckType type)
        {
            List<string> kinds = new List<string> { RevitController.GetGLDType(element, data) };
            kinds.AddRange(EdoCommonOperation.GetIdenticalGldTypes(kinds[0]) ?? new List<string>());
            IntersectCheckType checkType = type;
            if (!kinds.Any(k => EdoCommonOperation.IsIntersectCheckNeeded(k, ref checkType)))
            {
                return null;
            }
            type = checkType;
            List<ElementId> ids = kinds.SelectMany(k => RevitController.FilterElementByGLDType(k, data)).Select(e => e.Id).ToList();
            return EdoCommonOperation.GetIntersectedElement(doc, element, ids, type == IntersectCheckType.eLineParallel);
        }

        public override CheckResult Check(Element element)
        {
            IntersectCheckType type = IntersectCheckType.eBodyIntersect;
            IList<Element> intersected = GetSameKindIntersected(curDoc, curData, element, ref type);
            if (intersected == null)
            {
                return null;
            }
            List<ElementId> inside = intersected.Where(e => EdoCommonOperation.CompareOutline(element, e) >= 0).Select(e => e.Id).ToList();
            if (inside.Count == 0)
            {
                return null;
            }
            CheckResult result = new CheckResult();
            result.CheckKind = CheckKind;
            result.AddRange(inside);
            result.CurElement = element.Id.IntegerValue;
            result.GLDType = RevitController.GetGLDType(element, curData);
            result.State = RepairState.Manual;
            result.Perfect = false;
            result.Content = CheckKindUtil.ToString(CheckKind);
            result.Descript = ErrInfo(result, "重合");
            return result;
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.SameKindInside;
            }
        }
    }
}
