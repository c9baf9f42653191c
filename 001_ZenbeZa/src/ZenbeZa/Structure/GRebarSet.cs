/*
 * A GPropertySet subtype with no members of its own.
 */
using ZenbeZa.GModel;

namespace ZenbeZa.Structure
{
    public class GRebarSet : GPropertySet
    {
        public GRebarSet()
            : base()
        {

        }
    }
}
