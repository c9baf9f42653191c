// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum StorageType
    {
        None = 0,
        Integer = 1,
        Double = 2,
        String = 3,
        ElementId = 4
    }

    /// <summary>Built-in parameters that the add-in names; INVALID stands for a plain one.</summary>
    public enum BuiltInParameter
    {
        INVALID = -1,
        FAMILY_BASE_LEVEL_PARAM,
        FAMILY_BASE_LEVEL_OFFSET_PARAM,
        FAMILY_TOP_LEVEL_PARAM,
        FAMILY_TOP_LEVEL_OFFSET_PARAM,
        FAMILY_WIDTH_PARAM,
        FAMILY_HEIGHT_PARAM,
        FLOOR_ATTR_THICKNESS_PARAM,
        STRUCTURAL_FLOOR_CORE_THICKNESS,
        Y_JUSTIFICATION,
        Y_OFFSET_VALUE,
        Z_JUSTIFICATION,
        Z_OFFSET_VALUE
    }

    public enum DisplayUnitType
    {
        DUT_MILLIMETERS
    }

    public static class UnitUtils
    {
        /// <summary>Feet to the unit; millimetres are the one unit the add-in asks for.</summary>
        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnit)
        {
            // The displayUnit argument is ignored and the value is always multiplied by
            // Element.MmPerFoot, so every result is in millimetres, unlike Revit, which converts
            // to whichever unit is asked for.
            return value * Element.MmPerFoot;
        }
    }

    public class Definition
    {
        internal Definition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>A parameter value of one storage type. Lengths are held in feet, as in Revit.</summary>
    public class Parameter
    {
        private object m_Value;

        internal Parameter(string name, BuiltInParameter builtIn, StorageType storageType, object value)
        {
            Definition = new Definition(name);
            BuiltIn = builtIn;
            StorageType = storageType;
            m_Value = value;
        }

        public Definition Definition { get; private set; }

        public StorageType StorageType { get; private set; }

        internal BuiltInParameter BuiltIn { get; private set; }

        /// <summary>Whether a double is a length (feet inside, millimetres in the model file).</summary>
        internal bool IsLength { get; set; }

        public bool Set(double value)
        {
            return SetValue(StorageType.Double, value);
        }

        public bool Set(int value)
        {
            return SetValue(StorageType.Integer, value);
        }

        public bool Set(string value)
        {
            return SetValue(StorageType.String, value);
        }

        public bool Set(ElementId value)
        {
            return SetValue(StorageType.ElementId, value);
        }

        /// <summary>
        /// Only the storage type is checked, and no transaction has to be open, unlike Revit, which
        /// throws when a parameter is set outside a transaction.
        /// </summary>
        private bool SetValue(StorageType type, object value)
        {
            if (type != StorageType)
            {
                return false;
            }
            m_Value = value;
            return true;
        }

        public double AsDouble()
        {
            return StorageType == StorageType.Double ? (double)m_Value : 0.0;
        }

        public int AsInteger()
        {
            return StorageType == StorageType.Integer ? (int)m_Value : 0;
        }

        public string AsString()
        {
            return StorageType == StorageType.String ? (string)m_Value : null;
        }

        public ElementId AsElementId()
        {
            return StorageType == StorageType.ElementId ? (ElementId)m_Value : ElementId.InvalidElementId;
        }

        internal object Value
        {
            get { return m_Value; }
        }
    }

    /// <summary>The parameters of one element.</summary>
    public class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> m_Parameters;

        internal ParameterSet(List<Parameter> parameters)
        {
            m_Parameters = parameters;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Parameters.GetEnumerator();
        }
    }
}
