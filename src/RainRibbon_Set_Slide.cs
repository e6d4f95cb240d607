/*
 * Turns the add-in's loaded problem list into slides. Both import methods seed an
 * HtmlResourceManager with assets already in the presentation, then walk RainProblemLib in order
 * and build a slide for each item that yields one, chained through SlideCreator.afterSlide so each
 * new slide follows the one before. ImportProblems also counts problems, typed and plain info
 * slides, registers question slides in ProblemTable, collects prompt messages and appends order
 * slides after the questions. ImportWxProblems only builds slides and shows each failure in a
 * message box. Both end by activating a window of a presentation picked by index and selecting its
 * first slide, ignoring errors.
 */
using AngleSharp.Dom;
using AngleSharp.Dom.Html;
using AngleSharp.Parser.Html;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using RainData.Properties;
using Rain.Comm;
using Rain.Conf;
using Rain.Data;
using Rain.Definations;
using Rain.Download;
using Rain.Download.Events;
using Rain.Forms;
using Rain.Logs;
using SyncPPTGlobal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QUESTION_TYPE = Rain.PaperGenerateTool.QUESTION_TYPE;

namespace Rain
{
    public partial class RainRibbon
    {
        void ImportProblems(Presentation pres)
        {
            // afterSlide is the insertion point: every slide constructor receives it and the slide
            // it builds becomes the next insertion point, so slides keep library order.
            SlideCreator bfu = new SlideCreator();
            bool useTypeInShow = false;
            int problemCount = 0;
            int typeInfoCount = 0;
            int slideCount = 0;
            List<string> msg = new List<string>();
            // The resource manager is disposed at the end of this block, so all question and info
            // slides must be built inside it; the order loop below does not use it.
            using (HtmlResourceManager htmlRes = new HtmlResourceManager())
            {
                // Assets already stored in the presentation are added before any slide is built,
                // so converters see them alongside new ones.
                var existedAssets = Globals.ThisAddIn.CheckExistedDocumentAssets(pres);
                foreach (var assetResDic in existedAssets)
                {
                    htmlRes.HtmlRes.Add(assetResDic.Key, assetResDic.Value);
                }
                foreach (var q in Globals.ThisAddIn.RainProblemLib)
                {
                    // A failure on one item is logged and the loop moves on; slides built before
                    // it stay in place.
                    try
                    {
                        //Get a new Dialog according to the Question Type
                        Problem.RainProblem problemDialog = null;
                        Problem.InfoSlide infoDialog = null;
                        switch (q.Type)
                        {
                            case QUESTION_TYPE.JUDGEMENT:
                                {
                                    // A judgement question with no options gets two, A as yes and
                                    // B as no, and is then built as a single-answer choice; the
                                    // added options stay on the library item.
                                    if (q.Options.Count == 0)
                                    {
                                        q.Options.Add(new PaperGenerateTool.QueOption("A", RainData.Properties.Resources.String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_YES));
                                        q.Options.Add(new PaperGenerateTool.QueOption("B", RainData.Properties.Resources.String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_NO));
                                    }
                                    problemDialog = new Problem.MultipleChoiceSA(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                    // Every question type raises problemCount and slideCount; info
                                    // slides raise only slideCount, and typed ones also
                                    // typeInfoCount.
                                    problemCount++;
                                    slideCount++;
                                }
                                break;
                            case QUESTION_TYPE.MULTIPULCHOICE_SA:
                                {
                                    problemDialog = new Problem.MultipleChoiceSA(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                    problemCount++;
                                    slideCount++;
                                }
                                break;
                            case QUESTION_TYPE.MULTIPULCHOICE_MA:
                                {
                                    problemDialog = new Problem.MultipleChoiceMA(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                    problemCount++;
                                    slideCount++;
                                }
                                break;
                            // Both vote kinds build a Polling slide.
                            case QUESTION_TYPE.PRESET_VOTE_MA:
                            case QUESTION_TYPE.PRESET_VOTE_SA:
                                {
                                    problemDialog = new Problem.Polling(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                    problemCount++;
                                    slideCount++;
                                }
                                break;
                            case QUESTION_TYPE.ESSAY_EXAM:
                                {
                                    problemDialog = new Problem.SubjectiveQuestion(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                    problemCount++;
                                    slideCount++;
                                }
                                break;
                            case QUESTION_TYPE.FILLBLANK:
                                {
                                    problemDialog = new Problem.FillBlank(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                    problemCount++;
                                    slideCount++;
                                }
                                break;
                            case QUESTION_TYPE.SLIDE_SENTENCE:
                                {
                                    // An item whose trimmed title is empty builds no slide and
                                    // leaves afterSlide unchanged; a null Title throws on Trim and
                                    // is caught below.
                                    if (!string.IsNullOrEmpty(q.Title.Trim()))
                                    {
                                        infoDialog = new Problem.InfoSlide(bfu.afterSlide, q, htmlRes);
                                        bfu.afterSlide = infoDialog.InfomationSlide;
                                        // Sentence info slides get the export exception shape;
                                        // typed info slides do not, but have ShowPrompt cleared.
                                        Problem.PPTProblem.AddExportExceptionShape(bfu.afterSlide);
                                        slideCount++;
                                    }
                                }
                                break;
                            case QUESTION_TYPE.SLIDE_TYPE:
                                {
                                    if (!string.IsNullOrEmpty(q.Title.Trim()))
                                    {
                                        infoDialog = new Problem.InfoSlide(bfu.afterSlide, q, htmlRes);
                                        bfu.afterSlide = infoDialog.InfomationSlide;
                                        // Clearing ShowPrompt keeps this item out of the warning
                                        // list built below.
                                        q.ShowPrompt = false;
                                        typeInfoCount++;
                                        slideCount++;
                                    }
                                }
                                break;
                            case QUESTION_TYPE.SLIDE_TITLE:
                                {
                                    // A title item builds no slide; it writes into the title
                                    // placeholder of slide 1 of newPres when that exists, since
                                    // PowerPoint collections count from 1.
                                    if (!string.IsNullOrEmpty(q.Title.Trim()) &&
                                        bfu.newPres != null)
                                    {
                                        bfu.newPres.Slides[1].Shapes.Title.TextFrame.TextRange.Text = q.Title;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                        // The warning carries afterSlide's index; for a title item or a skipped
                        // empty-title item that is the previous slide, e.g. a question built as
                        // slide 4 yields a message with 4.
                        if (q.ShowPrompt)
                        {
                            msg.Add(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_WARNINGMSG_WARNINGSLIDEINDEXFORMAT, bfu.afterSlide.SlideIndex));
                        }

                        // Only question slides are registered, keyed by their slide; info slides
                        // are not added.
                        if (problemDialog != null)
                        {
                            //Add a record of the new problem slide.
                            Globals.ThisAddIn.ProblemTable[problemDialog.ProblemSlide as Slide] = problemDialog;
                        }
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("Make Problem Slide Failed. " + ex.ToString(),LogLevel.ERROR);
                    }
                }
            }
            // Order slides follow the last question slide and are built from a copy of the ordered
            // list; only CLAIM builds a slide, and other types are ignored.
            foreach (var to in Globals.ThisAddIn.RainOrderedProblemLibCopy())
            {
                try
                {
                    //Get a new Dialog according to the Question Type
                    Problem.ProblemOrder problemDialog = null;
                    switch (to.Type)
                    {
                        case ORDER_TYPE.CLAIM:
                            {
                                problemDialog = new Problem.OrderClaim(bfu.afterSlide, to);
                                bfu.afterSlide = problemDialog.OrderSlide as Slide;
                            }
                            break;
                    }
                }
                catch (Exception EX)
                {
                    Globals.ThisAddIn.log("Make Order Slide Failed" + EX.ToString(),LogLevel.ERROR);
                    MessageBox.Show(EX.Message);
                }
            }
            if (useTypeInShow)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_SUCCEED_INFOMSG_TYPEINMODEL, RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_SUCCEED_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            try
            {
                // The index is Count - 1 in the 1-based Presentations collection, so with three
                // open presentations the second one is used; any failure is ignored.
                Globals.ThisAddIn.Application.Presentations[Globals.ThisAddIn.Application.Presentations.Count - 1].Windows[1].Activate();
            }
            catch { }
            try
            {
                Globals.ThisAddIn.Application.Presentations[Globals.ThisAddIn.Application.Presentations.Count - 1].Slides[1].Select();
            }
            catch { }
            // Plain info slides are derived, e.g. 9 slides with 5 problems and 2 typed gives
            // "Import 5 Problem,2 Typein,2 Info."
            Globals.ThisAddIn.log(string.Format("Import {0} Problem,{1} Typein,{2} Info.", problemCount, typeInfoCount, slideCount - problemCount - typeInfoCount),LogLevel.INFO);
        }


        /// <summary>
        /// Builds the same slides as ImportProblems, without counts, prompt messages, ProblemTable
        /// records or order slides.
        /// </summary>
        void ImportWxProblems(Presentation pres)
        {
            SlideCreator bfu = new SlideCreator();

            using (HtmlResourceManager htmlRes = new HtmlResourceManager())
            {
                // Existing document assets are registered first, as in ImportProblems.
                var existedAssets = Globals.ThisAddIn.CheckExistedDocumentAssets(pres);
                foreach (var assetResDic in existedAssets)
                {
                    htmlRes.HtmlRes.Add(assetResDic.Key, assetResDic.Value);
                }
                foreach (var q in Globals.ThisAddIn.RainProblemLib)
                {
                    try
                    {
                        //Get a new Dialog according to the Question Type
                        Problem.RainProblem problemDialog = null;
                        Problem.InfoSlide infoDialog = null;
                        switch (q.Type)
                        {
                            case QUESTION_TYPE.JUDGEMENT:
                                {
                                    // Same default yes/no options as ImportProblems, added to the
                                    // library item before it is built as a single-answer choice.
                                    if (q.Options.Count == 0)
                                    {
                                        q.Options.Add(new PaperGenerateTool.QueOption("A", RainData.Properties.Resources.String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_YES));
                                        q.Options.Add(new PaperGenerateTool.QueOption("B", RainData.Properties.Resources.String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_NO));
                                    }
                                    problemDialog = new Problem.MultipleChoiceSA(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                }
                                break;
                            case QUESTION_TYPE.MULTIPULCHOICE_SA:
                                {
                                    problemDialog = new Problem.MultipleChoiceSA(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                }
                                break;
                            case QUESTION_TYPE.MULTIPULCHOICE_MA:
                                {
                                    problemDialog = new Problem.MultipleChoiceMA(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                }
                                break;
                            case QUESTION_TYPE.PRESET_VOTE_MA:
                            case QUESTION_TYPE.PRESET_VOTE_SA:
                                {
                                    problemDialog = new Problem.Polling(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                }
                                break;
                            case QUESTION_TYPE.ESSAY_EXAM:
                                {
                                    problemDialog = new Problem.SubjectiveQuestion(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                }
                                break;
                            case QUESTION_TYPE.FILLBLANK:
                                {
                                    problemDialog = new Problem.FillBlank(bfu.afterSlide, q, htmlRes);
                                    bfu.afterSlide = problemDialog.ProblemSlide as Slide;
                                }
                                break;
                            case QUESTION_TYPE.SLIDE_SENTENCE:
                                {
                                    // Empty-titled info items are skipped here too, leaving
                                    // afterSlide unchanged.
                                    if (!string.IsNullOrEmpty(q.Title.Trim()))
                                    {
                                        infoDialog = new Problem.InfoSlide(bfu.afterSlide, q, htmlRes);
                                        bfu.afterSlide = infoDialog.InfomationSlide;
                                        Problem.PPTProblem.AddExportExceptionShape(bfu.afterSlide);
                                    }
                                }
                                break;
                            case QUESTION_TYPE.SLIDE_TYPE:
                                {
                                    if (!string.IsNullOrEmpty(q.Title.Trim()))
                                    {
                                        infoDialog = new Problem.InfoSlide(bfu.afterSlide, q, htmlRes);
                                        bfu.afterSlide = infoDialog.InfomationSlide;
                                        // ShowPrompt is cleared on the shared library item, so a
                                        // later ImportProblems run over the same list would not
                                        // prompt for it.
                                        q.ShowPrompt = false;
                                    }
                                }
                                break;
                            case QUESTION_TYPE.SLIDE_TITLE:
                                {
                                    // The title text goes to slide 1 of newPres when that
                                    // presentation exists; no slide is added.
                                    if (!string.IsNullOrEmpty(q.Title.Trim()) &&
                                        bfu.newPres != null)
                                    {
                                        bfu.newPres.Slides[1].Shapes.Title.TextFrame.TextRange.Text = q.Title;
                                    }
                                }
                                break;
                            default:
                                break;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Unlike ImportProblems, each failure is shown in a message box as well as
                        // logged, and the loop then continues.
                        Globals.ThisAddIn.log("Make WX Problem Slide Failed. " + ex.ToString(), LogLevel.ERROR);
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            try
            {
                // Same window activation and first-slide selection as ImportProblems, with errors
                // ignored.
                Globals.ThisAddIn.Application.Presentations[Globals.ThisAddIn.Application.Presentations.Count - 1].Windows[1].Activate();
            }
            catch { }
            try
            {
                Globals.ThisAddIn.Application.Presentations[Globals.ThisAddIn.Application.Presentations.Count - 1].Slides[1].Select();
            }
            catch { }
        }
    }
}
