/*
 * Ribbon click handlers that insert problem slides, open a web video dialog and start or resume a
 * lesson, plus helper callbacks for the classroom chooser. Each problem handler follows the same
 * path. It forces the active window into normal view and activates its second pane. It builds a
 * problem object on the current slide and registers it in Globals.ThisAddIn.ProblemTable, keyed by
 * the problem's slide. It then opens the options pane and brackets the work between a start and an
 * end behaviour-log entry. The lesson helpers call the server through Utils and log each failure,
 * and they keep a per-user, per-environment record of clone classrooms as JSON in application
 * settings.
 */
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;

using Ppt = Microsoft.Office.Interop.PowerPoint;
using RainData;
using Rain.Data;
using Rain.Definations;
using Rain.Conf;
using Rain.Logs;
using Newtonsoft.Json.Linq;
using Rain.Data.Lesson;
using Rain.Paper;

namespace Rain
{
    public partial class RainRibbon
    {
        #region Web Video
        /// <summary>
        /// Opens the web video form modally once a presentation is active, and exposes it through
        /// WebVideoDialog while it is open.
        /// </summary>
        private void webVideo_Click(object sender, RibbonControlEventArgs e)
        {
            // CheckActivePresentation returning null stops the handler before any dialog is
            // created.
            if (Globals.ThisAddIn.CheckActivePresentation() == null)
                return;

            try
            {

                Globals.ThisAddIn.WebVideoDialog = new Video.WebVideoForm();
                // HasForm is true only for the time ShowDialog blocks, so other add-in code can
                // tell that a modal form is up; both fields are reset after the dialog closes.
                Globals.ThisAddIn.HasForm = true;
                Globals.ThisAddIn.WebVideoDialog.ShowDialog();
                Globals.ThisAddIn.HasForm = false;
                Globals.ThisAddIn.WebVideoDialog = null;

            }
            catch (Exception ex)
            {
                // Failures are logged at CRITICAL and not rethrown, so the ribbon click always
                // returns normally.
                Globals.ThisAddIn.log("Show WebVideoForm Failed. " + ex.ToString(), LogLevel.CRITICAL);
            }
        }
        #endregion
        #region PROBLEMS
        /// <summary>
        /// Inserts a single-answer multiple-choice problem; the four handlers below repeat this
        /// flow with a different problem class and log type.
        /// </summary>
        private void MultichoiceSingle_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.CheckActivePresentation() == null)
                return;

            // The first Log call passes -1 and the start time and returns a code; the closing call
            // at the end reuses that code to complete the same entry with the end time and the
            // done flag.
            int logCode = Logs.BehaviorLogManager.Log(-1, (int)OperationLogType.NewSAMC, DateTime.UtcNow);
            // Stays false unless every step inside the slide-view branch finishes, so an exception
            // or a non-slide pane is recorded as an unfinished operation.
            bool done = false;

