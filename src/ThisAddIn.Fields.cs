using System;
using System.Collections.Generic;
using System.Threading;
using Rain.Debug;
using Rain.Messager;

namespace Rain
{
    public sealed partial class ThisAddIn
    {
        // The host objects the VSTO start-up hands in (Initialize, InitializeControls).
        internal Microsoft.Office.Interop.PowerPoint.Application Application;

        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;

        // The WebSocket channel to the companion program.
        public RainMessager RainMessager;

        private RainUser _user;

        private Lesson.RainLesson _lesson;

        // The lesson presentation being shown; DoBeginSlideShow fills it as an out argument.
        public Lesson.Presentation ActivePres;

        // The slide-show window helper of the active lesson (created by the ActiveLesson setter).
        private NTWinInfo _msgNetForm;

        // The same helper, as the slide-show code reads it.
        internal NTWinInfo SlideShowWnd => _msgNetForm;

        // Overlays on the slide-show view area: the lesson message, the network message and the
        // loading mask.
        internal MessageWindow msgWin;

        internal MessageNetWindow msgForm;

        internal LoadingMask loadingMask;

        internal MessageRainFormSmall RainMsgFormSmall;

        internal Login.QRLoginForm LoginDialog;

        internal BluetoothLoginForm BluetoothLoginDialog;

        private Login.UserInfoForm userInfoDialog;

        private DebugWin debugWin;

        private LogForm logForm;

        internal HelpForm HelpDialog;

        internal Video.WebVideoForm WebVideoDialog;

        internal Microsoft.Office.Interop.PowerPoint.Presentation HelpPres;

        // Slide navigation reports (Timer_Tick), the delayed lesson start, the slide-show window
        // placement and the periodic lesson upload; all created stopped.
        internal System.Threading.Timer timer;

        internal System.Threading.Timer timerSum;

        internal System.Threading.Timer DelayStartingLessonTimer;

        internal System.Threading.Timer SetSlideShowWndParentTimer;

        internal System.Threading.Timer SetSlideShowWndSizeTimer;

        internal System.Threading.Timer UploadTimer;

        private System.Threading.Timer _logsTimer;

        private System.Windows.Forms.Timer _slideShowDoneTimer;

        private Thread _thread_AdjustSlideSettings;

        private Thread _kwaiUpdateThread;

        private Mutex _kwaiUpdateMutex;

        private const string KwaiUpdateEventName = "RainClassroomLiveUpdateEvent";

        private const string KwaiUpdateMemName = "RainClassroomLiveUpdateMem";

        private const string KwaiUpdateMutexName = "RainClassroomLiveUpdateMutex";

        // Groups with more items than this are read as one shape.
        private const int GroupItemsLimit = 50;

        public bool IsSlideShow;

        // A slide show the add-in started itself; it jumps to gotoIndex once.
        internal bool isRainSlideShow;

        // A modal form of the add-in is open.
        public bool HasForm;

        // Guards against the selection events the add-in's own edits raise.
        public bool ChangingSelection;

        public bool SkipProcessingSelection;

        internal int SkipSelectionChangeCount;

        // Requests that wait for the companion program to be ready.
        public bool ShowLoginRequired;

        public bool ShowSettingsRequired;

        public bool ShowAboutUsRequired;

        internal bool LoginByShowLogin;

        public bool BluetoothLogin;

        public bool BluetoothConnected;

        public bool SharedVersion;

        // Slide data are sent with their animated shapes (Animate) and the masters, layouts and
        // fonts are parsed after the covers (Animate0).
        public bool Animate;

        public bool Animate0;

        internal bool NeedOpenHelpAfterNextPres;

        private bool _isStartingRC;

        private bool _needStartLesson;

        private bool _logging;

        private bool _rainUpdating;

        private bool _currentSlideHasVideoOrAnimation;

        internal int gotoIndex;

        public int CurrentSlideIndex;

        private int _slideSequences;

        // The slide-show window and its view area, in 96-DPI units; a* margins are per side.
        public int wWidth;

        public int wHeight;

        public int wLeft;

        public int wTop;

        public int wRight;

        public int wBottom;

        public double aWidth;

        public double aHeight;

        public double aLeft;

        public double aTop;

        public double aRight;

        public double aBottom;

        // Position and size the companion program asks for its window, with optional offsets.
        internal int? ExeHWndL;

        internal int? ExeHWndT;

        internal int? ExeHWndW;

        internal int? ExeHWndH;

        internal int? ExeHWndOX;

        internal int? ExeHWndOY;

        private ApplicationVersion _appVersion;

        private string _pptVersion;

        private string _wpsVersion;

        private string _lastErrorMsgForUpload;

        // Branding code read from the install folder's "custom" file (LoadCustomFile).
        private string code;

        // Rain coursewares an upload was refused for; the purchase prompt offers them.
        public List<RainCourseInfo> DeniedRainCoursewares;
    }
}
