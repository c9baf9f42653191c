using ZenbeZa.GModel;

namespace ZenbeZa.Shape
{
    /// <summary>
    /// 曲线图形
    /// </summary>
    public abstract class GCurveShape : GProperty
    {
    }
}
