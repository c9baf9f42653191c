/*
 * Reads and writes Revit element parameters as strings, and collects the elements whose bounding
 * boxes meet a given element's box. Lookups by name search the element's own parameters first,
 * then its ElementType's, and take the first name match (case-insensitive by default). Reads turn
 * the stored value into text: numbers through ToString, text as stored, and element ids into the
 * name of the referenced element, with "" for anything else. Writes parse the text by the
 * parameter's storage type, and Revit requires an open transaction around them.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RevitExport.GARTADOR
{
    public static class ElementUtil
    {
        /// <summary>
        /// 通过参数名修改参数的值
        /// </summary>
        /// <param name="element">Elment</param>
        /// <param name="name">参数名称</param>
        /// <param name="sValue">参数值</param>
        /// <param name="ignoreCase">忽略大小写</param>
        public static bool SetParaValue ( Element element, string name, string sValue, bool ignoreCase = true )
        {
            // A null element returns false instead of throwing.
            if (element == null)
                return false;

            Parameter parameter = null;
            // Only the first parameter with a matching name is used, so if two parameters share a
            // name the other one is never written.
            foreach (Parameter para in element.Parameters)
            {
                if (string.Compare(para.Definition.Name, name, ignoreCase) == 0)
                {
                    parameter = para;
                    break;
                }
            }

            // Falling back to the type means the write lands on a type parameter, which changes
            // every instance of that type.
            if (parameter == null)
            {
                ElementType objElemType = element.Document.GetElement(element.GetTypeId()) as ElementType;
                // An element with no type, or whose type id does not resolve to an ElementType,
                // cannot be written.
                if (objElemType == null)
                    return false;

                foreach (Parameter para in objElemType.Parameters)
                {
                    if (string.Compare(para.Definition.Name, name, ignoreCase) == 0)
                    {
                        parameter = para;
                        break;
                    }
                }
            }

            if (parameter == null)
                return false;

            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    double dv = 0;
                    // A string that does not parse writes nothing and returns false.
                    if (!double.TryParse(sValue, out dv))
                        return false;
                    // The number is written as is in Revit internal units, so "1" on a length
                    // parameter sets one foot.
                    parameter.Set(dv);
                    break;
                case StorageType.Integer:
                    int iv = 0;
                    // As for doubles, a non-integer string writes nothing.
                    if (!int.TryParse(sValue, out iv))
                        return false;
                    parameter.Set(iv);
                    break;
                case StorageType.String:
                    // Text is stored without any parsing or checking.
                    parameter.Set(sValue);
                    break;
                // ElementId and None storage cannot be set from text here, so false is returned
                // and nothing is written.
                case StorageType.ElementId:
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 通过内置参数获取参数的字符串值
        /// </summary>
        /// <param name="element">Element</param>
        /// <param name="name">BuiltInParameter</param>
        public static string GetParaValueByBuiltInPara(Element element, BuiltInParameter name, bool ignoreCase = true)
        {
            if (element == null)
                return "";

            Parameter parameter = null;
            // A built-in parameter is looked up on the instance only, with no fallback to the
            // type.
            parameter = element.get_Parameter(name);

            if (parameter == null)
                return "";

            string sValue = "";

            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    // The value is in internal units and formatted with the current culture.
                    sValue = parameter.AsDouble().ToString();
                    break;
                case StorageType.Integer:
                    sValue = parameter.AsInteger().ToString();
                    break;
                case StorageType.String:
                    sValue = parameter.AsString();
                    break;
                case StorageType.ElementId:
                    // An id that does not resolve to an element leaves the result empty.
                    Element objElem = element.Document.GetElement(parameter.AsElementId());
                    if (objElem != null)
                    {
                        sValue = objElem.Name;
                    }
                    break;
                case StorageType.None:
                default:
                    break;
            }

            // AsString can return null for an unset text parameter; it is turned into "" so
            // callers always get a string.
            if (sValue == null)
                sValue = "";


            return sValue;
        }

        /// <summary>
        /// 通过参数名获取参数的字符串值
        /// </summary>
        /// <param name="element">Element</param>
        /// <param name="name">参数名称</param>
        public static string GetParaValueByName(this Element element, string name, bool ignoreCase = true)
        {
            // Same search as SetParaValue: instance parameters first, then the type's, first match
            // wins.
            if (element == null)
                return "";

            Parameter parameter = null;
            foreach (Parameter para in element.Parameters)
            {
                if (string.Compare(para.Definition.Name, name, ignoreCase) == 0)
                {
                    parameter = para;
                    break;
                }
            }

            if (parameter == null)
            {
                // A missing type yields "" rather than an error.
                ElementType objElemType = element.Document.GetElement(element.GetTypeId()) as ElementType;
                if (objElemType == null)
                    return "";

                foreach (Parameter para in objElemType.Parameters)
                {
                    if (string.Compare(para.Definition.Name, name, ignoreCase) == 0)
                    {
                        parameter = para;
                        break;
                    }
                }
            }

            if (parameter == null)
                return "";

            string sValue = "";

            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    sValue = parameter.AsDouble().ToString();
                    break;
                case StorageType.Integer:
                    sValue = parameter.AsInteger().ToString();
                    break;
                case StorageType.String:
                    sValue = parameter.AsString();
                    break;
                case StorageType.ElementId:
                    // For example, a parameter that points at a material or level returns that
                    // element's name, not its id number.
                    Element objElem = element.Document.GetElement(parameter.AsElementId());
                    if (objElem != null)
                    {
                        sValue = objElem.Name;
                    }
                    break;
                case StorageType.None:
                default:
                    break;
            }

            if (sValue == null)
                sValue = "";


            return sValue;
        }

        /// <summary>
        /// Box相交过滤
        /// </summary>
        /// <param name="element"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static IList<Element> BoxInserct(Element element, double tolerance = 0)
        {
            Document doc = element.Document;
            // A null view gives the element's model-space box.
            var box = element.get_BoundingBox(null);
            Outline outline = new Outline(box.Min, box.Max);

            // The tolerance is passed to the filter unchanged.
            BoundingBoxIntersectsFilter boxIntersect = new BoundingBoxIntersectsFilter(outline, tolerance);
            FilteredElementCollector Collector = new FilteredElementCollector(doc);
            // The collector covers the whole document with no category filter, so the result also
            // holds the element itself, because its box meets itself.
            Collector.WherePasses(boxIntersect);
            return Collector.ToElements();
        }
    }
}
