/*
 * Static planar geometry helpers for polygons held as Point3D lists; most methods use only X and
 * Y. ClearPoints drops near-coincident and nearly straight vertices, and IsAnticlockwise and
 * Anticlockwise run on its output together with the shoelace area from GetPolygonArea. Containment
 * goes through PointInFence's even-odd ray test, and GetRegionLineList supplies the closed edge
 * ring for the edge checks. GetPolygonCenter uses both to pull a centroid back inside a concave
 * outline. The class has no fields, so nothing is shared between calls; ClockwiseSortPoints and
 * SortPoints reorder the caller's list in place.
 */
using System;
using System.Collections.Generic;
using ZenbeZa.GModel;
using ZenbeZa.GModel.Geometry;

namespace Prilelia.Velo.BimDataModel
{
    /// <summary>
    /// 几何运算类
    /// </summary>
    public static class GraphicTools
    {
        #region 基本几何运算

        /// <summary>
        /// Only line[0] and line[1] are read; the result is whatever BeamLine.GetDistanceWithPoint
        /// reports for that pair.
        /// </summary>
        public static double GetDistance(Point3D pt, Point3D[] line)
        {
            var beamLine = new BeamLine(line[0], line[1]);
            return beamLine.GetDistanceWithPoint(pt);
        }

        public static double AngleBetween(Vector3D vector1, Vector3D vector2)
        {
            return Vector3D.AngleBetween(vector1, vector2);
        }

        /// <summary>
        /// 获取多边形面积
        /// </summary>
        /// <returns></returns>
        public static double GetPolygonArea(List<Point3D> points)
        {
            // Shoelace formula on X and Y only, with Z ignored; the modulo closes the ring back to
            // points[0]. Example: (0,0),(2,0),(2,2),(0,2) sums to 0+4+4+0 = 8, giving 4. Math.Abs
            // makes the result the same for either winding, so the area alone cannot show
            // orientation.
            double area = 0;

            int n = points.Count;                       // Point Count
            if (n < 3) return 0;    // 至少有三个顶点
            for (int i = 0; i < n; i++)
            {
                area += points[i].X * points[(i + 1) % n].Y;       // x1 * y2
                area -= points[i].Y * points[(i + 1) % n].X;       // y1 * x2;
            }

            return Math.Abs(area / 2);
        }

