/*
 * A list of GProperty items that adds nothing beyond the list itself.
 */
using System.Collections.Generic;

namespace ZenbeZa.GModel
{
    /// <summary>
    /// 属性集合，导出为以属性名命名的节点
    /// </summary>
    public class GPropertySet : List<GProperty>
    {
        public GPropertySet()
        {
        }
    }
}
