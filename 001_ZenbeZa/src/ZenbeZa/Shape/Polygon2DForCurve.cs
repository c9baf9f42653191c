using ZenbeZa.GModel;

namespace ZenbeZa.Shape
{
    /// <summary>
    /// 由直线和弧线围成的多边形
    /// </summary>
    public class Polygon2DForCurve : GProperty
    {
    }
}
