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

        public FilteredElementCollector OfClass(Type type)
        {
            return Narrow(type.IsInstanceOfType);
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
}
