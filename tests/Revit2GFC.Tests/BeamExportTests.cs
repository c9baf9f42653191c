/*
 * Exports a beam test model with its beam types mapped, then checks the 1F storey of the resulting
 * XML: each beam's span rows, its unit-wide properties, and the line and axis offsets on its Edo
 * node. xUnit makes a new instance for every test, so the constructor gives each test a fresh
 * export. Tests that need a changed model open and export their own copy. Ents are found by
 * Description and joined to their Edo by ElementID equal to EntID.
 */
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB;
using Revit2GFCControls;
using Xunit;

namespace Revit2GFC.Tests
{
    public class BeamExportTests
    {
        /// <summary>
        /// The Floor node whose Description is 1F; every helper below searches only under it.
        /// </summary>
        private readonly XmlNode m_Storey;

        public BeamExportTests()
        {
            Document doc = TestModel.Open(TestModel.Beams);
            TestModel.MapTypes(doc, TestModel.BeamTypes);
            m_Storey = TestModel.Export(doc).SelectSingleNode("/File/Floor[@Description='1F']");
        }

        private XmlElement Beam(string name)
        {
            // A name with no matching Ent gives null here, so the caller's next use fails.
            return (XmlElement)m_Storey.SelectSingleNode("Ent[@Description='" + name + "']");
        }

        private XmlElement Edo(XmlElement beam)
        {
            // An Edo belongs to the beam whose ElementID equals the Edo's EntID.
            return (XmlElement)m_Storey.SelectSingleNode("Edo[@EntID='" + beam.GetAttribute("ElementID") + "']");
        }

        private static string Spans(XmlElement beam)
        {
            // Each BeamSpan becomes its name=value pairs in attribute order, with empty values
            // dropped, and the spans are joined by " | ". Whole rows can then be compared as one
            // string; the row with ID -1 comes before the real spans.
            return string.Join(" | ", beam.SelectNodes("BeamSpans/BeamSpan").Cast<XmlElement>().Select(s =>
                string.Join(" ", s.Attributes.Cast<XmlAttribute>().Where(a => a.Value != "").Select(a => a.Name + "=" + a.Value))));
        }

        [Fact]
        public void ExportsAFrameBeamOfThreeSpansOnFourColumns()
        {
            XmlElement kl1 = Beam("KL1(3)");
            // SptParam is 0, 6000, 12000 and 18000 for the four supports on the 0..18000 line.
            // Only span 1 carries the side, left and bottom bars, and later spans list only what
            // differs.
            Assert.Equal("ID=-1 SptType=25 SptLeft=250.00 SptRight=250.00 SptParam=0.00 | " +
                "ID=1 SptType=25 SptLeft=250.00 SptRight=250.00 SptParam=6000.00 SectionWidth=300 SectionHeight=600 StartPtTopElev=3.00 EndPtTopElev=3.00 SideBar=G4C12 LeftPileBar=4C25 RightPileBar=4C25 SpanBar=(2C12) BottomBar=4C22 | " +
                "ID=2 SptType=25 SptLeft=250.00 SptRight=250.00 SptParam=12000.00 SectionWidth=300 SectionHeight=600 StartPtTopElev=3.00 EndPtTopElev=3.00 RightPileBar=4C25 SpanBar=(2C12) | " +
                "ID=3 SptType=25 SptLeft=250.00 SptRight=250.00 SptParam=18000.00 SectionWidth=300 SectionHeight=600 StartPtTopElev=3.00 EndPtTopElev=3.00 RightPileBar=4C25 BottomBar=12C22",
                Spans(kl1));
            // the through bars of the unit: the fewest top bars with the first support bar, the fewest bottom bars of the one grade
            Assert.Equal("GARTADORType=0 SectionWidth_JZBZ=300 SectionHeight_JZBZ=600 StartPtTopElev=3.00 EndPtTopElev=3.00 SpanCount=3 TopThroughBar=2C25+(2C12) BottomThroughBar=3C22 " +
                "SideBar=G4C12 HoopBar=C8@100/200(2) AseismaticLevel=1 GARTADORConcGradeID=3", RevitExportTests.Props(kl1, "EntProp"));
            // RevitID 61 is put in front of the Edo props. The axis offset of 150 is half the 300
            // width; it is given per span and once for the whole unit.
            Assert.Equal("61 Line=0.0,0.0;18000.0,0.0 AxisOffset=1,150|2,150|3,150 AxisOffset_JZBZ=150",
                Edo(kl1).GetAttribute("RevitID") + " " + RevitExportTests.Props(Edo(kl1), "EdoProp"));
        }

