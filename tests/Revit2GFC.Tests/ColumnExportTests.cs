/*
 * Exports a column test model and checks each column's Ent on 1F: its section props, the bars
 * under BarSectionInfo, and one Edo per placed instance. The field initializer runs Export before
 * each test. Export maps the types, sets Sfrc on the 墙柱 node of storey 1 through the storey
 * manager, and saves that before exporting. Tests that change the model replace m_Storey with
 * their own export, and from then on the Column, Bars and Edos helpers read that export. Columns
 * are found by Description and their Edos by EntID.
 */
using System;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB;
using Revit2GFCControls;
using Revit2GFCModel;
using Revit2GFCModel.ExportGFC;
using Xunit;

namespace Revit2GFC.Tests
{
    public class ColumnExportTests
    {
        /// <summary>
        /// Set again for each test instance; a test with its own model reassigns it before it calls
        /// the helpers.
        /// </summary>
        private XmlNode m_Storey = Export(TestModel.Open(TestModel.Columns));

        /// <summary>Maps the column types, sets the wall columns' grade on 1F, exports and gives 1F.</summary>
        private static XmlNode Export(Document doc)
        {
            TestModel.MapTypes(doc, TestModel.ColumnTypes);
            // Read must run before the update and Save before the export, so that the export,
            // which reads only the document, sees Sfrc 40.
            GFloorManager storeys = new RevitGFCModel(doc).GFloorManager;
            storeys.Read(doc);
            storeys.GetElementSetNode("墙柱", 1).UpdateProperty("Sfrc", "40");
            storeys.Save(doc);
            return TestModel.Export(doc).SelectSingleNode("/File/Floor[@Description='1F']");
        }

        private XmlElement Column(string name)
        {
            return (XmlElement)m_Storey.SelectSingleNode("Ent[@Description='" + name + "']");
        }

        private static string Bars(XmlElement column)
        {
            // Each bar is written as ID:BarInfo@position. A VertBar gives its Pt. A hoop or tie
            // gives its Pts, the IDs of the vertical bars it passes through with the first
            // repeated to close it, followed by its Radius, which is empty unless the hoop is
            // round.
            return string.Join(" ", column.SelectNodes("BarSectionInfo/*").Cast<XmlElement>().Select(b =>
                b.GetAttribute("ID") + ":" + b.GetAttribute("BarInfo") + "@" + (b.Name == "VertBar" ? b.GetAttribute("Pt") : b.GetAttribute("Pts") + b.GetAttribute("Radius"))));
        }

        private string Edos(XmlElement column)
        {
            // One entry per placed instance, as RevitID:InsertPt/Angle, with the angle in radians
            // to two decimals.
            return string.Join(" ", m_Storey.SelectNodes("Edo[@EntID='" + column.GetAttribute("ElementID") + "']").Cast<XmlElement>().Select(e =>
                e.GetAttribute("RevitID") + ":" + e.SelectSingleNode("EdoProp[@Name='InsertPt']/@Value").Value + "/" + e.SelectSingleNode("EdoProp[@Name='Angle']/@Value").Value));
        }

        [Fact]
        public void ExportsARectangularColumnWithItsDrawnSection()
        {
            XmlElement kz1 = Column("KZ1");
            // A 500 by 500 section gives corner points at ±250 around its centre.
            Assert.Equal("Type=0 TopElev=3.00 BottomElev=0.00 SectionType=0 SectionWidth=500 SectionHeight=500 SectionInfo=-250.0,-250.0;-250.0,250.0;250.0,250.0;250.0,-250.0 " +
                "AseismaticLevel=-1 GARTADORConcGradeID=3", RevitExportTests.Props(kz1, "EntProp"));
            // the bars drawn around the section's centre; the outer hoop through the corner bars, one tie each way
            Assert.Equal("1:C25@-200.0,-200.0 2:C25@0.0,-200.0 3:C25@200.0,-200.0 4:C25@200.0,0.0 5:C25@200.0,200.0 6:C25@0.0,200.0 7:C25@-200.0,200.0 8:C25@-200.0,0.0 " +
                "9:C10@100@1,3,5,7,1 10:C10@100@2,6 11:C10@100@4,8", Bars(kz1));
            // StartsWith, because KZ1 has more placed instances; WritesIdenticalColumnsOnce lists
            // them all.
            Assert.StartsWith("41:0.0,0.0/0.00", Edos(kz1));
        }

