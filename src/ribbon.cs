using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Definations;

namespace Rain
{
    public partial class RainRibbon : RibbonBase
    {
        #region 导入
        private void CreateClipboardSlide()
        {
            try
            {
                if (Globals.ThisAddIn.Application.ActivePresentation.Slides.Count == 0)
                {
                    Globals.ThisAddIn.Application.ActivePresentation.Slides.AddSlide(1, Globals.ThisAddIn.Application.ActivePresentation.SlideMaster.CustomLayouts[1]);
                    Globals.ThisAddIn.Application.ActivePresentation.Slides[1].Select();
                }

                clipboardSlide = Globals.ThisAddIn.Application.ActivePresentation.Slides.AddSlide(Globals.ThisAddIn.Application.ActivePresentation.Slides.Count + 1, Globals.ThisAddIn.Application.ActivePresentation.SlideMaster.CustomLayouts[1]);
                foreach (Shape s in clipboardSlide.Shapes)
                {
                    s.Delete();
                }
            }
            catch
            {
            }
        }

        private void ReadWordText(Microsoft.Office.Interop.Word.Document document, ref string text, ref bool readFailed)
        {
            try
            {
                text = ((Microsoft.Office.Interop.Word._Document)document).Range().Text;
            }
            catch (Exception)
            {
                readFailed = true;
            }
        }

        private void ShowReadFailedMessage(bool readFailed)
        {
            if (readFailed)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_READINGFROMDOCFAILED, RainData.Properties.Resources.String_GENERAL_PROMPT, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                return;
            }
            MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_DOCISEMPTY, RainData.Properties.Resources.String_GENERAL_PROMPT, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        private void OldImport(string txt, bool importFile)
        {
            List<string> exMsg = new List<string>();
            IDataObject temp = null;
            try
            {
                Globals.ThisAddIn.Dispatcher.Invoke(new Action(delegate
                {
                    try
                    {
                        temp = Clipboard.GetDataObject();
                        Clipboard.Clear();
                    }
                    catch
                    {
                    }
                }));
                if (importFile)
                {
                    ReadMsWord(txt, ref exMsg);
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(delegate
                    {
                        try
                        {
                            clipboardSlide = Globals.ThisAddIn.Application.ActivePresentation.Slides.AddSlide(Globals.ThisAddIn.Application.ActivePresentation.Slides.Count + 1, Globals.ThisAddIn.Application.ActivePresentation.SlideMaster.CustomLayouts[1]);
                            Clipboard.Clear();
                        }
                        catch
                        {
                        }
                    }));
                    TexttoProblems(txt, ref exMsg);
                }
            }
            catch (Exception ex)
            {
                exMsg.Add(ex.Message);
                if (clipboardSlide != null)
                {
                    try
                    {
                        clipboardSlide.Delete();
                    }
                    catch
                    {
                    }
                }
                if (ImportRF != null && ImportRF.Completed != null)
                {
                    ImportRF.Completed(exMsg, false);
                }
            }

            try
            {
                Globals.ThisAddIn.Dispatcher.Invoke(new Action(delegate
                {
                    try
                    {
                        newPres = null;
                        if (temp == null)
                        {
                            Clipboard.Clear();
                        }
                        else
                        {
                            Clipboard.SetDataObject(temp);
                        }
                    }
                    catch
                    {
                    }
                }));
            }
            catch
            {
            }
        }

