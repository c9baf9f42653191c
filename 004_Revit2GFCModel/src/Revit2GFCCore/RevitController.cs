using System.Collections.Generic;
using Autodesk.Revit.DB;
using R2GCommon;
using Revit2GFCModel;

namespace Revit2GFCCore
{
    /// <summary>
    /// 构件的算量类型和类别、族、类型标记
    /// </summary>
    public static class RevitController
    {
        public static string GetGLDType(Element element, RevitData data)
        {
            return data.GetGLDType(element);
        }

        public static string GetGLDType(ElementId id, RevitData data)
        {
            return data.GetGLDType(data.Document.GetElement(id));
        }

        public static IList<Element> FilterElementByGLDType(string gldType, RevitData data)
        {
            return data.FilterElementByGLDType(gldType);
        }

        public static FamilyTag Category(Element element)
        {
            FamilyData data = FamilyDataFunc.GetCategoryAndElementType(element);
            return new FamilyTag(data.CategoryName, data.CategoryId);
        }

        public static FamilyTag Family(Element element)
        {
            FamilyData data = FamilyDataFunc.GetCategoryAndElementType(element);
            return new FamilyTag(data.FamilyName, data.FamilyId);
        }

        public static FamilyTag ElementType(Element element)
        {
            FamilyData data = FamilyDataFunc.GetCategoryAndElementType(element);
            return new FamilyTag(data.SymbolName, data.SymbolId);
        }
    }
}
