/*
 * Polygon made of line and arc segments added in order. Each curve is wrapped in an arc shape if
 * it is a GArc2D, otherwise in a line shape. The text joins the segment texts with "|".
 */
using System.Collections.Generic;
using System.Linq;
using ZenbeZa.GModel;
using ZenbeZa.Geometry;

namespace ZenbeZa.Shape
{
    /// <summary>
    /// 由直线和弧线依次围成的多边形，文本为各段以"|"相连（直线、弧线同GLineShape、GArcShape）
    /// </summary>
    public class Polygon2DForCurve : GProperty
    {
        private readonly List<GCurveShape> m_Curves = new List<GCurveShape>();

        public void AddCurve(GCurve curve)
        {
            GCurveShape shape = curve is GArc2D ? (GCurveShape)new GArcShape() : new GLineShape();
            shape.SetCurve(curve);
            m_Curves.Add(shape);
        }

        public override string ToString()
        {
            return string.Join("|", m_Curves.Select(c => c.ToString()));
        }
    }
}
