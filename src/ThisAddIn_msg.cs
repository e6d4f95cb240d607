/*
 * Small callback objects, each with an empty constructor and an argument-free Invoke that forwards
 * values such as loginID or dialogResult to one UI target: the login dialog, the message module's
 * forms, or the slide-show window. Invoke reads these values by name, so they must be set before
 * it runs. Warning 1591, for missing XML comments on visible members, is turned off here and
 * restored at the end.
 */
#pragma warning disable 1591

namespace Rain
{
    using System.Security.Permissions;
    using Microsoft.Office.Tools;
    using Microsoft.VisualStudio.Tools.Applications.Runtime;
    
    
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    [global::System.Security.Permissions.PermissionSet(global::System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase {

        private sealed partial class CloseLoggingInMsgFormCallback {
            public CloseLoggingInMsgFormCallback() {
            }
            
            internal void Invoke() {
                // Hands dialogResult to the message module, which closes the logging-in form with
                // it.
                modMessage.CloseLoggingInMsgForm(dialogResult);
            }
        }
        
        private sealed partial class ShowQRCodeCallback {
            public ShowQRCodeCallback() {
            }
            
            internal void Invoke() {
                // ShowQRCode runs only when qrcode and loginID are non-null and expireSeconds is
                // positive; for example, expireSeconds of 0 skips the call and nothing is shown.
                if ((qrcode != null)) {
                    if ((loginID != null)) {
                        if ((expireSeconds > 0)) {
                            ThisAddIn.LoginDialog.ShowQRCode(qrcode, loginID, expireSeconds);
                        }
                    }
                }
            }
        }
        
        private sealed partial class ActivateSlideShowCallback {
            public ActivateSlideShowCallback() {
            }
            
            internal void Invoke() {
                // Any exception while reaching the slide-show window is discarded, so Invoke
                // always returns normally.
                try {
                    if ((Globals.ThisAddIn.SlideShowWnd.SlideShowWnd != null)) {
                        // An hwnd of 0 matches any window; otherwise the handles must be equal, so
                        // hwnd 1234 against a window with handle 5678 activates nothing.
                        if (((hwnd == 0) 
                                    || (Globals.ThisAddIn.SlideShowWnd.SlideShowWnd.HWND == hwnd))) {
                            Globals.ThisAddIn.SlideShowWnd.SlideShowWindowActivate(true);
                        }
                    }
                }
                catch {
                }
            }
        }
        
        private sealed partial class LoginSuccessCallback {
            public LoginSuccessCallback() {
            }
            
            internal void Invoke() {
                ThisAddIn.LoginDialog.LoginSuccess(jcmd, loginID, updateProductVersion);
            }
        }
        
        private sealed partial class SendCodeCallback {
            public SendCodeCallback() {
            }
            
            internal void Invoke() {
                ThisAddIn.LoginDialog.SendCode(loginID);
            }
        }
        
        private sealed partial class VerifyCodeCallback {
            public VerifyCodeCallback() {
            }
            
            internal void Invoke() {
                ThisAddIn.LoginDialog.VerifyCode(loginID, error);
            }
        }
        
        private sealed partial class ShowConnErrorCallback {
            public ShowConnErrorCallback() {
            }
            
            internal void Invoke() {
                ThisAddIn.LoginDialog.ShowConnError(errorMsg);
            }
        }
        
        private sealed partial class AppendLogsCallback {
            public AppendLogsCallback() {
            }
            
            internal void Invoke() {
                // Failures while appending to the log form are swallowed, so the logText is
                // dropped instead of raising an error.
                try {
                    modMessage.logForm.appendLogs(logText);
                }
                catch {
                }
            }
        }
    }
}

#pragma warning restore 1591
