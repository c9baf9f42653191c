/*
 * Groups the inputs of one model check run: the elements, the levels, a family info tree and the
 * check settings.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Revit2GFCModel.CheckModel
{
    public class CheckModelData
    {
        public IList<Element> listElement;
        /// <summary>
        /// Reads and writes the public listElement field, so both names refer to the same list.
        /// </summary>
        public IList<Element> Elements { get { return listElement; } set { listElement = value; } }
        public IList<Level> CheckLevels { get; set; }
        public GridTreeNode CheckFamilyInfo { get; set; }
        public CheckModelContent Contents { get; set; }
        /// <summary>
        /// Empties only the element list and keeps the same list object; levels, family tree and
        /// settings stay, and a null list is skipped.
        /// </summary>
        public void clear()
        {
            if (listElement != null)
            {
                listElement.Clear();
            }
        }
    }
}
