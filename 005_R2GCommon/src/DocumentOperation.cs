using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace R2GCommon
{
    /// <summary>
    /// Helper for reading the elements that a view can show.
    /// </summary>
    public class DocumentOperation
    {
        /// <summary>
        /// Returns the non-type elements in the view that can be hidden there; duplicates are
        /// dropped by reference.
        /// </summary>
        static public List<Element> GetViewUnHiddenElements(Document doc, View view)
        {
            FilteredElementCollector c1 = new FilteredElementCollector(doc, view.Id);
            var elems = c1.
                WhereElementIsNotElementType().ToElements().ToList();
            elems = elems.Where(c => c != null
                                 && c.CanBeHidden(view)
                                 ).ToList();
            return elems.Distinct().ToList();
        }
    }
}
