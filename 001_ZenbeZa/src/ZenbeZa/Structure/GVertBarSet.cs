/*
 * A GPropertySet subtype that adds nothing beyond its distinct type.
 */
using ZenbeZa.GModel;

namespace ZenbeZa.Structure
{
    public class GVertBarSet : GPropertySet
    {
        public GVertBarSet()
            : base()
        {

        }
    }
}
