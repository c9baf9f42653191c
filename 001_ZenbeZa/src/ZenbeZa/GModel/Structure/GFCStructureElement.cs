namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 结构构件基类
    /// </summary>
    public class GFCStructureElement : GElement
    {
        public GFCStructureElement()
        {
        }
    }
}
