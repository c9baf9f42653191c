/*
 * Describes the model checks: an enum of check kinds whose integer values are stored, and a
 * settings record per check. Each record holds the check's kind, whether it is selected, a
 * description, a numeric precision and a content string.
 */
using Autodesk.Revit.DB;
using ModelCheck;

namespace ModelCheck
{
    /// <summary>
    /// 模型检查的种类；存储的是整数值，新的种类加在末尾
    /// </summary>
    public enum CheckKind
    {
        SameKindInside = 0,
        SameKindIntersects,
        CenterLineNotCross,
        NotSplitAsFloor,
        OpenningAndHost,
        SurfaceAndStructureLayer,
        SumpAndFoundation,
        SectionDisplace,
        SizeCheck,
        SolidException,
        ContinuousBeamException,
        BeamAndOpenningOverlay,
        BoundaryRange,
        WallMaterialIsNull,
        ConnectorLost,
        PipeOverlay,
        ConnectorNotLink,
        ConnectorAndHost,
        ConnectorInfoLost,
        Others
    }
}

namespace Revit2GFCModel.CheckModel
{
    public class CheckModelContent
    {
        public CheckKind CheckKind { get; set; }
        public bool Checked { get; set; }
        public string Descript { get; set; }
        public double Precision { get; set; }
        /// <summary>
        /// Only this class or a derived one can assign it; other code can only read it.
        /// </summary>
        public string Content { get; protected set; }
    }
}
