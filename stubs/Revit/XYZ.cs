// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System;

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

        public static XYZ BasisX
        {
            get { return new XYZ(1, 0, 0); }
        }

        public static XYZ BasisZ
        {
            get { return new XYZ(0, 0, 1); }
        }

        public double DotProduct(XYZ source)
        {
            return X * source.X + Y * source.Y + Z * source.Z;
        }

        public XYZ CrossProduct(XYZ source)
        {
            return new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
        }

        public XYZ Negate()
        {
            return this * -1;
        }

        /// <summary>The angle to the other vector, 0 to pi.</summary>
        public double AngleTo(XYZ source)
        {
            double cos = DotProduct(source) / (GetLength() * source.GetLength());
            return Math.Acos(Math.Max(-1, Math.Min(1, cos)));
        }

        public double GetLength()
        {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public XYZ Normalize()
        {
            return this * (1 / GetLength());
        }

        public double DistanceTo(XYZ source)
        {
            return (this - source).GetLength();
        }

        public bool IsAlmostEqualTo(XYZ source, double tolerance)
        {
            return DistanceTo(source) <= tolerance;
        }

        public bool IsAlmostEqualTo(XYZ source)
        {
            return IsAlmostEqualTo(source, 1e-9);
        }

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

        public static XYZ operator /(XYZ a, double s)
        {
            return new XYZ(a.X / s, a.Y / s, a.Z / s);
        }

        public static XYZ operator -(XYZ a)
        {
            return a.Negate();
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ", " + Z + ")";
        }
    }

    /// <summary>An axis-aligned box.</summary>
    public class BoundingBoxXYZ
    {
        /// <summary>
        /// Revit's BoundingBoxXYZ also has a Transform, and its Min and Max lie in that box's own
        /// frame. This stub has no transform, so Min and Max can only be read as model coordinates.
        /// </summary>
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

        public void AddPoint(XYZ point)
        {
            MinimumPoint = new XYZ(Math.Min(MinimumPoint.X, point.X), Math.Min(MinimumPoint.Y, point.Y), Math.Min(MinimumPoint.Z, point.Z));
            MaximumPoint = new XYZ(Math.Max(MaximumPoint.X, point.X), Math.Max(MaximumPoint.Y, point.Y), Math.Max(MaximumPoint.Z, point.Z));
        }

        /// <summary>Whether the other box lies inside this one grown by the tolerance.</summary>
        public bool ContainsOtherOutline(Outline other, double tolerance)
        {
            return other.MinimumPoint.X >= MinimumPoint.X - tolerance && other.MaximumPoint.X <= MaximumPoint.X + tolerance
                && other.MinimumPoint.Y >= MinimumPoint.Y - tolerance && other.MaximumPoint.Y <= MaximumPoint.Y + tolerance
                && other.MinimumPoint.Z >= MinimumPoint.Z - tolerance && other.MaximumPoint.Z <= MaximumPoint.Z + tolerance;
        }

        /// <summary>Whether the two boxes meet, each grown by the tolerance.</summary>
        public bool Intersects(Outline other, double tolerance)
        {
            return MinimumPoint.X <= other.MaximumPoint.X + tolerance && other.MinimumPoint.X <= MaximumPoint.X + tolerance
                && MinimumPoint.Y <= other.MaximumPoint.Y + tolerance && other.MinimumPoint.Y <= MaximumPoint.Y + tolerance
                && MinimumPoint.Z <= other.MaximumPoint.Z + tolerance && other.MinimumPoint.Z <= MaximumPoint.Z + tolerance;
        }
    }
}
