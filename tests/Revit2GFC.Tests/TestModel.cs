using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Revit2GFC.Tests
{
    /// <summary>Writes a model file for the Revit stand-in and opens it, as Revit opens a model.</summary>
    public static class TestModel
    {
        public static Document Open(string elements)
        {
            string path = Path.Combine(Path.GetTempPath(), "r2g-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, "<Model>" + elements + "</Model>");
            return new Application().OpenDocumentFile(path);
        }

        public static Document Reopen(Document doc)
        {
            doc.Save();
            return new Application().OpenDocumentFile(doc.PathName);
        }

        /// <summary>
        /// Two levels; a 200 wall (11) along x, 6000 long; a 500x500 column KZ1 (22) at the origin
        /// and another (23) far away; a 300x600 beam KL1 (32) on the wall; a door (42) in the wall;
        /// a view (50) that hides column 23; a slab (60).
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
<Element id='60' class='Floor' category='-2000032' name='现浇板120' level='2'/>";
    }
}
