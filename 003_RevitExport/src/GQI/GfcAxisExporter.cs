/*
 * Groups Revit grid elements into two kinds of axis system. Polar axes are concentric arc grids
 * plus line grids that start or end at their shared center. Line axes are parallel line grids plus
 * a set of crossing line grids that all share one direction. Two lists hold the shared state:
 * m_gridList is the pool of elements not yet placed, and m_oGridBufList records the elements
 * currently claimed by some axis. Searches skip claimed elements, and isValidateAxis hands the
 * grids of any axis with fewer than two parallel or two crossing grids back to the pool. Running
 * AnalysisPolarAxisGridRawData before AnalysisLineAxisGridRawData means the line pass only seeds
 * from grids the polar pass left unclaimed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitGeometryUtil;

namespace RevitExport.GQI
{
    /// <summary>
    /// Builds axes from one list of grid elements; the Find and Review methods mutate the shared
    /// pool and claim lists, so they depend on being called in the order the two Analysis methods
    /// use.
    /// </summary>
    class GfcAxisExporter
    {
        /// <summary>
        /// One arc's position in a polar axis's parallel list, paired with its signature: the
        /// space-terminated indices of the crossing lines it overlaps, such as "0 2 ".
        /// </summary>
        public class Inters
        {
            public String str;
            public int nPos;
        }

        public class Intersangle
        {
            public String str;
            public double dAngle;
        }

        /// <summary>
        /// Used by isTowCurveParallel to fold line angles that differ by a half turn onto one
        /// value.
        /// </summary>
        private const double PI = 3.1415926;
        /// <summary>
        /// The pool is a new list holding the same elements, so removing placed grids from it
        /// leaves the caller's list unchanged.
        /// </summary>
        public GfcAxisExporter(List<Element> gridList)
        {
            m_polarAxisArray = new List<GfcAxis>();
            m_lineAxisArray = new List<GfcAxis>();
            m_oGridBufList = new List<Element>();
            m_gridList = new List<Element>(gridList);
        }

        /// <summary>
        /// Order matters: line grids are matched only against the first arc of axes built by the
        /// arc step, and the review step splits those axes by signature and validates them before
        /// leftovers are handed back.
        /// </summary>
        public void AnalysisPolarAxisGridRawData()
        {
            FindPolarAxisArcGrid();
            FindPolarAxisLineGrid();
            ReviewPolarAxis();
            LetPolarAxisInconsistentDataBack();         
        }

        /// <summary>
        /// Each unclaimed straight grid seeds a candidate axis. It collects the unclaimed grids
        /// that cross it and the unclaimed lines parallel to it, drops parallels that cross
        /// nothing, and splits the result by crossing direction and crossing count. Grids are
        /// claimed as it goes and removed from the pool only after the loop.
        /// </summary>
        public void AnalysisLineAxisGridRawData()
        {
            for (int i = 0; i < m_gridList.Count; ++i)
            {
                Element elemTmp = m_gridList[i];
                // A grid already claimed as a crossing or parallel member of an earlier seed's
                // axis is not used as a seed.
                if (m_oGridBufList.Exists(x => x.Id == elemTmp.Id))
                {
                    continue;
                }

                Grid gridTmp = elemTmp as Grid;
                if (gridTmp == null)
                {
                    continue;
                }

                Autodesk.Revit.DB.Line lineCurve = gridTmp.Curve as Autodesk.Revit.DB.Line;
                if (lineCurve == null)
                {
                    continue;
                }

                GfcAxis axisTmp = new GfcAxis();
                axisTmp.Push_Back(gridTmp, GridArrayType.gatParalle);

                // Crossing grids are found and claimed first, so the parallel search, which skips
                // claimed elements, cannot take them.
                FindLineAxisIntersectionPart(axisTmp, gridTmp);

                FindLineAxisParallePart(axisTmp, gridTmp);

                removeNotIntersectGrid(axisTmp);

                // On failure isValidateAxis has already released every member, including the seed,
                // so the seed stays unclaimed and can still be picked up by a later seed.
                if (isValidateAxis(axisTmp) == false)
                {
                    continue;
                }

                // An empty result means every direction group or bucket failed validation and
                // released its grids.
                List<GfcAxis> axisList = decomposeLineTypeAxis(axisTmp);
                if (axisList.Count <= 0)
                {
                    continue;
                }
                
                for (int n = 0; n < axisList.Count; ++n)
                {
                    m_lineAxisArray.Add(axisList[n]);   
                    // A failing direction group or bucket releases the grids it shares with a
                    // surviving axis, so each surviving axis claims its grids again.
                    foreach (Grid gridClaim in axisList[n].GetParalleGrids().Concat(axisList[n].GetIntersectionGrids()))
                    {
                        if (m_oGridBufList.Exists(x => x.Id == gridClaim.Id) == false)
                        {
                            m_oGridBufList.Add(gridClaim);
                        }
                    }
                }
                
                // The seed is claimed even if each surviving axis dropped it, so later seeds will
                // not take it as a crossing or parallel grid.
                if (m_oGridBufList.Exists(x => x.Id == elemTmp.Id) == false)
                {
                    m_oGridBufList.Add(elemTmp);
                }
            }

            // The pool is trimmed only after the loop so indices stay stable while seeding;
            // meanwhile the Exists guards keep released grids from being appended to the pool
            // twice.
            for (int i = 0; i < m_oGridBufList.Count; ++i)
            {
                m_gridList.Remove(m_oGridBufList[i]);
            }
        }

        /// <summary>
        /// An axis needs at least two parallel and at least two crossing grids. Otherwise each
        /// member is returned to the pool if absent and unclaimed, and false is returned. In the
        /// polar pass, members were already removed from the pool, so they are added back at its
        /// end.
        /// </summary>
        private Boolean isValidateAxis(GfcAxis axis)
        {
            if (axis.Size(GridArrayType.gatParalle) < 2 || axis.Size(GridArrayType.gatIntersection) < 2)
            {
                for (int i = 0; i < axis.Size(GridArrayType.gatParalle); ++i)
                {
                    Element oElemGrid = axis.GetAt(i, GridArrayType.gatParalle);
                    if (m_gridList.Exists(x => x.Id == oElemGrid.Id) == false)
                    {
                        m_gridList.Add(oElemGrid);
                    }
                    m_oGridBufList.Remove(oElemGrid);
                }
                
                for (int i = 0; i < axis.Size(GridArrayType.gatIntersection); ++i)
                {
                    Element oElemGrid = axis.GetAt(i, GridArrayType.gatIntersection);
                    if (m_gridList.Exists(x => x.Id == oElemGrid.Id) == false)
                    {
                        m_gridList.Add(oElemGrid);
                    }
                    m_oGridBufList.Remove(oElemGrid);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps a parallel grid only if its curve overlaps, that is crosses, at least one crossing
        /// grid. Dropped grids are unclaimed and taken out of the axis. Crossing grids are never
        /// dropped here, even if nothing crosses them.
        /// </summary>
        private void removeNotIntersectGrid(GfcAxis axis)
        {
            List<Element> itemBufList = new List<Element>();
            for (int i = 0; i < axis.Size(GridArrayType.gatParalle); ++i)
            {
                Boolean bFlag = false;
                Element oElem = axis.GetAt(i, GridArrayType.gatParalle);
                Grid gridTmp = oElem as Grid;
                for (int j = 0; j < axis.Size(GridArrayType.gatIntersection); ++j)
                {
                    Element oIntersectElem = axis.GetAt(j, GridArrayType.gatIntersection);
                    Grid gridIntersectTmp = oIntersectElem as Grid;
                    // Without a result array, Intersect only classifies the pair; Overlap is the
                    // case counted as a real crossing.
                    SetComparisonResult result = gridTmp.Curve.Intersect(gridIntersectTmp.Curve);
                    if (result == SetComparisonResult.Overlap)
                    {
                        bFlag = true;
                        break;
                    }
                }

                if (!bFlag)
                {
                    itemBufList.Add(oElem);
                }
            }

            foreach(Element elemTmp in itemBufList)
            {
                m_oGridBufList.Remove(elemTmp);
                Grid gridTmp = elemTmp as Grid;
                axis.RemoveGrid(gridTmp, GridArrayType.gatParalle);
            }
        }


        ///
        ///  where the axis has one part type grids, such as intersection grids 
        ///
        private List<GfcAxis> decomposeParalleGrids(GfcAxis axis)
        {
            // Splits an axis by how many of its crossing grids each parallel grid meets. For
            // example, if P1 and P2 each meet I1, I2 and I3 but P3 meets only I1 and I2, the
            // buckets are {P1, P2 with I1..I3} and {P3 with I1, I2}. The second bucket fails
            // validation unless it is extended by another claimed parallel grid.
            List<GfcAxis> axisList = new List<GfcAxis>();

            // Key is the crossing count; value is every parallel/crossing pair recorded for
            // parallel grids with that count.
            Dictionary<int, List<AxisGene>> oDictTmp = new Dictionary<int, List<AxisGene>>();
            for (int i = 0; i < axis.Size(GridArrayType.gatParalle); ++i)
            {
                Grid gridParaTmp = axis.GetAt(i, GridArrayType.gatParalle);
                List<AxisGene> axisGeneList = new List<AxisGene>();
                for (int j = 0; j < axis.Size(GridArrayType.gatIntersection); ++j)
                {
                    Grid gridInterTmp = axis.GetAt(j, GridArrayType.gatIntersection);
                    IntersectionResultArray result = new IntersectionResultArray();
                    // This overload fills the out array with the crossing points; any non-empty
                    // result counts, unlike the Overlap test used in removeNotIntersectGrid.
                    gridParaTmp.Curve.Intersect(gridInterTmp.Curve, out result);
                    if (result != null && result.Size > 0)
                    {
                        AxisGene oAxisGene = new AxisGene();
                        oAxisGene.oParalleGrid = gridParaTmp;
                        oAxisGene.oIntersectGrid = gridInterTmp;
                        axisGeneList.Add(oAxisGene);
                    }
                }

                int nIntersectGridCount = axisGeneList.Count;

                // Parallel grids with equal crossing counts share one bucket. A parallel grid with
                // no crossings creates key 0 with an empty list, which yields an empty axis that
                // fails validation.
                if (oDictTmp.Keys.Contains(nIntersectGridCount))
                {
                    foreach (AxisGene oAxisGene in axisGeneList)
                    {
                        oDictTmp[nIntersectGridCount].Add(oAxisGene);
                    }
                }
                else
                {
                    oDictTmp.Add(axisGeneList.Count, axisGeneList);
                }
            }

            foreach (var item in oDictTmp)
            {
                List<Grid> paralleGridList = new List<Grid>();
                List<Grid> intersectGridList = new List<Grid>();

                //separate paralle grid and inersect grid
                foreach (AxisGene oAxisGene in item.Value)
                {
                    if (paralleGridList.Exists(x => x.Id == oAxisGene.oParalleGrid.Id) == false)
                    {
                        paralleGridList.Add(oAxisGene.oParalleGrid);
                    }

                    if (intersectGridList.Exists(x => x.Id == oAxisGene.oIntersectGrid.Id) == false)
                    {
                        intersectGridList.Add(oAxisGene.oIntersectGrid);
                    }
                }

                // Extends the bucket with grids claimed anywhere, including by other axes, that
                // are parallel to the bucket's first grid, not already present, and cross exactly
                // Key of the bucket's crossing grids.
                if (paralleGridList.Count > 0)
                {
                    Grid gridTmp = paralleGridList[0];
                    foreach (Element oElem in m_oGridBufList)
                    {
                        Grid oParaleGrid = oElem as Grid;
                        if (oParaleGrid != null && isTowCurveParallel(oParaleGrid.Curve, gridTmp.Curve) 
                            && paralleGridList.Exists(x => x.Id == oParaleGrid.Id) == false)
                        {
                            int count = 0;
                            foreach (Grid intersectGrid in intersectGridList)
                            {
                                IntersectionResultArray resultArray = new IntersectionResultArray();
                                oParaleGrid.Curve.Intersect(intersectGrid.Curve, out resultArray);
                                if (resultArray != null && resultArray.Size > 0)
                                {
                                    count++;
                                }
                            }

                            if (count == item.Key)
                            {
                                paralleGridList.Add(oParaleGrid);
                            }
                        }
                    }
                }

                // The bucket's crossing grids are the distinct ones met by its parallel grids, so
                // a crossing grid met by no member is left out.
                GfcAxis axisTmp = new GfcAxis(paralleGridList, intersectGridList, AxisType.atNone);
                if (isValidateAxis(axisTmp))
                {
                    axisList.Add(axisTmp);
                }
            }

            return axisList;
        }

        ///
        ///   decompose axis by the direction of its intersect grids.
        ///
        private List<GfcAxis> decomposeLineTypeAxis(GfcAxis axis)
        {
            List<GfcAxis> axisList = new List<GfcAxis>();

            //source paralle axis
            List<Grid> paralleGridList = axis.GetParalleGrids();

            //divide intersect axis by paralle
            List<List<Grid>> entireIntersectGridList = new List<List<Grid>>();
            List<Grid> intersectGridList = axis.GetIntersectionGrids();

            // Groups the crossing grids by direction: each grid joins the first group whose first
            // grid is parallel to it, or starts a new group. Arc grids are never parallel under
            // isTowCurveParallel, so each arc forms its own group. For example, with crossings H1,
            // H2, D1 and D2 the groups are {H1, H2} and {D1, D2}.
            foreach (Grid tmpGrid in intersectGridList)
            {
                Boolean bFlag = false;

                Autodesk.Revit.DB.Curve tmpCurve = tmpGrid.Curve;
                foreach(List<Grid> inresectList in entireIntersectGridList)
                {
                    if (inresectList.Count >= 1)
                    {
                        Grid baseGrid = inresectList[0];

                        if (isTowCurveParallel(tmpGrid.Curve, baseGrid.Curve))
                        {
                            inresectList.Add(tmpGrid);
                            bFlag = true;
                            break;
                        }
                    }
                }

                if (!bFlag)
                {
                    List<Grid> intersectListTmp = new List<Grid>();
                    intersectListTmp.Add(tmpGrid);
                    entireIntersectGridList.Add(intersectListTmp);
                }
            }

            foreach (List<Grid> entireIntersectGrid in entireIntersectGridList)
            {
                // Every direction group is paired with the whole parallel list, then pruned to the
                // parallels that cross that group.
                GfcAxis axisTmp = new GfcAxis(paralleGridList, entireIntersectGrid, AxisType.atNone);

                removeNotIntersectGrid(axisTmp);

                if (isValidateAxis(axisTmp))
                {
                    // An exception while bucketing one group drops only that group's axes; the
                    // other groups are still returned.
                    try
                    {
                        List<GfcAxis> axisListTmp = decomposeParalleGrids(axisTmp);
                        foreach (GfcAxis axisResult in axisListTmp)
                        {
                            axisList.Add(axisResult);
                        }
                    }
                    catch (Exception ex)
                    {
                        string sTmp = ex.Message;
                    }
                }
            }
            return axisList;
        }
        /// <summary>
        /// Collects arc grids into polar axes. An arc joins an axis whose first arc has nearly the
        /// same center and a different radius, and the axis's arcs are kept in ascending radius
        /// order. An arc that joins no axis starts a new one. Each placed arc is claimed and then
        /// removed from the pool.
        /// </summary>
        public void FindPolarAxisArcGrid()
        {
            int iCirvleGridIndex = 0;
            Element elemTmp = null;
            Grid gridTmp = null;
            for (int l = 0; l < m_gridList.Count(); ++l)
            {
                elemTmp = m_gridList[l];
                gridTmp = elemTmp as Grid;
                if(gridTmp == null)
                {
                    continue;
                }

                Curve curveSrc = gridTmp.Curve;

                // Only curves whose runtime type is exactly Arc are taken; everything else stays
                // in the pool for the line-grid step.
                if (curveSrc.GetType() != typeof(Autodesk.Revit.DB.Arc))
                {
                    continue;
                }

                Autodesk.Revit.DB.Arc arcSrc = curveSrc as Autodesk.Revit.DB.Arc;
                if (arcSrc == null)
                {
                    continue;
                }

                Boolean bFlag = false;
                // Every existing axis is tested, so an arc whose center matches several axes is
                // added to each of them.
                for(iCirvleGridIndex = 0; iCirvleGridIndex < m_polarAxisArray.Count(); iCirvleGridIndex++)
                {
                   
                    GfcAxis axisTmp = m_polarAxisArray[iCirvleGridIndex];
                    Grid gridTmpFirst = axisTmp.GetAt(0, GridArrayType.gatParalle);
                    if (gridTmpFirst == null)
                    {
                        axisTmp.Push_Back(gridTmp, GridArrayType.gatParalle);
                        continue;
                    }
                    Autodesk.Revit.DB.Arc arcDest = gridTmpFirst.Curve as Autodesk.Revit.DB.Arc;

                    // The center tolerance of 5 is far looser than the 0.001 used for line
                    // endpoints in FindPolarAxisLineGrid. An arc with the same radius as the
                    // axis's first arc does not join but starts its own axis.
                    if (arcDest.Center.IsAlmostEqualTo(arcSrc.Center, 5) &&
                        !MathUtil.IsAlmostEqual(arcDest.Radius, arcSrc.Radius))
                    {
                        int i = 0;
                        // Insertion by radius: with arcs of radius 10 and 20 already present, a
                        // radius 15 arc fails 15 <= 10, passes 15 <= 20 and is inserted at index
                        // 1, giving 10, 15, 20.
                        for (; i < axisTmp.Size(GridArrayType.gatParalle); ++i)
                        {
                            gridTmpFirst = axisTmp.GetAt(i, GridArrayType.gatParalle);
                            arcDest = gridTmpFirst.Curve as Autodesk.Revit.DB.Arc;

                            if (MathUtil.IsLessAndEqual(arcSrc.Radius, arcDest.Radius))
                            {
                                bFlag = true;
                                axisTmp.Insert(gridTmp, i, GridArrayType.gatParalle);
                                if (!m_oGridBufList.Exists(x => x.Id == elemTmp.Id))
                                {
                                    m_oGridBufList.Add(elemTmp);
                                }
                                break;
                            }

                        }

                        // No larger radius was found, so the arc is appended as the new outermost
                        // ring.
                        if( axisTmp.Size(GridArrayType.gatParalle) == i)
                        {
                            bFlag = true;
                            m_polarAxisArray[iCirvleGridIndex].Push_Back(gridTmp, GridArrayType.gatParalle);

                            if (!m_oGridBufList.Exists(x => x.Id == elemTmp.Id))
                            {
                                m_oGridBufList.Add(elemTmp);
                            }
                        }
                    }
                }

                if (bFlag == false)
                {
                    GfcAxis axisTmp = new GfcAxis();
                    axisTmp.Insert(gridTmp, 0, GridArrayType.gatParalle);
                    m_polarAxisArray.Add(axisTmp);
                    if (!m_oGridBufList.Exists(x => x.Id == elemTmp.Id))
                    {
                        m_oGridBufList.Add(elemTmp);
                    }
                }
            }

            foreach (Element iter in m_oGridBufList)
            {
                m_gridList.Remove(iter);
            }
        }

        /// <summary>
        /// Adds each remaining straight grid as a crossing grid of every polar axis whose smallest
        /// arc has its center at one of the line's endpoints and is not disjoint from the line. A
        /// line can therefore join several axes. Claimed lines are removed from the pool
        /// afterwards.
        /// </summary>
        public void FindPolarAxisLineGrid()
        {
            int i = 0, j = 0;
            Element elemTmp = null;
            Grid gridTmp = null;
            for(i = 0; i < m_gridList.Count(); i++)
            {
                elemTmp = m_gridList[i];
                gridTmp = elemTmp as Grid;
                if (gridTmp == null)
                {
                    continue;
                }
                Curve curveTmp = gridTmp.Curve;
                if (curveTmp.GetType() != typeof(Autodesk.Revit.DB.Line))
                {
                   continue;
                }

                Autodesk.Revit.DB.Line lineTmp = gridTmp.Curve as Autodesk.Revit.DB.Line;
                if (lineTmp == null)
                {
                    continue;
                }

                for (j = 0; j < m_polarAxisArray.Count(); ++j)
                {
                    GfcAxis axisTmp = m_polarAxisArray[j];
                    // The first arc has the smallest radius because FindPolarAxisArcGrid inserts
                    // arcs in ascending radius order.
                    Grid gridFirstTmp = axisTmp.GetAt(0, GridArrayType.gatParalle);
                    if (gridFirstTmp != null)
                    {
                        Autodesk.Revit.DB.Arc arcFirst = gridFirstTmp.Curve as Autodesk.Revit.DB.Arc;

                        if (arcFirst.Center.IsAlmostEqualTo(GeometryUtil.GetEndPoint(curveTmp, 0), 0.001)
                            || arcFirst.Center.IsAlmostEqualTo(GeometryUtil.GetEndPoint(curveTmp, 1), 0.001) )
                        {
                            // Any result other than Disjoint counts, so a line that only reaches
                            // the inner ring still joins.
                            SetComparisonResult res = arcFirst.Intersect(curveTmp);
                            if ( res != SetComparisonResult.Disjoint)
                            {
                                axisTmp.Push_Back(gridTmp, GridArrayType.gatIntersection);
                                if (!m_oGridBufList.Exists(x => x.Id == elemTmp.Id))
                                {
                                    m_oGridBufList.Add(elemTmp);
                                }
                            }
                        }
                    }
                }
            }

            // Removes every claimed element from the pool, including those claimed by earlier
            // steps, which are simply not found.
            for (j = 0; j < m_oGridBufList.Count(); ++j)
            {
                m_gridList.Remove(m_oGridBufList[j]);
            }
        }

        public void ReviewPolarAxis()
        {
            // The count is taken once, so pieces appended to the list during the loop are not
            // reviewed again.
            int iCount = m_polarAxisArray.Count;
            GfcAxis axisSrc = null;
            for (int i = 0; i < iCount; ++i)
            {
                axisSrc = m_polarAxisArray[i];
                int j = 0;
                
                String indexText;
                List<Inters> oIntersList = new List<Inters>();
                // Builds each arc's signature by appending, in ascending index order, the index of
                // every crossing line it overlaps. Equal strings therefore mean equal crossing
                // sets; an arc that overlaps nothing gets an empty signature.
                for (; j < axisSrc.Size(GridArrayType.gatParalle); ++j)
                {
                    int k = 0;
                    Grid gridSrcPart = axisSrc.GetAt(j, GridArrayType.gatParalle);
                    Inters oInters = new Inters();
                    oInters.nPos = j;
                    oInters.str = "";
                    for (; k < axisSrc.Size(GridArrayType.gatIntersection); ++k)
                    {
                        Grid gridsrc = axisSrc.GetAt(k, GridArrayType.gatIntersection);
                        SetComparisonResult res = gridSrcPart.Curve.Intersect(gridsrc.Curve);
                        if (res == SetComparisonResult.Overlap)
                        {
                            indexText = Convert.ToString(k, 10);
                            oInters.str += (indexText + " ");
                        }
                    }
                    oIntersList.Add(oInters);
                }
                GfcAxis axisDest = null;
                List<GfcAxis> lAxis = new List<GfcAxis>();

                j = 0;
                while (oIntersList.Count() > 0)
                {
                    Inters item = oIntersList[0];
                    axisDest = new GfcAxis();


                    axisDest.Push_Back(axisSrc.GetAt(item.nPos, GridArrayType.gatParalle), GridArrayType.gatParalle);
                    j = oIntersList.Count() - 1;
                    // Scans from the end so RemoveAt does not shift entries still to be checked.
                    // The scan stops at index 1, so the current group's first arc stays at index
                    // 0. Matching arcs follow it in reverse of their earlier order.
                    for (; j >= 1; --j)
                    {
                        int nRes = String.Compare(item.str, oIntersList[j].str);
                        if (nRes == 0)
                        {
                            axisDest.Push_Back(axisSrc.GetAt(oIntersList[j].nPos, GridArrayType.gatParalle), GridArrayType.gatParalle);
                            oIntersList.RemoveAt(j);
                        }
                    }


                    int l;
                    indexText = "";

                    // Parses the signature that is still at index 0. Each space ends one index, so
                    // the trailing space is needed for the last index to be added.
                    for (l = 0; l < oIntersList[0].str.Length; ++l)
                    {
                        if (oIntersList[0].str[l] != ' ')
                        {
                            indexText += oIntersList[0].str[l];
                        }
                        else
                        {
                            int intersectIndex = Convert.ToInt32(indexText, 10);
                            Grid intersectGrid = axisSrc.GetAt(intersectIndex, GridArrayType.gatIntersection);
                            axisDest.Push_Back(intersectGrid, GridArrayType.gatIntersection);
                            indexText = "";
                        }
                    }

                    oIntersList.RemoveAt(0);
                    lAxis.Add(axisDest);
                }

                // With more than one piece, the first piece replaces the original axis in place
                // and the others are appended; a single piece leaves the original axis as it was.
                if (lAxis.Count() > 1)
                {
                    for (j = 0; j < lAxis.Count(); ++j)
                    {
                        if (j == 0)
                        {
                            m_polarAxisArray.Insert(i, lAxis[0]);
                            m_polarAxisArray.RemoveAt(i+1);
                        }
                        else
                        {
                            m_polarAxisArray.Add(lAxis[j]);
                        }

                    }
                }
            }

            // Failing pieces are dropped and their grids go back to the pool through
            // isValidateAxis.
            List<GfcAxis> axisListRes = new List<GfcAxis>(m_polarAxisArray);
            m_polarAxisArray.Clear();

            foreach (GfcAxis axisTmp in axisListRes)
            {
                if (isValidateAxis(axisTmp))
                {
                    m_polarAxisArray.Add(axisTmp);
                }
            }

            // A failing piece releases the intersection grids it shares with a valid piece, so
            // each valid polar axis takes its grids out of m_gridList and claims them again.
            foreach (GfcAxis axisTmp in m_polarAxisArray)
            {
                foreach (Grid gridClaim in axisTmp.GetParalleGrids().Concat(axisTmp.GetIntersectionGrids()))
                {
                    m_gridList.Remove(gridClaim);
                    if (m_oGridBufList.Exists(x => x.Id == gridClaim.Id) == false)
                    {
                        m_oGridBufList.Add(gridClaim);
                    }
                }
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt keeps the remaining indices valid. Any axis with at most one
        /// crossing or at most one parallel grid is removed, and its grids are inserted at the
        /// front of the pool. Inserting crossing grids from last to first and then parallel grids
        /// from last to first leaves the pool starting with the parallel grids, then the crossing
        /// grids, each in original order.
        /// </summary>
        public void LetPolarAxisInconsistentDataBack()
        {
            Grid gridTmp = null;
            GfcAxis axisDest = null;
            int i = 0, j = 0;
            for (i = m_polarAxisArray.Count() - 1; i >= 0; --i)
            {
                axisDest = m_polarAxisArray[i];
                if ( axisDest.Size(GridArrayType.gatIntersection) <= 1 || axisDest.Size(GridArrayType.gatParalle) <= 1)
                {
                    for (j = axisDest.Size(GridArrayType.gatIntersection) - 1; j >=0 ; --j)
                    {
                        gridTmp = axisDest.GetAt(j, GridArrayType.gatIntersection);
                        m_gridList.Insert(0, gridTmp);
                    }
                    for (j = axisDest.Size(GridArrayType.gatParalle) - 1; j >= 0; --j)
                    {
                        gridTmp = axisDest.GetAt(j, GridArrayType.gatParalle);
                        m_gridList.Insert(0, gridTmp);
                    }
                    m_polarAxisArray.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Adds every unclaimed grid whose curve overlaps the seed's curve as a crossing grid and
        /// claims it. It returns whether any crossing grid exists.
        /// </summary>
        public bool FindLineAxisIntersectionPart(GfcAxis axisTmp, Autodesk.Revit.DB.Grid gridTmp)
        {
            for (int i = 0; i < m_gridList.Count; ++i)
            {
                Element elemSubTmp = m_gridList[i];
                Boolean isBuffered = m_oGridBufList.Exists(x => x.Id == elemSubTmp.Id);
                if ( isBuffered == true)
                {
                    continue;
                }
                Grid subGrid = elemSubTmp as Grid;
                // A non-grid element is claimed so every later search skips it; it never joins an
                // axis.
                if (subGrid == null)
                {
                    if (m_oGridBufList.Exists(x => x.Id == elemSubTmp.Id) == false)
                    {
                        m_oGridBufList.Add(elemSubTmp);
                    }
                    continue;
                }

                SetComparisonResult result = gridTmp.Curve.Intersect(subGrid.Curve);
                switch(result)
                {
                    // Coincident or contained curves, including the seed compared with itself, do
                    // not count as crossings. Disjoint and any other result fall through with
                    // nothing added.
                    case SetComparisonResult.Subset: continue;
                    case SetComparisonResult.Superset: continue;
                    case SetComparisonResult.Equal: continue;
                    case SetComparisonResult.Overlap:
                        axisTmp.Push_Back(subGrid, GridArrayType.gatIntersection);
                        if (m_oGridBufList.Exists(x => x.Id == elemSubTmp.Id) == false)
                        {
                            m_oGridBufList.Add(elemSubTmp);
                        }
                        break;     
                }
            }
            return ( axisTmp.Size( GridArrayType.gatIntersection) > 0);
        }

        /// <summary>
        /// Adds and claims every unclaimed straight grid whose direction matches the seed's line.
        /// It returns the resulting parallel count, or -1 when an argument or list is null or the
        /// seed is not a line.
        /// </summary>
        public int FindLineAxisParallePart(GfcAxis axisTmp, Autodesk.Revit.DB.Grid gridTmp)
        {
            if (m_gridList == null ||  axisTmp == null || gridTmp == null || m_oGridBufList == null)
            {
                return -1;
            }

            Autodesk.Revit.DB.Line lineSrc = gridTmp.Curve as Autodesk.Revit.DB.Line;
            if (lineSrc == null)
            {
                return -1;
            }

            for (int i = 0; i < m_gridList.Count; ++i)
            {
                Element oElement = m_gridList[i];


                Grid oGrid = oElement as Grid;
                   
                if (m_oGridBufList.Exists(x => x.Id == oElement.Id) == true || oGrid == null 
                    || (oGrid.Curve as Autodesk.Revit.DB.Line) == null)
                {
                    continue;
                }

                Autodesk.Revit.DB.Line lineTmpRes = oGrid.Curve as Autodesk.Revit.DB.Line;
                if (isTowCurveParallel(lineTmpRes, lineSrc) == true)
                {
                    axisTmp.Push_Back(oGrid, GridArrayType.gatParalle);
                    if (m_oGridBufList.Exists(x => x.Id == oGrid.Id) == false)
                    {
                        m_oGridBufList.Add(oGrid);
                    }
                }
            }
            return (axisTmp.Size(GridArrayType.gatParalle));
        }

        /// <summary>
        /// Two curves count as parallel only when both are lines whose rotation angles match after
        /// folding. Angles near 0 or PI become 0, and negative angles gain PI, so opposite
        /// directions compare equal. For example, a line at -PI/4 is folded to 3PI/4 and matches a
        /// line at 3PI/4.
        /// </summary>
        public Boolean isTowCurveParallel(Autodesk.Revit.DB.Curve oSrcCurve, Autodesk.Revit.DB.Curve oDestCurve)
        {
            if (oSrcCurve is Autodesk.Revit.DB.Line)
            {
                if (!(oDestCurve is Autodesk.Revit.DB.Line))
                {
                    return false;
                }

                double dAngle1 = MathUtil.GetLineRotationAngle(oSrcCurve as Autodesk.Revit.DB.Line);
                double dAngle2 = MathUtil.GetLineRotationAngle(oDestCurve as Autodesk.Revit.DB.Line);

                if( MathUtil.IsAlmostEqual(dAngle1, 0) || MathUtil.IsAlmostEqual(dAngle1, PI) )
                {
                    dAngle1 = 0;
                }
                else if (dAngle1 < 0)
                {
                    dAngle1 += PI;
                }

                if (MathUtil.IsAlmostEqual(dAngle2, 0) || MathUtil.IsAlmostEqual(dAngle2, PI))
                {
                    dAngle2 = 0;
                }
                else if (dAngle2 < 0)
                {
                    dAngle2 += PI;
                }

                return MathUtil.IsAlmostEqual(dAngle1, dAngle2);
            }
            return false;
        }

        public void ConvertRawDataToGFCFormat()
        {
            int i = 0;
            for (; i < m_polarAxisArray.Count(); ++i)
            {
                GfcAxis axisTmp = m_polarAxisArray[i];
            }

            for (i = 0; i < m_lineAxisArray.Count(); ++i)
            {
                try
                {
                    GfcAxis axisTmp = m_lineAxisArray[i];
                }
                catch (Exception)
                {
                }
            }

            // The working list starts as the unplaced grids; each claimed grid that crosses any
            // grid already in it is appended, so grids added later can also be matched.
            List<Element> itemList = new List<Element>(m_gridList);
            foreach (Element elem in m_oGridBufList)
            {
                Grid gridSrc = elem as Grid;
                if (gridSrc == null)
                {
                    continue;
                }

                foreach (Element elemTmp in itemList)
                {
                    Grid gridDest = elemTmp as Grid;
                    if (gridDest == null)
                    {
                        continue;
                    }
                    IntersectionResultArray result = new IntersectionResultArray();
                    gridDest.Curve.Intersect(gridSrc.Curve, out result);
                    if ( result != null && result.Size > 0)
                    {
                        itemList.Add(gridSrc);
                        // Breaking right after Add leaves the foreach before its enumerator
                        // advances, since a List<T> modified during enumeration throws on the next
                        // step.
                        break;
                    }
                }
            }

            foreach (Element temp in itemList)
            {
            }
        }

        /// <summary>
        /// Polar axes: concentric arcs as parallel grids and radiating lines as crossing grids.
        /// </summary>
        private List<GfcAxis> m_polarAxisArray;
        /// <summary>
        /// Line axes produced by AnalysisLineAxisGridRawData, one per direction group and
        /// crossing-count bucket that passes validation.
        /// </summary>
        private List<GfcAxis> m_lineAxisArray;
        /// <summary>
        /// Elements currently claimed by some axis or search; searches skip anything listed here,
        /// and validation failures unclaim members.
        /// </summary>
        private List<Element> m_oGridBufList;
        /// <summary>
        /// Pool of elements not yet placed; the Find methods remove claimed elements from it and
        /// failed axes return their grids to it.
        /// </summary>
        private List<Element> m_gridList;
    }

}
