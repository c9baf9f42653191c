// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// An element of a model. What a model file gives beyond id, class, name, category, type and
    /// level is kept as the file's attributes (lengths in millimetres) and read by the subclasses.
    /// </summary>
    public class Element
    {
        internal const double MmPerFoot = 304.8;

        internal readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
        internal readonly List<Parameter> ParameterList = new List<Parameter>();
        internal readonly Dictionary<Guid, Entity> Entities = new Dictionary<Guid, Entity>();
        internal ElementId TypeId = ElementId.InvalidElementId;

        public ElementId Id { get; internal set; }

        public Document Document { get; internal set; }

        public Category Category { get; internal set; }

        /// <summary>The name the model file gives, else (as Revit names walls and instances) its type's.</summary>
        public virtual string Name
        {
            get
            {
                Element type = string.IsNullOrEmpty(OwnName) && Document != null ? Document.GetElement(TypeId) : null;
                return type == null ? OwnName : type.Name;
            }
            set { OwnName = value; }
        }

        internal string OwnName { get; private set; }

        public ElementId LevelId { get; internal set; }

        /// <summary>From the file's "curve" or "point" (with "rotation" in degrees) attribute.</summary>
        public Location Location
        {
            get
            {
                string curve = Attribute("curve");
                string point = Attribute("point");
                if (curve != null)
                {
                    return new LocationCurve(Curve.Parse(curve));
                }
                if (point != null)
                {
                    double degrees = double.Parse(Attribute("rotation") ?? "0", CultureInfo.InvariantCulture);
                    return new LocationPoint(ParsePoints(point)[0], degrees * Math.PI / 180);
                }
                return new Location();
            }
        }

        public ParameterSet Parameters
        {
            get { return new ParameterSet(ParameterList); }
        }

        public ElementId GetTypeId()
        {
            return TypeId;
        }

        /// <summary>Gives the element another type; no new element is made.</summary>
        public ElementId ChangeTypeId(ElementId typeId)
        {
            TypeId = typeId;
            return ElementId.InvalidElementId;
        }

        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            return ParameterList.FirstOrDefault(p => p.BuiltIn == parameterId && parameterId != BuiltInParameter.INVALID);
        }

        /// <summary>The first parameter of the element with this name, or null.</summary>
        public Parameter LookupParameter(string name)
        {
            return ParameterList.FirstOrDefault(p => p.Definition.Name == name);
        }

        /// <summary>The model box of the element's geometry, or null when it has none.</summary>
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            return ComputeBoundingBox();
        }

        /// <summary>The profile of the element's body in plan, with its bottom and top; null when it has none.</summary>
        internal virtual List<Curve> Body(out double z0, out double z1)
        {
            z0 = z1 = 0;
            return null;
        }

        internal virtual BoundingBoxXYZ ComputeBoundingBox()
        {
            double z0, z1;
            List<Curve> body = Body(out z0, out z1);
            return body == null ? null : BoxAround(body.SelectMany(c => c.Tessellate()), 0, z0, z1);
        }

        /// <summary>The element's solid, a vertical extrusion of its body; none for an empty body.</summary>
        internal virtual List<Solid> GetSolids()
        {
            double z0, z1;
            List<Curve> body = Body(out z0, out z1);
            BoundingBoxXYZ box = ComputeBoundingBox();
            bool empty = body == null || z1 - z0 < 1e-9 || box.Max.X - box.Min.X < 1e-9 || box.Max.Y - box.Min.Y < 1e-9;
            return empty ? new List<Solid>() : new List<Solid> { new Solid(body, z0, z1) };
        }

        public GeometryElement get_Geometry(Options options)
        {
            return new GeometryElement(GetSolids());
        }

        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            return reference.Target;
        }

        /// <summary>Model elements (with a category, not types) can be hidden in a view.</summary>
        public bool CanBeHidden(View view)
        {
            return Category != null && !(this is ElementType);
        }

        /// <summary>The entity stored for the schema, or an invalid entity when none is.</summary>
        public Entity GetEntity(Schema schema)
        {
            Entity entity;
            return Entities.TryGetValue(schema.GUID, out entity) ? entity : new Entity();
        }

        public void SetEntity(Entity entity)
        {
            Entities[entity.Schema.GUID] = entity;
        }

        public bool DeleteEntity(Schema schema)
        {
            return Entities.Remove(schema.GUID);
        }

        public IList<Guid> GetEntitySchemaGuids()
        {
            return Entities.Keys.ToList();
        }

        internal string Attribute(string name)
        {
            string value;
            return Attributes.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>A length attribute (millimetres in the file) in feet; the default when absent.</summary>
        internal double LengthAttribute(string name, double defaultValue = 0.0)
        {
            string value = Attribute(name);
            return value == null ? defaultValue : double.Parse(value, CultureInfo.InvariantCulture) / MmPerFoot;
        }

        /// <summary>Points "x,y,z x,y,z ..." in millimetres, as XYZ in feet.</summary>
        internal static List<XYZ> ParsePoints(string text)
        {
            return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(p =>
            {
                double[] c = p.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture) / MmPerFoot).ToArray();
                return new XYZ(c[0], c[1], c.Length > 2 ? c[2] : 0.0);
            }).ToList();
        }

        /// <summary>The box around points, grown by a half width in plan, from z0 to z1.</summary>
        internal static BoundingBoxXYZ BoxAround(IEnumerable<XYZ> points, double halfWidth, double z0, double z1)
        {
            List<XYZ> list = points.ToList();
            return new BoundingBoxXYZ
            {
                Min = new XYZ(list.Min(p => p.X) - halfWidth, list.Min(p => p.Y) - halfWidth, Math.Min(z0, z1)),
                Max = new XYZ(list.Max(p => p.X) + halfWidth, list.Max(p => p.Y) + halfWidth, Math.Max(z0, z1))
            };
        }
    }
}
