/*
 * Tests the Revit2GFCModel layer: reading elements of chosen categories and grouping them by
 * single tag for export, looking up mapped GLD types, building storeys from levels with default
 * per-component settings, saving and reloading storeys and settings through GFloorManager, and
 * finding a storey by elevation. Several tests build a RevitData first and then read
 * FloorModel.Current(); they rely on that construction to fill the current floor model from the
 * document. Settings are compared after TestModel.Reopen, so they have to survive storage in the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using R2GCommon;
using Revit2GFCModel;
using Revit2GFCModel.ExportGFC;
using Revit2GFCModel.Floor;
using Xunit;

namespace Revit2GFC.Tests
{
    public class Revit2GFCModelTests
    {
        private readonly Document m_Doc = TestModel.Open(TestModel.Building);

        /// <summary>
        /// Sorts the ids so that the assertions do not depend on the order in which the elements
        /// are enumerated.
        /// </summary>
        private static int[] Ids(IEnumerable<Element> elements)
        {
            return elements.Select(e => e.Id.IntegerValue).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void ReadsAndGroupsElementsByType()
        {
            RevitGFCModel model = new RevitGFCModel(m_Doc);
            model.ReadElements(new List<BuiltInCategory> { BuiltInCategory.OST_StructuralColumns, BuiltInCategory.OST_Doors });
            // Only columns 22 and 23 and door 42 belong to the two categories that were asked for.
            Assert.Equal(new[] { 22, 23, 42 }, Ids(model.AllElement));

            model.AllElement.ForEach(model.exportData.addElement);
            // Column 22 has the 柱名 KZ1 and column 23 has none, so the two columns of type 21 fall
            // under different keys. Ordinal sorting keeps the expected order independent of
            // culture.
            Assert.Equal(new[] { "500x500_&21", "KZ1_&21", "M0921_&41" }, model.exportData.allElements.Keys.OrderBy(k => k, StringComparer.Ordinal));
            model.exportData.addExportElement("KZ1_&21");
            // KZ2_&21 is not a key in allElements, so adding it changes nothing, and
            // exportElements keeps only KZ1_&21.
            model.exportData.addExportElement("KZ2_&21");
            // isElementExport accepts either an ElementId or an Element.
            Assert.True(model.exportData.isElementExport(new ElementId(22)));
            Assert.False(model.exportData.isElementExport(m_Doc.GetElement(new ElementId(23))));
            Assert.Equal(new[] { "KZ1_&21" }, model.exportData.exportElements.Keys);
            // an instance made without a document clears the shared data
            new RevitGFCModel().Clear();
            // Clearing through a different, document-less instance empties this model's
            // allElements, so exportData is shared between instances.
            Assert.Empty(model.exportData.allElements);
        }

        [Fact]
        public void MapsTypesToGLDTypes()
        {
            // Arguments come in pairs of a type name and a GLD type. The document is reopened so
            // that RevitData reads the mapping from storage.
            TestModel.MapTypes(m_Doc, "KZ1", "框架柱", "剪力墙200", "剪力墙", "现浇板120", "现浇板");
            RevitData data = new RevitData(TestModel.Reopen(m_Doc));

            Assert.Equal("框架柱", data.GetGLDType(data.Document.GetElement(new ElementId(22))));
            Assert.Equal("", data.GetGLDType(data.Document.GetElement(new ElementId(23))));
            Assert.Equal(new[] { 22 }, Ids(data.FilterElementByGLDType("框架柱")));
            // With several GLD types the result is the union of the matches: wall 11 and slab 60.
            Assert.Equal(new[] { 11, 60 }, Ids(data.FilterElementByGLDType("剪力墙", "现浇板")));
            // An empty GLD type selects the elements without a mapping, which are 23, 32 and 42.
            Assert.Equal(new[] { 23, 32, 42 }, Ids(data.FilterElementByGLDType("")));
            Assert.Equal(new[] { 11, 22, 23, 32, 42, 60 }, Ids(data.SelectElement));
        }

        [Fact]
        public void StoreysFromLevelsWithDefaultSettings()
        {
            new RevitData(m_Doc);
            List<GFloor> floors = FloorModel.Current().GFloors.ToList();

            // The two levels give two storeys, listed highest first. 1F lies at 0 with 2F at 3, so
            // 1F gets a height of 3; 2F has nothing above it and reports 0.
            Assert.Equal(new[] { "2F 2 3 0 False", "1F 1 0 3 True" }, floors.Select(f => f.Description + " " + f.Order + " " + f.Elevation + " " + f.Height + " " + f.FirstFloor));
            foreach (string name in new[] { "柱", "墙柱", "框架梁", "非框架梁", "墙梁", "现浇板", "剪力墙" })
            {
                // Every component name gets a default settings node on storey 1: its Sfrc is a key
                // of Global.ConcGradeDict and its ProLayerThickne is positive.
                ElementSetNode node = FloorModel.Current().GetFloorSettingInfo(name, 1);
                Assert.True(Global.ConcGradeDict.ContainsKey(node.GetProperty("Sfrc").ToString()));
                Assert.True(Convert.ToInt32(node.GetProperty("ProLayerThickne")) > 0);
            }
        }

        [Fact]
        public void SavedStoreysAndSettingsComeBack()
        {
            GFloorManager manager = new RevitGFCModel(m_Doc).GFloorManager;
            manager.Read(m_Doc);
            // Adds a third level at 6 and its storey, and raises 2F's top to 6, so the bands run
            // 1F 0–3, 2F 3–6 and the new storey 6–9.
            manager.AddRFloor(new RFloor { id = 3, highName = "屋面", high = 6.0, elevation = 6.0, bottomHigh = 6.0, topHigh = 9.0 });
            manager.AddGFloor(new ZenbeZa.GModel.GFloor { RevitId = 3, Description = "屋面", StructuralElevation = 6.0, Height = 3.0, ExportElement = false });
            manager.FindRFloor(2).topHigh = 6.0;
            Assert.Equal("2F", manager.FindGFloor(4.5).Description);
            // With the second argument true, 3.0, the boundary between 1F and 2F, gives 1F. An
            // elevation below every storey, such as -1, gives the lowest storey.
            Assert.Equal("1F", manager.FindGFloor(3.0, true).Description);
            Assert.Equal("1F", manager.FindGFloor(-1).Description);
            // With the fourth argument true, both 5.0 (inside 2F's band) and 8.0 give 屋面.
            Assert.Equal("屋面", manager.FindGFloor(5.0, false, 0, true).Description);
            Assert.Equal("屋面", manager.FindGFloor(8.0, false, 0, true).Description);

            // The node returned by GetElementSetNode is edited in place, and Save later writes the
            // change.
            manager.GetElementSetNode("柱", 2).UpdateProperty("Sfrc", "40");
            ElementSetNode slab = new ElementSetNode();
            foreach (var p in manager.GetElementSetNode("现浇板", 2).param)
            {
                slab.AddProperty(p.Key, p.Value is int ? (object)(int)p.Value : p.Value);
            }
            slab.AddProperty("ProLayerThickne", "25");
            // Replaces storey 2's slab settings with a copy that has ProLayerThickne set to 25;
            // the manager then reports that it needs saving.
            manager.UpdateGFloorSetInfo(2, slab);
            Assert.True(manager.IsNeedSave);
            manager.Save(m_Doc);

            new RevitData(TestModel.Reopen(m_Doc));
            // After reopening there are three storeys, and 屋面 keeps the ExportElement false it was
            // added with.
            Assert.Equal(new[] { "屋面 3 6 3 False", "2F 2 3 3 True", "1F 1 0 3 True" },
                FloorModel.Current().GFloors.Select(f => f.Description + " " + f.Order + " " + f.Elevation + " " + f.Height + " " + f.ExportElement));
            Assert.Equal("40", FloorModel.Current().GetFloorSettingInfo("柱", 2).GetProperty("Sfrc"));
            Assert.Equal("25", FloorModel.Current().GetFloorSettingInfo("现浇板", 2).GetProperty("ProLayerThickne"));
            // Storey 1 was not edited and keeps its default of 20.
            Assert.Equal("20", FloorModel.Current().GetFloorSettingInfo("柱", 1).GetProperty("ProLayerThickne"));
        }

        [Fact]
        public void FindsTheStoreyOfATallBuilding()
        {
            GFloorManager manager = new GFloorManager();
            double[] elevations = { 12, 39, 36, 6, 18, 54, 30, 9, 24, 0, 15, 33, 21, 42, 27, 45, 48, 51, 3 };
            foreach (double elevation in elevations)
            {
                // Nineteen storeys at 0 to 54 in steps of 3 are added out of order.
                manager.AddGFloor(new ZenbeZa.GModel.GFloor { StructuralElevation = elevation, Height = 3 }, false);
            }
            // the search sorts the storeys highest first and relies on that order
            Assert.Equal(new[] { 0.0, 39.0 }, new[] { manager.FindGFloor(1.5).StructuralElevation, manager.FindGFloor(40).StructuralElevation });
        }

        [Fact]
        public void FloorsOfEqualHeightSortByIdBothWays()
        {
            RFloor lower = new RFloor { id = 1, high = 3.0 }, upper = new RFloor { id = 2, high = 3.0 };
            // Two floors at the same height are ordered by id, and the comparison gives opposite
            // signs in the two directions.
            Assert.Equal(new[] { -1, 1 }, new[] { lower.CompareTo(upper), upper.CompareTo(lower) });
        }
    }
}
