/*
 * Computes the 2D drawing coordinates of a circular reinforced column section around a stored
 * center point. These cover the outer border, the stirrup ring, longitudinal bars spaced evenly on
 * an inner circle, leader and arrow marks, and straight cross stirrups between pairs of bars.
 * Every method reads the center from ColumnCenterPoint and otherwise works only on its arguments,
 * so the calls share no other state. Bar positions come back as an array of two-point horizontal
 * segments, one per bar. GetCenterPoint reduces those to bar centers, GetIndexList picks which bar
 * pairs each cross stirrup joins, GetStirrupCenterPtCol turns those pairs into end points, and
 * GetSingleReinforcement expands one pair into a stirrup outline.
 */
using System;
using System.Collections.Generic;
using ZenbeZa.GModel.Geometry;

namespace Prilelia.Velo.BimDataModel
{
    public class BimDrawCircleHelper
    {
        /// <summary>
        /// 当前圆圆心点
        /// </summary>
        private Point3D _columnCenterPoint;

        /// <summary> X方向最右侧的长方形序号 </summary>
        private Int32 _xUpperRightIndex;

        #region 属性
        /// <summary>
        /// 默认构造方法
        /// </summary>
        public BimDrawCircleHelper() { }
        
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="centerPoint">圆圆心点</param>
        public BimDrawCircleHelper(Point3D centerPoint) { this._columnCenterPoint = centerPoint; }

        /// <summary> X方向最右侧的长方形序号 </summary>
        public int XUpperRightIndex { get => _xUpperRightIndex; set => _xUpperRightIndex = value; }

        /// <summary>
        /// Every coordinate method offsets from this point, so it must be assigned, here or through
        /// the one-argument constructor, before any of them is called; only its X and Y reach the
        /// returned 2D points.
        /// </summary>
        public Point3D ColumnCenterPoint { get => _columnCenterPoint; set => _columnCenterPoint = value; }

        #endregion
        /// <summary>
        /// 获取BIM柱配筋图纸中圆形边框的坐标
        /// </summary>
        /// <param name="circleRadius">柱半径</param>
        /// <returns>圆形边框的坐标</returns>
        public List<Point2D> GetCircleBorderPoint(double circleRadius)
        {
            // The two ends of the horizontal diameter, right then left; e.g. center (0,0) and
            // radius 500 give (500,0) and (-500,0).
            return new List<Point2D>()
            {
                new Point2D(_columnCenterPoint.X + circleRadius, _columnCenterPoint.Y),
                new Point2D(_columnCenterPoint.X - circleRadius, _columnCenterPoint.Y)
            };
        }

        /// <summary>
        /// 获取BIM柱配筋图纸中，圆形内侧箍筋的坐标
        /// </summary>
        /// <param name="stirrupLineWidth">箍筋线半宽</param>
        /// <param name="thickness">环形半径</param>
        /// <param name="circleRadius">柱外半径</param>
        /// <returns>箍筋的圆心坐标的集合</returns>
        public List<Point2D> GetInnerStirrupPoint(double stirrupLineWidth, double thickness, double circleRadius)
        {
            // The ring's centerline sits inside the cover thickness by half the line width; e.g.
            // radius 500, thickness 30 and width 10 give x = ±465 about the center, right point
            // first.
            return new List<Point2D>()
            {
                new Point2D(_columnCenterPoint.X + circleRadius - thickness - stirrupLineWidth / 2, _columnCenterPoint.Y),
                new Point2D(_columnCenterPoint.X - circleRadius + thickness + stirrupLineWidth / 2, _columnCenterPoint.Y)
            };
        }

