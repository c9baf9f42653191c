/*
 * Abstract curve shape property holding a curve location, set either directly or through SetCurve.
 */
using ZenbeZa.GModel;
using ZenbeZa.Geometry;

namespace ZenbeZa.Shape
{
    /// <summary>
    /// 曲线图形，坐标为毫米
    /// </summary>
    public abstract class GCurveShape : GProperty
    {
        public GCurve Location { get; set; }

        public void SetCurve(GCurve curve)
        {
            Location = curve;
        }
    }
}
