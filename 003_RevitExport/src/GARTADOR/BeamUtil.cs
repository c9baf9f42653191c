/*
 * Geometry helpers that relate Revit beams and columns. The placement checks reduce to
 * ProjectPtIsInside, which projects a point onto the unbound line through a curve's endpoints and
 * asks whether the result falls within the curve. IsColumnInBeam tests a column's centre against a
 * beam in plan with a 100 mm allowance. IsBeamInColumn tests the height just below a beam end
 * against the column's vertical extent. ReadSpanNo reads a span number kept as text in the
 * element's extensible storage.
 */
using System;
using System.Linq;
using RevitGeometryUtil;

namespace RevitExport.GARTADOR
{
    /// <summary>
    /// 梁工具类
    /// </summary>
    public class BeamUtil
    {
        /// <summary>
        /// 获得柱子与梁平齐的宽度
        /// </summary>
        /// <param name="column">阶柱</param>
        /// <param name="beam">梁</param>
        /// <returns></returns>
        public double GetColumnWidth(Autodesk.Revit.DB.Element column, Autodesk.Revit.DB.Element beam)
        {
            return 0.0;
        }
        /// <summary>
        /// 获得柱子与梁平齐的宽度
        /// </summary>
        /// <param name="column">阶柱</param>
        /// <param name="start">阶柱和梁重合的起始点，世界坐标系</param>
        /// <param name="end">阶柱和梁重合的终止点，世界坐标系</param>
        /// <returns></returns>
        public double GetColumnWidth(Autodesk.Revit.DB.Element column, Autodesk.Revit.DB.XYZ start, Autodesk.Revit.DB.XYZ end)
        {
            return 0.0;
        }
        /// <summary>
        /// 读取梁环跨号
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static int ReadSpanNo(Autodesk.Revit.DB.Element element)
        {
            // Returns -1 on any exception, when no schema named "NORRATROBeams" is attached, or
            // when SpanNo is not an integer.
            try
            {
                var guidList = element.GetEntitySchemaGuids();
                Autodesk.Revit.DB.ExtensibleStorage.Schema schema = null;
                // Stops at the first schema with that name. schema is reset to null after each
                // non-matching one, so nothing stays set when no name matches.
                foreach (var item in guidList)
                {
                    schema = Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup(item);
                    if (schema.SchemaName.Equals("NORRATROBeams"))
                    {
                        break;
                    }
                    else
                    {
                        schema = null;
                    }
                }
                if (schema == null)
                {
                    return -1;
                }
                var entity = element.GetEntity(schema);
                // The SpanNo field is stored as a string and parsed here.
                var spanNoString = entity.Get<string> ("SpanNo");
                #region 获得环跨
                int spanNo = -1;
                bool isOk = int.TryParse(spanNoString,out spanNo);
                if (isOk)
                {
                    return spanNo;
                }
                else
                {
                    return -1;
                }
                #endregion
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// 获得构件与梁重叠处的宽度
        /// </summary>
        /// <param name="column"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        public double GetColumWidth(Autodesk.Revit.DB.Element column, Autodesk.Revit.DB.XYZ dir)
        {
            if (dir.Y < 0)
            {
                dir = -dir;
            }
            if (column.Location == null)
            {
                return 0.0;
            }
            //如果属于点
            if (column.Location is Autodesk.Revit.DB.LocationPoint)
            {
                return 0.0;
            }
            //如果属于曲线
            else
            {
                return 0.0;
            }
        }
        /// <summary>
        /// 检查点投影线后是否在曲线内，如果超出在tolerance内，则返回true
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="curve"></param>
        /// <param name="tolerance">超出范围</param>
        /// <returns></returns>
        public static bool ProjectPtIsInside(Autodesk.Revit.DB.XYZ pt,
            Autodesk.Revit.DB.Curve curve, double tolerance = 0.0)
        {
            if (pt == null)
            {
                throw new Exception("pt为空");
            }
            if (curve == null)
            {
                throw new Exception("曲线为空");
            }
            var pt1 = curve.GetEndPoint(0);
            var pt2 = curve.GetEndPoint(1);
            // A tolerance longer than the curve is cut to half its length: with length 2 and
            // tolerance 3 it becomes 1.
            if (tolerance > curve.Length)
            {
                tolerance = curve.Length / 2.0;
            }
            var ptMid = (pt1 + pt2) / 2.0;
            // Moves the point toward the curve midpoint by tolerance. The Z part of the unit
            // direction is dropped without renormalizing, so the step in plan is shorter than
            // tolerance when the point lies above or below the midpoint.
            var dir = (ptMid - pt).Normalize();
            dir = new Autodesk.Revit.DB.XYZ(dir.X, dir.Y, 0.0);
            pt += dir * tolerance;
            // An unbound line lets Project return the foot of the perpendicular even beyond the
            // endpoints, and IsInside then checks it against the curve. Example: curve
            // (0,0)–(10,0), point (11,3), tolerance 2. The point moves to about (9.21, 2.11),
            // projects at x 9.21 and counts as inside.
            var line = Autodesk.Revit.DB.Line.CreateBound(pt1, pt2);
            line.MakeUnbound();
            var result = line.Project(pt);
            if (curve.IsInside(result.Parameter))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 检查构件是否在梁里面
        /// </summary>
        /// <param name="column"></param>
        /// <param name="beam"></param>
        /// <returns></returns>
        public static bool IsColumnInBeam(Autodesk.Revit.DB.Element column, Autodesk.Revit.DB.Element beam)
        {
            var loc = column.Location;
            Autodesk.Revit.DB.XYZ ptLoc = null;
            try
            {
                // A column without a LocationPoint makes this throw, and the bounding-box centre
                // is used instead.
                ptLoc = (loc as Autodesk.Revit.DB.LocationPoint).Point;
            }
            catch
            {
                var bounding = column.get_BoundingBox(null);
                ptLoc = new Autodesk.Revit.DB.XYZ(
                            (bounding.Min.X + bounding.Max.X) / 2.0,
                            (bounding.Min.Y + bounding.Max.Y) / 2.0,
                            (bounding.Min.Z + bounding.Max.Z) / 2.0);
            }
            var c = (beam.Location as Autodesk.Revit.DB.LocationCurve).Curve;
            // 100 mm converted to Revit's internal feet, so a column centre up to about 100 mm
            // past a beam end can still count as inside.
            double tolerance = 100.0 / MathUtil.FT2MM;
            return BeamUtil.ProjectPtIsInside(ptLoc, c, tolerance);
        }
        /// <summary>
        /// 检查梁是否在柱子里面
        /// </summary>
        /// <param name="beam"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public static bool IsBeamInColumn(Autodesk.Revit.DB.Element beam, Autodesk.Revit.DB.Element column)
        {
            Autodesk.Revit.DB.Document doc = beam.Document;
            //梁的中线
            var curve = (beam.Location as Autodesk.Revit.DB.LocationCurve).Curve;
            // The column extent comes from the base and top level elevations plus offsets. If any
            // of that throws, for a non-point column or a missing level, the bounding-box centre
            // and Z range are used instead.
            double bottom = double.MinValue;
            double top = double.MaxValue;
            var locPt = column.Location;
            Autodesk.Revit.DB.XYZ ptLoc = null;
            try
            {
                ptLoc = (locPt as Autodesk.Revit.DB.LocationPoint).Point;
                var pBottomLevel = column.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                var bottomLevel = doc.GetElement(pBottomLevel.AsElementId()) as Autodesk.Revit.DB.Level;
                var pBottomOffset = column.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
                var bottomoffset = pBottomOffset.AsDouble();
                bottom = bottomLevel.Elevation + bottomoffset;
                var pTopLevel = column.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                var topLevel = doc.GetElement(pTopLevel.AsElementId()) as Autodesk.Revit.DB.Level;
                var pTopOffset = column.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);
                var topoffset = pTopOffset.AsDouble();
                top = topLevel.Elevation + topoffset;
            }
            catch
            {
                var bounding = column.get_BoundingBox(null);
                ptLoc = new Autodesk.Revit.DB.XYZ(
                            (bounding.Min.X + bounding.Max.X) / 2.0,
                            (bounding.Min.Y + bounding.Max.Y) / 2.0,
                            (bounding.Min.Z + bounding.Max.Z) / 2.0);
                bottom = bounding.Min.Z;
                top = bounding.Max.Z;
            }
            //column的中线
            var lineColumn = Autodesk.Revit.DB.Line.CreateBound(new Autodesk.Revit.DB.XYZ(ptLoc.X, ptLoc.Y, bottom),
                new Autodesk.Revit.DB.XYZ(ptLoc.X, ptLoc.Y, top));
            //偏心距离,上外皮偏移
            Autodesk.Revit.DB.XYZ diff = null;
            // Picks the beam end nearest the column in plan.
            Autodesk.Revit.DB.XYZ pt1 = new Autodesk.Revit.DB.XYZ(curve.GetEndPoint(0).X, curve.GetEndPoint(0).Y, ptLoc.Z);
            Autodesk.Revit.DB.XYZ pt2 = new Autodesk.Revit.DB.XYZ(curve.GetEndPoint(1).X, curve.GetEndPoint(1).Y, ptLoc.Z);
            if (pt1.DistanceTo(ptLoc) < pt2.DistanceTo(ptLoc))
            {
                // The test point is that end, 100 mm below the endpoint's height. Projection onto
                // the vertical column line depends only on Z, so with tolerance 0 the result is
                // whether that height lies between bottom and top. A column from 0 to 3000 mm and
                // a beam end at 3000 mm give 2900 mm, which is inside.
                diff = new Autodesk.Revit.DB.XYZ(pt1.X, pt1.Y, curve.GetEndPoint(0).Z - 100.0 / MathUtil.FT2MM);
            }
            else
            {
                diff = new Autodesk.Revit.DB.XYZ(pt2.X, pt2.Y, curve.GetEndPoint(1).Z - 100.0 / MathUtil.FT2MM);
            }
            return BeamUtil.ProjectPtIsInside(diff, lineColumn, 0.0);

        }
    }
}
