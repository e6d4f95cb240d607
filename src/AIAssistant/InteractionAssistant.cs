/*
 * Turns an open PowerPoint presentation into a Rain.PPTalk.Cards model and sends it as JSON
 * through the add-in's WebSocket messenger, reporting progress messages along the way. ParsePres
 * first builds the slide frame, giving the presentation and each visible slide a numeric ID kept
 * in PowerPoint tags. It then either sends the cards at once or starts a background pipeline. In
 * that pipeline, cardsWorker parses problems and shapes on the dispatcher, parseWorker gathers
 * hyperlinks and uploadable items per slide on pool threads, and exportWorker and uploadWorker
 * walk the shared uploadQueue by index. The stages coordinate through uploadState, whose constants
 * are compared by order, and through the per-slide dictionaries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using System.Runtime.ExceptionServices;
using Rain.AIAssistant;
using System.Threading;
using System.Security.Cryptography;
using Rain.Problem;
using Rain.PPTalk;
using Rain.PPTalk.Text;

namespace Rain.AIAssistant
{
    /// <summary>
    /// 伴随式课堂解析和上传时，完成处理的类
    /// </summary>
    public class InteractionAssistant
    {
        /// <summary>
        /// 要解析的演示文稿
        /// </summary>
        private Presentation _pptPres;

        /// <summary>
        /// 解析完成的桌片数据对象
        /// </summary>
        private Rain.PPTalk.Cards _cards;

        /// <summary>
        /// 本地解析记录的字典
        /// </summary>
        private Dictionary<string, Rain.PPTalk.Text.Slide> slideDict;

        /// <summary>
        /// 延后执行的时间流计时器
        /// </summary>
        private System.Threading.Timer _delayStart;

        /// <summary>
        /// 处理解析的后台线程组件
        /// </summary>
        private BackgroundWorker cardsWorker;

        /// <summary>
        /// 处理命令上传的后台线程组件
        /// </summary>
        private BackgroundWorker uploadWorker;

        /// <summary>
        /// 处理资源导出的后台线程组件
        /// </summary>
        private BackgroundWorker exportWorker;

        /// <summary>
        /// 处理解析进度上报的后台线程组件
        /// </summary>
        private BackgroundWorker parseWorker;

        /// <summary>
        /// 是否已经初始化状态的旗帜
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// 正在取消工作的标志
        /// </summary>
        private bool Stopping
        {
            get
            {
                // Either flag stops the pipeline. Every worker loop and progress handler checks
                // this together with its own CancellationPending, so setting one flag halts
                // cardsWorker, parseWorker, exportWorker and uploadWorker at their next check.
                return _cancellationPending || _closeFormPending;
            }
        }

        /// <summary>
        /// 记录是否正在解析当前演示文稿的计数器，用以防止重入操作
        /// </summary>
        private int _parsingPres;

        #region 上传状态标识常量

        /// <summary>
        /// 初始状态
        /// </summary>
        private const int INITIAL = 0;

        /// <summary>
        /// 正在发起请求
        /// </summary>
        private const int PREPARING = 10;

        /// <summary>
        /// 正在解析
        /// </summary>
        private const int PARSING = 20;

        /// <summary>
        /// 正在导出
        /// </summary>
        private const int EXPORTING = 30;

        /// <summary>
        /// 正在上传
        /// </summary>
        private const int UPLOADING = 40;

        /// <summary>
        /// 正在发送
        /// </summary>
        private const int POSTING = 60;

        /// <summary>
        /// 处理失败
        /// </summary>
        private const int FAILED = 80;

        /// <summary>
        /// 由于接口返回403，被授权阻止处理
        /// </summary>
        private const int UNAUTHORIZED = 90;

        /// <summary>
        /// 推送成功
        /// </summary>
        private const int PUSHED = 98;

        /// <summary>
        /// 已生成直播URL和二维码
        /// </summary>
        private const int QR_CODING = 99;

        /// <summary>
        /// 处理结束
        /// </summary>
        private const int ENDED = 100;

        #endregion

        /// <summary>
        /// 正在上传的状态的状态指示量
        /// </summary>
        private int uploadState;
        
        /// <summary>
        /// 上传队列
        /// </summary>
        private List<Rain.PPTalk.IUploadable> uploadQueue;
        
        /// <summary>
        /// 当前正在导出资源的桌片元素对象索引
        /// </summary>
        private int exportIndex;
        
        /// <summary>
        /// 当前正在上传资源的桌片元素对象索引
        /// </summary>
        private int uploadIndex;
        
        /// <summary>
        /// 临时工作目录
        /// </summary>
        private string tdir;

        /// <summary>
        /// 当前解析的桌片索引
        /// </summary>
        private int parseIndex = -1;

        /// <summary>
        /// 是否要取消所有课件上传进程的标志
        /// </summary>
        private bool cancelAll;

        /// <summary>
        /// 是否要挂起关闭操作
        /// </summary>
        private bool _cancellationPending;

        /// <summary>
        /// 是否要挂起关闭窗口操作
        /// </summary>
        private bool _closeFormPending;

        /// <summary>
        /// 上传失败的时候，提示的原因
        /// </summary>
        private string _failedMsg;

        /// <summary>
        /// 记录当前演示文稿的桌片计数的变量
        /// </summary>
        private int slideCount = -1;

        /// <summary>
        /// 存放异景背景等需要专门参与上传的对象的字典表
        /// </summary>
        private Dictionary<ShapeRange, Rain.PPTalk.Background> backgroundTable;

        /// <summary>
        /// 此次上传解析的演示文稿的课件标识
        /// </summary>
        public int CardsID = -1;

        /// <summary>
        /// 目标标识
        /// </summary>
        public int TargetID;

        /// <summary>
        /// 目标名称
        /// </summary>
        public string TargetName;

        /// <summary>
        /// 写ID剪贴板ID
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.Slide clipBoradSlide;

        /// <summary>
        /// 记录隐藏的桌片的集合
        /// </summary>
        private List<int> hiddenSlides;

        /// <summary>
        /// 每个桌片待解析的对象状态
        /// </summary>
        private Dictionary<Rain.PPTalk.Slide, List<Rain.PPTalk.UserState>> _UserStateHash = new Dictionary<Rain.PPTalk.Slide, List<Rain.PPTalk.UserState>>();

        /// <summary>
        /// 按桌片索引存放的封面等待上传对象
        /// </summary>
        private Dictionary<int, List<Tuple<Rain.PPTalk.IUploadable, string>>> _UploadCoverHash = new Dictionary<int, List<Tuple<Rain.PPTalk.IUploadable, string>>>();

        /// <summary>
        /// 按桌片索引存放的解析完成的待上传对象
        /// </summary>
        private Dictionary<int, List<Tuple<Rain.PPTalk.IUploadable, string>>> _UploadHash = new Dictionary<int, List<Tuple<Rain.PPTalk.IUploadable, string>>>();

        /// <summary>
        /// 错误消息提示
        /// </summary>
        private string failedMsg
        {
            get
            {
                // Read by the FAILED branches of the progress handlers. A null or whitespace
                // message is sent as no msg at all.
                return _failedMsg;
            }
            set
            {
                _failedMsg = value;
            }
        }

        /// <summary>
        /// 课件解析者对象
        /// </summary>
        /// <param name="pres">要解析的PPT演示文稿</param>
        public InteractionAssistant(Presentation pres)
        {
            // No workers are created here. InitWorkerData builds them on first use, so frame-only
            // parses through ParsePres run without any background machinery.
            _initialized = false;
            _pptPres = pres;
            slideDict = new Dictionary<string, Rain.PPTalk.Text.Slide>();
        }
        
        /// <summary>
        /// 延时启动的计时函数
        /// </summary>
        /// <param name="state">要解析的范围标志，frameOnly=true代表只解析演示文稿框架，不解析内部内容</param>
        private void DelayStart_Tick(object state)
        {
            // A timer state that isn't a boolean leaves the default of a frame-only parse, because
            // the failed cast is swallowed and true remains.
            bool frameOnly = true;
            try
            {
                frameOnly = (bool)state;
            }
            catch
            {
            }
            try
            {
                // The timer is disabled before parsing, which turns the periodic timer into a
                // one-shot. Without this, the period (100 ms by default) would fire another tick
                // while ParsePres is still running, and that tick would hit the reentry guard.
                _delayStart.Change(Timeout.Infinite, System.Threading.Timeout.Infinite);
                ParsePres(frameOnly);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 延时启动计时器
        /// </summary>
        internal void RunParse(bool frameOnly = true, int dueTime = 100, int period = 100)
        {
            try
            {
                // The timer is created disabled and armed only after the field is assigned, so the
                // callback can't run before _delayStart holds the timer it must switch off. With
                // the defaults, the first tick comes after 100 ms.
                _delayStart = new System.Threading.Timer(DelayStart_Tick, frameOnly, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                _delayStart.Change(dueTime, period);
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Sets the flag on the whole cards model. Does nothing before ParsePres has created
        /// _cards.
        /// </summary>
        internal void SetDataCompleted(bool dataCompleted)
        {
            if (_cards != null)
            {
                _cards.DataCompleted = dataCompleted;
            }
        }

        /// <summary>
        /// 更新对应的桌片数据DataCompleted状态
        /// //注意，只有dataCompleted状态是false的时候，才会同时相应改变演示文稿的状态
        /// </summary>
        /// <param name="pptSlide">Slide</param>
        /// <param name="dataCompleted">dataCompleted状态</param>
        internal void SetDataCompleted(Microsoft.Office.Interop.PowerPoint.Slide pptSlide, bool dataCompleted)
        {
            if (_cards != null)
            {
                try
                {
                    // The PowerPoint slide and slideDict are touched on the add-in dispatcher
                    // thread. From any other thread, the call re-enters itself through
                    // Dispatcher.Invoke, which blocks until the dispatcher has run it.
                    if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                    {
                        // The local ID is read from the slide's tag. A value of 0 means ParsePres
                        // never registered the slide, and then nothing changes.
                        ulong slideId = GetLocalSlideId(pptSlide);
                        if (slideId > 0)
                        {
                            string slideIdStr = slideId.ToString();
                            if (slideDict.ContainsKey(slideIdStr) && slideDict[slideIdStr] != null)
                            {
                                slideDict[slideIdStr].DataCompleted = dataCompleted;
                                // Only false reaches the cards: one incomplete slide makes the
                                // whole model incomplete. Marking a slide complete leaves the
                                // cards flag alone, since other slides may still be incomplete.
                                if (!dataCompleted)
                                {
                                    _cards.DataCompleted = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                        {
                            this.SetDataCompleted(pptSlide, dataCompleted);
                        }));
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 根据本地桌片对象ID获取对应的PPT桌片
        /// </summary>
        /// <returns> Slide </returns>
        internal Microsoft.Office.Interop.PowerPoint.Slide GetPPTSlideFromLocalId(string localSlideId)
        {
            // Returns null for an empty ID or for one missing from slideDict. Keys are the decimal
            // strings of the local slide IDs that ParsePres wrote.
            Microsoft.Office.Interop.PowerPoint.Slide result = null;
            if (slideDict != null && !string.IsNullOrEmpty(localSlideId))
            {
                if (slideDict.ContainsKey(localSlideId) && slideDict[localSlideId] != null)
                {
                    result = slideDict[localSlideId].GetPPTSlide();
                }
            }
            return result;
        }

        /// <summary>
        /// 初始化上传的状态及变量
        /// </summary>
        internal void InitWorkerData()
        {
            // The four workers and their handlers are created once per instance. Later calls skip
            // this block, so handlers are not attached twice, and only InitState runs again.
            if (!_initialized)
            {
                cardsWorker = new BackgroundWorker();
                parseWorker = new BackgroundWorker();
                exportWorker = new BackgroundWorker();
                uploadWorker = new BackgroundWorker();

                // Progress and cancellation support are switched on. However, progress is
                // delivered by calling the *_ProgressChanged methods directly on the worker
                // threads, not through BackgroundWorker.ReportProgress.
                cardsWorker.WorkerReportsProgress = true;
                cardsWorker.WorkerSupportsCancellation = true;

                parseWorker.WorkerReportsProgress = true;
                parseWorker.WorkerSupportsCancellation = true;

                exportWorker.WorkerReportsProgress = true;
                exportWorker.WorkerSupportsCancellation = true;

                uploadWorker.WorkerReportsProgress = true;
                uploadWorker.WorkerSupportsCancellation = true;

                cardsWorker.DoWork += new DoWorkEventHandler(cardsWorker_DoWork);
                cardsWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(cardsWorker_RunWorkerCompleted);

                parseWorker.DoWork += new DoWorkEventHandler(parseWorker_DoWork);
                parseWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(parseWorker_RunWorkerCompleted);

                exportWorker.DoWork += new DoWorkEventHandler(exportWorker_DoWork);
                exportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(exportWorker_RunWorkerCompleted);

                uploadWorker.DoWork += new DoWorkEventHandler(uploadWorker_DoWork);
                uploadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(uploadWorker_RunWorkerCompleted);

                _cancellationPending = false;
                _closeFormPending = false;

                // hiddenSlides is created only here. InitState doesn't clear it, so entries added
                // by ParseSlide and cardsWorker_DoWork stay in it for the life of the instance.
                hiddenSlides = new List<int>();

                _initialized = true;
            }

            InitState();
        }

        /// <summary>
        /// 课件状态初始化
        /// </summary>
        internal void InitState()
        {
            // uploadState values are ordered: INITIAL 0, PREPARING 10, PARSING 20, EXPORTING 30,
            // UPLOADING 40, POSTING 60, FAILED 80, UNAUTHORIZED 90, PUSHED 98, QR_CODING 99, ENDED
            // 100. The worker loops compare them with < and <=, so any new state must keep this
            // order.
            uploadState = INITIAL;

            uploadQueue = new List<Rain.PPTalk.IUploadable>();

            backgroundTable = new Dictionary<ShapeRange, Rain.PPTalk.Background>();

            // exportWorker and uploadWorker both index into uploadQueue, and uploadIndex stays
            // below exportIndex. Both restart at 0 together with the new queue.
            exportIndex = uploadIndex = 0;
            // -1 means no progress yet. The PARSING report sends slide counts only when parseIndex
            // is at least 0 and slideCount is above 0.
            parseIndex = slideCount = -1;

            // Each run gets a fresh temporary directory. The cover and shape image paths queued
            // during parsing are built under it, and uploadWorker deletes it before posting.
            tdir = Utils.GetTemporaryDirectory();

            cancelAll = false;
        }

        /// <summary>
        /// 上报解析进度
        /// </summary>
        /// <param name="state">进度状态</param>
        /// <param name="msg">提示消息</param>
        /// <param name="sCountProcessed">已处理的桌片数</param>
        /// <param name="sCountTotal">桌片总数</param>
        private void ReportProgress(int state, string msg = null, int sCountProcessed = -1, int sCountTotal = -1)
        {
            // Four message shapes, all with msgType aiassistantparseprogress. msg is left out when
            // null or empty, and both counts are left out when either one is negative. For
            // example, ReportProgress(PARSING, null, 3, 10) sends progressState 20 with processed
            // 3 and total 10, while ReportProgress(FAILED) sends only progressState 80.
            if (string.IsNullOrEmpty(msg))
            {
                if (sCountProcessed < 0 || sCountTotal < 0)
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { msgType = "aiassistantparseprogress", progressState = state });
                }
                else
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { msgType = "aiassistantparseprogress", progressState = state, processed = sCountProcessed, total = sCountTotal });
                }
            }
            else
            {
                if (sCountProcessed < 0 || sCountTotal < 0)
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { msgType = "aiassistantparseprogress", progressState = state, msg = msg });
                }
                else
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { msgType = "aiassistantparseprogress", progressState = state, msg = msg, processed = sCountProcessed, total = sCountTotal });
                }
            }
        }

        /// <summary>
        /// 解析当前演示文稿的桌片框架，必要时启动后台解析
        /// </summary>
        /// <param name="frameOnly">是否只解析演示文稿框架</param>
        /// <returns>0：解析出错；1：解析完成；2：正在解析或已启动后台解析</returns>
        public int ParsePres(bool frameOnly = true)
        {
            // _parsingPres is 0 when idle, 1 during a frame-only parse and 2 during a full parse.
            // A frame-only request made while any parse runs returns 2 at once. So does a full
            // request made while a full parse runs.
            if (_parsingPres > 0)
            {
                if (frameOnly)
                {
                    return 2;
                }
                // A full request that arrives during a frame-only parse waits for it, polling
                // every 50 ms for up to 60000 ms (1200 polls). It returns 2 if that parse still
                // hasn't ended.
                if (_parsingPres == 1)
                {
                    int waitTime = 60000;
                    while (waitTime > 0 && _parsingPres > 0)
                    {
                        waitTime -= 50;
                        Thread.Sleep(50);
                    }
                    if (_parsingPres > 0)
                    {
                        return 2;
                    }
                }
                else
                {
                    return 2;
                }
            }

            // The guard is set before any work and reset in the finally block, so every return
            // path frees it, including the exception path that returns 0.
            _parsingPres = frameOnly ? 1 : 2;
            try
            {
                int pptSlideCount = 0;
                ulong presId = 0;
                // PowerPoint is read on the add-in dispatcher. This block captures the slide
                // count, creates _cards on the first run and settles the presentation ID that
                // becomes the cards' TagID.
                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        pptSlideCount = this._pptPres.Slides.Count;
                        if (_cards == null)
                        {
                            _cards = new Rain.PPTalk.Cards(this._pptPres);
                        }
                        // AdjustLocalPresentationId returns either the stored ID, when the title
                        // tag still matches, or a new ID it has just written. The ID is rejected
                        // if it equals a slide key in slideDict, because presentation and slide
                        // IDs come from the same generator and share one number space.
                        presId = AdjustLocalPresentationId(this._pptPres);
                        if (presId > 0 && !slideDict.ContainsKey(presId.ToString()))
                        {
                            _cards.TagID = presId.ToString();
                        }
                        else
                        {
                            // To avoid a collision, a fresh ID is stepped down by one until it
                            // matches no slideDict key. If it reaches 0, which means no ID, it is
                            // generated again. For example, if MakeLocalId gives 50,003 and that
                            // is a slide key, 50,002 is tried next. The result is written to the
                            // presentation tag.
                            presId = MakeLocalId();
                            while (slideDict.ContainsKey(presId.ToString()))
                            {
                                presId--;
                                if (presId == 0)
                                {
                                    presId = MakeLocalId();
                                }
                            }
                            SetLocalPresentationId(this._pptPres, presId);
                            _cards.TagID = presId.ToString();
                        }
                    }
                    catch
                    {
                    }
                }));

                // Completeness starts true only when the model holds as many slides as the deck. A
                // count mismatch means slides were added or removed, so the data needs rebuilding.
                // Each visible slide whose DataCompleted is false also clears it below.
                bool dataCompleted = _cards.Slides.Count == pptSlideCount;

                Microsoft.Office.Interop.PowerPoint.Slide pptSlide = null;
                Rain.PPTalk.Text.Slide slide = null;
                ulong slideId = 0;
                string slideIdStr = null;
                int shapeCount = 0;

                // PowerPoint slide collections are 1-based. Each slide is fetched in its own
                // Invoke, and the count is checked again there, because the deck can change
                // between Invokes while this loop runs off the dispatcher.
                for (int i = 1; i <= pptSlideCount; i++)
                {
                    pptSlide = null;
                    slide = null;
                    shapeCount = 0;

                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            if (i <= this._pptPres.Slides.Count)
                            {
                                pptSlide = this._pptPres.Slides[i];
                            }
                        }
                        catch
                        {
                        }
                    }));

                    if (pptSlide != null)
                    {
                        Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                if (i <= this._pptPres.Slides.Count)
                                {
                                    pptSlide = this._pptPres.Slides[i];
                                    // Hidden slides leave slide null, so they are neither added to
                                    // the model nor counted against completeness.
                                    if (pptSlide.SlideShowTransition.Hidden != Microsoft.Office.Core.MsoTriState.msoTrue)
                                    {
                                        shapeCount = pptSlide.Shapes.Count;
                                        slideId = GetLocalSlideId(pptSlide);
                                        if (slideId > 0)
                                        {
                                            slideIdStr = slideId.ToString();
                                        }
                                        else
                                        {
                                            slideIdStr = null;
                                        }

                                        // A known ID reuses its stored Slide. If that Slide maps
                                        // to a different PowerPoint SlideID, the tag was copied
                                        // with a duplicated slide, so this slide gets a new Slide
                                        // object and, below, a new ID. A registered Slide whose
                                        // TagID drifted from its tag is set back to the tag.
                                        if (!string.IsNullOrEmpty(slideIdStr) && slideDict.ContainsKey(slideIdStr))
                                        {
                                            slide = slideDict[slideIdStr];
                                            if (slide.GetPPTSlide().SlideID != pptSlide.SlideID)
                                            {
                                                //复制出来的桌片带有相同的本地ID，需要重新分配
                                                slideId = 0;
                                                slideIdStr = null;
                                                slide = new Rain.PPTalk.Text.Slide(pptSlide, _cards);
                                            }
                                            else if (!string.Equals(slide.TagID, slideIdStr, StringComparison.Ordinal))
                                            {
                                                slide.TagID = slideIdStr;
                                            }
                                        }
                                        else
                                        {
                                            slide = new Rain.PPTalk.Text.Slide(pptSlide, _cards);
                                        }

                                        // An empty TagID means a Slide object created just above.
                                        // An ID of 0, or one equal to the presentation ID, is
                                        // replaced by a new number stepped down past presId and
                                        // every slideDict key, and written to the slide tag so it
                                        // is saved with the deck. A nonzero tag ID not yet in
                                        // slideDict is kept as it is.
                                        if (string.IsNullOrEmpty(slide.TagID))
                                        {
                                            if (slideId == 0 || slideId == presId)
                                            {
                                                slideId = MakeLocalId();
                                                while (slideId == presId || slideDict.ContainsKey(slideId.ToString()))
                                                {
                                                    slideId--;
                                                    if (slideId == 0)
                                                    {
                                                        slideId = MakeLocalId();
                                                    }
                                                }
                                                slideIdStr = slideId.ToString();
                                                SetLocalSlideId(pptSlide, slideId);
                                            }
                                            slide.TagID = slideIdStr;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }));

                        // Only slides whose ID isn't registered yet are appended, so running
                        // ParsePres again doesn't duplicate slides. New slides go to the end and
                        // are put into deck order by ReorderLocalSlides below.
                        if (slide != null)
                        {
                            if (!string.IsNullOrEmpty(slide.TagID) && !slideDict.ContainsKey(slide.TagID))
                            {
                                _cards.AddSlide(slide);
                                slideDict[slide.TagID] = slide;
                            }
                            if (!slide.DataCompleted)
                            {
                                dataCompleted = false;
                            }
                        }
                    }
                }

                // After appending, the local list can be out of deck order; for example, a slide
                // inserted in the middle of the deck is appended last. This restores PowerPoint
                // order and refreshes each slide's SlideIndex.
                ReorderLocalSlides(_cards);

                if (_cards.DataCompleted != dataCompleted)
                {
                    _cards.DataCompleted = dataCompleted;
                }

                // A frame-only parse ends here with 1. A full parse of data that is already
                // complete sends the cards straight away through UploadCards and never starts the
                // workers.
                if (frameOnly)
                {
                    return 1;
                }

                if (_cards.DataCompleted)
                {
                    UploadCards();
                    return 1;
                }

                // Otherwise the background pipeline is started on the dispatcher and 2 is returned
                // at once. The outcome arrives only through progress messages.
                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // A background parse that is still running keeps its state; no new one starts.
                        if (_initialized && (cardsWorker.IsBusy || parseWorker.IsBusy || exportWorker.IsBusy || uploadWorker.IsBusy))
                        {
                            return;
                        }
                        // InitWorkerData also resets uploadState, the queue and the indexes. That
                        // is why it runs only after the busy check, so a running pipeline keeps
                        // its state.
                        InitWorkerData();
                        cardsWorker.RunWorkerAsync();
                    }
                    catch
                    {
                    }
                }));
                return 2;
            }
            catch
            {
                return 0;
            }
            finally
            {
                _parsingPres = 0;
            }
        }

        /// <summary>
        /// 按照PPT桌片的顺序重新排列本地桌片
        /// </summary>
        /// <param name="cards">桌片数据对象</param>
        /// <returns>是否调整了顺序</returns>
        private static bool ReorderLocalSlides(Rain.PPTalk.Cards cards)
        {
            bool reordered = false;
            if (cards != null)
            {
                int pptIndex = 0;
                Rain.PPTalk.Slide temp = null;
                for (int i = 0; i < cards.Slides.Count; i++)
                {
                    pptIndex = 0;
                    try
                    {
                        if (cards.Slides[i] != null)
                        {
                            // An index of 0 means the PowerPoint slide couldn't be read. Such
                            // entries keep their position and their SlideIndex.
                            pptIndex = GetPPTSlideIndex(cards.Slides[i]);
                        }
                    }
                    catch
                    {
                    }

                    if (pptIndex > 0)
                    {
                        cards.Slides[i].SlideIndex = pptIndex;
                        // A slide that belongs further back is swapped into its position among the
                        // local slides, ranked by PowerPoint index, and i is decremented so the
                        // slide swapped in is checked again.
                        // For example, positions [3,1,2] become [2,1,3] and then [1,2,3]. Each
                        // swap puts one slide at its final place, so the loop ends. Targets beyond
                        // the list length are clamped to the last position.
                        if (pptIndex > i + 1)
                        {
                            // rank is the slide's position among the local slides by PowerPoint
                            // index: one plus the number of local slides with a smaller index. It
                            // differs from pptIndex when deck slides are missing from the list,
                            // for example hidden ones. With local indexes [5,2,3] and slide 1
                            // hidden, the 5 ranks 3 and moves to the end, giving [3,2,5]. The 3
                            // then ranks 2, giving [2,3,5].
                            int rank = 1;
                            int current = pptIndex;
                            // The whole list is scanned on the dispatcher because GetPPTSlideIndex
                            // reads the PowerPoint slide. Inside this lambda each call already
                            // runs on the dispatcher, so none of them goes through Invoke again.
                            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                            {
                                for (int k = 0; k < cards.Slides.Count; k++)
                                {
                                    int otherIndex = cards.Slides[k] != null ? GetPPTSlideIndex(cards.Slides[k]) : 0;
                                    if (otherIndex > 0 && otherIndex < current)
                                    {
                                        rank++;
                                    }
                                }
                            }));
                            pptIndex = rank;
                            if (pptIndex > cards.Slides.Count)
                            {
                                pptIndex = cards.Slides.Count;
                            }
                            if (pptIndex > i + 1)
                            {
                                reordered = true;
                                temp = cards.Slides[pptIndex - 1];
                                cards.Slides[pptIndex - 1] = cards.Slides[i];
                                cards.Slides[i] = temp;
                                i--;
                            }
                        }
                    }
                }
            }
            return reordered;
        }

        /// <summary>
        /// 获取本地桌片对应的PPT桌片索引
        /// </summary>
        /// <param name="slide">本地桌片</param>
        /// <returns>PPT桌片索引，获取失败时为0</returns>
        private static int GetPPTSlideIndex(Rain.PPTalk.Slide slide)
        {
            // Returns the current 1-based position of the PowerPoint slide behind a local slide,
            // or 0 when the slide is null or can't be read. Off the dispatcher, the method
            // re-invokes itself there.
            int newSIndex = 0;
            try
            {
                if (slide != null)
                {
                    if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                    {
                        newSIndex = slide.GetPPTSlide().SlideIndex;
                    }
                    else
                    {
                        Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                        {
                            newSIndex = GetPPTSlideIndex(slide);
                        }));
                    }
                }
            }
            catch
            {
            }
            return newSIndex;
        }

        #region 带GUID的文件对象处理

        /// <summary>
        /// 将字符串转换为ULong类型
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns></returns>
        public static ulong ParseStr2UInt(string str)
        {
            // Null, empty, negative, non-numeric and overflowing text all give 0, which every ID
            // reader here treats as no ID. For example, "123" gives 123 and "-5" gives 0.
            ulong r = 0;
            if (!string.IsNullOrEmpty(str))
            {
                if (!ulong.TryParse(str, out r))
                {
                    r = 0;
                }
            }
            return r;
        }

        /// <summary>
        /// 分析并调整本地演讲的唯一标识
        /// </summary>
        /// <param name="pres">pres</param>
        /// <returns>演示文稿本地ID</returns>
        public static ulong AdjustLocalPresentationId(Presentation pres)
        {
            ulong presId = 0;
            try
            {
                if (pres != null)
                {
                    // The current title is compared, ignoring case, with the title stored beside
                    // the ID, and a match keeps the stored ID. A missing or different stored
                    // title, or a stored ID of 0, leads to a new ID. That ID is written to the
                    // tags along with the current title, so a deck whose title changed gets a new
                    // identity.
                    string newTitle = Utils.GetPresentationTitle(pres);
                    if (pres.Tags.Count > 0)
                    {
                        string prevTitle = PPTTagUtils.GetPresentationTag(pres, PPTTagUtils.AI_INTERACTION_PRES_TITLE_TAG);
                        if (!string.IsNullOrEmpty(prevTitle) && string.Equals(newTitle, prevTitle, StringComparison.OrdinalIgnoreCase))
                        {
                            //演示文稿的标题和存储的修改记录标题相同，直接取出演示文稿本地id的tag
                            presId = GetLocalPresentationId(pres);
                        }
                    }
                    if (presId == 0)
                    {
                        presId = MakeLocalId();
                        SetLocalPresentationId(pres, presId);
                        PPTTagUtils.SetPresentationTag(pres, PPTTagUtils.AI_INTERACTION_PRES_TITLE_TAG, newTitle);
                    }
                }
            }
            catch
            {
            }
            return presId;
        }

        /// <summary>
        /// 从PPT演示文稿对象获取本地课件ID
        /// </summary>
        /// <param name="pres">Presentation</param>
        /// <returns>本地课件ID</returns>
        public static ulong GetLocalPresentationId(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            ulong presId = 0;
            try
            {
                // A presentation without tags has no ID and gives 0. Otherwise the tag value is
                // parsed as a decimal ulong.
                if (pres != null && pres.Tags.Count > 0)
                {
                    presId = ParseStr2UInt(PPTTagUtils.GetPresentationTag(pres, PPTTagUtils.AI_INTERACTION_PRES_ID_TAG));
                }
            }
            catch
            {
            }
            return presId;
        }

        /// <summary>
        /// 将本地课件ID写入演示文稿里面
        /// </summary>
        /// <param name="pres">Presentation</param>
        /// <param name="presId">本地课件ID</param>
        public static void SetLocalPresentationId(Microsoft.Office.Interop.PowerPoint.Presentation pres, ulong presId)
        {
            try
            {
                // An ID of 0 is never written, so 0 stays reserved for no ID. The same rule holds
                // for the slide and shape setters below.
                if (pres != null && presId > 0)
                {
                    PPTTagUtils.SetPresentationTag(pres, PPTTagUtils.AI_INTERACTION_PRES_ID_TAG, presId.ToString());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 从PPT桌片对象获取本地桌片ID
        /// </summary>
        /// <param name="slide">PPT桌片</param>
        /// <returns>本地桌片ID</returns>
        public static ulong GetLocalSlideId(Microsoft.Office.Interop.PowerPoint.Slide slide)
        {
            ulong slideId = 0;
            try
            {
                if (slide != null && slide.Tags.Count > 0)
                {
                    // The slide ID lives in the slide's own tags, so it stays with the slide when
                    // the deck is reordered. ParsePres compares PowerPoint SlideIDs to tell apart
                    // slides that carry the same tag value.
                    slideId = ParseStr2UInt(PPTTagUtils.GetSlideTag(slide, PPTTagUtils.AI_INTERACTION_SLIDE_ID_TAG));
                }
            }
            catch
            {
            }
            return slideId;
        }

        /// <summary>
        /// 将本地桌片ID写入桌片对象里面
        /// </summary>
        /// <param name="slide">PPTSlide</param>
        /// <param name="slideId">桌片本地ID</param>
        public static void SetLocalSlideId(Microsoft.Office.Interop.PowerPoint.Slide slide, ulong slideId)
        {
            try
            {
                if (slide != null && slideId > 0)
                {
                    PPTTagUtils.SetSlideTag(slide, PPTTagUtils.AI_INTERACTION_SLIDE_ID_TAG, slideId.ToString());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 从PPT对象对象获取本地图形ID
        /// </summary>
        /// <param name="shape">PPT对象对象</param>
        /// <returns>本地图形ID</returns>
        public static ulong GetLocalShapeId(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            ulong shapeId = 0;
            try
            {
                if (shape != null && shape.Tags.Count > 0)
                {
                    // Within this class, shape IDs are read and written only for ActiveX control
                    // shapes in ExtractCoursewareItem, which creates one the first time it sees
                    // such a shape.
                    shapeId = ParseStr2UInt(PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AI_INTERACTION_SHAPE_ID_TAG));
                }
            }
            catch
            {
            }
            return shapeId;
        }

        /// <summary>
        /// 将本地图形ID写入PPT对象里面
        /// </summary>
        /// <param name="shape">PPT对象</param>
        /// <param name="shapeId">图形本地ID</param>
        public static void SetLocalShapeId(Microsoft.Office.Interop.PowerPoint.Shape shape, ulong shapeId)
        {
            try
            {
                if (shape != null && shapeId > 0)
                {
                    PPTTagUtils.SetShapeTag(shape, PPTTagUtils.AI_INTERACTION_SHAPE_ID_TAG, shapeId.ToString());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 计算一个本地ID数值
        /// 【数值由UTC毫秒时间戳乘以10000，再加上0到9999之间的随机数构成】
        /// </summary>
        /// <returns>本地ID数值</returns>
        public static ulong MakeLocalId()
        {
            // The ID is the UTC time in milliseconds times 10000, plus a random value from 0 to
            // 9999. IDs made in different milliseconds differ, and IDs made in the same
            // millisecond match only when the random parts match. For example, at 5 ms past the
            // epoch the ID lies between 50,000 and 59,999. Callers step down past IDs already in
            // use.
            return (ulong)(new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds() * 10000) + (ulong)GenerateSecureRandom(0, 9999);
        }

        /// <summary>
        /// 使用加密算法创建随机数
        /// </summary>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        private static int GenerateSecureRandom(int min, int max)
        {
            // Four random bytes form a uint, which is reduced modulo the size of the range and
            // added to min. With min 0 and max 9999 the modulus is 10000, so a value of 123,456
            // yields 3,456. The sum is computed as a long before the cast back to int.
            byte[] bytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }

            uint value = BitConverter.ToUInt32(bytes, 0);
            return (int)(min + (long)(value % (uint)(max - min + 1)));
        }

        #endregion


        #region PPT对象实例解析

        /// <summary>
        /// 判断PPT桌片对应的本地桌片数据是否已包含图形
        /// </summary>
        /// <param name="pptSlide">PPTSlide对象</param>
        /// <returns>本地桌片数据包含图形时为true</returns>
        internal bool GetSlideNeedToBeParsed(Microsoft.Office.Interop.PowerPoint.Slide pptSlide)
        {
            // Returns true only when the slide has a registered local record holding at least one
            // shape, that is, after a parse has filled its shapes. An untagged or unknown slide
            // gives false. Off the dispatcher, the method re-invokes itself there.
            bool slideNeedParsed = false;
            if (_cards != null)
            {
                try
                {
                    if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                    {
                        ulong slideId = GetLocalSlideId(pptSlide);
                        if (slideId > 0)
                        {
                            string slideIdStr = slideId.ToString();
                            if (slideDict.ContainsKey(slideIdStr) && slideDict[slideIdStr] != null
                                && slideDict[slideIdStr].shapes != null && slideDict[slideIdStr].shapes.Count > 0)
                            {
                                slideNeedParsed = true;
                            }
                        }
                    }
                    else
                    {
                        Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                        {
                            slideNeedParsed = this.GetSlideNeedToBeParsed(pptSlide);
                        }));
                    }
                }
                catch
                {
                }
            }
            return slideNeedParsed;
        }

        /// <summary>
        /// 通过PPTSlide对象更新对应的SlideData
        /// </summary>
        /// <param name="pptSlide">PPTSlide对象</param>
        /// <returns>SlideData</returns>
        internal Rain.PPTalk.Text.Slide ParseSlide(Microsoft.Office.Interop.PowerPoint.Slide pptSlide)
        {
            Rain.PPTalk.Text.Slide slide = null;

            if (_cards != null)
            {
                try
                {
                    // Reparses one slide in place on the dispatcher. The local record found
                    // through the slide's ID tag loses its problem and shapes and is rebuilt from
                    // the current PowerPoint content. A slide without a registered ID gives null,
                    // so ParsePres must have registered it first.
                    if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                    {
                        // 更新Slide列表
                        ulong slideId = GetLocalSlideId(pptSlide);
                        if (slideId > 0)
                        {
                            string slideIdStr = slideId.ToString();
                            if (slideDict.ContainsKey(slideIdStr) && slideDict[slideIdStr] != null)
                            {
                                slide = slideDict[slideIdStr];
                            }
                        }

                        if (slide != null)
                        {
                            slide.problem = null;
                            slide.shapes.Clear();

                            // A hidden slide returns early with Hidden set and an empty shape
                            // list, and its index is added to hiddenSlides.
                            if (pptSlide.SlideShowTransition.Hidden == Microsoft.Office.Core.MsoTriState.msoTrue)
                            {
                                hiddenSlides.Add(pptSlide.SlideIndex);
                                slide.Hidden = true;
                                return slide;
                            }
                            else
                            {
                                slide.Hidden = false;
                            }

                            //习题解析
                            try
                            {
                                List<string> typeList = null;
                                // A FORBIDDEN_RESOURCE failure removes the slide from the add-in's
                                // problem table. Any other failure leaves problem null, and the
                                // shape pass still runs.
                                slide.problem = Globals.ThisAddIn.ParseProblemSlide(pptSlide, false, ref typeList);
                            }
                            catch (Rain.Problem.ProblemException pe)
                            {
                                if (pe.Status == (uint)Utils.ProblemParseFailureReason.FORBIDDEN_RESOURCE)
                                {
                                    Globals.ThisAddIn.ProblemTable.Remove(pptSlide);
                                }
                            }
                            catch
                            {
                            }

                            // 提取 AI interactions
                            try
                            {
                                List<string> aiTypeList = null;
                                slide.Interactions = Globals.ThisAddIn.ParseAIInteractionsFromSlide(_pptPres, pptSlide, ref aiTypeList);
                            }
                            catch
                            {
                            }

                            try
                            {
                                // Shapes are cleared again after the problem and interaction
                                // parsers have run, so the list starts empty for the shape pass
                                // whatever those calls did.
                                slide.shapes.Clear();

                                slide.hyperLinks = null;

                                if (pptSlide.SlideShowTransition.Hidden == Microsoft.Office.Core.MsoTriState.msoTrue)
                                {
                                    return slide;
                                }

                                slide.PPTSlideID = pptSlide.SlideID;
                                slide.SlideIndex = pptSlide.SlideIndex;

                                ThisAddIn.ResetNotes(pptSlide, slide);

                                //当有习题解析批注图是进行处理
                                if (slide.problem != null)
                                {
                                    if (slide.problem.HasRemark)
                                    {
                                        slide.problem.SetRemarkRich();
                                    }
                                }

                                List<Rain.PPTalk.UserState> ucList = new List<UserState>();
                                Rain.PPTalk.Shape shape = null;
                                List<Rain.PPTalk.Hyperlink> hyperLinks = new List<Rain.PPTalk.Hyperlink>();
                                List<Tuple<IUploadable, string>> uploadList = new List<Tuple<IUploadable, string>>();

                                // Shapes are 1-based. Each one is filtered and converted inside
                                // its own try, so a failing shape is skipped without ending the
                                // slide.
                                for (int i = 1; i <= pptSlide.Shapes.Count; i++)
                                {
                                    try
                                    {
                                        Microsoft.Office.Interop.PowerPoint.Shape pptShape = pptSlide.Shapes[i];
                                        // Any non-null value of one of these tags is enough to
                                        // drop the shape. The tip tags are matched by their
                                        // literal names.
                                        if (pptShape.Visible == Microsoft.Office.Core.MsoTriState.msoFalse ||
                                            PPTTagUtils.GetShapeTag(pptShape, PPTTagUtils.PROBLEM_TYPE_TAG) != null ||
                                            PPTTagUtils.GetShapeTag(pptShape, PPTTagUtils.PROBLEM_REMARK_TITLE) != null ||
                                            PPTTagUtils.GetShapeTag(pptShape, "RAINCOURSEWARETIP") != null ||
                                            PPTTagUtils.GetShapeTag(pptShape, "PRODUCTVERSIONTIP") != null ||
                                            PPTTagUtils.GetShapeTag(pptShape, "PRODUCTVERSIONTIP3") != null)
                                        {
                                            //忽略留白批注图形&作答提示图形
                                            continue;
                                        }

                                        //ProblemRemarkBoard标记的图片作为习题解析批注图存储
                                        if (PPTTagUtils.GetShapeTag(pptShape, PPTTagUtils.PROBLEM_TAG) == "ProblemRemarkBoard")
                                        {
                                            continue;
                                        }

                                        //过滤掉height为0，width为0，没有文字，没有背景填充，没有边框的图形
                                        if (pptShape.Height == 0 || pptShape.Width == 0)
                                        {
                                            // Only degenerate shapes with no text, no visible fill
                                            // and no visible line are dropped. For example, a
                                            // zero-width line with a visible stroke is kept.
                                            if (pptShape.TextFrame.HasText == Microsoft.Office.Core.MsoTriState.msoFalse
                                                && pptShape.Fill.Visible == Microsoft.Office.Core.MsoTriState.msoFalse
                                                && pptShape.Line.Visible == Microsoft.Office.Core.MsoTriState.msoFalse)
                                            {
                                                continue;
                                            }
                                        }

                                        // The last Rain shape created for this PowerPoint shape is
                                        // what GetHyperlink and ExtractCoursewareItem receive
                                        // below. For a flattened group that is its last leaf,
                                        // while GetHyperlink itself recurses into the group items
                                        // of the PowerPoint shape.
                                        shape = null;
                                        List<Microsoft.Office.Interop.PowerPoint.Shape> shapeList = new List<Microsoft.Office.Interop.PowerPoint.Shape>();

                                        //解析习题解析批注图形
                                        if (slide.problem != null && slide.problem.HasRemark && slide.problem.ContainRemarkShape(pptShape.Id.ToString()))
                                        {
                                            // Remark shapes belong to the problem's own model.
                                            // They are not added to slide.shapes, and no hyperlink
                                            // or courseware data is read for them.
                                            shape = slide.problem.GetRemarkShape(pptShape.Id.ToString()) as PPTalk.Shape;
                                            continue;
                                        }

                                        // Shapes that ShapeInPage judges to lie outside the slide
                                        // area are left out of the model.
                                        if (!Globals.ThisAddIn.ShapeInPage(this._pptPres, pptShape))
                                        {
                                            continue;
                                        }

                                        // Groups of at most 50 items are flattened into their leaf
                                        // shapes, and larger groups become a single shape.
                                        // SmartArt is flattened when it exposes group items and is
                                        // otherwise kept whole.
                                        if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoGroup && pptShape.GroupItems.Count <= 50)
                                        {
                                            this.GetShapes(pptShape, shapeList);
                                            foreach (Microsoft.Office.Interop.PowerPoint.Shape shp in shapeList)
                                            {
                                                shape = new Rain.PPTalk.Shape(shp, clipBoradSlide, true);
                                                slide.shapes.Add(shape);
                                            }
                                        }
                                        else if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoSmartArt)
                                        {
                                            try
                                            {
                                                if (pptShape.GroupItems.Count > 0)
                                                {
                                                    this.GetShapes(pptShape, shapeList);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                            if (shapeList.Count == 0)
                                            {
                                                shapeList.Add(pptShape);
                                            }
                                            foreach (Microsoft.Office.Interop.PowerPoint.Shape shp in shapeList)
                                            {
                                                shape = new Rain.PPTalk.Shape(shp, clipBoradSlide, true);
                                                slide.shapes.Add(shape);
                                            }
                                        }
                                        else
                                        {
                                            shape = new Rain.PPTalk.Shape(pptShape, clipBoradSlide, true);
                                            slide.shapes.Add(shape);
                                        }

                                        // 解析超链接
                                        this.GetHyperlink(this._cards, pptSlide, shape, pptShape, ref hyperLinks);

                                        // 解析课件交互元素
                                        this.ExtractCoursewareItem(shape, slide, ref uploadList);
                                    }
                                    catch
                                    {
                                    }
                                }

                                // hyperLinks was reset to null above and stays null when the slide
                                // has no links.
                                if (hyperLinks.Count > 0)
                                {
                                    slide.hyperLinks = hyperLinks;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                        {
                            slide = ParseSlide(pptSlide);
                        }));
                    }
                }
                catch
                {
                }
            }

            return slide;
        }

        /// <summary>
        /// 后台线程处理解析
        /// </summary>
        /// <param name="sender">线程组件</param>
        /// <param name="e">线程参数</param>
        [HandleProcessCorruptedStateExceptions]
        private void cardsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Without a model there is nothing to parse. The close flag also makes Stopping true,
            // so the other workers stop as well.
            if (_cards == null)
            {
                _closeFormPending = true;
                e.Cancel = true;
                return;
            }

            var startTime = DateTime.Now;

            // These three per-slide dictionaries are shared with parseWorker and with the ordering
            // loop below. Clearing them first keeps data from an earlier run out of this one.
            _UserStateHash.Clear();
            _UploadCoverHash.Clear();
            _UploadHash.Clear();

            BackgroundWorker worker = sender as BackgroundWorker;

            if (worker.CancellationPending || Stopping)
            {
                e.Cancel = true;
                return;
            }

            Dictionary<string, string> dicSlides = new Dictionary<string, string>();

            // Steps 1 and 2 run in one Invoke, so this worker thread blocks while the dispatcher
            // does all the PowerPoint reading. A return inside the lambda leaves only the lambda;
            // the cancellation checks after the Invoke then end the worker.
            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
            {
                _cards.UpdateInfo();

                this.parseIndex = -1;
                slideCount = this._pptPres.Slides.Count;

                // The PREPARING report is sent directly from inside the dispatcher call.
                uploadState = PREPARING;
                cardsWorker_ProgressChanged(worker, new ProgressChangedEventArgs(uploadState, null));

                if (worker.CancellationPending || Stopping)
                {
                    e.Cancel = true;
                    return;
                }

                List<int> allProblemSlideIndexs = new List<int>();

                //Step 1
                for (int i = 0; i < _cards.Slides.Count; i++)
                {
                    if (worker.CancellationPending || Stopping)
                    {
                        e.Cancel = true;
                        return;
                    }

                    try
                    {
                        // Step 1 parses problems and AI interactions for every visible slide
                        // before any shape work, because Step 2 needs slide.problem to recognise
                        // the remark shapes.
                        Rain.PPTalk.Slide slide = _cards.Slides[i];
                        Microsoft.Office.Interop.PowerPoint.Slide pptSlide = slide.GetPPTSlide();

                        if (pptSlide.SlideShowTransition.Hidden == Microsoft.Office.Core.MsoTriState.msoTrue)
                        {
                            hiddenSlides.Add(pptSlide.SlideIndex);
                            slide.Hidden = true;
                            continue;
                        }
                        else
                        {
                            slide.Hidden = false;
                        }

                        try
                        {
                            List<string> typeList = null;
                            slide.problem = Globals.ThisAddIn.ParseProblemSlide(pptSlide, false, ref typeList);

                            if (typeList != null && typeList.Count > 0 && !string.IsNullOrEmpty(typeList[0]))
                            {
                                if (string.IsNullOrEmpty(typeList[0].Trim(new char[] { '\r', '\n' })))
                                {
                                }
                            }
                        }
                        catch (Rain.Problem.ProblemException pe)
                        {
                            if (pe.Status == (uint)Utils.ProblemParseFailureReason.FORBIDDEN_RESOURCE)
                            {
                                Globals.ThisAddIn.ProblemTable.Remove(pptSlide);
                            }
                        }
                        catch
                        {
                        }

                        if (slide.problem != null)
                        {
                            allProblemSlideIndexs.Add(pptSlide.SlideIndex);
                        }

                        try
                        {
                            List<string> aiTypeList = null;
                            slide.Interactions = Globals.ThisAddIn.ParseAIInteractionsFromSlide(this._pptPres, pptSlide, ref aiTypeList);
                        }
                        catch
                        {
                        }
                    }
                    catch
                    {
                    }
                }
                ThisAddIn.CheckDesignsName(this._pptPres);

                //Step 2
                for (int i = 0; i < _cards.Slides.Count; i++)
                {
                    if (worker.CancellationPending || Stopping)
                    {
                        e.Cancel = true;
                        return;
                    }

                    try
                    {
                        Rain.PPTalk.Slide slide = _cards.Slides[i];
                        Microsoft.Office.Interop.PowerPoint.Slide pptSlide = slide.GetPPTSlide();

                        // Shapes are rebuilt from scratch on each run, and hidden slides are left
                        // with an empty list.
                        slide.shapes.Clear();

                        if (pptSlide.SlideShowTransition.Hidden == Microsoft.Office.Core.MsoTriState.msoTrue)
                        {
                            continue;
                        }

                        slide.PPTSlideID = pptSlide.SlideID;
                        // The cover of each visible slide is stashed with upload=false under its
                        // slide index, at a path such as tdir\cover3_<time>.jpg. In the ordering
                        // loop below, a slide index without a cover is skipped, so the cover is
                        // what marks a slide for release.
                        slide.SlideIndex = pptSlide.SlideIndex;

                        // 桌片封面
                        enQueue(slide, String.Format("{0}\\cover{1}_{2:yyyyMMddHHmmss}.jpg", tdir, pptSlide.SlideIndex, DateTime.Now), pptSlide.SlideIndex, false);

                        //方式：标注区的备注/关注点会作为傲游备注存储
                        ThisAddIn.ResetNotes(pptSlide, slide);

                        //当有习题解析批注图是进行处理
                        if (slide.problem != null)
                        {
                            if (slide.problem.HasRemark)
                            {
                                slide.problem.SetRemarkRich();
                            }
                        }

                        // 记录所有的对象UserState，以便后续多线程处理
                        List<Rain.PPTalk.UserState> ucList = new List<UserState>();

                        for (int j = 1; j <= pptSlide.Shapes.Count; j++)
                        {
                            try
                            {
                                Microsoft.Office.Interop.PowerPoint.Shape pptShape = pptSlide.Shapes[j];

                                if (pptShape.Visible == Microsoft.Office.Core.MsoTriState.msoFalse ||
                                    PPTTagUtils.GetShapeTag(pptShape, PPTTagUtils.PROBLEM_TYPE_TAG) != null ||
                                    PPTTagUtils.GetShapeTag(pptShape, PPTTagUtils.PROBLEM_REMARK_TITLE) != null ||
                                    PPTTagUtils.GetShapeTag(pptShape, "RAINCOURSEWARETIP") != null ||
                                    PPTTagUtils.GetShapeTag(pptShape, "PRODUCTVERSIONTIP") != null ||
                                    PPTTagUtils.GetShapeTag(pptShape, "PRODUCTVERSIONTIP3") != null)
                                {
                                    //忽略留白批注图形&作答提示图形
                                    continue;
                                }

                                //ProblemRemarkBoard标记的图片作为习题解析批注图存储
                                if (PPTTagUtils.GetShapeTag(pptShape, PPTTagUtils.PROBLEM_TAG) == "ProblemRemarkBoard")
                                {
                                    continue;
                                }

                                //过滤掉height为0，width为0，没有文字，没有背景填充，没有边框的图形
                                if (pptShape.Height == 0 || pptShape.Width == 0)
                                {
                                    if (pptShape.TextFrame.HasText == Microsoft.Office.Core.MsoTriState.msoFalse
                                        && pptShape.Fill.Visible == Microsoft.Office.Core.MsoTriState.msoFalse
                                        && pptShape.Line.Visible == Microsoft.Office.Core.MsoTriState.msoFalse)
                                    {
                                        continue;
                                    }
                                }

                                PPTalk.Shape shape = null;
                                List<Microsoft.Office.Interop.PowerPoint.Shape> shapeList = new List<Microsoft.Office.Interop.PowerPoint.Shape>();

                                //解析习题解析批注图形
                                if (slide.problem != null && slide.problem.HasRemark && slide.problem.ContainRemarkShape(pptShape.Id.ToString()))
                                {
                                    // Remark shapes of the problem are queued as PNG images under
                                    // the slide index. They are kept out of slide.shapes and out
                                    // of the UserState work.
                                    shape = slide.problem.GetRemarkShape(pptShape.Id.ToString()) as PPTalk.Shape;
                                    enQueue(shape, string.Format("{0}\\slide_{1}_{2}_{3:yyyyMMddHHmmss}.png", tdir, pptSlide.SlideIndex, shape.PPTShape.Id, DateTime.Now), pptSlide.SlideIndex, false);
                                    continue;
                                }

                                if (!Globals.ThisAddIn.ShapeInPage(this._pptPres, pptShape))
                                {
                                    continue;
                                }

                                if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoGroup && pptShape.GroupItems.Count <= 50)
                                {
                                    this.GetShapes(pptShape, shapeList);
                                    foreach (Microsoft.Office.Interop.PowerPoint.Shape groupItem in shapeList)
                                    {
                                        shape = new Rain.PPTalk.Shape(groupItem, clipBoradSlide, true);
                                        slide.shapes.Add(shape);

                                        // Each Rain shape is paired in a UserState with the
                                        // PowerPoint shape it came from. parseWorker uses these
                                        // pairs later, after this Invoke, to read hyperlinks and
                                        // courseware data.
                                        Rain.PPTalk.UserState uc = new Rain.PPTalk.UserState(_cards, slide, pptSlide, shape, groupItem);
                                        ucList.Add(uc);
                                    }
                                }
                                else if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoSmartArt)
                                {
                                    try
                                    {
                                        if (pptShape.GroupItems.Count > 0)
                                        {
                                            this.GetShapes(pptShape, shapeList);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                    if (shapeList.Count == 0)
                                    {
                                        shapeList.Add(pptShape);
                                    }

                                    foreach (Microsoft.Office.Interop.PowerPoint.Shape groupItem in shapeList)
                                    {
                                        shape = new Rain.PPTalk.Shape(groupItem, clipBoradSlide, true);
                                        slide.shapes.Add(shape);

                                        Rain.PPTalk.UserState uc = new Rain.PPTalk.UserState(_cards, slide, pptSlide, shape, groupItem);
                                        ucList.Add(uc);
                                    }
                                }
                                else
                                {
                                    shape = new Rain.PPTalk.Shape(pptShape, clipBoradSlide, true);
                                    slide.shapes.Add(shape);

                                    Rain.PPTalk.UserState uc = new Rain.PPTalk.UserState(_cards, slide, pptSlide, shape, pptShape);
                                    ucList.Add(uc);
                                }

                            }
                            catch
                            {
                            }
                        }

                        // The lock is taken because parseWorker enumerates this dictionary under
                        // the same lock. Each slide's list is replaced rather than extended.
                        lock (this._UserStateHash)
                        {
                            this._UserStateHash[slide] = new List<Rain.PPTalk.UserState>();
                            this._UserStateHash[slide].AddRange(ucList);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            ));

            // ==============================     遇到错误【提示】，就直接到 cardsWorker_ProgressChanged 方法哪里去触发 FAILED 事件
            if (uploadState == FAILED)
            {
                // If uploadState became FAILED while the dispatcher work ran, reporting it cancels
                // cardsWorker and parseWorker and sends failedMsg, and the worker ends here.
                cardsWorker_ProgressChanged(worker, new ProgressChangedEventArgs(uploadState, null));
                return;
            }

            if (worker.CancellationPending || Stopping)
            {
                e.Cancel = true;
                return;
            }

            try
            {
                // Covers are keyed by slide index, and key -1 holds items queued without a slide,
                // so it isn't counted. With no covers there are no visible slides: parsing is
                // reported as done with parseIndex 0, and that PARSING report also starts
                // exportWorker.
                int slidesInNeed = this._UploadCoverHash.ContainsKey(-1) ? this._UploadCoverHash.Count - 1 : this._UploadCoverHash.Count;
                if (slidesInNeed == 0)
                {
                    if (uploadState < PARSING)
                    {
                        uploadState = PARSING;
                    }
                    this.parseIndex = 0;
                    cardsWorker_ProgressChanged(worker, new ProgressChangedEventArgs(uploadState, null));
                }
                else
                {
                    // 加上PPT里隐藏的桌片数
                    slidesInNeed += this.hiddenSlides.Count;
                    // The loop must reach the highest slide index that has a cover.
                    foreach (int coverKey in this._UploadCoverHash.Keys)
                    {
                        // With covers on slides 2, 3 and 5 and two hidden slides, slidesInNeed is
                        // 3 + 2 = 5 and the largest key is 5, so keys 1 through 5 are visited.
                        // Raising the bound to the largest key keeps the last cover from being
                        // missed.
                        if (coverKey > slidesInNeed)
                        {
                            slidesInNeed = coverKey;
                        }
                    }

                    // parseWorker now fills _UploadHash from pool threads, while this loop moves
                    // finished slides into uploadQueue strictly in slide order.
                    int key = 1;
                    uploadState = PARSING;
                    this.parseWorker.RunWorkerAsync();
                    do
                    {
                        if (worker.CancellationPending || Stopping)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // Items stashed under -1 are flushed into uploadQueue ahead of any slide,
                        // and the key is then removed.
                        if (this._UploadCoverHash.ContainsKey(-1))
                        {
                            try
                            {
                                foreach (var item in this._UploadCoverHash[-1])
                                {
                                    this.enQueue(item.Item1, item.Item2, -1, true);
                                }
                                this._UploadCoverHash.Remove(-1);
                            }
                            catch
                            {
                            }
                        }

                        // Slide indexes without a cover, such as hidden slides, are skipped
                        // without waiting.
                        if (!this._UploadCoverHash.ContainsKey(key))
                        {
                            key++;
                            continue;
                        }

                        // A slide is released only after parseWorker has published its entry.
                        // parseWorker adds a key for every slide it processes, even when the
                        // upload list is empty, so each slide with a UserState entry ends the
                        // wait. The cover goes into uploadQueue first, then the shape images, all
                        // with upload=true.
                        if (this._UploadHash.ContainsKey(key))
                        {
                            if (uploadState < PARSING)
                            {
                                uploadState = PARSING;
                            }
                            // parseIndex is the processed count in progress messages: with
                            // slideCount 10, releasing slide 4 sends processed 4 of total 10. The
                            // first report in the PARSING state also starts exportWorker.
                            this.parseIndex = key;
                            if (uploadState < EXPORTING)
                            {
                                cardsWorker_ProgressChanged(worker, new ProgressChangedEventArgs(uploadState, null));
                            }

                            try
                            {
                                var ks = this._UploadCoverHash[key];
                                var ls = this._UploadHash[key];
                                foreach (var item in ks)
                                {
                                    this.enQueue(item.Item1, item.Item2, key, true);
                                }
                                foreach (var item in ls)
                                {
                                    this.enQueue(item.Item1, item.Item2, key, true);
                                }
                            }
                            catch
                            {
                            }

                            key++;
                        }
                        else
                        {
                            // The slide isn't ready yet, so the loop polls again after 50 ms. It
                            // ends past slidesInNeed, on FAILED, or when Stopping becomes true;
                            // cancellation of this worker alone is checked at the top of each
                            // pass.
                            System.Threading.Thread.Sleep(50);
                        }
                    } while (key <= slidesInNeed && (uploadState != FAILED && !Stopping));
                }
            }
            catch
            {
            }

            if (worker.CancellationPending || Stopping)
            {
                e.Cancel = true;
                return;
            }

            // Runs on the dispatcher after every slide has been released, when the shape lists and
            // problem bullets are final, and regroups the shapes of choice problems.
            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    ExtractCourseware(this._cards);
                }
                catch (Exception ex1)
                {
                    Globals.ThisAddIn.log("ExtractCourseware Error:" + ex1.ToString());
                }
            }));

            if (worker.CancellationPending || Stopping)
            {
                e.Cancel = true;
                return;
            }

            // EXPORTING tells exportWorker that no more items will arrive. Once it has passed the
            // last queued item it moves to UPLOADING, and uploadWorker then finishes the run. This
            // report also sends the last parse count.
            if (uploadState < EXPORTING)
            {
                uploadState = EXPORTING;
                cardsWorker_ProgressChanged(worker, new ProgressChangedEventArgs(uploadState, null));
            }
        }

        /// <summary>
        /// 将解析出来的带嵌入资源的对象，放入队列，以便统一安排上传
        /// </summary>
        /// <param name="shape">占有一个URL的元素对象</param>
        /// <param name="localPath">本地保存路径</param>
        /// <param name="slideIndex">所在桌片索引</param>
        /// <param name="upload">true：直接放入上传队列；false：按桌片索引暂存，待重新调度。</param>
        private void enQueue(Rain.PPTalk.IUploadable shape, string localPath, int slideIndex, bool upload = false)
        {
            // With upload=true the item goes straight into uploadQueue. exportWorker and
            // uploadWorker walk that queue by index, so items are only appended during a run. With
            // upload=false the pair is stashed under its slide index until the ordering loop in
            // cardsWorker_DoWork calls back here with upload=true.
            if (upload)
            {
                shape.LocalPath = localPath;
                shape.SlideIndex = slideIndex;
                this.uploadQueue.Add(shape);
            }
            else
            {
                if (!this._UploadCoverHash.ContainsKey(slideIndex))
                {
                    this._UploadCoverHash[slideIndex] = new List<Tuple<Rain.PPTalk.IUploadable, string>>();
                }
                this._UploadCoverHash[slideIndex].Add(new Tuple<Rain.PPTalk.IUploadable, string>(shape, localPath));
            }
        }

        /// <summary>
        /// 迭代获取组图形对象下面，除了组图形嵌套之外的，所有具体的内部图形
        /// </summary>
        /// <param name="groupShape">组图形对象</param>
        /// <param name="shapeList">最后等待解析的所有具体的内部图形</param>
        private void GetShapes(Microsoft.Office.Interop.PowerPoint.Shape groupShape, List<Microsoft.Office.Interop.PowerPoint.Shape> shapeList)
        {
            // Nested groups of at most 50 items are flattened into their leaves, and any group
            // larger than 50, at the top or nested, is added whole. For example, a group holding
            // two rectangles and a nested group of three pictures yields five shapes.
            if (groupShape.GroupItems.Count <= 50)
            {
                foreach (Microsoft.Office.Interop.PowerPoint.Shape pptShape in groupShape.GroupItems)
                {
                    if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoGroup && pptShape.GroupItems.Count <= 50)
                    {
                        GetShapes(pptShape, shapeList);
                    }
                    else
                    {
                        shapeList.Add(pptShape);
                    }
                }
            }
            else
            {
                shapeList.Add(groupShape);
            }
        }

        /// <summary>
        /// 解析PPT习题批注作答提示图片形状
        /// </summary>
        /// <param name="cards">桌片数据对象</param>
        private void ExtractCourseware(Rain.PPTalk.Cards cards)
        {
            try
            {
                foreach (Rain.PPTalk.Slide slide in cards.Slides)
                {
                    List<Rain.Problem.Bullet> itemList = null;
                    if (slide.problem != null)
                    {
                        // Only multiple choice, multi-answer and polling problems get a bullet
                        // list. Short answer and other types get no scoring, so their shapes stay
                        // on the slide.
                        switch (slide.problem.TypeTag)
                        {
                            case "ShortAnswer":
                                break;

                            case "MultipleChoice":
                            case "MultipleChoiceMA":
                            case "Polling":
                                Rain.Problem.MultipleChoice oMltChoice = slide.problem as Rain.Problem.MultipleChoice;
                                itemList = new List<Bullet>();
                                if (oMltChoice.Bullets != null && oMltChoice.Bullets.Count > 0)
                                {
                                    foreach (Rain.Problem.BulletBase bullet in oMltChoice.Bullets)
                                    {
                                        itemList.Add(bullet as Bullet);
                                    }
                                }
                                break;
                        }
                    }

                    //获取各图形的作答类型
                    Rain.Paper.ScoreManager scoreManager = null;
                    if (itemList != null)
                    {
                        // ScoreManager decides which shapes belong to which option. After Score,
                        // the bullets' Contents are cleared so the loop below can refill them from
                        // the score results.
                        scoreManager = new Rain.Paper.ScoreManager(slide.shapes, itemList);
                        scoreManager.Score();
                        //作答图形已经判断完毕，进行清除
                        foreach (Rain.Problem.Bullet item in itemList)
                        {
                            item.Contents = null;
                        }
                    }

                    List<Rain.PPTalk.Shape> problemBodys = new List<Rain.PPTalk.Shape>();

                    // The loop runs backwards because matched shapes are removed from
                    // slide.shapes. Video copies appended by CreateVideoShape land past the
                    // current index and are not visited.
                    for (int i = slide.shapes.Count - 1; i >= 0; i--)
                    {
                        Rain.PPTalk.Shape shape = slide.shapes[i];

                        //计算形状的作答元素，类型，标识符
                        if (scoreManager != null)
                        {
                            Rain.Paper.ScoreResult result = scoreManager.GetScoreResult(shape);

                            if (result != null)
                            {
                                // Option shapes move into their bullet's Contents and are tagged
                                // ProblemItem. Every other scored shape becomes a ProblemBody.
                                // Shapes with no score result stay on the slide.
                                if (result.ScoreElement == Rain.Paper.ScoreElement.ProblemItem)
                                {
                                    if (result.Bullet.Contents == null)
                                    {
                                        result.Bullet.Contents = new List<Rain.PPTalk.Shape>();
                                    }
                                    result.Bullet.Contents.Add(shape);
                                    shape.Tag = "ProblemItem";

                                    //为课件元素构造视频标签
                                    CreateVideoShape(shape, slide);

                                    //从桌片对象中移除
                                    slide.shapes.Remove(shape);
                                }
                                else
                                {
                                    shape.Tag = "ProblemBody";
                                    problemBodys.Add(shape);
                                    //为课件元素构造视频标签
                                    CreateVideoShape(shape, slide);

                                    slide.shapes.Remove(shape);
                                }
                            }
                        }
                    }

                    // Assigned only when at least one body shape was found; otherwise
                    // slide.problemBodys is left untouched.
                    if (problemBodys != null && problemBodys.Count > 0)
                    {
                        slide.problemBodys = problemBodys;
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 构造视频图形
        /// </summary>
        /// <param name="shape">shape</param>
        private void CreateVideoShape(Rain.PPTalk.Shape shape, Rain.PPTalk.Slide slide)
        {
            // Non-video shapes are ignored. For a video, a copy carrying its ID, geometry,
            // rotation, z-order and URL is appended to slide.shapes, so the slide keeps the video
            // while the original moves into the problem model.
            if (!shape.IsVideo)
            {
                return;
            }

            //构造视频图形
            Rain.PPTalk.Shape video = new Rain.PPTalk.Shape
            {
                ID = shape.ID,
                Width = shape.Width,
                Height = shape.Height,
                Left = shape.Left,
                Top = shape.Top,
                Rotation = shape.Rotation,
                ZOrderPosition = shape.ZOrderPosition,
                URL = shape.URL
            };

            slide.shapes.Add(video);
        }

        /// <summary>
        /// 解析课件交互元素
        /// </summary>
        /// <param name="shape">课件交互图形形状</param>
        /// <param name="slide">图形所在桌片对象</param>
        /// <param name="uploadList">待上传对象列表</param>
        private void ExtractCoursewareItem(Rain.PPTalk.Shape shape, Rain.PPTalk.Slide slide, ref List<Tuple<IUploadable, string>> uploadList)
        {
            try
            {
                //是否嵌入媒体元素
                string bookMediaURL = PPTTagUtils.GetRainShapeURL_Media(shape.PPTShape);

                // Shapes with a media URL tag become video shapes and skip the text and image
                // handling. MOOC, XT audio and AI resource videos also get the AICOURSEWARE type.
                if (bookMediaURL != null)
                {
                    shape.URL = bookMediaURL;
                    shape.IsVideo = true;

                    if (shape.IsMOOC || shape.IsXTAudio || shape.IsAIResVideo)
                    {
                        shape.ShapeType = Rain.Model.ShapeType.AICOURSEWARE;
                    }
                    return;
                }

                //是否嵌入Activex Control控件
                string controlURL = PPTTagUtils.GetRainShapeURL_Control(shape.PPTShape);

                // ActiveX control shapes keep their URL and take a shape ID from the shape's tag.
                // The ID is created and written back the first time, so the same control keeps the
                // same TagID across parses.
                if (controlURL != null)
                {
                    shape.URL = controlURL;
                    shape.ShapeType = Rain.Model.ShapeType.ACTIVEX_CONTROL_OBJECT;

                    ulong slideId = GetLocalShapeId(shape.PPTShape);
                    if (slideId == 0)
                    {
                        slideId = MakeLocalId();
                        SetLocalShapeId(shape.PPTShape, slideId);
                    }
                    shape.TagID = slideId.ToString();
                    return;
                }
            }
            catch
            {
            }

            try
            {
                List<TextRange> problemTextRanges = new List<TextRange>();
                Microsoft.Office.Interop.PowerPoint.Shape pptShape = shape.PPTShape;
                // Text shapes record their orientation. When the text isn't blank, they also get
                // rich paragraphs and a font size from HtmlUtils.GetParagraph.
                if (pptShape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                {
                    shape.Orientation = pptShape.TextFrame.Orientation.ToString();
                    Microsoft.Office.Interop.PowerPoint.TextRange range = pptShape.TextFrame.TextRange;
                    if (!string.IsNullOrEmpty(range.Text) && !string.IsNullOrEmpty(range.Text.Trim()))
                    {
                        float fontSize = 0;
                        var paragraphs = HtmlUtils.GetParagraph(range, shape, ref fontSize, true);
                        shape.FontSize = fontSize;
                        if (paragraphs != null && paragraphs.Count > 0)
                        {
                            shape.Paragraphs = paragraphs;
                        }
                    }
                }
            }
            catch
            {
                // If rich extraction throws, the paragraphs are dropped and the plain text is kept
                // instead.
                shape.Paragraphs = null;

                //当出现异常时，尝试使用普通文本读取
                try
                {
                    string messg = shape.PPTShape.TextFrame.TextRange.Text;
                    if (!string.IsNullOrEmpty(messg))
                    {
                        shape.Text = messg;
                    }
                }
                catch
                {
                }
            }

            // Decides whether the shape also needs an image. Shapes without paragraphs, and any
            // shape type other than text box or placeholder, are queued for a PNG, except
            // rectangles that carry text. For example, a text box with text gets no image, a
            // picture gets one, and a rectangle with a caption gets none.
            if ((shape.Paragraphs == null || shape.Paragraphs.Count == 0) ||
                (shape.PPTShape.Type != Microsoft.Office.Core.MsoShapeType.msoTextBox && shape.PPTShape.Type != Microsoft.Office.Core.MsoShapeType.msoPlaceholder))
            {
                //图形超链接处理
                if (shape.Paragraphs != null && shape.Paragraphs.Count > 0 && shape.PPTShape.Type == Microsoft.Office.Core.MsoShapeType.msoAutoShape && shape.PPTShape.AutoShapeType == Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle)
                {
                    return;
                }

                Upload(shape, string.Format("{0}\\slide_{1}_{2}_{3:yyyyMMddHHmmss}.png", tdir, slide.GetPPTSlide().SlideIndex, shape.ID, DateTime.Now), slide.GetPPTSlide().SlideIndex, ref uploadList);
            }
        }

        /// <summary>
        /// Only records the shape and its target path in the caller's list. parseWorker later
        /// publishes that list in _UploadHash under the slide's index.
        /// </summary>
        private void Upload(Rain.PPTalk.IUploadable shape, string localPath, int slideIndex, ref List<Tuple<IUploadable, string>> uploadList)
        {
            uploadList.Add(new Tuple<IUploadable, string>(shape, localPath));
        }

        /// <summary>
        /// 资源导出的后台线程处理函数
        /// </summary>
        /// <param name="sender">线程组件</param>
        /// <param name="e">线程参数</param>
        private void exportWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs while uploadState is at most EXPORTING and advances exportIndex through
            // uploadQueue, clearing each item's LocalPath. uploadWorker handles only items below
            // exportIndex, so this index is the hand-off point between the two workers.
            BackgroundWorker worker = sender as BackgroundWorker;

            while (uploadState <= EXPORTING)
            {
                if (worker.CancellationPending || Stopping)
                {
                    e.Cancel = true;
                    return;
                }

                // An empty queue at this point switches straight to UPLOADING and starts
                // uploadWorker, which also ends this loop.
                if (uploadQueue.Count == 0)
                {
                    uploadState = UPLOADING;
                    uploadWorker.RunWorkerAsync();
                }
                else if (exportIndex < uploadQueue.Count)
                {
                    IUploadable shape = uploadQueue[exportIndex];

                    if (worker.CancellationPending || Stopping)
                    {
                        e.Cancel = true;
                        return;
                    }

                    shape.LocalPath = null;

                    exportIndex++;

                    // uploadWorker is started once, when the first item is released.
                    if (exportIndex == 1)
                    {
                        uploadWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    // When the worker has caught up with the queue and cardsWorker is still
                    // parsing, it waits 100 ms (the value of ENDED) for more items. Once EXPORTING
                    // is set no more items come, so the state moves to UPLOADING, which ends this
                    // loop.
                    if (uploadState <= PARSING)
                    {
                        Thread.Sleep(ENDED);
                    }
                    else
                    {
                        uploadState = UPLOADING;
                        exportWorker_ProgressChanged(worker, new ProgressChangedEventArgs(uploadState, null));
                    }
                }
            }
        }

        /// <summary>
        /// 汇报资源导出的进度
        /// </summary>
        /// <param name="sender">线程组件</param>
        /// <param name="e">线程参数</param>
        private void exportWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            if (worker.CancellationPending || Stopping)
            {
                return;
            }

            // Called directly on the export thread. UPLOADING is reported as it is. FAILED cancels
            // this worker and uploadWorker on the dispatcher and sets cancelAll, which stops
            // further reports from uploadWorker_ProgressChanged.
            switch (e.ProgressPercentage)
            {
                case UPLOADING:
                    this.ReportProgress(UPLOADING, null, -1, -1);
                    break;

                case FAILED:
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            worker.CancelAsync();
                            this.uploadWorker.CancelAsync();
                        }
                        catch
                        {
                        }
                    }));
                    this.cancelAll = true;
                    this.ReportProgress(FAILED, string.IsNullOrWhiteSpace(this.failedMsg) ? null : this.failedMsg, -1, -1);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 汇报目前解析导出/上传资源任务的进度
        /// </summary>
        /// <param name="sender">线程组件</param>
        /// <param name="e">线程参数</param>
        private void cardsWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            if (worker.CancellationPending || Stopping)
            {
                return;
            }

            // Called directly from cardsWorker and parseWorker, not through BackgroundWorker
            // events, so it runs on whichever thread reports.
            switch (e.ProgressPercentage)
            {
                case PREPARING:
                    this.ReportProgress(PREPARING, null, -1, -1);
                    break;

                case PARSING:
                    // The first PARSING report starts exportWorker, and later reports find it
                    // busy. The start is made on the dispatcher.
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            if (this.exportWorker != null && !this.exportWorker.IsBusy)
                            {
                                this.exportWorker.RunWorkerAsync();
                            }
                        }
                        catch
                        {
                        }
                    })
                    );

                    // parseIndex is capped at slideCount so that processed never exceeds total.
                    // For example, parseIndex 12 with 10 slides reports 10 of 10.
                    if (this.parseIndex >= 0 && this.slideCount > 0)
                    {
                        if (this.parseIndex > this.slideCount)
                        {
                            this.parseIndex = this.slideCount;
                        }
                        this.ReportProgress(PARSING, null, this.parseIndex, this.slideCount);
                    }
                    else
                    {
                        this.ReportProgress(PARSING, null, -1, -1);
                    }
                    break;

                case EXPORTING:
                    // EXPORTING is sent as a last PARSING message with the slide count, not as a
                    // state of its own. With parseIndex 0, nothing is sent.
                    if (this.parseIndex > 0 && this.slideCount > 0)
                    {
                        if (this.parseIndex > this.slideCount)
                        {
                            this.parseIndex = this.slideCount;
                        }
                        this.ReportProgress(PARSING, null, this.parseIndex, this.slideCount);
                    }
                    break;

                case FAILED:
                    //==============================  对象执行失败的一个【开关】
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            // Cancels only cardsWorker and parseWorker; exportWorker and
                            // uploadWorker aren't cancelled here.
                            this.cardsWorker.CancelAsync();
                            this.parseWorker.CancelAsync();
                        }
                        catch
                        {
                        }
                    }));
                    this.ReportProgress(FAILED, string.IsNullOrWhiteSpace(this.failedMsg) ? null : this.failedMsg, -1, -1);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 解析逻辑，遍历所有的课件元素将其与远程托管资源进行关联
        /// </summary>
        /// <param name="sender">线程组件</param>
        /// <param name="e">线程参数</param>
        private void parseWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // These limits apply to the process-wide thread pool, which runs the per-slide items
            // queued below.
            ThreadPool.SetMinThreads(1, 1);
            ThreadPool.SetMaxThreads(15, 15);
            try
            {
                // The lock is held while items are queued, so cardsWorker can't replace the lists
                // meanwhile. Each queued item captures its own slide and list, which remain usable
                // after the dictionary is cleared.
                lock (this._UserStateHash)
                {
                    foreach (var slideStateListPair in this._UserStateHash)
                    {
                        // A failure or stop found here clears the remaining slide lists, but items
                        // already queued still run.
                        if (uploadState == FAILED)
                        {
                            this._UserStateHash.Clear();
                            cardsWorker_ProgressChanged(worker, new ProgressChangedEventArgs(uploadState, null));
                            return;
                        }

                        if (worker.CancellationPending || Stopping)
                        {
                            this._UserStateHash.Clear();
                            e.Cancel = true;
                            return;
                        }

                        Rain.PPTalk.Slide slide = slideStateListPair.Key;
                        List<Rain.PPTalk.UserState> ucList = slideStateListPair.Value;

                        // For each slide, every shape pair is processed in its own Invoke because
                        // GetHyperlink and ExtractCoursewareItem read PowerPoint. The pool thread
                        // only collects the results.
                        ThreadPool.QueueUserWorkItem(new WaitCallback((o) =>
                        {
                            List<Rain.PPTalk.Hyperlink> hyperLinks = new List<Rain.PPTalk.Hyperlink>();
                            List<Tuple<IUploadable, string>> uploadList = new List<Tuple<IUploadable, string>>();

                            foreach (Rain.PPTalk.UserState uc in ucList)
                            {
                                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                                {
                                    this.GetHyperlink(uc.Cards, uc.PPTSlide, uc.Shape, uc.PPTShape, ref hyperLinks);
                                    this.ExtractCoursewareItem(uc.Shape, uc.Slide, ref uploadList);
                                }));
                            }
                            int key = 0;
                            // The key is the slide's current PowerPoint index, read on the
                            // dispatcher. It matches the cover key from Step 2 as long as the deck
                            // isn't reordered in between.
                            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                            {
                                key = slide.GetPPTSlide().SlideIndex;
                            }));

                            // Locked because several pool items may publish at once. The entry is
                            // created even for an empty list, and cardsWorker_DoWork waits for
                            // exactly this key before releasing the slide.
                            lock (this._UploadHash)
                            {
                                if (!this._UploadHash.ContainsKey(key))
                                {
                                    this._UploadHash[key] = new List<Tuple<IUploadable, string>>();
                                }
                                this._UploadHash[key].AddRange(uploadList);
                            }

                            if (hyperLinks.Count > 0)
                            {
                                slide.hyperLinks = hyperLinks;
                            }
                        }
                        )
                        );
                    }
                    this._UserStateHash.Clear();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 从形状取超级链接
        /// </summary>
        /// <param name="cards">cards</param>
        /// <param name="pptSlide">形状所在的PPT桌片</param>
        /// <param name="shape">形状（桌片框架）</param>
        /// <param name="pptShape">形状</param>
        /// <param name="hyperlinks">超链接</param>
        private void GetHyperlink(Rain.PPTalk.Cards cards, Microsoft.Office.Interop.PowerPoint.Slide pptSlide, Rain.PPTalk.Shape shape, Microsoft.Office.Interop.PowerPoint.Shape pptShape, ref List<Rain.PPTalk.Hyperlink> hyperlinks)
        {
            try
            {
                // Groups of at most 50 items recurse into each item with the same Rain shape, so
                // links inside groups are collected too. Other shapes read their click action, and
                // a shape-level link gets one bound equal to the shape's position and size.
                if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoGroup && pptShape.GroupItems.Count <= 50)
                {
                    foreach (Microsoft.Office.Interop.PowerPoint.Shape groupItem in pptShape.GroupItems)
                    {
                        GetHyperlink(cards, pptSlide, shape, groupItem, ref hyperlinks);
                    }
                }
                else
                {
                    Microsoft.Office.Interop.PowerPoint.Hyperlink hyperlink = pptShape.ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink;

                    // null means the click action has neither an http address nor a three-part
                    // slide sub-address.
                    Rain.PPTalk.Hyperlink result = GetHyperlink(cards, pptSlide, hyperlink);

                    if (result != null)
                    {
                        Rain.PPTalk.Bound bound = new Rain.PPTalk.Bound() { Width = pptShape.Width, Height = pptShape.Height, Left = pptShape.Left, Top = pptShape.Top };

                        result.Bounds = new List<Rain.PPTalk.Bound>() { bound };

                        hyperlinks.Add(result);
                    }
                }

                // Text links are collected per run of characters, so a paragraph can hold several
                // links, each with its own text and bounds.
                List<Rain.PPTalk.Hyperlink> textHyperlinks = new List<Rain.PPTalk.Hyperlink>();

                // 超级链接存在，取出文字核对
                if (pptShape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                {
                    Microsoft.Office.Interop.PowerPoint.TextRange range = pptShape.TextFrame.TextRange;

                    int begin = 1;
                    int end = 0;
                    int start = -1;
                    int stop = -1;
                    int lc = 1;

                    // Counts the lines: Lines(1, lc) covers the first lc lines, so lc grows until
                    // those lines cover the whole text. For 18 characters on lines of 10 and 8, lc
                    // ends at 2.
                    for (; range.Lines(1, lc).Length != range.Length; lc++) ;

                    List<Microsoft.Office.Interop.PowerPoint.TextRange> textRanges = new List<Microsoft.Office.Interop.PowerPoint.TextRange>();

                    // Reads each character's click hyperlink and groups runs of equal links, as
                    // judged by Hyperlink.Equals. The extra pass at Length + 1 forces the last run
                    // to close. begin is the first character of the current run.
                    for (int i = 1; i <= pptShape.TextFrame.TextRange.Length + 1; i++)
                    {
                        Rain.PPTalk.Hyperlink hp = GetHyperlink(cards, pptSlide, range.Characters(i, 1).ActionSettings[Microsoft.Office.Interop.PowerPoint.PpMouseActivation.ppMouseClick].Hyperlink);

                        if (textHyperlinks.Count == 0 && hp != null)
                        {
                            textHyperlinks.Add(hp);
                            begin = i;
                        }
                        else if (textHyperlinks.Count > 0)
                        {
                            // A run closes when the link changes, including to none, or at the
                            // extra pass. Only runs whose TextToDisplay is still empty get their
                            // text and bounds measured.
                            if (!textHyperlinks[textHyperlinks.Count - 1].Equals(hp) || i == pptShape.TextFrame.TextRange.Length + 1)
                            {
                                if (string.IsNullOrEmpty(textHyperlinks[textHyperlinks.Count - 1].TextToDisplay))
                                {
                                    end = i;
                                    // 查找超级链接的所有文字的范围
                                    for (int z = 1; z <= lc; z++)
                                    {
                                        Microsoft.Office.Interop.PowerPoint.TextRange line = range.Lines(1, z);

                                        if (line.Length >= begin && start == -1)
                                        {
                                            start = z;
                                        }

                                        if (line.Length >= end - 1 && stop == -1)
                                        {
                                            stop = z;
                                        }

                                        if (start != -1 && stop != -1)
                                        {
                                            break;
                                        }
                                    }

                                    // Characters(begin, end - begin) is the whole run; in the
                                    // example, characters 8 through 12.
                                    textHyperlinks[textHyperlinks.Count - 1].TextToDisplay = range.Characters(begin, end - begin).Text;

                                    List<Rain.PPTalk.Bound> bounds = new List<Rain.PPTalk.Bound>();
                                    // A run on one line gets one bound, and a run over several
                                    // lines gets one bound per line piece. A piece's position
                                    // inside its line is begin minus the length of the lines
                                    // before it.
                                    if (start == stop)
                                    {
                                        Microsoft.Office.Interop.PowerPoint.TextRange oneLine = range.Lines(start, 1).Characters(begin - range.Lines(1, start - 1).Length, end - begin);
                                        Rain.PPTalk.Bound themBound = new Rain.PPTalk.Bound() { Width = oneLine.BoundWidth, Height = oneLine.BoundHeight, Left = oneLine.BoundLeft, Top = oneLine.BoundTop };
                                        bounds.Add(themBound);
                                        textRanges.Add(oneLine);
                                    }
                                    else
                                    {
                                        for (int z = start; z <= stop; z++)
                                        {
                                            Microsoft.Office.Interop.PowerPoint.TextRange line = null;
                                            if (z == start)
                                            {
                                                line = range.Lines(z, 1).Characters(begin - range.Lines(1, z - 1).Length, range.Lines(1, z).Length - begin + 1);
                                            }
                                            else if (z == stop)
                                            {
                                                line = range.Lines(z, 1).Characters(1, end - range.Lines(1, z - 1).Length - 1);
                                            }
                                            else
                                            {
                                                line = range.Lines(z, 1);
                                            }

                                            Rain.PPTalk.Bound themBound = new Rain.PPTalk.Bound() { Width = line.BoundWidth, Height = line.BoundHeight, Left = line.BoundLeft, Top = line.BoundTop };
                                            bounds.Add(themBound);
                                            textRanges.Add(line);
                                        }
                                    }
                                    if (bounds.Count > 0)
                                    {
                                        textHyperlinks[textHyperlinks.Count - 1].Bounds = bounds;
                                    }
                                    // Reset so that the next run searches its lines anew.
                                    start = stop = -1;
                                }
                            }
                        }

                        // A different non-null link opens a new run at this character; a null one
                        // just ends the current run.
                        if (hp != null && !textHyperlinks[textHyperlinks.Count - 1].Equals(hp))
                        {
                            textHyperlinks.Add(hp);
                            begin = i;
                        }
                    }
                    // Stores the measured pieces of every text link on this shape, replacing any
                    // earlier value.
                    shape.TextRanges = textRanges;

                    if (textHyperlinks.Count > 0)
                    {
                        hyperlinks.AddRange(textHyperlinks);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 解析超级链接
        /// </summary>        
        /// <param name="hyperlink">超级链接</param>
        /// <returns>课件超级链接</returns>
        private Rain.PPTalk.Hyperlink GetHyperlink(Rain.PPTalk.Cards cards, Microsoft.Office.Interop.PowerPoint.Slide pptSlide, Microsoft.Office.Interop.PowerPoint.Hyperlink hyperlink)
        {
            Rain.PPTalk.Hyperlink result = new Rain.PPTalk.Hyperlink();

            string address = hyperlink.Address;
            string subAddress = hyperlink.SubAddress;

            bool flag = false;

            // An address is kept, trimmed, when it starts with http in any case; https addresses
            // pass the same test. Other addresses, such as file paths, are ignored.
            if (!string.IsNullOrEmpty(address))
            {
                if (address.ToLower().StartsWith("http") || address.ToLower().StartsWith("https"))
                {
                    result.Address = address.Trim();
                    flag = true;
                }
            }

            if (!string.IsNullOrEmpty(subAddress))
            {
                // A sub-address of exactly three comma-separated parts is treated as a slide jump:
                // ID, index and a description. For example, "260,4,Intro" gives SlideId 260 and
                // SlideIndex 4. A non-numeric ID or index throws, and the caller's catch absorbs
                // it.
                string[] subAddresses = subAddress.Trim().Split(',');

                if (subAddresses.Length == 3)
                {
                    int slideID = Convert.ToInt32(subAddresses[0]);
                    int slideIndex = Convert.ToInt32(subAddresses[1]);

                    // An ID or index of -1 marks a relative jump. The third part, lowercased,
                    // names the target and is kept in SlideDes. On slide 4 of 6, next gives slide
                    // 5 and prev gives slide 3. prev on slide 1, or next on the last slide, leaves
                    // the target unset but still returns the link.
                    if (slideID != -1 && slideIndex != -1)
                    {
                        result.SlideId = slideID;
                        result.SlideIndex = slideIndex;
                    }
                    else
                    {
                        Microsoft.Office.Interop.PowerPoint.Slide slide = null;

                        int len = this._pptPres.Slides.Count;

                        string dd = subAddresses[2].ToLower();
                        switch (dd)
                        {
                            case "first":
                                if (len < 1) break;
                                slide = this._pptPres.Slides[1];
                                break;

                            case "last":
                                if (len < 1) break;
                                slide = this._pptPres.Slides[len];
                                break;

                            case "prev":
                                if (pptSlide.SlideIndex <= 1) break;
                                slide = this._pptPres.Slides[pptSlide.SlideIndex - 1];
                                break;

                            case "next":
                                if (pptSlide.SlideIndex < len)
                                {
                                    slide = this._pptPres.Slides[pptSlide.SlideIndex + 1];
                                }
                                break;

                            default:
                                break;
                        }

                        if (slide != null)
                        {
                            result.SlideId = slide.SlideID;
                            result.SlideIndex = slide.SlideIndex;
                        }

                        result.SlideDes = dd;
                    }

                    flag = true;
                }
            }

            // null only when neither an http address nor a three-part sub-address was found.
            if (!flag)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// 处理上传队列的线程处理函数
        /// </summary>
        /// <param name="sender">线程组件</param>
        /// <param name="e">线程参数</param>
        private void uploadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // Runs while uploadState is at most UPLOADING, handling items below exportIndex in
            // queue order. After the queue drains, it finishes the run by posting the cards.
            while (uploadState <= UPLOADING)
            {
                if (worker.CancellationPending || Stopping)
                {
                    e.Cancel = true;
                    return;
                }

                if (uploadIndex < exportIndex && uploadIndex < uploadQueue.Count)
                {
                    IUploadable shape = uploadQueue[uploadIndex];

                    //清理URL
                    if (shape.LocalPath != null)
                    {
                        shape.URL = "";
                    }
                    // Slide entries in the queue are the covers, and cardsWorker queues each cover
                    // before that slide's images.
                    if (shape is Rain.PPTalk.Slide)
                    {
                        var bkg = (shape as Rain.PPTalk.Slide).Background;
                        if (bkg != null && string.IsNullOrEmpty(bkg.URL) && !string.IsNullOrEmpty(bkg.LocalPath))
                        {
                            bkg.URL = "";
                        }

                        //桌片DataCompleted = true表示该桌片所有对象的URL或LocalPath均已经处理整理完成。
                        (shape as Rain.PPTalk.Slide).DataCompleted = true;
                    }
                    uploadIndex++;

                    // delta counts the leading entries of hiddenSlides that are not greater than
                    // the item's slide index, turning a deck index into a position among visible
                    // slides. With hidden slides [2, 5], an item on slide 4 gives delta 1 and
                    // reports 3. The count is right when the list is ascending, as Step 1 builds
                    // it.
                    int delta = 0;
                    for (; delta < hiddenSlides.Count; delta++)
                    {
                        if (shape.SlideIndex < hiddenSlides[delta])
                        {
                            break;
                        }
                    }


                    // The state here is UPLOADING, for which the progress switch has no case, so
                    // these per-item calls send nothing.
                    uploadWorker_ProgressChanged(worker, new ProgressChangedEventArgs(uploadState, shape.SlideIndex - delta));
                }
                else if (uploadState <= EXPORTING)
                {
                    // Nothing has been released yet, so the worker waits 100 ms while the export
                    // side may still add items.
                    Thread.Sleep(ENDED);
                }
                else
                {
                    if (worker.CancellationPending || Stopping)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // Past EXPORTING with every item handled: the temporary directory is removed
                    // and POSTING is reported before the cards are sent.
                    Utils.DeleteDirectory(tdir);

                    uploadState = POSTING;
                    uploadWorker_ProgressChanged(worker, new ProgressChangedEventArgs(uploadState, null));

                    if (worker.CancellationPending || Stopping)
                    {
                        e.Cancel = true;
                        return;
                    }

                    //清空全局变量占用的内存空间
                    _cards.Fonts = null;
                    // Font data is cleared on the cards and in the add-in's shared caches before
                    // serialising.
                    Globals.ThisAddIn.FontUrlHash.Clear();
                    Globals.ThisAddIn.FontStrHash.Clear();
                    Utils.FontList.Clear();
                    Utils.GenFontList.Clear();

                    _cards.DataCompleted = true;

                    // UploadCards sets ENDED on success or FAILED when serialisation gives
                    // nothing. The report after it sends that state, and either value ends this
                    // loop.
                    UploadCards();

                    uploadWorker_ProgressChanged(worker, new ProgressChangedEventArgs(uploadState, null));
                }
            }
        }

        /// <summary>
        /// 上传课程数据给服务器WebSocket
        /// </summary>
        private void UploadCards()
        {
            string cardsJson;
            try
            {
                cardsJson = null;
                // The whole cards model is serialised on the dispatcher. A serialisation failure
                // leaves cardsJson null, which becomes FAILED. On success, one aiassistantrunparse
                // message carries the JSON together with the presentation tag ID.
                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        cardsJson = JsonConvert.SerializeObject(this._cards, Formatting.None);
                    }
                    catch
                    {
                    }
                }));

                if (!string.IsNullOrEmpty(cardsJson))
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new { msgType = "aiassistantrunparse", progressState = "create", presJson = cardsJson, presID = this._cards.TagID});
                    uploadState = ENDED;
                }
                else
                {
                    uploadState = FAILED;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 汇报上传资源处理的进度
        /// </summary>
        /// <param name="sender">后台线程组件</param>
        /// <param name="e">线程参数</param>
        private void uploadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // cancelAll, set by the FAILED branch of exportWorker_ProgressChanged, stops every
            // report from here.
            if (this.cancelAll)
            {
                return;
            }

            if (worker.CancellationPending || Stopping)
            {
                return;
            }

            switch (e.ProgressPercentage)
            {
                // PREPARING and PARSING both report parse progress, with parseIndex capped at
                // slideCount.
                case PREPARING:
                case PARSING:
                    if (this.parseIndex > this.slideCount)
                    {
                        this.parseIndex = this.slideCount;
                    }
                    this.ReportProgress(PARSING, null, this.parseIndex, this.slideCount);
                    break;
                case POSTING:
                    this.ReportProgress(POSTING, null, -1, -1);
                    break;
                case FAILED:
                    //==============================  对象执行失败的一个【开关】
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            worker.CancelAsync();
                        }
                        catch
                        {
                        }
                    }));
                    this.ReportProgress(FAILED, string.IsNullOrWhiteSpace(failedMsg) ? null : failedMsg, -1, -1);
                    break;
                // PUSHED is reported, and then the state is replaced by ENDED.
                case PUSHED:
                    this.ReportProgress(PUSHED);
                    uploadState = ENDED;
                    break;
                case ENDED:
                    this.ReportProgress(ENDED);
                    break;
                // These states send nothing from here.
                case EXPORTING:
                case UNAUTHORIZED:
                case QR_CODING:
                default:
                    break;
            }
        }

        #endregion

        #region 解析和上传操作完成

        /// <summary>
        /// The completion handlers do nothing. Each worker's outcome is reported from its DoWork
        /// through the progress methods.
        /// </summary>
        private void cardsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private void parseWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// 资源导出完成事件的后台处理方法
        /// </summary>
        /// <param name="sender">线程组件</param>
        /// <param name="e">线程参数</param>
        private void exportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// 上传完成事件的后台处理方法
        /// </summary>
        /// <param name="sender">线程组件</param>
        /// <param name="e">线程参数</param>
        private void uploadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// 初始化并启动解析后台任务
        /// </summary>
        private void StartCardsWorker()
        {
            try
            {
                // Resets state through InitWorkerData and starts the parse. RunWorkerAsync throws
                // when the worker is busy, and that exception is swallowed here.
                InitWorkerData();
                cardsWorker.RunWorkerAsync();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 启动资源导出的后台任务
        /// </summary>
        private void StartExportWorker()
        {
            try
            {
                // The IsBusy check avoids that exception for the export worker.
                if (exportWorker != null && !exportWorker.IsBusy)
                {
                    exportWorker.RunWorkerAsync();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 取消解析的后台任务
        /// </summary>
        private void CancelParseWorkers()
        {
            try
            {
                // Only requests cancellation: the two workers stop at their next
                // CancellationPending check, while exportWorker and uploadWorker are not
                // signalled.
                this.cardsWorker.CancelAsync();
                this.parseWorker.CancelAsync();
            }
            catch
            {
            }
        }
    }
}
