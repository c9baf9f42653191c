/*
 * A list of detail curves that can work out the axis-aligned bounding box of all its members,
 * decide whether a curve element can join the chain, and test whether a point falls inside that
 * box in plan. A curve can join only if its element id is exactly one greater than a member's id
 * and the two share an endpoint. IsInside calls GetRegion each time, so the box always reflects
 * the list's current contents.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RevitExport.GARTADOR
{
    class LinkDetailCurve : List<DetailCurve>
    {
        /// <summary>
        /// 此链表中详细曲线的包围盒
        /// </summary>
        /// <returns></returns>
        public BoundingBoxXYZ GetRegion()
        {
            // The minimums start at double.MaxValue and the maximums at double.MinValue, so the
            // first curve's box replaces them. On an empty list the returned box keeps Min at
            // MaxValue and Max at MinValue, and IsInside then returns false for any ordinary
            // point.
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;
            foreach (DetailCurve cur in this)
            {
                // get_BoundingBox(null) gives the curve's model-space box rather than a
                // view-specific one.
                if (minX > cur.get_BoundingBox(null).Min.X)
                {
                    minX = cur.get_BoundingBox(null).Min.X;
                }
                if (minY > cur.get_BoundingBox(null).Min.Y)
                {
                    minY = cur.get_BoundingBox(null).Min.Y;
                }
                if (minZ > cur.get_BoundingBox(null).Min.Z)
                {
                    minZ = cur.get_BoundingBox(null).Min.Z;
                }

                if (maxX < cur.get_BoundingBox(null).Max.X)
                {
                    maxX = cur.get_BoundingBox(null).Max.X;
                }
                if (maxY < cur.get_BoundingBox(null).Max.Y)
                {
                    maxY = cur.get_BoundingBox(null).Max.Y;
                }
                if (maxZ < cur.get_BoundingBox(null).Max.Z)
                {
                    maxZ = cur.get_BoundingBox(null).Max.Z;
                }
            }
            BoundingBoxXYZ boundingbox = new BoundingBoxXYZ();
            boundingbox.Min = new XYZ(minX, minY, minZ);
            boundingbox.Max = new XYZ(maxX, maxY, maxZ);
            return boundingbox;
        }

        /// <summary>
        /// 是否可连接
        /// </summary>
        /// <param name="cur"></param>
        /// <returns></returns>
        public bool IsCanLink(CurveElement cur)
        {
            bool bRet = false;
            foreach (DetailCurve curv in this)
            {
                // Only a member whose integer id is one less than the candidate's is compared; for
                // example, candidate id 1001 is checked against member 1000 and no other.
                if (cur.Id.IntegerValue == curv.Id.IntegerValue + 1)
                {
                    XYZ beg1 = cur.GeometryCurve.GetEndPoint(0);
                    XYZ end1 = cur.GeometryCurve.GetEndPoint(1);
                    XYZ beg2 = curv.GeometryCurve.GetEndPoint(0);
                    XYZ end2 = curv.GeometryCurve.GetEndPoint(1);
                    // All four endpoint pairings are tried, so the direction of either curve does
                    // not matter; 0.0006 is the tolerance passed to IsAlmostEqualTo in the
                    // document's internal length units.
                    if (beg1.IsAlmostEqualTo(beg2, 0.0006) ||
                        beg1.IsAlmostEqualTo(end2, 0.0006) ||
                        end1.IsAlmostEqualTo(beg2, 0.0006) ||
                        end1.IsAlmostEqualTo(end2, 0.0006))
                    {
                        bRet = true;
                        break;
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// 是否包围
        /// </summary>
        /// <param name="xyz"></param>
        /// <returns></returns>
        public bool IsInside(XYZ xyz)
        {
            BoundingBoxXYZ region = GetRegion();
            // Z is ignored, so this is a plan-view test, and points lying exactly on the box edge
            // count as inside.
            if (xyz.X < region.Min.X ||
                xyz.Y < region.Min.Y ||
                xyz.X > region.Max.X ||
                xyz.Y > region.Max.Y)
            {
                return false;
            }
            return true;
        }
    }
}
