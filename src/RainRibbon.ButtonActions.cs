/*
 * Handles the ribbon's button actions for the active presentation. The parameterless click
 * handlers only forward to helper methods. Each action that takes a presentation runs guard checks
 * in a fixed order: null presentation, empty slide deck, then connection or network state. On
 * failure it shows an error box or returns silently; on success it queues a socket request, opens
 * a pane or modal form, or launches a browser. The three browser actions share one token recipe.
 * The upload and share-link actions bracket their work with paired behavior-log calls, and modal
 * dialogs set ThisAddIn.HasForm while they are open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Controls;

using Microsoft.Office.Tools.Ribbon;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

using Rain.Logs;
using Rain.Paper;
using Rain.PaperGenerateTool;
using Rain.PPTalk;
using Rain.Problem;


namespace Rain
{
    public partial class RainRibbon : RibbonBase
    {
        // This part writes ThisAddIn.X for Globals.ThisAddIn.X.
        private static ThisAddIn ThisAddIn => Globals.ThisAddIn;

        /// <summary>
        /// The handlers of this kind take no sender or event arguments, so they can't serve
        /// directly as a RibbonControlEventHandler; each one only forwards to its helper.
        /// </summary>
        private void ApplyResourcesBtn_Click()
        {
            ApplyResources();
        }

        private void ResetSwitchConfigIndexBtn_Click()
        {
            ResetSwitchConfigIndexBtns();
        }

        private void resetSwitchConfigIndexGroup_Load()
        {
            ResetSwitchConfigIndexUI();
        }

        private void SwitchLogin_Click()
        {
            SwitchLoginBtn();
        }

        private void SwitchLesson_Click()
        {
            SwitchLessonBtn();
        }

        private void ResetPrepAssistantBtn_Click()
        {
            ResetPrepAssistantBtn();
        }

        private void ResetAIResourceBtn_Click()
        {
            ResetAIResourceBtn();
        }

        /// <summary>
        /// Sends a newlesson request for the presentation's file path, but only when the connection
        /// is usable and no lesson is running.
        /// </summary>
        void NewLessonBtnPressedAction(PowerPoint.Presentation pres)
        {
            // Returns without any message while the connection thread is down or a reconnection is
            // running, because the request below goes out through RainMessager.
            if (!ThisAddIn.RainMessager.ConnectionThreadIsAlive || ThisAddIn.RainMessager.RetryConnExe)
                return;

            // An active lesson with a non-empty Id blocks a second one. An ActiveLesson that is
            // null, or has a null or empty Id, counts as no lesson.
            if (ThisAddIn.ActiveLesson != null && !string.IsNullOrEmpty(ThisAddIn.ActiveLesson.Id))
                return;

            if (pres.Slides.Count <= 0)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_LESSON_ERRORMSG_PRESENTATIONISEMPTY,
                    RainData.Properties.Resources.String_GENERAL_ERROR,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            var title = GetDefaultTitle(pres);

            // When GetDefaultTitle gives null or empty, the request leaves out the title key
            // entirely rather than sending an empty title.
            if (!string.IsNullOrEmpty(title))
            {
                ThisAddIn.RainMessager.WSSendQ(new { op = "newlesson", filepath = pres.FullName, title }, true);
            }
            else
            {
                ThisAddIn.RainMessager.WSSendQ(new { op = "newlesson", filepath = pres.FullName }, true);
            }
        }
        
        /// <summary>
        /// Opens the replace-problem control for the problem recorded as selected in this
        /// presentation.
        /// </summary>
        void ReplaceProblemAction(PowerPoint.Presentation pres)
        {

            if (pres == null)
            {
                return;
            }
            RainProblem problem = null;
            // selectedProblemTable holds one entry per presentation. A missing entry and an entry
            // mapped to null are handled the same way below.
            if (ThisAddIn.selectedProblemTable.ContainsKey(pres))
            {
                problem = ThisAddIn.selectedProblemTable[pres];
            }
            // With no selected problem, the change-question button is hidden and nothing opens.
            // This happens before the network check, so it happens offline too.
            if (problem == null)
            {
                ShowChangeQuestionBtn(false);
                return;
            }

            if (!ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL,
                           RainData.Properties.Resources.String_GENERAL_ERROR,
                           MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            ThisAddIn.ShowReplaceProblemCtrl(problem);


        }
        void ImportVideoBtnPressedAction(PowerPoint.Presentation pres)
        {
            // The behavior log is opened with INDEX_NEWCREATE and start time, and the returned id
            // closes the same entry with an end time once the chooser returns; both calls must use
            // the same code.
            var blid = BehaviorLogManager.Log(BehaviorLog.INDEX_NEWCREATE, BehaviorLog.ACTION_ADDMOOCVIDEO, DateTime.UtcNow);
            ThisAddIn.ShowVideoChooser(false);
            BehaviorLogManager.Log(blid, BehaviorLog.ACTION_ADDMOOCVIDEO, null, DateTime.UtcNow, true);
        }

        /// <summary>
        /// Opens the paper library page in the browser, signed in through an encrypted token.
        /// </summary>
        void WebPaperAction(PowerPoint.Presentation pres)
        {
            var blid = BehaviorLogManager.Log(BehaviorLog.INDEX_NEWCREATE, BehaviorLog.ACTION_SHARELINK, DateTime.UtcNow);
            var now = Utils.GetServerTimeStamp();
            // The token source is the user's Auth string with the server timestamp appended. For
            // example, Auth "abc" and stamp 123 give "abc123".
            var codestr = ThisAddIn.ActiveUser.Auth + now;

            Exception ex;
            // The key is "RainID" followed by the numeric user id, so user 42 gives "RainID42".
            // Failures come back through ex rather than as a thrown exception.
            var encrypted = Utils.GetEncryptString(codestr, "RainID" + ThisAddIn.ActiveUser.UserIdInt, out ex);
            if (ex != null)
            {
                MessageBoxManager.Show_InvokeRequired(ex.Message,
                           RainData.Properties.Resources.String_GENERAL_ERROR,
                           MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            // EscapeDataString percent-encodes the token, then each %20 is turned into +. The five
            // arguments fill placeholders 0 to 4 of PPT_LINKS in order: user id, token, the
            // literal "5.7", culture name, and the paper library path.
            var link = string.Format(Rain.Conf.Config.PPT_LINKS, ThisAddIn.ActiveUser.UserIdInt,
                Uri.EscapeDataString(encrypted).Replace("%20","+"), "5.7",
                ResourcesManager.CurrentUsedCultureName, "/v2/web/repository/paperlib?autoOpen=true");

            ThisAddIn.log("New WebPaper Link opened.", Definations.LogLevel.Info);
            RainUtils.Utils.LaunchBrowser(link);
            BehaviorLogManager.Log(blid, BehaviorLog.ACTION_SHARELINK, null, DateTime.UtcNow, true);
        }

        /// <summary>
        /// Uploads the presentation after a chain of checks, a confirm dialog, and then one of two
        /// upload forms.
        /// </summary>
        void UploadAction(PowerPoint.Presentation pres)
        {
            if (pres.Slides.Count <= 0)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_UPLOAD_ERRORMSG_PRESENTATIONISEMPTY,
                    RainData.Properties.Resources.String_GENERAL_ERROR,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            // Later steps use whatever CheckActivePresentation returns instead of the presentation
            // passed in. Null stops the upload with no message.
            pres = ThisAddIn.CheckActivePresentation(pres);
            if (pres == null)
            {
                return;
            }

            if (!ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL,
                           RainData.Properties.Resources.String_GENERAL_ERROR,
                           MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            try
            {
                // The returned config is discarded; the call matters only because its exception,
                // if any, is shown and ends the upload.
                Utils.GetUploadConfig("ppt_slide", true);
            }
            catch (Exception ex)
            {
                MessageBoxManager.Show_InvokeRequired(ex.Message,
                        RainData.Properties.Resources.String_GENERAL_ERROR,
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            UploadConfirmForm uploadconfirmForm;
            // The addinreport message is best-effort: a failure is only logged, and the upload
            // dialog still opens.
            try
            {
                string appversion;
                string codename;
                ThisAddIn.GetAppVersionInfo(out appversion, out codename);
                ThisAddIn.RainMessager.WSSendQ(new { op = "addinreport", appVer = appversion, appVerInt = codename, action = "upload" }, false);
            }
            catch (Exception e)
            {
                ThisAddIn.log("Op addinreport Error. " + e.ToString(), Definations.LogLevel.Error);
            }
            uploadconfirmForm = new UploadConfirmForm(pres);
            // HasForm is true exactly while a modal dialog is open here, and is set back to false
            // once ShowDialog returns.
            ThisAddIn.HasForm = true;
            var ret = uploadconfirmForm.ShowDialog();
            ThisAddIn.HasForm = false;

            if (ret == DialogResult.OK)
            {
                // A CID of 2 opens PaperUploadForm; any other value opens UploadForm. Both forms
                // receive the target id and name chosen in the confirm dialog.
                if (uploadconfirmForm.CID == 2)
                {
                    var form = new PaperUploadForm(pres);
                    form.TargetID = uploadconfirmForm.TargetID;
                    form.TargetName = uploadconfirmForm.TargetName;
                    ThisAddIn.HasForm = true;
                    form.ShowDialog();
                    ThisAddIn.HasForm = false;
                }
                else
                {
                    UploadForm form = new UploadForm(pres);
                    form.TargetID = uploadconfirmForm.TargetID;
                    form.TargetName = uploadconfirmForm.TargetName;
                    ThisAddIn.HasForm = true;
                    form.ShowDialog();
                    ThisAddIn.HasForm = false;
                }
                // Runs after either upload form closes, whatever that form returned, but only when
                // the confirm dialog ended with OK.
                ThisAddIn.BuyRainCoursewareNow();
            }

        }

        void ShareLinkBtnPressedAction(PowerPoint.Presentation pres)
        {
            // This reuses log code ACTION_SHARELINK, as the paper library action does, so the two are
            // not told apart in the behavior log.
            var blid = BehaviorLogManager.Log(BehaviorLog.INDEX_NEWCREATE, BehaviorLog.ACTION_SHARELINK, DateTime.UtcNow);
            var now = Utils.GetServerTimeStamp();
            var codestr = ThisAddIn.ActiveUser.Auth + now;

            Exception ex;
            var encrypted = Utils.GetEncryptString(codestr, "RainID" + ThisAddIn.ActiveUser.UserIdInt, out ex);
            if (ex != null)
            {
                MessageBoxManager.Show_InvokeRequired(ex.Message,
                           RainData.Properties.Resources.String_GENERAL_ERROR,
                           MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            // Unlike the paper library link, ADD_LINK gets only four arguments: user id, escaped
            // token, "5.7" and culture name, with no page path.
            var link = string.Format(Rain.Conf.Config.ADD_LINK, ThisAddIn.ActiveUser.UserIdInt,
                Uri.EscapeDataString(encrypted).Replace("%20", "+"), "5.7",
                ResourcesManager.CurrentUsedCultureName);

            ThisAddIn.log("Share Link opened.", Definations.LogLevel.Info);
            RainUtils.Utils.LaunchBrowser(link);
            BehaviorLogManager.Log(blid, BehaviorLog.ACTION_SHARELINK, null, DateTime.UtcNow, true);
        }

        /// <summary>
        /// Checks the network only. The presentation argument is not used, and the chooser is
        /// opened through a static call.
        /// </summary>
        void ImportProblemBtnPressedAction(PowerPoint.Presentation pres)
        {
            if (!ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL,
                           RainData.Properties.Resources.String_GENERAL_ERROR,
                           MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            QuestionsChooserForm.ShowQuestionsChooserForm();

        }
        /// <summary>
        /// 显示题库选择控件
        /// </summary>
        /// <param name="pres"></param>
        void SearchProblemBtnPressedAction(PowerPoint.Presentation pres)
        {
            if (!ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL,
                           RainData.Properties.Resources.String_GENERAL_ERROR,
                           MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            ThisAddIn.ShowQuestionsChooser(false);
        }

        /// <summary>
        /// The checks run in this order: null presentation returns silently, an empty deck gets an
        /// error box, then network failure gets an error box.
        /// </summary>
        void NewProblemBtnPressedAction(PowerPoint.Presentation pres)
        {
            if (pres == null)
            {
                return;
            }
            if (pres.Slides.Count <= 0)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_GENERAL_ERRORMSG_PRESENTATIONISEMPTY,
                    RainData.Properties.Resources.String_GENERAL_ERROR,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            if (!ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL,
                           RainData.Properties.Resources.String_GENERAL_ERROR,
                           MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            // The control is opened with null, not with the presentation.
            ThisAddIn.ShowNewCreateProblemsCtrl(null);
        }
        void AIResourceBtnPressedAction(PowerPoint.Presentation pres)
        {
            if (pres == null)
            {
                return;
            }
            if (pres.Slides.Count <= 0)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_GENERAL_ERRORMSG_PRESENTATIONISEMPTY,
                    RainData.Properties.Resources.String_GENERAL_ERROR,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            if (!ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL,
                           RainData.Properties.Resources.String_GENERAL_ERROR,
                           MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            // Same guard order as the new-problem action; the presentation and true are passed on
            // to the AI resource control.
            ThisAddIn.ShowAIResourceCtrl(pres, true);
        }

        void AIAssistantBtnPressedAction(PowerPoint.Presentation pres)
        {
            if (pres == null)
            {
                return;
            }
            if (pres.Slides.Count <= 0)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_GENERAL_ERRORMSG_PRESENTATIONISEMPTY,
                    RainData.Properties.Resources.String_GENERAL_ERROR,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            if (!ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL,
                           RainData.Properties.Resources.String_GENERAL_ERROR,
                           MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            // Opens the AI assistant control for the presentation once the same three guards pass.
            ThisAddIn.ShowAIAssistantCtrl(pres, true);
        }

        /// <summary>
        /// Unlike the two AI actions, this one has no empty-deck check, so the prep assistant also
        /// opens for a presentation with no slides.
        /// </summary>
        void PrepAssistantBtnPressedAction(PowerPoint.Presentation pres)
        {
            if (pres == null)
            {
                return;
            }
            if (!ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL,
                           RainData.Properties.Resources.String_GENERAL_ERROR,
                           MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }
            ThisAddIn.ShowPrepAssistantCtrl(pres, true);
        }
        
        /// <summary>
        /// Opens the course market page with a token built like the other links. This one uses the
        /// string UserId, not UserIdInt, both in the key and in the link.
        /// </summary>
        void MarketCourseAction(PowerPoint.Presentation pres)
        {
            string uid = "";
            string token = "";
            var now = Utils.GetServerTimeStamp();
            var codestr = ThisAddIn.ActiveUser.Auth + now;
            uid = ThisAddIn.ActiveUser.UserId;

            Exception ex;
            token = Utils.GetEncryptString(codestr, "RainID" + uid, out ex);
            if (ex != null)
            {
                MessageBoxManager.Show_InvokeRequired(ex.Message,
                            RainData.Properties.Resources.String_GENERAL_ERROR,
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            // Three arguments fill RAIN_COURSE_MARKET: user id, the escaped token with %20 turned
            // into +, and "5.7". No culture name is passed.
            RainUtils.Utils.LaunchBrowser(string.Format(Rain.Conf.Config.RAIN_COURSE_MARKET,
                uid, Uri.EscapeDataString(token).Replace("%20", "+"), "5.7"));

        }

        void FeedbackBtnPressedAction(PowerPoint.Presentation pres)
        {
            // Same silent guard as the new-lesson action: nothing is sent while the connection
            // thread is down or retrying.
            if (!ThisAddIn.RainMessager.ConnectionThreadIsAlive || ThisAddIn.RainMessager.RetryConnExe)
                return;
            try
            {
                // Any exception from queuing the feedback request is swallowed, so the click then
                // shows nothing.
                ThisAddIn.RainMessager.WSSendQ(new { op = "feedback" }, true);
            }
            catch { }
        }
        /// <summary>
        /// Updates the login button for the given user on the thread behind ThisAddIn.Dispatcher,
        /// so callers on other threads can use it.
        /// </summary>
        void UpdateUserInfo(RainUser user)
        {
            ThisAddIn.Dispatcher.Invoke(() =>{
                updateLoginBtn(user);
            });
        }
    }
}
