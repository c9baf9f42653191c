/*
 * Rectangular section profile that sets its profile type when constructed and reports B as its
 * width and H as its length.
 */
using ZenbeZa.GModel;

namespace Prilelia.Velo.BimDataModel
{
    /// <summary>
    /// 矩形截面 b x h
    /// </summary>
    public class RectangleProfile : BaseProfile
    {
        public RectangleProfile()
        {
            ProfileType = ProfileType.Rectangle;
        }

        public int B { get; set; }

        public int H { get; set; }

        public override int GetProfileWidth()
        {
            return B;
        }

        public override int GetProfileLength()
        {
            return H;
        }
    }
}
