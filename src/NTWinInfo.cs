/*
 * Follows one PowerPoint slide show window for the add-in. Setting SlideShowWnd hooks
 * WH_CALLWNDPROCRET on that window's HWND. Each hook callback works out the window's pixel bounds
 * and, when they differ from the rectangle cached on Globals.ThisAddIn, asks ThisAddIn to move its
 * windows. The activation methods give focus back to the slide show window, first passing focus
 * through the debug window when NeedResetFocusForSlideShowWnd is set. Close, or setting a
 * different window, releases the hook.
 */
using Newtonsoft.Json;
using System;
using System.Windows.Interop;
using Microsoft.Office.Interop.PowerPoint;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using Rain;
using Point = System.Drawing.Point;

namespace Rain
{
    internal class NTWinInfo
    {

        public bool PIsActive = false;
        public int Hwnd;
        private SlideShowWindow _slideShowWnd = null;
        /// <summary>
        /// Acts only when the value changes. The old hook is released before the new window is
        /// stored, so this object holds at most one hook. Setting null only releases. If
        /// registering the hook throws, the error is logged and the window stays stored.
        /// </summary>
        public SlideShowWindow SlideShowWnd { get => _slideShowWnd; set
            {
                if (value != _slideShowWnd)
                {
                    ReleaseCallWndProc();
                    _slideShowWnd = value;
                    if (_slideShowWnd != null)
                    {
                        try
                        {
                            _procRetHook = new ProcHook(new IntPtr(_slideShowWnd.HWND), Definations.WindowsHookType.WH_CALLWNDPROCRET, Globals.ThisAddIn.log);
                            _procRetHook.WndProcRetCallBack += new ProcHook.WndHookCallBackHanlder(WndProcRetHookCallBack);
                        }
                        catch (Exception e)
                        {
                            Globals.ThisAddIn.log("Register hook for WH_CALLWNDPROCRET failed! " + e.ToString(), Definations.LogLevel.Error);
                        }
                    }
                        
                }
            }
        }
        public bool NeedResetFocusForSlideShowWnd = false;
        public bool NeedToActiveSlideShowWnd = false;

        /// <summary>
        /// Created in the SlideShowWnd setter and disposed in ReleaseCallWndProc.
        /// </summary>
        private ProcHook _procRetHook;
        private ProcHook _procHook;
        private ProcHook _msgHook;

        private void ProcHook_WndHookError(int hookCode, string msg)
        {
            // X4 prints the hook code as four hex digits, so code 4 is logged as 0004.
            Globals.ThisAddIn.log($"Windows Hook Code {hookCode.ToString("X4")}: {msg}", Definations.LogLevel.Error);
        }
        private void ProcHook_WndHookCallBack(int hookCode, object obj)
        {
            // The callback payload is serialized to JSON and logged at Debug level.
            Globals.ThisAddIn.log($"Windows Hook Code {hookCode.ToString("X4")}: " + JsonConvert.SerializeObject(obj), Definations.LogLevel.Debug);
        }


        public NTWinInfo()
        {
            
        }

        /// <summary>
        /// Passing always=true skips the guard. Otherwise the method goes on only when
        /// NeedToActiveSlideShowWnd is set and WndUtils.GetCurrentHWND() equals the slide show
        /// HWND. Because of short-circuiting, the logged SlideShowWndIsTop stays false whenever the
        /// flag is false. SlideShowWnd must be non-null, since this comparison is not inside a try.
        /// </summary>
        internal void SlideShowWindowActivate(bool always = false)
        {
            
            if (!always)
            {
                bool SlideShowWndIsTop = false;

                
                if (!NeedToActiveSlideShowWnd || (SlideShowWndIsTop = (WndUtils.GetCurrentHWND() != this.SlideShowWnd.HWND)))
                {
                    Globals.ThisAddIn.log($"No Active SlideShowWindow for NeedToActiveSlideShowWnd = {NeedToActiveSlideShowWnd} or SlideShowWndIsTop = {SlideShowWndIsTop}");
                    return;
                }   
            }
            if (NeedResetFocusForSlideShowWnd)
            {
                Globals.ThisAddIn.log("SlideShowWindow need to Deactivate first.");
                // The flag is cleared before deactivating, so the focus bounce happens once per
                // request.
                NeedResetFocusForSlideShowWnd = false;
                this.SlideShowWindowDeactivate();

            }
            
            try
            {
                this.SlideShowWnd.Activate();
                Globals.ThisAddIn.log($"addin Active SlideShowWindow finally");
                // For the WPP application version, the window is also activated through WndUtils
                // by HWND, in addition to the COM Activate call.
                if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                {
                    WndUtils.Activate(this.SlideShowWnd.HWND);
                }
                
            }
            catch (Exception e)
            {
                Globals.ThisAddIn.log($"addin Active SlideShowWindow finally failed. " + e.ToString(), Definations.LogLevel.Debug);
            }
                
        }

