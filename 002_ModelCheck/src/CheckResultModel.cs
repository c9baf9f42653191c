/*
 * Holds model check results: a list of all results without duplicates, the ignored results, groups
 * built from the full list, and saved element graphics keyed by element ID. Results enter through
 * AddResult, which drops duplicates under CheckResultComparer. BuildModel must be called
 * afterwards to refresh Classifies. Resert(true) also clears ignored results and saved graphics;
 * Resert(false) keeps them.
 */
using System.Collections.Generic;
using System.Linq;
using Revit2GFCModel;

namespace ModelCheck
{
    /// <summary>
    /// 检查结果：全部结果、忽略的结果、按检查项的分类，以及定位时保存的构件原有显示
    /// </summary>
    public class CheckResultModel
    {
        /// <summary>
        /// AddGraphic overwrites any existing entry, so only the last graphic stored per element is
        /// kept.
        /// </summary>
        private readonly Dictionary<int, CheckGraphic> m_Graphics = new Dictionary<int, CheckGraphic>();

        public CheckResultModel()
        {
            Total = new List<CheckResult>();
            IgnoreResults = new List<CheckResult>();
            Classifies = new List<CheckClassify>();
        }

        public List<CheckResult> Total { get; private set; }

        public ICollection<CheckResult> IgnoreResults { get; private set; }

        /// <summary>
        /// 按检查项分类的结果，由BuildModel生成
        /// </summary>
        public List<CheckClassify> Classifies { get; private set; }

        public RevitData CurRevitData { get; set; }

        /// <summary>
        /// 清空结果；all为true时连同忽略的结果和保存的显示一起清空
        /// </summary>
        public void Resert(bool all)
        {
            Total.Clear();
            Classifies.Clear();
            if (all)
            {
                IgnoreResults.Clear();
                m_Graphics.Clear();
            }
        }

        public bool Exsit(CheckResult result)
        {
            // This is a linear scan, so adding n results takes on the order of n² comparisons.
            return Total.Contains(result, CheckResultComparer.Comparer);
        }

        public void AddResult(CheckResult result)
        {
            if (!Exsit(result))
            {
                Total.Add(result);
            }
        }

        public void BuildModel()
        {
            Classifies.Clear();
            // Groups by Content in order of first appearance, keeping result order inside each
            // group. Each distinct Content becomes one classify named after it.
            foreach (var group in Total.GroupBy(r => r.Content))
            {
                CheckClassify classify = new CheckClassify { Name = group.Key };
                foreach (CheckResult result in group)
                {
                    classify.Results.Add(result);
                }
                Classifies.Add(classify);
            }
        }

        public bool ExsitGraphic(int elementId)
        {
            return m_Graphics.ContainsKey(elementId);
        }

        public void AddGraphic(int elementId, CheckGraphic graphic)
        {
            m_Graphics[elementId] = graphic;
        }

        public CheckGraphic FindGraphic(int elementId)
        {
            CheckGraphic graphic;
            // Returns null instead of throwing when no graphic was stored for the element.
            return m_Graphics.TryGetValue(elementId, out graphic) ? graphic : null;
        }
    }
}
