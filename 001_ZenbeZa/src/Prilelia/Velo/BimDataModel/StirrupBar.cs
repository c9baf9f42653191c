/*
 * Stirrup bar data object that holds the grade letter as text and the bar diameter as an integer.
 */
namespace Prilelia.Velo.BimDataModel
{
    /// <summary>
    /// 箍筋：级别字母和直径
    /// </summary>
    public class StirrupBar : BimObject
    {
        public string BarGrade { get; set; }

        public int Diameter { get; set; }
    }
}

namespace Prilelia.Velo.BimGeometryModel
{
}

namespace Prilelia.Velo.BimGeometryModel.Graphics
{
}

namespace Prilelia.Velo.BimGeometryModel.Geometry
{
}

namespace Prilelia.Velo.NRoom
{
}
