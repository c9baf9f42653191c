using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using R2GCommon;
using RevitExport;
using Xunit;

namespace Revit2GFC.Tests
{
    /// <summary>Writes a model file for the Revit stand-in and opens it, as Revit opens a model.</summary>
    public static class TestModel
    {
        /// <summary>
        /// Each call gets its own file, so tests never share a model file or see each other's
        /// elements.
        /// </summary>
        public static Document Open(string elements)
        {
            // A Guid in "N" format is 32 hex digits with no hyphens, so the name is unique and
            // contains only path-safe characters, for example r2g- followed by 32 hex digits and
            // .xml.
            string path = Path.Combine(Path.GetTempPath(), "r2g-" + Guid.NewGuid().ToString("N") + ".xml");
            // The fragments are bare Element tags with no common parent; wrapping them in a single
            // Model element makes the text one well-formed XML document. A fragment that is itself
            // malformed makes the open fail, not this write.
            File.WriteAllText(path, "<Model>" + elements + "</Model>");
            // A new Application per call keeps documents from different tests apart; the
            // document's PathName is this temp path, which Export and Reopen rely on.
            return new Application().OpenDocumentFile(path);
        }

        /// <summary>
        /// What the mapping step stores: the category, family and type of every element, and the
        /// GLD type of the types named (type name, GLD type, type name, GLD type, ...).
        /// </summary>
        public static void MapTypes(Document doc, params string[] typeAndGld)
        {
            // One comparer instance serves all three maps, so FamilyTag keys are matched by
            // FamilyTagComparer's equality rather than by the default equality of the key objects.
            FamilyTagComparer comparer = new FamilyTagComparer();
            var category2Family = new Dictionary<FamilyTag, IList<FamilyTag>>(comparer);
            var family2Symbol = new Dictionary<FamilyTag, IList<FamilyTag>>(comparer);
            var symbol2Gld = new Dictionary<FamilyTag, string>(comparer);
            // Element types such as WallType and FamilySymbol are excluded, and elements with a
            // null Category are skipped, so only categorised instances add entries to the maps.
            foreach (Element element in new FilteredElementCollector(doc).WhereElementIsNotElementType().Where(e => e.Category != null))
            {
                // GetCategoryAndElementType supplies the names and ids of the element's category,
                // family and type, and the tags below are built from those name and id pairs.
                FamilyData data = FamilyDataFunc.GetCategoryAndElementType(element);
                FamilyTag category = new FamilyTag(data.CategoryName, data.CategoryId), family = new FamilyTag(data.FamilyName, data.FamilyId);
                FamilyTag symbol = new FamilyTag(data.SymbolName, data.SymbolId);
                // Category to family and family to type are added separately, so several instances
                // of one type still yield a single entry at each level through Add's duplicate
                // check.
                Add(category2Family, category, family);
                Add(family2Symbol, family, symbol);
                // Array.IndexOf returns only the first occurrence. With FaultTypes, a SymbolName
                // of 墙面20 is found at index 4, which is even, so the type maps to typeAndGld[5],
                // 墙面. A SymbolName of 墙 is first found at index 1, which is odd, so it is treated
                // as a GLD value and nothing is mapped. A name found nowhere gives -1 and is
                // skipped.
                int index = Array.IndexOf(typeAndGld, data.SymbolName);
                // The even-index test means the array is read as name and GLD pairs; callers must
                // pass an even count so that index + 1 exists for every name.
                if (index >= 0 && index % 2 == 0)
                {
                    // The indexer overwrites instead of throwing, so many instances of the same
                    // type set the same key again without error.
                    symbol2Gld[symbol] = typeAndGld[index + 1];
                }
            }
            // The maps are written only once, after every instance has been walked, so the stored
            // data holds the full tree gathered in this pass.
            new FamilyInfoStorge(doc).Write(category2Family, family2Symbol, symbol2Gld);
        }

        /// <summary>
        /// Creates the key's list on first use, then appends the value only if no tag already in
        /// the list IsEquals it. For example, columns 22 and 23 in Building share type 500x500, so
        /// that family's list keeps one entry.
        /// </summary>
        private static void Add(Dictionary<FamilyTag, IList<FamilyTag>> map, FamilyTag key, FamilyTag value)
        {
            if (!map.ContainsKey(key))
            {
                map[key] = new List<FamilyTag>();
            }
            // Duplicates are found with IsEquals on the tags, not with the dictionary's comparer
            // and not by reference, so two tags built separately for the same type still collapse
            // into one.
            if (!map[key].Any(t => t.IsEquals(value)))
            {
                map[key].Add(value);
            }
        }

