/*
 * Pairs a bar's BarInfo with a point list and a radius, stored through plain get/set properties
 * with no checks.
 */
using System.Collections.Generic;
using ZenbeZa.GModel;
using ZenbeZa.GModel.Geometry;

namespace Prilelia.Velo.BimDataModel
{
    public class OutPutStirruptInfo
    {
        private List<Point3D> _ptList;
        /// <summary>
        /// Radius reads double.MinValue until it is assigned, so an unassigned radius can be told
        /// apart from 0.
        /// </summary>
        private double _radius = double.MinValue;
        private BarInfo _barInfo;

        public BarInfo BarInfo
        {
            get { return _barInfo; }
            set { _barInfo = value; }
        }

        public List<Point3D> PtList
        {
            get { return _ptList; }
            set { _ptList = value; }
        }
        public double Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }
    }
}
