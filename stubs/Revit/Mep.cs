// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>A pipe or duct along its "curve", "diameter" wide, with a connector at each end.</summary>
    public class MEPCurve : HostObject
    {
        public double Diameter
        {
            get { return LengthAttribute("diameter"); }
        }

        public ConnectorManager ConnectorManager
        {
            get
            {
                Curve curve = ((LocationCurve)Location).Curve;
                return new ConnectorManager(this, new[] { curve.GetEndPoint(0), curve.GetEndPoint(1) });
            }
        }

        /// <summary>The box of the pipe's body: grown by the radius across its axis only, so it ends at the end faces.</summary>
        internal override BoundingBoxXYZ ComputeBoundingBox()
        {
            Curve curve = ((LocationCurve)Location).Curve;
            IList<XYZ> points = curve.Tessellate();
            XYZ d = (curve.GetEndPoint(1) - curve.GetEndPoint(0)).Normalize();
            double r = Diameter / 2;
            XYZ pad = new XYZ(r * Math.Sqrt(d.Y * d.Y + d.Z * d.Z), r * Math.Sqrt(d.X * d.X + d.Z * d.Z), r * Math.Sqrt(d.X * d.X + d.Y * d.Y));
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X) - pad.X, points.Min(p => p.Y) - pad.Y, points.Min(p => p.Z) - pad.Z),
                Max = new XYZ(points.Max(p => p.X) + pad.X, points.Max(p => p.Y) + pad.Y, points.Max(p => p.Z) + pad.Z)
            };
        }
    }

    public class MEPModel
    {
        internal MEPModel(ConnectorManager connectorManager)
        {
            ConnectorManager = connectorManager;
        }

        public ConnectorManager ConnectorManager { get; private set; }
    }

    public class ConnectorManager
    {
        internal ConnectorManager(Element owner, IEnumerable<XYZ> origins)
        {
            Owner = owner;
            Connectors = new ConnectorSet(origins.Select(o => new Connector(this, o)).ToList());
        }

        public Element Owner { get; private set; }

        public ConnectorSet Connectors { get; private set; }
    }

    public class ConnectorSet : IEnumerable
    {
        private readonly List<Connector> m_Connectors;

        internal ConnectorSet(List<Connector> connectors)
        {
            m_Connectors = connectors;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Connectors.GetEnumerator();
        }
    }

    public enum ConnectorType
    {
        End = 1,
        Reference = 4
    }

    /// <summary>
    /// A physical end connector; it is connected to the connectors of other elements that lie at
    /// the same point.
    /// </summary>
    public class Connector
    {
        internal Connector(ConnectorManager manager, XYZ origin)
        {
            ConnectorManager = manager;
            Origin = origin;
        }

        public ConnectorManager ConnectorManager { get; private set; }

        public XYZ Origin { get; private set; }

        /// <summary>
        /// Every connector here reports End, whatever its owner, while Revit also gives other
        /// kinds, such as curve connectors.
        /// </summary>
        public ConnectorType ConnectorType
        {
            get { return ConnectorType.End; }
        }

        public ConnectorSet AllRefs
        {
            get
            {
                Element owner = ConnectorManager.Owner;
                List<Connector> connected = new List<Connector>();
                foreach (Element element in owner.Document.Elements.Where(e => e.Id != owner.Id))
                {
                    FamilyInstance instance = element as FamilyInstance;
                    MEPCurve curve = element as MEPCurve;
                    ConnectorManager manager = curve != null ? curve.ConnectorManager
                        : instance != null && instance.MEPModel != null ? instance.MEPModel.ConnectorManager : null;
                    if (manager != null)
                    {
                        // Connection is decided only by position, within 1e-4 of a unit. Two
                        // elements whose ends merely touch are therefore listed, although Revit
                        // lists them only after their connectors have been joined.
                        connected.AddRange(manager.Connectors.Cast<Connector>().Where(c => c.Origin.IsAlmostEqualTo(Origin, 1e-4)));
                    }
                }
                return new ConnectorSet(connected);
            }
        }

        public bool IsConnected
        {
            // This follows AllRefs, so touching but unjoined ends count as connected here, unlike
            // Revit.
            get { return AllRefs.Cast<Connector>().Any(); }
        }
    }
}
