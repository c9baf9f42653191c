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

        /// <summary>The element it is hosted by ("host" in the file), or null.</summary>
        public Element Host
        {
            get { return Attribute("host") == null ? null : Document.GetElement(new ElementId(int.Parse(Attribute("host")))); }
        }

        /// <summary>Its connectors, at the points of "connectors" in the file; null when it has none.</summary>
        public MEPModel MEPModel
        {
            get { return Attribute("connectors") == null ? null : new MEPModel(new ConnectorManager(this, ParsePoints(Attribute("connectors")))); }
        }

        /// <summary>A length parameter of the instance, else of its type; 0 when neither has it.</summary>
        internal double LengthParameter(string name)
        {
            Parameter p = LookupParameter(name) ?? (Symbol == null ? null : Symbol.LookupParameter(name));
            return p == null ? 0.0 : p.AsDouble();
        }

        /// <summary>A length parameter of the type given by its built-in id; 0 when it has none.</summary>
        internal double TypeParameter(BuiltInParameter parameter)
        {
            Parameter p = Symbol == null ? null : Symbol.get_Parameter(parameter);
            return p == null ? 0.0 : p.AsDouble();
        }

        internal double LevelParameter(BuiltInParameter levelParameter, BuiltInParameter offsetParameter)
        {
            Parameter level = get_Parameter(levelParameter);
            Parameter offset = get_Parameter(offsetParameter);
            Level l = level == null ? null : Document.GetElement(level.AsElementId()) as Level;
            return (l == null ? 0.0 : l.Elevation) + (offset == null ? 0.0 : offset.AsDouble());
        }

        /// <summary>Its placement: its point and its turn about Z.</summary>
        public Transform GetTotalTransform()
        {
            LocationPoint point = (LocationPoint)Location;
            return new Transform(point.Point, new XYZ(Math.Cos(point.Rotation), Math.Sin(point.Rotation), 0));
        }

        internal override List<Curve> Body(out double z0, out double z1)
        {
            Location location = Location;
            LocationCurve curve = location as LocationCurve;
            if (curve != null)
            {
                z1 = curve.Curve.GetEndPoint(0).Z;
                z0 = z1 - LengthParameter("h");
                return Profile.Band(curve.Curve, LengthParameter("b"));
            }
            LocationPoint point = location as LocationPoint;
            if (point == null)
            {
                z0 = z1 = 0;
                return null;
            }
            z0 = LevelParameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
            z1 = LevelParameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);
            double d = LengthParameter("d");
            if (d > 0)
            {
                return new List<Curve> { Arc.Circle(point.Point, d / 2) };
            }
            double hb = LengthParameter("b") / 2, hh = LengthParameter("h") / 2;
            if (get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM) == null)
            {
                // a door, window or device: its type's width along x, as deep as its host wall,
                // its type's height up from its point
                Wall wall = Host as Wall;
                hb = TypeParameter(BuiltInParameter.FAMILY_WIDTH_PARAM) / 2;
                hh = wall == null ? hb : wall.Width / 2;
                z0 = point.Point.Z;
                z1 = z0 + TypeParameter(BuiltInParameter.FAMILY_HEIGHT_PARAM);
            }
            double cos = Math.Cos(point.Rotation), sin = Math.Sin(point.Rotation);
            return Profile.Polygon(new[] { new XYZ(-hb, -hh, 0), new XYZ(hb, -hh, 0), new XYZ(hb, hh, 0), new XYZ(-hb, hh, 0) }
                .Select(c => new XYZ(point.Point.X + c.X * cos - c.Y * sin, point.Point.Y + c.X * sin + c.Y * cos, point.Point.Z)).ToList());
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

        /// <summary>The layers, or null for a type without them.</summary>
        public CompoundStructure GetCompoundStructure()
        {
            return Attribute("layers") == null ? null : new CompoundStructure(Attribute("layers"));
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

        internal override List<Curve> Body(out double z0, out double z1)
        {
            z0 = BaseElevation;
            z1 = z0 + LengthAttribute("height");
            return Profile.Band(((LocationCurve)Location).Curve, Width);
        }

        /// <summary>The openings, doors and windows it hosts.</summary>
        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts)
        {
            return Document.Elements.Where(e => e.Attribute("host") == Id.ToString()).Select(e => e.Id).ToList();
        }
    }

    public class CeilingAndFloor : HostObject
    {
    }

    /// <summary>
    /// A slab: its outline "boundary" (curves as in "curve", joined by ";"), its top "offset" above
    /// its level, its FLOOR_ATTR_THICKNESS_PARAM thickness.
    /// </summary>
    public class Floor : CeilingAndFloor
    {
        internal List<Curve> Boundary
        {
            get { return Attribute("boundary").Split(';').Select(Curve.Parse).ToList(); }
        }

        internal double Top
        {
            get
            {
                Level level = Document.GetElement(LevelId) as Level;
                return (level == null ? 0.0 : level.Elevation) + LengthAttribute("offset");
            }
        }

        internal double Thickness
        {
            get
            {
                Parameter thickness = get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM);
                return thickness == null ? 0.0 : thickness.AsDouble();
            }
        }

        internal override List<Curve> Body(out double z0, out double z1)
        {
            z1 = Top;
            z0 = z1 - Thickness;
            return Boundary;
        }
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

    /// <summary>A shape: its outline "boundary" (as a slab's), "height" high from the outline.</summary>
    public class DirectShape : Element
    {
        internal override List<Curve> Body(out double z0, out double z1)
        {
            List<Curve> boundary = Attribute("boundary").Split(';').Select(Curve.Parse).ToList();
            z0 = boundary[0].GetEndPoint(0).Z;
            z1 = z0 + LengthAttribute("height");
            return boundary;
        }
    }

    /// <summary>
    /// An opening cut in its "host" element; in a wall, through the wall along "path" (the part of
    /// the wall's curve it spans), from its parameter 底部偏移 above the wall's bottom to its
    /// parameter 顶部偏移 (as a depth) below the wall's top.
    /// </summary>
    public class Opening : Element
    {
        public Element Host
        {
            get { return Attribute("host") == null ? null : Document.GetElement(new ElementId(int.Parse(Attribute("host")))); }
        }

        internal override List<Curve> Body(out double z0, out double z1)
        {
            Wall wall = Host as Wall;
            z0 = z1 = 0;
            if (wall == null || Attribute("path") == null)
            {
                return null;
            }
            BoundingBoxXYZ box = wall.get_BoundingBox(null);
            Parameter bottom = LookupParameter("底部偏移"), top = LookupParameter("顶部偏移");
            z0 = box.Min.Z + (bottom == null ? 0 : bottom.AsDouble());
            z1 = box.Max.Z - (top == null ? 0 : Math.Abs(top.AsDouble()));
            return Profile.Band(Curve.Parse(Attribute("path")), wall.Width);
        }
    }

    /// <summary>A grid line along its "curve".</summary>
    public class Grid : Element
    {
        public Curve Curve
        {
            get { return Curve.Parse(Attribute("curve")); }
        }
    }

    /// <summary>A grid of several segments; "grids" lists the ids of its segment grids.</summary>
    public class MultiSegmentGrid : Element
    {
        public ICollection<ElementId> GetGridIds()
        {
            return Attribute("grids").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(id => new ElementId(int.Parse(id))).ToList();
        }
    }

    public class CurveElement : Element
    {
        public Curve GeometryCurve
        {
            get { return ((LocationCurve)Location).Curve; }
        }

        internal override BoundingBoxXYZ ComputeBoundingBox()
        {
            IList<XYZ> points = GeometryCurve.Tessellate();
            return BoxAround(points, 0, points.Min(p => p.Z), points.Max(p => p.Z));
        }
    }

    /// <summary>A line drawn in the view given by "view".</summary>
    public class DetailCurve : CurveElement
    {
    }

    public class ViewPlan : View
    {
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

    /// <summary>
    /// A view; "hidden" in the file lists the ids of the elements hidden in it, "template" marks a
    /// view template. Graphic overrides are kept while the model is open.
    /// </summary>
    public class View : Element
    {
        private readonly Dictionary<int, OverrideGraphicSettings> m_Overrides = new Dictionary<int, OverrideGraphicSettings>();

        public bool IsTemplate
        {
            get { return Attribute("template") == "true"; }
        }

        internal bool Shows(Element element)
        {
            string hidden = Attribute("hidden") ?? "";
            return element.Category != null && !(element is ElementType)
                && !hidden.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Contains(element.Id.ToString());
        }

        public OverrideGraphicSettings GetElementOverrides(ElementId elementId)
        {
            OverrideGraphicSettings settings;
            return new OverrideGraphicSettings(m_Overrides.TryGetValue(elementId.IntegerValue, out settings) ? settings : new OverrideGraphicSettings());
        }

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings)
        {
            m_Overrides[elementId.IntegerValue] = new OverrideGraphicSettings(overrideGraphicSettings);
        }
    }

    public class View3D : View
    {
        private BoundingBoxXYZ m_SectionBox;

        public void SetSectionBox(BoundingBoxXYZ boundingBox)
        {
            m_SectionBox = boundingBox;
        }

        public BoundingBoxXYZ GetSectionBox()
        {
            return m_SectionBox;
        }
    }

    /// <summary>A material; layers of wall types name it by id.</summary>
    public class Material : Element
    {
    }

    /// <summary>The layers of a wall type, from the type's "layers": "width:materialId" each, "*" after a core layer.</summary>
    public class CompoundStructure
    {
        private readonly string[] m_Layers;

        internal CompoundStructure(string layers)
        {
            m_Layers = layers.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public int GetFirstCoreLayerIndex()
        {
            return Array.FindIndex(m_Layers, l => l.EndsWith("*"));
        }

        public ElementId GetMaterialId(int layerIdx)
        {
            return new ElementId(int.Parse(m_Layers[layerIdx].Split(':')[1].TrimEnd('*')));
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
