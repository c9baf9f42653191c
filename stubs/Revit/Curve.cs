// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public abstract class GeometryObject
    {
    }

    /// <summary>A bounded curve: a line, or an arc lying in a horizontal plane.</summary>
    public abstract class Curve : GeometryObject
    {
        public abstract XYZ GetEndPoint(int index);

        /// <summary>Points along the curve, its ends included.</summary>
        public abstract IList<XYZ> Tessellate();

        /// <summary>A curve from "x,y,z x,y,z" (a line) or "end0 end1 pointOnArc" (an arc), in mm.</summary>
        internal static Curve Parse(string text)
        {
            List<XYZ> points = Element.ParsePoints(text);
            return points.Count == 3 ? (Curve)Arc.Create(points[0], points[1], points[2]) : Line.CreateBound(points[0], points[1]);
        }
    }

    public class Line : Curve
    {
        private XYZ m_Start;
        private XYZ m_End;

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            return new Line { m_Start = endpoint1, m_End = endpoint2 };
        }

        /// <summary>The unit vector from the start to the end.</summary>
        public XYZ Direction
        {
            get
            {
                XYZ d = m_End - m_Start;
                double length = Math.Sqrt(d.X * d.X + d.Y * d.Y + d.Z * d.Z);
                return d * (1 / length);
            }
        }

        public override XYZ GetEndPoint(int index)
        {
            return index == 0 ? m_Start : m_End;
        }

        public override IList<XYZ> Tessellate()
        {
            return new List<XYZ> { m_Start, m_End };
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

        public override XYZ GetEndPoint(int index)
        {
            return PointAt(index == 0 ? m_StartAngle : m_StartAngle + m_Sweep);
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