        [Fact]
        public void JoinsASpanDrawnBackwardsAndReadsItsBeamWideBars()
        {
            // KL1's middle span drawn from its far end; its first span alone holds the beam-wide top bar in '+' notation,
            // and its stirrup's grade is the grade glyph
            Document doc = TestModel.Open(TestModel.Beams.Replace("6000,0,3000 12000,0,3000", "12000,0,3000 6000,0,3000").Replace("C8@100", "\uE0028@100")
                .Replace("<Parameter name='左支座负筋'", "<Parameter name='0' type='String'>2C28+(2C14)</Parameter><Parameter name='左支座负筋'"));
            TestModel.MapTypes(doc, TestModel.BeamTypes);
            // starts-with finds the joined beam without depending on the span count written in its
            // name.
            string props = RevitExportTests.Props(TestModel.Export(doc).SelectSingleNode("/File/Floor[@Description='1F']/Ent[starts-with(@Description,'KL1')]"), "EntProp");
            // The backwards span still joins into one three-span unit, and the '+' notation from
            // the first span comes out unchanged as the top through bar.
            Assert.Contains("SpanCount=3 TopThroughBar=2C28+(2C14) ", props);
            // The grade glyph is read as C, so HoopBar matches the plain model's.
            Assert.Contains("HoopBar=C8@100/200(2) ", props);
        }

        [Fact]
        public void ExportsSingleBeamsOfEachTypeWithWallsAsSupports()
        {
            // L1 rests on walls, so its supports have SptLeft and SptRight of 100 rather than the
            // 250 of KL1's columns. It lists no bars.
            Assert.Equal("ID=-1 SptType=25 SptLeft=100.00 SptRight=100.00 SptParam=0.00 | " +
                "ID=1 SptType=25 SptLeft=100.00 SptRight=100.00 SptParam=6000.00 SectionWidth=300 SectionHeight=600 StartPtTopElev=3.00 EndPtTopElev=3.00", Spans(Beam("L1(1)")));
            // GARTADORType per beam kind, in the order of the names: 0, 5, 2, 1, 6.
            Assert.Equal(new[] { "0", "5", "2", "1", "6" }, new[] { "KL1(3)", "WKL1(1)", "KZL1(1)", "L1(1)", "JZL1(1)" }.Select(name =>
                Beam(name).SelectSingleNode("EntProp[@Name='GARTADORType']/@Value").Value));
            // The report counts 普通梁 twice and each other kind once.
            Assert.Equal(new[] { 1, 1, 1, 2, 1 }, new[] { "框梁", "屋框梁", "框支梁", "普通梁", "井字梁" }.Select(kind => ExportReportUtil.GLDTypeCounts[kind]));
        }

        [Fact]
        public void ExportsAnArcBeam()
        {
            XmlElement l2 = Beam("L2(1)");
            // The arc's Line value adds two fields after its two end points, unlike the two-point
            // lines of straight beams.
            Assert.Equal("0.0,50000.0;6000.0,50000.0;5560.7;2", Edo(l2).SelectSingleNode("EdoProp[@Name='Line']/@Value").Value);
            // SptParam 6337.46 is longer than the 6000 chord between the end points, so the span
            // length follows the arc.
            Assert.Contains("SptParam=6337.46", Spans(l2));
        }

        [Fact]
        public void ExportsCouplingBeams()
        {
            // A coupling beam's bars are props of the Ent itself (TopHoriBar, BottomHoriBar,
            // SideBar, HoopBar), with no unit-level through bars.
            Assert.Equal("SectionWidth=300 SectionHeight=600 StartPtTopElev=3.00 EndPtTopElev=3.00 TopHoriBar=2C20 BottomHoriBar=2C20 SideBar=C12@200 HoopBar=A10@100 " +
                "AseismaticLevel=1 GARTADORConcGradeID=3", RevitExportTests.Props(Beam("LL1"), "EntProp"));
            // LL1's line runs from 2000 to 3000 at y 60000, with offset 150, which is half of its
            // 300 width.
            Assert.Equal("Line=2000.0,60000.0;3000.0,60000.0 AxisOffset=150.00", RevitExportTests.Props(Edo(Beam("LL1")), "EdoProp"));
            // with no width the beam is 100 wide, and its line lies in its middle
            Assert.Equal("Line=4000.0,60000.0;5000.0,60000.0 AxisOffset=50.00", RevitExportTests.Props(Edo(Beam("LL2")), "EdoProp"));
        }
    }
}
