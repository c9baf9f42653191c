/*
 * Holds process-wide settings and string constants: mutable statics for interface language,
 * drawing font, project name and structural defaults; install paths worked out once from where
 * this assembly sits on disk; readonly names used as parameter keys, flag values and Chinese
 * category labels for walls, columns, beams, slabs, materials and elevations; a few numeric
 * factors; and a lookup from concrete grade number to an index. Every member is static, so callers
 * read values through the class name, and a change to a mutable field is seen by all code in the
 * process.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace R2GCommon
{
    public class Global
    {
        /// <summary>
        /// Only static members exist, so an instance carries no state of its own.
        /// </summary>
        public Global() { }

        public static string language = "en";               //界面语言,ch or en

        // 出图字体
        public static string fontType = "微软雅黑";
        /// <summary>
        /// These fields and the structural defaults below are plain public statics, so a value set
        /// by one caller stays in effect for the rest of the process; projName starts empty.
        /// </summary>
        public static float fontSize = 9f;
        public static string projName = "";
        public static int StructureType = 0;

        public static int ProtectedIntensity = 3;
        public static double EavesHeight = 30.0;     //檐口高度
        public static int AseismicGrade = 1;        //抗震等级
        // 安装路径
        public static string DllPath = Assembly.GetExecutingAssembly().Location;
        /// <summary>
        /// Takes the folder holding this assembly and steps one level up: for
        /// C:\App\bin\R2GCommon.dll, GetDirectoryName gives C:\App\bin and Parent gives C:\App. If
        /// the assembly sat in a drive root, Parent would be null and reading FullName would throw,
        /// turning every later access to Global into a TypeInitializationException.
        /// </summary>
        public static DirectoryInfo BinDir = new DirectoryInfo(Path.GetDirectoryName(DllPath)).Parent;
        public static string WorkPath = BinDir.FullName;
        /// <summary>
        /// Built with backslashes and ending in one, so a file name can be appended directly:
        /// C:\App becomes C:\App\Image\.
        /// </summary>
        public static string ImgPath = WorkPath + "\\Image\\";

        /// <summary>
        /// static readonly rather than const, so these strings are read at run time and cannot
        /// serve as switch case labels; the two values differ only by the trailing w.
        /// </summary>
        public static readonly string csModusOperandi = "ModusOperandi";
        public static readonly string csModusOperandiw = "ModusOperandiw";        

        public static readonly string csOuterWallFlagValue = "OuterWallLayer";
        public static readonly string csInnerWallFlagValue = "InnerWallLayer";
        /// <summary>
        /// The floor has two flag values, one for the first floor layer and one for every other
        /// floor layer.
        /// </summary>
        public static readonly string csFloorFlagValue1 = "FirstFloorLayer";
        public static readonly string csFloorFlagValue2 = "OtherFloorLayer";
        public static readonly string csCeilingFlagValue = "CeilingLayer";
        public static readonly string csRoofFlagValue = "RoofLayer";



        public static readonly string csLayerMethod = "LayerMethod";

        //导线
        public static readonly string csFamilyInsRemark = "导线实例注释";
        public static readonly string csFamilyRemark = "导线族注释";
        public static readonly string csIsNormalShape = "IsNormalShape";
        public static readonly string csEndPtGradChangeHeight = "EndPtGradChangeHeight";
        /// <summary>
        /// These keys are lower case while most others are Pascal case; ordinal string equality in
        /// C# is case-sensitive, so the case must be kept when matching them.
        /// </summary>
        public static readonly string csShape = "shape";
        public static readonly string csHeight = "height";
        public static readonly string csWidth = "width";
        public static readonly string csGFCOtherInfo = "GFCOtherInfo";

        /// <summary>
        /// The field names say real and projected length, but the stored key texts are lengthof3d
        /// and lengthof2d.
        /// </summary>
        public static readonly string csRealLength = "lengthof3d";
        public static readonly string csProjLength = "lengthof2d";
        public static readonly string csHandrailType = "HandrailType";
        public static readonly string csThickness = "Thickness";
        public static readonly string csStepHeight = "StepHeight";
        public static readonly string csRadius = "Radius";
        public static readonly string csRotateCoff = "RotateCoff";
        public static readonly string csCenter = "Center";
        public static readonly string csThreadNumber = "ThreadNumber";
        public static readonly string csRiserNumber = "RiserNumber";

        public static readonly string csRevitId = "RevitId";
        public static readonly string csFaceType = "面型";
        public static readonly string csInnerOuterFlag = "InnerOuterFlag";
        public static readonly string csOuterWall = "外墙";
        public static readonly string csInteriorWall = "内墙";

        public static readonly string csOuterWallFinish = "外墙面";
        public static readonly string csInteriorWallFinish = "内墙面";

        public static readonly string csAboveFloorHeight = "AboveFloorHeight";

        public static readonly string csThicknessFloat = "ThicknessFloat";
        public static readonly string csProtectMaterial = "ProtectMaterial";
        public static readonly string csProtectThickness = "ProtectThickness";

        public static readonly string csSystemType = "SystemType";
        /// <summary>
        /// Name and value differ here: the field holds just Class.
        /// </summary>
        public static readonly string csSystemClass = "Class";
        public static readonly string csPipeMaterrial = "PipeMaterrial";
        public static readonly string csElectricalWireStander = "ElectricalWireStander";
        public static readonly string csLayType = "LayType";
        public static readonly string csDiameter = "Diameter";
        public static readonly string csDescription = "Description";
        public static readonly string csMaterial = "Material";
        public static readonly string csType = "Type";

        public static readonly string csConnectType = "ConnectType";

        /// <summary>
        /// Chinese labels for wall kinds; the number in each field name is only an ordinal and
        /// appears nowhere in the value.
        /// </summary>
        public static readonly string csWallType1 = "混凝土墙";
        public static readonly string csWallType2 = "砌体墙";
        public static readonly string csWallType3 = "间壁墙";
        public static readonly string csWallType4 = "填充墙";
        public static readonly string csWallType5 = "虚墙";
        public static readonly string csWallType6 = "框架间墙";

        public static readonly string csFrameColumn = "框架柱";
        public static readonly string csFrameSupportingColumn = "框支柱";
        public static readonly string csConcealedColumn = "暗柱";
        public static readonly string csEndPost = "端柱";
        public static readonly string csRegularColumn = "普通柱";

        public static readonly string csFrameBeam = "框架梁";
        public static readonly string csFrameSupportedBeam = "框支梁";
        public static readonly string csNoFrameSupportedBeam = "非框支梁";
        public static readonly string csCassionBeam = "井字梁";
        public static readonly string csConcealedBeam = "暗梁";

        /// <summary>
        /// Six slab kind labels, the last one meaning other.
        /// </summary>
        public static readonly string csBoardType1 = "有梁板";
        public static readonly string csBoardType2 = "无梁板";
        public static readonly string csBoardType3 = "平板";
        public static readonly string csBoardType4 = "拱板";
        public static readonly string csBoardType5 = "薄壳板";
        public static readonly string csBoardType6 = "其他";

        public static readonly string csMaterialType1 = "现浇混凝土";
        public static readonly string csMaterialType2 = "预制混凝土";
        public static readonly string csMaterialType3 = "砌块";
        public static readonly string csMaterialType4 = "砖";
        public static readonly string csMaterialType5 = "石";

        /// <summary>
        /// Eleven grades from C10 to C60 in steps of 5, each carrying the C prefix; ConcGradeDict
        /// below is keyed by the bare number, so the prefix has to be removed before a lookup.
        /// </summary>
        public static readonly string csConcreteGrade10 = "C10";
        public static readonly string csConcreteGrade15 = "C15";
        public static readonly string csConcreteGrade20 = "C20";
        public static readonly string csConcreteGrade25 = "C25";
        public static readonly string csConcreteGrade30 = "C30";
        public static readonly string csConcreteGrade35 = "C35";
        public static readonly string csConcreteGrade40 = "C40";
        public static readonly string csConcreteGrade45 = "C45";
        public static readonly string csConcreteGrade50 = "C50";
        public static readonly string csConcreteGrade55 = "C55";
        public static readonly string csConcreteGrade60 = "C60";


        public static readonly string csConcreteMaterialType1 = "预拌砼";
        public static readonly string csConcreteMaterialType2 = "预拌抗渗砼";
        public static readonly string csConcreteMaterialType3 = "普通砼";
        public static readonly string csConcreteMaterialType4 = "抗渗砼";

        /// <summary>
        /// Field names spell the decimal point as Dot, e.g. csMortarGrade7Dot5 holds M7.5.
        /// </summary>
        public static readonly string csMortarGrade1 = "M1";
        public static readonly string csMortarGrade2Dot5 = "M2.5";
        public static readonly string csMortarGrade5 = "M5";
        public static readonly string csMortarGrade7Dot5 = "M7.5";
        public static readonly string csMortarGrade10 = "M10";
        public static readonly string csMortarGrade15 = "M15";
        public static readonly string csMortarGrade20 = "M20";
        public static readonly string csMortarGrade30 = "M30";

        /// <summary>
        /// Several values differ only by a sand or cement suffix after a space, and
        /// csBrickMaterial12 and 13 use full-width parentheses, so any comparison with these
        /// strings must use exactly these characters.
        /// </summary>
        public static readonly string csBrickMaterial1 = "混合砂浆";
        public static readonly string csBrickMaterial2 = "水泥砂浆";
        public static readonly string csBrickMaterial3 = "水泥石灰膏砂浆";
        public static readonly string csBrickMaterial4 = "水泥石灰砂浆 细砂";
        public static readonly string csBrickMaterial5 = "水泥砂浆 中砂";
        public static readonly string csBrickMaterial6 = "水泥砂浆 细砂";
        public static readonly string csBrickMaterial7 = "混合砂浆 32.5";
        public static readonly string csBrickMaterial8 = "混合砂浆 42.5";
        public static readonly string csBrickMaterial9 = "水泥砂浆 42.5";
        public static readonly string csBrickMaterial10 = "水泥砂浆 32.5";
        public static readonly string csBrickMaterial11 = "混合砂浆 中砂";
        public static readonly string csBrickMaterial12 = "特细砂浆砌筑砂浆 水泥砂浆（特细砂）";
        public static readonly string csBrickMaterial13 = "特细砂浆砌筑砂浆 混合砂浆（特细砂）";
        public static readonly string csBrickMaterial14 = "水泥砂浆 特细砂";
        public static readonly string csBrickMaterial15 = "水泥混合砂浆 中砂";
        public static readonly string csBrickMaterial16 = "水泥混合砂浆 细砂";
        public static readonly string csBrickMaterial17 = "水泥混合砂浆 特细砂";
        public static readonly string csBrickMaterial18 = "混合砂浆 细砂";
        public static readonly string csBrickMaterial19 = "混合砂浆 特细砂";
        /// <summary>
        /// Chinese labels naming the reference elevations for floors, walls, openings, roofs,
        /// foundations and columns.
        /// </summary>
        public static readonly string csPtTopElev = "层顶标高";
        public static readonly string csPtBottomElev = "层底标高";
        public static readonly string csWallPtTopElev = "墙顶标高";
        public static readonly string csWallPtBottomElev = "墙底标高";
        public static readonly string csOpeningTopElevAndLintelHeight = "洞口顶标高加过梁高度";
        public static readonly string csRoofTopElev = "顶板底标高";
        public static readonly string csFoundationBottomeElev = "基础底标高";
        public static readonly string csColumnTopElev = "柱顶标高";
        public static readonly string csColumnBottomElev = "柱底标高";

        /// <summary>
        /// 304.8 is the number of millimetres in one international foot, the unit Revit uses
        /// internally for lengths.
        /// </summary>
        public static readonly double LinearScale = 304.8;
        public static readonly double FinishFaceOffset = 3.221344090879265e-07;
        public static readonly double UpAndDownFaceCompare = 0.00001;




        /// <summary>
        /// Maps a concrete grade number, as text, to an int. The order is not monotonic: 15 maps to
        /// 0 and 20 through 40 to 1 through 5, then 10 maps to 6 and 45 to 7, continuing to 80 at
        /// 14, so the value cannot be computed from the grade. The 15 keys use each value from 0 to
        /// 14 once. Indexing with a missing key such as C30 throws KeyNotFoundException, which
        /// TryGetValue avoids. The dictionary is mutable and shared, so an added entry is visible
        /// everywhere.
        /// </summary>
        public static Dictionary<string, int> ConcGradeDict = new Dictionary<string, int>
        {
            {"10", 6},
            {"15", 0},
            {"20", 1},
            {"25", 2},
            {"30", 3},
            {"35", 4},
            {"40", 5},
            {"45", 7},
            {"50", 8},
            {"55", 9},
            {"60", 10},
            {"65", 11},
            {"70", 12},
            {"75", 13},
            {"80", 14},
        };
    }
}
