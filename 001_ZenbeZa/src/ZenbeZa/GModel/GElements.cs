/*
 * Enumerations that classify structural model elements and their settings: element, beam, column,
 * wall and slab kinds, export categories, rebar kinds and grades, axis display, save checkpoints
 * and matrix kinds. Several enums give one value more than one name, such as code names, English
 * names and Chinese names. Where that happens, a number cast back to the enum cannot tell which
 * name was used.
 */
using System;

namespace ZenbeZa.GModel
{
    /// <summary>
    /// Values run 1 to 13 with no gaps. The default value of an ElementType field is 0, which is
    /// not a named member.
    /// </summary>
    public enum ElementType
    {
        Column = 1,
        Wall = 2,
        Beam = 3,
        Slab = 4,
        SupportingColumn = 5,
        Axis = 6,
        Line = 7,
        Node = 8,
        WallHole = 9,
        SlabRein = 10,
        SlabLine = 11,
        WallBeam = 12,
        CantileveredSlab = 13
    }

    public enum ExportType
    {
        Attribute = 0,
        Parameter = 1,
        Shape = 2,
        /// <summary>
        /// Property is an alias of Shape with value 2, so a check against Shape also matches
        /// Property.
        /// </summary>
        Property = Shape
    }

    /// <summary>
    /// The values are 0, 1 and 9. Casting 2 to 8 gives an unnamed value.
    /// </summary>
    public enum AxisType { 水平 = 0, 垂直 = 1, 斜 = 9 }
    public enum CodeCheckType { CheckResult = 1, CheckRein = 2 }
    public enum ReinbarTypeEnum
    {
        无 = 0,
        纵筋 = 1,
        箍筋 = 2,
        上筋 = 3,
        下筋 = 4,
        扭筋 = 5,
        分布筋 = 6
    };
    /// <summary>
    /// Values are not in declaration order: KL 0, L 1, KZL 2, WKL 5, JZL 6, DKL 9, XL 10. The
    /// values 3, 4, 7 and 8 have no name.
    /// </summary>
    public enum BeamType
    {
        /// <summary>
        /// 框架梁
        /// </summary>
        KL = 0,
        L = 1,
        /// <summary>
        /// 屋面框架梁
        /// </summary>
        WKL = 5,
        /// <summary>
        /// 框支梁
        /// </summary>
        KZL = 2,
        /// <summary>
        /// 悬挑梁
        /// </summary>
        XL = 10,
        /// <summary>
        /// 集中荷载，需要根据一个荷载集中点分割梁，生成两根梁数据
        /// </summary>
        JZL = 6,
        /// <summary>
        /// 转换梁
        /// </summary>
        DKL = 9,
        /// <summary>
        /// Each English name shares its value with a code above; for example Frame and KL are both
        /// 0, so either name may come back from Enum.GetName.
        /// </summary>
        Frame = KL,
        General = L,
        FrameSupportBeam = KZL,
        RoofFrame = WKL,
        WellBeam = JZL,
        RoofBeam = DKL,
        Cantilever = XL
    }

    /// <summary>
    /// Values start at 1, so a default ColumnType of 0 matches no member.
    /// </summary>
    public enum ColumnType
    {
        InnerColumn = 1,
        EdgeColumn = 2,
        CornerColumn = 3
    }

    public enum WallBodyLacingBarType { 双向 = 1, 梅花双向 = 2 }

    /// <summary>
    /// Four distinct values, 0 to 3. Each has a code name, an e-prefixed alias and a Chinese alias,
    /// and all three compare equal.
    /// </summary>
    public enum GCType
    {
        KJZ = 0,
        KZZ = 1,
        AZ = 2,
        DZ = 3,
        eKJZ = KJZ,
        eKZZ = KZZ,
        eAZ = AZ,
        eDZ = DZ,
        框架柱 = KJZ,
        框支柱 = KZZ,
        暗柱 = AZ,
        构造柱 = DZ
    }

