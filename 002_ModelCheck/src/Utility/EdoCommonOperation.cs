/*
 * Static helpers for a Revit model check. Fixed lists of type names classify elements, and the
 * methods find overlapping elements, compare their bounding boxes and trace connected MEP
 * elements. IsIntersectCheckNeeded maps a type name to the kind of intersection check it needs.
 * GetIntersectedElement collects elements whose geometry meets a given one, and GetDelElements
 * uses CompareOutline to pick those lying within it. GetHost walks connectors from a fitting
 * through SearchHost and the recursive IterateConnector to the MEP curves it attaches to, and
 * keeps only curves whose type is in HostNames.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;
using System;
using Revit2GFCModel;
namespace ModelCheck.Utility
{
    public class EdoCommonOperation
    {
        #region 成员
        /*
         * 其他
         */
        //GQI生成的构件母族类型名称
        public static List<string> GQIGenerateAttachmentNames = new List<string> { "通头管件(GQI生成)", "水管通头(GQI生成)", "风管通头(GQI生成)"};

        //附件的构件枚举类型名称
        public static List<string> AttachmentNames = new List<string> 
        { 
            "风管部件(通)",
            "阀门法兰",
            "管道附件",
            "水管部件",
        };

        //主体的构件枚举类型名称
        public static List<string> HostNames = new List<string> 
        { 
            "管道(水)",
            "通风管道(通)",
            "空调水管(通)",
            "管道(暖)",
            "电线导管(电)",
            "电缆导管(电)",
            "管道(消)",
            "电线导管(消)",
            "电缆导管(消)",
            "电线导管(弱)",
            "电缆导管(弱)",
        };

        public static List<string> DeviceNames = new List<string> 
        {
            "卫生器具(水)",
            "设备(水)",
            "通风设备(通)",
            "供暖器具(暖)",
            "燃气器具(暖)",
            "设备(暖)",
            "电气设备(电)",
            "配电箱柜(电)",
            "开关插座(电)",
            "照明灯具(电)",
            "消防设备(消)",
            "喷头(消)",
            "消火栓(消)",
            "配电箱柜(消)",
            "消防器具(消)",
            "弱电设备(弱)",
            "弱电器具(弱)",
            "弱电器具(弱)",
            "配电箱柜(弱)",
        };

        //同一种构件的不同类型名-----------排列在第一个的为主要名称(很重要) 只在判断重合和墙附着是时会运用
        private static List<List<string>> IdenticalMapData = new List<List<string>>
        {
            new List<string>() {"柱", "结构柱" }
        };
        #endregion

        #region
        /// <summary>
        /// Builds a new dictionary on every read, mapping each check kind to the type names it
        /// applies to. No name appears under two kinds, so the order of lookup does not change the
        /// result.
        /// </summary>
        private static Dictionary<IntersectCheckType, List<string>> GetCheckableGldNames
        {
            get{
                Dictionary<IntersectCheckType, List<string>> names = new Dictionary<IntersectCheckType, List<string>>();

                names[IntersectCheckType.eBodyIntersect] = new List<string>()
                {   
                    /*
                     * 现浇板、门、窗、楼梯、雨篷、散水、台阶、楼地面、天棚、屋面、墙洞、板洞
                     */
                     "现浇板", "构造柱", "过梁", "门", "窗", "墙洞", "板洞", "楼梯", "雨篷", "散水", "台阶", "楼地面", "天棚", "吊顶","屋面"
                     /* 其他：
                     * "基础" 考虑到难度较大暂时不作重叠处理
                     */
                };
                // Wall-attachment names, which are checked only for parallel location lines.
                names[IntersectCheckType.eLineParallel] = new List<string>()
                {
                    /*墙附着：只考虑平行情况
                     * 基础梁 墙 幕墙 连梁 圈梁 栏板 压顶 墙面 墙裙 踢脚 保温层 栏杆扶手
                     */
                    "基础梁", "墙", "幕墙", "连梁", "圈梁", "栏板", "压顶", "墙面", "墙裙", "踢脚", "保温层", "栏杆扶手"
                    /* 其他：
                     * 基础墙需要考虑立面的总长度 "基础墙" 不考虑
                     * 造型条 "线条" 挑檐边事先扩大200mm 没必要
                     */
                };
                // The match on "柱" is exact, so "构造柱" falls under the body check above and not
                // here.
                names[IntersectCheckType.eLinePerpendicular] = new List<string>()
                {   
                    "柱"
                };
                // 挑檐 gets both the body overlap check and the parallel-line check.
                names[IntersectCheckType.eBodyIntersectAndLineParallel] = new List<string>()
                {
                    /* 第1个 现浇板    从简（平行如果提取方式不同，扩大边会使一部分交集变成几何重叠，这部分几何重叠可能会被合并，但是在规范数据里面筛掉）
                     * 第2个 现浇板   扩大边会使一部分交集变成几何重叠，这部分几何重叠在提取时就会与现浇板合并同时删除（最差情况），对现浇板形状精度有影响（还可以同第一条直接扩大边后筛选掉代价较小，将这种情况的集合扩大边一段，与现浇板自身的交错集合若存在则可能多余,在规范数据里面筛掉）
                     */
                    "挑檐" 
                };
                 return names;
            }
        } 

        /// <summary>
        /// Returns a clone of the element's location curve, so callers can change it without
        /// touching the element. Elements located by a point, or with no location, give null.
        /// </summary>
        public static Curve GetLocationCurve(Element element)
        {
            Curve curvePara = null;
            if (element.Location != null)
            {
                LocationCurve lc = element.Location as LocationCurve;
                if (lc != null)
                {
                    curvePara = lc.Curve.Clone();
                }
            }
            return curvePara;
        }

        #endregion
        #region 方法
        #region 数据处理方法
        /// <summary>
        /// Returns the other names in the group that contains gldType. For example, "结构柱" gives
        /// ["柱"] and "柱" gives ["结构柱"]; the input name is excluded by a case-insensitive compare.
        /// </summary>
        public static List<string> GetIdenticalGldTypes(string gldType)
        {
            for (int i = 0; i < EdoCommonOperation.IdenticalMapData.Count; i++)
            {
                List<string> identicalTypes = EdoCommonOperation.IdenticalMapData[i];
                if (identicalTypes.Contains(gldType))
                {
                    List<string> theIdenticalGldTypes = new List<string>();
                    foreach (var type in identicalTypes)
                    {
                        if (string.Compare(type, gldType, StringComparison.OrdinalIgnoreCase) != 0) //主要类型的描述名不一定是出现在前面的
                        {
                            theIdenticalGldTypes.Add(type);
                        }
                    }
                    return theIdenticalGldTypes;
                }
            }
            // A name that belongs to no group returns null, not an empty list, so callers must
            // check for null.
            return null;
        }

        /// <summary>
        /// Sets intersectType only on a match. When the result is false, it keeps whatever value
        /// the caller passed in.
        /// </summary>
        public static bool IsIntersectCheckNeeded(string gldType, ref IntersectCheckType intersectType)
        {
            bool isCheckNeeded = false;
            foreach (var kv in GetCheckableGldNames)
            {
                if (kv.Value.Contains(gldType))
                {
                    intersectType = kv.Key;
                    isCheckNeeded = true;
                    break;
                }
            }
            return isCheckNeeded;
        }
        #endregion
        #region 重合有关方法

        /// <summary>
        /// Puts into delElements every intersecting element whose bounding box equals or lies
        /// inside the designated element's box. Returns true only when all of them do; an empty
        /// input returns true with an empty list.
        /// </summary>
        public static bool GetDelElements(Element designatedElement, IList<Element> intersectElements, out List<Element> delElements)
        {
            bool allInside = true;
            delElements = new List<Element>();
            for (int i = 0; i < intersectElements.Count; i++)
            {
                Element secondElement = intersectElements[i];
                int compare = CompareOutline(designatedElement, secondElement);
                if (compare == 0) //重合的情况下
                {
                    delElements.Add(secondElement); 
                }
                else if (compare == 1)
                {
                    delElements.Add(secondElement);
                }
                else
                {
                    // An element that encloses or only partly overlaps the designated one stays
                    // out of delElements. The loop still goes on, so every contained element is
                    // collected.
                    allInside = false;
                }
            }
            return allInside;
        }

        /// <summary>
        /// Compares the two elements' model bounding boxes with a tolerance of 0.001 in Revit
        /// internal units. The result is 0 for the same box, 1 when the left box contains the
        /// right, -1 for the reverse, and -2 when neither contains the other.
        /// </summary>
        public static int CompareOutline(Element lhsElement, Element rhsElement)
        {
            int result = 0;

            BoundingBoxXYZ firstBox = lhsElement.get_BoundingBox(null);
            BoundingBoxXYZ secondBox = rhsElement.get_BoundingBox(null);
            // Equality is tested first because two equal boxes contain each other and would
            // otherwise report 1.
            if (firstBox.Min.IsAlmostEqualTo(secondBox.Min, 0.001) && firstBox.Max.IsAlmostEqualTo(secondBox.Max, 0.001))
            {
                return 0;
            }

            Outline firstOutline = new Outline(firstBox.Min, firstBox.Max);
            Outline secondOutline = new Outline(secondBox.Min, secondBox.Max);

            if (firstOutline.ContainsOtherOutline(secondOutline, 0.001))
            {
                result = 1;
            }
            else if (secondOutline.ContainsOtherOutline(firstOutline, 0.001))
            {
                result = -1;
            }
            else
            {
                // For example, boxes (0,0,0)-(2,2,2) and (1,1,1)-(3,3,3) overlap, but neither
                // contains the other, so the result is -2.
                result = -2;
            }

            return result;
        }

        /// <summary>
        /// Finds elements whose solid geometry intersects designatedElement. The bounding-box
        /// filter is a quick pre-check and the element-intersects filter tests real geometry. With
        /// isCurveSpecific set, only curve-driven elements are kept.
        /// </summary>
        public static IList<Element> GetIntersectedElement(Autodesk.Revit.DB.Document doc, Element designatedElement, IList<ElementId> elementIds, bool isCurveSpecific = true)
        {
            BoundingBoxXYZ box = designatedElement.get_BoundingBox(null);

            Outline outline = new Outline(box.Min, box.Max);
            BoundingBoxIntersectsFilter bbif = new BoundingBoxIntersectsFilter(outline);
            ElementIntersectsElementFilter eief = new ElementIntersectsElementFilter(designatedElement);

            ElementIsCurveDrivenFilter eicdf = new ElementIsCurveDrivenFilter();//不是所有对象总包围盒与其有交集的对象都是检测对象
            LogicalAndFilter laf = null;
            if (isCurveSpecific)
            {
                List<ElementFilter> filtersAnd = new List<ElementFilter> { bbif, eief, eicdf }; 
                laf = new LogicalAndFilter(filtersAnd);
            }
            else
            {
                List<ElementFilter> filtersAnd = new List<ElementFilter> { bbif, eief }; 
                laf = new LogicalAndFilter(filtersAnd);
            }
            FilteredElementCollector collector = null;
            // Non-null elementIds restrict the search to those ids, while null searches the whole
            // document.
            if (elementIds != null)
            {
                collector = new FilteredElementCollector(doc, elementIds).WherePasses(laf);
            }
            else
            {
                collector = new FilteredElementCollector(doc).WherePasses(laf);
            }

            IList<Element> intersectingElements = null;
            if (collector != null)
            {
                intersectingElements = collector.ToElements();
            }
            return intersectingElements;
        }
        #endregion
        #region 墙附着有关方法
        /// <summary>
        /// For a family instance, gathers every MEP curve reachable through its connectors and its
        /// chain of connected fittings. It then adds to hosts only those curves whose type name is
        /// in HostNames, compared case-insensitively. Other elements return false and leave hosts
        /// unchanged.
        /// </summary>
        public static bool GetHost(Element element, RevitData curData, ref HashSet<MEPCurve> hosts)
        {
            bool found = false;
             FamilyInstance familyInstance = element as FamilyInstance;
             if (familyInstance != null)
             {
                 // 此处不需要判断是否是双向链表，也不需要判断是否已经添加到variableElements，因为该方法已经外部保证了
                 HashSet<FamilyInstance> attachments = new HashSet<FamilyInstance>(RevitExport.GARTADOR.ElementComparer.Comparer);
                 HashSet<MEPCurve> theHosts = new HashSet<MEPCurve>(RevitExport.GARTADOR.ElementComparer.Comparer);

                 // The walk fills local sets, and the caller's hosts receives only the filtered
                 // curves. found takes SearchHost's result first, so the method returns true
                 // whenever any curve was reached, even if none passes the HostNames test.
                 found = SearchHost(familyInstance, ref theHosts, ref attachments);

                 foreach (MEPCurve elem in theHosts)
                 {
                     string hostGldType = Revit2GFCCore.RevitController.GetGLDType(elem, curData);
                     if (HostNames.Exists(e => { return string.Compare(e, hostGldType, StringComparison.OrdinalIgnoreCase) == 0; }))
                     {
                         hosts.Add(elem);
                         found = true;
                     }
                 }
             }
             return found;
        }
        /// <summary>
        /// Runs IterateConnector on each connector of the instance, sharing one hosts set and one
        /// attachments set across all of them. Returns false at once when the instance has no MEP
        /// model or no connector manager.
        /// </summary>
        private static bool SearchHost(FamilyInstance familyInstance, ref HashSet<MEPCurve> hosts, ref HashSet<FamilyInstance> attachments)
        {
            bool retVal = false;
            if (familyInstance.MEPModel == null || familyInstance.MEPModel.ConnectorManager == null) return false;
            var itor = familyInstance.MEPModel.ConnectorManager.Connectors.GetEnumerator();
            while (itor.MoveNext())
            {
                Connector connector = itor.Current as Connector;
                bool bRet = IterateConnector(connector, ref hosts, ref attachments);
                // Once any connector has found a host, the result stays true. The remaining
                // connectors are still walked, so every reachable curve is collected.
                retVal = retVal ? true : bRet;
            }
            return retVal;
        }

        /// <summary>
        /// Walks the elements joined to connector. An MEP curve is recorded as a host and the walk
        /// stops there. A family instance is recorded in attachments and its own connectors are
        /// walked in turn. Returns true when at least one new curve was added anywhere in that
        /// walk.
        /// </summary>
        private static bool IterateConnector(Connector connector, ref HashSet<MEPCurve> hosts, ref HashSet<FamilyInstance> attachments)
        {
            bool found = false;
            foreach (Connector item in connector.AllRefs)
            {
                // Connectors of type Reference are skipped, and nothing is followed through them.
                if (item.ConnectorType == ConnectorType.Reference)
                {
                    continue;
                }
                Element element = item.ConnectorManager.Owner;
                if (element is MEPCurve)
                {
                    if (!hosts.Contains(element as MEPCurve))
                    {
                        // The fitting that touches the curve directly is added to attachments, so
                        // later walks do not expand it again.
                        if (!attachments.Contains(connector.ConnectorManager.Owner as FamilyInstance))
                        {
                            attachments.Add(connector.ConnectorManager.Owner as FamilyInstance);
                            
                        }
                        hosts.Add(element as MEPCurve);
                        found = true;
                    }
                }
                else if (element is FamilyInstance)
                {
                    // Each fitting is expanded only once, so loops of connected fittings end. For
                    // example, a tee reached again from a valve it feeds is not walked a second
                    // time.
                    if (!attachments.Contains(element as FamilyInstance))
                    {
                        attachments.Add(element as FamilyInstance);
                        foreach (var con in item.ConnectorManager.Connectors)
                        {
                            // The recursive call comes first so it always runs. Written as found
                            // || ..., it would be skipped once found is true, and curves beyond
                            // this fitting would be missed.
                            found = IterateConnector(con as Connector, ref hosts, ref attachments) || found;
                        }
                    }
                }

            }
            return found;
        }

        #endregion
        #endregion
    }
}
