/*
 * Drives the export of a Revit document through an IModelWriter. Export opens the writer, shows a
 * progress bar and reports every element that has no type mapping. It then initialises
 * GFloorManager from FloorModel and writes floors, project info, auxiliary axes, columns, beams,
 * walls and slabs in that order, closes the writer, and adds the per-type counts to the export
 * report. The order matters because ExportFloor stores each floor's writer id in gFloor.Id, and
 * later steps use that id as FloorID. The per-category exporters receive this instance, and
 * per-type counts are shared through the static EntityExporter.gldTypeCountTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenbeZa;
using ZenbeZa.GModel;
using ZenbeZa.GModel.Structure;
using ZenbeZa.GModel.Architecture;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Revit2GFCModel;
using Revit2GFCControls;
using ZenbeZa.Shape;
using ModelCheck;
using Revit2GFCModel.Floor;
using Revit2GFCModel.ExportGFC;
using GFloor = ZenbeZa.GModel.GFloor;
using R2GCommon;
using ProjectSetting = R2GCommon.Global;
using ZenbeZa.GridLine;
using Autodesk.Revit.UI;
using GLDRevitAPI.Trans;
using RevitGeometryUtil;


namespace RevitExport.GARTADOR
{
    /// <summary>
    /// 模型数据导出
    /// </summary>
    public class ModelExporter
    {
        /// <summary>
        /// The document comes from data.Document in the constructor; it is used for the grid
        /// collectors and for resolving wall insert ids.
        /// </summary>
        private Document m_RvtDoc;
        private string m_FileName;
        private string m_PuductName;
        private bool m_IsBinary = false;
        /// <summary>
        /// This is the source of every element list, selected by type key through
        /// FilterElementByGLDType.
        /// </summary>
        public RevitData curData;
        /// <summary>
        /// Every entity goes through WriteEntity, and the int it returns becomes the entity's id
        /// for later references.
        /// </summary>
        public IModelWriter Writer { get; set; }

        /// <summary>
        /// 楼层与相应几何构件列表的表[ gFloor_id, List<GElement> ]
        /// </summary>
        public Dictionary<int, List<ZenbeZa.GModel.GElement>> FloorElementMap = new Dictionary<int, List<ZenbeZa.GModel.GElement>>();

        /// <summary>
        /// 楼层与相应几何构件数量的表[ gFloor_id, Dictionary<GLDType, count> ]
        /// </summary>
        public Dictionary<int, Dictionary<string, int>> ElementCountMap = new Dictionary<int, Dictionary<string, int>>();

        /// <summary>
        /// The constructor only stores its arguments; nothing is opened or written until Export is
        /// called.
        /// </summary>
        public ModelExporter(RevitData data, IModelWriter writer, string fileName, string strPuductName, bool isBinary = false)
        {
            m_FileName = fileName;
            m_PuductName = strPuductName;
            m_IsBinary = isBinary;
            Writer = writer;
            m_RvtDoc = data.Document;

            curData = data;
        }

        /// <summary>
        /// Builds the single project-info entity. It uses stored project settings when present and
        /// otherwise falls back to the document title and global defaults, then adds
        /// protective-layer thicknesses taken from the first floor's settings.
        /// </summary>
        private void ExportProject()
        {
            GProjectInfo projInfo = new GProjectInfo();

            ProjectInfoStorager projInfoStorager = new ProjectInfoStorager(m_RvtDoc);
            IDictionary<string, string> dict = projInfoStorager.ReadData();

            // Stored values are used only when exactly five entries come back. A non-numeric entry
            // makes Convert throw, and the exception leaves Export after its finally block runs.
            if (dict != null && dict.Count == 5)
            {
                projInfo.Description = dict["ProjectName"];
                projInfo.EavesHeight = Convert.ToDouble(dict["EavesHeight"]);
                projInfo.StructureType = Convert.ToInt32(dict["StructureType"]);
                projInfo.AseismicGrade = Convert.ToInt32(dict["AseismicGrade"]);
                projInfo.ProtectedIntensity = Convert.ToInt32(dict["ProtectedIntensity"]);
            }
            else
            {
                projInfo.Description = System.IO.Path.GetFileNameWithoutExtension(m_RvtDoc.Title);
                projInfo.ProtectedIntensity = ProjectSetting.ProtectedIntensity;
                projInfo.EavesHeight = ProjectSetting.EavesHeight;
                projInfo.StructureType = ProjectSetting.StructureType;
                projInfo.AseismicGrade = ProjectSetting.AseismicGrade;
            }

            // This needs GFloorManager to be initialised and to have at least one floor; Export
            // calls init before this method.
            GFloor gFloor = GFloorManager.Instance().FirstGFloor;
            projInfo.StructuralElevation = gFloor.StructuralElevation;

            ElementSetNode colLayerSetNode = FloorModel.Current().GetFloorSettingInfo("柱", GFloorManager.Instance().GFloors[0].RevitId);
            var colLayeThickne = colLayerSetNode.GetProperty("ProLayerThickne").ToString();
            ElementSetNode beamLayerSetNode = FloorModel.Current().GetFloorSettingInfo("框架梁", GFloorManager.Instance().GFloors[0].RevitId);
            var beamLayeThickne = beamLayerSetNode.GetProperty("ProLayerThickne").ToString();
            ElementSetNode swallLayerSetNode = FloorModel.Current().GetFloorSettingInfo("墙梁", GFloorManager.Instance().GFloors[0].RevitId);
            var wallLayeThickne = swallLayerSetNode.GetProperty("ProLayerThickne").ToString();
            ElementSetNode floorLayerSetNode = FloorModel.Current().GetFloorSettingInfo("现浇板", GFloorManager.Instance().GFloors[0].RevitId);
            var floorLayeThickne = floorLayerSetNode.GetProperty("ProLayerThickne").ToString();
            ElementSetNode shearLayerSetNode = FloorModel.Current().GetFloorSettingInfo("剪力墙", GFloorManager.Instance().GFloors[0].RevitId);
            var shearLayeThickne = shearLayerSetNode.GetProperty("ProLayerThickne").ToString();

            // The result is code,value pairs joined by '|'. For example, thicknesses shear 25,
            // frame beam 20, wall beam 20, slab 15 and column 30 give
            // "0,25|15,20|17,20|19,15|25,30".
            projInfo.EntProtectiveThickness = string.Format("{0},{1}|{2},{3}|{4},{5}|{6},{7}|{8},{9}",
            0, shearLayeThickne, 15, beamLayeThickne, 17, wallLayeThickne, 19, floorLayeThickne, 25, colLayeThickne);

            Writer.WriteEntity(projInfo);
        }

        /// <summary>
        /// For each floor, reads the protective thickness and concrete grade ("Sfrc") of five
        /// categories, writes both as pair strings in the same layout as the project info, writes
        /// the floor, and keeps the returned id.
        /// </summary>
        private void ExportFloor()
        {
            foreach (var gFloor in GFloorManager.Instance().GFloors)
            {
                ElementSetNode colLayerSetNode = FloorModel.Current().GetFloorSettingInfo("柱", gFloor.RevitId);
                var colLayeThickne = colLayerSetNode.GetProperty("ProLayerThickne").ToString();
                var  sval = colLayerSetNode.GetProperty("Sfrc").ToString();
                // The ConcGradeDict indexer throws KeyNotFoundException when the setting string is
                // not a key, and that ends the whole export.
                int value =ProjectSetting.ConcGradeDict[sval];
                var colConcreteGrade = value.ToString();
                
                ElementSetNode beamLayerSetNode = FloorModel.Current().GetFloorSettingInfo("框架梁", gFloor.RevitId);
                var beamLayeThickne = beamLayerSetNode.GetProperty("ProLayerThickne").ToString();
                 sval = beamLayerSetNode.GetProperty("Sfrc").ToString();
                 value =ProjectSetting.ConcGradeDict[sval];
                var beamConcreteGrade = value.ToString();
                
                ElementSetNode swallLayerSetNode = FloorModel.Current().GetFloorSettingInfo("墙梁", gFloor.RevitId);
                var wallLayeThickne = swallLayerSetNode.GetProperty("ProLayerThickne").ToString();
                 sval = swallLayerSetNode.GetProperty("Sfrc").ToString();
                 value =ProjectSetting.ConcGradeDict[sval];
                var wallConcreteGrade = value.ToString();
                
                ElementSetNode floorLayerSetNode = FloorModel.Current().GetFloorSettingInfo("现浇板", gFloor.RevitId);
                var floorLayeThickne = floorLayerSetNode.GetProperty("ProLayerThickne").ToString();
                 sval = floorLayerSetNode.GetProperty("Sfrc").ToString();
                 value =ProjectSetting.ConcGradeDict[sval];
                var  floorConcreteGrade = value.ToString();
                
                ElementSetNode shearLayerSetNode = FloorModel.Current().GetFloorSettingInfo("剪力墙", gFloor.RevitId);
                var shearLayerThickne = shearLayerSetNode.GetProperty("ProLayerThickne").ToString();
                 sval = shearLayerSetNode.GetProperty("Sfrc").ToString();
                 value =ProjectSetting.ConcGradeDict[sval];
                var shearConcreteGrade = value.ToString();
                gFloor.ProtectiveThickness = string.Format("{0},{1}|{2},{3}|{4},{5}|{6},{7}|{8},{9}",
                            0,
                            shearLayerThickne, 15, beamLayeThickne, 17, wallLayeThickne, 19, floorLayeThickne, 25, colLayeThickne);

                gFloor.ConcreteGrade = string.Format("{0},{1}|{2},{3}|{4},{5}|{6},{7}|{8},{9}",
                            0,
                            shearConcreteGrade, 15, beamConcreteGrade, 17, wallConcreteGrade, 19, floorConcreteGrade, 25, colConcreteGrade);

                // The id must be stored before the axis, slab and other exporters run, because
                // they look up floors and copy gFloor.Id into FloorID.
                gFloor.Id = Writer.WriteEntity(gFloor);
            }
        }

        /// <summary>
        /// Exports every grid, including the segments of multi-segment grids, as auxiliary axes on
        /// the first storey. Any exception goes into the export report; the axes written before it
        /// stay and the export carries on.
        /// </summary>
        private void ExportAssistAxis()
        {
            try
            {
                FilteredElementCollector fec = new FilteredElementCollector(m_RvtDoc);
                fec.WherePasses(new ElementClassFilter(typeof(Grid)));
                IList<Element> ele = fec.ToElements();
                // The collector results are copied into a mutable list so that member grids of
                // multi-segment grids can be appended.
                List<Element> lsGrid = new List<Element>(ele);

                // Multi-segment grids are not Grid elements; their member grids are added to the
                // same list unless the grid filter has collected them already.
                fec = new FilteredElementCollector(m_RvtDoc);
                var eles = fec.OfClass(typeof(MultiSegmentGrid)).ToElements();
                foreach (Element obj in eles)
                {
                    if (obj is MultiSegmentGrid)
                    {
                        MultiSegmentGrid multiSegmentGrid = obj as MultiSegmentGrid;
                        var gridIds = multiSegmentGrid.GetGridIds();
                        foreach (ElementId gridId in gridIds)
                        {
                            var core = obj.Document.GetElement(gridId);
                            // Duplicates are detected by a linear search on element Id.
                            if (!lsGrid.Exists(e => e.Id == core.Id))
                                lsGrid.Add(core);
                        }
                    }
                }

                // 辅轴
                GAssistAxisElement axisEle = new GAssistAxisElement();
                // All axes hang off one parent entity on the first floor. If there are no floors,
                // FloorID keeps its default value.
                if (GFloorManager.Instance().FirstGFloor != null)
                    axisEle.FloorID = GFloorManager.Instance().FirstGFloor.Id;
                axisEle.Description = "辅轴";
                // The parent's writer id is copied into every axis draw object as EntID.
                int entId = Writer.WriteEntity(axisEle);

                // GUIDs count up from a fixed starting value, one per grid in list order.
                int guid = 10086;
                foreach (Element g in lsGrid)
                {
                    var grid = g as Grid;
                    Curve curve = grid.Curve;
                    GAssistAxisEdo edo = new GAssistAxisEdo();
                    if (GFloorManager.Instance().FirstGFloor != null)
                        edo.FloorID = GFloorManager.Instance().FirstGFloor.Id;
                    edo.EntID = entId;
                    edo.GUID = guid;
                    ++guid;


                    GCurveShape shape = null;
                    // This is an exact type match, and coordinates are converted from feet to
                    // millimetres with Z dropped. For example, an arc of radius 1 and length 4
                    // exceeds π·1, so it gets ArcType 3.
                    if (curve.GetType() == typeof(Arc))
                    {
                        Arc ac = curve as Arc;
                        shape = new GArcShape();

                        XYZ startPt = ac.GetEndPoint(0);
                        XYZ endPt = ac.GetEndPoint(1);
                        ZenbeZa.Geometry.GArc2D circle = new ZenbeZa.Geometry.GArc2D();
                        circle.StarPoint = new ZenbeZa.GModel.Geometry.Point2D(startPt.X * MathUtil.FT2MM, startPt.Y * MathUtil.FT2MM);
                        circle.Radius = ac.Radius * MathUtil.FT2MM;
                        // 根据弧长与半径判断大弧或小弧
                        if (ac.Length > Math.PI * ac.Radius)
                        {
                            circle.ArcType = 3;
                        }
                        else
                        {
                            circle.ArcType = 1;
                        }
                        circle.EndPoint = new ZenbeZa.GModel.Geometry.Point2D(endPt.X * MathUtil.FT2MM, endPt.Y * MathUtil.FT2MM);
                        shape.SetCurve(circle);
                    }
                    else if (curve.GetType() == typeof(Line))
                    {
                        shape = new GLineShape();
                        Line line = curve as Line;
                        XYZ startPt = line.GetEndPoint(0);
                        XYZ endPt = line.GetEndPoint(1);
                        ZenbeZa.GModel.Geometry.GLine2D l = new ZenbeZa.GModel.Geometry.GLine2D(new ZenbeZa.GModel.Geometry.Point2D(startPt.X * MathUtil.FT2MM, startPt.Y * MathUtil.FT2MM), new ZenbeZa.GModel.Geometry.Point2D(endPt.X * MathUtil.FT2MM, endPt.Y * MathUtil.FT2MM));
                        shape.SetCurve(l);
                    }
                    
                    // For a curve that is neither an Arc nor a Line, shape stays null, and the
                    // draw object is still written with the grid name.
                    edo.Shape = shape;
                    edo.Info = grid.Name;
                    Writer.WriteEntity(edo);
                }
            }
            catch (Exception e)
            {
                // 辅轴导出失败记入导出报告
                ExportReportUtil.AddResult(new CheckResult() { Content = "辅轴导出失败", GLDType = "辅轴", CanLocation = false, Descript = "辅轴导出失败：" + e.Message });
            }
        }

        /// <summary>
        /// Runs two passes. Elements mapped to 连梁 are each exported by a new ContinuousBeamExpoter.
        /// Then BeamManager groups beams into units, and each unit is attached and exported
        /// starting from its first span. The progress bar range is reset for each pass.
        /// </summary>
        private void ExportBeam()
        {
            ExportProgressBar bar = ExportProgressBar.instanceSingle();
            List<Element> ContinuousBeam = curData.FilterElementByGLDType(new string[] { "连梁" });
            bar.SetMin(0);
            bar.SetMax(ContinuousBeam.Count);
            int i = 0;
            foreach (Element elem in ContinuousBeam)
            {
                bar.UpdateProgressBar(++i, "正在导出连梁...");
                ContinuousBeamExpoter expoter = new ContinuousBeamExpoter(this);
                expoter.ExportEx(elem);
            }

            BeamManager manager = new BeamManager(curData);
            // Init must run before Units is read.
            manager.Init();
            bar.SetMin(0);
            bar.SetMax(manager.Units.Count);
            i = 0;
            foreach (BeamUnit unit in manager.Units)
            {
                bar.UpdateProgressBar(++i, "正在导出梁...");
                BeamExpoter expoter = new BeamExpoter(this);
                expoter.Attach(unit);
                expoter.ExportEx(unit.GetFirstSpan());
            }
        }

        /// <summary>
        /// One ColumnExporter is reused for all four column categories, in a fixed order.
        /// SearchBarSection runs once first, and Attach sets the category before each element.
        /// </summary>
        private void ExportColumn()
        {
            ExportProgressBar bar = ExportProgressBar.instanceSingle();
            ColumnExporter columnExpoter = new ColumnExporter(this);
            columnExpoter.SearchBarSection(curData.Document);

            var col = curData.FilterElementByGLDType(new string[] { "框架柱" });
            bar.SetMin(0);
            bar.SetMax(col.Count);
            int i = 0;
            foreach (Element elem in col)
            {
                bar.UpdateProgressBar(++i, "正在导出框架柱...");
                columnExpoter.Attach(GCType.eKJZ);
                columnExpoter.ExportEx(elem);
            }

            col = curData.FilterElementByGLDType(new string[] { "框支柱" });
            bar.SetMin(0);
            bar.SetMax(col.Count);
            i = 0;
            foreach (Element elem in col)
            {
                bar.UpdateProgressBar(++i, "正在导出框支柱...");
                columnExpoter.Attach(GCType.eKZZ);
                columnExpoter.ExportEx(elem);
            }

            col = curData.FilterElementByGLDType(new string[] { "暗柱" });
            bar.SetMin(0);
            bar.SetMax(col.Count);
            i = 0;
            foreach (Element elem in col)
            {
                bar.UpdateProgressBar(++i, "正在导出暗柱...");
                columnExpoter.Attach(GCType.eAZ);
                columnExpoter.ExportEx(elem);
            }

            col = curData.FilterElementByGLDType(new string[] { "端柱" });
            bar.SetMin(0);
            bar.SetMax(col.Count);
            i = 0;
            foreach (Element elem in col)
            {
                bar.UpdateProgressBar(++i, "正在导出端柱...");
                columnExpoter.Attach(GCType.eDZ);
                columnExpoter.ExportEx(elem);
            }
        }

        /// <summary>
        /// Exports shear walls and then the Opening inserts hosted by each wall, using one exporter
        /// of each kind for all walls.
        /// </summary>
        private void ExportWall()
        {
            ExportProgressBar bar = ExportProgressBar.instanceSingle();
            var wall = curData.FilterElementByGLDType(new string[] { "剪力墙" });
            bar.SetMin(0);
            bar.SetMax(wall.Count);
            var wallExpoter = new WallExporter(this);
            var wallopen = new WallOpeningExporter(this);
            int i = 0;
            foreach (Element element in wall)
            {
                // Elements that are not Wall are skipped without a progress update, so the bar can
                // stop short of its maximum.
                if (element is Wall)
                {
                    bar.UpdateProgressBar(++i, "正在导出剪力墙...");
                    wallExpoter.ExportEx(element);
                    //查找附加在墙体上的洞口
                    Wall wall1 = element as Wall;
                    // The arguments ask for rectangular openings and exclude shadows, embedded
                    // walls and shared embedded inserts.
                    List<ElementId> ids = wall1.FindInserts(true, false, false, false) as List<ElementId>;
                    if (ids.Count >= 1)
                    {
                        foreach (ElementId elementId in ids)
                        {
                            Element referenceElement = m_RvtDoc.GetElement(elementId);
                            if (referenceElement is Opening)
                            {
                                // The opening exporter is reused, so its local curve is cleared
                                // before each opening.
                                wallopen.m_LocalCurve = null;
                                wallopen.ExportEx(referenceElement);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports every element mapped to 现浇板 with one shared SlabExporter, updating the progress
        /// bar per slab.
        /// </summary>
        private void ExportSlab()
        {
            ExportProgressBar bar = ExportProgressBar.instanceSingle();
            var slabs = curData.FilterElementByGLDType(new string[] { "现浇板" });
            bar.SetMin(0);
            bar.SetMax(slabs.Count);
            SlabExporter expoter = new SlabExporter(this);
            int i = 0;
            foreach (Element e in slabs)
            {
                bar.UpdateProgressBar(++i, "正在导出现浇板...");
                expoter.ExportEx(e);
            }
        }

        public bool Export()
        {
                // Open is outside the try block, so if it throws, the finally block does not run;
                // the progress bar has not been shown at that point.
                Writer.Open(m_FileName, "", m_PuductName, m_IsBinary);
            try
            {
                ExportProgressBar bar = ExportProgressBar.instanceSingle();
                //以Revit主窗口为所有者显示进度条窗口
                RevitWindow owner = new RevitWindow(Autodesk.Windows.ComponentManager.ApplicationWindow);
                bar.Show(owner);

                // The static count table is cleared so that counts from an earlier export in the
                // same session do not carry over.
                EntityExporter.gldTypeCountTable.Clear();
                // The empty type key selects the elements that have no mapping. Each one is
                // reported and counted under 未映射构件, and elements from linked documents are marked
                // as not locatable.
                var errorElements = curData.FilterElementByGLDType(new string[] { "" });
                foreach (Element e in errorElements)
                {
                    ExportReportUtil.AddResult(new CheckResult() {
                        Content = "未映射构件",
                        GLDType = "未映射构件",
                        CanLocation = !e.Document.IsLinked,
                        Descript= "RevitID:" + e.Id + "(" + e.Name + ")由于未匹配正确的算量构件，导出失败",
                        CurElement = e.Id.IntegerValue });
                    
                    // The count starts at 1 for the first unmapped element and increments for each
                    // one after it.
                    if( EntityExporter.gldTypeCountTable.ContainsKey( "未映射构件" ) )
                    {
                        ++EntityExporter.gldTypeCountTable[ "未映射构件" ];
                    }
                    else
                    {
                        EntityExporter.gldTypeCountTable[ "未映射构件" ] = 1;
                    }
                }

                // Floors must be initialised before ExportFloor and every later step that calls
                // FirstGFloor, GFloors or FindGFloor.
                GFloorManager.Instance().init(FloorModel.Current().GFloors);
                ExportFloor();
                ExportProject();
                ExportAssistAxis(); // 辅助轴网
                ExportColumn();
                ExportBeam();
                ExportWall();
                ExportSlab();

                // The writer is closed before the counts are copied into the report, and this line
                // is reached only when every step completed.
                Writer.Close();

                foreach (KeyValuePair<string, int> kvp in EntityExporter.gldTypeCountTable)
                {
                    ExportReportUtil.AddGLDType(kvp.Key, kvp.Value);
                }
            }
            finally
            {
                // 导出出错时也关闭并释放进度条；出错时不关闭写入器，不写出不完整的文件
                ExportProgressBar.releaseSingle();
            }
            // Always returns true on completion; failures reach the caller as exceptions instead.
            return true;
        }
    }
}