        /// <summary>
        /// 获取BIM柱配筋图纸中，圆形纵筋的坐标
        /// </summary>
        /// <param name="ordinateLineWidth">纵筋线半长</param>
        /// <param name="circleRadius">柱外半径</param>
        /// <param name="thickness">环形厚度</param>
        /// <param name="ordinateAmout">纵筋个数</param>
        /// <param name="stirrupLineWidth">箍筋线半宽</param>
        /// <returns>纵筋的圆心二维数组坐标</returns>
        public List<Point2D>[] GetOrdinatePoint(double ordinateLineWidth, double circleRadius, double thickness, int ordinateAmout, double stirrupLineWidth)
        {
            List<Point2D>[] ordinatePoint = new List<Point2D>[ordinateAmout];
            // Bar centers lie on this inner circle, inside the outer radius by the cover, the
            // stirrup width and one bar width; e.g. 500 - 30 - 10 - 20 = 440.
            double newRadius = circleRadius - thickness - stirrupLineWidth - ordinateLineWidth;
            Point3D pt = new Point3D(_columnCenterPoint.X, _columnCenterPoint.Y - ordinateLineWidth / 2 - circleRadius, _columnCenterPoint.Z);
            // For positive sizes pt lies straight below the center, so after normalizing the start
            // direction is (0,-1) and bar 0 sits at the bottom of the inner circle.
            Vector3D vec = pt - _columnCenterPoint;
            for (int i = 0; i < ordinateAmout; i++)
            {
                List<Point2D> eachOrdinatePoint = new List<Point2D>();
                // Bar i is turned 2π/n·i from the start direction, so n bars are evenly spaced,
                // e.g. every 30° for n = 12; a zero count returns an empty array and a negative
                // one throws when the array is created.
                Point3D newPt = _columnCenterPoint + vec.GetNormal().RotationVector(Math.PI * 2 / ordinateAmout * i) * newRadius;
                // Each bar is stored as a horizontal segment of length ordinateLineWidth centred
                // on its position, left end first, which is the shape GetCenterPoint reads back.
                eachOrdinatePoint.Add(new Point2D(newPt.X - ordinateLineWidth / 2, newPt.Y));
                eachOrdinatePoint.Add(new Point2D(newPt.X + ordinateLineWidth / 2, newPt.Y));
                ordinatePoint[i] = eachOrdinatePoint;
            }
            return ordinatePoint;
        }

        /// <summary>
        /// 获取BIM柱配筋图纸中箭头引线坐标
        /// </summary>
        /// <param name="ordinateLineWidth">纵筋线半长</param>
        /// <param name="circleRadius">柱外半径</param>
        /// <param name="thickness">环形半径</param>
        /// <param name="stirrupLineWidth">箍筋半宽</param>
        /// <returns>箭头引线坐标的二维数组坐标</returns> 
        public List<Point2D> GetArrowOrdinatePoint(double ordinateLineWidth, double circleRadius, double thickness, double stirrupLineWidth)
        {
            Point2D pt = new Point2D(_columnCenterPoint.X, _columnCenterPoint.Y);
            List<Point2D> ordinatePoint = new List<Point2D>();
            // The same inner bar circle as GetOrdinatePoint, so the leader points land on bar
            // positions rather than on the outer border.
            double newRadius = circleRadius - thickness - stirrupLineWidth - ordinateLineWidth;
            Point2D pt1 = new Point2D(_columnCenterPoint.X, _columnCenterPoint.Y - ordinateLineWidth / 2 - circleRadius);
            Vector2D vec = pt1 - pt;
            // The two points are turned π/4 and 7π/4 from straight down, mirror images across the
            // vertical through the center on its lower half; the 7π/4 point is added first.
            Point2D newPt = pt + vec.GetNormal().RotationVector(Math.PI / 4) * newRadius;
            Point2D newPt1 = pt + vec.GetNormal().RotationVector(Math.PI / 4 * 7) * newRadius;
            ordinatePoint.Add(newPt1);
            ordinatePoint.Add(newPt);
            return ordinatePoint;
        }

