/*
 * Project-level export record. The identifier and name are written as attributes. Eaves height,
 * structure type, seismic grade, fortification intensity, first-floor structural elevation and the
 * per-kind cover thicknesses are written as parameters.
 */
namespace ZenbeZa.GModel
{
    /// <summary>
    /// 工程信息（檐口高度、结构标高单位为米）
    /// </summary>
    public class GProjectInfo : GEntity
    {
        public GProjectInfo()
        {
            // Both strings start empty rather than null, so readers get an empty string until a
            // value is set. The numeric fields keep their default of 0.
            Description = "";
            EntProtectiveThickness = "";
        }

        /// <summary>
        /// 工程ID，写出时编号
        /// </summary>
        [G(ExportType.Attribute)]
        public int Id { get; set; }

        /// <summary>
        /// 工程名称
        /// </summary>
        [G(ExportType.Attribute)]
        public string Description { get; set; }

        /// <summary>
        /// 檐口高度
        /// </summary>
        [G(ExportType.Parameter)]
        public double EavesHeight { get; set; }

        /// <summary>
        /// 结构类型
        /// </summary>
        [G(ExportType.Parameter)]
        public int StructureType { get; set; }

        /// <summary>
        /// 抗震等级
        /// </summary>
        [G(ExportType.Parameter)]
        public int AseismicGrade { get; set; }

        /// <summary>
        /// 设防烈度
        /// </summary>
        [G(ExportType.Parameter)]
        public int ProtectedIntensity { get; set; }

        /// <summary>
        /// 首层结构标高
        /// </summary>
        [G(ExportType.Parameter)]
        public double StructuralElevation { get; set; }

        /// <summary>
        /// 各类构件的保护层厚度，如"0,15|15,20|17,20|19,15|25,20"
        /// </summary>
        [G(ExportType.Parameter)]
        public string EntProtectiveThickness { get; set; }
    }
}

namespace ZenbeZa.GModel.Architecture
{
}

namespace ZenbeZa.GridLine
{
}

namespace ZenbeZa.ModelCheck
{
}
