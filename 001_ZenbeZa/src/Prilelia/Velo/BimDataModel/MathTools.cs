/*
 * Finds the largest or smallest value in an int or double list and formats the X and Y of one or
 * two points to one decimal place.
 */
using System.Collections.Generic;
using ZenbeZa.GModel;
using ZenbeZa.GModel.Geometry;

namespace Prilelia.Velo.BimDataModel
{
    public static class MathTools
    {
        public static int GetMaxValue(List<int> list)
        {
            // An empty list gives 0 here and in the three overloads below, which cannot be told
            // apart from a genuine 0. The first element seeds the scan, and a NaN element never
            // wins a comparison, so it is returned only when it comes first.
            if (list.Count == 0)
            {
                return 0;
            }
            var result = list[0];
            foreach (var item in list)
            {
                if (item > result)
                {
                    result = item;
                }
            }
            return result;
        }

        public static double GetMaxValue(List<double> list)
        {
            if (list.Count == 0)
            {
                return 0.0;
            }
            var result = list[0];
            foreach (var item in list)
            {
                if (item > result)
                {
                    result = item;
                }
            }
            return result;
        }

        public static int GetMinValue(List<int> list)
        {
            if (list.Count == 0)
            {
                return 0;
            }
            var result = list[0];
            foreach (var item in list)
            {
                if (item < result)
                {
                    result = item;
                }
            }
            return result;
        }

        public static double GetMinValue(List<double> list)
        {
            if (list.Count == 0)
            {
                return 0.0;
            }
            var result = list[0];
            foreach (var item in list)
            {
                if (item < result)
                {
                    result = item;
                }
            }
            return result;
        }

        public static string GetPointString(Point3D point)
        {
            // Z is dropped, and both values are rounded to one decimal using the current culture,
            // e.g. (12.34, 5) gives "12.3,5.0".
            return string.Format("{0:F1},{1:F1}", point.X, point.Y);
        }

        public static string GetTwoPointsString(Point3D point1, Point3D point2)
        {
            // Uses the same format for two points, joined by a semicolon as "x1,y1;x2,y2".
            return string.Format("{0:F1},{1:F1};{2:F1},{3:F1}", point1.X, point1.Y, point2.X, point2.Y);
        }
    }
}
