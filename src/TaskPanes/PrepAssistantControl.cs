using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;

namespace Rain.AI
{
    /// <summary>
    /// Task pane that holds the companion program's preparation-assistant window. The companion
    /// is asked to open the window for the presentation; SetUI puts it into the pane.
    /// </summary>
    public class PrepAssistantControl : UserControl
    {
        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);

        private readonly IntPtr _pptHwnd;

        /// <param name="pptHwnd">The PowerPoint window of the presentation.</param>
        public PrepAssistantControl(IntPtr pptHwnd)
        {
            _pptHwnd = pptHwnd;
            Resize += (sender, e) => FitChild();
        }

        /// <summary>
        /// The companion's window shown in the pane, or zero.
        /// </summary>
        public IntPtr ChildHWnd { get; private set; }

        /// <summary>
        /// Shows the companion's window in the pane, filling it.
        /// </summary>
        public void SetUI(IntPtr hwnd)
        {
            ChildHWnd = hwnd;
            SetParent(hwnd, Handle);
            FitChild();
        }

        private void FitChild()
        {
            if (ChildHWnd != IntPtr.Zero)
            {
                MoveWindow(ChildHWnd, 0, 0, Width, Height, true);
            }
        }

        /// <summary>
        /// Runs each time the pane is shown.
        /// </summary>
        public void InitDataWhenShown(Presentation pres, bool reportUse)
        {
            Globals.ThisAddIn.RainMessager.WSSendQ(new
            {
                op = "prepassistantwnd",
                parent = (long)Handle,
                pptHwnd = (long)_pptHwnd,
                name = pres.Name,
                path = pres.FullName,
                reportUse
            }, false);
        }

        /// <summary>
        /// Runs (with null arguments) when the pane is hidden: the companion closes its window.
        /// </summary>
        public void PrepAssistantControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (ChildHWnd != IntPtr.Zero)
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeprepassistantwnd", hwnd = (long)ChildHWnd }, false);
                ChildHWnd = IntPtr.Zero;
            }
        }
    }
}
