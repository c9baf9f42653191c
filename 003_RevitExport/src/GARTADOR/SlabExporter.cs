/*
 * Exports elements mapped to 现浇板. CreateElement builds the slab element with its thickness, top
 * elevation and concrete grade. CreateEdo builds one draw object per outer loop of the slab's top
 * faces, holding a 2D outline in millimetres and optional slope information derived from vertex
 * heights. Each override returns null when no exportable floor matches the element's elevation,
 * and the two call FindGFloor with different arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenbeZa.GModel.Structure;
using ZenbeZa.Shape;
using Autodesk.Revit.DB;
using Revit2GFCModel;
using Revit2GFCCore;
using GLDRevitAPI.Trans;
using ZenbeZa.Geometry;
using RevitGeometryUtil;
using Revit2GFCModel.Floor;
using Revit2GFCModel.ExportGFC;
using ProjectSetting = R2GCommon.Global;
using R2GCommon;

namespace RevitExport.GARTADOR
{
    public class SlabExporter : EntityExporter
    {
        public SlabExporter(ModelExporter exporter)
            : base(exporter)
        {
        }

        /// <summary>
        /// This is the type key the exporter reports for its elements.
        /// </summary>
        public override string GLDType
        {
            get { return "现浇板"; }
        }

        /// <summary>
        /// 获取楼板顶面的外轮廓
        /// </summary>
        /// <param name="oFloorHostObj"></param>
        /// <returns></returns>
        private List<List<Autodesk.Revit.DB.Curve>> getOutLoop(HostObject oFloorHostObj)
        {
            List<List<Autodesk.Revit.DB.Curve>> plCurLoops = new List<List<Autodesk.Revit.DB.Curve>>();

            List<PlanarFace> planarFaces = new List<PlanarFace>();
            // Only planar top faces are kept, and defaultPf ends up as the last planar face found.
            IList<Reference> references = HostObjectUtils.GetTopFaces(oFloorHostObj);
            Options opt = new Options();
            opt.ComputeReferences = true;
            opt.DetailLevel = ViewDetailLevel.Fine;
            opt.IncludeNonVisibleObjects = true;
            PlanarFace defaultPf = null;

            foreach (Reference curReference in references)
            {
                GeometryObject oGeomObj = (oFloorHostObj as Element).GetGeometryObjectFromReference(curReference);
                PlanarFace planarFace = oGeomObj as PlanarFace;
                if (planarFace != null)
                {
                    defaultPf = planarFace;
                    planarFaces.Add(planarFace);
                }
            }


            List<Solid> solids = RevitGeometryUtil.GeometryUtil.GetElemSolids(opt, oFloorHostObj).ToList();
            // The solid-based outline is tried first, and the face-based outline below is used
            // only if it yields no loops.
            plCurLoops = RevitGeometryUtil.GeometryUtil.GetOutLoop(solids, planarFaces);

            //如果获取地盘外轮廓失败,采用另一种算法
            if (plCurLoops.Count == 0)
            {
                // defaultPf is null if no top face was planar; GetOutLoop then gives an empty
                // loop.
                List<Curve> sketchCurLoop = RevitGeometryUtil.GeometryUtil.GetOutLoop(defaultPf);
                // Even an empty fallback loop is added, so the caller still receives one loop.
                plCurLoops.Add(sketchCurLoop);
            }

            return plCurLoops;
        }

        protected override List<ZenbeZa.GModel.GElementDrawObject> CreateEdo(Autodesk.Revit.DB.Element elem)
        {
            List<ZenbeZa.GModel.GElementDrawObject> linkEdos = new List<ZenbeZa.GModel.GElementDrawObject>();
            // If no floor is found, or the floor is not marked for export, nothing is drawn and
            // null is returned.
            ZenbeZa.GModel.GFloor gfloor = GFloorManager.Instance().FindGFloor(GetElevation(elem), false, 0d, false, 0.5);
            int gFloorid = -1;
            if (gfloor != null && gfloor.ExportElement)
                gFloorid = gfloor.Id;
            if (gFloorid == -1)
                return null;

            HostObject oFloorHostObj = elem as HostObject;
            List<List<Autodesk.Revit.DB.Curve>> list = getOutLoop(oFloorHostObj);
            double startHeight;
            double endHeight;
            double slopeHeight;
            int changeIndex;
            ZenbeZa.GModel.Structure.GSlabEdo edo;
            ZenbeZa.Shape.Polygon2DForCurve poly;

            foreach (List<Autodesk.Revit.DB.Curve> oLoop in list)
            {
                // The height trackers are reset for each loop, so slope detection is done per
                // loop.
                startHeight = double.MinValue;
                endHeight = double.MinValue;
                slopeHeight = double.MinValue;
                changeIndex = -1;
                edo = new ZenbeZa.GModel.Structure.GSlabEdo(elem.Id.IntegerValue);
                poly = new ZenbeZa.Shape.Polygon2DForCurve();
                string strSlopeInfo = "";

                for (int i = 0; i < oLoop.Count; i++)
                {
                    Autodesk.Revit.DB.Curve curve = oLoop[i];
                    ZenbeZa.Geometry.GCurve dcurve = null;
                    XYZ startPt = curve.GetEndPoint(0);
                    XYZ endPt = curve.GetEndPoint(1);
                    if (curve is Line)
                    {
                        dcurve = new ZenbeZa.GModel.Geometry.GLine2D(new ZenbeZa.GModel.Geometry.Point2D(startPt.X *MathUtil.FT2MM, startPt.Y*MathUtil.FT2MM),
                            new ZenbeZa.GModel.Geometry.Point2D(endPt.X*MathUtil.FT2MM, endPt.Y*MathUtil.FT2MM));
                    }
                    else if (curve is Arc)
                    {
                        Arc arc = curve as Arc;
                        ZenbeZa.Geometry.GArc2D arcc = new ZenbeZa.Geometry.GArc2D();
                        arcc.StarPoint = new ZenbeZa.GModel.Geometry.Point2D(startPt.X *MathUtil.FT2MM, startPt.Y*MathUtil.FT2MM);
                        arcc.Radius = arc.Radius * MathUtil.FT2MM;
                        // The arc type comes from GeometryUtil.GetArcType rather than from the
                        // arc-length test used for axes.
                        arcc.ArcType = GeometryUtil.GetArcType(arc);
                        arcc.EndPoint = new ZenbeZa.GModel.Geometry.Point2D(endPt.X *MathUtil.FT2MM, endPt.Y*MathUtil.FT2MM);
                        dcurve = arcc;
                    }
                    // Curves that are neither Line nor Arc are left out of the polygon, but their
                    // start heights still count toward slope detection.
                    if (dcurve != null)
                        poly.AddCurve(dcurve);
                    if (i == 0)
                    {
                        // Heights are in metres (feet × FT2MM / 1000), taken from each curve's
                        // start point.
                        startHeight = startPt.Z * MathUtil.FT2MM / 1000.0;
                    }
                    else if (i == 1)
                    {
                        endHeight = startPt.Z * MathUtil.FT2MM / 1000.0;
                    }
                    else if (changeIndex == -1)
                    {
                        double temp = startPt.Z * MathUtil.FT2MM / 1000.0;
                        // From the third curve onward, the first start point whose height differs
                        // from either of the first two marks the change. For example, heights 3.0,
                        // 3.0, 3.5 give changeIndex 2 and SlopeInfo "0,3|1,3|2,3.5", while a flat
                        // loop leaves SlopeInfo empty.
                        if (!RevitGeometryUtil.MathUtil.IsAlmostEqual(temp, startHeight, 1e-05) || !RevitGeometryUtil.MathUtil.IsAlmostEqual(temp, endHeight, 1e-05))
                        {
                            changeIndex = i;
                            slopeHeight = temp;
                        }
                    }
                }

                if (changeIndex != -1)
                {
                    // The doubles are formatted by string concatenation, which uses the current
                    // culture.
                    strSlopeInfo = "0," + startHeight + "|1," + endHeight + "|" + changeIndex.ToString() + "," + slopeHeight;
                }
                edo.Poly = poly;
                edo.SlopeInfo = strSlopeInfo;
                edo.FloorID = gFloorid;
                linkEdos.Add(edo);
            }
            return linkEdos;
        }

        public double GetSlabTopHeight(Element elem)
        {
            double value = 0;
            BoundingBoxXYZ bounds = elem.get_BoundingBox(null);
            if (bounds != null)
            {
                // Converts the model bounding box top from feet to metres; the method returns 0
                // when the element has no bounding box.
                value = bounds.Max.Z * 0.3048;
            }

            return value;
        }

        protected override ZenbeZa.GModel.GElement CreateElement(Element elem)
        {
            FamilyTag tag = RevitController.ElementType(elem);
            ZenbeZa.GModel.GFloor gfloor = GFloorManager.Instance().FindGFloor(GetElevation(elem));
            int gFloorid = -1;
            if (gfloor != null && gfloor.ExportElement)
                gFloorid = gfloor.Id;

            if (gFloorid != -1)
            {
                ZenbeZa.GModel.Structure.GSlabElement gElem = new ZenbeZa.GModel.Structure.GSlabElement();
                gElem.Description = tag.Name;
                // Structural core thickness is preferred, with the floor thickness as the
                // fallback. The value is converted from feet to millimetres and rounded to an int,
                // and it stays unset if neither parameter exists.
                Parameter param = elem.get_Parameter(BuiltInParameter.STRUCTURAL_FLOOR_CORE_THICKNESS);
                if (param == null)
                    param = elem.get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM);
                if (param != null)
                    gElem.Thickness = Convert.ToInt32(param.AsDouble()*MathUtil.FT2MM);
                double height = GetSlabTopHeight(elem);
                gElem.TopElev = height;

                // These are the defaults. The grade is replaced when the floor has slab settings,
                // and the ConcGradeDict indexer throws if the "Sfrc" value is not a key.
                gElem.AseismaticLevel = "-1";
                gElem.GARTADORConcGradeID = "5";
                ElementSetNode colLayerSetNode = FloorModel.Current().GetFloorSettingInfo("现浇板", gfloor.RevitId);
                if (colLayerSetNode != null)
                {
                    string sval = colLayerSetNode.GetProperty("Sfrc").ToString();
                    int value = ProjectSetting.ConcGradeDict[sval];
                    gElem.GARTADORConcGradeID = value.ToString();
                }

                gElem.FloorID = gFloorid;
                return gElem;
            }

            return null;
        }
    }
}
