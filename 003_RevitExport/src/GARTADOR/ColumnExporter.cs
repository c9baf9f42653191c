/*
 * Builds the column records for the exported model and the rebar section drawings attached to
 * them. SearchBarSection fills m_sectionMap, keyed by the column-name parameter, in two passes.
 * The first reads DirectShape elements whose bars come from detail curves in plan views. The
 * second computes bars for structural column instances from their rebar parameters and section
 * shape. CreateElement turns a Revit element on an exported floor into a GColumnElement, attaches
 * a mapped section when the element type name matches a key, and may work out a rotation or mirror
 * against an equal column already on that floor. CreateEdo builds the drawing object from the
 * angle and mirror flag that CreateElement left in the shared fields, so it reflects an element
 * only when it runs after CreateElement for that same element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ZenbeZa;
using GModel = ZenbeZa.GModel;
using RevitGeometryUtil;
using ZenbeZa.Structure;
using ZenbeZa.GModel;
using ZenbeZa.GModel.Geometry;
using ZenbeZa.GModel.Structure;
using ZenbeZa.Shape;
using Revit2GFCModel;
using Revit2GFCModel.Const;
using Revit2GFCModel.Floor;
using Revit2GFCModel.ExportGFC;
using ProjectSetting = R2GCommon.Global;
using Autodesk.Revit.UI;
using Revit2GFCCore;
using ZenbeZa.CalculateHelper;
using GLDRevitAPI;
using Prilelia.Velo.BimDataModel;

namespace RevitExport.GARTADOR
{
    partial class ColumnExporter : EntityExporter
    {
        #region "Field"
        /// <summary>
        /// Parameter names looked up on each element. The value of ZM is the key of m_sectionMap;
        /// the other parameters hold bar specifications that are handed to BarInfoReader.Parse.
        /// </summary>
        const string ZM = "柱名";
        const string QBZJ = "角筋/全部纵筋";
        const string BHoopBar = "B边箍筋";
        const string HHoopBar = "H边箍筋";
        const string XVertBar = "X向纵筋/分布筋";
        const string YVertBar = "Y向纵筋/固定筋";
        #endregion

        #region "Property"
        /// <summary>
        /// Set by Attach. It picks the GLDType label and the floor-settings group used in
        /// CreateElement, and it is stored as the element's Type.
        /// </summary>
        private GModel.GCType m_columnType;
        /// <summary>
        /// Rotation in radians that ends up on the drawing object. CreateElement resets it to 0 and
        /// may set it from a section comparison. CreateEdo overwrites it for any FamilyInstance
        /// before copying it onto the edo.
        /// </summary>
        private double m_angel = 0d;
        /// <summary>
        /// Mirror flag. CreateElement resets it to false and sets it only when its section
        /// comparison finds a mirrored match; CreateEdo copies it unchanged.
        /// </summary>
        private bool m_isMirror = false;
        /// <summary>
        /// Type label reported for this exporter, chosen from the attached column type. Any type
        /// outside the four listed cases falls back to the generic label.
        /// </summary>
        public override string GLDType
        {
            get
            {
                switch (m_columnType)
                {
                    case GCType.构造柱:
                        return "端柱";
                    case GCType.暗柱:
                        return "暗柱";
                    case GCType.框架柱:
                        return "框架柱";
                    case GCType.框支柱:
                        return "框支柱";
                    default:
                        return "柱";
                }
            }
        }
        /// <summary>
        /// Rebar sections keyed by column-name value. Entries are only added and never replaced,
        /// because both passes of SearchBarSection skip a name that is already present. The first
        /// source therefore wins, and a DirectShape section takes precedence over a computed one
        /// with the same name. CreateElement looks the map up by element type name.
        /// </summary>
        private Dictionary<string, GRebarSet> m_sectionMap = new Dictionary<string, GRebarSet>();
        /// <summary>
        /// Counts how many columns have taken each Description so far. CreateElement uses it to add
        /// a numeric suffix to later columns with the same name.
        /// </summary>
        private Dictionary<string, int> elemCountMap = new Dictionary<string, int>();

        #endregion

        public ColumnExporter(ModelExporter exporter) : base(exporter)
        {
        }

        #region "构造柱截面钢筋详图"

        /// <summary>
        /// Converts the recognised bars of one DirectShape column into a GRebarSet. Vertical bars
        /// become VertBar points relative to center, scaled from feet to millimetres. Each hoop
        /// curve becomes a HoopBar that lists the IDs of the bar points it encloses. The method
        /// returns null only when both input lists are empty, which makes SearchBarSection try the
        /// next plan view.
        /// </summary>
        private GRebarSet GetRebarInfo(XYZ center, List<XYZ> vertBarPtList, List<LinkDetailCurve> hoopBarCurList, string vertBarInfo, string hoopBarInfo)
        {
            GRebarSet retVal = new GRebarSet();

            // Maps each bar point to its ID so that hoops can refer to bars. XYZComparer decides
            // which points count as the same key. If two bar points are equal under that comparer,
            // Add throws; SearchBarSection's catch turns this into a report entry and ends its
            // DirectShape pass.
            Dictionary<XYZ, int> pt_id = new Dictionary<XYZ, int>(new XYZComparer());

            // One counter runs across bars and hoops, so IDs are unique within the set. With 8
            // bars and 2 hoops, the bars get IDs 1–8 and the hoops get 9 and 10.
            int id = 1;

            #region 纵筋


            foreach (XYZ pt in vertBarPtList)
            {
                VertBar vertBar = new VertBar();
                vertBar.ID = id++;

                PointShape2D ps = new PointShape2D();
                // The location is taken relative to the bounding-box center passed in, so the
                // section is drawn about the column's own middle. Only X and Y are kept.
                XYZ tpt = pt - center;
                ps.Location = new Point2D(tpt.X * MathUtil.FT2MM, tpt.Y * MathUtil.FT2MM);
                vertBar.Pt = ps;
                vertBar.BarInfo = vertBarInfo;
                pt_id.Add(pt, vertBar.ID);
                retVal.Add(vertBar);
            }
            #endregion

            #region 箍筋
            foreach (var item in hoopBarCurList)
            {
                // Collects the bar points this hoop curve encloses according to IsInside, kept in
                // vertBarPtList order.
                List<XYZ> tptList = new List<XYZ>();
                foreach (var pt in vertBarPtList)
                {
                    if (item.IsInside(pt))
                    {
                        tptList.Add(pt);
                    }
                }
                // 箍筋在四个角点，或者中间位置
                if (tptList.Count <= 4)
                {
                    // One hoop through every enclosed point.
                    HoopBar hoopBar = new HoopBar();
                    // A hoop that encloses no bar is still added, with an empty point list. Up to
                    // four enclosed points are kept in list order; they are not sorted around the
                    // hoop.
                    hoopBar.ID = id++;
                    hoopBar.BarInfo = hoopBarInfo;
                    foreach (XYZ pt in tptList)
                    {
                        hoopBar.Pts.Add(pt_id[pt]);
                    }
                    retVal.Add(hoopBar);
                }
                else
                {
                    #region 超过4个点的箍筋，取四个角点
                    // When a hoop encloses more than four bars, only the bars nearest the four
                    // corners of their box are kept, and the hoop is closed by repeating the first
                    // ID. For bars at (0,0), (1,0), (2,0), (0,2) and (2,2), the IDs follow (0,0),
                    // (2,0), (2,2), (0,2), (0,0).
                    XYZ ptLB = null;
                    XYZ ptLT = null;
                    XYZ ptRB = null;
                    XYZ ptRT = null;
                    FindCorner(tptList, ref ptLB, ref ptLT, ref ptRB, ref ptRT);
                    HoopBar newHoopBar = new HoopBar();
                    newHoopBar.BarInfo = hoopBarInfo;
                    newHoopBar.ID = id++;
                    newHoopBar.Pts.Add(pt_id[ptLB]);
                    newHoopBar.Pts.Add(pt_id[ptRB]);
                    newHoopBar.Pts.Add(pt_id[ptRT]);
                    newHoopBar.Pts.Add(pt_id[ptLT]);
                    newHoopBar.Pts.Add(pt_id[ptLB]);
                    retVal.Add(newHoopBar);
                    #endregion
                }
            }
            #endregion
            return retVal.Count > 0 ? retVal : null;
        }

        /// <summary>
        /// For each corner of the axis-aligned box around ptList, picks the list point nearest to
        /// that corner. Ties go to the earlier point because the test is strict. One point may be
        /// chosen for more than one corner when the points do not fill the box. On an empty list
        /// the ref arguments are left as they were.
        /// </summary>
        public void FindCorner(List<XYZ> ptList, ref XYZ ptLB, ref XYZ ptLT, ref XYZ ptRB, ref XYZ ptRT)
        {
            // Z is tracked as well, but every target corner uses z_min. For points that share one
            // Z, the distance test is therefore effectively in XY.
            double x_min = double.MaxValue, y_min = double.MaxValue, z_min = double.MaxValue, x_max = double.MinValue, y_max = double.MinValue, z_max = double.MinValue;

            foreach (var item in ptList)
            {
                if (x_min > item.X)
                    x_min = item.X;
                if (y_min > item.Y)
                    y_min = item.Y;
                if (z_min > item.Z)
                    z_min = item.Z;

                if (x_max < item.X)
                    x_max = item.X;
                if (y_max < item.Y)
                    y_max = item.Y;
                if (z_max < item.Z)
                    z_max = item.Z;
            }

            // Corner targets: left and right are the minimum and maximum X, bottom and top are the
            // minimum and maximum Y.
            XYZ pt_lb = new XYZ(x_min, y_min, z_min);
            XYZ pt_lt = new XYZ(x_min, y_max, z_min);
            XYZ pt_rb = new XYZ(x_max, y_min, z_min);
            XYZ pt_rt = new XYZ(x_max, y_max, z_min);

            double distance = double.MaxValue;
            // Each of the four scans is independent and restarts distance at MaxValue, so any
            // point can win any corner.
            foreach (var item in ptList)
            {
                var tlength = item.DistanceTo(pt_lb);
                if (tlength < distance)
                {
                    distance = tlength;
                    ptLB = item;
                }
            }
            distance = double.MaxValue;
            foreach (var item in ptList)
            {
                var tlength = item.DistanceTo(pt_lt);
                if (tlength < distance)
                {
                    distance = tlength;
                    ptLT = item;
                }
            }
            distance = double.MaxValue;
            foreach (var item in ptList)
            {
                var tlength = item.DistanceTo(pt_rb);
                if (tlength < distance)
                {
                    distance = tlength;
                    ptRB = item;
                }
            }
            distance = double.MaxValue;
            foreach (var item in ptList)
            {
                var tlength = item.DistanceTo(pt_rt);
                if (tlength < distance)
                {
                    distance = tlength;
                    ptRT = item;
                }
            }
        }

        /// <summary>
        /// Fills m_sectionMap before columns are exported. CreateElement reads what this method
        /// leaves in the map, so for its sections to be attached it has to run first. Names already
        /// in the map are not processed again, so a repeated call only adds sections for new names.
        /// </summary>
        public void SearchBarSection(Autodesk.Revit.DB.Document doc)
        {
            // Tolerance in feet added on every side of the column's bounding box, so that curves
            // lying exactly on its faces still pass the inside filter.
            double deflat = 0.0001;
            XYZ defv = new XYZ(deflat, deflat, deflat);
            FilteredElementCollector levelCollector = new FilteredElementCollector(doc);
            // All plan views are gathered once and searched in collector order for each
            // DirectShape.
            List<ViewPlan> viewPlanList = levelCollector.OfClass(typeof(ViewPlan)).OfType<ViewPlan>().ToList();
            try
            {
                // An exception anywhere in this pass, including a duplicate key in GetRebarInfo,
                // leaves the remaining DirectShapes unprocessed for this call.
                var directShapeElems = GLDRevitAPI.MultiVersionFunctions.GetAllDirectShape(doc);
                foreach (var item in directShapeElems)
                {
                    var paraZM = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(item, ZM);
                    if (paraZM != null)
                    {
                        string zmValue = paraZM.AsString();
                        // Only the first element with a given column name supplies the section;
                        // later ones with the same name, and those with no name, are skipped.
                        if (zmValue != null && !m_sectionMap.Keys.Contains(zmValue))
                        {
                            #region 截面未加入集合
                          
                            // Plan views are searched in turn; the first whose curves give bars
                            // supplies the section.
                            foreach (var view in viewPlanList)
                            {
                                #region 获取视图中柱子的截面信息
                                // The DirectShape's model bounding box. The filter below keeps
                                // curve elements whose own boxes lie within it once it is grown by
                                // defv.
                                var bbox = item.get_BoundingBox(null);
                                var ol = new Outline(bbox.Min - defv, bbox.Max + defv);
                                //构建一个过滤器，传入轮廓范围，返回Outline范围内的对象（即：在此Outline内的图元）  
                                BoundingBoxIsInsideFilter bbfilter = new BoundingBoxIsInsideFilter(ol);
                                FilteredElementCollector cl;
                                cl = new FilteredElementCollector(doc);
                                // Only curve elements owned by this view are collected, so each
                                // plan view is read on its own.
                                List<CurveElement> curveList = cl.OwnedByView(view.Id)
                                    .OfClass(typeof(CurveElement))
                                    .WherePasses(bbfilter)
                                    .OfType<CurveElement>().ToList();
                                #endregion
                                if (curveList.Count > 0)
                                {
                                    // Drops the curves that trace the column's own outline,
                                    // leaving the bar drawing.
                                    curveList = ExcludeColumnOutline(item, curveList);
                                    List<LinkDetailCurve> hoopBarCurList = new List<LinkDetailCurve>();
                                    List<XYZ> vertBarPtList = new List<XYZ>();
                                    XYZ center = RevitGeometryUtil.GeometryUtil.MidPt(bbox.Min, bbox.Max); ;
                                    // Both lists start empty and are passed by reference to
                                    // RecognizeBar. GetRebarInfo then reads the first as hoop
                                    // curves and the second as bar points.
                                    RecognizeBar(curveList, ref hoopBarCurList, ref vertBarPtList);

                                    // These values are passed by reference to BarInfoReader.Parse,
                                    // and whatever it leaves in them builds the info strings. The
                                    // vertical-bar and hoop parses share these variables, so any
                                    // value the second parse does not set carries over from the
                                    // first.
                                    string vertBarGrade = "12"; string vertBarStyle = "@100";
                                    int vertBarNum = 0;
                                    string vertBarInfo = "";
                                    string hoopBarInfo = "";
                                    int hoopBarDiameter = 0;
                                    #region 纵筋钢筋配置
                                    var qbzjParam = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(item, QBZJ);
                                    string qbzjValue = qbzjParam == null ? null : qbzjParam.AsString();
                                    //角筋/全部纵筋
                                    if (!string.IsNullOrEmpty(qbzjValue))
                                    {
                                        //解析钢筋信息
                                        BarInfoReader.Parse(qbzjValue, ref vertBarNum, ref hoopBarDiameter, ref vertBarGrade, ref vertBarStyle);
                                        // The vertical-bar info is the grade followed by the
                                        // diameter that Parse returned through hoopBarDiameter. No
                                        // spacing is added.
                                        vertBarInfo = vertBarGrade + hoopBarDiameter.ToString();
                                    }
                                    #endregion

                                    #region 箍筋钢筋配置
                                    var hoopBarParam = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(item, BHoopBar);
                                    string hoopBarValue = hoopBarParam == null ? null : hoopBarParam.AsString();
                                    if (!string.IsNullOrEmpty(hoopBarValue))
                                    {
                                        //解析钢筋信息
                                        BarInfoReader.Parse(hoopBarValue, ref vertBarNum, ref hoopBarDiameter, ref vertBarGrade, ref vertBarStyle);
                                        // The hoop info is the grade, diameter and spacing
                                        // concatenated. If the hoop parameter is empty,
                                        // hoopBarInfo stays empty and every hoop gets an empty
                                        // BarInfo.
                                        hoopBarInfo = vertBarGrade + hoopBarDiameter.ToString() + vertBarStyle;
                                    }
                                    #endregion

                                    GRebarSet rebarInfo = GetRebarInfo(center, vertBarPtList, hoopBarCurList, vertBarInfo, hoopBarInfo);
                                    if (rebarInfo != null)
                                    {
                                        // Stored under the column-name value. Every later
                                        // DirectShape or column instance with that name then skips
                                        // its own section.
                                        m_sectionMap.Add(zmValue, rebarInfo);
                                        break;
                                    }

                                }
                            }
                            #endregion
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in the DirectShape pass goes to the export report; the structural
                // column pass below still runs.
                Revit2GFCControls.ExportReportUtil.AddResult(new ModelCheck.CheckResult()
                {
                    Content = "柱截面详图读取失败",
                    GLDType = GLDType,
                    CanLocation = false,
                    Descript = ex.Message,
                });
            }


            // Second pass: structural column instances whose name is still missing get a section
            // computed from their shape and rebar parameters instead of read from drawings.
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            List<FamilyInstance> col = collector.OfCategory(BuiltInCategory.OST_StructuralColumns).OfClass(typeof(FamilyInstance)).OfType<FamilyInstance>().ToList();
            foreach (var item in col)
            {
                #region 获取截面
                // Maps each computed bar point to its ID and is recreated for each column. Lookups
                // use Point3D's own equality, so each hoop point must equal a bar point by that
                // test. This pass has no catch, so a missing hoop point or a repeated bar point
                // throws out of SearchBarSection.
                Dictionary<GModel.Geometry.Point3D, int> pt_id = new Dictionary<Point3D, int>();
                var paraZM = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(item, ZM);
                if (paraZM != null)
                {
                    string zmValue = paraZM.AsString();
                    if (zmValue != null && !m_sectionMap.Keys.Contains(zmValue))
                    {
                        #region 截面未加入集合,获取柱子的详图梁
                        List<OutPutOrdinateInfo> rebarList = new List<OutPutOrdinateInfo>();
                        List<OutPutStirruptInfo> hoopList = new List<OutPutStirruptInfo>();
                        // Defaults: the cover is 30 unless the floor settings give one. The three
                        // diameters start at 22 and change only through Parse. Width and height
                        // start at 0 and stay 0 if no face qualifies in GetColumnSectionInfo.
                        int curveCover = 30, columnWidth = 0, columnHeight = 0, hoopBarDiameter = 22, vertBarDiameter = 22, vetBarDiameterT = 22;
                        // The floor is found from the column's base elevation in metres, computed
                        // by GetElevation.
                        var gF = GFloorManager.Instance().FindGFloor(GetElevation(item), false, 0d, false, 0.5);
                        if (gF != null)
                        {
                            ElementSetNode fsInfo = FloorModel.Current().GetFloorSettingInfo("柱", gF.RevitId);
                            if (fsInfo != null)
                            {
                                // Convert.ToInt32 turns a null property into 0 and throws on a
                                // non-numeric string.
                                curveCover = Convert.ToInt32(fsInfo.GetProperty("ProLayerThickne"));
                            }
                        }
                        LongitudeBar xBar = new LongitudeBar();
                        LongitudeBar yBar = new LongitudeBar();
                        LongitudeBar jBar = new LongitudeBar();
                        Polygon2D columnSectionInfo = new Polygon2D();

                        // Classifies the section. Only Rectangle and Circle produce a section
                        // below. A column with any other profile stays out of the map, so later
                        // instances with the same name are tried again.
                        GModel.ProfileType columnType = GetColumnSectionInfo(item, ref columnWidth, ref columnHeight, ref columnSectionInfo);
                        int xNum = 0; int yNum = 0; int jNum = 0; int bNum = 0; int hNum = 0;
                        // curveGrade and vertBarGrade are shared scratch values. X bars and both
                        // hoop parses write curveGrade, while Y bars and the full vertical bars
                        // write vertBarGrade and vetBarDiameterT.
                        string curveGrade = "C"; string vertBarGrade = "C";
                        string vertBarStyle = "@100";
                        #region  矩形柱的情况
                        if (columnType == GModel.ProfileType.Rectangle)
                        {
                            #region 矩形柱配筋信息
                            //X向纵筋/分布筋
                            var xVertBaParam = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(item, XVertBar);
                            string xVertBaValue = xVertBaParam == null ? null : xVertBaParam.AsString();
                            if (!string.IsNullOrEmpty(xVertBaValue))
                            {
                                BarInfoReader.Parse(xVertBaValue, ref xNum, ref vertBarDiameter, ref curveGrade, ref vertBarStyle);
                            }
                            // xBar copies these values now, before the hoop parses reuse
                            // curveGrade.
                            xBar.BarGrade = curveGrade;
                            xBar.Diameter = vertBarDiameter;
                            xBar.Number = xNum;

                            //Y向纵筋/固定筋
                            var yVertBaParam = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(item, YVertBar);
                            string yVertBaValue = yVertBaParam == null ? null : yVertBaParam.AsString();
                            if (!string.IsNullOrEmpty(yVertBaValue))
                            {
                                BarInfoReader.Parse(yVertBaValue, ref yNum, ref vetBarDiameterT, ref vertBarGrade, ref vertBarStyle);
                            }
                            yBar.BarGrade = vertBarGrade;
                            yBar.Diameter = vetBarDiameterT;
                            yBar.Number = yNum;

                            //角筋/全部纵筋
                            var qbzjParam = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(item, QBZJ);
                            string qbzjValue = qbzjParam == null ? null : qbzjParam.AsString();
                            if (!string.IsNullOrEmpty(qbzjValue))
                            {
                                BarInfoReader.Parse(qbzjValue, ref jNum, ref vetBarDiameterT, ref vertBarGrade, ref vertBarStyle);
                            }
                            // When the full-bar value is empty, jBar repeats the Y bars' grade and
                            // diameter, because those variables are not reset. Its count stays 0.
                            jBar.BarGrade = vertBarGrade;
                            jBar.Diameter = vetBarDiameterT;
                            jBar.Number = jNum;

                            //B边箍筋
                            var bHoopParam = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(item, BHoopBar);
                            string bHoopValue = bHoopParam == null ? null : bHoopParam.AsString();
                            if (!string.IsNullOrEmpty(bHoopValue))
                            {
                                BarInfoReader.Parse(bHoopValue, ref bNum, ref hoopBarDiameter, ref curveGrade, ref vertBarStyle);
                            }

                            //H边箍筋
                            var hHoopParam = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(item, HHoopBar);
                            string hHoopValue = hHoopParam == null ? null : hHoopParam.AsString();
                            if (!string.IsNullOrEmpty(hHoopValue))
                            {
                                BarInfoReader.Parse(hHoopValue, ref hNum, ref hoopBarDiameter, ref curveGrade, ref vertBarStyle);
                            }
                            // Built after both hoop parses, so the H-side parameter replaces the
                            // B-side values wherever Parse sets them. Every hoop of this section
                            // gets this one string.
                            string hHoopInfo = curveGrade + hoopBarDiameter + vertBarStyle;
                            #endregion
                            // The helper fills rebarList and hoopList from the section size,
                            // cover, diameters, counts and the three bar groups.
                            ColumnCalculateHelper.GetRecReinInfo(out rebarList, out hoopList, new GModel.Geometry.Point3D(),
                              curveCover, columnWidth, columnHeight,
                              hoopBarDiameter, vertBarDiameter, 12, xNum, yNum, bNum, hNum,
                              xBar, yBar, jBar
                              );

                            // IDs run from 1 over the bars and then continue for the hoops, as in
                            // GetRebarInfo. Points are used as the helper gives them, without the
                            // feet-to-millimetre scaling of the first pass.
                            GRebarSet newRebarSection = new GRebarSet();
                            int id = 1;
                            for (int k = 0; k < rebarList.Count; k++)
                            {
                                VertBar vertBar = new VertBar();
                                vertBar.ID = id++;
                                PointShape2D ps = new PointShape2D();
                                ps.Location = new Point2D(rebarList[k].Pt.X, rebarList[k].Pt.Y);
                                vertBar.Pt = ps;
                                vertBar.BarInfo = rebarList[k].BarInfo.BarGrade + rebarList[k].BarInfo.Diameter;
                                pt_id.Add(rebarList[k].Pt, vertBar.ID);
                                newRebarSection.Add(vertBar);
                            }
                            for (int k = 0; k < hoopList.Count; k++)
                            {
                                HoopBar hoopBar = new HoopBar();
                                hoopBar.ID = id++;
                                foreach (var hoopPt in hoopList[k].PtList)
                                {
                                    hoopBar.Pts.Add(pt_id[hoopPt]);
                                }
                                // A hoop of exactly four IDs is closed by repeating the first,
                                // giving the same closed five-ID form that GetRebarInfo builds.
                                // Hoops with other counts are kept as returned.
                                if (hoopBar.Pts.Count == 4)
                                {
                                    hoopBar.Pts.Add(hoopBar.Pts[0]);
                                }
                                hoopBar.BarInfo = hHoopInfo;
                                newRebarSection.Add(hoopBar);
                            }
                            m_sectionMap.Add(zmValue, newRebarSection);
                        }
                        #endregion
                        #region 圆柱的情况
                        else if (columnType == GModel.ProfileType.Circle)
                        {
                            int qbzjNum = 0;
                            string vertExtra = "";
                            var qbzjParam = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(item, QBZJ);
                            // A missing or null parameter becomes an empty string, so Split yields
                            // a single empty group that is skipped.
                            string qbzjValue = qbzjParam == null ? "" : (qbzjParam.AsString() ?? "");
                            // The full vertical-bar value may list several groups joined by '+';
                            // their counts are added together.
                            foreach (var barGroup in qbzjValue.Split('+'))
                            {
                                if (!string.IsNullOrEmpty(barGroup))
                                {
                                    BarInfoReader.Parse(barGroup, ref xNum, ref vertBarDiameter, ref curveGrade, ref vertBarStyle);
                                    // The counts of all groups are summed, while the grade and
                                    // diameter keep the last group's values. Groups that parse to
                                    // 12 and 4 bars give qbzjNum 16.
                                    qbzjNum += xNum;
                                }
                            }
                            vertExtra = curveGrade + vertBarDiameter;

                            int hoopNum = 0;
                            //B边箍筋
                            var bHoopParam = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(item, BHoopBar);
                            string bHoopValue = bHoopParam == null ? "" : (bHoopParam.AsString() ?? "");
                            foreach (var hoopGroup in bHoopValue.Split('+'))
                            {
                                if (!string.IsNullOrEmpty(hoopGroup))
                                {
                                    BarInfoReader.Parse(hoopGroup, ref bNum, ref hoopBarDiameter, ref curveGrade, ref vertBarStyle);
                                }
                                // hoopNum takes bNum on every pass, including skipped empty
                                // groups, so it ends as the last parsed count rather than a sum.
                                hoopNum = bNum;
                            }
                            string hoopExtra = curveGrade + hoopBarDiameter + vertBarStyle;
                            // For a circular section, columnWidth holds the radius in millimetres,
                            // as set by GetColumnSectionInfo.
                            ColumnCalculateHelper.GetCircleReinInfo(out rebarList, out hoopList, Convert.ToDouble(columnWidth), curveCover, hoopBarDiameter, vertBarDiameter, qbzjNum, hoopNum);
                            //添加对象信息
                            GRebarSet newRebarSection = new GRebarSet();
                            int id = 1;
                            for (int k = 0; k < rebarList.Count; k++)
                            {
                                VertBar vertBar = new VertBar();
                                vertBar.ID = id++;
                                PointShape2D ps = new PointShape2D();
                                ps.Location = new Point2D(rebarList[k].Pt.X, rebarList[k].Pt.Y);
                                vertBar.Pt = ps;
                                vertBar.BarInfo = vertExtra;
                                pt_id.Add(rebarList[k].Pt, vertBar.ID);
                                newRebarSection.Add(vertBar);
                            }
                            for (int k = 0; k < hoopList.Count; k++)
                            {
                                double hoopRadius = hoopList[k].Radius;
                                HoopBar hoopBar = new HoopBar();
                                hoopBar.ID = id++;
                                // A negative radius marks a hoop given by bar points, which is
                                // linked and closed like the rectangular case. Otherwise the hoop
                                // is a circle stored only by its radius, rounded by
                                // Convert.ToInt32.
                                if (hoopRadius < 0)
                                {
                                    foreach (var hoopPt in hoopList[k].PtList)
                                    {
                                        hoopBar.Pts.Add(pt_id[hoopPt]);
                                    }
                                    if (hoopBar.Pts.Count == 4)
                                    {
                                        hoopBar.Pts.Add(hoopBar.Pts[0]);
                                    }
                                }
                                else
                                {
                                    hoopBar.Radius = Convert.ToInt32(hoopRadius);
                                }
                                hoopBar.BarInfo = hoopExtra;
                                newRebarSection.Add(hoopBar);
                            }
                            m_sectionMap.Add(zmValue, newRebarSection);
                        }
                        #endregion
                        #endregion
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 排除柱外轮廓的线
        /// </summary>
        /// <param name="col"></param>
        /// <param name="curveList"></param>
        /// <returns></returns>
        private List<CurveElement> ExcludeColumnOutline(Element col, List<CurveElement> curveList)
        {
            // A curve is dropped when its two ends match both ends of any outline edge, in either
            // direction, comparing X and Y within 1e-06. Z is ignored, so a curve drawn in a plan
            // view can match an edge of a face at another height. For example, a curve from (0,0)
            // to (1,0) matches an edge from (1,0) to (0,0).
            List<CurveElement> retVal = new List<CurveElement>();
            List<Line> outlines = GetColumnOutline(col);
            foreach (var item in curveList)
            {
                bool isContains = false;
                foreach (var outline in outlines)
                {
                    var pt_outlinestart = outline.GetEndPoint(0);
                    var pt_outlineend = outline.GetEndPoint(1);

                    var outLineCur1 = item.GeometryCurve.GetEndPoint(0);
                    var outLineCur2 = item.GeometryCurve.GetEndPoint(1);

                    if ((MathUtil.IsAlmostEqual(pt_outlinestart.X, outLineCur1.X, 1e-06) && MathUtil.IsAlmostEqual(pt_outlinestart.Y, outLineCur1.Y, 1e-06) && MathUtil.IsAlmostEqual(pt_outlineend.X, outLineCur2.X, 1e-06) && MathUtil.IsAlmostEqual(pt_outlineend.Y, outLineCur2.Y, 1e-06)) ||
                        (MathUtil.IsAlmostEqual(pt_outlineend.X, outLineCur1.X, 1e-06) && MathUtil.IsAlmostEqual(pt_outlineend.Y, outLineCur1.Y, 1e-06) && MathUtil.IsAlmostEqual(pt_outlinestart.X, outLineCur2.X, 1e-06) && MathUtil.IsAlmostEqual(pt_outlinestart.Y, outLineCur2.Y, 1e-06)))
                    {
                        isContains = true;
                        break;
                    }

                }
                if (!isContains)
                {
                    retVal.Add(item);
                }
            }
            return retVal;
        }
        #endregion
        /// <summary>
        /// Stores the column type that GLDType and CreateElement read. It has to be set before
        /// columns of that type are exported.
        /// </summary>
        public void Attach(GCType columnType)
        {
            m_columnType = columnType;
        }

        /// <summary>
        /// Returns one GColumnEdo placed at the bounding-box center in millimetres. It returns null
        /// when no floor is found or the floor is not flagged for export, the same check that
        /// CreateElement makes.
        /// </summary>
        protected override List<GElementDrawObject> CreateEdo(Element elem)
        {
            var gF = GFloorManager.Instance().FindGFloor(GetElevation(elem), false, 0d, true, 0.5);
            int floorId = -1;
            if (gF != null)
            {
                if (gF.ExportElement)
                {
                    floorId = gF.Id;
                }
            }
            if (floorId != -1)
            {
                List<GElementDrawObject> edoList = new List<GElementDrawObject>();
                GColumnEdo edo = new GColumnEdo(elem.Id.IntegerValue);
                edo.FloorID = floorId;
                edo.Angle = 0;
                var bbox = elem.get_BoundingBox(null);
                // The insert point is the center of the bounding box. For an asymmetric section
                // this is the box center and not a point of the section itself.
                var centerpt = GeometryUtil.MidPt(bbox.Min, bbox.Max);
                PointShape2D columnLocation = new PointShape2D();
                columnLocation.Location = new Point2D(centerpt.X * MathUtil.FT2MM, centerpt.Y * MathUtil.FT2MM);
                edo.InsertPt = columnLocation;

                // Only FamilyInstances take their angle from the transform; other elements keep
                // the angle CreateElement computed.
                if (elem is FamilyInstance)
                {
                    var insElem = elem as FamilyInstance;
                    Transform tt = insElem.GetTotalTransform();
                    // The rotation comes from the instance X axis, anticlockwise from 0 to 2π.
                    // AngleTo gives 0 to π with no sign, so when the X axis points below the
                    // model's X axis by more than rounding (a clockwise turn) the angle is taken
                    // from 2π. For a FamilyInstance this overwrites the angle set in CreateElement.
                    m_angel = tt.BasisX.AngleTo(XYZ.BasisX);
                    // Example: a BasisX of (0,-1,0) gives AngleTo π/2 with a negative Y, so the
                    // angle becomes 3π/2.
                    if (tt.BasisX.Y < -1e-06)
                    {
                        m_angel = Math.PI * 2 - m_angel;
                    }

                }
                edo.IsMirror = m_isMirror;
                edo.Angle = m_angel;

                edoList.Add(edo);
                return edoList;
            }
            return null;
        }

        /// <summary>
        /// 获取柱子的外轮廓线
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public static List<Line> GetColumnOutline(Element column)
        {
            // Outline edges come from the first solid's first horizontal planar face, whether top
            // or bottom, and the search stops there. An element with no solids makes
            // colSolidList[0] throw. An element with no horizontal planar face returns an empty
            // list, and ExcludeColumnOutline then drops nothing.
            List<Line> lineList = new List<Line>();
            List<Solid> colSolidList = GeometryUtil.GetElemSolids(column).ToList();

            //取得线
            foreach (Face faceObj in colSolidList[0].Faces)
            {
                PlanarFace planarFaceObj = faceObj as PlanarFace;
                if (planarFaceObj != null)
                {
                    if (GeometryUtil.IsParallel(planarFaceObj.Normal.Normalize(), XYZ.BasisZ) ||
                       GeometryUtil.IsParallel(planarFaceObj.Normal.Negate().Normalize(), XYZ.BasisZ)
                        )
                    {
                        // Consecutive triangulation vertices are joined, and the last vertex is
                        // joined back to the first: vertices 0 to 3 give edges 0-1, 1-2, 2-3 and
                        // 3-0. The edges follow the face outline only as far as the mesh vertex
                        // order does.
                        var mesh_plane = planarFaceObj.Triangulate();
                        for (int i = 0; i < mesh_plane.Vertices.Count; i++)
                        {
                            var pt1 = planarFaceObj.Triangulate().Vertices[i];
                            var next_index = (i + 1) < mesh_plane.Vertices.Count ? i + 1 : (i + 1) % mesh_plane.Vertices.Count;
                            var pt2 = planarFaceObj.Triangulate().Vertices[next_index];
                            lineList.Add(Line.CreateBound(pt1, pt2));
                        }
                        break;
                    }
                }
            }

            return lineList;
        }

        /// <summary>
        /// Classifies a column section from the faces of its first solid and returns its size in
        /// millimetres through the refs. A cylindrical face gives Circle, with width set to the
        /// radius. A horizontal planar face with at most 15 mesh vertices and a four-edge outer
        /// loop with perpendicular sides gives Rectangle; any other such face gives NoProfile with
        /// the bounding-box extents. When no face qualifies, the refs keep the caller's values: 0
        /// in SearchBarSection and 900 in CreateElement.
        /// </summary>
        private GModel.ProfileType GetColumnSectionInfo(Element column, ref int width, ref int height, ref Polygon2D sectionInfo)
        {
            var bbox = column.get_BoundingBox(null);
            var centerpt = GeometryUtil.MidPt(bbox.Min, bbox.Max);
            //异形柱
            GModel.ProfileType returnValue = GModel.ProfileType.NoProfile;
            List<Solid> colSolidList = GeometryUtil.GetElemSolids(column).ToList();
            bool isFind = false;
            foreach (Face faceObj in colSolidList[0].Faces)
            {
                //圆柱
                CylindricalFace cylindricalFace = faceObj as CylindricalFace;
                if (cylindricalFace != null)
                {
                    //直径
                    string yzdValue = ElementUtil.GetParaValueByName(column, "b", true);
                    // The diameter parameter is looked up as "b" first, then as "B".
                    if (string.IsNullOrEmpty(yzdValue))
                    {
                        yzdValue = ElementUtil.GetParaValueByName(column, "B", true);
                    }
                    if (string.IsNullOrEmpty(yzdValue))
                    {
                        // Without a parameter the radius is read from the face.
                        width = Convert.ToInt32(cylindricalFace.get_Radius(0).GetLength() * MathUtil.FT2MM);
                    }
                    else
                    {
                        // The parameter value is read as a number, scaled by FT2MM and halved, so
                        // width holds a radius here as well. A value of 2 becomes FT2MM.
                        width = Convert.ToInt32(Convert.ToDouble(yzdValue) * MathUtil.FT2MM / 2);
                    }
                    returnValue = GModel.ProfileType.Circle;
                    break;
                }
                PlanarFace planarFaceObj = faceObj as PlanarFace;
                // isFind stops later planar faces from being examined once a rectangle is found,
                // but the face loop itself keeps going.
                if (planarFaceObj != null &&
                    planarFaceObj.Triangulate().Vertices.Count <= 15 &&
                   !isFind)
                {
                    if (GeometryUtil.IsParallel(planarFaceObj.Normal.Normalize(), XYZ.BasisZ) ||
                       GeometryUtil.IsParallel(planarFaceObj.Normal.Negate().Normalize(), XYZ.BasisZ))
                    {
                        // Only the outer loop is checked, and a rectangle needs exactly four
                        // edges.
                        EdgeArray edgeArr = planarFaceObj.EdgeLoops[0];
                        if (edgeArr.Size == 4)
                        {
                            foreach (Edge edgeObj in edgeArr)
                            {
                                Line lineObj = edgeObj.AsCurve() as Line;
                                if (lineObj != null)
                                {

                                    var vector1 = lineObj.GetEndPoint(1) - lineObj.GetEndPoint(0);
                                    double angle1 = vector1.AngleTo(XYZ.BasisX);
                                    double angle2 = vector1.Negate().AngleTo(XYZ.BasisX);
                                    // The width edge is the first line within 45° of the X axis in
                                    // either direction, so a rectangle turned 30° still takes its
                                    // more X-like side as its width. For a 400 × 600 mm section
                                    // along the axes, the 400 mm edge along X gives width 400 and
                                    // a perpendicular edge gives height 600.
                                    if (((angle1 < Math.PI / 4) || (angle2 < Math.PI / 4)) && !isFind)
                                    {
                                        width = Convert.ToInt32(lineObj.Length * MathUtil.FT2MM);

                                        foreach (Edge ed in edgeArr)
                                        {
                                            Line llineObj = ed.AsCurve() as Line;
                                            if (llineObj != null && GeometryUtil.IsPerpendicular(lineObj, llineObj))
                                            {
                                                height = Convert.ToInt32(llineObj.Length * MathUtil.FT2MM);
                                                returnValue = GModel.ProfileType.Rectangle;
                                                // Section vertices are the mesh vertices, relative
                                                // to the bounding-box center, in millimetres and in
                                                // triangulation order.
                                                foreach (XYZ ppt in planarFaceObj.Triangulate().Vertices)
                                                {
                                                    var tppt = ppt - centerpt;
                                                    Point2D tpp = new Point2D(tppt.X * MathUtil.FT2MM, tppt.Y * MathUtil.FT2MM);
                                                    sectionInfo.Vertexs.Add(tpp);
                                                }
                                                isFind = true;
                                                break;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                        // A horizontal face that is not a rectangle ends the search as NoProfile,
                        // using the box extents along X and Y and the same kind of vertex list.
                        if (returnValue != GModel.ProfileType.Rectangle)
                        {
                            returnValue = GModel.ProfileType.NoProfile;
                            width = Convert.ToInt32((bbox.Max.X - bbox.Min.X) * MathUtil.FT2MM);
                            height = Convert.ToInt32((bbox.Max.Y - bbox.Min.Y) * MathUtil.FT2MM);
                            foreach (XYZ ppt in planarFaceObj.Triangulate().Vertices)
                            {
                                var tppt = ppt - centerpt;
                                Point2D tpp = new Point2D(tppt.X * MathUtil.FT2MM, tppt.Y * MathUtil.FT2MM);
                                sectionInfo.Vertexs.Add(tpp);
                            }
                            break;
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Base elevation in metres: the base level's elevation plus the base offset when both
        /// parameters exist, otherwise the bottom of the bounding box, otherwise 0. Every floor
        /// lookup in this class uses it.
        /// </summary>
        protected override double GetElevation(Element element)
        {
            double siElevation = 0;
            var topLevelParam = element.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
            var topOffsetParam = element.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);
            var baseLevelParam = element.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
            var baseOffsetParam = element.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);

            var bbox = element.get_BoundingBox(null);
            if (baseLevelParam != null && baseOffsetParam != null)
            {
                Level levelObj = element.Document.GetElement(baseLevelParam.AsElementId()) as Level;
                // Both values in feet are converted to millimetres and divided by 1000, giving
                // metres.
                siElevation = (levelObj.Elevation) * MathUtil.FT2MM / 1000 + (baseOffsetParam.AsDouble()) * MathUtil.FT2MM / 1000;
            }
            else if (bbox != null)
            {
                siElevation = (bbox.Min.Z) * MathUtil.FT2MM / 1000;
            }
            return siElevation;
        }

        /// <summary>
        /// Builds the GColumnElement for an element on an exported floor, or returns null. It first
        /// resets m_angel and m_isMirror so that nothing carries over from the previous element.
        /// </summary>
        protected override GElement CreateElement(Element elem)
        {
            m_angel = 0;
            m_isMirror = false;
            var gF = GFloorManager.Instance().FindGFloor(GetElevation(elem), false, 0d, true, 0.5);
            int floorId = -1;
            if (gF != null)
            {
                if (gF.ExportElement)
                {
                    floorId = gF.Id;
                }
            }
            if (floorId != -1)
            {
                GColumnElement element = new GColumnElement();
                element.FloorID = floorId;

                // Defaults that are kept when the floor has no settings node.
                element.AseismaticLevel = "-1";
                element.GARTADORConcGradeID = "5";
                ElementSetNode node = null;
                // The two frame-type values read their floor settings from one group; every other
                // column type reads from the other group.
                if (m_columnType == GCType.框架柱 || m_columnType == GCType.框支柱)
                {
                    node = FloorModel.Current().GetFloorSettingInfo("柱", gF.RevitId);
                }
                else
                {
                    node = FloorModel.Current().GetFloorSettingInfo("墙柱", gF.RevitId);
                }
                if (node != null)
                {
                    var conGrade = (node.GetProperty("Sfrc")).ToString();
                    // The concrete grade from the settings must be a key of
                    // ProjectSetting.ConcGradeDict, because the indexer throws otherwise.
                    element.GARTADORConcGradeID = ProjectSetting.ConcGradeDict[conGrade].ToString();
                }


                element.Type = m_columnType;
                //节点核心区
                var nodeHoopParam = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(elem, "节点核心区");
                if (nodeHoopParam != null)
                {
                    element.NodeHoopBar = nodeHoopParam.AsString();
                }
                var topLevelParam = elem.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                var topOffsetParam = elem.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);
                var baseLevelParam = elem.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                var baseOffsetParam = elem.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
                var bbox = elem.get_BoundingBox(null);
                // The top elevation follows the same rule as GetElevation, but uses the top level
                // and top offset and falls back to the top of the box.
                if (topLevelParam != null && topOffsetParam != null)
                {
                    Level levelObj = elem.Document.GetElement(topLevelParam.AsElementId()) as Level;
                    element.TopElev = (levelObj.Elevation) * MathUtil.FT2MM / 1000 + (topOffsetParam.AsDouble()) * MathUtil.FT2MM / 1000;
                }
                else
                {
                    element.TopElev = (bbox.Max.Z) * MathUtil.FT2MM / 1000;
                }
                if (baseLevelParam != null && baseOffsetParam != null)
                {
                    Level levelObj = elem.Document.GetElement(baseLevelParam.AsElementId()) as Level;
                    element.BottomElev = (levelObj.Elevation) * MathUtil.FT2MM / 1000 + (baseOffsetParam.AsDouble()) * MathUtil.FT2MM / 1000;
                }
                else if (bbox != null)
                {
                    element.BottomElev = (bbox.Min.Z) * MathUtil.FT2MM / 1000;
                }
                // Used when no face of the first solid qualifies in GetColumnSectionInfo.
                int width = 900; int height = 900;
                Polygon2D sectionInfo = new Polygon2D();
                element.SectionType = GetColumnSectionInfo(elem, ref width, ref height, ref sectionInfo);
                element.SectionWidth = width;
                element.SectionHeight = height;
                element.SectionInfo = sectionInfo;
                // Description starts as the element type name and is the key tried in
                // m_sectionMap. A section therefore attaches only when the type name equals a
                // column-name value that SearchBarSection read. OriginName keeps the name without
                // any suffix.
                element.Description = Revit2GFCCore.RevitController.ElementType(elem).Name;
                element.OriginName = element.Description;
                if (m_sectionMap.Keys.Contains(element.Description))
                {
                    element.BarSectionInfo = m_sectionMap[element.Description];
                }
                // Columns without a section are either merged or numbered. If an equal column was
                // already exported on the same floor, that existing object is returned instead of
                // the new one.
                if (!m_sectionMap.Keys.Contains(element.Description))
                {
                    GColumnElement bExist = null;
                    if (m_ModelExporter.FloorElementMap.ContainsKey(floorId))
                    {
                        bExist = m_ModelExporter.FloorElementMap[floorId].OfType<GColumnElement>().ToList().Find(e => e.Equals(element));
                    }
                    if (bExist != null)
                    {
                        element = bExist;
                    }
                    else
                    {
                        //解决Description重复问题，给重复编号加“_*”
                        if (elemCountMap.ContainsKey(element.Description))
                        {
                            // Otherwise the first column with a Description keeps it, and later
                            // distinct columns get a suffix. Three columns named A become A, A_1
                            // and A_2.
                            string elemDescription = element.Description;
                            //给Description从“_1”开始加
                            element.Description = element.Description + "_" + elemCountMap[elemDescription];
                            elemCountMap[elemDescription] += 1;
                        }
                        else
                        {
                            elemCountMap.Add(element.Description, 1);
                        }
                    }

                }
                else if (m_ModelExporter.FloorElementMap.ContainsKey(floorId))
                {
                    // For a column that has a section, only non-FamilyInstance elements that match
                    // one already on the floor are compared, to express this one as a rotation or
                    // mirror of the existing section. FamilyInstance angles come from the
                    // transform in CreateEdo.
                    if ((m_ModelExporter.FloorElementMap[floorId].Contains(element, GElement.AlmostEqualsComparer)) && !(elem is FamilyInstance))
                    {
                        var bExist = m_ModelExporter.FloorElementMap[floorId].Find(e => e.Equals(element));
                        GColumnElement column = bExist as GColumnElement;
                        if (column != null && column.SectionInfo != null && element.SectionInfo != null && !column.SectionInfo.IsAlmostEquals(element.SectionInfo))
                        {

                            // Rotations are tried in steps of 0.25° up to 2π, which is 1440
                            // candidates, and the first match is kept. A match at 90° is found
                            // after 360 steps and sets m_angel to about π/2.
                            for (var tempangel = 0.0; tempangel < Math.PI * 2; tempangel += 0.25 * Math.PI / 180)
                            {
                                if (column.SectionInfo.Rotate(tempangel).IsAlmostEquals(element.SectionInfo))
                                {
                                    m_angel = tempangel;
                                    break;
                                }
                            }
                            //判断截面是否垂直镜像
                            if (m_angel == 0 && !m_isMirror && column.SectionInfo.PerpendicularMirror().IsAlmostEquals(element.SectionInfo))
                            {
                                // A perpendicular mirror is recorded as a mirror plus a half-turn.
                                // It is only tested when no rotation matched, while m_angel is
                                // still 0.
                                m_isMirror = true;
                                m_angel = Math.PI;
                            }
                            //判断截面是否水平镜像
                            if (m_angel == 0 && !m_isMirror && column.SectionInfo.HorizontalMirror().IsAlmostEquals(element.SectionInfo))
                            {
                                // A horizontal mirror is recorded with no rotation.
                                m_isMirror = true;
                            }
                        }
                    }
                }
                return element;
            }
            return null;
        }

    }
}
