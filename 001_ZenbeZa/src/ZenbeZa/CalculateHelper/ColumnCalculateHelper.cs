/*
 * Computes reinforcement layouts for circular and rectangular column sections: the outer hoop,
 * inner ties and longitudinal bar centres, returned as output records that carry bar grade and
 * diameter. The geometry comes from two static helper instances whose ColumnCenterPoint is set at
 * the start of each computation, so that state is shared across all calls. In the rectangular
 * path, the corner bar centres form the outer hoop. Side bars are then laid along x and y, their
 * indices are grouped into ties, and the groups are turned into tie polylines. The circular path
 * follows the same outline around a circle.
 */
using System.Collections.Generic;

using Prilelia.Velo.BimDataModel;
using ZenbeZa.GModel.Geometry;

namespace ZenbeZa.CalculateHelper
{
    public class ColumnCalculateHelper
    {
        /// <summary>
        /// Shared by every static method in the class; each computation resets its
        /// ColumnCenterPoint, so a value set by one call stays in place until the next call
        /// replaces it.
        /// </summary>
        private static BimDrawRectangleHelper _recHelper = new BimDrawRectangleHelper();
        private static BimDrawCircleHelper _circleHelper = new BimDrawCircleHelper();

        #region 圆柱---计算函数(返回值为输出的结果)

        /// <summary>
        /// 计算circle列柱上的所有配筋点
        /// </summary>
        /// <param name="radiu">半径</param>
        /// <param name="cover">保护层</param>
        /// <param name="stirruptWidth">箍筋宽度</param>
        /// <param name="ordinateWidth">纵向钢筋宽度</param>
        /// <param name="longitudeBarNumber">纵筋个数</param>
        /// <param name="stirBarNumber">箍筋个数</param>
        /// <param name="ordinatePtList">输出的列柱上配筋点数据</param>
        /// <param name="stirruptPtList">输出箍筋数据</param>
        public static void GetCircleReinInfo(out List<OutPutOrdinateInfo> ordinatePtList, out List<OutPutStirruptInfo> stirruptPtList, double radiu, int cover, int stirruptWidth, int ordinateWidth, int longitudeBarNumber, int stirBarNumber)
        {
            ordinatePtList = new List<OutPutOrdinateInfo>();
            stirruptPtList = new List<OutPutStirruptInfo>();
            Point3D centerPoint = new Point3D();

            OutPutStirruptInfo outPutStirrupInfo = null;
            StirrupBar stirrupBar = new StirrupBar();
            // The outer circular hoop goes first in stirruptPtList, and it carries a real radius
            // from GetCircleBaseColumnPoints.
            GetCircleBaseColumnPoints(centerPoint, radiu, cover, stirruptWidth, ordinateWidth, stirrupBar, out outPutStirrupInfo);

            stirruptPtList.Add(outPutStirrupInfo);

            int ordinateNum = longitudeBarNumber;
            // Bar outlines placed around the circle are reduced to their centre points. The
            // two-argument ConvertPointType then gives every bar the same grade and Diameter.
            List<Point2D>[] ordinateCenterPointCol = _circleHelper.GetQuadRangleOrdinatePoint(ordinateWidth, radiu, cover, ordinateNum, stirruptWidth);
            List<Point2D> ordinatePt = _circleHelper.GetCenterPoint(ordinateCenterPointCol);
            LongitudeBar circleOrdinate = new LongitudeBar();
            ordinatePtList = ConvertPointType(ordinatePt, circleOrdinate);

            int xStirruptNum = stirBarNumber;
            int yStirruptNum = stirBarNumber;
            // One stirBarNumber drives both directions, and the value passed is that number minus
            // 2, e.g. 4 becomes 2. The boolean selects x (true) or y (false).
            List<int[]> indexXList = _circleHelper.GetIndexList(ordinateNum, xStirruptNum - 2, true);
            List<int[]> indexYList = _circleHelper.GetIndexList(ordinateNum, yStirruptNum - 2, false);

            List<Point2D>[] xStirrupCenterPts = _circleHelper.GetStirrupCenterPtCol(ordinatePt, indexXList);
            List<Point2D>[] yStirrupCenterPts = _circleHelper.GetStirrupCenterPtCol(ordinatePt, indexYList);

            List<List<Point3D>> ptList = ConvertPointType(xStirrupCenterPts);
            // Inner ties get double.MinValue as their radius, unlike the outer hoop, which keeps
            // its computed radius.
            stirruptPtList.AddRange(ConvertPointType(ptList, double.MinValue, stirrupBar));

            ptList = ConvertPointType(yStirrupCenterPts);
            stirruptPtList.AddRange(ConvertPointType(ptList, double.MinValue, stirrupBar));
        }

