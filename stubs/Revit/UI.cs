// Stand-in for Revit's API (Autodesk.Revit.UI): not Revit, only what the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1
    }

    /// <summary>What Revit calls when the user starts a command of an add-in.</summary>
    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    /// <summary>What Revit hands to a command; the host program makes it for the open model.</summary>
    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; private set; }
    }

    public class UIApplication
    {
        public UIApplication(Document document)
        {
            ActiveUIDocument = new UIDocument(document);
        }

        public UIDocument ActiveUIDocument { get; private set; }
    }

    /// <summary>The open model in the user interface: its selection, its open and active views.</summary>
    public class UIDocument
    {
        private readonly List<UIView> m_OpenViews = new List<UIView>();
        private View m_ActiveView;

        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection();
        }

        public Document Document { get; private set; }

        public Selection.Selection Selection { get; private set; }

        /// <summary>Making a view active opens it.</summary>
        public View ActiveView
        {
            get { return m_ActiveView; }
            set
            {
                m_ActiveView = value;
                if (!m_OpenViews.Any(v => v.ViewId == value.Id))
                {
                    m_OpenViews.Add(new UIView(value.Id));
                }
            }
        }

        public IList<UIView> GetOpenUIViews()
        {
            return m_OpenViews.ToList();
        }
    }

    public class UIView
    {
        internal UIView(ElementId viewId)
        {
            ViewId = viewId;
        }

        public ElementId ViewId { get; private set; }

        /// <summary>There is no window to zoom: the stand-in draws nothing.</summary>
        public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2)
        {
        }
    }

    public static class TaskDialog
    {
        /// <summary>Writes the title and text to the console.</summary>
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            Console.WriteLine(title);
            Console.WriteLine(mainInstruction);
            return TaskDialogResult.Close;
        }
    }

    public enum TaskDialogResult
    {
        Close = 8
    }
}

namespace Autodesk.Revit.UI.Selection
{
    /// <summary>The elements the user has selected; none in the stand-in's host.</summary>
    public class Selection
    {
        public ICollection<ElementId> GetElementIds()
        {
            return new List<ElementId>();
        }
    }
}
