/*
 * Gives access to the export tool's data for one Revit document. ExportData, GFloorManager, the
 * check data and the family-name data live in static fields, so every instance sees the objects
 * built by the latest document-based construction or ReadElements call. Only AllElement belongs to
 * the instance. ReadElements rebuilds those shared objects and then collects the document's
 * non-type elements in the given categories.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Revit2GFCModel.ExportGFC;
using Autodesk.Revit.DB.Structure;
using Revit2GFCModel.ModifyFamilyName;
using Autodesk.Revit;
using Revit2GFCModel.CheckModel;

namespace Revit2GFCModel
{
	#region ///
	public struct InvalidData
	{
		/// <summary>
		/// Shared value of int.MinValue; it is a static field, not a constant, so it can be
		/// reassigned.
		/// </summary>
		public static int ID = int.MinValue;
	}
	#endregion            

    public class RevitGFCModel
    {
        private static ExportData m_ExportData;


        public ExportData exportData
        {
            get
            {
                return m_ExportData;
            }
        }

        private static GFloorManager m_GFloorManager;

        public GFloorManager GFloorManager
        {
            get { return m_GFloorManager; }
        }
        
        private static ModifyFamilyNameData m_ModifyFimilyNameData;

        public ModifyFamilyNameData ModifyFimilyNameData
        {
            get { return m_ModifyFimilyNameData; }
        }
        private static CheckModelData m_CheckModelData;

        public CheckModelData CheckModelData
        {
            get { return m_CheckModelData; }
        }
        private List<Element> m_AllElement = new List<Element>();

        public List<Element> AllElement
        {
            get { return m_AllElement; }

        }
        /// <summary>
        /// Static: holds the document most recently passed to the constructor.
        /// </summary>
        private static Document m_doc;

        
        #region ///
        /// <summary>
        /// Creates no shared data: instances made this way see whatever the last document-based
        /// instance built, or null; their own element list starts empty.
        /// </summary>
        public RevitGFCModel()
        {
        }

       

        public RevitGFCModel(Document doc)
        {
            m_doc = doc;
            reset();
        }

        public Document GetDocument()
        {
            return m_doc;
        }
        #endregion



        /// <summary>
        /// Without a document the existing shared objects are kept. Otherwise all four are
        /// replaced, and the new ExportData reads the stored mapping from the document.
        /// </summary>
        private void reset()
        {
            if (m_doc == null)
            {
                return;
            }

            
            
            m_ExportData = new ExportData(m_doc);
            
            m_ModifyFimilyNameData = new ModifyFamilyNameData();

            m_AllElement = new List<Element>();
            m_CheckModelData = new CheckModelData();
            m_GFloorManager = new GFloorManager();
        }

        /// <summary>
        /// Needs the shared objects to exist, so a document-based instance must be built first;
        /// otherwise this throws NullReferenceException.
        /// </summary>
        public void Clear()
        {
            m_ExportData.clear();
            m_ModifyFimilyNameData.clear();
            m_AllElement.Clear();
            m_CheckModelData.clear();
            m_GFloorManager.Clear();
        }

        /// <summary>
        /// Calls reset first, so export selections, storeys and check data built earlier are
        /// discarded and must be loaded again. An empty category list leaves AllElement empty.
        /// </summary>
        public void ReadElements(List<BuiltInCategory> categoryList)
        {
            reset();
            m_AllElement.Clear();
            // 过滤出除了元素类型外的所有构件
            List<ElementFilter> categoryFilterList = new List<ElementFilter>();
            foreach (BuiltInCategory cat in categoryList)
            {
                categoryFilterList.Add(new ElementCategoryFilter(cat));
            }

            if (categoryFilterList.Count > 0)
            {
                FilteredElementCollector collector = new FilteredElementCollector(m_doc);
                // LogicalOrFilter keeps an element that is in any listed category, and
                // WhereElementIsNotElementType drops type elements.
                collector.WherePasses(new LogicalOrFilter(categoryFilterList)).WhereElementIsNotElementType();
                m_AllElement.AddRange(collector.ToElements());
            }

        }
    }
}
