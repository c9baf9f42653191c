/*
 * Classifies a Revit element into category, family and type names and ids, with the source chosen
 * by element kind. Walls use their wall type, family instances use their symbol and family, and
 * openings, host-like elements and the two listed categories use their category. A static table,
 * filled once by init, maps a few category ids to a parameter name. When that parameter holds
 * text, its value overrides the type name. GetSingleTag builds a key string from the result.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using GLDRevitAPI;

namespace R2GCommon
{
    public class FamilyDataFunc
    {
        /// <summary>
        /// Maps a category id to a parameter name. The map is public and static, so every caller
        /// shares it after init fills it.
        /// </summary>
        public static Dictionary<int, string> m_CategoryNameMapping = new Dictionary<int, string>();
        /// <summary>
        /// Becomes true after the first init, so later calls return at once without rebuilding the
        /// table.
        /// </summary>
        static bool m_bHasInit = false;

        public static string GetSingleTag(Element element)
        {
            string strTag = "";
            FamilyData data = GetCategoryAndElementType(element);
            // The tag is the type name, the literal "_&", then the type id; for example, type "W1"
            // with id 2001 gives "W1_&2001". The element must not be null, because the returned
            // data is used without a check.
            strTag = data.SymbolName + "_&" + data.SymbolId;

            return strTag;
        }


        public static void init()
        {
            if (m_bHasInit)
            {
                return;
            }
            // Clearing first keeps the Add calls below from throwing on duplicate keys if the
            // table already holds entries.
            m_CategoryNameMapping.Clear();
            //目前先对柱，梁，板进行特殊处理
            //柱
            m_CategoryNameMapping.Add(-2001330, "柱名");
            m_CategoryNameMapping.Add(-2000100, "柱名");
            m_CategoryNameMapping.Add(-2000011, "名称");
            //梁
            m_CategoryNameMapping.Add(-2001320, "梁名");

            m_bHasInit = true;
        }
        /// <summary>
        /// Returns null for a null element; the init call runs before that check. An element that
        /// fits no branch keeps the default values; one without a category gets them too.
        /// </summary>
        public static FamilyData GetCategoryAndElementType(Element element)
        {
            init();

            FamilyData data = new FamilyData();
            if (element == null)
                return null;

            //构件类型为墙
            if (element is Wall)
            {
                Wall wall = element as Wall;
                WallType wallType = wall.WallType;

                //族：幕墙
                if (wallType.Kind == WallKind.Curtain)
                {
                    data.FamilyName = "幕墙";
                }
                //族：基本墙
                else if (wallType.Kind == WallKind.Basic)
                {
                    data.FamilyName = "基本墙";
                }
                //族：层叠墙
                else if (wallType.Kind == WallKind.Stacked)
                {
                    data.FamilyName = "层叠墙";
                }
                else
                {
                    data.FamilyName = "非基本类型";
                }

                // For walls, FamilyId and SymbolId are both the category id, so different wall
                // types share one SymbolId and differ only by SymbolName.
                data.FamilyId = wall.Category.Id.IntegerValue;
                data.CategoryName = wall.Category.Name;
                data.CategoryId = element.Category.Id.IntegerValue;

                //墙的名称改用类型名称，而不使用实例的名称，墙的名称按照族名称+类型名称解析
                data.SymbolId = wall.Category.Id.IntegerValue ;
                data.SymbolName = wallType.Name;
            }

            else if (element is Opening)
            {
                Opening opening = element as Opening;

                ////////获取族ID
                data.FamilyName = opening.Category.Name;
                // Openings take family and type ids and names from their category, except
                // SymbolName, which is the element's own name.
                data.FamilyId = opening.Category.Id.IntegerValue;

                ////获取符号ID
                data.SymbolId = opening.Category.Id.IntegerValue;

                data.SymbolName = opening.Name;

                data.CategoryName = opening.Category.Name;
                data.CategoryId = element.Category.Id.IntegerValue;
            }
            //构件类型为普通的族实例
            else if (element is FamilyInstance)
            {
                // SymbolId here is the FamilySymbol's own element id, and FamilyId is the family's
                // element id, unlike the category-based branches.
                FamilyInstance fi = element as FamilyInstance;
                FamilySymbol fs = fi.Symbol;

                data.FamilyName = fs.Family.Name;
                data.FamilyId = fs.Family.Id.IntegerValue;

                data.SymbolId = fs.Id.IntegerValue;
                data.SymbolName = fs.Name;

                data.CategoryName = fi.Category.Name;
                data.CategoryId = element.Category.Id.IntegerValue;
            }
            else if (element is FaceWall ||
                element is ExtrusionRoof || element is FootPrintRoof || element is RoofBase ||
                element is WallSweep || element is HostObject ||
                //structure
                element is HostObject || element is SlabEdge || element is Floor || element is CeilingAndFloor ||
                element is Autodesk.Revit.DB.Architecture.Fascia || element is Autodesk.Revit.DB.Architecture.Gutter ||
                MultiVersionFunctions.ElementIsDirectShape(element) ||
                MultiVersionFunctions.ElementIsWallFoundation(element) ||
                element is Autodesk.Revit.DB.Architecture.Railing || element is Ceiling)
            {
                // Wall is a HostObject, but walls are caught by the first branch, so only other
                // host objects and the listed kinds reach this one. FamilyId and SymbolId are the
                // category id. When the category is a subcategory, the parent category supplies
                // CategoryName and CategoryId.
                data.FamilyName = element.Category.Name;
                data.FamilyId = element.Category.Id.IntegerValue;

                data.SymbolId = element.Category.Id.IntegerValue;
                data.SymbolName = element.Name;

                if (element.Category.Parent != null)
                {
                    data.CategoryName = element.Category.Parent.Name;
                    data.CategoryId = element.Category.Parent.Id.IntegerValue;
                }
                else
                {
                    data.CategoryName = element.Category.Name;
                    data.CategoryId = element.Category.Id.IntegerValue;
                }
            }

            //针对视图专有构件进行特殊处理
            else if (element.Category != null && (element.Category.Id.IntegerValue == -2000120 ||
                              element.Category.Id.IntegerValue == -2000180))
            {
                // Reached only by elements that matched no type test above and whose category is
                // one of the two ids tested. They get the same category-based values as the
                // previous branch.
                data.FamilyName = element.Category.Name;
                data.FamilyId = element.Category.Id.IntegerValue;

                data.SymbolId = element.Category.Id.IntegerValue;
                data.SymbolName = element.Name;
                if (element.Category.Parent != null)
                {
                    data.CategoryName = element.Category.Parent.Name;
                    data.CategoryId = element.Category.Parent.Id.IntegerValue;
                }
                else
                {
                    data.CategoryName = element.Category.Name;
                    data.CategoryId = element.Category.Id.IntegerValue;
                }
            }

            // Runs after every branch, including for elements that matched none. For a mapped
            // category, a non-empty parameter value replaces SymbolName while SymbolId is kept.
            // For example, a family instance whose mapped parameter holds "C1" reports SymbolName
            // "C1" and keeps its symbol's id.
            if (element.Category != null && m_CategoryNameMapping.ContainsKey(element.Category.Id.IntegerValue))
            {
                string strParaName = m_CategoryNameMapping[element.Category.Id.IntegerValue];
                Parameter para = MultiVersionFunctions.GetElementParameter(element, strParaName);
                if (para != null)
                {
                    string strValue = para.AsString();
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        data.SymbolName = strValue;
                    }
                }

            }
            return data;
        }
    }

}