        [Fact]
        public void ExportsARoundColumn()
        {
            XmlElement kz2 = Column("KZ2");
            // Skip(3).Take(2) picks the fourth and fifth props, SectionType and SectionWidth, so
            // the test ignores the rest.
            Assert.Equal("SectionType=1 SectionWidth=300", string.Join(" ", RevitExportTests.Props(kz2, "EntProp").Split(' ').Skip(3).Take(2)));
            XmlElement[] bars = kz2.SelectNodes("BarSectionInfo/VertBar").Cast<XmlElement>().ToArray();
            // ten bars on the circle 300 - 20 cover - 10 hoop - 20 bar, and the round hoop at 300 - 20 - 5
            Assert.Equal(10, bars.Length);
            // The distance from the centre, sqrt(x² + y²), must equal 250 when rounded to whole
            // numbers (precision 0).
            Assert.All(bars, b => Assert.Equal(250, Math.Sqrt(b.GetAttribute("Pt").Split(',').Sum(v => double.Parse(v) * double.Parse(v))), 0));
            Assert.Equal("275", ((XmlElement)kz2.SelectSingleNode("BarSectionInfo/HoopBar")).GetAttribute("Radius"));
        }

        /// <summary>
        /// Corners at x ±150 and y ±250 make a 300 by 500 section. The two C20 bars at x ±50 split
        /// the 300 into thirds, and the C18 bars at y ±83.3 split the 500 into thirds. Hoop 13 runs
        /// through the corners; ties 14 and 15 run through the C20 and C18 bars.
        /// </summary>
        [Fact]
        public void TakesTheBarsFromTheNotationWhenNoSectionIsDrawn()
        {
            // corner bars 4C25, two 2C20 bars along b, two 2C18 along h; the (4) legs give one tie each way
            Assert.Equal("1:C25@-150.0,-250.0 2:C25@150.0,-250.0 3:C25@150.0,250.0 4:C25@-150.0,250.0 5:C20@-50.0,-250.0 6:C20@-50.0,250.0 7:C20@50.0,-250.0 8:C20@50.0,250.0 " +
                "9:C18@-150.0,-83.3 10:C18@150.0,-83.3 11:C18@-150.0,83.3 12:C18@150.0,83.3 13:C10@100@3,4,1,2,3 14:C10@100@5,7,8,6,5 15:C10@100@9,10,12,11,9",
                Bars(Column("KZ3")));
        }

