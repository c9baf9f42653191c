/*
 * Reads and writes element parameters as plain text, looked up either by name or by built-in id,
 * and finds the elements whose bounding boxes meet a given element's box. The name-based methods
 * search the instance's parameters first and then fall back to its type. Both read methods turn
 * every outcome into a string, with "" for a null element, a missing parameter, an unresolved id
 * or an unset value. The writer turns text into the parameter's storage kind and reports failure
 * as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace R2GCommon
{

    public static class ElementUtil
    {
       /// <summary>
       /// Looks for the parameter on the instance first and then on its type, matching the name
       /// case-insensitively by default; the first match wins. Returns false when the element, its
       /// type or the parameter cannot be found, when the storage kind cannot be set from text, or
       /// when the text does not parse as a number for a numeric parameter.
       /// </summary>
       static public bool SetParaValue(Element element, string name, string sValue, bool ignoreCase = true)
        {
            if (element == null)
                return false;

            Parameter para = null;

            //实例属性
            foreach (Parameter p in element.Parameters)
            {
                // string.Compare returns 0 for equal names, so with ignoreCase true the names
                // "Mark" and "MARK" match.
                if (0 == string.Compare(p.Definition.Name, name, ignoreCase))
                {
                    para = p;
                    break;
                }
            }

            //如果实例中没有改属性，则可能是类型属性
            if (para == null)
            {
                // When the type id does not resolve to an ElementType, the cast gives null and the
                // method ends with false.
                ElementType t = element.Document.GetElement(element.GetTypeId()) as ElementType;
                if (t == null)
                    return false;

                foreach (Parameter p in t.Parameters)
                {
                    if (0 == string.Compare(p.Definition.Name, name, ignoreCase))
                    {
                        para = p;
                        break;
                    }
                }
            }

            if (para == null)
            {
                //在md中找不到该属性
                return false;
            }


            switch (para.StorageType)
            {
                case StorageType.Double:
                    {
                        double d = 0.0;
                        // This switch has only a default branch, so every name takes the same
                        // path. double.TryParse uses the current culture, so "3.5" parses only
                        // where '.' is the decimal mark. The parsed number is written without unit
                        // conversion.
                        switch(name)
                        {
                            default:  //除了特殊情况外，属性设置的时候，一定是根据项目主单位，不用转化成内部单位
                                // Unparsable text writes nothing and returns false.
                                if (!double.TryParse(sValue, out d))
                                {
                                    return false;
                                }
                                break;
                        }
                        para.Set(d);
                    }
                    break;
                case StorageType.Integer:
                    {
                        int iTemp = 0;
                        // As with doubles, text that does not parse writes nothing.
                        if (!int.TryParse(sValue, out iTemp))
                        {
                            return false;
                        }
                        para.Set(iTemp);
                    }
                    break;
                // String storage takes the text unchanged, including an empty string.
                case StorageType.String:
                    para.Set(sValue);
                    break;
                case StorageType.ElementId:
                    //存储类型为ElementId时，实际应用中不可能导出和导入
                    return false;
                case StorageType.None:
                    return false;

            }
            // Reaching this line means one of the Set branches ran. The value that Set itself
            // returns is not checked, so true reports that a write was made, not that it
            // succeeded.
            return true;
        }

        /// <summary>
        /// The lookup uses the built-in id only, so there is no fallback to the type, and
        /// ignoreCase has no effect here.
        /// </summary>
        public static string GetParaValueByBuiltInPara(Element element, BuiltInParameter name, bool ignoreCase = true)
        {
            if (element == null)
            {
                return "";
            }
            Parameter para = element.get_Parameter(name);
            if (para == null)
            {
                return "";
            }

            string strTemp = "";
            switch (para.StorageType)
            {
                case StorageType.Double:
                    // AsDouble gives the stored value in Revit's internal units, printed in the
                    // current culture, so the text can differ from what the user interface shows.
                    strTemp = para.AsDouble().ToString();
                    break;
                case StorageType.Integer:
                    strTemp = para.AsInteger().ToString();
                    break;
                case StorageType.String:
                    strTemp = para.AsString();
                    break;
                case StorageType.ElementId:
                    // An id parameter yields the name of the element it points to. An id that
                    // resolves to no element leaves "".
                    Element e = element.Document.GetElement(para.AsElementId());
                    if (e != null)
                    {
                        strTemp = e.Name;
                    }
                    break;
                case StorageType.None:
                    break;
                default:
                    break;
            }

            // A null from AsString, such as for an unset string parameter, becomes "" so that
            // callers never receive null.
            if (strTemp == null)
            {
                strTemp = "";
            }
            return strTemp;
        }

        /// <summary>
        /// Uses the same instance-then-type search as SetParaValue and the same per-storage-kind
        /// conversion as GetParaValueByBuiltInPara.
        /// </summary>
        static public string GetParaValueByName(Element element, string name, bool ignoreCase = true)
        {
            if (element == null)
                return "";


            Parameter para = null;

            //实例属性
            foreach (Parameter p in element.Parameters)
            {
                if (0 == string.Compare(p.Definition.Name, name, ignoreCase))
                {
                    para = p;
                    break;
                }
            }

            //如果实例中没有改属性，则可能是类型属性
            if (para == null)
            {
                ElementType t = element.Document.GetElement(element.GetTypeId()) as ElementType;
                if (t == null)
                    return "";

                foreach (Parameter p in t.Parameters)
                {
                    if (0 == string.Compare(p.Definition.Name, name, ignoreCase))
                    {
                        para = p;
                        break;
                    }
                }
            }

            if (para == null)
            {
                //在md中找不到该属性
                return "";
            }


            string strTemp = "";
            switch (para.StorageType)
            {
                case StorageType.Double:
                    strTemp = para.AsDouble().ToString();
                    break;
                case StorageType.Integer:
                    strTemp = para.AsInteger().ToString();
                    break;
                case StorageType.String:
                    strTemp = para.AsString();
                    break;
                case StorageType.ElementId:
                    Element e = element.Document.GetElement(para.AsElementId());
                    if (e != null)
                    {
                        strTemp = e.Name;
                    }
                    break;
                case StorageType.None:
                    break;
                default:
                    break;
            }

            if (strTemp == null)
            {
                strTemp = "";
            }
            return strTemp;

        }

        /// <summary>
        /// 包围盒相交求得构建列表,用于生成梁柱墙按钮
        /// </summary>
        /// <param name="element"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        static public IList<Element> BoxInserct(Element element, double tolerance = 0.0)
        {
            Document doc = element.Document;
            // The null view argument asks for the model bounding box. box.Min is read without a
            // check, so the element must have such a box.
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            Outline outline = new Outline(box.Min, box.Max);
            // Keeps elements whose boxes intersect the outline; a positive tolerance also admits
            // boxes up to that distance apart. The result includes the element itself, because its
            // box meets its own outline.
            BoundingBoxIntersectsFilter f = new BoundingBoxIntersectsFilter(outline, tolerance);
            FilteredElementCollector filter = new FilteredElementCollector(doc);
            filter.WherePasses(f);
            return filter.ToElements();
        }

    }
}
