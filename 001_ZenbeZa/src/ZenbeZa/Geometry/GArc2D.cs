/*
 * Arc variant of GCurve that adds a radius and an integer arc type to the inherited start and end
 * points, without validation.
 */
using System;
using ZenbeZa.GModel.Geometry;

namespace ZenbeZa.Geometry
{
    public class GArc2D:GCurve
    {
        /// <summary>
        /// 半径
        /// </summary>
        public Double Radius
        {
            get;
            set;
        }

        /// <summary>
        /// GeoArc2DType
        /// </summary>
        public int ArcType
        {
            get;
            set;
        } 
    }
}