        /// <summary>
        /// 是否逆时针，true为逆时针，false为顺时针
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static bool IsAnticlockwise(List<Point3D> points)
        {
            // For each corner, the two edges meeting there are shifted 10 units along their
            // RotationVector direction and intersected, and the intersections form an offset
            // polygon. If that polygon's area is not larger than the cleaned polygon's, the offset
            // went inward and the method returns true, so the verdict rests on which side
            // RotationVector turns a direction. Equal areas count as true, and fewer than three
            // input points give an empty cleaned list with both areas 0, hence true.
            List<Point3D> center = new List<Point3D>();

            var pointsNoLink = ClearPoints(points);
            int n = pointsNoLink.Count;
            for (int i = 0; i < n; i++)
            {
                int m = (i + 1) % n;
                int e = (i + 2) % n;
                var vector1 = pointsNoLink[m] - pointsNoLink[i];
                var vector2 = pointsNoLink[e] - pointsNoLink[m];
                vector1.Normalize();
                vector2.Normalize();
                vector1 = vector1.RotationVector();
                vector2 = vector2.RotationVector();
                var line1 = new BeamLine(pointsNoLink[i] + vector1 * 10, pointsNoLink[m] + vector1 * 10);
                var line2 = new BeamLine(pointsNoLink[m] + vector2 * 10, pointsNoLink[e] + vector2 * 10);
                Point3D ptEnd;
                line1.IsIntersect(line2, out ptEnd);
                center.Add(ptEnd);
            }

            var polygon = GetPolygonArea(pointsNoLink);
            var polygonCenter = GetPolygonArea(center);
            if (polygon >= polygonCenter)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 去除点列表中共线的点以及相邻比较近的点
        /// </summary>
        /// <param name="pointList"></param>
        /// <returns></returns>
        public static List<Point3D> ClearPoints(List<Point3D> pointList)
        {
            // Fewer than three points return an empty list, not the input.
            var noLink = new List<Point3D>();
            if (pointList.Count < 3)
            {
                return noLink;
            }

            var noCompare = new List<Point3D>();

            // The first pass drops each point that lies within tolerance 1 of its successor, as
            // judged by CompareInRange. The last point is compared with the first, so a closing
            // copy of the start point is removed.
            for (int i = 0; i < pointList.Count; i++)
            {
                int j = (i + 1) % pointList.Count;
                if (!pointList[i].CompareInRange(pointList[j], 1))
                {
                    noCompare.Add(pointList[i]);
                }
            }

            // The second pass keeps the middle point j of each consecutive triple only when the
            // turn between the incoming and outgoing X/Y directions is at least 1 in
            // AngleBetween's units, so nearly straight vertices vanish. Because j starts at index
            // 1, the output is rotated by one position: A,B,C,D with every corner kept comes back
            // as B,C,D,A.
            for (int i = 0; i < noCompare.Count; ++i)
            {
                int j = (i + 1) % noCompare.Count;
                int k = (i + 2) % noCompare.Count;
                var vector1 = new Vector3D(noCompare[j].X - noCompare[i].X, noCompare[j].Y - noCompare[i].Y, 0);
                var vector2 = new Vector3D(noCompare[k].X - noCompare[j].X, noCompare[k].Y - noCompare[j].Y, 0);
                vector1.Normalize();
                vector2.Normalize();
                double angle = Vector3D.AngleBetween(vector1, vector2);
                if (!(angle < 1))
                {
                    noLink.Add(noCompare[j]);
                }
            }

            return noLink;
        }

        public static List<Point3D> Anticlockwise(List<Point3D> pointList)
        {
            // Returns the cleaned list rather than the input, reversed when IsAnticlockwise
            // reports false; IsAnticlockwise cleans its own copy again, and only its verdict is
            // used here.
            var pointListNew = ClearPoints(pointList);
            bool isAnticlockwise = IsAnticlockwise(pointListNew);
            if (isAnticlockwise == false)
            {
                var newList = new List<Point3D>();
                for (int i = pointListNew.Count - 1; i >= 0; i--)
                {
                    newList.Add(pointListNew[i]);
                }
                return newList;
            }
            else
            {
                return pointListNew;
            }
        }

        /// <summary>
        /// A true result means a belongs after b, because ClockwiseSortPoints swaps neighbours on
        /// true. The sorted order therefore puts points left of the centre before points at or
        /// right of it, and puts two points on the vertical centre line in ascending Y. Within a
        /// side, a precedes b when the rounded cross product is positive, and among collinear
        /// points the nearer one comes first.
        /// </summary>
        private static bool PointCmp(Point3D a, Point3D b, Point3D center)
        {
            // Points right of the centre are ordered against points left of it by that side
            // alone, before any angle about the centre is used.
            if (a.X - center.X >= 0 && b.X - center.X < 0)
                return true;
            if (a.X - center.X < 0 && b.X - center.X >= 0)
                return false;
            if (a.X - center.X == 0 && b.X - center.X == 0)
                return a.Y > b.Y;

            // The cross product is rounded to a whole number, so values between -0.5 and 0.5
            // count as collinear and fall through to the distance test.
            long det = Convert.ToInt64((a.X - center.X) * (b.Y - center.Y) - (b.X - center.X) * (a.Y - center.Y));
            if (det < 0)
                return true;
            if (det > 0)
                return false;

            // Squared distances are enough for the comparison, so no square root is taken.
            double d1 = (a.X - center.X) * (a.X - center.X) + (a.Y - center.Y) * (a.Y - center.Y);
            double d2 = (b.X - center.X) * (b.X - center.X) + (b.Y - center.Y) * (b.Y - center.Y);
            return d1 > d2;
        }

        public static void ClockwiseSortPoints(List<Point3D> vPoints)
        {
            //计算重心
            var center = new Point3D();
            // The centre is the plain average of the vertex X and Y values, not the area centroid.
            // For an empty list the loops never run, and the double division by zero gives NaN
            // rather than throwing.
            double x = 0, y = 0;
            for (int i = 0; i < vPoints.Count; i++)
            {
                x += vPoints[i].X;
                y += vPoints[i].Y;
            }

            center.X = x / vPoints.Count;
            center.Y = y / vPoints.Count;

            //冒泡排序
            for (int i = 0; i < vPoints.Count - 1; i++)
            {
                // Bubble sort: each outer pass carries the point that PointCmp ranks last to the
                // end of the unsorted prefix, so n points need up to n(n-1)/2 comparisons.
                for (int j = 0; j < vPoints.Count - i - 1; j++)
                {
                    if (PointCmp(vPoints[j], vPoints[j + 1], center))
                    {
                        Point3D temp = vPoints[j];
                        vPoints[j] = vPoints[j + 1];
                        vPoints[j + 1] = temp;
                    }
                }
            }
        }

        #endregion

        #region 区域相关

        /// <summary>
        /// 由点列表得到区域线列表
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static List<BeamLine> GetRegionLineList(List<Point3D> points)
        {
            // Builds a closed ring: n points give n segments, the last joining points[n-1] back to
            // points[0]. A single point gives one zero-length segment from the point to itself,
            // and an empty list gives none.
            var list = new List<BeamLine>();
            for (int i = 0; i < points.Count; ++i)
            {
                int anthor = (i + 1) % points.Count;
                list.Add(new BeamLine(points[i], points[anthor]));
            }
            return list;
        }

        /// <summary>
        /// 排序点列表
        /// </summary>
        public static void SortPoints(List<Point3D> pointList, Point3D refPoint)
        {
            // 使用SortedDictionary存储点到参考点的距离，最后取其value得到排序好的点
            var dic = new SortedDictionary<double, List<Point3D>>();
            // Keys are exact double distances, so only identical distances share a bucket. Points
            // in one bucket keep their input order, and the list ends up in ascending distance
            // from refPoint.
            foreach (var pt in pointList)
            {
                // 距离作为key，所以有相同距离的点
                double key = pt.DistanceTo(refPoint);
                if (!dic.ContainsKey(key))
                {
                    dic[key] = new List<Point3D>();
                }
                dic[key].Add(pt);
            }

            // 使用dic.Values的属性，取出所有点
            pointList.Clear();
            foreach (var list in dic.Values)
            {
                pointList.AddRange(list);
            }
        }

        /// <summary>
        /// 判定点是否在给定区域内！
        /// </summary>
        /// <param name="point"></param>
        /// <param name="fencePnts"></param>
        /// <returns></returns>
        public static bool PointInFence(Point3D point, List<Point3D> fencePnts)
        {
            //按照奇偶原理进行点是否在区域内判定。 
            int j = 0;
            // Casts a ray toward +X and counts the edges it crosses; an odd count means inside.
            // Example: for the square (0,0),(2,0),(2,2),(0,2) and the point (1,1), only the edge
            // at x = 2 is crossed, so the count is 1 and the result is true.
            int count = 0;
            for (int i = 0; i < fencePnts.Count; i++)
            {
                j = (i + 1) % fencePnts.Count;
                var p1 = fencePnts[i];
                // Horizontal edges are skipped, since the interpolation below would divide by zero
                // for them.
                if (p1.Y == fencePnts[j].Y)
                    continue;
                // The half-open Y range [lower, upper) assigns a vertex's Y to only one of two
                // edges that continue past it, so a ray through that vertex is counted once.
                if (!(point.Y >= fencePnts[i].Y && point.Y < fencePnts[j].Y) && !(point.Y >= fencePnts[j].Y && point.Y < fencePnts[i].Y))
                    continue;
                // A crossing counts only when the edge's X at point.Y lies strictly right of the
                // point; a point exactly on the boundary may come out either way, which is why the
                // ContainLine variants test edges first.
                if (point.X < (fencePnts[j].X - fencePnts[i].X) * (point.Y - fencePnts[i].Y) / (fencePnts[j].Y - fencePnts[i].Y) + fencePnts[i].X)
                    ++count;
            }
            return count % 2 > 0;
        }

        /// <summary>
        /// 给范围内的几何关系，扩大范围内的包含关系场景
        /// </summary>
        /// <param name="point"></param>
        /// <param name="fencePnts"></param>
        /// <returns></returns>
        public static bool PointInFenceContainLine(Point3D point, List<Point3D> fencePnts)
        {
            // A point lying on an edge, per BeamLine.Contains, counts as inside before the
            // even-odd test runs.
            var regionLines = GetRegionLineList(fencePnts);
            if (PointInLines(point, regionLines))
            {
                return true;
            }
            return PointInFence(point, fencePnts);
        }

        /// <summary>
        /// 判断点是否在范围线内
        /// </summary>
        /// <param name="point"></param>
        /// <param name="regionLines"></param>
        /// <returns></returns>
        public static bool PointInLines(Point3D point, List<BeamLine> regionLines)
        {
            foreach (var li in regionLines)
            {
                if (li.Contains(point))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 从点坐标列表得到包围盒（最大、以搜索点集中点的坐标）
        /// </summary>
        /// <param name="vertexs">坐标点集</param>
        /// <param name="isExistWallLimb">墙柱是否存在暗柱</param>
        /// <returns></returns>
        public static BoundingBox GetRectanglePoint(List<Point3D> vertexs, bool isExistWallLimb)
        {
            // The box spans the per-axis minimum and maximum over all vertices, so its corners
            // need not be vertices themselves.
            if (vertexs.Count == 0)
                return new BoundingBox();
            double xMax = vertexs[0].X, xMin = vertexs[0].X;
            double yMax = vertexs[0].Y, yMin = vertexs[0].Y;
            double zMax = vertexs[0].Z, zMin = vertexs[0].Z;
            foreach (var vertex in vertexs)
            {
                xMax = Math.Max(xMax, vertex.X);
                xMin = Math.Min(xMin, vertex.X);
                yMax = Math.Max(yMax, vertex.Y);
                yMin = Math.Min(yMin, vertex.Y);
                zMax = Math.Max(zMax, vertex.Z);
                zMin = Math.Min(zMin, vertex.Z);
            }
            var p1 = new Point3D(xMin, yMin, zMin);
            var p2 = new Point3D(xMax, yMax, zMax);
            return new BoundingBox(p1, p2);
        }

        /// <summary>
        /// 根据矩阵，得到新的包围盒
        /// </summary>
        public static BoundingBox GetRectanglePoint(List<Point3D> vertexs, Matrix3D matrix)
        {
            // Each vertex is transformed by matrix before the per-axis extremes are taken, so the
            // box is axis-aligned in the transformed frame; an empty list gives a default
            // BoundingBox.
            var n = vertexs.Count;
            if (n == 0) return new BoundingBox();
            var pt = matrix.Transform(vertexs[0]);
            var xMax = pt.X;
            var xMin = pt.X;
            var yMax = pt.Y;
            var yMin = pt.Y;
            var zMax = pt.Z;
            var zMin = pt.Z;

            for (int i = 1; i < n; ++i)
            {
                pt = matrix.Transform(vertexs[i]);
                xMax = Math.Max(xMax, pt.X);
                xMin = Math.Min(xMin, pt.X);
                yMax = Math.Max(yMax, pt.Y);
                yMin = Math.Min(yMin, pt.Y);
                zMax = Math.Max(zMax, pt.Z);
                zMin = Math.Min(zMin, pt.Z);
            }

            var p1 = new Point3D(xMin, yMin, zMin);
            var p2 = new Point3D(xMax, yMax, zMax);
            return new BoundingBox(p1, p2);
        }

        /// <summary>
        /// 获取保护层厚度
        /// </summary>
        /// <param name="stirrupBarPoints">箍筋坐标</param>
        /// <param name="isExistWallLimb">墙柱是否存在暗柱</param>
        /// <param name="rectangle">包围墙柱端头线的包围盒</param>
        /// <returns></returns>
        public static double GetConcreteCover(List<List<Point3D>> stirrupBarPoints, bool isExistWallLimb, BoundingBox rectangle)
        {
            // 70.0 is returned when there are no stirrup lists or all of them are empty. Otherwise
            // only the first non-empty list counts, and the cover is rectangle's MaxPt.X minus
            // that stirrup box's MaxPt.X, e.g. 500 − 470 = 30, measured on the +X side only.
            var concreteThickness = 70.0;
            foreach (var stirrupBarPoint in stirrupBarPoints)
            {
                if (stirrupBarPoint.Count == 0) continue;
                var stirrupRectangle = GetRectanglePoint(stirrupBarPoint, isExistWallLimb);
                concreteThickness = rectangle.MaxPt.X - stirrupRectangle.MaxPt.X;
                break;
            }
            return concreteThickness;
        }

        /// <summary>
        /// 将自由度设置为1
        /// </summary>
        /// <param name="point"></param>
        /// <param name="fencePnts"></param>
        /// <returns></returns>
        public static bool PointInFenceFuzzyContainLine(Point3D point, List<Point3D> fencePnts)
        {
            // Works like PointInFenceContainLine, except that edges are tested with
            // BeamLine.FuzzyContains.
            var regionLines = GetRegionLineList(fencePnts);
            foreach (var li in regionLines)
            {
                if (li.FuzzyContains(point))
                    return true;
            }
            return PointInFence(point, fencePnts);
        }

        /// <summary>
        /// 根据点是否一致判断points中是否包含point
        /// </summary>
        public static bool ContainsPoint(List<Point3D> points, Point3D point)
        {
            // Returns true at the first point within tolerance 1 per CompareInRange, so near
            // matches count as present.
            foreach(var pt in points)
            {
                if (pt.CompareInRange(point, 1))
                    return true;
            }
            return false;
        }

        internal static Point3D GetPolygonCenter(List<Point3D> squareVertices)
        {
            Point3D center = new Point3D();

            int n = squareVertices.Count;
            if (n == 0)
            {
                return center;
            }

            if (n == 1)
            {
                return squareVertices[0];
            }

            if (n == 2)
            {
                center.X = (squareVertices[0].X + squareVertices[1].X) / 2;
                center.Y = (squareVertices[0].Y + squareVertices[1].Y) / 2;
                return center;
            }

            // 如果是3个点 则简单直接的为三个点的和/3为中点
            if (n == 3)
            {
                center.X = (squareVertices[0].X + squareVertices[1].X + squareVertices[2].X) / 3;
                center.Y = (squareVertices[0].Y + squareVertices[1].Y + squareVertices[2].Y) / 3;
                return center;
            }

            // Four or more vertices are fanned into triangles (p0, p1, p2) from the first vertex,
            // and each triangle's vertex sums are weighted by its signed area from GetArea.
            // Dividing by the total area and by 3 then gives the area centroid for either winding.
            // Example: the unit square (0,0),(1,0),(1,1),(0,1) gives triangles of area 0.5 each, X
            // = 1.0 + 0.5 = 1.5, Y = 0.5 + 1.0 = 1.5 and S = 1, hence the centre (0.5, 0.5).
            Point3D p0 = squareVertices[0];
            double _S, S = 0;
            double _X, X = 0;
            double _Y, Y = 0;

            Point3D p1 = squareVertices[1];
            for (int i = 2; i < squareVertices.Count; ++i)
            {
                Point3D p2 = squareVertices[i];

                _S = GetArea(p0, p1, p2);
                _X = (p0.X + p1.X + p2.X) * _S;
                _Y = (p0.Y + p1.Y + p2.Y) * _S;

                S += _S;
                X += _X;
                Y += _Y;

                p1 = p2;
            }

            center.X = X / S / 3;
            center.Y = Y / S / 3;

            // 计算出的中点需要判断中点是否坐落在空间内 
            if (PointInFence(center, squareVertices))
            {
                return center;
            }

            // The horizontal line's hits with the edges are sorted by X, and the centre moves to
            // the midpoint of the pair GetIndex picks while keeping its Y. The vertical pass then
            // does the same in Y, and a moved centre has Z 0.
            var lineStart = new BeamLine(center, center + new Vector3D(1, 0, 0));
            var pts = GetIntersectPoints(lineStart, squareVertices);
            pts.Sort((pointFirst, pointCompare) => { return pointFirst.X < pointCompare.X ? -1 : pointFirst.X > pointCompare.X ? 1 : 0; });
            if (pts.Count >= 2)
            {
                int index = GetIndex(pts.Count);
                center = new Point3D(pts[index].X + (pts[index + 1].X - pts[index].X) / 2, center.Y, 0);
            }

            var line = new BeamLine(center, center + new Vector3D(0, 1, 0));
            pts = GetIntersectPoints(line, squareVertices);
            // With fewer than two vertical hits, the X-adjusted centre is kept.
            if (pts.Count < 2)
            {
                return center;
            }
            pts.Sort((pointFirst, pointCompare) => { return pointFirst.Y < pointCompare.Y ? -1 : pointFirst.Y > pointCompare.Y ? 1 : 0; });
            if (pts.Count >= 2)
            {
                int index = GetIndex(pts.Count);
                center = new Point3D(center.X, pts[index].Y + (pts[index + 1].Y - pts[index].Y) / 2, 0);
            }

            return center;
        }

        private static int GetIndex(int n)
        {
            // Picks an even index near the middle, so pts[index] and pts[index+1] form an
            // entry/exit pair under the even-odd rule: 2→0, 4→2, 6→2, 8→4. For n ≥ 2, index+1
            // stays below n.
            var index = n / 2;
            if (index % 2 != 0)
            {
                index = index - 1;
            }

            return index;
        }

        private static List<Point3D> GetIntersectPoints(BeamLine line, List<Point3D> squareVertices)
        {
            // Collects every point where IsIntersect reports a hit against one of the closed-ring
            // edges, in edge order.
            var list = GetRegionLineList(squareVertices);
            var ptList = new List<Point3D>();
            foreach (var bl in list)
            {
                Point3D pt = new Point3D();
                if (line.IsIntersect(bl, out pt))
                {
                    ptList.Add(pt);
                }
            }
            return ptList;
        }

        private static double GetArea(Point3D p0, Point3D p1, Point3D p2)
        {
            double S = 0;
            // Signed triangle area, half the cross product of p1−p0 and p2−p0, positive for
            // counterclockwise order in a Y-up frame. Example: (0,0),(1,0),(0,1) gives 1/2 = 0.5.
            S = p0.X * p1.Y + p1.X * p2.Y + p2.X * p0.Y - p1.X * p0.Y - p2.X * p1.Y - p0.X * p2.Y;

            return S / 2;
        }

        #endregion

        #region 构件层相关

        /// <summary>
        /// 判断是否需要交换筋的上下左右
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static bool NeedSwapLeftRight(Vector3D vector)
        {
            // The copy is normalised, and near-axis directions are snapped: within 3 AngleBetween
            // units of +X its Y is dropped, and within 3 of +Y its X is dropped. The rebuilt
            // vectors take Z from the original, unnormalised vector.
            var vectorLongitude = new Vector3D(vector.X, vector.Y, vector.Z);
            vectorLongitude.Normalize();
            var vectorReorigin = new Vector3D(vectorLongitude.X, vectorLongitude.Y, vectorLongitude.Z);
            var angleToX = Vector3D.AngleBetween(new Vector3D(1, 0, 0), vectorReorigin);
            var angleToY = Vector3D.AngleBetween(new Vector3D(0, 1, 0), vectorReorigin);
            //垂直于Z的方向和水平方向在同一个方向上下来
            if (angleToX < 3)
            {
                vectorReorigin = new Vector3D(vectorReorigin.X, 0, vector.Z);
            }
            if (angleToY < 3)
            {
                vectorReorigin = new Vector3D(0, vector.Y, vector.Z);
            }
            vectorReorigin.Normalize();
            // The reference is turned a quarter, flipped to a non-negative Y, then turned back,
            // which picks one of the two directions along the line. The method returns true when
            // vector points against that choice, i.e. when the dot product is negative.
            vectorReorigin = vectorReorigin.RotationVector(Math.PI / 2);
            if (vectorReorigin.Y < 0)
            {
                vectorReorigin *= -1;
            }
            var checkVector = new Vector3D(vectorReorigin.X, vectorReorigin.Y, vectorReorigin.Z);
            checkVector = checkVector.RotationVector(-Math.PI / 2);
            return Vector3D.DotProduct(vector, checkVector) < 0;
        }

        #endregion
    }
}
