/*
 * Maps beam type names to BeamType values and back through a fixed table of seven name-type pairs.
 * Lookups scan the table in order and fall back to KL and its name when nothing matches, so
 * unknown input never throws.
 */
using System;
using ZenbeZa.GModel.Geometry;
using ZenbeZa.Shape;
using ZenbeZa.Solver;
using Prilelia.Velo;
using ZenbeZa.GModel;
using Prilelia.Velo.BimGeometryModel.Graphics;
using Prilelia.Velo.BimGeometryModel.Geometry;
using Prilelia.Velo.BimGeometryModel;
using Prilelia.Velo.BimDataModel;
using Prilelia.Velo.NRoom;

namespace ZenbeZa.GModel
{
    #region 梁类型 
    /// <summary>
    /// 梁类型
    /// </summary>
    public class StructBeamType
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strBeam">字符串类型</param>
        /// <param name="type">梁类型</param>
        public StructBeamType(string strBeam, BeamType type)
        {
            this.Text = strBeam;
            this.BeamType = type;
        }
        /// <summary>
        /// 获得或者设置文本
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 获取或者设置梁类型
        /// </summary>
        public BeamType BeamType { get; set; }
    }

    /// <summary>
    /// 梁类型转换类
    /// </summary>
    public static class BeamTypeConvert
    {
        /// <summary>
        /// These strings are the exact keys ToBeamType matches, by case-sensitive ordinal
        /// comparison.
        /// </summary>
        public const string BEAM_KL = "楼层框架梁";
        public const string BEAM_L = "非框架梁";
        public const string BEAM_WKL = "屋面框架梁";
        public const string BEAM_KZL = "框支梁";
        public const string BEAM_XL = "悬梁";
        public const string BEAM_JZL = "井字梁";
        public const string BEAM_DKL = "基础连系梁";

        /// <summary>
        /// 梁数据源
        /// </summary>
        private static StructBeamType[] BeamTypeArrary = new StructBeamType[] 
        { 
            new StructBeamType(BEAM_KL, BeamType.KL),
            new StructBeamType(BEAM_L, BeamType.L),
            new StructBeamType(BEAM_WKL, BeamType.WKL),
            new StructBeamType(BEAM_KZL, BeamType.KZL),
            new StructBeamType(BEAM_XL, BeamType.XL),
            new StructBeamType(BEAM_JZL, BeamType.JZL) ,
            new StructBeamType(BEAM_DKL, BeamType.DKL) 
        };
        /// <summary>
        /// 把字符串梁类型转换成梁枚举类型
        /// </summary>
        /// <param name="strBeam">用来转换梁字符串</param>
        /// <returns>梁类型</returns>
        public static BeamType ToBeamType(string strBeam)
        {
            // A null or unlisted name matches no entry.
            foreach (StructBeamType entry in BeamTypeConvert.BeamTypeArrary)
            {
                if (entry.Text.Equals(strBeam))
                {
                    return entry.BeamType;
                }
            }
            // Unmatched names map to KL, so ToString(ToBeamType(s)) returns s only for the seven
            // listed names and the KL name for anything else.
            return BeamType.KL;
        }
        /// <summary>
        /// 把梁枚举类型转换成string类型
        /// </summary>
        public static string ToString(BeamType beamType)
        {
            foreach (StructBeamType entry in BeamTypeConvert.BeamTypeArrary)
            {
                if (entry.BeamType == beamType)
                {
                    return entry.Text;
                }
            }
            // BeamType values with no table entry get the KL name.
            return BeamTypeConvert.BEAM_KL;
        }
    }
    #endregion    
}
