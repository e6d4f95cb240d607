/*
 * Handles ribbon clicks that insert question slides, start and end a classroom lesson and prepare
 * a paper, and supplies the server callbacks that the classroom chooser dialog uses. Each question
 * button first puts the window into normal view. It then builds a problem object from the current
 * slide, registers it in ThisAddIn.ProblemTable and opens its option editor, with a start and a
 * closing behavior-log entry around the work. The lesson button hands ClassroomChooser callbacks
 * from this file that post JSON to /api/ endpoints, then stores the chosen lesson as
 * ThisAddIn.ActiveLesson. Clone-classroom choices are kept as JSON in the CLONE_CLASSROOMS
 * setting: SaveCloneData writes it after a lesson is created, and SetCloneData reads it back for
 * the next chooser. Every logged request payload passes through HideAuth first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using System.Xml;
using Rain.Definations;
using System.Diagnostics;
using Rain.Conf;
using Rain.Problem;
using Rain.Shape;
using RainData;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools.Common;
using Microsoft.Vbe.Interop;
using Microsoft.Office.Tools;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Lesson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rain.Data;
using Rain.Analysis;
using Rain.ProductAdvertisementForm;
using Rain.Interface;
using Rain.Data.Lesson;
using Rain.Logs;

namespace Rain
{
    public partial class RainRibbon : RibbonBase
    {
        /// <summary>
        /// Inserts a polling question on the current slide. The behavior-log entry opened below is
        /// closed with Result true once the option editor has been shown. It is closed with false
        /// if the slide pane is not in slide view or if any step throws.
        /// </summary>
        private void PollingBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // A null from CheckActivePresentation ends the click before any log entry is opened,
            // so no entry is left without a closing record.
            if (Globals.ThisAddIn.CheckActivePresentation() == null)
                return;

            // The returned ID is passed back to each later Log call so that the closing record
            // pairs with this start record.
            Int32 BehaviorLogID = BehaviorLogManager.Log(-1, 303, DateTime.UtcNow);      // 投票答题

            try
            {
                //WPS幻灯片切换时当前视图有时不是"普通视图"
                if (Globals.ThisAddIn.Application.ActiveWindow.ViewType != PpViewType.ppViewNormal)
                    Globals.ThisAddIn.Application.ActiveWindow.ViewType = PpViewType.ppViewNormal;
                
                // Pane index 2 is the pane whose ViewType is checked next; a question is created
                // only when that pane reports slide view.
                Globals.ThisAddIn.Application.ActiveWindow.Panes[2].Activate();     // 设置当前窗口
                //与上面的语句会切换成"幻灯片视图",因此这句话可以省略,如果没有切换成"幻灯片视图"则会提前返回.
                if (Globals.ThisAddIn.Application.ActiveWindow.Panes[2].ViewType == PpViewType.ppViewSlide)    // 所有操作都在幻灯片视图下进行
                {
                    // Stays null if reading View.Slide throws. The value goes to the Polling
                    // constructor as it is, and later steps use Poll.ProblemSlide rather than this
                    // variable.
                    Slide CurrentSlide = null;
                    try
                    {
                        CurrentSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide;
                    }
                    catch { }

                    Polling Poll = new Polling(CurrentSlide, 1, 0);
                    // The table is keyed by the problem's slide, so this assignment overwrites any
                    // problem already registered for the same slide object. The slide is then
                    // selected.
                    Globals.ThisAddIn.ProblemTable[Poll.ProblemSlide as Slide] = Poll;
                    (Poll.ProblemSlide as Slide).Select();

                    try
                    {
                        // BuildProblem runs only under the WPP application version. The JSON it
                        // writes through the ref parameter is discarded, and any exception is
                        // swallowed so the option editor below still opens.
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                        {
                            String json = null;
                            Poll.BuildProblem(false, ref json);
                        }
                    }
                    catch { }

                    // Hands the new problem to the add-in's option editor; reaching the next line
                    // means the insertion counts as successful.
                    Globals.ThisAddIn.ShowMultipleChoiceOptions(Poll);

                    BehaviorLogManager.Log(BehaviorLogID, 303, EndTime: DateTime.UtcNow, Result: true);
                }
                else
                {
                    BehaviorLogManager.Log(BehaviorLogID, 303, EndTime: DateTime.UtcNow, Result: false);
                }
            }
            catch
            {
                // Any exception from the view switch, problem construction or the editor lands
                // here and closes the log entry as failed; nothing created before the failure is
                // removed.
                BehaviorLogManager.Log(BehaviorLogID, 303, EndTime: DateTime.UtcNow, Result: false);
            }
        }

        /// <summary>
        /// Same sequence as PollingBtn_Click, but it creates a fill-in-the-blank problem and also
        /// updates the paper score when the presentation is a paper.
        /// </summary>
        private void FillBlankBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.CheckActivePresentation() == null)
                return;

            Int32 BehaviorLogID = BehaviorLogManager.Log(-1, 304, DateTime.UtcNow);      // 填空题

            try
            {
                //WPS幻灯片切换时当前视图有时不是"普通视图"
                if (Globals.ThisAddIn.Application.ActiveWindow.ViewType != PpViewType.ppViewNormal)
                    Globals.ThisAddIn.Application.ActiveWindow.ViewType = PpViewType.ppViewNormal;
                Globals.ThisAddIn.Application.ActiveWindow.Panes[2].Activate();     // 设置当前窗口
                //与上面的语句会切换成"幻灯片视图",因此这句话可以省略,如果没有切换成"幻灯片视图"则会提前返回.
                if (Globals.ThisAddIn.Application.ActiveWindow.Panes[2].ViewType == PpViewType.ppViewSlide)    // 所有操作都在幻灯片视图下进行
                {
                    Slide CurrentSlide = null;
                    try
                    {
                        CurrentSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide;
                    }
                    catch { }

                    FillBlank FB = new FillBlank(CurrentSlide, 10, 0);
                    Globals.ThisAddIn.ProblemTable[FB.ProblemSlide as Slide] = FB;
                    (FB.ProblemSlide as Slide).Select();

                    try
                    {
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                        {
                            String json = null;
                            FB.BuildProblem(false, ref json);
                        }
                    }
                    catch { }
                    Globals.ThisAddIn.ShowMultipleChoiceOptions(FB);

                    //试卷信息上传
                    if (Paper.PaperInfo.IsPaper(Globals.ThisAddIn.Application.ActivePresentation))
                    {
                        // Runs only after the problem is registered in ProblemTable and its editor
                        // has been shown; presentations that IsPaper rejects skip it.
                        Paper.PaperInfo.UpdateScore(Globals.ThisAddIn.Application.ActivePresentation);
                    }

                    BehaviorLogManager.Log(BehaviorLogID, 304, EndTime: DateTime.UtcNow, Result: true);
                }
                else
                {
                    BehaviorLogManager.Log(BehaviorLogID, 304, EndTime: DateTime.UtcNow, Result: false);
                }
            }
            catch (Exception ex)
            {
                String errorString = ex.Message;
                BehaviorLogManager.Log(BehaviorLogID, 304, EndTime: DateTime.UtcNow, Result: false);
            }
        }

        /// <summary>
        /// Mirror of FillBlankBtn_Click that creates a SubjectiveQuestion. It opens and closes its
        /// log entry with the same action code 304 as the fill-blank button.
        /// </summary>
        private void SubjectiveQuestionBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.CheckActivePresentation() == null)
                return;

            Int32 BehaviorLogID = BehaviorLogManager.Log(-1, 304, DateTime.UtcNow);      // 主观题

            try
            {
                //WPS幻灯片切换时当前视图有时不是"普通视图"
                if (Globals.ThisAddIn.Application.ActiveWindow.ViewType != PpViewType.ppViewNormal)
                    Globals.ThisAddIn.Application.ActiveWindow.ViewType = PpViewType.ppViewNormal;
                Globals.ThisAddIn.Application.ActiveWindow.Panes[2].Activate();     // 设置当前窗口
                //与上面的语句会切换成"幻灯片视图",因此这句话可以省略,如果没有切换成"幻灯片视图"则会提前返回.
                if (Globals.ThisAddIn.Application.ActiveWindow.Panes[2].ViewType == PpViewType.ppViewSlide)    // 所有操作都在幻灯片视图下进行
                {
                    Slide CurrentSlide = null;
                    try
                    {
                        CurrentSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide;
                    }
                    catch { }

                    SubjectiveQuestion SQ = new SubjectiveQuestion(CurrentSlide, 10, 0);
                    Globals.ThisAddIn.ProblemTable[SQ.ProblemSlide as Slide] = SQ;
                    (SQ.ProblemSlide as Slide).Select();

                    try
                    {
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                        {
                            String json = null;
                            SQ.BuildProblem(false, ref json);
                        }
                    }
                    catch { }

                    Globals.ThisAddIn.ShowMultipleChoiceOptions(SQ);

                    //试卷信息上传
                    if (Paper.PaperInfo.IsPaper(Globals.ThisAddIn.Application.ActivePresentation))
                    {
                        Paper.PaperInfo.UpdateScore(Globals.ThisAddIn.Application.ActivePresentation);
                    }

                    BehaviorLogManager.Log(BehaviorLogID, 304, EndTime: DateTime.UtcNow, Result: true);
                }
                else
                {
                    BehaviorLogManager.Log(BehaviorLogID, 304, EndTime: DateTime.UtcNow, Result: false);
                }
            }
            catch (Exception ex)
            {
                String errorString = ex.Message;
                BehaviorLogManager.Log(BehaviorLogID, 304, EndTime: DateTime.UtcNow, Result: false);
            }
        }

        /// <summary>
        /// Starts a lesson. CustomLogo runs on every click before loginRequired is called; the
        /// delegate passed to loginRequired receives a Presentation and does the rest.
        /// </summary>
        private void rainClassroomBtn_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.CustomLogo();
            loginRequired(RainData.Properties.Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_STARTLESSON,
                        true, delegate (Presentation pres)
                        {
                            // If a lesson is already active with a positive ID, the click does
                            // nothing and no behavior-log entry is opened. An ActiveLesson whose
                            // ID is 0 or less does not block a new lesson.
                            if (Globals.ThisAddIn.ActiveLesson != null && Globals.ThisAddIn.ActiveLesson.ID > 0)
                            {
                                return;
                            }

                            Int32 BehaviorLogID = BehaviorLogManager.Log(-1, 201, DateTime.UtcNow);      // NewLesson

                            // A presentation with no slides is refused: the log entry is closed as
                            // failed and an error box is shown, without opening the chooser.
                            if (pres.Slides.Count <= 0)
                            {
                                BehaviorLogManager.Log(BehaviorLogID, 201, EndTime: DateTime.UtcNow, Result: false);
                                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_LESSON_ERRORMSG_PRESENTATIONISEMPTY,
                                        RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK,
                                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            // 启动上课流程
                            ClassroomChooser classroomList = new ClassroomChooser(Globals.ThisAddIn.BluetoothLogin);
                            // The chooser's data and network needs are routed to handlers in this
                            // file: logging, working area, default title, course list, pictures,
                            // network state, new lesson, new course or classroom, and clone
                            // permission.
                            classroomList.OnLog += new LogHandler(Globals.ThisAddIn.log);
                            classroomList.RequestWorkingAreaAction += new ClassroomChooser.GetAreaHandler(ClassroomChooser_RequestWorkingAreaAction);
                            classroomList.SetAction_GetDefaultTitle(new ClassroomChooser.GetStringHandler(ClassroomList_GetDefaultTitle));
                            classroomList.SetAction_RequestClassroomList(new ClassroomChooser.JsonPostHandler(ClassroomList_RequestClassroomList));
                            classroomList.SetAction_GetPicData(new ClassroomChooser.DownloadDataHandler(ClassroomList_GetPicData));
                            classroomList.SetAction_IsNetworkOK(new ClassroomChooser.GetBoolHandler(ClassroomList_IsNetworkOK));
                            classroomList.SetAction_RequestNewLesson(new ClassroomChooser.RequestNewLessonHandler(ClassroomList_RequestNewLesson));
                            classroomList.SetAction_RequestNewCourse(new ClassroomChooser.RequestNewCourseHandler(NewCourse_RequestNewCourse));
                            classroomList.SetAction_RequestNewClassroom(new ClassroomChooser.RequestNewClassroomHandler(NewCourse_RequestNewClassroom));
                            classroomList.SetAction_CheckPermission(new ClassroomChooser.CheckPermissionHandler(CheckPermission));
                            // Must run before ShowDialog so the dialog opens with the stored clone
                            // choices stamped for the current user and configuration index.
                            SetCloneData(classroomList);

                            // 打开上课页面开始
                            Globals.ThisAddIn.HasForm = true;
                            // HasForm stays true for the whole modal dialog and is reset at the
                            // end of the delegate, whichever result closed it.
                            if (classroomList.ShowDialog() == DialogResult.OK)
                            {
                                // The lesson is copied field by field from the chooser's
                                // ActivingLesson, including the clone value and clone classroom
                                // list. It becomes the add-in-wide ActiveLesson that the
                                // early-return check above and endLesson_Click both read.
                                Globals.ThisAddIn.ActiveLesson = new Lesson.RainLesson(classroomList.ActivingLesson.Title,
                                    classroomList.ActivingLesson.ID,
                                    classroomList.ActivingLesson.ClassroomID,
                                    classroomList.ActivingLesson.QRCodeURL,
                                    classroomList.ActivingLesson.InviteCode,
                                    classroomList.ActivingLesson.QRCodeText,
                                    classroomList.ActivingLesson.Clone,
                                    classroomList.ActivingLesson.CloneClassrooms);
                                // Called after ActiveLesson is assigned, followed by WakeLesson.
                                // The slides are shown only if the chooser's show-slides option
                                // was checked.
                                Globals.Ribbons.RainRibbon.SwitchLessonBtn();
                                Globals.ThisAddIn.WakeLesson();


                                if (classroomList.ShowSlidesChecked) //显示Presentation
                                {
                                    Globals.ThisAddIn.ShowPresentation();
                                }

                                BehaviorLogManager.Log(BehaviorLogID, 201, EndTime: DateTime.UtcNow, Result: true);
                            }
                            else
                            {
                                // Cancel or any other non-OK result closes the log entry as failed
                                // and leaves ActiveLesson unchanged.
                                BehaviorLogManager.Log(BehaviorLogID, 201, EndTime: DateTime.UtcNow, Result: false);
                            }

                            Globals.ThisAddIn.HasForm = false;
                            // 打开上课页面结束
                        });
        }

        /// <summary>
        /// Loads the stored clone records and passes them to the chooser, stamped with the current
        /// user ID and configuration index. An empty or missing setting yields a fresh CloneData. A
        /// parse error or any other error is only logged, and the chooser then gets no clone data
        /// from this call.
        /// </summary>
        private void SetCloneData(ClassroomChooser form)
        {
            try
            {
                string data = Properties.Settings.Default.CLONE_CLASSROOMS;
                CloneData cloneData = new CloneData();
                if (!string.IsNullOrEmpty(data))
                {
                    // PopulateObject fills the existing instance, so properties absent from the
                    // stored JSON keep CloneData's defaults.
                    JsonConvert.PopulateObject(data, cloneData);
                }
                cloneData.UserID = Globals.ThisAddIn.ActiveUser.UserID;
                cloneData.EnvIndex = Config.CONFIG_INDEX;
                form.SetCloneData(cloneData);
            }
            catch(Exception e)
            {
                Globals.ThisAddIn.log("Set Clone Data Error:" + e.ToString());
            }
        }

        /// <summary>
        /// Masks the signed-in user's auth token before text is logged by replacing every
        /// occurrence with "***". For example, with auth "k9" the text {"auth":"k9"} becomes
        /// {"auth":"***"}. Text is returned unchanged when either it or the token is null or empty.
        /// </summary>
        private static String HideAuth(String text)
        {
            String auth = Globals.ThisAddIn.ActiveUser.Auth;
            if (String.IsNullOrEmpty(text) || String.IsNullOrEmpty(auth))
                return text;
            return text.Replace(auth, "***");
        }

        /// <summary>
        /// Posts the user ID, auth, the "1.6" value, culture name and classroomID to
        /// /api/lesson/check_clone_perm. Returns the raw CallRet, or null when building, logging or
        /// posting throws, so the chooser receives null in that case.
        /// </summary>
        private CallRet CheckPermission(int classroomID)
        {
            try
            {
                bs<int, string, string, string, int> reqData = new bs<int, string, string, string, int>(Globals.ThisAddIn.ActiveUser.UserID, Globals.ThisAddIn.ActiveUser.Auth, "1.6", ResourcesManager.CurrentUsedCultureName, classroomID);
                Globals.ThisAddIn.log(string.Format("Check permission request:{0}", HideAuth(JsonConvert.SerializeObject(reqData))));
                return Utils.PostJSON("/api/lesson/check_clone_perm", reqData);
            }
            catch (Exception e)
            {
                Globals.ThisAddIn.log(string.Format("Check permission error:{0}", e.ToString()));
            }
            return null;
        }

        /// <summary>
        /// Records which classrooms were chosen as clones for classroomID, in the same
        /// CLONE_CLASSROOMS setting that SetCloneData reads. A record matching the current user,
        /// configuration index and classroom has its list replaced; otherwise a new record is
        /// appended. For example, with one stored record for classroom 5, saving for 5 replaces its
        /// list and leaves one record, while saving for 7 leaves two.
        /// </summary>
        private void SaveCloneData(int classroomID, List<int> cloneClassroomIDs)
        {
            try
            {
                string data = Properties.Settings.Default.CLONE_CLASSROOMS;
                CloneData cloneData = new CloneData();
                if (!string.IsNullOrEmpty(data))
                {
                    JsonConvert.PopulateObject(data, cloneData);
                }
                // A null or empty record list is replaced by a new list holding only this record.
                if (cloneData.CloneRecords == null || cloneData.CloneRecords.Count == 0)
                {
                    CloneRecord r = new CloneRecord() { ClassroomID = classroomID, CloneClassroomIDs = cloneClassroomIDs, EnvIndex = Config.CONFIG_INDEX, UserID = Globals.ThisAddIn.ActiveUser.UserID };
                    cloneData.CloneRecords = new List<CloneRecord>() { r };
                }
                else
                {
                    bool found = false;
                    // Only the first matching record is updated; the loop stops there.
                    foreach (CloneRecord r in cloneData.CloneRecords)
                    {
                        if (r.UserID == Globals.ThisAddIn.ActiveUser.UserID && r.EnvIndex == Config.CONFIG_INDEX
                            && r.ClassroomID == classroomID)
                        {
                            found = true;
                            r.CloneClassroomIDs = cloneClassroomIDs;
                            break;
                        }
                    }
                    if (!found)
                    {
                        CloneRecord r = new CloneRecord() { ClassroomID = classroomID, CloneClassroomIDs = cloneClassroomIDs, EnvIndex = Config.CONFIG_INDEX, UserID = Globals.ThisAddIn.ActiveUser.UserID };
                        cloneData.CloneRecords.Add(r);
                    }
                }
                // The whole CloneData, including records for other users and environments, is
                // serialized and saved together; any failure in this method is only logged.
                data = JsonConvert.SerializeObject(cloneData);
                Properties.Settings.Default.CLONE_CLASSROOMS = data;
                Properties.Settings.Default.Save();
            }
            catch (Exception e)
            {
                Globals.ThisAddIn.log("Save Clone Data Error:" + e.ToString());
            }
        }

        /// <summary>
        /// Gives the chooser its default lesson title from the active presentation through
        /// Utils.GetPresentationTitle. Returns null when there is no active presentation or when
        /// reading it throws.
        /// </summary>
        private String ClassroomList_GetDefaultTitle()
        {
            String DefaultTitle = null;
            try
            {
                Presentation CurPresentation = Globals.ThisAddIn.Application.ActivePresentation;

                if (CurPresentation != null)
                {
                    DefaultTitle = Utils.GetPresentationTitle(CurPresentation);
                    Globals.ThisAddIn.log("Default Lesson Title: "
                        + DefaultTitle, LogLevel.Debug);
                }
            }
            catch
            {
            }

            return DefaultTitle;
        }

        /// <summary>
        /// Posts the user ID, auth, the "1.6" value and culture name to /api/my_course and returns
        /// the CallRet untouched for the chooser to use; this method only logs. On failure it logs
        /// the status code at Error level. At Verbose level it logs the exception, the WebException
        /// status when there is one, and any response body.
        /// </summary>
        private CallRet ClassroomList_RequestClassroomList()
        {
            CallRet ret = null;

            // Load Course List
            Globals.ThisAddIn.log("Get Course List of UserID " +
                Globals.ThisAddIn.ActiveUser.UserID.ToString(), LogLevel.Debug);
            al<int, string, string, string> reqData = new al<int, string, string, string>(Globals.ThisAddIn.ActiveUser.UserID,
                Globals.ThisAddIn.ActiveUser.Auth, "1.6", ResourcesManager.CurrentUsedCultureName);

            Globals.ThisAddIn.log(Config.SERVER_HOST + "/api/my_course", LogLevel.Verbose);
            if (reqData != null)
            {
                Globals.ThisAddIn.log(HideAuth(JsonConvert.SerializeObject(reqData, Newtonsoft.Json.Formatting.None)), LogLevel.Verbose);
            }
            ret = Utils.PostJSON("/api/my_course", reqData);
            Globals.ThisAddIn.log("Current Host: " + Config.SERVER_HOST, LogLevel.Verbose);
            if (ret.OK)
            {
                // 直取课程列表到form中
                Globals.ThisAddIn.log("Course List: " + ret.Response, LogLevel.Debug);
            }
            else
            {
                Globals.ThisAddIn.log("Get Course List Failed. Status Code: " + ret.StatusCode.ToString(), LogLevel.Error);
                if (ret.Exception != null)
                {
                    Globals.ThisAddIn.log(ret.Exception.ToString(), LogLevel.Verbose);
                    if (ret.Exception is System.Net.WebException)
                    {
                        Globals.ThisAddIn.log("Status: " + (ret.Exception as System.Net.WebException).Status.ToString(), LogLevel.Verbose);
                    }
                }
                if (!String.IsNullOrEmpty(ret.Response))
                    Globals.ThisAddIn.log("Response: " + ret.Response, LogLevel.Verbose);
            }

            return ret;
        }

        /// <summary>
        /// Picture download for the chooser, delegated to Utils.DownloadData with the URL as given.
        /// </summary>
        private byte[] ClassroomList_GetPicData(String url)
        {
            return Utils.DownloadData(url);
        }

        /// <summary>
        /// Reports the messenger's current IsNetworkOK flag; no request is made here.
        /// </summary>
        private bool ClassroomList_IsNetworkOK()
        {
            return Globals.ThisAddIn.RainMessager.IsNetworkOK;
        }

        /// <summary>
        /// Creates a lesson in classroomID on the server, sending the title, clone value and clone
        /// classroom list along with the usual user ID, auth, "1.6" and culture fields. The CallRet
        /// goes back to the chooser as it is; this method only logs it and, on success, saves the
        /// clone choice.
        /// </summary>
        private CallRet ClassroomList_RequestNewLesson(int classroomID, String lessonTitle, int clone, List<int> cloneClassrooms)
        {
            CallRet ret = null;

            // Call Server API to create new Lesson
            Globals.ThisAddIn.log("Create new Lesson of Classroom " + classroomID.ToString(), LogLevel.Debug);
            bt<Int32, string, string, string, Int32, string, Int32, List<int>> reqData =
                new bt<Int32, string, string, string, Int32, string, Int32, List<int>>(
                Globals.ThisAddIn.ActiveUser.UserID,
                Globals.ThisAddIn.ActiveUser.Auth,
                "1.6", ResourcesManager.CurrentUsedCultureName, classroomID, lessonTitle,
                clone, cloneClassrooms);

            Globals.ThisAddIn.log(Config.SERVER_HOST + "/api/new_lesson", LogLevel.Verbose);
            if (reqData != null)
            {
                Globals.ThisAddIn.log(HideAuth(JsonConvert.SerializeObject(reqData, Newtonsoft.Json.Formatting.None)), LogLevel.Verbose);
            }
            ret = Utils.PostJSON("/api/new_lesson", reqData, timeout: 8000);  // 1 minutes is extremely long. We cannot wait
            // Timeout set to 8s, not casually modified.

            Globals.ThisAddIn.log("Current Host: " + Config.SERVER_HOST, LogLevel.Verbose);
            // HTTP success alone is not enough. The body is parsed into NewLessonRet, and the
            // clone choice is saved only when its OK flag is set, so a refused lesson leaves the
            // stored clone records unchanged.
            if (ret.OK)
            {
                Globals.ThisAddIn.log("Lesson: " + ret.Response, LogLevel.Debug);
                NewLessonRet nlr = new NewLessonRet();
                // No try block surrounds this parse, so an exception from PopulateObject
                // propagates to the chooser's call instead of being logged here.
                JsonConvert.PopulateObject(ret.Response, nlr);
                if (nlr.OK)
                {
                    SaveCloneData(classroomID, cloneClassrooms);
                }
            }
            else
            {
                Globals.ThisAddIn.log("New Lesson Failed. Status Code: " + ret.StatusCode.ToString(), LogLevel.Error);
                if (ret.Exception != null)
                {
                    Globals.ThisAddIn.log(ret.Exception.ToString(), LogLevel.Verbose);
                    if (ret.Exception is System.Net.WebException)
                    {
                        Globals.ThisAddIn.log("Status: " + (ret.Exception as System.Net.WebException).Status.ToString(), LogLevel.Verbose);
                    }
                }
                if (!String.IsNullOrEmpty(ret.Response))
                    Globals.ThisAddIn.log("Response: " + ret.Response, LogLevel.Verbose);
            }


            return ret;
        }

        /// <summary>
        /// Creates a course named courseName together with a classroom named className by posting
        /// to /api/new_classroom. NewCourse_RequestNewClassroom uses the same path; the two differ
        /// in sending a course name here and a course ID there. Returns the CallRet for the
        /// chooser.
        /// </summary>
        private CallRet NewCourse_RequestNewCourse(String courseName, String className)
        {
            CallRet cr = null;

            // Call Server API to create new courseName and classroomName
            Globals.ThisAddIn.log(String.Format("Create new Course '{0}' and Classroom '{1}'", courseName,
                className), LogLevel.Debug);
            bu<Int32, String, String, String, String, String> reqData =
                new bu<Int32, String, String, String, String, String>(
                    Globals.ThisAddIn.ActiveUser.UserID,
                                Globals.ThisAddIn.ActiveUser.Auth, "1.6", ResourcesManager.CurrentUsedCultureName, courseName, className);
            Globals.ThisAddIn.log(Config.SERVER_HOST + "/api/new_classroom", LogLevel.Verbose);
            if (reqData != null)
            {
                Globals.ThisAddIn.log(HideAuth(JsonConvert.SerializeObject(reqData, Newtonsoft.Json.Formatting.None)), LogLevel.Verbose);
            }
            cr = Utils.PostJSON("/api/new_classroom", reqData);

            Globals.ThisAddIn.log("Current Host: " + Config.SERVER_HOST, LogLevel.Verbose);
            if (cr.OK)
            {
                // 直取课程列表到form中
                Globals.ThisAddIn.log("Course: " + cr.Response, LogLevel.Debug);
            }
            else
            {
                Globals.ThisAddIn.log("New Course Failed. Status Code: " + cr.StatusCode.ToString(), LogLevel.Error);
                if (cr.Exception != null)
                {
                    Globals.ThisAddIn.log(cr.Exception.ToString(), LogLevel.Verbose);
                    if (cr.Exception is System.Net.WebException)
                    {
                        Globals.ThisAddIn.log("Status: " + (cr.Exception as System.Net.WebException).Status.ToString(), LogLevel.Verbose);
                    }
                }
                if (!String.IsNullOrEmpty(cr.Response))
                    Globals.ThisAddIn.log("Response: " + cr.Response, LogLevel.Verbose);
            }

            return cr;
        }

        /// <summary>
        /// Adds classroom className to the existing course courseID through /api/new_classroom and
        /// returns the CallRet unparsed; failures are logged in the same way as the other requests.
        /// </summary>
        private CallRet NewCourse_RequestNewClassroom(Int32 courseID, String className)
        {
            CallRet cr = null;

            // Call Server API to create new classroomName
            Globals.ThisAddIn.log(String.Format("Create new Classroom '{1}' of Course {0}", courseID, className), LogLevel.Debug);
            bv<Int32, String, String, String, Int32, String> reqData =
                new bv<Int32, String, String, String, Int32, String>(
                Globals.ThisAddIn.ActiveUser.UserID,
                                Globals.ThisAddIn.ActiveUser.Auth, "1.6", ResourcesManager.CurrentUsedCultureName, courseID, className);

            Globals.ThisAddIn.log(Config.SERVER_HOST + "/api/new_classroom", LogLevel.Verbose);
            if (reqData != null)
            {
                Globals.ThisAddIn.log(HideAuth(JsonConvert.SerializeObject(reqData, Newtonsoft.Json.Formatting.None)), LogLevel.Verbose);
            }
            cr = Utils.PostJSON("/api/new_classroom", reqData);

            Globals.ThisAddIn.log("Current Host: " + Config.SERVER_HOST, LogLevel.Verbose);
            if (cr.OK)
            {
                // 直取课程列表到form中
                Globals.ThisAddIn.log("Course with new Classroom: " + cr.Response, LogLevel.Debug);
            }
            else
            {
                Globals.ThisAddIn.log("New Classroom Failed. Status Code: " + cr.StatusCode.ToString(), LogLevel.Error);
                if (cr.Exception != null)
                {
                    Globals.ThisAddIn.log(cr.Exception.ToString(), LogLevel.Verbose);
                    if (cr.Exception is System.Net.WebException)
                    {
                        Globals.ThisAddIn.log("Status: " + (cr.Exception as System.Net.WebException).Status.ToString(), LogLevel.Verbose);
                    }
                }
                if (!String.IsNullOrEmpty(cr.Response))
                    Globals.ThisAddIn.log("Response: " + cr.Response, LogLevel.Verbose);
            }

            return cr;
        }

        /// <summary>
        /// Ends the active lesson. The button is disabled while the click is handled and re-enabled
        /// in finally, even if EndLesson or a message box throws, so it is never left disabled.
        /// </summary>
        private void endLesson_Click(object sender, RibbonControlEventArgs e)
        {
            endLesson.Enabled = false;
            try
            {
                if (Globals.ThisAddIn.IsLogin == true)
                {
                    if (Globals.ThisAddIn.ActiveLesson != null)
                    {
                        // EndLesson receives false as its first argument, followed by the user's
                        // credentials and the active lesson's ID.
                        Globals.ThisAddIn.EndLesson(false, Globals.ThisAddIn.ActiveUser.UserID,
                            Globals.ThisAddIn.ActiveUser.Auth, Globals.ThisAddIn.ActiveLesson.ID);
                    }
                    else
                    {
                        // With no active lesson there is nothing to end. A warning is shown, and
                        // then SwitchLessonBtn is called, the same call made after a lesson
                        // starts.
                        MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_LESSON_ERRORMSG_ENDLESSONERROR_NOTSTARTED,
                            RainData.Properties.Resources.String_GENERAL_INFORMATION, MessageBoxButtons.OK
                            , MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        SwitchLessonBtn();
                    }
                }
                else
                {
                    // A user who is not logged in gets an information box instead, followed by the
                    // same SwitchLessonBtn call.
                    MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_LESSON_ERRORMSG_ENDLESSONERROR_NOTLOGGEDIN,
                        RainData.Properties.Resources.String_GENERAL_INFORMATION, MessageBoxButtons.OK
                        , MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    SwitchLessonBtn();
                }
            }
            finally
            {
                endLesson.Enabled = true;
            }
        }

        /// <summary>
        /// Delegates entirely to Paper.PaperInfo.PreparePaper, with no presentation check and no
        /// behavior log.
        /// </summary>
        private void newPaper_Click(object sender, RibbonControlEventArgs e)
        {
            Paper.PaperInfo.PreparePaper();
        }
    }
}
