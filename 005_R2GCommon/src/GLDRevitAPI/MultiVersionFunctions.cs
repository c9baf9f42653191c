using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GLDRevitAPI
{
    /// <summary>
    /// 屏蔽不同Revit版本差异的函数
    /// </summary>
    public static class MultiVersionFunctions
    {
        /// <summary>
        /// 按名称取实例参数，没有时返回null
        /// </summary>
        public static Parameter GetElementParameter(Element element, string paramName)
        {
            return element.LookupParameter(paramName);
        }

        public static bool ElementIsDirectShape(Element element)
        {
            return element is DirectShape;
        }

        public static bool ElementIsWallFoundation(Element element)
        {
            return element is WallFoundation;
        }

        /// <summary>
        /// 文档中所有的DirectShape
        /// </summary>
        public static IList<Element> GetAllDirectShape(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(DirectShape)).ToElements();
        }
    }
}

namespace GldRevitAPI.StdUtil
{
}

namespace GLDRevitAPI.Trans
{
}
