/*
 * Flags attachments whose GLD type is in GQIGenerateAttachmentNames and that do not sit where
 * their host MEPCurves meet. Hosts come from GetHost plus any intersecting MEPCurve of a host
 * type. The element passes only when there are at least two hosts and every pair of them
 * intersects according to IsHostIntersect. IsHostIntersect tries, in order, the bounded curves,
 * the unbounded curves for non-parallel pairs, and finally bounding outlines stretched along each
 * straight curve by GetExtendOutline. Any failure gives a manual result with the lost text.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ModelCheck.Utility;
using Revit2GFCCore;
using Revit2GFCModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelCheck.Checker
{
    public class ConnectorLostChecker : ElementChecker
    {
        public ConnectorLostChecker(RevitData data) : base(data) { }

        /// <summary>
        /// Returns null when the curve has no bounding box; a curved location keeps the plain box.
        /// Example: direction (1,0,0), Min (0,0,0) and Max (10,1,1) add (1000,0,0), (-1000,0,0),
        /// (1010,1,1) and (-990,1,1), so x now spans -1000 to 1010 while y and z stay the same. The
        /// 1000 is in Revit internal units, which are feet.
        /// </summary>
        private Outline GetExtendOutline(MEPCurve mepCurve)
        {
            Outline outline = null;
            var boudingBox = mepCurve.get_BoundingBox(null);
            if (boudingBox != null)
            {
                var minPoint = boudingBox.Min;
                var maxPoint = boudingBox.Max;
                outline = new Outline(minPoint, maxPoint);

                var curve = EdoCommonOperation.GetLocationCurve(mepCurve);
                if (curve is Line)
                {
                    var line = curve as Line;
                    var direction = line.Direction;
                    direction = direction.Normalize();

                    var point = minPoint + direction * 1000;
                    outline.AddPoint(point);

                    point = minPoint - direction * 1000;
                    outline.AddPoint(point);

                    point = maxPoint + direction * 1000;
                    outline.AddPoint(point);

                    point = maxPoint - direction * 1000;
                    outline.AddPoint(point);
                }
            }
            return outline;
        }

        /// <summary>
        /// Returns false when either location curve is null. Any outcome of the first Intersect
        /// other than Disjoint, such as an overlap or a touch, counts as an intersection right
        /// away.
        /// </summary>
        private bool IsHostIntersect(MEPCurve lhsMepCurve, MEPCurve rhsMepCurve)
        {
            bool isExist = false;

            Curve curve1 = EdoCommonOperation.GetLocationCurve(lhsMepCurve);
            Curve curve2 = EdoCommonOperation.GetLocationCurve(rhsMepCurve);

            if (null != curve1 && null != curve2)
            {
                // 这个地方curv intersect有bug 需要做判断
                IntersectionResultArray intersectionResultArray = null;
                SetComparisonResult setComparisonResult = curve1.Intersect(curve2, out intersectionResultArray);
                if (SetComparisonResult.Disjoint == setComparisonResult)
                {
                    bool isParallel = RevitGeometryUtil.GeometryUtil.IsParallel(curve1, curve2);
                    if (!isParallel)
                    {
                        // The second test needs infinite lines, so two non-parallel pipes whose
                        // ends stop short of each other still count, as long as their extensions
                        // cross.
                        curve1.MakeUnbound();
                        curve2.MakeUnbound();
                        setComparisonResult = curve1.Intersect(curve2, out intersectionResultArray);
                        if (SetComparisonResult.Disjoint != setComparisonResult)
                        {
                            isExist = true;
                        }
                    }

                    // Parallel pairs always reach this step, and so do non-parallel pairs whose
                    // unbound lines miss. If either outline is null, isExist stays false.
                    if (!isExist)
                    {
                        var outLine1 = GetExtendOutline(lhsMepCurve);
                        var outLine2 = GetExtendOutline(rhsMepCurve);
                        if(outLine1!=null&&outLine2!=null)
                        isExist = outLine1.Intersects(outLine2, 1e-06);
                    }
                }
                else
                {
                    isExist = true;
                }
            }

            return isExist;
        }

        public override CheckResult Check(Element element)
        {
            CheckResult result =null;
            var gldType = Revit2GFCCore.RevitController.GetGLDType(element, curData);
            if (string.IsNullOrEmpty(gldType))
            {
                return null;
            }
            if (!Utility.EdoCommonOperation.GQIGenerateAttachmentNames.Exists(e => string.Compare(e, gldType, StringComparison.OrdinalIgnoreCase) == 0))
            {
                return null;
            }
           
            //获取附属搭接的物体
            HashSet<MEPCurve> hosts = new HashSet<MEPCurve>(RevitExport.GARTADOR.ElementComparer.Comparer);
            Utility.EdoCommonOperation.GetHost(element, curData, ref hosts);
            //获取最近的 风管 管道
            var intersectae = Utility.EdoCommonOperation.GetIntersectedElement(curDoc, element, null, true);
            if (intersectae != null)
            {
                foreach (var item in intersectae)
                {
                    var hostGldType = RevitController.GetGLDType(item, curData);
                    if (Utility.EdoCommonOperation.HostNames.Exists(e => string.Compare(e, hostGldType, StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        if (item is MEPCurve)
                        {
                            if (!hosts.Contains(item as MEPCurve))
                            {
                                hosts.Add(item as MEPCurve);
                            }
                        }
                    }
                }
            }

            // With fewer than two hosts isIntersect stays false, so the element is flagged.
            bool isIntersect = false;
            if (hosts.Count >= 2)
            {
                //进行相交判断
                var isBreak = false;
                
                // The first pair that does not intersect ends both loops with isIntersect false.
                // Example: hosts A, B, C where A–B intersect but A–C do not gives a result, and
                // B–C is never tested.
                for (int i = 0; i < hosts.Count;i++ )
                {
                    if (isBreak)
                        break;
                    for (int j = i + 1; j < hosts.Count;j++ )
                    {
                        isIntersect = IsHostIntersect(hosts.ElementAt(i), hosts.ElementAt(j));
                        if(!isIntersect)
                        {
                            isBreak = true;
                            break;
                        }
                    }
                }
            }
            if (!isIntersect)
            {
                result = new CheckResult();
                result.GLDType = gldType;
                result.State = RepairState.Manual;
                result.Perfect = false;
                result.CurElement = element.Id.IntegerValue;
                result.CheckKind = this.CheckKind;
                result.Content = CheckKindUtil.ToString(this.CheckKind);
                result.Descript = ErrInfo(result, "丢失");
            }
            return result;
        }
        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.ConnectorLost;
            }
        }
    }
}