        [Fact]
        public void ReadsEachDrawnSectionFromOneViewAndGoesOnToTheNext()
        {
            // plan view 91 holds a copy of one of KZ1's bars; KZ3's section (81) is drawn after KZ1's
            m_Storey = Export(TestModel.Open(TestModel.Columns + @"
<Element id='91' class='ViewPlan' name='截面详图 副本1'/>
<Element id='450' class='DetailCurve' category='-2000051' view='91' curve='19812.5,-200,0 19812.5,-200,0 19787.5,-200,0'/>
<Element id='81' class='DirectShape' category='-2000151' name='柱截面' boundary='21800,-300,0 22200,-300,0;22200,-300,0 22200,300,0;22200,300,0 21800,300,0;21800,300,0 21800,-300,0' height='100'>
  <Parameter name='柱名' type='String'>KZ3</Parameter>
  <Parameter name='角筋/全部纵筋' type='String'>4C25</Parameter>
  <Parameter name='B边箍筋' type='String'>C10@100(2)</Parameter>
</Element>
<Element id='451' class='DetailCurve' category='-2000051' view='90' curve='21862.5,-250,0 21862.5,-250,0 21837.5,-250,0'/>
<Element id='452' class='DetailCurve' category='-2000051' view='90' curve='22162.5,-250,0 22162.5,-250,0 22137.5,-250,0'/>
<Element id='453' class='DetailCurve' category='-2000051' view='90' curve='22162.5,250,0 22162.5,250,0 22137.5,250,0'/>
<Element id='454' class='DetailCurve' category='-2000051' view='90' curve='21862.5,250,0 21862.5,250,0 21837.5,250,0'/>"));
            // 8 vertical bars, the hoop and 2 ties, as in the unchanged model, so the copied curve
            // in view 91 adds nothing.
            Assert.Equal(11, Column("KZ1").SelectNodes("BarSectionInfo/*").Count);
            // The curve 21862.5 to 21837.5 has its midpoint at 21850, 150 left of the section's
            // centre at 22000, which gives x -150. The y of ±250 sits inside the -300..300
            // boundary.
            Assert.Equal("1:C25@-150.0,-250.0 2:C25@150.0,-250.0 3:C25@150.0,250.0 4:C25@-150.0,250.0", Bars(Column("KZ3")));
        }

        [Fact]
        public void ReadsColumnsWhoseParametersAreMissingOrHaveNoValue()
        {
            // round KZ2 without its hoop parameter and with no value in its vertical-bar one: the round hoop
            // alone; KZZ1 with no value in its name
            string kz2 = TestModel.Column(42, 32, "10000,0,0", 0, "KZ2", "", "", "10C20", "C10@100(4)", "");
            // Removing the B边箍筋 element from KZ2's XML leaves the column with no hoop parameter at
            // all.
            Document doc = TestModel.Open(TestModel.Columns.Replace(kz2, kz2.Replace("<Parameter name='B边箍筋' type='String'>C10@100(4)</Parameter>", "")));
            // Setting null after loading keeps the parameter but gives it no value.
            doc.GetElement(new ElementId(42)).LookupParameter("角筋/全部纵筋").Set((string)null);
            doc.GetElement(new ElementId(46)).LookupParameter("柱名").Set((string)null);
            m_Storey = Export(doc);
            // Only the round hoop is written: no vertical bars and no tie.
            Assert.Equal("1:C22@100@269", Bars(Column("KZ2")));
        }

        [Fact]
        public void WritesIdenticalColumnsOnce()
        {
            // Instance 45 turned by 90 degrees gives 1.57 radians. All three instances are Edos of
            // the one KZ1 Ent.
            Assert.Equal("41:0.0,0.0/0.00 44:6000.0,0.0/0.00 45:6000.0,6000.0/1.57", Edos(Column("KZ1")));
            Assert.Equal("49:0.0,12000.0/0.00 50:6000.0,12000.0/0.00", Edos(Column("500x500")));
            // No Ent with a suffixed name such as KZ1_ exists, so identical columns share a single
            // Ent.
            Assert.Null(m_Storey.SelectSingleNode("Ent[starts-with(@Description,'KZ1_') or starts-with(@Description,'500x500_')]"));
        }

        [Fact]
        public void TurnsAColumnTurnedClockwiseTheOtherWay()
        {
            // KZ1 turned by 90 degrees (45) lies at π/2, one turned by -90 degrees (51) at 3π/2
            m_Storey = Export(TestModel.Open(TestModel.Columns + TestModel.Column(51, 31, "12000,6000,0", -90, "KZ1", "", "", "8C25", "C10@100(4)", "")));
            // -90 degrees becomes 2π - π/2 = 4.71 rather than -1.57.
            Assert.EndsWith("45:6000.0,6000.0/1.57 51:12000.0,6000.0/4.71", Edos(Column("KZ1")));
        }

        [Fact]
        public void PutsEachKindOfColumnUnderItsKind()
        {
            // Type runs 0 to 3 in the order of the names. AZ1 and DZ1 get grade ID 5, and the
            // other two get 3.
            Assert.Equal(new[] { "KZ3 0 3", "KZZ1 1 3", "AZ1 2 5", "DZ1 3 5" }, new[] { "KZ3", "KZZ1", "AZ1", "DZ1" }.Select(name =>
                name + " " + Column(name).SelectSingleNode("EntProp[@Name='Type']/@Value").Value + " " + Column(name).SelectSingleNode("EntProp[@Name='GARTADORConcGradeID']/@Value").Value));
            Assert.Equal(new[] { 7, 1, 1, 1 }, new[] { "框架柱", "框支柱", "暗柱", "端柱" }.Select(kind => ExportReportUtil.GLDTypeCounts[kind]));
        }
    }
}
