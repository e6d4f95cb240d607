/*
 * Forwards login, connection-error, slide-window and log events to their handlers by posting each
 * call through Context, so the login dialog, slide show window and log form are used on that
 * context's thread rather than the caller's. Post does not wait, so each method returns before its
 * handler runs.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Rain.Model;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Rain.Client;

namespace Rain
{
    public partial class ThisAddIn
    {
        internal void loginSuccess(bool jcmd, String loginID, long updateProductVersion)
        {
            // The null state argument goes unused; the arguments reach the dialog through the
            // lambda's closure instead.
            this.Context.Post(d =>
            {
                LoginDialog.LoginSuccess(jcmd, loginID, updateProductVersion);
            }, null);
        }

        internal void sendCode(String loginID)
        {
            this.Context.Post(d =>
            {
                LoginDialog.SendCode(loginID);
            }, null);
        }

        internal void verifyCode(String loginID, VerifyCodeError error)
        {
            this.Context.Post(d =>
            {
                LoginDialog.VerifyCode(loginID, error);
            }, null);
        }

        internal void showConnError(String errorMsg)
        {
            this.Context.Post(d =>
            {
                LoginDialog.ShowConnError(errorMsg);
            }, null);
        }

        internal void slideWindowActivate(int hwnd = 0)
        {
            this.Context.Post((d) =>
            {
                try
                {
                    // With no slide show window there is nothing to activate, so the callback does
                    // nothing.
                    if (Globals.ThisAddIn.SlideShowWnd != null)
                    {
                        // A handle of 0, the default, activates the current slide show window
                        // whatever its handle; any other value activates it only when it equals
                        // that window's HWND.
                        if (hwnd == 0 || Globals.ThisAddIn.SlideShowWnd.HWND == hwnd)
                        {
                            Globals.ThisAddIn.SlideShowWindowActivate(true);
                        }
                    }
                }
                catch
                {

                }
            }, null);
        }

        internal void appendLogs(string logText)
        {
            this.Context.Post((d) =>
            {
                try
                {
                    logForm.appendLogs(logText);
                }
                catch { }
            }, null);
        }
    }
}
