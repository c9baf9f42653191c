/*
 * Handles a single check result after a check run: it loads and saves all results in the Revit
 * document, fixes the element through the checker that produced the result, and shows the result
 * in a 3D view. Location colors the result's elements red with a solid fill, fits the view's
 * section box around them and zooms there. Before recoloring, it saves each element's earlier fill
 * override into the model as a CheckGraphic. Update and Repair pass the result to the checker for
 * its CheckKind; when the fix succeeds they mark it Perfect and call Resume, which puts the saved
 * overrides back. Resume only acts after Location, since Location records the view id that Resume
 * looks up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Revit2GFCModel;

namespace ModelCheck
{
    /// <summary>
    /// Snapshot of an element's projection fill override in a view, kept so the override can be put
    /// back later. The defaults stand for no color override and, with FillPatternId -1, no fill
    /// pattern override. Resume applies a fresh instance as it is for elements with no saved
    /// snapshot.
    /// </summary>
    public class CheckGraphic
    {
        public CheckGraphic()
        {
            ValidColor = false;
            Red = 0;
            Blue = 0;
            Green = 0;
            FillPatternId = -1;
        }
        public bool ValidColor { get; set; }

        public byte Red { get; set; }

        public byte Blue { get; set; }

        public byte Green { get; set; }

        /// <summary>
        /// Integer value of the saved fill pattern's element id. Resume turns it straight back into
        /// an ElementId, so -1 gives the invalid id and clears the pattern override.
        /// </summary>
        public int FillPatternId { get; set; }
    }

    /// <summary>
    /// Equality comparer that defers to CheckResult's own Equals and GetHashCode. The static
    /// Comparer instance can be shared wherever a comparer of results is needed.
    /// </summary>
    class CheckResultComparer : IEqualityComparer<CheckResult>
    {
        public bool Equals(CheckResult left, CheckResult right)
        {
            if (left.Equals(right))
                return true;
            return false;
        }

        public int GetHashCode(CheckResult obj)
        {
            return obj.GetHashCode();
        }

        public static CheckResultComparer Comparer = new CheckResultComparer();
    }

    public class CheckResultController
    {
        /// <summary>
        /// Loads stored check results into the model. The product name selects the storage
        /// identifier; a name outside the three cases leaves uniqueId as it was initialized.
        /// </summary>
        public static void ReadDataFromDocument(CheckResultModel model)
        {
            string uniqueId = "";
            switch (RevitModel.Current().ProductName)
            {
                case "GQI":
                    uniqueId = "C3743449-EE51-480B-A8CF-34B54854C3BD";
                    break;
                case "GCL":
                    uniqueId = "E730FF28-5096-40B2-988A-FB3506568BF7";
                    break;
                case "GARTADOR":
                    uniqueId = "3D489DDE-5770-4B86-9ED0-718DA959797A";
                    break;
                default:
                    break;
            }
            model.Resert(true);
            CheckResultStorage storage = new CheckResultStorage(RevitModel.Current().CurDocument, uniqueId);
            storage.Read(model);
        }

        /// <summary>
        /// Saves the model's results into the current document. The name-to-identifier mapping is
        /// the same as in ReadDataFromDocument, so a later read for the same product builds its
        /// storage with the identifier used here.
        /// </summary>
        public static void WriteData2Document(CheckResultModel model)
        {
            string uniqueId = "";
            switch (RevitModel.Current().ProductName)
            {
                case "GQI":
                    uniqueId = "C3743449-EE51-480B-A8CF-34B54854C3BD";
                    break;
                case "GCL":
                    uniqueId = "E730FF28-5096-40B2-988A-FB3506568BF7";
                    break;
                case "GARTADOR":
                    uniqueId = "3D489DDE-5770-4B86-9ED0-718DA959797A";
                    break;
                default:
                    break;
            }
            CheckResultStorage storage = new CheckResultStorage(RevitModel.Current().CurDocument, uniqueId);
            storage.Write(model);
        }

        /// <summary>
        /// 修改构件
        /// </summary>
        /// <param name="model"></param>
        /// <param name="result"></param>
        public static bool Update(CheckResultModel model, CheckResult result)
        {
            // The checker comes from the factory by the result's CheckKind, so the fix is done by
            // a checker of the same kind that reported the result.
            ElementChecker checker = CheckerFactory.CreateChecker(result.CheckKind, model.CurRevitData);
            if (checker.Update(result))
            {
                // Perfect has to be set before Resume, because Resume returns early for results
                // that are not Perfect. Resume's return value is not checked, so a successful
                // update returns true even when no highlight was restored.
                result.Perfect = true;
                Resume(model, result);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 自动修复
        /// </summary>
        /// <param name="model"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool Repair(CheckResultModel model, CheckResult result)
        {
            ElementChecker checker = CheckerFactory.CreateChecker(result.CheckKind, model.CurRevitData);
            if (checker.Repair(result))
            {
                // Unlike Update, a successful repair also sets the state to OK.
                result.State = RepairState.OK;
                result.Perfect = true;
                Resume(model, result);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 定位
        /// </summary>
        /// <param name="uiDoc"></param>
        /// <param name="model"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool Location(Autodesk.Revit.UI.UIDocument uiDoc, CheckResultModel model, CheckResult result)
        {
            // Returns false without touching the document when the result cannot be located, no
            // usable 3D view or open UI view is found, or none of its element ids resolve.
            if (!result.CanLocation)
            {
                return false;
            }
            Document doc = uiDoc.Document;
            FilteredElementCollector tmpCollector = new FilteredElementCollector(doc);
            IEnumerable<View3D> view3ds = tmpCollector.OfClass(typeof(View3D)).OfType<View3D>();
            if (view3ds.Count() < 1)
            { return false; }
            View3D v3d = null;
            // The first 3D view in collector order that is not a template is used; templates are
            // skipped.
            foreach (View3D tv3d in view3ds)
            {
                if (!tv3d.IsTemplate)
                {
                    v3d = tv3d;
                    break;
                }
            }
            if (v3d == null)
            {
                return false;
            }
            // Activating the view opens it, so the search through the open UI views below can find
            // it. The view id is stored on the result because Resume later restores the overrides
            // in that view.
            uiDoc.ActiveView = v3d;
            result.ViewId = v3d.Id.IntegerValue;
            Autodesk.Revit.UI.UIView uiView = null;
            IList<Autodesk.Revit.UI.UIView> uiViews = uiDoc.GetOpenUIViews();
            foreach (Autodesk.Revit.UI.UIView tuiView in uiViews)
            {
                if (tuiView.ViewId.IntegerValue == v3d.Id.IntegerValue)
                {
                    uiView = tuiView;
                    break;
                }
            }
            if (uiView == null)
            {
                return false;
            }

            // The first fill pattern element whose pattern is a solid fill is used for the
            // highlight.
            FillPatternElement resultFillPattern = null;
            tmpCollector = new FilteredElementCollector(doc);
            IList<Element> fillPatterns = tmpCollector.OfClass(typeof(FillPatternElement)).ToElements();
            foreach (Element element in fillPatterns)
            {
                if (element is FillPatternElement)
                {
                    FillPatternElement fPattern = element as FillPatternElement;
                    if (fPattern.GetFillPattern().IsSolidFill)
                    {
                        resultFillPattern = fPattern;
                        break;
                    }
                }
            }

            // Gathers the related elements and the result's own element, skipping ids that no
            // longer resolve. With three related ids, one of them deleted, plus the current
            // element, four ids yield three elements.
            List<Element> zoomElements = new List<Element>();
            foreach (ElementId id in result.RelationIDs())
            {
                Element element = doc.GetElement(id);
                if (element != null)
                {
                    zoomElements.Add(element);
                }
            }
            Element curele = doc.GetElement(result.CurElementId());
            if (curele != null)
            {
                zoomElements.Add(curele);
            }
            if (zoomElements.Count < 1)
            {
                return false;
            }

            Transaction transaction = new Autodesk.Revit.DB.Transaction(uiDoc.Document, "Locaion Result");
            try
            {
                transaction.Start();
                // Results already repaired or marked Perfect are only framed and zoomed, not
                // recolored.
                if (result.State != RepairState.OK && !result.Perfect)
                {
                    foreach (Element element in zoomElements)
                    {
                        OverrideGraphicSettings ogs = new OverrideGraphicSettings(v3d.GetElementOverrides(element.Id));
                        // A snapshot is saved only the first time an element is highlighted. On a
                        // second Location call the element already shows the red override, and
                        // saving again would make Resume restore red instead of the earlier fill.
                        if (!model.ExsitGraphic(element.Id.IntegerValue))
                        {
                            CheckGraphic checkGraphic = new CheckGraphic();
                            checkGraphic.ValidColor = ogs.ProjectionFillColor.IsValid;
                            if (ogs.ProjectionFillColor.IsValid)
                            {
                                checkGraphic.Red = ogs.ProjectionFillColor.Red;
                                checkGraphic.Blue = ogs.ProjectionFillColor.Blue;
                                checkGraphic.Green = ogs.ProjectionFillColor.Green;
                            }
                            if (ogs.ProjectionFillPatternId != ElementId.InvalidElementId)
                            {
                                checkGraphic.FillPatternId = ogs.ProjectionFillPatternId.IntegerValue;
                            }

                            model.AddGraphic(element.Id.IntegerValue, checkGraphic);
                        }
                        // The highlight is a pure red projection fill with the solid pattern, laid
                        // over the element's other overrides, which were copied from the view.
                        ogs.SetProjectionFillColor(new Color(255, 0, 0));
                        ogs.SetProjectionFillPatternId(resultFillPattern.Id);
                        v3d.SetElementOverrides(element.Id, ogs);
                    }
                }
                ElementSet sets = new ElementSet();
                foreach (Element ele in zoomElements)
                {
                    sets.Insert(ele);
                }
                // The section box is built around all gathered elements, with 0.5 passed to the
                // bounding box helper. The same box also gives the zoom rectangle.
                BoundingBoxXYZ targetBox = RevitGeometryUtil.GeometryUtil.GetBoundingBox(zoomElements, 0.5);
                v3d.SetSectionBox(targetBox);
                transaction.Commit();
                // Zooming runs after the commit, outside the transaction.
                uiView.ZoomAndCenterRectangle(targetBox.Min, targetBox.Max);
            }
            catch
            {
                // Any exception rolls back the overrides and the section box together. The view
                // switch and the stored ViewId stay in place.
                transaction.RollBack();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 恢复图元
        /// </summary>
        /// <param name="model"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool Resume(CheckResultModel model, CheckResult result)
        {
            // Puts back the fill overrides saved by Location. It opens no transaction itself, so
            // the caller must already have one open for SetElementOverrides to succeed.
            if (!result.Perfect)
            {
                return false;
            }
            Document doc = model.CurRevitData.Document;
            // A ViewId of -1 means no view has been recorded for this result, so there is nothing
            // to restore.
            if (result.ViewId == -1)
            {
                return false;
            }
            Element element = doc.GetElement(new ElementId(result.ViewId));
            if (element == null || !(element is View3D))
            {
                return false;
            }
            View3D v3d = element as View3D;
            List<Element> zoomElements = new List<Element>();
            foreach (ElementId id in result.RelationIDs())
            {
                element = doc.GetElement(id);
                if (element != null)
                {
                    zoomElements.Add(element);
                }
            }
            Element curele = doc.GetElement(result.CurElementId());
            if (curele != null)
            {
                zoomElements.Add(curele);
            }
            if (zoomElements.Count < 1)
            {
                return false;
            }

            foreach (Element ele in zoomElements)
            {
                OverrideGraphicSettings ogs = new OverrideGraphicSettings(v3d.GetElementOverrides(ele.Id));

                CheckGraphic checkGraphic = new CheckGraphic();
                // Elements without a snapshot get a default CheckGraphic, which clears both the
                // fill color override and the fill pattern override.
                if (model.ExsitGraphic(ele.Id.IntegerValue))
                {
                    checkGraphic = model.FindGraphic(ele.Id.IntegerValue);
                }
                if (checkGraphic.ValidColor)
                {
                    ogs.SetProjectionFillColor(new Color(checkGraphic.Red, checkGraphic.Green, checkGraphic.Blue));
                }
                else
                {
                    // An invalid color removes the color override rather than setting a color.
                    ogs.SetProjectionFillColor(Color.InvalidColorValue);
                }
                ogs.SetProjectionFillPatternId(new ElementId(checkGraphic.FillPatternId));
                v3d.SetElementOverrides(ele.Id, ogs);
            }
            return true;
        }
    }
}
