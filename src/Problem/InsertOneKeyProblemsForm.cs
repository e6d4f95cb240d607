/*
 * Inserts AI-generated questions into the active presentation on a background thread and reports
 * progress through the form. The JSON is parsed into one or many Question objects, and the add-in
 * turns each one into a problem slide. Slide lookups and deletions are marshalled to the add-in
 * dispatcher, and progress messages are marshalled to the form through Invoke. In multi-question
 * mode each question's Index picks the slide it follows, and later indexes shift as slides are
 * added. In single mode the question follows the current slide, which can then be deleted so the
 * new slide replaces it.
 */
using Newtonsoft.Json;
using Rain.CardsAI;
using Rain.Definations;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Problem
{
    internal class InsertOneKeyProblemsForm : Rain.ProgressMsgForm
    {
        /// <summary>
        /// Raw JSON: an array of questions when _multiQues is set, otherwise a single question
        /// object.
        /// </summary>
        private string _quesJson;
        private bool _multiQues;
        /// <summary>
        /// Only used in single mode: when set, the slide that was current before the insert is
        /// deleted after a successful insert.
        /// </summary>
        private bool _changeCurProb;

        public InsertOneKeyProblemsForm(string questionsJson, bool multiQues, bool changeCurProb, ProblemFrom from = ProblemFrom.AI)
            : base((PowerPoint.Presentation)null, from)
        {
            _quesJson = questionsJson;
            _multiQues = multiQues;
            _changeCurProb = changeCurProb;
            LoadMessage = RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTBEGIN;
            try
            {
                // The thread is only created here, not started. As a background thread it does not
                // keep the process alive.
                _insertQuesThread = new Thread(new ThreadStart(InsertQuestions));
                _insertQuesThread.IsBackground = true;
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("InsertOneKeyProblemsForm.ctor _insertQuesThread Error: " + ex.ToString(), LogLevel.Error, null);
            }
        }

        /// <summary>
        /// Runs on the worker thread. Null or empty JSON leaves the list empty, which ends in the
        /// completed message with zero inserted.
        /// </summary>
        private void InsertQuestions()
        {
            List<Question> qs = new List<Question>();
            string errMsg = null;

            if (!string.IsNullOrEmpty(_quesJson))
            {
                if (_multiQues)
                {
                    try
                    {
                        // PopulateObject fills the existing list, so a JSON array adds one
                        // Question per element.
                        JsonConvert.PopulateObject(_quesJson, qs);
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("Deserialize All AI Questions Failed. " + ex.ToString(), LogLevel.Error, null);
                        errMsg = "Deserialize Failed.";
                    }
                }
                else
                {
                    try
                    {
                        Question single = new Question();
                        JsonConvert.PopulateObject(_quesJson, single);
                        // A question with no title is dropped silently; the result is nothing to
                        // insert, not an error.
                        if (!string.IsNullOrEmpty(single.Title))
                        {
                            qs.Add(single);
                        }
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("Deserialize AI Question Failed. " + ex.ToString(), LogLevel.Error, null);
                        errMsg = "Deserialize Failed.";
                    }
                }
            }

            // On a parse failure the form shows the canceled message, the short error text and a
            // close button, and nothing is inserted.
            if (!string.IsNullOrEmpty(errMsg))
            {
                Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTCANCELED);
                        SetTips(errMsg, false);
                        ShowCloseBtn();
                    }
                    catch
                    {
                    }
                }));
                return;
            }

            // Anything thrown outside the per-question handlers is swallowed here, and in that
            // case no final message is shown.
            try
            {
                int countInserted = 0;
                if (qs.Count > 0)
                {
                    Invoke(new MethodInvoker(() =>
                    {
                        try
                        {
                            SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTBEGIN);
                        }
                        catch
                        {
                        }
                    }));

                    Question q = null;
                    int insertedIndex = -1;
                    PowerPoint.Slide afterSlide = null;

                    for (int current = 0; current < qs.Count; current++)
                    {
                        // The count is shown only for batches and is read before each insert, so
                        // for 3 questions that all succeed the tips show 0, 1 and 2 done out of 3.
                        if (qs.Count > 1)
                        {
                            Invoke(new MethodInvoker(() =>
                            {
                                try
                                {
                                    SetTips(string.Format(RainData.Properties.Resources.String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTINGPROGRESS, countInserted, qs.Count), false);
                                }
                                catch
                                {
                                }
                            }));
                        }

                        q = qs[current];
                        afterSlide = null;

                        // Slide objects are read on the add-in dispatcher, not on the worker
                        // thread; any failure here leaves afterSlide null.
                        Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                if (_multiQues)
                                {
                                    // Index is a 1-based slide position, and a value past the end
                                    // is clamped and written back into q.Index. For example, Index
                                    // 9 in a 5-slide deck becomes 5, so the question follows slide
                                    // 5. A missing or non-positive Index leaves afterSlide null.
                                    if (q.Index.HasValue && q.Index.Value > 0)
                                    {
                                        int slideCount = Globals.ThisAddIn.Application.ActivePresentation.Slides.Count;
                                        if (q.Index.Value > slideCount)
                                        {
                                            q.Index = slideCount;
                                        }
                                        afterSlide = Globals.ThisAddIn.Application.ActivePresentation.Slides[q.Index.Value];
                                    }
                                }
                                else
                                {
                                    // Single mode ignores Index and follows the slide the add-in
                                    // reports as current.
                                    afterSlide = Globals.ThisAddIn.GetCurrentSlide();
                                }
                            }
                            catch
                            {
                            }
                        }));

                        try
                        {
                            // Only a normal return counts as inserted; any other exception is
                            // logged below, and the loop moves on to the next question.
                            Globals.ThisAddIn.AIQue2ProblemSlide(q, afterSlide, From);
                            countInserted++;
                        }
                        catch (ThreadAbortException)
                        {
                            Invoke(new MethodInvoker(() =>
                            {
                                try
                                {
                                    SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTCANCELED);
                                    SetTips(string.Format(RainData.Properties.Resources.String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT, countInserted), false);
                                    ShowCloseBtn();
                                }
                                catch
                                {
                                }
                            }));
                            return;
                        }
                        catch (Exception ex)
                        {
                            Globals.ThisAddIn.log("Import Problem Error (Web Request): " + ex.ToString(), LogLevel.Error, null);
                        }

                        // Each insertion adds one slide, so later questions positioned at or after
                        // the inserted one move down by one. With an insert at 3, a later Index 3
                        // becomes 4 and Index 2 stays 2. A missing Index becomes -1 and is never
                        // shifted, so it still counts as unpositioned.
                        if (_multiQues)
                        {
                            // The shift uses the Index after the clamp above, so a clamped
                            // question counts as inserted at the last slide.
                            if (q.Index.HasValue && q.Index.Value > 0)
                            {
                                insertedIndex = q.Index.Value;
                            }
                            else
                            {
                                insertedIndex = -1;
                            }

                            for (int next = current + 1; next < qs.Count; next++)
                            {
                                if (!qs[next].Index.HasValue)
                                {
                                    qs[next].Index = -1;
                                }
                                if (qs[next].Index.Value > 0 && qs[next].Index.Value >= insertedIndex)
                                {
                                    qs[next].Index = qs[next].Index.Value + 1;
                                }
                            }
                            // In multi mode the worker waits one second after each question before
                            // the next lookup and insert.
                            Thread.Sleep(1000);
                        }
                        else if (_changeCurProb && afterSlide != null && countInserted > 0)
                        {
                            // Single mode has at most one question, so countInserted > 0 means
                            // that question was inserted; if the insert fails, the original slide
                            // stays.
                            Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(() =>
                            {
                                try
                                {
                                    afterSlide.Delete();
                                }
                                catch
                                {
                                }
                            }));
                        }
                    }
                }

                // Reached after the loop whether or not anything was inserted; the count excludes
                // questions whose insert threw.
                Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        SetMessage(RainData.Properties.Resources.String_QUESTIONSPROGRESS_MESSAGE_INSERTCOMPLETED);
                        SetTips(string.Format(RainData.Properties.Resources.String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT, countInserted), false);
                        ShowOK2Btn();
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
    }
}