        /// <summary>
        /// Each step has its own try block, so a failed slide show activation still lets the debug
        /// window take focus. The debug window gets the cached rectangle. Its last argument is true
        /// when there is no active presentation or that presentation's data is complete.
        /// </summary>
        internal void SlideShowWindowDeactivate()
        {
            try
            {
                this.SlideShowWnd.Activate();
                Globals.ThisAddIn.log($"addin Try active SlideShowWindow");
            }
            catch (Exception e)
            {
                Globals.ThisAddIn.log($"addin Try active SlideShowWindow failed. " + e.ToString(), Definations.LogLevel.Debug);
            }

            try
            {
                Globals.ThisAddIn.ShowDebugWin_ExchangeFocus(Globals.ThisAddIn.wLeft, Globals.ThisAddIn.wTop, Globals.ThisAddIn.wWidth, Globals.ThisAddIn.wHeight, Globals.ThisAddIn.ActivePres == null || Globals.ThisAddIn.ActivePres.DataCompleted);
                Globals.ThisAddIn.log($"addin Active DebugWnd");
            }
            catch (Exception e)
            {
                Globals.ThisAddIn.log($"addin Active DebugWnd failed. " + e.ToString(), Definations.LogLevel.Debug);
            }

        }

        internal void TryActivate(bool async = true)
        {
            // An anonymous object with cmd "activate" is passed to RainMessager.WSSend along with
            // the async flag.
            var d = new
            {
                cmd = "activate"
            };
            Globals.ThisAddIn.RainMessager.WSSend(d, async);
        }

        public void Close()
        {
            // Closing goes through Window_Closed, whose only job is releasing the hook.
            this.Window_Closed(this, new EventArgs());
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            ReleaseCallWndProc();
        }
        private void ReleaseCallWndProc()
        {
            if (_procRetHook != null)
            {

                try
                {
                    _procRetHook.WndHookCallBack -= new ProcHook.HookCallBackTest(this.ProcHook_WndHookCallBack);
                    _procRetHook.WndProcRetCallBack -= new ProcHook.WndHookCallBackHanlder(WndProcRetHookCallBack);
                }
                catch (Exception e)
                {
                    Globals.ThisAddIn.log("Release hook for WH_CALLWNDPROCRET failed! " + e.ToString(), Definations.LogLevel.Warn);
                }
                // _procRetHook is set to null only if Dispose succeeds. If Dispose throws, a later
                // release tries again.
                try
                {
                    _procRetHook.Dispose();
                    _procRetHook = null;
                }
                catch (Exception e)
                {
                    Globals.ThisAddIn.log("Dispose hook for WH_CALLWNDPROCRET failed! " + e.ToString(), Definations.LogLevel.Warn);
                }
                
            }
        }

        /// <summary>
        /// Runs for hook callbacks. The COM window properties are read synchronously on the add-in
        /// dispatcher and converted from points to pixels by 96/72, so Left 540 pt becomes 720 px.
        /// If GetWndClientBounds returns false, the rectangle is built from Left, Top, Width and
        /// Height instead.
        /// </summary>
        internal void WndProcRetHookCallBack()
        {
            var bounds = new System.Drawing.Rectangle();
            Globals.ThisAddIn.Dispatcher.Invoke(() =>
            {

                if (SlideShowWnd != null && !WndUtils.GetWndClientBounds(new IntPtr(SlideShowWnd.HWND),
                    (int)Math.Round(SlideShowWnd.Left * 96f / 72f),
                    (int)Math.Round(SlideShowWnd.Top * 96f / 72f), 
                    ref bounds))
                {
                    bounds = new System.Drawing.Rectangle((int)Math.Round(SlideShowWnd.Left * 96f / 72f),
                    (int)Math.Round(SlideShowWnd.Top * 96f / 72f),
                    (int)Math.Round(SlideShowWnd.Width * 96f / 72f),
                    (int)Math.Round(SlideShowWnd.Height * 96f / 72f));
                }
            });
            // An empty rectangle is ignored. This covers the case where SlideShowWnd is null and
            // bounds was never filled.
            if(bounds.Width > 0 && bounds.Height > 0)
            {
                // ResetAllWndPos is called only when some edge differs from the cached wLeft,
                // wTop, wRight or wBottom, so repeated messages with the same bounds cause no
                // repositioning.
                if (bounds.Left != Globals.ThisAddIn.wLeft
                || bounds.Top != Globals.ThisAddIn.wTop
                || bounds.Right != Globals.ThisAddIn.wRight
                || bounds.Bottom != Globals.ThisAddIn.wBottom)
                {
                    Globals.ThisAddIn.ResetAllWndPos(SlideShowWnd, bounds, true);
                }
            }
            

        }

        

    }
}
