/*
 * Holds the span elements of one beam and orders them along the beam. Sort takes the plan
 * direction of the first curve-located span and gathers every span endpoint. GetEndPoints keeps
 * the two endpoints farthest apart as Left and Right, and the spans are then sorted by how far
 * their midpoints lie from Left. ObtainSpanInfo depends on that state: it passes Left to a
 * SpanUnit for each span and numbers the resulting SpanInfo entries, adding a leading entry for
 * the start of the beam.
 */
using System;
using System.Collections.Generic;

namespace RevitExport.GARTADOR
{
    /// <summary>
    /// 梁单元
    /// 一个集中标注的梁包含多个梁跨，每跨包含左右支座
    /// 梁单元可以记录梁的方向、氛围梁跨和支座等信息
    /// </summary>
    internal class BeamUnit
    {
        /// <summary>
        /// 梁跨
        /// </summary>
        public List<Autodesk.Revit.DB.Element> SpanElements
        {
            get { return spanELements; }
            set { spanELements = value; }
        }
        /// <summary>
        /// 梁的类型，为悬长或者框架梁
        /// </summary>
        public ZenbeZa.GModel.BeamType BeamType { get; set; }
        /// <summary>
        /// 梁左侧端点
        /// </summary>
        public Autodesk.Revit.DB.XYZ Left { get; set; }
        /// <summary>
        /// 梁右侧端点
        /// </summary>
        public Autodesk.Revit.DB.XYZ Right { get; set; }
        /// <summary>
        /// 按照左右位置排序
        /// </summary>
        public void Sort()
        {
            // Endpoints go into a set that uses the shared XYZComparer to decide which points
            // count as the same.
            HashSet<Autodesk.Revit.DB.XYZ> pts = new HashSet<Autodesk.Revit.DB.XYZ>(comparer);
            Autodesk.Revit.DB.XYZ dir = null;
            int n = 0;
            foreach (var item in SpanElements)
            {
                var loc = item.Location;
                if (loc is Autodesk.Revit.DB.LocationCurve)
                {
                    var curve = (loc as Autodesk.Revit.DB.LocationCurve).Curve;
                    var pt1 = curve.GetEndPoint(0);
                    var pt2 = curve.GetEndPoint(1);
                    pts.Add(pt1);
                    pts.Add(pt2);
                    // Only the first curve-located span gives the direction, flattened to the XY
                    // plane. Flipping it so Y is not negative makes spans drawn in opposite
                    // directions give the same dir, except along the X axis, where Y is 0 and the
                    // sign stays as drawn.
                    if (n == 0)
                    {
                        pt1 = new Autodesk.Revit.DB.XYZ(pt1.X, pt1.Y, 0);
                        pt2 = new Autodesk.Revit.DB.XYZ(pt2.X, pt2.Y, 0);
                        dir = (pt1 - pt2).Normalize();
                        if (dir.Y < 0)
                        {
                            dir = -dir;
                        }
                    }
                    n++;
                }
            }

            Autodesk.Revit.DB.XYZ left = null;
            Autodesk.Revit.DB.XYZ right = null;
            // When no span has a LocationCurve, the method returns with Left, Right and the span
            // order unchanged.
            if (dir == null)
                return;
            GetEndPoints(pts, dir, ref left, ref right);

            if (left == null || right == null)
            {
                throw new Exception("梁跨信息获取失败");
            }
            this.Left = left;
            this.Right = right;
            // Left must be set before this sort, since SpanComparison measures from it.
            SpanElements.Sort(SpanComparison);
        }
        /// <summary>
        /// 获得第一跨
        /// </summary>
        /// <returns></returns>
        public Autodesk.Revit.DB.Element GetFirstSpan()
        {
            // Throws ArgumentOutOfRangeException when SpanElements is empty.
            return SpanElements[0];
        }
        /// <summary>
        /// 对梁进行排序
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private int SpanComparison(Autodesk.Revit.DB.Element x, Autodesk.Revit.DB.Element y)
        {
            // Spans are ordered by the distance of their midpoint from Left, nearest first; equal
            // distances return 1.
            var ptx = GetCenterPt(x);
            var pty = GetCenterPt(y);
            if (ptx.IsAlmostEqualTo(Left))
            {
                return 1;
            }
            if (pty.IsAlmostEqualTo(Left))
            {
                return -1;
            }
            if (ptx.DistanceTo(Left) < pty.DistanceTo(Left))
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// 获得左右端点
        /// </summary>
        /// <param name="xyzList"></param>
        /// <param name="dir"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static void GetEndPoints(IEnumerable<Autodesk.Revit.DB.XYZ> xyzList, 
            Autodesk.Revit.DB.XYZ dir,
            ref Autodesk.Revit.DB.XYZ left,
            ref Autodesk.Revit.DB.XYZ right)
        {
            #region 获得端点
            // The first point is the seed. The point farthest from the seed becomes left, and the
            // point farthest from left becomes right. For points on one line at x = 5, 0, 10, in
            // that order, the seed 5 ties 0 and 10, so the strict '>' keeps 0 as left; right is
            // then 10.
            Autodesk.Revit.DB.XYZ pt = null;

            foreach (var item in xyzList)
            {
                pt = item;
                break;
            }
            double max = 0.0;
            double d = 0.0;
            foreach (var item in xyzList)
            {
                if (pt.IsAlmostEqualTo(item))
                {
                    continue;
                }
                d = pt.DistanceTo(item);
                if (d > max)
                {
                    max = d;
                    left = item;
                }
            }
            max = 0;
            foreach (var item in xyzList)
            {
                if (left.IsAlmostEqualTo(item))
                {
                    continue;
                }
                d = left.DistanceTo(item);
                if (d > max)
                {
                    max = d;
                    right = item;
                }
            }
            #endregion
            // The pair is then oriented. Sort passes a dir whose Y is not negative, so the angle
            // lies between 0 and pi. Above 3pi/4 the beam runs close to −X and the smaller X
            // becomes left. Otherwise the smaller Y becomes left, or the smaller X when both Y
            // values are exactly equal.
            double angle = dir.AngleTo(Autodesk.Revit.DB.XYZ.BasisX);
            if (angle > (Math.PI - Math.PI / 4))
            {
                if (left.X > right.X)
                {
                    var tempPt = left;
                    left = right;
                    right = tempPt;
                    return;
                }
            }
            else if (left.Y.Equals(right.Y))
            {
                if (left.X > right.X)
                {
                    var tempPt = left;
                    left = right;
                    right = tempPt;
                    return;
                }
            }
            else if (left.Y > right.Y)
            {
                var tempPt = left;
                left = right;
                right = tempPt;
            }
        }
        /// <summary>
        /// 获得梁的中心点
        /// </summary>
        /// <param name="beam"></param>
        /// <returns></returns>
        private Autodesk.Revit.DB.XYZ GetCenterPt(Autodesk.Revit.DB.Element beam)
        {
            if (beam == null)
            {
                throw new Exception("beam为空值");
            }
            // Returns the midpoint of the two endpoints; for an arc this is the chord midpoint,
            // not a point on the curve. beam must have a LocationCurve.
            Autodesk.Revit.DB.Curve curve = (beam.Location as Autodesk.Revit.DB.LocationCurve).Curve;
            var pt1 = curve.GetEndPoint(0);
            var pt2 = curve.GetEndPoint(1);
            return new Autodesk.Revit.DB.XYZ((pt1.X + pt2.X) / 2.0, (pt1.Y + pt2.Y) / 2.0, (pt1.Z + pt2.Z) / 2.0);
        }
        /// <summary>
        /// 组装钢筋信息
        /// </summary>
        /// <returns></returns>
        public List<SpanInfo> ObtainSpanInfo()
        {
            // Left must already be set by Sort. Each span expands to the SpanInfo entries its
            // SpanUnit produces, kept in span order.
            List<SpanInfo> list = new List<SpanInfo>();
            foreach (var item in spanELements)
            {
                var unit = new SpanUnit(item, Left);
                list.AddRange(unit.GetSpanInfo());
            }
            // An empty list gives an empty result, with no leading entry.
            var result = new List<SpanInfo>();
            SpanInfo tempInfo = new SpanInfo();
            {
                var n = 1;
                    for (int k = 0; k < list.Count; k++)
                    {
                        if (k == 0)
                        {
                            // A non-empty list always gets a leading entry. Without a left seat
                            // that entry has Code Int32.MinValue and numbering starts at 0. With
                            // one it has Code -1 and two SeatInfo values carrying the first seat's
                            // width, and numbering starts at 1. Three entries thus give codes
                            // MinValue, 0, 1, 2 or -1, 1, 2, 3.
                            if (!list[k].Left.HasSeat)
                            {
                                var info = new SpanInfo();
                                info.Code = Int32.MinValue;
                                n = 0;
                                result.Add(info);
                                tempInfo = list[k];
                                tempInfo.Code = n;
                                
                            }
                            else
                            {
                                var info = new SpanInfo();
                                info.Code = -1;
                                info.Left = new SeatInfo(null, list[k].Left.Width);
                                info.Right = new SeatInfo(null, list[k].Left.Width);
                                result.Add(info);
                                tempInfo = list[k];
                                tempInfo.Code = n;
                            }
                        }
                        // If the last entry has no right seat, its Left and Right are set to null.
                        if (k == list.Count - 1)
                        {
                            tempInfo = list[k];
                            if (!tempInfo.Right.HasSeat)
                            {
                                tempInfo.Left = null;
                                tempInfo.Right = null;
                                    
                            }
                            tempInfo.Code = n;
                        }
                        else
                        {
                            tempInfo = list[k];
                            tempInfo.Code = n;
                        }
                        n++;
                        result.Add(tempInfo);
                    }
                    return result;
                
            }
        }
        /// <summary>
        /// 梁元素列表
        /// </summary>
        private List<Autodesk.Revit.DB.Element> spanELements = new List<Autodesk.Revit.DB.Element>();
        /// <summary>
        /// 梁跨单元
        /// </summary>
        private List<SpanUnit> spanUnits = new List<SpanUnit>();
        /// <summary>
        /// XYZ比较器
        /// </summary>
        private static XYZComparer comparer = new XYZComparer();
    }
}
