// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Color
    {
        public static readonly Color InvalidColorValue = new Color(0, 0, 0) { IsValid = false };

        public Color(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
            IsValid = true;
        }

        /// <summary>
        /// The channels cannot be changed after construction here, unlike Revit, where Red, Green
        /// and Blue can be set.
        /// </summary>
        public byte Red { get; private set; }

        public byte Green { get; private set; }

        public byte Blue { get; private set; }

        public bool IsValid { get; private set; }
    }

    /// <summary>How a view draws one element: its projection fill colour and pattern.</summary>
    public class OverrideGraphicSettings
    {
        public OverrideGraphicSettings()
        {
            ProjectionFillColor = Color.InvalidColorValue;
            ProjectionFillPatternId = ElementId.InvalidElementId;
        }

        public OverrideGraphicSettings(OverrideGraphicSettings other)
        {
            ProjectionFillColor = other.ProjectionFillColor;
            ProjectionFillPatternId = other.ProjectionFillPatternId;
        }

        public Color ProjectionFillColor { get; private set; }

        public ElementId ProjectionFillPatternId { get; private set; }

        public OverrideGraphicSettings SetProjectionFillColor(Color color)
        {
            ProjectionFillColor = color;
            return this;
        }

        public OverrideGraphicSettings SetProjectionFillPatternId(ElementId fillPatternId)
        {
            ProjectionFillPatternId = fillPatternId;
            return this;
        }
    }

    /// <summary>A fill pattern; "solid" in the file marks the solid fill.</summary>
    public class FillPatternElement : Element
    {
        public FillPattern GetFillPattern()
        {
            return new FillPattern(Attribute("solid") == "true");
        }
    }

    public class FillPattern
    {
        internal FillPattern(bool isSolidFill)
        {
            IsSolidFill = isSolidFill;
        }

        public bool IsSolidFill { get; private set; }
    }

    /// <summary>
    /// Elements can only be added here: there is no Size, Contains, Erase or enumerator, unlike
    /// Revit's ElementSet.
    /// </summary>
    public class ElementSet
    {
        private readonly List<Element> m_Elements = new List<Element>();

        public bool Insert(Element element)
        {
            if (m_Elements.Contains(element))
            {
                return false;
            }
            m_Elements.Add(element);
            return true;
        }
    }
}
