/*
 * Equality comparers for hashed collections: elements match by integer Id, and points match by
 * Revit's almost-equal test or within a set distance.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RevitExport.GARTADOR
{
    /// <summary>
    /// 元素比较器
    /// </summary>
    public class ElementComparer : IEqualityComparer<Element>
    {
        public bool Equals(Element left, Element right)
        {
            return left.Id.IntegerValue == right.Id.IntegerValue;
        }
        /// <summary>
        /// The integer Id is both the equality key and the hash, so the hash always agrees with
        /// Equals.
        /// </summary>
        public int GetHashCode(Element obj)
        {
            return obj.Id.IntegerValue;
        }

        public static ElementComparer Comparer = new ElementComparer();
    }

    public class XYZComparer : IEqualityComparer<XYZ>
    {

        public bool Equals(XYZ left, XYZ right)
        {
            return left.IsAlmostEqualTo(right);
        }

        /// <summary>
        /// Every point hashes to -1, so sets and dictionaries fall back to Equals against each
        /// entry and points that match within tolerance still meet.
        /// </summary>
        public int GetHashCode(XYZ obj)
        {
            return -1;
        }
    }
    public class XYZDisComparer : IEqualityComparer<XYZ>
    {
        public bool Equals(XYZ left, XYZ right)
        {
            // Returns true when points are no farther apart than Tolerance.
            return left.DistanceTo(right) <= this.Tolerance;
        }

        public int GetHashCode(XYZ obj)
        {
            return -1;
        }
        /// <summary>
        /// Tolerance defaults to 0, so points must coincide exactly until it is set.
        /// </summary>
        public double Tolerance { get; set; }
    }
}
