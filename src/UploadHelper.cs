/*
 * Runs three background workers that export parts of the active PowerPoint presentation to local
 * image files and upload them through upload clients built from named upload configs. The first
 * worker makes a sequential cover pass over all slides. The second makes a queue-driven cover pass
 * for single requested slides. The third parses masters, layouts, backgrounds and shape images,
 * then collects font URLs. The workers send most PowerPoint calls through
 * Globals.ThisAddIn.Dispatcher.Invoke and run file checks, uploads and sleeps on their own thread;
 * they share _locker_ProcessingOne through Monitor.TryEnter, so only one of them works on a slide
 * at a time. Results are written back onto Lesson slide and shape objects and onto counters of the
 * presentation, and completion is announced through the static UploadCompleted and ParseCompleted
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows;

namespace Rain
{
    /// <summary>
    /// Every member is static, so the process holds one set of worker threads, one slide queue and
    /// one pair of events, whichever code starts them.
    /// </summary>
    class UploadHelper
    {
        /// <summary>
        /// Raised with a null sender on a cover worker's thread. StartExCover raises it once, after
        /// its last pass. StartExCoverOne raises it at most once per two seconds while uploads
        /// succeed, and once more at the end. Both Init methods remove every existing handler
        /// before adding theirs, so the two cover workers share one subscriber list.
        /// </summary>
        public static event EventHandler UploadCompleted;
        /// <summary>
        /// Raised with a null sender on the parse worker's thread, only when StartParseShapes
        /// leaves its loops normally. Its early returns, for example when the slide show ends or an
        /// upload config cannot be fetched, skip it.
        /// </summary>
        public static event EventHandler ParseCompleted;

        /// <summary>
        /// Builds the rich remark of a slide's problem and exports each shape on its remark board
        /// to a PNG, then uploads it with the given client and stores the local path and returned
        /// URL on the shape. In this file it is called from inside Dispatcher.Invoke, so its
        /// exports and uploads run on the dispatcher thread and hold it until they finish.
        /// </summary>
        public static void ExportRemarks(Lesson.SlideBase slideBase, string tdir, Utils.UploadClient target)
        {
            // Only Lesson.Slide carries a PPTSlide. Any other SlideBase returns at once with
            // nothing exported.
            if (!(slideBase is Lesson.Slide))
            {
                return;
            }
            // The PowerPoint slide is used only for its SlideIndex in the file names below.
            var slide = ((Lesson.Slide)slideBase).PPTSlide;

            var problem = slideBase.Problem;
            // A slide with no problem, or a problem without a remark, exports nothing.
            if (problem != null && problem.HasRemark)
            {
                // SetRemarkRich has to run before RemarkRich is read. If RemarkRich is not a
                // RemarkRichBoard, the `as` cast gives null and the method ends without exporting.
                problem.SetRemarkRich();
                if ((problem.RemarkRich as PPTalk.RemarkRichBoard) != null)
                {
                    // With no directory given, a fresh temporary directory is taken for this call
                    // alone. Repeated calls without tdir scatter their files over separate
                    // directories.
                    if (string.IsNullOrEmpty(tdir))
                    {
                        tdir = Utils.GetTemporaryDirectory();
                    }
                    for (int i = 0; i < (problem.RemarkRich as PPTalk.RemarkRichBoard).Shapes.Count; i++)
                    {
                        PPTalk.Shape pptshape = (problem.RemarkRich as PPTalk.RemarkRichBoard).Shapes[i] as PPTalk.Shape;
                        // For tdir "C:\t", slide index 3 and shape ID 7, this gives
                        // C:\t\shape_3_7_<14-digit local time>.png. The stamp has one-second
                        // resolution, so two exports of the same shape in the same second share a
                        // name.
                        var fdir = string.Format(@"{0}\shape_{1}_{2}_{3:yyyyMMddHHmmss}.png", tdir, slide.SlideIndex, pptshape.ID, DateTime.Now);
                        // The local path is recorded only after Export returns. If Export throws,
                        // the exception leaves this method and the callers' catch blocks absorb
                        // it, so the shape keeps its earlier LocalPath and URL.
                        pptshape.Export(fdir);
                        pptshape.LocalPath = fdir;
                        // Uploads with the public client that the caller passes in. The URL is
                        // stored as returned, with no empty check here, unlike the other upload
                        // sites in this file.
                        var url = Utils.PutFileWithKey(target, fdir, true);
                        pptshape.URL = url;
                    }
                }
            }
        }

        /// <summary>
        /// The lock that the three workers take with Monitor.TryEnter, never with a blocking Enter.
        /// A worker that misses it does no work on that turn and loops straight back to retry the
        /// same slide. It re-reads the slide count and upload configs without sleeping. Because it
        /// is internal, other code in the assembly can also hold it to pause the workers.
        /// </summary>
        internal static readonly object _locker_ProcessingOne = new object();

        /// <summary>
        /// Called by both cover workers under _locker_ProcessingOne when Globals.ThisAddIn.Animate
        /// is set. On a slide's first visit it runs Animate to build the shape list for animated
        /// slides. It then exports and uploads the shapes that need a background image, storing
        /// each URL on its Lesson.Shape.
        /// </summary>
        private static void Export(Lesson.Presentation activePres, Lesson.Slide slide, Utils.UploadClient target)
        {
            // Parsed is set whether or not Animate ran, so Animate is attempted at most once per
            // slide through this path. A slide with an empty effect hash gets no shapes added
            // here.
            if (!slide.Parsed)
            {
                if (slide.ShapeEffectHash != null && slide.ShapeEffectHash.Count > 0)
                {
                    Animate(slide);
                }
                slide.Parsed = true;
            }
            else if (slide.ShapesExported)
            {
                // A slide that was parsed earlier and whose shapes are all exported needs nothing
                // more. A parsed slide that is not yet ShapesExported falls through and retries
                // the missing uploads.
                return;
            }
            if (slide.Shapes != null && slide.Shapes.Count > 0)
            {
                foreach (var shapeBase in slide.Shapes)
                {
                    var shape = (Lesson.Shape)shapeBase;
                    // Checked before each shape, so leaving the slide show stops the export
                    // partway through. The shapes not yet reached keep their empty URL and are
                    // picked up on a later call.
                    if (!Globals.ThisAddIn.IsSlideShow)
                    {
                        return;
                    }
                    // Only shapes with a planned LocalPath (set in Animate), no URL yet and
                    // IsBackgroundImageRequired are exported. Shapes that already have a URL are
                    // skipped, so repeated calls upload each shape once.
                    if (!string.IsNullOrEmpty(shape.LocalPath) && string.IsNullOrEmpty(shape.URL) && shape.IsBackgroundImageRequired)
                    {
                        if (!File.Exists(shape.LocalPath))
                        {
                            // The shape is rendered on the dispatcher thread, and any exception is
                            // swallowed. ActiveSlideShowWndAfterExport is called after each
                            // successful export in this file.
                            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    shape.Export(shape.LocalPath);
                                    Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                }
                                catch
                                {
                                }
                            }));
                            // A second export attempt is made only if the first left no file.
                            // There is no third attempt.
                            if (!File.Exists(shape.LocalPath))
                            {
                                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                {
                                    try
                                    {
                                        shape.Export(shape.LocalPath);
                                        Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                    }
                                    catch
                                    {
                                    }
                                }));
                            }
                        }
                        // Holds both for a file that already existed and for one just exported.
                        // When both export attempts failed, the shape is left without a URL and no
                        // error marker is written.
                        if (File.Exists(shape.LocalPath))
                        {
                            var url = Utils.PutFileWithKey(target, shape.LocalPath, true);
                            // An empty URL leaves shape.URL empty, so the next Export call on this
                            // slide tries the upload again instead of recording an error.
                            if (!string.IsNullOrEmpty(url))
                            {
                                shape.URL = url;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds a slide's Lesson.Shape list from its PowerPoint shapes. It attaches text
        /// paragraphs and animation effects to shapes listed in ShapeEffectHash, and gives a
        /// planned PNG path to shapes that will be shown as images rather than text. The PowerPoint
        /// objects are read through several Dispatcher.Invoke calls, one per shape step.
        /// </summary>
        private static void Animate(Lesson.Slide slide)
        {
            Microsoft.Office.Interop.PowerPoint.Slide pptSlide = null;
            var activePres = Globals.ThisAddIn.ActivePres;
            // Read on the worker thread. Every shape path planned below is placed in this
            // presentation temp directory.
            var tempDir = activePres.GetTempDir();
            Microsoft.Office.Interop.PowerPoint.Shapes pptShapes = null;
            int slideIndex = -1;
            // The slide, its Shapes collection and its 1-based SlideIndex are captured in one
            // dispatcher call so the loop below can use them.
            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
            {
                pptShapes = slide.PPTSlide.Shapes;
                pptSlide = slide.PPTSlide;
                slideIndex = pptSlide.SlideIndex;
            }));
            // The enumeration itself runs on the worker thread. Only the per-shape construction
            // and text reads below are sent to the dispatcher.
            foreach (Microsoft.Office.Interop.PowerPoint.Shape pptShape in pptShapes)
            {
                Lesson.Shape shape = null;
                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                {
                    // Lesson.Shape is constructed on the dispatcher because its constructor
                    // receives the live PowerPoint shape and slide.
                    shape = new Lesson.Shape(pptShape, pptSlide);
                }));
                // Only shapes keyed in ShapeEffectHash by their PPTShapeId get text extraction and
                // effects. The others are still appended below, so the final list holds every
                // shape of the slide.
                if (slide.ShapeEffectHash != null && slide.ShapeEffectHash.ContainsKey(shape.PPTShapeId))
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            // Text is extracted only from a text frame whose text is not empty or
                            // whitespace. GetParagraph returns the font size through its ref
                            // argument. FontSize and Orientation are stored only when at least one
                            // paragraph came back, and any failure leaves the shape with no
                            // paragraphs.
                            if (pptShape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                            {
                                var textRange = pptShape.TextFrame.TextRange;
                                if (!string.IsNullOrEmpty(textRange.Text) && !string.IsNullOrEmpty(textRange.Text.Trim()))
                                {
                                    float fontSize = 0;
                                    var paragraphs = HtmlUtils.GetParagraph(textRange, shape, ref fontSize);
                                    if (paragraphs != null && paragraphs.Count > 0)
                                    {
                                        shape.FontSize = fontSize;
                                        shape.Orientation = pptShape.TextFrame.Orientation.ToString();
                                        shape.paragraphs = paragraphs;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }));

                    var shapeEffects = slide.ShapeEffectHash[shape.PPTShapeId];
                    // A shape that ended up without paragraphs clears ParagraphEffect and
                    // ParagraphNumber on each of its effects. No effect is left pointing at a
                    // paragraph that does not exist.
                    if (shape.Paragraphs == null || shape.Paragraphs.Count == 0)
                    {
                        if (shapeEffects != null && shapeEffects.Count > 0)
                        {
                            foreach (var shapeEffect in shapeEffects)
                            {
                                shapeEffect.ParagraphEffect = false;
                                shapeEffect.ParagraphNumber = null;
                            }
                        }
                    }
                    // The effect list from the hash is attached by reference, so the edits above
                    // are also seen through slide.ShapeEffectHash.
                    shape.ShapeEffects = shapeEffects;
                }
                // Appends without a null check, so slide.Shapes must already exist when Animate
                // runs. Calling Animate twice for one slide would add each shape twice; Export's
                // Parsed flag keeps it to a single run.
                slide.Shapes.Add(shape);

                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                {
                    // A path is planned when the shape has no text, or when it is neither a text
                    // box nor a placeholder. A plain rectangle autoshape that carries text is the
                    // one exception. For example, a picture or a text-bearing oval gets a path,
                    // but a text box with paragraphs or a rectangle with text does not.
                    if (shape.Paragraphs == null || shape.Paragraphs.Count == 0 || (shape.PPTShape.Type != Microsoft.Office.Core.MsoShapeType.msoTextBox && shape.PPTShape.Type != Microsoft.Office.Core.MsoShapeType.msoPlaceholder))
                    {
                        if (shape.Paragraphs != null && shape.Paragraphs.Count > 0 && shape.PPTShape.Type == Microsoft.Office.Core.MsoShapeType.msoAutoShape && shape.PPTShape.AutoShapeType == Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle)
                        {
                            // This return leaves only the dispatcher delegate. The loop moves to
                            // the next shape, and this one keeps an empty LocalPath.
                            return;
                        }
                        // For slide 2 and shape ID 15 this gives <temp>\shape_2_15_<stamp>.png.
                        // Only the path is recorded here; Export writes the file later, and only
                        // if IsBackgroundImageRequired is set.
                        var fdir = string.Format(@"{0}\shape_{1}_{2}_{3:yyyyMMddHHmmss}.png", tempDir, slideIndex, shape.PPTShapeId, DateTime.Now);
                        shape.LocalPath = fdir;
                    }
                }));
            }
        }

        /// <summary>
        /// The full-deck cover worker. It is never reset to null, so IsExCoverAlive tells whether
        /// it is still running.
        /// </summary>
        private static Thread s_exCoverThread = null;

        /// <summary>
        /// Starts the full-deck cover worker only when none is alive. It first removes all
        /// UploadCompleted handlers, then subscribes the given one. While a worker is alive, the
        /// call does nothing, and the passed handler is not subscribed.
        /// </summary>
        public static void InitExCover(EventHandler uploadCompleted)
        {
            if (!IsExCoverAlive())
            {
                if (UploadCompleted != null)
                {
                    try
                    {
                        // Removing each delegate of the invocation list empties the event. This
                        // includes handlers that InitExCoverOne subscribed, because both workers
                        // share the event.
                        var invocationList = UploadHelper.UploadCompleted.GetInvocationList();
                        if (invocationList != null && invocationList.Length > 0)
                        {
                            foreach (var invocation in invocationList)
                            {
                                UploadHelper.UploadCompleted -= invocation as EventHandler;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                if (uploadCompleted != null)
                {
                    UploadHelper.UploadCompleted += uploadCompleted;
                }
                try
                {
                    s_exCoverThread = new Thread(new ThreadStart(StartExCover));
                    // A background thread does not keep the process alive at exit, even in the
                    // middle of an upload.
                    s_exCoverThread.IsBackground = true;
                    s_exCoverThread.Start();
                }
                catch (Exception ex)
                {
                    // Only a failure to create or start the thread is logged. Failures inside the
                    // worker are swallowed by its own catch blocks.
                    Globals.ThisAddIn.log("UploadHelper InitExCover s_exCoverThread Error: " + ex.ToString(), Definations.LogLevel.ERROR);
                }
            }
        }

        /// <summary>
        /// False before the first start, and again once the worker has returned or been aborted.
        /// </summary>
        public static bool IsExCoverAlive()
        {
            return s_exCoverThread != null && s_exCoverThread.IsAlive;
        }

        /// <summary>
        /// Thread.Abort raises ThreadAbortException on the worker. Its catch blocks rethrow that
        /// exception until the outermost catch absorbs it, so the worker ends without raising
        /// UploadCompleted. Any exception from Abort itself is swallowed here.
        /// </summary>
        public static void StopExCover()
        {
            try
            {
                if (IsExCoverAlive())
                {
                    s_exCoverThread.Abort();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Walks the slides from startIndex to the end, exporting and uploading a JPG cover for
        /// each slide whose Cover is empty or an error marker, and keeps ErrCount and CoverRemain
        /// on the presentation. The inner loop handles one slide per turn. The outer loop restarts
        /// from slide 1 after a pass that began mid-deck. After a full pass from slide 1 it stops,
        /// unless errors remain, in which case it makes another pass.
        /// </summary>
        private static void StartExCover()
        {
            string tdir = null;
            try
            {
                // The configs and clients persist across slides and passes. A config is fetched
                // again only when it is missing or Utils.IsUploadConfigValid rejects it.
                Utils.UploadConfig upConfig_Public = null;
                Utils.UploadConfig upConfig_Private = null;
                Utils.UploadClient upClient_Public = null;
                Utils.UploadClient upClient_Private = null;
                // fdir carries the cover file path between the dispatcher delegates and the upload
                // step. It is shared by every slide of the run.
                string fdir = null;

                // The presentation is captured once, so the worker keeps serving this presentation
                // even if another one becomes active.
                var activePres = Globals.ThisAddIn.ActivePres;
                tdir = activePres.GetTempDir();
                Microsoft.Office.Interop.PowerPoint.Slides slides = null;
                int slidesCount = 0;
                // If reading Slides fails, slides stays null. Then slides.Count throws inside the
                // swallowed try below, slidesCount stays 0 and the inner loop ends at once.
                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        slides = activePres.OPres.Slides;
                    }
                    catch
                    {

                    }
                }));
                // startIndex is the slide a pass began from. It is 1 for a full pass, or the slide
                // the user jumped to.
                int startIndex = 1;
                int slideIndex = startIndex;
                bool? isAscCover = null;
                while (true)
                {
                    slideIndex = startIndex;
                    while (true)
                    {
                        // The count is re-read on every turn, so slides added or deleted during
                        // the run move the end of the pass.
                        Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                slidesCount = slides.Count;
                            }
                            catch
                            {

                            }
                        }));
                        if (slideIndex > slidesCount)
                        {
                            break;
                        }
                        try
                        {
                            // The "lesson_slides" config feeds the private client used for the
                            // cover uploads.
                            if (upConfig_Private == null || !Utils.IsUploadConfigValid(upConfig_Private))
                            {
                                upConfig_Private = Utils.GetUploadConfig("lesson_slides");
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            // A thread abort is rethrown so it reaches the outer catch. Any other
                            // failure ends the worker at once, without UploadCompleted.
                            throw;
                        }
                        catch
                        {
                            return;
                        }
                        if (upConfig_Private != null)
                        {
                            // The client is rebuilt whenever its upToken differs from the current
                            // config, for example after the config above was fetched again because
                            // it had expired.
                            if (upClient_Private == null || upClient_Private.upToken != upConfig_Private)
                            {
                                upClient_Private = Utils.UploadClient.MakeUploadClient(upConfig_Private);
                            }
                        }
                        // Without a private client the worker returns, so a run never continues
                        // with only one of the two clients.
                        if (upClient_Private == null)
                        {
                            return;
                        }
                        try
                        {
                            if (upConfig_Public == null || !Utils.IsUploadConfigValid(upConfig_Public))
                            {
                                // The "ppt_slide" config feeds the public client, which Export and
                                // ExportRemarks use for shape and remark images.
                                upConfig_Public = Utils.GetUploadConfig("ppt_slide");
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            throw;
                        }
                        catch
                        {
                            return;
                        }
                        if (upConfig_Public != null)
                        {
                            if (upClient_Public == null || upClient_Public.upToken != upConfig_Public)
                            {
                                upClient_Public = Utils.UploadClient.MakeUploadClient(upConfig_Public);
                            }
                        }
                        if (upClient_Public == null)
                        {
                            return;
                        }
                        // If another worker holds the lock, this turn does nothing and the loop
                        // repeats for the same slideIndex at once.
                        if (Monitor.TryEnter(_locker_ProcessingOne))
                        {
                            try
                            {
                                if (Globals.ThisAddIn.Animate)
                                {
                                    // activePres.Slides is a 0-based list, hence slideIndex - 1.
                                    // The PowerPoint Slides collection used further down is
                                    // 1-based and is indexed with slideIndex itself; both name the
                                    // same slide position.
                                    Export(activePres, activePres.Slides[slideIndex - 1], upClient_Public);
                                }
                                isAscCover = null;
                                var curSlide = activePres.Slides[slideIndex - 1];
                                {
                                    // On a slide's first visit with Animate0 set, text is pulled
                                    // out of every shape that has no paragraphs, no good URL and
                                    // no LocalPath yet. Parsed is set first, so a failure partway
                                    // through is not retried on later passes.
                                    if (Globals.ThisAddIn.Animate0)
                                    {
                                        try
                                        {
                                            if (!curSlide.Parsed)
                                            {
                                                curSlide.Parsed = true;
                                                Lesson.Shape shape = null;
                                                for (int i = 0; i < curSlide.Shapes.Count; i++)
                                                {
                                                    shape = curSlide.Shapes[i] as Lesson.Shape;
                                                    if (shape != null && (shape.Paragraphs == null || shape.Paragraphs.Count == 0))
                                                    {
                                                        if (string.IsNullOrEmpty(shape.URL) || shape.URL.StartsWith("rain://error"))
                                                        {
                                                            // Leaving the slide show ends the whole worker. The
                                                            // finally block releases the lock, and
                                                            // UploadCompleted is not raised.
                                                            if (!Globals.ThisAddIn.IsSlideShow)
                                                            {
                                                                return;
                                                            }
                                                            if (string.IsNullOrEmpty(shape.LocalPath))
                                                            {
                                                                // A thread abort caught inside the dispatcher
                                                                // delegate is stored in exex and thrown again here,
                                                                // on the worker, so the abort reaches the worker's
                                                                // outer catch instead of being lost on the
                                                                // dispatcher thread.
                                                                Exception exex = null;
                                                                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                                                {
                                                                    try
                                                                    {
                                                                        var pptShape = shape.PPTShape;
                                                                        // Frames whose AutoSize is ppAutoSizeMixed are
                                                                        // skipped, and their shapes keep no paragraphs.
                                                                        if (pptShape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue && pptShape.TextFrame.AutoSize != Microsoft.Office.Interop.PowerPoint.PpAutoSize.ppAutoSizeMixed)
                                                                        {
                                                                            shape.Orientation = pptShape.TextFrame.Orientation.ToString();
                                                                            var textRange = pptShape.TextFrame.TextRange;
                                                                            if (!string.IsNullOrEmpty(textRange.Text) && !string.IsNullOrEmpty(textRange.Text.Trim()))
                                                                            {
                                                                                float fontSize = 0;
                                                                                var paragraphs = HtmlUtils.GetParagraph(textRange, shape, ref fontSize);
                                                                                shape.FontSize = fontSize;
                                                                                if (paragraphs != null && paragraphs.Count > 0)
                                                                                {
                                                                                    shape.paragraphs = paragraphs;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    catch (ThreadAbortException ex)
                                                                    {
                                                                        exex = ex;
                                                                    }
                                                                    catch
                                                                    {
                                                                        // Any other failure clears the paragraphs, so the
                                                                        // shape keeps counting as an image shape in later
                                                                        // checks.
                                                                        shape.paragraphs = null;
                                                                    }
                                                                }));
                                                                if (exex != null)
                                                                {
                                                                    throw exex;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (ThreadAbortException)
                                        {
                                            throw;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(curSlide.Cover))
                                    {
                                        isAscCover = !curSlide.Cover.StartsWith("rain://error");
                                    }
                                    if (isAscCover == null || !isAscCover.Value)
                                    {
                                        // An exported file that still exists is reused from
                                        // CoverLocalPath. A new export runs only when that path is
                                        // empty or its file is gone.
                                        if (string.IsNullOrEmpty(curSlide.CoverLocalPath) || !File.Exists(curSlide.CoverLocalPath))
                                        {
                                            fdir = null;
                                            // Exports need the slide show, so leaving it ends the
                                            // worker here as well.
                                            if (!Globals.ThisAddIn.IsSlideShow)
                                            {
                                                return;
                                            }
                                            Exception exex = null;
                                            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                            {
                                                try
                                                {
                                                    // SlideID is PowerPoint's identifier for the slide,
                                                    // unlike its position. For SlideID 256 this gives
                                                    // <tdir>\cover256_<stamp>.jpg.
                                                    fdir = string.Format(@"{0}\cover{1}_{2:yyyyMMddHHmmss}.jpg", tdir, slides[slideIndex].SlideID, DateTime.Now);
                                                    // When EffectCount is positive, the Lesson slide's
                                                    // own Export writes the JPG. When it is zero or
                                                    // null, PowerPoint exports at SlideWForExport pixels
                                                    // wide, with the height scaled by the layout's
                                                    // aspect and truncated. For example, width 1280 with
                                                    // a 960 by 540 layout gives 540 * 1280 / 960 = 720.
                                                    if (curSlide.EffectCount != null)
                                                    {
                                                        if (curSlide.EffectCount.Value > 0)
                                                        {
                                                            curSlide.Export(fdir, "JPG");
                                                        }
                                                        else
                                                        {
                                                            slides[slideIndex].Export(fdir, "JPG", Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport, (int)((float)slides[slideIndex].CustomLayout.Height * Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport / (float)slides[slideIndex].CustomLayout.Width));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        slides[slideIndex].Export(fdir, "JPG", Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport, (int)((float)slides[slideIndex].CustomLayout.Height * Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport / (float)slides[slideIndex].CustomLayout.Width));
                                                    }
                                                    Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                                }
                                                catch (ThreadAbortException ex)
                                                {
                                                    exex = ex;
                                                    // Returns from the delegate, so the remarks export
                                                    // below is skipped after an abort.
                                                    return;
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    // Remarks are exported in the same dispatcher call.
                                                    // Because other export failures are swallowed, this
                                                    // runs even when the cover export failed.
                                                    ExportRemarks(activePres.Slides[slideIndex - 1], tdir, upClient_Public);
                                                    Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                                }
                                                catch (ThreadAbortException ex)
                                                {
                                                    exex = ex;
                                                }
                                                catch
                                                {

                                                }
                                            }));
                                            if (exex != null)
                                            {
                                                throw exex;
                                            }
                                            // One retry is made when the first call produced no
                                            // file. File.Exists returns false for a null path, so
                                            // a first call that failed before naming the file also
                                            // leads here.
                                            if (!File.Exists(fdir))
                                            {
                                                if (!Globals.ThisAddIn.IsSlideShow)
                                                {
                                                    return;
                                                }
                                                exex = null;
                                                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    try
                                                    {
                                                        // A new name is built only if the first attempt
                                                        // never set fdir. Otherwise the same path is
                                                        // exported again.
                                                        if (string.IsNullOrEmpty(fdir))
                                                        {
                                                            fdir = string.Format(@"{0}\cover{1}_{2:yyyyMMddHHmmss}.jpg", tdir, slides[slideIndex].SlideID, DateTime.Now);
                                                        }
                                                        if (curSlide.EffectCount != null)
                                                        {
                                                            if (curSlide.EffectCount.Value > 0)
                                                            {
                                                                curSlide.Export(fdir, "JPG");
                                                            }
                                                            else
                                                            {
                                                                slides[slideIndex].Export(fdir, "JPG", Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport, (int)((float)slides[slideIndex].CustomLayout.Height * Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport / (float)slides[slideIndex].CustomLayout.Width));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            slides[slideIndex].Export(fdir, "JPG", Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport, (int)((float)slides[slideIndex].CustomLayout.Height * Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport / (float)slides[slideIndex].CustomLayout.Width));
                                                        }
                                                        Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                                    }
                                                    catch (ThreadAbortException ex)
                                                    {
                                                        exex = ex;
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }));
                                                if (exex != null)
                                                {
                                                    throw exex;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A cover file that still exists from an earlier turn
                                            // is uploaded again without re-exporting. This is the
                                            // path a retry after an upload failure takes.
                                            fdir = curSlide.CoverLocalPath;
                                        }
                                        if (File.Exists(fdir))
                                        {
                                            // The path is kept even if the upload below fails. The
                                            // next attempt on this slide then reuses the file
                                            // instead of exporting again.
                                            curSlide.CoverLocalPath = fdir;
                                            // Uploads with the private client, and also passes the
                                            // argument 1, which the shape and background uploads
                                            // in this file do not.
                                            var url = Utils.PutFileWithKey(upClient_Private, fdir, true, 1);
                                            if (!string.IsNullOrEmpty(url))
                                            {
                                                // The cover's URL, provider and bucket are recorded,
                                                // and UpToDate is cleared on every change to Cover,
                                                // success or failure.
                                                curSlide.Cover = url;
                                                curSlide.CoverProvider = upConfig_Private.provider;
                                                curSlide.CoverBucket = upConfig_Private.bucket;
                                                curSlide.UpToDate = false;
                                                // Inside this block isAscCover is null (no cover
                                                // before) or false (error cover before). Only a
                                                // successful retry of an error slide lowers
                                                // ErrCount. For example, a slide that first fails
                                                // raises ErrCount from 0 to 1; a later failed retry
                                                // keeps it at 1, and a successful retry brings it
                                                // back to 0.
                                                if (isAscCover != null)
                                                {
                                                    activePres.ErrCount--;
                                                }
                                            }
                                            else
                                            {
                                                curSlide.Cover = "rain://error/upload-error";
                                                curSlide.UpToDate = false;
                                                // Only a slide that had no cover before adds to
                                                // ErrCount. A slide already marked as an error is
                                                // counted once, however often it fails again.
                                                if (isAscCover == null)
                                                {
                                                    activePres.ErrCount++;
                                                }
                                                // When every provider is ignored, retrying at once
                                                // cannot succeed, so the worker pauses 5 s and moves
                                                // to the next slide. Otherwise `continue` leaves
                                                // slideIndex unchanged and the same slide is tried
                                                // again after the same pause.
                                                if (Conf.Config.Upload_AreAllProvidersIgnored)
                                                {
                                                    Thread.Sleep(5000);
                                                }
                                                else
                                                {
                                                    Thread.Sleep(5000);
                                                    continue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A cover that could not be exported gets the
                                            // export-error marker. Unlike an upload error, this
                                            // causes no pause or retry: the worker goes on to the
                                            // next slide.
                                            curSlide.Cover = "rain://error/export-error";
                                            curSlide.UpToDate = false;
                                            if (isAscCover == null)
                                            {
                                                activePres.ErrCount++;
                                            }
                                        }
                                    }
                                    // Lowered once for each slide that entered this turn without a
                                    // cover, whether its upload succeeded or not. A slide whose
                                    // retry came through the upload-error `continue` enters with
                                    // an error cover and is not counted here.
                                    if (isAscCover == null)
                                    {
                                        activePres.CoverRemain--;
                                    }
                                }
                                // The next slide is chosen below. It can be the following one or
                                // the slide the user is viewing.
                                ++slideIndex;
                                while (true)
                                {
                                    // If the slide the user is viewing is not the next one and has
                                    // no good cover, processing jumps there, and startIndex
                                    // records the jump. For example, with 10 slides, after
                                    // finishing slide 3 while the user views slide 8, slide 8
                                    // comes next; after slide 10 the outer loop resets startIndex
                                    // and rescans from slide 1.
                                    var sldIdx = Globals.ThisAddIn.CurrentSlideIndex;
                                    if (sldIdx != slideIndex)
                                    {
                                        if (sldIdx >= 1 && sldIdx <= slidesCount && (string.IsNullOrEmpty(activePres.Slides[sldIdx - 1].Cover) || activePres.Slides[sldIdx - 1].Cover.StartsWith("rain://error")))
                                        {
                                            slideIndex = sldIdx;
                                            startIndex = sldIdx;
                                            break;
                                        }
                                    }
                                    // While the user's slide plays video or animation and the next
                                    // target has no local cover yet, the worker polls once per
                                    // second, still holding the lock. The jump check above runs
                                    // again on every poll.
                                    if (Globals.ThisAddIn.CurrentSlideHasVideoOrAnimation && slideIndex >= 1 && slideIndex <= slidesCount && string.IsNullOrEmpty(activePres.Slides[slideIndex - 1].CoverLocalPath))
                                    {
                                        Thread.Sleep(1000);
                                        continue;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                // The lock is released on every way out of the try, including
                                // return, continue and a rethrown abort.
                                Monitor.Exit(_locker_ProcessingOne);
                            }
                        }
                    }
                    // A pass counts as full only if it began at slide 1 and ran past the last
                    // slide. After that CoverRemain is zeroed, and if ErrCount is still positive,
                    // another pass from slide 1 retries the slides marked as errors.
                    if (slideIndex > slidesCount && startIndex == 1)
                    {
                        activePres.CoverRemain = 0;
                        if (activePres.ErrCount > 0)
                        {
                            continue;
                        }
                        break;
                    }
                    // A pass that began at a jumped-to slide is followed by a pass from slide 1,
                    // so slides before the jump are covered too.
                    startIndex = 1;
                }
                // Handlers run on the worker thread, not on the dispatcher.
                if (UploadCompleted != null)
                {
                    UploadCompleted(null, EventArgs.Empty);
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch
            {
            }
        }

        /// <summary>
        /// The single-slide cover worker. HasPendingIndex sets it back to null when the worker
        /// finds the queue empty.
        /// </summary>
        private static Thread s_uploadSlideThread = null;
        /// <summary>
        /// A FIFO queue of 1-based slide indexes. Duplicates are kept and processed again. Every
        /// access locks the list itself.
        /// </summary>
        private static System.Collections.Generic.List<int> s_slideIndexes = new System.Collections.Generic.List<int>();

        /// <summary>
        /// Queues a slide for a cover upload and starts the single-slide worker if none is alive.
        /// The index is added before the liveness check, so a running worker picks it up without a
        /// new thread.
        /// </summary>
        public static void InitExCoverOne(EventHandler uploadCompleted, int slideIndex)
        {
            lock (s_slideIndexes)
            {
                s_slideIndexes.Add(slideIndex);
            }
            // Because HasPendingIndex clears s_uploadSlideThread under the same lock as this Add,
            // an index added while the old worker is finishing is never left alone. Either the old
            // worker still sees the index, or this check finds no live worker and starts a new
            // one.
            if (!IsExCoverOneAlive())
            {
                if (UploadCompleted != null)
                {
                    try
                    {
                        var invocationList = UploadHelper.UploadCompleted.GetInvocationList();
                        if (invocationList != null && invocationList.Length > 0)
                        {
                            foreach (var invocation in invocationList)
                            {
                                UploadHelper.UploadCompleted -= invocation as EventHandler;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // After the removals above the event is normally empty. The handler is subscribed
                // only in that case.
                if (UploadCompleted == null && uploadCompleted != null)
                {
                    UploadHelper.UploadCompleted += uploadCompleted;
                }
                try
                {
                    s_uploadSlideThread = new Thread(new ThreadStart(StartExCoverOne));
                    s_uploadSlideThread.IsBackground = true;
                    s_uploadSlideThread.Start();
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log("UploadHelper InitExCoverOne s_uploadSlideThread Error: " + ex.ToString(), Definations.LogLevel.ERROR);
                }
            }
        }

        public static bool IsExCoverOneAlive()
        {
            return s_uploadSlideThread != null && s_uploadSlideThread.IsAlive;
        }

        /// <summary>
        /// Reports whether any index is still queued. When none is, and the caller is the
        /// registered worker, it clears the registration in the same lock, so InitExCoverOne starts
        /// a fresh worker for any index added afterwards.
        /// </summary>
        private static bool HasPendingIndex()
        {
            lock (s_slideIndexes)
            {
                if (s_slideIndexes.Count > 0)
                {
                    return true;
                }
                if (s_uploadSlideThread == Thread.CurrentThread)
                {
                    s_uploadSlideThread = null;
                }
                return false;
            }
        }

        /// <summary>
        /// Aborts the single-slide worker and then clears the queue, so a later InitExCoverOne
        /// starts from only its own index.
        /// </summary>
        public static void StopExCoverOne()
        {
            try
            {
                if (IsExCoverOneAlive())
                {
                    s_uploadSlideThread.Abort();
                }
            }
            catch
            {

            }
            lock (s_slideIndexes)
            {
                s_slideIndexes.Clear();
            }
        }

        /// <summary>
        /// Works through s_slideIndexes one head at a time, using the same cover export, upload and
        /// bookkeeping as StartExCover. It has no Animate0 text pass and never jumps to the viewed
        /// slide. The head is removed only after it is handled, so a turn that misses the lock or
        /// retries an upload keeps it at the front.
        /// </summary>
        private static void StartExCoverOne()
        {
            string tdir = null;
            Microsoft.Office.Interop.PowerPoint.Slides slides = null;
            try
            {
                Utils.UploadConfig upConfig_Public = null;
                Utils.UploadConfig upConfig_Private = null;
                Utils.UploadClient upClient_Public = null;
                Utils.UploadClient upClient_Private = null;
                string fdir = null;

                var activePres = Globals.ThisAddIn.ActivePres;
                tdir = activePres.GetTempDir();

                int slidesCount = 0;
                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        slides = activePres.OPres.Slides;
                    }
                    catch
                    {
                    }
                }));
                // hasOne is set by a successful upload and cleared when UploadCompleted is raised.
                // lastOneTime is when the event was last raised, or when the worker started.
                bool hasOne = false;
                var lastOneTime = DateTime.UtcNow;
                while (HasPendingIndex())
                {
                    // Raises at most one event per two seconds while uploads keep succeeding. For
                    // example, uploads finishing at 0.5 s and 1.5 s after the start produce a
                    // single event on the first loop after 2 s.
                    if (hasOne && UploadCompleted != null && DateTime.UtcNow - lastOneTime > new TimeSpan(0, 0, 2))
                    {
                        hasOne = false;
                        lastOneTime = DateTime.UtcNow;
                        UploadCompleted(null, EventArgs.Empty);
                    }
                    try
                    {
                        if (upConfig_Private == null || !Utils.IsUploadConfigValid(upConfig_Private))
                        {
                            upConfig_Private = Utils.GetUploadConfig("lesson_slides");
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch
                    {
                        // A config failure ends the worker with the queue still filled. Its thread
                        // then dies with s_uploadSlideThread still set, and the next
                        // InitExCoverOne finds it not alive and starts a new worker.
                        return;
                    }
                    if (upConfig_Private != null)
                    {
                        if (upClient_Private == null || upClient_Private.upToken != upConfig_Private)
                        {
                            upClient_Private = Utils.UploadClient.MakeUploadClient(upConfig_Private);
                        }
                    }
                    if (upClient_Private == null)
                    {
                        return;
                    }
                    try
                    {
                        if (upConfig_Public == null || !Utils.IsUploadConfigValid(upConfig_Public))
                        {
                            upConfig_Public = Utils.GetUploadConfig("ppt_slide");
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch
                    {
                        return;
                    }
                    if (upConfig_Public != null)
                    {
                        if (upClient_Public == null || upClient_Public.upToken != upConfig_Public)
                        {
                            upClient_Public = Utils.UploadClient.MakeUploadClient(upConfig_Public);
                        }
                    }
                    if (upClient_Public == null)
                    {
                        return;
                    }
                    if (Monitor.TryEnter(_locker_ProcessingOne))
                    {
                        try
                        {
                            bool? isAscCover = null;
                            int slideIndex;
                            lock (s_slideIndexes)
                            {
                                // The head is read but not removed. It stays queued until the
                                // RemoveAt at the end of this block.
                                slideIndex = s_slideIndexes[0];
                            }
                            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    slidesCount = slides.Count;
                                }
                                catch
                                {

                                }
                            }));
                            // An index past the current slide count, for example one for a deleted
                            // slide, is removed without any work.
                            if (slideIndex <= slidesCount)
                            {
                                var curSlide = activePres.Slides[slideIndex - 1];
                                if (Globals.ThisAddIn.Animate)
                                {
                                    Export(activePres, curSlide, upClient_Public);
                                }

                                isAscCover = null;
                                if (!string.IsNullOrEmpty(curSlide.Cover))
                                {
                                    isAscCover = !curSlide.Cover.StartsWith("rain://error");
                                }
                                if (isAscCover == null || !isAscCover.Value)
                                {
                                    if (string.IsNullOrEmpty(curSlide.CoverLocalPath) || !File.Exists(curSlide.CoverLocalPath))
                                    {
                                        fdir = null;
                                        if (!Globals.ThisAddIn.IsSlideShow)
                                        {
                                            // Returning here keeps the head queued and raises no
                                            // final event. The next InitExCoverOne starts a worker
                                            // that tries it again.
                                            return;
                                        }
                                        Exception exex = null;
                                        Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                        {
                                            try
                                            {
                                                fdir = string.Format(@"{0}\cover{1}_{2:yyyyMMddHHmmss}.jpg", tdir, slides[slideIndex].SlideID, DateTime.Now);
                                                if (curSlide.EffectCount != null)
                                                {
                                                    if (curSlide.EffectCount.Value > 0)
                                                    {
                                                        curSlide.Export(fdir, "JPG");
                                                    }
                                                    else
                                                    {
                                                        slides[slideIndex].Export(fdir, "JPG", Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport, (int)((float)slides[slideIndex].CustomLayout.Height * Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport / (float)slides[slideIndex].CustomLayout.Width));
                                                    }
                                                }
                                                else
                                                {
                                                    slides[slideIndex].Export(fdir, "JPG", Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport, (int)((float)slides[slideIndex].CustomLayout.Height * Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport / (float)slides[slideIndex].CustomLayout.Width));
                                                }
                                                Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                            }
                                            catch (ThreadAbortException ex)
                                            {
                                                exex = ex;
                                                return;
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                // Remarks are exported for this same Lesson slide
                                                // inside the cover's dispatcher call, after the
                                                // cover export.
                                                ExportRemarks(curSlide, tdir, upClient_Public);
                                                Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                            }
                                            catch (ThreadAbortException ex)
                                            {
                                                exex = ex;
                                            }
                                            catch
                                            {
                                            }
                                        }));
                                        if (exex != null)
                                        {
                                            throw exex;
                                        }
                                        if (!File.Exists(fdir))
                                        {
                                            if (!Globals.ThisAddIn.IsSlideShow)
                                            {
                                                return;
                                            }
                                            exex = null;
                                            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                            {
                                                try
                                                {
                                                    if (string.IsNullOrEmpty(fdir))
                                                    {
                                                        fdir = string.Format(@"{0}\cover{1}_{2:yyyyMMddHHmmss}.jpg", tdir, slides[slideIndex].SlideID, DateTime.Now);
                                                    }
                                                    if (curSlide.EffectCount != null)
                                                    {
                                                        if (curSlide.EffectCount.Value > 0)
                                                        {
                                                            curSlide.Export(fdir, "JPG");
                                                        }
                                                        else
                                                        {
                                                            slides[slideIndex].Export(fdir, "JPG", Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport, (int)((float)slides[slideIndex].CustomLayout.Height * Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport / (float)slides[slideIndex].CustomLayout.Width));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        slides[slideIndex].Export(fdir, "JPG", Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport, (int)((float)slides[slideIndex].CustomLayout.Height * Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport / (float)slides[slideIndex].CustomLayout.Width));
                                                    }
                                                    Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                                }
                                                catch (ThreadAbortException ex)
                                                {
                                                    exex = ex;
                                                }
                                                catch
                                                {
                                                }
                                            }));
                                            if (exex != null)
                                            {
                                                throw exex;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        fdir = curSlide.CoverLocalPath;
                                    }
                                    if (File.Exists(fdir))
                                    {
                                        curSlide.CoverLocalPath = fdir;
                                        var url = Utils.PutFileWithKey(upClient_Private, fdir, true, 1);
                                        if (!string.IsNullOrEmpty(url))
                                        {
                                            curSlide.Cover = url;
                                            curSlide.CoverProvider = upConfig_Private.provider;
                                            curSlide.CoverBucket = upConfig_Private.bucket;
                                            curSlide.UpToDate = false;
                                            if (isAscCover != null)
                                            {
                                                activePres.ErrCount--;
                                            }
                                            // hasOne is set only by a successful upload, so export
                                            // errors alone never raise UploadCompleted.
                                            hasOne = true;
                                        }
                                        else
                                        {
                                            curSlide.Cover = "rain://error/upload-error";
                                            curSlide.UpToDate = false;
                                            if (isAscCover == null)
                                            {
                                                activePres.ErrCount++;
                                            }
                                            // When every provider is ignored, the slide falls
                                            // through to the CoverRemain step and is removed from
                                            // the queue with its error marker. Otherwise
                                            // `continue` skips the removal, and the same head is
                                            // tried again after the pause.
                                            if (Conf.Config.Upload_AreAllProvidersIgnored)
                                            {
                                                Thread.Sleep(5000);
                                            }
                                            else
                                            {
                                                Thread.Sleep(5000);
                                                continue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        curSlide.Cover = "rain://error/export-error";
                                        curSlide.UpToDate = false;
                                        if (isAscCover == null)
                                        {
                                            activePres.ErrCount++;
                                        }
                                    }
                                }
                                if (isAscCover == null)
                                {
                                    activePres.CoverRemain--;
                                }
                            }
                            // The head is removed at the end of the turn, whether the upload
                            // succeeded, failed with providers ignored, or the index was out of
                            // range.
                            lock (s_slideIndexes)
                            {
                                s_slideIndexes.RemoveAt(0);
                            }
                        }
                        finally
                        {
                            Monitor.Exit(_locker_ProcessingOne);
                        }
                    }
                }
                // A last event covers uploads that finished after the most recent throttled event.
                if (hasOne)
                {
                    if (UploadCompleted != null)
                    {
                        UploadCompleted(null, EventArgs.Empty);
                    }
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch
            {
            }
        }

        /// <summary>
        /// The parse worker. Like the full-deck cover worker, it is never reset to null.
        /// </summary>
        private static Thread s_parseShapesThread = null;

        /// <summary>
        /// Same start pattern as InitExCover, applied to ParseCompleted: when no parse worker is
        /// alive, it clears all handlers, subscribes the given one and starts a background thread.
        /// </summary>
        public static void InitParseShapes(EventHandler parseCompleted)
        {
            if (!IsParseShapesAlive())
            {
                if (ParseCompleted != null)
                {
                    try
                    {
                        var invocationList = UploadHelper.ParseCompleted.GetInvocationList();
                        if (invocationList != null && invocationList.Length > 0)
                        {
                            foreach (var invocation in invocationList)
                            {
                                UploadHelper.ParseCompleted -= invocation as EventHandler;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                if (parseCompleted != null)
                {
                    UploadHelper.ParseCompleted += parseCompleted;
                }
                try
                {
                    s_parseShapesThread = new Thread(new ThreadStart(StartParseShapes));
                    s_parseShapesThread.IsBackground = true;
                    s_parseShapesThread.Start();
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log("UploadHelper InitParseShapes s_parseShapesThread Error: " + ex.ToString(), Definations.LogLevel.ERROR);
                }
            }
        }

        public static bool IsParseShapesAlive()
        {
            return s_parseShapesThread != null && s_parseShapesThread.IsAlive;
        }

        /// <summary>
        /// The abort makes StartParseShapes end through its outer catch without raising
        /// ParseCompleted and without exporting fonts.
        /// </summary>
        public static void StopParseShapes()
        {
            try
            {
                if (IsParseShapesAlive())
                {
                    s_parseShapesThread.Abort();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// For each slide, resolves its master, layout and background, uploads their images, then
        /// uploads the images of non-text shapes. It jumps to the current slide when that slide's
        /// shapes are not exported. After a full pass from slide 1, it collects embedded font URLs
        /// once per presentation and raises ParseCompleted.
        /// </summary>
        private static void StartParseShapes()
        {
            string tdir = null;
            Microsoft.Office.Interop.PowerPoint.Slides slides = null;
            try
            {
                // A single client built from the "ppt_slide" config serves all master, layout,
                // background and shape uploads in this worker.
                Utils.UploadConfig upConfig = null;
                Utils.UploadClient upClient = null;
                string fdir = null;

                var activePres = Globals.ThisAddIn.ActivePres;
                tdir = activePres.GetTempDir();

                int slidesCount = 0;
                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        slides = activePres.OPres.Slides;
                    }
                    catch
                    {

                    }
                }));
                int startIndex = 1;
                int slideIndex = startIndex;
                // null means the slide was not parsed yet. Otherwise it holds ShapesExported, and
                // true skips the slide.
                bool? isParsed = null;
                while (true)
                {
                    slideIndex = startIndex;
                    while (true)
                    {
                        Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                slidesCount = slides.Count;
                            }
                            catch
                            {

                            }
                        }));
                        if (slideIndex > slidesCount)
                        {
                            break;
                        }
                        try
                        {
                            if (upConfig == null || !Utils.IsUploadConfigValid(upConfig))
                            {
                                upConfig = Utils.GetUploadConfig("ppt_slide");
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            throw;
                        }
                        catch
                        {
                            return;
                        }
                        if (upConfig != null)
                        {
                            if (upClient == null || upClient.upToken != upConfig)
                            {
                                upClient = Utils.UploadClient.MakeUploadClient(upConfig);
                            }
                        }
                        if (upClient == null)
                        {
                            return;
                        }
                        if (Monitor.TryEnter(_locker_ProcessingOne))
                        {
                            try
                            {
                                var curSlide = activePres.Slides[slideIndex - 1];
                                {
                                    isParsed = null;
                                    if (curSlide.Parsed)
                                    {
                                        isParsed = curSlide.ShapesExported;
                                    }
                                    // Both a slide never parsed and one parsed but not fully
                                    // exported go through the full sequence below. Master, layout
                                    // and background images that already have good URLs are
                                    // skipped quickly.
                                    if (isParsed == null || !isParsed.Value)
                                    {
                                        #region 处理Master Layout Background
                                        PPTalk.Master master = null;
                                        PPTalk.Layout layout = null;
                                        PPTalk.Background background = null;
                                        object masterKey = null;
                                        object layoutKey = null;
                                        object backgroundKey = null;
                                        // WPS (AppVersion WPP) and versions at least 14 resolve
                                        // master, layout and background through the shared lookup
                                        // tables. Other versions only resolve the slide's own
                                        // background.
                                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP || (int)Globals.ThisAddIn.AppVersion >= 14)
                                        {
                                            try
                                            {
                                                // A negative MasterIndex means unresolved, or
                                                // resolved earlier with master shapes hidden. Both
                                                // cases are resolved again here. A positive index
                                                // reuses the Master and Layout stored on the
                                                // presentation.
                                                if (curSlide.MasterIndex < 0)
                                                {
                                                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        try
                                                        {
                                                            // A slide that hides master shapes gets MasterIndex
                                                            // and LayoutIndex -1, and no master or layout images
                                                            // are planned for it.
                                                            if (curSlide.PPTSlide.DisplayMasterShapes == Microsoft.Office.Core.MsoTriState.msoTrue)
                                                            {
                                                                if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                                                                {
                                                                    // For WPS the key is built from names: master "Main"
                                                                    // under design "Blue" becomes
                                                                    // "Design_Blue-Master_Main". For other versions the
                                                                    // PowerPoint master object itself is the key.
                                                                    masterKey = "Master_" + curSlide.PPTSlide.Master.Name;
                                                                    try
                                                                    {
                                                                        if (curSlide.PPTSlide.Master.Design != null && !string.IsNullOrEmpty(curSlide.PPTSlide.Master.Design.Name))
                                                                        {
                                                                            masterKey = "Design_" + curSlide.PPTSlide.Master.Design.Name + "-" + masterKey;
                                                                        }
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    masterKey = curSlide.PPTSlide.Master;
                                                                }
                                                                // A master seen for the first time is added to both
                                                                // MasterTable and Masters, and its Index is its
                                                                // 1-based position in Masters. Each of its shapes is
                                                                // analysed into it, with image paths planned but not
                                                                // yet exported.
                                                                if (!activePres.MasterTable.TryGetValue(masterKey, out master))
                                                                {
                                                                    master = new PPTalk.Master(curSlide.PPTSlide.Master);
                                                                    activePres.MasterTable.Add(masterKey, master);
                                                                    activePres.Masters.Add(master);
                                                                    master.Index = activePres.Masters.Count;
                                                                    foreach (Microsoft.Office.Interop.PowerPoint.Shape pptShape in curSlide.PPTSlide.Master.Shapes)
                                                                    {
                                                                        // The type "master" stops analysePlaceholder from
                                                                        // expanding groups, so a master group becomes one
                                                                        // image.
                                                                        analysePlaceholder(pptShape, master, master.Index, tdir, "master", curSlide.PPTSlide);
                                                                    }
                                                                }
                                                                curSlide.MasterIndex = master.Index;
                                                                if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                                                                {
                                                                    // Continuing the example above, layout "Title"
                                                                    // becomes "Design_Blue-Master_Main-Layout_Title".
                                                                    // The `as string` gives null for a non-string key,
                                                                    // and null is concatenated as empty.
                                                                    layoutKey = masterKey as string + "-Layout_" + curSlide.PPTSlide.CustomLayout.Name;
                                                                }
                                                                else
                                                                {
                                                                    layoutKey = curSlide.PPTSlide.CustomLayout;
                                                                }
                                                                if (!activePres.LayoutTable.TryGetValue(layoutKey, out layout))
                                                                {
                                                                    layout = new PPTalk.Layout(curSlide.PPTSlide.CustomLayout);
                                                                    activePres.LayoutTable.Add(layoutKey, layout);
                                                                    // A layout Index is 1-based within its own master,
                                                                    // not across the whole presentation.
                                                                    master.Layouts.Add(layout);
                                                                    layout.Index = master.Layouts.Count;
                                                                    foreach (Microsoft.Office.Interop.PowerPoint.Shape pptShape in curSlide.PPTSlide.CustomLayout.Shapes)
                                                                    {
                                                                        // The type carries the master index, for example
                                                                        // "layout_2". It names the files and also stops
                                                                        // group expansion.
                                                                        analysePlaceholder(pptShape, layout, layout.Index, tdir, "layout_" + master.Index, curSlide.PPTSlide);
                                                                    }
                                                                }
                                                                curSlide.LayoutIndex = layout.Index;
                                                            }
                                                            else
                                                            {
                                                                curSlide.MasterIndex = -1;
                                                                curSlide.LayoutIndex = -1;
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }));
                                                }
                                                else
                                                {
                                                    // Stored indexes are 1-based, hence the - 1. A
                                                    // LayoutIndex of 0 or less leaves layout null, so
                                                    // only master images are processed.
                                                    master = activePres.Masters[curSlide.MasterIndex - 1];
                                                    if (curSlide.LayoutIndex > 0)
                                                    {
                                                        layout = master.Layouts[curSlide.LayoutIndex - 1];
                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            try
                                            {
                                                // The background is resolved once per slide and
                                                // cached on curSlide.Background. It stays null if
                                                // the lookup failed, so the lookup is tried again on
                                                // the next visit.
                                                if (curSlide.Background == null)
                                                {
                                                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        try
                                                        {
                                                            // If both the slide and its layout follow the
                                                            // master, the master background is used. If the
                                                            // slide follows but the layout does not, the layout
                                                            // background is used. If the slide does not follow,
                                                            // its own background is used.
                                                            if (curSlide.PPTSlide.FollowMasterBackground == Microsoft.Office.Core.MsoTriState.msoTrue)
                                                            {
                                                                if (curSlide.PPTSlide.CustomLayout.FollowMasterBackground == Microsoft.Office.Core.MsoTriState.msoTrue)
                                                                {
                                                                    if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                                                                    {
                                                                        // masterKey is null when the master step did not run
                                                                        // on this visit. It is rebuilt here only if the
                                                                        // design has a name. If it stays null, the key
                                                                        // becomes "-Background_<name>", because null
                                                                        // concatenates as empty.
                                                                        if (masterKey == null || !(masterKey is string))
                                                                        {
                                                                            try
                                                                            {
                                                                                if (curSlide.PPTSlide.Master.Design != null && !string.IsNullOrEmpty(curSlide.PPTSlide.Master.Design.Name))
                                                                                {
                                                                                    masterKey = "Design_" + curSlide.PPTSlide.Master.Design.Name + "-Master_" + curSlide.PPTSlide.Master.Name;
                                                                                }
                                                                            }
                                                                            catch
                                                                            {

                                                                            }
                                                                        }
                                                                        backgroundKey = masterKey as string + "-Background_" + curSlide.PPTSlide.Master.Background.Name;
                                                                    }
                                                                    else
                                                                    {
                                                                        backgroundKey = curSlide.PPTSlide.Master.Background;
                                                                    }
                                                                    // Backgrounds with the same key are shared between
                                                                    // slides. newBackground registers a new one only on
                                                                    // the first lookup miss.
                                                                    if (!activePres.BackgroundTable.TryGetValue(backgroundKey, out background))
                                                                    {
                                                                        background = newBackground(curSlide.PPTSlide.Master.Background, backgroundKey, curSlide.PPTSlide, activePres);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                                                                    {
                                                                        if (layoutKey == null || !(layoutKey is string))
                                                                        {
                                                                            if (masterKey == null || !(masterKey is string))
                                                                            {
                                                                                try
                                                                                {
                                                                                    // The key is built from the master's design name,
                                                                                    // but the presence check reads the layout's design.
                                                                                    // The layout's slide master name is appended when
                                                                                    // one is present.
                                                                                    if (curSlide.PPTSlide.CustomLayout.Design != null && !string.IsNullOrEmpty(curSlide.PPTSlide.CustomLayout.Design.Name))
                                                                                    {
                                                                                        masterKey = "Design_" + curSlide.PPTSlide.Master.Design.Name;
                                                                                        try
                                                                                        {
                                                                                            if (curSlide.PPTSlide.CustomLayout.Design.SlideMaster != null && !string.IsNullOrEmpty(curSlide.PPTSlide.CustomLayout.Design.SlideMaster.Name))
                                                                                            {
                                                                                                masterKey = masterKey as string + "-Master_" + curSlide.PPTSlide.CustomLayout.Design.SlideMaster.Name;
                                                                                            }
                                                                                        }
                                                                                        catch
                                                                                        {

                                                                                        }
                                                                                    }
                                                                                }
                                                                                catch
                                                                                {

                                                                                }
                                                                            }
                                                                            layoutKey = masterKey as string + "-Layout_" + curSlide.PPTSlide.CustomLayout.Name;
                                                                        }
                                                                        backgroundKey = layoutKey as string + "-Background_" + curSlide.PPTSlide.CustomLayout.Background.Name;
                                                                    }
                                                                    else
                                                                    {
                                                                        backgroundKey = curSlide.PPTSlide.CustomLayout.Background;
                                                                    }
                                                                    if (!activePres.BackgroundTable.TryGetValue(backgroundKey, out background))
                                                                    {
                                                                        background = newBackground(curSlide.PPTSlide.CustomLayout.Background, backgroundKey, curSlide.PPTSlide, activePres);
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                                                                {
                                                                    // Slide backgrounds are keyed per SlideID under WPS.
                                                                    // For SlideID 256 with background "Bg" this gives
                                                                    // "Slide256-Background_Bg", using the layout
                                                                    // background's name.
                                                                    backgroundKey = "Slide" + curSlide.PPTSlide.SlideID.ToString() + "-Background_" + curSlide.PPTSlide.CustomLayout.Background.Name;
                                                                }
                                                                else
                                                                {
                                                                    backgroundKey = curSlide.PPTSlide.Background;
                                                                }
                                                                if (!activePres.BackgroundTable.TryGetValue(backgroundKey, out background))
                                                                {
                                                                    background = newBackground(curSlide.PPTSlide.Background, backgroundKey, curSlide.PPTSlide, activePres);
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }));
                                                    curSlide.Background = background;
                                                }
                                                else
                                                {
                                                    background = curSlide.Background;
                                                }
                                            }
                                            catch
                                            {

                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // For the other versions, backgrounds are keyed by
                                                // the slide's PowerPoint Background object. Index is
                                                // the table size after the add, so it is 1-based in
                                                // insertion order.
                                                if (!activePres.BackgroundTable.TryGetValue(curSlide.PPTSlide.Background, out background))
                                                {
                                                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        try
                                                        {
                                                            background = new PPTalk.Background(curSlide.PPTSlide);
                                                            activePres.BackgroundTable.Add(curSlide.PPTSlide.Background, background);
                                                            background.Index = activePres.BackgroundTable.Count;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }));
                                                }
                                                curSlide.Background = background;
                                            }
                                            catch
                                            {

                                            }
                                        }
                                        // Set when any upload in the next block fails. The
                                        // sleep-and-continue below then restarts the same slide
                                        // from the top, because slideIndex has not advanced.
                                        // Images already uploaded are skipped by their URL check.
                                        bool requestRepeat = false;
                                        if (master != null && master.shapes != null && master.shapes.Count > 0)
                                        {
                                            #region master
                                            try
                                            {
                                                PPTalk.Shape s = null;
                                                for (int i = 0; i < master.shapes.Count; i++)
                                                {
                                                    s = master.shapes[i];
                                                    // Only shapes that analysePlaceholder gave a
                                                    // LocalPath are handled, and only while their URL is
                                                    // empty or an error marker.
                                                    if (s != null && !string.IsNullOrEmpty(s.LocalPath))
                                                    {
                                                        if (string.IsNullOrEmpty(s.URL) || s.URL.StartsWith("rain://error"))
                                                        {
                                                            // One export attempt is made. A failure leaves the
                                                            // export-error marker below, which does not ask for
                                                            // a repeat.
                                                            if (!File.Exists(s.LocalPath))
                                                            {
                                                                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                                                {
                                                                    try
                                                                    {
                                                                        s.Export(s.LocalPath);
                                                                        Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }));
                                                            }
                                                            if (File.Exists(s.LocalPath))
                                                            {
                                                                var url = Utils.PutFileWithKey(upClient, s.LocalPath, true);
                                                                if (!string.IsNullOrEmpty(url))
                                                                {
                                                                    s.URL = url;
                                                                }
                                                                else
                                                                {
                                                                    s.URL = "rain://error/upload-error";
                                                                    requestRepeat = true;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                s.URL = "rain://error/export-error";
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            if (requestRepeat)
                                            {
                                                // With providers ignored, the worker pauses and goes
                                                // on to the layout step for this slide. Otherwise
                                                // `continue` skips the layout, background and shape
                                                // steps until the master uploads succeed.
                                                if (Conf.Config.Upload_AreAllProvidersIgnored)
                                                {
                                                    Thread.Sleep(5000);
                                                }
                                                else
                                                {
                                                    Thread.Sleep(5000);
                                                    continue;
                                                }
                                            }
                                            #endregion
                                        }
                                        requestRepeat = false;
                                        if (layout != null && layout.shapes != null && layout.shapes.Count > 0)
                                        {
                                            #region layout
                                            try
                                            {
                                                PPTalk.Shape s = null;
                                                for (int i = 0; i < layout.shapes.Count; i++)
                                                {
                                                    s = layout.shapes[i];
                                                    if (s != null && !string.IsNullOrEmpty(s.LocalPath))
                                                    {
                                                        if (string.IsNullOrEmpty(s.URL) || s.URL.StartsWith("rain://error"))
                                                        {
                                                            if (!File.Exists(s.LocalPath))
                                                            {
                                                                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                                                {
                                                                    try
                                                                    {
                                                                        s.Export(s.LocalPath);
                                                                        Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }));
                                                            }
                                                            if (File.Exists(s.LocalPath))
                                                            {
                                                                var url = Utils.PutFileWithKey(upClient, s.LocalPath, true);
                                                                if (!string.IsNullOrEmpty(url))
                                                                {
                                                                    s.URL = url;
                                                                }
                                                                else
                                                                {
                                                                    s.URL = "rain://error/upload-error";
                                                                    requestRepeat = true;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                s.URL = "rain://error/export-error";
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            if (requestRepeat)
                                            {
                                                if (Conf.Config.Upload_AreAllProvidersIgnored)
                                                {
                                                    Thread.Sleep(5000);
                                                }
                                                else
                                                {
                                                    Thread.Sleep(5000);
                                                    continue;
                                                }
                                            }
                                            #endregion
                                        }
                                        requestRepeat = false;
                                        // ExportRequired decides whether the background needs an
                                        // image at all. Plain fills that need none are never
                                        // exported.
                                        if (background != null && background.ExportRequired)
                                        {
                                            #region bg img
                                            try
                                            {
                                                if (string.IsNullOrEmpty(background.URL) || background.URL.StartsWith("rain://error"))
                                                {
                                                    if (string.IsNullOrEmpty(background.LocalPath) || !File.Exists(background.LocalPath))
                                                    {
                                                        // A fresh path is planned only when the old one is
                                                        // empty or its file is gone, for example
                                                        // <tdir>\background_3_<stamp>.jpg for background
                                                        // Index 3.
                                                        background.LocalPath = string.Format(@"{0}\background_{1}_{2:yyyyMMddHHmmss}.jpg", tdir, background.Index, DateTime.Now);
                                                        Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                                        {
                                                            try
                                                            {
                                                                background.Export(background.LocalPath);
                                                                Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }));
                                                    }
                                                    if (File.Exists(background.LocalPath))
                                                    {
                                                        var url = Utils.PutFileWithKey(upClient, background.LocalPath, true);
                                                        if (!string.IsNullOrEmpty(url))
                                                        {
                                                            background.URL = url;
                                                        }
                                                        else
                                                        {
                                                            background.URL = "rain://error/upload-error";
                                                            requestRepeat = true;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        background.URL = "rain://error/export-error";
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                            if (requestRepeat)
                                            {
                                                if (Conf.Config.Upload_AreAllProvidersIgnored)
                                                {
                                                    Thread.Sleep(5000);
                                                }
                                                else
                                                {
                                                    Thread.Sleep(5000);
                                                    continue;
                                                }
                                            }
                                            #endregion
                                        }
                                        // Set after the master, layout and background stage and
                                        // before the shapes, so a later visit of this slide reads
                                        // ShapesExported to decide whether it still needs work.
                                        curSlide.Parsed = true;
                                        #endregion
                                        Lesson.Shape shape = null;
                                        requestRepeat = false;
                                        // Only shapes without paragraphs and without a good URL
                                        // are handled. A shape with no LocalPath first gets its
                                        // text extracted, and then an image path planned and
                                        // exported if it still counts as an image shape. A shape
                                        // that already has a LocalPath is uploaded from that file.
                                        for (int i = 0; i < curSlide.Shapes.Count; i++)
                                        {
                                            shape = curSlide.Shapes[i] as Lesson.Shape;
                                            if (shape != null)
                                            {
                                                if (shape.Paragraphs == null || shape.Paragraphs.Count == 0)
                                                {
                                                    if (string.IsNullOrEmpty(shape.URL) || shape.URL.StartsWith("rain://error"))
                                                    {
                                                        // Cleared for each shape, so a shape that ends up
                                                        // without a planned path is not uploaded under the
                                                        // previous shape's file.
                                                        fdir = null;
                                                        // Any shape that still needs work stops the whole
                                                        // worker once the slide show has ended, before
                                                        // ParseCompleted and the font step.
                                                        if (!Globals.ThisAddIn.IsSlideShow)
                                                        {
                                                            return;
                                                        }
                                                        if (string.IsNullOrEmpty(shape.LocalPath))
                                                        {
                                                            if (shape.Paragraphs == null || shape.Paragraphs.Count == 0)
                                                            {
                                                                Exception exex = null;
                                                                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                                                {
                                                                    #region paragraphs
                                                                    try
                                                                    {
                                                                        var pptShape = shape.PPTShape;
                                                                        if (pptShape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue && pptShape.TextFrame.AutoSize != Microsoft.Office.Interop.PowerPoint.PpAutoSize.ppAutoSizeMixed)
                                                                        {
                                                                            shape.Orientation = pptShape.TextFrame.Orientation.ToString();
                                                                            var textRange = pptShape.TextFrame.TextRange;
                                                                            if (!string.IsNullOrEmpty(textRange.Text) && !string.IsNullOrEmpty(textRange.Text.Trim()))
                                                                            {
                                                                                float fontSize = 0;
                                                                                var paragraphs = HtmlUtils.GetParagraph(textRange, shape, ref fontSize);
                                                                                shape.FontSize = fontSize;
                                                                                if (paragraphs != null && paragraphs.Count > 0)
                                                                                {
                                                                                    shape.paragraphs = paragraphs;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    catch (ThreadAbortException ex)
                                                                    {
                                                                        exex = ex;
                                                                        return;
                                                                    }
                                                                    catch
                                                                    {
                                                                        shape.paragraphs = null;
                                                                    }
                                                                    #endregion
                                                                    try
                                                                    {
                                                                        // Same image rule as in Animate: no text, or neither
                                                                        // a text box nor a placeholder. A text-bearing plain
                                                                        // rectangle is the exception. Such a rectangle
                                                                        // returns with fdir null and is not uploaded.
                                                                        if (shape.Paragraphs == null || shape.Paragraphs.Count == 0 || (shape.PPTShape.Type != Microsoft.Office.Core.MsoShapeType.msoTextBox && shape.PPTShape.Type != Microsoft.Office.Core.MsoShapeType.msoPlaceholder))
                                                                        {
                                                                            if (shape.Paragraphs != null && shape.Paragraphs.Count > 0 && shape.PPTShape.Type == Microsoft.Office.Core.MsoShapeType.msoAutoShape && shape.PPTShape.AutoShapeType == Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle)
                                                                            {
                                                                                return;
                                                                            }
                                                                            // For slide index 2 and shape Id 15 this gives
                                                                            // <tdir>\slide_2_15_<stamp>.png.
                                                                            fdir = string.Format(@"{0}\slide_{1}_{2}_{3:yyyyMMddHHmmss}.png", tdir, curSlide.PPTSlide.SlideIndex, shape.PPTShape.Id, DateTime.Now);
                                                                        }
                                                                        shape.Export(fdir);
                                                                        Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                                                    }
                                                                    catch (ThreadAbortException ex)
                                                                    {
                                                                        exex = ex;
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                }));
                                                                if (exex != null)
                                                                {
                                                                    throw exex;
                                                                }
                                                                // A second export is made only when a path was
                                                                // planned and the first export left no file.
                                                                if (!string.IsNullOrEmpty(fdir) && !File.Exists(fdir))
                                                                {
                                                                    if (!Globals.ThisAddIn.IsSlideShow)
                                                                    {
                                                                        return;
                                                                    }
                                                                    exex = null;
                                                                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                                                    {
                                                                        try
                                                                        {
                                                                            shape.Export(fdir);
                                                                            Globals.ThisAddIn.ActiveSlideShowWndAfterExport();
                                                                        }
                                                                        catch (ThreadAbortException ex)
                                                                        {
                                                                            exex = ex;
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                    }));
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A path planned earlier, by Animate or an earlier
                                                            // pass, is used as it is. If its file is missing,
                                                            // the shape gets the export-error marker below
                                                            // without a new export.
                                                            fdir = shape.LocalPath;
                                                        }
                                                        if (!string.IsNullOrEmpty(fdir))
                                                        {
                                                            if (File.Exists(fdir))
                                                            {
                                                                shape.LocalPath = fdir;
                                                                // The path is saved before the upload, so a repeat
                                                                // after an upload failure reuses the same file.
                                                                var url = Utils.PutFileWithKey(upClient, fdir, true);
                                                                if (!string.IsNullOrEmpty(url))
                                                                {
                                                                    shape.URL = url;
                                                                }
                                                                else
                                                                {
                                                                    shape.URL = "rain://error/upload-error";
                                                                    requestRepeat = true;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                shape.URL = "rain://error/export-error";
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Any failed shape upload on this slide causes the pause.
                                        // If providers are not all ignored, the whole slide is
                                        // repeated.
                                        if (requestRepeat)
                                        {
                                            if (Conf.Config.Upload_AreAllProvidersIgnored)
                                            {
                                                Thread.Sleep(5000);
                                            }
                                            else
                                            {
                                                Thread.Sleep(5000);
                                                continue;
                                            }
                                        }
                                    }
                                    // Same next-slide choice as the cover worker, but the jump
                                    // targets the viewed slide only when its ShapesExported is
                                    // false. The worker waits while the viewed slide plays video
                                    // or animation and the target is not parsed yet.
                                    ++slideIndex;
                                    while (true)
                                    {
                                        var curIdx = Globals.ThisAddIn.CurrentSlideIndex;
                                        if (curIdx != slideIndex && curIdx >= 1 && curIdx <= slidesCount && !activePres.Slides[curIdx - 1].ShapesExported)
                                        {
                                            slideIndex = curIdx;
                                            startIndex = curIdx;
                                            break;
                                        }
                                        if (Globals.ThisAddIn.CurrentSlideHasVideoOrAnimation && slideIndex >= 1 && slideIndex <= slidesCount && !activePres.Slides[slideIndex - 1].Parsed)
                                        {
                                            Thread.Sleep(1000);
                                            continue;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                Monitor.Exit(_locker_ProcessingOne);
                            }
                        }
                    }
                    // The parse worker stops after one full pass from slide 1. Unlike the cover
                    // worker, it does not make extra passes for error markers.
                    if (slideIndex > slidesCount && startIndex == 1)
                    {
                        break;
                    }
                    startIndex = 1;
                }
                if (slideIndex > slidesCount)
                {
                    // Fonts are collected only once per presentation. FontsExported is set at the
                    // end of this block.
                    if (!activePres.FontsExported)
                    {
                        // This is a single 100 ms pause when the font thread is alive, not a wait
                        // for it to finish.
                        if (Utils._FontThread != null && Utils._FontThread.IsAlive)
                        {
                            Thread.Sleep(100);
                        }
                        try
                        {
                            // The per-presentation font folder under the log directory is deleted
                            // before new font URLs are requested.
                            var actDir = System.IO.Path.Combine(RainUtils.Utils.GetLogDirectory(), "Fonts", activePres.PresentationId);
                            if (Directory.Exists(actDir))
                            {
                                Utils.DeleteDirectory(actDir);
                            }
                            Globals.ThisAddIn.log("FontListCount:" + Utils.FontList.Count, Definations.LogLevel.INFO);
                            Globals.ThisAddIn.log("FontListStr:" + string.Join("", Utils.FontList.ToArray()), Definations.LogLevel.INFO);
                            foreach (var fontFamily in Utils.FontList)
                            {
                                if (!Globals.ThisAddIn.FontUrlHash.ContainsKey(fontFamily))
                                {
                                    // One thread-pool request per font family that has no URL in
                                    // FontUrlHash yet. Families already known are not requested
                                    // again.
                                    System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(Utils.GetFontFileUrl), fontFamily);
                                }
                            }
                        }
                        catch
                        {
                            // A failure here sets IgnoreFont. This ends the wait below at once,
                            // and fonts then holds only URLs already known.
                            Utils.IgnoreFont = true;
                        }
                        // Polls every 100 ms until GenFontList has as many entries as FontList, or
                        // until IgnoreFont is set.
                        while (Utils.FontList.Count != Utils.GenFontList.Count && !Utils.IgnoreFont)
                        {
                            Thread.Sleep(100);
                        }
                        List<CustomFont> fonts = new List<CustomFont>();
                        Globals.ThisAddIn.log("FontUrlHashCount:" + Globals.ThisAddIn.FontUrlHash.Count, Definations.LogLevel.INFO);
                        try
                        {
                            foreach (var fontFamily in Utils.FontList)
                            {
                                // Families with no URL, or an empty one, are left out of the list.
                                if (Globals.ThisAddIn.FontUrlHash.ContainsKey(fontFamily) && !string.IsNullOrEmpty(Globals.ThisAddIn.FontUrlHash[fontFamily]))
                                {
                                    fonts.Add(new CustomFont()
                                    {
                                        FontFamily = fontFamily,
                                        FontFile = Globals.ThisAddIn.FontUrlHash[fontFamily],
                                    });
                                }
                            }
                        }
                        catch
                        {

                        }
                        if (fonts.Count > 0)
                        {
                            activePres.Fonts = fonts;
                        }
                        else
                        {
                            // With no usable fonts the property becomes null rather than an empty
                            // list.
                            activePres.Fonts = null;
                        }
                        activePres.FontsExported = true;
                        // The shared font tables are emptied after each presentation, so the next
                        // parse starts with no leftover families or URLs.
                        Globals.ThisAddIn.FontUrlHash.Clear();
                        Globals.ThisAddIn.FontStrHash.Clear();
                        Utils.FontList.Clear();
                        Utils.GenFontList.Clear();
                        // FinalUpdated is cleared only when fonts were found, and set otherwise.
                        if (activePres.Fonts != null && activePres.Fonts.Count > 0)
                        {
                            activePres.FinalUpdated = false;
                        }
                        else
                        {
                            activePres.FinalUpdated = true;
                        }
                    }
                }
                if (ParseCompleted != null)
                {
                    ParseCompleted(null, EventArgs.Empty);
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds one PPTalk.Shape with a planned PNG path to the card for each non-placeholder
        /// shape. Groups of at most 50 items are expanded into their members, but only when the
        /// type is neither "master" nor starts with "layout". Placeholders are skipped entirely.
        /// The slideIndex parameter carries the master or layout index, which is used in the file
        /// name.
        /// </summary>
        private static void analysePlaceholder(Microsoft.Office.Interop.PowerPoint.Shape pptShape, PPTalk.Card card, int slideIndex, string exdir, string type, Microsoft.Office.Interop.PowerPoint.Slide pptSlide)
        {
            // If reading Type throws, shapeType keeps this zero value, and the group and
            // placeholder checks below run against it.
            Microsoft.Office.Core.MsoShapeType shapeType = 0;
            try
            {
                shapeType = pptShape.Type;
            }
            catch
            {

            }
            // With the callers in this file passing "master" or "layout_N", this condition is
            // never met there, so groups are kept as one shape. A group of 51 items stays one
            // shape for any type.
            if (shapeType == Microsoft.Office.Core.MsoShapeType.msoGroup && pptShape.GroupItems.Count <= 50 && !string.Equals(type, "master", StringComparison.OrdinalIgnoreCase) && !type.StartsWith("layout", StringComparison.OrdinalIgnoreCase))
            {
                foreach (Microsoft.Office.Interop.PowerPoint.Shape realShape in pptShape.GroupItems)
                {
                    analysePlaceholder(realShape, card, slideIndex, exdir, type, pptSlide);
                }
            }
            else if (shapeType != Microsoft.Office.Core.MsoShapeType.msoPlaceholder)
            {
                var shape = new PPTalk.Shape(pptShape, pptSlide);
                // For type "layout_2", index 1 and shape Id 7 this gives
                // <exdir>\layout_2_1_7_<stamp>.png. Only the path is planned; StartParseShapes
                // exports the file.
                shape.LocalPath = string.Format(@"{0}\{1}_{2}_{3}_{4:yyyyMMddHHmmss}.png", exdir, type, slideIndex, pptShape.Id, DateTime.Now);
                // SlideIndex -1 marks a shape that belongs to a master or layout card rather than
                // to a slide.
                shape.SlideIndex = -1;
                card.AddShape(shape);
            }
            return;
        }

        /// <summary>
        /// Creates a background from the given fill and registers it under backgroundKey.
        /// Dictionary.Add throws on a duplicate key, so the callers check BackgroundTable with
        /// TryGetValue first. Index is the table size after the add: the third background
        /// registered gets 3.
        /// </summary>
        private static PPTalk.Background newBackground(Microsoft.Office.Interop.PowerPoint.ShapeRange backgroundShape, object backgroundKey, Microsoft.Office.Interop.PowerPoint.Slide sample, Lesson.Presentation activePres)
        {
            var background = new PPTalk.Background(backgroundShape.Fill, sample);
            activePres.BackgroundTable.Add(backgroundKey, background);
            background.Index = activePres.BackgroundTable.Count;
            return background;
        }
    }
}
