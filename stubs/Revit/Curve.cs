// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class GeometryObject
    {
    }

    public enum SetComparisonResult
    {
        Disjoint = 2,
        Overlap = 4,
        Subset = 8,
        Superset = 16,
        Equal = 64
    }

    public class IntersectionResult
    {
        internal IntersectionResult(XYZ point, double parameter)
        {
            XYZPoint = point;
            Parameter = parameter;
        }

        public XYZ XYZPoint { get; private set; }

        public double Parameter { get; private set; }
    }

    public class IntersectionResultArray
    {
        internal readonly List<IntersectionResult> Results = new List<IntersectionResult>();

        public int Size
        {
            get { return Results.Count; }
        }

        public IntersectionResult get_Item(int index)
        {
            return Results[index];
        }
    }

    /// <summary>A line (bound or unbound), or a bound arc lying in a horizontal plane.</summary>
    public abstract class Curve : GeometryObject
    {
        public abstract XYZ GetEndPoint(int index);

        public Curve Clone()
        {
            return (Curve)MemberwiseClone();
        }

        /// <summary>The parameter of the nearest point of the curve, and that point.</summary>
        public abstract IntersectionResult Project(XYZ point);

        public abstract bool IsInside(double parameter);

        /// <summary>Makes a line infinite, an arc its whole circle.</summary>
        public abstract void MakeUnbound();

        public SetComparisonResult Intersect(Curve curve)
        {
            IntersectionResultArray results;
            return Intersect(curve, out results);
        }

        public abstract SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray);

        /// <summary>Points along the curve, its ends included.</summary>
        public abstract IList<XYZ> Tessellate();

        public abstract double Length { get; }

        /// <summary>The point at the parameter; a normalized one runs from 0 at the start to 1 at the end.</summary>
        public XYZ Evaluate(double parameter, bool normalized)
        {
            return ComputeDerivatives(normalized ? parameter * ParameterLength : parameter, false).Origin;
        }

        /// <summary>The parameter at the end.</summary>
        internal abstract double ParameterLength { get; }

        /// <summary>The point at the parameter (BasisX: the first derivative there).</summary>
        public abstract Transform ComputeDerivatives(double parameter, bool normalized);

        /// <summary>The same curve run the other way.</summary>
        internal abstract Curve Reversed();

        /// <summary>The same curve moved to the height z (curves of the stand-in are horizontal).</summary>
        internal abstract Curve AtZ(double z);

        /// <summary>The same horizontal curve moved sideways, to the left of its direction by distance.</summary>
        internal abstract Curve Offset(double distance);

        /// <summary>
        /// A curve from "x,y,z x,y,z" (a line), "end0 end1 pointOnArc" (an arc) or "p p q" (a full
        /// circle through p and the opposite point q), in mm.
        /// </summary>
        internal static Curve Parse(string text)
        {
            List<XYZ> points = Element.ParsePoints(text);
            if (points.Count == 3 && points[0].IsAlmostEqualTo(points[1]))
            {
                return Arc.Circle((points[0] + points[2]) / 2, points[0].DistanceTo(points[2]) / 2);
            }
            return points.Count == 3 ? (Curve)Arc.Create(points[0], points[1], points[2]) : Line.CreateBound(points[0], points[1]);
        }
    }

    /// <summary>A point with an orientation (BasisX; a family instance's turn about Z).</summary>
    public class Transform
    {
        /// <summary>
        /// Only Origin and BasisX are kept here. Revit's Transform also carries BasisY and BasisZ
        /// and can transform points; from ComputeDerivatives those hold the second and third
        /// derivatives.
        /// </summary>
        internal Transform(XYZ origin, XYZ basisX)
        {
            Origin = origin;
            BasisX = basisX;
        }

        public XYZ Origin { get; private set; }

        public XYZ BasisX { get; private set; }
    }

    /// <summary>A line through Origin along Direction; a bound one runs from parameter 0 to its length.</summary>
    public class Line : Curve
    {
        private const double Tolerance = 1e-9;
        private double m_Length;
        private bool m_IsBound;

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            // Unlike Revit, which throws when the two ends are closer than its short-curve
            // tolerance, this stub accepts any length, zero included, so an element without a size
            // still gets a line.
            double length = endpoint1.DistanceTo(endpoint2);
            // a line of no length (an element without a size) keeps some direction
            XYZ direction = length > 0 ? (endpoint2 - endpoint1) / length : XYZ.BasisX;
            return new Line { Origin = endpoint1, Direction = direction, m_Length = length, m_IsBound = true };
        }

        public static Line CreateUnbound(XYZ origin, XYZ direction)
        {
            return new Line { Origin = origin, Direction = direction.Normalize() };
        }

        public XYZ Origin { get; private set; }

        public XYZ Direction { get; private set; }

        public override void MakeUnbound()
        {
            m_IsBound = false;
        }

        public override XYZ GetEndPoint(int index)
        {
            return Origin + Direction * (index == 0 ? 0 : m_Length);
        }

        public override IntersectionResult Project(XYZ point)
        {
            double t = Dot(point - Origin, Direction);
            if (m_IsBound)
            {
                t = Math.Max(0, Math.Min(m_Length, t));
            }
            return new IntersectionResult(Origin + Direction * t, t);
        }

        public override bool IsInside(double parameter)
        {
            return !m_IsBound || (parameter >= -Tolerance && parameter <= m_Length + Tolerance);
        }

        private static double Dot(XYZ a, XYZ b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        /// <summary>
        /// Lines: Overlap where they meet at a point or overlap in part, Equal, Subset (this one
        /// lies within the other) or Superset when collinear ones cover each other; Disjoint else.
        /// </summary>
        public override SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = new IntersectionResultArray();
            Line other = curve as Line;
            if (other == null)
            {
                return curve.Intersect(this, out resultArray);
            }
            XYZ w = other.Origin - Origin;
            double b = Dot(Direction, other.Direction);
            double denominator = 1 - b * b;
            if (denominator < Tolerance)
            {
                // parallel: collinear when the other's origin lies on this line
                if ((w - Direction * Dot(w, Direction)).GetLength() > 1e-6)
                {
                    return SetComparisonResult.Disjoint;
                }
                double s0 = Dot(w, Direction), s1 = s0 + b * other.m_Length;
                double lo = Math.Min(s0, s1), hi = other.m_IsBound ? Math.Max(s0, s1) : double.PositiveInfinity;
                if (!other.m_IsBound)
                {
                    lo = double.NegativeInfinity;
                }
                double thisHi = m_IsBound ? m_Length : double.PositiveInfinity, thisLo = m_IsBound ? 0 : double.NegativeInfinity;
                if (hi < thisLo - 1e-6 || lo > thisHi + 1e-6)
                {
                    return SetComparisonResult.Disjoint;
                }
                bool thisInOther = lo <= thisLo + 1e-6 && hi >= thisHi - 1e-6;
                bool otherInThis = thisLo <= lo + 1e-6 && thisHi >= hi - 1e-6;
                if (thisInOther && otherInThis)
                {
                    return SetComparisonResult.Equal;
                }
                return thisInOther ? SetComparisonResult.Subset : otherInThis ? SetComparisonResult.Superset : SetComparisonResult.Overlap;
            }
            double d = Dot(Direction, w), e = Dot(other.Direction, w);
            double t = (d - b * e) / denominator, u = (b * d - e) / denominator;
            XYZ p = Origin + Direction * t;
            if (p.DistanceTo(other.Origin + other.Direction * u) > 1e-6 || !IsInside(t) || !other.IsInside(u))
            {
                return SetComparisonResult.Disjoint;
            }
            resultArray.Results.Add(new IntersectionResult(p, t));
            return SetComparisonResult.Overlap;
        }

        public override IList<XYZ> Tessellate()
        {
            return new List<XYZ> { GetEndPoint(0), GetEndPoint(1) };
        }

        public override double Length
        {
            get { return m_Length; }
        }

        internal override double ParameterLength
        {
            get { return m_Length; }
        }

        /// <summary>
        /// Here the parameter is always taken as raw, and normalized only decides whether BasisX is
        /// the unit direction or the direction times the length. In Revit, normalized says the
        /// parameter runs from 0 to 1, and BasisX is always the first derivative with respect to
        /// that parameter.
        /// </summary>
        public override Transform ComputeDerivatives(double parameter, bool normalized)
        {
            return new Transform(Origin + Direction * parameter, normalized ? Direction : Direction * m_Length);
        }

        internal override Curve Reversed()
        {
            return CreateBound(GetEndPoint(1), GetEndPoint(0));
        }

        internal override Curve AtZ(double z)
        {
            XYZ a = GetEndPoint(0), b = GetEndPoint(1);
            return CreateBound(new XYZ(a.X, a.Y, z), new XYZ(b.X, b.Y, z));
        }

        internal override Curve Offset(double distance)
        {
            XYZ left = new XYZ(-Direction.Y, Direction.X, 0) * distance;
            return CreateBound(GetEndPoint(0) + left, GetEndPoint(1) + left);
        }
    }

    public class Arc : Curve
    {
        private double m_StartAngle;
        private double m_Sweep;
        private double m_Z;

        public XYZ Center { get; private set; }

        public double Radius { get; private set; }

        /// <summary>The arc from end0 to end1 through pointOnArc.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            double ax = end0.X, ay = end0.Y, bx = end1.X, by = end1.Y, cx = pointOnArc.X, cy = pointOnArc.Y;
            // Three collinear points make d zero, so the centre comes out infinite or NaN. Revit's
            // Arc.Create throws for collinear points instead.
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            double ux = ((ax * ax + ay * ay) * (by - cy) + (bx * bx + by * by) * (cy - ay) + (cx * cx + cy * cy) * (ay - by)) / d;
            double uy = ((ax * ax + ay * ay) * (cx - bx) + (bx * bx + by * by) * (ax - cx) + (cx * cx + cy * cy) * (bx - ax)) / d;
            Arc arc = new Arc { Center = new XYZ(ux, uy, end0.Z), Radius = Math.Sqrt((ax - ux) * (ax - ux) + (ay - uy) * (ay - uy)), m_Z = end0.Z };
            arc.m_StartAngle = Math.Atan2(ay - uy, ax - ux);
            double toEnd = Normalize(Math.Atan2(by - uy, bx - ux) - arc.m_StartAngle);
            double toMid = Normalize(Math.Atan2(cy - uy, cx - ux) - arc.m_StartAngle);
            // counter-clockwise when the point on the arc comes first that way, else clockwise
            arc.m_Sweep = toMid < toEnd ? toEnd : toEnd - 2 * Math.PI;
            return arc;
        }

        private static double Normalize(double angle)
        {
            while (angle < 0)
            {
                angle += 2 * Math.PI;
            }
            return angle % (2 * Math.PI);
        }

        private XYZ PointAt(double angle)
        {
            return new XYZ(Center.X + Radius * Math.Cos(angle), Center.Y + Radius * Math.Sin(angle), m_Z);
        }

        /// <summary>The angle from the start, along the arc, of the point's direction from the centre.</summary>
        private double ParameterOf(XYZ point)
        {
            double angle = Math.Atan2(point.Y - Center.Y, point.X - Center.X) - m_StartAngle;
            return Normalize(m_Sweep > 0 ? angle : -angle);
        }

        public override IntersectionResult Project(XYZ point)
        {
            double t = ParameterOf(point);
            if (!IsInside(t))
            {
                // the nearer end
                t = GetEndPoint(0).DistanceTo(point) <= GetEndPoint(1).DistanceTo(point) ? 0 : Math.Abs(m_Sweep);
            }
            return new IntersectionResult(PointAt(m_StartAngle + Math.Sign(m_Sweep) * t), t);
        }

        public override bool IsInside(double parameter)
        {
            return parameter >= -1e-9 && parameter <= Math.Abs(m_Sweep) + 1e-9;
        }

        public override void MakeUnbound()
        {
            m_Sweep = 2 * Math.PI;
        }

        /// <summary>
        /// With a line or an arc of another circle: Overlap where they meet. With an arc of the
        /// same circle: Equal, Subset, Superset or Overlap as their spans cover each other.
        /// </summary>
        public override SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = new IntersectionResultArray();
            List<XYZ> points = new List<XYZ>();
            Line line = curve as Line;
            Arc arc = curve as Arc;
            if (line != null)
            {
                // |O + tD - C| = r in plan
                double ox = line.Origin.X - Center.X, oy = line.Origin.Y - Center.Y, dx = line.Direction.X, dy = line.Direction.Y;
                // The line's Z is ignored and the found points are placed at the arc's height.
                // Revit intersects the curves in space, so a line lying above the arc would miss
                // it there but meets it in this stub.
                double a = dx * dx + dy * dy, b = 2 * (ox * dx + oy * dy), c = ox * ox + oy * oy - Radius * Radius;
                double disc = b * b - 4 * a * c;
                if (a > 1e-12 && disc >= -1e-9)
                {
                    double root = Math.Sqrt(Math.Max(0, disc));
                    foreach (double t in (root < 1e-9 ? new[] { -b / (2 * a) } : new[] { (-b - root) / (2 * a), (-b + root) / (2 * a) }))
                    {
                        if (line.IsInside(t))
                        {
                            points.Add(line.Origin + line.Direction * t);
                        }
                    }
                }
            }
            else if (arc.Center.IsAlmostEqualTo(Center, 1e-6) && Math.Abs(arc.Radius - Radius) < 1e-6)
            {
                double s0 = ParameterOf(arc.GetEndPoint(0)), s1 = ParameterOf(arc.GetEndPoint(1));
                bool otherInThis = IsInside(s0) && IsInside(s1) && Math.Abs(s1 - s0) <= Math.Abs(m_Sweep) + 1e-9;
                bool thisInOther = arc.IsInside(arc.ParameterOf(GetEndPoint(0))) && arc.IsInside(arc.ParameterOf(GetEndPoint(1)))
                    && Math.Abs(arc.m_Sweep) >= Math.Abs(m_Sweep) - 1e-9;
                if (otherInThis && thisInOther)
                {
                    return SetComparisonResult.Equal;
                }
                if (otherInThis || thisInOther)
                {
                    return thisInOther ? SetComparisonResult.Subset : SetComparisonResult.Superset;
                }
                return IsInside(s0) || IsInside(s1) ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
            }
            else
            {
                double dx = arc.Center.X - Center.X, dy = arc.Center.Y - Center.Y, d = Math.Sqrt(dx * dx + dy * dy);
                if (d > 1e-12 && d <= Radius + arc.Radius + 1e-9 && d >= Math.Abs(Radius - arc.Radius) - 1e-9)
                {
                    double along = (d * d + Radius * Radius - arc.Radius * arc.Radius) / (2 * d);
                    double h = Math.Sqrt(Math.Max(0, Radius * Radius - along * along));
                    double mx = Center.X + along * dx / d, my = Center.Y + along * dy / d;
                    points.Add(new XYZ(mx + h * dy / d, my - h * dx / d, m_Z));
                    if (h > 1e-9)
                    {
                        points.Add(new XYZ(mx - h * dy / d, my + h * dx / d, m_Z));
                    }
                }
                points = points.Where(p => arc.IsInside(arc.ParameterOf(p))).ToList();
            }
            foreach (XYZ p in points.Where(p => IsInside(ParameterOf(p))))
            {
                resultArray.Results.Add(new IntersectionResult(new XYZ(p.X, p.Y, m_Z), ParameterOf(p)));
            }
            return resultArray.Size > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
        }

        public override XYZ GetEndPoint(int index)
        {
            return PointAt(index == 0 ? m_StartAngle : m_StartAngle + m_Sweep);
        }

        /// <summary>The whole circle, starting at angle 0, counter-clockwise.</summary>
        internal static Arc Circle(XYZ center, double radius)
        {
            return new Arc { Center = center, Radius = radius, m_Z = center.Z, m_StartAngle = 0, m_Sweep = 2 * Math.PI };
        }

        /// <summary>Up (+Z) for an arc that runs counter-clockwise in plan, down for a clockwise one.</summary>
        public XYZ Normal
        {
            get { return new XYZ(0, 0, Math.Sign(m_Sweep)); }
        }

        public override double Length
        {
            get { return Radius * Math.Abs(m_Sweep); }
        }

        internal override double ParameterLength
        {
            get { return Math.Abs(m_Sweep); }
        }

        /// <summary>
        /// As with a line, the parameter stays raw, here an angle in radians, and normalized only
        /// turns BasisX into a unit tangent. For example, ComputeDerivatives(0.5, true) gives the
        /// point 0.5 radians from the start, not halfway along, unlike Revit.
        /// </summary>
        public override Transform ComputeDerivatives(double parameter, bool normalized)
        {
            double angle = m_StartAngle + Math.Sign(m_Sweep) * parameter;
            XYZ tangent = new XYZ(-Math.Sin(angle), Math.Cos(angle), 0) * Math.Sign(m_Sweep);
            return new Transform(PointAt(angle), normalized ? tangent : tangent * Radius);
        }

        internal override Curve Reversed()
        {
            return new Arc { Center = Center, Radius = Radius, m_Z = m_Z, m_StartAngle = m_StartAngle + m_Sweep, m_Sweep = -m_Sweep };
        }

        internal override Curve AtZ(double z)
        {
            return new Arc { Center = new XYZ(Center.X, Center.Y, z), Radius = Radius, m_Z = z, m_StartAngle = m_StartAngle, m_Sweep = m_Sweep };
        }

        internal override Curve Offset(double distance)
        {
            // left of a counter-clockwise arc is towards the centre
            return new Arc { Center = Center, Radius = Radius - Math.Sign(m_Sweep) * distance, m_Z = m_Z, m_StartAngle = m_StartAngle, m_Sweep = m_Sweep };
        }

        public override IList<XYZ> Tessellate()
        {
            List<XYZ> points = new List<XYZ>();
            int count = Math.Max(2, (int)Math.Ceiling(Math.Abs(m_Sweep) / (Math.PI / 36)));
            for (int i = 0; i <= count; i++)
            {
                points.Add(PointAt(m_StartAngle + m_Sweep * i / count));
            }
            return points;
        }
    }

    public class Location
    {
    }

    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ point, double rotation)
        {
            Point = point;
            Rotation = rotation;
        }

        public XYZ Point { get; private set; }

        public double Rotation { get; private set; }
    }

    public class LocationCurve : Location
    {
        internal LocationCurve(Curve curve)
        {
            Curve = curve;
        }

        public Curve Curve { get; private set; }
    }
}
