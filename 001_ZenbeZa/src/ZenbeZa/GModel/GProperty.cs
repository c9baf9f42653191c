/*
 * Empty base class shared by spans, rebars and shape properties.
 */
namespace ZenbeZa.GModel
{
    /// <summary>
    /// 属性基类：以类名为节点名导出，其Attribute标记的属性为节点属性
    /// </summary>
    public class GProperty
    {
        public GProperty()
        {
        }
    }
}

namespace ZenbeZa.Solver
{
}
