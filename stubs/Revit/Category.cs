// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>Revit's built-in categories; the values are the category ids.</summary>
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Windows = -2000014,
        OST_Doors = -2000023,
        OST_Floors = -2000032,
        OST_SWallRectOpening = -2000999,
        OST_Lines = -2000051,
        OST_Columns = -2000100,
        OST_GenericModel = -2000151,
        OST_MechanicalEquipment = -2001140,
        OST_StructuralFraming = -2001320,
        OST_StructuralColumns = -2001330,
        OST_PipeCurves = -2008044,
        OST_PipeAccessory = -2008055
    }

    /// <summary>
    /// A category: a built-in one, or one that a model file declares (with a parent for a
    /// subcategory).
    /// </summary>
    public class Category
    {
        private static readonly Dictionary<int, string> s_BuiltInNames = new Dictionary<int, string>
        {
            { (int)BuiltInCategory.OST_Walls, "墙" },
            { (int)BuiltInCategory.OST_Windows, "窗" },
            { (int)BuiltInCategory.OST_Doors, "门" },
            { (int)BuiltInCategory.OST_Floors, "楼板" },
            { (int)BuiltInCategory.OST_SWallRectOpening, "矩形直墙洞口" },
            { (int)BuiltInCategory.OST_Lines, "线" },
            { (int)BuiltInCategory.OST_Columns, "柱" },
            { (int)BuiltInCategory.OST_GenericModel, "常规模型" },
            { (int)BuiltInCategory.OST_StructuralFraming, "结构框架" },
            { (int)BuiltInCategory.OST_StructuralColumns, "结构柱" },
            { (int)BuiltInCategory.OST_MechanicalEquipment, "机械设备" },
            { (int)BuiltInCategory.OST_PipeCurves, "管道" },
            { (int)BuiltInCategory.OST_PipeAccessory, "管道附件" }
        };

        internal Category(int id, string name, Category parent)
        {
            Id = new ElementId(id);
            Name = name;
            Parent = parent;
        }

        public ElementId Id { get; private set; }

        public string Name { get; private set; }

        public Category Parent { get; private set; }

        /// <summary>The built-in category with this id, or null when there is none.</summary>
        internal static Category BuiltIn(int id)
        {
            string name;
            return s_BuiltInNames.TryGetValue(id, out name) ? new Category(id, name, null) : null;
        }
    }
}
