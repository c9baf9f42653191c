namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 钢筋基类
    /// </summary>
    public class GRebar : GProperty
    {
        public GRebar()
        {
        }
    }
}
