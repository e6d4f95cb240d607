/*
 * Runs a diagnostic pass for the add-in and shows each result as an expandable row in a
 * DetailsListView. On load, a background thread in Run works through five checks in order: the
 * product and its server connection, the operating system, the host office application, the
 * network, and conflicting COM add-ins. The thread gathers data itself and sends each UI change
 * through a synchronous Invoke, checking _abortRequested before each one so that closing the form
 * stops it between steps. While the server connection is not up, a thread-pool timer re-runs
 * CheckServerStatus until it succeeds. A plain-text summary of the gathered values can be saved as
 * diagnosis.log in the log directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Rain.Conf;
using Rain.Controls;
using Rain.Data;
using RainData.Properties;
using RainForms;
using RainUtils;
using Newtonsoft.Json;



namespace Rain
{
    /// <summary>
    /// Dialog that owns the diagnosis thread, the server-status retry timer and the rows they fill.
    /// All row updates happen on the UI thread.
    /// </summary>
    public class DiagnosisForm : ShadowForm
    {
        /// <summary>
        /// Used as both the due time and the period when the timer is armed. Each tick stops the
        /// timer first and re-arms it only on failure, so in effect it fires once per arming.
        /// </summary>
        private const int CHECKSERVERSTATUS_INTERVAL = 6000; //检测服务进程状态的间隔时间(毫秒)

        /// <summary>
        /// Worker thread running Run. It is started in Diagnosis and aborted in FormClosing if it
        /// is still alive.
        /// </summary>
        private Thread _runThread;
        /// <summary>
        /// Set once, when the form starts closing. Run, the timer tick and CheckServerStatus read
        /// it before touching the UI, so no step after closing reaches disposed controls.
        /// </summary>
        private bool _abortRequested;

        /// <summary>
        /// Retry timer for the server check. It runs its callback on a thread-pool thread, so
        /// CheckServerStatus_Ticks has to marshal to the UI thread itself.
        /// </summary>
        private System.Threading.Timer _checkServerStatusTimer;
        /// <summary>
        /// Row for the product and server check. Run, CheckServerStatus and the timer tick all
        /// share it, and FormClosing sets it to null so pending callbacks can tell the form is
        /// gone.
        /// </summary>
        private DetailsListViewItem _rcItem; //一键诊断
        /// <summary>
        /// Detail line holding the server state text. CheckServerStatus creates it the first time
        /// and only rewrites its Text on later checks, so the row never gets duplicate status
        /// lines.
        /// </summary>
        private Label _lServerStatus;

        /// <summary>
        /// UTC time of the conflict list currently in use. It is static, so every instance of the
        /// form shares it. ConflictPrompt compares it with the server's modify_time to decide
        /// whether the downloaded list replaces the local one.
        /// </summary>
        private static DateTime UPDATED_AT;
        /// <summary>
        /// Timestamp paired with the built-in conflict list. It is also used when a stored list has
        /// no parsable date.
        /// </summary>
        private static DateTime DEFAULT_SOFTWARE_CONFLICT_PROMPT_UPDATED = new DateTime(2020, 1, 24, 0, 0, 0, DateTimeKind.Utc);

        private IContainer components;
        private Button CancelBtn;
        private Label TitleLabel;
        private Panel MainPanel;
        private Panel ResultPanel;
        private Button LogFolderBtn;
        private DetailsListView ResultListView;

        public DiagnosisForm()
        {
            InitializeComponent();
            CancelBtn.BackgroundImage = Resources.close_dialog;

            SkinMobile = true;

            // The timer is created disarmed: an infinite due time and period means it never fires
            // until Run or a tick calls Change with the interval.
            _checkServerStatusTimer = new System.Threading.Timer(CheckServerStatus_Ticks, null, Timeout.Infinite, Timeout.Infinite);
        }

        private void DiagnosisForm_Paint(object sender, PaintEventArgs e)
        {

        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {

        }

        private void CancelBtn_MouseEnter(object sender, EventArgs e)
        {
            CancelBtn.BackgroundImage = Resources.close_dialog_hover;
        }

        private void CancelBtn_MouseLeave(object sender, EventArgs e)
        {
            CancelBtn.BackgroundImage = Resources.close_dialog;
        }

        /// <summary>
        /// Hover highlight shared by the flat buttons. The 'as' cast makes the handler do nothing
        /// if it is wired to a control that is not a Button.
        /// </summary>
        private void Btn_MouseEnter(object sender, EventArgs e)
        {
            var btn = sender as Button;
            if (null != btn)
            {
                btn.BackColor = Color.FromArgb(255, 236, 243, 253);
            }
        }

        private void Btn_MouseLeave(object sender, EventArgs e)
        {
            var btn = sender as Button;
            if (null != btn)
            {
                btn.BackColor = Color.White;
            }
        }

        /// <summary>
        /// Reloads culture-specific text and layout for the form and its rows from the resource set
        /// of the current ResourcesManager culture. The work is wrapped in Invoke so it runs on the
        /// UI thread whichever thread raised the culture change. Any failure is swallowed, which
        /// leaves the previous texts in place.
        /// </summary>
        internal void ApplyResources()
        {
            this.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    var asmPPTAddin = typeof(DiagnosisForm);
                    var rm = new ComponentResourceManager(asmPPTAddin);
                    var culture = ResourcesManager.CurrentResourcesCulture;

                    // Layout is suspended around all ApplyResources calls so sizes and positions
                    // are recomputed once at the end, not after every control.
                    MainPanel.SuspendLayout();
                    this.SuspendLayout();

                    rm.ApplyResources(this.CancelBtn, "CancelBtn", culture);
                    rm.ApplyResources(this.TitleLabel, "TitleLabel", culture);
                    rm.ApplyResources(this.MainPanel, "MainPanel", culture);
                    rm.ApplyResources(this.ResultPanel, "ResultPanel", culture);
                    rm.ApplyResources(this.ResultListView, "ResultListView", culture);
                    // Rows are child controls of the list view rather than designer fields, so
                    // each DetailsListViewItem gets its own ApplyResources call to relabel its
                    // texts.
                    if (this.ResultListView.Controls.Count > 0)
                    {
                        for (int i = 0; i < this.ResultListView.Controls.Count; i++)
                        {
                            var itemCtrol = this.ResultListView.Controls[i] as DetailsListViewItem;
                            if (null != itemCtrol)
                            {
                                itemCtrol.ApplyResources();
                            }
                        }
                    }
                    rm.ApplyResources(this.LogFolderBtn, "LogFolderBtn", culture);
                    // "$this" is the resource key for the form's own properties, such as its
                    // caption and size.
                    rm.ApplyResources(this, "$this", culture);

                    this.MainPanel.ResumeLayout(false);
                    this.MainPanel.PerformLayout();
                    this.ResumeLayout(false);
                    this.PerformLayout();
                }
                catch { }
            }));
        }

        private void DiagnosisForm_Load(object sender, EventArgs e)
        {
            // Resources are applied before the diagnosis starts, so the rows it creates appear
            // under a form already laid out for the current culture.
            this.ApplyResources();
            // Paired with the unsubscribe in FormClosed. CultureChanged is reached through the
            // type, so it would otherwise keep calling into this form after it closes.
            ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;

            Diagnosis();
        }

        private void DiagnosisForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }

        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            this.ApplyResources();
        }

        private void DiagnosisForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Each step in the order matters: the flag stops Run and CheckServerStatus, stopping
            // the timer prevents new ticks, and nulling _rcItem makes any tick already queued skip
            // its work.
            _abortRequested = true;
            _checkServerStatusTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            _rcItem = null;
            _lServerStatus = null;

            if (null != _runThread && _runThread.IsAlive)
            {
                _runThread.Abort();
                _runThread = null;
            }
        }

        private void ResultPanel_Paint(object sender, PaintEventArgs e)
        {
            // The rectangle is Width-1 by Height-1 because a 1-pixel pen draws the right and
            // bottom edges one pixel past the given size. Without the subtraction those edges
            // would fall outside the panel and be clipped.
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(255, 217, 217, 217), 1), 0, 0, ResultPanel.Width - 1, ResultPanel.Height - 1);
        }

        private void LogFolderBtn_Click(object sender, EventArgs e)
        {
            // The button is disabled while the log folder is being opened so repeated clicks
            // cannot start several openings. The finally block always re-enables it, even if the
            // call throws.
            this.LogFolderBtn.Enabled = false;
            try
            {
                string strDebugLogDir = RainUtils.Utils.GetLogDirectory();
                // Passes the log directory and the debug log file name to Utils.ExplorerFile. Any
                // failure is ignored, so the click simply does nothing.
                RainUtils.Utils.ExplorerFile(strDebugLogDir, "addin.debug.log");
            }
            catch { }
            finally
            {
                this.LogFolderBtn.Enabled = true;
            }
        }

        /// <summary>
        /// Clears old rows and starts Run on a background thread. Because IsBackground is true, the
        /// thread does not keep the process alive. A failure to start is only logged, which leaves
        /// the list empty.
        /// </summary>
        private void Diagnosis()
        {
            this.ResultListView.Clear();
            try
            {
                _runThread = new Thread(new ThreadStart(Run));
                _runThread.IsBackground = true;
                _runThread.Start();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("Diagnosis _runThread Error: " + ex.ToString(), Definations.LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Runs all five checks one after another on the worker thread. Every section follows the
        /// same pattern: add a row with the loading icon, collect data off the UI thread, add
        /// detail lines, then swap the icon for ok or error. The locals ok and keepLoading are
        /// captured by the lambdas, and Invoke blocks until each lambda finishes, so a value set
        /// inside one is visible to the next line of Run.
        /// </summary>
        private void Run()
        {
            // Collects "Name = value" lines for diagnosis.log. It is filled alongside the UI rows
            // and written out in finally.
            StringBuilder debugSb = new StringBuilder(); //记录诊断日志
            try
            {
                //ProductID
                debugSb.AppendLine("ProductID       = " + Config.CONFIG_INDEX);
                _rcItem = null;
                _lServerStatus = null;
                // Abort is checked before every Invoke. Once closing starts, the form may be
                // disposed, and Invoke on it would fail.
                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        _rcItem = DetailsListView.NewItem(this.ResultListView, Config.PRODUCT_NAME, true, Resources.loading_icon);
                        this.ResultListView.Items.Add(_rcItem);
                        this.ResultListView.RefreshUI();
                    }
                    catch { }
                }));

                // ok starts true because CheckServerStatus only ever lowers it. keepLoading is
                // true only while the server is still starting or connecting.
                bool ok = true;
                bool keepLoading = false;

                // 插件版本
                debugSb.AppendLine("ProductVersion  = " + Rain.Conf.Config.PRODUCT_VERSION);
                debugSb.AppendLine("ServerProtocol  = " + Rain.Conf.Config.SERVER_INDEX);
                debugSb.AppendLine("ProtocolVersion = " + "5.2");
                string installDir = RegistryHelpers.GetInstallPath();
                string runPath = RainUtils.Utils.GetAssemblyPath();
                debugSb.AppendLine("InstallDir      = " + installDir);
                debugSb.AppendLine("ExecutingDir    = " + runPath);

                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        DetailsListViewItem.NewItem(_rcItem, Resources.String_GENERAL_VERSION + ": " + Rain.Conf.Config.PRODUCT_VERSION);
                        DetailsListViewItem.NewItem(_rcItem, Resources.String_GENERAL_INSTALLDIR + ": " + installDir);
                        DetailsListViewItem.NewItem(_rcItem, Resources.String_GENERAL_EXECUTINGDIR + ": " + runPath);

                        // Fills the server state line and may set ok to false or keepLoading to
                        // true. This runs inside the Invoke because CheckServerStatus changes row
                        // controls directly.
                        CheckServerStatus(ref ok, ref keepLoading);

                        // Subscribed after CheckServerStatus, which decides whether the solution
                        // button on this row is visible.
                        _rcItem.SlnBtnClick += RcItem_SlnBtnClick;

                        // A failed first check arms the retry timer. From then on the timer tick,
                        // not Run, decides the final icon of this row.
                        if (!ok && !_abortRequested && null != _rcItem)
                        {
                            _checkServerStatusTimer.Change(CHECKSERVERSTATUS_INTERVAL, CHECKSERVERSTATUS_INTERVAL);
                        }

                        _rcItem.RefreshDetailsUI();
                        this.ResultListView.RefreshUI();
                    }
                    catch { ok = false; }
                }));

                if (_abortRequested)
                {
                    return;
                }
                // While the server is starting or connecting, the row keeps its loading icon here
                // and a later timer tick replaces it once a definite state is known.
                if (false == keepLoading)
                {
                    this.Invoke(new Action(() =>
                    {
                        try
                        {
                            if (ok)
                            {
                                _rcItem.Icon = Resources.ok_icon;
                            }
                            else
                            {
                                _rcItem.Icon = Resources.error_icon;
                            }
                        }
                        catch { }
                    }));
                }

                DetailsListViewItem osItem = null;
                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        osItem = DetailsListView.NewItem(this.ResultListView, Resources.String_GENERAL_OS, true, Resources.loading_icon);
                        this.ResultListView.Items.Add(osItem);
                        this.ResultListView.RefreshUI();
                    }
                    catch { }
                })); 

                //操作系统
                ok = true;
                debugSb.AppendLine("OSCaption       = " + MachineInfo.GetOSCaption());
                debugSb.AppendLine("OSVersion       = " + MachineInfo.GetOSVersion());
                debugSb.AppendLine("OSx64           = " + Environment.Is64BitOperatingSystem);
                // Called on the worker thread. GetIEVersion may fall back to
                // GetIEVersionFromWebBrowser, which marshals itself onto the UI thread.
                string ieVersion = this.GetIEVersion();
                debugSb.AppendLine("IEVersion       = " + ieVersion);

                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        DetailsListViewItem.NewItem(osItem, MachineInfo.GetOSCaption());
                        DetailsListViewItem.NewItem(osItem, Resources.String_GENERAL_VERSION + ": " + MachineInfo.GetOSVersion());
                        // The detail line reports the bitness of the operating system. The office
                        // section below reports the bitness of the current process instead.
                        if (Environment.Is64BitOperatingSystem)
                        {
                            DetailsListViewItem.NewItem(osItem, Resources.String_GENERAL_TYPE + ": x64");
                        }
                        else
                        {
                            DetailsListViewItem.NewItem(osItem, Resources.String_GENERAL_TYPE + ": x86");
                        }
                        DetailsListViewItem.NewItem(osItem, Resources.String_DIAGNOSIS_IEVERSION_TEXT + ": " + ieVersion);
                        osItem.RefreshDetailsUI();
                        this.ResultListView.RefreshUI();
                    }
                    catch { ok = false; }
                }));

                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        if (ok)
                        {
                            osItem.Icon = Resources.ok_icon;
                        }
                        else
                        {
                            osItem.Icon = Resources.error_icon;
                        }
                    }
                    catch { }
                })); 
                
                DetailsListViewItem officeItem = null;
                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        officeItem = DetailsListView.NewItem(this.ResultListView, Resources.String_GENERAL_OFFICE, true, Resources.loading_icon);
                        this.ResultListView.Items.Add(officeItem);
                        this.ResultListView.RefreshUI();
                    }
                    catch { }
                })); 

                //Office环境
                ok = false;
                string officeVersion = Resources.String_GENERAL_UNKNOWN;
                // Positive AppVersion values are shown as MS Office: for example, 16 gives "MS
                // Office 16". Negative values take the other branch, which reads a version string
                // through GetWPPVersion.
                if (Globals.ThisAddIn.AppVersion > 0)
                {
                    officeVersion = string.Format("MS Office {0}", Globals.ThisAddIn.AppVersion);
                    ok = true;
                }
                else if (Globals.ThisAddIn.AppVersion < 0)
                {
                    string sVersion = Globals.ThisAddIn.GetWPPVersion();
                    officeVersion = string.Format("WPS Office {0}", sVersion);
                    ok = true;
                }
                debugSb.AppendLine("OfficeVersion   = " + officeVersion);
                // Is64BitProcess is used because the add-in runs inside the host process, so the
                // process bitness equals that of the office application.
                debugSb.AppendLine("Officex64       = " + Environment.Is64BitProcess);

                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        DetailsListViewItem.NewItem(officeItem, Resources.String_GENERAL_VERSION + ": " + officeVersion);
                        if (Environment.Is64BitProcess)
                        {
                            DetailsListViewItem.NewItem(officeItem, Resources.String_GENERAL_TYPE + ": " + Resources.String_GENERAL_64BIT);
                        }
                        else
                        {
                            DetailsListViewItem.NewItem(officeItem, Resources.String_GENERAL_TYPE + ": " + Resources.String_GENERAL_32BIT);
                        }
                        officeItem.RefreshDetailsUI();
                        this.ResultListView.RefreshUI();
                    }
                    catch { ok = false; }
                })); 

                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        if (ok)
                        {
                            officeItem.Icon = Resources.ok_icon;
                        }
                        else
                        {
                            officeItem.Icon = Resources.error_icon;
                        }
                    }
                    catch { }
                })); 

                DetailsListViewItem networkItem = null;
                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        networkItem = DetailsListView.NewItem(this.ResultListView, Resources.String_GENERAL_NETWORKSTATUS, true, Resources.loading_icon);
                        this.ResultListView.Items.Add(networkItem);
                        this.ResultListView.RefreshUI();
                    }
                    catch { }
                })); 

                //网络环境
                ok = false;
                bool isNetworkOK = false;
                bool isConnectedToInternet = false;
                try
                {
                    isNetworkOK = NetworkInterface.GetIsNetworkAvailable();
                    isConnectedToInternet = NetworkUtils.CheckInternet();
                    ok = isNetworkOK && isConnectedToInternet;
                }
                catch { }
                debugSb.AppendLine("IsNetworkOK     = " + isNetworkOK);
                debugSb.AppendLine("IsConnToInternet= " + isConnectedToInternet);

                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        if (isNetworkOK)
                        {
                            DetailsListViewItem.NewItem(networkItem, Resources.String_GENERAL_NETWORKAVAILABLE);
                        }
                        else
                        {
                            DetailsListViewItem.NewItem(networkItem, Resources.String_GENERAL_NETWORKNOTAVAILABLE);
                        }
                        if (isConnectedToInternet)
                        {
                            DetailsListViewItem.NewItem(networkItem, Resources.String_GENERAL_CONNECTED);
                        }
                        else
                        {
                            DetailsListViewItem.NewItem(networkItem, Resources.String_GENERAL_CONNECTIONFAILED);
                        }
                        networkItem.RefreshDetailsUI();
                        this.ResultListView.RefreshUI();
                    }
                    catch { ok = false; }
                })); 

                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        if (ok)
                        {
                            networkItem.Icon = Resources.ok_icon;
                        }
                        else
                        {
                            networkItem.Icon = Resources.error_icon;
                        }
                    }
                    catch { }
                }));

                DetailsListViewItem conflictsItem = null;
                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        conflictsItem = DetailsListView.NewItem(this.ResultListView, Resources.String_GENERAL_ADDINCONFLICT, true, Resources.loading_icon);
                        this.ResultListView.Items.Add(conflictsItem);
                        this.ResultListView.RefreshUI();
                    }
                    catch { }
                }));

                //加载项
                ok = true;
                // Runs on the worker thread. It may wait up to eight seconds for the server
                // request and also blocks on the add-in dispatcher while listing COM add-ins.
                List<string> conflicts = ConflictPrompt();
                StringBuilder conflictsItemTextSB = new StringBuilder();
                try
                {
                    foreach(var item in conflicts)
                    {
                        conflictsItemTextSB.Append(item);
                        conflictsItemTextSB.Append("; ");
                    }
                }
                catch { }
                debugSb.AppendLine("ConflictAddins: " + conflictsItemTextSB.ToString());

                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        // A non-empty result means at least one listed add-in is connected, so the
                        // row becomes an error with one line per match. An empty result shows a
                        // single "none" line.
                        if (conflicts != null && conflicts.Count > 0)
                        {
                            ok = false;
                            foreach (string s in conflicts)
                            {
                                DetailsListViewItem.NewItem(conflictsItem, s);
                            }
                        }
                        else
                        {
                            ok = true;
                            DetailsListViewItem.NewItem(conflictsItem, Resources.String_GENERAL_NONE);
                        }
                        conflictsItem.RefreshDetailsUI();
                        this.ResultListView.RefreshUI();
                    }
                    catch { ok = false; }
                }));

                if (_abortRequested)
                {
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    try
                    {
                        if (ok)
                        {
                            conflictsItem.Icon = Resources.ok_icon;
                        }
                        else
                        {
                            conflictsItem.Icon = Resources.error_icon;
                        }
                    }
                    catch { }
                }));
            }
            catch { }
            finally
            {
                // finally also runs after the early returns above. The abort check keeps a partial
                // log from an interrupted run from overwriting the previous file, and
                // SAVEFILEFORDEBUGLOG controls whether the file is written at all.
                if (!_abortRequested && Rain.Conf.Config.SAVEFILEFORDEBUGLOG)
                {
                    string strDebugLogDir = RainUtils.Utils.GetLogDirectory();
                    if (System.IO.Directory.Exists(strDebugLogDir))
                    {
                        string strDiagnosisLogFile = Path.Combine(strDebugLogDir, "diagnosis.log");
                        try
                        {
                            // The old file is deleted first, so the AppendAllText call below ends
                            // up holding only this run's text. If the delete fails, the new text
                            // is appended after the old.
                            if (System.IO.File.Exists(strDiagnosisLogFile))
                            {
                                System.IO.File.Delete(strDiagnosisLogFile);
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            System.IO.File.AppendAllText(strDiagnosisLogFile, debugSb.ToString());
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Timer callback on a thread-pool thread. It stops the timer first, so no second tick is
        /// queued while this one waits on Invoke. It then re-arms the timer only when the server is
        /// still not OK.
        /// </summary>
        private void CheckServerStatus_Ticks(object state)
        {
            _checkServerStatusTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            if (!_abortRequested && null != _rcItem)
            {
                try
                {
                    this.Invoke(new Action(() =>
                    {
                        try
                        {
                            bool serverOK = true;
                            bool serverKeepLoading = false;
                            // Fresh flags for each tick: serverOK starts true and
                            // CheckServerStatus can only clear it, so a tick that finds the server
                            // connected ends the retries.
                            CheckServerStatus(ref serverOK, ref serverKeepLoading);
                            // Checked again after CheckServerStatus because a close may have begun
                            // while it ran.
                            if (!_abortRequested && null != _rcItem)
                            {
                                if (serverOK)
                                {
                                    _rcItem.Icon = Resources.ok_icon;
                                }
                                else
                                {
                                    _checkServerStatusTimer.Change(CHECKSERVERSTATUS_INTERVAL, CHECKSERVERSTATUS_INTERVAL);
                                    // While the state is still transitional, such as starting up
                                    // or connecting, the row keeps the loading icon rather than
                                    // showing an error.
                                    if (serverKeepLoading)
                                    {
                                        _rcItem.Icon = Resources.loading_icon;
                                    }
                                    else
                                    {
                                        _rcItem.Icon = Resources.error_icon;
                                    }
                                }
                            }
                        }
                        catch { }
                    }));
                }
                catch { }
            }
        }

        /// <summary>
        /// Works out the server state from the messenger and writes it to the status line of
        /// _rcItem. Must run on the UI thread. okOut is only ever set to false, never to true, so
        /// callers pass in true. keepLoading is set in every branch: true for "starting up" and
        /// "connecting", false otherwise. Some branches also start or close connections as a side
        /// effect.
        /// </summary>
        private void CheckServerStatus(ref bool okOut, ref bool keepLoading)
        {
            if (!_abortRequested && null != _rcItem)
            {
                bool connected = true;
                string connStatusText = "";
                // A connection thread that is not alive leads to the final else branch, which
                // calls initConnection and reports starting up. Every later state depends on that
                // thread running.
                if (Globals.ThisAddIn.RainMessager.ConnectionThreadIsAlive)
                {
                    if (Globals.ThisAddIn.RainMessager.IsConnected)
                    {
                        _rcItem.SlnBtnVisible = false;
                        // ConnectedServer has three states: true means connected to the server,
                        // null means no answer yet (reconnect and keep loading), and false means
                        // it failed.
                        if (Globals.ThisAddIn.RainMessager.ConnectedServer.HasValue && Globals.ThisAddIn.RainMessager.ConnectedServer.Value)
                        {
                            connStatusText = Resources.String_GENERAL_SERVERSTATE_STARTEDANDCONNECTED;
                            keepLoading = false;

                            // When connected but nobody is logged in and no login dialog is
                            // visible, the remote connection is closed with
                            // CloseConnection_Remote(true). The status text still reports "started
                            // and connected" for this pass.
                            if (!Globals.ThisAddIn.IsLogin && (null == Globals.ThisAddIn.LoginDialog || (null != Globals.ThisAddIn.LoginDialog && !Globals.ThisAddIn.LoginDialog.IsShow)))
                            {
                                Globals.ThisAddIn.RainMessager.CloseConnection_Remote(true);
                            }
                        }
                        else
                        {
                            connected = false;
                            if (!Globals.ThisAddIn.RainMessager.ConnectedServer.HasValue)
                            {
                                keepLoading = true;
                                connStatusText = Resources.String_GENERAL_SERVERSTATE_STARTEDANDCONNECTING;
                                Globals.ThisAddIn.RainMessager.initConnection_Remote(true);
                            }
                            else
                            {
                                keepLoading = false;
                                // The format argument 2 marks this failure, connected to the
                                // messenger but with ConnectedServer false. Argument 1 below marks
                                // the messenger not being connected at all.
                                connStatusText = string.Format(Resources.String_GENERAL_SERVERSTATE_STARTEDBUTCONNECTFAILEDFORMAT, 2);
                            }
                        }
                    }
                    else
                    {
                        connected = false;
                        keepLoading = false;

                        // A positive process ID means the client process exists but is not
                        // reachable, so the row's solution button stays hidden. With no process,
                        // the button is shown so the user can start the client.
                        if (Rain.AddinClient.GetRainClassroomProcessID() > 0)
                        {
                            connStatusText = string.Format(Resources.String_GENERAL_SERVERSTATE_STARTEDBUTCONNECTFAILEDFORMAT, 1);
                            _rcItem.SlnBtnVisible = false;
                        }
                        else
                        {
                            connStatusText = Resources.String_GENERAL_SERVERSTATE_STARTFAILED;
                            _rcItem.SlnBtnVisible = true;
                        }
                    }
                }
                else
                {
                    connected = false;
                    keepLoading = true;
                    connStatusText = Resources.String_GENERAL_SERVERSTATE_STARTINGUP;
                    Globals.ThisAddIn.RainMessager.initConnection(true);
                }

                // A second abort check, because the branches above can call out to the messenger
                // before the row is touched.
                if (_abortRequested || null == _rcItem)
                {
                    return;
                }
                if (null == _lServerStatus)
                {
                    _lServerStatus = DetailsListViewItem.NewItem(_rcItem, Resources.String_GENERAL_SERVERSTATE + ": " + connStatusText);
                }
                else
                {
                    _lServerStatus.Text = Resources.String_GENERAL_SERVERSTATE + ": " + connStatusText;
                }
                if (!connected)
                {
                    okOut = false;
                }
            }
        }

        // 一键修复
        private void RcItem_SlnBtnClick(object sender, EventArgs e)
        {
            string filePath = Rain.AddinClient.GetExePath();
            if (!String.IsNullOrEmpty(filePath))
            {
                Rain.AddinClient._ManualStart = true;
                var form = new ManualStartForm(filePath);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Reads svcVersion from the registry, then falls back to a WebBrowser control, then to
        /// Unknown. The result is never null or empty. On a 64-bit OS the Wow6432Node key is read,
        /// which is the registry view seen by 32-bit programs.
        /// </summary>
        public string GetIEVersion()
        {
            string ret = null;
            try
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    ret = RegistryHelpers.GetRegistryValueStr_HKLM(@"Software\Wow6432Node\Microsoft\Internet Explorer", "svcVersion");
                }
                else
                {
                    ret = RegistryHelpers.GetRegistryValueStr_HKLM(@"Software\Microsoft\Internet Explorer", "svcVersion");
                }
            }
            catch { }
            if (string.IsNullOrEmpty(ret))
            {
                ret = GetIEVersionFromWebBrowser();
            }
            if (string.IsNullOrEmpty(ret))
            {
                ret = Resources.String_GENERAL_UNKNOWN;
            }
            return ret;
        }

        /// <summary>
        /// Off the UI thread, this re-enters GetIEVersion through Invoke. On the UI thread
        /// InvokeRequired is false, so that nested call creates the WebBrowser directly and the
        /// recursion ends after one hop. The WebBrowser control has to be created on the UI thread.
        /// Any exception gives Unknown.
        /// </summary>
        public string GetIEVersionFromWebBrowser()
        {
            string version = null;
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        version = GetIEVersion();
                    }));
                }
                else
                {
                    WebBrowser wb = new WebBrowser();
                    version = wb.Version.ToString();
                }
            }
            catch
            {
                version = Resources.String_GENERAL_UNKNOWN;
            }
            return version;
        }

        /// <summary>
        /// 软件冲突提示
        /// </summary>
        /// <returns></returns>
        public List<string> ConflictPrompt()
        {
            List<string> result = new List<string>();
            try
            {
                string softwareConflictPrompt = Utils.GetUserSettingsValueOnly("APPSETTING__SOFTWARE_CONFLICT_PROMPT");
                string softwareConflictPromptDate = Utils.GetUserSettingsValueOnly("APPSETTING__SOFTWARE_CONFLICT_PROMPT_DATE");
                // The user-settings values override the app settings, but only as a complete pair.
                // If either value is missing, both are read from the app settings, so a list never
                // gets a date from the other source.
                if (string.IsNullOrEmpty(softwareConflictPrompt) || string.IsNullOrEmpty(softwareConflictPromptDate))
                {
                    softwareConflictPrompt = Utils.GetAppSettingsValue("SOFTWARE_CONFLICT_PROMPT");
                    softwareConflictPromptDate = Utils.GetAppSettingsValue("SOFTWARE_CONFLICT_PROMPT_DATE");
                }
                string[] latestPromptData = null;
                try
                {
                    latestPromptData = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(softwareConflictPrompt);
                }
                catch { }
                // Missing, unparsable or empty JSON falls back to the built-in list. Its timestamp
                // is set too, so any server list newer than it will replace it.
                if (null == latestPromptData || latestPromptData.Length == 0)
                {
                    latestPromptData = new string[] { "abdocs office addin", "print2flash", "ispring free", "OneKey 6 Pro", "pocket animation", "Sonta Yun Class" };
                    UPDATED_AT = DEFAULT_SOFTWARE_CONFLICT_PROMPT_UPDATED;
                }
                else
                {
                    // The out argument writes straight into the static field. A failed parse
                    // resets the field to the default below, so a stale value from an earlier call
                    // is never used.
                    if (!string.IsNullOrEmpty(softwareConflictPromptDate) && DateTime.TryParse(softwareConflictPromptDate, out UPDATED_AT))
                    {
                        UPDATED_AT = UPDATED_AT.ToUniversalTime();
                    }
                    else
                    {
                        UPDATED_AT = DEFAULT_SOFTWARE_CONFLICT_PROMPT_UPDATED;
                    }
                }
                try
                {
                    // Request with an 8 * 1000 = 8000 millisecond timeout, sent with the active
                    // user's cookie. A failed request or a parse error leaves the local list
                    // unchanged.
                    CallRet ret = Utils.GetJSON("/api/ppt_global_config/software_conflict_prompt", Globals.ThisAddIn.ActiveUser.Cookie, 8 * 1000, 0, 0);
                    if (ret.OK)
                    {
                        GlobalConfigRet<string[]> retObj = new GlobalConfigRet<string[]>();
                        JsonConvert.PopulateObject(ret.Response, retObj);
                        retObj.modify_time = retObj.modify_time.ToUniversalTime();
                        // The server list wins only if its modify_time is strictly later than the
                        // local timestamp and its data is non-empty. Both times are UTC by this
                        // point, so the comparison does not depend on the local time zone.
                        if (UPDATED_AT < retObj.modify_time && null != retObj.data && null!= retObj.data && retObj.data.Length > 0)
                        {
                            latestPromptData = retObj.data;
                            try
                            {
                                Utils.UpdateAppSettings("SOFTWARE_CONFLICT_PROMPT", Newtonsoft.Json.JsonConvert.SerializeObject(latestPromptData));
                                // Saved in the same yyyy-MM-ddTHH:mm:ssZ form that
                                // DateTime.TryParse reads back above. If writing app settings
                                // throws, the pair goes to user settings, which the next call
                                // reads first.
                                Utils.UpdateAppSettings("SOFTWARE_CONFLICT_PROMPT_DATE", retObj.modify_time.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                            }
                            catch
                            {
                                Utils.UpdateUserSettings("APPSETTING__SOFTWARE_CONFLICT_PROMPT", Newtonsoft.Json.JsonConvert.SerializeObject(latestPromptData));
                                Utils.UpdateUserSettings("APPSETTING__SOFTWARE_CONFLICT_PROMPT_DATE", retObj.modify_time.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                            }
                        }
                    }
                }
                catch { }
                List<string> addinList = new List<string>();
                // COM add-ins are listed on the add-in's dispatcher thread because the office
                // object model is called from that thread. Only connected add-ins are kept, with
                // their ProgIds lowercased so the matches below ignore case.
                Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        var addins = Globals.ThisAddIn.Application.COMAddIns;
                        // The COM collection is 1-based, so the loop runs from 1 to Count
                        // inclusive.
                        for (int i = 1; i <= addins.Count; i++)
                        {
                            var addinItem = addins.Item(i);
                            if (addinItem.Connect)
                            {
                                addinList.Add(addinItem.ProgId.ToLower());
                            }
                        }
                    }
                    catch { };
                }));
                // Maps lowercased list entries to fragments that are searched for inside ProgIds.
                // An entry missing from the map is searched for as its own lowercased text.
                Dictionary<string, string> proDict = new Dictionary<string, string>();
                proDict["abdocs office addin"] = "acerpowerpointaddin";
                proDict["print2flash"] = "print2flash";
                proDict["ispring free"] = "ispringfree";
                proDict["onekey 6 pro"] = "onekey";
                proDict["pocket animation"] = "pocketanimation";
                proDict["sonta yun class"] = "sontayunclass";
                if (latestPromptData != null && latestPromptData.Length > 0)
                {
                    // Walking from the last entry to the first means the result lists matches in
                    // reverse list order.
                    for (int i = latestPromptData.Length - 1; i >= 0; i--)
                    {
                        bool installed = false;
                        string item = latestPromptData[i].ToLower();
                        string key = item;
                        if (proDict.ContainsKey(item))
                        {
                            key = proDict[item];
                        }
                        foreach (var tmpaddin in addinList)
                        {
                            // A substring test, not equality. For example, the entry "onekey 6
                            // pro" maps to "onekey" and matches any connected ProgId containing
                            // "onekey". The entry is added once, however many ProgIds match.
                            if (tmpaddin.Contains(key))
                            {
                                installed = true;
                            }
                        }
                        if (installed)
                        {
                            result.Add(item);
                        }
                    }
                }
            }
            catch { }
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree: MainPanel holds LogFolderBtn and ResultPanel, which in turn
        /// holds ResultListView. It also wires the form's lifecycle events.
        /// ComponentResourceManager applies the default resources here. ApplyResources later
        /// reapplies them for the current culture.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DiagnosisForm));
            this.CancelBtn = new Button();
            this.TitleLabel = new Label();
            this.MainPanel = new Panel();
            this.LogFolderBtn = new Button();
            this.ResultPanel = new Panel();
            this.ResultListView = new DetailsListView();
            this.MainPanel.SuspendLayout();
            this.ResultPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // CancelBtn
            // 
            resources.ApplyResources(this.CancelBtn, "CancelBtn");
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.FlatAppearance.BorderSize = 0;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.UseVisualStyleBackColor = false;
            this.CancelBtn.Click += new EventHandler(this.CancelBtn_Click);
            this.CancelBtn.MouseEnter += new EventHandler(this.CancelBtn_MouseEnter);
            this.CancelBtn.MouseLeave += new EventHandler(this.CancelBtn_MouseLeave);
            // 
            // TitleLabel
            // 
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.ForeColor = Color.FromArgb(51, 51, 51);
            this.TitleLabel.Name = "TitleLabel";
            // 
            // MainPanel
            // 
            resources.ApplyResources(this.MainPanel, "MainPanel");
            this.MainPanel.BackColor = Color.FromArgb(248, 248, 248);
            this.MainPanel.Controls.Add(this.LogFolderBtn);
            this.MainPanel.Controls.Add(this.ResultPanel);
            this.MainPanel.Name = "MainPanel";
            // 
            // LogFolderBtn
            // 
            resources.ApplyResources(this.LogFolderBtn, "LogFolderBtn");
            this.LogFolderBtn.BackColor = Color.White;
            this.LogFolderBtn.FlatAppearance.BorderColor = Color.FromArgb(80, 150, 245);
            this.LogFolderBtn.ForeColor = Color.FromArgb(80, 150, 245);
            this.LogFolderBtn.Name = "LogFolderBtn";
            this.LogFolderBtn.UseVisualStyleBackColor = false;
            this.LogFolderBtn.Click += new EventHandler(this.LogFolderBtn_Click);
            this.LogFolderBtn.MouseEnter += new EventHandler(this.Btn_MouseEnter);
            this.LogFolderBtn.MouseLeave += new EventHandler(this.Btn_MouseLeave);
            // 
            // ResultPanel
            // 
            resources.ApplyResources(this.ResultPanel, "ResultPanel");
            this.ResultPanel.BackColor = Color.White;
            this.ResultPanel.Controls.Add(this.ResultListView);
            this.ResultPanel.Name = "ResultPanel";
            this.ResultPanel.Paint += new PaintEventHandler(this.ResultPanel_Paint);
            // 
            // ResultListView
            // 
            resources.ApplyResources(this.ResultListView, "ResultListView");
            this.ResultListView.BackColor = Color.White;
            this.ResultListView.Name = "ResultListView";
            // 
            // DiagnosisForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.TitleLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DiagnosisForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.FormClosing += new FormClosingEventHandler(this.DiagnosisForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.DiagnosisForm_FormClosed);
            this.Load += new EventHandler(this.DiagnosisForm_Load);
            this.Paint += new PaintEventHandler(this.DiagnosisForm_Paint);
            this.MainPanel.ResumeLayout(false);
            this.ResultPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
