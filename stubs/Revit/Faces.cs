// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewDetailLevel
    {
        Undefined = 0,
        Coarse = 1,
        Medium = 2,
        Fine = 3
    }

    /// <summary>How to read an element's geometry; the stand-in's geometry is the same for all.</summary>
    public class Options
    {
        public bool ComputeReferences { get; set; }

        public bool IncludeNonVisibleObjects { get; set; }

        public ViewDetailLevel DetailLevel { get; set; }
    }

    /// <summary>The geometry of an element: its solids.</summary>
    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> m_Objects;

        internal GeometryElement(IEnumerable<GeometryObject> objects)
        {
            m_Objects = objects.ToList();
        }

        public IEnumerator<GeometryObject> GetEnumerator()
        {
            return m_Objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A vertical extrusion of a closed profile (turned counter-clockwise) from z0 to z1: its side faces
    /// (planar for lines, cylindrical for arcs), then its bottom and its top face.
    /// </summary>
    public class Solid : GeometryObject
    {
        internal Solid(IList<Curve> profile, double z0, double z1)
        {
            List<XYZ> points = profile.SelectMany(c => c.Tessellate().Skip(1)).ToList();
            if (points.Select((p, i) => p.X * points[(i + 1) % points.Count].Y - points[(i + 1) % points.Count].X * p.Y).Sum() < 0)
            {
                profile = profile.Reverse().Select(c => c.Reversed()).ToList();
            }
            List<Face> faces = new List<Face>();
            double height = z1 - z0;
            foreach (Curve curve in profile)
            {
                Curve bottom = curve.AtZ(z0), top = curve.AtZ(z1).Reversed();
                XYZ a = bottom.GetEndPoint(0), b = bottom.GetEndPoint(1);
                Curve[] loop = { bottom, Line.CreateBound(b, top.GetEndPoint(0)), top, Line.CreateBound(top.GetEndPoint(1), a) };
                if (curve is Arc)
                {
                    faces.Add(new CylindricalFace(loop, curve.Length * height, bottom.Tessellate().Concat(top.Tessellate()).ToList(), ((Arc)curve).Radius));
                }
                else
                {
                    XYZ d = b - a;
                    faces.Add(new PlanarFace(loop, new XYZ(d.Y, -d.X, 0).Normalize(), curve.Length * height, new List<XYZ> { a, b, top.GetEndPoint(0), top.GetEndPoint(1) }));
                }
            }
            List<XYZ> outline = profile.SelectMany(c => c.Tessellate().Skip(1)).ToList();
            double area = Math.Abs(outline.Select((p, i) => p.X * outline[(i + 1) % outline.Count].Y - outline[(i + 1) % outline.Count].X * p.Y).Sum()) / 2;
            faces.Add(new PlanarFace(profile.Reverse().Select(c => c.Reversed().AtZ(z0)).ToList(), new XYZ(0, 0, -1), area,
                outline.AsEnumerable().Reverse().Select(p => new XYZ(p.X, p.Y, z0)).ToList()));
            faces.Add(new PlanarFace(profile.Select(c => c.AtZ(z1)).ToList(), new XYZ(0, 0, 1), area, outline.Select(p => new XYZ(p.X, p.Y, z1)).ToList()));
            Faces = new FaceArray(faces);
        }

        public FaceArray Faces { get; private set; }

        /// <summary>The faces whose normal points up.</summary>
        internal IEnumerable<PlanarFace> TopFaces
        {
            get { return Faces.OfType<PlanarFace>().Where(f => f.Normal.Z > 0.5); }
        }

        internal IEnumerable<PlanarFace> BottomFaces
        {
            get { return Faces.OfType<PlanarFace>().Where(f => f.Normal.Z < -0.5); }
        }
    }

    public abstract class Face : GeometryObject
    {
        private readonly List<XYZ> m_MeshVertices;

        internal Face(IList<Curve> loop, double area, List<XYZ> meshVertices)
        {
            EdgeLoops = new EdgeArrayArray(new List<EdgeArray> { new EdgeArray(loop.Select(c => new Edge(c)).ToList()) });
            Area = area;
            m_MeshVertices = meshVertices;
        }

        /// <summary>Its edge loops; the stand-in's faces have one, the outer.</summary>
        public EdgeArrayArray EdgeLoops { get; private set; }

        public double Area { get; private set; }

        /// <summary>A mesh of the face; its vertices run round the face in order.</summary>
        public Mesh Triangulate()
        {
            return new Mesh(m_MeshVertices);
        }
    }

    /// <summary>A plane face: a point on it and its outward normal.</summary>
    public class PlanarFace : Face
    {
        internal PlanarFace(IList<Curve> loop, XYZ normal, double area, List<XYZ> meshVertices)
            : base(loop, area, meshVertices)
        {
            Origin = meshVertices[0];
            Normal = normal;
        }

        public XYZ Origin { get; private set; }

        public XYZ Normal { get; private set; }
    }

    /// <summary>The side of a cylinder: the face swept by an arc of the profile.</summary>
    public class CylindricalFace : Face
    {
        private readonly double m_Radius;

        internal CylindricalFace(IList<Curve> loop, double area, List<XYZ> meshVertices, double radius)
            : base(loop, area, meshVertices)
        {
            m_Radius = radius;
        }

        /// <summary>The radius as a vector: along X for index 0, along Y for index 1.</summary>
        public XYZ get_Radius(int index)
        {
            return index == 0 ? new XYZ(m_Radius, 0, 0) : new XYZ(0, m_Radius, 0);
        }
    }

    public class Mesh
    {
        internal Mesh(IList<XYZ> vertices)
        {
            Vertices = vertices;
        }

        public IList<XYZ> Vertices { get; private set; }
    }

    public class Edge : GeometryObject
    {
        private readonly Curve m_Curve;

        internal Edge(Curve curve)
        {
            m_Curve = curve;
        }

        public Curve AsCurve()
        {
            return m_Curve;
        }
    }

    /// <summary>A list the add-in reads by index or enumerates.</summary>
    public abstract class GeometryArray<T> : IEnumerable
    {
        private readonly List<T> m_Items;

        internal GeometryArray(List<T> items)
        {
            m_Items = items;
        }

        public int Size
        {
            get { return m_Items.Count; }
        }

        public T this[int index]
        {
            get { return m_Items[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }
    }

    public class FaceArray : GeometryArray<Face>
    {
        internal FaceArray(List<Face> faces)
            : base(faces)
        {
        }
    }

    public class EdgeArray : GeometryArray<Edge>
    {
        internal EdgeArray(List<Edge> edges)
            : base(edges)
        {
        }
    }

    public class EdgeArrayArray : GeometryArray<EdgeArray>
    {
        internal EdgeArrayArray(List<EdgeArray> loops)
            : base(loops)
        {
        }
    }

    /// <summary>Points at a geometry object of an element.</summary>
    public class Reference
    {
        internal Reference(GeometryObject target)
        {
            Target = target;
        }

        internal GeometryObject Target { get; private set; }
    }

    public static class HostObjectUtils
    {
        /// <summary>The faces of the element's solids that point up.</summary>
        public static IList<Reference> GetTopFaces(HostObject hostObject)
        {
            return hostObject.GetSolids().SelectMany(s => s.TopFaces).Select(f => new Reference(f)).ToList();
        }

        /// <summary>The faces of the element's solids that point down.</summary>
        public static IList<Reference> GetBottomFaces(HostObject hostObject)
        {
            return hostObject.GetSolids().SelectMany(s => s.BottomFaces).Select(f => new Reference(f)).ToList();
        }
    }

    internal static class Profile
    {
        /// <summary>The closed band of the given width along a horizontal curve.</summary>
        internal static List<Curve> Band(Curve curve, double width)
        {
            Curve right = curve.Offset(-width / 2), left = curve.Offset(width / 2);
            return new List<Curve>
            {
                right, Line.CreateBound(right.GetEndPoint(1), left.GetEndPoint(1)),
                left.Reversed(), Line.CreateBound(left.GetEndPoint(0), right.GetEndPoint(0))
            };
        }

        /// <summary>The closed polygon through the points.</summary>
        internal static List<Curve> Polygon(IList<XYZ> points)
        {
            return points.Select((p, i) => (Curve)Line.CreateBound(p, points[(i + 1) % points.Count])).ToList();
        }
    }
}
