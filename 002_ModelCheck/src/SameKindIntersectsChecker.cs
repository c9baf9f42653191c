using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ModelCheck.Utility;
using RevitGeometryUtil;
using Revit2GFCCore;
using Revit2GFCModel;

namespace ModelCheck
{
    /// <summary>
    /// 同类构件相交：与本构件同类的构件部分重叠；按定位线判断的构件（墙、梁等）还要求定位线平行
    /// </summary>
    class SameKindIntersectsChecker : ElementChecker
    {
        public SameKindIntersectsChecker(RevitData data) : base(data) { }

        public override CheckResult Check(Element element)
        {
            IntersectCheckType type = IntersectCheckType.eBodyIntersect;
            IList<Element> intersected = SameKindInsideChecker.GetSameKindIntersected(curDoc, curData, element, ref type);
            if (intersected == null)
            {
                return null;
            }
            bool byLine = type == IntersectCheckType.eLineParallel || type == IntersectCheckType.eBodyIntersectAndLineParallel;
            Curve curve = EdoCommonOperation.GetLocationCurve(element);
            List<ElementId> crossed = intersected.Where(e => EdoCommonOperation.CompareOutline(element, e) == -2)
                .Where(e => !byLine || (curve != null && EdoCommonOperation.GetLocationCurve(e) != null && GeometryUtil.IsParallel(curve, EdoCommonOperation.GetLocationCurve(e))))
                .Select(e => e.Id).ToList();
            if (crossed.Count == 0)
            {
                return null;
            }
            CheckResult result = new CheckResult();
            result.CheckKind = CheckKind;
            result.AddRange(crossed);
            result.CurElement = element.Id.IntegerValue;
            result.GLDType = RevitController.GetGLDType(element, curData);
            result.State = RepairState.Manual;
            result.Perfect = false;
            result.Content = CheckKindUtil.ToString(CheckKind);
            result.Descript = ErrInfo(result, "相交");
            return result;
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.SameKindIntersects;
            }
        }
    }
}