    public enum WallElementType
    {
        AssistantWallColumn = 1,
        WallColumn = 2,
        WallBeam = 3,
        WallBody = 4
    }
    public enum EnumModelSource { 
        PKPM=0,
        YJK=1
    }
    /// <summary>
    /// Both equals Start | End (1 | 2 = 3), although the enum has no Flags attribute.
    /// </summary>
    public enum AxisNumberDisplayType
    {
        None = 0,       //不显示指示线和编号
        Start = 1,  //显示起始点的指示线和编号
        End = 2,   //显示终点的指示线和编号
        Both = 3   //显示两端的指示线和编号
    }
    public enum AxisUseType
    {
        NONE=0,
        MAIN=1,
        ASSISTANT=2
    }
    /// <summary>
    /// 楼板类型
    /// </summary>
    public enum SlabType
    {
        OneWaySlab=1,
        TwoWaySlab=2
    }

    /// <summary>
    /// NotDefined is 0, so it is the default for an unassigned field.
    /// </summary>
    public enum SlabSupportType
    {
        NotDefined=0,
        SimplySupport=1,
        FixedSupport=2,
        FreeEdge=3
    }

    public enum SlabReinLengthType
    {
        SameLength_4=0,
        SameLength_3=1,
        DivLength_4=2,
        DivLength_3=3
    }
    public enum EnumSlabBottomReinState { Bx = 0, By = 1, Tx = 2, Ty = 3 }
    /// <summary>
    /// NotDefined is 0 and so is the default; the other six values run 1 to 7 without gaps.
    /// </summary>
    public enum SlabDefenceType
    {
        NotDefined=0,
        Normal5 = 1,
        Normal6 = 2,
        Nuclear4 = 3,
        Nuclear4B = 4,
        Nuclear5 = 5,
        Nuclear6 = 6,
        Nuclear6B = 7
    }
    public enum SlabReinDisplayStatus
    {
        NoneDisplayed=0,    //无钢筋显示
        PartDisplayed=1,
        AllDisplayed=2,
        DefaultDisplayed = 3
    }

    public enum SLABSURFACETYPE
    {
        FLOORTYPE=1,
        ROOFTYPE=2
    }

    public enum TwoWaySlabCaculateType
    {
        Elasticity = 0,
        Plasticity = 1
    }

    /// <summary>
    /// 用于标记构件钢筋配置等别发生了改变的类型：
    /// 1. 退出时保存
    /// 2. 手动保存
    /// 3. 数据导入前
    /// 4. 数据导入后
    /// 5. 增量导入前
    /// 6. 增量导入后
    /// 7. 自动归并前
    /// 8. 项目设置前
    /// 9. 发布图纸前
    /// 10.边缘构件调整前
    /// </summary>
    public enum EnumSaveForBack
    {
        /// <summary>
        /// The numbered list in the summary starts at 1 while values start at 0, so item n is value
        /// n - 1; for example item 10 is 边缘构件调整前 = 9.
        /// </summary>
        退出时保存=0,    
        手动保存=1,      
        数据导入前=2,    
        数据导入后=3,    
        增量导入前=4,    
        增量导入后=5,   
        自动归并前=6,    
        项目设置前=7,    
        发布图纸前=8,    
        边缘构件调整前=9,
    }

    public enum ProfileType
    {
        Rectangle = 0,      //矩形
        Circle = 1,         //圆形
        Irregular = 2,      //异形
        HarfCircle = 3,      //半圆形
        Trapezoidal = 4,    //梯形
        Variable = 5,    //变截面矩形
        /// <summary>
        /// NoProfile aliases Irregular, so both equal 2.
        /// </summary>
        NoProfile = Irregular,
    }
    public enum ReinBarGrade
    {
        /// <summary>
        /// None is 0, the value an unassigned grade field holds.
        /// </summary>
        None = 0,
        HPB300 = 1,
        HRB335 = 2,
        HRBF335 = 3,
        HRB400 = 4,
        HRBF400 = 5,
        RRB400 = 6,
        HRB500 = 7,
        HRBF500 = 8
    }

    /// <summary>
    /// TRANSLATION, SCALING and UNKNOWN take the distinct bits 1, 2 and 4, so the value 3 can be
    /// formed but has no name; IDENTITY is 0.
    /// </summary>
    internal enum MatrixTypes
    {
        // Informs that transform matrix is Identity matrix
        TRANSFORM_IS_IDENTITY = 0,
        // Informs that transform matrix is I + translation.
        TRANSFORM_IS_TRANSLATION = 1,
        // Informs that transform matrix is scaling.
        TRANSFORM_IS_SCALING = 2,
        // informs that transform matrix is unknown type of matrix or is an 
        // arbitrary matrix.
        TRANSFORM_IS_UNKNOWN = 4
    }
}
