using System;
using System.Windows.Forms;

namespace Revit2GFCControls
{
    /// <summary>
    /// 以Revit主窗口句柄作为窗口的所有者
    /// </summary>
    public class RevitWindow : IWin32Window
    {
        public RevitWindow(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
