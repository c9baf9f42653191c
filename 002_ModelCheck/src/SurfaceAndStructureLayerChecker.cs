/*
 * Checks that a finish element, either a wall finish or a ceiling finish as told by its GLD type,
 * has a structural host next to it. It returns null when a host is found and a manual-repair
 * CheckResult when none is. Both paths start from filterHost, which collects elements of the host
 * GLD type whose bounding boxes meet the finish's box. A wall finish then keeps walls whose
 * location curve is of the same curve type, runs parallel and overlaps it along its length, and
 * tests the spacing of each one with canBeHost. A ceiling finish keeps slabs that lie under it in
 * plan and compares their heights using the top and bottom faces read by GetSlabFacePoint.
 */
using Autodesk.Revit.DB;
using RevitGeometryUtil;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelCheck
{
    /// <summary>
    /// 检查表格面层和结构层关系
    /// </summary>
    class SurfaceAndStructureLayerChecker:ElementChecker
    {
        /// <summary>
        /// 墙
        /// </summary>
        const string WALL = "墙";
        /// <summary>
        /// 现浇板
        /// </summary>
        const string FLOOR = "现浇板";

        /// <summary>
        /// GLD type keywords treated as wall finishes; Check matches them case-insensitively.
        /// </summary>
        private string[] WALLSURFACE = { "保温层", "墙面", "踢脚", "墙裙" };
        /// <summary>
        /// GLD type keywords treated as ceiling finishes, which are checked against cast-in-place
        /// slabs.
        /// </summary>
        private string[] FLOORSURFACE = { "天棚"};

        public SurfaceAndStructureLayerChecker(Revit2GFCModel.RevitData data) : base(data) { }

        /// <summary>
        /// Null means there is nothing to report. It is returned for elements of any other GLD type
        /// and for finishes that find a host. The wall list is tried first, so a type present in
        /// both lists would be checked as a wall finish.
        /// </summary>
        public override CheckResult Check(Element element)
        {
            string gldType = Revit2GFCCore.RevitController.GetGLDType(element, curData);
            if (WALLSURFACE.ToList().Exists(e => string.Compare(e, gldType, true) == 0))
            {
                return WallCheck(element);
            }
            else if (FLOORSURFACE.ToList().Exists(e => string.Compare(e, gldType, true) == 0))
            {
                return FloorCheck(element);
            }
            return null;
        }

        /// <summary>
        /// Returns elements of the given GLD type whose bounding box lies inside, or intersects,
        /// the finish's own box with a 0.1 tolerance, as the union of both collectors.
        /// </summary>
        IList<Element> filterHost(Element element, string gldType)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            Outline bufferOutline = new Outline(box.Min, box.Max);

            IList<Element> typeElements = Revit2GFCCore.RevitController.FilterElementByGLDType(gldType, curData);
            List<ElementId> eleIDs = new List<ElementId>();
            foreach (Element ele in typeElements)
            {
                eleIDs.Add(ele.Id);
            }
            // 没有该类型的构件时无主体可找,空的id集合不能构造收集器
            if (eleIDs.Count == 0)
            {
                return new List<Element>();
            }

            // 过滤几何包围盒
            BoundingBoxIsInsideFilter isInside = new BoundingBoxIsInsideFilter(bufferOutline, 0.1);
            FilteredElementCollector insideCollection = new FilteredElementCollector(curDoc, eleIDs);
            insideCollection.WherePasses(isInside);

            BoundingBoxIntersectsFilter intersect = new BoundingBoxIntersectsFilter(bufferOutline, 0.1);
            FilteredElementCollector intersectCollection = new FilteredElementCollector(curDoc, eleIDs);
            intersectCollection.WherePasses(intersect);

            IList<Element> elements = intersectCollection.UnionWith(insideCollection).ToElements();
            return elements;
        }

        /// <summary>
        /// Builds the manual-repair result used by every failure path, from a missing location
        /// curve to finding no matching host. Because Perfect is false and State is not OK,
        /// Location will color these elements red.
        /// </summary>
        CheckResult errInfoWithoutHost(Element element)
        {
            CheckResult result = new CheckResult();
            result.CheckKind = CheckKind;
            result.State = RepairState.Manual;
            result.CurElement = element.Id.IntegerValue;
            result.GLDType = Revit2GFCCore.RevitController.GetGLDType(element, curData);
            result.Perfect = false;
            result.Content = CheckKindUtil.ToString(CheckKind);
            result.Descript = ErrInfo(result, "无主体,或者算量模型关键字匹配错误");
            return result;
        }

        /// <summary>
        /// A finish without a location curve cannot be compared, so it fails at once.
        /// </summary>
        private CheckResult WallCheck(Element element)
        {
            IList<Element> elements = filterHost(element, WALL);
            LocationCurve locationCurve = element.Location as LocationCurve;
            if (locationCurve == null)
            {
                return errInfoWithoutHost(element);
            }

            Curve curve = locationCurve.Curve;

            
            IList<Wall> goodWalls = new List<Wall>();
            foreach (Element ele in elements)
            {
                Wall wall = ele as Wall;
                LocationCurve locCurve = wall.Location as LocationCurve;
                Curve inCurve = locCurve.Curve;
                // Only curves of the same kind are compared, so a straight finish is never matched
                // with an arced wall. Arcs are then compared through the straight chords between
                // their endpoints.
                if (inCurve.GetType() != curve.GetType())
                    continue;

                Line curLine = Line.CreateBound(curve.GetEndPoint(0), curve.GetEndPoint(1));
                Line goodLine = Line.CreateBound(inCurve.GetEndPoint(0), inCurve.GetEndPoint(1));

                if (!GeometryUtil.IsParallel(curLine, goodLine))
                    continue;

                // Each finish endpoint is projected onto the unbounded host line. They overlap
                // along the wall when one endpoint lands inside the bounded host segment, or when
                // the finish runs past both ends of the host.
                Line projectLine = Line.CreateUnbound(goodLine.Origin, goodLine.Direction);
                double startParam = projectLine.Project(curLine.GetEndPoint(0)).Parameter;
                double endParam = projectLine.Project(curLine.GetEndPoint(1)).Parameter;
                // For a host of length 10, finish parameters 4 and 14 pass because 4 lies inside.
                // Parameters -2 and 12 pass because they span the host. Parameters 11 and 14 fail.
                if (goodLine.IsInside(startParam) || goodLine.IsInside(endParam)
                    || (Math.Min(startParam, endParam) < 0 && Math.Max(startParam, endParam) > goodLine.Length))
                {
                    goodWalls.Add(wall);
                }
            }

            if (goodWalls.Count < 1)
            {
                return errInfoWithoutHost(element);
            }

            // A finish passes when any one of the overlapping parallel walls satisfies canBeHost.
            bool ok = false;
            if (goodWalls.Count > 0)
            {
                foreach(Wall good in goodWalls)
                {
                    // The element is cast to Wall here; any element that is not a Wall reaches
                    // canBeHost as null and is rejected there.
                    if (canBeHost(element as Wall, good))
                    {
                        ok = true;
                        break;
                    }
                }
            }

            if (!ok)
            {
                return errInfoWithoutHost(element);
            }
            return null;
        }

        /// <summary>
        /// Checks that the finish sits against the host. The centerline distance may not exceed the
        /// half-width sum (a flush finish passes within tolerance), and the thicker wall less the
        /// gap may not exceed the half-width sum either, so the finish lies outside the host. With
        /// host 0.6 and surface 0.1: distance 0.35 passes, since 0.6 - 0.35 = 0.25 is at most 0.05
        /// + 0.3; distance 0.1 fails, since 0.5 is greater than 0.35.
        /// </summary>
        private bool canBeHost(Wall surface, Wall host)
        {
            double distance = GetDistanceBetweenWall(surface, host);
            if (surface == null || MathUtil.CompareValue(distance, (surface.Width+ host.Width) / 2) == 1)
                return false;

            if (surface.Width > host.Width)
            {
                if (surface.Width - distance > (surface.Width + host.Width) / 2)
                    return false;
                return true;
            }
            else
            {
                if (host.Width - distance > (surface.Width + host.Width) / 2)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Distance between the chord lines of the two walls' location curves. A null wall gives
        /// double.MaxValue, which canBeHost treats as too far apart.
        /// </summary>
        private double GetDistanceBetweenWall(Wall left, Wall right)
        {
            if (left == null || right == null) return double.MaxValue;
            LocationCurve locTmp = left.Location as LocationCurve;
            Curve curTmp = locTmp.Curve;
            LocationCurve locAs = right.Location as LocationCurve;
            Curve curAs = locAs.Curve;
            Line lineTmp = Line.CreateBound(curTmp.GetEndPoint(0), curTmp.GetEndPoint(1));
            Line lineAs = Line.CreateBound(curAs.GetEndPoint(0), curAs.GetEndPoint(1));

            return GeometryUtil.CalParallerLineDis(lineTmp, lineAs);
        }

        /// <summary>
        /// A ceiling finish passes when some slab under it in plan overlaps or touches it in height,
        /// meaning the gap between their centers is at most half the sum of their depths.
        /// </summary>
        private CheckResult FloorCheck(Element element)
        { 
            // The finish's thickness and mid-height come from the Z of its first planar top face
            // and its first planar bottom face.
            IList<Element> elements = filterHost(element, FLOOR);
            if(elements == null)
            {
                return errInfoWithoutHost(element);
            }
            XYZ topPoint = GetSlabFacePoint(element);
            double topZ = double.MinValue;
            if (topPoint != null)
            {
                topZ = topPoint.Z;
            }
            XYZ bottomPoint = GetSlabFacePoint(element, false);
            double bottomZ = double.MinValue;
            if (bottomPoint != null)
            {
                bottomZ = bottomPoint.Z;
            }
            double mDepth = topZ - bottomZ;
            double mCenterZ = (topZ + bottomZ) / 2;

            bool ok = false;
            foreach (Element floor in elements)
            {
                // Only slabs whose box contains the finish's plan center are compared in height.
                if (JudgeSurfaceAndFloorProject(element, floor))
                {
                    double AsTopZ = double.MaxValue;
                    double AsBottomZ = double.MaxValue;
                    topPoint = GetSlabFacePoint(floor);
                    if (topPoint != null)
                    {
                        AsTopZ = topPoint.Z;
                    }
                    bottomPoint = GetSlabFacePoint(floor, false);
                    if (bottomPoint != null)
                    {
                        AsBottomZ = bottomPoint.Z;
                    }
                    double AsSepth = AsTopZ - AsBottomZ;
                    double AsCenterZ = (AsTopZ + AsBottomZ) / 2;
                    double HalfZ = Math.Abs(mCenterZ - AsCenterZ);
                    // Example: a finish from 2.98 to 3.00 has depth 0.02 and center 2.99, and a
                    // slab from 3.00 to 3.20 has depth 0.2 and center 3.1. The gap of 0.11 equals
                    // (0.2 + 0.02) / 2, so the touching pair passes.
                    if (MathUtil.IsLessAndEqual(HalfZ, (AsSepth + mDepth) / 2))
                    {
                        ok = true;
                        break;
                    }
                }
            }
            if (!ok)
            {
                return errInfoWithoutHost(element);
            }
            return null;
        }

        /// <summary>
        /// Both elements must be Floor or SlabEdge, so a finish of any other class never passes
        /// this test. The test point takes its height from the host's own box, so only its X and Y
        /// decide the result.
        /// </summary>
        private bool JudgeSurfaceAndFloorProject(Element surface, Element element)
        {
            //判断surface和floor是否投影重合
            if (surface == null || !(surface is Floor || surface is SlabEdge))
            {
                return false;
            }
            if (element == null || !(element is Floor || element is SlabEdge))
            {
                return false;
            }
            HostObject tmpHost = null;
            Floor tmpFloor = null;
            SlabEdge slabEdge = null;
            if (element is Floor)
            {
                tmpFloor = element as Floor;
                tmpHost = tmpFloor;
            }
            else if (element is SlabEdge)
            {
                slabEdge = element as SlabEdge;
                tmpHost = slabEdge;
            }
            //判断z距离
            BoundingBoxXYZ surfaceBox = surface.get_BoundingBox(null);
            BoundingBoxXYZ hostBox = tmpHost.get_BoundingBox(null);
            XYZ surfaceCenter = new XYZ((surfaceBox.Min.X + surfaceBox.Max.X) / 2, (surfaceBox.Min.Y + surfaceBox.Max.Y) / 2, (hostBox.Min.Z + hostBox.Max.Z) / 2);
            if (surfaceCenter.X >= hostBox.Min.X && surfaceCenter.Y >= hostBox.Min.Y && hostBox.Min.Z >= hostBox.Min.Z &&
               surfaceCenter.X <= hostBox.Max.X && surfaceCenter.Y <= hostBox.Max.Y && surfaceCenter.Z <= hostBox.Max.Z)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a point on the first planar face among the top faces, or among the bottom faces
        /// when bTop is false; for a horizontal face its Z is the face height. It returns null for
        /// elements that are not Floor or SlabEdge, and for elements with no planar face on that
        /// side.
        /// </summary>
        private XYZ GetSlabFacePoint(Element ele, bool bTop = true)
        {
            XYZ topPoint = null;
            if (ele == null || !(ele is Floor || ele is SlabEdge))
            {
                return topPoint;
            }
            HostObject host = null;
            Floor floor = null;
            SlabEdge slabEdge = null;
            if (ele is Floor)
            {
                floor = ele as Floor;
                host = floor;
            }
            else if (ele is SlabEdge)
            {
                slabEdge = ele as SlabEdge;
                host = slabEdge;
            }
            if (host == null)
            {
                return topPoint;
            }
            IList<Reference> tmpReferList = null;
            if (bTop)
            {
                tmpReferList = HostObjectUtils.GetTopFaces(host);
            }
            else
            {
                tmpReferList = HostObjectUtils.GetBottomFaces(host);
            }
            foreach (Reference tmpRefer in tmpReferList)
            {
                GeometryObject geometryObject = host.GetGeometryObjectFromReference(tmpRefer);

                if (geometryObject is PlanarFace)
                {
                    PlanarFace tmpFace = geometryObject as PlanarFace;
                    topPoint = tmpFace.Origin;
                    break;
                }
            }
            return topPoint;
        }

        /// <summary>
        /// Tags every result this checker builds through errInfoWithoutHost.
        /// </summary>
        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.SurfaceAndStructureLayer;
            }
        }
    }
}