        private void NewImport(string txt, bool importFile)
        {
            List<string> exMsg = new List<string>();
            int logKey = -1;
            int logId = -1;
            int totalCount = 0;
            int allInputTypeCount = 0;
            int infoslideCount = 0;
            ProblemImport.ImportLogItem logUpload = null;
            try
            {
                Thread.Sleep(100);
                if (importFile)
                {
                    logId = 310;
                    logKey = Logs.BehaviorLogManager.Log(logKey, logId, DateTime.UtcNow, default(DateTime?), default(bool?));

                    if (Globals.ThisAddIn.IsLogin)
                    {
                        bool improve = true;
                        if (!bool.TryParse(Rain.Properties.Settings.Default.IMPROVEMENTPLAN, out improve))
                        {
                            improve = true;
                        }

                        if (improve)
                        {
                            logUpload = new ProblemImport.ImportLogItem(logId, DateTime.UtcNow, default(DateTime?), default(bool?));
                        }
                    }

                    if (ImportRF != null && ImportRF.NotifyProgress != null)
                    {
                        ImportRF.NotifyProgress(1, RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_PROGRESS_READINGCONTEXTFROMDOC);
                    }

                    string fileNameForLog = "";
                    if (logUpload != null)
                    {
                        try
                        {
                            logUpload.LocalWord = txt;
                            fileNameForLog = Path.GetFileName(txt);
                        }
                        catch { }
                    }

                    Rain.PaperGenerateTool.HtmlParseResult parseResult = null;
                    string preProcHtml = null;
                    try
                    {
                        parseResult = ReadMsWord2Html(txt);
                        if (parseResult != null)
                        {
                            preProcHtml = parseResult.TextContent;

                            if (logUpload != null)
                            {
                                try
                                {
                                    string parseResultStr = parseResult.HtmlParseResultToString();
                                    if (!String.IsNullOrEmpty(parseResultStr))
                                    {
                                        string fileName = "";
                                        if (String.IsNullOrEmpty(fileNameForLog))
                                        {
                                            fileName = Path.GetTempFileName();
                                        }
                                        else
                                        {
                                            fileName = Path.Combine(Path.GetTempPath(), fileNameForLog + ".input");
                                        }
                                        File.WriteAllText(fileName, parseResultStr);
                                        logUpload.LocalInput = fileName;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("Read Word to Html Failed. " + ex.ToString(), LogLevel.ERR, null);

                        Logs.BehaviorLogManager.Log(logKey, logId, null, DateTime.UtcNow, false);

                        exMsg.Add(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_READINGCONTEXTFROMDOCFAILED);

                        if (logUpload != null)
                        {
                            try
                            {
                                StringBuilder sb = new StringBuilder();
                                foreach (String e in exMsg)
                                {
                                    sb.AppendLine(e);
                                }
                                sb.AppendLine(ex.GetType().FullName);
                                sb.AppendLine(ex.Message);
                                sb.AppendLine(ex.StackTrace);

                                logUpload.SetEnd(DateTime.UtcNow);
                                logUpload.Message = sb.ToString();
                                logUpload.Success = false;
                            }
                            catch { }
                        }

                        if (ImportRF != null && ImportRF.Completed != null)
                        {
                            ImportRF.Completed(exMsg, false);
                            // 用于读取Import的统计数字
                            ImportRF.SetResTitleLabel(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, totalCount)
                                                      + RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER
                                                      + string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT, infoslideCount)
                                                      + RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER
                                                      , string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT, allInputTypeCount - totalCount - infoslideCount), allInputTypeCount - totalCount - infoslideCount);
                        }

                        return;
                    }
                    if (!String.IsNullOrEmpty(preProcHtml))
                    {
                        if (ImportRF != null && ImportRF.NotifyProgress != null)
                        {
                            ImportRF.NotifyProgress(1, RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_PROGRESS_ANALYZING);
                        }

                        List<Rain.PaperGenerateTool.Question> preProcResult = Text2Question(preProcHtml);
                        if (logUpload != null)
                        {
                            try
                            {
                                string preProcResultStr = Rain.PaperGenerateTool.PaperGenerateHandler.PaperToString(preProcResult);
                                if (!String.IsNullOrEmpty(preProcResultStr))
                                {
                                    string fileName = "";
                                    if (String.IsNullOrEmpty(fileNameForLog))
                                    {
                                        fileName = Path.GetTempFileName();
                                    }
                                    else
                                    {
                                        fileName = Path.Combine(Path.GetTempPath(), fileNameForLog + ".output");
                                    }
                                    File.WriteAllText(fileName, preProcResultStr);
                                    logUpload.LocalOutput = fileName;
                                }
                            }
                            catch { }
                        }
                        exMsg = Que2ProblemSlides(out allInputTypeCount, out totalCount, out infoslideCount, preProcResult, parseResult);
                    }
                    else
                    {
                        Globals.ThisAddIn.log("Read Word to Html Failed. Text is empty.", LogLevel.ERR, null);

                        Logs.BehaviorLogManager.Log(logKey, logId, null, DateTime.UtcNow, false);

                        exMsg.Add(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_READINGCONTEXTFROMDOCFAILED);

                        if (logUpload != null)
                        {
                            try
                            {
                                StringBuilder sb = new StringBuilder();
                                foreach (String e in exMsg)
                                {
                                    sb.AppendLine(e);
                                }

                                logUpload.SetEnd(DateTime.UtcNow);
                                logUpload.Message = sb.ToString();
                                logUpload.Success = false;
                            }
                            catch { }
                        }

                        if (ImportRF != null && ImportRF.Completed != null)
                        {
                            ImportRF.Completed(exMsg, false);
                            // 用于读取Import的统计数字
                            ImportRF.SetResTitleLabel(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, totalCount)
                                                      + RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER
                                                      + string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT, infoslideCount)
                                                      + RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER
                                                      , string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT, allInputTypeCount - totalCount - infoslideCount), allInputTypeCount - totalCount - infoslideCount);
                        }

                        return;
                    }
                }
                else
                {
                    logId = 311;
                    logKey = Logs.BehaviorLogManager.Log(logKey, logId, DateTime.UtcNow, default(DateTime?), default(bool?));

                    List<Rain.PaperGenerateTool.Question> preProcResult = Text2Question(txt);
                    exMsg = Que2ProblemSlides(out allInputTypeCount, out totalCount, out infoslideCount, preProcResult, null);
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("Import problems Failed. " + ex.ToString(), LogLevel.ERR, null);

                Logs.BehaviorLogManager.Log(logKey, logId, null, DateTime.UtcNow, false);

                exMsg.Add(ex.Message);

                if (logUpload != null)
                {
                    try
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (String e in exMsg)
                        {
                            sb.AppendLine(e);
                        }
                        sb.AppendLine(ex.GetType().FullName);
                        sb.AppendLine(ex.Message);
                        sb.AppendLine(ex.StackTrace);

                        logUpload.SetEnd(DateTime.UtcNow);
                        logUpload.Message = sb.ToString();
                        logUpload.Success = false;
                    }
                    catch { }
                }