            try
            {
                // Panes[2] and View.Slide are read below, and they are only used after the window
                // is switched to normal view.
                if (Globals.ThisAddIn.Application.ActiveWindow.ViewType != PpViewType.ppViewNormal)
                    Globals.ThisAddIn.Application.ActiveWindow.ViewType = PpViewType.ppViewNormal;

                // Only if the activated second pane reports ppViewSlide does the handler create a
                // problem; otherwise it does nothing and logs done = false.
                Globals.ThisAddIn.Application.ActiveWindow.Panes[2].Activate();

                if (Globals.ThisAddIn.Application.ActiveWindow.Panes[2].ViewType == PpViewType.ppViewSlide)
                {
                    // If reading View.Slide throws, curSlide stays null and is still passed to the
                    // problem constructor; the new slide is then read back from ProblemSlide.
                    Slide curSlide = null;
                    try
                    { curSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide; }
                    catch
                    { }

                    Rain.Problem.MultipleChoiceSA multiChoice = new Rain.Problem.MultipleChoiceSA(curSlide);

                    // The indexer assignment replaces any entry already stored for the same slide,
                    // so a slide maps to at most one problem object.
                    Globals.ThisAddIn.ProblemTable[multiChoice.ProblemSlide as Slide] = multiChoice;
                    (multiChoice.ProblemSlide as Slide).Select();
                    #region BuildProblem
                    // BuildProblem runs only when AppVersion equals
                    // ThisAddIn.ApplicationVersion.WPP; mciInfo starts as null and is passed by
                    // ref, and any exception from the build is ignored so the options pane still
                    // opens.
                    try
                    {
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                        {
                            List<string> mciInfo = null;
                            multiChoice.BuildProblem(false, ref mciInfo);
                        }
                    }
                    catch { }
                    #endregion
                    // Runs after registration and selection, so the options pane is given a
                    // problem that ProblemTable already holds for the selected slide.
                    Globals.ThisAddIn.ShowMultipleChoiceOptions(multiChoice);

                    // When the presentation is a paper, its score is recomputed so that it
                    // includes the problem just added.
                    if (PaperInfo.IsPaper(Globals.ThisAddIn.Application.ActivePresentation))
                        PaperInfo.UpdateScore(Globals.ThisAddIn.Application.ActivePresentation);

                    done = true;

                }
            }
            catch { }

