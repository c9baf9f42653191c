// Stand-in for Revit's API (Autodesk.Revit.DB): not Revit, only what the add-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// The elements of a document (or of a view, or of a set of ids) narrowed by each call; as in
    /// Revit, each call narrows this collector and returns it.
    /// </summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> m_Elements;

        public FilteredElementCollector(Document document)
        {
            m_Elements = document.Elements;
        }

        /// <summary>The elements shown in the view.</summary>
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            View view = (View)document.GetElement(viewId);
            m_Elements = document.Elements.Where(view.Shows);
        }

        /// <summary>The elements of the ids; as in Revit, an empty set of ids is refused.</summary>
        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            if (elementIds.Count == 0)
            {
                throw new ArgumentException("elementIds was empty.");
            }
            m_Elements = elementIds.Select(document.GetElement).Where(e => e != null).ToList();
        }

        /// <summary>Adds the elements of the other collector that this one lacks.</summary>
        public FilteredElementCollector UnionWith(FilteredElementCollector other)
        {
            m_Elements = m_Elements.Concat(other.m_Elements.Where(e => !m_Elements.Contains(e))).ToList();
            return this;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            return WherePasses(new ElementClassFilter(type));
        }

        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            return WherePasses(new ElementCategoryFilter(category));
        }

        /// <summary>The elements drawn in the view ("view" in the file).</summary>
        public FilteredElementCollector OwnedByView(ElementId viewId)
        {
            return Narrow(e => e.Attribute("view") == viewId.ToString());
        }

        public FilteredElementCollector WhereElementIsCurveDriven()
        {
            return WherePasses(new ElementIsCurveDrivenFilter());
        }

        public FilteredElementCollector WhereElementIsNotElementType()
        {
            return Narrow(e => !(e is ElementType));
        }

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            return Narrow(filter.PassesFilter);
        }

        private FilteredElementCollector Narrow(Func<Element, bool> predicate)
        {
            m_Elements = m_Elements.Where(predicate).ToList();
            return this;
        }

        public IList<Element> ToElements()
        {
            return m_Elements.ToList();
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return m_Elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    /// <summary>Elements whose model box meets the outline, within the tolerance.</summary>
    public class BoundingBoxIntersectsFilter : ElementFilter
    {
        private readonly Outline m_Outline;
        private readonly double m_Tolerance;

        public BoundingBoxIntersectsFilter(Outline outline)
            : this(outline, 0.0)
        {
        }

        public BoundingBoxIntersectsFilter(Outline outline, double tolerance)
        {
            m_Outline = outline;
            m_Tolerance = tolerance;
        }

        public override bool PassesFilter(Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            return box != null && m_Outline.Intersects(new Outline(box.Min, box.Max), m_Tolerance);
        }
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly BuiltInCategory m_Category;

        public ElementCategoryFilter(BuiltInCategory category)
        {
            m_Category = category;
        }

        public override bool PassesFilter(Element element)
        {
            return element.Category != null && element.Category.Id.IntegerValue == (int)m_Category;
        }
    }

    /// <summary>Elements that pass any of the filters.</summary>
    public class LogicalOrFilter : ElementFilter
    {
        private readonly IList<ElementFilter> m_Filters;

        public LogicalOrFilter(IList<ElementFilter> filters)
        {
            m_Filters = filters;
        }

        public override bool PassesFilter(Element element)
        {
            return m_Filters.Any(f => f.PassesFilter(element));
        }
    }

    /// <summary>Elements whose model box lies inside the outline, within the tolerance.</summary>
    public class BoundingBoxIsInsideFilter : ElementFilter
    {
        private readonly Outline m_Outline;
        private readonly double m_Tolerance;

        public BoundingBoxIsInsideFilter(Outline outline)
            : this(outline, 0.0)
        {
        }

        public BoundingBoxIsInsideFilter(Outline outline, double tolerance)
        {
            m_Outline = outline;
            m_Tolerance = tolerance;
        }

        public override bool PassesFilter(Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            return box != null && m_Outline.ContainsOtherOutline(new Outline(box.Min, box.Max), m_Tolerance);
        }
    }

    /// <summary>
    /// Other elements whose solids meet the element's. The stand-in's solids are kept plain: two
    /// elements meet when their model boxes share a volume.
    /// </summary>
    public class ElementIntersectsElementFilter : ElementFilter
    {
        private readonly Element m_Element;

        public ElementIntersectsElementFilter(Element element)
        {
            m_Element = element;
        }

        public override bool PassesFilter(Element element)
        {
            BoundingBoxXYZ a = m_Element.get_BoundingBox(null), b = element.get_BoundingBox(null);
            return element.Id != m_Element.Id && a != null && b != null
                && Math.Min(a.Max.X, b.Max.X) - Math.Max(a.Min.X, b.Min.X) > 1e-6
                && Math.Min(a.Max.Y, b.Max.Y) - Math.Max(a.Min.Y, b.Min.Y) > 1e-6
                && Math.Min(a.Max.Z, b.Max.Z) - Math.Max(a.Min.Z, b.Min.Z) > 1e-6;
        }
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type m_Type;

        public ElementClassFilter(Type type)
        {
            m_Type = type;
        }

        public override bool PassesFilter(Element element)
        {
            return m_Type.IsInstanceOfType(element);
        }
    }

    /// <summary>Elements located by a curve.</summary>
    public class ElementIsCurveDrivenFilter : ElementFilter
    {
        public override bool PassesFilter(Element element)
        {
            return element.Location is LocationCurve;
        }
    }

    /// <summary>Elements that pass all of the filters.</summary>
    public class LogicalAndFilter : ElementFilter
    {
        private readonly IList<ElementFilter> m_Filters;

        public LogicalAndFilter(IList<ElementFilter> filters)
        {
            m_Filters = filters;
        }

        public override bool PassesFilter(Element element)
        {
            return m_Filters.All(f => f.PassesFilter(element));
        }
    }
}