        /// <summary>
        /// 获取BIM柱配筋图纸中箭头坐标
        /// </summary>
        /// <param name="ordinateLineWidth">纵筋线半长</param>
        /// <param name="stirrupLineWidth">箍筋线半宽</param>
        /// <param name="arrowLength">箭头线半长</param>
        /// <param name="arrowDistance">箭头间距</param>
        /// <param name="ordinatePoint">纵筋坐标</param>
        /// <returns>箭头的二维坐标</returns>
        public List<Point2D>[] GetArrowPoint(double ordinateLineWidth, double stirrupLineWidth, double arrowLength, double arrowDistance, List<Point2D> ordinatePoint)
        {
            // Only the first two input points are used, so ordinatePoint needs at least two
            // entries or indexing throws; the array is sized to the full count, and entries from
            // index 2 on stay null.
            List<Point2D>[] arrowPoint = new List<Point2D>[ordinatePoint.Count];
            List<Point2D> eachArrowPoint = new List<Point2D>();

            // First mark: a diagonal through point 0 reaching d/2 each way, from lower-left
            // arrowPt to upper-right arrowStartPt, followed by a horizontal run of arrowLength
            // toward +X.
            Point2D arrowPt = new Point2D(ordinatePoint[0].X - arrowDistance / 2, ordinatePoint[0].Y - arrowDistance / 2);
            Point2D arrowStartPt = new Point2D(ordinatePoint[0].X + arrowDistance / 2, ordinatePoint[0].Y + arrowDistance / 2);
            Point2D arrowMidPt = new Point2D(arrowStartPt.X + arrowLength, arrowStartPt.Y);
            Point2D arrowEndPt = new Point2D(arrowMidPt.X + arrowLength, arrowMidPt.Y);
            Vector2D arrowVector = arrowEndPt - arrowMidPt;
            // The barb end is arrowLength from arrowMidPt along +X turned by π/6; arrowEndPt only
            // fixes that direction. E.g. point (0,0), distance 10 and length 20 give arrowPt
            // (-5,-5), start (5,5), mid (25,5) and a barb end at x ≈ 42.3, 10 off in Y.
            Point2D arrowEndN = arrowMidPt + arrowVector.GetNormal().RotationVector(Math.PI / 6) * arrowLength;
            eachArrowPoint.Add(arrowEndN);
            eachArrowPoint.Add(arrowStartPt);
            eachArrowPoint.Add(arrowPt);
            arrowPoint[0] = eachArrowPoint;

            List<Point2D> eachArrowPoint1 = new List<Point2D>();
            // The second mark mirrors the first: its diagonal runs lower-right to upper-left
            // through point 1, its run goes toward -X, and its barb turns by -π/6. It is listed in
            // reverse of the first list's order, ending at the barb.
            eachArrowPoint1.Add(new Point2D(ordinatePoint[1].X + arrowDistance / 2, ordinatePoint[1].Y - arrowDistance / 2));
            eachArrowPoint1.Add(new Point2D(ordinatePoint[1].X - arrowDistance / 2, ordinatePoint[1].Y + arrowDistance / 2));
            Point2D arrowMidPt1 = new Point2D(eachArrowPoint1[1].X - arrowLength, eachArrowPoint1[1].Y);
            Point2D arrowEndPt1 = new Point2D(arrowMidPt1.X - arrowLength, arrowMidPt1.Y);
            Vector2D arrowVector1 = arrowEndPt1 - arrowMidPt1;
            Point2D arrowEndN1 = arrowMidPt1 + arrowVector1.GetNormal().RotationVector(-Math.PI / 6) * arrowLength;
            eachArrowPoint1.Add(arrowEndN1);
            arrowPoint[1] = eachArrowPoint1;
            return arrowPoint;
        }

        /// <summary>
        /// 获取BIM柱配筋图纸中，四排及以上的圆形纵筋坐标
        /// </summary>
        /// <param name="ordinateLineWidth">纵筋线半长</param>
        /// <param name="circleRadius">柱外半径</param>
        /// <param name="thickness">环形厚度</param>
        /// <param name="ordinateAmout">纵筋个数</param>
        /// <param name="stirrupLineWidth">箍筋线半宽</param>
        /// <returns>纵筋的圆心二维数组坐标</returns>
        public List<Point2D>[] GetQuadRangleOrdinatePoint(double ordinateLineWidth, double circleRadius, double thickness, int ordinateAmout, double stirrupLineWidth)
        {
            List<Point2D>[] ordinatePoint = new List<Point2D>[ordinateAmout];
            Vector3D vec;
            double newRadius = circleRadius - thickness - stirrupLineWidth - ordinateLineWidth;
            Point3D pt = new Point3D(_columnCenterPoint.X, _columnCenterPoint.Y - ordinateLineWidth / 2 - circleRadius, _columnCenterPoint.Z);
            Vector3D vec1 = pt - _columnCenterPoint;
            // Sets the direction the last bar lands on. Multiples of 4, and counts where n/8 is
            // even, use straight down; vec1 also normalizes to (0,-1). Other counts shift by half
            // a step. Integer division and C#'s signed % decide the middle test: n = 10 gives 0
            // and a shift of π/10 = 18°, while n = 6 gives -1 and n = 18 gives 1, both unshifted.
            if (ordinateAmout % 4 == 0)
            {
                vec = new Vector3D(0, -1, 0);
            }
            else if ((ordinateAmout / 8 - 1) % 2 == 0)
            {
                // Only nPt's direction matters, since the loop normalizes vec.
                Point3D nPt = _columnCenterPoint + vec1.GetNormal().RotationVector(Math.PI / ordinateAmout) * newRadius;
                vec = nPt - _columnCenterPoint;
            }
            else
            {
                vec = vec1;
            }

            for (int i = 0; i < ordinateAmout; i++)
            {
                List<Point2D> eachOrdinatePoint = new List<Point2D>();
                // Using i + 1 puts bar 0 one step past the start direction and the last bar
                // exactly on it; e.g. n = 4 pointing down puts bar 0 a quarter turn away and bar 3
                // at the bottom.
                Point3D newPt = _columnCenterPoint + vec.GetNormal().RotationVector(Math.PI * 2 / ordinateAmout * (i + 1)) * newRadius;
                eachOrdinatePoint.Add(new Point2D(newPt.X - ordinateLineWidth / 2, newPt.Y));
                eachOrdinatePoint.Add(new Point2D(newPt.X + ordinateLineWidth / 2, newPt.Y));
                ordinatePoint[i] = eachOrdinatePoint;
            }
            return ordinatePoint;
        }

