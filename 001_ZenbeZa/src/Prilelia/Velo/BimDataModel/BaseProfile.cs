/*
 * Defines the base cross-section profile: an integer Uid, a profile type, and virtual size,
 * diameter, similarity, string and clone queries whose defaults return zero, false, an empty
 * string or a bare instance, while GetArea and GetVertices throw until a derived class overrides
 * them. Static helpers format rectangle and variable profiles as text and compute
 * reinforced-section values: GetSetionArea multiplies width by a height reduced by a fixed amount
 * per row count, and GetH0 derives effective depth from cover, stirrup diameter and longitudinal
 * bar diameter.
 */
using ZenbeZa.GModel.Geometry;
using System.Collections.Generic;

namespace Prilelia.Velo.BimDataModel
{
    public class BaseProfile : BimObject
    {
        public int Uid { get; set; }

        public ZenbeZa.GModel.ProfileType ProfileType { get; set; }

        public virtual int GetDiameter()
        {
            return 0;
        }

        public virtual bool IsSimilarWith(BaseProfile profile)
        {
            return false;
        }

        public virtual int GetProfileWidth()
        {
            return 0;
        }

        // 获取截面的长度（从上往下方向）
        public virtual int GetProfileLength()
        {
            return 0;
        }

        public virtual int GetProfileVaribleLength()
        {
            return 0;
        }

        public virtual string GetProfileString()
        {
            return "";
        }

        /// <summary>
        /// The base copy carries over neither Uid nor ProfileType, so a derived type must override
        /// it to keep its dimensions.
        /// </summary>
        public virtual BaseProfile Clone()
        {
            return new BaseProfile();
        }

        public virtual double GetArea()
        {
            throw new System.NotImplementedException("必须在派生类中重写");
        }

        public virtual List<Point3D> GetVertices(Point3D centerPoint)
        {
            throw new System.NotImplementedException("必须在派生类中重写");
        }

        public static string GetProfileStr(BaseProfile profile)
        {
            // Rectangles give width x length, for example 300x600; variable profiles give B x
            // BottomH / TopH, for example 300x600/400; any other profile yields an empty string.
            string split = "x";
            string heightSplit = "/";
            string profileStr = string.Empty;
            int b = 0, h = 0, h1 = 0;

            if (profile is RectangleProfile)
            {
                b = profile.GetProfileWidth();
                h = profile.GetProfileLength();
                profileStr = string.Format("{0}{1}{2}", b, split, h);
            }

            if (profile is VariableProfile)
            {
                VariableProfile p = profile as VariableProfile;
                b = p.B;
                h = p.BottomH;
                h1 = p.TopH;
                profileStr = string.Format("{0}{1}{2}{3}{4}", b, split, h, heightSplit, h1);
            }

            return profileStr;
        }

        /// <summary>
        /// 获取截面有效区域面积
        /// </summary>
        /// <param name="reinRowCount">底部钢筋主筋的排数</param>
        /// <returns>有效面积</returns>
        public static double GetSetionArea(int b, int h, int reinRowCount)
        {
            // Example: b=300, h=600 with two rows gives 300*(600-60)=162000; one row, and also
            // zero or negative counts, use the -35 offset, giving 300*565=169500.
            h = h + GetOffsetH(reinRowCount);
            return b * h;
        }

        /// <summary>
        /// 用于单层钢筋梁时的用高差的修正
        /// </summary>
        /// <param name="reinRowCount">钢筋的排数</param>
        private static int GetOffsetH(int reinRowCount)
        {
            if (reinRowCount > 1)
            {
                return -60;
            }

            return -35;
        }

        /// <summary>
        /// 获取配筋截面有效高度计算值 
        /// 当受拉钢筋布置为一排时, 截面有效高度ho = h - c - dv - dl1/2
        /// 当受拉钢筋布置为两排时, 截面有效高度ho = h - c - dv - dl1 - dl2/2
        /// </summary>
        public static int GetH0(int h, int reinRowCount, int stirrupBarDiameter, int longitudeBarDiameter, int cover)
        {
            int bottomReinLayerSpace = longitudeBarDiameter;
            if (reinRowCount > 1)
            {
                // Example with two rows: h=600, cover 25, stirrup 8, bar 20: layer space
                // max(20,25)=25, so h0 = 600-(25+8+20+12) = 535.
                bottomReinLayerSpace = System.Math.Max(bottomReinLayerSpace, 25);
            }
            // Example: h=600, cover 25, stirrup 8, bar 20, one row: 600-(25+8+10) = 557.
            // Integer division drops the half of odd values.
            int h0 = h - (cover + stirrupBarDiameter + (reinRowCount > 1 ? longitudeBarDiameter : 0) + bottomReinLayerSpace / 2);

            return h0;
        }
    }
}