        /// <summary>Runs the export command on the model and gives the GFC file it writes.</summary>
        public static XmlDocument Export(Document doc)
        {
            // A ref argument must be definitely assigned before the call, so the message starts
            // empty; the command may set it.
            string message = "";
            // The command runs against a UIApplication wrapping this document with an empty
            // element set. If it does not return Succeeded, the assertion throws and no file is
            // loaded.
            Assert.Equal(Result.Succeeded, new ExportGFCCommand().Execute(new ExternalCommandData(new UIApplication(doc)), ref message, new ElementSet()));
            XmlDocument gfc = new XmlDocument();
            // The GFC output is looked up beside the model under the same name, with only the
            // extension changed, so r2g-<hex>.xml becomes r2g-<hex>.gfc. XmlDocument.Load throws
            // if the command wrote no such file.
            gfc.Load(Path.ChangeExtension(doc.PathName, ".gfc"));
            return gfc;
        }

        /// <summary>
        /// Use this to check persistence: data held only in the old Document object does not
        /// survive, only what Save puts in the file.
        /// </summary>
        public static Document Reopen(Document doc)
        {
            // Saving first is required; without it the reopened document would hold only what the
            // file held before, for example the elements from Open without the data stored by
            // MapTypes.
            doc.Save();
            // A fresh Application reads the saved file at the same path, and the returned Document
            // is a new object that the caller should use from then on in place of the old one.
            return new Application().OpenDocumentFile(doc.PathName);
        }

        /// <summary>
        /// Two levels; a 200 wall (11) along x, 6000 long; a 500x500 column KZ1 (22) at the origin
        /// and another (23) far away; a 300x600 beam KL1 (32) on the wall; a door (42) in the wall;
        /// a view (50) that hides column 23; a 6000x6000 slab (60) at 2F.
        /// </summary>
        public const string Building = @"
<Element id='1' class='Level' name='1F' elevation='0'/>
<Element id='2' class='Level' name='2F' elevation='3000'/>
<Element id='10' class='WallType' category='-2000011' name='剪力墙200' kind='Basic' width='200'/>
<Element id='11' class='Wall' category='-2000011' type='10' level='1' curve='0,0,0 6000,0,0' height='3000'/>
<Element id='20' class='Family' name='混凝土矩形柱'/>
<Element id='21' class='FamilySymbol' category='-2001330' name='500x500' family='20'>
  <Parameter name='b' type='Double' unit='mm'>500</Parameter>
  <Parameter name='h' type='Double' unit='mm'>500</Parameter>
</Element>
<Element id='22' class='FamilyInstance' category='-2001330' type='21' level='1' point='0,0,0'>
  <Parameter name='柱名' type='String'>KZ1</Parameter>
  <Parameter name='底部标高' builtIn='FAMILY_BASE_LEVEL_PARAM' type='ElementId'>1</Parameter>
  <Parameter name='顶部标高' builtIn='FAMILY_TOP_LEVEL_PARAM' type='ElementId'>2</Parameter>
</Element>
<Element id='23' class='FamilyInstance' category='-2001330' type='21' level='1' point='20000,20000,0'>
  <Parameter name='底部标高' builtIn='FAMILY_BASE_LEVEL_PARAM' type='ElementId'>1</Parameter>
  <Parameter name='顶部标高' builtIn='FAMILY_TOP_LEVEL_PARAM' type='ElementId'>2</Parameter>
</Element>
<Element id='30' class='Family' name='混凝土矩形梁'/>
<Element id='31' class='FamilySymbol' category='-2001320' name='300x600' family='30'>
  <Parameter name='b' type='Double' unit='mm'>300</Parameter>
  <Parameter name='h' type='Double' unit='mm'>600</Parameter>
</Element>
<Element id='32' class='FamilyInstance' category='-2001320' type='31' level='2' curve='0,0,3000 6000,0,3000'>
  <Parameter name='梁名' type='String'>KL1</Parameter>
</Element>
<Element id='40' class='Family' name='单扇门'/>
<Element id='41' class='FamilySymbol' category='-2000023' name='M0921' family='40'/>
<Element id='42' class='FamilyInstance' category='-2000023' type='41' level='1' point='3000,0,0' host='11'/>
<Element id='50' class='View' name='1F' hidden='23'/>
<Element id='60' class='Floor' category='-2000032' name='现浇板120' level='2' boundary='0,0,0 6000,0,0;6000,0,0 6000,6000,0;6000,6000,0 0,6000,0;0,6000,0 0,0,0'>
  <Parameter name='厚度' builtIn='FLOOR_ATTR_THICKNESS_PARAM' type='Double' unit='mm'>120</Parameter>
</Element>";

