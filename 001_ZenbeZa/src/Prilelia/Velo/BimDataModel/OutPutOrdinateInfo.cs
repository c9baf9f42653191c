/*
 * Pairs a bar's BarInfo with a single Point3D position, stored through plain get/set properties
 * with no checks.
 */
using ZenbeZa.GModel;
using ZenbeZa.GModel.Geometry;

namespace Prilelia.Velo.BimDataModel
{
    public class OutPutOrdinateInfo
    {
        private Point3D _pt;
        private BarInfo _barInfo;

        public BarInfo BarInfo
        {
            get { return _barInfo; }
            set { _barInfo = value; }
        }

        public Point3D Pt
        {
            get { return _pt; }
            set { _pt = value; }
        }
    }
}
