/*
 * Variable-height rectangular profile that sets its profile type when constructed and stores one
 * width with separate bottom and top heights.
 */
using ZenbeZa.GModel;

namespace Prilelia.Velo.BimDataModel
{
    /// <summary>
    /// 变截面矩形：宽 b，底部高与顶部高
    /// </summary>
    public class VariableProfile : BaseProfile
    {
        public VariableProfile()
        {
            ProfileType = ProfileType.Variable;
        }

        public int B { get; set; }

        public int BottomH { get; set; }

        public int TopH { get; set; }
    }
}
