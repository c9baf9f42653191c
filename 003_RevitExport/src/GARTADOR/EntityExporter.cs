/*
 * Base for exporters that turn one Revit element into a GElement plus draw objects and write them
 * through the model exporter's writer. Export runs a fixed sequence: Initialize, CreateElement,
 * CreateEdo, reuse or write the element per floor, write each draw object tagged with the element
 * id, then FinalizeExport. Subclasses override these hooks. ExportEx wraps Export, turning
 * exceptions into report entries and counting each call under the subclass's GLDType in a static
 * table shared by all exporters. FloorElementMap and ElementCountMap on the model exporter carry
 * state from one element to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ZenbeZa.GModel;
using Revit2GFCCore;
using RevitGeometryUtil;
using ZenbeZa.GModel.Geometry;

namespace RevitExport.GARTADOR
{
    /// <summary>
    /// 实体导出器基类
    /// </summary>
    public abstract class EntityExporter
    {
        protected ModelExporter m_ModelExporter;

        public virtual string GLDType
        {
            get 
            {
                return string.Empty;
            }
        }
        
        public EntityExporter(ModelExporter exporter)
        {
            m_ModelExporter = exporter;
        }

        /// <summary>
        /// Returns 1 only when left is strictly lower than right, and otherwise -1, never 0; used
        /// as a sort comparison, it puts higher structural elevations first.
        /// </summary>
        private int FloorComparison(ZenbeZa.GModel.GFloor left, ZenbeZa.GModel.GFloor right)
        {
            int result = -1;
            if (left != null && right != null && left.StructuralElevation < right.StructuralElevation)
            {
                result = 1;
            }

            return result;
        }

        public virtual void Initialize()
        {
        }

        public virtual void FinalizeExport()
        {
        }

        /// <summary>
        /// The default null makes Export return without writing anything.
        /// </summary>
        protected virtual List<ZenbeZa.GModel.GElementDrawObject> CreateEdo(Autodesk.Revit.DB.Element element)
        {
            return null;
        }

        //element:revit构件，gfcElem:gfc构件
        protected virtual bool CompareElement(Autodesk.Revit.DB.Element elem, ZenbeZa.GModel.GElement gfcElem)
        {
            return false;
        }

        protected virtual ZenbeZa.GModel.GElement CreateElement(Autodesk.Revit.DB.Element element)
        {
            return null;
        }

        /// <summary>
        /// The writer's return value becomes the element id that the draw objects point to.
        /// </summary>
        protected virtual int ExportElement(ZenbeZa.GModel.GEntity entity)
        {
            return m_ModelExporter.Writer.WriteEntity(entity);
        }

        protected virtual int ExportEdo(ZenbeZa.GModel.GEntity entity)
        {
            return m_ModelExporter.Writer.WriteEntity(entity);
        }

        protected virtual int ExportShape(ZenbeZa.GModel.GEntity shape)
        {
            return m_ModelExporter.Writer.WriteEntity(shape);
        }

        public void ExportEx(Autodesk.Revit.DB.Element element)
        {
            string elementGLDType = m_ModelExporter.curData.GetGLDType(element);
            // This name is built before the try, so a failure here escapes ExportEx without a
            // report entry.
            string elementName = RevitController.Category(element).Name + @"\" + RevitController.Family(element).Name + @"\" + RevitController.ElementType(element).Name;
            try
            {
                Export(element);
            }
            catch (Exception e)
            {
                // Any exception from Export is recorded with the element id and message;
                // CanLocation is false for elements from linked documents.
                Revit2GFCControls.ExportReportUtil.AddResult(new ModelCheck.CheckResult()
                {
                    Content = "构件形体不符合转换要求",
                    GLDType = elementGLDType,
                    CanLocation = !element.Document.IsLinked,
                    Descript = "RevitID:" + element.Id + "(" + elementName + ")" + e.Message,
                    CurElement = element.Id.IntegerValue,
                });
            }
            finally
            {
                // Counts the attempt whether or not Export succeeded.
                if (gldTypeCountTable.ContainsKey(GLDType))
                {
                    gldTypeCountTable[GLDType] = gldTypeCountTable[GLDType] + 1;
                }
                else
                {
                    gldTypeCountTable[GLDType] = 1;
                }
            }
        }

        /// <summary>
        /// Static and public, so the counts are shared by every exporter instance; no member here
        /// resets it.
        /// </summary>
        public static Dictionary<string, int> gldTypeCountTable = new Dictionary<string, int>();

        public virtual void Export(Autodesk.Revit.DB.Element element)
        {
            Initialize();
            GElement elem = CreateElement(element);
            // OriginName keeps the description as it was before any numeric suffix is added below.
            if (elem != null)
                elem.OriginName = elem.Description;
            //creete element draw object list (including the property	value and shape definition)  
            List<GElementDrawObject> EDOList = CreateEdo(element);
            if (EDOList == null)
                return;
            if (elem == null)
                return;
            int writeElemID = -1;
            // A loose match through AlmostEqualsComparer selects this branch; Find then looks for
            // an Equals match whose id can be reused without writing again.
            if (m_ModelExporter.FloorElementMap.ContainsKey(elem.FloorID) && m_ModelExporter.FloorElementMap[elem.FloorID].Contains(elem, GElement.AlmostEqualsComparer))
            {
                GElement gmodelElem = m_ModelExporter.FloorElementMap[elem.FloorID].Find(e => e.Equals(elem));
                if (gmodelElem != null)
                {
                    writeElemID = gmodelElem.ElementID;
                }
                // A near match with no exact match is written as a new element with a numbered
                // description: the second KL1 on a floor becomes KL1_1 and the third KL1_2, as the
                // count under the original description rises.
                if (writeElemID == -1)
                {
                    string description = elem.Description;
                    int count = m_ModelExporter.ElementCountMap[elem.FloorID][description];
                    elem.Description = elem.Description + "_" + count;
                    writeElemID = ExportElement(elem);
                    m_ModelExporter.ElementCountMap[elem.FloorID][description] = m_ModelExporter.ElementCountMap[elem.FloorID][description] + 1;
                    m_ModelExporter.FloorElementMap[elem.FloorID].Add(elem);
                }
            }
            else
            {
                // The first element on a floor creates that floor's element list and count table.
                if (!m_ModelExporter.FloorElementMap.ContainsKey(elem.FloorID))
                {
                    m_ModelExporter.FloorElementMap.Add(elem.FloorID, new List<GElement>());
                }
                if (!m_ModelExporter.ElementCountMap.ContainsKey(elem.FloorID))
                {
                    m_ModelExporter.ElementCountMap.Add(elem.FloorID, new Dictionary<string, int>());
                }
                elem.ElementID = ExportElement(elem);
                writeElemID = elem.ElementID;
                m_ModelExporter.FloorElementMap[elem.FloorID].Add(elem);
                // Add throws if an element with the same description but no near match is already
                // on this floor, and ExportEx then reports it.
                m_ModelExporter.ElementCountMap[elem.FloorID].Add(elem.Description, 1);
            }

            // Every draw object points at the reused or newly written element id.
            foreach (GElementDrawObject gedo in EDOList)
            {
                gedo.EntID = writeElemID;
                ExportEdo(gedo);
            }

            FinalizeExport();
        }

        /// <summary>
        /// Returns metres, or double.MinValue for a null element.
        /// </summary>
        protected virtual double GetElevation(Autodesk.Revit.DB.Element element)
        {
            double elevation = double.MinValue;
            if (element == null)
                return elevation;
            if (element.Location == null)
            {
                // Without a location, and for location types other than point or curve, the
                // bounding box mid-height is used: Min.Z 9 ft and Max.Z 11 ft give 3.048 m.
                BoundingBoxXYZ box = element.get_BoundingBox(null);
                elevation = (box.Min.Z + box.Max.Z) / 2.0 * 0.3048;
            }
            else if (element.Location is LocationPoint)
            {
                elevation = MathUtil.FeetConvert2Meter((element.Location as LocationPoint).Point.Z);
            }
            else if (element.Location is LocationCurve)
            {
                Curve curve = (element.Location as LocationCurve).Curve;
              // For a curve the lower end point counts, so a beam sloping from 12 ft to 10 ft
              // reports its 10 ft end.
              elevation=MathUtil.FeetConvert2Meter(Math.Min(curve.GetEndPoint(0).Z, curve.GetEndPoint(1).Z));
            }
            else
            {
                BoundingBoxXYZ box = element.get_BoundingBox(null);
                elevation = (box.Min.Z + box.Max.Z) / 2.0 * 0.3048;
            }
            return elevation;
        }
    }
}
