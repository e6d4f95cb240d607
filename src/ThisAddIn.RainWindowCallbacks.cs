/*
 * Handles incoming login, lesson, slideshow and log notifications by passing each one to the
 * dialog, app or log form that deals with it. Every public method wraps its work in a lambda and
 * hands it to pushUIRun on a newly created RainWindow. No state is kept between calls, so the
 * methods can arrive in any order.
 */
using System;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using Rain.Windows;
using Rain.Interface.Message;
using Rain.Launcher;
using Rain.Launcher.Uploader;
using Rain.Interface.Command;
using RainForms;
using Newtonsoft.Json.Linq;
using Rain.Interface;
using Rain.Interface.Data;
using Rain.Common;
using Rain.Analytics;
using Newtonsoft.Json;
using Rain.Data;
using Rain.Windows.Model;
using System.Windows;
using System.Management;
using RainWindows;

namespace Rain {
    public sealed partial class ThisAddIn {
        private void ThisAddIn_Startup(object sender, EventArgs e) {
        }

        void Application_PresentationOpen(Microsoft.Office.Interop.PowerPoint.Presentation Pres) {
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e) {
        }

        #region
        /// <summary>
        /// All four arguments go unchanged to App.EndLessonNowByID; quiet is passed along, not
        /// acted on here.
        /// </summary>
        public void EndLessonNow(bool quiet, string userid, string auth, string lessonid) {
            new RainWindow().pushUIRun(() => {
                App.EndLessonNowByID(quiet, userid, auth, lessonid);
            });
        }
        #endregion

        #region

        public void ShowQRCode(String qrcode, String loginID, int expireSeconds) {
            new RainWindow().pushUIRun(() => {
                // A null code or login ID, or a non-positive lifetime, is dropped without showing
                // anything; for example, expireSeconds of 0 shows no code.
                if (qrcode != null && loginID != null && expireSeconds > 0) {
                    LoginDialog.ShowQRCode(qrcode, loginID, expireSeconds);
                }
            });
        }
        public void SlideShowWindowActivate(int hwnd) {
            new RainWindow().pushUIRun(() => {
                try {
                    // When no slideshow window exists, nothing happens. A zero hwnd matches
                    // whatever window is open; any other value activates the window only if its
                    // HWND equals it.
                    if (Instance.SlideShowWnd != null) {
                        if (hwnd == 0 || Instance.SlideShowWnd.HWND == hwnd)
                            Instance.SlideShowWindowActivate(true);
                    }
                } catch { }
            });
        }

        public void LoginSuccessNoUpdate(String jcmd, String loginID, int updateProductVersion) {
            new RainWindow().pushUIRun(() => {
                LoginDialog.LoginSuccess(jcmd, loginID, updateProductVersion);
            });
        }
        public void LoginShowSendCode(String loginID) {
            new RainWindow().pushUIRun(() => {
                LoginDialog.SendCode(loginID);
            });
        }
        public void LoginShowVerifyCode(String loginID, String error) {
            new RainWindow().pushUIRun(() => {
                LoginDialog.VerifyCode(loginID, error);
            });
        }
        #endregion
        #region 
        public void logEvent(string logText) {
            new RainWindow().pushUIRun(() => {
                // Errors while appending are swallowed, so a failing log form cannot throw out of
                // the queued lambda.
                try {
                    logForm.appendLogs(logText);
                } catch { }
            });
        }
        #endregion
    }
}
