/*
 * Builds the point lists used to draw a column cross-section: the rectangle corners around a
 * centre, inner stirrup corners inset by cover, short horizontal marker segments at those corners
 * and evenly spaced along each edge, and polylines for rectangular, diagonal, hexagonal and
 * compound stirrups with hooked ends. The only shared state is the centre point and the
 * four-corner list; SetColumnFourPoint(width, height) must run before GetInnerStirrupPoint, which
 * reads the corners by index. A typical path is corners, inner corners, GetOrdinate,
 * GetOrdinateCenterPoint3DCol, GetXOrdinate/GetYOrdinate, their centres again, and then a stirrup
 * method. The stirrup methods pair index i with i + Count/2, which matches the layout GetXOrdinate
 * and GetYOrdinate produce: all marks of one edge, then all marks of the opposite edge. GetIndex
 * and GetAngle supply the indices and angle those methods take, and the Convert methods drop Z for
 * 2D drawing.
 */
using ZenbeZa.GModel.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Prilelia.Velo.BimDataModel
{
	/// <summary> 
	/// 绘制各种形状截面的估价点坐标辅助类
	/// </summary>
	public class BimDrawRectangleHelper
	{
		/// <summary>
		/// 框架柱的中心点坐标
		/// </summary>
		private Point3D _columnCenterPoint;

		/// <summary>
		/// 框架柱的四个顶点坐标
		/// </summary>
		private List<Point3D> _columnFourPoint = new List<Point3D>();

		/// <summary>
		/// 构造函数
		/// </summary>
		public BimDrawRectangleHelper()
		{

		}
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="centerPoint">中心点</param>
		public BimDrawRectangleHelper(Point3D centerPoint)
		{
			// Only the centre is stored; the corner list stays empty until SetColumnFourPoint
			// fills it.
			this._columnCenterPoint = centerPoint;
		}

		/// <summary>
		/// 构件中心点坐标
		/// </summary>
		public Point3D ColumnCenterPoint
		{
			get { return _columnCenterPoint; }
			set { _columnCenterPoint = value; }
		}

		/// <summary>
		/// 构件四个顶点坐标
		/// </summary>
		public List<Point3D> ColumnFourPoint
		{
			get { return _columnFourPoint; }
			// Assigning a list here makes SetColumnFourPoint clear and refill that same list
			// instance, because it works through the field.
			set { _columnFourPoint = value; }
		}


		#region *******************几何圆形估价点坐标计算***********************
		/// <summary>
		/// 确定框架柱作为矩形时的四个顶点坐标
		/// </summary>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void SetColumnFourPoint(double width, double height)
		{
			// Clearing first keeps the list at exactly four corners on repeated calls. The order
			// is bottom-left, bottom-right, top-right, top-left, all at the centre's Z; for
			// example, centre (0,0), width 400 and height 600 give (-200,-300), (200,-300),
			// (200,300), (-200,300).
			this._columnFourPoint.Clear();
			Point3D spt = new Point3D(_columnCenterPoint.X - width / 2, _columnCenterPoint.Y - height / 2, _columnCenterPoint.Z);
			_columnFourPoint.Add(spt);

			// 右下角顶点坐标
			spt = new Point3D(_columnCenterPoint.X + width / 2, _columnCenterPoint.Y - height / 2, _columnCenterPoint.Z);
			_columnFourPoint.Add(spt);

			// 右上角顶点坐标
			spt = new Point3D(_columnCenterPoint.X + width / 2, _columnCenterPoint.Y + height / 2, _columnCenterPoint.Z);
			_columnFourPoint.Add(spt);

			// 左上角顶点坐标
			spt = new Point3D(_columnCenterPoint.X - width / 2, _columnCenterPoint.Y + height / 2, _columnCenterPoint.Z);
			_columnFourPoint.Add(spt);
		}

		/// <summary>
		/// 获取以指定点为中心的矩形的四个顶点坐标
		/// </summary>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="centerPoint"></param>
		/// <returns></returns>
		public List<Point3D> SetColumnFourPoint(double width, double height, Point3D centerPoint)
		{
			// Same corner order as the overload above, but it returns a new list and leaves both
			// fields untouched.
			return new List<Point3D>
			{ new Point3D(centerPoint.X - width / 2, centerPoint.Y - height / 2, centerPoint.Z),
		   new Point3D(centerPoint.X + width / 2, centerPoint.Y - height / 2, centerPoint.Z),
		   new Point3D(centerPoint.X + width / 2, centerPoint.Y + height / 2, centerPoint.Z),
		   new Point3D(centerPoint.X - width / 2, centerPoint.Y + height / 2, centerPoint.Z),
}
;
		}


		#region *******移动图名*******
		/// <summary>
		///  获取内箍点集合
		/// </summary>
		/// <param name="point3dInnerStirrup"></param>
		/// <param name="point3dArrow"></param>
		/// <returns></returns>
		public List<Point3D> GetInnerStirrupAndArrowPointCollection(List<Point3D> point3dInnerStirrup, List<Point3D> point3dArrow)
		{
			// Takes every arrow point except the last, then inner stirrup points 1, 0, last and 2,
			// then arrow points 3 and 4 again. With a 5-point arrow (as GetArrowPointCollection
			// returns) and 4 inner points, the result is arrow 0–3, inner 1, 0, 3, 2, arrow 3, 4.
			// The arrow list needs at least 5 points and the inner list at least 3.
			List<Point3D> pointCol = new List<Point3D>();
			for (int i = 0; i < point3dArrow.Count - 1; i++)
			{
				pointCol.Add(point3dArrow[i]);
			}
			pointCol.Add(point3dInnerStirrup[1]);
			pointCol.Add(point3dInnerStirrup[0]);

			pointCol.Add(point3dInnerStirrup[point3dInnerStirrup.Count - 1]);
			pointCol.Add(point3dInnerStirrup[2]);

			pointCol.Add(point3dArrow[3]);
			pointCol.Add(point3dArrow[4]);
			return pointCol;
		}
		#endregion

		/// <summary>
		/// 获取两个连续箍筋突出的点的集合
		/// </summary>
		/// <param name="width"></param>
		/// <param name="conver"></param>
		/// <returns></returns>
		public List<Point3D> GetInnerStirrupPoint(double width, double conver)
		{
			List<Point3D> pointCol = new List<Point3D>();
			Point3D point3d;

			// Each corner is moved inward on both axes by cover plus half the bar width. For
			// example, the 400×600 corners with cover 25 and width 10 give gap 30 and inner
			// corners (-170,-270), (170,-270), (170,270), (-170,270). SetColumnFourPoint must have
			// filled four corners first, or the indexer throws.
			var gap = conver + width / 2;
			point3d = new Point3D(_columnFourPoint[0].X + gap, _columnFourPoint[0].Y + gap, _columnFourPoint[0].Z);
			pointCol.Add(point3d);

			point3d = new Point3D(_columnFourPoint[1].X - gap, _columnFourPoint[1].Y + gap, _columnFourPoint[1].Z);
			pointCol.Add(point3d);

			point3d = new Point3D(_columnFourPoint[2].X - gap, _columnFourPoint[2].Y - gap, _columnFourPoint[2].Z);
			pointCol.Add(point3d);

			point3d = new Point3D(_columnFourPoint[3].X + gap, _columnFourPoint[3].Y - gap, _columnFourPoint[3].Z);
			pointCol.Add(point3d);
			return pointCol;

		}
		#endregion

		#region *********角部箍筋************
		/// <summary>
		/// Returns a five-point polyline around one corner: hook end, point on the horizontal leg,
		/// the corner, point on the vertical leg, hook end. Both hooks point down-left at 45°, so
		/// each is shifted by arrowLength·√2/2 on both axes. For example, corner (100,100),
		/// arrowdistance 10 and length 20 give (75.86,85.86), (90,100), (100,100), (100,90),
		/// (85.86,75.86).
		/// </summary>
		public List<Point3D> GetArrowPointCollection(Point3D rightPoint, double arrowdistance, double arrowLength, double verticalReinWidth)
		{
			List<Point3D> pointCol = new List<Point3D>();

			double arrowProjection = arrowLength * Math.Sqrt(2) / 2;

			Point3D point3dStirrup1 = new Point3D(rightPoint.X - arrowdistance, rightPoint.Y, rightPoint.Z);
			Point3D point3dStirrup2 = new Point3D(rightPoint.X, rightPoint.Y - arrowdistance, rightPoint.Z);

			Point3D stirrup13 = new Point3D(rightPoint.X - arrowProjection - arrowdistance, rightPoint.Y - arrowProjection, rightPoint.Z);
			Point3D stirrup14 = new Point3D(rightPoint.X - arrowProjection, rightPoint.Y - arrowProjection - arrowdistance, rightPoint.Z);

			pointCol.Add(stirrup13);
			pointCol.Add(point3dStirrup1);
			pointCol.Add(rightPoint);
			pointCol.Add(point3dStirrup2);
			pointCol.Add(stirrup14);
			return pointCol;
		}
		#endregion

		#region ******计算X轴（Y轴的）方向标注的坐标集合********
		/// <summary>
		/// 获取箍箍筋基本点集合
		/// </summary>
		/// <param name="reinWidth"></param>
		/// <param name="ordinateWidth"></param>
		/// <param name="innerStriuppCol"></param>
		/// <returns></returns>
		public List<List<Point3D>> GetOrdinate(double reinWidth, double ordinateWidth, List<Point3D> innerStriuppCol)
		{
			// Each inner corner gets one horizontal segment of length ordinateWidth, pushed inward
			// by len on X and by len + ordinateWidth/2 on Y, and every segment runs left to right.
			// For example, bar width 10 and ordinateWidth 20 give len 15, so corner (-170,-270)
			// yields (-155,-245) to (-135,-245). The output keeps the corner order: bottom-left,
			// bottom-right, top-right, top-left.
			double len = reinWidth / 2 + ordinateWidth / 2;
			List<List<Point3D>> collection = new List<List<Point3D>>();


			List<Point3D> point3dArr = new List<Point3D>();
			Point3D point3dstart, point3dend;

			point3dstart = new Point3D(innerStriuppCol[0].X + len, innerStriuppCol[0].Y + len + ordinateWidth / 2, innerStriuppCol[0].Z);
			point3dend = new Point3D(point3dstart.X + ordinateWidth, point3dstart.Y, point3dstart.Z);

			point3dArr.Add(point3dstart);
			point3dArr.Add(point3dend);
			collection.Add(point3dArr);

			List<Point3D> point3dArr1 = new List<Point3D>();
			// Right-hand corners subtract an extra ordinateWidth so the segment still starts on
			// its left end and ends len short of the corner.
			point3dstart = new Point3D(innerStriuppCol[1].X - len - ordinateWidth, innerStriuppCol[1].Y + len + ordinateWidth / 2, innerStriuppCol[1].Z);
			point3dend = new Point3D(point3dstart.X + ordinateWidth, point3dstart.Y, point3dstart.Z);
			point3dArr1.Clear();
			point3dArr1.Add(point3dstart);
			point3dArr1.Add(point3dend);
			collection.Add(point3dArr1);


			List<Point3D> point3dArr2 = new List<Point3D>();
			point3dstart = new Point3D(innerStriuppCol[2].X - len - ordinateWidth, innerStriuppCol[2].Y - len - ordinateWidth / 2, innerStriuppCol[2].Z);
			point3dend = new Point3D(point3dstart.X + ordinateWidth, point3dstart.Y, point3dstart.Z);

			point3dArr2.Add(point3dstart);
			point3dArr2.Add(point3dend);
			collection.Add(point3dArr2);


			List<Point3D> point3dArr3 = new List<Point3D>();
			point3dstart = new Point3D(innerStriuppCol[3].X + len, innerStriuppCol[3].Y - len - ordinateWidth / 2, innerStriuppCol[3].Z);
			point3dend = new Point3D(point3dstart.X + ordinateWidth, point3dstart.Y, point3dstart.Z);

			point3dArr3.Add(point3dstart);
			point3dArr3.Add(point3dend);
			collection.Add(point3dArr3);

			return collection;
		}


		/// <summary>
		///  获取标注的中心点集合
		/// </summary>
		/// <param name="ordinatePoint3DCol"></param>
		/// <returns></returns>
		public List<Point3D> GetOrdinateCenterPoint3DCol(List<List<Point3D>> ordinatePoint3DCol)
		{
			List<Point3D> ordinatePointCenter3dCol = new List<Point3D>();
			for (int i = 0; i < ordinatePoint3DCol.Count; i++)
			{
				// Segments are horizontal, so the centre is the X midpoint with the start's Y and
				// Z; the mark from (-155,-245) to (-135,-245) gives (-145,-245). Each inner list
				// needs at least two points.
				ordinatePointCenter3dCol.Add(new Point3D((ordinatePoint3DCol[i][0].X + ordinatePoint3DCol[i][1].X) / 2, ordinatePoint3DCol[i][0].Y, ordinatePoint3DCol[i][0].Z));
			}
			return ordinatePointCenter3dCol;
		}

		/// <summary>
		/// 获取X方向的标注的点集合
		/// </summary>
		/// <param name="ordinatePointCenter3dCol"></param>
		/// <param name="xNum"></param>
		/// <returns></returns>
		public List<List<Point3D>> GetXOrdinate(double ordinateWidth, List<Point3D> ordinatePointCenter3dCol, int xNum)
		{
			List<List<Point3D>> collection = new List<List<Point3D>>();

			//两个标注的中心的距离
			double distaceOrdinateCenter = ordinatePointCenter3dCol[1].X - ordinatePointCenter3dCol[0].X;
			//等分距离
			double xDistance = distaceOrdinateCenter / (xNum + 1);
			Point3D point3dstart, point3dend;

			List<List<Point3D>> lowerMarks = new List<List<Point3D>>();
			List<List<Point3D>> upperMarks = new List<List<Point3D>>();
			Point3D lowerCenter = ordinatePointCenter3dCol[0];
			// Upper marks step from the top-left centre (index 3), so lower mark i and upper mark
			// i share an X.
			Point3D upperCenter = ordinatePointCenter3dCol[3];
			for (int i = 0; i < xNum; i++)
			{
				List<Point3D> lowerMark = new List<Point3D>();
				point3dstart = new Point3D(lowerCenter.X + xDistance - ordinateWidth / 2, lowerCenter.Y, lowerCenter.Z);
				point3dend = new Point3D(point3dstart.X + ordinateWidth, point3dstart.Y, point3dstart.Z);
				// The next centre equals the previous centre plus xDistance, because start =
				// centre + xDistance − w/2 and end = start + w.
				lowerCenter = new Point3D((point3dstart.X + point3dend.X) / 2, point3dstart.Y, point3dstart.Z);
				lowerMark.Add(point3dstart);
				lowerMark.Add(point3dend);
				lowerMarks.Add(lowerMark);


				List<Point3D> upperMark = new List<Point3D>();
				point3dstart = new Point3D(upperCenter.X + xDistance - ordinateWidth / 2, upperCenter.Y, upperCenter.Z);
				point3dend = new Point3D(point3dstart.X + ordinateWidth, point3dstart.Y, point3dstart.Z);
				upperCenter = new Point3D((point3dstart.X + point3dend.X) / 2, point3dstart.Y, point3dstart.Z);
				upperMark.Add(point3dstart);
				upperMark.Add(point3dend);
				upperMarks.Add(upperMark);
			}

			// All lower marks come first, then all upper marks, so index i and i + Count/2 are the
			// same column on opposite edges.
			foreach (List<Point3D> col in lowerMarks)
			{
				collection.Add(col);
			}
			foreach (List<Point3D> col in upperMarks)
			{
				collection.Add(col);
			}
			return collection;
		}

		/// <summary>
		/// 获取Y方向的标注的点集合
		/// </summary>
		/// <param name="ordinateWidth"></param>
		/// <param name="ordinatePointCenter3dCol"></param>
		/// <returns></returns>
		public List<List<Point3D>> GetYOrdinate(double ordinateWidth, List<Point3D> ordinatePointCenter3dCol, int yNum)
		{
			List<List<Point3D>> collection = new List<List<Point3D>>();
			//两个标注的中心的距离
			double distaceOrdinateCenter = ordinatePointCenter3dCol[3].Y - ordinatePointCenter3dCol[0].Y;
			//等分距离
			double yDistance = distaceOrdinateCenter / (yNum + 1);
			Point3D point3dstart, point3dend;

			List<List<Point3D>> leftMarks = new List<List<Point3D>>();
			List<List<Point3D>> rightMarks = new List<List<Point3D>>();
			Point3D leftCenter = ordinatePointCenter3dCol[0];
			// Right marks step from the bottom-right centre (index 1), so left mark i and right
			// mark i share a Y.
			Point3D rightCenter = ordinatePointCenter3dCol[1];
			for (int i = 0; i < yNum; i++)
			{
				List<Point3D> leftMark = new List<Point3D>();
				point3dstart = new Point3D(leftCenter.X - ordinateWidth / 2, leftCenter.Y + yDistance, leftCenter.Z);
				point3dend = new Point3D(point3dstart.X + ordinateWidth, point3dstart.Y, point3dstart.Z);
				leftCenter = new Point3D((point3dstart.X + point3dend.X) / 2, point3dstart.Y, point3dstart.Z);
				leftMark.Add(point3dstart);
				leftMark.Add(point3dend);
				leftMarks.Add(leftMark);


				List<Point3D> rightMark = new List<Point3D>();
				point3dstart = new Point3D(rightCenter.X - ordinateWidth / 2, rightCenter.Y + yDistance, rightCenter.Z);
				point3dend = new Point3D(point3dstart.X + ordinateWidth, point3dstart.Y, point3dstart.Z);
				rightCenter = new Point3D((point3dstart.X + point3dend.X) / 2, point3dstart.Y, point3dstart.Z);
				rightMark.Add(point3dstart);
				rightMark.Add(point3dend);
				rightMarks.Add(rightMark);
			}

			// Left marks come first, then right marks, matching the i / i + Count/2 pairing used
			// elsewhere.
			foreach (List<Point3D> col in leftMarks)
			{
				collection.Add(col);
			}
			foreach (List<Point3D> col in rightMarks)
			{
				collection.Add(col);
			}
			return collection;
		}

		/// <summary>
		/// 移动X轴方向的标注的点集合
		/// </summary>
		/// <param name="xOrdinatePoint3DList"></param>
		/// <param name="xIndex"></param>
		/// <param name="moveSize"></param>
		/// <returns></returns>
		public List<List<Point3D>> MoveXOrdinatePoint(List<List<Point3D>> xOrdinatePoint3DList, List<int> xIndex, double moveSize)
		{
			// Only a single selected index moves anything. Any other count returns the caller's
			// list instance unchanged.
			int num = xOrdinatePoint3DList.Count;
			List<List<Point3D>> newxOrdinatePoint3DList = new List<List<Point3D>>();
			if (xIndex.Count == 1)
			{
				for (int i = 0; i < num; i++)
				{
					// Mark xIndex[0] is on the lower edge and moves up, and its partner xIndex[0]
					// + num/2 is on the upper edge and moves down, so both move inward. For
					// example, with 6 marks and index 1, marks 1 and 4 move.
					if (i == xIndex[0] || i == xIndex[0] + num / 2)
					{
						List<Point3D> point3dList;
						Point3D point3dStart;
						Point3D point3dEnd;
						if (i == xIndex[0])
						{
							point3dStart = new Point3D(xOrdinatePoint3DList[i][0].X, xOrdinatePoint3DList[i][0].Y + moveSize, xOrdinatePoint3DList[i][0].Z);
							point3dEnd = new Point3D(xOrdinatePoint3DList[i][1].X, xOrdinatePoint3DList[i][1].Y + moveSize, xOrdinatePoint3DList[i][1].Z);
						}
						else
						{
							point3dStart = new Point3D(xOrdinatePoint3DList[i][0].X, xOrdinatePoint3DList[i][0].Y - moveSize, xOrdinatePoint3DList[i][0].Z);
							point3dEnd = new Point3D(xOrdinatePoint3DList[i][1].X, xOrdinatePoint3DList[i][1].Y - moveSize, xOrdinatePoint3DList[i][1].Z);
						}

						point3dList = new List<Point3D>();
						point3dList.Add(point3dStart);
						point3dList.Add(point3dEnd);

						newxOrdinatePoint3DList.Add(point3dList);
					}
					else
					{
						// Unmoved marks are the same inner list objects as the input; only moved
						// marks get new lists.
						newxOrdinatePoint3DList.Add(xOrdinatePoint3DList[i]);
					}
				}
			}
			else
			{
				return xOrdinatePoint3DList;
			}

			return newxOrdinatePoint3DList;
		}

		/// <summary>
		///  移动Y轴方向的标注的点集合
		/// </summary>
		/// <param name="yOrdinatePoint3DList"></param>
		/// <param name="yIndex"></param>
		/// <param name="moveSize"></param>
		/// <returns></returns>
		public List<List<Point3D>> MoveYOrdinatePoint(List<List<Point3D>> yOrdinatePoint3DList, List<int> yIndex, double moveSize)
		{
		
			// Works like MoveXOrdinatePoint, but along X: the left mark moves right by moveSize
			// and its right-edge partner moves left. Any index count other than one returns the
			// input list.
			int num = yOrdinatePoint3DList.Count;
			List<List<Point3D>> newyOrdinatePoint3DList = new List<List<Point3D>>();
			if (yIndex.Count == 1)
			{
				for (int i = 0; i < num; i++)
				{
					if (i == yIndex[0] || i == yIndex[0] + num / 2)
					{
						List<Point3D> point3dList;
						Point3D point3dStart;
						Point3D point3dEnd;
						if (i == yIndex[0])
						{
							point3dStart = new Point3D(yOrdinatePoint3DList[i][0].X + moveSize, yOrdinatePoint3DList[i][0].Y, yOrdinatePoint3DList[i][0].Z);
							point3dEnd = new Point3D(yOrdinatePoint3DList[i][1].X + moveSize, yOrdinatePoint3DList[i][1].Y, yOrdinatePoint3DList[i][1].Z);
						}
						else
						{
							point3dStart = new Point3D(yOrdinatePoint3DList[i][0].X - moveSize, yOrdinatePoint3DList[i][0].Y, yOrdinatePoint3DList[i][0].Z);
							point3dEnd = new Point3D(yOrdinatePoint3DList[i][1].X - moveSize, yOrdinatePoint3DList[i][1].Y, yOrdinatePoint3DList[i][1].Z);
						}

						point3dList = new List<Point3D>();
						point3dList.Add(point3dStart);
						point3dList.Add(point3dEnd);
						newyOrdinatePoint3DList.Add(point3dList);
					}
					else
					{
						newyOrdinatePoint3DList.Add(yOrdinatePoint3DList[i]);
					}
				}
			}
			else
			{
				return yOrdinatePoint3DList;
			}

			return newyOrdinatePoint3DList;
		}
		#endregion

		#region ******长方形柱中间纵筋标记点的点集合********

		/// <summary>
		/// 长方形柱中间纵筋标记点的集合
		/// </summary>
		/// <param name="xOrdinateCenterPoint3DCol"></param>
		/// <param name="yOrdinateCenterPoint3DCol"></param>
		/// <param name="arrowdistance"></param>
		/// <param name="arrowLength"></param>
		/// <param name="stirrupReinWidth"></param>
		/// <param name="verticalReinWidth"></param>
		/// <param name="xIndex"></param>
		/// <param name="yIndex"></param>
		/// <param name="columnWidth"></param>
		/// <param name="columnHeight"></param>
		/// <returns></returns>
		public List<Point3D> GetStirrupPointCollection(List<Point3D> xOrdinateCenterPoint3DCol, List<Point3D> yOrdinateCenterPoint3DCol, double arrowdistance,
			double arrowLength, double stirrupReinWidth, double verticalReinWidth, int xIndex, int yIndex, double columnWidth, double columnHeight)
		{
			// With c = stirrupReinWidth/2 + verticalReinWidth, diagonal d = √(w² + h²) gives
			// stirruplong = c·d/w and stirrupwide = c·d/h. For example, w 300, h 400, c 25 give d
			// 500, stirruplong 41.67 and stirrupwide 31.25.
			List<Point3D> pointCol = new List<Point3D>();
			//判断箍箍筋上下加长也多出的距离   
			double stirruplong = Math.Sqrt(columnHeight * columnHeight + columnWidth * columnWidth) / columnWidth * (stirrupReinWidth / 2 + verticalReinWidth);
			double stirrupwide = Math.Sqrt(columnHeight * columnHeight + columnWidth * columnWidth) / columnHeight * (stirrupReinWidth / 2 + verticalReinWidth);
			int xNum = xOrdinateCenterPoint3DCol.Count;
			int yNum = yOrdinateCenterPoint3DCol.Count;

			// xIndex picks a lower-edge mark and xIndex + xNum/2 its upper partner; yIndex does
			// the same for the left and right edges.
			Point3D point3dXStart = xOrdinateCenterPoint3DCol[xIndex];
			Point3D point3dXEnd = xOrdinateCenterPoint3DCol[xIndex + xNum / 2];

			Point3D point3dYStart = yOrdinateCenterPoint3DCol[yIndex];
			Point3D point3dYEnd = yOrdinateCenterPoint3DCol[yIndex + yNum / 2];

			// These are the cosine and sine of the diagonal's angle (0.6 and 0.8 in the 300×400
			// example). The hook offset below is recomputed from the bar widths and equals
			// stirruplong.
			double xlineWidthPercent = columnWidth / Math.Sqrt(columnHeight * columnHeight + columnWidth * columnWidth);
			double yLineWidthPercent = columnHeight / Math.Sqrt(columnHeight * columnHeight + columnWidth * columnWidth);
			arrowdistance = (verticalReinWidth + stirrupReinWidth / 2) / xlineWidthPercent;


			// Top vertex is the upper mark raised by stirruplong; points 2 and 4 step from it down
			// the two diagonals, by (+25, −33.33) and (−25, −33.33) in the example, and points 3
			// and 5 drop straight down by arrowLength as hook ends.
			Point3D point3dStirrup1 = new Point3D(point3dXEnd.X, point3dXEnd.Y + stirruplong, point3dXEnd.Z);
			Point3D point3dStirrup2 = new Point3D(point3dStirrup1.X + arrowdistance * xlineWidthPercent, point3dStirrup1.Y - arrowdistance * yLineWidthPercent, point3dStirrup1.Z);
			Point3D point3dStirrup3 = new Point3D(point3dStirrup2.X, point3dStirrup2.Y - arrowLength, point3dStirrup2.Z);
			Point3D point3dStirrup4 = new Point3D(point3dStirrup1.X - arrowdistance * xlineWidthPercent, point3dStirrup1.Y - arrowdistance * yLineWidthPercent, point3dStirrup1.Z);
			Point3D point3dStirrup5 = new Point3D(point3dStirrup4.X, point3dStirrup4.Y - arrowLength, point3dStirrup4.Z);
			// Left and right vertices are the Y marks pushed outward by stirrupwide, and the
			// bottom vertex is the lower X mark dropped by stirruplong.
			Point3D point3dStirrup6 = new Point3D(point3dYStart.X - stirrupwide, point3dYStart.Y, point3dYStart.Z);
			Point3D point3dStirrup7 = new Point3D(point3dYEnd.X + stirrupwide, point3dYEnd.Y, point3dYEnd.Z);

			Point3D point3dStirrup8 = new Point3D(point3dXStart.X, point3dXStart.Y - stirruplong, point3dXStart.Z);

			// The polyline runs hook, top area, left, bottom, right, back over the top, and out
			// the other hook. Points 2, 1 and 4 appear twice so the closed diamond overlaps at the
			// top.
			pointCol.Add(point3dStirrup3);
			pointCol.Add(point3dStirrup2);
			pointCol.Add(point3dStirrup1);
			pointCol.Add(point3dStirrup4);
			pointCol.Add(point3dStirrup6);

			pointCol.Add(point3dStirrup8);

			pointCol.Add(point3dStirrup7);
			pointCol.Add(point3dStirrup2);
			pointCol.Add(point3dStirrup1);
			pointCol.Add(point3dStirrup4);
			pointCol.Add(point3dStirrup5);
			return pointCol;
		}

		/// <summary>
		///  获取一个柱所有的箍筋点坐标集合
		/// </summary>
		/// <param name="xOrdinateCenterPoint3DCol"></param>
		/// <param name="yOrdinateCenterPoint3DCol"></param>
		/// <param name="arrowLength"></param>
		/// <param name="stirrupReinWidth"></param>
		/// <param name="verticalReinWidth"></param>
		/// <param name="xIndex"></param>
		/// <param name="yIndex"></param>
		/// <param name="angle"></param>
		/// <returns></returns>
		public List<Point3D> GetStirrupPointCollection(List<Point3D> xOrdinateCenterPoint3DCol, List<Point3D> yOrdinateCenterPoint3DCol, double arrowLength,
			double stirrupReinWidth, double verticalReinWidth, List<int> xIndex, List<int> yIndex, double angle)
		{
			List<Point3D> pointCol = new List<Point3D>();
			// With c the bar offset, stirruplongX = c·tan(angle/2) and stirruplongY = c·tan((π/2 −
			// angle)/2). For example, at angle π/4 and c 25 both are about 10.36. Both index lists
			// need at least two entries.
			double collimate = verticalReinWidth + stirrupReinWidth / 2;
			double stirruplongX = collimate * Math.Tan(angle / 2);
			double stirruplongY = collimate * Math.Tan((Math.PI / 2 - angle) / 2);
			int xNum = xOrdinateCenterPoint3DCol.Count;
			int yNum = yOrdinateCenterPoint3DCol.Count;
			//确定箍箍筋的几个点
			Point3D point3dXStart = xOrdinateCenterPoint3DCol[xIndex[0]];
			Point3D point3dXEnd = xOrdinateCenterPoint3DCol[xIndex[1]];
			Point3D point3dXS = xOrdinateCenterPoint3DCol[xIndex[0] + xNum / 2];
			Point3D point3dXE = xOrdinateCenterPoint3DCol[xIndex[1] + xNum / 2];
			Point3D point3dYStart = yOrdinateCenterPoint3DCol[yIndex[0]];
			Point3D point3dYEnd = yOrdinateCenterPoint3DCol[yIndex[1]];
			Point3D point3dYS = yOrdinateCenterPoint3DCol[yIndex[0] + yNum / 2];
			Point3D point3dYE = yOrdinateCenterPoint3DCol[yIndex[1] + yNum / 2];
			// The hook corner sits at point 8, below lower mark xIndex[0]. Point 9 runs right
			// along the bottom by arrowdistance1 (about 27.07 in the π/4 example), point 11 runs
			// the same distance up-left along direction (−cos angle, sin angle), and points 10 and
			// 12 extend arrowLength at angle (π − angle)/2.
			double arrowdistance1 = stirruplongX + collimate * Math.Tan((Math.PI - angle) / 4);
			Point3D point3dStirrup8 = new Point3D(point3dXStart.X - stirruplongX, point3dXStart.Y - collimate, point3dXStart.Z);
			Point3D point3dStirrup9 = new Point3D(point3dStirrup8.X + arrowdistance1, point3dStirrup8.Y, point3dStirrup8.Z);
			Point3D point3dStirrup10 = new Point3D(point3dStirrup9.X + arrowLength * Math.Cos((Math.PI - angle) / 2), point3dStirrup9.Y + arrowLength * Math.Sin((Math.PI - angle) / 2), point3dStirrup9.Z);
			Point3D point3dStirrup11 = new Point3D(point3dStirrup8.X - (arrowdistance1) * Math.Cos(angle), point3dStirrup8.Y + (arrowdistance1) * Math.Sin(angle), point3dStirrup8.Z);
			Point3D point3dStirrup12 = new Point3D(point3dStirrup11.X + arrowLength * Math.Cos((Math.PI - angle) / 2), point3dStirrup11.Y + arrowLength * Math.Sin((Math.PI - angle) / 2), point3dStirrup11.Z);
			// The other seven vertices are the chosen marks pushed outward: bottom and top by c
			// vertically and stirruplongX sideways, left and right by c horizontally and
			// stirruplongY vertically.
			Point3D point3dStirrup13 = new Point3D(point3dXEnd.X + stirruplongX, point3dXEnd.Y - collimate, point3dXEnd.Z);
			Point3D point3dStirrup14 = new Point3D(point3dYS.X + collimate, point3dYS.Y - stirruplongY, point3dYS.Z);
			Point3D point3dStirrup15 = new Point3D(point3dYE.X + collimate, point3dYE.Y + stirruplongY, point3dYE.Z);
			Point3D point3dStirrup16 = new Point3D(point3dXE.X + stirruplongX, point3dXE.Y + collimate, point3dXE.Z);
			Point3D point3dStirrup17 = new Point3D(point3dXS.X - stirruplongX, point3dXS.Y + collimate, point3dXS.Z);
			Point3D point3dStirrup18 = new Point3D(point3dYEnd.X - collimate, point3dYEnd.Y + stirruplongY, point3dYEnd.Z);
			Point3D point3dStirrup19 = new Point3D(point3dYStart.X - collimate, point3dYStart.Y - stirruplongY, point3dYStart.Z);

			// Eight vertices go round the section starting and ending at point 8; 11, 8 and 9
			// repeat so the closed shape overlaps at that corner before the final hook.
			pointCol.Add(point3dStirrup12);
			pointCol.Add(point3dStirrup11);
			pointCol.Add(point3dStirrup8);
			pointCol.Add(point3dStirrup9);
			pointCol.Add(point3dStirrup13);
			pointCol.Add(point3dStirrup14);
			pointCol.Add(point3dStirrup15);
			pointCol.Add(point3dStirrup16);
			pointCol.Add(point3dStirrup17);
			pointCol.Add(point3dStirrup18);
			pointCol.Add(point3dStirrup19);

			pointCol.Add(point3dStirrup11);
			pointCol.Add(point3dStirrup8);
			pointCol.Add(point3dStirrup9);
			pointCol.Add(point3dStirrup10);
			return pointCol;
		}
		#endregion


		#region ******D形箍箍筋*****
		public List<Point3D> GetDHexagonStirrupPoint(List<Point3D> xOrdinateCenterPoint3DCol, List<Point3D> yOrdinateCenterPoint3DCol, double arrowLength,
			  double stirrupReinWidth, double verticalReinWidth, List<int> xIndex, List<int> yIndex, double angle)
		{
			List<Point3D> pointCol = new List<Point3D>();
			double collimate = verticalReinWidth + stirrupReinWidth / 2;
			// Here stirruplongX = c / cos(angle), and arrowdistance1 below takes the same value.
			// For example, angle π/3 and c 25 give 50. Only xIndex[0] is used, and yIndex needs at
			// least two entries.
			double stirruplongX = collimate / Math.Cos(angle);
			double stirruplongY = collimate * Math.Tan((Math.PI / 2 - angle) / 2);
			int xNum = xOrdinateCenterPoint3DCol.Count;
			int yNum = yOrdinateCenterPoint3DCol.Count;
			//确定箍箍筋的几个点
			Point3D point3dXStart = xOrdinateCenterPoint3DCol[xIndex[0]];
			Point3D point3dXS = xOrdinateCenterPoint3DCol[xIndex[0] + xNum / 2];
			Point3D point3dYStart = yOrdinateCenterPoint3DCol[yIndex[0]];
			Point3D point3dYEnd = yOrdinateCenterPoint3DCol[yIndex[1]];
			Point3D point3dYS = yOrdinateCenterPoint3DCol[yIndex[0] + yNum / 2];
			Point3D point3dYE = yOrdinateCenterPoint3DCol[yIndex[1] + yNum / 2];
			double arrowdistance1 = collimate / Math.Cos(angle);
			// The top vertex rises above the upper partner mark of xIndex[0]. Points 9 and 11 step
			// down-right and down-left from it at angle, and points 10 and 12 drop straight down
			// by arrowLength as hooks.
			Point3D point3dStirrup8 = new Point3D(point3dXS.X, point3dXS.Y + stirruplongX, point3dXS.Z);
			Point3D point3dStirrup9 = new Point3D(point3dStirrup8.X + arrowdistance1 * Math.Cos(angle), point3dStirrup8.Y - arrowdistance1 * Math.Sin(angle), point3dStirrup8.Z);
			Point3D point3dStirrup10 = new Point3D(point3dStirrup9.X, point3dStirrup9.Y - arrowLength, point3dStirrup9.Z);
			Point3D point3dStirrup11 = new Point3D(point3dStirrup8.X - arrowdistance1 * Math.Cos(angle), point3dStirrup8.Y - arrowdistance1 * Math.Sin(angle), point3dStirrup8.Z);
			Point3D point3dStirrup12 = new Point3D(point3dStirrup11.X, point3dStirrup11.Y - arrowLength, point3dStirrup11.Z);
			Point3D point3dStirrup13 = new Point3D(point3dXStart.X, point3dXStart.Y - stirruplongX, point3dXStart.Z);
			// Right-side vertices use the partner marks of both Y indices pushed right by c, and
			// left-side vertices use the marks themselves pushed left by c. Each is shifted
			// vertically by stirruplongY away from the middle.
			Point3D point3dStirrup14 = new Point3D(point3dYS.X + collimate, point3dYS.Y - stirruplongY, point3dYS.Z);
			Point3D point3dStirrup15 = new Point3D(point3dYE.X + collimate, point3dYE.Y + stirruplongY, point3dYE.Z);
			Point3D point3dStirrup17 = new Point3D(point3dYEnd.X - collimate, point3dYEnd.Y + stirruplongY, point3dYEnd.Z);
			Point3D point3dStirrup18 = new Point3D(point3dYStart.X - collimate, point3dYStart.Y - stirruplongY, point3dYStart.Z);

			// Six distinct vertices go top, right upper, right lower, bottom, left lower, left
			// upper, then back through 8 and 9 to the hook at 10.
			pointCol.Add(point3dStirrup12);
			pointCol.Add(point3dStirrup11);
			pointCol.Add(point3dStirrup8);
			pointCol.Add(point3dStirrup9);
			pointCol.Add(point3dStirrup15);
			pointCol.Add(point3dStirrup14);
			pointCol.Add(point3dStirrup13);
			pointCol.Add(point3dStirrup18);
			pointCol.Add(point3dStirrup17);

			pointCol.Add(point3dStirrup8);
			pointCol.Add(point3dStirrup9);
			pointCol.Add(point3dStirrup10);
			return pointCol;
		}


		/// <summary>
		///  获取H型箍筋的点的集合
		/// </summary>
		/// <param name="xOrdinateCenterPoint3DCol"></param>
		/// <param name="yOrdinateCenterPoint3DCol"></param>
		/// <param name="arrowLength"></param>
		/// <param name="stirrupReinWidth"></param>
		/// <param name="verticalReinWidth"></param>
		/// <param name="xIndex"></param>
		/// <param name="yIndex"></param>
		/// <param name="angle"></param>
		/// <returns></returns>
		public List<Point3D> GetHexagonStirrupPoint(List<Point3D> xOrdinateCenterPoint3DCol, List<Point3D> yOrdinateCenterPoint3DCol, double arrowLength,
			  double stirrupReinWidth, double verticalReinWidth, List<int> xIndex, List<int> yIndex, double angle)
		{
			List<Point3D> pointCol = new List<Point3D>();
			double collimate = verticalReinWidth + stirrupReinWidth / 2;
			// Here stirruplongY = c / sin(angle), and arrowdistance2 = c / cos(π/2 − angle)
			// reduces to the same value. For example, angle π/2 and c 25 give 25 for both. xIndex
			// needs two entries, and only yIndex[0] is used.
			double stirruplongX = collimate * Math.Tan(angle / 2);
			double stirruplongY = collimate / Math.Sin(angle);
			int xNum = xOrdinateCenterPoint3DCol.Count;
			int yNum = yOrdinateCenterPoint3DCol.Count;
			//确定箍箍筋的几个点
			Point3D point3dXStart = xOrdinateCenterPoint3DCol[xIndex[0]];
			Point3D point3dXEnd = xOrdinateCenterPoint3DCol[xIndex[1]];
			Point3D point3dYE = yOrdinateCenterPoint3DCol[yIndex[0] + yNum / 2];
			Point3D point3dXE = xOrdinateCenterPoint3DCol[xIndex[1] + xNum / 2];
			Point3D point3dXS = xOrdinateCenterPoint3DCol[xIndex[0] + xNum / 2];
			Point3D point3dYS = yOrdinateCenterPoint3DCol[yIndex[0]];
			double arrowdistance2 = (collimate / Math.Cos(Math.PI / 2 - angle));
			// The hook vertex is the left mark pushed left by stirruplongY. Points 10 and 12 step
			// right-down and right-up from it at angle, and points 11 and 13 run horizontally
			// right by arrowLength.
			Point3D point3dStirrup9 = new Point3D(point3dYS.X - stirruplongY, point3dYS.Y, point3dYS.Z);
			Point3D point3dStirrup10 = new Point3D(point3dStirrup9.X + arrowdistance2 * Math.Sin(Math.PI / 2 - angle), point3dStirrup9.Y - arrowdistance2 * Math.Cos(Math.PI / 2 - angle), point3dStirrup9.Z);
			Point3D point3dStirrup11 = new Point3D(point3dStirrup10.X + arrowLength, point3dStirrup10.Y, point3dStirrup10.Z);
			Point3D point3dStirrup12 = new Point3D(point3dStirrup9.X + arrowdistance2 * Math.Sin(Math.PI / 2 - angle), point3dStirrup9.Y + arrowdistance2 * Math.Cos(Math.PI / 2 - angle), point3dStirrup9.Z);
			Point3D point3dStirrup13 = new Point3D(point3dStirrup12.X + arrowLength, point3dStirrup12.Y, point3dStirrup12.Z);
			// Bottom vertices lie below both lower X marks and top vertices above their partners,
			// offset by c vertically and stirruplongX outward. The right vertex is the partner of
			// the left mark pushed right.
			Point3D point3dStirrup14 = new Point3D(point3dXStart.X - stirruplongX, point3dXStart.Y - collimate, point3dXStart.Z);
			Point3D point3dStirrup15 = new Point3D(point3dXEnd.X + stirruplongX, point3dXEnd.Y - collimate, point3dXEnd.Z);
			Point3D point3dStirrup16 = new Point3D(point3dYE.X + stirruplongY, point3dYE.Y, point3dYE.Z);
			Point3D point3dStirrup17 = new Point3D(point3dXE.X + stirruplongX, point3dXE.Y + collimate, point3dXE.Z);
			Point3D point3dStirrup18 = new Point3D(point3dXS.X - stirruplongX, point3dXS.Y + collimate, point3dXS.Z);
			// The hexagon runs hook, left, bottom-left, bottom-right, right, top-right, top-left,
			// back through the left vertex to the second hook.
			pointCol.Add(point3dStirrup13);
			pointCol.Add(point3dStirrup12);
			pointCol.Add(point3dStirrup9);
			pointCol.Add(point3dStirrup10);
			pointCol.Add(point3dStirrup14);
			pointCol.Add(point3dStirrup15);
			pointCol.Add(point3dStirrup16);
			pointCol.Add(point3dStirrup17);
			pointCol.Add(point3dStirrup18);

			pointCol.Add(point3dStirrup12);
			pointCol.Add(point3dStirrup9);
			pointCol.Add(point3dStirrup10);
			pointCol.Add(point3dStirrup11);
			return pointCol;
		}

		/// <summary>
		/// 多边形中间箍筋加标注的点集合
		/// </summary>
		/// <param name="xOrdinateCenterPoint3DCol"></param>
		/// <param name="yOrdinateCenterPoint3DCol"></param>
		/// <param name="stirrupReinWidth"></param>
		/// <param name="verticalReinWidth"></param>
		/// <param name="xIndex"></param>
		/// <param name="yIndex"></param>
		/// <param name="angle"></param>
		/// <returns></returns>
		public List<List<Point3D>> GetDrawHexagonRectangleCompoundStirrup(List<Point3D> xOrdinateCenterPoint3DCol, List<Point3D> yOrdinateCenterPoint3DCol,
			 double stirrupReinWidth, double verticalReinWidth, List<int> xIndex, List<int> yIndex, double angle)
		{
			List<List<Point3D>> pointCol = new List<List<Point3D>>();
			List<Point3D> xStirrupColStart = new List<Point3D>();
			List<Point3D> xStirrupColEnd = new List<Point3D>();
			List<Point3D> yStirrupColStart = new List<Point3D>();
			List<Point3D> yStirrupColEnd = new List<Point3D>();
			int xNum = xOrdinateCenterPoint3DCol.Count;
			int yNum = yOrdinateCenterPoint3DCol.Count;
			// Each selected leg becomes a start/end pair: start at the lower mark, end at its
			// upper partner. Y moves outward by t = c·tan(angle/2), and X by ±t depending on
			// position. For example, angle π/2 gives t = c.
			double collimate = verticalReinWidth + stirrupReinWidth / 2;
			//确定X坐标
			for (int i = 0; i < xIndex.Count; i++)
			{
				Point3D point3DstartX = new Point3D();
				Point3D point3DendX = new Point3D();
				// With an even count, even positions shift left and odd ones right, so each pair
				// of legs spreads outward.
				if (xIndex.Count % 2 == 0)
				{
					if (i % 2 == 0)
					{
						point3DstartX = new Point3D(xOrdinateCenterPoint3DCol[xIndex[i]].X - collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i]].Y - collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i]].Z);
						point3DendX = new Point3D(xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].X - collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].Y + collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].Z);
					}
					else
					{
						point3DstartX = new Point3D(xOrdinateCenterPoint3DCol[xIndex[i]].X + collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i]].Y - collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i]].Z);
						point3DendX = new Point3D(xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].X + collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].Y + collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].Z);
					}
				}
				else
				{
					// With an odd count the parity flips past the middle. For example, 5 legs
					// (Count/2 = 2) shift left, right, left, left, right, and 3 legs shift left,
					// right, right. The two conditions together cover every i, so each leg gets a
					// branch.
					if ((i % 2 == 0 && i <= xIndex.Count / 2) || (i % 2 != 0 && i > xIndex.Count / 2))
					{
						point3DstartX = new Point3D(xOrdinateCenterPoint3DCol[xIndex[i]].X - collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i]].Y - collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i]].Z);
						point3DendX = new Point3D(xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].X - collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].Y + collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].Z);
					}
					else if ((i % 2 != 0 && i <= xIndex.Count / 2) || (i % 2 == 0 && i > xIndex.Count / 2))
					{
						point3DstartX = new Point3D(xOrdinateCenterPoint3DCol[xIndex[i]].X + collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i]].Y - collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i]].Z);
						point3DendX = new Point3D(xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].X + collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].Y + collimate * Math.Tan(angle / 2), xOrdinateCenterPoint3DCol[xIndex[i] + xNum / 2].Z);
					}
				}
				xStirrupColStart.Add(point3DstartX);
				xStirrupColEnd.Add(point3DendX);
			}
			for (int i = 0; i < yIndex.Count; i++)
			{
				Point3D point3DstartY = new Point3D();
				Point3D point3DendY = new Point3D();
				// The Y legs follow the same pattern, using the complementary half-angle (PI -
				// angle)/2 for both offsets.
				if (yIndex.Count % 2 == 0)
				{
					if (i % 2 == 0)
					{
						// Y legs always push X outward: the left start moves left and the right
						// end moves right. Their Y shift follows the parity rule, down for even
						// positions and up for odd ones in the even case.
						point3DstartY = new Point3D(yOrdinateCenterPoint3DCol[yIndex[i]].X - collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i]].Y - collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i]].Z);
						point3DendY = new Point3D(yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].X + collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].Y - collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].Z);
					}
					else
					{
						point3DstartY = new Point3D(yOrdinateCenterPoint3DCol[yIndex[i]].X - collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i]].Y + collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i]].Z);
						point3DendY = new Point3D(yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].X + collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].Y + collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].Z);
					}
				}
				else
				{
					if ((i % 2 == 0 && i <= yIndex.Count / 2) || (i % 2 != 0 && i > yIndex.Count / 2))
					{
						point3DstartY = new Point3D(yOrdinateCenterPoint3DCol[yIndex[i]].X - collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i]].Y - collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i]].Z);
						point3DendY = new Point3D(yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].X + collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].Y - collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].Z);
					}
					else if ((i % 2 != 0 && i <= yIndex.Count / 2) || (i % 2 == 0 && i > yIndex.Count / 2))
					{
						point3DstartY = new Point3D(yOrdinateCenterPoint3DCol[yIndex[i]].X - collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i]].Y + collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i]].Z);
						point3DendY = new Point3D(yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].X + collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].Y + collimate * Math.Tan((Math.PI - angle) / 2), yOrdinateCenterPoint3DCol[yIndex[i] + yNum / 2].Z);
					}
				}
				yStirrupColStart.Add(point3DstartY);
				yStirrupColEnd.Add(point3DendY);
			}
			// The result holds four lists, X starts, X ends, Y starts and Y ends, each aligned by
			// leg position.
			pointCol.Add(xStirrupColStart);
			pointCol.Add(xStirrupColEnd);
			pointCol.Add(yStirrupColStart);
			pointCol.Add(yStirrupColEnd);
			return pointCol;
		}
		#endregion

		#region ******角部箍筋************
		/// <summary>
		/// Returns hook end, point on the X-axis leg, base corner, point on the leg at angle, and
		/// hook end. Both legs lie gap = c·(cot(angle/2) + tan(angle/4)) from the base, and both
		/// hooks point along the bisector angle/2. For example, angle π/2 and c 25 give gap ≈
		/// 35.36, legs at base + (35.36, 0) and base + (0, 35.36), and 45° hooks.
		/// </summary>
		public List<Point3D> GetArrowPointCol(Point3D basePoint, double arrowLength, double stirrupReinWidth, double verticalReinWidth, double angle)
		{
			List<Point3D> pointCol = new List<Point3D>();
			double collimat = verticalReinWidth + stirrupReinWidth / 2;
			Point3D point3dstart = new Point3D();
			Point3D point3dend = new Point3D();
			Point3D point3dstart1 = new Point3D();
			Point3D point3dstart2 = new Point3D();
			double gap = collimat * (1 / Math.Tan(angle / 2) + 1 / Math.Tan(Math.PI / 2 - angle / 4));
			point3dstart = new Point3D(basePoint.X + gap, basePoint.Y, basePoint.Z);
			point3dend = new Point3D(point3dstart.X + arrowLength * Math.Cos(angle / 2), point3dstart.Y + arrowLength * Math.Sin(angle / 2), point3dstart.Z);
			point3dstart1 = new Point3D(basePoint.X - gap * Math.Cos(Math.PI - angle), basePoint.Y + gap * Math.Sin(Math.PI - angle), basePoint.Z);
			point3dstart2 = new Point3D(point3dstart1.X + arrowLength * Math.Cos(angle / 2), point3dstart1.Y + arrowLength * Math.Sin(angle / 2), point3dstart1.Z);
			return new List<Point3D> { point3dend, point3dstart, basePoint, point3dstart1, point3dstart2 };
		}
		#endregion

		#region ******绘制截面*****
		/// <summary>
		/// 获取截面线型点的集合
		/// </summary>
		/// <param name="ptStart"></param>
		/// <param name="ptEnd"></param>
		/// <param name="lineWidth"></param>
		/// <param name="radius"></param>
		/// <param name="extLength"></param>
		/// <returns></returns>
		public List<Point2D> GetSingleReinforcement(Point2D ptStart, Point2D ptEnd, double lineWidth, double radius, double extLength)
		{
			// The offset is perpendicular to the bar's direction and sized radius + lineWidth/2,
			// so pt1/pt2 sit on either side of the start and pt3/pt4 on either side of the end.
			double dHalfExt = radius + lineWidth / 2;
			Vector2D vRadial = ptEnd - ptStart;
			Vector2D vNormRadial = vRadial.GetNormal();
			Vector2D vExt = vNormRadial.RotationVector(Math.PI / 2) * dHalfExt;

			Point2D pt1 = ptStart + vExt;
			Point2D pt2 = ptStart - vExt;
			Point2D pt3 = ptEnd + vExt;
			Point2D pt4 = ptEnd - vExt;

			// The two tails run inward along the bar from pt1 and pt3 by extLength. The output
			// goes tail, around the start end, along the far side, around the end, and out the
			// other tail.
			Point2D pt5 = pt1 + vNormRadial * extLength;
			Point2D pt6 = pt3 - vNormRadial * extLength;

			return new List<Point2D> { 	pt5, 	pt1, pt2, pt4, pt3, pt6	};
		}
		#endregion

		#region ******计算复合箍线*****
		/// <summary>
		/// 获取D形箍筋线的点坐标
		/// </summary>
		/// <param name="leftPoint"></param>
		/// <param name="rightPoint"></param>
		/// <param name="lowerPoint"></param>
		/// <param name="upperPoint"></param>
		/// <returns></returns>
		public List<Point3D> GetDHexagonStirrupPoint(List<Point3D> leftPoint, List<Point3D> rightPoint, List<Point3D> lowerPoint, List<Point3D> upperPoint)
		{
			List<Point3D> dHexagonStirrupPoints = new List<Point3D>();
			// Picks the top and bottom vertex about a third of the way along. For example, 6 upper
			// points give index 1 and 7 give index 2. The lower list must have at least thirdIndex + 1
			// points.
			int thirdIndex = upperPoint.Count % 3 == 0 ? (upperPoint.Count / 3 - 1) : (upperPoint.Count / 3);
			// The left and right vertices use the middle index, for example 2 for a count of 5 or
			// 4. The mirror index Count - 1 - middleIndex gives the second vertex on each side.
			int middleIndex = leftPoint.Count / 2;
			// Vertex order is bottom, two right points, top, two left points. Bottom and top use
			// the same thirdIndex, and rightPoint must also hold more than middleIndex points.
			dHexagonStirrupPoints.Add(lowerPoint[thirdIndex]);
			dHexagonStirrupPoints.Add(rightPoint[middleIndex]);
			dHexagonStirrupPoints.Add(rightPoint[rightPoint.Count - 1 - middleIndex]);
			dHexagonStirrupPoints.Add(upperPoint[thirdIndex]);
			dHexagonStirrupPoints.Add(leftPoint[leftPoint.Count - 1 - middleIndex]);
			dHexagonStirrupPoints.Add(leftPoint[middleIndex]);


			return dHexagonStirrupPoints;
		}

		/// <summary>
		/// 获取H形箍筋线的点坐标
		/// </summary>
		/// <param name="leftPoint"></param>
		/// <param name="rightPoint"></param>
		/// <param name="lowerPoint"></param>
		/// <param name="upperPoint"></param>
		/// <returns></returns>
		public List<Point3D> GetHexagonStirrupPoint(List<Point3D> leftPoint, List<Point3D> rightPoint, List<Point3D> lowerPoint, List<Point3D> upperPoint)
		{
			List<Point3D> hexagonStirruplPoints = new List<Point3D>();
			// With this rule, 4 upper points give index 1 and 9 give index 2.
			int thirdIndex = upperPoint.Count % 3 == 0 ? (upperPoint.Count / 3 - 1) : (upperPoint.Count / 3);
			int middleIndex = leftPoint.Count / 2;
			// Bottom and top each use a point at thirdIndex and its mirror. If every list runs in
			// increasing coordinate, as GetXOrdinate and GetYOrdinate produce, the order is
			// bottom-right, right, top-right, top-left, left, bottom-left.
			hexagonStirruplPoints.Add(lowerPoint[lowerPoint.Count - 1 - thirdIndex]);
			hexagonStirruplPoints.Add(rightPoint[middleIndex]);
			hexagonStirruplPoints.Add(upperPoint[upperPoint.Count - 1 - thirdIndex]);
			hexagonStirruplPoints.Add(upperPoint[thirdIndex]);
			hexagonStirruplPoints.Add(leftPoint[middleIndex]);
			hexagonStirruplPoints.Add(lowerPoint[thirdIndex]);

			return hexagonStirruplPoints;
		}

		/// <summary>
		/// 获取矩形箍筋的点集合
		/// </summary>
		/// <param name="stirrupPoint"></param>
		/// <param name="stirrupLineWidth"></param>
		/// <param name="ordinateLineWidth"></param>
		/// <returns></returns>
		public List<Point3D> GetNoramlStirrupPoint(List<Point3D> stirrupPoint, double stirrupLineWidth, double ordinateLineWidth)
		{
			// Expects six input points ordered bottom, right, right, top, left, left, as the list
			// overload of GetDHexagonStirrupPoint returns. Bottom and top move only vertically,
			// outward by ordinateLineWidth + √2·stirrupLineWidth; side points move outward by
			// ordinateLineWidth + stirrupLineWidth/2 and vertically by ordinateLineWidth −
			// stirrupLineWidth/2. For example, 20 and 10 move the bottom point down 34.14 and
			// point 1 right 25 and down 15.
			double gap = Math.Sqrt(2.0);
			return new List<Point3D> {
			 //点8
			 new Point3D(stirrupPoint[0].X , stirrupPoint[0].Y-ordinateLineWidth-gap*stirrupLineWidth ,stirrupPoint[0].Z ),
			  //点9
			 new Point3D(stirrupPoint[1].X+ordinateLineWidth+stirrupLineWidth/2 , stirrupPoint[1].Y-ordinateLineWidth+stirrupLineWidth/2 ,stirrupPoint[1].Z),
			  //点10
			 new Point3D(stirrupPoint[2].X+ordinateLineWidth+stirrupLineWidth/2 , stirrupPoint[2].Y+ordinateLineWidth-stirrupLineWidth/2 ,stirrupPoint[2].Z),
			  //点11
			 new Point3D(stirrupPoint[3].X , stirrupPoint[3].Y+ordinateLineWidth+gap*stirrupLineWidth ,stirrupPoint[3].Z ),
			 //点12
			 new Point3D(stirrupPoint[4].X-ordinateLineWidth-stirrupLineWidth/2 , stirrupPoint[4].Y+ordinateLineWidth-stirrupLineWidth/2 ,stirrupPoint[4].Z),
			  //点13
			 new Point3D(stirrupPoint[5].X-ordinateLineWidth-stirrupLineWidth/2 , stirrupPoint[5].Y-ordinateLineWidth+stirrupLineWidth/2 ,stirrupPoint[5].Z) };
		}
		/// <summary>
		///  拆分特殊连接图例的辅助类
		/// </summary>
		/// <param name="listPoint"></param>
		/// <returns></returns>
		public List<Point3D>[] GetSplitList(List<Point3D> listPoint)
		{
			// Splits the points into two halves of Count/2 each; with an odd count the last point
			// falls in neither half, for example 7 points give 0–2 and 3–5.
			List<Point3D>[] newListPoint = new List<Point3D>[2];
			int index = 0;
			for (int i = 0; i < newListPoint.Length; i++)
			{
				List<Point3D> newListArr = new List<Point3D>();
				for (; index < listPoint.Count / 2 * (i + 1); index++)
				{
					newListArr.Add(listPoint[index]);
				}
				newListPoint[i] = newListArr;
			}
			return newListPoint;
		}


		/// <summary>
		/// 获取移动特殊箍筋图例的移动尺寸
		/// </summary>
		/// <param name="stirrupLineWidth"></param>
		/// <param name="ordinateLineWidth"></param>
		/// <param name="angle"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public double GetMoveSize(double stirrupLineWidth, double ordinateLineWidth, double angle, List<int> index)
		{
			double moveSize = 0;
			double spaceSize = ordinateLineWidth + stirrupLineWidth;
			// Returns (ordinateLineWidth + stirrupLineWidth)·(1/cos(angle) − 1), which is zero at
			// angle 0. For example, widths 20 and 10 at π/3 give 30.
			moveSize = spaceSize * (1 / Math.Cos(angle) - 1);
			return moveSize;
		}
		#endregion

		#region ******计算坐标集合********
		/// <summary>
		/// 获取中间可配箍筋肢的索引集合
		/// </summary>
		/// <param name="xIndexLst"></param>
		/// <param name="yIndexLst"></param>
		public void GetIndex(int xCenterNum, int yCenterNum, int xIndexCount, int yIndexCount, out List<int> xIndexLst, out List<int> yIndexLst)
		{
			// Picks xIndexCount evenly spread positions among xCenterNum marks, working from the
			// outside in by mirrored pairs. For example, 5 marks with 2 picks give [1,3], 6 marks
			// with 1 pick give [2], and 7 marks with 3 picks give [1,5], then 3, sorted to
			// [1,3,5]. A zero count or zero marks gives an empty list.
			xIndexLst = new List<int>();
			yIndexLst = new List<int>();
			int x_iNum = xIndexCount;
			int y_iNum = yIndexCount;
			int lastXPick = -1;
			int xPick;
			int lastYPick = -1;
			int yPick;
			int xNum = xCenterNum;
			int yNum = yCenterNum;
			xIndexLst.Clear();
			yIndexLst.Clear();
			while (xIndexCount > 0 && xCenterNum > 0)
			{
				// The step is the remaining range split into count + 1 parts, rounded up, and is
				// added to the previous pick, so each new pick lands inside the range left by the
				// outer pair.
				if ((xCenterNum % (xIndexCount + 1)) == 0)
				{
					xPick = (xCenterNum / (xIndexCount + 1)) + lastXPick;
					xIndexLst.Add(xPick);
				}
				else
				{
					xPick = (xCenterNum / (xIndexCount + 1)) + 1 + lastXPick;
					xIndexLst.Add(xPick);
				}
				lastXPick = xPick;
				// The mirror is added only if it is a different index and the wanted count is not
				// yet reached, so a middle pick is not doubled.
				int mirrorPick = xNum - 1 - xPick;
				if (xPick != mirrorPick && xIndexLst.Count < x_iNum)
				{
					xIndexLst.Add(mirrorPick);
				}

				xIndexCount = xIndexCount - 2;
				// The new range is the number of marks strictly between the pick and its mirror.
				// For example, 7 marks with pick 1 leave 3 (indices 2 to 4).
				xCenterNum = xNum - ((xPick + 1) * 2);//避免计算误差，一定要算两边
			}
			if (xIndexLst.Count > x_iNum)
			{
				xIndexLst.Remove(xIndexLst.Count - 1);
			}
			// Picks come out outer pair first, so sorting puts them in ascending index order.
			xIndexLst.Sort();
			// Y picks follow the same steps as the X loop above, using the Y counts.
			while (yIndexCount > 0 && yCenterNum > 0)
			{
				if ((yCenterNum % (yIndexCount + 1)) == 0)
				{
					yPick = (yCenterNum / (yIndexCount + 1)) + lastYPick;
					yIndexLst.Add(yPick);
				}
				else
				{
					yPick = (yCenterNum / (yIndexCount + 1)) + 1 + lastYPick;
					yIndexLst.Add(yPick);
				}
				lastYPick = yPick;
				int mirrorPick = yNum - 1 - yPick;
				if (mirrorPick != yPick && yIndexLst.Count < y_iNum)
				{
					yIndexLst.Add(mirrorPick);
				}

				yIndexCount = yIndexCount - 2;
				yCenterNum = yNum - ((yPick + 1) * 2);//避免计算误差，一定要算两边
			}
			if (yIndexLst.Count > y_iNum)
			{
				yIndexLst.Remove(yIndexLst.Count - 1);
			}
			yIndexLst.Sort();
		}
		#endregion
		/// <summary>
		/// 获取角部的的那个箍筋的角度值
		/// </summary>
		/// <param name="columnWidth"></param>
		/// <param name="columnHeight"></param>
		/// <param name="globalScale"></param>
		/// <param name="conver"></param>
		/// <param name="xCenterNum"></param>
		/// <param name="yCenterNum"></param>
		/// <param name="xIndex"></param>
		/// <param name="yIndex"></param>
		/// <returns></returns>
		public double GetAngle(double columnWidth, double columnHeight, double globalScale, double conver, double xCenterNum, double yCenterNum, int xIndex, int yIndex)
		{
			// The span from the width goes into the variable named height and the span from the
			// height into wide, each with cover removed and scaled.
			double height = (columnWidth - 2 * conver) * globalScale;
			double wide = (columnHeight - 2 * conver) * globalScale;
			//计算
			double heightScale = wide / (yCenterNum + 1);
			double wideScale = height / (xCenterNum + 1);
			double angle = Math.Atan(((yIndex) + 1) * heightScale / (((xIndex) + 1) * (wideScale)));
			return angle;
		}
		/// <summary>
		/// 转化Point3D成Point2D
		/// </summary>
		/// <param name="point3dCol"></param>
		/// <returns></returns>
		public List<Point2D> ConvertPoint3DToPoint2D(List<Point3D> point3dCol)
		{
			List<Point2D> point2dCol = new List<Point2D>();
			for (int j = 0; j < point3dCol.Count; j++)
			{
				Point2D point2d;
				// Z is dropped; X and Y keep their order and count.
				point2d = new Point2D(point3dCol[j].X, point3dCol[j].Y);
				point2dCol.Add(point2d);
			}
			return point2dCol;
		}
		/// <summary>
		/// 将三维的坐标点二位列表转换成二维的坐标点二维列表
		/// </summary>
		/// <param name="listPoint"></param>
		/// <returns></returns>
		public List<List<Point2D>> ConverList3DToList2D(List<List<Point3D>> listPoint)
		{
			List<List<Point2D>> ListPoint2D = new List<List<Point2D>>();
			for (int i = 0; i < listPoint.Count; i++)
			{
				List<Point2D> point2ds = new List<Point2D>();
				for (int j = 0; j < listPoint[i].Count; j++)
				{
					Point2D point2d;
					// Each inner list is converted the same way, keeping the nesting and order.
					point2d = new Point2D(listPoint[i][j].X, listPoint[i][j].Y);
					point2ds.Add(point2d);
				}
				ListPoint2D.Add(point2ds);
			}
			return ListPoint2D;
		}
	}
}
