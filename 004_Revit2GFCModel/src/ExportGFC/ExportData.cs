/*
 * Collects a document's elements into groups keyed by each element's type tag, lets some of those
 * groups be picked for export, and maps each category and type to an export type name. The mapping
 * is read from family data stored in the document as soon as the object is built. addElement fills
 * allElements; addExportElement then puts the same list object, not a copy, into exportElements,
 * so elements added to a group later show in both. GetElementByExportType finds a group only when
 * the "type name_&type id" key built by ReadCategoryMapping equals the tag the group was stored
 * under.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit;
using R2GCommon;

namespace Revit2GFCModel.ExportGFC
{   
    public class ExportData
    {
        #region

        private Autodesk.Revit.DB.Document m_doc;
        /// <summary>
        /// Element groups keyed by FamilyDataFunc.GetSingleTag of each element.
        /// </summary>
        private Dictionary<string, List<Element>> m_AllElements;
        /// <summary>
        /// Groups picked from m_AllElements; each value is the same list object that m_AllElements
        /// holds.
        /// </summary>
        private Dictionary<string, List<Element>> m_ExportElements;
        /// <summary>
        /// Category id mapped to a dictionary from "type name_&amp;type id" to the export type
        /// name.
        /// </summary>
        private Dictionary<long, Dictionary<string, string>> m_ExportCategoryMapping;


        public Dictionary<string, List<Element>> allElements
        {
            get 
            {
                return m_AllElements;
            }
        }

        public Dictionary<string, List<Element>> exportElements
        {
            get 
            {
                return m_ExportElements;
            }
        }

         public Dictionary<long, Dictionary<string, string>> exportCategoryMapping
         {
             get
             {
                 return m_ExportCategoryMapping;
             }
         }

        public double levelDeviation
        {
            get;
            set;
        }
        public GridTreeNode familyInfoRootNode{get;set;}
        public GridTreeNode unMatchFamilyInfoRootNode { get; set; }

        public double minLevelValue
        {
            get;
            set;
        }

        public bool isBreakAsFloorHeight
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// The document must be readable here, because init reads the stored family mapping
        /// straight away.
        /// </summary>
        public ExportData(Autodesk.Revit.DB.Document doc)
        {
            m_doc = doc;
            init();
        }

        /// <summary>
        /// Keeps levelDeviation, minLevelValue, isBreakAsFloorHeight and both family info trees.
        /// </summary>
        public void clear()
        {
            m_AllElements.Clear();
            m_ExportElements.Clear();
            m_ExportCategoryMapping.Clear();
        }

        #region ///


        /// <summary>
        /// Sets both level values to 0.5 and isBreakAsFloorHeight to true; both family info trees
        /// start as empty root nodes.
        /// </summary>
        private void init()
        {
            m_AllElements = new Dictionary<string, List<Element>>();
            m_ExportElements = new Dictionary<string, List<Element>>();

            m_ExportCategoryMapping = new Dictionary<long, Dictionary<string, string>>();

            levelDeviation = 0.5;
            minLevelValue = 0.5;
            isBreakAsFloorHeight = true;

            familyInfoRootNode = new GridTreeNode();
            familyInfoRootNode.bIsRootNode = true;

            unMatchFamilyInfoRootNode = new GridTreeNode();
            unMatchFamilyInfoRootNode.bIsRootNode = true;

            ReadCategoryMapping();
        }

        /// <summary>
        /// 由文档中保存的族映射（类别→族→类型→算量类型）填写类别映射，内层键为类型标记"类型名_&amp;类型ID"
        /// </summary>
        private void ReadCategoryMapping()
        {
            // The three maps are passed to FamilyInfoStorge.Read by ref and used as it fills them.
            IDictionary<FamilyTag, IList<FamilyTag>> category2Family = null, family2Symbol = null;
            IDictionary<FamilyTag, string> symbol2GCL = null;
            new FamilyInfoStorge(m_doc).Read(ref category2Family, ref family2Symbol, ref symbol2GCL);
            foreach (var category in category2Family)
            {
                Dictionary<string, string> mapData = new Dictionary<string, string>();
                // Families are matched with IsEquals against those listed under the category; a
                // category whose list is null still gets an entry, with an empty map.
                foreach (var family in family2Symbol.Where(f => category.Value != null && category.Value.Any(c => c.IsEquals(f.Key))))
                {
                    // A family with a null type list adds nothing.
                    foreach (FamilyTag symbol in family.Value ?? new List<FamilyTag>())
                    {
                        foreach (var gld in symbol2GCL.Where(g => g.Key.IsEquals(symbol)))
                        {
                            // If several entries match the same type, the last one processed sets
                            // the value.
                            mapData[symbol.Name + "_&" + symbol.Id] = gld.Value;
                        }
                    }
                }
                // Assigning by index replaces any earlier map for a category with the same id
                // instead of throwing.
                m_ExportCategoryMapping[category.Key.Id] = mapData;
            }
        }

        #endregion

        #region

        /// <summary>
        /// Example: the first element with tag T misses in the lookup, so a new list is created
        /// under T; each further element with tag T is appended to that list.
        /// </summary>
        public void addElement(Element oElement)
        {
            List<Element> oListElment = null;
            string strSymbol = FamilyDataFunc.GetSingleTag(oElement);
            try
            {
                oListElment = allElements[strSymbol];
            }
            catch (KeyNotFoundException )
            {
                oListElment = new List<Element>();
                allElements.Add(strSymbol, oListElment);
            }

            oListElment.Add(oElement);
        }

        /// <summary>
        /// Only allElements is emptied; groups already in exportElements keep their lists and
        /// elements.
        /// </summary>
        public void clearElement()
        {
            allElements.Clear();
        }

        public void removeElement(Element oElement)
        {

        }

        #endregion

        #region //
        /// <summary>
        /// The argument must be a tag already in allElements; an unknown tag is ignored, and a tag
        /// already exported keeps its existing entry.
        /// </summary>
        public void addExportElement(string symbolNameAndID)
        {
            List<Element> oListElment = null;
            try
            {
                oListElment = allElements[symbolNameAndID];
                if (oListElment != null)
                {
                    if (!m_ExportElements.Keys.Contains(symbolNameAndID))
                    {
                        m_ExportElements.Add(symbolNameAndID, oListElment);
                    }
                }
            }
            catch (KeyNotFoundException )
            {
            }

        }

        /// <summary>
        /// Removing a name that is not present does nothing.
        /// </summary>
        public void removeExportElement(string sFamilyName)
        {
            m_ExportElements.Remove(sFamilyName);
        }

        public void clearExportElement()
        {
            m_ExportElements.Clear();
        }
        #endregion

        /// <summary>
        /// Scans every exported group in turn and compares element ids, so the cost grows with the
        /// number of exported elements.
        /// </summary>
        public bool isElementExport(Element element)
        {
            foreach (var el in exportElements)
            {
                if (el.Value.Exists(x => x.Id == element.Id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as the overload above, but it takes the id directly.
        /// </summary>
        public bool isElementExport(ElementId elementId)
        {
            foreach (var el in exportElements)
            {
                if (el.Value.Exists(x => x.Id == elementId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up by category id and then by the type tag. A missing entry at either level returns
        /// an empty string, not an exception. Element.Category must not be null.
        /// </summary>
        public string getExportType(Element element)
        {
            string sExportType = "";
            // The integer id is widened to long to match the mapping keys.
            long elementCategoryId = element.Category.Id.IntegerValue;

            try
            {
                Dictionary<string, string> mapData = m_ExportCategoryMapping[elementCategoryId];
                FamilyData oFamilyData = FamilyDataFunc.GetCategoryAndElementType(element);
                try
                {
                    // Builds the same "type name_&type id" key that ReadCategoryMapping stored.
                    sExportType = mapData[oFamilyData.SymbolName + "_&" + oFamilyData.SymbolId];
                }
                catch (KeyNotFoundException)
                {
                }
            }
            catch (KeyNotFoundException)
            {

            }
            return sExportType;
        }

        /// <summary>
        /// Collects, across all categories, the exported groups whose type key maps to sExportType.
        /// Keys with no exported group are skipped. A key mapped in several categories adds its
        /// elements once per category.
        /// </summary>
        public List<Element> GetElementByExportType(string sExportType)
        {
            List<Element> oList = new List<Element>();
            foreach (KeyValuePair<long, Dictionary<string, string>> de in m_ExportCategoryMapping)
            {
                foreach (KeyValuePair<string, string> mapDataInfo in de.Value)
                {
                    if (mapDataInfo.Value.CompareTo(sExportType) == 0)
                    {
                        if (m_ExportElements.ContainsKey(mapDataInfo.Key))
                        {
                            oList.AddRange(m_ExportElements[mapDataInfo.Key]);
                        }
                    }
                }
            }

            return oList;
        }

        public void RemoveTest(string sExportType, Element elem)
        {
            List<Element> exportTypeElements = GetElementByExportType(sExportType);
            if (exportTypeElements.Count > 0)
            {
                exportTypeElements.Remove(elem);
            }
        }
    }
}