        /// <summary>
        /// Lifts each 2D point group to a 3D list with Z = 0. It returns one output list per input
        /// group, in the same order.
        /// </summary>
        public static List<List<Point3D>> ConvertPointType(List<Point2D>[] stirrupPoint)
        {
            List<List<Point3D>> pt2DList = new List<List<Point3D>>();
            foreach (List<Point2D> ptCol in stirrupPoint)
            {
                pt2DList.Add(ConvertPointType(ptCol));
            }
            return pt2DList;
        }

        /// <summary>
        /// 计算circle基础上的点数据
        /// </summary>
        /// <param name="centerPoint">中心点</param>
        /// <param name="radiu">半径</param>
        /// <param name="cover">保护层</param>
        /// <param name="stirruptWidth">箍筋宽度</param>
        /// <param name="ordinateWidth">普通钢筋宽度</param>
        /// <param name="stirrupBar">箍筋信息</param>
        /// <param name="outStirrupt">输出数据</param>
        public static void GetCircleBaseColumnPoints(Point3D centerPoint, double radiu, int cover, int stirruptWidth, int ordinateWidth, StirrupBar stirrupBar, out OutPutStirruptInfo outStirrupt)
        {
            outStirrupt = new OutPutStirruptInfo();
            // Set on the shared helper before its point queries run, so the hoop is placed around
            // this centre.
            _circleHelper.ColumnCenterPoint = centerPoint;

            List<Point2D> pt2DList = _circleHelper.GetInnerStirrupPoint(stirruptWidth, cover, radiu);
            List<Point3D> pt3DList = ConvertPointType(pt2DList);

            #region 返回数据内容
            // The hoop centreline radius is the column radius minus the cover minus half the hoop
            // bar width, e.g. 400 - 30 - 10/2.0 = 365. Dividing by 2.0 keeps an odd width such as
            // 9 from truncating to 4.
            double stirrupRadiu = radiu - cover - stirruptWidth / 2.0;
            outStirrupt = GetOutPutStirruptInfo(pt3DList, stirrupRadiu, stirrupBar);
            #endregion
        }

        /// <summary>
        /// Z is always 0, so every result lies in the section plane.
        /// </summary>
        public static List<Point3D> ConvertPointType(List<Point2D> ptCol)
        {
            List<Point3D> pt3DList = new List<Point3D>();
            foreach (Point2D pt2D in ptCol)
            {
                pt3DList.Add(new Point3D(pt2D.X, pt2D.Y, 0));
            }
            return pt3DList;
        }

        /// <summary>
        /// 计算rec列柱上所有配筋点
        /// </summary>
        /// <param name="columnCenterPoint">中心点</param>
        /// <param name="conver">保护层</param>
        /// <param name="width">矩形宽</param>
        /// <param name="height">矩形高</param>
        /// <param name="stirrupWidth">箍筋宽度</param>
        /// <param name="ordinateWidth">纵筋宽度</param>
        /// <param name="angleCenterPoint">角点纵筋中心点输出结果</param>
        public static void GetRecBaseColumnPoints(Point3D columnCenterPoint, double conver, int width, int height,
            double stirrupWidth, double ordinateWidth, out List<Point3D> angleCenterPoint)
        {
            List<Point3D> angleQuadius = new List<Point3D>();
            angleCenterPoint = new List<Point3D>();
            // The helper's centre, its four corners from width and height, and their 2D copy are
            // set in this order, before the hoop corner points are requested.
            _recHelper.ColumnCenterPoint = columnCenterPoint;
            _recHelper.SetColumnFourPoint(width, height);
            _recHelper.ConvertPoint3DToPoint2D(_recHelper.ColumnFourPoint);

            angleQuadius = _recHelper.GetInnerStirrupPoint(stirrupWidth, conver);

            // Corner bar outlines are derived from the hoop corners and bar widths. Their centres
            // are what this method returns.
            List<List<Point3D>> xyOrdinatePointCol = _recHelper.GetOrdinate(stirrupWidth, ordinateWidth, angleQuadius);
            angleCenterPoint = _recHelper.GetOrdinateCenterPoint3DCol(xyOrdinatePointCol);
        }


        /// <summary>
        /// 转换点类型
        /// </summary>
        public static Point3D ConvertPointType(Point3D point3d)
        {
            // Builds a fresh Point3D from X, Y and Z for each output record.
            return new Point3D(point3d.X, point3d.Y, point3d.Z);
        }

