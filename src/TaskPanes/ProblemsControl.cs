using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Problem;

namespace Rain.AI
{
    /// <summary>
    /// Task pane that holds the companion program's window which generates problems for the
    /// presentation, or, given a problem, one to replace it. The companion is asked to open that
    /// window inside the pane; hiding the pane asks it to close the window again, unless the
    /// companion closed it itself.
    /// </summary>
    public class ProblemsControl : UserControl
    {
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        /// <summary>
        /// Passed on to the companion when the pane is hidden.
        /// </summary>
        public bool IsClosingStrick { get; set; }

        /// <summary>
        /// The companion closed its window itself, so hiding the pane sends nothing.
        /// </summary>
        public bool ClosedByExe { get; set; }

        /// <summary>
        /// The companion's window inside the pane, or zero.
        /// </summary>
        public IntPtr ChildHWnd
        {
            get { return IsHandleCreated ? FindWindowEx(Handle, IntPtr.Zero, null, null) : IntPtr.Zero; }
        }

        /// <summary>
        /// Runs each time the pane is shown; problem is null for new problems.
        /// </summary>
        public void InitDataWhenShown(Presentation pres, RainProblem problem)
        {
            ClosedByExe = false;
            Slide slide = problem == null ? null : problem.ProblemSlide as Slide;
            Globals.ThisAddIn.RainMessager.WSSendQ(new
            {
                op = problem == null ? "onekeyproblems" : "onekeychangeproblem",
                parent = (long)Handle,
                name = pres.Name,
                path = pres.FullName,
                slideIndex = slide == null ? 0 : slide.SlideIndex
            }, false);
        }

        /// <summary>
        /// Runs (with null arguments) when the pane is hidden.
        /// </summary>
        public void UploadForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!ClosedByExe)
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "closeonekeyproblems", hwnd = (long)ChildHWnd, strict = IsClosingStrick }, false);
            }
            ClosedByExe = false;
        }
    }
}
