/*
 * Fills the NotSplitAsFloor slot in CheckerFactory. Its Check hides the base one, and both return
 * null for every element.
 */
using Autodesk.Revit.DB;
using Revit2GFCModel;

namespace ModelCheck
{
    class NotSplitAsFloorChecker : ElementChecker
    {
        public NotSplitAsFloorChecker() {}

        public new virtual CheckResult Check(Element element)
        {
            return null;
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.NotSplitAsFloor;
            }
        }
    }
}
