using System.Collections.Generic;
using ModelCheck;

namespace Revit2GFCControls
{
    /// <summary>
    /// 导出报告：导出失败的构件收集到ResourceManager.ExportModel()，并记录各算量类型导出的构件数
    /// </summary>
    public static class ExportReportUtil
    {
        private static readonly Dictionary<string, int> m_GLDTypeCounts = new Dictionary<string, int>();

        public static Dictionary<string, int> GLDTypeCounts
        {
            get { return m_GLDTypeCounts; }
        }

        public static void AddResult(CheckResult result)
        {
            ResourceManager.ExportModel().AddResult(result);
        }

        public static void AddGLDType(string gldType, int count)
        {
            m_GLDTypeCounts[gldType] = count;
        }
    }
}
