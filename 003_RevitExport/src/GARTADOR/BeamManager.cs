/*
 * Groups the model's beams into BeamUnit chains. The constructor gathers the elements for five GLD
 * beam type names from RevitData, recording a type for each, and Init must then run to fill Units.
 * Init first starts a chain at each beam whose span number is 0 and lets SearchSpan recurse to
 * touching, nearly parallel line beams with the next span number. It then turns each beam that no
 * chain reached into a one-beam unit. Both steps share setAlreadySearch, so each beam ends up in
 * one unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Revit2GFCModel;

namespace RevitExport.GARTADOR
{
    class BeamManager
    {
        /// <summary>
        /// 梁单元集合
        /// </summary>
        public IList<BeamUnit> Units
        {
            get { return units; }
        }
        private IList<BeamUnit> units = new List<BeamUnit>();
        private RevitData curData;
        private const string KJL = "框架梁";
        private const string WMKJL = "屋面框架梁";
        private const string KZL = "框支梁";
        private const string FKJL = "非框架梁";
        private const string JZL = "井字梁";
        //梁
        private List<Autodesk.Revit.DB.Element> beams = new List<Autodesk.Revit.DB.Element>();
        //存放所有梁的Id(为了快速过滤梁)
        private IList<ElementId> beamIds = new List<ElementId>();

        /// <summary>
        /// 存放已经搜索过的梁
        /// </summary>
        private HashSet<Element> setAlreadySearch = new HashSet<Element>(comparer);

        /// <summary>
        /// Keyvalue:beam,value:beamtype
        /// </summary>
        private Dictionary<Element, ZenbeZa.GModel.BeamType> dicBeam2Type = new Dictionary<Element, ZenbeZa.GModel.BeamType>(comparer);

        /// <summary>
        /// 记录跨信息为零的element
        /// </summary>
        private HashSet<Element> setSpanZero = new HashSet<Element>(comparer);

        /// <summary>
        /// 比较器
        /// </summary>
        private static ElementComparer comparer = new ElementComparer();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data"></param>
        public BeamManager(RevitData data)
        {
            // The hash sets above take the static comparer, which C# initialises before any
            // instance field, so they never receive a null comparer.
            curData = data;
            AddBeams(KJL, ZenbeZa.GModel.BeamType.Frame);
            AddBeams(WMKJL, ZenbeZa.GModel.BeamType.RoofFrame);
            AddBeams(KZL, ZenbeZa.GModel.BeamType.FrameSupportBeam);
            AddBeams(FKJL, ZenbeZa.GModel.BeamType.General);
            AddBeams(JZL, ZenbeZa.GModel.BeamType.WellBeam);
            // beamIds lets SearchSpan's collector look only at these beams; an element returned
            // under two type names appears twice in both beams and beamIds.
            foreach (Element e in beams)
            {
                beamIds.Add(e.Id);
            }
        }

        private void AddBeams(string name, ZenbeZa.GModel.BeamType type)
        {
            IList<Element> frames = curData.FilterElementByGLDType(name);
            foreach (Element e in frames)
            {
                // An element returned for more than one name keeps the type from the first call,
                // and the constructor's call order (Frame first) decides which that is.
                if (!dicBeam2Type.ContainsKey(e))
                {
                    dicBeam2Type.Add(e, type);
                }
            }
            beams.AddRange(frames);
        }


        public void Init()
        {
            //将跨信息为零的element加入集合
            var query = beams.Where(e => BeamUtil.ReadSpanNo(e) == 0);
            // Only beams with span number 0 start chains in step 1.
            setSpanZero.UnionWith(query);

            //step 1,find typed beam
            foreach (Element beam in setSpanZero)
            {
                if (!setAlreadySearch.Contains(beam))
                {
                    HashSet<Element> span = new HashSet<Element>(comparer);
                    // SearchSpan adds the start beam itself, so span always holds at least one
                    // element.
                    SearchSpan(beam, ref span);
                    setAlreadySearch.UnionWith(span);
                    if (span.Count >= 1)
                    {
                        BeamUnit unit = new BeamUnit();
                        unit.SpanElements.AddRange(span);                        
                        unit.Sort();
                        // The unit takes the type of its first span after sorting.
                        unit.BeamType = dicBeam2Type[unit.GetFirstSpan()];
                        Units.Add(unit);
                    }
                }

            }
            //step 2,find untyped beam
            {
                HashSet<Element> allBeams = new HashSet<Element>(comparer);
                foreach (Element beam in beams)
                {
                    allBeams.Add(beam);
                }
                //remove typed beam
                allBeams.ExceptWith(setAlreadySearch);
                // Beams left after step 1, such as a span-3 beam whose chain has no span-0 beam,
                // become one-beam units.
                foreach (Element beam in allBeams)
                {
                    BeamUnit unit = new BeamUnit();

                    unit.SpanElements.Add(beam);

                    unit.Sort();
                    unit.BeamType = dicBeam2Type[beam];
                    Units.Add(unit);
                }
            }
        }

        /// <summary>
        /// 搜索跨单元
        /// </summary>
        /// <param name="beam"></param>
        /// <param name="setSpan"></param>
        public void SearchSpan(Autodesk.Revit.DB.Element beam, ref HashSet<Element> setSpan)
        {
            // The beam is added before any test, so an arc still forms a single-element span.
            setSpan.Add(beam);
            Curve curve = (beam.Location as LocationCurve).Curve;
            // Only lines join other pieces; the chain stops at an arc or any other curve.
            if (!(curve is Line))
            {
                return;
            }
            Document doc = beam.Document;
            BoundingBoxXYZ box = beam.get_BoundingBox(null);
            Outline outline = new Outline(box.Min, box.Max);
            // Candidates are beams whose bounding boxes meet this one's, widened by 0.1 in Revit
            // internal units (feet), and limited to beamIds.
            BoundingBoxIntersectsFilter filter = new BoundingBoxIntersectsFilter(outline,0.1);
            var collect = new FilteredElementCollector(doc, beamIds);
            collect.WherePasses(filter).WhereElementIsCurveDriven();
            int beamNoSpan = BeamUtil.ReadSpanNo(beam);
            foreach (Element elem in collect)
            {
                // Skips the beam itself and anything already claimed; marking a neighbour before
                // recursing stops loops between touching beams.
                if (elem.Id.IntegerValue != beam.Id.IntegerValue && !setAlreadySearch.Contains(elem))
                {
                    Curve curve2 = (elem.Location as LocationCurve).Curve;
                    if (curve2.GetType() != typeof(Line))
                        continue;
                    var startXYZ = (curve2 as Line).Direction;
                    // Joins a neighbour only if almost parallel (under 5 degrees, 0.0873 rad, either
                    // way it is drawn) and its span number is exactly one higher.
                    double dangle = (curve as Line).Direction.AngleTo(startXYZ);
                    if (Math.Min(dangle, Math.PI - dangle) < 0.08726646259971647 && (BeamUtil.ReadSpanNo(elem) - beamNoSpan) == 1)//取5°
                    {
                        setAlreadySearch.Add(elem);
                        setSpan.Add(elem);
                        // Every matching neighbour is followed, so a chain can branch: a span-0
                        // beam touching two span-1 beams takes both, plus their span-2 neighbours.
                        SearchSpan(elem, ref setSpan);
                    }
                }
            }
        }
    }
}
