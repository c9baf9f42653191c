/*
 * Turns a Revit opening hosted in a wall into two export objects: a draw object carrying its plan
 * centre line as a line or arc shape, and an element carrying width, height and height above
 * floor. CreateEdo and CreateElement both get the centre line from getLocalCurve. That method
 * derives the line from two parallel, equal-height edges of the opening's solid and caches it in
 * m_LocalCurve, so whichever of the two runs second reuses the first result. Initialize must clear
 * that cache between openings, or the next opening would get the previous one's curve. Both paths
 * find the storey from the host wall's elevation through GFloorManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ZenbeZa.Shape;
using RevitGeometryUtil;
using Revit2GFCControls;
using Revit2GFCCore;
namespace RevitExport.GARTADOR
{
    public class WallOpeningExporter : EntityExporter
    {
        /// <summary>
        /// Cached plan curve of the opening. getLocalCurve returns it as-is once set, so CreateEdo
        /// and CreateElement share one computed curve; Initialize clears it before each opening.
        /// </summary>
        public Curve m_LocalCurve;
        public WallOpeningExporter(ModelExporter exporter) : base(exporter)
        {
        }

        public override void Initialize()
        {
            // 每个洞口导出前清空上一个洞口的中线
            m_LocalCurve = null;
        }

        public override string GLDType
        {
            get { return "墙洞"; }
        }

        /// <summary>
        /// Returns a one-item list, or null when the element is not an Opening or its host is not a
        /// Wall. Unlike CreateElement, a missing or non-exported storey does not stop it: the draw
        /// object is still built, with FloorID -1.
        /// </summary>
        protected override List<ZenbeZa.GModel.GElementDrawObject> CreateEdo(Element elem)
        {


            var edoLists = new List<ZenbeZa.GModel.GElementDrawObject>();


            var opening = elem as Opening;
            if (opening != null)
            {
                var wall = opening.Host as Wall;
                if (wall == null)
                {
                    return null;
                }
                // Same storey lookup and arguments as in CreateElement, so both objects resolve to
                // the same floor.
                var gFloor = GFloorManager.Instance().FindGFloor(GetElevation(wall), false, 0d, false, 0.5);
                var floorId = -1;
                if (gFloor != null && gFloor.ExportElement)
                {
                    floorId = gFloor.Id;
                }
                var edo = new ZenbeZa.GModel.Structure.GWallOpeningEdo(elem.Id.IntegerValue);

              // getLocalCurve throws when it finds no centre line, so the curve is not null here.
              m_LocalCurve =  getLocalCurve(opening);
                     

                GCurveShape shape = null;
                // Only X and Y are kept, each scaled by MathUtil.FT2MM, and Z is dropped, so the
                // shape is the plan projection of the centre line.
                XYZ startPoint = m_LocalCurve.GetEndPoint(0);
                XYZ endPoint = m_LocalCurve.GetEndPoint(1);
                if (m_LocalCurve is Line)
                {
                    shape = new GLineShape();
                    var line2D = new ZenbeZa.GModel.Geometry.GLine2D();
                    line2D.StarPoint = new ZenbeZa.GModel.Geometry.Point2D(startPoint.X * MathUtil.FT2MM, startPoint.Y * MathUtil.FT2MM);
                    line2D.EndPoint = new ZenbeZa.GModel.Geometry.Point2D(endPoint.X * MathUtil.FT2MM, endPoint.Y * MathUtil.FT2MM);
                    shape.SetCurve(line2D);
                }
                else if (m_LocalCurve is Arc)
                {
                    var arc = m_LocalCurve as Arc;
                    // Rebuilt through start, end and its mid point so the radius and arc type
                    // describe the shortened mid-line span, not the full edge arc.
                    var tempArc = Arc.Create(startPoint,endPoint,arc.Evaluate(0.5, true));
                    shape = new GArcShape();
                    var arc2D = new ZenbeZa.Geometry.GArc2D();
                    arc2D.StarPoint = new ZenbeZa.GModel.Geometry.Point2D(startPoint.X * MathUtil.FT2MM, startPoint.Y * MathUtil.FT2MM);
                    arc2D.EndPoint = new ZenbeZa.GModel.Geometry.Point2D(endPoint.X * MathUtil.FT2MM, endPoint.Y * MathUtil.FT2MM);
                    arc2D.Radius = tempArc.Radius * MathUtil.FT2MM;
                    arc2D.ArcType = GeometryUtil.GetArcType(tempArc);
                    shape.SetCurve(arc2D);
                }
                // Null only if m_LocalCurve holds a curve that is neither a Line nor an Arc;
                // getLocalCurve itself only builds those two types.
                if(shape == null)
                {
                    return null;
                }
                edo.Line = shape;
                edo.FloorID = floorId;
                edoLists.Add(edo);
                return edoLists;

            }

            return null;
        }

        /// <summary>
        /// Returns the cached curve when one is set, and null when the host is not a Wall.
        /// Otherwise it searches the opening's geometry for two edges parallel to the wall's
        /// location curve, averages them into a centre line, stores it in m_LocalCurve and returns
        /// it.
        /// </summary>
        Curve getLocalCurve(Opening oOpening)
        {
            if (m_LocalCurve != null)
                return m_LocalCurve;

            Wall oWall = oOpening.Host as Wall;
            if (oWall == null)
            {
                return null;
            }
            // Reference direction for the parallel test on each edge below.
            var wallCurve = (oWall.Location as LocationCurve).Curve;
            var solids = GeometryUtil.GetElemSolids(new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Medium,
                IncludeNonVisibleObjects = true
            }, oOpening).ToList();

            if (solids.Count > 0)
            {

                // Only the first solid returned is searched; any further solids are ignored.
                FaceArray faceArray = solids[0].Faces;
                Curve hotCurveA = null;
                Curve hotCurveB = null;
                //循环实体的每个表面。
                for (int i = 0; i < faceArray.Size; i++)
                {
                    Face face = faceArray[i];

                    EdgeArrayArray edgeArrayArray = face.EdgeLoops;
                    // Only the first edge loop of each face is scanned.
                    EdgeArray edgeArray = edgeArrayArray[0];
                    for (int j = 0; j < edgeArray.Size; j++)
                    {
                        var curveTemp = edgeArray[j].AsCurve();
                        if ( GeometryUtil.IsParallel(curveTemp, wallCurve))
                        {
                            if (hotCurveB == null)
                            {
                                // The first parallel edge found becomes B and ends the scan of
                                // that face, so A can only come from a later face.
                                hotCurveB = curveTemp;
                                break;
                            }
                           else if(!hotCurveB.GetEndPoint(0).IsAlmostEqualTo(curveTemp.GetEndPoint(0)) && (MathUtil.IsAlmostEqual(curveTemp.GetEndPoint(0).Z, hotCurveB.GetEndPoint(0).Z, 1E-5)))
                            {
                                // A later parallel edge qualifies as A only if its start point
                                // differs from B's and its start Z equals B's within 1e-5. A
                                // parallel edge that fails this test does not end the face scan.
                                hotCurveA = curveTemp;
                                break;
                            }

                        }
                       

                    }
                    // Needs both edges. If no face supplies a second edge, the cached curve stays
                    // null and getLocalCurve throws after the search.
                    if(hotCurveA != null && hotCurveB != null)
                    {
                        // End points are paired crosswise: A's start with B's end, and A's end
                        // with B's start. For example, A from (0,0,z) to (3,0,z) and B from
                        // (3,0.2,z) to (0,0.2,z) give a start of (0,0.1,z) and an end of
                        // (3,0.1,z), the line midway between the two edges.
                        var startTopPoint = hotCurveA.GetEndPoint(0);
                        var startBottomPoint = hotCurveA.GetEndPoint(1);
                        var endBottomPoint = hotCurveB.GetEndPoint(1);
                        var endTopPoint = hotCurveB.GetEndPoint(0);
                        var realStartPoint = (startTopPoint + endBottomPoint) / 2;
                        var realEndPoint = (startBottomPoint + endTopPoint) / 2;
                        if(wallCurve is Line)
                        {
                            m_LocalCurve =  Line.CreateBound(realStartPoint, realEndPoint);
                            break;
                        }
                        else if(wallCurve is Arc)
                        {
                            // The third point is the average of the two edges' midpoints at
                            // normalized parameter 0.5, so the arc bends midway between them.
                            m_LocalCurve = Arc.Create(realStartPoint, realEndPoint, (hotCurveA.Evaluate(0.5, true) + hotCurveB.Evaluate(0.5, true)) / 2);
                            break;
                        }
                        // A wall curve that is neither a Line nor an Arc leaves the cache null, so
                        // the throw below is reached.
                        break;
                    }
                   

                }
            }
            // 未找到洞口中线时抛出，由ExportEx记为导出失败
            if (m_LocalCurve == null)
                throw new Exception("洞口未找到两条等高的平行边，无法获取洞口中线");
            return m_LocalCurve;
        }


     

        /// <summary>
        /// Returns null when the element is not an Opening, its host is not a Wall, or the storey
        /// is missing or not exported. The sizes start at 0 and keep that value when the parameters
        /// they need are absent.
        /// </summary>
        protected override ZenbeZa.GModel.GElement CreateElement(Element elem)
        {


            var opening = elem as Opening;
            var familyTypeInfo = RevitController.ElementType(elem);
            if (opening != null)
            {
                var wall = opening.Host as Wall;
                if (wall == null)
                {
                    return null;
                }

                var gFloor = GFloorManager.Instance().FindGFloor(GetElevation(wall), false, 0d, false, 0.5);
                if (gFloor == null || !gFloor.ExportElement)
                {
                    return null;
                }
              
       
                var wallOpeningElem = new ZenbeZa.GModel.Structure.GWallOpeningElement
                {
                    Description = familyTypeInfo.Name,
                    AseismaticLevel = "1",
                    GARTADORConcGradeID = "5",
                    OpeningWidth = 0,
                    OpeningHeight = 0,
                    AboveFloorHeight = 0,
                    FloorID = gFloor.Id
                };

                m_LocalCurve = getLocalCurve(opening);
                // Width is the length of the centre curve, so for an arc it is the arc length, not
                // the chord. Convert.ToInt32 rounds to the nearest integer with halves to even, so
                // 1200.5 gives 1200.
                wallOpeningElem.OpeningWidth = Convert.ToInt32(m_LocalCurve.Length * MathUtil.FT2MM);
                Parameter paramTop = null;
                Parameter paramBottom = null;
                // Window and door categories read absolute top and bottom heights from two named
                // parameters. Every other category reads two named offset parameters and measures
                // them against the host wall's levels.
                if (opening.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows || opening.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
                {
                    paramTop = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(elem, "顶高度");
                    paramBottom = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(elem, "底高度");
                    if (paramTop != null && paramBottom != null)
                    {
                        wallOpeningElem.OpeningHeight = Convert.ToInt32((paramTop.AsDouble()-paramBottom.AsDouble())*MathUtil.FT2MM);
                        // Opening height is top minus bottom, and above-floor height is the bottom
                        // (sill) height.
                        wallOpeningElem.AboveFloorHeight = Convert.ToInt32(paramBottom.AsDouble()*MathUtil.FT2MM);
                    }
                }
                else
                {
                    paramTop = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(elem, "顶部偏移");
                    paramBottom = GLDRevitAPI.MultiVersionFunctions.GetElementParameter(elem, "底部偏移");
                    double startHeigh = 0;
                    double endHeigh = 0;
                    double startUpperHeigh = 0;
                    double endUpperHeigh = 0;
                    // Fills four levels of the host wall by reference; only the first two are used
                    // below.
                    GeometryUtil.GetWallFourVertexLevel(wall, ref startHeigh, ref endHeigh, ref startUpperHeigh, ref endUpperHeigh);
                    // For example, levels 3.0 and 6.0 give a height of 3000. With a top offset of
                    // 500 and a bottom offset of 900 after FT2MM, the opening height is 3000 − 500
                    // − 900 = 1600. With a StructuralElevation of 3.0, the height above floor is
                    // (3.0 − 3.0) × 1000 + 900 = 900.
                    var height = endHeigh - startHeigh;
                    height *= 1000;
                    // If either offset parameter is missing, both heights stay 0.
                    if (paramTop != null && paramBottom != null)
                    {
                        // Math.Abs drops the sign, so each offset is subtracted from the wall
                        // height whichever direction it was entered in.
                        var topValue = Math.Abs(paramTop.AsDouble()) * MathUtil.FT2MM;
                        var bottomValue = Math.Abs(paramBottom.AsDouble()) * MathUtil.FT2MM;
                        wallOpeningElem.AboveFloorHeight = Convert.ToInt32((startHeigh - gFloor.StructuralElevation) * 1000+bottomValue);
                        wallOpeningElem.OpeningHeight = Convert.ToInt32(height - topValue - bottomValue);
                    }
                  
                }


                return wallOpeningElem;

            }

            return null;

        }
    }
}