            // Closes the entry opened above with the same code and operation type; it runs even
            // when the try block failed, because the empty catch swallows all exceptions.
            Logs.BehaviorLogManager.Log(logCode, (int)OperationLogType.NewSAMC, null, DateTime.UtcNow, done);
        }

        /// <summary>
        /// Same flow as the single-answer handler, but builds MultipleChoiceMA and logs under
        /// NewMAMC.
        /// </summary>
        private void MultichoiceMulti_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.CheckActivePresentation() == null)
                return;

            // The start entry is opened before the view checks, so a click that never reaches a
            // slide view still leaves a completed entry with done = false.
            int logCode = Logs.BehaviorLogManager.Log(-1, (int)OperationLogType.NewMAMC, DateTime.UtcNow);
            bool done = false;

            try
            {
                if (Globals.ThisAddIn.Application.ActiveWindow.ViewType != PpViewType.ppViewNormal)
                    Globals.ThisAddIn.Application.ActiveWindow.ViewType = PpViewType.ppViewNormal;
                
                Globals.ThisAddIn.Application.ActiveWindow.Panes[2].Activate();
                
                if (Globals.ThisAddIn.Application.ActiveWindow.Panes[2].ViewType == PpViewType.ppViewSlide)
                {
                    Slide curSlide = null;
                    try { curSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide; }
                    catch { }

                    Rain.Problem.MultipleChoiceMA multiChoice = new Rain.Problem.MultipleChoiceMA(curSlide);
                    Globals.ThisAddIn.ProblemTable[multiChoice.ProblemSlide as Slide] = multiChoice;
                    (multiChoice.ProblemSlide as Slide).Select();

                    #region BuildProblem
                    try
                    {
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                        {
                            List<string> mciInfo = null;
                            multiChoice.BuildProblem(false, ref mciInfo);
                        }
                    }
                    catch { }
                    #endregion

                    Globals.ThisAddIn.ShowMultipleChoiceOptions(multiChoice);

                    if (PaperInfo.IsPaper(Globals.ThisAddIn.Application.ActivePresentation))
                        PaperInfo.UpdateScore(Globals.ThisAddIn.Application.ActivePresentation);

                    done = true;

                }
            }
            catch { }

            Logs.BehaviorLogManager.Log(logCode, (int)OperationLogType.NewMAMC, null, DateTime.UtcNow, done);
        }

        /// <summary>
        /// Same flow with a Polling problem and the NewPolling log type.
        /// </summary>
        private void PollingBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.CheckActivePresentation() == null)
                return;

            int logCode = Logs.BehaviorLogManager.Log(-1, (int)OperationLogType.NewPolling, DateTime.UtcNow);
            bool done = false;

            try
            {
                if (Globals.ThisAddIn.Application.ActiveWindow.ViewType != PpViewType.ppViewNormal)
                    Globals.ThisAddIn.Application.ActiveWindow.ViewType = PpViewType.ppViewNormal;

                Globals.ThisAddIn.Application.ActiveWindow.Panes[2].Activate();
                
                if (Globals.ThisAddIn.Application.ActiveWindow.Panes[2].ViewType == PpViewType.ppViewSlide)
                {
                    Slide curSlide = null;
                    try { curSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide; }
                    catch { }

                    // The Polling constructor receives only the slide; the other problem classes
                    // here take extra arguments or a different type.
                    Rain.Problem.Polling polling = new Rain.Problem.Polling(curSlide);
                    Globals.ThisAddIn.ProblemTable[polling.ProblemSlide as Slide] = polling;
                    (polling.ProblemSlide as Slide).Select();
                    #region BuildProblem
                    try
                    {
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                        {
                            List<string> mciInfo = null;
                            polling.BuildProblem(false, ref mciInfo);
                        }
                    }
                    catch { }
                    #endregion

                    // This handler sets done without calling PaperInfo.UpdateScore, unlike the
                    // choice, fill-blank and subjective handlers.
                    Globals.ThisAddIn.ShowMultipleChoiceOptions(polling);
                    done = true;
                }
            }
            catch { }

            Logs.BehaviorLogManager.Log(logCode, (int)OperationLogType.NewPolling, null, DateTime.UtcNow, done);
        }

        /// <summary>
        /// Inserts a fill-in-the-blank problem and logs the operation under NewFillBlank.
        /// </summary>
        private void FillBlankBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.CheckActivePresentation() == null)
                return;

            int logCode = Logs.BehaviorLogManager.Log(-1, (int)OperationLogType.NewFillBlank, DateTime.UtcNow);
            bool done = false;

            try
            {
                if (Globals.ThisAddIn.Application.ActiveWindow.ViewType != PpViewType.ppViewNormal)
                    Globals.ThisAddIn.Application.ActiveWindow.ViewType = PpViewType.ppViewNormal;
                
                Globals.ThisAddIn.Application.ActiveWindow.Panes[2].Activate();
                if (Globals.ThisAddIn.Application.ActiveWindow.Panes[2].ViewType == PpViewType.ppViewSlide)
                {
                    Slide curSlide = null;
                    try { curSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide; }
                    catch { }

                    // The constructor receives the current slide and the numbers 10 and 0; their
                    // meaning lies inside FillBlank.
                    Rain.Problem.FillBlank fball = new Rain.Problem.FillBlank(curSlide, 10, 0);
                    Globals.ThisAddIn.ProblemTable[fball.ProblemSlide as Slide] = fball;
                    (fball.ProblemSlide as Slide).Select();
                    #region BuildProblem
                    try
                    {
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                        {
                            List<string> mciInfo = null;
                            fball.BuildProblem(false, ref mciInfo);
                        }
                    }
                    catch { }
                    #endregion

                    Globals.ThisAddIn.ShowMultipleChoiceOptions(fball);

                    if (PaperInfo.IsPaper(Globals.ThisAddIn.Application.ActivePresentation))
                        PaperInfo.UpdateScore(Globals.ThisAddIn.Application.ActivePresentation);

                    done = true;

                }
            }
            catch { }

            Logs.BehaviorLogManager.Log(logCode, (int)OperationLogType.NewFillBlank, null, DateTime.UtcNow, done);
        }

        /// <summary>
        /// Inserts a subjective question; its start and end log entries use the NewFillBlank
        /// operation type, the same value as the fill-blank handler.
        /// </summary>
        private void SubjectiveQuestionBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.CheckActivePresentation() == null)
                return;

            int logCode = Logs.BehaviorLogManager.Log(-1, (int)OperationLogType.NewFillBlank, DateTime.UtcNow);
            bool done = false;

            try
            {
                if (Globals.ThisAddIn.Application.ActiveWindow.ViewType != PpViewType.ppViewNormal)
                    Globals.ThisAddIn.Application.ActiveWindow.ViewType = PpViewType.ppViewNormal;
                
                Globals.ThisAddIn.Application.ActiveWindow.Panes[2].Activate();
                if (Globals.ThisAddIn.Application.ActiveWindow.Panes[2].ViewType == PpViewType.ppViewSlide)
                {
                    Slide curSlide = null;
                    try { curSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide; }
                    catch { }

                    // Receives the same 10 and 0 arguments as FillBlank, with curSlide cast to
                    // Slide again.
                    Rain.Problem.SubjectiveQuestion answerQ = new Rain.Problem.SubjectiveQuestion((curSlide as Slide), 10, 0);
                    Globals.ThisAddIn.ProblemTable[answerQ.ProblemSlide as Slide] = answerQ;
                    (answerQ.ProblemSlide as Slide).Select();
                    #region BuildProblem
                    try
                    {
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                        {
                            List<string> mciInfo = null;
                            answerQ.BuildProblem(false, ref mciInfo);
                        }
                    }
                    catch { }
                    #endregion

                    Globals.ThisAddIn.ShowMultipleChoiceOptions(answerQ);
                    
                    if(PaperInfo.IsPaper(Globals.ThisAddIn.Application.ActivePresentation))
                        PaperInfo.UpdateScore(Globals.ThisAddIn.Application.ActivePresentation);

                    done = true;
                }
            }
            catch { }

            Logs.BehaviorLogManager.Log(logCode, (int)OperationLogType.NewFillBlank, null, DateTime.UtcNow, done);
        }
        #endregion

        /// <summary>
        /// Sends the resumelesson operation at once, with no check for an active presentation or
        /// login.
        /// </summary>
        private void resumeClassBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // The second argument true is passed the same way as in every WSSendQ call in this
            // file.
            Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "resumelesson" }, true);
        }

        #region Lesson
        /// <summary>
        /// Starts a lesson for the presentation. loginRequired receives the prompt text, true and a
        /// delegate; the delegate receives the presentation and decides whether to send newlesson.
        /// </summary>
        internal void rainClassroomBtn_Click(object sender, RibbonControlEventArgs e)
        {
            /// 1. login
            loginRequired(
                RainData.Properties.Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_STARTLESSON,
                true,
                delegate (Microsoft.Office.Interop.PowerPoint.Presentation pres)
                {
                    // The handler returns silently while the messaging connection thread is not
                    // alive or a connection retry is running.
                    if (!Globals.ThisAddIn.RainMessager.ConnectionThreadIsAlive || Globals.ThisAddIn.RainMessager.RetryConnExe)
                        return;

                    // An active lesson counts only when it has a non-empty Id; in that case no
                    // second newlesson request is sent.
                    if (Globals.ThisAddIn.ActiveLesson != null && !string.IsNullOrEmpty(Globals.ThisAddIn.ActiveLesson.Id))
                        return;

                    // A presentation with zero slides gets an error box through the
                    // InvokeRequired-aware helper, and no request is sent.
                    if (pres.Slides.Count == 0)
                    {
                        MessageBoxManager.Show_InvokeRequired(
                            RainData.Properties.Resources.String_LESSON_ERRORMSG_PRESENTATIONISEMPTY,
                            RainData.Properties.Resources.String_GENERAL_ERROR,
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    // A title is added to the newlesson message only when GetDefaultTitle returns
                    // a non-empty string; a null or empty title sends only op and filepath.
                    String defultTitle = GetDefaultTitle(pres);
                    if (!String.IsNullOrEmpty(defultTitle))
                        Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "newlesson", filepath = pres.FullName, title = defultTitle }, true);
                    else
                        Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "newlesson", filepath = pres.FullName }, true);
                });
        }
        #region ClassroomChooser GetSetData
        /// <summary>
        /// Loads the stored clone record into a CloneData object, sets it to the current user and
        /// environment, and hands it to the chooser form; any error is only logged as a warning.
        /// </summary>
        private void SetCloneData(ClassroomChooser form)
        {
            try
            {
                // An empty or missing setting leaves a fresh CloneData; otherwise PopulateObject
                // fills it from the stored JSON.
                string cloneRecordStr = Rain.Properties.Settings.Default.CLONE_CLASSROOMS;
                CloneData cloneData = new CloneData();

                if (!string.IsNullOrEmpty(cloneRecordStr))
                    JsonConvert.PopulateObject(cloneRecordStr, cloneData);

                // UserID and EnvIndex are always overwritten with the current values, whatever the
                // stored JSON held.
                cloneData.UserID = Globals.ThisAddIn.ActiveUser.UserId;
                cloneData.EnvIndex = Rain.Conf.Config.CONFIG_INDEX;

                form.SetCloneData(cloneData);
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("Set Clone Data Error:" + ex.ToString(), LogLevel.Warn);
            }
        }

        /// <summary>
        /// Posts the user id, auth, culture and classroom id to check_clone_perm and returns the
        /// server's CallRet, or null if building or sending the request throws.
        /// </summary>
        private CallRet CheckPermission(string classroomID)
        {
            try
            {
                var cloneDataModel = new
                {
                    user_id = Globals.ThisAddIn.ActiveUser.UserIdInt,
                    auth = Globals.ThisAddIn.ActiveUser.Auth,
                    culture = ResourcesManager.CurrentUsedCultureName,
                    classroom_id = classroomID
                };

                // The log line serializes a new object without the auth field, so the credential
                // is left out of the logged request.
                Globals.ThisAddIn.log(string.Format("Check permission request:{0}", JsonConvert.SerializeObject(new { cloneDataModel.user_id, cloneDataModel.culture, cloneDataModel.classroom_id })), LogLevel.Warn);

                // 100 * 1000 evaluates to 100000 and is passed as the timeout argument of
                // PostJSON.
                var ret = Utils.PostJSON("/api/lesson/check_clone_perm", Globals.ThisAddIn.ActiveUser.Cookie, cloneDataModel, 100 * 1000);

                return ret;
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log(string.Format("Check permission error:{0}", ex.ToString()), LogLevel.Warn);
            }

            return null;
        }

        /// <summary>
        /// Upserts the clone list for one source classroom in the CLONE_CLASSROOMS setting, keyed
        /// by user id, CONFIG_INDEX and classroom id together.
        /// </summary>
        private void SaveCloneData(string classroomID, List<string> cloneClassroomIDs)
        {
            try
            {
                string cloneRecordStr = Rain.Properties.Settings.Default.CLONE_CLASSROOMS;
                CloneData cloneData = new CloneData();

                if (!string.IsNullOrEmpty(cloneRecordStr))
                    JsonConvert.PopulateObject(cloneRecordStr, cloneData);

                // A null or empty record list is replaced by a new list holding only the new
                // record.
                if (cloneData.CloneRecords == null || cloneData.CloneRecords.Count == 0)
                {
                    CloneRecord record = new CloneRecord()
                    {
                        ClassroomID = classroomID,
                        CloneClassroomIDs = cloneClassroomIDs,
                        EnvIndex = Rain.Conf.Config.CONFIG_INDEX,
                        UserID = Globals.ThisAddIn.ActiveUser.UserId
                    };
                    cloneData.CloneRecords = new List<CloneRecord>() { record };
                }
                else
                {
                    bool hasRecord = false;
                    // The first record matching all three keys gets its CloneClassroomIDs
                    // replaced. For example, user 7 with env 1 storing classroom A with list [B]
                    // and then [C] ends with one record for A holding [C].
                    foreach (var record in cloneData.CloneRecords)
                    {
                        if (record.UserID == Globals.ThisAddIn.ActiveUser.UserId && record.EnvIndex == Rain.Conf.Config.CONFIG_INDEX && record.ClassroomID == classroomID)
                        {
                            hasRecord = true;
                            record.CloneClassroomIDs = cloneClassroomIDs;
                            break;
                        }
                    }

                    // With no match, a new record is appended, so the same classroom under a
                    // different user or environment index keeps its own entry.
                    if (!hasRecord)
                    {
                        CloneRecord record = new CloneRecord()
                        {
                            ClassroomID = classroomID,
                            CloneClassroomIDs = cloneClassroomIDs,
                            EnvIndex = Rain.Conf.Config.CONFIG_INDEX,
                            UserID = Globals.ThisAddIn.ActiveUser.UserId
                        };
                        cloneData.CloneRecords.Add(record);
                    }
                }

                // The whole CloneData is reserialized and saved back to the settings; exceptions
                // anywhere above are logged as warnings and nothing is saved.
                cloneRecordStr = JsonConvert.SerializeObject(cloneData);
                Rain.Properties.Settings.Default.CLONE_CLASSROOMS = cloneRecordStr;
                Rain.Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("Save Clone Data Error:" + ex.ToString(), LogLevel.Warn);
            }
        }
        #endregion
        #region New ClassroomChooser
        /// <summary>
        /// Returns the default title of the active presentation, or null when there is none or
        /// reading it throws.
        /// </summary>
        private string ClassroomList_GetDefaultTitle()
        {
            String defTitle = null;
            try
            {
                Ppt.Presentation pres = Globals.ThisAddIn.Application.ActivePresentation;

                if (pres != null)
                {
                    /// 2. Default Title
                    defTitle = GetDefaultTitle(pres);
                }
            }
            catch { }

            return defTitle;
        }
        /// <summary>
        /// Wraps Utils.GetPresentationTitle, logs the result and returns null for a null
        /// presentation or when the call throws.
        /// </summary>
        internal String GetDefaultTitle(Ppt.Presentation pres)
        {
            String defTitle = null;

            if (pres != null)
            {
                try
                {
                    defTitle = Utils.GetPresentationTitle(pres);
                    Globals.ThisAddIn.log("Default Lesson Title: " + defTitle, LogLevel.INFO);
                }
                catch
                { }
            }

            return defTitle;
        }

        /// <summary>
        /// Fetches the classroom drop-down list with a 15000 timeout argument and returns the
        /// CallRet unchanged after logging it.
        /// </summary>
        private CallRet ClassroomList_RequestClassroomList()
        {
            CallRet ret = null;

            Globals.ThisAddIn.log("Get Course List of UserID " + Globals.ThisAddIn.ActiveUser.UserId, LogLevel.INFO);

            Globals.ThisAddIn.log(Rain.Conf.Config.SERVER_HOST + "/api/v3/classroom/drop-down", LogLevel.Warn);
            // Null is passed as the third argument, so the request sends only the path, the user
            // cookie and the timeout.
            ret = Utils.GetJSON_V3("/api/v3/classroom/drop-down", Globals.ThisAddIn.ActiveUser.Cookie, null, 15000);
            Globals.ThisAddIn.log("Current Host: " + Rain.Conf.Config.SERVER_HOST, LogLevel.Warn);

            // On success the raw response body is logged at INFO level.
            if (ret.OK)
            {
                Globals.ThisAddIn.log("Course List: " + ret.Response, LogLevel.INFO);
            }
            else
            {
                // On failure the status code is logged, then the exception and its WebException
                // status when present, then any non-empty response body.
                Globals.ThisAddIn.log("Get Course List Failed. Status Code: " + ret.StatusCode.ToString(), LogLevel.CRITICAL);
                if (ret.Exception != null)
                {
                    Globals.ThisAddIn.log(ret.Exception.ToString(), LogLevel.Warn);
                    if (ret.Exception is System.Net.WebException)
                    {
                        Globals.ThisAddIn.log("Status: " + (ret.Exception as System.Net.WebException).Status.ToString(), LogLevel.Warn);
                    }
                }

                if (!String.IsNullOrEmpty(ret.Response))
                    Globals.ThisAddIn.log("Response: " + ret.Response, LogLevel.Warn);
            }

            return ret;
        }

        /// <summary>
        /// Passes the URL straight to Utils.DownloadData and returns its bytes.
        /// </summary>
        private byte[] ClassroomList_GetPicData(string url)
        {
            return Utils.DownloadData(url);
        }

        /// <summary>
        /// Reports the IsNetworkOK value held by the add-in's messaging object.
        /// </summary>
        private Boolean ClassroomList_IsNetworkOK()
        {
            return Globals.ThisAddIn.RainMessager.IsNetworkOK;
        }

        /// <summary>
        /// Creates a lesson in a classroom and, on a successful reply, stores the chosen clone
        /// classrooms for that classroom.
        /// </summary>
        private CallRet ClassroomList_RequestNewLesson(String classroomID, string lessonTitle, int clone, List<string> cloneClassrooms)
        {
            CallRet ret = null;

            Globals.ThisAddIn.log("Create new Lesson of Classroom " + classroomID, LogLevel.INFO);
            // Only classroom_id and title are put in the request body; the clone arguments are
            // used after the reply, not sent here.
            var request = new { classroom_id = classroomID, title = lessonTitle };

            Globals.ThisAddIn.log(Rain.Conf.Config.SERVER_HOST + "/api/v3/lesson/add", LogLevel.Warn);
            if (request != null)
                Globals.ThisAddIn.log(JsonConvert.SerializeObject(request, Formatting.None), LogLevel.Warn);

            // Posts with an 8000 timeout argument, the shortest of the requests in this file.
            ret = Utils.PostJSON_V3("/api/v3/lesson/add", Globals.ThisAddIn.ActiveUser.Cookie, null, request, 8000);
            Globals.ThisAddIn.log("Current Host: " + Rain.Conf.Config.SERVER_HOST, LogLevel.Warn);

            if (ret.OK)
            {
                Globals.ThisAddIn.log("Lesson: " + ret.Response, LogLevel.INFO);

                // The response body is parsed into NewLessonRet; clone data is saved only when
                // that parsed result is OK, not just when the HTTP call is.
                NewLessonRet l = new NewLessonRet();
                JsonConvert.PopulateObject(ret.Response, l);

                if (l.OK)
                    SaveCloneData(classroomID, cloneClassrooms);
            }
            else
            {
                Globals.ThisAddIn.log("New Lesson Failed. Status Code: " + ret.StatusCode.ToString(), LogLevel.CRITICAL);
                if (ret.Exception != null)
                {
                    Globals.ThisAddIn.log(ret.Exception.ToString(), LogLevel.Warn);
                    if (ret.Exception is System.Net.WebException)
                    {
                        Globals.ThisAddIn.log("Status: " + (ret.Exception as System.Net.WebException).Status.ToString(), LogLevel.Warn);
                    }
                }

                if (!String.IsNullOrEmpty(ret.Response))
                    Globals.ThisAddIn.log("Response: " + ret.Response, LogLevel.Warn);
            }

            return ret;
        }

        /// <summary>
        /// Creates a new course together with a classroom by sending course_name and classroom_name
        /// to classroom/create.
        /// </summary>
        private CallRet NewCourse_RequestNewCourse(string courseName, string className)
        {
            CallRet ret = null;

            Globals.ThisAddIn.log(String.Format("Create new Course '{0}' and Classroom '{1}'", courseName, className), LogLevel.INFO);
            var request = new { course_name = courseName, classroom_name = className };

            Globals.ThisAddIn.log(Rain.Conf.Config.SERVER_HOST + "/api/v3/classroom/create", LogLevel.Warn);
            if (request != null)
                Globals.ThisAddIn.log(JsonConvert.SerializeObject(request, Formatting.None), LogLevel.Warn);

            // Uses the same endpoint as NewCourse_RequestNewClassroom; the body fields decide the
            // case, with course_name here and course_id there.
            ret = Utils.PostJSON_V3("/api/v3/classroom/create", Globals.ThisAddIn.ActiveUser.Cookie, null, request, 100 * 1000);
            Globals.ThisAddIn.log("Current Host: " + Rain.Conf.Config.SERVER_HOST, LogLevel.Warn);

            if (ret.OK)
            {
                Globals.ThisAddIn.log("Course: " + ret.Response, LogLevel.INFO);
            }
            else
            {
                Globals.ThisAddIn.log("New Course Failed. Status Code: " + ret.StatusCode.ToString(), LogLevel.CRITICAL);
                if (ret.Exception != null)
                {
                    Globals.ThisAddIn.log(ret.Exception.ToString(), LogLevel.Warn);
                    if (ret.Exception is System.Net.WebException)
                    {
                        Globals.ThisAddIn.log("Status: " + (ret.Exception as System.Net.WebException).Status.ToString(), LogLevel.Warn);
                    }
                }

                if (!String.IsNullOrEmpty(ret.Response))
                    Globals.ThisAddIn.log("Response: " + ret.Response, LogLevel.Warn);
            }

            return ret;
        }

        /// <summary>
        /// Adds a classroom to an existing course by posting course_id and classroom_name.
        /// </summary>
        private CallRet NewCourse_RequestNewClassroom(string courseID, string className)
        {
            CallRet ret = null;

            // The format places argument {1}, the class name, before {0}, the course id, so the
            // log reads in that order.
            Globals.ThisAddIn.log(String.Format("Create new Classroom '{1}' of Course {0}", courseID, className), LogLevel.INFO);
            var request = new { course_id = courseID, classroom_name = className };

            Globals.ThisAddIn.log(Rain.Conf.Config.SERVER_HOST + "/api/v3/classroom/create", LogLevel.Warn);
            if (request != null)
                Globals.ThisAddIn.log(JsonConvert.SerializeObject(request, Formatting.None), LogLevel.Warn);

            // Uses the 100000 timeout argument and the same failure logging as the course request
            // before returning the CallRet.
            ret = Utils.PostJSON_V3("/api/v3/classroom/create", Globals.ThisAddIn.ActiveUser.Cookie, null, request, 100 * 1000);
            Globals.ThisAddIn.log("Current Host: " + Rain.Conf.Config.SERVER_HOST, LogLevel.Warn);

            if (ret.OK)
            {
                Globals.ThisAddIn.log("Course with new Classroom: " + ret.Response, LogLevel.INFO);
            }
            else
            {
                Globals.ThisAddIn.log("New Classroom Failed. Status Code: " + ret.StatusCode.ToString(), LogLevel.CRITICAL);
                if (ret.Exception != null)
                {
                    Globals.ThisAddIn.log(ret.Exception.ToString(), LogLevel.Warn);
                    if (ret.Exception is System.Net.WebException)
                    {
                        Globals.ThisAddIn.log("Status: " + (ret.Exception as System.Net.WebException).Status.ToString(), LogLevel.Warn);
                    }
                }

                if (!String.IsNullOrEmpty(ret.Response))
                    Globals.ThisAddIn.log("Response: " + ret.Response, LogLevel.Warn);
            }

            return ret;
        }
        #endregion

        #endregion
    }
}
