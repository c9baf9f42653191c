/*
 * Holds a plane Ax+By+Cz+D=0 as four coefficients and measures points against it; the
 * foot-of-perpendicular method builds on the signed distance method.
 */
using System;
using Autodesk.Revit.DB;

namespace RevitExport.GARTADOR
{
    class AuxiliaryPlane
    {
        /// <summary>
        /// 平面方程Ax+By+Cz+D=0
        /// </summary>
        //平面的A系数
        private double _A; 
        //平面的B系数
        private double _B;
        //平面的C系数
        private double _C;
        //平面的D系数
        private double _D;
        /// <summary>
        /// 构造函数
        /// </summary> 
        public AuxiliaryPlane(double A, double B, double C, double D)
        {
            _A = A; 
            _B = B; 
            _C = C; 
            _D = D;
        }

        /// <summary>
        /// 求某点到平面的数量距离
        /// </summary>
        public double getDis(XYZ pt)
        {
            // Signed distance: the plane expression at the point divided by the normal's length,
            // positive on the side that the normal (A,B,C) points to.
            double A = _A*pt.X + _B* pt.Y+_C* pt.Z +1 * _D* 1;
            return A/Math.Sqrt(_A*_A+_B*_B+_C*_C);
        }

        /// <summary>
        /// 某点(x,y,z)在平面的垂足
        /// </summary>
        public XYZ  getPtPjt(XYZ pt)
        {
            // Steps back along the normal by distance/|n|; for plane z=0 given as (0,0,1,0) and
            // point (1,2,3), distance 3 gives t=-3 and foot (1,2,0).
            double t = -1 * getDis(pt) / Math.Sqrt(_A * _A + _B * _B + _C * _C);
            double x = pt.X + t * _A;
            double y = pt.Y + t * _B;
            double z = pt.Z + t * _C;
            return new XYZ(x,y,z);
        }
    }
}