        /// <summary>
        /// 将计算获取的点集合装换为输入输出的数据类型
        /// </summary>
        public static List<OutPutOrdinateInfo> ConvertPointType(List<Point3D> centerOrdinate, LongitudeBar longitudeBar, bool isCorner)
        {
            List<OutPutOrdinateInfo> ordinateCol = new List<OutPutOrdinateInfo>();
            // Corner bars all take Diameter; Number and Diameter2 are ignored in this branch.
            if (isCorner)//处理四个角点
            {
                for (int i = 0; i < centerOrdinate.Count; i++)
                {
                    OutPutOrdinateInfo angleOrdinateInfo = new OutPutOrdinateInfo();
                    angleOrdinateInfo.Pt = ConvertPointType(centerOrdinate[i]);
                    angleOrdinateInfo.BarInfo = new BarInfo(longitudeBar.BarGrade, longitudeBar.Diameter);
                    ordinateCol.Add(angleOrdinateInfo);
                }
                return ordinateCol;
            }


            #region 处理x,y方向上的纵筋
            int count = 0;
            // The list is read as two halves, and element i is paired with element i + Count/2.
            // The first longitudeBar.Number pairs use Diameter and later pairs use Diameter2. For
            // example, with Count 8 and Number 2, pairs (0,4) and (1,5) get Diameter, while (2,6)
            // and (3,7) get Diameter2. Output is interleaved as 0,4,1,5,2,6,3,7. With an odd Count
            // the last element is not emitted.
            for (int i = 0; i < centerOrdinate.Count / 2; i++)
            {
                OutPutOrdinateInfo ordinate1 = new OutPutOrdinateInfo();
                OutPutOrdinateInfo ordinate2 = new OutPutOrdinateInfo();
                ordinate1.Pt = ConvertPointType(centerOrdinate[i]);
                count++;
                ordinate2.Pt = ConvertPointType(centerOrdinate[i + centerOrdinate.Count / 2]);
                if (longitudeBar.Number >= count)
                {
                    ordinate1.BarInfo = new BarInfo(longitudeBar.BarGrade, longitudeBar.Diameter);
                    ordinate2.BarInfo = new BarInfo(longitudeBar.BarGrade, longitudeBar.Diameter);
                }
                else
                {
                    ordinate1.BarInfo = new BarInfo(longitudeBar.BarGrade, longitudeBar.Diameter2);
                    ordinate2.BarInfo = new BarInfo(longitudeBar.BarGrade, longitudeBar.Diameter2);
                }
                ordinateCol.Add(ordinate1);
                ordinateCol.Add(ordinate2);
            }
            #endregion
            return ordinateCol;
        }

        /// <summary>
        /// 获取箍筋点的索引列表
        /// </summary>
        /// <param name="xIndex">x方向上纵筋箍筋点的索引</param>
        /// <param name="yIndex">y方向上的纵筋箍筋点的索引</param>
        /// <param name="xIndexList">转换后的x方向上的索引列表</param>
        /// <param name="yIndexList">转换后的y方向上的索引列表</param>
        public static void GetRecStirruptPtIndexList(List<int> xIndex, List<int> yIndex, out List<List<int>> xIndexList, out List<List<int>> yIndexList)
        {
            xIndexList = new List<List<int>>();
            yIndexList = new List<List<int>>();
            xIndexList = GetRecStirruptPtIndexList(xIndex);
            yIndexList = GetRecStirruptPtIndexList(yIndex);
        }

        /// <summary>
        /// Groups side-bar indices into ties of two, except that an odd count leaves one
        /// single-index tie near the middle. Even counts pair up in sequence, e.g. 4 gives
        /// [[0,1],[2,3]], and 0 gives an empty list.
        /// </summary>
        public static List<List<int>> GetRecStirruptPtIndexList(List<int> indexList)
        {
            List<List<int>> outIndexList = new List<List<int>>();
            int c = indexList.Count;
            if (c % 2 == 0)
            {
                for (int i = 0; i < c; i += 2)
                {
                    List<int> tempIndex = new List<int>();
                    tempIndex.Add(indexList[i]);
                    tempIndex.Add(indexList[i + 1]);
                    outIndexList.Add(tempIndex);
                }
            }
            else
            {
                for (int i = 0; i < c; )
                {
                    List<int> tempIndex = new List<int>();
                    // Pairs advance i by 2 from 0, so the single tie has to fall on an even i. For
                    // c = 5, c/2 = 2 is even, giving [[0,1],[2],[3,4]]. For c = 7, c/2 = 3 is odd,
                    // so c/2+1 = 4 is used, giving [[0,1],[2,3],[4],[5,6]]. For c = 3 the result
                    // is [[0,1],[2]], and for c = 1 it is [[0]].
                    if ((c - 1) / 2 % 2 == 1 && i ==  c / 2 + 1 || (c - 1) / 2 % 2 == 0 && i == c / 2)
                    {                        
                        tempIndex.Add(indexList[i]);
                        outIndexList.Add(tempIndex);
                        i++;
                    }
                    else
                    {
                        tempIndex.Add(indexList[i]);
                        tempIndex.Add(indexList[i + 1]);
                        outIndexList.Add(tempIndex);
                        i += 2;
                    }
                }
            }
            return outIndexList;
        }

