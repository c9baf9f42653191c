/*
 * Runs whole exports of TestModel.Building2 to GFC XML and checks the output: the storeys and
 * their per-type protective thickness and concrete grade lists, the project header with stored or
 * default values, grids as assist axes, walls with their openings, slabs, which storey a column at
 * a band boundary lands on, the report of elements that failed, and how grids are grouped into
 * polar and line axes. The constructor maps the model's types before every test; tests that open
 * their own document map their types themselves. Assertions query the XML with XPath and flatten
 * property lists through Props.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ModelCheck;
using R2GCommon;
using Revit2GFCControls;
using Revit2GFCModel;
using Revit2GFCModel.ExportGFC;
using RevitExport;
using RevitExport.GQI;
using Xunit;

namespace Revit2GFC.Tests
{
    public class RevitExportTests
    {
        private readonly Document m_Doc = TestModel.Open(TestModel.Building2);

        public RevitExportTests()
        {
            // xUnit runs this for each test, so every test starts from a newly opened model with
            // Building2Types already mapped.
            TestModel.MapTypes(m_Doc, TestModel.Building2Types);
        }

        /// <summary>
        /// Builds the GFC XML for m_Doc with the mappings and storage as they are at the moment of
        /// the call.
        /// </summary>
        private XmlDocument Export()
        {
            return TestModel.Export(m_Doc);
        }

        /// <summary>
        /// Joins the child nodes matching name as Name=Value pairs, separated by spaces, in
        /// document order. This lets one assertion compare a whole property list; with no matches
        /// the result is "".
        /// </summary>
        internal static string Props(XmlNode node, string name)
        {
            return string.Join(" ", node.SelectNodes(name).Cast<XmlElement>().Select(p => p.GetAttribute("Name") + "=" + p.GetAttribute("Value")));
        }

        [Fact]
        public void ExportsStoreysAndTheProjectHeader()
        {
            GFloorManager storeys = new RevitGFCModel(m_Doc).GFloorManager;
            storeys.Read(m_Doc);
            // Edits storey 2 only: the slab's Sfrc becomes 35 and the column's ProLayerThickne
            // becomes 30. Save then writes both changes to the document.
            storeys.GetElementSetNode("现浇板", 2).UpdateProperty("Sfrc", "35");
            storeys.GetElementSetNode("柱", 2).UpdateProperty("ProLayerThickne", "30");
            storeys.Save(m_Doc);
            new ProjectInfoStorager(m_Doc).WriteData(new Dictionary<string, string>
            {
                { "ProjectName", "办公楼" }, { "EavesHeight", "24.5" }, { "StructureType", "2" }, { "AseismicGrade", "3" }, { "ProtectedIntensity", "7" }
            });

            XmlDocument gfc = Export();
            XmlElement[] floors = gfc.SelectNodes("/File/Floor").Cast<XmlElement>().ToArray();
            Assert.Equal(new[] { "3F", "2F", "1F" }, floors.Select(f => f.GetAttribute("Description")));
            // floors[1] is 2F. Each list holds key,value pairs separated by "|". On 2F, key 19
            // (the slab's ElementTypeID in this export) shows grade 4 where 1F has 3, and key 25
            // takes the 30 set for 柱.
            Assert.Equal("Order=2 Height=3 StdFloorCount=1 StructuralElevation=3 ProtectiveThickness=0,15|15,20|17,20|19,15|25,30 ConcreteGrade=0,3|15,3|17,3|19,4|25,3",
                Props(floors[1], "EntProp"));
            Assert.Equal("ProtectiveThickness=0,15|15,20|17,20|19,15|25,20 ConcreteGrade=0,3|15,3|17,3|19,3|25,3",
                string.Join(" ", Props(floors[2], "EntProp").Split(' ').Skip(4)));
            XmlElement project = (XmlElement)gfc.SelectSingleNode("/File/ProjInfo");
            Assert.Equal("办公楼", project.GetAttribute("Description"));
            // The stored values come first, followed by StructuralElevation 0 and an
            // EntProtectiveThickness list equal to 1F's list.
            Assert.Equal("EavesHeight=24.5 StructureType=2 AseismicGrade=3 ProtectedIntensity=7 StructuralElevation=0 EntProtectiveThickness=0,15|15,20|17,20|19,15|25,20",
                Props(project, "InfoValue"));
        }

        [Fact]
        public void TakesTheProjectDefaultsWhenNoneAreStored()
        {
            XmlElement project = (XmlElement)Export().SelectSingleNode("/File/ProjInfo");
            // With no project info stored, the Description falls back to the document title.
            Assert.Equal(m_Doc.Title, project.GetAttribute("Description"));
            // StartsWith checks only the four defaults at the front of the list.
            Assert.StartsWith("EavesHeight=30 StructureType=0 AseismicGrade=1 ProtectedIntensity=3", Props(project, "InfoValue"));
        }

        [Fact]
        public void SkipsAnUnsetStoreyOrProjectName()
        {
            // The stored floor list is written as JSON directly. Floor 1 has no highName, and
            // floor 3 has its top equal to its bottom.
            new RFloorStorager(m_Doc).WriteData("[{\"id\":1,\"high\":0,\"elevation\":0,\"bottomHigh\":0,\"topHigh\":3,\"needexport\":true}," +
                "{\"id\":2,\"highName\":\"2F\",\"high\":3,\"elevation\":3,\"bottomHigh\":3,\"topHigh\":6,\"needexport\":true}," +
                "{\"id\":3,\"highName\":\"3F\",\"high\":6,\"elevation\":6,\"bottomHigh\":6,\"topHigh\":6,\"needexport\":true}]");
            new ProjectInfoStorager(m_Doc).WriteData(new Dictionary<string, string>
            {
                { "ProjectName", null }, { "EavesHeight", "24.5" }, { "StructureType", "2" }, { "AseismicGrade", "3" }, { "ProtectedIntensity", "7" }
            });

            XmlDocument gfc = Export();
            // Floor 1, which has no name, is still exported, with an empty Description.
            Assert.Equal(new[] { "3F", "2F", "" }, gfc.SelectNodes("/File/Floor").Cast<XmlElement>().Select(f => f.GetAttribute("Description")));
            // A null ProjectName leaves out the Description attribute altogether instead of
            // writing it empty.
            Assert.False(((XmlElement)gfc.SelectSingleNode("/File/ProjInfo")).HasAttribute("Description"));
        }

        [Fact]
        public void ExportsGridsAsAssistAxesOnTheFirstStorey()
        {
            XmlNode firstStorey = Export().SelectSingleNode("/File/Floor[@Description='1F']");
            // Grids are exported on 1F as an Ent with ElementTypeID 75.
            Assert.Equal("辅轴", ((XmlElement)firstStorey.SelectSingleNode("Ent[@ElementTypeID='75']")).GetAttribute("Description"));
            // each segment of the grid C once
            Assert.Equal(new[] { "A 0.0,-1000.0;0.0,7000.0", "1 -1000.0,0.0;13000.0,0.0", "R 12000.0,0.0;6000.0,6000.0;6000.0;1",
                    "C -1000.0,7000.0;3000.0,7000.0", "C 3000.0,7000.0;5000.0,9000.0" },
                firstStorey.SelectNodes("Edo[EdoProp/@Name='Info']").Cast<XmlNode>().Select(e =>
                    e.SelectSingleNode("EdoProp[@Name='Info']/@Value").Value + " " + e.SelectSingleNode("EdoProp[@Name='Shape']/@Value").Value));
        }

        [Fact]
        public void ExportsWallsWithTheirOpeningsAndSlabs()
        {
            XmlDocument gfc = Export();
            XmlNode firstStorey = gfc.SelectSingleNode("/File/Floor[@Description='1F']");
            XmlElement wall = (XmlElement)firstStorey.SelectSingleNode("Ent[@Description='剪力墙200']");
            // Wall properties come out as fixed text: elevations with two decimals and bar strings
            // as they stand.
            Assert.Equal("Thickness=200 StartPtTopElev=3.00 StartPtBottomElev=0.00 EndPtTopElev=3.00 EndPtBottomElev=0.00 " +
                "HoriDistributionBar=(2)C10@200 VertDistributionBar=(1)C12@200+(1)C10@200 TieBar=A6@600*600 AseismaticLevel=-1 GARTADORConcGradeID=3",
                Props(wall, "EntProp"));
            // the arc wall has no bars, so it is a second wall element
            Assert.Equal(new[] { "200 Line=0.0,0.0;6000.0,0.0 AxisOffset=100.00", "202 Line=12000.0,0.0;6000.0,6000.0;6000.0;1 AxisOffset=100.00" },
                new[] { "200", "202" }.Select(id => id + " " + Props(firstStorey.SelectSingleNode("Edo[@RevitID='" + id + "']"), "EdoProp")));
            // The second Ent made for the same wall type gets the suffix _1 in its Description;
            // the second opening is named the same way, 洞口_1.
            Assert.Equal("剪力墙200_1", ((XmlElement)firstStorey.SelectSingleNode("Ent[@ElementID=../Edo[@RevitID='202']/@EntID]")).GetAttribute("Description"));

            // the opening in the arc wall follows the wall's middle line, 30 degrees of a 6000 radius
            Assert.Equal(new[] { "洞口 OpeningWidth=1000 OpeningHeight=2100 AboveFloorHeight=0", "洞口_1 OpeningWidth=3142 OpeningHeight=1500 AboveFloorHeight=900" },
                firstStorey.SelectNodes("Ent[@ElementTypeID='7']").Cast<XmlElement>().Select(e => e.GetAttribute("Description") + " " + string.Join(" ", Props(e, "EntProp").Split(' ').Take(3))));
            // Opening 203's points lie at 45 and 15 degrees on the 6000 radius around 6000,0:
            // 6000·cos45° ≈ 4242.6 and 6000·cos15° ≈ 5795.6 added to x. That span is the 30
            // degrees measured above. Its trailing flag is 2, where the wall's is 1.
            Assert.Equal(new[] { "3000.0,0.0;2000.0,0.0", "10242.6,4242.6;11795.6,1552.9;6000.0;2" },
                new[] { "201", "203" }.Select(id => firstStorey.SelectSingleNode("Edo[@RevitID='" + id + "']/EdoProp[@Name='Line']/@Value").Value));
            // on an upper storey the sill is taken above that storey's floor
            Assert.Equal("OpeningWidth=1000 OpeningHeight=1500 AboveFloorHeight=600",
                string.Join(" ", Props(gfc.SelectSingleNode("/File/Floor[@Description='2F']/Ent[@ElementTypeID='7']"), "EntProp").Split(' ').Take(3)));

            XmlElement slab = (XmlElement)firstStorey.SelectSingleNode("Ent[@ElementTypeID='19']");
            // The slab's TopElev of 3.00 is given in metres, like the wall elevations.
            Assert.Equal("Thickness=120 TopElev=3.00 AseismaticLevel=-1 GARTADORConcGradeID=3", Props(slab, "EntProp"));
            // A Poly value lists edges separated by "|". Slab 301 shares the arc of wall 202, and
            // that edge is written in the same arc form as the wall.
            Assert.Equal(new[] { "0.0,0.0;6000.0,0.0|6000.0,0.0;6000.0,6000.0|6000.0,6000.0;0.0,6000.0|0.0,6000.0;0.0,0.0",
                    "6000.0,0.0;12000.0,0.0|12000.0,0.0;6000.0,6000.0;6000.0;1|6000.0,6000.0;6000.0,0.0" },
                new[] { "300", "301" }.Select(id => firstStorey.SelectSingleNode("Edo[@RevitID='" + id + "']/EdoProp[@Name='Poly']/@Value").Value));
        }

        [Fact]
        public void PutsAColumnBasedOnABandBoundaryOnTheStoreyAbove()
        {
            // storeys 3000 high; a column based 4500 up lies where the 2F band (1500..4500) meets the 3F band
            Document doc = TestModel.Open(TestModel.Building2 + @"
<Element id='4' class='Level' name='4F' elevation='9000'/>
<Element id='30' class='Family' name='混凝土柱'/>
<Element id='31' class='FamilySymbol' category='-2001330' name='400x600' family='30'>
  <Parameter name='b' type='Double' unit='mm'>400</Parameter>
  <Parameter name='h' type='Double' unit='mm'>600</Parameter>
</Element>" + TestModel.Column(41, 31, "0,0,4500", 0, "KZ3", "2C20", "2C18", "4C25", "C10@100(4)", "C10@100(4)")
                .Replace("BASE_LEVEL_OFFSET_PARAM' type='Double' unit='mm'>0<", "BASE_LEVEL_OFFSET_PARAM' type='Double' unit='mm'>4500<").Replace("TOP_LEVEL_PARAM' type='ElementId'>2<", "TOP_LEVEL_PARAM' type='ElementId'>3<")
                // a column on the top level (4F, no storey above it) belongs to 4F
                + TestModel.Column(42, 31, "5000,0,9000", 0, "KZ3", "2C20", "2C18", "4C25", "C10@100(4)", "C10@100(4)")
                .Replace("BASE_LEVEL_PARAM' type='ElementId'>1<", "BASE_LEVEL_PARAM' type='ElementId'>4<").Replace("TOP_LEVEL_OFFSET_PARAM' type='Double' unit='mm'>0<", "TOP_LEVEL_OFFSET_PARAM' type='Double' unit='mm'>9000<"));
            // KZ3 has to be mapped, or the new columns would be reported as unmapped and not
            // exported.
            TestModel.MapTypes(doc, "KZ3", "框架柱");
            XmlDocument gfc = TestModel.Export(doc);
            Assert.NotNull(gfc.SelectSingleNode("/File/Floor[@Description='3F']/Edo[@RevitID='41']"));
            // Column 41 at the boundary goes to 3F; column 42 on the top level 4F stays on 4F.
            Assert.NotNull(gfc.SelectSingleNode("/File/Floor[@Description='4F']/Edo[@RevitID='42']"));
        }

        [Fact]
        public void ReportsUnmappedAndFailedElementsAndGoesOn()
        {
            XmlDocument gfc = Export();

            // Each report row names the element and the reason. Only the unmapped wall 210 is
            // checked for its full description text.
            Assert.Equal(new[] { "210 未映射构件 RevitID:210(砌体墙240)由于未匹配正确的算量构件，导出失败", "299 构件形体不符合转换要求" },
                ResourceManager.ExportModel().Total.Select(r => r.CurElement + " " + r.Content + (r.CurElement == 210 ? " " + r.Descript : "")));
            // Counts are kept per GLD type, and unmapped elements are counted under their own key.
            Assert.Equal(new Dictionary<string, int> { { "未映射构件", 1 }, { "剪力墙", 3 }, { "墙洞", 3 }, { "现浇板", 3 } }, ExportReportUtil.GLDTypeCounts);
            // Failed elements get no Edo, while the export goes on: the arc-edged slab 301 is
            // still written.
            Assert.Null(gfc.SelectSingleNode("//Edo[@RevitID='210' or @RevitID='299']"));
            Assert.NotNull(gfc.SelectSingleNode("//Edo[@RevitID='301']"));
        }

        [Fact]
        public void GroupsGridsIntoAxisSystems()
        {
            // Grids 1–3 are vertical and A, B horizontal. R1 and R2 are arcs of radius 6000 and
            // 9000 around 30000,0, and L1–L3 leave that centre at 0, 45 and 90 degrees. X touches
            // no other grid.
            Document doc = TestModel.Open(@"
<Element id='1' class='Grid' name='1' curve='0,-1000,0 0,13000,0'/>
<Element id='2' class='Grid' name='2' curve='6000,-1000,0 6000,13000,0'/>
<Element id='3' class='Grid' name='3' curve='12000,-1000,0 12000,13000,0'/>
<Element id='4' class='Grid' name='A' curve='-1000,0,0 13000,0,0'/>
<Element id='5' class='Grid' name='B' curve='-1000,6000,0 13000,6000,0'/>
<Element id='11' class='Grid' name='R2' curve='39000,0,0 30000,9000,0 36363.961031,6363.961031,0'/>
<Element id='12' class='Grid' name='R1' curve='36000,0,0 30000,6000,0 34242.640687,4242.640687,0'/>
<Element id='14' class='Grid' name='L1' curve='30000,0,0 43000,0,0'/>
<Element id='15' class='Grid' name='L2' curve='30000,0,0 39192.388155,9192.388155,0'/>
<Element id='16' class='Grid' name='L3' curve='30000,0,0 30000,13000,0'/>
<Element id='17' class='Grid' name='X' curve='50000,0,0 60000,0,0'/>");
            GfcAxisExporter exporter = new GfcAxisExporter(new FilteredElementCollector(doc).OfClass(typeof(Grid)).ToList());
            // Both analyses run before the private axis lists are read.
            exporter.AnalysisPolarAxisGridRawData();
            exporter.AnalysisLineAxisGridRawData();

            // arcs in order of radius, crossed by the lines from their centre; parallel lines crossed by parallel lines
            Assert.Equal(new[] { "R1,R2/L1,L2,L3" }, Axes(exporter, "m_polarAxisArray"));
            // X belongs to no axis, so it shows up in neither list.
            Assert.Equal(new[] { "1,2,3/A,B" }, Axes(exporter, "m_lineAxisArray"));
        }

        // 1 and 2 crossed by A and B
        private const string Grids12AB = @"
<Element id='1' class='Grid' name='1' curve='0,-1000,0 0,13000,0'/>
<Element id='2' class='Grid' name='2' curve='6000,-1000,0 6000,13000,0'/>
<Element id='4' class='Grid' name='A' curve='-1000,0,0 13000,0,0'/>
<Element id='5' class='Grid' name='B' curve='-1000,6000,0 13000,6000,0'/>";

        /// <summary>
        /// Each expected value joins the axes with ";", each axis written as parallel names, "/",
        /// crossing names; "" means no axis of that kind is formed.
        /// </summary>
        [Theory]
        // parallel grids 1,2,3 crossed by A,B and by D alone; D2 crosses 2,3 only
        [InlineData(Grids12AB + @"
<Element id='3' class='Grid' name='3' curve='12000,-1000,0 12000,13000,0'/>
<Element id='6' class='Grid' name='D' curve='-1000,9000,0 13000,12000,0'/>
<Element id='7' class='Grid' name='D2' curve='2000,10000,0 16000,13000,0'/>", "", "1,2,3/A,B")]
        // 1,2 cross A,B,C; the short 3 crosses only C, and E, which crosses 2,3 only
        [InlineData(Grids12AB + @"
<Element id='3' class='Grid' name='3' curve='12000,9000,0 12000,13000,0'/>
<Element id='6' class='Grid' name='C' curve='-1000,12000,0 13000,12000,0'/>
<Element id='7' class='Grid' name='E' curve='3000,10000,0 13000,10000,0'/>", "", "1,2/A,B,C")]
        // the arc R3 misses L3, so it is a piece of its own; V1,V2 cross L1 and H, V3 only H
        [InlineData(@"
<Element id='11' class='Grid' name='R2' curve='39000,0,0 30000,9000,0 36363.961031,6363.961031,0'/>
<Element id='12' class='Grid' name='R1' curve='36000,0,0 30000,6000,0 34242.640687,4242.640687,0'/>
<Element id='13' class='Grid' name='R3' curve='42000,0,0 36000,10392.304845,0 40392.304845,6000,0'/>
<Element id='14' class='Grid' name='L1' curve='30000,0,0 43000,0,0'/>
<Element id='15' class='Grid' name='L2' curve='30000,0,0 39192.388155,9192.388155,0'/>
<Element id='16' class='Grid' name='L3' curve='30000,0,0 30000,13000,0'/>
<Element id='17' class='Grid' name='V1' curve='40000,-2000,0 40000,2000,0'/>
<Element id='18' class='Grid' name='V2' curve='41000,-2000,0 41000,2000,0'/>
<Element id='19' class='Grid' name='V3' curve='44000,-2000,0 44000,2000,0'/>
<Element id='20' class='Grid' name='H' curve='30000,-1000,0 45000,-1000,0'/>", "R1,R2/L1,L2,L3", "")]
        public void KeepsTheGridsOfAnAxisFromOtherAxes(string grids, string polar, string line)
        {
            // Each case opens its own document, so the constructor's Building2 model and mappings
            // play no part here.
            GfcAxisExporter exporter = new GfcAxisExporter(new FilteredElementCollector(TestModel.Open(grids)).OfClass(typeof(Grid)).ToList());
            exporter.AnalysisPolarAxisGridRawData();
            exporter.AnalysisLineAxisGridRawData();

            Assert.Equal(polar, string.Join(";", Axes(exporter, "m_polarAxisArray")));
            Assert.Equal(line, string.Join(";", Axes(exporter, "m_lineAxisArray")));
        }

        /// <summary>
        /// Reads a private List&lt;GfcAxis&gt; field by reflection, so renaming the field or
        /// changing its type breaks the tests only at run time. Each axis is written as its
        /// parallel grid names, "/", then its crossing grid names.
        /// </summary>
        private static IEnumerable<string> Axes(GfcAxisExporter exporter, string field)
        {
            var axes = (List<GfcAxis>)typeof(GfcAxisExporter).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(exporter);
            return axes.Select(a => string.Join(",", a.GetParalleGrids().Select(g => g.Name)) + "/" + string.Join(",", a.GetIntersectionGrids().Select(g => g.Name)));
        }
    }
}
