/*
 * Computes content hashes for lesson slides and runs a background worker that exports and uploads
 * slide covers, shape images and remark-board images. SignSlide and the two hash methods build a
 * string from the interop slide's shape count, its SlideID and the JSON of its lesson shapes (plus
 * the problem's JSON when there is one), then hash it on the add-in dispatcher. InitExCoverOne
 * appends slides to slideList and starts one background thread running StartExCoverOne, which
 * handles the head of that queue and removes it once done. The queue and the worker-thread field
 * are shared between callers and the worker under a lock on slideList. SlideHash separately hashes
 * each slide's layout, master, images and XML from the saved package and only logs the results.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using Newtonsoft.Json;
using Rain.Problem;
using Rain.Conf;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Microsoft.Office.Core;


namespace Rain
{
    /// <summary>
    /// Static helper whose only shared state is the slide queue and the worker thread field
    /// declared at the end of the class.
    /// </summary>
    public static class SlideFingerprint
    {
        /// <summary>
        /// Runs on the dispatcher and blocks until done. It picks the problem hash when the slide
        /// has a Problem and the plain sign hash otherwise. It stores the hash on the slide and
        /// maps the interop slide to the lesson slide, replacing any entry already under that key.
        /// The hash helpers catch their own errors and return null, so a failed hash is still
        /// stored as a null signature. Errors here, such as a null PPTSlide key, are swallowed.
        /// </summary>
        public static void SignSlide(Dictionary<Microsoft.Office.Interop.PowerPoint.Slide, Lesson.Slide> lessonSlideTable, Lesson.Slide slide)
        {
            Globals.ThisAddIn.Dispatcher.Invoke(() =>
            {
                try
                {
                    // Overwritten on both branches below, so the empty string is never stored.
                    string hash = "";

                    if (null != slide.Problem)
                    {
                        hash = SlideFingerprint.GetProblemHash(slide, slide.Problem);
                    }
                    else
                    {
                        hash = SlideFingerprint.GetSignHash(slide);
                    }

                    slide.SlideSignature = hash;

                    // The indexer adds or replaces, so signing the same slide twice leaves one
                    // entry holding the latest lesson slide.
                    lessonSlideTable[slide.PPTSlide] = slide;
                }
                catch { }
            });
        }

        /// <summary>
        /// Concatenates the sign string and the compact problem JSON, UTF-8 encodes the result and
        /// hashes it with Utils.ComputeHash. Invoke waits for the callback, so the captured hash is
        /// set before the return. It stays null if building either string or hashing throws.
        /// </summary>
        public static string GetProblemHash(Lesson.Slide slide, RainProblem problem)
        {
            string hash = null;
            Globals.ThisAddIn.Dispatcher.Invoke(() =>
            {
                try
                {
                    hash = Utils.ComputeHash(Encoding.UTF8.GetBytes(SlideFingerprint.GetSignString(slide) + SlideFingerprint.GetProblemString(problem)));
                }
                catch { }
            });
            return hash;
        }

        /// <summary>
        /// Same as GetProblemHash but hashes only the sign string, so it changes when the shape
        /// count, the SlideID or the lesson shapes' JSON changes.
        /// </summary>
        public static string GetSignHash(Lesson.Slide slide)
        {
            string hash = null;
            Globals.ThisAddIn.Dispatcher.Invoke(() =>
            {
                try
                {
                    hash = Utils.ComputeHash(Encoding.UTF8.GetBytes(SlideFingerprint.GetSignString(slide)));
                }
                catch { }
            });
            return hash;
        }

        /// <summary>
        /// Compact JSON with no whitespace, so the hash depends only on the serialized values and
        /// not on formatting.
        /// </summary>
        private static string GetProblemString(RainProblem problem)
        {
            return JsonConvert.SerializeObject(problem, Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// The count comes from the interop slide's Shapes, while the JSON comes from the lesson
        /// slide's Shapes list. The JSON part is added only when that list is non-null and
        /// non-empty. For example, 3 interop shapes, SlideID 256 and an empty list give
        /// "ShapesCount3SlideID256".
        /// </summary>
        private static string GetSignString(Lesson.Slide slide)
        {
            if (null != slide.Shapes && slide.Shapes.Count > 0)
            {
                return string.Format("ShapesCount{0}SlideID{1}Shapes{2}", slide.PPTSlide.Shapes.Count, slide.PPTSlide.SlideID, JsonConvert.SerializeObject(slide.Shapes, Newtonsoft.Json.Formatting.None));
            }
            else
            {
                return string.Format("ShapesCount{0}SlideID{1}", slide.PPTSlide.Shapes.Count, slide.PPTSlide.SlideID);
            }
        }

        /// <summary>
        /// Builds a per-slide signature from the Open XML package and logs both the signature and
        /// its hash at Debug level; nothing is returned or stored. A presentation whose full name
        /// does not end in ".pptx" is first saved as a copy named temp.pptx in a new temporary
        /// directory. Otherwise the file on disk is read, so unsaved edits are not included.
        /// EndsWith here is case-sensitive, so a name ending in ".PPTX" also goes through the copy
        /// path.
        /// </summary>
        public static void SlideHash()
        {
            string tpptp;
            // Left empty when no copy is made, so the Directory.Exists check at the end is false
            // and nothing is deleted.
            string tempdir = "";
            if (!Globals.ThisAddIn.Application.ActivePresentation.FullName.EndsWith(".pptx"))
            {
                tempdir = Utils.GetTemporaryDirectory();
                tpptp = tempdir + "\\temp.pptx";

                Globals.ThisAddIn.Application.ActivePresentation.SaveCopyAs(tpptp, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
            }
            else
            {
                tpptp = Globals.ThisAddIn.Application.ActivePresentation.FullName;
            }

            // Opened read-only (the false argument), and closed when the using block ends, before
            // the temporary directory is deleted.
            using (PresentationDocument presentationDocument = PresentationDocument.Open(tpptp, false))
            {
                PresentationPart presPart = presentationDocument.PresentationPart;
                Presentation presentation = presPart == null ? null : presPart.Presentation;
                if (presentation != null)
                {
                    SlideIdList slideIdList = presentation.SlideIdList;
                    if (slideIdList != null)
                    {
                        // The SlideIdList children follow the slide order of the deck, so the log
                        // lines come out in slide order.
                        var slideIds = slideIdList.ChildElements;

                        for (int i = 0; i < slideIds.Count; i++)
                        {
                            // The relationship ID links the presentation part to this slide's
                            // SlidePart.
                            string relId = (slideIds[i] as SlideId).RelationshipId;

                            var slide = presPart.GetPartById(relId) as SlidePart;

                            // The signature has the form
                            // "SlideLayoutHash:<h>,SlideMasterHash:<h>,ImageHash:<h1><h2>...,SlideXML:<xml>".
                            // The image hashes are joined with no separator.
                            StringBuilder signature = new StringBuilder(); 

                            var layoutStream = slide.SlideLayoutPart.GetStream();
                            signature.Append("SlideLayoutHash:" + Utils.ComputeHash(Utils.StreamToBytes(layoutStream)));

                            var masterStream = slide.SlideLayoutPart.SlideMasterPart.GetStream();
                            signature.Append(",SlideMasterHash:" + Utils.ComputeHash(Utils.StreamToBytes(masterStream)));

                            signature.Append(",ImageHash:");

                            // Only image parts related to the slide part itself are hashed; images
                            // used by the layout or master are covered through their own part
                            // hashes only as far as their XML streams go.
                            foreach (var imagepart in slide.ImageParts)
                            {
                                var imageStream = imagepart.GetStream();
                                signature.Append(Utils.ComputeHash(Utils.StreamToBytes(imageStream)));
                            }

                            signature.Append(",SlideXML:" + slide.Slide.OuterXml);

                            Globals.ThisAddIn.log(signature.ToString(), Definations.LogLevel.Debug);


                            // A final hash over the UTF-8 bytes of the whole signature string, so
                            // any change in layout, master, images or slide XML changes it.
                            string hash1 = Utils.ComputeHash(Encoding.UTF8.GetBytes(signature.ToString()));

                            Globals.ThisAddIn.log(hash1, Definations.LogLevel.Debug);
                        }

                    }
                }
            }

            // Removes the copy's directory and everything in it, only when a copy was made.
            if (System.IO.Directory.Exists(tempdir))
            {
                System.IO.Directory.Delete(tempdir, true);
            }
        }

        /// <summary>
        /// Raised by the worker with the dequeued slide as sender. InitExCoverOne attaches a
        /// handler only while the event has no subscribers.
        /// </summary>
        public static event EventHandler UploadCompleted;

        /// <summary>
        /// Queues one slide for the worker and starts the worker if none is alive. The same slide
        /// queued twice is processed twice. A handler is attached only when the event has none, so
        /// later callers' handlers are ignored while the first one stays subscribed. Errors are
        /// logged at Error level rather than thrown.
        /// </summary>
        public static void InitExCoverOne(EventHandler uploadCompleted, Lesson.Slide slide)
        {
            try
            {
                // The list is read and trimmed by the worker thread under the same lock.
                lock (SlideFingerprint.slideList)
                {
                    SlideFingerprint.slideList.Add(slide);

                    if (null == SlideFingerprint.UploadCompleted && null != uploadCompleted)
                    {
                        SlideFingerprint.UploadCompleted += uploadCompleted;
                    }

                    // The check runs under the same lock that HasPendingSlide holds when it clears
                    // the thread field on an empty queue. Either the running worker will still see
                    // this slide, or a new thread is started here.
                    if (!SlideFingerprint.IsExCoverOneAlive())
                    {
                        SlideFingerprint.s_uploadSlideThread = new Thread(new ThreadStart(SlideFingerprint.StartExCoverOne));
                        SlideFingerprint.s_uploadSlideThread.IsBackground = true; //当关闭主窗体时会自动关闭该线程
                        SlideFingerprint.s_uploadSlideThread.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("InitExCoverOne Error: " + ex.ToString(), Definations.LogLevel.Error);
            }
        }

        /// <summary>
        /// 判断导出封面线程是否处在活动状态
        /// </summary>
        public static bool IsExCoverOneAlive()
        {
            // False before the first start, after HasPendingSlide has cleared the field, and once
            // the thread has ended.
            return null != SlideFingerprint.s_uploadSlideThread && SlideFingerprint.s_uploadSlideThread.IsAlive;
        }

        /// <summary>
        /// Aborts the worker if it is alive and then empties the queue under its lock. Inside the
        /// worker, each catch rethrows the abort until the outer handler returns, so the worker's
        /// finally blocks still run. These release the processing lock and may start other upload
        /// work. Errors from Abort are swallowed.
        /// </summary>
        public static void StopExCoverOne()
        {
            try
            {
                if (SlideFingerprint.IsExCoverOneAlive())
                {
                    SlideFingerprint.s_uploadSlideThread.Abort();
                }
            }
            catch { }

            lock (SlideFingerprint.slideList)
            {
                SlideFingerprint.slideList.Clear();
            }
        }
        /// <summary>
        /// Works only for a Lesson.Slide whose problem has a remark. After SetRemarkRich, only a
        /// RemarkRichBoard is handled. Each board shape is exported as shape_{slide index}_{shape
        /// ID}_{time to the second}.png in tdir, uploaded to target, and the returned URL is stored
        /// on the shape. A temporary directory created here when tdir is empty is not passed back
        /// to the caller.
        /// </summary>
        internal static void ExportRemarks(Lesson.SlideBase slideBase, string tdir, Utils.UploadClient target)
        {
            var slide = slideBase as Lesson.Slide;
            if(null == slide)
            {
                return;
            }
            var pptSlide = slide.PPTSlide;

            var problem = slideBase.Problem;
            if (null != problem && problem.HasRemark)
            {
                problem.SetRemarkRich();
                if (problem.RemarkRich is Rain.PPTalk.RemarkRichBoard)
                {
                    //生成、上传备注中的形状
                    if (string.IsNullOrEmpty(tdir))
                    {
                        // tdir is a local copy of the argument, so each call with an empty tdir
                        // makes its own directory.
                        tdir = Utils.GetTemporaryDirectory();
                    }
                    var rrb = problem.RemarkRich as Rain.PPTalk.RemarkRichBoard;
                    for (int i = 0; i < rrb.Shapes.Count; i++)
                    {
                        var shape = rrb.Shapes[i] as Rain.PPTalk.Shape;
                        // The timestamp has one-second resolution, so two exports of the same
                        // shape within one second write to the same file name.
                        var fmt = @"{0}\shape_{1}_{2}_{3:yyyyMMddHHmmss}.png";
                        var fdir = String.Format(fmt,
                            tdir, pptSlide.SlideIndex, shape.ID, DateTime.Now);
                        shape.Export(fdir);
                        shape.LocalPath = fdir;
                        var url = Utils.PutFileWithKey(target, fdir, true, 1);
                        shape.URL = url;
                    }
                }

            }
        }


        /// <summary>
        /// Worker loop that runs while the queue is non-empty. Each pass makes sure it has a
        /// "lesson_slides" upload client for covers and a "ppt_slide" client for shape and remark
        /// images. It returns if either client cannot be obtained, which leaves the slides queued
        /// for a later thread. The head slide is handled only when the shared processing lock is
        /// free; otherwise the loop goes round again at once. The head is peeked, worked on and
        /// removed only at the end, so a continue retries the same slide.
        /// </summary>
        private static void StartExCoverOne()
        {
            string tdir = null;
            string fdir, url;
            Utils.UploadClient upClient;
            Utils.UploadClient upClient_Public;

            try
            {

                // Kept across passes, so a config is fetched again only when it is missing or no
                // longer valid.
                Utils.UploadConfig uploadConfig = null;
                Utils.UploadConfig uploadConfig_Public = null;
                upClient = null;
                upClient_Public = null;
                fdir = null;

                // The presentation is read once when the thread starts; its temp directory
                // receives all cover files this worker writes.
                Lesson.Presentation presentation = Globals.ThisAddIn.ActivePres;

                tdir = presentation.GetTempDir();
                bool hasAdd = false;

                // Besides testing the queue, this clears the worker field when the queue is empty,
                // so a slide queued afterwards starts a fresh thread.
                while (SlideFingerprint.HasPendingSlide())
                {
                    try
                    {
                        if (null == uploadConfig || !Utils.IsUploadConfigValid(uploadConfig))
                        {
                            uploadConfig = Utils.GetUploadConfig("lesson_slides", true);
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // An abort is passed on to the outer handler. Any other failure to get a
                        // config ends the worker with its slides still queued.
                        throw;
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    if (null != uploadConfig)
                    {
                        // The client is rebuilt whenever its upToken is not the current config,
                        // for example after a config was reloaded because it became invalid.
                        if (null == upClient || upClient.upToken != uploadConfig)
                        {
                            upClient = Utils.UploadClient.MakeUploadClient(uploadConfig);
                        }
                    }

                    if (null == upClient)
                    {
                        return;
                    }

                    try
                    {
                        if (null == uploadConfig_Public || !Utils.IsUploadConfigValid(uploadConfig_Public))
                        {
                            uploadConfig_Public = Utils.GetUploadConfig("ppt_slide", true);
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    if (null != uploadConfig_Public)
                    {
                        if (null == upClient_Public || upClient_Public.upToken != uploadConfig_Public)
                        {
                            upClient_Public = Utils.UploadClient.MakeUploadClient(uploadConfig_Public);
                        }
                    }

                    if (null == upClient_Public)
                    {
                        return;
                    }

                    // TryEnter without a timeout returns at once. The if covers the whole
                    // try/finally, so Exit runs only when the lock was taken, and only one holder
                    // of UploadHelper._locker_ProcessingOne processes at a time.
                    if(Monitor.TryEnter(UploadHelper._locker_ProcessingOne))
                    try
                    {
                        Lesson.Slide slide;
                        lock (SlideFingerprint.slideList)
                        {
                            // Peeked, not removed, so InitExCoverOne can keep appending while this
                            // slide is processed.
                            slide = SlideFingerprint.slideList[0];
                        }

                        // When Animate is on, the shape images and any remark-board images are
                        // exported and uploaded before the cover.
                        if (Globals.ThisAddIn.Animate)
                        {
                            Export(presentation, slide, upClient_Public);

                            //导出slideBase中关联的Problem中可能存在的Board
                            try
                            {
                                ExportRemarks(slide, tdir, upClient_Public);
                            }
                            catch (ThreadAbortException)
                            {
                                throw;
                            }
                            catch (Exception)
                            {
                            }
                        }


                        bool? coverWasOk = null;
                        if (!string.IsNullOrEmpty(slide.Cover))
                        {
                            coverWasOk = !slide.Cover.StartsWith("rain://error");
                        }

                        if (!coverWasOk.HasValue || !coverWasOk.Value)
                        {
                            // A cover file already on disk is reused and only re-uploaded.
                            // Exporting requires a running slide show; if none is running, the
                            // worker returns and leaves the slide queued.
                            if (string.IsNullOrEmpty(slide.CoverLocalPath) || !System.IO.File.Exists(slide.CoverLocalPath))
                            {
                                fdir = null;

                                if (!Globals.ThisAddIn.IsSlideShow)
                                {
                                    return;
                                }

                                // Exported on the dispatcher. Slides with effects use the lesson
                                // slide's own Export. Others use the interop export at width
                                // SlideWForExport, with the height scaled by the layout's aspect
                                // ratio. For example, a width of 1280 and a 960×540 layout give
                                // (int)(540 × 1280 / 960f) = 720.
                                Globals.ThisAddIn.Dispatcher.Invoke(() =>
                                {
                                    try
                                    {
                                        fdir = String.Format(@"{0}\cover{1}_{2:yyyyMMddHHmmss}.jpg", tdir, slide.PPTSlide.SlideID, DateTime.Now);
                                        if (slide.EffectCount.HasValue && slide.EffectCount.Value > 0)
                                        {
                                            slide.Export(fdir, "JPG");
                                        }
                                        else
                                        {
                                            slide.PPTSlide.Export(fdir, "JPG", Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport, (int)(slide.PPTSlide.CustomLayout.Height * Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport / (float)slide.PPTSlide.CustomLayout.Width));
                                        }
                                        Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                    }
                                    catch (ThreadAbortException)
                                    {
                                        throw;
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // Runs in the same callback even if the cover export threw,
                                    // since that error was caught above.
                                    try
                                    {
                                        ExportRemarks(slide, tdir, upClient_Public);
                                    }
                                    catch (ThreadAbortException)
                                    {
                                        throw;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                });


                                // A second export attempt is made only when the first left no
                                // file, again provided the slide show is still running.
                                // File.Exists returns false for the null path left when the first
                                // callback failed before setting fdir.
                                if (!System.IO.File.Exists(fdir))
                                {
                                    if (!Globals.ThisAddIn.IsSlideShow)
                                    {
                                        return;
                                    }

                                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                                    {
                                        try
                                        {
                                            // fdir is still null only if the first callback threw
                                            // before building the name, so a new timestamped name
                                            // is made.
                                            if (string.IsNullOrEmpty(fdir))
                                            {
                                                fdir = String.Format(@"{0}\cover{1}_{2:yyyyMMddHHmmss}.jpg", tdir, slide.PPTSlide.SlideID, DateTime.Now);
                                            }
                                            if (slide.EffectCount.HasValue && slide.EffectCount.Value > 0)
                                            {
                                                slide.Export(fdir, "JPG");
                                            }
                                            else
                                            {
                                                slide.PPTSlide.Export(fdir, "JPG", Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport, (int)(slide.PPTSlide.CustomLayout.Height * Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport / (float)slide.PPTSlide.CustomLayout.Width));
                                            }
                                            Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                        }
                                        catch (ThreadAbortException)
                                        {
                                            throw;
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        try
                                        {
                                            ExportRemarks(slide, tdir, upClient_Public);
                                        }
                                        catch (ThreadAbortException)
                                        {
                                            throw;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    });
                                }
                            }
                            else
                            {
                                fdir = slide.CoverLocalPath;
                            }

                            // Uploaded with the "lesson_slides" client, and the provider and
                            // bucket are taken from that client's config.
                            if (System.IO.File.Exists(fdir))
                            {
                                slide.CoverLocalPath = fdir;

                                url = Utils.PutFileWithKey(upClient, fdir, true, 1);
                                if (!string.IsNullOrEmpty(url))
                                {
                                    slide.Cover = url;
                                    slide.CoverProvider = uploadConfig.provider;
                                    slide.CoverBucket = uploadConfig.bucket;
                                    slide.UpToDate = false;
                                    // A true value never reaches this block, so HasValue here
                                    // means an earlier error marker; this undoes the ErrCount
                                    // increment made on the slide's first failed pass.
                                    if (coverWasOk.HasValue)
                                    {
                                        presentation.ErrCount--;
                                    }
                                    hasAdd = true;
                                }
                                else
                                {
                                    slide.Cover = "rain://error/upload-error";
                                    slide.UpToDate = false;
                                    if (!coverWasOk.HasValue)
                                    {
                                        // Counted only on the first pass for a slide, so repeated
                                        // failures of the same slide add to ErrCount once.
                                        presentation.ErrCount++;
                                    }

                                    // On upload failure the slide normally stays at the head of
                                    // the queue and is retried by continue after 5 seconds. When
                                    // all providers are ignored, the worker waits 5 seconds and
                                    // then drops the slide with its error marker.
                                    if (Config.Upload_AreAllProvidersIgnored)
                                    {
                                        Thread.Sleep(5000);
                                    }
                                    else
                                    {
                                        Thread.Sleep(5000);
                                        // The continue leaves through the finally below, so the
                                        // processing lock is released before the next pass, and
                                        // the slide stays at the head of the queue.
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                // The export produced no file; the slide keeps this marker and is
                                // still dequeued below.
                                slide.Cover = "rain://error/export-error";
                                slide.UpToDate = false;
                                if (!coverWasOk.HasValue)
                                {
                                    presentation.ErrCount++;
                                }
                            }

                            // Decremented only on a pass where the slide had no cover before,
                            // whatever the outcome. A slide that went round through the
                            // upload-retry continue reaches later passes with a marker and skips
                            // this.
                            if (!coverWasOk.HasValue)
                            {
                                presentation.CoverRemain--;
                            }
                        }

                        // If StopExCoverOne emptied the queue in the meantime, RemoveAt throws and
                        // the outer catch ends the worker.
                        lock (SlideFingerprint.slideList)
                        {
                            SlideFingerprint.slideList.RemoveAt(0);
                        }

                        // The handler is invoked on this worker thread, not on the dispatcher.
                        if (hasAdd && null != SlideFingerprint.UploadCompleted)
                        {
                            SlideFingerprint.UploadCompleted.Invoke(slide, EventArgs.Empty);
                        }
                    }
                    finally
                    {
                        Monitor.Exit(UploadHelper._locker_ProcessingOne);
                    }
                }
                return;
            }
            catch (ThreadAbortException) 
            {
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // After the worker stops during a slide show, further work starts only when every
                // slide has both a SlideId and a Problem with a ProblemID. In that case, the
                // full-cover upload starts if the data is incomplete, and the upload timer
                // restarts with updateInterval as both due time and period. Separately, shape
                // parsing starts when Animate0 is set, the data is complete, shapes are not yet
                // exported, and neither the cover nor the parse worker is alive.
                if (Globals.ThisAddIn.IsSlideShow
                    && null != Globals.ThisAddIn.ActivePres
                    && !string.IsNullOrEmpty(Globals.ThisAddIn.ActivePres.PresentationId))
                {
                    bool allSlidesHaveIds = true;
                    foreach (Lesson.Slide slide in Globals.ThisAddIn.ActivePres.Slides)
                    {
                        // The first slide missing any of the three IDs stops the scan.
                        if (string.IsNullOrEmpty(slide.SlideId) || null == slide.Problem || string.IsNullOrEmpty(slide.Problem.ProblemID))
                        {
                            allSlidesHaveIds = false;
                            break;
                        }
                    }

                    if (allSlidesHaveIds)
                    {
                        if (!Globals.ThisAddIn.ActivePres.DataCompleted)
                        {
                            UploadHelper.InitExCover(new EventHandler(Globals.ThisAddIn.DoUploadCompleted));
                        }

                        if (null != Globals.ThisAddIn.UploadTimer)
                        {
                            var updateInterval = Globals.ThisAddIn.updateInterval;
                            Globals.ThisAddIn.UploadTimer.Change(updateInterval, updateInterval);
                        }
                    }

                    if (Globals.ThisAddIn.Animate0
                        && Globals.ThisAddIn.ActivePres.DataCompleted
                        && !Globals.ThisAddIn.ActivePres.ShapesExported
                        && !UploadHelper.IsExCoverAlive()
                        && !UploadHelper.IsParseShapesAlive())
                    {
                        UploadHelper.InitParseShapes(new EventHandler(Globals.ThisAddIn.DoUploadCompleted));
                    }
                }
            }
        }








        /// <summary>
        /// On a slide's first pass, builds its lesson shapes through Animate when ShapeEffectHash
        /// has entries, then marks it Parsed whether or not Animate ran. Later passes return early
        /// once ShapesExported is set. Each shape with a LocalPath, no URL and
        /// IsBackgroundImageRequired gets its PNG exported on the dispatcher if missing, with up to
        /// two tries. The PNG is then uploaded, and a non-empty URL is stored. Shapes that already
        /// have a URL are not uploaded again.
        /// </summary>
        private static void Export(Lesson.Presentation activePres, Lesson.Slide slide, Utils.UploadClient target)
        {
            if (!slide.Parsed)
            {
                if (null != slide.ShapeEffectHash && slide.ShapeEffectHash.Count > 0)
                {
                    Animate(slide);
                }

                slide.Parsed = true;
            }
            else
            {
                if (slide.ShapesExported)
                {
                    return;
                }
            }

            if (null != slide.Shapes && slide.Shapes.Count > 0)
            {
                foreach (var baseShape in slide.Shapes)
                {
                    var shape = (Lesson.Shape)baseShape;

                    // Checked before each shape, so leaving the slide show stops partway and the
                    // remaining shapes keep no URL until a later pass.
                    if (!Globals.ThisAddIn.IsSlideShow)
                    {
                        return;
                    }

                    if (!string.IsNullOrEmpty(shape.LocalPath))
                    {
                        if (string.IsNullOrEmpty(shape.URL))
                        {
                            if (shape.IsBackgroundImageRequired)
                            {
                                if (!System.IO.File.Exists(shape.LocalPath))
                                {
                                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                                    {
                                        try
                                        {
                                            shape.Export(shape.LocalPath);
                                            Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                        }
                                        catch { }
                                    });

                                    // A second export try, made only when the first left no file.
                                    if (!System.IO.File.Exists(shape.LocalPath))
                                    {
                                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                                        {
                                            try
                                            {
                                                shape.Export(shape.LocalPath);
                                                Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                            }
                                            catch { }
                                        });
                                    }
                                }

                                if (System.IO.File.Exists(shape.LocalPath))
                                {
                                    var url = Utils.PutFileWithKey(target, shape.LocalPath, true, 1);
                                    if (!string.IsNullOrEmpty(url))
                                    {
                                        shape.URL = url;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns every interop shape on the slide into a Lesson.Shape and appends it to
        /// slide.Shapes. Shapes listed in ShapeEffectHash also get their text paragraphs and effect
        /// list. Interop objects are read and shapes are built on the dispatcher, while the COM
        /// collection itself is enumerated on this thread. A shape gets a PNG LocalPath, which
        /// Export later uploads, unless it is a text box, a placeholder or a rectangle autoshape
        /// that has paragraphs.
        /// </summary>
        private static void Animate(Lesson.Slide slide)
        {
            Microsoft.Office.Interop.PowerPoint.Slide pptSlide = null;
            Lesson.Presentation activePres = Globals.ThisAddIn.ActivePres;
            var tempDir = activePres.GetTempDir();
            Microsoft.Office.Interop.PowerPoint.Shapes pptShapes = null;
            int slideIndex = -1;
            Globals.ThisAddIn.Dispatcher.Invoke(() =>
            {
                pptShapes = slide.PPTSlide.Shapes;
                pptSlide = slide.PPTSlide;
                slideIndex = pptSlide.SlideIndex;
            });
            foreach (Microsoft.Office.Interop.PowerPoint.Shape pptShape in pptShapes)
            {
                Lesson.Shape shape = null;
                Globals.ThisAddIn.Dispatcher.Invoke(() =>
                {
                    shape = new Lesson.Shape(pptShape, pptSlide);
                });

                if (null != slide.ShapeEffectHash
                    && slide.ShapeEffectHash.ContainsKey(shape.PPTShapeId))
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            if (pptShape.HasTextFrame == MsoTriState.msoTrue)
                            {
                                var range = pptShape.TextFrame.TextRange;
                                // Text that is empty or only whitespace is skipped, so such shapes
                                // get no paragraphs.
                                if (!string.IsNullOrEmpty(range.Text) && !string.IsNullOrEmpty(range.Text.Trim()))
                                {
                                    float fondSize = 0;
                                    // GetParagraph fills fondSize by reference; the size and
                                    // orientation are copied to the shape only when paragraphs
                                    // were found.
                                    var paragraphs = HtmlUtils.GetParagraph(range, shape, ref fondSize);
                                    if (null != paragraphs && paragraphs.Count > 0)
                                    {
                                        shape.FontSize = fondSize;
                                        shape.Orientation = pptShape.TextFrame.Orientation.ToString();
                                        shape.paragraphs = paragraphs;
                                    }
                                }
                            }
                        }
                        catch { }
                    });

                    var seList = slide.ShapeEffectHash[shape.PPTShapeId];
                    // Without paragraphs, per-paragraph animation cannot apply, so each effect is
                    // switched to whole-shape. The list from ShapeEffectHash is changed in place
                    // and then attached to the shape.
                    if(null == shape.Paragraphs || shape.Paragraphs.Count == 0)
                    {
                        if(null != seList && seList.Count > 0)
                        {
                            foreach (var e in seList)
                            {
                                e.ParagraphEffect = false;
                                e.ParagraphNumber = null;
                            }
                        }
                    }
                    shape.ShapeEffects = seList;
                }

                // Every shape is added, with or without effects; Export then selects the ones that
                // have a LocalPath.
                slide.Shapes.Add(shape);

                Globals.ThisAddIn.Dispatcher.Invoke(() =>
                {
                    if (null != shape.Paragraphs && shape.Paragraphs.Count > 0
                            && (shape.PPTShape.Type == MsoShapeType.msoTextBox || shape.PPTShape.Type == MsoShapeType.msoPlaceholder))
                    {
                        return;
                    }
                    else if (null != shape.Paragraphs && shape.Paragraphs.Count > 0
                        && shape.PPTShape.Type == MsoShapeType.msoAutoShape && shape.PPTShape.AutoShapeType == MsoAutoShapeType.msoShapeRectangle)
                    {
                        //过滤掉包含文字的矩形
                        return;
                    }

                    // The name has no timestamp, so a file left by an earlier run for the same
                    // slide index and shape ID is reused by Export's File.Exists check instead of
                    // being exported again.
                    var png = String.Format(@"{0}\shape_{1}_{2}.png", tempDir, slideIndex, shape.PPTShapeId);
                    shape.LocalPath = png;
                });
            }
        }

        /// <summary>
        /// Returns true while the queue has slides. When the queue is empty and the caller is the
        /// worker itself, it clears the thread field before releasing the lock. While the worker is
        /// still finishing, IsExCoverOneAlive would otherwise report it alive, and a slide queued
        /// then would get no thread.
        /// </summary>
        private static bool HasPendingSlide()
        {
            lock (SlideFingerprint.slideList)
            {
                if (SlideFingerprint.slideList.Count > 0)
                {
                    return true;
                }
                if (SlideFingerprint.s_uploadSlideThread == Thread.CurrentThread)
                {
                    SlideFingerprint.s_uploadSlideThread = null;
                }
                return false;
            }
        }

        /// <summary>
        /// The current worker thread. It is null before the first start and after the worker has
        /// found the queue empty.
        /// </summary>
        private static Thread s_uploadSlideThread = null;

        /// <summary>
        /// First-in, first-out queue with its head at index 0, also used as the lock object for
        /// itself and for the worker field checks.
        /// </summary>
        private static List<Lesson.Slide> slideList = new List<Lesson.Slide>();
    }
}