        /// <summary>
        /// One fault for each check with a rule, and a sound wall (20) with a finish (25) on it and
        /// a door (30) in it:
        /// the door's type is 120000 wide; wall 21's type has no core material; finish wall 22
        /// stands alone; walls 23 and 24 overlap in part; column 41 stands inside column 40;
        /// window 31 has no host; pipe 51 lies on pipe 50; valve 61 on pipe 52 lacks 公称直径;
        /// valve 62 has no pipe; pump 70's connector meets no pipe; the curtain type of wall 26 has
        /// no layers.
        /// </summary>
        public const string Faults = @"
<Element id='1' class='Level' name='1F' elevation='0'/>
<Element id='2' class='Level' name='2F' elevation='3000'/>
<Element id='5' class='Material' name='混凝土'/>
<Element id='6' class='FillPatternElement' name='实体填充' solid='true'/>
<Element id='7' class='View3D' name='{三维}'/>
<Element id='10' class='WallType' category='-2000011' name='内墙200' width='200' layers='200:5*'/>
<Element id='11' class='WallType' category='-2000011' name='无材质墙200' width='200' layers='200:-1*'/>
<Element id='12' class='WallType' category='-2000011' name='墙面20' width='20' layers='20:5*'/>
<Element id='13' class='WallType' category='-2000011' name='幕墙' kind='Curtain' width='100'/>
<Element id='20' class='Wall' category='-2000011' type='10' level='1' curve='0,0,0 6000,0,0' height='3000'/>
<Element id='21' class='Wall' category='-2000011' type='11' level='1' curve='0,10000,0 6000,10000,0' height='3000'/>
<Element id='22' class='Wall' category='-2000011' type='12' level='1' curve='0,20000,0 6000,20000,0' height='3000'/>
<Element id='23' class='Wall' category='-2000011' type='10' level='1' curve='0,30000,0 6000,30000,0' height='3000'/>
<Element id='24' class='Wall' category='-2000011' type='10' level='1' curve='4000,30000,0 9000,30000,0' height='3000'/>
<Element id='25' class='Wall' category='-2000011' type='12' level='1' curve='0,110,0 6000,110,0' height='3000'/>
<Element id='26' class='Wall' category='-2000011' type='13' level='1' curve='0,-80000,0 6000,-80000,0' height='3000'/>
<Element id='35' class='Family' name='单扇门'/>
<Element id='36' class='FamilySymbol' category='-2000023' name='M-巨' family='35'>
  <Parameter name='宽度' builtIn='FAMILY_WIDTH_PARAM' type='Double' unit='mm'>120000</Parameter>
  <Parameter name='高度' builtIn='FAMILY_HEIGHT_PARAM' type='Double' unit='mm'>2100</Parameter>
</Element>
<Element id='30' class='FamilyInstance' category='-2000023' type='36' level='1' point='3000,0,0' host='20'/>
<Element id='37' class='Family' name='固定窗'/>
<Element id='38' class='FamilySymbol' category='-2000014' name='C1515' family='37'>
  <Parameter name='宽度' builtIn='FAMILY_WIDTH_PARAM' type='Double' unit='mm'>1500</Parameter>
  <Parameter name='高度' builtIn='FAMILY_HEIGHT_PARAM' type='Double' unit='mm'>1500</Parameter>
</Element>
<Element id='31' class='FamilyInstance' category='-2000014' type='38' level='1' point='50000,50000,900'/>
<Element id='34' class='Family' name='矩形柱'/>
<Element id='32' class='FamilySymbol' category='-2000100' name='600x600' family='34'>
  <Parameter name='b' type='Double' unit='mm'>600</Parameter>
  <Parameter name='h' type='Double' unit='mm'>600</Parameter>
</Element>
<Element id='33' class='FamilySymbol' category='-2000100' name='300x300' family='34'>
  <Parameter name='b' type='Double' unit='mm'>300</Parameter>
  <Parameter name='h' type='Double' unit='mm'>300</Parameter>
</Element>
<Element id='40' class='FamilyInstance' category='-2000100' type='32' level='1' point='60000,0,0'>
  <Parameter name='底部标高' builtIn='FAMILY_BASE_LEVEL_PARAM' type='ElementId'>1</Parameter>
  <Parameter name='顶部标高' builtIn='FAMILY_TOP_LEVEL_PARAM' type='ElementId'>2</Parameter>
</Element>
<Element id='41' class='FamilyInstance' category='-2000100' type='33' level='1' point='60000,0,0'>
  <Parameter name='底部标高' builtIn='FAMILY_BASE_LEVEL_PARAM' type='ElementId'>1</Parameter>
  <Parameter name='顶部标高' builtIn='FAMILY_TOP_LEVEL_PARAM' type='ElementId'>2</Parameter>
</Element>
<Element id='50' class='MEPCurve' category='-2008044' name='给水管' level='1' curve='0,-20000,3000 10000,-20000,3000' diameter='100'/>
<Element id='51' class='MEPCurve' category='-2008044' name='给水管' level='1' curve='2000,-20000,3000 6000,-20000,3000' diameter='100'/>
<Element id='52' class='MEPCurve' category='-2008044' name='给水管' level='1' curve='0,-40000,3000 5000,-40000,3000' diameter='100'/>
<Element id='63' class='Family' name='闸阀'/>
<Element id='64' class='FamilySymbol' category='-2008055' name='DN100' family='63'/>
<Element id='60' class='FamilyInstance' category='-2008055' type='64' level='1' point='5000,-40000,3000' connectors='5000,-40000,3000'>
  <Parameter name='公称直径' type='Double' unit='mm'>100</Parameter>
</Element>
<Element id='61' class='FamilyInstance' category='-2008055' type='64' level='1' point='0,-40000,3000' connectors='0,-40000,3000'/>
<Element id='62' class='FamilyInstance' category='-2008055' type='64' level='1' point='30000,-60000,3000' connectors='30000,-60000,3000'>
  <Parameter name='公称直径' type='Double' unit='mm'>100</Parameter>
</Element>
<Element id='71' class='Family' name='水泵'/>
<Element id='72' class='FamilySymbol' category='-2001140' name='XBD' family='71'/>
<Element id='70' class='FamilyInstance' category='-2001140' type='72' level='1' point='40000,-60000,0' connectors='40000,-60000,500'/>";

