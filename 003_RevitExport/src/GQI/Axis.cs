using Autodesk.Revit.DB;
namespace RevitExport.GQI
{
	/// <summary>
	/// 轴网类型
	/// </summary>
	public enum AxisType
	{
		atNone = 0,
		atPolarAxis = 1,		// 极轴
		atQuadratureAxis = 2,	// 直角轴
		atObliqueAxis = 3		// 斜轴
	};
	
	/// <summary>
	/// 将两个平行轴网构件构建为一组
	/// 根据平行轴网的"轴号"编号整致的思路构件GridArray类
	/// </summary>
	public enum GridArrayType
	{
		gatParalle,			// 平行方向
		gatIntersection,	// 交错方向
	};


	/// <summary>
	/// Pairs one grid with a parallel grid and one with a crossing grid, matching the two
	/// GridArrayType directions.
	/// </summary>
	public struct AxisGene
	{
		public Grid oParalleGrid;
		public Grid oIntersectGrid;
	};

}
