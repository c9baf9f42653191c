/*
 * Holds one check finding and its equality rules, together with two helper types the UI uses.
 * CheckClassify groups findings under a name. CheckContent pairs a CheckKind with its display
 * strings. Equality and hashing both use the sorted, de-duplicated set of the current and related
 * element ids, so the same pair of elements found from either side counts as one finding. Ids are
 * stored as plain ints and turned back into Revit ElementId values on demand.
 */
using Autodesk.Revit.DB;
using Microsoft.Practices.Prism.Mvvm;
using Revit2GFCCore;
using System.Collections.Generic;
using System.Linq;

namespace ModelCheck
{
    /// <summary>
    /// 一条检查结果。同一检查种类、同一组构件（当前构件与相关构件，不计顺序）为同一结果。
    /// 导出Excel按属性的声明顺序取列，前八个属性的顺序不可改变。
    /// </summary>
    public class CheckResult
    {
        /// <summary>
        /// CurElement -1 means no element. ErrInfo returns an empty string for it, and Equals still
        /// counts -1 as an id. ViewId uses -1 for no view in the same way.
        /// </summary>
        public CheckResult()
        {
            CurElement = -1;
            Relations = new List<int>();
            State = RepairState.Manual;
            CanLocation = true;
            ViewId = -1;
        }

        public int CurElement { get; set; }
        public string Content { get; set; }
        public List<int> Relations { get; set; }
        public string GLDType { get; set; }
        public string Descript { get; set; }
        public RepairState State { get; set; }
        public bool Ignore { get; set; }
        public bool Perfect { get; set; }
        public CheckKind CheckKind { get; set; }
        public bool CanLocation { get; set; }
        public int ViewId { get; set; }

        public List<ElementId> RelationIDs()
        {
            return Relations.Select(id => new ElementId(id)).ToList();
        }

        public ElementId CurElementId()
        {
            return new ElementId(CurElement);
        }

        /// <summary>
        /// Duplicates are dropped by integer value, and the insertion order of new ids is kept.
        /// Relations itself stays unsorted; only ElementIds sorts.
        /// </summary>
        public void AddRange(ICollection<ElementId> ids)
        {
            foreach (ElementId id in ids)
            {
                if (!Relations.Contains(id.IntegerValue))
                {
                    Relations.Add(id.IntegerValue);
                }
            }
        }

        private IEnumerable<int> ElementIds()
        {
            // Example: CurElement 20 with Relations [10, 20] gives 10, 20. This matches a result
            // with CurElement 10 and Relations [20].
            return new[] { CurElement }.Concat(Relations).Distinct().OrderBy(id => id);
        }

        public override bool Equals(object obj)
        {
            CheckResult other = obj as CheckResult;
            return other != null && other.CheckKind == CheckKind && other.ElementIds().SequenceEqual(ElementIds());
        }

        public override int GetHashCode()
        {
            // Equal results have equal id sets, so they get equal hashes. Example: kind value 3
            // with ids {10, 20} gives 3 ^ 30 = 29.
            return (int)CheckKind ^ ElementIds().Sum();
        }
    }

    //检查结果分类
    public class CheckClassify
    {
        /// <summary>
        /// De-duplication here follows CheckResultComparer.Comparer, not necessarily
        /// CheckResult.Equals.
        /// </summary>
        private HashSet<CheckResult> results = new HashSet<CheckResult>(CheckResultComparer.Comparer);
        public HashSet<CheckResult> Results { get { return results; } }
        public string Name { get; set; }
        public override string ToString()
        {
            // Example: Name "Pipe" with three results shows "Pipe(共3个)".
            return Name + "(共" + Results.Count.ToString() + "个)";
        }
    }

    //检查内容类
    public class CheckContent
    {
        public CheckContent(CheckKind kind)
        {
            CheckKind = kind;
            Descript = CheckKindUtil.ToDescript(kind);
            Content = CheckKindUtil.ToString(kind);
        }

        /// <summary>
        /// Only values 0 to 18 become contents; anything else is skipped without error. Order and
        /// duplicates are kept. Example: [2, 25, -1, 2] gives two contents, both for kind 2.
        /// </summary>
        public static List<CheckContent> CreateContents(IEnumerable<int> kinds)
        {
            var rets = new List<CheckContent>();
            foreach (int kind in kinds)
            {
                if (kind >= 0 && kind <= 18)
                {
                    rets.Add(new CheckContent((CheckKind)kind));
                }

            }

            return rets;
        }
        public CheckKind CheckKind { get; set; }

        //描述
        public string Descript { get; set; }
        //检查模型显示内容
        public string Content { get; set; }
    }
}