        /// <summary>The GLD types of the types of <see cref="Faults"/>.</summary>
        public static readonly string[] FaultTypes =
        {
            "内墙200", "墙", "无材质墙200", "墙", "墙面20", "墙面", "幕墙", "墙", "M-巨", "门", "C1515", "窗", "600x600", "柱", "300x300", "柱",
            "给水管", "管道(水)", "DN100", "管道附件", "XBD", "设备(水)"
        };

        /// <summary>
        /// Three levels; straight grids A, 1, an arc grid R and a grid C of two segments; a straight
        /// shear wall (200) with an opening (201) and an arc one (202) with an opening (203) on 1F;
        /// a shear wall (204) with an opening (205) 600 above its floor, a square slab (300) and one
        /// with an arc edge (301) on 2F; a brick wall (210) that nothing
        /// maps; a slab drawn as a family (299).
        /// </summary>
        public const string Building2 = @"
<Element id='1' class='Level' name='1F' elevation='0'/>
<Element id='2' class='Level' name='2F' elevation='3000'/>
<Element id='3' class='Level' name='3F' elevation='6000'/>
<Element id='100' class='Grid' name='A' curve='0,-1000,0 0,7000,0'/>
<Element id='101' class='Grid' name='1' curve='-1000,0,0 13000,0,0'/>
<Element id='102' class='Grid' name='R' curve='12000,0,0 6000,6000,0 10242.640687,4242.640687,0'/>
<Element id='105' class='Grid' name='C' curve='-1000,7000,0 3000,7000,0'/>
<Element id='106' class='Grid' name='C' curve='3000,7000,0 5000,9000,0'/>
<Element id='104' class='MultiSegmentGrid' name='C' grids='105 106'/>
<Element id='10' class='WallType' category='-2000011' name='剪力墙200' width='200'/>
<Element id='11' class='WallType' category='-2000011' name='砌体墙240' width='240'/>
<Element id='200' class='Wall' category='-2000011' type='10' level='1' curve='0,0,0 6000,0,0' height='3000'>
  <Parameter name='水平分布筋' type='String'>C10@200</Parameter>
  <Parameter name='竖直分布筋' type='String'>C12@200,C10@200</Parameter>
  <Parameter name='拉筋' type='String'>A6@600</Parameter>
</Element>
<Element id='201' class='Opening' category='-2000999' name='洞口' host='200' path='2000,0,0 3000,0,0'>
  <Parameter name='底部偏移' type='Double' unit='mm'>0</Parameter>
  <Parameter name='顶部偏移' type='Double' unit='mm'>-900</Parameter>
</Element>
<Element id='202' class='Wall' category='-2000011' type='10' level='1' curve='12000,0,0 6000,6000,0 10242.640687,4242.640687,0' height='3000'/>
<Element id='203' class='Opening' category='-2000999' name='洞口' host='202' path='11795.554957,1552.914271,0 10242.640687,4242.640687,0 11196.152423,3000,0'>
  <Parameter name='底部偏移' type='Double' unit='mm'>900</Parameter>
  <Parameter name='顶部偏移' type='Double' unit='mm'>-600</Parameter>
</Element>
<Element id='210' class='Wall' category='-2000011' type='11' level='1' curve='0,6000,0 6000,6000,0' height='3000'/>
<Element id='204' class='Wall' category='-2000011' type='10' level='2' curve='0,-3000,3000 6000,-3000,3000' height='3000'/>
<Element id='205' class='Opening' category='-2000999' name='洞口' host='204' path='2000,-3000,3000 3000,-3000,3000'>
  <Parameter name='底部偏移' type='Double' unit='mm'>600</Parameter>
  <Parameter name='顶部偏移' type='Double' unit='mm'>-900</Parameter>
</Element>
<Element id='300' class='Floor' category='-2000032' name='现浇板120' level='2' boundary='0,0,0 6000,0,0;6000,0,0 6000,6000,0;6000,6000,0 0,6000,0;0,6000,0 0,0,0'>
  <Parameter name='厚度' builtIn='FLOOR_ATTR_THICKNESS_PARAM' type='Double' unit='mm'>120</Parameter>
</Element>
<Element id='301' class='Floor' category='-2000032' name='现浇板120' level='2' boundary='6000,0,0 12000,0,0;12000,0,0 6000,6000,0 10242.640687,4242.640687,0;6000,6000,0 6000,0,0'>
  <Parameter name='厚度' builtIn='FLOOR_ATTR_THICKNESS_PARAM' type='Double' unit='mm'>120</Parameter>
</Element>
<Element id='297' class='Family' name='板族'/>
<Element id='298' class='FamilySymbol' category='-2000032' name='预制板' family='297'/>
<Element id='299' class='FamilyInstance' category='-2000032' type='298' level='2' point='3000,3000,3000'/>";

