using System;
using System.Threading;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Conf;

namespace Rain
{
    public sealed partial class ThisAddIn
    {
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            System.Windows.Forms.Application.ThreadException += Application_ThreadException;
            Dispatcher.UnhandledException += Dispatcher_UnhandledException;
            ResourcesManager.OnReadLanguageConfig += ResourcesManager_OnReadLanguageConfig;
            ResourcesManager.OnWriteLanguageConfig += ResourcesManager_OnWriteLanguageConfig;
            ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

            Application.SlideShowBegin += DoBeginSlideShow;
            Application.SlideShowNextSlide += DoNextSlideSlideShow;
            Application.SlideShowNextClick += DoNextClick;
            Application.SlideShowEnd += DoEndSlideShow;
            Application.WindowSelectionChange += DoWindowSelectionChange;
            Application.SlideSelectionChanged += DoSlideSelectionChanged;
            Application.NewPresentation += DoNewPresentation;
            Application.AfterNewPresentation += DoAfterNewPresentation;
            Application.AfterPresentationOpen += DoNewOrOpenPresentation;
            Application.WindowActivate += DoWindowActivate;
            Application.PresentationBeforeClose += DoPresentationBeforeClose;
            Application.PresentationClose += DoPresentationClose;
            Application.AfterShapeSizeChange += DoAfterShapeSizeChange;

            // The user signs in later (ShowLoginThroughCompanion); the messager connects when the
            // login asks for it.
            _user = new RainUser();
            RainMessager = new Messager.RainMessager();
            RainMessager.Connected += RainMessager_Connected;
            RainMessager.MessageReceived += RainMessager_MessageReceived;

            timer = new Timer(Timer_Tick, null, Timeout.Infinite, Timeout.Infinite);
            timerSum = new Timer(Timer_Tick, null, Timeout.Infinite, Timeout.Infinite);
            DelayStartingLessonTimer = new Timer(DelayStartingLessonTimer_Tick, null, Timeout.Infinite, Timeout.Infinite);
            SetSlideShowWndParentTimer = new Timer(SetSlideShowWndParentTimer_Tick, null, Timeout.Infinite, Timeout.Infinite);
            SetSlideShowWndSizeTimer = new Timer(SetSlideShowWndSizeTimer_Tick, null, Timeout.Infinite, Timeout.Infinite);

            GetUserConfig();
            ReadUserSettings_ConfigIndex();
            ReadUserSettings_SharedDesktop();
            ReadUserSettings_ShowDanmuAnim();
            ReadUserSettings_SlideNavInterval();
            ReadUserSettings_SlideWidth4Export();
            LoadCustomFile();
            CustomLogo();
            LogOSInfo();
            if (Config.IS_DEBUG)
            {
                initDebug();
            }
            RegisterWndHook_Mouse();

            // Decks that were open before the add-in loaded get their panes too.
            foreach (Presentation pres in Application.Presentations)
            {
                DoNewOrOpenPresentation(pres);
            }
            CreateOverlayWindows();
        }

        // The WPF overlays on the slide-show view area.
        private void CreateOverlayWindows()
        {
            msgWin = new MessageWindow();
            msgWin.Clicked += MsgWinClick;
            msgForm = new MessageNetWindow();
            msgForm.Clicked += MsgNetWinClick;
            loadingMask = new LoadingMask();
            loadingMask.OnClose += LoadingMask_OnClose;
        }
    }
}
