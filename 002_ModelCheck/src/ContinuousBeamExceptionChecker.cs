/*
 * Fills the ContinuousBeamException slot in CheckerFactory; Check returns null for every element,
 * so this checker never produces a result.
 */
using Autodesk.Revit.DB;
using Revit2GFCModel;

namespace ModelCheck
{
    class ContinuousBeamExceptionChecker : ElementChecker
    {
        public ContinuousBeamExceptionChecker()
        { 
        
        }


        public override CheckResult Check(Element element)
        {
            return null;
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.ContinuousBeamException;
            }
        }
    }
}
