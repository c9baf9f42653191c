using Autodesk.Revit.DB;

namespace RevitGeometryUtil
{
    /// <summary>
    /// 单位换算
    /// </summary>
    public static class UnitConverter
    {
        /// <summary>
        /// 由Revit内部单位换算为所给单位
        /// </summary>
        public static double CovertFromAPI(double value, DisplayUnitType unit)
        {
            return UnitUtils.ConvertFromInternalUnits(value, unit);
        }
    }
}
