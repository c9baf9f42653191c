/*
 * Provides equality comparers for hashed collections: FamilyTag by name and id, and Element by the
 * integer value of its id.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace R2GCommon
{
    public class FamilyTagComparer : IEqualityComparer<FamilyTag>
    {
        #region IEqualityCompare<FamilyTag> Members

        public bool Equals(FamilyTag right, FamilyTag left)
        {
            if (right.Name.CompareTo(left.Name) == 0 && right.Id == left.Id)
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(FamilyTag obj)
        {
            // Every tag gets the same hash code, so a dictionary or set using this comparer
            // decides every match by Equals alone.
            return -1;
        }

        #endregion
    }



    public class ElementComparer : IEqualityComparer<Element>
    {
        #region IEqualityCompare<Element> Members

        public bool Equals(Element right, Element left)
        {
            if (right.Id.IntegerValue == left.Id.IntegerValue)
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(Element obj)
        {
            return -1;
        }

        #endregion
    }
}
