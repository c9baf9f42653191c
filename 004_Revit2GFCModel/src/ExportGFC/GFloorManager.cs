/*
 * Keeps the storeys to export (GFloor), the level records they are built from (RFloor), and a list
 * of element settings per storey keyed by the storey's Revit id. Read rebuilds all three from
 * document storage and builds level records from the document's levels when none are stored.
 * Default settings come from DefaultElementSet.json beside the assembly, and Save writes
 * everything back as JSON. A storey added with settings gets a clone of the static default list,
 * so that default must be set first. FindGFloor assigns an elevation to a storey, either against
 * sorted elevations or by a height factor.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using ZenbeZa.GModel;
using R2GCommon;
using System.Web.Script;
using System.Web.Script.Serialization;
using RevitGeometryUtil;
using System.Linq;
using System.IO;

namespace Revit2GFCModel.ExportGFC
{
    public class GFloorManager
    {
        
        /// <summary>
        /// Static, so one default list serves every instance; it is cloned before a storey gets it.
        /// </summary>
        private static List<ElementSetNode> m_DefaultElementSet;
        /// <summary>
        /// Set by setting edits other than reads, and cleared only by Save.
        /// </summary>
        private bool m_bNeedSave;
        List<RFloor> m_RFloors;
        /// <summary>
        /// Setting lists keyed by GFloor.RevitId.
        /// </summary>
        private Dictionary<int, List<ElementSetNode>> m_FloorSetInfo;

        public GFloorManager()
        {
            init();
        }

        #region 

        public GFloor FirstGFloor { get; set; }
        public List<GFloor> GFloors { get; private set; }
        public bool IsNeedSave { get { return m_bNeedSave; } }

        #endregion
        
        private void init()
        {
            m_FloorSetInfo = new Dictionary<int, List<ElementSetNode>>();
            GFloors = new List<GFloor>();
            m_RFloors = new List<RFloor>();
            FirstGFloor = null;
            m_bNeedSave = false;
        }

        /// <summary>
        /// A storey whose RevitId already has settings keeps them, and the storey is always
        /// appended, even when one with the same RevitId exists. When settings are requested and no
        /// default has been set, cloning the null list throws NullReferenceException.
        /// </summary>
        public void AddGFloor(GFloor oFloor, bool bCreatGFloorSetInfo = true)
        {
            if (bCreatGFloorSetInfo)
            {
                if (!m_FloorSetInfo.ContainsKey(oFloor.RevitId))
                {
                    m_FloorSetInfo.Add(oFloor.RevitId, createDefaltElementSetInfo());
                }
            }

            GFloors.Add(oFloor);
        }

        /// <summary>
        /// Every node in the storey's list must have an ElementName property, because its value is
        /// converted with ToString before comparing. Returns null when the storey has no settings
        /// or no node matches.
        /// </summary>
        public ElementSetNode GetElementSetNode(string setNodeName ,int floorRevitId)
        {
            List<ElementSetNode> floorSettingNodes = GetFloorSetInfo(floorRevitId);
            if (floorSettingNodes != null)
            {
                return floorSettingNodes.Find(e => e.GetProperty("ElementName").ToString() == setNodeName);
            }
            else
            {
                return null;
            }
        }
        #region ///


        /// <summary>
        /// 获取可修改组合楼层集合
        /// </summary>
        public List<RFloor> revitFloors
        {
            get
            {
                return m_RFloors;
            }
        }


        /// <summary>
        /// Copies only Id onto the stored storey with the same RevitId.
        /// </summary>
        public void UpdateGFloor(GFloor gFloor)
        {
            GFloor floor = GFloors.Find(f => f.RevitId == gFloor.RevitId);
            if (floor != null)
            {
                floor.Id = gFloor.Id;
            }
        }

        /// <summary>
        /// 创建默认构件设置组
        /// </summary>
        /// <returns></returns>
        private List<ElementSetNode> createDefaltElementSetInfo()
        {
            return CloneFloorSetting(m_DefaultElementSet);
        }

        /// <summary>
        /// 克隆构件类型设置
        /// </summary>
        /// <param name="oElementSetNodes"></param>
        /// <returns></returns>
        private List<ElementSetNode> CloneFloorSetting(List<ElementSetNode> oElementSetNodes)
        {
            List<ElementSetNode> oElementSetNodeClone = new List<ElementSetNode>();
            foreach (ElementSetNode oElementSetNode in oElementSetNodes)
            {
                oElementSetNodeClone.Add(oElementSetNode.Clone());
            }

            return oElementSetNodeClone;
        }

        /// <summary>
        /// Stores the list by reference; it is cloned each time a storey takes it.
        /// </summary>
        public static void InitDefaltElementSetInfo(List<ElementSetNode> esnList)
        {
            m_DefaultElementSet = esnList;
        }

        /// <summary>
        /// The storey's setting list stays in m_FloorSetInfo.
        /// </summary>
        public void DeleteGFloor(GFloor floor)
        {
            GFloor needDeleteFloor = GFloors.Find(f => f.RevitId == floor.RevitId);
            if (needDeleteFloor != null)
            {
                GFloors.Remove(needDeleteFloor);
            }
        }

        /// <summary>
        /// RevitId, Id and ExportElement of the stored storey are not changed.
        /// </summary>
        public void ModifyGFloor(GFloor floor)
        {
            GFloor needModifyFloor = GFloors.Find(f => f.RevitId == floor.RevitId);
            if (needModifyFloor != null)
            {
                needModifyFloor.BottomLevel = floor.BottomLevel;
                needModifyFloor.Description = floor.Description;
                needModifyFloor.Height = floor.Height;
                needModifyFloor.Order = floor.Order;
                needModifyFloor.StdFloorCount = floor.StdFloorCount;
                needModifyFloor.StructuralElevation = floor.StructuralElevation;
            }
        }

        /// <summary>
        /// FirstGFloor and IsNeedSave are left as they are.
        /// </summary>
        public void Clear()
        {
            m_FloorSetInfo.Clear();
            GFloors.Clear();
            m_RFloors.Clear();
        }
        #endregion  ///


        #region ///

        public GFloor FindGFloorByRevitId(int revitID)
        {
            return GFloors.Find(f => f.RevitId == revitID);
        }

        /// <summary>
        /// 查找给定标高距离最近楼层
        /// </summary>
        /// <param name="elevation"></param>
        /// <returns></returns>
        private GFloor FindGFloor(double elevation, bool bGreater = false)
        {
            // After the descending sort the last storey is the lowest. Without bGreater, an
            // elevation below the lowest storey gets the lowest; otherwise it gets the highest
            // storey at or below it. With storeys at 6, 3 and 0, elevation 4 gets 3 and elevation
            // 3 gets 3. With bGreater the storey must lie more than 0.001 below, so elevation 3
            // gets 0 and 3.5 gets 3.
            if (GFloors.Count < 1)
            {
                return null;
            }

            // Sorting here reorders the public GFloors list in place.
            GFloors.Sort(FloorComparison);
            //bGreater有两种情况 ，包含和上排除下
            if (bGreater)
            {
                if (MathUtil.IsAlmostEqual(elevation, GFloors[GFloors.Count - 1].StructuralElevation) || elevation < GFloors[GFloors.Count - 1].StructuralElevation)
                {
                    return GFloors[GFloors.Count - 1];
                }
            }
            else
            {
                if (elevation < GFloors[GFloors.Count - 1].StructuralElevation)
                {
                    return GFloors[GFloors.Count - 1];
                }
            }


            for (int index = 0; index < GFloors.Count; index++)
            {
                GFloor oFloor = GFloors[index];

                if (bGreater)
                {
                    if ((elevation - oFloor.StructuralElevation) > Math.Pow(10, -3))
                    {
                        return oFloor;
                    }
                }
                else
                {
                    if (MathUtil.IsAlmostEqual(elevation, oFloor.StructuralElevation) || elevation > oFloor.StructuralElevation)
                    {
                        return oFloor;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// dOffset is added before the search; with byFactor set, bGreater is ignored and the
        /// factor bands decide.
        /// </summary>
        public GFloor FindGFloor(double elevation, bool bGreater = false, double dOffset = 0, bool byFactor = false, double factor = 0.5)
        {
            double dElevation = elevation + dOffset;
            if (!byFactor)
            {
                return FindGFloor(dElevation, bGreater);
            }
            else 
            {
                return FindFloorByFactor(dElevation, factor);
            }
        }

        public RFloor FindRFloor(int id)
        {
            return m_RFloors.Find(e => e.id == id);
        }

        /// <summary>
        /// Null when the storey has no settings entry.
        /// </summary>
        public List<ElementSetNode> GetFloorSetInfo(int gFloorRevitId)
        {
            if (m_FloorSetInfo.ContainsKey(gFloorRevitId))
            {
                return m_FloorSetInfo[gFloorRevitId];
            }
            return null;
        }

        /// <summary>
        /// Replaces the floor's node with the same "TypeId" (compared by value); the update flag
        /// only changes when such a node exists.
        /// </summary>
        public void UpdateGFloorSetInfo(int nLevelID, ElementSetNode oElementSetNode, bool bIsRead = false)
        {
            if (m_FloorSetInfo.ContainsKey(nLevelID))
            {
                // object.Equals also treats two nodes that both lack TypeId as the same type.
                var sameTypeNodes = from e in m_FloorSetInfo[nLevelID]
                              where object.Equals(e.GetProperty("TypeId"), oElementSetNode.GetProperty("TypeId"))
                              select e;

                if (sameTypeNodes.Count() > 0)
                {
                    ElementSetNode esn = sameTypeNodes.FirstOrDefault();
                    // Only the first matching node is replaced, at its old position.
                    m_FloorSetInfo[nLevelID][m_FloorSetInfo[nLevelID].IndexOf(esn)] = oElementSetNode;
                    if (!bIsRead)
                    {
                        m_bNeedSave = true;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the given list itself, not a copy, and only for a storey that already has
        /// settings.
        /// </summary>
        public void UpdateGFloorSetInfo(int nLevelID, List<ElementSetNode> oFloorSetInfo, bool bIsRead = false)
        {
            if (m_FloorSetInfo.ContainsKey(nLevelID))
            {
                m_FloorSetInfo[nLevelID] = oFloorSetInfo;
                if (!bIsRead)
                {
                    m_bNeedSave = true;
                }
            }
        }

        /// <summary>
        /// Replaces the storey's list with a fresh clone of the default and marks a save, but only
        /// for a storey that already has settings.
        /// </summary>
        public void SetGFloorSetAsDefalt(int nLevelId)
        {
            if (m_FloorSetInfo.ContainsKey(nLevelId))
            {
                List<ElementSetNode> oDefaultSetting = createDefaltElementSetInfo();
                m_FloorSetInfo[nLevelId] = oDefaultSetting;
                m_bNeedSave = true;
            }
        }

        /// <summary>
        /// Each storey gets its own clone, and ids without settings are added, unlike in the Update
        /// methods. The save flag is set even for an empty id list.
        /// </summary>
        public void CopyGFloorSetInfoToAllGFloor(List<int> oLevelIds, List<ElementSetNode> oFloorSetInfos)
        {
            foreach (int nLevelID in oLevelIds)
            {
                m_FloorSetInfo[nLevelID] = CloneFloorSetting(oFloorSetInfos);
            }
            m_bNeedSave = true;
        }

        /// <summary>
        /// There is no check for an existing record with the same id.
        /// </summary>
        public void AddRFloor(RFloor oRFloor)
        {
            m_RFloors.Add(oRFloor);
        }

        public List<RFloor> GetRFloor()
        {
            return m_RFloors;
        }

        /// <summary>
        /// Copies every field except id onto the stored record with the same id.
        /// </summary>
        public void UpdateRFloor(RFloor oRFloor)
        {
            RFloor rFloor = m_RFloors.Find(f => f.id == oRFloor.id);

            if (rFloor != null)
            {
                rFloor.bottomHigh = oRFloor.bottomHigh;
                rFloor.elevation = oRFloor.elevation;
                rFloor.exportflag = oRFloor.exportflag;
                rFloor.floorPlaneName = oRFloor.floorPlaneName;
                rFloor.high = oRFloor.high;
                rFloor.highName = oRFloor.highName;
                rFloor.needexport = oRFloor.needexport;
                rFloor.topHigh = oRFloor.topHigh;
            }
        }

        public void DeleteRFloor(RFloor oRFloor)
        {
            RFloor rFloor = m_RFloors.Find(f => f.id == oRFloor.id);

            if (rFloor != null)
            {
                m_RFloors.Remove(rFloor);
            }
        }

        /// <summary>
        /// Writes three JSON strings into separate document storages: the settings keyed by the id
        /// as a string (JavaScriptSerializer needs string keys), the RFloor list, and the export
        /// flags of the storeys from the highest down.
        /// </summary>
        public void Save(Document doc)
        {
            m_bNeedSave = false;
            List<Boolean> exportFlag = new List<bool>();

            // Read gives the flags back to the storeys from the highest down.
            GFloors.Sort(FloorComparison);
            foreach (GFloor gf in GFloors)
            {
                exportFlag.Add(gf.ExportElement);
            }

            

            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            // Integer keys become strings, e.g. 312 becomes "312", which matches the
            // RevitId.ToString() lookup in Read.
            Dictionary<string, List<ElementSetNode>> dict = m_FloorSetInfo.Keys.ToDictionary(id => id.ToString(), id => m_FloorSetInfo[id]);
            string strFloorSetInfojson = jsSerializer.Serialize(dict);
            string strRFloorJson = jsSerializer.Serialize(m_RFloors);
            string strGFlooIsExportJson = jsSerializer.Serialize(exportFlag);

            new FloorSetInfoStorge(doc).WriteData(strFloorSetInfojson);

            new GFloorStorager(doc).WriteData(strGFlooIsExportJson);

            new RFloorStorager(doc).WriteData(strRFloorJson);

            
        }

        /// <summary>
        /// 读回Save写入文档的楼层、构件设置和导出标记；文档中没有时，每个标高一层（层高到上一标高），
        /// 设置取随插件发布的默认构件设置。
        /// </summary>
        public void Read(Document doc)
        {
            // Clear leaves FirstGFloor unchanged, so it is reset separately.
            Clear();
            FirstGFloor = null;
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            // Loaded once per process because the default is static; a missing file makes
            // File.ReadAllText throw here.
            if (m_DefaultElementSet == null)
            {
                string path = Path.Combine(Path.GetDirectoryName(typeof(GFloorManager).Assembly.Location), "DefaultElementSet.json");
                InitDefaltElementSetInfo(jsSerializer.Deserialize<List<ElementSetNode>>(File.ReadAllText(path)));
            }

            string strRFloorJson = new RFloorStorager(doc).ReadData();
            if (string.IsNullOrEmpty(strRFloorJson))
            {
                // Fallback: levels in ascending elevation, converted from feet, each spanning up
                // to the next level. Levels at 0 ft and 10 ft give records of 0 to 3.048 m and
                // 3.048 to 3.048 m, so the top storey gets height 0.
                List<Level> levels = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).ToList();
                for (int i = 0; i < levels.Count; i++)
                {
                    double elevation = MathUtil.FeetConvert2Meter(levels[i].Elevation);
                    double top = i + 1 < levels.Count ? MathUtil.FeetConvert2Meter(levels[i + 1].Elevation) : elevation;
                    AddRFloor(new RFloor { id = levels[i].Id.IntegerValue, highName = levels[i].Name, high = elevation, elevation = elevation, bottomHigh = elevation, topHigh = top, needexport = true });
                }
            }
            else
            {
                jsSerializer.Deserialize<List<RFloor>>(strRFloorJson).ForEach(AddRFloor);
            }

            foreach (RFloor rFloor in m_RFloors)
            {
                // Each storey's height is topHigh minus bottomHigh, and AddGFloor gives it a clone
                // of the default settings.
                AddGFloor(new GFloor { RevitId = rFloor.id, Description = rFloor.highName, StructuralElevation = rFloor.elevation, Height = rFloor.topHigh - rFloor.bottomHigh, ExportElement = rFloor.needexport, StdFloorCount = 1 });
            }
            // Sorted highest first, so index i below matches the order in which Save wrote the
            // flags.
            GFloors.Sort(FloorComparison);
            string strExportJson = new GFloorStorager(doc).ReadData();
            List<bool> exportFlag = string.IsNullOrEmpty(strExportJson) ? new List<bool>() : jsSerializer.Deserialize<List<bool>>(strExportJson);
            string strFloorSetInfoJson = new FloorSetInfoStorge(doc).ReadData();
            var floorSetInfo = string.IsNullOrEmpty(strFloorSetInfoJson) ? new Dictionary<string, List<ElementSetNode>>() : jsSerializer.Deserialize<Dictionary<string, List<ElementSetNode>>>(strFloorSetInfoJson);
            for (int i = 0; i < GFloors.Count; i++)
            {
                // Numbers storeys from the top down: with three storeys, the highest gets Order
                // and Id 3 and the lowest gets 1.
                GFloors[i].Order = GFloors[i].Id = GFloors.Count - i;
                // Storeys beyond the stored flags keep needexport from their level record.
                if (i < exportFlag.Count)
                {
                    GFloors[i].ExportElement = exportFlag[i];
                }
                List<ElementSetNode> nodes;
                if (floorSetInfo.TryGetValue(GFloors[i].RevitId.ToString(), out nodes))
                {
                    // bIsRead is true, so restoring stored settings does not mark a save; ids with
                    // no stored list keep the default clone.
                    UpdateGFloorSetInfo(GFloors[i].RevitId, nodes, true);
                }
            }
        }

        /// <summary>
        /// Sorts by descending elevation; equal elevations compare as 0.
        /// </summary>
        private int FloorComparison(GFloor left ,GFloor right)
        {
            if (left != null && right != null)
            {
                if (left.StructuralElevation < right.StructuralElevation)
                {
                    return 1;
                }
                if (left.StructuralElevation == right.StructuralElevation)
                {
                    return 0;
                }
            }

            // Reached when left is higher, or when either side is null.
            return -1;
        }
        #endregion///

        #region ///RFloor
        /// <summary>
        /// Same result as FindRFloor: the first record with the id, or null.
        /// </summary>
        public RFloor FindRFloorById(int id)
        {
            foreach (RFloor rfloor in m_RFloors)
            {
                if (rfloor.id == id)
                {
                    return rfloor;
                }
            }
            return null;
        }
        /// <summary>
        /// 返回比值小于因子的楼层
        /// </summary>
        /// <param name="elevation"></param>
        /// <param name="factor"></param>
        /// <returns></returns>
        private GFloor FindFloorByFactor(double elevation, double factor)
        {
            if (GFloors.Count < 1)
            {
                return null;
            }

            GFloors.Sort(FloorComparison);
            for (int index = 0; index < GFloors.Count; index++)
            {
                GFloor oFloor = GFloors[index];
                double lhValue = oFloor.StructuralElevation - oFloor.Height * factor;
                double rhValue = oFloor.StructuralElevation + oFloor.Height - oFloor.Height*factor;
                if (elevation - lhValue > -Math.Pow(10, -6) && rhValue - elevation > Math.Pow(10, -6))
                {
                    return oFloor;
                }
            }

            // 不低于最高层标高的构件归最高层，其余归最低层
            return elevation - GFloors[0].StructuralElevation > -Math.Pow(10, -6) ? GFloors[0] : GFloors[GFloors.Count-1];
        }
        #endregion
    }
}
