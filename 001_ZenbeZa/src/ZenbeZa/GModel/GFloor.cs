namespace ZenbeZa.GModel
{
    /// <summary>
    /// 导出楼层（标高、层高单位为米）
    /// </summary>
    public class GFloor : GEntity
    {
        public GFloor()
        {
            Description = "";
            ProtectiveThickness = "";
            ConcreteGrade = "";
            ExportElement = true;
        }

        /// <summary>
        /// 楼层ID，写出时由文件重新编号
        /// </summary>
        [G(ExportType.Attribute)]
        public int Id { get; set; }

        /// <summary>
        /// 楼层名称
        /// </summary>
        [G(ExportType.Attribute)]
        public string Description { get; set; }

        /// <summary>
        /// 楼层编号
        /// </summary>
        [G(ExportType.Parameter)]
        public int Order { get; set; }

        /// <summary>
        /// 层高
        /// </summary>
        [G(ExportType.Parameter)]
        public double Height { get; set; }

        /// <summary>
        /// 标准层数
        /// </summary>
        [G(ExportType.Parameter)]
        public int StdFloorCount { get; set; }

        /// <summary>
        /// 结构标高
        /// </summary>
        [G(ExportType.Parameter)]
        public double StructuralElevation { get; set; }

        /// <summary>
        /// 保护层厚度，如"0,15|15,20|17,20|19,15|25,20"
        /// </summary>
        [G(ExportType.Parameter)]
        public string ProtectiveThickness { get; set; }

        /// <summary>
        /// 混凝土等级，格式同保护层厚度
        /// </summary>
        [G(ExportType.Parameter)]
        public string ConcreteGrade { get; set; }

        /// <summary>
        /// 对应的Revit标高ID
        /// </summary>
        public int RevitId { get; set; }

        /// <summary>
        /// 底部标高ID
        /// </summary>
        public int BottomLevel { get; set; }

        /// <summary>
        /// 是否导出本层构件
        /// </summary>
        public bool ExportElement { get; set; }
    }
}
