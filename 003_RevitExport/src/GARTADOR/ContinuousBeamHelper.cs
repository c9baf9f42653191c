using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RevitExport.GARTADOR
{
    /// <summary>
    /// 支座信息
    /// </summary>
    class SeatInfo
    {
        /// <summary>
        /// HasSeat is not set here and stays false until the span splitter sets it.
        /// </summary>
        public SeatInfo(XYZ position, double width)
        {
            this.Position = position;
            this.Width = width;
        }

        /// <summary>
        /// 支座坐标
        /// </summary>
        public XYZ Position { get; set; }

        /// <summary>
        /// 支座宽度
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 支座是否存在 用于分支计算，处理一端有端无支座
        /// </summary>
        public bool HasSeat { get; set; }

        /// <summary>
        /// Empty body; SpanInfo.Print relies on it being callable.
        /// </summary>
        public void Print()
        {
        }
    }
    /// <summary>
    /// 跨信息
    /// </summary>
    class SpanInfo
    {
        /// <summary>
        /// Beams compare by element id, so the same beam fetched twice counts once.
        /// </summary>
        private static ElementComparer comparer = new ElementComparer();

        /// <summary>
        /// 梁列表
        /// </summary>
        private HashSet<Element> setBeams = new HashSet<Element>(comparer);
        public HashSet<Element> SetBeams { get { return setBeams; } }

        /// <summary>
        /// 左支座信息
        /// </summary>
        public SeatInfo Left { get; set; }
        /// <summary>
        /// 右支座信息
        /// </summary>
        public SeatInfo Right { get; set; }
        /// <summary>
        /// 代码 用于调试关联属性
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 调试打印跨信息
        /// </summary>
        public void Print()
        {
            // Throws NullReferenceException if either side has not been assigned.
            Left.Print();
            Right.Print();
        }
    }
}
