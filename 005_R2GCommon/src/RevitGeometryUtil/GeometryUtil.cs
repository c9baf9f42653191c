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
        /// 直线方向平行（同向或反向）；圆弧同心；其他为false
        /// </summary>
        public static bool IsParallel(Curve first, Curve second)
        {
            Line line1 = first as Line, line2 = second as Line;
            if (line1 != null && line2 != null)
            {
                XYZ a = line1.Direction, b = line2.Direction;
                XYZ cross = new XYZ(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
                return cross.GetLength() < 1e-6;
            }
            Arc arc1 = first as Arc, arc2 = second as Arc;
            return arc1 != null && arc2 != null && arc1.Center.IsAlmostEqualTo(arc2.Center, 1e-6);
        }

        /// <summary>
        /// 两平行线间的距离：第一条线起点到第二条（无限长）直线的距离
        /// </summary>
        public static double CalParallerLineDis(Line first, Line second)
        {
            XYZ w = first.GetEndPoint(0) - second.Origin;
            XYZ d = second.Direction;
            double along = w.X * d.X + w.Y * d.Y + w.Z * d.Z;
            return (w - d * along).GetLength();
        }
    }
}
