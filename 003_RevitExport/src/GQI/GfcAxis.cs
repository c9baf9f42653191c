using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RevitExport.GQI
{
    /// <summary>
    /// 一组轴网：平行方向和交错方向的轴线，及轴网类型
    /// </summary>
    public class GfcAxis
    {
        private readonly List<Grid> m_ParalleGrids;
        private readonly List<Grid> m_IntersectionGrids;

        public GfcAxis()
            : this(new List<Grid>(), new List<Grid>(), AxisType.atNone)
        {
        }

        /// <summary>
        /// 复制所给的轴线列表
        /// </summary>
        public GfcAxis(List<Grid> paralleGrids, List<Grid> intersectionGrids, AxisType type)
        {
            m_ParalleGrids = new List<Grid>(paralleGrids);
            m_IntersectionGrids = new List<Grid>(intersectionGrids);
            Type = type;
        }

        public AxisType Type { get; set; }

        private List<Grid> Grids(GridArrayType type)
        {
            return type == GridArrayType.gatParalle ? m_ParalleGrids : m_IntersectionGrids;
        }

        public int Size(GridArrayType type)
        {
            return Grids(type).Count;
        }

        /// <summary>
        /// 超出范围时返回null
        /// </summary>
        public Grid GetAt(int index, GridArrayType type)
        {
            List<Grid> grids = Grids(type);
            return index >= 0 && index < grids.Count ? grids[index] : null;
        }

        public void Push_Back(Grid grid, GridArrayType type)
        {
            Grids(type).Add(grid);
        }

        /// <summary>
        /// 插入到index之前
        /// </summary>
        public void Insert(Grid grid, int index, GridArrayType type)
        {
            Grids(type).Insert(index, grid);
        }

        public void RemoveGrid(Grid grid, GridArrayType type)
        {
            Grids(type).RemoveAll(g => g.Id == grid.Id);
        }

        public List<Grid> GetParalleGrids()
        {
            return new List<Grid>(m_ParalleGrids);
        }

        public List<Grid> GetIntersectionGrids()
        {
            return new List<Grid>(m_IntersectionGrids);
        }
    }
}
