/*
 * Builds the checkers for the chosen check kinds and runs them over the selected elements. The
 * static CreateChecker maps each CheckKind to its checker. The instance keeps one checker per
 * CheckContent, in the order the contents were given. Check runs every checker against each
 * element of curdata.SelectElement and shows progress. It skips results the model already holds or
 * that the user has ignored before. Finally it rebuilds the result model and writes it into the
 * Revit document. A failing checker call is swallowed, so one element or checker cannot stop the
 * run.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ModelCheck;
using Revit2GFCCore;
using Revit2GFCModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelCheck
{
    public class CheckerFactory
    {
        /// <summary>
        /// Kinds without a case, such as Others, return null. Several checkers are built without
        /// data and so have no document.
        /// </summary>
        public static ElementChecker CreateChecker(CheckKind kind, RevitData data)
        {
            ElementChecker checker = null;
            switch (kind)
            {
                case CheckKind.SameKindInside:
                    checker = new SameKindInsideChecker(data);
                    break;
                case CheckKind.SameKindIntersects:
                    checker = new SameKindIntersectsChecker(data);
                    break;
                case CheckKind.BoundaryRange:
                    checker = new BoundaryRangeChecker(data);
                    break;
                case CheckKind.CenterLineNotCross:
                    checker = new CenterLineNotCrossChecker();
                    break;
                case CheckKind.NotSplitAsFloor:
                    checker = new NotSplitAsFloorChecker();
                    break;
                case CheckKind.OpenningAndHost:
                    checker = new OpenningAndHostChecker(data);
                    break;
                case CheckKind.SurfaceAndStructureLayer:
                    checker = new SurfaceAndStructureLayerChecker(data);
                    break;
                case CheckKind.SumpAndFoundation:
                    checker = new SumpAndFoundationChecker();
                    break;
                case CheckKind.SectionDisplace:
                    checker = new SectionDisplaceChecker();
                    break;
                case CheckKind.SizeCheck:
                    checker = new SizeCheckChecker();
                    break;
                case CheckKind.SolidException:
                    checker = new SolidExceptionChecker();
                    break;
                case CheckKind.ContinuousBeamException:
                    checker = new ContinuousBeamExceptionChecker();
                    break;
                case CheckKind.BeamAndOpenningOverlay:
                    checker = new BeamAndOpenningOverlayChecker();
                    break;
                case CheckKind.WallMaterialIsNull:
                    checker = new WallMaterialIsNullChecker(data);
                    break;
                case CheckKind.ConnectorLost:
                    checker = new Checker.ConnectorLostChecker(data);
                    break;
                case CheckKind.PipeOverlay:
                    checker = new Checker.PipeOverlayChecker(data);
                    break;
                case CheckKind.ConnectorNotLink:
                    checker = new Checker.ConnectorNotLinkChecker(data);
                    break;
                case CheckKind.ConnectorAndHost:
                    checker = new Checker.ConnectorAndHostChecker(data);
                    break;
                case CheckKind.ConnectorInfoLost:
                    checker = new Checker.ConnectorInfoLostChecker(data);
                    break;

            }
            return checker;
        }

        private IList<ElementChecker> checkers = new List<ElementChecker>();
        private RevitData curdata;
        private CheckResultModel curResultModel;
        private bool ignorePrevious;
        public int checkNumber = 0;
        public int maxNumber = 0;
        /// <summary>
        /// One checker is created per content, so a kind listed twice is checked twice.
        /// </summary>
        public CheckerFactory(RevitData data, CheckResultModel model,
         IEnumerable<CheckContent> contents,
         bool ignore = false)
        {
            curdata = data;
            ignorePrevious = ignore;
            curResultModel = model;
            foreach (var check in contents)
            {
                checkers.Add(CreateChecker(check.CheckKind, data));
            }
        }

        public void Check()
        {
            //第一次检查要清空
            if (!ignorePrevious)
            {
                curResultModel.IgnoreResults.Clear();
            }
            // Resert(false) runs before the loop, so results from an earlier run are reset before
            // the new ones are added.
            checkNumber = 0;
            curResultModel.Resert(false);

            // The progress maximum is the element count. frm.Step(1) runs once per element, before
            // its checkers run.
            maxNumber = curdata.SelectElement.Count;
            ProgressBarForm frm = new ProgressBarForm();
            frm.Max = curdata.SelectElement.Count;
            frm.Min = 0;
            frm.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            frm.Show();
            foreach (var e in curdata.SelectElement)
            {
                frm.Step(1);
                foreach (var checker in checkers)
                {
                    try
                    {
                        // Cancel is polled before every single checker call, so a long selection
                        // can be stopped between elements or between checkers. The form is still
                        // closed and the results found so far built and written.
                        if (frm.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                        {
                            break;
                        }
                        var result = checker.Check(e);
                        if (result != null)
                        {
                            // A result the model already holds, as judged by Exsit, is dropped, so
                            // each finding is added once.
                            if (curResultModel.Exsit(result))
                            {
                                continue;
                            }
                            // The ignore list is consulted only for a recheck. A first run has
                            // already cleared it above.
                            if (ignorePrevious)
                            {
                                if (curResultModel.IgnoreResults.Contains(result, CheckResultComparer.Comparer))
                                {
                                    continue;
                                }
                            }
                            curResultModel.AddResult(result);
                        }
                    }
                    catch (Exception )
                    {
                        
                    }
                }
                // The break inside the checker loop leaves only that loop; this second test leaves
                // the element loop as well.
                if (frm.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                {
                    break;
                }
            }
            // BuildModel and the CurRevitData assignment come before WriteData2Document, so what
            // is written reflects the finished model.
            frm.Close();
            curResultModel.BuildModel();
            curResultModel.CurRevitData = curdata;
            CheckResultController.WriteData2Document(curResultModel);
        }

    }
}
