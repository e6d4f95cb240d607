/*
 * Ribbon commands that act on the current presentation by opening a browser page, a dialog or a
 * server request. The browser commands build a login token from the user's auth plus the server
 * timestamp, encrypt it with a key made from a fixed prefix and the user id, URL-escape it and
 * format it into a configured link; an encryption error shows its message and stops. The two
 * question-library commands post to a template-id endpoint to check access and go on only when the
 * reply parses and reports OK. Upload and new-question commands check for slides, an active
 * presentation and network first, and Globals.ThisAddIn.HasForm is set true around each modal
 * dialog and reset after it. Behaviour-log calls pair an opening entry with a closing entry that
 * reuses its id.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using Newtonsoft.Json;
using Rain.Problem;
using DocumentFormat.OpenXml.Drawing;
using Rain.Conf;
using System.Security.Cryptography;
using Rain.Properties;
using Rain.Logs;
using Microsoft.Win32;
using DocumentFormat.OpenXml.Spreadsheet;
using System.IO.Packaging;
using System.Windows.Interop;
using RainData.Properties;
using Rain.Definations;
using static Rain.Problem.Polling;
using Rain.Data;
using Microsoft.Web.WebView2.Core;
using static Rain.Problem.InfoSlide;

namespace Rain
{
    public partial class RainRibbon
    {
        void ShowVideoCenter(Presentation pres)
        {
            // The second Log call reuses the id returned by the first, so the two calls bracket
            // the opening of the video chooser under behaviour code ACTION_ADDMOOCVIDEO.
            var logID = BehaviorLogManager.Log(BehaviorLog.INDEX_NEWCREATE, BehaviorLog.ACTION_ADDMOOCVIDEO, DateTime.UtcNow);
            Globals.ThisAddIn.ShowVideoChooser();
            BehaviorLogManager.Log(logID, BehaviorLog.ACTION_ADDMOOCVIDEO, null, DateTime.UtcNow, true);
        }

        /// <summary>
        /// Opens the web paper library page in the browser, logged as ACTION_SHARELINK under
        /// INDEX_NEWCREATE.
        /// </summary>
        void UploadToWebPaper(Presentation pres)
        {
            var logID = BehaviorLogManager.Log(BehaviorLog.INDEX_NEWCREATE, BehaviorLog.ACTION_SHARELINK, DateTime.UtcNow);
            // The server timestamp is appended to the raw auth, so the encrypted token changes
            // with time.
            string Auth = Globals.ThisAddIn.ActiveUser.Auth + Utils.GetServerTimeStamp();
            Exception ex = null;
            // The key is a fixed prefix plus the numeric user id; when encryption fails, ex is set
            // and no link is built.
            string authEncrypted = Utils.GetEncryptString(Auth, "RainID" + Globals.ThisAddIn.ActiveUser.UserIdInt.ToString(), out ex);
            if (ex != null)
            {
                MessageBoxManager.Show_InvokeRequired(ex.Message, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            // EscapeDataString writes spaces as %20, which are turned back into '+'; the format
            // arguments are user id, token, a fixed app version, the current UI culture name and
            // the page path with autoOpen.
            var link = string.Format(Config.PPT_LINKS, Globals.ThisAddIn.ActiveUser.UserIdInt.ToString(), Uri.EscapeDataString(authEncrypted).Replace("%20", "+"), "5.2", ResourcesManager.CurrentUsedCultureName, "/v2/web/repository/paperlib?autoOpen=true");
            Globals.ThisAddIn.log("New WebPaper Link opened.");
            RainUtils.Utils.LaunchBrowser(link);
            // Written only after the browser was launched; the encryption-failure return above
            // skips this closing entry.
            BehaviorLogManager.Log(logID, BehaviorLog.ACTION_SHARELINK, null, DateTime.UtcNow, true);
        }
        /// <summary>
        /// Runs its checks in order: slides present, active presentation, network, token; the first
        /// that fails ends the command before any dialog.
        /// </summary>
        void CreateCourseOrAbility(Presentation pres)
        {
            if (pres.Slides.Count <= 0)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_UPLOAD_ERRORMSG_PRESENTATIONISEMPTY, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            // Its result replaces pres; null ends the command with no message of its own here.
            pres = Globals.ThisAddIn.CheckActivePresentation(pres);
            if (pres == null)
                return;
            if (!Globals.ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            try
            {
                // The returned token is not kept; only whether the call throws matters, and a
                // throw shows its message and stops.
                Utils.GetRainToken_V3("public", true);
            }
            catch (Exception ex)
            {
                MessageBoxManager.Show_InvokeRequired(ex.Message, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            // The usage report is best-effort: a failure is logged as a warning and the upload
            // flow continues.
            try
            {
                string counter = null;
                string version = null;
                // counter is sent as appVer and version as appVerInt.
                Globals.ThisAddIn.GetAppVersionInfo(out counter, out version);
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "addinreport", appVer = counter, appVerInt = version, action = "upload" }, false);
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("Op addinreport Error. " + ex.ToString(), LogLevel.WARNING);
            }
            // The confirm form picks the upload target; its CID decides which upload form follows.
            UploadConfirmForm ucf = new UploadConfirmForm(pres);
            Globals.ThisAddIn.HasForm = true;
            var dr = ucf.ShowDialog();
            Globals.ThisAddIn.HasForm = false;
            if (dr == DialogResult.OK)
            {
                // CID 2 routes to the paper upload form, any other value to the general upload
                // form; both get the chosen target id and name.
                if (ucf.CID == 2)
                {
                    Rain.Paper.PaperUploadForm puf = new Paper.PaperUploadForm(pres);
                    puf.TargetID = ucf.TargetID;
                    puf.TargetName = ucf.TargetName;
                    Globals.ThisAddIn.HasForm = true;
                    puf.ShowDialog();
                    Globals.ThisAddIn.HasForm = false;
                }
                else
                {
                    Rain.PPTalk.UploadForm uf = new PPTalk.UploadForm(pres);
                    uf.TargetID = ucf.TargetID;
                    uf.TargetName = ucf.TargetName;
                    Globals.ThisAddIn.HasForm = true;
                    uf.ShowDialog();
                    Globals.ThisAddIn.HasForm = false;
                }
                // Called whenever the confirm form returned OK, whatever the second form returned.
                Globals.ThisAddIn.BuyRainCoursewareNow();
            }
        }

        void ShareAbilityLink(Presentation pres)
        {
            // Builds the token the same way as UploadToWebPaper but formats it into ADD_LINK with
            // four arguments and no page path.
            var logID = BehaviorLogManager.Log(BehaviorLog.INDEX_NEWCREATE, BehaviorLog.ACTION_SHARELINK, DateTime.UtcNow);
            string Auth = Globals.ThisAddIn.ActiveUser.Auth + Utils.GetServerTimeStamp();
            Exception ex = null;
            string authEncrypted = Utils.GetEncryptString(Auth, "RainID" + Globals.ThisAddIn.ActiveUser.UserIdInt.ToString(), out ex);
            if (ex != null)
            {
                MessageBoxManager.Show_InvokeRequired(ex.Message, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            // UserIdInt is passed as a number here; string.Format converts it to text.
            var link = string.Format(Config.ADD_LINK,
                Globals.ThisAddIn.ActiveUser.UserIdInt,
                Uri.EscapeDataString(authEncrypted).Replace("%20", "+"),
                "5.2",
                ResourcesManager.CurrentUsedCultureName);
            Globals.ThisAddIn.log("Share Link opened.");
            RainUtils.Utils.LaunchBrowser(link);
            BehaviorLogManager.Log(logID, BehaviorLog.ACTION_SHARELINK, null, DateTime.UtcNow, true);
        }

        /// <summary>
        /// Checks the user's access through the template-id request, then opens the question
        /// chooser with false.
        /// </summary>
        void GenWechatQuesLib(Presentation pres)
        {
            if (!Globals.ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            try
            {
                var user = Globals.ThisAddIn.ActiveUser;
                // Same payload as GenQuesLib: user id, auth, fixed app version, culture name and a
                // fixed template_key value.
                var tryPara = new { uid = user.UserIdInt, auth = user.Auth, appver = "5.2", lang = ResourcesManager.CurrentUsedCultureName , template_key = "template_key"};
                var tryRet = Utils.PostJSON_V3("/c27/external/xuekewang/get_ppt_temp_template_ids/", Globals.ThisAddIn.ActiveUser.Cookie, null, tryPara);
                // A null reply or one not OK shows the communicate-failed message; an OK reply is
                // then parsed and checked for its own OK flag.
                if (tryRet != null && tryRet.OK)
                {
                    try
                    {
                        Globals.ThisAddIn.log("Try Auth with Library Get Template Ids: " + tryRet.Response, LogLevel.DEBUG);
                        var tempIdsRet = new TempIdsRet();
                        // PopulateObject fills a fresh TempIdsRet from the reply text; text that
                        // is not valid JSON throws into the inner catch, which shows the
                        // JSON-failed message.
                        JsonConvert.PopulateObject(tryRet.Response, tempIdsRet);
                        if (!tempIdsRet.OK)
                        {
                            if (!string.IsNullOrEmpty(tempIdsRet.msg))
                            {
                                MessageBoxManager.Show_InvokeRequired(tempIdsRet.msg, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            }
                            else
                            {
                                MessageBoxManager.Show_InvokeRequired(string.Format("code: {0}, success: {1}", tempIdsRet.code, tempIdsRet.success), RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            }
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("Try Auth Error (Deserialize): " + ex.ToString(), LogLevel.ERROR);
                        MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        return;
                    }
                }
                else
                {
                    MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return;
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("Try Auth Error (Web Request): " + ex.ToString(), LogLevel.ERROR);
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            // Reached only when the access check passed; the parsed template ids are not used
            // beyond that check.
            Globals.ThisAddIn.ShowQuestionsChooser(false);
        }

        /// <summary>
        /// Same access check as GenWechatQuesLib, then records use and runs the chooser and
        /// progress forms modally.
        /// </summary>
        void GenQuesLib(Presentation pres)
        {
            if (!Globals.ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            try
            {
                var user = Globals.ThisAddIn.ActiveUser;
                var tryPara = new { uid = user.UserIdInt, auth = user.Auth, appver = "5.2", lang = ResourcesManager.CurrentUsedCultureName, template_key = "template_key" };
                var tryRet = Utils.PostJSON_V3("/c27/external/xuekewang/get_ppt_temp_template_ids/", Globals.ThisAddIn.ActiveUser.Cookie, null, tryPara);
                if (tryRet != null && tryRet.OK)
                {
                    try
                    {
                        Globals.ThisAddIn.log("Try Auth with XueKeWang Get Template Ids: " + tryRet.Response, LogLevel.DEBUG);
                        var tempIdsRet = new TempIdsRet();
                        JsonConvert.PopulateObject(tryRet.Response, tempIdsRet);
                        if (!tempIdsRet.OK)
                        {
                            if (!string.IsNullOrEmpty(tempIdsRet.msg))
                            {
                                MessageBoxManager.Show_InvokeRequired(tempIdsRet.msg, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            }
                            else
                            {
                                MessageBoxManager.Show_InvokeRequired(string.Format("code: {0}, success: {1}", tempIdsRet.code, tempIdsRet.success), RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            }
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("Try Auth Error (Deserialize): " + ex.ToString(), LogLevel.ERROR);
                        MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        return;
                    }
                }
                else
                {
                    MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return;
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("Try Auth Error (Web Request): " + ex.ToString(), LogLevel.ERROR);
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            // Use is recorded once access is confirmed, before the user chooses, so cancelling the
            // chooser still counts.
            Globals.ThisAddIn.ReportUse_ProblemLib(1);
            var qs = new QuestionsChooserForm();
            Globals.ThisAddIn.HasForm = true;
            var dr = qs.ShowDialog();
            Globals.ThisAddIn.HasForm = false;
            if (dr == DialogResult.OK)
            {
                // The progress form receives the presentation, the template key picked in the
                // chooser and the fixed mode 2.
                var qpf = new QuestionsProgressForm(pres, qs.Tempkey, 2);
                Globals.ThisAddIn.HasForm = true;
                qpf.ShowDialog();
                Globals.ThisAddIn.HasForm = false;
            }
        }

        /// <summary>
        /// Opens the course market page; unlike the other link builders it uses the string UserId
        /// both in the key and in the link.
        /// </summary>
        void ShowRainStore(Presentation pres)
        {
            string authEncrypted = "";
            var userName = "";
            var Auth = Globals.ThisAddIn.ActiveUser.Auth + Utils.GetServerTimeStamp();
            userName = Globals.ThisAddIn.ActiveUser.UserId;
            Exception ex = null;
            authEncrypted = Utils.GetEncryptString(Auth, "RainID" + userName, out ex);
            if (ex != null)
            {
                MessageBoxManager.Show_InvokeRequired(ex.Message, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            // Formatted with user name, escaped token and the fixed app version; the token's
            // spaces come back as '+' as in the other links.
            RainUtils.Utils.LaunchBrowser(string.Format(Conf.Config.RAIN_COURSE_MARKET, userName, Uri.EscapeDataString(authEncrypted).Replace("%20", "+"), "5.2"));
        }

        /// <summary>
        /// Queues a "feedback" request only while the connection is up, with the same guard as
        /// NewLesson.
        /// </summary>
        void Raterate(Presentation pres)
        {
            if (!Globals.ThisAddIn.RainMessager.ConnectionThreadIsAlive || Globals.ThisAddIn.RainMessager.RetryConnExe)
            {
                return;
            }
            try
            {
                // Any exception from queuing is swallowed, so the click has no visible effect on
                // failure.
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "feedback" }, true);
            }
            catch { }
        }

        /// <summary>
        /// Same slide, active-presentation and network checks as CreateCourseOrAbility, without the
        /// token step.
        /// </summary>
        void NewQuestion(Presentation pres)
        {
            if (pres.Slides.Count <= 0)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_UPLOAD_ERRORMSG_PRESENTATIONISEMPTY, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            pres = Globals.ThisAddIn.CheckActivePresentation(pres);
            if (pres == null)
                return;
            if (!Globals.ThisAddIn.RainMessager.IsNetworkOK)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            // null is passed as the argument of ShowNewCreateProblemsCtrl.
            Globals.ThisAddIn.ShowNewCreateProblemsCtrl(null);
        }
    }
}
