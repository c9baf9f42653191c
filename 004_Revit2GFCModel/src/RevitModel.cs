using Autodesk.Revit.DB;

namespace Revit2GFCModel
{
    /// <summary>
    /// 当前运行的产品和文档，由命令设置
    /// </summary>
    public class RevitModel
    {
        private static RevitModel m_Current = new RevitModel();

        public static RevitModel Current()
        {
            return m_Current;
        }

        public string ProductName { get; set; }

        public Document CurDocument { get; set; }
    }
}
