namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 钢筋基类
    /// </summary>
    public class GRebar : GProperty
    {
        public GRebar()
        {
        }

        /// <summary>
        /// 截面内的钢筋编号，从1开始
        /// </summary>
        [G(ExportType.Attribute)]
        public int ID { get; set; }

        /// <summary>
        /// 钢筋信息，如"C22"、"C10@100"
        /// </summary>
        [G(ExportType.Attribute)]
        public string BarInfo { get; set; }
    }
}
