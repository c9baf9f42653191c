/*
 * Turns a Revit wall into the exported model's wall data. CreateEdo builds the drawing object that
 * holds the wall's plan axis as a 2D line or arc. CreateElement builds the wall element with its
 * thickness, four corner elevations, concrete grade and rebar texts. Both methods find the wall's
 * floor from its elevation in the same way. When no exportable floor matches, they return null, so
 * the wall produces nothing. Lengths are converted from Revit feet to millimetres.
 */
using System;
using Autodesk.Revit.DB;
using GLDRevitAPI;
using ZenbeZa.GModel.Geometry;
using ZenbeZa.Shape;
using ZenbeZa.Geometry;
using ZenbeZa.GModel;
using ZenbeZa.GModel.Structure;
using RevitGeometryUtil;
using Revit2GFCModel;
using Revit2GFCModel.Floor;
using Revit2GFCModel.ExportGFC;
using ProjectSetting = R2GCommon.Global;
using Revit2GFCCore;
using Revit2GFCModel.Exporter.Gartador;

namespace RevitExport.GARTADOR
{
    class WallExporter : EntityExporter
    {
        /// <summary>
        /// CreateElement uses this same string as the category key when it looks up per-floor
        /// settings.
        /// </summary>
        public override string GLDType { get { return "剪力墙"; } }

        public WallExporter(ModelExporter exporter)
            : base(exporter)
        {
        }