        /// <summary>
        /// 计算柱内钢筋信息
        /// </summary>
        public static void GetRecReinInfo(out List<OutPutOrdinateInfo> ordinatePtList, out List<OutPutStirruptInfo> stirruptPtList,
            Point3D centerPt, int cover, int width, int height, int stirruptWidth, int ordinateWidth,
            int stirBarXNum, int xVertNum, int yVertNum, int bHoopNum, int hHoopNum,
            LongitudeBar longitudeBarX, LongitudeBar longitudeBarY, LongitudeBar longitudeBarCorner)
        {
            ordinatePtList = new List<OutPutOrdinateInfo>();
            stirruptPtList = new List<OutPutStirruptInfo>();

            List<Point3D> angleCenterPoint;
            GetRecBaseColumnPoints(centerPt, cover, width, height, stirruptWidth, ordinateWidth, out angleCenterPoint);

            StirrupBar stirrupBar = new StirrupBar();
            // The outer hoop is built from the four corner bar centres and sits at index 0 of
            // stirruptPtList; the rotation below reads it from that position.
            stirruptPtList.Add(GetOutPutStirruptInfo(angleCenterPoint, double.MinValue, stirrupBar));

            int xOrdinateNum = xVertNum;//沿x方向纵筋数量
            int yOrdinateNum = yVertNum;//沿y方向纵筋数量
            List<List<Point3D>> xOrdinatePtCol = _recHelper.GetXOrdinate(ordinateWidth, angleCenterPoint, xOrdinateNum);
            List<List<Point3D>> yOrdinatePtCol = _recHelper.GetYOrdinate(ordinateWidth, angleCenterPoint, yOrdinateNum);

            List<Point3D> xCenterPtList = _recHelper.GetOrdinateCenterPoint3DCol(xOrdinatePtCol);
            List<Point3D> yCenterPtList = _recHelper.GetOrdinateCenterPoint3DCol(yOrdinatePtCol);
            // Output order is corner bars, then x-side bars, then y-side bars.
            ordinatePtList.AddRange(ConvertPointType(angleCenterPoint, longitudeBarCorner, true));
            ordinatePtList.AddRange(ConvertPointType(xCenterPtList, longitudeBarX, false));
            ordinatePtList.AddRange(ConvertPointType(yCenterPtList, longitudeBarY, false));


            int xStirruptNum = bHoopNum;
            int yStirruptNum = hHoopNum;

            List<int> xIndex = new List<int>();
            List<int> yIndex = new List<int>();
            // Produces indices into xCenterPtList and yCenterPtList that GetRecStirruptPtList uses
            // as tie corners, based on the bar counts and hoop counts per direction.
            _recHelper.GetIndex(xOrdinateNum, yOrdinateNum, xStirruptNum, yStirruptNum, out xIndex, out yIndex);

            List<List<int>> xIndexList = null;
            List<List<int>> yIndexList = null;
            GetRecStirruptPtIndexList(xIndex, yIndex, out xIndexList, out yIndexList);

            List<List<Point3D>> xHoopPtList = GetRecStirruptPtList(xIndexList, xCenterPtList, true);
            List<List<Point3D>> yHoopPtList = GetRecStirruptPtList(yIndexList, yCenterPtList, false);

            // Rotates the list read from the outer hoop's PtList by two, moving the first point to
            // the end twice, so [A,B,C,D] becomes [C,D,A,B]. The corner bar records above were
            // already produced from the unrotated order.
            List<Point3D> outerHoopPts = stirruptPtList[0].PtList;
            outerHoopPts.Add(outerHoopPts[0]);
            outerHoopPts.RemoveAt(0);
            outerHoopPts.Add(outerHoopPts[0]);
            outerHoopPts.RemoveAt(0);

            stirruptPtList.AddRange(ConvertPointType(xHoopPtList, double.MinValue, stirrupBar));
            stirruptPtList.AddRange(ConvertPointType(yHoopPtList, double.MinValue, stirrupBar));
        }

