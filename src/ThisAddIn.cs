/*
 * Keeps the add-in's shared runtime state and the helpers around it. Lazily created per-lesson
 * tables map interop presentations and slides to lesson objects. Per-culture temp picture files
 * are written on first use and cached. Host version details are detected once and cached. Setting
 * the active lesson recreates the message form, notifies the messager and starts a once-a-second
 * polling thread. That thread takes the lock on _SlideShowHash and does all interop work on the
 * dispatcher thread. It saves and blanks the transitions of the starting and selected slides, then
 * restores them when the selection moves or the lesson ends. Several helpers re-enter themselves
 * through Dispatcher.Invoke when called off the dispatcher thread, so Dispatcher must be set
 * before they run.
 */
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;

using MessageBox = System.Windows.Forms.MessageBox;
using Microsoft.Office.Tools;

using Application = Microsoft.Office.Interop.PowerPoint.Application;
using System.Windows;
using Rain.Lesson;
using System.Collections.Concurrent;
using System.Windows.Threading;
using Microsoft.Office.Interop.PowerPoint;

using RainData;
using RainUtils;
using Rain.Conf;
using Rain.Definations;

namespace Rain
{
public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
{
    /// <summary>
    /// Returns the table for this lesson, creating an empty one when the key is missing or maps to
    /// null, so later calls with the same id get the same instance.
    /// </summary>
    public Dictionary<Microsoft.Office.Interop.PowerPoint.Presentation, Rain.Lesson.Presentation> SlideShowTable(string lessonId)
    {
        if (!LessonSlideShowTables.ContainsKey(lessonId) || LessonSlideShowTables[lessonId] == null)
        {
            LessonSlideShowTables[lessonId] = new Dictionary<Microsoft.Office.Interop.PowerPoint.Presentation, Rain.Lesson.Presentation>();
        }
        return LessonSlideShowTables[lessonId];
    }
    /// <summary>
    /// Does nothing for a null or unknown id; after removal, the next SlideShowTable call for that
    /// id starts again from an empty table.
    /// </summary>
    public void RemoveSlideShowTable(string lessonId)
    {
        if (lessonId != null && LessonSlideShowTables.ContainsKey(lessonId))
        {
            LessonSlideShowTables.Remove(lessonId);
        }
    }
    /// <summary>
    /// Same lazy get-or-create rule as SlideShowTable, but for the slide-to-lesson-slide table.
    /// </summary>
    public Dictionary<Microsoft.Office.Interop.PowerPoint.Slide, Rain.Lesson.Slide> LessonSlideTable(string lessonId)
    {
        if (!LessonSlideTables.ContainsKey(lessonId) || LessonSlideTables[lessonId] == null)
        {
            LessonSlideTables[lessonId] = new Dictionary<Microsoft.Office.Interop.PowerPoint.Slide, Rain.Lesson.Slide>();
        }
        return LessonSlideTables[lessonId];
    }
    public void RemoveLessonSlideTable(string lessonId)
    {
        if (lessonId != null && LessonSlideTables.ContainsKey(lessonId))
        {
            LessonSlideTables.Remove(lessonId);
        }
    }
    /// <summary>
    /// The stored flag is kept as set, but the getter reports false while the message form exists
    /// and PIsActive is true; the stored value shows again once the form is inactive or gone.
    /// </summary>
    public bool CurrentSlideHasVideoOrAnimation 
    { 
        get
        {
            if (_msgNetForm != null && _msgNetForm.PIsActive)
            {
                return false;
            }
            return _currentSlideHasVideoOrAnimation;
        }
        set
        {
            _currentSlideHasVideoOrAnimation=value;
        }
    }

    /// <summary>
    /// Picks the resource culture, falling back to the current culture, and caches one file path
    /// per culture name, so for example two cultures such as "en-US" and "fr-FR" each get their own
    /// file.
    /// </summary>
    public string ProblemSettingsPicturePath
    {
        get
        {
            var culture = RainData.Properties.Resources.Culture;

            if (culture == null)
            {
                culture = System.Globalization.CultureInfo.CurrentCulture;
            }

            // The file is rewritten when there is no entry, the entry is null or empty, or the
            // file has been deleted from disk since it was cached.
            if (!_problemSettingsPicturePaths.ContainsKey(culture.Name) || string.IsNullOrEmpty(_problemSettingsPicturePaths[culture.Name]) || !File.Exists(_problemSettingsPicturePaths[culture.Name]))
            {
                try
                {
                    // GetTempFileName creates a new unique file, and the resource's Save writes
                    // its content over that path.
                    _problemSettingsPicturePaths[culture.Name] = Path.GetTempFileName();
                    RainData.Properties.Resources.Settings_Shape.Save(_problemSettingsPicturePaths[culture.Name]);
                }
                catch
                {
                    // On any failure the entry is set to null, so the getter returns null and the
                    // next access tries again, because null counts as missing.
                    _problemSettingsPicturePaths[culture.Name] = null;
                }
            }

            return _problemSettingsPicturePaths[culture.Name];
        }
    }

    /// <summary>
    /// Same per-culture temp-file cache as ProblemSettingsPicturePath, but it writes the
    /// VideoBack_Shape resource.
    /// </summary>
    public string VideoBackgroundPicturePath
    {
        get
        {
            var culture = RainData.Properties.Resources.Culture;

            if (culture == null)
            {
                culture = System.Globalization.CultureInfo.CurrentCulture;
            }

            if (!_videoBackgroundPicturePaths.ContainsKey(culture.Name) || string.IsNullOrEmpty(_videoBackgroundPicturePaths[culture.Name]) || !File.Exists(_videoBackgroundPicturePaths[culture.Name]))
            {
                try
                {
                    _videoBackgroundPicturePaths[culture.Name] = Path.GetTempFileName();
                    RainData.Properties.Resources.VideoBack_Shape.Save(_videoBackgroundPicturePaths[culture.Name]);
                }
                catch
                {
                    _videoBackgroundPicturePaths[culture.Name] = null;
                }
            }

            return _videoBackgroundPicturePaths[culture.Name];
        }
    }

    /// <summary>
    /// Same per-culture temp-file cache as ProblemSettingsPicturePath, but it writes the
    /// AudioBack_Shape resource.
    /// </summary>
    public string AudioBackgroundPicturePath
    {
        get
        {
            var culture = RainData.Properties.Resources.Culture;

            if (culture == null)
            {
                culture = System.Globalization.CultureInfo.CurrentCulture;
            }

            if (!_audioBackgroundPicturePaths.ContainsKey(culture.Name) || string.IsNullOrEmpty(_audioBackgroundPicturePaths[culture.Name]) || !File.Exists(_audioBackgroundPicturePaths[culture.Name]))
            {
                try
                {
                    _audioBackgroundPicturePaths[culture.Name] = Path.GetTempFileName();
                    RainData.Properties.Resources.AudioBack_Shape.Save(_audioBackgroundPicturePaths[culture.Name]);
                }
                catch
                {
                    _audioBackgroundPicturePaths[culture.Name] = null;
                }
            }

            return _audioBackgroundPicturePaths[culture.Name];
        }
    }

    /// <summary>
    /// Same per-culture temp-file cache as ProblemSettingsPicturePath, but it writes the
    /// InteractionToolkit_Shape resource.
    /// </summary>
    public string ToolkitBackgroundPicturePath
    {
        get
        {
            var culture = RainData.Properties.Resources.Culture;

            if (culture == null)
            {
                culture = System.Globalization.CultureInfo.CurrentCulture;
            }

            if (!_toolkitBackgroundPicturePaths.ContainsKey(culture.Name) || string.IsNullOrEmpty(_toolkitBackgroundPicturePaths[culture.Name]) || !File.Exists(_toolkitBackgroundPicturePaths[culture.Name]))
            {
                try
                {
                    _toolkitBackgroundPicturePaths[culture.Name] = Path.GetTempFileName();
                    RainData.Properties.Resources.InteractionToolkit_Shape.Save(_toolkitBackgroundPicturePaths[culture.Name]);
                }
                catch
                {
                    _toolkitBackgroundPicturePaths[culture.Name] = null;
                }
            }

            return _toolkitBackgroundPicturePaths[culture.Name];
        }
    }

    /// <summary>
    /// A value of 0 means the version has not been detected yet; if detection fails the value stays
    /// 0, and every access runs detection again.
    /// </summary>
    internal ApplicationVersion AppVersion
    {
        get
        {
            if (_appVersion == 0)
                AdjustAppVersion();

            return _appVersion;
        }
    }

    /// <summary>
    /// Runs detection on the dispatcher thread. When called from another thread, it re-invokes
    /// itself there synchronously.
    /// </summary>
    void AdjustAppVersion()
    {
        try
        {
            if (Globals.ThisAddIn.Dispatcher.CheckAccess())
            {
                // If any of these three executables sits in the host's folder, the host is treated
                // as WPP and the version string is not read.
                if (File.Exists(Path.Combine(Application.Path, "wpp.exe")) || File.Exists(Path.Combine(Application.Path, "wpsoffice.exe")) || File.Exists(Path.Combine(Application.Path, "wps.exe")))
                {
                    _appVersion = ApplicationVersion.WPP;
                }
                else
                {
                    // Collects the digits before the first dot, skipping any other characters:
                    // "16.0" gives "16" and "v14.0" gives "14", which is then cast to
                    // ApplicationVersion.
                    string version = Application.Version;
                    string subVersion = "";
                    foreach (var c in version)
                    {
                        if (c == '.') break;

                        if (c >= '0' && c <= '9')
                            subVersion += (c.ToString());
                    }

                    if (!string.IsNullOrEmpty(subVersion))
                    {
                        try
                        {
                            // A digit run too long for Int32 throws here and is swallowed, leaving
                            // _appVersion at 0.
                            _appVersion = (ApplicationVersion)Convert.ToInt32(subVersion);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            else
            {
                Globals.ThisAddIn.Dispatcher.Invoke(() => AdjustAppVersion());
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Reads the registry value only on WPP hosts and only while the cache is null or empty. A
    /// failed read is swallowed and retried on the next call; on other hosts the cached field is
    /// returned unchanged.
    /// </summary>
    internal string GetWPPVersion()
    {
        if (Globals.ThisAddIn.AppVersion == ApplicationVersion.WPP)
        {
            if (string.IsNullOrEmpty(_wpsVersion))
            {
                try
                {
                    _wpsVersion = RegistryHelpers.GetRegistryValueStr(@"Software\Kingsoft\Office\6.0\Common", "Version");
                }
                catch
                {
                }
            }
        }

        return _wpsVersion;
    }

    /// <summary>
    /// Always returns true. client is "wps" for WPP hosts and "ppt" otherwise, and a null version
    /// is turned into an empty string, so callers never get null out.
    /// </summary>
    internal bool GetAppVersionInfo(out string client, out string clientVersion)
    {
        clientVersion = null;
        if (Globals.ThisAddIn.AppVersion == ApplicationVersion.WPP)
        {
            client = "wps";
            clientVersion = GetWPPVersion();
        }
        else
        {
            client = "ppt";
            clientVersion = GetApplicationVersion();
        }

        if (clientVersion == null)
        {
            clientVersion = string.Empty;
        }

        return true;
    }

    /// <summary>
    /// Caches Application.Version. Off the dispatcher thread it calls itself through Invoke and
    /// stores the result of that inner call. Failures are logged, and the result stays null or
    /// empty, so the next call tries again.
    /// </summary>
    private string GetApplicationVersion()
    {
        if (string.IsNullOrEmpty(_pptVersion))
        {
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    _pptVersion = Globals.ThisAddIn.Application.Version;
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() => _pptVersion = GetApplicationVersion());
                }
            }
            catch (Exception exp)
            {
                Globals.ThisAddIn.log("GetApplicationVersion Failed." + exp.ToString(), LogLevel.Except, null);
            }
        }

        return _pptVersion;
    }

    /// <summary>
    /// Per-user deployment wins over the host check: it gives "2007" even on a WPP host. Otherwise
    /// WPP gives "WPS" and every other host gives "2010".
    /// </summary>
    internal string GetOfficeVersionFlag()
    {
        string version = "2010";
        if (FuncStatus.DeployedForCurUser)
            version = "2007";
        else
        {
            if (Globals.ThisAddIn.AppVersion == ApplicationVersion.WPP)
            {
                version = "WPS";
            }
        }
        return version;
    }

    public RainUser ActiveUser
    {
        get
        {
            return _user;
        }
    }

    public System.Windows.Threading.Dispatcher Dispatcher
    {
        get
        {
            return _dispatcher;
        }
    }

    public RainLesson ActiveLesson
    {
        get
        {
            return _lesson;
        }

        // The message form is closed and dropped on every assignment, even when the same lesson is
        // set again.
        set
        {
            if (_msgNetForm != null)
            {
                _msgNetForm.Close();
                _msgNetForm = null;
            }

            // Both null counts as no change, one side null or different Ids counts as a change,
            // and the same Id counts as no change.
            bool lessonChanged = false;
            if (_lesson == null && value == null)
            {
                lessonChanged = false;
            }
            else if (_lesson == null || value == null || _lesson.Id != value.Id)
            {
                lessonChanged = true;
            }

            // Stored before the polling thread starts, because SlideShowSetting reads ActiveLesson
            // to decide what to do.
            _lesson = value;
            // Only a lesson with a non-empty Id starts the transition polling and gets a new
            // message form; a failed form construction leaves _msgNetForm null.
            if (value != null && !string.IsNullOrEmpty(value.Id))
            {
                StartToAdjustSlideSettings();
                try
                {
                    _msgNetForm = new NTWinInfo();
                }
                catch
                {
                }

                if (lessonChanged)
                {
                    try
                    {
                        // The full lesson is serialized into the message only when the lesson
                        // actually changed, and send failures are ignored.
                        RainMessager.WSSendQ(new
                            { type = "updatelesson", from = "addin", data = Newtonsoft.Json.JsonConvert.SerializeObject(_lesson) }, false);
                    }
                    catch
                    {
                        
                    }
                }
            }
            else if (lessonChanged)
            {
                try
                {
                    // Clearing the lesson, or setting one with an empty Id, sends updatelesson
                    // with no data field.
                    RainMessager.WSSendQ(new { type = "updatelesson", from = "addin" }, false);
                }
                catch
                {

                }
            }
        }
    }


    /// <summary>
    /// Runs on a background thread so startup does not wait on the lookups, and that thread does
    /// not keep the process alive. Every failure is swallowed.
    /// </summary>
    private static void LogOSInfo()
    {
        try
        {
            new Thread(() => 
            {
                try
                {
                    Globals.ThisAddIn.log("OSCaption       = " + MachineInfo.GetOSCaption(), LogLevel.Info, null);
                    string osVersion = MachineInfo.GetOSVersion();
                    Globals.ThisAddIn.log("OSVersion       = " + osVersion, LogLevel.Info, null);
                    bool x64 = Environment.Is64BitOperatingSystem;
                    Globals.ThisAddIn.log("OSx64           = " + x64, LogLevel.Info, null);

                    // The browser registry values and the process name are logged only when the OS
                    // version is empty or Rain.Data.Utils.VersionCompare("10.0", osVersion)
                    // returns true.
                    if (string.IsNullOrEmpty(osVersion) || Rain.Data.Utils.VersionCompare("10.0", osVersion))
                    {
                        // On 64-bit systems both the native key and the Wow6432Node key are
                        // logged, because 32-bit and 64-bit registry views can hold different
                        // values.
                        if (x64)
                        {
                            Globals.ThisAddIn.log("IEx64 svcVersion = " + RegistryHelpers.GetRegistryValueStr_HKLM(@"SOFTWARE\Microsoft\Internet Explorer", "svcVersion"), LogLevel.Info, null);
                            Globals.ThisAddIn.log("IEx64 Version   = " + RegistryHelpers.GetRegistryValueStr_HKLM(@"SOFTWARE\Microsoft\Internet Explorer", "Version"), LogLevel.Info, null);

                            Globals.ThisAddIn.log("IEx86 svcVersion = " + RegistryHelpers.GetRegistryValueStr_HKLM(@"SOFTWARE\Wow6432Node\Microsoft\Internet Explorer", "svcVersion"), LogLevel.Info, null);
                            Globals.ThisAddIn.log("IEx86 Version   = " + RegistryHelpers.GetRegistryValueStr_HKLM(@"SOFTWARE\Wow6432Node\Microsoft\Internet Explorer", "Version"), LogLevel.Info, null);
                        }
                        else
                        {
                            Globals.ThisAddIn.log("IE svcVersion   = " + RegistryHelpers.GetRegistryValueStr_HKLM(@"SOFTWARE\Microsoft\Internet Explorer", "svcVersion"), LogLevel.Info, null);
                            Globals.ThisAddIn.log("IE Version      = " + RegistryHelpers.GetRegistryValueStr_HKLM(@"SOFTWARE\Microsoft\Internet Explorer", "Version"), LogLevel.Info, null);
                        }
                        try
                        {
                            var p = Process.GetCurrentProcess();
                            Globals.ThisAddIn.log("CurrentProcess  = " + p.MainModule.ModuleName, LogLevel.Info, null);
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                { }
            }) { IsBackground = true }.Start();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Does nothing while the ribbon is not created yet; errors are logged at Fatal level instead
    /// of being thrown.
    /// </summary>
    internal void ResetSwitchBtnsOfConfigIndexes()
    {
        try
        {
            //重置配置索引切换按钮状态
            if (Globals.Ribbons != null && Globals.Ribbons.RainRibbon != null)
            {
                Globals.Ribbons.RainRibbon.ResetSwitchConfigIndexBtns();
                Globals.Ribbons.RainRibbon.ResetSwitchConfigIndexUI();
            }
        }
        catch (System.Exception exp)
        {
            Globals.ThisAddIn.log("Reset Switch Btns of ConfigIndexes Failed. " + exp.ToString(), LogLevel.Fatal, null);
        }
    }

    /// <summary>
    /// Only logs the exception. It does not set e.Handled, so the dispatcher's default handling
    /// still follows.
    /// </summary>
    private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        try
        {
            string exp = null;
            if (e.Exception != null)
            {
                exp = e.Exception.ToString();
            }
            else
            {
                exp = e.ToString();
            }
            Globals.ThisAddIn.log("Dispatcher exception: " + exp, LogLevel.Fatal, null);
        }
        catch
        {
        }
    }

    private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
    {
        try
        {
            string exp = null;
            if (e.Exception != null)
            {
                exp = e.Exception.ToString();
            }
            else
            {
                exp = e.ToString();
            }
            Globals.ThisAddIn.log("UI thread exception: " + exp, LogLevel.Fatal, null);
        }
        catch
        {
        }
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        try
        {
            string exp = null;
            // ExceptionObject does not have to be an Exception, so any other object falls back to
            // the event args' ToString.
            if (e.ExceptionObject != null && e.ExceptionObject is Exception)
            {
                exp = (e.ExceptionObject as Exception).ToString();
            }
            else
            {
                exp = e.ToString();
            }
            Globals.ThisAddIn.log("Current domain exception: " + exp, LogLevel.Fatal, null);
        }
        catch
        {
        }
    }

    /// <summary>
    /// 读取用户设置中保存的配置索引
    /// </summary>
    private static void ReadUserSettings_ConfigIndex()
    {
        try
        {
            // The saved index is stored as a string; an empty or non-numeric value skips the
            // comparison, and diff stays true.
            string uscfgindex = Properties.Settings.Default.CONFIG_INDEX;

            int cindex = Config.CONFIG_INDEX;
            // Starting from true means a missing or unparsable saved value is overwritten with the
            // current index below.
            bool diff = true;
            if (!string.IsNullOrEmpty(uscfgindex) && int.TryParse(uscfgindex, out cindex))
            {
                // With a specified default index, the saved value is only compared with that
                // default and no switch happens here.
                if (Config.IsDefaultConfigIndexSpecified)
                {
                    diff = ConfigHelper.CurDefaultConfigIndexValue != cindex;
                }
                else
                {
                    //判断是否需要切换配置索引
                    int cidx = ConfigHelper.GetValidConfigIndex(Config.CONFIG_INDEXES, cindex);
                    diff = (cidx != cindex);
                    if (cidx != Config.CONFIG_INDEX)
                    {
                        Globals.ThisAddIn.SwitchConfigIndex(cidx, false);
                    }
                }
            }

            // Writes Config.CONFIG_INDEX as it stands after any switch above, saves settings, then
            // calls SetUserConfig; errors are ignored.
            if (diff)
            {
                try
                {
                    Properties.Settings.Default.CONFIG_INDEX = Config.CONFIG_INDEX.ToString();
                    Properties.Settings.Default.Save();
                    Globals.ThisAddIn.SetUserConfig();
                }
                catch
                {
                    ;
                }
            }
        }
        catch
        {

        }
    }

    private static void ReadUserSettings_SharedDesktop()
    {
        // The user setting wins; the app setting is read only when the user value is null or
        // empty.
        string shd = Utils.GetUserSettingsValue("APPSETTING__SHARED_DESKTOP");
        if (string.IsNullOrEmpty(shd))
        {
            shd = Utils.GetAppSettingsValue("SHARED_DESKTOP");
        }
        // Case-insensitive "true" enables the shared version; null or any other text disables it.
        if (shd != null && shd.ToLower() == "true")
        {
            Globals.ThisAddIn.SharedVersion = true;
        }
        else
        {
            Globals.ThisAddIn.SharedVersion = false;
        }
    }

    internal void ReadUserSettings_ShowDanmuAnim()
    {
        try
        {
            string sda = Properties.Settings.Default.SHOWDANMUANIM;
            // Defaults to on: an empty setting or a case-insensitive "true" enables the animation,
            // and anything else disables it.
            if (string.IsNullOrEmpty(sda) || sda.ToLower() == "true")
            {
                LocalShowDanmuAnim = true;
            }
            else
            {
                LocalShowDanmuAnim = false;
            }
        }
        catch
        {
        }
    }

    internal void ReadUserSettings_SlideNavInterval()
    {
        string sni = Properties.Settings.Default.SLIDENAVINTERVAL;
        // TryParse overwrites ni, so 2500 is never used as a fallback; an unparsable setting
        // leaves LocalSlideNavInterval unchanged.
        int ni = 2500;
        if (int.TryParse(sni, out ni))
        {
            LocalSlideNavInterval = ni;
            // Negative values are clamped, so "-50" becomes 0.
            if (LocalSlideNavInterval < 0)
            {
                LocalSlideNavInterval = 0;
            }
        }
    }

    internal void ReadUserSettings_SlideWidth4Export()
    {
        string wids = Properties.Settings.Default.SLIDEWIDTH4EXPORTING;
        int wid = 1280;
        // An unparsable value leaves LocalSlideWidth4Export unchanged; a parsed value below 320,
        // such as "200", is raised to 320.
        if (int.TryParse(wids, out wid))
        {
            LocalSlideWidth4Export = wid;
            if (LocalSlideWidth4Export < 320)
            {
                LocalSlideWidth4Export = 320;
            }
        }
    }

    public void CloseStartingRCMsgForm(System.Windows.Forms.DialogResult dialogResult= System.Windows.Forms.DialogResult.Cancel)
    {
        try
        {

            // Checked once before marshaling and again on the dispatcher thread, because the mask
            // can close in between.
            if (_isStartingRC && HasForm && RainMsgFormSmall != null)
            {
                if (Dispatcher.CheckAccess())
                {
                    if (_isStartingRC && HasForm && RainMsgFormSmall != null)
                    {
                        // Cancel, or no pending login, closes the mask at once with the given
                        // result.
                        if (dialogResult == System.Windows.Forms.DialogResult.Cancel ||
                                    !ShowLoginRequired)
                        {
                            RainMsgFormSmall.CloseDialog(dialogResult);
                        }
                        else
                        {
                            // When a login is pending and the user is not logged in yet, the mask
                            // stays open and WaitForEndOfLogin takes over.
                            if (!IsLogin)
                            {
                                WaitForEndOfLogin();
                            }
                            else
                            {
                                // Once logged in, it shows the launched message and changes the
                                // buttons before closing, so the final text appears as the dialog
                                // ends.
                                RainMsgFormSmall.SetMessage(RainData.Properties.Resources.String_RAINMSG_RCLAUNCHED);
                                RainMsgFormSmall.ShowBtns(false, true);
                                RainMsgFormSmall.CloseDialog(dialogResult);
                            }
                        }
                    }
                }
                else
                {
                    // Invoke is synchronous, so the caller returns only after the dispatcher has
                    // handled the close.
                    Dispatcher.Invoke(() => CloseStartingRCMsgForm(dialogResult));
                }
            }
        }
        catch
        {
        }
    }

    internal bool IsStartingRC
    {
        get
        {
            return _isStartingRC;
        }
    }

    /// <summary>
    /// Returns None when a mask is already showing (only its text is refreshed), when marshaling
    /// fails, or when an exception is swallowed.
    /// </summary>
    public System.Windows.Forms.DialogResult ShowStartingRCMask()
    {
        System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.DialogResult.None;

        try
        {
            if (Dispatcher.CheckAccess())
            {
                // A stale form reference without HasForm is replaced, and HasForm is reset so the
                // dialog below is shown.
                if (!HasForm || RainMsgFormSmall == null)
                {
                    HasForm = false;
                    RainMsgFormSmall = new MessageRainFormSmall();
                }

                RainMsgFormSmall.SetMessage(RainData.Properties.Resources.String_RAINMSG_RCLAUNCHING);
                RainMsgFormSmall.SetCancelBtnTxt(RainData.Properties.Resources.String_GENERAL_CLOSE);
                RainMsgFormSmall.ShowBtns(true, false);


                if (!HasForm)
                {
                    // HasForm and _isStartingRC are set before ShowDialog blocks, so
                    // CloseStartingRCMsgForm calls handled while the dialog is open find the mask
                    // active.
                    HasForm = true;
                    _isStartingRC = true;
                    dialogResult = RainMsgFormSmall.ShowDialog();
                    if (dialogResult == System.Windows.Forms.DialogResult.Cancel)
                    {
                        // Cancel drops every pending login, settings and about-us request, and
                        // cancels any pending config switch by setting it to -1.
                        Globals.ThisAddIn.ShowLoginRequired = false;
                        Globals.ThisAddIn.ShowSettingsRequired = false;
                        Globals.ThisAddIn.ShowAboutUsRequired = false;
                        Globals.ThisAddIn.SwitchingConfigIndexTo = -1;
                    }
                    // After the dialog returns, the state is cleared and the form is dropped, so
                    // the next call builds a fresh one.
                    _isStartingRC = false;

                    HasForm = false;
                    RainMsgFormSmall = null;
                }
            }
            else
            {
                // From another thread it runs synchronously on the dispatcher, and the dialog
                // result is carried back through the captured variable.
                Dispatcher.Invoke(() => dialogResult = ShowStartingRCMask());
            }
        }
        catch
        {
        }


        return dialogResult;
    }


    private void ResourcesManager_OnWriteLanguageConfig(string cultureName)
    {
        try
        {
            Utils.UpdateUserSettings("LANGUAGE", cultureName);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Failures return an empty string rather than throwing into the resource manager.
    /// </summary>
    private string ResourcesManager_OnReadLanguageConfig()
    {
        try
        {
            return Utils.GetUserSettingsValue("LANGUAGE");
        }
        catch
        {
            return string.Empty;
        }
    }

    private void ResourcesManager_CultureChanged(object sender, EventArgs e)
    {
        // No message is sent when the messager has not been created yet.
        if (RainMessager != null)
        {
            RainMessager.WSSendQ(new { type = "updatelang", lang = ResourcesManager.CurrentUsedCultureName }, false);
        }
    }

    /// <summary>
    /// Runs only on hosts whose version is PPT2010 or later; WPS sorts below that in the
    /// comparison. A new polling thread starts only if the last one has ended, so repeated lesson
    /// changes never run two loops at once.
    /// </summary>
    private void StartToAdjustSlideSettings()
    {
        try
        {
            if (AppVersion >= ApplicationVersion.PPT2010)
            {
                if (_thread_AdjustSlideSettings == null ||
                        !_thread_AdjustSlideSettings.IsAlive)
                {
                    _thread_AdjustSlideSettings = new Thread(() =>
                    {
                        try
                        {
                            // Any exception ends this thread quietly, and the next lesson
                            // assignment can start a new one because IsAlive is then false.
                            SlideShowSetting();
                        }
                        catch
                        {
                        }
                    });
                    _thread_AdjustSlideSettings.Start();
                }
            }
        }
        catch (Exception exp)
        {
            Globals.ThisAddIn.log("StartToAdjustSlideSettings Error: " + exp.ToString(), LogLevel.Except, null);
        }
    }

    /// <summary>
    /// This attribute lets the catch blocks below also catch corrupted-state exceptions raised by
    /// interop calls on .NET Framework.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    void SlideShowSetting()
    {
        try
        {
            // Each pass holds the lock on _SlideShowHash and runs all interop work synchronously
            // on the dispatcher thread, then sleeps one second outside the lock.
            while (true)
            {
                lock (_SlideShowHash)
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        Microsoft.Office.Interop.PowerPoint.Presentation activePPT = null;
                        try
                        {
                            // activePPT stays null when there is no login or no lesson, so the
                            // next loop restores cached slides of every presentation.
                            if (IsLogin && ActiveLesson != null &&
                                    !string.IsNullOrEmpty(ActiveLesson.Id))
                            {
                                activePPT = Application.ActivePresentation;
                            }
                            //还原非激活文档
                            foreach (var item in _SlideShowHash)
                            {
                                try
                                {
                                    // Presentations other than the active one get their saved
                                    // transitions back and their lists emptied but kept, so
                                    // switching back to them starts clean.
                                    if (item.Key != activePPT && item.Value != null && item.Value.Count > 0)
                                    {
                                        foreach (var itemv in item.Value)
                                        {
                                            itemv.Key.SlideShowTransition.EntryEffect = itemv.Value.EntryEffect;
                                            itemv.Key.SlideShowTransition.Duration = itemv.Value.Duration;
                                        }
                                        item.Value.Clear();
                                    }
                                }
                                catch
                                {

                                }
                            }

                            // With no active presentation, the whole table is dropped after the
                            // restore.
                            if (activePPT == null)
                            {
                                _SlideShowHash.Clear();
                            }
                        }
                        catch
                        {

                        }

                        try
                        {

                            if (IsLogin && ActiveLesson != null &&
                                    !string.IsNullOrEmpty(ActiveLesson.Id))
                            {
                                //切换当前文档
                                if (!IsSlideShow && Application.ActivePresentation != null)
                                {
                                    if (!_SlideShowHash.ContainsKey(Application.ActivePresentation))
                                    {
                                        _SlideShowHash[Application.ActivePresentation] =
                                            new List<KeyValuePair<Microsoft.Office.Interop.PowerPoint.Slide, Rain.Lesson.SlideShowTransition>>();
                                    }

                                    // spage is the slide-show starting slide and apage is the
                                    // first selected slide. A missing selection throws here, and
                                    // the outer catch skips the rest of this pass.
                                    int spage = Application.ActivePresentation.SlideShowSettings.StartingSlide;
                                    int apage = Application.ActiveWindow.Selection.SlideRange.SlideIndex;

                                    // Iterates backwards so RemoveAt does not shift entries that
                                    // have not been visited yet.
                                    for (int i = _SlideShowHash[Application.ActivePresentation].Count - 1; i >= 0; i--)
                                    {
                                        try
                                        {
                                            var itemv = _SlideShowHash[Application.ActivePresentation][i];
                                            if (itemv.Key.SlideIndex != spage &&
                                                itemv.Key.SlideIndex != apage)
                                            {
                                                itemv.Key.SlideShowTransition.EntryEffect = itemv.Value.EntryEffect;
                                                itemv.Key.SlideShowTransition.Duration = itemv.Value.Duration;
                                                _SlideShowHash[Application.ActivePresentation].RemoveAt(i);

                                            }
                                        }
                                        catch
                                        {
                                            // An entry whose slide can no longer be read is
                                            // dropped without restoring it.
                                            _SlideShowHash[Application.ActivePresentation].RemoveAt(i);
                                        }
                                    }

                                    foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in Application.ActivePresentation.Slides)
                                    {
                                        // A duration of 0.999 is this loop's own marker for a
                                        // slide it has already blanked, so such slides are
                                        // skipped. Example: slide 3 has a 0.5 s effect and is
                                        // selected, so it is cached and blanked. When slide 5 is
                                        // selected, slide 3 gets its 0.5 s effect back and slide 5
                                        // is blanked.
                                        if (slide.SlideShowTransition.EntryEffect !=
                                                PpEntryEffect.ppEffectNone &&
                                                slide.SlideShowTransition.Duration != 0.999f)
                                        {
                                            if (slide.SlideIndex == spage || slide.SlideIndex == apage)
                                            {
                                                bool recordExists = false;
                                                //判断缓存是否已经存在当前幻灯片的切换，存在则更新值
                                                foreach (var item in _SlideShowHash[Application.ActivePresentation])
                                                {
                                                    // Matching is by slide index. A new transition set
                                                    // by the user on an already cached slide replaces
                                                    // the saved values, so a later restore brings back
                                                    // the newest choice.
                                                    if (item.Key.SlideIndex == slide.SlideIndex)
                                                    {
                                                        item.Value.EntryEffect = slide.SlideShowTransition.EntryEffect;
                                                        item.Value.Duration = slide.SlideShowTransition.Duration;
                                                        recordExists = true;
                                                        break;
                                                    }
                                                }

                                                if (!recordExists)
                                                {
                                                    //缓存
                                                    var ssttn = new Rain.Lesson.SlideShowTransition
                                                    {
                                                        EntryEffect = slide.SlideShowTransition.EntryEffect,
                                                        Duration = slide.SlideShowTransition.Duration
                                                    };
                                                    _SlideShowHash[Application.ActivePresentation].Add(new KeyValuePair<Microsoft.Office.Interop.PowerPoint.Slide, Rain.Lesson.SlideShowTransition>(slide, ssttn));
                                                }

                                                slide.SlideShowTransition.EntryEffect = PpEntryEffect.ppEffectNone;
                                                slide.SlideShowTransition.Duration = 0.999F;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without a login or lesson, the active presentation's cached
                                // slides are restored and its entry removed; with no presentation
                                // open the access throws and is caught.
                                if (_SlideShowHash.ContainsKey(Application.ActivePresentation))
                                {
                                    //还原所有文档
                                    foreach (var item in _SlideShowHash[Application.ActivePresentation])
                                    {
                                        item.Key.SlideShowTransition.EntryEffect = item.Value.EntryEffect;
                                        item.Key.SlideShowTransition.Duration = item.Value.Duration;
                                    }
                                    _SlideShowHash[Application.ActivePresentation].Clear();
                                    _SlideShowHash.Remove(Application.ActivePresentation);
                                }
                            }
                        }
                        catch
                        {

                        }
                    });

                    // The thread exits only when no lesson is active and every cached transition
                    // has been restored and cleared.
                    if (!IsLogin || ActiveLesson == null || 
                            string.IsNullOrEmpty(ActiveLesson.Id))
                    {
                        if (_SlideShowHash.Count == 0)
                        {
                            break;
                        }
                    }
                }

                Thread.Sleep(1000);
            }
        }
        catch
        {
        }
    }

    private void DoAfterShapeSizeChange(Microsoft.Office.Interop.PowerPoint.Shape shp)
    {
        // The board fills the slide height, with a width of 0.56 × height; for example a
        // 540-point-high slide gives about 302.4.
        if (PPTTagUtils.GetShapeTag(shp, PPTTagUtils.PROBLEM_TAG) == "ProblemRemarkBoard")
        {
            shp.Height = Globals.ThisAddIn.Application.ActivePresentation.PageSetup.SlideHeight;
            shp.Width = shp.Height * 0.56f;
        }
        else if (PPTTagUtils.GetShapeTag(shp, PPTTagUtils.PROBLEM_TAG) == "ProblemRemark")
        {
            // The remark must sit in a column starting 30 points to the right of the slide. For a
            // 960 × 540 slide it runs from 990 to about 1292.4.
            float slideHeight = Globals.ThisAddIn.Application.ActivePresentation.PageSetup.SlideHeight;
            float pnWidth = (slideHeight * 0.56f);
            float startPos = Globals.ThisAddIn.Application.ActivePresentation.PageSetup.SlideWidth + 30;
            float endPos = startPos + pnWidth;
            // A shape outside the column snaps to its left edge and is narrowed only if it still
            // overflows. A shape at 1200 with width 200 moves to 990 and keeps its width.
            if (shp.Left + shp.Width > endPos || shp.Left < startPos)
            {
                shp.Left = startPos;
                if (shp.Left + shp.Width > endPos)
                {
                    shp.Width = pnWidth;
                }
            }
            // Vertically out-of-range shapes move to a top of 100 and are shortened only if
            // needed, so for a 540-point slide the height becomes at most 440.
            if (shp.Top + shp.Height > slideHeight || shp.Top < 0)
            {
                shp.Top = 100;
                if (shp.Top + shp.Height > slideHeight)
                {
                    shp.Height = slideHeight - 100;
                }
            }
        }
    }

    private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
    {
    }

    public void SetMsgNetLocation()
    {
        if (!IsSlideShow)
        {
            try
            {
                // Window coordinates from the host are multiplied by 96/72 to give form units; for
                // example 720 becomes 960.
                msgForm.Width = Globals.ThisAddIn.Application.ActiveWindow.Width * 96.0F / 72.0F;
                msgForm.Height = Globals.ThisAddIn.Application.ActiveWindow.Height * 96.0F / 72.0F;
                msgForm.Left = Globals.ThisAddIn.Application.ActiveWindow.Left * 96.0F / 72.0F;
                msgForm.Top = Globals.ThisAddIn.Application.ActiveWindow.Top * 96.0F / 72.0F;

                try
                {
                    // In normal view the SplitHorizontal percentage is cut off the left. With a
                    // width of 960 and a split of 20, 192 is removed, giving left + 192 and width
                    // 768.
                    if (Globals.ThisAddIn.Application.ActiveWindow.ViewType ==
                            PpViewType.ppViewNormal)
                    {
                        double decw = msgForm.Width * Globals.ThisAddIn.Application.ActiveWindow.SplitHorizontal / 100.0;
                        msgForm.Left += decw;
                        msgForm.Width -= decw;
                    }
                }
                catch
                {
                }
            }
            catch
            {
                // If any window value cannot be read, the form falls back to the stored aWidth,
                // aHeight, aLeft and aTop, which are also used during a slide show.
                msgForm.Width = aWidth;
                msgForm.Height = aHeight;
                msgForm.Left = aLeft;
                msgForm.Top = aTop;
            }
        }
        else
        {
            msgForm.Width = aWidth;
            msgForm.Height = aHeight;
            msgForm.Left = aLeft;
            msgForm.Top = aTop;
        }
    }
}
}
