/*
 * Planar polygon property holding an ordered vertex list. Polygons are compared by shape within a
 * 1 mm tolerance. Rotate and both mirrors build new polygons through Map, so the source is never
 * altered. The text form joins each vertex's one-decimal "x,y" with semicolons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenbeZa.GModel;
using ZenbeZa.GModel.Geometry;

namespace ZenbeZa.Shape
{
    /// <summary>
    /// 平面多边形（毫米），文本为各顶点"x,y"以";"相连
    /// </summary>
    public class Polygon2D : GProperty
    {
        /// <summary>
        /// 顶点比较的容差（毫米）
        /// </summary>
        private const double Tolerance = 1.0;

        public Polygon2D()
        {
            Vertexs = new List<Point2D>();
        }

        public List<Point2D> Vertexs { get; private set; }

        /// <summary>
        /// 顶点集合相同（不计顺序，容差1毫米）
        /// </summary>
        public bool IsAlmostEquals(Polygon2D other)
        {
            // Every vertex here needs some vertex of the other polygon within 1 mm on both axes.
            // With equal counts but repeated points, A,A,B against A,B,B still returns true.
            return other != null && other.Vertexs.Count == Vertexs.Count
                && Vertexs.All(p => other.Vertexs.Any(q => Math.Abs(p.X - q.X) <= Tolerance && Math.Abs(p.Y - q.Y) <= Tolerance));
        }

        /// <summary>
        /// 与IsAlmostEquals相同：比较的是形状而不是对象
        /// </summary>
        public override bool Equals(object obj)
        {
            return IsAlmostEquals(obj as Polygon2D);
        }

        public override int GetHashCode()
        {
            // Hashing on the vertex count alone keeps polygons that are equal within tolerance in
            // the same bucket, which a coordinate-based hash could split.
            return Vertexs.Count;
        }

        /// <summary>
        /// 绕原点逆时针旋转（弧度）后的多边形
        /// </summary>
        public Polygon2D Rotate(double angle)
        {
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            return Map(p => new Point2D(p.X * cos - p.Y * sin, p.X * sin + p.Y * cos));
        }

        /// <summary>
        /// 垂直镜像：关于X轴
        /// </summary>
        public Polygon2D PerpendicularMirror()
        {
            return Map(p => new Point2D(p.X, -p.Y));
        }

        /// <summary>
        /// 水平镜像：关于Y轴
        /// </summary>
        public Polygon2D HorizontalMirror()
        {
            return Map(p => new Point2D(-p.X, p.Y));
        }

        private Polygon2D Map(Func<Point2D, Point2D> map)
        {
            Polygon2D polygon = new Polygon2D();
            polygon.Vertexs.AddRange(Vertexs.Select(map));
            return polygon;
        }

        public override string ToString()
        {
            return string.Join(";", Vertexs.Select(PointShape2D.ToString));
        }
    }
}
