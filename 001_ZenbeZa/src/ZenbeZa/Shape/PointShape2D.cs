using ZenbeZa.GModel;

namespace ZenbeZa.Shape
{
    /// <summary>
    /// 二维点图形
    /// </summary>
    public class PointShape2D : GProperty
    {
    }
}
