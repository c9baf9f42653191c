/*
 * Stores the reinforcement layout of one wall column as point lists for longitudinal bars and for
 * stirrups in a main set, an X set and an H set, and derives bar areas, counts and stirrup lengths
 * from those lists. Setting StirrupBarSpace or StirrupBarSpaceX recomputes both stirrup lengths at
 * once, so the point lists and the stirrup and longitudinal diameters must be filled first.
 * Stirrup lengths come from expanding each point set into segments, dropping segments covered by
 * others, and summing the lengths with a fixed per-segment adjustment. GetlongitudeBarPoint
 * separately offsets a column outline by the cover and splits its edges where they cross.
 */
using System;
using System.Collections.Generic;
using Prilelia.Velo.BimGeometryModel;
using ZenbeZa.GModel;
using ZenbeZa.GModel.Geometry;
using ZenbeZa;

namespace Prilelia.Velo.BimDataModel
{
    /// <summary>
    /// The point lists are created once and exposed through getters only. Callers add points to the
    /// returned lists in place, and every derived property reads them at call time.
    /// </summary>
    public class WallColumnReinbarDesign
    {
        #region 属性: 获取或设置 IsUseHorrizontalAsStirrup

        /// <summary>
        /// 获取一个值，该值表示是否使用横向钢筋作为箍筋
        /// </summary>
        public bool IsUseHorrizontalAsStirrup
        {
            get
            {
                // True as soon as the H list holds any stirrup, whatever its points;
                // StirrupBarDwgSpace branches on it.
                return _stirrupBarPointsH.Count > 0;
            }
        }

        #endregion

        #region 属性: 获取或设置 IsReplaceStirrupWithH

        /// <summary>
        /// Read only by the spacing getters below; it changes no stored points or lengths.
        /// </summary>
        private bool _isReplaceStirrupWithH;