                if (ImportRF != null && ImportRF.Completed != null)
                {
                    ImportRF.Completed(exMsg, false);
                    ImportRF.SetResTitleLabel(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, totalCount)
                                              + RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER
                                              + string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT, infoslideCount)
                                              + RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER
                                              , string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT, allInputTypeCount - totalCount - infoslideCount), allInputTypeCount - totalCount - infoslideCount);
                }

                return;
            }

            if (ImportRF != null && ImportRF.Completed != null)
            {
                ImportRF.Completed(exMsg, true);
                if (exMsg == null || exMsg.Count == 0)
                {
                    ImportRF.SetTotalCountLabel(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, totalCount)
                                              + RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER
                                              + string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT, infoslideCount)
                                              + RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER
                                              + string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT, allInputTypeCount - totalCount - infoslideCount));
                }
                else
                {
                    ImportRF.SetResTitleLabel(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, totalCount)
                                              + RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER
                                              + string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT, infoslideCount)
                                              + RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER,
                                              string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT, allInputTypeCount - totalCount - infoslideCount), allInputTypeCount - totalCount - infoslideCount);
                }
            }

            {//clean up
                Logs.BehaviorLogManager.Log(logKey, logId, null, DateTime.UtcNow, true);

                if (logUpload != null)
                {
                    try
                    {
                        logUpload.SetEnd(DateTime.UtcNow);
                        if (exMsg != null && exMsg.Count > 0)
                        {
                            StringBuilder sb = new StringBuilder();
                            foreach (String e in exMsg)
                            {
                                sb.AppendLine(e);
                            }
                            logUpload.Message = sb.ToString();
                        }
                        else
                        {
                            logUpload.Message = "Succeeded";
                        }
                        logUpload.Success = true;
                    }
                    catch { }
                }
            }
        }

        private void FindAfterSlide(ref int afterSlideIndex)
        {
            try
            {
                afterSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide;
                afterSlideIndex = afterSlide.SlideIndex;
                Clipboard.Clear();
            }
            catch
            {
                afterSlideIndex = Globals.ThisAddIn.Application.ActivePresentation.Slides.Count - 1;
                if (afterSlideIndex > 0)
                {
                    afterSlide = Globals.ThisAddIn.Application.ActivePresentation.Slides[afterSlideIndex];
                }
                else
                {
                    afterSlide = Globals.ThisAddIn.Application.ActivePresentation.Slides[1];
                }
                Clipboard.Clear();
            }
        }

        private void DeleteClipboardSlide()
        {
            try
            {
                clipboardSlide.Delete();
            }
            catch
            {
            }
        }

        private void AddQuestionSlide(Rain.PaperGenerateTool.Question q, ref int qIndex, ref int afterSlideIndex, List<string> exMsg)
        {
            try
            {
                Rain.Problem.RainProblem newProblem = null;
                Rain.Problem.InfoSlide infoSlide = null;
                Rain.PaperGenerateTool.QUESTION_TYPE type = q.Type;
                switch (type)
                {
                    case Rain.PaperGenerateTool.QUESTION_TYPE.SINGLE_CHOICE:
                        q.Title = qIndex.ToString() + ". " + q.Title;
                        qIndex++;
                        newProblem = new Rain.Problem.MultipleChoiceSA(afterSlide, q, clipboardSlide);
                        afterSlide = newProblem.ProblemSlide as Slide;
                        afterSlideIndex++;
                        break;
                    case Rain.PaperGenerateTool.QUESTION_TYPE.MULTIPLE_CHOICE:
                        q.Title = qIndex.ToString() + ". " + q.Title;
                        qIndex++;
                        newProblem = new Rain.Problem.MultipleChoiceMA(afterSlide, q, clipboardSlide);
                        afterSlide = newProblem.ProblemSlide as Slide;
                        afterSlideIndex++;
                        break;
                    case Rain.PaperGenerateTool.QUESTION_TYPE.MEDIATYPE:
                    case Rain.PaperGenerateTool.QUESTION_TYPE.APPLICATIONTYPE:
                        if (!string.IsNullOrEmpty(q.Title.Trim()))
                        {
                            infoSlide = new Rain.Problem.InfoSlide(afterSlide, q, clipboardSlide);
                            afterSlide = infoSlide.InfomationSlide;
                            afterSlideIndex++;
                        }
                        break;
                }

                if (newProblem != null && newPres == null)
                {
                    Globals.ThisAddIn.ProblemTable[newProblem.ProblemSlide as Slide] = newProblem;
                }
            }
            catch (Exception)
            {
                int failedIndex = qIndex - 1;
                exMsg.Add(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_WARNINGMSG_UNIMPORTEDPROBLEMFORMAT, failedIndex));
            }
        }

        internal void PreviewResourceVideo(Presentation pres, string envId, string videoType, string videoId)
        {
            try
            {
                Globals.ThisAddIn.RainMessager.WSSend(new { op = "previewresourcevideo", envId, videoType, videoId }, false);
            }
            catch
            {
            }
        }
        #endregion

        #region 公式编辑
        private void Btn_CopyMath(Microsoft.Office.Interop.Word.OMath math, int i, ref List<string> exMsg)
        {
            try
            {
                Clipboard.Clear();
                math.Range.Copy();
                Thread.Sleep(500);
                clipboardSlide.Shapes.Paste().Tags.Add("SHAPE_ID", i.ToString());
                Clipboard.Clear();
                Clipboard.SetText(Utils.Spliter + "shapetype:'OMath', id:'" + i + "'" + Utils.Spliter, TextDataFormat.Rtf);

                Microsoft.Office.Interop.Word.Range whithoutSpellingErrorRange = math.Range;

                math.Range.Delete();

                whithoutSpellingErrorRange.Paste();
                foreach (Microsoft.Office.Interop.Word.Range r in whithoutSpellingErrorRange.SpellingErrors)
                {
                    r.NoProofing = 1;
                }
            }
            catch
            {
                UnresolvedTips(ref exMsg, i, math);
            }
        }
        private void Btn_CopyImg(Microsoft.Office.Interop.Word.InlineShape shape, int i, ref List<string> exMsg)
        {
            try
            {
                if (shape.Type == Microsoft.Office.Interop.Word.WdInlineShapeType.wdInlineShapePicture)
                {
                    Clipboard.Clear();
                    shape.Range.Copy();
                    Thread.Sleep(500);
                    clipboardSlide.Shapes.Paste().Tags.Add("SHAPE_ID", i.ToString());
                    Clipboard.Clear();
                    Clipboard.SetText(Utils.Spliter + "shapetype:'InlineShapes', id:'" + i + "'" + Utils.Spliter, TextDataFormat.Rtf);
                    Microsoft.Office.Interop.Word.Range whithoutSpellingErrorRange = shape.Range;
                    shape.Delete();
                    whithoutSpellingErrorRange.Paste();
                    foreach (Microsoft.Office.Interop.Word.Range r in whithoutSpellingErrorRange.SpellingErrors)
                    {
                        r.NoProofing = 1;
                    }
                }
                else
                {
                    UnresolvedTips(ref exMsg, i, shape);
                }
            }
            catch
            {
                UnresolvedTips(ref exMsg, i, shape);
            }
        }
        #endregion
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
    internal sealed class ThisRibbonCollection : RibbonCollectionBase
    {
        internal RainRibbon RainRibbon
        {
            get { return this.GetRibbon<RainRibbon>(); }
        }

        internal ThisRibbonCollection(RibbonFactory factory) : base(factory)
        {
        }
    }
}
