/*
 * Adds or deletes interactions and builds question slides in a PowerPoint presentation on a
 * background thread, while a progress toast reports each step. The constructor keeps the item list
 * and creates the worker thread without starting it; InsertInteractions is that thread's body. For
 * each item the worker looks for the target slide, first by SlideId through the presentation's
 * InteractionAssistant and then by 1-based page number. It then changes an interaction shape or
 * creates a question slide from the item's JSON data. Progress text goes through the form's Invoke
 * and PowerPoint objects are reached through the add-in's Dispatcher; both calls block the worker
 * until their delegate returns. The number of items handled decides the final success, partial or
 * failure message, while a batch of exactly one item selects the resulting slide and calls
 * DoFormOK instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using System.Threading;
using System.Media;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Windows.Interop;
using System.Windows.Forms.PropertyGridInternal;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using AngleSharp.Text;
using Rain.Definations;
using Newtonsoft.Json;
using RainData.Properties;
using Rain.Problem;
using static System.Net.Mime.MediaTypeNames;
using System.Windows;
using System.Windows.Media.Animation;

namespace Rain.AIAssistant
{
    /// <summary>
    /// 插入题目窗口
    /// </summary>
    class InsertInteractionsForm : ProgressMsgToast
    {
        /// <summary>
        /// Work list read by the worker thread. Later items' PageInt values are changed in place
        /// when a question slide is inserted, so the caller's item objects are changed too.
        /// </summary>
        private List<InsertInteractionItem> _interactions;
        /// <summary>
        /// Only creates the background thread and sets the first progress message; the thread is
        /// not started here, so InsertInteractions runs only once the stored thread is started.
        /// </summary>
        public InsertInteractionsForm(Microsoft.Office.Interop.PowerPoint.Presentation activePres, List<InsertInteractionItem> interactions, ProblemFrom from = ProblemFrom.ProblemFrom_Default):base(activePres, from)
        {
            _interactions = interactions;
            // Message shown before the worker posts its own progress text.
            LoadMessage = RainData.Properties.Resources.String_INTERACTIONSPROGRESS_MESSAGE_INSERTBEGIN;
            try
            {
                // The worker thread is stored in the base-class field, so the base form can reach
                // it.
                _insertQuesThread = new Thread(new ThreadStart(this.InsertInteractions));
                // As a background thread, it does not keep the process alive if the application
                // exits mid-batch.
                _insertQuesThread.IsBackground = true;
            }
            catch (System.Exception ex)
            {
                Globals.ThisAddIn.log("InsertInteractionsForm.ctor _insertQuesThread Error: " + ex.ToString(), LogLevel.Error);
            }
        }

        /// <summary>
        /// Body of the worker thread. Every UI update is wrapped in its own try/catch so that a
        /// failed progress update never stops the batch, and the outer catch ends the method
        /// silently on any unexpected error.
        /// </summary>
        private void InsertInteractions()
        {
            try
            {
                // Counts items that were added, deleted or turned into slides; it drives both the
                // running "x of n" tips and the final summary.
                int countInserted = 0;
                if (_interactions != null && _interactions.Count > 0)
                {
                    // Declared outside the loop so that, once the loop ends, it still holds the
                    // last item's slide, which the single-item branch selects.
                    Slide pptSlide = null;
                    for (int i = 0; i < _interactions.Count; i++)
                    {
                        //更新进度
                        base.Invoke((MethodInvoker)delegate
                        {
                            // Each item starts with the "getting interaction" message; Invoke runs
                            // it on the form's UI thread and waits for it.
                            try
                            {
                                SetMessage(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_MESSAGE_GETTINGINTERACTION);
                            }
                            catch { }
                        });
                        // Running tips are shown only for batches of more than one item, e.g. "2
                        // of 5" uses the count done before this item.
                        if (_interactions.Count > 1)
                        {
                            base.Invoke((MethodInvoker)delegate
                            {
                                try
                                {
                                    SetTips(string.Format(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_TIPSFORMAT_INSERTINGPROGRESS, countInserted, _interactions.Count));
                                }
                                catch { }
                            });
                        }
                                                
                        try
                        {
                            //更新进度
                            base.Invoke((MethodInvoker)delegate
                            {
                                try
                                {
                                    // Second stage message, shown before the target slide is
                                    // looked up.
                                    SetMessage(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_MESSAGE_PARSINGINTERACTION);
                                }
                                catch { }
                            });

                            //先拿到要插入的页面
                            pptSlide = null;
                            // pptSlide was just reset to null, so a slide found for an earlier
                            // item is never reused; a SlideId lookup is tried first and only needs
                            // the presentation's InteractionAssistant.
                            if (!string.IsNullOrEmpty(_interactions[i].SlideId))
                            {
                                InteractionAssistant interactionAssistant = Globals.ThisAddIn.TryGetInteractionAssistant(_activePres);
                                if (interactionAssistant != null) {
                                    pptSlide = interactionAssistant.GetPPTSlideFromLocalId(_interactions[i].SlideId);
                                }
                            }
                            // Falls back to the 1-based page number when no slide came from the
                            // SlideId.
                            if (pptSlide == null  && _interactions[i].PageInt > 0)
                            {
                                // Dispatcher.Invoke is synchronous, so the loop index i and the
                                // write to pptSlide inside the delegate are current when the
                                // worker continues.
                                Globals.ThisAddIn.Dispatcher.Invoke(delegate
                                {
                                    try {
                                        // Out-of-range pages leave pptSlide null here, e.g. page 8
                                        // in a 5-slide deck; only the "problem" branch later
                                        // clamps such a page.
                                        if (_interactions[i].PageInt <= _activePres.Slides.Count)
                                        {
                                            pptSlide = _activePres.Slides[_interactions[i].PageInt];
                                        }
                                    }
                                    catch
                                    {
                                    }
                                });
                            }

                            
                            //插入题目
                            switch (_interactions[i].Type)
                            {
                                // Interaction items change a shape on an existing slide, so they
                                // need a slide; without one the item is logged and not counted.
                                case "interaction":
                                    if (pptSlide != null)
                                    {
                                        // The slide is made current before work on it, and the
                                        // worker then sleeps one second so PowerPoint has switched
                                        // pages before the shape is changed.
                                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                                        {
                                            try
                                            {
                                                pptSlide.Select();
                                            }
                                            catch
                                            {
                                            }
                                        });

                                        // 页面切换后，等待1秒，再对页面进行的操作
                                        Thread.Sleep(1000);
                                        
                                        //更新进度
                                        base.Invoke((MethodInvoker)delegate
                                        {
                                            try
                                            {
                                                SetMessage(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_MESSAGE_INSERTINGINTERACTION);
                                            }
                                            catch { }
                                        });

                                        // 执行操作
                                        var _action = _interactions[i].Action;

                                        // The Action string picks add or delete; any other value
                                        // is only logged and the item is not counted.
                                        switch (_action)
                                        {
                                            case "add":
                                                {
                                                    try
                                                    {
                                                        // The item's DataStr JSON is copied onto a fresh
                                                        // InteractionData; only a positive Type is inserted,
                                                        // so data with Type 0 or below is skipped without
                                                        // being counted.
                                                        InteractionData libInteraction = new InteractionData();
                                                        JsonConvert.PopulateObject(_interactions[i].DataStr, libInteraction);
                                                        //插入互动
                                                        if (libInteraction.Type > 0)
                                                        {
                                                            // Stays 0 when the item has no Id or when parsing
                                                            // fails, because the parse error is swallowed.
                                                            ulong id = 0;
                                                            try
                                                            {
                                                                if (!string.IsNullOrEmpty(_interactions[i].Id))
                                                                {
                                                                    id = InteractionAssistant.ParseStr2UInt(_interactions[i].Id);
                                                                }
                                                            }
                                                            catch
                                                            {
                                                            }
                                                            try
                                                            {
                                                                // SetAIInteraction gets null as its first argument
                                                                // plus the parsed id; the note text is written to
                                                                // the slide's notes page only when the data carries
                                                                // one, and the item counts only if neither call
                                                                // throws.
                                                                Globals.ThisAddIn.SetAIInteraction(null, libInteraction.Type, libInteraction.Src, libInteraction.ButtonStyle, libInteraction.Label, libInteraction.InteractionId, libInteraction.EnvId, libInteraction.AgentId, id);
                                                                if (!string.IsNullOrEmpty(libInteraction.PPTNote))
                                                                {
                                                                    PpUtils.SetNotesPageText(pptSlide, libInteraction.PPTNote);
                                                                }
                                                                //更新进度
                                                                countInserted += 1;
                                                            }
                                                            catch (ThreadAbortException ex)
                                                            {
                                                                // An abort is passed up to the loop-level handler,
                                                                // which shows the cancelled state; other errors are
                                                                // only logged.
                                                                throw ex;
                                                            }
                                                            catch (System.Exception ex)
                                                            {
                                                                Globals.ThisAddIn.log("Insert Interaction (Problem) Failed. " + ex.ToString(), LogLevel.Error);
                                                            }
                                                        }
                                                    }
                                                    catch (ThreadAbortException ex)
                                                    {
                                                        throw ex;
                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        // Reached when DataStr is not valid JSON for
                                                        // InteractionData; the item is skipped and the batch
                                                        // goes on.
                                                        Globals.ThisAddIn.log("Insert Interaction Error (Deserialize Problem): " + ex.ToString(), LogLevel.Error);
                                                    }
                                                }
                                                break;
                                            // Delete finds the shape whose tag_id matches the
                                            // item's Id. Id is parsed outside any local try, so a
                                            // parse error falls through to the loop-level catch
                                            // and is logged there.
                                            case "delete":
                                                {
                                                    // 根据已有的tag_id，进行删除
                                                    ulong id = InteractionAssistant.ParseStr2UInt(_interactions[i].Id);
                                                    // An Id of 0 is not treated as a shape to delete and
                                                    // is not counted.
                                                    if (id > 0)
                                                    {
                                                        // Both are filled inside the Dispatcher delegate;
                                                        // warningMsg is passed by ref as the parser requires
                                                        // and is not read afterwards.
                                                        AIInteractions curAIInteractions = null;
                                                        List<string> warningMsg = null;
                                                        Globals.ThisAddIn.Dispatcher.Invoke(delegate
                                                        {
                                                            try
                                                            {
                                                                // Reads the current interactions from the slide
                                                                // chosen above; a failed parse leaves
                                                                // curAIInteractions null and nothing is deleted.
                                                                curAIInteractions = Globals.ThisAddIn.ParseAIInteractionsFromSlide(_activePres, pptSlide, ref warningMsg);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        });
                                                        if (curAIInteractions != null && curAIInteractions.Count > 0)
                                                        {
                                                            string curKey = null;
                                                            AIInteraction curAIInteraction = null;
                                                            // Stops at the first entry whose tag_id equals the
                                                            // Id, so if two entries share a tag_id, only the
                                                            // first is removed.
                                                            foreach (var item in curAIInteractions.CurInteractionTable)
                                                            {
                                                                if (item.Value != null && item.Value.tag_id == id)
                                                                {
                                                                    curKey = item.Key;
                                                                    curAIInteraction = item.Value;
                                                                    break;
                                                                }
                                                            }
                                                            // The entry is removed from the in-memory table
                                                            // before its shape is deleted from the slide.
                                                            if (!string.IsNullOrEmpty(curKey) && curAIInteractions.CurInteractionTable.ContainsKey(curKey))
                                                            {
                                                                curAIInteractions.CurInteractionTable.Remove(curKey);
                                                            }
                                                            // The item is counted as soon as the Id is positive,
                                                            // even when no matching shape was found on the
                                                            // slide.
                                                            if (curAIInteraction != null)
                                                            {
                                                                Globals.ThisAddIn.Dispatcher.Invoke(delegate
                                                                {
                                                                    try
                                                                    {
                                                                        // The shape is deleted on the Dispatcher; an error
                                                                        // there is swallowed and the item is still counted.
                                                                        if (curAIInteraction._shape != null)
                                                                        {
                                                                            curAIInteraction._shape.Delete();
                                                                        }
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                });
                                                            }
                                                        }
                                                        //更新进度
                                                        countInserted += 1;
                                                    }
                                                }
                                                break;
                                            default:
                                                // The item's action is neither "add" nor "delete";
                                                // it is logged as a warning and the batch moves on.
                                                Globals.ThisAddIn.log("Process Interaction Error (Unknown Action): " + _interactions[i].Action, LogLevel.Warning);
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // Logs both the page and the SlideId that failed to give a
                                        // slide.
                                        Globals.ThisAddIn.log($"Process Interaction Error (No Slide Specified): page = {_interactions[i].Page}, slideid = {_interactions[i].SlideId}", LogLevel.Error);
                                    }
                                    break;
                                // Question items create a new slide from the question data, with
                                // the resolved slide passed in as the position.
                                case "problem":
                                    // Unlike the earlier lookup, a page past the end is clamped to
                                    // the last slide, e.g. page 8 in a 5-slide deck becomes 5 and
                                    // is written back to the item; with no slides the index is 0,
                                    // the lookup throws, and pptSlide stays null.
                                    if (pptSlide == null && _interactions[i].PageInt > 0)
                                    {
                                        Globals.ThisAddIn.Dispatcher.Invoke(delegate
                                        {
                                            try
                                            {
                                                if (_interactions[i].PageInt > _activePres.Slides.Count)
                                                {
                                                    _interactions[i].PageInt = _activePres.Slides.Count;
                                                }
                                                pptSlide = _activePres.Slides[_interactions[i].PageInt];
                                            }
                                            catch
                                            {
                                            }
                                        });
                                    }
                                    try
                                    {
                                        // Blank keyword, blank delimiter and source are set before
                                        // the JSON is applied, so they act as defaults that the
                                        // item's data can override.
                                        LibQuestion libQuestion = new LibQuestion();
                                        libQuestion.BlankKeyWord = "填空";
                                        libQuestion.BlankDelimiter = "__";
                                        libQuestion.From = (int)From;
                                        JsonConvert.PopulateObject(_interactions[i].DataStr, libQuestion);
                                        // A question with an empty Body makes no slide and is not
                                        // counted.
                                        if (!string.IsNullOrEmpty(libQuestion.Body))
                                        {
                                            // HasRemark is only ever set to true here, never
                                            // cleared, so a value from the JSON stays when Remark
                                            // is empty.
                                            if (!string.IsNullOrEmpty(libQuestion.Remark))
                                            {
                                                libQuestion.HasRemark = true;
                                            }
                                            Slide newSlide = null;
                                            HtmlParseResult parseResult = null;
                                            try
                                            {
                                                try
                                                {
                                                    parseResult = new HtmlParseResult();
                                                    // Parses the question text into parseResult;
                                                    // pictures found there are processed next, with the
                                                    // message changed first.
                                                    Globals.ThisAddIn.LibQue2ProblemSlide_Texts(libQuestion, ref parseResult);
                                                    if (parseResult != null)
                                                    {
                                                        //更新进度
                                                        base.Invoke((MethodInvoker)delegate
                                                        {
                                                            try
                                                            {
                                                                SetMessage(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_MESSAGE_PROCESSINGPICTURES);
                                                            }
                                                            catch { }
                                                        });
                                                        Globals.ThisAddIn.LibQue2ProblemSlide_ProcessResources(parseResult);
                                                    }
                                                    //更新进度
                                                    base.Invoke((MethodInvoker)delegate
                                                    {
                                                        try
                                                        {
                                                            SetMessage(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_MESSAGE_INSERTINGINTERACTION);
                                                        }
                                                        catch { }
                                                    });
                                                    // The slide comes only from this call; pptSlide may
                                                    // be null here, and the call gets the parse result
                                                    // and the source value.
                                                    newSlide = Globals.ThisAddIn.LibQue2ProblemSlide_Create(libQuestion, pptSlide, parseResult, From);
                                                }
                                                catch (ThreadAbortException ex)
                                                {
                                                    throw ex;
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    // A failed creation leaves newSlide null, so the
                                                    // item is not counted and later page numbers are not
                                                    // shifted.
                                                    newSlide = null;
                                                    Globals.ThisAddIn.log("Insert Interaction (Problem) Failed. " + ex.ToString(), LogLevel.Error);
                                                }
                                            }
                                            finally
                                            {
                                                // Resources gathered by parsing are released whether
                                                // creation worked or threw; this runs before the
                                                // outcome is checked.
                                                if (parseResult != null)
                                                {
                                                    Globals.ThisAddIn.LibQue2ProblemSlide_ReleaseResources(parseResult);
                                                }
                                            }
                                            // Later steps run only once a slide has been created:
                                            // the count, the page shift and the one-second pause.
                                            if (newSlide != null)
                                            {
                                                //更新进度
                                                countInserted += 1;
                                                // The page number of this item is taken from the slide
                                                // it was inserted at, so that a slide found by SlideId
                                                // gives the page used for the shift below.
                                                if (pptSlide != null)
                                                {
                                                    Globals.ThisAddIn.Dispatcher.Invoke(delegate
                                                    {
                                                        try
                                                        {
                                                            // PageInt is reset from the slide the question was
                                                            // placed at, so an item found by SlideId gets a real
                                                            // page number for the shift below.
                                                            _interactions[i].PageInt = pptSlide.SlideIndex;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    });
                                                }
                                                // The new slide becomes the current one, so for a
                                                // one-item batch it is the slide selected at the
                                                // end.
                                                pptSlide = newSlide;
                                                // Each later item whose page is past this item's
                                                // page moves down by one to allow for the added
                                                // slide, e.g. after inserting at page 3, an item for
                                                // page 5 becomes 6 while another item for page 3
                                                // stays 3.
                                                for (int j = i + 1; j < _interactions.Count; j++)
                                                {
                                                    if (_interactions[j].PageInt > _interactions[i].PageInt)
                                                    {
                                                        _interactions[j].PageInt = _interactions[j].PageInt + 1;
                                                    }
                                                }
                                                // Pauses one second after each created slide before
                                                // the next item is handled.
                                                Thread.Sleep(1000);
                                            }
                                        }
                                    }
                                    catch (ThreadAbortException ex)
                                    {
                                        throw ex;
                                    }
                                    catch (System.Exception ex)
                                    {
                                        Globals.ThisAddIn.log("Insert Interaction Error (Deserialize Problem): " + ex.ToString(), LogLevel.Error);
                                    }
                                    break;
                                default:
                                    // An item of any type other than interaction or problem is
                                    // logged as a warning and not counted.
                                    Globals.ThisAddIn.log("Insert Interaction Error (Unknown Type): " + _interactions[i].Type, LogLevel.Warning);
                                    break;
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            // An aborted worker shows the cancelled message with how many items
                            // were done so far, marks the state Completed, offers only the close
                            // button and ends without the summary below.
                            base.Invoke((MethodInvoker)delegate
                            {
                                try
                                {
                                    SetMessage(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_MESSAGE_INSERTCANCELED);
                                    SetTips(string.Format(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT, countInserted));
                                    SetStatePic(RunningState.Completed);
                                    ShowCloseBtn();
                                }
                                catch { }
                            });
                            return;
                        }
                        catch (System.Exception ex)
                        {
                            // Any other error ends only the current item; it is logged and the
                            // loop goes on to the next one.
                            Globals.ThisAddIn.log("Import Problem Error (Web Request): " + ex.ToString(), LogLevel.Error);
                        }
                    }
                    //更新进度
                    if (_interactions.Count == 1)
                    {
                        // A one-item batch ends differently: it selects the slide and finishes the
                        // form instead of showing a summary, and closed records whether that
                        // worked.
                        bool closed = false;
                        base.Invoke((MethodInvoker)delegate
                        {
                            try
                            {
                                // pptSlide holds the new question slide, or the target slide for
                                // an interaction; for an item that produced no slide this step is
                                // skipped.
                                if (pptSlide != null)
                                {
                                    pptSlide.Select();
                                    // The selected slide is passed to ProcessSlideProblem with
                                    // isActivePres set; an error here is swallowed and does not
                                    // stop DoFormOK.
                                    Globals.ThisAddIn.ProcessSlideProblem(pptSlide, isActivePres: true);
                                }
                            }
                            catch { }
                            try
                            {
                                // closed is set only if DoFormOK returns; if it throws, the
                                // summary below is shown instead.
                                DoFormOK();
                                closed = true;
                            }
                            catch { }
                        });
                        // When DoFormOK worked, the worker ends here even if the item failed, so
                        // no failure message appears.
                        if (closed)
                        {
                            return;
                        }
                    }
                }
                //更新进度
                base.Invoke((MethodInvoker)delegate
                {
                    try
                    {
                        // Picks failure, full success or partial result from countInserted; an
                        // empty list also reaches the failure branch, with a count of zero.
                        if (countInserted <= 0)
                        {
                            // Failure reports the total item count, e.g. 4 items with none done
                            // shows 4.
                            SetMessage(string.Format(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_MESSAGEFORMAT_INSERTFAILED, this._interactions.Count));
                            SetTips("");
                            SetStatePic(RunningState.Failed);
                        }
                        else if (countInserted >= this._interactions.Count)
                        {
                            // countInserted cannot pass the item count, since each item adds at
                            // most one, so this branch means every item was handled.
                            SetMessage(string.Format(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_MESSAGEFORMAT_INSERTSUCCEEDED, _interactions.Count));
                            SetTips("");
                            SetStatePic(RunningState.Succeeded);
                        }
                        else
                        {
                            // Partial result: some items worked and some did not.
                            SetMessage(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_MESSAGE_INSERTCOMPLETED);
                            // The tips give done and not-done counts, e.g. 5 items with 3 done
                            // gives 3 and 2.
                            SetTips(string.Format(RainData.Properties.Resources.String_INTERACTIONSPROGRESS_TIPSFORMAT_INSERTCOMPLETED, countInserted, this._interactions.Count - countInserted));
                            SetStatePic(RunningState.Completed);
                        }
                        // The OK button is shown after all three outcomes.
                        ShowOK2Btn();
                    }
                    catch { }
                });
            }catch(Exception ex)
            {}
        }
    }
}