        /// <summary>
        /// 获取BIM柱配筋图纸中纵筋两端的二维坐标列表
        /// </summary>
        /// <param name="point">纵筋两端的坐标</param>
        /// <returns>纵筋两端的中心点坐标</returns>
        public List<Point2D> GetCenterPoint(List<Point2D>[] point)
        {
            List<Point2D> ordinateCenterPtCol = new List<Point2D>();
            for (int i = 0; i < point.Length; i++)
            {
                // Y is taken from the first end, which matches segments whose ends share Y; every
                // entry needs at least two points.
                ordinateCenterPtCol.Add(new Point2D((point[i][0].X + point[i][1].X) / 2, point[i][0].Y));
            }
            return ordinateCenterPtCol;
        }

        /// <summary>
        /// 获取任意箍筋的纵筋的序号
        /// </summary>
        /// <param name="ordinateNum">纵筋数</param>
        /// <param name="stirrupNum">箍筋数</param>
        /// <param name="isX">是否为X方向</param>
        /// <returns>首尾纵筋的序号列表</returns>
        public List<int[]> GetIndexList(int ordinateNum, int stirrupNum, bool isX)
        {
            List<int[]> listIndex = new List<int[]>();
            // Non-positive counts return an empty list before any modulo by ordinateNum runs.
            if (ordinateNum <= 0 || stirrupNum <= 0)
            {
                return listIndex;
            }
            // Pairs start from the last bar; for the other direction the start moves on by a
            // quarter of the bars, e.g. n = 12 gives 11 for X and (11 + 3) % 12 = 2 otherwise.
            int ordinateIndexStart = ordinateNum - 1;
            if (!isX)
            {
                ordinateIndexStart = (ordinateIndexStart + ordinateNum / 4) % ordinateNum;
            }
            // Each further stirrup steps sideways by this many bars, half the bars split among the
            // stirrups. When stirrupNum exceeds n/2 - 1 it is 0, and the paired stirrups repeat
            // the start pair.
            int midOrdinateNum = (ordinateNum / 2 - 1) / stirrupNum;
            int ordinateIndexMid = (ordinateIndexStart + ordinateNum / 2) % ordinateNum;

            // End stays unreduced: each second index is (end - first) mod n, so every pair sums to
            // start + mid mod n, and with evenly spaced bars every chord is parallel to the
            // start-to-mid chord.
            int ordinateIndexEnd = ordinateIndexStart + ordinateIndexMid;
            int ordinateIndexAdd = (ordinateIndexStart + midOrdinateNum) % ordinateNum;
            int ordinateIndexSub = (ordinateIndexStart - midOrdinateNum + ordinateNum) % ordinateNum;
            while (stirrupNum > 0)
            {
                int ordinateIndexEndProcess = 0;
                // An odd count emits the start-to-mid chord once, leaving an even count. Each even
                // pass then emits one chord stepped forward and one stepped back, moving both
                // cursors outward. Trace n = 12, 3 stirrups, X: start 11, mid 5, step 1 gives
                // [11,5], [0,4], [10,6].
                if (stirrupNum % 2 != 0)
                {
                    int[] indexArray = new int[2];
                    ordinateIndexEndProcess = (ordinateIndexEnd - ordinateIndexStart + ordinateNum) % ordinateNum;
                    indexArray[0] = ordinateIndexStart;
                    indexArray[1] = ordinateIndexEndProcess;
                    listIndex.Add(indexArray);
                    stirrupNum--;
                }
                else
                {
                    int[] indexArrayAdd = new int[2];
                    int[] indexArraySub = new int[2];
                    ordinateIndexEndProcess = (ordinateIndexEnd - ordinateIndexAdd + ordinateNum) % ordinateNum;
                    indexArrayAdd[0] = ordinateIndexAdd;
                    indexArrayAdd[1] = ordinateIndexEndProcess;
                    listIndex.Add(indexArrayAdd);
                    stirrupNum--;
                    ordinateIndexAdd = (ordinateIndexAdd + midOrdinateNum) % ordinateNum;
                    ordinateIndexEndProcess = (ordinateIndexEnd - ordinateIndexSub + ordinateNum) % ordinateNum;
                    indexArraySub[0] = ordinateIndexSub;
                    indexArraySub[1] = ordinateIndexEndProcess;
                    listIndex.Add(indexArraySub);
                    stirrupNum--;
                    ordinateIndexSub = (ordinateIndexSub - midOrdinateNum + ordinateNum) % ordinateNum;
                }
            }
            return listIndex;
        }

