/*
 * A level record that GFloorManager stores as JSON and turns into a storey; CompareTo orders
 * records by descending high, then by id.
 */
using System;
using R2GCommon;

namespace Revit2GFCModel.ExportGFC
{
    public class RFloor : IComparable
    {
        public int id { get; set; }
        public double high { get; set; }
        public double topHigh { get; set; }
        public double bottomHigh { get; set; }
        public string highName { get; set; }
        public bool needexport { get; set; }
        public int exportflag { get; set; }
        public string floorPlaneName { get; set; }
        public double elevation { get; set; }
        /// <summary>
        /// The same id compares equal whatever the heights, and equal high puts the larger id
        /// after. Example: id 5 at 3 against id 2 at 6 gives 1, so id 2 sorts first.
        /// </summary>
        public int CompareTo(Object obj)
        {
            try
            {
                RFloor revitFloor = obj as RFloor;
                if (id == revitFloor.id)
                {
                    return 0;
                }
                else if (high == revitFloor.high)
                {
                    return id > revitFloor.id ? 1 : -1;
                }
                else
                {
                    return high > revitFloor.high ? -1 : 1;
                }
                
            }
            catch (Exception x)
            {
                // A non-RFloor argument becomes null through as and fails on its id; the error is
                // rethrown as a plain Exception with the same message.
                throw new System.Exception(x.Message);
            }
        }
    }
}