        /// <summary>
        /// 转换点的数据类型
        /// </summary>
        public static List<OutPutStirruptInfo> ConvertPointType(List<List<Point3D>> stirruptPtList, double radius, StirrupBar stirruptBar)
        {
            List<OutPutStirruptInfo> outStirruptList = new List<OutPutStirruptInfo>();
            foreach (List<Point3D> stirruptPt3D in stirruptPtList)
            {
                outStirruptList.Add(GetOutPutStirruptInfo(stirruptPt3D, radius, stirruptBar));
            }
            return outStirruptList;
        }

        /// <summary>
        /// Every bar gets Diameter; unlike the three-argument overload, this one does not consult
        /// Number or Diameter2.
        /// </summary>
        public static List<OutPutOrdinateInfo> ConvertPointType(List<Point2D> centerPtCol, LongitudeBar longitudeBar)
        {
            List<OutPutOrdinateInfo> outOrdinate = new List<OutPutOrdinateInfo>();
            for (int i = 0; i < centerPtCol.Count; i++)
            {
                OutPutOrdinateInfo pt3DInfo = new OutPutOrdinateInfo();
                pt3DInfo.Pt = new Point3D(centerPtCol[i].X, centerPtCol[i].Y, 0);
                pt3DInfo.BarInfo = new BarInfo(longitudeBar.BarGrade, longitudeBar.Diameter);
                outOrdinate.Add(pt3DInfo);
            }
            return outOrdinate;
        }

        /// <summary>
        /// ptCol holds two facing rows: index k faces index k + Count/2, the same halving that
        /// ConvertPointType uses when it pairs bars.
        /// </summary>
        public static List<List<Point3D>> GetRecStirruptPtList(List<List<int>> indexList, List<Point3D> ptCol, bool xOry)
        {
            List<List<Point3D>> ptList = new List<List<Point3D>>();
            int num = ptCol.Count / 2;
            // Ties with tieIndex at or above (indexList.Count + 1) / 2 are rotated. For example,
            // with 5 ties the count is 3, so ties 3 and 4 are rotated.
            int count = (indexList.Count + 1) / 2;
            int tieIndex = 0; 
            foreach (List<int> index in indexList)
            {
                List<Point3D> curT = new List<Point3D>();
                // A single index gives a two-point straight tie across the section, between a bar
                // and the bar facing it. These ties are never rotated, but they still advance
                // tieIndex.
                if (index.Count == 1)
                {
                    curT.Add(ptCol[index[0]]);
                    curT.Add(ptCol[index[0] + num]);
                }
                if (index.Count == 2)
                {
                    // With indices a and b and opposite points a' and b', x ties list a, b, b',
                    // a', while y ties list a, a', b', b. The two directions visit the same four
                    // corners in opposite rotational order.
                    if (xOry)
                    {
                        curT.Add(ptCol[index[0]]);
                        curT.Add(ptCol[index[1]]);
                        curT.Add(ptCol[index[1] + num]);
                        curT.Add(ptCol[index[0] + num]);
                    }
                    else
                    {
                        curT.Add(ptCol[index[0]]);
                        curT.Add(ptCol[index[0] + num]);
                        curT.Add(ptCol[index[1] + num]);
                        curT.Add(ptCol[index[1]]);
                    }
                    if (tieIndex >= count)
                    {
                        // Moves the start of the tie by two points, so [P0,P1,P2,P3] becomes
                        // [P2,P3,P0,P1], matching the shift applied to the outer hoop.
                        curT.Add(curT[0]);
                        curT.RemoveAt(0);
                        curT.Add(curT[0]);
                        curT.RemoveAt(0);
                    }
                }
                ptList.Add(curT);
                tieIndex++;
            }
            return ptList;
        }

        /// <summary>
        /// 将一般的数据信息转化为箍筋的样式
        /// </summary>
        public static OutPutStirruptInfo GetOutPutStirruptInfo(List<Point3D> stirruptPtList, double stirruptRadiu, StirrupBar stirrupBar)
        {
            // Stores the given list as PtList and builds a new BarInfo from the StirrupBar's grade
            // and diameter.
            return new OutPutStirruptInfo()
            {
                PtList = stirruptPtList,
                Radius = stirruptRadiu,
                BarInfo = new BarInfo(stirrupBar.BarGrade, stirrupBar.Diameter)
            };
        }
        #endregion
    }
}
