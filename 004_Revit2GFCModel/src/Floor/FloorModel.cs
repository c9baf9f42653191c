using System.Collections.Generic;
using System.Linq;
using Revit2GFCModel.ExportGFC;

namespace Revit2GFCModel.Floor
{
    /// <summary>
    /// 当前文档的楼层和各层构件设置，即RevitGFCModel的楼层管理所保存的
    /// </summary>
    public class FloorModel
    {
        private static FloorModel m_Current = new FloorModel();

        public static FloorModel Current()
        {
            return m_Current;
        }

        private GFloorManager Manager
        {
            get { return new RevitGFCModel().GFloorManager; }
        }

        public IEnumerable<GFloor> GFloors
        {
            get { return Manager.GFloors.Select(f => new GFloor(f, Manager)).ToList(); }
        }

        public ElementSetNode GetFloorSettingInfo(string elementName, int floorRevitId)
        {
            return Manager.GetElementSetNode(elementName, floorRevitId);
        }
    }
}
