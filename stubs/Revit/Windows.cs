// Stand-in for Revit's AdWindows (Autodesk.Windows): the handle of Revit's main window.
using System;
using System.Windows.Forms;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        private static Form s_MainWindow;

        /// <summary>The handle of a plain form that stands for Revit's main window.</summary>
        public static IntPtr ApplicationWindow
        {
            get
            {
                if (s_MainWindow == null)
                {
                    s_MainWindow = new Form { Text = "Revit" };
                }
                return s_MainWindow.Handle;
            }
        }
    }
}
