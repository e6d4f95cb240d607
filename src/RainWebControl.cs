/*
 * Hosts a web page inside a WinForms user control using either the IE-based RainWebBrowser or the
 * WebView2-based RainWebView, chosen once in the constructor. A loading panel covers the control
 * until the first non-blank page finishes loading. Both engines' navigation events are routed into
 * this control's own Navigating and Navigated events, so subscribers can cancel or observe
 * navigation without knowing which engine runs. ApplyResources sets localized texts and appends an
 * application identifier to the engine's user agent. Page loading, script injection, refresh and
 * HTML reads each go to whichever engine exists, with RainBrowser checked first.
 */
using Rain.Definations;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Rain.Conf;
using RainData;
using RainForms;
using RainUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Rain
{
    public partial class RainWebControl : UserControl
    {
        /// <summary>
        /// Pages at this address are ignored when deciding whether the first real page has loaded;
        /// ApplyResources also navigates here before reading the user agent.
        /// </summary>
        public const String BLANK_PAGE = "about:blank";

        public String HomePage { get; set; }

        public String LoadingMessage
        {
            get { return this.loadingLabel.Text; }
            // Setting the text also recenters the label, since its width and position depend on
            // the control size.
            set
            {
                this.loadingLabel.Text = value;
                this.adjustLoadingLabel();
            }
        }

        #region Events

        public delegate void WebNavigatingEventHandler(object sender, WebNavigatingEventArgs e);
        /// <summary>
        /// Raised before each navigation in either engine; a handler that sets Cancel to true stops
        /// that navigation.
        /// </summary>
        public event WebNavigatingEventHandler Navigating;
        public class WebNavigatingEventArgs : CancelEventArgs
        {
            public Uri Url { get; private set; }

            public WebNavigatingEventArgs(Uri url)
            {
                this.Url = url;
            }
        }

        public delegate void WebNavigatedEventHandler(object sender, WebNavigatedEventArgs e);
        /// <summary>
        /// Raised after IE completes any document, including the blank page, but only after
        /// successful WebView2 navigations.
        /// </summary>
        public event WebNavigatedEventHandler Navigated;
        public class WebNavigatedEventArgs : EventArgs
        {
            public Uri Url { get; private set; }

            public WebNavigatedEventArgs(Uri url)
            {
                this.Url = url;
            }
        }

        /// <summary>
        /// cancel is written only when there are subscribers, so with no handlers the caller's
        /// value is kept. Cancel starts at false for each raise, and with several handlers the last
        /// value left by them wins.
        /// </summary>
        private void OnNavigating(Uri uri, ref Boolean cancel)
        {
            if (this.Navigating != null)
            {
                WebNavigatingEventArgs ea = new WebNavigatingEventArgs(uri);
                ea.Cancel = false;
                this.Navigating(this, ea);
                cancel = ea.Cancel;
            }
        }

        private void OnNavigated(Uri uri)
        {
            if (this.Navigated != null)
            {
                WebNavigatedEventArgs ea = new WebNavigatedEventArgs(uri);
                this.Navigated(this, ea);
            }
        }

        #endregion //Events

        #region Fields

        /// <summary>
        /// Win32 urlmon call that sets a session-wide option for the IE engine in this process;
        /// here it is used for the user agent string.
        /// </summary>
        [DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
        private static extern int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved);

        private const int URLMON_OPTION_USERAGENT = 0x10000001;
        private const int URLMON_OPTION_USERAGENT_REFRESH = 0x10000002;

        /// <summary>
        /// Set once, on the first completed non-blank page, and never reset. It guards the one-time
        /// swap from the loading panel to the page.
        /// </summary>
        private bool _initLoad = false;

        RainWebBrowser RainBrowser;
        RainWebView RainView;
        /// <summary>
        /// Application identifier appended to the user agent, built in ApplyResources;
        /// CheckUserAgentInfo relies on it being set first.
        /// </summary>
        private string _rainUserAgent = null;

        /// <summary>
        /// Reflects the engine actually chosen, which can be true even when false was requested.
        /// </summary>
        public Boolean UseWebBrowser;

        #endregion //Fields

        public RainWebControl(Boolean useWebBrowser, Boolean checkOSVersion = true)
        {
            InitializeComponent();

            // The OS check matters only when WebView2 was requested. An empty version string, or
            // VersionCompare("10.0", osv) returning true, forces the IE engine.
            if (!useWebBrowser && checkOSVersion)
            {
                var osv = MachineInfo.GetOSVersion();
                if (String.IsNullOrEmpty(osv) || Rain.Data.Utils.VersionCompare("10.0", osv))
                {
                    useWebBrowser = true;
                }
            }
            this.UseWebBrowser = useWebBrowser;

            // Layout is suspended around adding the engine so the control is laid out once, using
            // the same order as the designer code.
            this.cms.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loadingPic)).BeginInit();
            this.MainPanel.SuspendLayout();
            this.LoadingPanel.SuspendLayout();
            this.ProgressPanel.SuspendLayout();
            this.SuspendLayout();

            if (useWebBrowser)
            {
                #region RainBrowser(仅IE内核)
                this.RainBrowser = new RainWebBrowser();
                this.RainBrowser.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                    | AnchorStyles.Left)
                    | AnchorStyles.Right)));
                // Uses the designer's menu, whose only item is Refresh, in place of IE's built-in
                // context menu.
                this.RainBrowser.ContextMenuStrip = this.cms;
                this.RainBrowser.IsWebBrowserContextMenuEnabled = false;
                this.RainBrowser.Location = new System.Drawing.Point(0, 0);
                this.RainBrowser.Margin = new System.Windows.Forms.Padding(0);
                this.RainBrowser.MinimumSize = new System.Drawing.Size(20, 20);
                this.RainBrowser.Name = "RainBrowser";
                this.RainBrowser.ScriptErrorsSuppressed = true;
                // Starts at the panel's size and is anchored on all sides, so it stretches with
                // MainPanel.
                this.RainBrowser.Size = this.MainPanel.Size;
                this.RainBrowser.TabIndex = 0;
                this.RainBrowser.DocumentCompleted += this.RainBrowser_DocumentCompleted;
                this.RainBrowser.NavigateError += this.RainBrowser_NavigateError;
                this.RainBrowser.Navigating += this.RainBrowser_Navigating;
                this.MainPanel.Controls.Add(this.RainBrowser);
                #endregion //RainBrowser(仅IE内核)
            }
            else
            {
                #region RainView
                this.RainView = new RainWebView();
                this.RainView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                    | AnchorStyles.Left)
                    | AnchorStyles.Right)));
                this.RainView.Location = new System.Drawing.Point(0, 0);
                this.RainView.Margin = new System.Windows.Forms.Padding(0);
                this.RainView.MinimumSize = new System.Drawing.Size(20, 20);
                this.RainView.Name = "RainView";
                this.RainView.Size = this.MainPanel.Size;
                this.RainView.TabIndex = 0;
                // WebView2 keeps its default context menu; it is trimmed later by the
                // ContextMenuRequested handler after each successful navigation.
                this.RainView.KeyDown += this.RainView_KeyDown;
                this.RainView.NavigationCompleted += this.RainView_NavigationCompleted;
                this.RainView.NavigationStarting += this.RainView_NavigationStarting;
                this.MainPanel.Controls.Add(this.RainView);
                #endregion //RainView
            }

            this.cms.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.loadingPic)).EndInit();
            this.MainPanel.ResumeLayout(false);
            this.LoadingPanel.ResumeLayout(false);
            this.LoadingPanel.PerformLayout();
            this.ProgressPanel.ResumeLayout(false);
            this.ResumeLayout(false);

            // 设置加载样式
            this.loadingPic.Image = global::RainData.Properties.Resources.loading;
            // LoadingPanel was added to Controls before MainPanel, which puts it in front. It
            // stays visible with the label and progress bar hidden until the first real page
            // completes.
            this.LoadingPanel.Visible = true;
            this.ProgressNumPanel.Width = 0;
            this.loadingLabel.Visible = false;
            this.ProgressPanel.Visible = false;
        }

        /// <summary>
        /// 浏览完成事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RainBrowser_DocumentCompleted(Object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Only the first non-blank document hides the loading panel. Later navigations leave
            // visibility alone.
            if (!this._initLoad && e.Url.AbsoluteUri != BLANK_PAGE)
            {
                this._initLoad = true;
                this.LoadingPanel.Visible = false;
                this.MainPanel.Visible = true;
            }
            this.OnNavigated(e.Url);
        }

        /// <summary>
        /// 导航错误事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RainBrowser_NavigateError(Object sender, WebBrowserNavigateErrorEventArgs e)
        {
            try
            {
                // Logging failures, for example before the add-in is assigned, are swallowed so a
                // navigation error never escapes this handler.
                Globals.ThisAddIn.log(String.Concat("RainBrowser NavigateError: ", Environment.NewLine, e.ToString()), LogLevel.Error);
            }
            catch { }
        }

        /// <summary>
        /// 导航事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RainBrowser_Navigating(Object sender, WebBrowserNavigatingEventArgs e)
        {
            // Only a cancel request is copied back, so a cancel already set on e is never cleared
            // by this control's subscribers.
            Boolean cancel = e.Cancel;
            this.OnNavigating(e.Url, ref cancel);
            if (cancel)
            {
                e.Cancel = cancel;
            }
        }

        private void RainView_KeyDown(object sender, KeyEventArgs e)
        {
            // F12 and Ctrl+Shift+I, the usual browser developer tools shortcuts, are marked
            // handled; other keys pass through.
            if (e.KeyCode == Keys.F12 || (e.Control && e.Shift && e.KeyCode == Keys.I))
            {
                e.Handled = true;
            }
        }

        private void CoreWebView2_ResetContextMenu()
        {
            // Called after every successful navigation. Unsubscribing before subscribing keeps
            // repeated calls from stacking duplicate handlers.
            if (this.RainView != null && this.RainView.CoreWebView2 != null)
            {
                this.RainView.CoreWebView2.ContextMenuRequested -= CoreWebView2_ContextMenuRequested;
                this.RainView.CoreWebView2.ContextMenuRequested += CoreWebView2_ContextMenuRequested;
            }
        }
        private void CoreWebView2_ContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs e)
        {
            var menuItems = e.MenuItems;

            CoreWebView2ContextMenuItem item = null;
            // Walks from the end so removals do not shift indices not yet visited. Only the reload
            // command survives, and null entries are removed by index. Example: [back, null,
            // reload] keeps reload at index 2, removes null at 1 and back at 0, leaving [reload].
            for (int i = menuItems.Count - 1; i >= 0; i-- )
            {
                item = menuItems[i];
                if (item != null)
                {
                    if (item.Kind == CoreWebView2ContextMenuItemKind.Command && item.Name == "reload")
                    {
                        continue;
                    }
                    else
                    {
                        menuItems.Remove(item);
                        item = null;
                    }
                }
                else
                {
                    menuItems.RemoveAt(i);
                }
            }
        }
        private void RainView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Same first-real-page rule as the IE path, comparing the current Source as a string.
            if (!this._initLoad && this.RainView.Source.ToString() != BLANK_PAGE)
            {
                this._initLoad = true;
                this.LoadingPanel.Visible = false;
                this.MainPanel.Visible = true;
            }
            // A failed navigation still hides the loading panel above, but it neither rewires the
            // context menu nor raises Navigated.
            if (e.IsSuccess)
            {
                this.CoreWebView2_ResetContextMenu();
                this.OnNavigated(this.RainView.Source);
            }
        }

        private void RainView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            Boolean cancel = e.Cancel;
            this.OnNavigating(new Uri(e.Uri), ref cancel);
            if (cancel)
            {
                e.Cancel = cancel;
            }
        }

        /// <summary>
        /// 应用语言资源（UI线程）
        /// </summary>
        internal void ApplyResources()
        {
            try
            {
                // Runs on the UI thread; setting LoadingMessage also repositions the label.
                this.LoadingMessage = RainData.Properties.Resources.String_RAINWEBBROWSER_LOADINGLABEL_TEXT;
                this.ToolStripMenuItem_Refresh.Text = RainData.Properties.Resources.String_GENERAL_MENUITEM_REFRESH_TEXT;
                // The identifier is rebuilt only when missing or when it lacks the current culture
                // name. It has the form RainClassroom/{formatted version} ({version}; 5.7;
                // {culture}), so a language switch produces a new identifier that the old user
                // agent no longer contains.
                if (String.IsNullOrEmpty(this._rainUserAgent) || !this._rainUserAgent.Contains(ResourcesManager.CurrentUsedCultureName))
                {
                    this._rainUserAgent = String.Format("RainClassroom/{0} ({1}; {2}; {3})",
                         Utils.FormatVersionString(Config.PRODUCT_VERSION, false), Config.PRODUCT_VERSION, "5.7", ResourcesManager.CurrentUsedCultureName);
                }

                string userAgentStr = "";
                bool needChange = false;
                if (this.RainBrowser != null)
                {
                    // The blank navigation is asynchronous, so Document may still be the previous
                    // page or null. When it is null, the user agent is left unchanged on this
                    // call.
                    this.RainBrowser.Navigate(BLANK_PAGE);
                    if (this.RainBrowser.Document != null)
                    {
                        object host = this.RainBrowser.Document.Window.DomWindow;
                        // navigator.userAgent is read through late-bound reflection on the DOM
                        // window object.
                        object navigator = host.GetType().InvokeMember("navigator", System.Reflection.BindingFlags.GetProperty, null, host, new object[] { });
                        object ua = navigator.GetType().InvokeMember("userAgent", System.Reflection.BindingFlags.GetProperty, null, navigator, new object[] { });
                        userAgentStr = ua.ToString();
                        this.CheckUserAgentInfo(ref userAgentStr, out needChange);
                        if (needChange) //判断是否已经修改
                        {
                            UrlMkSetSessionOption(URLMON_OPTION_USERAGENT_REFRESH, null, 0, 0); //新的UA先Refresh
                            // The length is passed as a character count; the string is marshalled
                            // as ANSI.
                            UrlMkSetSessionOption(URLMON_OPTION_USERAGENT, userAgentStr, userAgentStr.Length, 0);
                            if (Globals.ThisAddIn != null)
                            {
                                Globals.ThisAddIn.log(String.Concat("RainWebControl new UserAgent: ", userAgentStr));
                            }
                        }
                    }
                }
                else if (this.RainView != null)
                {
                    this.RainView.Navigate(BLANK_PAGE);
                    try
                    {
                        // A background thread polls InitSucceeded every 50 ms for up to 5000 ms,
                        // at most 100 checks, so the UI thread is not blocked while WebView2
                        // initializes. If initialization fails or never reports, the user agent is
                        // left as it is.
                        Thread t = new Thread(delegate ()
                        {
                            try
                            {
                                Int32 tOut = 5000;
                                while (tOut > 0)
                                {
                                    if (this.RainView.InitSucceeded.HasValue)
                                    {
                                        break;
                                    }
                                    tOut -= 50;
                                    Thread.Sleep(50);
                                }
                                if (this.RainView.InitSucceeded.HasValue && this.RainView.InitSucceeded.Value)
                                {
                                    // CoreWebView2 has to be used on the thread that created it,
                                    // so the read and write are marshalled back through Invoke.
                                    // userAgentStr and needChange are the outer locals, captured
                                    // by both delegates.
                                    this.Invoke((MethodInvoker)delegate ()
                                    {
                                        try
                                        {
                                            if (this.RainView.CoreWebView2 != null)
                                            {
                                                userAgentStr = this.RainView.CoreWebView2.Settings.UserAgent;
                                                this.CheckUserAgentInfo(ref userAgentStr, out needChange);
                                                if (needChange) //判断是否已经修改
                                                {
                                                    this.RainView.CoreWebView2.Settings.UserAgent = userAgentStr;
                                                    if (Globals.ThisAddIn != null)
                                                    {
                                                        Globals.ThisAddIn.log(String.Concat("RainWebControl new UserAgent: ", userAgentStr));
                                                    }
                                                }
                                            }
                                        }
                                        catch { }
                                    });
                                }
                            }
                            catch { }
                        });
                        // A background thread does not keep the process alive if the add-in shuts
                        // down while the thread is polling.
                        t.IsBackground = true;
                        t.Start();
                    }
                    catch (Exception ex)
                    {
                        // Covers only failures to create or start the thread; errors inside the
                        // thread are swallowed there.
                        Globals.ThisAddIn.log(String.Concat("RainWebControl ApplyResources ts Error: ", ex.ToString()), LogLevel.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log(String.Concat("RainWebControl ApplyResources Error: ", ex.ToString()), LogLevel.Error);
            }
        }

        /// <summary>
        /// Decides the user agent to use from the current one. An empty value gets the fixed
        /// fallback prefix plus the identifier. A value already holding the current identifier is
        /// left unchanged. A value with an older RainClassroom/ identifier keeps only the text
        /// before it, and any other value gets the identifier appended. Example: "X RainClassroom/1
        /// (...)" becomes "X" after truncation, then "X " followed by the current identifier.
        /// </summary>
        private void CheckUserAgentInfo(ref string curUA, out bool needChange)
        {
            if (Globals.ThisAddIn != null)
            {
                Globals.ThisAddIn.log(String.Concat("RainWebControl current UserAgent: ", curUA));
            }
            needChange = false; //是否需要修改
            if (String.IsNullOrEmpty(curUA))
            {
                curUA = String.Concat("Mozilla/4.0 (compatible; MSIE 7.0; compatible; MSIE 7.0; Trident/7.0; .NET4.0C; .NET4.0E; .NET CLR 2.0.50727; .NET CLR 3.0.30729; .NET CLR 3.5.30729; SLCC2; Tablet PC 2.0; Windows NT 5.1; Maxthon 2.0) ", this._rainUserAgent);
                needChange = true;
                return;
            }
            if (!curUA.Contains(this._rainUserAgent)) //检查是否包含x应用程序标识，不包含则添加
            {
                if (curUA.Contains("RainClassroom/"))
                {
                    int iIdx = curUA.IndexOf("RainClassroom/");
                    // When the old identifier sits at index 0 nothing precedes it, so curUA
                    // becomes null and falls back to the fixed prefix below.
                    if (iIdx > 0 && iIdx < curUA.Length)
                        curUA = curUA.Substring(0, iIdx).Trim(); //截断
                    else
                        curUA = null;
                    if (String.IsNullOrEmpty(curUA))
                    {
                        curUA = "Mozilla/4.0 (compatible; MSIE 7.0; compatible; MSIE 7.0; Trident/7.0; .NET4.0C; .NET4.0E; .NET CLR 2.0.50727; .NET CLR 3.0.30729; .NET CLR 3.5.30729; SLCC2; Tablet PC 2.0; Windows NT 5.1; Maxthon 2.0)";
                    }
                }
                curUA = $"{curUA} {this._rainUserAgent}";
                needChange = true;
            }
        }

        /// <summary>
        /// 执行主页的浏览。如果主页属性不为空。
        /// </summary>
        public void LoadHomePage()
        {
            // Does nothing when HomePage is null or empty.
            if (!String.IsNullOrEmpty(this.HomePage))
            {
                this.LoadPage(this.HomePage);
            }
        }

        /// <summary>
        /// 指定URL浏览
        /// </summary>
        /// <param name="url"></param>
        public void LoadPage(String url)
        {
            // Resets the progress bar width before each navigation.
            this.ProgressNumPanel.Width = 0;
            if (this.RainBrowser != null)
            {
                this.RainBrowser.Navigate(url);
            }
            else if (this.RainView != null)
            {
                this.RainView.Navigate(url);
            }
        }

        /// <summary>
        /// 注入并执行JS脚本
        /// </summary>
        /// <param name="jsStr"></param>
        public void LoadJavaScript(String jsStr, String funcName)
        {
            // An empty script is ignored. funcName reaches only the IE engine; the WebView2
            // wrapper receives just the script.
            if (!String.IsNullOrEmpty(jsStr))
            {
                if (this.RainBrowser != null)
                {
                    this.RainBrowser.LoadJavaScript(jsStr, funcName);
                }
                else if (this.RainView != null)
                {
                    this.RainView.LoadJavaScript(jsStr);
                }
            }
        }

        /// <summary>
        /// 刷新菜单项点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolStripMenuItem_Refresh_Click(object sender, EventArgs e)
        {
            // Dispatched to whichever engine exists; only one of the two is ever created.
            if (this.RainBrowser != null)
            {
                this.RainBrowser.Refresh();
            }
            else if (this.RainView != null)
            {
                this.RainView.Refresh();
            }
        }

        /// <summary>
        /// loadingPic大小变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loadingPic_SizeChanged(object sender, EventArgs e)
        {
            this.adjustLoadingLabel();
        }

        private void adjustLoadingLabel()
        {
            // Places the label at the control's vertical middle and makes it at least as wide as
            // the control, so its centered text sits in the horizontal middle.
            this.loadingLabel.Location = new Point(0, this.Height / 2);
            this.loadingLabel.MinimumSize = new Size(this.Width, this.loadingLabel.Height);
        }

        /// <summary>
        /// Returns an empty string when no engine exists or when reading the document text throws.
        /// </summary>
        internal String GetCurHtml()
        {
            String htmlDocTxt = "";
            try
            {
                if (RainBrowser != null)
                {
                    htmlDocTxt = RainBrowser.DocumentText;
                }
                else if (RainView != null)
                {
                    htmlDocTxt = RainView.DocumentText;
                }
            }
            catch { }
            return htmlDocTxt;
        }
    }
}
