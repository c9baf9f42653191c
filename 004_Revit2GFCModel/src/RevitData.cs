using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Revit2GFCModel
{
    /// <summary>
    /// 一个文档的导出和检查数据：读入族映射中各类别的构件，按类型分组并全部导出，读入楼层
    /// </summary>
    public class RevitData
    {
        private RevitGFCModel m_Model;

        public RevitData(Document doc)
        {
            m_Model = new RevitGFCModel(doc);
            m_Model.ReadElements(m_Model.exportData.exportCategoryMapping.Keys.Select(id => (BuiltInCategory)id).ToList());
            foreach (Element element in m_Model.AllElement)
            {
                m_Model.exportData.addElement(element);
            }
            foreach (string tag in m_Model.exportData.allElements.Keys)
            {
                m_Model.exportData.addExportElement(tag);
            }
            m_Model.GFloorManager.Read(doc);
            SelectElement = m_Model.AllElement;
        }

        public Document Document
        {
            get { return m_Model.GetDocument(); }
        }

        /// <summary>
        /// 选中的构件，默认为读入的全部构件
        /// </summary>
        public IList<Element> SelectElement { get; set; }

        /// <summary>
        /// 构件的算量类型，未映射时为""
        /// </summary>
        public string GetGLDType(Element element)
        {
            return m_Model.exportData.getExportType(element);
        }

        /// <summary>
        /// 导出构件中算量类型为所给类型之一的构件；""表示未映射的构件
        /// </summary>
        public List<Element> FilterElementByGLDType(params string[] types)
        {
            List<Element> elements = new List<Element>();
            foreach (string type in types)
            {
                elements.AddRange(type == ""
                    ? m_Model.exportData.exportElements.Values.SelectMany(l => l).Where(e => GetGLDType(e) == "")
                    : m_Model.exportData.GetElementByExportType(type));
            }
            return elements;
        }
    }
}

namespace Revit2GFCModel.Const
{
}

namespace Revit2GFCModel.Exporter.Gartador
{
}
