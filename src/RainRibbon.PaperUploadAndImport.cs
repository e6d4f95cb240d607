/*
 * These are ribbon click handlers for ending a lesson, opening the web paper library, and
 * uploading the active presentation, plus helpers that import questions as slides. On import,
 * ReadMsWord2Html turns a Word file into an HtmlParseResult by exporting filtered HTML through a
 * hidden Word instance. Text2Question turns plain text into Question objects. Que2ProblemSlides or
 * Html2PPT then turns those into slides. Both slide builders share the afterSlide field as a
 * moving insertion point, and they read newPres to tell whether the import targets a new
 * presentation. Que2ProblemSlides routes every PowerPoint call through
 * Globals.ThisAddIn.Dispatcher. The upload and modal-form paths bracket each dialog with
 * Globals.ThisAddIn.HasForm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.PowerPoint;
using System.Windows.Forms;
using Rain.PaperGenerateTool;
using Rain.Problem;
using System.IO;
using Newtonsoft.Json;
using Word = Microsoft.Office.Interop.Word;
using Rain.Logs;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using System.Net.Http;
using System.Drawing.Imaging;
using System.Diagnostics.PerformanceData;
using Microsoft.Office.Interop.Word;
using Microsoft.Web.WebView2.Core;
using RainForms;
using RainUtils;

namespace Rain
{
    public partial class RainRibbon
    {
        private void endLesson_Click(object sender, RibbonControlEventArgs e)
        {
            // The button stays disabled while the handler runs, and the finally block re-enables
            // it even if sending or a message box throws. The handler returns right after queuing
            // the end request and does not change ActiveLesson in that branch.
            endLesson.Enabled = false;
            try
            {
                if (Globals.ThisAddIn.IsLogin)
                {
                    if (Globals.ThisAddIn.ActiveLesson != null)
                    {
                        Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "endlesson", id = Globals.ThisAddIn.ActiveLesson.Id }, false);
                    }
                    else
                    {
                        // This branch means the user is logged in but has no active lesson, so
                        // nothing is sent and SwitchLessonBtn is called after the warning.
                        MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_LESSON_ERRORMSG_ENDLESSONERROR_NOTSTARTED, RainData.Properties.Resources.String_GENERAL_INFORMATION, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        SwitchLessonBtn();
                    }
                }
                else
                {
                    // When the user is logged out, no end message can be sent, so any leftover
                    // active lesson is only cleared locally before the warning is shown.
                    if (Globals.ThisAddIn.ActiveLesson != null)
                    {
                        Globals.ThisAddIn.ActiveLesson = null;
                    }
                    MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_LESSON_ERRORMSG_ENDLESSONERROR_NOTLOGGEDIN, RainData.Properties.Resources.String_GENERAL_INFORMATION, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    SwitchLessonBtn();
                }
            }
            finally
            {
                endLesson.Enabled = true;
            }
        }

        private void newPaper_Click(object sender, RibbonControlEventArgs e)
        {
            Paper.PaperInfo.PreparePaper();
        }

        private void newWebPaper_Click(object sender, RibbonControlEventArgs e)
        {
            // The delegate ignores the presentation it receives. The false argument here differs
            // from the upload handler, which passes true.
            loginRequired(RainData.Properties.Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_NEWWEBPAPER, false, delegate (Microsoft.Office.Interop.PowerPoint.Presentation pres)
            {
                // Behaviour ACTION_SHARELINK is opened here and closed with the same id only after the browser
                // is launched. An encryption error returns early and leaves it open.
                int behaviorId = BehaviorLogManager.Log(BehaviorLog.INDEX_NEWCREATE, BehaviorLog.ACTION_SHARELINK, DateTime.UtcNow);
                // The password is the user's Auth value plus the server timestamp, encrypted with
                // a key built from "RainID" and the numeric user id. For example, user id 42 gives
                // the key "RainID42".
                string basicPass = Globals.ThisAddIn.ActiveUser.Auth + Utils.GetServerTimeStamp();
                Exception ex = null;
                string protectPass = Utils.GetEncryptString(basicPass, "RainID" + Globals.ThisAddIn.ActiveUser.UserIdInt.ToString(), out ex);

                if (ex != null)
                {
                    MessageBoxManager.Show_InvokeRequired(ex.Message, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return;
                }
                // EscapeDataString encodes a space as %20, and the Replace turns it into the
                // form-style plus sign. For example, "a b" becomes "a%20b" and then "a+b".
                string escapedPass = Uri.EscapeDataString(protectPass).Replace("%20", "+");
                // The positional arguments filled into Conf.Config.PPT_LINKS are, in order: the
                // user id, the escaped password, the fixed string "5.7", the current culture name,
                // and the library path with autoOpen.
                string launchUrl = String.Format(Conf.Config.PPT_LINKS, Globals.ThisAddIn.ActiveUser.UserIdInt.ToString(), escapedPass, "5.7", ResourcesManager.CurrentUsedCultureName, "/v2/web/repository/paperlib?autoOpen=true");
                // The log line masks the password with ***. The emptiness check matters because
                // String.Replace throws ArgumentException when the old value is empty.
                string loggedUrl = string.IsNullOrEmpty(escapedPass) ? launchUrl : launchUrl.Replace(escapedPass, "***");
                Globals.ThisAddIn.log("New WebPaper Link:" + loggedUrl, Definations.LogLevel.INFO);
                RainUtils.Utils.LaunchBrowser(launchUrl);
                BehaviorLogManager.Log(behaviorId, BehaviorLog.ACTION_SHARELINK, null, DateTime.UtcNow, true);
            });
        }

        /// <summary>
        /// The upload requires login, at least one slide, and a presentation accepted by
        /// CheckActivePresentation. A null from CheckActivePresentation ends the handler silently,
        /// with no message.
        /// </summary>
        private void UploadBtn_Click(object sender, RibbonControlEventArgs e)
        {
            loginRequired(RainData.Properties.Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_UPLOAD, true, delegate (Microsoft.Office.Interop.PowerPoint.Presentation pres)
            {
                if (pres.Slides.Count > 0)
                {
                    pres = Globals.ThisAddIn.CheckActivePresentation(pres);
                    if (pres != null)
                    {
                        //检查网络
                        if (Globals.ThisAddIn.RainMessager.IsNetworkOK == false)
                        {
                            MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        try
                        {
                            // The returned config is discarded; the call acts only as a gate, and
                            // any exception from it aborts the upload with its message.
                            Utils.GetUploadConfig("ppt_slide", true);
                        }
                        catch (Exception innex)
                        {
                            MessageBoxManager.Show_InvokeRequired(innex.Message, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        // The usage report sits in its own try block, so a failure there is only
                        // logged and never blocks the upload dialogs.
                        try
                        {
                            string appVer = null;
                            string appVerInt = null;
                            Globals.ThisAddIn.GetAppVersionInfo(out appVer, out appVerInt);

                            Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "addinreport", appVer, appVerInt, action = "upload" }, false);
                        }
                        catch(Exception ex)
                        {
                            Globals.ThisAddIn.log("Op addinreport Error. " + ex.ToString(), Definations.LogLevel.ERROR);
                        }

                        var ufrm = new UploadConfirmForm(pres);
                        // HasForm is set to true just before each modal ShowDialog and reset to
                        // false right after it returns.
                        Globals.ThisAddIn.HasForm = true;
                        var duires = ufrm.ShowDialog();
                        Globals.ThisAddIn.HasForm = false;
                        if (duires == System.Windows.Forms.DialogResult.OK)
                        {
                            // A CID of 2 opens the paper-library upload form, and any other value
                            // opens the cloud lesson upload form. Both receive the target id and
                            // name chosen in the confirm form.
                            if (ufrm.CID == 2)
                            {
                                //发送到书库
                                var pform = new Paper.PaperUploadForm(pres);
                                pform.TargetID = ufrm.TargetID;
                                pform.TargetName = ufrm.TargetName;
                                Globals.ThisAddIn.HasForm = true;
                                pform.ShowDialog();
                                Globals.ThisAddIn.HasForm = false;
                            }
                            else
                            {
                                //发送到云课
                                var ufrm2 = new Rain.PPTalk.UploadForm(pres);
                                ufrm2.TargetID = ufrm.TargetID;
                                ufrm2.TargetName = ufrm.TargetName;
                                Globals.ThisAddIn.HasForm = true;
                                ufrm2.ShowDialog();
                                Globals.ThisAddIn.HasForm = false;
                            }

                            // This call runs after either upload form closes, whatever dialog
                            // result that form returned. It is skipped only when the confirm
                            // dialog is not OK.
                            Globals.ThisAddIn.BuyRainCoursewareNow();
                        }
                    }
                }
                else
                {
                    MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_UPLOAD_ERRORMSG_PRESENTATIONISEMPTY, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
            });
        }

        /// <summary>
        /// The method opens a temporary copy in a new hidden Word instance and converts its list
        /// numbering to literal text. It then saves the copy as filtered HTML, shuts Word down, and
        /// parses the saved HTML. It returns null when the copy or the HTML file is missing, and it
        /// throws when the HTML is empty.
        /// </summary>
        private PaperGenerateTool.HtmlParseResult ReadMsWord2Html(string filePath)
        {
            string tempDir = Utils.GetTemporaryDirectory();
            Object oTempFileName = tempDir + @"\temp";
            Object oMissing = System.Reflection.Missing.Value;
            Object isReadOnly = false;
            Object isVisible = false;
            // Despite its name, oTrue holds false. It is passed as the SaveChanges argument of
            // Close, so Word discards its edits to the temporary copy.
            Object oTrue = false;

            // Working on a copy keeps the source file untouched by the Final and
            // ConvertNumbersToText changes below. The true argument overwrites any earlier temp
            // file in the folder.
            File.Copy(filePath, oTempFileName as string, true);

            if (File.Exists(oTempFileName as string))
            {
                Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
                Microsoft.Office.Interop.Word.Document wordDoc = null;

                string fn = null;

                try
                {
                    wordDoc = wordApp.Documents.Open(ref oTempFileName, ref oMissing, ref isReadOnly, ref isVisible, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                    // Clearing Final lifts the marked-as-final state so that the numbering
                    // conversion on the next line can edit the content.
                    wordDoc.Final = false;
                    // Converting automatic numbering to plain text keeps numbers such as "1." or
                    // "A." in the exported HTML, where the question parser can read them.
                    wordDoc.Content.ListFormat.ConvertNumbersToText();

                    // TempDir records the folder before saving, so the HTML and any files Word
                    // writes beside it stay reachable through the instance.
                    this.TempDir = tempDir;

                    fn = tempDir + @"\temp.htm";

                    // The branch tests the add-in's host version, not Word's version. SaveAs2 is
                    // used for WPP or PPT2010 and later, and SaveAs otherwise. Both keep the
                    // document's own TextEncoding for the HTML.
                    if ((Globals.ThisAddIn.AppVersion == global::Rain.ThisAddIn.ApplicationVersion.WPP) || Globals.ThisAddIn.AppVersion >= global::Rain.ThisAddIn.ApplicationVersion.PPT2010)
                    {
                        wordDoc.SaveAs2(fn, Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatFilteredHTML, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, wordDoc.TextEncoding, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                    }
                    else
                    {
                        wordDoc.SaveAs(fn, Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatFilteredHTML, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, wordDoc.TextEncoding, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    }
                }
                finally
                {
                    // Close and Quit each swallow their own errors, so Word is shut down even when
                    // Open or SaveAs fails. An exception from those calls still propagates after
                    // cleanup.
                    if (wordDoc != null)
                    {
                        try
                        {
                            wordDoc.Close(ref oTrue, ref oMissing, ref oMissing);
                        }
                        catch { }
                    }
                    try
                    {
                        wordApp.Quit(ref oMissing, ref oMissing, ref oMissing);
                    }
                    catch { }
                }
                
                // The existence check confirms that the save actually produced temp.htm before its
                // content is read and parsed.
                if(!string.IsNullOrEmpty(fn) && File.Exists(fn))
                {
                    string content = Utils.DownloadString(fn, true);
                    
                    if(string.IsNullOrEmpty(content))
                    {
                        throw new Exception("Html form Word is empty.");
                    }

                    var parser = new HtmlParserTool();
                    return parser.parseWordHtmlStrToResult(content);
                }
                
            }
            return null;
        }

        /// <summary>
        /// The text is split into HTML string fragments, and questions are generated with fixed
        /// answer, score and explanation modes. The warnings collected in msg are discarded.
        /// </summary>
        private List<global::Rain.PaperGenerateTool.Question> Text2Question(string text)
        {
            var PGH = new PaperGenerateHandler();
            var htmlStrList = PGH.ParseContextToStrList(text);
            List<string> msg = new List<string>();

            var que = PGH.GeneratePaper(htmlStrList, ref msg, ANSWER_TYPE.EVERY_QUESTION_IN_MAINTITLE, SCORE_TYPE.AGGRESSION_FRONT, EXPLAIN_TYPE.EVERY_QUESTION, false);
            return que;
        }

        /// <summary>
        /// The method inserts one slide per question and counts slides, problem slides and
        /// type-info slides. It returns warning strings that name the slide index of each flagged
        /// question. Every PowerPoint access runs through Dispatcher.Invoke, and progress is
        /// reported between those calls.
        /// </summary>
        private List<string> Que2ProblemSlides(out int slideCountOut, out int problemCountOut, out int typeInfoCountOut, List<global::Rain.PaperGenerateTool.Question> ques, global::Rain.PaperGenerateTool.HtmlParseResult htmlRes = null)
        {
            // The insertion point is the slide shown in the active view, or the last slide if
            // reading the view fails. It stays null when the presentation is empty or the lookup
            // throws.
            afterSlide = null;
            List<string> msg = new List<string>();

            Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    if (Globals.ThisAddIn.Application.ActivePresentation.Slides.Count > 0)
                    {
                        try
                        {
                            afterSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Microsoft.Office.Interop.PowerPoint.Slide;
                        }
                        catch
                        {
                            afterSlide = Globals.ThisAddIn.Application.ActivePresentation.Slides[Globals.ThisAddIn.Application.ActivePresentation.Slides.Count];
                        }
                    }
                }
                catch { }
            }));

            int problemCount = 0;
            int slideCount = 0;
            int typeInfoCount = 0;

            for (int opnum = 1; opnum <= ques.Count; opnum++)
            {
                if (ImportRF != null)
                {
                    if (ImportRF.NotifyProgress != null)
                    {
                        // Progress is computed before each question is processed and truncated to
                        // an integer. With 3 questions the reports are 33, 66 and 100, so 100 is
                        // reported when the last question starts.
                        int pro = (int)(((float)opnum / (float)ques.Count) * 100f);
                        ImportRF.NotifyProgress(pro, RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_PROGRESS_CREATINGSLIDES);
                    }
                }
                // Each iteration gets its own q, so the dispatcher closure works on this question
                // and not on a shared loop variable.
                Question q = ques[opnum - 1];

                Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        RainProblem prob = null;
                        InfoSlide info = null;

                        switch (q.Type)
                        {
                            case QUESTION_TYPE.MULT_SA_ADJUSTMENT:
                                // If a MULT_SA_ADJUSTMENT question has no options, it gets two
                                // default options, A and B, from the yes/no resources and is then
                                // built as a single-choice problem.
                                if (q.Options.Count == 0)
                                {
                                    q.Options.Add(new QueOption("A", RainData.Properties.Resources.String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_YES));
                                    q.Options.Add(new QueOption("B", RainData.Properties.Resources.String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_NO));
                                }
                                prob = new MultipleChoiceSA(afterSlide, q, htmlRes);
                                // The new slide becomes afterSlide, so the next question is
                                // inserted after it and the slides keep the question order.
                                afterSlide = prob.ProblemSlide as global::Microsoft.Office.Interop.PowerPoint.Slide;
                                problemCount++;
                                slideCount++;
                                break;
                            case QUESTION_TYPE.MULT_SA:
                                prob = new MultipleChoiceSA(afterSlide, q, htmlRes);
                                afterSlide = prob.ProblemSlide as global::Microsoft.Office.Interop.PowerPoint.Slide;
                                problemCount++;
                                slideCount++;
                                break;
                            case QUESTION_TYPE.MULT_MA:
                                prob = new MultipleChoiceMA(afterSlide, q, htmlRes);
                                afterSlide = prob.ProblemSlide as global::Microsoft.Office.Interop.PowerPoint.Slide;
                                problemCount++;
                                slideCount++;
                                break;
                            case QUESTION_TYPE.POLL:
                            case QUESTION_TYPE.POLL_Q:
                                prob = new Polling(afterSlide, q, htmlRes);
                                afterSlide = prob.ProblemSlide as global::Microsoft.Office.Interop.PowerPoint.Slide;
                                problemCount++;
                                slideCount++;
                                break;
                            case QUESTION_TYPE.SUBJ:
                                prob = new SubjectiveQuestion(afterSlide, q, htmlRes);
                                afterSlide = prob.ProblemSlide as global::Microsoft.Office.Interop.PowerPoint.Slide;
                                problemCount++;
                                slideCount++;
                                break;
                            case QUESTION_TYPE.FILLBLANK:
                                prob = new FillBlank(afterSlide, q, htmlRes);
                                afterSlide = prob.ProblemSlide as global::Microsoft.Office.Interop.PowerPoint.Slide;
                                problemCount++;
                                slideCount++;
                                break;
                            // An INFO question with a blank title produces no slide. Otherwise its
                            // slide gets an export exception shape and counts as a slide but not
                            // as a problem. A null Title throws on Trim and is handled by the
                            // catch below.
                            case QUESTION_TYPE.INFO:
                                if (!string.IsNullOrEmpty(q.Title.Trim()))
                                {
                                    info = new InfoSlide(afterSlide, q, htmlRes);

                                    afterSlide = info.InfomationSlide;
                                    PPTProblem.AddExportExceptionShape(afterSlide);

                                    slideCount++;
                                }
                                break;
                            case QUESTION_TYPE.TYPEINFO:
                                if (!string.IsNullOrEmpty(q.Title.Trim()))
                                {
                                    info = new InfoSlide(afterSlide, q, htmlRes);

                                    afterSlide = info.InfomationSlide;
                                    // Clearing ShowPrompt means the check below adds no warning
                                    // for a type-info slide.
                                    q.ShowPrompt = false;
                                    typeInfoCount++;
                                    slideCount++;
                                }
                                break;
                            case QUESTION_TYPE.MAINTITLE:
                                if (!string.IsNullOrEmpty(q.Title.Trim()))
                                {
                                    // MAINTITLE creates no slide. When the import targets newPres,
                                    // the title only replaces the title text on that
                                    // presentation's first slide.
                                    if (newPres != null)
                                    {
                                        newPres.Slides[1].Shapes.Title.TextFrame.TextRange.Text = q.Title;
                                    }
                                }
                                break;
                        }

                        if (q.ShowPrompt)
                        {
                            // The index is that of afterSlide, which is the slide just made or, if
                            // this question made none, the previous one. A null afterSlide throws
                            // here and ends up in the catch.
                            msg.Add(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_WARNINGMSG_WARNINGSLIDEINDEXFORMAT, afterSlide.SlideIndex));
                        }

                        if(prob != null)
                        {
                            // Each problem is registered in ProblemTable under its slide, and a
                            // later entry for the same slide replaces the earlier one.
                            Globals.ThisAddIn.ProblemTable[prob.ProblemSlide as global::Microsoft.Office.Interop.PowerPoint.Slide] = prob;
                        }
                    }
                    catch (Exception innerEx)
                    {
                        // A failure affects only this question. It is logged, the loop goes on,
                        // and the counters cover only the steps that ran before the failure.
                        Globals.ThisAddIn.log("Make Problem Slide Failed. " + innerEx.ToString(), Definations.LogLevel.FATAL);
                    }
                }));
            }

            // The out values are assigned only after every question has been dispatched.
            slideCountOut = slideCount;
            problemCountOut = problemCount;
            typeInfoCountOut = typeInfoCount;

            return msg;
        }

        /// <summary>
        /// Unlike Que2ProblemSlides, this method reads htmlRes.TextContent itself and builds only
        /// single-choice, multiple-choice and info slides. Other question types are skipped, and
        /// progress and counts are not tracked.
        /// </summary>
        private void Html2PPT(global::Rain.PaperGenerateTool.HtmlParseResult htmlRes)
        {
            PaperGenerateHandler PGH = new PaperGenerateHandler();
            var htmlStrList = PGH.ParseContextToStrList(htmlRes.TextContent);
            List<string> msg = new List<string>();

            var ques = PGH.GeneratePaper(htmlStrList, ref msg, ANSWER_TYPE.EVERY_QUESTION_IN_MAINTITLE, SCORE_TYPE.AGGRESSION_FRONT, EXPLAIN_TYPE.EVERY_QUESTION, false);

            afterSlide = null;

            // This lookup of the insertion point runs on the calling thread, not through the
            // dispatcher, unlike the slide building in the loop below.
            if (Globals.ThisAddIn.Application.ActivePresentation.Slides.Count > 0)
            {
                try
                {
                    afterSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Microsoft.Office.Interop.PowerPoint.Slide;
                }
                catch
                {
                    afterSlide = Globals.ThisAddIn.Application.ActivePresentation.Slides[Globals.ThisAddIn.Application.ActivePresentation.Slides.Count];
                }
            }

            for (int opnum = 1; opnum <= ques.Count; opnum++)
            {
                Question q = ques[opnum - 1];

                Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        RainProblem prob = null;
                        InfoSlide info = null;

                        switch (q.Type)
                        {
                            case QUESTION_TYPE.MULT_SA:
                                prob = new MultipleChoiceSA(afterSlide, q, htmlRes);
                                afterSlide = prob.ProblemSlide as global::Microsoft.Office.Interop.PowerPoint.Slide;
                                break;
                            case QUESTION_TYPE.MULT_MA:
                                prob = new MultipleChoiceMA(afterSlide, q, htmlRes);
                                afterSlide = prob.ProblemSlide as global::Microsoft.Office.Interop.PowerPoint.Slide;
                                break;
                            // TYPEINFO and INFO share this branch here, so no export exception
                            // shape is added and ShowPrompt is left unchanged.
                            case QUESTION_TYPE.TYPEINFO:
                            case QUESTION_TYPE.INFO:
                                if (!string.IsNullOrEmpty(q.Title.Trim()))
                                {
                                    info = new InfoSlide(afterSlide, q, htmlRes);
                                    afterSlide = info.InfomationSlide;
                                }
                                break;
                        }

                        // A problem is registered in ProblemTable only when the import goes into
                        // the current presentation, that is, when newPres is null.
                        if(prob != null && newPres == null)
                        {
                            Globals.ThisAddIn.ProblemTable[prob.ProblemSlide as global::Microsoft.Office.Interop.PowerPoint.Slide] = prob;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
    }
}
