/*
 * xUnit tests that pin down the reinforcement, geometry and text helpers by comparing their output
 * with values worked out by hand. The cases cover bar and hoop layout for rectangular and round
 * columns, bar-notation parsing, bar points and stirrup lengths for an L-shaped wall column, bar
 * and section labels, ray and circle crossings, point sorting, arrow heads, and element equality.
 * Each test builds its own inputs, so the tests share no state and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prilelia.Velo.BimDataModel;
using ZenbeZa.CalculateHelper;
using ZenbeZa.GModel;
using ZenbeZa.GModel.Geometry;
using Xunit;

namespace Revit2GFC.Tests
{
    public class ZenbeZaTests
    {
        /// <summary>
        /// Builds a point in the plane with Z fixed at 0, because the assertions compare whole
        /// Point3D values and every expected point must match on Z as well.
        /// </summary>
        private static Point3D P(double x, double y)
        {
            return new Point3D(x, y, 0);
        }

        [Fact]
        public void RectangularColumnBarsAndHoops()
        {
            var x = new LongitudeBar { Number = 2, Diameter = 20, BarGrade = "C" };
            var y = new LongitudeBar { Number = 2, Diameter = 18, BarGrade = "C" };
            var corner = new LongitudeBar { Number = 4, Diameter = 25, BarGrade = "C" };
            List<OutPutOrdinateInfo> bars;
            List<OutPutStirruptInfo> hoops;
            // 400x600, cover 25, hoop 8, bar 20: corner bars sit 25+8+20 in from each face
            ColumnCalculateHelper.GetRecReinInfo(out bars, out hoops, P(0, 0), 25, 400, 600, 8, 20, 0, 2, 2, 4, 4, x, y, corner);

            // Half of 400 less 53 gives 147, and half of 600 less 53 gives 247, so the first four
            // bars are the corners, listed anticlockwise from bottom-left.
            Assert.Equal(new[] { P(-147, -247), P(147, -247), P(147, 247), P(-147, 247) }, bars.Take(4).Select(b => b.Pt));
            Assert.All(bars.Take(4), b => Assert.Equal(25, b.BarInfo.Diameter));
            // The corner bars span 294 across X, so two bars spaced evenly between them fall at
            // -147 + 98 = -49 and at 49.
            Assert.Equal(new[] { -49.0, 49.0 }, bars.Where(b => b.BarInfo.Diameter == 20).Select(b => b.Pt.X).Distinct());
            // The corner bars span 494 along Y, so the two bars on each side lie a third of the
            // way in, at ±494/6 ≈ ±82.33. That makes four such bars, counting both sides.
            Assert.Equal(4, bars.Count(b => b.BarInfo.Diameter == 18 && Math.Abs(Math.Abs(b.Pt.Y) - 494.0 / 6) < 1e-9));

            // the outer hoop first, through the corner bars; then one tie each way for the (4) legs
            Assert.Equal(3, hoops.Count);
            // The rectangular hoop records double.MinValue as its radius, while the round hoop in
            // the next test records a real radius.
            Assert.Equal(double.MinValue, hoops[0].Radius);
            // Both lists are sorted before comparing, so the order in which the hoop lists its
            // corners does not matter.
            Assert.Equal(bars.Take(4).Select(b => b.Pt).OrderBy(p => p.X).ThenBy(p => p.Y), hoops[0].PtList.OrderBy(p => p.X).ThenBy(p => p.Y));
            // The HashSet depends on Point3D's equality and hash, so a hoop point only counts if
            // it matches a bar point exactly.
            var barPoints = new HashSet<Point3D>(bars.Select(b => b.Pt));
            Assert.All(hoops.Skip(1), h => Assert.Equal(4, h.PtList.Count));
            Assert.All(hoops.SelectMany(h => h.PtList), p => Assert.Contains(p, barPoints));
        }

        [Fact]
        public void RoundColumnBarsAndHoops()
        {
            List<OutPutOrdinateInfo> bars;
            List<OutPutStirruptInfo> hoops;
            ColumnCalculateHelper.GetCircleReinInfo(out bars, out hoops, 300, 25, 8, 20, 8, 4);

            Assert.Equal(8, bars.Count);
            // Each bar centre lies on a circle of radius 247, checked to 6 decimal places.
            Assert.All(bars, b => Assert.Equal(247, Math.Sqrt(b.Pt.X * b.Pt.X + b.Pt.Y * b.Pt.Y), 6));
            // The hoop radius of 271 is 24 larger than the bar circle, and the hoop carries two
            // points, unlike the four corners of the rectangular hoop.
            Assert.Equal(271, hoops[0].Radius);
            Assert.Equal(2, hoops[0].PtList.Count);
            var barPoints = new HashSet<Point3D>(bars.Select(b => b.Pt));
            // Besides the outer hoop there are four ties, and each one is a two-point chord
            // joining two bar centres.
            Assert.Equal(4, hoops.Count - 1);
            Assert.All(hoops.Skip(1), h => Assert.True(h.PtList.Count == 2 && h.PtList.All(barPoints.Contains)));
        }

        [Theory]
        [InlineData("C10@100(4)", 4, 10, "C", "@100")]
        [InlineData("4C20", 4, 20, "C", "-")]
        [InlineData("C10@100", 0, 10, "C", "@100")]
        [InlineData("A8@100 4C20", 4, 20, "C", "-")]
        [InlineData("纵筋", 0, 0, "-", "-")]
        public void BarNotation(string text, int num, int d, string grade, string spacing)
        {
            int barNum = 0, barD = 0;
            // The refs start at 0 and "-", so any field the parser does not set keeps these
            // values. "纵筋" leaves all four at their defaults, and "C10@100" leaves the count at 0.
            string barGrade = "-", barSpac = "-";
            BarInfoReader.Parse(text, ref barNum, ref barD, ref barGrade, ref barSpac);
            // Boxing the four results into one array checks them all in a single assertion. With
            // two tokens, the result matches the second token alone, so "A8@100 4C20" reports
            // spacing "-".
            Assert.Equal(new object[] { num, d, grade, spacing }, new object[] { barNum, barD, barGrade, barSpac });
        }

        [Fact]
        public void WallColumnBarPointsOnLShape()
        {
            var design = new WallColumnReinbarDesign();
            // The outline is an L with legs 200 thick, and its inner corner is at (200,200).
            var outline = new List<Point3D> { P(0, 0), P(800, 0), P(800, 200), P(200, 200), P(200, 800), P(0, 800) };
            var points = design.GetlongitudeBarPoint(30, 200, outline);
            // inset by the cover, with the inner corner projected onto the opposite faces
            Assert.Equal(new[] { P(30, 30), P(170, 30), P(770, 30), P(770, 170), P(170, 170), P(170, 770), P(30, 770), P(30, 170) }, points);

            // a short haunch in the inner corner is merged into the corner it cuts
            var haunched = new List<Point3D> { P(0, 0), P(800, 0), P(800, 200), P(250, 200), P(200, 250), P(200, 800), P(0, 800) };
            // The haunched outline replaces the inner corner with a 50-unit chamfer, yet it must
            // give the very same eight points.
            Assert.Equal(points, design.GetlongitudeBarPoint(30, 200, haunched));

            // An outline of only three points is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => design.GetlongitudeBarPoint(30, 200, outline.Take(3).ToList()));
        }

        [Fact]
        public void WallColumnStirrupLengthsDropOverlaps()
        {
            var design = new WallColumnReinbarDesign { LongitudeBarDiameter = 20, StirrupBarDiameter = 8, StirrupBarDiameterX = 8 };
            design.StirrupBarPoints.Add(new List<Point3D> { P(0, 0), P(300, 0), P(300, 500), P(0, 500) });
            design.StirrupBarPoints.Add(new List<Point3D> { P(100, 0), P(100, 500) });
            design.StirrupBarPoints.Add(new List<Point3D> { P(0, 100), P(0, 400) });
            design.StirrupBarPointsX.Add(new List<Point3D> { P(0, 200), P(300, 200) });
            design.StirrupBarPointsX.Add(new List<Point3D> { P(0, 0), P(300, 0) });

            // each leg adds (20+8) - 2*(10+8-18) = 28; the leg lying on the hoop is not counted
            design.StirrupBarSpace = 100;
            // The hoop contributes 1600, which is 2 × (300 + 500). The middle leg contributes 500
            // + 28 = 528, and each X leg contributes 300 + 28 = 328. The lengths are read again
            // after the spacing changes, so they reflect the current properties.
            Assert.Equal(new[] { 1600 + 4 * 28 + 528.0, 2 * 328.0 }, new[] { design.StirrupBarLength, design.StirrupBarLengthX });
            // with equal spacings the X leg on the hoop's edge is counted once
            design.StirrupBarSpaceX = 100;
            Assert.Equal(new[] { 1600 + 4 * 28 + 528.0, 328.0 }, new[] { design.StirrupBarLength, design.StirrupBarLengthX });
        }

        [Fact]
        public void BarAndSectionText()
        {
            var bar = new LongitudeBar { Number = 6, Diameter = 20, RowOneNumber = 4, RowTwoNumber = 2, LongitudeBarClass = ReinBarGrade.HRB400 };
            // The label holds the count, a grade letter for HRB400, the diameter and the two row
            // counts.
            Assert.Equal("6C20 4/2", bar.GetFormString());
            bar.CutRowTwoNumber = 1;
            // Passing false puts row two first, followed by its cut count in brackets, and then
            // row one.
            Assert.Equal("6C20 2(-1)/4", bar.GetFormString(false));
            // A second diameter group is joined with "+".
            Assert.Equal("2C25+2C20", new LongitudeBar { Number = 2, Diameter = 25, Number2 = 2, Diameter2 = 20, LongitudeBarClass = ReinBarGrade.HRB400 }.GetFormString());
            // A Name is placed in front, "A" appears when no class is set, and here the row counts
            // do not appear.
            Assert.Equal("G4A12", new LongitudeBar { Name = "G", Number = 4, Diameter = 12, RowOneNumber = 4, RowTwoNumber = 2 }.GetFormString());

            Assert.Equal("300x600", BaseProfile.GetProfileStr(new RectangleProfile { B = 300, H = 600 }));
            Assert.Equal("300x600/400", BaseProfile.GetProfileStr(new VariableProfile { B = 300, BottomH = 600, TopH = 400 }));
            // An empty base profile yields an empty string. In the h0 check, 600 - 25 - 8 - 10 =
            // 557 and 600 - 25 - 8 - 20 - 12.5 = 534.5, and the integer result reports 535.
            Assert.Equal("", BaseProfile.GetProfileStr(new BaseProfile()));
            // h0 = h - c - dv - d/2 for one row, h - c - dv - d - max(d, 25)/2 for two
            Assert.Equal(new[] { 557, 535 }, new[] { BaseProfile.GetH0(600, 1, 8, 20, 25), BaseProfile.GetH0(600, 2, 8, 20, 25) });

            Assert.Equal(BeamType.WKL, BeamTypeConvert.ToBeamType("屋面框架梁"));
            // This name comes out as KL.
            Assert.Equal(BeamType.KL, BeamTypeConvert.ToBeamType("连梁"));
            Assert.Equal("井字梁", BeamTypeConvert.ToString(BeamType.JZL));
        }

        [Fact]
        public void RayCrossingAndPointOrder()
        {
            // a ray from (0,0) through (10,0) meets a circle beyond its end point; a segment does not
            var line = new BeamLine(P(0, 0), P(10, 0));
            List<Point3D> pts;
            Assert.True(line.IntersectCircle(P(100, 0), 20, out pts, 1));
            // The crossings are at 100 ± 20 on the X axis; they are sorted because their order is
            // not fixed.
            Assert.Equal(new[] { P(90, 0), P(110, 0) }, pts.OrderBy(p => p.X));
            // A circle behind the ray's start point is not hit.
            Assert.False(line.IntersectCircle(P(-100, 0), 20, out pts, 1));
            Assert.False(line.IntersectCircle(P(100, 0), 20, out pts, 2));

            // one turn round the centre for a room across the Y axis, given row by row, and for a 100 m hall
            var room = new List<Point3D> { P(-1000, 2000), P(5000, 2000), P(-1000, -1000), P(5000, -1000) };
            // The list is reordered in place. It starts at the top-left corner, runs down the left
            // side, along the bottom, and up the right side.
            GraphicTools.ClockwiseSortPoints(room);
            Assert.Equal(new[] { P(-1000, 2000), P(-1000, -1000), P(5000, -1000), P(5000, 2000) }, room);
            var hall = new List<Point3D> { P(0, 0), P(100000, 0), P(100000, 60000), P(0, 60000) };
            GraphicTools.ClockwiseSortPoints(hall);
            // The hall has coordinates up to 100000 but follows the same order, again starting at
            // the corner with the smallest X and largest Y.
            Assert.Equal(new[] { P(0, 60000), P(0, 0), P(100000, 0), P(100000, 60000) }, hall);
        }

        [Fact]
        public void StirrupLegsAndArrowHeads()
        {
            // the Y leg of a compound stirrup stays level at a 60 degree corner
            var legs = new BimDrawRectangleHelper().GetDrawHexagonRectangleCompoundStirrup(new List<Point3D>(), new List<Point3D> { P(0, 100), P(300, 100) }, 8, 20, new List<int>(), new List<int> { 0 }, Math.PI / 3);
            // The level is checked to 9 decimal places, to allow for rounding in the angle
            // arithmetic.
            Assert.Equal(legs[2][0].Y, legs[3][0].Y, 9);

            // arrow heads leave their leg at 30 degrees
            var arrows = new BimDrawCircleHelper().GetArrowPoint(10, 4, 10, 0, new List<Point2D> { new Point2D(0, 0), new Point2D(0, 0) });
            // 18.660254038 equals 10 + 10·cos 30° and 5 equals 10·sin 30°. Rounding to 9 places
            // removes floating-point noise.
            Assert.Equal(new[] { 18.660254038, 5 }, new[] { arrows[0][0].X, arrows[0][0].Y }.Select(v => Math.Round(v, 9)));
            // The second head mirrors the first in X.
            Assert.Equal(new[] { -18.660254038, 5 }, new[] { arrows[1][2].X, arrows[1][2].Y }.Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void NewIdsAndEqualElements()
        {
            var loaded = new MyGuid("9000007");
            // An id built from a string differs from a freshly generated one.
            Assert.NotEqual(loaded, MyGuid.NewGuid());

            // elements that are equal hash alike, so a set keeps one
            var set = new HashSet<GElement> { new GElement { OriginName = "KZ1", ElementID = 1 }, new GElement { OriginName = "KZ1", ElementID = 2 } };
            Assert.Single(set);
        }
    }
}
