/*
 * Collects the non-type elements returned by a collector scoped to one view, keeps only those that
 * can be hidden in that view, and removes duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace R2GCommon
{
    public class DocumentOperation
    {
        static public List<Element> GetViewUnHiddenElements(Document doc, View view)
        {
            var elems = new FilteredElementCollector(doc, view.Id).
                WhereElementIsNotElementType().ToElements().ToList();
            elems = elems.Where(c => c != null
                                 && c.CanBeHidden(view)
                                 ).ToList();
            return elems.Distinct().ToList();
        }
    }
}
