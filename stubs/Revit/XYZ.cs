// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
namespace Autodesk.Revit.DB
{
    /// <summary>A point or vector in feet.</summary>
    public class XYZ
    {
        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public double Z { get; private set; }

        public static XYZ operator +(XYZ a, XYZ b)
        {
            return new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static XYZ operator -(XYZ a, XYZ b)
        {
            return new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static XYZ operator *(XYZ a, double s)
        {
            return new XYZ(a.X * s, a.Y * s, a.Z * s);
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ", " + Z + ")";
        }
    }

    /// <summary>An axis-aligned box.</summary>
    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }

        public XYZ Max { get; set; }
    }

    /// <summary>An axis-aligned box used by the bounding-box filters.</summary>
    public class Outline
    {
        public Outline(XYZ min, XYZ max)
        {
            MinimumPoint = min;
            MaximumPoint = max;
        }

        public XYZ MinimumPoint { get; private set; }

        public XYZ MaximumPoint { get; private set; }

        /// <summary>Whether the two boxes meet, each grown by the tolerance.</summary>
        public bool Intersects(Outline other, double tolerance)
        {
            return MinimumPoint.X <= other.MaximumPoint.X + tolerance && other.MinimumPoint.X <= MaximumPoint.X + tolerance
                && MinimumPoint.Y <= other.MaximumPoint.Y + tolerance && other.MinimumPoint.Y <= MaximumPoint.Y + tolerance
                && MinimumPoint.Z <= other.MaximumPoint.Z + tolerance && other.MinimumPoint.Z <= MaximumPoint.Z + tolerance;
        }
    }
}