        /// <summary>
        /// Returns a one-item list holding a GWallEdo, or null when the wall has no exportable
        /// floor or its location curve is neither a Line nor an Arc.
        /// </summary>
        protected override System.Collections.Generic.List<GElementDrawObject> CreateEdo(Element elem)
        {
            var result = new System.Collections.Generic.List<ZenbeZa.GModel.GElementDrawObject>();
            var wall = elem as Wall;
            // floorId stays at the -1 sentinel unless a floor is found and flagged for export; -1
            // makes the method return null without building anything.
            var floor = GFloorManager.Instance().FindGFloor(GetElevation(wall), false, 0.0, false, 0.5);
            int floorId = -1;
            if (floor != null && floor.ExportElement == true)
            {
                floorId = floor.Id;
            }

            if (floorId != -1)
            {
                var wallCur = (wall.Location as LocationCurve).Curve;
                XYZ sp = wallCur.GetEndPoint(0);
                XYZ ep = wallCur.GetEndPoint(1);

                //轴线确定
                var elemEdo = new GWallEdo(elem.Id.IntegerValue);
                GCurveShape vecShape = null;
                // Only straight and arc location curves are converted; any other curve kind
                // returns null, so the wall gets no drawing object.
                if (wallCur is Line) //直线
                {
                    var line = wallCur as Line;
                    var line_sp = line.GetEndPoint(0);
                    var line_ep = line.GetEndPoint(1);
                    vecShape = new GLineShape();
                    var gLine = new ZenbeZa.GModel.Geometry.GLine2D();
                    // Revit coordinates are in feet and the output is in millimetres, so 1 ft
                    // becomes 304.8 mm (FT2MM); the Z coordinate is dropped.
                    gLine.StarPoint = new Point2D(line_sp.X * MathUtil.FT2MM, line_sp.Y * MathUtil.FT2MM);
                    gLine.EndPoint = new Point2D(line_ep.X * MathUtil.FT2MM, line_ep.Y * MathUtil.FT2MM);
                    vecShape.SetCurve(gLine);
                }
                else if (wallCur is Arc) //弧线
                {
                    var arc = wallCur as Arc;
                    var arc_sp = arc.GetEndPoint(0);
                    var arc_ep = arc.GetEndPoint(1);
                    vecShape = new GArcShape();
                    var gArc = new ZenbeZa.Geometry.GArc2D();
                    gArc.StarPoint = new Point2D(arc_sp.X * MathUtil.FT2MM, arc_sp.Y * MathUtil.FT2MM);
                    gArc.EndPoint = new Point2D(arc_ep.X * MathUtil.FT2MM, arc_ep.Y * MathUtil.FT2MM);
                    // The radius gets the same feet-to-millimetre factor as the endpoints, which
                    // are flattened to XY just as in the line case.
                    gArc.Radius = arc.Radius * MathUtil.FT2MM;
                    var arc_derive = arc.ComputeDerivatives(0, false);
                    var arc_basisx = arc_derive.BasisX;
                    var arcNorm = arc_ep - arc_sp;
                    var dir = (arc_basisx.CrossProduct(arcNorm)).DotProduct(new XYZ(0, 0, 1));
                    //判断圆弧是顺时针还是逆时针
                    gArc.ArcType = GeometryUtil.GetArcType(arc);
                    vecShape.SetCurve(gArc);
                }
                else
                {
                    return null;
                }
                elemEdo.Line = vecShape;
                elemEdo.FloorID = floorId;
                // The axis offset is half the wall thickness in millimetres: a width of about
                // 0.656 ft (200 mm) gives an offset of 100 mm.
                elemEdo.AxisOffset = wall.Width * MathUtil.FT2MM / 2;
                result.Add(elemEdo);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Builds the GWallElement for a wall on an exportable floor, and returns null otherwise.
        /// The floor lookup matches CreateEdo, so both methods accept or skip the same walls.
        /// </summary>
        protected override GElement CreateElement(Element elem)
        {
            var wall = elem as Wall;
            var wallType = RevitController.ElementType(elem);
            var floor = GFloorManager.Instance().FindGFloor(GetElevation(wall), false, 0.0, false, 0.5);
            int floorId = -1;
            if (floor != null && floor.ExportElement == true)
            {
                floorId = floor.Id;
            }

            if (floorId != -1)
            {
                double startPtTopElev = 0.0, startPtBottomElev = 0.0, endPtTopElev = 0.0, endPtBottomElev = 0.0;
                // Fills the bottom and top elevations at the start and end of the wall by ref;
                // they are copied to the element unchanged.
                GeometryUtil.GetWallFourVertexLevel(wall, ref startPtBottomElev, ref startPtTopElev, ref endPtBottomElev, ref endPtTopElev);
                var gbuildElemWall = new GWallElement();
                gbuildElemWall.Description = wallType.Name;
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 200.4 mm
                // becomes 200.
                gbuildElemWall.Thickness = Convert.ToInt32(wall.Width * MathUtil.FT2MM);
                
                gbuildElemWall.StartPtTopElev = startPtTopElev; ;
                gbuildElemWall.StartPtBottomElev = startPtBottomElev; ;
                gbuildElemWall.EndPtTopElev = endPtTopElev;
                gbuildElemWall.EndPtBottomElev = endPtBottomElev;


                gbuildElemWall.AseismaticLevel = "-1";
                // This grade id is kept unless the floor has a settings node for this category, in
                // which case its Sfrc value is mapped through ConcGradeDict.
                gbuildElemWall.GARTADORConcGradeID = "5";
                ElementSetNode eSetNode = FloorModel.Current().GetFloorSettingInfo("剪力墙", floor.RevitId);
                if (eSetNode != null)
                {
                    var sfrc = eSetNode.GetProperty("Sfrc").ToString();
                    gbuildElemWall.GARTADORConcGradeID = ProjectSetting.ConcGradeDict[sfrc].ToString();
                }

                var horizonAtt = MultiVersionFunctions.GetElementParameter(elem, "水平分布筋");
                var vertAtt = MultiVersionFunctions.GetElementParameter(elem, "竖直分布筋");
                var rowAtt = MultiVersionFunctions.GetElementParameter(elem, "分布筋排数");
                var tieAtt = MultiVersionFunctions.GetElementParameter(elem, "拉筋");

                // The row prefix defaults to "(2)"; a row-count parameter of "3" gives "(3)". It
                // is used only for single-value bar texts, not comma-separated ones.
                var rowText = "(2)";
                if (rowAtt != null)
                {
                    var rowNum = rowAtt.AsString();
                    if (!string.IsNullOrEmpty(rowNum))
                    {
                        rowText = "(" + rowNum + ")";
                    }
                }
                if (horizonAtt != null)
                {
                    var hoData = horizonAtt.AsString();
                    // The text is cleared only when the parameter exists, so an empty value yields
                    // an empty string. A missing parameter leaves the property untouched.
                    gbuildElemWall.HoriDistributionBar = "";
                    if (!string.IsNullOrEmpty(hoData))
                    {
                        // Comma-separated entries each get "(1)" and are joined with "+":
                        // "A8@200,A10@200" becomes "(1)A8@200+(1)A10@200", and the row prefix is
                        // ignored.
                        if (hoData.Contains(","))
                        {
                            var hoArry = hoData.Split(',');
                            for (int i = 0; i < hoArry.Length; i++)
                            {
                                gbuildElemWall.HoriDistributionBar += "(1)" + hoArry[i];
                                if (i != hoArry.Length - 1)
                                {
                                    gbuildElemWall.HoriDistributionBar += "+";
                                }
                            }
                        }
                        else
                        {
                            gbuildElemWall.HoriDistributionBar = rowText + hoData;
                        }
                    }
                }
                if (vertAtt != null)
                {
                    var veData = vertAtt.AsString();
                    gbuildElemWall.VertDistributionBar = "";
                    if (!string.IsNullOrEmpty(veData))
                    {
                        // Same rule as the horizontal bars: a comma list gets "(1)" on each entry
                        // joined by "+", and a single value gets the row prefix.
                        if (veData.Contains(","))
                        {
                            var veArry = veData.Split(',');
                            for (int i = 0; i < veArry.Length; i++)
                            {
                                gbuildElemWall.VertDistributionBar += "(1)" + veArry[i];
                                if (i != veArry.Length - 1)
                                {
                                    gbuildElemWall.VertDistributionBar += "+";
                                }
                            }
                        }
                        else
                        {
                            gbuildElemWall.VertDistributionBar = rowText + veData;
                        }
                    }
                }
                if (tieAtt != null)
                {
                    var tieData = tieAtt.AsString();
                    gbuildElemWall.TieBar = "";
                    if (!string.IsNullOrEmpty(tieData))
                    {
                        gbuildElemWall.TieBar = tieData;
                        // A spacing after '@' that has no '*' is doubled: "A6@600" splits into
                        // "A6" and "600" and becomes "A6@600*600". Text with no '@', or already
                        // holding '*', is kept as entered.
                        var tArry = tieData.Split('@');
                        if (tArry.Length > 1)
                        {
                            var tFollow = tArry[1].Split('*');
                            if (tFollow.Length == 1)
                            {
                                gbuildElemWall.TieBar = tArry[0] + "@" + tFollow[0] + "*" + tFollow[0];
                            }
                        }
                    }
                }

                // The floor id is set last, only for walls whose floor passed the export check
                // above.
                gbuildElemWall.FloorID = floorId;
                return gbuildElemWall;
            }

            return null;
        }
    }
}
