/*
 * Reports a wall of the wall GLD type whose first core layer has no material, returning a
 * manual-repair result. Elements of other types, elements that are not a Wall, and wall types
 * without a compound structure all give null.
 */
using Autodesk.Revit.DB;

namespace ModelCheck
{
    /// <summary>
    /// 检查墙结构材质是否为空,为空需要提示修改
    /// </summary>
    class WallMaterialIsNullChecker : ElementChecker
    {
        /// <summary>
        /// 墙
        /// </summary>
        const string WALL = "墙";
        public WallMaterialIsNullChecker(Revit2GFCModel.RevitData data):base(data)
        { }

        public override CheckResult Check(Element element)
        {
            string gldType = Revit2GFCCore.RevitController.GetGLDType(element, curData);
            // The GLD type is compared case-insensitively with the wall keyword.
            if (string.Compare(gldType, WALL, true) != 0)
            {
                return null;
            }
            Wall wall = element as Wall;
            if (wall == null)
            {
                return null;
            }
            WallType wallType = wall.WallType;
            // Stacked and curtain wall types may have no compound structure, so no layer to check.
            CompoundStructure cs = wallType.GetCompoundStructure();
            if (cs == null)
            {
                return null;
            }
            // Only the first core layer is checked.
            int coreLayerIndex = cs.GetFirstCoreLayerIndex(); 
            ElementId materialId = cs.GetMaterialId(coreLayerIndex);
            // A material id equal to the invalid id means the core layer has no material assigned;
            // any other id passes.
            if (materialId.IntegerValue != ElementId.InvalidElementId.IntegerValue)
            {
                return null;
            }
            // State Manual with Perfect false matches the failure results of the other checkers,
            // so Location will highlight this wall.
            CheckResult result = new CheckResult();
            result.CheckKind = CheckKind;
            result.CurElement = element.Id.IntegerValue;
            result.State = RepairState.Manual;
            result.GLDType = gldType;
            result.Perfect = false;
            result.Content = CheckKindUtil.ToString(CheckKind);
            result.Descript = ErrInfo(result, "无结构材质信息");
            return result;
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.WallMaterialIsNull;
            }
        }
    }
}