        /// <summary>
        /// Name and GLD pairs for MapTypes over Building2. The brick wall type 砌体墙240 has no pair,
        /// so it gets no GLD type, while both 现浇板120 and 预制板 map to the same GLD type 现浇板.
        /// </summary>
        public static readonly string[] Building2Types = { "剪力墙200", "剪力墙", "洞口", "墙洞", "现浇板120", "现浇板", "预制板", "现浇板" };

        /// <summary>
        /// Columns on 1F (0 to 3000): KZ1 (500x500) with its section drawn in plan view 90 at
        /// (20000,0) beside the section marker 80: eight bars, an outer hoop of four lines and two
        /// ties; round KZ2 (d 600); KZ3 (400x600) with its bars in its parameters only; KZ1 again,
        /// and KZ1 turned by 90 degrees; one column each mapped to 框支柱, 暗柱 and 端柱; two
        /// columns of type 500x500 with no name.
        /// </summary>
        public static readonly string Columns = @"
<Element id='1' class='Level' name='1F' elevation='0'/>
<Element id='2' class='Level' name='2F' elevation='3000'/>
<Element id='90' class='ViewPlan' name='截面详图'/>
<Element id='80' class='DirectShape' category='-2000151' name='柱截面' boundary='19750,-250,0 20250,-250,0;20250,-250,0 20250,250,0;20250,250,0 19750,250,0;19750,250,0 19750,-250,0' height='100'>
  <Parameter name='柱名' type='String'>KZ1</Parameter>
  <Parameter name='角筋/全部纵筋' type='String'>8C25</Parameter>
  <Parameter name='B边箍筋' type='String'>C10@100(4)</Parameter>
</Element>
<Element id='401' class='DetailCurve' category='-2000051' view='90' curve='19750,-250,0 20250,-250,0'/>
<Element id='402' class='DetailCurve' category='-2000051' view='90' curve='20250,-250,0 20250,250,0'/>
<Element id='403' class='DetailCurve' category='-2000051' view='90' curve='20250,250,0 19750,250,0'/>
<Element id='404' class='DetailCurve' category='-2000051' view='90' curve='19750,250,0 19750,-250,0'/>
<Element id='410' class='DetailCurve' category='-2000051' view='90' curve='19812.5,-200,0 19812.5,-200,0 19787.5,-200,0'/>
<Element id='411' class='DetailCurve' category='-2000051' view='90' curve='20012.5,-200,0 20012.5,-200,0 19987.5,-200,0'/>
<Element id='412' class='DetailCurve' category='-2000051' view='90' curve='20212.5,-200,0 20212.5,-200,0 20187.5,-200,0'/>
<Element id='413' class='DetailCurve' category='-2000051' view='90' curve='20212.5,0,0 20212.5,0,0 20187.5,0,0'/>
<Element id='414' class='DetailCurve' category='-2000051' view='90' curve='20212.5,200,0 20212.5,200,0 20187.5,200,0'/>
<Element id='415' class='DetailCurve' category='-2000051' view='90' curve='20012.5,200,0 20012.5,200,0 19987.5,200,0'/>
<Element id='416' class='DetailCurve' category='-2000051' view='90' curve='19812.5,200,0 19812.5,200,0 19787.5,200,0'/>
<Element id='417' class='DetailCurve' category='-2000051' view='90' curve='19812.5,0,0 19812.5,0,0 19787.5,0,0'/>
<Element id='420' class='DetailCurve' category='-2000051' view='90' curve='19785,-215,0 20215,-215,0'/>
<Element id='421' class='DetailCurve' category='-2000051' view='90' curve='20215,-215,0 20215,215,0'/>
<Element id='422' class='DetailCurve' category='-2000051' view='90' curve='20215,215,0 19785,215,0'/>
<Element id='423' class='DetailCurve' category='-2000051' view='90' curve='19785,215,0 19785,-215,0'/>
<Element id='430' class='DetailCurve' category='-2000051' view='90' curve='20000,-215,0 20000,215,0'/>
<Element id='440' class='DetailCurve' category='-2000051' view='90' curve='19785,0,0 20215,0,0'/>
<Element id='30' class='Family' name='混凝土柱'/>
<Element id='31' class='FamilySymbol' category='-2001330' name='500x500' family='30'>
  <Parameter name='b' type='Double' unit='mm'>500</Parameter>
  <Parameter name='h' type='Double' unit='mm'>500</Parameter>
</Element>
<Element id='32' class='FamilySymbol' category='-2001330' name='D600' family='30'>
  <Parameter name='d' type='Double' unit='mm'>600</Parameter>
</Element>
<Element id='33' class='FamilySymbol' category='-2001330' name='400x600' family='30'>
  <Parameter name='b' type='Double' unit='mm'>400</Parameter>
  <Parameter name='h' type='Double' unit='mm'>600</Parameter>
</Element>" + Column(41, 31, "0,0,0", 0, "KZ1", "", "", "8C25", "C10@100(4)", "")
            + Column(42, 32, "10000,0,0", 0, "KZ2", "", "", "10C20", "C10@100(4)", "")
            + Column(43, 33, "20000,10000,0", 0, "KZ3", "2C20", "2C18", "4C25", "C10@100(4)", "C10@100(4)")
            + Column(44, 31, "6000,0,0", 0, "KZ1", "", "", "8C25", "C10@100(4)", "")
            + Column(45, 31, "6000,6000,0", 90, "KZ1", "", "", "8C25", "C10@100(4)", "")
            + Column(46, 33, "30000,0,0", 0, "KZZ1", "2C20", "2C18", "4C25", "C10@100(4)", "C10@100(4)")
            + Column(47, 33, "30000,6000,0", 0, "AZ1", "2C20", "2C18", "4C25", "C10@100(4)", "C10@100(4)")
            + Column(48, 33, "30000,12000,0", 0, "DZ1", "2C20", "2C18", "4C25", "C10@100(4)", "C10@100(4)")
            + Column(49, 31, "0,12000,0", 0, "", "", "", "", "", "").Replace("<Parameter name='柱名' type='String'></Parameter>", "")
            + Column(50, 31, "6000,12000,0", 0, "", "", "", "", "", "").Replace("<Parameter name='柱名' type='String'></Parameter>", "");

