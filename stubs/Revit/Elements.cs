// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementType : Element
    {
    }

    public class Family : Element
    {
    }

    /// <summary>A family type; "family" in the file gives its family's id.</summary>
    public class FamilySymbol : ElementType
    {
        public Family Family
        {
            get { return Document.GetElement(new ElementId(int.Parse(Attribute("family")))) as Family; }
        }
    }

    /// <summary>
    /// A family instance: point based (a column: section "b" x "h" or diameter "d" from its
    /// parameters, standing between FAMILY_BASE_LEVEL_PARAM and FAMILY_TOP_LEVEL_PARAM with their
    /// offsets) or curve based (a beam: "b" wide, "h" deep below its curve).
    /// </summary>
    public class FamilyInstance : Element
    {
        public FamilySymbol Symbol
        {
            get { return Document.GetElement(TypeId) as FamilySymbol; }
        }

        /// <summary>A length parameter of the instance, else of its type; 0 when neither has it.</summary>
        internal double LengthParameter(string name)
        {
            Parameter p = LookupParameter(name) ?? (Symbol == null ? null : Symbol.LookupParameter(name));
            return p == null ? 0.0 : p.AsDouble();
        }

        internal double LevelParameter(BuiltInParameter levelParameter, BuiltInParameter offsetParameter)
        {
            Parameter level = get_Parameter(levelParameter);
            Parameter offset = get_Parameter(offsetParameter);
            Level l = level == null ? null : Document.GetElement(level.AsElementId()) as Level;
            return (l == null ? 0.0 : l.Elevation) + (offset == null ? 0.0 : offset.AsDouble());
        }

        internal override BoundingBoxXYZ ComputeBoundingBox()
        {
            Location location = Location;
            LocationCurve curve = location as LocationCurve;
            if (curve != null)
            {
                IList<XYZ> points = curve.Curve.Tessellate();
                double top = points[0].Z;
                return BoxAround(points, LengthParameter("b") / 2, top - LengthParameter("h"), top);
            }
            LocationPoint point = location as LocationPoint;
            if (point == null)
            {
                return null;
            }
            double z0 = LevelParameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
            double z1 = LevelParameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);
            double d = LengthParameter("d");
            if (d > 0)
            {
                return BoxAround(new[] { point.Point }, d / 2, z0, z1);
            }
            double hb = LengthParameter("b") / 2, hh = LengthParameter("h") / 2;
            double cos = Math.Cos(point.Rotation), sin = Math.Sin(point.Rotation);
            XYZ[] corners = new[] { new XYZ(-hb, -hh, 0), new XYZ(hb, -hh, 0), new XYZ(hb, hh, 0), new XYZ(-hb, hh, 0) }
                .Select(c => new XYZ(point.Point.X + c.X * cos - c.Y * sin, point.Point.Y + c.X * sin + c.Y * cos, 0)).ToArray();
            return BoxAround(corners, 0, z0, z1);
        }
    }

    public class HostObject : Element
    {
    }

    public class HostObjAttributes : ElementType
    {
    }

    public enum WallKind
    {
        Unknown = -1,
        Basic = 0,
        Curtain = 1,
        Stacked = 2
    }

    /// <summary>A wall type: "kind" (Basic, Curtain, Stacked) and "width" in the file.</summary>
    public class WallType : HostObjAttributes
    {
        public WallKind Kind
        {
            get { return Attribute("kind") == null ? WallKind.Basic : (WallKind)Enum.Parse(typeof(WallKind), Attribute("kind")); }
        }

        public double Width
        {
            get { return LengthAttribute("width"); }
        }
    }

    /// <summary>A wall along its "curve", "height" high from its level plus "baseOffset".</summary>
    public class Wall : HostObject
    {
        public WallType WallType
        {
            get { return Document.GetElement(TypeId) as WallType; }
        }

        public double Width
        {
            get { return WallType.Width; }
        }

        internal double BaseElevation
        {
            get
            {
                Level level = Document.GetElement(LevelId) as Level;
                return (level == null ? 0.0 : level.Elevation) + LengthAttribute("baseOffset");
            }
        }

        internal override BoundingBoxXYZ ComputeBoundingBox()
        {
            LocationCurve location = Location as LocationCurve;
            return BoxAround(location.Curve.Tessellate(), Width / 2, BaseElevation, BaseElevation + LengthAttribute("height"));
        }
    }

    public class CeilingAndFloor : HostObject
    {
    }

    public class Floor : CeilingAndFloor
    {
    }

    public class Ceiling : CeilingAndFloor
    {
    }

    public class RoofBase : HostObject
    {
    }

    public class ExtrusionRoof : RoofBase
    {
    }

    public class FootPrintRoof : RoofBase
    {
    }

    public class FaceWall : HostObject
    {
    }

    public class HostedSweep : HostObject
    {
    }

    public class SlabEdge : HostedSweep
    {
    }

    public class WallSweep : Element
    {
    }

    public class WallFoundation : Element
    {
    }

    public class DirectShape : Element
    {
    }

    /// <summary>An opening cut in its "host" element.</summary>
    public class Opening : Element
    {
        public Element Host
        {
            get { return Document.GetElement(new ElementId(int.Parse(Attribute("host")))); }
        }
    }

    /// <summary>A level at its "elevation".</summary>
    public class Level : Element
    {
        public double Elevation
        {
            get { return LengthAttribute("elevation"); }
        }
    }

    public class ProjectInfo : Element
    {
    }

    public class DataStorage : Element
    {
        public static DataStorage Create(Document document)
        {
            return document.AddElement(new DataStorage());
        }
    }

    /// <summary>A view; "hidden" in the file lists the ids of the elements hidden in it.</summary>
    public class View : Element
    {
        internal bool Shows(Element element)
        {
            string hidden = Attribute("hidden") ?? "";
            return element.Category != null && !(element is ElementType)
                && !hidden.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Contains(element.Id.ToString());
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Fascia : HostedSweep
    {
    }

    public class Gutter : HostedSweep
    {
    }

    public class Railing : Element
    {
    }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>Nothing of this namespace is called; a type makes it known to the add-in.</summary>
    internal static class NamespaceMarker
    {
    }
}
