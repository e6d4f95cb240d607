using System.Security.Permissions;
using System.Windows;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using Newtonsoft.Json.Linq;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace Rain
{
    [StartupObject(0)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : AddInBase
    {
        /// <summary>
        /// Runs when any slideshow starts; the window passed in is ignored, and only the slideshow
        /// window held by SlideShowWnd is activated.
        /// </summary>
        void Application_SlideShowBegin(SlideShowWindow Wn)
        {
            // Every failure, including a closed window, is swallowed so the slideshow start is
            // never interrupted.
            try
            {
                if (SlideShowWnd.SlideShowWnd != null)
                {
                    // A zero hwnd matches any slideshow window; otherwise only the window whose
                    // HWND equals hwnd is activated.
                    if (hwnd == 0 || SlideShowWnd.SlideShowWnd.HWND == hwnd)
                    {
                        SlideShowWnd.SlideShowWindowActivate(true);
                    }
                }
            }
            catch { }
        }
    }
}
