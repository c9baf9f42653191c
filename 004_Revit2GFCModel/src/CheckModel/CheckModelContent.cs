using Autodesk.Revit.DB;

namespace Revit2GFCModel.CheckModel
{
    public enum CheckKind
    {
        SameKindInclude = 0,
        PartCross,
        CenterLineNotCross,
        NotSplitAsFloor,
        OpenningAndHost,
        SurfaceAndStructureLayer,
        SumpAndFoundation,
        SectionDisplace,
        SizeCheck,
        SolidException,
        ContinuousBeamException,
        BeamAndOpenningOverlay
    }

    /// <summary>
    /// Option record for one model check; Content has a protected setter, so only this class or a
    /// subclass can fill it.
    /// </summary>
    public class CheckModelContent
    {
        public CheckKind CheckKind { get; set; }
        public bool Checked { get; set; }
        public string Descript { get; set; }
        public double Precision { get; set; }
        public string Content { get; protected set; }
    }
}
