/*
 * Splits one Revit beam into spans bounded by supports. GetSpanInfo first runs SearchSeat, which
 * gathers nearby columns, crossing framing and walls and keeps the two extreme candidates in
 * Seats. It then runs SplitSpan, which turns those supports into SeatInfo points snapped to the
 * beam's end points and pairs them into SpanInfo objects. LeftSt is the reference point: each sort
 * and the choice of the left end measure distance from it. The static judge methods decide which
 * elements may act as supports, and GetAtLinePoint finds where a support meets the beam curve.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Outline = Autodesk.Revit.DB.Outline;
using RevitGeometryUtil;

namespace RevitExport.GARTADOR
{
    class SpanUnit
    {
        private static ElementComparer comparer = new ElementComparer();

        /// <summary>
        /// Set once in the constructor. Both SeatSort and SeatInfoComparison measure from this
        /// point, and SplitSpan uses it to pick the left beam end.
        /// </summary>
        private XYZ LeftSt;
        /// <summary>
        /// SearchSeat fills this set with at most two elements. Because ElementComparer compares by
        /// Id, a single candidate yields one entry. The Seats setter can replace the set before
        /// SplitSpan reads it.
        /// </summary>
        private HashSet<Element> setSeat = new HashSet<Element>(comparer);
        private IList<SpanInfo> spanInfos = new List<SpanInfo>();
        public SpanUnit(Element beam, XYZ leftSt)
        {
            this.LeftSt = leftSt;
            this.Beam = beam;
        }
        public Element Beam { get; set; }
        public IList<SpanInfo> SpanInfos
        {
            get
            {
                return this.spanInfos;
            }
        }

        public HashSet<Element> Seats
        {
            get
            {
                return setSeat;
            }
            set
            {
                setSeat = value;
            }
        }
        public void SearchSeat()
        {
            Document doc = Beam.Document;
            // Candidates come from a bounding-box search of the whole document, with tolerance 0.2
            // in Revit internal units (feet). The beam itself and elements without a category are
            // skipped.
            BoundingBoxXYZ box = Beam.get_BoundingBox(null);
            Outline ol = new Outline(box.Min, box.Max);
            BoundingBoxIntersectsFilter bif = new BoundingBoxIntersectsFilter(ol, 0.2);
            FilteredElementCollector fec = new FilteredElementCollector(doc);
            fec.WherePasses(bif);

            HashSet<Element> setCol = new HashSet<Element>(ElementComparer.Comparer);
            HashSet<Element> setBeam = new HashSet<Element>(ElementComparer.Comparer);
            HashSet<Element> setWall = new HashSet<Element>(ElementComparer.Comparer);
            List<Element> listSeat = new List<Element>();
            foreach (Element ele in fec)
            {
                if (ele.Id.IntegerValue == Beam.Id.IntegerValue)
                {
                    continue;
                }
                if (ele.Category == null)
                {
                    continue;
                }
                // Elements in other categories fall through the switch and are ignored. Each
                // element must pass its judge method before it joins its set.
                BuiltInCategory bic = (BuiltInCategory)ele.Category.Id.IntegerValue;
                switch (bic)
                {
                    case BuiltInCategory.OST_StructuralColumns:
                        {
                            if (!ColumnSeatJudge(Beam, ele))
                            {
                                break;
                            }
                            setCol.Add(ele);
                        }
                        break;
                    case BuiltInCategory.OST_StructuralFraming:
                        {
                            if (!BeamSeatJudge(Beam, ele))
                            {
                                break;
                            }
                            setBeam.Add(ele);
                        }
                        break;
                    case BuiltInCategory.OST_Walls:
                        {
                            if (!WallSeatJudge(Beam, ele))
                            {
                                break;
                            }
                            setWall.Add(ele);
                        }
                        break;
                }
            }
            // When exactly two columns are found, they alone become the candidates and beams and
            // walls are not considered.
            if (setCol.Count == 2)
            {
                listSeat.AddRange(setCol);
            }
            else
            {
                HashSet<Element> setTouching = new HashSet<Element>(ElementComparer.Comparer);
                HashSet<Element> setRemove = new HashSet<Element>(ElementComparer.Comparer);
                // A framing candidate whose box touches any chosen column or wall is dropped.
                // setTouching collects the elements touching the current candidate.
                foreach (Element eBeam in setBeam)
                {
                    setTouching.UnionWith(ElementUtil.BoxInserct(eBeam, 0.0));
                    bool bFlag = false;
                    foreach (Element eCol in setCol)
                    {
                        if (setTouching.Contains(eCol))
                        {
                            setRemove.Add(eBeam);
                            bFlag = true;
                            break;
                        }
                    }
                    if (!bFlag)
                    {
                        foreach (Element eWall in setWall)
                        {
                            if (setTouching.Contains(eWall))
                            {
                                setRemove.Add(eBeam);
                                break;
                            }
                        }
                    }
                    // setTouching is reused per element, so it must be cleared before the next one.
                    setTouching.Clear();
                }
                setBeam.ExceptWith(setRemove);
                setTouching.Clear();
                setRemove.Clear();
                // Walls whose boxes touch a chosen column are dropped as well. Columns are never
                // removed at this step.
                foreach (Element eWall in setWall)
                {
                    setTouching.UnionWith(ElementUtil.BoxInserct(eWall, 0.0));
                    foreach (Element eCol in setCol)
                    {
                        if (setTouching.Contains(eCol))
                        {
                            setRemove.Add(eWall);
                            break;
                        }
                    }
                    setTouching.Clear();
                }
                setWall.ExceptWith(setRemove);
                listSeat.AddRange(setWall);
                listSeat.AddRange(setCol);
                listSeat.AddRange(setBeam);
            }
            // Orders supports by their point on the beam relative to LeftSt; only the first and
            // last are kept. Supports with no point on the beam are left out, as GetSeatInfo does.
            listSeat.RemoveAll(e => GetAtLinePoint((Beam.Location as LocationCurve).Curve, e) == null);
            // SeatSort orders by descending distance from LeftSt, so listSeat[0] is the farthest
            // support and the last entry is the nearest.
            listSeat.Sort(SeatSort);
            if (listSeat.Count > 0)
            {
                setSeat.Add(listSeat[0]);
                setSeat.Add(listSeat[listSeat.Count - 1]);
            }
        }

        /// <summary>
        /// A support whose beam point coincides with LeftSt sorts after the other. Otherwise the
        /// nearer one sorts after: with distances 3 and 1 the result is -1, so 3 comes first. The
        /// method never returns 0, and equal distances give -1 in either order.
        /// </summary>
        private int SeatSort(Element left, Element right)
        {
            Curve c = (Beam.Location as LocationCurve).Curve;
            XYZ pleft = GetAtLinePoint(c, left);
            XYZ pright = GetAtLinePoint(c, right);
            if (pleft.IsAlmostEqualTo(LeftSt))
            {
                return 1;
            }
            if (pright.IsAlmostEqualTo(LeftSt))
            {
                return -1;
            }

            if (pleft.DistanceTo(LeftSt) < pright.DistanceTo(LeftSt))
            {
                return 1;
            }
            return -1;
        }
        /// <summary>
        /// 根据位置信息分跨
        /// 返回分好的跨的信息
        /// </summary>
        /// <returns></returns>
        protected IList<SpanInfo> SplitSpan()
        {
            IList<SpanInfo> list = new List<SpanInfo>();

            // The beam end closer to LeftSt becomes leftHorizontal. On a tie, end point 1 is taken
            // as the left end.
            Curve c = (Beam.Location as LocationCurve).Curve;
            XYZ l = c.GetEndPoint(0);
            XYZ r = c.GetEndPoint(1);

            XYZ leftHorizontal = null, rightHorizontal = null;
            if (l.DistanceTo(LeftSt) < r.DistanceTo(LeftSt))
            {
                leftHorizontal = l;
                rightHorizontal = r;
            }
            else
            {
                rightHorizontal = l;
                leftHorizontal = r;
            }



            // With no support, one span covers the beam, with zero-width, seat-less ends at both
            // beam ends.
            List<SeatInfo> listSeat = GetSeatInfo();
            if (listSeat.Count < 1)
            {
                SpanInfo span = new SpanInfo();
                span.Left = new SeatInfo(leftHorizontal, 0);
                span.Left.HasSeat = false;
                span.Right = new SeatInfo(rightHorizontal, 0);
                span.Right.HasSeat = false;
                span.SetBeams.Add(Beam);
                list.Add(span);
            }

            else if (listSeat.Count == 1)
            {
                // A single support goes on the side of the nearer beam end, and the other side
                // gets a zero-width SeatInfo with HasSeat false. A tie makes the support the right
                // seat.
                double ldis = listSeat[0].Position.DistanceTo(leftHorizontal);
                double rdis = listSeat[0].Position.DistanceTo(rightHorizontal);
                if (ldis < rdis)
                {
                    SpanInfo span = new SpanInfo();
                    span.Left = listSeat[0];
                    span.Left.HasSeat = true;

                    span.Right = new SeatInfo(rightHorizontal, 0);
                    span.Right.HasSeat = false;
                    span.SetBeams.Add(Beam);
                    list.Add(span);
                }
                else
                {
                    SpanInfo span = new SpanInfo();
                    span.Right = listSeat[0];
                    span.Right.HasSeat = true;

                    span.Left = new SeatInfo(leftHorizontal, 0);
                    span.Left.HasSeat = false;
                    span.SetBeams.Add(Beam);
                    list.Add(span);
                }
            }
            else if (listSeat.Count > 1)//排序
            {
                // Supports are sorted by distance from LeftSt and each neighbouring pair forms a
                // span, so n supports give n-1 spans that all hold the same Beam. SearchSeat
                // supplies at most two supports, which yields one span.
                listSeat.Sort(SeatInfoComparison);
                for (int i = 0; i < listSeat.Count - 1; ++i)
                {
                    SpanInfo span = new SpanInfo();
                    span.Left = listSeat[i];
                    span.Left.HasSeat = true;
                    span.Right = listSeat[i + 1];
                    span.Right.HasSeat = true;
                    span.SetBeams.Add(Beam);
                    list.Add(span);
                }
            }


            return list;
        }

        /// <summary>
        /// Orders by ascending distance from LeftSt, the opposite of SeatSort. Almost equal
        /// positions return 1, and the method never returns 0.
        /// </summary>
        protected int SeatInfoComparison(SeatInfo x, SeatInfo y)
        {
            if (x.Position.IsAlmostEqualTo(y.Position))
            {
                return 1;
            }
            if (x.Position.DistanceTo(LeftSt) > y.Position.DistanceTo(LeftSt))
            {
                return 1;
            }
            return -1;
        }
        private List<SeatInfo> GetSeatInfo()
        {
            Curve c = (Beam.Location as LocationCurve).Curve;

            List<SeatInfo> listSeat = new List<SeatInfo>();
            foreach (Element e in setSeat)
            {
                // Supports with no point on the beam curve are skipped and produce no SeatInfo.
                XYZ xyz = GetAtLinePoint(c, e);
                if (null == xyz)
                {
                    continue;
                }
                string strW = null;
                // Walls and other elements read different named parameters for their width, and an
                // empty value becomes "0.0".
                if (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls)
                {
                    strW = ElementUtil.GetParaValueByName(e, "厚度", true);
                    if (string.IsNullOrEmpty(strW))
                    {
                        strW = "0.0";
                    }
                }
                else
                {
                    strW = ElementUtil.GetParaValueByName(e, "b", true);
                    if (string.IsNullOrEmpty(strW))
                    {
                        strW = "0.0";
                    }
                }
                // The starting value of 500 is overwritten by TryParse, which yields 0 when
                // parsing fails. Width receives half the parsed number, so "0.6" gives 0.3.
                double horizontalW = 500;//横向宽度
                double.TryParse(strW, out horizontalW);

                // The support point is replaced by the nearer beam end point, so each SeatInfo
                // sits on an end of the curve; a tie picks end point 1.
                if (xyz.DistanceTo(c.GetEndPoint(0)) < xyz.DistanceTo(c.GetEndPoint(1)))
                {
                    xyz = c.GetEndPoint(0);
                }
                else
                {
                    xyz = c.GetEndPoint(1);
                }

                SeatInfo seat = new SeatInfo(xyz, horizontalW / 2);
                listSeat.Add(seat);
            }
            return listSeat;
        }

        public IList<SpanInfo> GetSpanInfo()
        {
            // SearchSeat must run first because SplitSpan reads setSeat through GetSeatInfo. The
            // result is also kept in SpanInfos.
            SearchSeat();
            spanInfos = SplitSpan();
            return spanInfos;
        }

        /// <summary>
        /// 列支座判断
        /// </summary>
        /// <param name="beam"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public static bool ColumnSeatJudge(Element beam, Element column)
        {
            if (BeamUtil.IsBeamInColumn(beam, column))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 梁支座判断
        /// </summary>
        /// <param name="beam"></param>
        /// <param name="seat"></param>
        /// <returns></returns>
        public static bool BeamSeatJudge(Element beam, Element seat)
        {
            if (seat.Category.Id.IntegerValue != (int)BuiltInCategory.OST_StructuralFraming)
            {
                return false;
            }
            Location beamLocation = beam.Location;
            if (!(beamLocation is LocationCurve))
            {
                return false;
            }

            Curve beamcurve = (beamLocation as LocationCurve).Curve;
            Location seatLocation = seat.Location;
            if (!(seatLocation is LocationCurve))
            {
                return false;
            }
            Curve seatCurve = (seatLocation as LocationCurve).Curve;

            // The angle check uses the chord between each curve's end points, so an arc is judged
            // by its chord.
            Line line1 = Line.CreateBound(beamcurve.GetEndPoint(0), beamcurve.GetEndPoint(1));
            Line line2 = Line.CreateBound(seatCurve.GetEndPoint(0), seatCurve.GetEndPoint(1));

            double dangle = line1.Direction.AngleTo(line2.Direction);
            // The angle is folded into 0..π/2 so line direction does not matter, and anything
            // under π/4 is rejected. For example, 90° passes, while 150° folds to 30° and fails.
            if (dangle > System.Math.PI / 2)
            {
                dangle = System.Math.PI - dangle;
            }
            if (dangle < System.Math.PI / 4)
            {
                return false;
            }
            // Both widths come from the B parameter and are 0 when missing or unparsable. The
            // candidate passes only if its width is not larger than the beam's: 0.8 against 1.0
            // passes, 1.2 fails.
            string strW = ElementUtil.GetParaValueByName(beam, "B", true);
            double beamW = 0.0;
            double.TryParse(strW, out beamW);
            String strS = ElementUtil.GetParaValueByName(seat, "B", true);
            double seatW = 0.0;
            double.TryParse(strS, out seatW);
            if (beamW < seatW)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 墙支座判断
        /// 梁不与预期支座主轴平行
        /// </summary>
        /// <param name="beam"></param>
        /// <param name="wall"></param>
        /// <returns></returns>
        public static bool WallSeatJudge(Element beam, Element wall)
        {
            // Uses the same chord angle test as BeamSeatJudge but has no width check, so a wall
            // within 45° of the beam's direction is rejected.
            if (wall.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Walls)
            {
                return false;
            }
            Location beamLocation = beam.Location;
            if (!(beamLocation is LocationCurve))
            {
                return false;
            }
            Curve beamcurve = (beamLocation as LocationCurve).Curve;
            Location wallLocation = wall.Location;
            if (!(wallLocation is LocationCurve))
            {
                return false;
            }
            Curve wallCurve = (wallLocation as LocationCurve).Curve;

            Line line1 = Line.CreateBound(beamcurve.GetEndPoint(0), beamcurve.GetEndPoint(1));
            Line line2 = Line.CreateBound(wallCurve.GetEndPoint(0), wallCurve.GetEndPoint(1));

            double dangle = line1.Direction.AngleTo(line2.Direction);
            if (dangle > System.Math.PI / 2)
            {
                dangle = System.Math.PI - dangle;
            }
            if (dangle < System.Math.PI / 4)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据一条曲线 获取另一条样条线的距离最近的点
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static XYZ GetAtLinePoint(Curve curve, Element element)
        {
            Line atline = null;
            try
            {
                if (element.Location is LocationCurve)
                {
                    Curve sCurve = (element.Location as LocationCurve).Curve;
                    atline = Line.CreateBound(sCurve.GetEndPoint(0), sCurve.GetEndPoint(1));
                }
                else if (element.Location is LocationPoint)
                {
                    XYZ xyz = (element.Location as LocationPoint).Point;
                    atline = Line.CreateBound(xyz, xyz + XYZ.BasisZ * 1000 / MathUtil.FT2MM);
                }
                else
                {
                    BoundingBoxXYZ box = element.get_BoundingBox(null);
                    XYZ m = new XYZ((box.Min.X + box.Max.X) / 2, (box.Max.Y + box.Min.Y) / 2, (box.Min.Z + box.Max.Z) / 2);
                    atline = Line.CreateBound(m, m + XYZ.BasisZ * 1000 / MathUtil.FT2MM);
                }
            }
            catch
            {
                BoundingBoxXYZ box = element.get_BoundingBox(null);
                XYZ m = new XYZ((box.Min.X + box.Max.X) / 2, (box.Max.Y + box.Min.Y) / 2, (box.Min.Z + box.Max.Z) / 2);
                atline = Line.CreateBound(m, m + XYZ.BasisZ * 1000 / MathUtil.FT2MM);
            }
            // The first intersection with the beam curve is used. If there is none, the crossing
            // is taken from the beam's chord against the skew support line. Either way the point
            // is projected onto the curve, so the result lies on the beam, or is null when no
            // point is found.
            IntersectionResultArray arr = new IntersectionResultArray();
            curve.Intersect(atline, out arr);
            XYZ p = null;
            if (arr != null && arr.Size > 0)
            {
                IntersectionResult ret = arr.get_Item(0);
                p = ret.XYZPoint;
            }
            else
            {
                Line ln = Line.CreateBound(curve.GetEndPoint(0), curve.GetEndPoint(1));
                p = GetNoncoplanarCrossPoint(ln, atline);
            }
            if (p == null)
            {
                return null;
            }
            return curve.Project(p).XYZPoint;
        }

        /// <summary>
        /// 两直线垂直于左直线投影平面上的点
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static XYZ GetNoncoplanarCrossPoint(Line left, Line right)
        {
            // The plane has normal vec1 × vec2 and passes through st2, so it contains the right
            // line and is parallel to the left one. Projecting left's ends into it and
            // intersecting the unbound lines gives the point on right nearest the left line. Note
            // that right is made unbound in place, which changes the caller's line object.
            XYZ st1 = left.GetEndPoint(0);
            XYZ ed1 = left.GetEndPoint(1);
            XYZ st2 = right.GetEndPoint(0);
            XYZ ed2 = right.GetEndPoint(1);

            //垂直
            XYZ vec1 = left.Direction;
            XYZ vec2 = right.Direction;

            XYZ vecReal = vec1.CrossProduct(vec2);
            double a = vecReal.X;
            double b = vecReal.Y;
            double c = vecReal.Z;
            double d = -vecReal.X * st2.X - vecReal.Y * st2.Y - vecReal.Z * st2.Z;
            AuxiliaryPlane plane = new AuxiliaryPlane(a, b, c, d);
            //获取点在平面上的投影点
            XYZ st1Pjt = plane.getPtPjt(st1);
            XYZ ed1Pjt = plane.getPtPjt(ed1);
            Line newLine1 = Line.CreateBound(st1Pjt, ed1Pjt);
            newLine1.MakeUnbound();
            IntersectionResultArray retu = null;
            right.MakeUnbound();
            right.Intersect(newLine1, out retu);
            XYZ ptCross = null;
            if (retu != null)
            {
                ptCross = retu.get_Item(0).XYZPoint;
            }
            return ptCross;
        }

        /// <summary>
        /// 去除冲突过多的构件
        /// </summary>
        /// <param name="argus"></param>
        /// <returns></returns>
        public static IList<Element> DelSeatOverlap(IList<Element> argus)
        {
            // Keeps each element for which ElementIntersectsElementFilter finds nothing among the
            // ids captured at the start. Each pass removes index i and steps back, so argus[0] is
            // read every time and the caller's list is empty on return.
            IList<Element> argusreturn = new List<Element>();
            if (argus.Count < 1)
            {
                return argusreturn;
            }
            Document document = argus[0].Document;
            IList<ElementId> ids = new List<ElementId>();
            foreach (Element e in argus)
            {
                ids.Add(e.Id);
            }
            for (int i = 0, size = argus.Count; i < size; i++)
            {
                ElementIntersectsElementFilter filter = new ElementIntersectsElementFilter(argus[i]);
                IList<Element> interList = new List<Element>();
                FilteredElementCollector collector = new FilteredElementCollector(document, ids);
                IList<Element> dels = collector.WherePasses(filter).ToElements();
                Element current = argus[i];
                argus.RemoveAt(i);
                i--;
                size--;
                if (dels.Count < 1)
                {
                    argusreturn.Add(current);
                }
            }

            return argusreturn;
        }

    }
}
