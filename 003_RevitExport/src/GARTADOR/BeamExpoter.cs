/*
 * Turns one attached BeamUnit into a GBeamElement with per-span data, plus a draw object that
 * holds its plan line or arc. Attach must run before Export, because GLDType, CreateElement and
 * CreateEdo all read beamUnit. The base Export calls CreateElement before CreateEdo, and that
 * order matters. CreateElement, through GetSpanInfo, fills dicCode2Offset, codes and the running
 * spanPara, and CreateEdo then writes dicCode2Offset into AxisOffset. No member resets these
 * fields, so they gather values across every export this instance does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenbeZa.GModel.Structure;
using Autodesk.Revit.DB;
using ZenbeZa.GModel;
using Revit2GFCModel;
using Revit2GFCModel.Floor;
using Revit2GFCModel.ExportGFC;
using GFloor = ZenbeZa.GModel.GFloor;
using ProjectSetting = R2GCommon.Global;
using ZenbeZa.GModel.Geometry;
using RevitGeometryUtil;
using ZenbeZa.Geometry;
using ZenbeZa.Shape;

namespace RevitExport.GARTADOR
{
    class BeamExpoter : EntityExporter
    {
        //梁间跨距参数
        private double spanPara = 0;
        //梁单元
        private BeamUnit beamUnit;

        /// <summary>
        /// ExportEx counts exports under this label in its finally block; reading it before Attach
        /// throws, because beamUnit is still null. Each listed BeamType has its own label, and any
        /// other value falls back to the generic beam label.
        /// </summary>
        public override string GLDType
        {
            get
            {
                switch (beamUnit.BeamType)
                {
                    case BeamType.RoofBeam:
                        return "地框梁";
                    case BeamType.WellBeam:
                        return "井字梁";
                    case BeamType.Frame:
                        return "框梁";
                    case BeamType.FrameSupportBeam:
                        return "框支梁";
                    case BeamType.General:
                        return "普通梁";
                    case BeamType.RoofFrame:
                        return "屋框梁";
                    case BeamType.Cantilever:
                        return "悬梁";
                    default:
                        return "梁";
                }
            }
        }

        /// <summary>
        /// 每跨对应的描述
        /// </summary>
        IList<int> codes = new List<int>();
        
        /// <summary>
        /// Maps span code to lateral offset in millimetres from GetOffset; Dictionary.Add throws on
        /// a repeated code, so each code can appear only once per exporter instance.
        /// </summary>
        private Dictionary<int, double> dicCode2Offset=new Dictionary<int,double>();

         public BeamExpoter(ModelExporter exporter)
            : base(exporter)
        {
        }

        protected override List<GElementDrawObject> CreateEdo(Autodesk.Revit.DB.Element element)
        {
            List<GElementDrawObject> EDOList = new List<GElementDrawObject>();
            int floorId = -1;
            // The h parameter is read as feet and scaled by 0.3048 to metres; if h is present but
            // unparsable, TryParse leaves 0 rather than the earlier value.
            string parah = ElementUtil.GetParaValueByName(element, "h",true);
            double floorHeight = 0;
            if (!string.IsNullOrEmpty(parah))
            {
                double.TryParse(parah, out floorHeight);
                //英尺转成米
                floorHeight *= 0.3048;
            }
            GBeamEdo beamEdo = null;
            //获取属于哪一层
            GFloor gfloor = GFloorManager.Instance().FindGFloor(GetElevation(element), true, GetBeamTopElev(element) - floorHeight, false, 0);
            // Only an exported floor gives an id. CreateElement makes the same FindGFloor call and
            // returns null when it finds none, and the base Export stops on a null element, so the
            // single null entry returned here is not written.
            if (gfloor != null && gfloor.ExportElement)
            {
                floorId = gfloor.Id;
            }
            if (floorId != -1)
            {
                beamEdo = new GBeamEdo(element.Id.IntegerValue);
                //夹板偏向的构造
                string strAxisOffset = "";
                int iIndex = 0;
                // Serialises dicCode2Offset as code,offset pairs joined by | with no trailing
                // separator, so {0:50, 1:125.5} gives 0,50|1,125.5; GetSpanInfo fills it during
                // CreateElement, which the base Export runs first.
                foreach (KeyValuePair<int, double> kvp in dicCode2Offset)
                {
                    if (iIndex == this.dicCode2Offset.Count - 1)
                        strAxisOffset += kvp.Key.ToString() + "," + kvp.Value.ToString();
                    else
                        strAxisOffset += kvp.Key.ToString() + "," + kvp.Value.ToString() + "|";
                    iIndex++;
                }
                beamEdo.AxisOffset = strAxisOffset;

                double beamWidth = 100;
                // Width stays 100 mm only when b is missing; an unparsable b gives 0.
                string strBeamWidth = ElementUtil.GetParaValueByName(element, "b",true);
                if (!string.IsNullOrEmpty(strBeamWidth))
                {
                    double.TryParse(strBeamWidth, out beamWidth);
                    //英尺转成毫米
                    beamWidth *= MathUtil.FT2MM;
                }
                // Half the width, after Convert.ToInt32 rounds it and integer division halves it:
                // 250.6 mm becomes 251 and then 125.
                beamEdo.AxisOffset_JZBZ = Convert.ToInt32(beamWidth) / 2;

                // Elements not placed by a curve yield no draw object, but only after AxisOffset
                // has already been built.
                if (element.Location.GetType() != typeof(LocationCurve))
                    return null;
                 // An arc keeps its own end points and radius, scaled to millimetres in plan; Z is
                 // dropped.
                 if ((element.Location as LocationCurve).Curve is Arc)
                {
                    Arc arc = (element.Location as LocationCurve).Curve as Arc;
                    XYZ start = arc.GetEndPoint(0);
                    XYZ end = arc.GetEndPoint(1);
                    GArcShape arcShape = new GArcShape();
                    GArc2D arc2d = new GArc2D();
                    arc2d.StarPoint = new Point2D(start.X * MathUtil.FT2MM, start.Y * MathUtil.FT2MM);
                    arc2d.EndPoint = new Point2D(end.X * MathUtil.FT2MM, end.Y * MathUtil.FT2MM);
                    arc2d.Radius = arc.Radius * MathUtil.FT2MM;
                    arc2d.ArcType = GeometryUtil.GetArcType(arc);
                    arcShape.Location = arc2d;
                    beamEdo.Line = arcShape;
                }
                else
                {
                     // A straight beam is drawn from the unit's Left point to its Right point
                     // rather than along this element's curve, so one line covers the whole unit.
                     GLine2D line2d=new GLine2D(
                     new Point2D(beamUnit.Left.X * MathUtil.FT2MM, beamUnit.Left.Y * MathUtil.FT2MM),
                                            new Point2D(beamUnit.Right.X * MathUtil.FT2MM, beamUnit.Right.Y * MathUtil.FT2MM));
                     GLineShape lineshape = new GLineShape();
                     lineshape.Location = line2d;
                     beamEdo.Line = lineshape;
                }
                beamEdo.FloorID = floorId;
            }

            EDOList.Add(beamEdo);
            return EDOList;
        }

        protected override GElement CreateElement(Autodesk.Revit.DB.Element element)
        {
            double floorHeight = 0;
            string parah = ElementUtil.GetParaValueByName(element, "h",true);
            if (!string.IsNullOrEmpty(parah))
            {
                double.TryParse(parah, out floorHeight);
                //英尺转成米
                floorHeight *= 0.3048;
            }

            int floorID = -1;
            GFloor gfloor = GFloorManager.Instance().FindGFloor(GetElevation(element), true, GetBeamTopElev(element) - floorHeight, false, 0);
            if (gfloor != null && gfloor.ExportElement)
            {
                floorID = gfloor.Id;
            }
            GBeamElement beamElem = null;
            if (floorID != -1)
            {
                // Non-curve elements are skipped here as well, matching CreateEdo.
                if (element.Location.GetType() != typeof(LocationCurve))
                    return null;
                beamElem = new GBeamElement();
                beamElem.GARTADORType = beamUnit.BeamType;
                // Fixed defaults; the concrete grade is replaced below when a floor setting is
                // found.
                beamElem.AseismaticLevel = "1";
                beamElem.GARTADORConcGradeID = "5";
                ElementSetNode fsNode = null;
                // Frame, RoofFrame and FrameSupportBeam read the frame-beam floor setting, while
                // General and WellBeam read the non-frame one; all other types keep grade id 5.
                if (beamElem.GARTADORType == BeamType.Frame || beamElem.GARTADORType == BeamType.RoofFrame || beamElem.GARTADORType == BeamType.FrameSupportBeam)
                {
                    fsNode = FloorModel.Current().GetFloorSettingInfo("框架梁", gfloor.RevitId);
                }
                else if (beamElem.GARTADORType == BeamType.General || beamElem.GARTADORType == BeamType.WellBeam)
                {
                    fsNode = FloorModel.Current().GetFloorSettingInfo("非框架梁", gfloor.RevitId);
                }
                //如果项目轴网信息不为空 则取混凝土强度信息
                if (fsNode != null)
                {
                    string sfrc = fsNode.GetProperty("Sfrc").ToString();
                    // The Sfrc text from the floor setting is mapped through ConcGradeDict to a
                    // grade id.
                    beamElem.GARTADORConcGradeID = ProjectSetting.ConcGradeDict[sfrc].ToString();
                }
                beamElem.ElementTypeID = 15;
                beamElem.Description = ElementUtil.GetParaValueByName(element, "梁名",true);
                // Falls back to the Revit element name when the beam name parameter is empty.
                if (string.IsNullOrEmpty(beamElem.Description))
                {
                    beamElem.Description = element.Name;
                }
                // Section sizes come from this element's b and h converted to millimetres, with
                // 100 when a parameter is missing.
                double beamWidth = 100;
                string strBeamWidth = ElementUtil.GetParaValueByName(element, "b",true);
                if (!string.IsNullOrEmpty(strBeamWidth))
                {
                    double.TryParse(strBeamWidth, out beamWidth);
                    //英尺转成毫米
                    beamWidth *= MathUtil.FT2MM;
                }
                beamElem.SectionWidth_JZBZ = Convert.ToInt32(beamWidth);
                
                double beamHeight = 100;
                string strBeamHeight = ElementUtil.GetParaValueByName(element, "h",true);
                if (!string.IsNullOrEmpty(strBeamHeight))
                {
                    double.TryParse(strBeamHeight, out beamHeight);
                    //英尺转成毫米
                    beamHeight *= MathUtil.FT2MM;
                }
                beamElem.SectionHeight_JZBZ = Convert.ToInt32(beamHeight);

                // End top elevations are the unit's end-point Z values, converted from feet to
                // metres and rounded to 0.01.
                beamElem.StartPtTopElev = Math.Round(beamUnit.Left.Z * 0.3048, 2);
                beamElem.EndPtTopElev = Math.Round(beamUnit.Right.Z * 0.3048, 2);
                //处理梁配筋信息
                BeamRebarObtain.ObtainFocusInfo(beamUnit, ref  beamElem); 
                beamElem.FloorID = floorID;
                
                // Spans are built after ObtainFocusInfo has received beamElem by reference, since
                // each span gets beamElem's top and bottom through-bar values; each GetSpanInfo
                // call also appends to codes, spanPara and dicCode2Offset.
                IList<SpanInfo> spans = beamUnit.ObtainSpanInfo();
                beamElem.BeamSpans = new GPropertySet();
                foreach (SpanInfo si in spans)
                {
                    beamElem.BeamSpans.Add(GetSpanInfo(si,beamElem.TopThroughBar,beamElem.BottomThroughBar));
                }
                // SpanCount is one less than the number of spans added, so three SpanInfo entries
                // give a description ending in (2).
                beamElem.SpanCount = beamElem.BeamSpans.Count - 1;
                beamElem.Description += "(" + beamElem.SpanCount.ToString() + ")";
            }

            return beamElem;
        }

        /// <summary>
        /// Builds one BeamSpan from a SpanInfo: support type and widths, cumulative station,
        /// section size, lateral offset, support-end top elevations and span rebar, taking section
        /// data from the first beam in SetBeams.
        /// </summary>
        public BeamSpan GetSpanInfo(SpanInfo info,string strTopThroughBar,string strBottomThroughBar)
        {
            BeamSpan span = new BeamSpan();
            // No support at either end gives SptType -1; a support at either end gives 25.
            if (info.Left == null && info.Right == null)
            {
                span.SptType = -1;
            }
            else
            {
                span.SptType = 25;
            }


            if (info.Left != null)
            {                
                // Support widths are converted from feet to millimetres and rounded to 0.01.
                span.SptLeft = Math.Round(info.Left.Width * MathUtil.FT2MM,2);
            }

            if (info.Right != null)
            {
                span.SptRight = Math.Round(info.Right.Width * MathUtil.FT2MM, 2);
            }

            codes.Add(info.Code);
            span.ID = info.Code;
            spanPara +=0;
            span.SptParam = spanPara;
            // A span with no beams returns here with only its type, supports, ID and the station
            // reached so far.
            if (info.SetBeams.Count < 1)
                return span;
            Autodesk.Revit.DB.Element beam = info.SetBeams.ElementAt(0);

            Curve curve = (beam.Location as LocationCurve).Curve;
            // Station accumulates: beams 6000 mm and 4500 mm long give SptParam 6000 for the first
            // span and 10500 for the second.
            spanPara += Math.Round(curve.Length * MathUtil.FT2MM,2);
            span.SptParam = spanPara;
            double beamHeight = 100;
            string strBeamHeight = ElementUtil.GetParaValueByName(beam, "h",true);
            if (!string.IsNullOrEmpty(strBeamHeight))
            {
                double.TryParse(strBeamHeight, out beamHeight);
                //英尺转成毫米
                beamHeight *= MathUtil.FT2MM;
            }
            span.SectionHeight = Convert.ToInt32(beamHeight);
            double beamWidth = 100;
            double offset = 0;
            string strBeamWidth = ElementUtil.GetParaValueByName(beam, "b",true);
            if (!string.IsNullOrEmpty(strBeamWidth))
            {
                double.TryParse(strBeamWidth, out beamWidth);
                //英尺转成毫米
                beamWidth *= MathUtil.FT2MM;
            }
            span.SectionWidth = Convert.ToInt32(beamWidth);
            // The offset is stored in dicCode2Offset under the span ID, for CreateEdo's
            // AxisOffset.
            offset = GetOffset(beam);
            dicCode2Offset.Add(span.ID, offset);
            if (info.Left != null)
            {
                // Support-end elevations add the support position Z in metres to the beam's
                // vertical offset in metres from GetBeamTopElev.
                span.StartPtTopElev = Math.Round(info.Left.Position.Z*0.3048,2) + GetBeamTopElev(beam);
            }
            if (info.Right != null)
            {
                span.EndPtTopElev = Math.Round(info.Right.Position.Z*0.3048,2) + GetBeamTopElev(beam);
            }
            //处理配筋信息
            BeamRebarObtain.ObtainSpanRebarInfo(beam,strTopThroughBar,strBottomThroughBar, ref span);
            return span;
        }

        /// <summary>
        /// Sets the unit that every later call works on; a second Attach switches units but keeps
        /// the accumulated span state.
        /// </summary>
        public void Attach(BeamUnit unit)
        {
            beamUnit = unit;
        }

        /// <summary>
        /// Lateral offset in millimetres from the Y offset value and Y justification: justification
        /// 0 uses the offset alone, 3 adds the full width b, and any other value adds half of b.
        /// </summary>
        protected double GetOffset(Autodesk.Revit.DB.Element element)
        {
            double offset = 0.0;
            string cur = ElementUtil.GetParaValueByBuiltInPara(element,BuiltInParameter.Y_OFFSET_VALUE,true);
            double offY = 0;
            double.TryParse(cur, out offY);
            string offDir = ElementUtil.GetParaValueByBuiltInPara(element,BuiltInParameter.Y_JUSTIFICATION,true);
            // With no justification value there is no offset.
            if (string.IsNullOrEmpty(offDir))
            {
                return 0.0;
            }

            string strWidth = ElementUtil.GetParaValueByName(element, "b",true);
            double width = 0;
            double.TryParse(strWidth, out width);

            if (string.Compare(offDir, "0") == 0)
            {
                offset = offY;
            }
            else if (string.Compare(offDir, "3") == 0)
            {
                offset = width + offY;
            }
            else
            {
                offset = width / 2 + offY;
            }
            //左右偏量 为正不可大于夹板宽 为负不可小于零
            offset = Math.Round(offset * MathUtil.FT2MM, 2);
            // For example, justification 3 with b 0.8 and offset 0.2 gives 1.0 ft, which is cut
            // back to b's millimetre value; a negative sum becomes 0.
            if (offset < 0)
               offset = 0;
            if (offset > Math.Round(width * MathUtil.FT2MM, 2) )
               offset = Math.Round(width * MathUtil.FT2MM, 2);
            return offset;
        }

        /// <summary>
        /// 获取梁顶标高
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected double GetBeamTopElev(Autodesk.Revit.DB.Element element)
        {
            double offset = 0.0;
            // Same rule as GetOffset, but on the Z offset and Z justification with height h,
            // returned in metres and not clamped: justification 3, h 2 ft and offset 0.5 ft give
            // 2.5 ft, which is 0.762 m, rounded to 0.76.
            string cur = ElementUtil.GetParaValueByBuiltInPara(element, BuiltInParameter.Z_OFFSET_VALUE,true);
            double offY = 0;
            double.TryParse(cur, out offY);
            string offDir = ElementUtil.GetParaValueByBuiltInPara(element, BuiltInParameter.Z_JUSTIFICATION,true);
            if (string.IsNullOrEmpty(offDir))
            {
                // Returns 0 when the justification is empty, even if a Z offset is set.
                return 0.0;
            }

            string strHeight = ElementUtil.GetParaValueByName(element, "h",true);
            double height = 0;
            double.TryParse(strHeight, out height);

            if (string.Compare(offDir, "0") == 0)
            {
                offset = offY;
            }
            else if (string.Compare(offDir, "3") == 0)
            {
                offset = height + offY;
            }
            else
            {
                offset = height / 2 + offY;
            }
            offset = Math.Round(offset*0.3048,2);
            return offset;
        }
    }
}
