/*
 * Reconciles add-in settings from a settings file kept under the local application data folder
 * with the per-user configuration, and routes PowerPoint selection changes to the add-in's video
 * buttons, interaction buttons, problem panes and fill-in side boxes. GetUserConfig copies plain
 * keys straight into user settings when they differ. Keys prefixed with APPSETTING__ are gathered
 * first and then accepted or blanked by date-based rules, with CheckAppSettings handling each
 * date/data pair. The clearing methods share one reentrancy flag and delete each presentation's
 * temporary directory before dropping its entry. Side boxes and video button strips are kept one
 * per presentation in lookup tables, created lazily and collapsed or closed by key.
 */
using System;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Rain.Lesson;
using Rain.Video;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Presentation = Microsoft.Office.Interop.PowerPoint.Presentation;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Slide = Microsoft.Office.Interop.PowerPoint.Slide;

namespace Rain
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        #region 处理微信端编辑过的教学资料信息及设置
        /// <summary>
        /// 处理微信端编辑过的教学资料信息及设置
        /// </summary>
        private void GetUserConfig()
        {
            Globals.ThisAddIn.log("按钮配置测试");
            try
            {
                // The settings file is looked for in this folder under the same file name as the
                // opened user configuration, not at the configuration's own path.
                string localDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Microsoft_Corporation\Rain_Classroom_Vsto");
                Configuration config = null;
                try
                {
                    // PerUserRoamingAndLocal opens the local user-level configuration;
                    // ConfigurationErrorsException is thrown when that file cannot be parsed.
                    config = ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
                }
                catch (ConfigurationErrorsException cex)
                {
                    Globals.ThisAddIn.log("OpenExeConfiguration Failed. " + cex.ToString(), Definations.LogLevel.ERROR);
                    try
                    {
                        // The unreadable file named by the exception is deleted so the second open
                        // can start from an empty user configuration; if that also fails, config
                        // stays null and the method returns below.
                        if (cex != null && File.Exists(cex.Filename))
                        {
                            File.Delete(cex.Filename);
                        }
                        config = ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("Delete file and retry OpenExeConfiguration failed.", Definations.LogLevel.ERROR);
                        Globals.ThisAddIn.log(ex.ToString(), Definations.LogLevel.ERROR);
                    }
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log("OpenExeConfiguration Failed. " + ex.ToString(), Definations.LogLevel.ERROR);
                }
                // Without a configuration nothing is applied; the settings file is not even read.
                if (config == null)
                {
                    Globals.ThisAddIn.log("ConfigurationManager is null.", Definations.LogLevel.ERROR);
                    return;
                }
                Globals.ThisAddIn.log(config.FilePath);
                Globals.ThisAddIn.log("按钮配置文件路径测试");
                Globals.ThisAddIn.log(localDir);
                // Only the file name of config.FilePath is kept, so a configuration at some
                // versioned user path named user.config becomes localDir plus user.config.
                string settingsFile = System.IO.Path.Combine(localDir, System.IO.Path.GetFileName(config.FilePath));
                if (File.Exists(settingsFile))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(settingsFile);
                    // Matches setting elements at any depth that carry a name attribute, so the
                    // file's section layout does not matter.
                    XmlNodeList userSettings = doc.SelectNodes("//setting[@name]");
                    // Holds only the APPSETTING__ keys for the date-gated pass below; the indexer
                    // means a name repeated in the file keeps its last value.
                    Dictionary<string, string> modifiedAppSettings = new Dictionary<string, string>();
                    foreach (XmlNode setting in userSettings)
                    {
                        // Each setting is guarded on its own, so one malformed node is skipped and
                        // the rest are still applied.
                        try
                        {
                            if (setting.Attributes["name"] != null)
                            {
                                string sname = setting.Attributes["name"].Value;
                                string sval = null;
                                try
                                {
                                    // The value is the first child node of the value element; for
                                    // text content this is the text, while an element child has a
                                    // null Value and the setting is skipped.
                                    XmlNode valNode = setting.SelectSingleNode("value");
                                    if (valNode != null && valNode.FirstChild != null)
                                    {
                                        sval = valNode.FirstChild.Value;
                                    }
                                }
                                catch { }
                                // An empty or missing value is ignored, so this loop never blanks
                                // a plain user setting; only the prefixed pass below clears
                                // values.
                                if (!string.IsNullOrEmpty(sval))
                                {
                                    // Prefixed keys are not written here; they wait for the rules
                                    // below, which may accept, blank or remove them.
                                    if (sname.StartsWith("APPSETTING__"))
                                    {
                                        modifiedAppSettings[sname] = sval;
                                    }
                                    else
                                    {
                                        // This first read is only for the log line; the comparison
                                        // reads the stored value again.
                                        string usv = Utils.GetUserSettingsValueOnly(sname);
                                        Globals.ThisAddIn.log("Key = " + sname + ", LocalValue = " + sval + ", OldValue = " + usv);
                                        //因为微信端执行了整个app.config.user文件的覆盖操作，所以本地不需要单独更新的实际上只有APPSETTING__前缀的配置，我们只对他们进行比较操作
                                        if (!string.Equals(sval, Utils.GetUserSettingsValueOnly(sname)))
                                        {
                                            // Writing only on a difference avoids rewriting the
                                            // user configuration for values that already match.
                                            Utils.UpdateUserSettings(sname, sval);
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    // The whole prefixed pass runs only when the file had at least one non-empty
                    // APPSETTING__ value; with none, stored prefixed user values are left exactly
                    // as they are.
                    if (modifiedAppSettings.Count > 0)
                    {
                        //处理特殊的配置，因为他们对应的时间是直接决定后续流程能否继续使用的，所以需要特殊处理

                        //1)处理 JustInstall 情况下的 APPSETTING_FIRST_RUN_AT，首次运行模式下不一致的话用新配置直接覆盖旧配置，若新配置读取不到则应该将旧配置清空
                        try
                        {
                            // Stays false unless the JUST_INSTALL application setting is exactly
                            // "true", which is the only case where the first-run value is even
                            // read.
                            bool needDeleteFirstRunAt = false;
                            string firstRunKey = "APPSETTING__FIRST_RUN_AT";
                            string firstRunVal = null;
                            // A case-sensitive string comparison, so "True" does not enter
                            // just-install handling.
                            if (Utils.GetAppSettingsValue("JUST_INSTALL") == "true")
                            {
                                if (modifiedAppSettings.ContainsKey(firstRunKey))
                                {
                                    firstRunVal = modifiedAppSettings[firstRunKey];
                                }
                                DateTime firstRunDate;
                                // A missing or unparsable first-run value in just-install mode
                                // takes the else branch and marks the stored value for removal.
                                if (!string.IsNullOrEmpty(firstRunVal) && DateTime.TryParse(firstRunVal, out firstRunDate))
                                {
                                    //若当前机器上的注册表的安装时间大于微信端配置覆盖好的时间，说明是重装了，那么认为首次运行是真的
                                    DateTime? regDate = RegistryHelpers.GetInstallDateTime("LastDateTime");
                                    if (regDate.HasValue)
                                    {
                                        // Only the file's date is converted to UTC; regDate is
                                        // used as returned. If the registry time is later than or
                                        // equal to the first-run time, for example registry one
                                        // hour after the first run, the difference is positive and
                                        // the first-run value is discarded.
                                        firstRunDate = firstRunDate.ToUniversalTime();
                                        // Equal times count as a reinstall too, because the test
                                        // is greater than or equal to zero.
                                        if ((regDate.Value - firstRunDate).TotalMilliseconds >= 0)
                                        {
                                            Globals.ThisAddIn.log("Get JUST INSTALL: Mode config from MiniProgram is Dirty.");
                                            needDeleteFirstRunAt = true;
                                        }
                                    }
                                }
                                else
                                {
                                    needDeleteFirstRunAt = true;
                                }
                            }
                            // Outside just-install mode firstRunVal is still null here, so neither
                            // branch changes the stored first-run value.
                            if (needDeleteFirstRunAt)
                            {
                                if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(firstRunKey)))
                                {
                                    // Removal takes the key out of the user settings rather than
                                    // storing an empty string, unlike the other blanking steps in
                                    // this method.
                                    Utils.RemoveUserSettings(firstRunKey);
                                }
                            }
                            else if (!string.IsNullOrEmpty(firstRunVal) && !string.Equals(firstRunVal, Utils.GetUserSettingsValueOnly(firstRunKey)))
                            {
                                // Reached only in just-install mode with a parseable first-run
                                // date newer than the registry install time, or when no registry
                                // time was found.
                                Utils.UpdateUserSettings(firstRunKey, firstRunVal);
                            }
                        }
                        catch { }
                        //2)处理 SHARED_DESKTOP 的置空情形，在 JUST_INSTALL: 场景下标识状态位告知是否使用共享桌面方式生成缩略图
                        try
                        {
                            // Because the prefixed pass runs only when some APPSETTING__ key
                            // exists, a file with other prefixed keys but no shared-desktop value
                            // still clears a stored shared-desktop value.
                            string sharedDesktopKey = "APPSETTING__SHARED_DESKTOP";
                            string newSharedDesktopVal = null;
                            if (modifiedAppSettings.ContainsKey(sharedDesktopKey))
                            {
                                newSharedDesktopVal = modifiedAppSettings[sharedDesktopKey];
                            }
                            if (!string.IsNullOrEmpty(newSharedDesktopVal))
                            {
                                // Lowercased before comparison and storage, so "TRUE" and "true"
                                // in the file end up stored the same way.
                                newSharedDesktopVal = newSharedDesktopVal.ToLower();
                                if (!string.Equals(newSharedDesktopVal, Utils.GetUserSettingsValueOnly(sharedDesktopKey)))
                                {
                                    Utils.UpdateUserSettings(sharedDesktopKey, newSharedDesktopVal);
                                }
                            }
                            else if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(sharedDesktopKey)))
                            {
                                // Blanked with an empty string instead of removed, so the key
                                // stays present with no value.
                                Utils.UpdateUserSettings(sharedDesktopKey, "");
                            }
                        }
                        catch { }
                        //3)处理带提示时间的其他配置
                        //处理两个软件冲突有关的提示
                        CheckAppSettings(modifiedAppSettings, "SOFTWARE_CONFLICT_PROMPT_DATE", "SOFTWARE_CONFLICT_PROMPT");
                        //处理帮助中心二维码和提示时间
                        CheckAppSettings(modifiedAppSettings, "HELPCENTER_MINIP_QRCODE_DATE", "HELPCENTER_MINIP_QRCODE_IMAGE");
                        //处理帮助中心URL和提示时间
                        CheckAppSettings(modifiedAppSettings, "HELPCENTER_URL_DATE", "HELPCENTER_URL");
                        //处理帮助中心工具提示和提示时间
                        CheckAppSettings(modifiedAppSettings, "HELPCENTER_TELDIC_DATE", "HELPCENTER_TELDIC");
                        //处理视频收录的正则表达式和提示时间
                        string VIDEO_REGULAR_DATE_KEY = "VIDEO_REGULAR_DATE";
                        // The video pair follows the same date rule as CheckAppSettings, but has
                        // two data values, expressions and sites, and only one of them needs to be
                        // non-empty for the incoming date to count.
                        string VIDEO_REGULAR_EXPRESSIONS_KEY = "VIDEO_REGULAR_EXPRESSIONS";
                        string VIDEO_REGULAR_SITES_KEY = "VIDEO_REGULAR_SITES";
                        string videoRegularDateKey = "APPSETTING__" + VIDEO_REGULAR_DATE_KEY;
                        string videoRegularExprKey = "APPSETTING__" + VIDEO_REGULAR_EXPRESSIONS_KEY;
                        string videoRegularSitesKey = "APPSETTING__" + VIDEO_REGULAR_SITES_KEY;
                        string videoRegularDateVal = null;
                        string videoRegularExprVal = null;
                        string videoRegularSitesVal = null;
                        if (modifiedAppSettings.ContainsKey(videoRegularDateKey))
                        {
                            videoRegularDateVal = modifiedAppSettings[videoRegularDateKey];
                        }
                        if (modifiedAppSettings.ContainsKey(videoRegularExprKey))
                        {
                            videoRegularExprVal = modifiedAppSettings[videoRegularExprKey];
                        }
                        if (modifiedAppSettings.ContainsKey(videoRegularSitesKey))
                        {
                            videoRegularSitesVal = modifiedAppSettings[videoRegularSitesKey];
                        }
                        // Starts true, meaning the local application setting is treated as current
                        // and the user overrides are blanked; it turns false only when the file's
                        // values are newer and should be kept.
                        bool videoRegularDateValid = true;
                        try
                        {
                            // With no date, or with neither expressions nor sites in the file, the
                            // flag stays true and the stored overrides are blanked.
                            if (!string.IsNullOrEmpty(videoRegularDateVal) && (!string.IsNullOrEmpty(videoRegularExprVal) || !string.IsNullOrEmpty(videoRegularSitesVal)))
                            {
                                DateTime videoRegularDate;
                                if (DateTime.TryParse(videoRegularDateVal, out videoRegularDate))
                                {
                                    string localDateVal = Utils.GetAppSettingsValue(VIDEO_REGULAR_DATE_KEY);
                                    string localExprVal = Utils.GetAppSettingsValue(VIDEO_REGULAR_EXPRESSIONS_KEY);
                                    string localSitesVal = Utils.GetAppSettingsValue(VIDEO_REGULAR_SITES_KEY);
                                    DateTime localDate;
                                    // The incoming values win when the local date is missing, both
                                    // local data values are empty, the local date does not parse,
                                    // or the local date is earlier than the incoming one once both
                                    // are in UTC.
                                    if (string.IsNullOrEmpty(localDateVal) || (string.IsNullOrEmpty(localExprVal) && string.IsNullOrEmpty(localSitesVal)) || !DateTime.TryParse(localDateVal, out localDate) || localDate.ToUniversalTime() < videoRegularDate.ToUniversalTime())
                                    {
                                        videoRegularDateValid = false;
                                    }
                                }
                            }
                            // Each prefixed key is blanked only if it currently holds something,
                            // avoiding needless writes.
                            if (videoRegularDateValid)
                            {
                                //置空本地用户配置
                                if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(videoRegularDateKey)))
                                {
                                    Utils.UpdateUserSettings(videoRegularDateKey, "");
                                }
                                if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(videoRegularExprKey)))
                                {
                                    Utils.UpdateUserSettings(videoRegularExprKey, "");
                                }
                                if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(videoRegularSitesKey)))
                                {
                                    Utils.UpdateUserSettings(videoRegularSitesKey, "");
                                }
                            }
                            else
                            {
                                //与本地用户configuration路径下不一致就更新
                                if (!string.Equals(videoRegularDateVal, Utils.GetUserSettingsValueOnly(videoRegularDateKey)))
                                {
                                    Utils.UpdateUserSettings(videoRegularDateKey, videoRegularDateVal);
                                }
                                if (!string.Equals(videoRegularExprVal, Utils.GetUserSettingsValueOnly(videoRegularExprKey)))
                                {
                                    Utils.UpdateUserSettings(videoRegularExprKey, videoRegularExprVal);
                                }
                                if (!string.Equals(videoRegularSitesVal, Utils.GetUserSettingsValueOnly(videoRegularSitesKey)))
                                {
                                    Utils.UpdateUserSettings(videoRegularSitesKey, videoRegularSitesVal);
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure outside the guarded blocks, such as a settings file that is not
                // well-formed XML on Load, ends the whole pass with a log entry and leaves the
                // remaining keys untouched.
                Globals.ThisAddIn.log("GetUserConfig Failed. " + ex.ToString(), Definations.LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Decides for one date/data pair whether the file's values override the application
        /// defaults. needReset starts true and becomes false only when the file holds both a
        /// parseable date and data, and the local application date is missing, unparsable or older;
        /// otherwise both user overrides are blanked.
        /// </summary>
        private static void CheckAppSettings(Dictionary<string, string> modifiedAppSettings, string appDateKey, string appDataKey)
        {
            string dateKey = "APPSETTING__" + appDateKey;
            string dataKey = "APPSETTING__" + appDataKey;
            string dateVal = null;
            string dataVal = null;
            if (modifiedAppSettings.ContainsKey(dateKey))
            {
                dateVal = modifiedAppSettings[dateKey];
            }
            if (modifiedAppSettings.ContainsKey(dataKey))
            {
                dataVal = modifiedAppSettings[dataKey];
            }
            bool needReset = true;
            try
            {
                DateTime minipParamDate;
                if (!string.IsNullOrEmpty(dateVal) && !string.IsNullOrEmpty(dataVal) && DateTime.TryParse(dateVal, out minipParamDate))
                {
                    //Get current app config values with their date.
                    string localDateVal = Utils.GetAppSettingsValue(appDateKey);
                    string localDataVal = Utils.GetAppSettingsValue(appDataKey);
                    DateTime localDate;
                    if (string.IsNullOrEmpty(localDateVal) || string.IsNullOrEmpty(localDataVal) || !DateTime.TryParse(localDateVal, out localDate) || localDate.ToUniversalTime() < minipParamDate.ToUniversalTime())
                    {
                        needReset = false;
                    }
                }
                // For example, a local default dated later than the file's date keeps needReset
                // true and blanks any stored override, so the default applies.
                if (needReset)
                {
                    //Empty the value
                    if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(dateKey)))
                    {
                        Utils.UpdateUserSettings(dateKey, "");
                    }
                    if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(dataKey)))
                    {
                        Utils.UpdateUserSettings(dataKey, "");
                    }
                }
                else if (!string.Equals(dateVal, Utils.GetUserSettingsValueOnly(dateKey)))
                {
                    Utils.UpdateUserSettings(dateKey, dateVal);
                    Utils.UpdateUserSettings(dataKey, dataVal);
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Empties every per-session table in turn; slide-show tables go through
        /// ClearSlideShowTableData so their temporary directories are deleted before entries are
        /// dropped, and messenger data is cleared last.
        /// </summary>
        public void ClearTableData()
        {
            CardsTable.Clear();
            ClearSlideShowTableData();
            ProblemTable.Clear();
            AIInteractionsTable.Clear();

            RainMessager.ClearData();
        }

        /// <summary>
        /// Reentrancy guard shared by both ClearSlideShowTableData overloads; a call made while a
        /// clear is running returns at once and clears nothing.
        /// </summary>
        bool clearingSlideShowTable;

        public void ClearSlideShowTableData()
        {
            if (clearingSlideShowTable) return;
            clearingSlideShowTable = true;
            try
            {
                // Deletes each presentation's temporary directory before clearing its inner table;
                // a failed delete is ignored so the remaining directories are still tried.
                foreach (var kv in LessonSlideShowTables)
                {
                    foreach (KeyValuePair<Presentation, Lesson.Presentation> kvp in kv.Value)
                    {
                        try
                        {
                            if (kvp.Value != null && !string.IsNullOrEmpty(kvp.Value.TempDir))
                            {
                                Utils.DeleteDirectory(kvp.Value.TempDir);
                            }
                        }
                        catch { }
                    }
                    // Clearing the inner dictionary is allowed here because only the outer
                    // collection is being enumerated.
                    kv.Value.Clear();
                }
                // The outer table is emptied after all inner tables, so a failure while clearing
                // one lesson leaves the outer table intact and is only logged.
                LessonSlideShowTables.Clear();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("Exception when clearing LessonSlideShowTables.");
                Globals.ThisAddIn.log(ex.ToString());
            }
            finally
            {
                // Resetting in finally keeps the guard from staying set after an exception, which
                // would block every later clear.
                clearingSlideShowTable = false;
            }
        }

        /// <summary>
        /// Clears a single lesson's slide-show entries the same way; with removeFromDic true the
        /// lesson's entry is also dropped from the outer table via RemoveSlideShowTable.
        /// </summary>
        public void ClearSlideShowTableData(string lessonId, bool removeFromDic = false)
        {
            if (clearingSlideShowTable) return;
            clearingSlideShowTable = true;
            try
            {
                Dictionary<Presentation, Lesson.Presentation> ssTable = SlideShowTable(lessonId);
                // Returning inside the try still runs the finally block, so the guard is released
                // for an empty or missing table.
                if (ssTable == null || ssTable.Count == 0) return;
                foreach (KeyValuePair<Presentation, Lesson.Presentation> kvp in ssTable)
                {
                    try
                    {
                        if (kvp.Value != null && !string.IsNullOrEmpty(kvp.Value.TempDir))
                        {
                            Utils.DeleteDirectory(kvp.Value.TempDir);
                        }
                    }
                    catch { }
                }
                ssTable.Clear();
                if (removeFromDic)
                {
                    RemoveSlideShowTable(lessonId);
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("Exception when clearing SlideShowTable. LessonId = " + lessonId);
                Globals.ThisAddIn.log(ex.ToString());
            }
            finally
            {
                clearingSlideShowTable = false;
            }
        }

        public void HideTaskPanes(bool isStoppingStrict)
        {
            try
            {
                // When called from another thread, the call is marshalled synchronously to the
                // dispatcher thread and re-enters this method there, where CheckAccess succeeds.
                if (!Rain.Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    Rain.Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        this.HideTaskPanes(isStoppingStrict);
                    }));
                    return;
                }
                try
                {
                    // Each presentation's panes are hidden on their own; a failure in one does not
                    // stop the others.
                    foreach (KeyValuePair<Presentation, RainTaskPanes> kv in taskPaneTable)
                    {
                        try
                        {
                            RainTaskPanes pl = kv.Value;
                            // isStoppingStrict is passed unchanged to both the task panes and the
                            // native windows.
                            pl.HideAllPanes(isStoppingStrict);
                            pl.HideAllHwnds(isStoppingStrict);
                        }
                        catch { }
                    }
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log("Exception when hiding TaskPanes.");
                    Globals.ThisAddIn.log(ex.ToString());
                }
                try
                {
                    // The questions chooser form is closed whether or not any task panes were
                    // found.
                    Rain.Problem.QuestionsChooserForm.CloseQuestionsChooserForm();
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Routes a selection change: video buttons take precedence, then interaction buttons, then
        /// problem-tagged shapes; with no shape, the current slide is checked for a problem, but
        /// only in normal view. selHandled reports whether one of these handlers took the
        /// selection.
        /// </summary>
        private void processSelectedShape(Shape selectedShape, Shape lastSelectedShape, Selection Sel, out bool selHandled)
        {
            // While selection processing is suppressed, the selection is reported as handled and
            // no panes or buttons are touched.
            if (SkipProcessingSelection)
            {
                selHandled = true;
                return;
            }
            selHandled = false;

            // The fill-in side box for the active presentation is collapsed on every processed
            // selection change before any handler runs.
            HideProblemSideBox(null);

            RainTaskPanes taskPanes = GetRainTaskPanes(null);

            if (selectedShape != null)
            {
                // Showing one button strip hides the other, so at most one of them stays visible
                // after a handled selection.
                if (TryShowRainVideoButtons(selectedShape))
                {
                    selHandled = true;
                    HideInteractionButtons(null);
                    return;
                }
                if (TryShowInteractionButtons(selectedShape))
                {
                    selHandled = true;
                    HideRainVedioButtons(null);
                    return;
                }
                // Any shape with a problem tag, whatever its value, sends the current slide to
                // ProcessSlideProblem.
                if (Rain.PPTTagUtils.GetShapeTag(selectedShape, PPTTagUtils.PROBLEM_TAG) != null)
                {
                    // The filter flag is true for every problem type tag except exactly
                    // "ProblemTypeMarker".
                    bool fiterProblemType = Rain.PPTTagUtils.GetShapeTag(selectedShape, PPTTagUtils.PROBLEM_TYPE_TAG) != "ProblemTypeMarker";
                    try
                    {
                        Globals.ThisAddIn.log("Try process problem");
                        // The skip counter is set to 2 before ProcessSlideProblem runs.
                        Rain.Globals.ThisAddIn.SkipSelectionChangeCount = 2;
                        // The slide is taken from the shape itself, through the overload that
                        // copes with the active window being out of step.
                        Slide slide = GetCurrentSlide(selectedShape);
                        selHandled = ProcessSlideProblem(slide, Sel, fiterProblemType);
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("Exception when checking problem");
                        Globals.ThisAddIn.log(ex.ToString());
                        try
                        {
                            // If problem handling throws, an open multiple-choice options pane is
                            // hidden.
                            if (taskPanes != null && taskPanes.GetPaneVisible(RainTaskPanes.PaneType.MULTIPLE_CHOICE_OPTIONS))
                            {
                                taskPanes.MultipleChoiceOptionsPane.Visible = false;
                            }
                        }
                        catch { }
                    }
                }
                // Reached for untagged shapes and after problem handling; the video preview is
                // closed only if its video is not on the current slide, and then both button
                // strips are hidden.
                try
                {
                    if (taskPanes != null && taskPanes.GetPaneVisible(RainTaskPanes.PaneType.VIDEO_PREVIEW))
                    {
                        CloseVideoPreview(taskPanes);
                    }
                }
                catch { }
                HideRainVedioButtons(null);
                HideInteractionButtons(null);
            }
            else
            {
                // With nothing selected, other views such as slide sorter or slide show leave all
                // panes and selHandled unchanged.
                if (Globals.ThisAddIn.Application.ActiveWindow.ViewType == PpViewType.ppViewNormal)
                {
                    try
                    {
                        Globals.ThisAddIn.log("Try process problem");
                        Rain.Globals.ThisAddIn.SkipSelectionChangeCount = 2;
                        Slide slide = this.GetCurrentSlide();
                        // Here the filter flag depends on whether the multiple-choice options pane
                        // is visible, not on a shape tag.
                        bool fiterProblemType = taskPanes != null && taskPanes.GetPaneVisible(RainTaskPanes.PaneType.MULTIPLE_CHOICE_OPTIONS);
                        selHandled = ProcessSlideProblem(slide, Sel, fiterProblemType);
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("Exception when checking problem");
                        Globals.ThisAddIn.log(ex.ToString());
                        try
                        {
                            if (taskPanes != null && taskPanes.GetPaneVisible(RainTaskPanes.PaneType.MULTIPLE_CHOICE_OPTIONS))
                            {
                                taskPanes.MultipleChoiceOptionsPane.Visible = false;
                            }
                        }
                        catch { }
                    }
                    try
                    {
                        if (taskPanes != null && taskPanes.GetPaneVisible(RainTaskPanes.PaneType.VIDEO_PREVIEW))
                        {
                            CloseVideoPreview(taskPanes);
                        }
                    }
                    catch { }
                    HideRainVedioButtons(null);
                    HideInteractionButtons(null);
                }
            }
        }

        /// <summary>
        /// Hides the video preview pane unless its video shape sits on the slide now shown. The
        /// control not being a VideoPreview, a parent that is not a slide, no current slide, a
        /// different SlideID, or any exception all hide the pane; a preview with no video shape is
        /// left visible.
        /// </summary>
        private void CloseVideoPreview(RainTaskPanes taskPanes)
        {
            try
            {
                VideoPreview taskPane = taskPanes.VideoPreviewPane.Control as VideoPreview;
                if (taskPane != null)
                {
                    if (taskPane.VideoShape != null)
                    {
                        Slide slide1 = taskPane.VideoShape.Parent as Slide;
                        if (slide1 != null)
                        {
                            Slide slide2 = GetCurrentSlide();
                            if (slide2 == null || slide2.SlideID != slide1.SlideID)
                            {
                                taskPanes.VideoPreviewPane.Visible = false;
                            }
                        }
                        else
                        {
                            taskPanes.VideoPreviewPane.Visible = false;
                        }
                    }
                }
                else
                {
                    taskPanes.VideoPreviewPane.Visible = false;
                }
            }
            catch
            {
                // If hiding here also throws, the exception reaches the caller, and both callers
                // wrap this call in a try.
                taskPanes.VideoPreviewPane.Visible = false;
            }
        }

        /// <summary>
        /// 由于切换 PPT 会导致 GetCurrentSlide 无法正常工作，所以需要传入 shape，这样可以正确获取当前的 PPT 页面
        /// </summary>
        internal static Slide GetCurrentSlide(Shape selectedShape)
        {

            // When the shape's parent is not a slide, the window is forced into normal view and
            // its second pane is activated to read the shown slide; unlike the instance overload,
            // the previously active pane is not restored.
            Slide s = selectedShape.Parent as Slide;
            //尝试处理：切换页面时这个值可能为空
            if (s == null)
            {
                if (Rain.Globals.ThisAddIn.Application.ActiveWindow.ViewType != PpViewType.ppViewNormal)
                {
                    Rain.Globals.ThisAddIn.Application.ActiveWindow.ViewType = PpViewType.ppViewNormal;
                }
                Rain.Globals.ThisAddIn.Application.ActiveWindow.Panes[2].Activate();
                s = Rain.Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide;
            }
            try
            {
                // For the WPP application version the slide is fetched again by index from the
                // active presentation; if that fails, the slide found first is returned.
                if (s != null && Globals.ThisAddIn.AppVersion == ApplicationVersion.WPP)
                {
                    s = Rain.Globals.ThisAddIn.Application.ActivePresentation.Slides[s.SlideIndex];
                }
            }
            catch { }
            return s;

        }

        /// <summary>
        /// 当前 PPT 工作空间中的内容会因为切换 PPT 操作而不准确，这样会导致存在交互区时无法获取已经设置的问题信息
        /// </summary>
        internal Slide GetCurrentSlide()
        {
            // The view's slide can be null when a pane without a slide is active, so the second
            // pane is activated briefly to read it.
            Slide s = Application.ActiveWindow.View.Slide as Slide;
            if (s == null)
            {
                // The active pane is saved first so focus returns to where it was after the
                // lookup.
                Microsoft.Office.Interop.PowerPoint.Pane pane = Application.ActiveWindow.ActivePane;

                Application.ActiveWindow.Panes[2].Activate();
                s = Rain.Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide;
                if (pane != null)
                    pane.Activate();
            }
            try
            {
                if (s != null && Globals.ThisAddIn.AppVersion == ApplicationVersion.WPP)
                {
                    s = Rain.Globals.ThisAddIn.Application.ActivePresentation.Slides[s.SlideIndex];
                }
            }
            catch { }
            return s;
        }

        /// <summary>
        /// Returns true for one selected shape in shape or text selection when it is a problem body
        /// holding its default text, a remark with default text, or a multiple-choice item holding
        /// default tips; in those cases the text is also selected. Any other remark or remark board
        /// returns true without selecting text.
        /// </summary>
        private bool CheckProblemDefaultTextShape(Selection sel, Problem.RainProblem problem)
        {
            try
            {
                if (problem != null && sel != null)
                {
                    if (sel.Type == PpSelectionType.ppSelectionShapes || sel.Type == PpSelectionType.ppSelectionText)
                    {
                        if (sel.ShapeRange != null && sel.ShapeRange.Count == 1)
                        {
                            try
                            {
                                Shape shape = sel.ShapeRange[1];
                                string tagKey = Rain.PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TAG);
                                //题干
                                if (tagKey == "ProblemBody" && shape.HasTextFrame == MsoTriState.msoTrue && problem.IsDefaultBodyText(shape.TextFrame.TextRange.Text))
                                {
                                    shape.TextFrame.TextRange.Select();
                                    return true;
                                }
                                else if (tagKey == "ProblemRemark" && shape.HasTextFrame == MsoTriState.msoTrue && problem.IsDefaultRemarkText(shape.TextFrame.TextRange.Text) || (tagKey == "ProblemItem" && shape.HasTextFrame == MsoTriState.msoTrue && problem is Rain.Problem.MultipleChoice && (problem as Rain.Problem.MultipleChoice).IsDefaultItemTips(shape.TextFrame.TextRange.Text)))
                                {
                                    shape.TextFrame.TextRange.Select();
                                    return true;
                                }
                                //题目解析和应试攻略
                                else if (tagKey == "ProblemRemarkBoard" || tagKey == "ProblemRemark")
                                {
                                    return true;
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns true when exactly one selected shape carries a body, item, remark or
        /// remark-board problem tag; the problem itself is only checked for null.
        /// </summary>
        private bool CheckProblemEditableShape(Selection sel, Problem.PPTProblem problem)
        {
            try
            {
                if (problem != null && sel != null)
                {
                    if (sel.Type == PpSelectionType.ppSelectionShapes || sel.Type == PpSelectionType.ppSelectionText)
                    {
                        if (sel.ShapeRange != null && sel.ShapeRange.Count == 1)
                        {
                            try
                            {
                                Shape shape = sel.ShapeRange[1];
                                string tagKey = Rain.PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TAG);
                                if (tagKey == "ProblemBody" || tagKey == "ProblemItem"
                                    || tagKey == "ProblemRemark" || tagKey == "ProblemRemarkBoard")
                                {
                                    return true;
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Tests whether the single selected shape overlaps the problem's presentation page; if
        /// Pres is not a Presentation, the lookup fails inside the try and false is returned.
        /// </summary>
        private bool CheckProblemArea(Selection sel, Problem.PPTProblem problem)
        {
            if (problem != null && sel != null)
            {
                if (sel.Type == PpSelectionType.ppSelectionShapes || sel.Type == PpSelectionType.ppSelectionText)
                {
                    if (sel.ShapeRange != null && sel.ShapeRange.Count == 1)
                    {
                        try
                        {
                            Shape shape = sel.ShapeRange[1];
                            return this.ShapeInPage(problem.Pres as Presentation, shape);
                        }
                        catch { }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An axis-aligned overlap test between the shape's bounding box and the slide rectangle,
        /// with strict comparisons; on a slide 960 wide, a shape at Left 950 and Width 20 overlaps
        /// (950 &lt; 960), while one at Left 960 does not, so touching an edge counts as outside.
        /// </summary>
        public bool ShapeInPage(Presentation pres, Shape shape)
        {
            float shape_x1 = shape.Left;
            float shape_x2 = shape.Left + shape.Width;
            float shape_y1 = shape.Top;
            float shape_y2 = shape.Top + shape.Height;

            float slide_x1 = 0;
            float slide_x2 = pres.PageSetup.SlideWidth;
            float slide_y1 = 0;
            float slide_y2 = pres.PageSetup.SlideHeight;

            if (shape_x1 < slide_x2 && shape_x2 > slide_x1 && shape_y1 < slide_y2 && shape_y2 > slide_y1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collapses the side box kept for the given presentation, or for the active one when null
        /// is passed; a missing entry or any failure is ignored.
        /// </summary>
        internal void HideProblemSideBox(Presentation pres)
        {
            if (pres == null)
            {
                try
                {
                    pres = this.Application.ActivePresentation;
                }
                catch { }
            }
            Problem.BlankSideBox inputSideBox = null;
            try
            {
                if (ProblemSideBoxTable.ContainsKey(pres))
                {
                    inputSideBox = ProblemSideBoxTable[pres];
                }
                if (inputSideBox != null && inputSideBox.Visibility == System.Windows.Visibility.Visible)
                {
                    inputSideBox.CollapseWindow();
                }
                // CollapseWindow is called whenever a box exists, whatever its visibility, so a
                // box in any state ends up collapsed.
                if (inputSideBox != null)
                {
                    inputSideBox.CollapseWindow();
                }
            }
            catch { }
        }

        /// <summary>
        /// Removes the presentation's side box from the table before closing it, so the next show
        /// creates a fresh box.
        /// </summary>
        internal void DestroyProblemSideBox(Presentation pres)
        {
            if (pres == null)
            {
                try
                {
                    pres = this.Application.ActivePresentation;
                }
                catch { }
            }
            Problem.BlankSideBox inputSideBox = null;
            try
            {
                if (ProblemSideBoxTable.ContainsKey(pres))
                {
                    inputSideBox = ProblemSideBoxTable[pres];
                    ProblemSideBoxTable.Remove(pres);
                    if (inputSideBox != null)
                    {
                        inputSideBox.Close();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows the side box for a fill-in problem beside the selected shape, creating one per
        /// presentation on first use and binding it to the window active at that moment. Returns
        /// true whenever a shape is given, even when no presentation, and so no box, could be
        /// found.
        /// </summary>
        private bool TryShowProblemSideBox(Shape selectedShape, Problem.FillBlank problem, Presentation pres = null)
        {
            if (selectedShape != null)
            {
                if (pres == null)
                {
                    try
                    {
                        pres = this.Application.ActivePresentation;
                    }
                    catch { }
                }
                Problem.BlankSideBox inputSideBox = null;
                if (pres != null)
                {
                    if (ProblemSideBoxTable.ContainsKey(pres))
                    {
                        inputSideBox = ProblemSideBoxTable[pres];
                    }
                    if (inputSideBox == null)
                    {
                        inputSideBox = new Problem.BlankSideBox(Globals.ThisAddIn.Application.ActiveWindow);
                        ProblemSideBoxTable[pres] = inputSideBox;
                    }
                }
                if (inputSideBox != null)
                {
                    inputSideBox.ShowWindow(selectedShape, problem);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the shape last recorded for the presentation in selectedShapeTable; without one,
        /// the side box is hidden and false is returned.
        /// </summary>
        internal bool TryShowProblemSideBox(Presentation pres, Problem.FillBlank problem)
        {
            if (pres == null)
            {
                try
                {
                    pres = this.Application.ActivePresentation;
                }
                catch { }
            }
            Shape selectedShape = null;
            if (selectedShapeTable.ContainsKey(pres))
            {
                selectedShape = selectedShapeTable[pres];
            }
            if (selectedShape != null)
            {
                // Passes null so the inner overload resolves the active presentation again when
                // choosing or creating the box.
                return TryShowProblemSideBox(selectedShape, problem, null);
            }
            else
            {
                this.HideProblemSideBox(pres);
                return false;
            }
        }

        /// <summary>
        /// Collapses the presentation's video button strip only when it is currently visible; an
        /// absent strip or any failure is ignored.
        /// </summary>
        internal void HideRainVedioButtons(Presentation pres)
        {
            if (pres == null)
            {
                try
                {
                    pres = this.Application.ActivePresentation;
                }
                catch { }
            }
            Video.MOOCVideoButtons InputVideoButtons = null;
            try
            {
                if (RainVideoButtonStripTable.ContainsKey(pres))
                {
                    InputVideoButtons = RainVideoButtonStripTable[pres];
                }
                if (InputVideoButtons != null && InputVideoButtons.Visibility == System.Windows.Visibility.Visible)
                {
                    InputVideoButtons.CollapseWindow();
                }
            }
            catch { }
        }

        /// <summary>
        /// Takes the strip out of the table before closing it, so a later show builds a new strip
        /// for that presentation.
        /// </summary>
        internal void DestroyRainVedioButtons(Presentation pres)
        {
            if (pres == null)
            {
                try
                {
                    pres = this.Application.ActivePresentation;
                }
                catch { }
            }
            Video.MOOCVideoButtons InputVideoButtons = null;
            try
            {
                if (RainVideoButtonStripTable.ContainsKey(pres))
                {
                    InputVideoButtons = RainVideoButtonStripTable[pres];
                    RainVideoButtonStripTable.Remove(pres);
                    if (InputVideoButtons != null)
                    {
                        InputVideoButtons.Close();
                    }
                }
            }
            catch { }
        }

    }
}
