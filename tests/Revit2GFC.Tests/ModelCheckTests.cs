/*
 * Runs the model-check add-in on a test model of seeded faults and checks its findings: what each
 * check reports, that findings are stored in the document, and what updating, repairing, locating
 * and resuming do to the model. Each test opens a fresh copy in the field initializer and maps its
 * types in the constructor. RunCheckCommand executes the command the way Revit would, then takes
 * the result model from ResourceManager, which the command must have filled. Tests that bypass the
 * command or reopen the document set RevitModel.Current().CurDocument themselves.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ModelCheck;
using Revit2GFCModel;
using Xunit;

namespace Revit2GFC.Tests
{
    public class ModelCheckTests
    {
        /// <summary>
        /// Tests that open another model replace this, and later helper calls act on the new
        /// document.
        /// </summary>
        private Document m_Doc = TestModel.Open(TestModel.Faults);

        public ModelCheckTests()
        {
            TestModel.MapTypes(m_Doc, TestModel.FaultTypes);
        }

        private CheckResultModel RunCheckCommand()
        {
            string message = "";
            // The element set is empty; the command reaches the model only through
            // UIApplication.ActiveUIDocument.
            Assert.Equal(Result.Succeeded, new ModelCheckCommand().Execute(new ExternalCommandData(new UIApplication(m_Doc)), ref message, new ElementSet()));
            // The command leaves its results in ResourceManager, and they are read back from
            // there.
            return ResourceManager.MCModel();
        }

        private static string Text(CheckResult r)
        {
            // Content is the check's name and Descript its message, as in the expected strings.
            return r.Content + ":" + r.Descript;
        }

        [Fact]
        public void FindsEachFaultOnceAndKeepsThemInTheDocument()
        {
            CheckResultModel model = RunCheckCommand();

            string[] expected =
            {
                "墙结构材质为空:21(墙)无结构材质信息",
                "面层与结构层:22(墙面)无主体,或者算量模型关键字匹配错误",
                "同类构件相交:23(墙)与24(墙)相交",
                "尺寸超限:30(门)宽度超出限值100000mm，请修改尺寸",
                "洞口与主体:31(窗)无主体",
                "同类构件包含:40(柱)与41(柱)重合",
                "管道重叠:50(管道(水))与51(管道(水))重叠",
                "附件属性缺失:61(管道附件)属性缺失",
                "附件无主体:62(管道附件)无主体",
                "设备未连接:70(设备(水))连接点没有连接管线"
            };
            // Sorting by element ID gives a stable order. Each pair fault is listed once, under
            // its lower ID (23 with 24, 40 with 41, 50 with 51).
            Assert.Equal(expected, model.Total.OrderBy(r => r.CurElement).Select(Text));
            // The classifications' result counts add up to the total.
            Assert.Equal(model.Total.Count, model.Classifies.Sum(c => c.Results.Count));
            Assert.Contains("管道重叠(共1个)", model.Classifies.Select(c => c.ToString()));

            // Reopen reloads the document, so the findings read next come from what the command
            // stored in it.
            m_Doc = TestModel.Reopen(m_Doc);
            // ReadDataFromDocument reads RevitModel's current document, so that must point at the
            // reopened copy first.
            RevitModel.Current().CurDocument = m_Doc;
            CheckResultModel read = new CheckResultModel();
            CheckResultController.ReadDataFromDocument(read);
            Assert.Equal(expected, read.Total.OrderBy(r => r.CurElement).Select(Text));
            // Relations keep the other element of a pair: pipe 50's overlap points to 51.
            Assert.Equal(new[] { 51 }, read.Total.Single(r => r.CurElement == 50).Relations);
            // each finding carries the kind of the check that found it
            Assert.All(read.Total, r => Assert.Equal(r.Content, CheckKindUtil.ToString(r.CheckKind)));
        }

        [Fact]
        public void RechecksAndRepairsFindings()
        {
            CheckResultModel model = RunCheckCommand();
            CheckResult door = model.Total.Single(r => r.CurElement == 30);
            CheckResult finish = model.Total.Single(r => r.CurElement == 22);
            CheckResult overlap = model.Total.Single(r => r.CurElement == 50);
            CheckResult noMaterial = model.Total.Single(r => r.CurElement == 21);

            // The door still breaks the width limit, so Update gives false.
            Assert.False(CheckResultController.Update(model, door));
            // Type 36's width is set to 900 mm, written in feet (900 / 304.8) as the document
            // stores lengths.
            m_Doc.GetElement(new ElementId(36)).LookupParameter("宽度").Set(900 / 304.8);
            Assert.True(CheckResultController.Update(model, door));
            m_Doc.Delete(new ElementId(22));
            // With finish 22 deleted, its finding resolves and can no longer be located.
            Assert.True(CheckResultController.Update(model, finish));
            Assert.False(finish.CanLocation);
            // a curtain type has no layers to lack a material
            m_Doc.GetElement(new ElementId(21)).ChangeTypeId(new ElementId(13));
            // Element 21 is given the curtain type 13, so the no-material finding clears.
            Assert.True(CheckResultController.Update(model, noMaterial));

            // Overlaps are marked for automatic repair; Repair deletes the second pipe, 51, keeps
            // 50 and sets the state to OK.
            Assert.Equal(RepairState.Auto, overlap.State);
            Assert.True(CheckResultController.Repair(model, overlap));
            Assert.Null(m_Doc.GetElement(new ElementId(51)));
            Assert.NotNull(m_Doc.GetElement(new ElementId(50)));
            Assert.Equal(RepairState.OK, overlap.State);
        }

        [Fact]
        public void ShowsAFindingAndPutsItsColoursBack()
        {
            CheckResultModel model = RunCheckCommand();
            CheckResult overlap = model.Total.Single(r => r.CurElement == 50);
            // A separate UI document over the same model; Location must make view 7 its active
            // view.
            UIDocument uiDoc = new UIDocument(m_Doc);
            View3D view = (View3D)m_Doc.GetElement(new ElementId(7));

            Assert.True(CheckResultController.Location(uiDoc, model, overlap));
            Assert.Equal(7, overlap.ViewId);
            Assert.Same(view, uiDoc.ActiveView);
            foreach (int id in new[] { 50, 51 })
            {
                OverrideGraphicSettings shown = view.GetElementOverrides(new ElementId(id));
                // Both pipes of the pair get a red (255, 0, 0) projection fill with fill pattern
                // element 6.
                Assert.Equal(new object[] { (byte)255, (byte)0, (byte)0, 6 }, new object[] { shown.ProjectionFillColor.Red, shown.ProjectionFillColor.Green, shown.ProjectionFillColor.Blue, shown.ProjectionFillPatternId.IntegerValue });
            }
            // the pipes (0..10000 mm along x, boxes ending at their end faces) and half a foot around them
            BoundingBoxXYZ box = view.GetSectionBox();
            Assert.Equal(-0.5, box.Min.X, 9);
            // 10000 mm / 304.8 = 32.81 ft, plus the 0.5 ft margin.
            Assert.Equal(10000 / 304.8 + 0.5, box.Max.X, 9);

            // With Perfect set, Resume removes the overrides: the colour becomes invalid and the
            // pattern becomes InvalidElementId.
            overlap.Perfect = true;
            Assert.True(CheckResultController.Resume(model, overlap));
            OverrideGraphicSettings restored = view.GetElementOverrides(new ElementId(50));
            Assert.False(restored.ProjectionFillColor.IsValid);
            Assert.Equal(ElementId.InvalidElementId, restored.ProjectionFillPatternId);
        }

        [Fact]
        public void ChecksOpeningsAndTheirSizesOnEachBranch()
        {
            // Door 102 uses the 120000 mm high type and is hosted by wall 20. Window 103 has no
            // host. Window 104 is hosted by element 40.
            m_Doc = TestModel.Open(TestModel.Faults + @"
<Element id='101' class='FamilySymbol' category='-2000023' name='M-高' family='35'>
  <Parameter name='宽度' builtIn='FAMILY_WIDTH_PARAM' type='Double' unit='mm'>900</Parameter>
  <Parameter name='高度' builtIn='FAMILY_HEIGHT_PARAM' type='Double' unit='mm'>120000</Parameter>
</Element>
<Element id='102' class='FamilyInstance' category='-2000023' type='101' level='1' point='1000,0,0' host='20'/>
<Element id='103' class='FamilyInstance' category='-2000014' type='38' level='1' point='3000,10000,900'/>
<Element id='104' class='FamilyInstance' category='-2000014' type='38' level='1' point='60000,0,900' host='40'/>");
            TestModel.MapTypes(m_Doc, TestModel.FaultTypes.Concat(new[] { "M-高", "门" }).ToArray());
            RevitModel.Current().CurDocument = m_Doc;
            // The checker runs here without the command, so the current document and product name
            // are set by hand.
            RevitModel.Current().ProductName = "GARTADOR";
            RevitData data = new RevitData(m_Doc);
            CheckResultModel model = new CheckResultModel();
            // Only the size-limit and opening-host checks are created.
            List<CheckContent> contents = CheckContent.CreateContents(new[] { (int)CheckKind.BoundaryRange, (int)CheckKind.OpenningAndHost });

            new CheckerFactory(data, model, contents).Check();
            // the high door is reported for its height; the window in a wall but not hosted by it is not
            Assert.Equal(new[] { "30(门)宽度超出限值100000mm，请修改尺寸", "31(窗)无主体", "102(门)高度超出限值100000mm，请修改尺寸", "104(窗)无主体" },
                model.Total.OrderBy(r => r.CurElement).Select(r => r.Descript));

            // With 104 ignored, a recheck with the flag set to true leaves it out. A plain recheck
            // reports it again and empties IgnoreResults.
            model.IgnoreResults.Add(model.Total.Single(r => r.CurElement == 104));
            new CheckerFactory(data, model, contents, true).Check();
            Assert.DoesNotContain(104, model.Total.Select(r => r.CurElement));
            new CheckerFactory(data, model, contents).Check();
            Assert.Contains(104, model.Total.Select(r => r.CurElement));
            Assert.Empty(model.IgnoreResults);
        }

        /// <summary>
        /// Finishes by their hosts: wall finish 25 lies flush against wall 20 and runs past both its
        /// ends, ceiling finish 26 touches the underside of slab 60, skirting 36 beside wall 20 is a
        /// family, not a wall.
        /// </summary>
        private const string Finishes = @"
<Element id='1' class='Level' name='1F' elevation='0'/>
<Element id='2' class='Level' name='2F' elevation='3000'/>
<Element id='12' class='WallType' category='-2000011' name='墙面20' width='20'/>
<Element id='25' class='Wall' category='-2000011' type='12' level='1' curve='0,9890,0 6000,9890,0' height='3000'/>
<Element id='26' class='Floor' category='-2000032' name='天棚20' level='2' offset='-120' boundary='1000,1000,0 5000,1000,0;5000,1000,0 5000,5000,0;5000,5000,0 1000,5000,0;1000,5000,0 1000,1000,0'>
  <Parameter name='厚度' builtIn='FLOOR_ATTR_THICKNESS_PARAM' type='Double' unit='mm'>20</Parameter>
</Element>
<Element id='34' class='Family' name='踢脚线'/>
<Element id='35' class='FamilySymbol' category='-2000151' name='踢脚100' family='34'>
  <Parameter name='b' type='Double' unit='mm'>20</Parameter>
  <Parameter name='h' type='Double' unit='mm'>100</Parameter>
</Element>
<Element id='36' class='FamilyInstance' category='-2000151' type='35' level='1' curve='1000,10110,100 5000,10110,100'/>";

        /// <summary>
        /// Wall 20 is 200 thick at y 10000, with faces at 9900 and 10100. Finish 25 spans
        /// 9880..9900, and skirting 36 spans 10100..10120. Slab 60 on 2F (3000) is 120 thick, so
        /// its underside at 2880 is where ceiling 26, offset by -120, sits.
        /// </summary>
        private const string FinishHosts = @"
<Element id='10' class='WallType' category='-2000011' name='内墙200' width='200'/>
<Element id='20' class='Wall' category='-2000011' type='10' level='1' curve='1000,10000,0 5000,10000,0' height='3000'/>
<Element id='60' class='Floor' category='-2000032' name='现浇板120' level='2' boundary='0,0,0 6000,0,0;6000,0,0 6000,6000,0;6000,6000,0 0,6000,0;0,6000,0 0,0,0'>
  <Parameter name='厚度' builtIn='FLOOR_ATTR_THICKNESS_PARAM' type='Double' unit='mm'>120</Parameter>
</Element>";

        /// <summary>
        /// With the hosts present, only skirting 36 is reported; without them, all three finishes
        /// are.
        /// </summary>
        [Theory]
        [InlineData(FinishHosts, new[] { 36 })]
        [InlineData("", new[] { 25, 26, 36 })]
        public void FindsFinishesWithoutHost(string hosts, int[] hostless)
        {
            m_Doc = TestModel.Open(Finishes + hosts);
            // Pairs of type name and the keyword it is mapped to.
            TestModel.MapTypes(m_Doc, "内墙200", "墙", "现浇板120", "现浇板", "墙面20", "墙面", "天棚20", "天棚", "踢脚100", "踢脚");
            CheckResultModel model = RunCheckCommand();
            Assert.Equal(hostless, model.Total.Where(r => r.CheckKind == CheckKind.SurfaceAndStructureLayer).Select(r => r.CurElement).OrderBy(id => id));
        }

        [Fact]
        public void ExcelExportNeedsExcelThroughCom()
        {
            CheckResultModel model = RunCheckCommand();
            // ExportExcel gives false rather than throwing when it cannot reach Excel.
            Assert.False(ExportExcelUtil.ExportExcel(System.IO.Path.GetTempFileName(), model));
        }
    }
}
