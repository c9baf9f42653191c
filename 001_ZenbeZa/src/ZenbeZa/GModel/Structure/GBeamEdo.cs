/*
 * Drawing object for a beam, built from its Revit element ID. It holds the beam line shape and the
 * per-span axis offsets as export data.
 */
using ZenbeZa.Shape;

namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 梁图元：梁线（毫米）及各跨的轴线偏移
    /// </summary>
    public class GBeamEdo : GElementDrawObject
    {
        public GBeamEdo(int revitID)
            : base(revitID)
        {
        }

        /// <summary>
        /// 各跨偏移，如"0,150|1,150"
        /// </summary>
        [G(ExportType.Parameter)]
        public string AxisOffset { get; set; }

        [G(ExportType.Parameter)]
        public int AxisOffset_JZBZ { get; set; }

        [G(ExportType.Shape)]
        public GCurveShape Line { get; set; }
    }
}
