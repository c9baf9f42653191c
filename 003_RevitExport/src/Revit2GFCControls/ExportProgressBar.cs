using System.Windows.Forms;
using ModelCheck;

namespace Revit2GFCControls
{
    /// <summary>
    /// 导出进度窗口，同一时间只有一个
    /// </summary>
    public class ExportProgressBar : ProgressBarForm
    {
        private static ExportProgressBar m_Instance;

        private ExportProgressBar()
        {
            Text = "导出进度";
        }

        public static ExportProgressBar instanceSingle()
        {
            if (m_Instance == null)
            {
                m_Instance = new ExportProgressBar();
            }
            return m_Instance;
        }

        public static void releaseSingle()
        {
            if (m_Instance != null)
            {
                m_Instance.Close();
                m_Instance.Dispose();
                m_Instance = null;
            }
        }

        public void SetMin(int min)
        {
            Min = min;
        }

        public void SetMax(int max)
        {
            Max = max;
        }

        /// <summary>
        /// 显示进度值和正在导出的内容
        /// </summary>
        public void UpdateProgressBar(int value, string text)
        {
            Text = text;
            Step(value - Current);
        }
    }
}
