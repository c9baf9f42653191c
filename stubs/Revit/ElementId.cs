// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
namespace Autodesk.Revit.DB
{
    /// <summary>An element's id; compares by its number.</summary>
    public class ElementId
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        /// <summary>
        /// This stub builds an id only from an int, while Revit's ElementId also has constructors
        /// taking a BuiltInCategory or a BuiltInParameter.
        /// </summary>
        public ElementId(int id)
        {
            IntegerValue = id;
        }

        public int IntegerValue { get; private set; }

        public static bool operator ==(ElementId a, ElementId b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(ElementId a, ElementId b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            ElementId other = obj as ElementId;
            return !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue;
        }

        public override int GetHashCode()
        {
            return IntegerValue;
        }

        public override string ToString()
        {
            return IntegerValue.ToString();
        }
    }
}
