/*
 * Reports nothing: both this class's Check, which hides the base method rather than overriding it,
 * and the base Check return null.
 */
using Autodesk.Revit.DB;

namespace ModelCheck
{
    class BeamAndOpenningOverlayChecker : ElementChecker
    {
        public BeamAndOpenningOverlayChecker()
        { 
        }

        public new virtual CheckResult Check(Element element)
        {
            return null;
        }

        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.BeamAndOpenningOverlay;
            }
        }
    }
}
