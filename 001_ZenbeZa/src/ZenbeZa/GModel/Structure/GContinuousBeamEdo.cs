/*
 * Drawing object for a coupling beam, built from its Revit element ID, holding the beam line and
 * one numeric axis offset.
 */
using ZenbeZa.Shape;

namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 连梁图元：梁线（毫米）及轴线偏移（毫米）
    /// </summary>
    public class GContinuousBeamEdo : GElementDrawObject
    {
        public GContinuousBeamEdo(int revitID)
            : base(revitID)
        {
        }

        [G(ExportType.Parameter)]
        public double AxisOffset { get; set; }

        [G(ExportType.Shape)]
        public GCurveShape Line { get; set; }
    }
}