        /// <summary>
        /// 获取箍筋中心线两端点的坐标
        /// </summary>
        /// <param name="ordinateCenterPtCol">纵筋圆心坐标</param>
        /// <param name="indexList">带有首尾纵筋序号的列表</param>
        /// <returns>箍筋中心线两端点的二维数组坐标</returns>
        public List<Point2D>[] GetStirrupCenterPtCol(List<Point2D> ordinateCenterPtCol, List<int[]> indexList)
        {
            // Each index pair becomes the two bar centres it names; indices must lie within
            // ordinateCenterPtCol or the lookup throws.
            int stirrupCount = indexList.Count;
            List<Point2D>[] stirrupCenterPtCol = new List<Point2D>[stirrupCount];
            for (int i = 0; i < stirrupCount; i++)
            {
                List<Point2D> eachCenterPt = new List<Point2D>();
                Point2D pt = ordinateCenterPtCol[indexList[i][0]];
                Point2D pt1 = ordinateCenterPtCol[indexList[i][1]];
                eachCenterPt.Add(pt);
                eachCenterPt.Add(pt1);
                stirrupCenterPtCol[i] = eachCenterPt;
            }
            return stirrupCenterPtCol;
        }
        /// <summary>
        /// 获取单箍筋的坐标
        /// </summary>
        /// <param name="startPt">箍筋起点坐标</param>
        /// <param name="endPt">箍筋终点坐标</param>
        /// <param name="ordinateLineWidth">纵筋线半长</param>
        /// <param name="stirrupLineWidth">箍筋线半宽</param>
        /// <param name="arrowLength">箭头线半长</param>
        /// <returns>箍筋的坐标</returns>
        public List<Point2D> GetSingleReinforcement(Point2D startPt, Point2D endPt, double ordinateLineWidth, double stirrupLineWidth, double arrowLength)
        {
            // The stirrup runs beside the bars, offset from the line through their centres by half
            // a bar plus half a stirrup line.
            double dis = ordinateLineWidth / 2 + stirrupLineWidth / 2;
            Vector2D vector = endPt - startPt;
            Vector2D n = vector.GetNormal();
            // The unit direction turned a quarter turn, so sPt/ePt lie on one side of the centre
            // line and sPt1/ePt1 on the other.
            Vector2D sideOffset = n.RotationVector(Math.PI / 2) * dis;
            Point2D sPt = startPt + sideOffset;
            Point2D sPt1 = startPt - sideOffset;
            Point2D ePt = endPt + sideOffset;
            Point2D ePt1 = endPt - sideOffset;
            Point2D ap = sPt + n * arrowLength;
            Point2D ap1 = ePt - n * arrowLength;
            // The polyline starts at a tail arrowLength along the first side, returns to the
            // start, crosses over, runs to the end, crosses back and stops arrowLength short. E.g.
            // (0,0) to (100,0), bar 20, stirrup 4, arrow 15: offset 12, x = 15, 0, 0, 100, 100,
            // 85.
            return new List<Point2D>() { ap, sPt, sPt1, ePt1, ePt, ap1 };
        }
    }
}
