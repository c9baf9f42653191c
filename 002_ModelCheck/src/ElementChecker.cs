/*
 * Base class for every checker. Subclasses override Check to turn one element into a CheckResult
 * or null, and CheckKind to name themselves. Update re-runs Check on the stored element to see
 * whether a finding is gone. Repair fails unless a subclass overrides it. ErrInfo builds the
 * message text from the ids and GLD types. Only the RevitData constructor sets curData and curDoc;
 * the parameterless one leaves both null.
 */
using Autodesk.Revit.DB;
using GLDRevitAPI;
using Revit2GFCCore;
using Revit2GFCModel;

namespace ModelCheck
{
    public abstract class ElementChecker
    {
        protected RevitData curData;
        protected Document curDoc;
        public ElementChecker( )
        {
        }
        public ElementChecker(RevitData data)
        {
            curData = data;
            curDoc = data.Document;
        }

        /// <summary>
        /// Subclasses that don't override this report Others.
        /// </summary>
        public virtual CheckKind CheckKind { get { return CheckKind.Others; } }

        public virtual CheckResult Check(Element element)
        {
            return null;
        }

        //自动检查已经修改或者删除的构件
        public virtual bool Update(CheckResult result)
        {
            if (result.Perfect)
            {
                return true;
            }
            var resolved = false;
            // Only CurElement is rechecked; the stored Relations play no part in this default
            // test.
            var curElement = curDoc.GetElement(new ElementId(result.CurElement));
            if (curElement != null)
            {
                var checkResult = Check(curElement);
                if (checkResult == null)
                {
                    resolved = true;
                }
            }
            else
            {
                result.CanLocation = false;
                resolved = true;
            }
            return resolved;
        }

        //修复构件潜在错误
        public virtual bool Repair(CheckResult result)
        {
            return false;
        }
        
        /// <summary>
        /// Example: CurElement 100 with type A, Relations [200, 300] with types B and C, and
        /// descript "X" gives "100(A)与200(B)/300(C)X". Without relations it gives "100(A)X". An
        /// empty descript falls back to result.Content. A null result or CurElement -1 gives "".
        /// </summary>
        public virtual string ErrInfo(CheckResult result, string descript = "")
        {
            if (result == null)
            {
                return "";
            }
            if (result.CurElement == -1)
            {
                return "";
            }
            if (string.IsNullOrEmpty(descript))
            {
                descript = result.Content;
            }
            var relation = "";
            var relationElement = result.CurElement.ToString() + "(" + result.GLDType + ")";
            int count = 0;
            foreach (var re in result.Relations)
            {
                relation += re.ToString();
                var id = new ElementId(re);
                // The relation's type is looked up again by id through curData rather than stored
                // in the result.
                relation += "(" + RevitController.GetGLDType(id, curData) + ")";
                // count marks the position, so "/" goes between ids and never after the last one.
                if (count != result.Relations.Count - 1)
                {
                    relation += "/";
                }
                count++;
            }

            if (string.IsNullOrEmpty(relation))
            {
                return relationElement + descript;
            }
            else
            {
                return relationElement + "与" + relation + descript;
            }
            
        }
    }
}