        /// <summary>
        /// 获取或设置一个值，该值表示是否使用横向钢筋替换箍筋
        /// </summary>
        public bool IsReplaceStirrupWithH
        {
            get { return _isReplaceStirrupWithH; }
            set { _isReplaceStirrupWithH = value; }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarDiameterH

        private int _stirrupBarDiameterH;
        /// <summary>
        /// 获取或设置横向箍筋直径
        /// </summary>
        public int StirrupBarDiameterH
        {
            get { return _stirrupBarDiameterH; }
            set { _stirrupBarDiameterH = value; }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarLength

        /// <summary>
        /// Overwritten by UpdateStirrupBarLength whenever either spacing is set, so a value
        /// assigned here lasts only until the next spacing change.
        /// </summary>
        private double _stirrupBarLength;
        /// <summary>
        /// 获取或设置箍筋的长度
        /// </summary>
        public double StirrupBarLength
        {
            get { return _stirrupBarLength; }
            set { _stirrupBarLength = value; }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarLengthX

        /// <summary>
        /// Holds the X set's length after UpdateStirrupBarLength. When the two spacings are equal,
        /// it counts only X segments that no main-set segment already contains or equals.
        /// </summary>
        private double _stirrupBarLengthX;

        /// <summary>
        /// 获取或设置箍筋长度
        /// </summary>
        public double StirrupBarLengthX
        {
            get { return _stirrupBarLengthX; }
            set { _stirrupBarLengthX = value; }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarClass

        private ReinBarGrade _stirrupBarClass = ReinBarGrade.HPB300;
        /// <summary>
        /// 获取或设置箍筋钢筋等级
        /// </summary>
        public ReinBarGrade StirrupBarClass
        {
            get { return _stirrupBarClass; }
            set { _stirrupBarClass = value; }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarClassX

        private ReinBarGrade _stirrupBarClassX = ReinBarGrade.HPB300;
        /// <summary>
        /// 获取或设置箍筋钢筋等级
        /// </summary>
        public ReinBarGrade StirrupBarClassX
        {
            get { return _stirrupBarClassX; }
            set { _stirrupBarClassX = value; }
        }

        #endregion

        #region 属性: 获取或设置 LongitudeBarClass

        private ReinBarGrade _longitudeBarClass = ReinBarGrade.HRB400;
        /// <summary>
        /// 获取或设置墙柱纵筋钢筋等级
        /// </summary>
        public ReinBarGrade LongitudeBarClass
        {
            get { return _longitudeBarClass; }
            set { _longitudeBarClass = value; }
        }

        #endregion

        #region 属性: 获取或设置 LongitudeBarClassX

        private ReinBarGrade _longitudeBarClassX = ReinBarGrade.HRB400;
        /// <summary>
        /// 获取或设置墙柱纵筋钢筋等级
        /// </summary>
        public ReinBarGrade LongitudeBarClassX
        {
            get { return _longitudeBarClassX; }
            set { _longitudeBarClassX = value; }
        }

        #endregion

        #region 属性: 获取或设置 TotalLongitudeBarArea

        /// <summary>
        /// 获取纵向钢筋总面积
        /// </summary>
        public double TotalLongitudeBarArea
        {
            get
            {
                // Sum of both directions' areas; each term is recomputed from the current list
                // counts and diameters on every read.
                return LongitudeBarArea + LongitudeBarAreaX;
            }
        }

        #endregion

        #region 属性: 获取或设置 LongitudeBarArea

        /// <summary>
        /// 获取纵筋面积
        /// </summary>
        public double LongitudeBarArea
        {
            // Bar count times the area of one round bar, π/4·d². For example, 8 bars of diameter
            // 20 give 8 × 314.16 ≈ 2513.3. An empty list gives 0.
            get { return _wallColumnLongitudeBarPoint.Count * Math.PI / 4 * Math.Pow(_longitudeBarDiameter, 2); }
        }

        #endregion

        #region 属性: 获取或设置 LongitudeBarAreaX

        /// <summary>
        /// 获取纵筋面积
        /// </summary>
        public double LongitudeBarAreaX
        {
            // Same formula for the X list with LongitudeBarDiameterX; for example, 4 bars of
            // diameter 16 give 4 × 201.06 ≈ 804.2.
            get { return _wallColumnLongitudeBarPointX.Count * Math.PI / 4 * Math.Pow(_longitudeBarDiameterX, 2); }
        }
        #endregion

        #region 属性: 获取或设置 WallColumnLongitudebarMaxSpace

        private int _wallColumnLongitudebarMaxSpace = 200;
        /// <summary>
        /// 获取或设置墙柱内的纵筋的间距的最大值X
        /// </summary>
        public int WallColumnLongitudebarMaxSpace
        {
            get { return _wallColumnLongitudebarMaxSpace; }
            set { _wallColumnLongitudebarMaxSpace = value; }
        }

        #endregion

        #region 属性: 获取或设置 CoreArea

        private double _coreArea;
        /// <summary>
        /// 获取或设置墙身核心区域的面积
        /// </summary>
        public double CoreArea
        {
            get { return _coreArea; }
            set { _coreArea = value; }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarSpace

        /// <summary>
        /// Starts at 0 while StirrupBarSpaceX starts at 200, so until the two are set equal,
        /// UpdateStirrupBarLength takes its separate-directions branch.
        /// </summary>
        private int _stirrupBarSpace;
        /// <summary>
        /// 获取或设置箍筋的间距
        /// </summary>
        public int StirrupBarSpace
        {
            get { return _stirrupBarSpace; }
            set
            {
                _stirrupBarSpace = value;
                // Recomputes both stirrup lengths from the current point lists and diameters.
                // Editing the lists afterwards leaves the stored lengths stale until a spacing is
                // set again.
                UpdateStirrupBarLength();
            }
        }

        /// <summary>
        /// 获取箍筋实际间距
        /// </summary>
        public int StirrupBarRealSpace
        {
            get 
            {
                if (!IsUseHorrizontalAsStirrup || _isReplaceStirrupWithH)//如果不是横向的情况
                {
                    
                 return _stirrupBarSpace;
                }
                else//如果是横向的情况
                {
                    //与箍筋间距相等
                    return _stirrupBarSpace;
                }
            
        }
        }

        /// <summary>
        ///  请参考b2实际输出的箍筋间距
        /// </summary>
        public int StirrupBarDwgSpace
        {
            get
            {
                // Doubles the spacing only while the H list has stirrups and they are not marked
                // as replacing the stirrups. For example, 100 becomes 200 then, and stays 100
                // otherwise.
                if (IsUseHorrizontalAsStirrup && !IsReplaceStirrupWithH)
                {
                    return _stirrupBarSpace * 2;
                }
                else
                {
                    return _stirrupBarSpace;
                }
            }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarSpaceX

        private int _stirrupBarSpaceX = 200;
        /// <summary>
        /// 获取或设置箍筋的间距水平向
        /// </summary>
        public int StirrupBarSpaceX
        {
            get { return _stirrupBarSpaceX; }
            set
            {
                _stirrupBarSpaceX = value;
                // Triggers the same recomputation as StirrupBarSpace. Setting both spacings runs
                // it twice, and only the last run's lengths remain.
                UpdateStirrupBarLength();
            }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarDiameter

        private int _stirrupBarDiameter;
        /// <summary>
        /// 获取或设置箍筋直径
        /// </summary>
        public int StirrupBarDiameter
        {
            get { return _stirrupBarDiameter; }
            set { _stirrupBarDiameter = value; }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarDiameterX

        private int _stirrupBarDiameterX;
        /// <summary>
        /// 获取或设置箍筋直径
        /// </summary>
        public int StirrupBarDiameterX
        {
            get { return _stirrupBarDiameterX; }
            set { _stirrupBarDiameterX = value; }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarPoints

        /// <summary>
        /// Each inner list is one stirrup: two points form a single open segment, and any other
        /// count forms a closed outline, as GetStirrupBarLine expands them.
        /// </summary>
        private List<List<Point3D>> _stirrupBarPoints = new List<List<Point3D>>();
        /// <summary>
        /// 获取墙柱中箍筋集的点集
        /// </summary>
        public List<List<Point3D>> StirrupBarPoints
        {
            get { return _stirrupBarPoints; }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarPointsX

        private List<List<Point3D>> _stirrupBarPointsX = new List<List<Point3D>>();
        /// <summary>
        /// 获取墙柱中箍筋集的点集
        /// </summary>
        public List<List<Point3D>> StirrupBarPointsX
        {
            get { return _stirrupBarPointsX; }
        }

        #endregion

        #region 属性: 获取或设置 StirrupBarPointsH

        /// <summary>
        /// Holds the H stirrups; its contents affect IsUseHorrizontalAsStirrup and the spacing
        /// getters, never the computed lengths.
        /// </summary>
        private List<List<Point3D>> _stirrupBarPointsH = new List<List<Point3D>>();
        /// <summary>
        /// 获取墙柱中箍筋集的点集
        /// </summary>
        public List<List<Point3D>> StirrupBarPointsH
        {
            get { return _stirrupBarPointsH; }
        }

        #endregion

        #region 属性: 获取或设置 LongitudeBarDiameter

        private int _longitudeBarDiameter;
        /// <summary>
        /// 获取或设置纵筋的直径
        /// </summary>
        public int LongitudeBarDiameter
        {
            get { return _longitudeBarDiameter; }
            set { _longitudeBarDiameter = value; }
        }

        #endregion

        #region 属性: 获取或设置 LongitudeBarDiameterX

        private int _longitudeBarDiameterX;
        /// <summary>
        /// 获取或设置纵筋的直径
        /// </summary>
        public int LongitudeBarDiameterX
        {
            get { return _longitudeBarDiameterX; }
            set { _longitudeBarDiameterX = value; }
        }

        #endregion

        #region  属性: 获取或设置 WallColumnLongitudeBarPoint

        /// <summary>
        /// Read by LongitudeBarArea and LongitudeBarCount. GetlongitudeBarPoint returns its points
        /// to the caller and does not fill this list.
        /// </summary>
        private List<Point3D> _wallColumnLongitudeBarPoint = new List<Point3D>();
        /// <summary>
        /// 获取墙柱内的纵筋集的点集
        /// </summary>
        public List<Point3D> WallColumnLongitudeBarPoint
        {
            get { return _wallColumnLongitudeBarPoint; }
        }

        #endregion

        #region  属性: 获取或设置 WallColumnLongitudeBarPointX

        private List<Point3D> _wallColumnLongitudeBarPointX = new List<Point3D>();
        /// <summary>
        /// 获取墙柱内的纵筋集的点集
        /// </summary>
        public List<Point3D> WallColumnLongitudeBarPointX
        {
            get { return _wallColumnLongitudeBarPointX; }
        }

        #endregion

        #region 属性: 获取或设置 LongitudeBarCount

        /// <summary>
        /// 获取Y方向上纵筋的数量
        /// </summary>
        public int LongitudeBarCount
        {
            get { return _wallColumnLongitudeBarPoint.Count; }
        }

        #endregion

        #region 属性: 获取或设置 LongitudeBarCountX

        /// <summary>
        /// 获取X方向上纵筋的数量
        /// </summary>
        public int LongitudeBarCountX
        {
            get { return _wallColumnLongitudeBarPointX.Count; }
        }

        #endregion

        #region 箍筋用

        /// <summary>
        /// 获取箍筋的长度
        /// </summary>
        private int GetStirrupBarLength(out List<BeamLine> stirrupBarLineCollection, int stirDiameter)
        {
            //根据箍筋每根箍筋的点集，把箍筋展开为线集
            List<List<Point3D>> stirrupBarPointsCopy = new List<List<Point3D>>(_stirrupBarPoints);
            // Only the outer list is copied; the inner point lists are the same objects as in
            // StirrupBarPoints, and GetStirrupBarLine only reads them.
            List<BeamLine> stirrupBarLines = GetStirrupBarLine(stirrupBarPointsCopy);

            //将展开的线集去重并添加保存到筛选后的线集
            stirrupBarLineCollection = AddToStirrupBarLineCollection(stirrupBarLines, new List<BeamLine>());

            //根据筛选后的线集实际计算箍筋的长度
            int stirrupLength = CaculateStirrupBarLength(stirrupBarLineCollection, stirDiameter);

            // The out list lets UpdateStirrupBarLength reuse these deduplicated main segments when
            // it deduplicates the X set against them.
            return stirrupLength;
        }


        /// <summary>
        /// 获取箍筋的线集
        /// </summary>
        private static List<BeamLine> GetStirrupBarLine(List<List<Point3D>> stirrupBarPointsList)
        {
            List<BeamLine> stirrupBarLineCollection = new List<BeamLine>();
            foreach (List<Point3D> pt3ds in stirrupBarPointsList)
            {
                // A two-point stirrup is one straight bar, so it yields one segment rather than a
                // closed pair going there and back.
                if (pt3ds.Count == 2)
                {
                    BeamLine bLine = new BeamLine(pt3ds[0], pt3ds[1]);
                    stirrupBarLineCollection.Add(bLine);
                }
                else
                {
                    // Any other count is closed by the modulo wrap. Four points give segments 0-1,
                    // 1-2, 2-3 and 3-0. One point gives a single zero-length segment from the
                    // point to itself, and zero points give none.
                    for (int i = 0; i < pt3ds.Count; i++)
                    {
                        Point3D pt31 = pt3ds[i];
                        Point3D pt32 = pt3ds[(i + 1) % pt3ds.Count];
                        BeamLine bLine = new BeamLine(pt31, pt32);
                        stirrupBarLineCollection.Add(bLine);
                    }
                }
            }
            return stirrupBarLineCollection;
        }

        /// <summary>
        /// 获取箍筋的长度
        /// </summary>
        private int GetStirrupBarLengthX(ref List<BeamLine> stirrupBarLineList , int stirDiameter)
        {

            //根据横向箍筋每根箍筋的点集，把箍筋展开为线集
            List<BeamLine> stirrupBarLinesX = GetStirrupBarLine(_stirrupBarPointsX);

            //将展开的线集去重并添加到筛选后的线集
            List<BeamLine> stirrupBarLineCollectionX = AddToStirrupBarLineCollection(stirrupBarLinesX, stirrupBarLineList);

            //根据筛选后的线集实际计算箍筋的长度
            int stirrupLengthX = CaculateStirrupBarLength(stirrupBarLineCollectionX, stirDiameter);

            // The list passed by ref is edited in place. X segments covered by one of its segments
            // are skipped, and any of its segments that a kept X segment covers is removed from
            // it, so the caller sees the pruned list.
            return stirrupLengthX;
        }
        
        /// <summary>
        /// 实际计算箍筋的长度
        /// </summary>
        private int CaculateStirrupBarLength(List<BeamLine> stirrupBarLineCollection,int stirDiameter)
        {
            double stirrupBarLength = 0;
            // Both the main and the X computation use LongitudeBarDiameter in these terms; only
            // stirDiameter differs between the calls.
            int growLengths = LongitudeBarDiameter + stirDiameter ;
            // Integer division, so for an odd longitudinal diameter LongitudeBarDiameter / 2 drops
            // the half.
            int growLength = LongitudeBarDiameter / 2 + stirDiameter - 18;
            // Works out to 36 − stirDiameter for an even longitudinal diameter and one more for an
            // odd one. For example, diameters 20 and 8 give 28 − 2·0 = 28, while 25 and 10 give 35
            // − 2·4 = 27.
            int diffLength = growLengths - 2*growLength;
            foreach (BeamLine bline in stirrupBarLineCollection)
            {
                // Every segment gets the same adjustment, so segments of 300 and 500 with
                // adjustment 28 total 856; an empty list totals 0.
                stirrupBarLength += (bline.Length + diffLength);
            }
            // Convert.ToInt32 rounds to the nearest integer, with exact halves going to the even
            // neighbour.
            return Convert.ToInt32(stirrupBarLength);
        }

        /// <summary>
        /// 添加到箍筋线集
        /// 如果箍筋线重复保存到删除箍筋线集，
        /// 如果箍筋线不重复添加到筛选后的线集
        /// </summary>
        private List<BeamLine> AddToStirrupBarLineCollection(List<BeamLine> stirrupBarLineAdded,
            List<BeamLine> stirrupBarLineList)
        {
            // A fresh result list is built on each call. The second list is only checked against
            // and possibly pruned; new segments are never added to it.
            List<BeamLine> stirrupBarLineCollection = new List<BeamLine>();
            foreach (BeamLine beamLine in stirrupBarLineAdded)
            {
                // A candidate is skipped when a kept segment or one in the second list already
                // contains or equals it. Otherwise, whatever it contains is dropped from both
                // lists before it is added. If Contains reports collinear 0–100 as inside 0–200,
                // either input order leaves only 0–200.
                bool isAdd = CompareStirrupBarLine(beamLine, stirrupBarLineCollection,stirrupBarLineList);
                if (isAdd)   //不重复
                {
                    AddStirrupBarLine(beamLine, stirrupBarLineCollection, stirrupBarLineList);
                }
            }
            return stirrupBarLineCollection;
        }

        ///箍筋的线段比较并删除重复的线段
        private void AddStirrupBarLine(BeamLine beamLine, List<BeamLine> stirrupBarLineCollection, List<BeamLine> stirrupBarLineList)
        {
            //从保存的箍筋线集中删除
            DeleteBeamLineFromCollection(beamLine, stirrupBarLineCollection);
            //把添加的箍筋线段从箍筋集合中删除
            DeleteBeamLineFromCollection(beamLine, stirrupBarLineList);

            // Adding after the deletions keeps the new segment out of its own containment check.
            stirrupBarLineCollection.Add(beamLine);
        }

        /// <summary>
        /// 将一个线段从线段集合中减去
        /// </summary>
        private static void DeleteBeamLineFromCollection(BeamLine beamLine, List<BeamLine> stirrupBarLineCollection)
        {
            bool isDelete = false;
            // Matches are gathered first and removed afterwards, because removing from a List<T>
            // while enumerating it with foreach throws InvalidOperationException.
            List<BeamLine> deleteBeamLine = new List<BeamLine>();
            foreach (BeamLine line in stirrupBarLineCollection)
            {
                // Direction matters: here the new segment must contain the listed one, while
                // CompareStirrupBarLine tests the reverse.
                if (beamLine.Contains(line))
                {
                    isDelete = true;
                    deleteBeamLine.Add(line);
                }
            }
            if (isDelete)
            {
                foreach (BeamLine deleteBeam in deleteBeamLine)
                {
                    if (stirrupBarLineCollection.Contains(deleteBeam))
                    {
                        stirrupBarLineCollection.Remove(deleteBeam);
                    }
                }
            }
        }

        /// <summary>
        /// 比较箍筋线段是否有能重复的
        /// 
        /// 选择一根箍筋线
        ///     将箍筋线与线段集的线相比，如包含则不添加
        ///     将箍筋线与箍筋集的线相比，如包含则不添加，及把箍筋集的线从箍筋集中删除
        /// </summary>
        private static bool CompareStirrupBarLine(BeamLine beamLine, List<BeamLine> stirrupBarLineCollection, List<BeamLine> stirrupBarLineList)
        {
            bool isAdd = true;
            // One segment in either list that contains or equals the candidate is enough to reject
            // it, and each loop stops at its first match.
            foreach (BeamLine line in stirrupBarLineCollection)
            {
                if (line.Contains(beamLine) || line.IsEqual(beamLine))
                {
                    isAdd = false;
                    break;
                }
            }
            foreach (BeamLine line in stirrupBarLineList)
            {
                if (line.Contains(beamLine) || line.IsEqual(beamLine))
                {
                    isAdd = false;
                    break;
                }
            }
            return isAdd;
        }
        #endregion

        #region 纵筋用

        private List<Point3D> _wallColumnEgdePoint = new List<Point3D>();

        /// <summary>
        /// 得到墙所围区域的角筋点集
        /// </summary>
        public List<Point3D> GetlongitudeBarPoint(int cover,int maxSpace, List<Point3D> wallColumnVertices)
        {
            _wallColumnEgdePoint.Clear();
            // Throws ArgumentException for fewer than 4 vertices, or when GetCornerPoint meets a
            // vertex equal to its neighbour.
            List<Point3D> wallColumnEgdePoint = ShinkWallColumnEdge(wallColumnVertices, cover);
            //防止扩充长度过长
            double newArea = GraphicTools.GetPolygonArea(wallColumnEgdePoint);
            double oldArea = GraphicTools.GetPolygonArea(wallColumnVertices);
            // When the offset outline's area exceeds the input's, the result is replaced by an
            // empty list, and GetIntersectPoint then adds nothing to it.
            if (newArea > oldArea)
            {
                wallColumnEgdePoint = new List<Point3D>();
            }

            
            // Inserts edge crossings into wallColumnEgdePoint in place, so the returned list can
            // be longer than the input outline.
            GetIntersectPoint(wallColumnEgdePoint);
            return wallColumnEgdePoint;

        }

        private void GetIntersectPoint(List<Point3D> longitudeBarPoint)
        {
            // A snapshot taken before any insertion, so the inside tests use the offset outline as
            // it was and not the partly split one.
            List<Point3D> longitudeBarFence = new List<Point3D>();
            foreach (Point3D pt in longitudeBarPoint)
            {
                longitudeBarFence.Add(pt);
            }
            // Edges are built once, before any insertion, so points added below create no new
            // edges in this pass.
            List<BeamLine> edgeBeamLines = new List<BeamLine>();
            for (int i = 0; i < longitudeBarPoint.Count; i++)         //生成3d边的Line
            {
                Point3D pt1 = longitudeBarPoint[i];                   //几何库无法判断X,Y轴平行线段的交叉及交叉点！ 
                Point3D pt2 = longitudeBarPoint[(i + 1) % longitudeBarPoint.Count];
                BeamLine beamLine = new BeamLine(pt1, pt2);
                edgeBeamLines.Add(beamLine);
            }
            foreach (BeamLine edgeLine in edgeBeamLines)
            {
                List<Point3D> crossingPoints = new List<Point3D>();

                
                
                
                foreach (BeamLine line in edgeBeamLines)
                {
                    Point3D insertPoint3d = new Point3D();
                    // Skips the edge itself and any edge that IsEqual reports as the same.
                    if (edgeLine.IsEqual(line))                         //两条线不能重复
                    {
                        continue;
                    }
                    bool isIntersect = line.IsIntersect(edgeLine, out insertPoint3d,2);    //判断是否有交点
                    // CompareInRange with 20 against all four endpoints rejects crossings at or
                    // near a corner, which neighbouring edges always share. IntersectLineInFence
                    // must also find the other edge inside the snapshot near both its base and the
                    // crossing.
                    if (isIntersect && 
                        !insertPoint3d.CompareInRange(edgeLine.StartPoint, 20) && 
                        !insertPoint3d.CompareInRange(edgeLine.EndPoint, 20) &&
                        !insertPoint3d.CompareInRange(line.StartPoint, 20) &&
                        !insertPoint3d.CompareInRange(line.EndPoint, 20) &&
                        IntersectLineInFence(line, insertPoint3d, longitudeBarFence))
                    {
                        crossingPoints.Add(insertPoint3d);
                    }
                }
                Point3D pt1 = edgeLine.StartPoint;
                Point3D pt2 = edgeLine.EndPoint;
                // SortPoints orders the crossings relative to the edge's start. Inserting each one
                // just before pt2 keeps that order, since pt2 moves one place right with every
                // insert.
                GraphicTools.SortPoints(crossingPoints, pt1);              //得到交点集
                for (int i = 0; i < crossingPoints.Count; i++)             //将交点插入到围成的边上
                {
                    Point3D pt = crossingPoints[i];
                    // A crossing already inserted while handling the other edge of the pair is
                    // skipped here, as far as Point3D equality matches the two results.
                    if (!longitudeBarPoint.Contains(pt))
                    {
                        int index = longitudeBarPoint.IndexOf(pt2);
                        // Index 0 means this is the closing edge back to the first point.
                        // Appending puts the crossing at the end of the list, which is still just
                        // before pt2 in the cyclic order.
                        if (index != 0)
                        {
                            longitudeBarPoint.Insert(index, pt);
                        }
                        else
                        {
                            longitudeBarPoint.Add(pt);
                        }
                    }                    
                }
            }



        }

        private bool IntersectLineInFence(BeamLine line,Point3D crossingPoint, List<Point3D> longitudeBarFence)
        {
             Point3D sp = line.StartPoint;
             Point3D ep = line.EndPoint;
             Vector3D v1 = crossingPoint - sp;
             Vector3D v2 = crossingPoint - ep;
             Point3D basePt;
             // The end of the other edge nearer the crossing becomes the base. For a line from
             // (0,0) to (100,0) crossed at (30,0), the base is (0,0).
             if (v1.Length > v2.Length)
             {
                 basePt = ep;
             }
             else
             {
                 basePt = sp;
             }
             Vector3D baseVec = crossingPoint - basePt;
             baseVec.Normalize();
             // Test points sit 10 short of the crossing and 10 past the base toward it, here
             // (20,0) and (10,0). Both must be inside the snapshot fence for the crossing to
             // count.
             Point3D testPt1 = crossingPoint - baseVec * 10;
             Point3D testPt2 = basePt + baseVec * 10;
             bool isPt1TestOk = GraphicTools.PointInFence(testPt1,longitudeBarFence);
             bool isPt2TestOk = GraphicTools.PointInFence(testPt2, longitudeBarFence);
             return isPt1TestOk && isPt2TestOk;
        }

        /// <summary>
        ///墙柱边缘收缩
        /// </summary>
        private List<Point3D> ShinkWallColumnEdge(List<Point3D> wallColumnVertices, int cover)
        {
            List<Point3D> wallColumnEgdePoint = new List<Point3D>();
            if (wallColumnVertices.Count < 4)
            {
                throw new ArgumentException("墙柱的轮廓点至少为4个");
            }
            // Works on a copy, so collapsing short edges never alters the caller's list.
            List<Point3D> wallvectexs = new List<Point3D>(wallColumnVertices);
            // Collapsing is only tried for outlines of fewer than 10 vertices; larger ones go
            // straight to the offset.
            if (wallvectexs.Count < 10)      //塞边点很近的先处理: 
            {
                for (int i = 0; i < wallvectexs.Count; i++)
                {
                    int index1 = (i + 1) % wallvectexs.Count;
                    int index2 = (i + 2) % wallvectexs.Count;
                    int index3 = (i + 3) % wallvectexs.Count;
                    Point3D i_pt = wallvectexs[i];
                    Point3D i_pt1 = wallvectexs[index1];
                    Point3D i_pt2 = wallvectexs[index2];
                    Point3D i_pt3 = wallvectexs[index3];
                    // When the middle edge of four consecutive vertices is shorter than 80, its
                    // two ends are replaced by the crossing of the two neighbouring edges, but
                    // only when that crossing is in or on the outline.
                    if (i_pt1.DistanceTo(i_pt2) < 80)            //间距小80
                    {
                        BeamLine squeezeLine = new BeamLine(i_pt, i_pt1);
                        BeamLine squeezedLine = new BeamLine(i_pt2, i_pt3);
                        Point3D squeezedPt;
                        if (squeezeLine.IsIntersect(squeezedLine, out squeezedPt))     //相交得交点
                        {
                            if (GraphicTools.PointInFenceContainLine(squeezedPt, wallvectexs))     //交点必须在围成的区域内(墙主边上或区域内)
                            {
                                // Remove deletes by value and the loop bound re-reads Count, so
                                // each collapse shortens the list by one and later indices wrap
                                // over the shorter list.
                                wallvectexs.Remove(i_pt1);
                                wallvectexs.Remove(i_pt2);
                                // For example, with 6 vertices and i = 4, the short edge runs from
                                // vertex 5 to vertex 0. After removing both, only 4 remain, so
                                // index 5 is past the end and the crossing is appended.
                                if (index1 > wallvectexs.Count - 1)
                                {
                                    wallvectexs.Add(squeezedPt);
                                }
                                else
                                {
                                    wallvectexs.Insert(index1, squeezedPt);
                                }
                            }
                        }

                    }


                }


            }
            for (int i = 0; i < wallvectexs.Count; i++)
            {
                // C# % keeps the dividend's sign, so i = 0 gives −1 and the wrap adds Count; with
                // 5 vertices the previous index becomes 4.
                int preIndex = (i - 1) % wallvectexs.Count;
                if (preIndex < 0)
                {
                    preIndex += wallvectexs.Count;
                }
                int nextIndex = (i + 1) % wallvectexs.Count;
                Point3D indexPoint = wallvectexs[i];
                Point3D preIndexPoint = wallvectexs[preIndex];
                Point3D nextIndexPoint = wallvectexs[nextIndex];
                // Each output point is the offset corner for the vertex at the same index, so the
                // result has as many points as the collapsed outline.
                Point3D cornerPoint = GetCornerPoint(indexPoint, preIndexPoint, nextIndexPoint, cover);
                wallColumnEgdePoint.Add(cornerPoint);
            }
            return wallColumnEgdePoint;
        }

        /// <summary>
        /// 获取角筋的点
        /// </summary>
        private Point3D GetCornerPoint(Point3D indexPoint, Point3D preIndexPoint, Point3D nextIndexPoint, int cover)
        {
            // Compares with == on Point3D; an equal neighbour would give a zero-length edge with
            // no direction to offset.
            if (indexPoint == preIndexPoint || indexPoint == nextIndexPoint)
            {
                throw new ArgumentException("墙柱边缘的点不应相同");
            }
            #region 计算三角形的两条边的偏移后的线段
            BeamLine line1 = new BeamLine(preIndexPoint, indexPoint);
            BeamLine line2 = new BeamLine(indexPoint, nextIndexPoint);
            Vector3D line1Vec = line1.Vector;
            // Each edge's normal is its direction turned by π/2. Both normals are normalized, so
            // each edge moves exactly cover along its own normal; the side depends on
            // RotationVector's sense and the outline's winding.
            Vector3D newline1Vec = line1Vec.RotationVector(Math.PI / 2);
            Vector3D newline2Vec = line2.Vector.RotationVector(Math.PI / 2);

            newline1Vec.Normalize();
            newline2Vec.Normalize();

            double newlinelength1 = cover;       //墙柱的保护层厚度
            line1.StartPoint = line1.StartPoint + newline1Vec * newlinelength1;
            line1.EndPoint = line1.EndPoint + newline1Vec * newlinelength1;

            double newlinelength2 = cover;     //墙柱的保护层厚度
            line2.StartPoint = line2.StartPoint + newline2Vec * newlinelength2;
            line2.EndPoint = line2.EndPoint + newline2Vec * newlinelength2;
            #endregion
            double adjustAngle = newline1Vec.AngleBetween(newline2Vec);
            // Normals less than 1 apart by AngleBetween return the first offset edge's end, which
            // is the vertex shifted by cover along the first normal.
            if (adjustAngle < 1)//如果两条线段过于平行，直接返回线段1的尾点，防止求交点出错
            {
                return line1.EndPoint;
            }
            else
            {
                Point3D endPoint;
                // Otherwise the offset edges' crossing is the corner; for edges at a right angle
                // it lies cover away from each edge, for example 30 from both with cover 30.
                if (line1.IsIntersect(line2, out endPoint))//如果两条线段有交点直接返回
                {
                    return endPoint;
                }
                else//如果两条线段没有交点
                {
                    // With no crossing found, falls back to the same shifted vertex as the
                    // near-parallel case.
                    return line1.EndPoint;
                }
            }
        }
        #endregion

        private void UpdateStirrupBarLength()
        {
            // With different spacings the two sets are measured separately. The X set is
            // deduplicated against an empty list, so a segment present in both sets counts in both
            // lengths.
            if (_stirrupBarSpace != _stirrupBarSpaceX)
            {
                List<BeamLine> stirrupBarLineCollection = new List<BeamLine>();
                _stirrupBarLength = GetStirrupBarLength(out stirrupBarLineCollection, _stirrupBarDiameter);
                List<BeamLine> stirrupBarLineCollectionX = new List<BeamLine>();
                _stirrupBarLengthX = GetStirrupBarLengthX(ref stirrupBarLineCollectionX, _stirrupBarDiameterX);
            }
            else
            {
                // With equal spacings a shared segment counts once. The main segments are handed
                // to the X computation, which prunes that list in place, and the main length is
                // then recomputed from what remains.
                List<BeamLine> stirrupBarLineCollection = new List<BeamLine>();
                // Its length result is discarded; the call is needed only to fill the main segment
                // list.
                GetStirrupBarLength(out stirrupBarLineCollection, _stirrupBarDiameter);
                _stirrupBarLengthX = GetStirrupBarLengthX(ref stirrupBarLineCollection, _stirrupBarDiameterX);
                // For example, if Contains reports a main segment 0–200 inside an X segment 0–400,
                // the X set keeps 0–400 and the main list loses 0–200, so only the X length
                // includes that stretch.
                _stirrupBarLength=CaculateStirrupBarLength(stirrupBarLineCollection, _stirrupBarDiameter);
            }
        }
    }
}
