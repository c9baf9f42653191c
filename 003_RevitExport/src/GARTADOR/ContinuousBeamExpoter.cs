/*
 * Turns a Revit element with a curve location into two export objects. CreateElement builds a
 * GContinuousBeamElement with section size, concrete grade, end elevations and checked rebar
 * strings. CreateEdo builds a GContinuousBeamEdo that holds the plan line in millimetres. Both
 * methods find the floor from the element's elevation and build nothing unless that floor is
 * marked for export. CreateElement stores half the section width in dOffSet, and CreateEdo copies
 * whatever value that field holds, so the draw object's AxisOffset comes from the last
 * CreateElement call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using GeometryObject = Autodesk.Revit.DB.GeometryObject;
using Solid = Autodesk.Revit.DB.Solid;
using ZenbeZa;
using ZenbeZa.GModel;
using ZenbeZa.ModelCheck;
using ZenbeZa.GModel.Geometry;
using ZenbeZa.GModel.Structure;
using ZenbeZa.Shape;
using GLDRevitAPI;
using Revit2GFCModel.Floor;
using Revit2GFCModel.ExportGFC;
using ProjectSetting = R2GCommon.Global;
using GFloor = ZenbeZa.GModel.GFloor;
using Revit2GFCModel;
using RevitGeometryUtil;
using Revit2GFCCore;
using Revit2GFCControls;


namespace RevitExport.GARTADOR
{
    class ContinuousBeamExpoter : EntityExporter
    {
        private const string SBZJ = "通长负筋";
        private const string XBZJ = "入支座梁下筋";
        private const string CMZJ = "腰筋";
        private const string GJ = "箍筋";
        //记录梁截面到梁轴线偏移值
        double dOffSet;
        public ContinuousBeamExpoter(ModelExporter exporter)
            : base(exporter)
        {
        }
        public override String GLDType
        {
            get
            {
                return "连梁";
            }
        }
        protected override List<GElementDrawObject> CreateEdo(Element element)
        {
            GContinuousBeamEdo Edo = null;
            List<GElementDrawObject> gElementDrawObjectList = new List<GElementDrawObject>();

            //查找
            int floorID = -1;
            // floorID stays -1 when no floor matches the elevation or the floor's ExportElement is
            // false, and then no draw object is built.
            GFloor floor = GFloorManager.Instance().FindGFloor(this.GetElevation(element), true);
            if (floor != null && floor.ExportElement) floorID = floor.Id;

            if (floorID != -1)
            {
                Edo = new GContinuousBeamEdo(element.Id.IntegerValue);
                Edo.AxisOffset = this.dOffSet;

                // GetType().Equals requires exactly LocationCurve, so an element with any other
                // location makes the method return null instead of a list.
                if (!element.Location.GetType().Equals(typeof(LocationCurve)))
                {
                    return null;
                }
                Curve tCurve = (element.Location as LocationCurve).Curve;
                XYZ tXYZst = tCurve.GetEndPoint(0);
                XYZ tXYZed = tCurve.GetEndPoint(1);

                // Only X and Y of the curve's end points are kept, each multiplied by FT2MM, so
                // the plan line is in millimetres with Z dropped and runs in the curve's own
                // direction.
                GLine2D l2 = new GLine2D(
                    new Point2D(tXYZst.X * MathUtil.FT2MM, tXYZst.Y * MathUtil.FT2MM),
                    new Point2D(tXYZed.X * MathUtil.FT2MM, tXYZed.Y * MathUtil.FT2MM)
                );

                GLineShape shape = new GLineShape();
                shape.Location = l2;
                Edo.Line = shape;
                Edo.FloorID = floorID;
            }

            gElementDrawObjectList.Add(Edo);

            return gElementDrawObjectList;
        }

        protected override GElement CreateElement(Element element)
        {
            GFloor floor = GFloorManager.Instance().FindGFloor(this.GetElevation(element), true);
            int floorID = -1;
            if (floor != null && floor.ExportElement)
                floorID = floor.Id;

            GElement gElement = null;

            if (floorID != -1)
            {
                if (!element.Location.GetType().Equals(typeof(LocationCurve)))
                {
                    return null;
                }
                GContinuousBeamElement gContinuousBeam = new GContinuousBeamElement();
                // These fixed strings stay in place unless a floor setting node is found for the
                // floor's RevitId.
                gContinuousBeam.AseismaticLevel = "1";
                gContinuousBeam.GARTADORConcGradeID = "5";
                //获取砼标号
                ElementSetNode node = FloorModel.Current().GetFloorSettingInfo("墙梁", floor.RevitId);

                if (node != null)
                {
                    // The Sfrc property string is the key into ConcGradeDict; the dictionary
                    // indexer throws KeyNotFoundException for a key it lacks.
                    String Sfrc = node.GetProperty("Sfrc").ToString();
                    gContinuousBeam.GARTADORConcGradeID = ProjectSetting.ConcGradeDict[Sfrc].ToString();
                }

                string name = ElementUtil.GetParaValueByName(element, "梁名", true);
                gContinuousBeam.Description = string.IsNullOrEmpty(name) ? element.Name : name;

                //Currently width and height
                String strBeamB = "";
                if (string.IsNullOrEmpty(strBeamB))
                    strBeamB = ElementUtil.GetParaValueByName(element, "B", true);
                // An empty B gives width 100 and offset 50 without unit conversion. Otherwise B
                // times FT2MM is the width: a product of 304.6 gives dOffSet 152.3 and
                // SectionWidth 305, because Convert.ToInt32 rounds.
                if (string.IsNullOrEmpty(strBeamB))
                {
                    gContinuousBeam.SectionWidth = 100;
                    this.dOffSet = 50;
                }
                else
                {
                    double dFullSectionWidth = 100;
                    Double.TryParse(strBeamB, out dFullSectionWidth);
                    dFullSectionWidth = dFullSectionWidth * MathUtil.FT2MM;

                    this.dOffSet = dFullSectionWidth / 2;
                    gContinuousBeam.SectionWidth = System.Convert.ToInt32(dFullSectionWidth);
                }

                String strBeamH = "";
                if (string.IsNullOrEmpty(strBeamH))
                    strBeamH = ElementUtil.GetParaValueByName(element, "H", true);
                // Height follows the same steps as width, using the H parameter and 100 when it is
                // empty, and it leaves dOffSet unchanged.
                if (string.IsNullOrEmpty(strBeamH))
                {
                    gContinuousBeam.SectionHeight = 100;
                }
                else
                {
                    double doub_SectionHeight = 100;
                    Double.TryParse(strBeamH, out doub_SectionHeight);
                    doub_SectionHeight = doub_SectionHeight * MathUtil.FT2MM;
                    gContinuousBeam.SectionHeight = System.Convert.ToInt32(doub_SectionHeight);
                }

                Curve tCurve = (element.Location as LocationCurve).Curve;
                // Elevations convert feet to metres with 0.3048; start and end follow the curve's
                // ends, as the plan line does.
                double topLineStartHeight = tCurve.GetEndPoint(0).Z * 0.3048;
                double topLineEndHeight = tCurve.GetEndPoint(1).Z * 0.3048;
                gContinuousBeam.StartPtTopElev = topLineStartHeight;
                gContinuousBeam.EndPtTopElev = topLineEndHeight;

                // Each rebar parameter passes a pattern check, and a value that fails the check is
                // stored as an empty string.
                gContinuousBeam.TopHoriBar = CheckTotalBar(ElementUtil.GetParaValueByName(element, SBZJ, true));
                gContinuousBeam.BottomHoriBar = CheckTotalBar(ElementUtil.GetParaValueByName(element, XBZJ, true));
                gContinuousBeam.SideBar = CheckSideAndHoopBar(ElementUtil.GetParaValueByName(element, CMZJ, true));
                gContinuousBeam.HoopBar = CheckSideAndHoopBar(ElementUtil.GetParaValueByName(element, GJ, true));

                gContinuousBeam.FloorID = floorID;
                gElement = gContinuousBeam;
            }

            return gElement;
        }

        private string CheckSideAndHoopBar(string argu)
        {
            // Accepts a class letter, digits, @ and digits, such as A8@100. The class
            // [a,b,c,A,B,C] also admits a comma, and ^\b rejects a leading space.
            Match m = Regex.Match(argu, @"^\b[a,b,c,A,B,C]\d+@\d+\b$");
            if (m.Success)
            {
                return argu;
            }

            // Second accepted form is count, letter, diameter, such as 2B20. Any other text
            // returns an empty string.
            m = Regex.Match(argu, @"^\b\d+[a,b,c,A,B,C]\d+\b$");
            if (m.Success)
            {
                return argu;
            }

            return "";
        }
        private string CheckTotalBar(string argu)
        {
            // Only the count, letter, diameter form such as 4C22 passes here, so a value like
            // A8@100 comes back empty.
            Match m = Regex.Match(argu, @"^\b\d+[a,b,c,A,B,C]\d+\b$");
            if (m.Success)
            {
                return argu;
            }

            return "";
        }
    }
}
