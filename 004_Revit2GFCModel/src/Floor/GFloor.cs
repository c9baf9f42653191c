using Revit2GFCModel.ExportGFC;

namespace Revit2GFCModel.Floor
{
    /// <summary>
    /// 楼层管理中的一个楼层（标高、层高单位为米），直接读取所管理的导出楼层
    /// </summary>
    public class GFloor
    {
        private readonly ZenbeZa.GModel.GFloor m_Floor;
        private readonly GFloorManager m_Manager;

        internal GFloor(ZenbeZa.GModel.GFloor floor, GFloorManager manager)
        {
            m_Floor = floor;
            m_Manager = manager;
        }

        public int Id { get { return m_Floor.Id; } }
        public int RevitId { get { return m_Floor.RevitId; } }
        public string Description { get { return m_Floor.Description; } }
        public int Order { get { return m_Floor.Order; } }
        public double Elevation { get { return m_Floor.StructuralElevation; } }
        public double Height { get { return m_Floor.Height; } }
        public int StdFloorCount { get { return m_Floor.StdFloorCount; } }
        public bool ExportElement { get { return m_Floor.ExportElement; } }
        public string ProtectiveThickness { get { return m_Floor.ProtectiveThickness; } }
        public string ConcreteGrade { get { return m_Floor.ConcreteGrade; } }

        /// <summary>
        /// 首层：楼层管理指定的首层，未指定时为标高0所在的楼层
        /// </summary>
        public bool FirstFloor
        {
            get { return m_Floor == (m_Manager.FirstGFloor ?? m_Manager.FindGFloor(0)); }
        }
    }
}
