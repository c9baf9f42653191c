/*
 * Base for structural components that adds a seismic level text and a concrete grade ID text, both
 * exported as parameters.
 */
namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 结构构件基类
    /// </summary>
    public class GFCStructureElement : GElement
    {
        public GFCStructureElement()
        {
        }

        /// <summary>
        /// 抗震等级，"-1"为取工程设置
        /// </summary>
        [G(ExportType.Parameter)]
        public string AseismaticLevel { get; set; }

        /// <summary>
        /// 混凝土等级编号
        /// </summary>
        [G(ExportType.Parameter)]
        public string GARTADORConcGradeID { get; set; }
    }
}
