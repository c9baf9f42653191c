// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public abstract class Face : GeometryObject
    {
    }

    /// <summary>A plane face: a point on it and its outward normal.</summary>
    public class PlanarFace : Face
    {
        internal PlanarFace(XYZ origin, XYZ normal)
        {
            Origin = origin;
            Normal = normal;
        }

        public XYZ Origin { get; private set; }

        public XYZ Normal { get; private set; }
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
        /// <summary>The top face of a slab.</summary>
        public static IList<Reference> GetTopFaces(HostObject hostObject)
        {
            Floor floor = hostObject as Floor;
            return floor == null ? new List<Reference>() : new List<Reference> { new Reference(new PlanarFace(At(floor, floor.Top), new XYZ(0, 0, 1))) };
        }

        /// <summary>The bottom face of a slab.</summary>
        public static IList<Reference> GetBottomFaces(HostObject hostObject)
        {
            Floor floor = hostObject as Floor;
            return floor == null ? new List<Reference>() : new List<Reference> { new Reference(new PlanarFace(At(floor, floor.Top - floor.Thickness), new XYZ(0, 0, -1))) };
        }

        private static XYZ At(Floor floor, double z)
        {
            XYZ corner = floor.Boundary[0].GetEndPoint(0);
            return new XYZ(corner.X, corner.Y, z);
        }
    }
}