        /// <summary>
        /// Name and GLD pairs for MapTypes over Columns. The pair for 500x500 gives a GLD type
        /// through the type name as well, which covers columns 49 and 50 that carry no 柱名
        /// parameter. Any name that matches no element's SymbolName adds nothing to the stored map.
        /// </summary>
        public static readonly string[] ColumnTypes = { "KZ1", "框架柱", "500x500", "框架柱", "KZ2", "框架柱", "KZ3", "框架柱", "KZZ1", "框支柱", "AZ1", "暗柱", "DZ1", "端柱" };

        /// <summary>A column from 1F to 2F with its name and bar notation.</summary>
        public static string Column(int id, int type, string point, int rotation, string name, string xBars, string yBars, string allBars, string bHoops, string hHoops)
        {
            // Placeholders {0} to {9} follow the argument order, and the values are inserted
            // without XML escaping, so they must not contain quote or angle-bracket characters.
            // Base and top level are fixed to ids 1 and 2 with zero offsets, so each column spans
            // 1F to 2F. Columns removes the empty 柱名 element by matching its exact text, so
            // changing that line's wording or spacing makes the Replace find nothing and the
            // unnamed columns keep an empty name.
            return string.Format(@"
<Element id='{0}' class='FamilyInstance' category='-2001330' type='{1}' level='1' point='{2}' rotation='{3}'>
  <Parameter name='柱名' type='String'>{4}</Parameter>
  <Parameter name='X向纵筋/分布筋' type='String'>{5}</Parameter>
  <Parameter name='Y向纵筋/固定筋' type='String'>{6}</Parameter>
  <Parameter name='角筋/全部纵筋' type='String'>{7}</Parameter>
  <Parameter name='B边箍筋' type='String'>{8}</Parameter>
  <Parameter name='H边箍筋' type='String'>{9}</Parameter>
  <Parameter name='底部标高' builtIn='FAMILY_BASE_LEVEL_PARAM' type='ElementId'>1</Parameter>
  <Parameter name='底部偏移' builtIn='FAMILY_BASE_LEVEL_OFFSET_PARAM' type='Double' unit='mm'>0</Parameter>
  <Parameter name='顶部标高' builtIn='FAMILY_TOP_LEVEL_PARAM' type='ElementId'>2</Parameter>
  <Parameter name='顶部偏移' builtIn='FAMILY_TOP_LEVEL_OFFSET_PARAM' type='Double' unit='mm'>0</Parameter>
</Element>", id, type, point, rotation, name, xBars, yBars, allBars, bHoops, hHoops);
        }

        /// <summary>
        /// Beams at 2F (3000) over 1F: KL1 in three spans (span numbers 0, 1, 2) on four 500x500
        /// columns along y = 0; L1 with no span data between two 200 walls at y = 10000; single
        /// beams of the other types the manager picks at y = 20000..50000; an arc beam; coupling
        /// beams LL1 (300x600) and LL2 (no width) in a shear wall at y = 60000.
        /// </summary>
        public static readonly string Beams = @"
<Element id='1' class='Level' name='1F' elevation='0'/>
<Element id='2' class='Level' name='2F' elevation='3000'/>
<Element id='10' class='WallType' category='-2000011' name='剪力墙200' width='200'>
  <Parameter name='厚度' type='Double' unit='mm'>200</Parameter>
</Element>
<Element id='11' class='Wall' category='-2000011' type='10' level='1' curve='0,9000,0 0,11000,0' height='3000'/>
<Element id='12' class='Wall' category='-2000011' type='10' level='1' curve='6000,9000,0 6000,11000,0' height='3000'/>
<Element id='13' class='Wall' category='-2000011' type='10' level='1' curve='0,60000,0 6000,60000,0' height='3000'/>
<Element id='30' class='Family' name='混凝土柱'/>
<Element id='31' class='FamilySymbol' category='-2001330' name='500x500' family='30'>
  <Parameter name='b' type='Double' unit='mm'>500</Parameter>
  <Parameter name='h' type='Double' unit='mm'>500</Parameter>
</Element>" + Column(41, 31, "0,0,0", 0, "KZ1", "", "", "", "", "") + Column(42, 31, "6000,0,0", 0, "KZ1", "", "", "", "", "")
            + Column(43, 31, "12000,0,0", 0, "KZ1", "", "", "", "", "") + Column(44, 31, "18000,0,0", 0, "KZ1", "", "", "", "", "") + @"
<Element id='50' class='Family' name='混凝土梁'/>
<Element id='51' class='FamilySymbol' category='-2001320' name='300x600' family='50'>
  <Parameter name='b' type='Double' unit='mm'>300</Parameter>
  <Parameter name='h' type='Double' unit='mm'>600</Parameter>
</Element>
<Element id='52' class='FamilySymbol' category='-2001320' name='连梁' family='50'/>"
            + Beam(61, "0,0,3000 6000,0,3000", "KL1", 0, "<Parameter name='通长负筋' type='String'>2C25</Parameter><Parameter name='入支座梁下筋' type='String'>4C22</Parameter><Parameter name='左支座负筋' type='String'>4C25</Parameter><Parameter name='右支座负筋' type='String'>4C25</Parameter><Parameter name='架立筋' type='String'>2C12</Parameter><Parameter name='箍筋' type='String'>C8@100/200(2)</Parameter><Parameter name='腰筋' type='String'>G4\uE00212</Parameter>")
            + Beam(62, "6000,0,3000 12000,0,3000", "KL1", 1, "<Parameter name='通长负筋' type='String'>2C25</Parameter><Parameter name='入支座梁下筋' type='String'>3C22</Parameter><Parameter name='右支座负筋' type='String'>4C25</Parameter><Parameter name='架立筋' type='String'>2C12</Parameter>")
            + Beam(63, "12000,0,3000 18000,0,3000", "KL1", 2, "<Parameter name='通长负筋' type='String'>2C25</Parameter><Parameter name='入支座梁下筋' type='String'>12C22</Parameter><Parameter name='右支座负筋' type='String'>4C25</Parameter>")
            + Beam(64, "0,10000,3000 6000,10000,3000", "L1", -1, "")
            + Beam(65, "0,20000,3000 6000,20000,3000", "WKL1", -1, "")
            + Beam(66, "0,30000,3000 6000,30000,3000", "KZL1", -1, "")
            + Beam(67, "0,40000,3000 6000,40000,3000", "JZL1", -1, "")
            + Beam(68, "0,50000,3000 6000,50000,3000 3000,50878.679656,3000", "L2", -1, "")
            + Beam(70, "2000,60000,3000 3000,60000,3000", "LL1", -1, "<Parameter name='通长负筋' type='String'>2C20</Parameter><Parameter name='入支座梁下筋' type='String'>2C20</Parameter><Parameter name='腰筋' type='String'>C12@200</Parameter><Parameter name='箍筋' type='String'>A10@100</Parameter>")
            + Beam(71, "4000,60000,3000 5000,60000,3000", "LL2", -1, "").Replace("type='51'", "type='52'");

        /// <summary>
        /// Name and GLD pairs for MapTypes over Beams. Besides the beam names, it maps KZ1 and
        /// 剪力墙200, so the columns and walls that the beams rest on get GLD types too. LL1 and LL2
        /// both map to 连梁, even though LL2 uses a different family type.
        /// </summary>
        public static readonly string[] BeamTypes = { "KL1", "框架梁", "L1", "非框架梁", "WKL1", "屋面框架梁", "KZL1", "框支梁", "JZL1", "井字梁", "L2", "非框架梁", "LL1", "连梁", "LL2", "连梁", "KZ1", "框架柱", "剪力墙200", "剪力墙" };

        /// <summary>A 300x600 beam along the curve, centred on it, with its name, span number (when not -1) and further parameters.</summary>
        public static string Beam(int id, string curve, string name, int spanNo, string parameters)
        {
            // A negative span number, such as the -1 passed for single beams, adds no entity at
            // all. Zero or more adds an entity under a fixed schema id whose SpanNo field holds
            // the number as a string, for example 2 becomes the text 2.
            string span = spanNo < 0 ? "" : "<Entity schema='2f1b3c4d-5e6f-4a0b-9c8d-7e6f5a4b3c2d' name='NORRATROBeams'><Field name='SpanNo' type='System.String'>" + spanNo + "</Field></Entity>";
            // Every beam is written with type='51'; Beams turns LL2 into type 52 by replacing that
            // exact text, so the attribute must keep this form. The extra parameters come before
            // the span entity, and like Column's values they are inserted unescaped, so they must
            // already be well-formed XML.
            return string.Format(@"
<Element id='{0}' class='FamilyInstance' category='-2001320' type='51' level='2' curve='{1}'>
  <Parameter name='梁名' type='String'>{2}</Parameter>
  <Parameter name='y轴对正' builtIn='Y_JUSTIFICATION' type='Integer'>1</Parameter>
  <Parameter name='y轴偏移值' builtIn='Y_OFFSET_VALUE' type='Double' unit='mm'>0</Parameter>
  {3}{4}
</Element>", id, curve, name, parameters, span);
        }
    }
}
