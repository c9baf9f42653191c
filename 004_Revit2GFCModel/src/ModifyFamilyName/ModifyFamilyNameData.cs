/*
 * Holds no data; the constructor and clear have empty bodies.
 */
using Autodesk.Revit.DB;

namespace Revit2GFCModel.ModifyFamilyName
{
    public class ModifyFamilyNameData
    {
        public ModifyFamilyNameData()
        {
        }

        public void clear()
        {

        }
    }
}
