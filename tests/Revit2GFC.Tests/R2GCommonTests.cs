/*
 * Exercises the R2GCommon helpers against the TestModel.Building model: classifying elements into
 * category, family and type data and single tags, reading and writing parameters as text, box and
 * view queries, string settings kept in DataStorage elements, the family-to-GLD map, and the
 * usage-message log. Each test looks elements up by integer id through E. The storage tests check
 * every value twice, once in the live document and once after TestModel.Reopen, so a value that
 * only lives in memory fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using R2GCommon;
using Xunit;

namespace Revit2GFC.Tests
{
    public class R2GCommonTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test calls
        /// TestModel.Open itself and does not see writes made by another test.
        /// </summary>
        private readonly Document m_Doc = TestModel.Open(TestModel.Building);

        /// <summary>
        /// Looks up an element of m_Doc by its integer id; the ids used below are the ids of
        /// elements in TestModel.Building.
        /// </summary>
        private Element E(int id)
        {
            return m_Doc.GetElement(new ElementId(id));
        }

        [Fact]
        public void IdentifiesWallColumnBeamAndDoor()
        {
            // For the wall, the category, family and type ids are all the same value, while the
            // column below has its own family id 20 and type id 21.
            FamilyData wall = FamilyDataFunc.GetCategoryAndElementType(E(11));
            Assert.Equal(new object[] { "墙", -2000011, "基本墙", -2000011, "剪力墙200", -2000011 },
                new object[] { wall.CategoryName, wall.CategoryId, wall.FamilyName, wall.FamilyId, wall.SymbolName, wall.SymbolId });
            FamilyData column = FamilyDataFunc.GetCategoryAndElementType(E(22));
            Assert.Equal(new object[] { "结构柱", "混凝土矩形柱", 20, "KZ1", 21 },
                new object[] { column.CategoryName, column.FamilyName, column.FamilyId, column.SymbolName, column.SymbolId });
            // a column with no 柱名 keeps its type name
            Assert.Equal("500x500_&21", FamilyDataFunc.GetSingleTag(E(23)));
            // A single tag is a name, then "_&", then the type id: column 23 has type 21 and gives
            // 500x500_&21, and beam 32 gives KL1_&31.
            Assert.Equal("KL1_&31", FamilyDataFunc.GetSingleTag(E(32)));
            Assert.Equal("M0921_&41", FamilyDataFunc.GetSingleTag(E(42)));
            // A null element gives null rather than an empty FamilyData.
            Assert.Null(FamilyDataFunc.GetCategoryAndElementType(null));
            // a view has no category: it keeps the default data
            Assert.Equal("", FamilyDataFunc.GetCategoryAndElementType(E(50)).CategoryName);
        }

        [Fact]
        public void ReadsAndWritesParametersAsText()
        {
            Element column = E(22);
            // the instance first, then its type; an id is read as the element's name
            Assert.Equal("KZ1", ElementUtil.GetParaValueByName(column, "柱名"));
            // Length parameters come back in Revit's internal feet: 500 mm is 500 / 304.8 ≈
            // 1.6404, printed with the default double ToString.
            Assert.Equal((500 / 304.8).ToString(), ElementUtil.GetParaValueByName(column, "B"));
            // An ElementId parameter is read as the name of the element it points to, here the
            // level 1F.
            Assert.Equal("1F", ElementUtil.GetParaValueByBuiltInPara(column, BuiltInParameter.FAMILY_BASE_LEVEL_PARAM));
            // The door has no base level parameter, so the result is an empty string, not null.
            Assert.Equal("", ElementUtil.GetParaValueByBuiltInPara(E(42), BuiltInParameter.FAMILY_BASE_LEVEL_PARAM));

            // SetParaValue reports success as a bool; the text "600mm" is refused while "600" is
            // taken.
            Assert.True(ElementUtil.SetParaValue(column, "柱名", "KZ2"));
            Assert.True(ElementUtil.SetParaValue(column, "b", "600"));
            Assert.False(ElementUtil.SetParaValue(column, "b", "600mm"));
            Assert.False(ElementUtil.SetParaValue(column, "底部标高", "2"));
            Assert.Equal("KZ2", ElementUtil.GetParaValueByName(column, "柱名"));
            // Columns 22 and 23 share type 21, so setting "b" through column 22 shows up on column
            // 23.
            Assert.Equal("600", ElementUtil.GetParaValueByName(E(23), "b"));

            // For a parameter the column does not have, writing returns false and reading returns
            // "".
            Assert.False(ElementUtil.SetParaValue(column, "混凝土等级", "C30"));
            Assert.Equal("", ElementUtil.GetParaValueByName(column, "混凝土等级"));
        }

        [Fact]
        public void FindsNeighboursAndVisibleElements()
        {
            // The result includes wall 11 itself and has no set order, so the ids are sorted
            // before they are compared.
            Assert.Equal(new[] { 11, 22, 32, 42, 60 }, ElementUtil.BoxInserct(E(11)).Select(e => e.Id.IntegerValue).OrderBy(i => i));
            Assert.Equal(new[] { 23 }, ElementUtil.BoxInserct(E(23)).Select(e => e.Id.IntegerValue));
            // The ids are not sorted here, so this assertion also checks the order in which the
            // visible elements are returned.
            Assert.Equal(new[] { 11, 22, 32, 42, 60 }, DocumentOperation.GetViewUnHiddenElements(m_Doc, (View)E(50)).Select(e => e.Id.IntegerValue));
        }

        [Fact]
        public void KeepsSettingsInTheDocument()
        {
            // Each storager keeps one string. GFloorStorager is written twice, and only the second
            // value, "gfloors 2", is read back.
            new FloorSetInfoStorge(m_Doc).WriteData("floors");
            new GFloorStorager(m_Doc).WriteData("gfloors");
            new RFloorStorager(m_Doc).WriteData("rfloors");
            new ProjectInfoStorager(m_Doc).WriteData(new Dictionary<string, string> { { "ProjectName", "办公楼" }, { "EavesHeight", "24" } });
            new GFloorStorager(m_Doc).WriteData("gfloors 2");

            foreach (Document doc in new[] { m_Doc, TestModel.Reopen(m_Doc) })
            {
                Assert.Equal("floors", new FloorSetInfoStorge(doc).ReadData());
                Assert.Equal("gfloors 2", new GFloorStorager(doc).ReadData());
                Assert.Equal("rfloors", new RFloorStorager(doc).ReadData());
                Assert.Equal("办公楼", new ProjectInfoStorager(doc).ReadData()["ProjectName"]);
                // Five writes leave four DataStorage elements, so writing a storager again reuses
                // its element instead of adding a new one.
                Assert.Equal(4, new FilteredElementCollector(doc).OfClass(typeof(DataStorage)).Count());
            }
            // On a model with nothing stored, ReadData returns null.
            Assert.Null(new RFloorStorager(TestModel.Open("")).ReadData());
        }

        [Fact]
        public void KeepsTheFamilyMapOnTheProject()
        {
            var column = new FamilyTag("结构柱", -2001330);
            var family = new FamilyTag("混凝土矩形柱", 20);
            var symbol = new FamilyTag("500x500", 21);
            IDictionary<FamilyTag, IList<FamilyTag>> category2Family = new Dictionary<FamilyTag, IList<FamilyTag>> { { column, new List<FamilyTag> { family } } };
            IDictionary<FamilyTag, IList<FamilyTag>> family2Symbol = new Dictionary<FamilyTag, IList<FamilyTag>> { { family, new List<FamilyTag> { symbol, new FamilyTag("600x600", 24) } } };
            IDictionary<FamilyTag, string> symbol2GCL = new Dictionary<FamilyTag, string> { { symbol, "框架柱" } };
            // Writes three maps: category to families, family to types, and type to GLD type name.
            new FamilyInfoStorge(m_Doc).Write(category2Family, family2Symbol, symbol2GCL);

            Document reopened = TestModel.Reopen(m_Doc);
            IDictionary<FamilyTag, IList<FamilyTag>> c2f = null, f2s = null;
            IDictionary<FamilyTag, string> s2g = null;
            new FamilyInfoStorge(reopened).Read(ref c2f, ref f2s, ref s2g);
            // The tags that come back are compared through IsEquals, by name and id.
            Assert.True(c2f.Single().Key.IsEquals(column));
            // The type list keeps its order and each tag keeps both its name and its id.
            Assert.Equal(new[] { "500x500!21", "600x600!24" }, f2s.Single().Value.Select(t => t.Name + "!" + t.Id));
            Assert.Equal("框架柱", s2g.Single(p => p.Key.IsEquals(symbol)).Value);

            IDictionary<string, string> strings1 = null, strings2 = null, strings3 = null;
            // The string overload of Read returns keys that join a name and an id between "!@#"
            // and "$@$", as the key for 500x500 with id 21 shows.
            new FamilyInfoStorge(reopened).Read(ref strings1, ref strings2, ref strings3);
            Assert.Equal("框架柱", strings3["500x500!@#21$@$"]);
            // Writing through the string overload replaces all three stored maps, so the category
            // map written earlier is gone.
            new FamilyInfoStorge(reopened).Write(new Dictionary<string, string>(), new Dictionary<string, string>(), new Dictionary<string, string> { { "W!@#10$@$", "剪力墙" } });
            new FamilyInfoStorge(reopened).Read(ref c2f, ref f2s, ref s2g);
            Assert.Equal(new[] { "W 10 剪力墙" }, s2g.Select(p => p.Key.Name + " " + p.Key.Id + " " + p.Value));
            Assert.Empty(c2f);

            // a category with no families comes back with an empty list and can be written again
            new FamilyInfoStorge(reopened).Write(new Dictionary<FamilyTag, IList<FamilyTag>> { { column, new List<FamilyTag>() } }, f2s, s2g);
            new FamilyInfoStorge(reopened).Read(ref c2f, ref f2s, ref s2g);
            new FamilyInfoStorge(reopened).Write(c2f, f2s, s2g);
            // After a write, read and write again, the category still carries an empty family list
            // instead of losing its entry.
            Assert.Empty(c2f.Single().Value);
        }

        [Fact]
        public void SendsUsageMessagesToTheStatisticsClient()
        {
            // sendMsg appends a line to this file in the temp folder.
            string log = Path.Combine(Path.GetTempPath(), "GuxClient.log");
            UserAction.initProductInfo("GARTADOR", "1.0");
            UserAction.sendMsg("CheckAll", new Dictionary<string, string> { { "shapenum", "60" } });

            // Only the last line is checked, because earlier runs may have left lines in the same
            // log.
            string[] lines = File.ReadAllLines(log);
            // The line has four tab-separated fields: "BIMInterface", JSON built from
            // initProductInfo (its name prefixed with BIMInterface_, plus the version), the action
            // name, and the parameters as JSON.
            Assert.Equal("BIMInterface\t{\"subapp_name\":\"BIMInterface_GARTADOR\",\"version\":\"1.0\"}\tCheckAll\t{\"shapenum\":\"60\"}", lines.Last());
        }
    }
}
