/*
 * Finds pipes or ducts lying on top of parallel elements of the same GLD type, and can fix them by
 * deleting elements. Check records every overlapping element in Relations and marks the result for
 * automatic repair. Update rechecks only those recorded relations. Repair passes the current
 * element and its relations to EdoCommonOperation.GetDelElements, which decides what to delete and
 * whether the repair succeeded. GetRelationElement is the test shared by both Check and Update.
 */
using Autodesk.Revit.DB;
using RevitGeometryUtil;
using Revit2GFCCore;
using Revit2GFCModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelCheck.Checker
{
   public class PipeOverlayChecker : ElementChecker
    {
        public PipeOverlayChecker(RevitData data) : base(data) { }

        /// <summary>
        /// Null comes back only when the intersection search itself returns null; otherwise the
        /// list may be empty. An element qualifies when it is not designatedElement, when
        /// CompareOutline returns anything but -1, and when both location curves exist and are
        /// parallel.
        /// </summary>
        private ICollection<ElementId> GetRelationElement(Element designatedElement, IList<ElementId> elementIds)
        {
            var elementList = Utility.EdoCommonOperation.GetIntersectedElement(curDoc, designatedElement, elementIds, true);
            if (elementList == null)
            {
                return null;
            }

            IList<ElementId> relationIDs = new List<ElementId>();

            foreach (var ele in elementList)
            {
                if (ele.Id.IntegerValue != designatedElement.Id.IntegerValue)
                {
                    var compareResult = Utility.EdoCommonOperation.CompareOutline(designatedElement, ele);
                    if (-1 != compareResult)
                    {
                        Autodesk.Revit.DB.Curve targetCurve = Utility.EdoCommonOperation.GetLocationCurve(ele);
                        Autodesk.Revit.DB.Curve sourceCurve = Utility.EdoCommonOperation.GetLocationCurve(designatedElement);

                        if (null != targetCurve && null != sourceCurve && RevitGeometryUtil.GeometryUtil.IsParallel(targetCurve, sourceCurve))
                        {
                            relationIDs.Add(ele.Id);
                        }
                    }
                }
            }
            return relationIDs;
        }
        public override CheckResult Check(Element element)
        {
            CheckResult result = null;
            var gldType = Revit2GFCCore.RevitController.GetGLDType(element, curData);
            if (string.IsNullOrEmpty(gldType))
            {
                return null;
            }
            if (Utility.EdoCommonOperation.HostNames.Exists(e => string.Compare(e, gldType, StringComparison.OrdinalIgnoreCase) == 0))
            {
                // The candidates are every element sharing this element's GLD type, so a pipe is
                // compared only with pipes of the same type.
                var hosts = Revit2GFCCore.RevitController.FilterElementByGLDType(gldType, curData);
                List<ElementId> ids = new List<ElementId>();
                foreach (var host in hosts)
                {
                    ids.Add(host.Id);
                }

                ICollection<ElementId> relationsIds = GetRelationElement(element, ids);

                if (relationsIds != null && relationsIds.Count > 0)
                {
                    result = new CheckResult();
                    result.CheckKind = this.CheckKind;
                    result.AddRange(relationsIds);
                    result.Content = CheckKindUtil.ToString(this.CheckKind);
                    result.CurElement = element.Id.IntegerValue;
                    result.GLDType = gldType;
                    // Auto lets Repair act on this result without manual handling, unlike every
                    // other checker in this document.
                    result.State = RepairState.Auto;
                    result.Perfect = false;
                    result.Descript = ErrInfo(result, "重叠");
                }
            }
            return result;
        }

        /// <summary>
        /// Overridden so that only the stored relations are retested; an overlap with a new element
        /// does not keep an old result open. A deleted current element counts as resolved but can
        /// no longer be located.
        /// </summary>
        public override bool Update(CheckResult result)
        {
            if (result.Perfect)
            {
                return true;
            }
            var resolved = false;
            var curElement = curDoc.GetElement(new ElementId(result.CurElement));
            if (curElement != null)
            {
                var curRelationIDS = GetRelationElement(curElement, result.RelationIDs());
                if (curRelationIDS == null || curRelationIDS.Count == 0)
                {
                    resolved = true;
                }
            }
            else
            {
                result.CanLocation = false;
                resolved = true;
            }
            return resolved;
        }

        public override bool Repair(CheckResult result)
        {
            var repaired = false;
            // With no relations there is nothing to delete against, so the method fails without
            // touching the document.
            if (result.Relations.Count < 1)
            {
                return false;
            }
            var curElement = curDoc.GetElement(new ElementId(result.CurElement));
            if (curElement != null)
            {
                // Document.GetElement returns null for ids no longer in the document, so source
                // can hold nulls for relations already deleted.
                List<Element> source = new List<Element>();
                foreach (var item in result.RelationIDs())
                {
                    var sourceElement = curDoc.GetElement(item);
                    source.Add(sourceElement);
                }
                List<Element> delList = null;
                // Deletion happens whatever repaired says. Like any Revit document change, Delete
                // needs a transaction that is open already, because this method does not start
                // one.
                repaired = Utility.EdoCommonOperation.GetDelElements(curElement, source, out delList);
                if (delList.Count > 0)
                {
                    foreach (var item in delList)
                    {
                        curDoc.Delete(item.Id);
                    }
                }
            }
            else
            {
                result.CanLocation = false;
                repaired = true;
            }
            if (repaired)
            {
                result.Perfect = true;
            }

            return repaired;
        }
        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.PipeOverlay;
            }
        }
    }
}
