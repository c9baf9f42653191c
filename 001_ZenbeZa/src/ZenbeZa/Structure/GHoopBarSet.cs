/*
 * A GPropertySet subtype with no added members; only its type sets it apart.
 */
using ZenbeZa.GModel;

namespace ZenbeZa.Structure
{
    public class GHoopBarSet : GPropertySet
    {
        public GHoopBarSet()
            : base()
        {

        }
    }
}
