using Autodesk.Revit.DB;
using Microsoft.Practices.Prism.Mvvm;
using Revit2GFCCore;
using System.Collections.Generic;

namespace ModelCheck
{
    //检查结果分类
    public class CheckClassify
    {
        /// <summary>
        /// Results are deduplicated by CheckResultComparer, so a finding equal to one already held
        /// is not added again and does not change Count.
        /// </summary>
        private HashSet<CheckResult> results = new HashSet<CheckResult>(CheckResultComparer.Comparer);
        public HashSet<CheckResult> Results { get { return results; } }
        public string Name { get; set; }
        public override string ToString()
        {
            // The label shows the name with the count of distinct results in this category.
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
        /// Turns stored integer kinds into contents. Values outside 0 to 18 are dropped silently,
        /// so an empty or all-invalid input gives an empty list.
        /// </summary>
        public static List<CheckContent> CreateContents(IEnumerable<int> kinds)
        {
            var rets = new List<CheckContent>();
            foreach (int kind in kinds)
            {
                // Only 0 to 18 are accepted. A new CheckKind value above 18 is ignored here until
                // this bound is raised.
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
