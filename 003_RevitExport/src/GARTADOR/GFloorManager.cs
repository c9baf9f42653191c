using System;
using System.Collections.Generic;
using ZenbeZa.GModel;
using RevitGeometryUtil;
using floor = Revit2GFCModel.Floor;

namespace RevitExport.GARTADOR
{
    /// <summary>
    /// Single shared storey list, rebuilt by init before each lookup run.
    /// </summary>
    public class GFloorManager
    {
        static GFloorManager gFloorManager;        

        GFloorManager()
        { }

        public static GFloorManager Instance()
        {
            if (gFloorManager == null)
            {
                gFloorManager = new GFloorManager();
            }
            return gFloorManager;
        }

        /// <summary>
        /// Clears the list and the first storey first, so repeated calls replace the storeys rather
        /// than adding to them.
        /// </summary>
        public void init(IEnumerable<floor.GFloor> curGFloors)
        {
            GFloors.Clear();
            FirstGFloor = null;

            GFloor curFloor;
            foreach (floor.GFloor fl in curGFloors)
            {                
                curFloor = CopyFrom(fl);
                // If several storeys are flagged as first, the last one in the input wins.
                if (fl.FirstFloor)
                    FirstGFloor = curFloor;

                GFloors.Add(curFloor);
            }
        }

        GFloor CopyFrom(floor.GFloor curFloor)
        {
            // The source Elevation is copied into StructuralElevation, which every lookup uses.
            return new GFloor()
            {
                Id = curFloor.Id,
                Description = curFloor.Description,
                Order = curFloor.Order,
                Height = curFloor.Height,
                StdFloorCount = curFloor.StdFloorCount,
                ProtectiveThickness = curFloor.ProtectiveThickness,
                ConcreteGrade = curFloor.ConcreteGrade,
                StructuralElevation = curFloor.Elevation,
                RevitId = curFloor.RevitId,
                ExportElement = curFloor.ExportElement                
            };
        }
        public GFloor FirstGFloor { get; set; }

        List<GFloor> _gFloors = new List<GFloor>();
        
        public List<GFloor> GFloors { get { return _gFloors; } }
        /// <summary>
        /// will sort floors before return value
        /// </summary>
        /// <param name="elevation"> floor league </param>
        /// <returns></returns>
        GFloor FindGFloor(double elevation, bool bGreater = false)
        {
            if (GFloors.Count < 1)
                return null;

            // After sorting, the list runs from the highest elevation at index 0 down to the
            // lowest at the end.
            GFloors.Sort(FloorComparison);
            // Points at or below the lowest storey map to that storey instead of returning null.
            if (bGreater)
            {
                if (MathUtil.IsAlmostEqual(elevation, GFloors[GFloors.Count - 1].StructuralElevation, 1e-06) || elevation < GFloors[GFloors.Count - 1].StructuralElevation)
                    return GFloors[GFloors.Count - 1];
            }
            else
            {
                if (elevation < GFloors[GFloors.Count - 1].StructuralElevation)
                    return GFloors[GFloors.Count - 1];
            }

            for (int i = 0; i < GFloors.Count; i++)
            {
                GFloor curFloor = GFloors[i];
                if (bGreater)
                {
                    // The point must be more than 0.001 above a storey level. A point lying on a
                    // level therefore falls to the storey below it: with levels 0, 3000 and 6000,
                    // an elevation of 3000 returns the 0 storey.
                    if (elevation - curFloor.StructuralElevation > Math.Pow(10, -3))
                        return curFloor;
                }
                else
                {
                    // Scanning from the top, this returns the highest storey whose level is at or
                    // below the elevation (within 1e-6). With levels 0, 3000 and 6000, an
                    // elevation of 3000 returns the 3000 storey.
                    if (MathUtil.IsAlmostEqual(elevation, curFloor.StructuralElevation, 1e-06) || elevation > curFloor.StructuralElevation)
                        return curFloor;
                }
            }
            return null;
        }
        /// <summary>
        /// will sort floors before return value
        /// </summary>
        /// <param name="elevation"> floor league </param>
        /// <param name="bGreater"></param>
        /// <param name="dOffset"> search point offset </param>
        /// <param name="byFactor"></param>
        /// <param name="factor"> less-equal-or-greater factor </param>
        public GFloor FindGFloor(double elevation, bool bGreater = false, double dOffset = 0.0, bool byFactor = false, double factor = 0.5)
        {
            // The offset is applied before either search mode is used.
            double location = elevation + dOffset;
            if (!byFactor)
                return FindGFloor(location, bGreater);
            return FindFloorByFactor(location, factor);
        }
        /// <summary>
        /// will sort floors before return value
        /// </summary>
        /// <param name="elevation"> floor league </param>
        /// <param name="factor"></param>
        /// <returns></returns>
        GFloor FindFloorByFactor(double elevation, double factor)
        {
            if (GFloors.Count < 1)
                return null;

            GFloors.Sort(FloorComparison);
            for (int i = 0; i < GFloors.Count; i++)
            {
                GFloor curFloor = GFloors[i];

                // Each storey's band is shifted down by height*factor. For example, level 3000
                // with height 3000 and factor 0.5 covers 1500 up to 4500, inclusive at the bottom
                // and exclusive at the top (both within 1e-6), so an elevation on a band boundary
                // belongs to the band above it.
                double low = curFloor.StructuralElevation - curFloor.Height * factor;
                double high = curFloor.StructuralElevation + curFloor.Height - curFloor.Height * factor;
                if (elevation - low > -Math.Pow(10, -6) && high - elevation > Math.Pow(10, -6))
                    return curFloor;
            }

            // Points at or above the highest storey's level go to it; other points outside every
            // band go to the lowest storey.
            return elevation - GFloors[0].StructuralElevation > -Math.Pow(10, -6) ? GFloors[0] : GFloors[GFloors.Count - 1];
        }

        int FloorComparison(GFloor left, GFloor right)
        {
            // Returning 1 when left is lower sorts the list in descending order of elevation; both
            // FindGFloor and FindFloorByFactor depend on that order.
            if (left != null && right != null && left.StructuralElevation < right.StructuralElevation)
                return 1;
            if (left != null && right != null && left.StructuralElevation == right.StructuralElevation)
                return 0;
            return -1;
        }
    }
}
