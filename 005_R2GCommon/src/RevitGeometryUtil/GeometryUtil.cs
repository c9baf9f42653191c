using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace RevitGeometryUtil
{
    /// <summary>
    /// 几何计算工具
    /// </summary>
    public static class GeometryUtil
    {
        /// <summary>
        /// 构件包围盒的并集，各向外扩extend（英尺）
        /// </summary>
        public static BoundingBoxXYZ GetBoundingBox(List<Element> elements, double extend)
        {
            List<BoundingBoxXYZ> boxes = elements.Select(e => e.get_BoundingBox(null)).Where(b => b != null).ToList();
            return new BoundingBoxXYZ
            {
                Min = new XYZ(boxes.Min(b => b.Min.X) - extend, boxes.Min(b => b.Min.Y) - extend, boxes.Min(b => b.Min.Z) - extend),
                Max = new XYZ(boxes.Max(b => b.Max.X) + extend, boxes.Max(b => b.Max.Y) + extend, boxes.Max(b => b.Max.Z) + extend)
            };
        }

        /// <summary>
        /// 直线方向平行（同向或反向）；圆弧在平面上同心；其他为false
        /// </summary>
        public static bool IsParallel(Curve first, Curve second)
        {
            Line line1 = first as Line, line2 = second as Line;
            if (line1 != null && line2 != null)
            {
                return IsParallel(line1.Direction, line2.Direction);
            }
            Arc arc1 = first as Arc, arc2 = second as Arc;
            return arc1 != null && arc2 != null && new XYZ(arc1.Center.X - arc2.Center.X, arc1.Center.Y - arc2.Center.Y, 0).GetLength() < 1e-6;
        }

        /// <summary>
        /// 向量平行（同向或反向）
        /// </summary>
        public static bool IsParallel(XYZ first, XYZ second)
        {
            return first.Normalize().CrossProduct(second.Normalize()).GetLength() < 1e-6;
        }

        public static bool IsPerpendicular(Line first, Line second)
        {
            return Math.Abs(first.Direction.DotProduct(second.Direction)) < 1e-6;
        }

        public static XYZ MidPt(XYZ first, XYZ second)
        {
            return (first + second) / 2;
        }

        public static XYZ GetEndPoint(Curve curve, int index)
        {
            return curve.GetEndPoint(index);
        }

        public static IEnumerable<Solid> GetElemSolids(Element element)
        {
            return GetElemSolids(new Options(), element);
        }

        /// <summary>
        /// 构件几何中有面的实体
        /// </summary>
        public static IEnumerable<Solid> GetElemSolids(Options options, Element element)
        {
            return element.get_Geometry(options).OfType<Solid>().Where(s => s.Faces.Size > 0);
        }

        /// <summary>
        /// 圆弧类型：小于半圆为1，大于半圆为3；顺时针的再加1
        /// </summary>
        public static int GetArcType(Arc arc)
        {
            return (arc.Length > Math.PI * arc.Radius ? 3 : 1) + (arc.Normal.Z < 0 ? 1 : 0);
        }

        /// <summary>
        /// 各顶面的外轮廓；未给顶面时取实体朝上的平面
        /// </summary>
        public static List<List<Curve>> GetOutLoop(List<Solid> solids, List<PlanarFace> topFaces)
        {
            if (topFaces.Count == 0)
            {
                topFaces = solids.SelectMany(s => s.Faces.OfType<PlanarFace>()).Where(f => f.Normal.Z > 0.5).ToList();
            }
            return topFaces.Select(GetOutLoop).Where(loop => loop.Count > 0).ToList();
        }

        /// <summary>
        /// 面的外轮廓：所围面积最大的边环；没有面时为空
        /// </summary>
        public static List<Curve> GetOutLoop(PlanarFace face)
        {
            if (face == null)
            {
                return new List<Curve>();
            }
            List<List<Curve>> loops = face.EdgeLoops.Cast<EdgeArray>().Select(l => l.Cast<Edge>().Select(e => e.AsCurve()).ToList()).ToList();
            return loops.OrderByDescending(LoopArea).First();
        }

        private static double LoopArea(List<Curve> loop)
        {
            List<XYZ> points = loop.SelectMany(c => c.Tessellate().Skip(1)).ToList();
            return Math.Abs(points.Select((p, i) => p.X * points[(i + 1) % points.Count].Y - points[(i + 1) % points.Count].X * p.Y).Sum()) / 2;
        }

        /// <summary>
        /// 墙两端的底标高和顶标高（米）
        /// </summary>
        public static void GetWallFourVertexLevel(Wall wall, ref double startBottom, ref double startTop, ref double endBottom, ref double endTop)
        {
            BoundingBoxXYZ box = wall.get_BoundingBox(null);
            startBottom = endBottom = MathUtil.FeetConvert2Meter(box.Min.Z);
            startTop = endTop = MathUtil.FeetConvert2Meter(box.Max.Z);
        }

        /// <summary>
        /// 两平行线间的距离：第一条线起点到第二条（无限长）直线的距离
        /// </summary>
        public static double CalParallerLineDis(Line first, Line second)
        {
            XYZ w = first.GetEndPoint(0) - second.Origin;
            XYZ d = second.Direction;
            return (w - d * w.DotProduct(d)).GetLength();
        }
    }
}
