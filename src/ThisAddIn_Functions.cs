/*
 * Reads names and details of the open presentations, starts and ends slide shows, handles
 * presentation-close and shutdown events, and carries user settings across runs through a copied
 * config file. Several methods check Dispatcher.CheckAccess and, when called off that thread,
 * re-run themselves through Dispatcher.Invoke so the PowerPoint COM calls happen there.
 * SetUserConfig saves the current config file into a folder under local application data at
 * shutdown, and GetUserConfig reads that copy back and merges its settings into the current ones.
 * Most steps swallow their own exceptions so that one failing presentation, file or setting does
 * not stop the rest.
 */
using System;
using System.Collections.Generic;

using Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;

using System.Windows.Forms;
using Rain.Definations;
using System.Configuration;
using _Windows = System.Windows;
using System.Windows.Threading;
using RainData.Properties;
using Microsoft.Win32;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Drawing.Imaging;

namespace Rain
{
    public sealed partial class ThisAddIn
    {
        #region Internal
        /// <summary>
        /// Returns the extension-less file names of the open presentations whose names resolve to
        /// non-empty text, and puts the active presentation's name in curname. For example,
        /// "Lesson1.pptx" becomes "Lesson1". On failure the list may be empty and curname is
        /// string.Empty.
        /// </summary>
        public List<string> GetPresNames(out string curname)
        {
            List<string> names = new List<string>();
            string curName = string.Empty;
            try
            {
                if (Rain.Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    try
                    {
                        var curPres = Rain.Globals.ThisAddIn.Application.ActivePresentation;
                        string name = curPres.Name;
                        // Name is tried first and FullName is the fallback. Either way, any path
                        // and extension are stripped below.
                        if (string.IsNullOrEmpty(name))
                            name = curPres.FullName;
                        if (!string.IsNullOrEmpty(name))
                            name = System.IO.Path.GetFileNameWithoutExtension(name);
                        if (!string.IsNullOrEmpty(name))
                            curName = name;
                    }
                    catch
                    {

                    }
                    // The Presentations collection is 1-based, so i runs from 1 to Count. Count is
                    // read again on each pass.
                    for (int i = 1; i <= Rain.Globals.ThisAddIn.Application.Presentations.Count; i++)
                    {
                        try
                        {
                            var pres = Rain.Globals.ThisAddIn.Application.Presentations[i];
                            string name = pres.Name;
                            if (string.IsNullOrEmpty(name))
                                name = pres.FullName;
                            if (!string.IsNullOrEmpty(name))
                                name = System.IO.Path.GetFileNameWithoutExtension(name);
                            if (!string.IsNullOrEmpty(name))
                                names.Add(name);
                        }
                        catch
                        {
                            // A presentation whose properties throw is skipped, so the list can
                            // hold fewer names than Count.
                            continue;
                        }
                    }
                    
                    
                }
                else
                {
                    // From another thread, the method runs itself on the dispatcher. curName is
                    // captured by the lambda, so the value set by the nested call is what curname
                    // receives below.
                    Rain.Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        names.AddRange(GetPresNames(out curName));
                    }), new object[0]);
                }
            }
            catch
            {

            }
            curname = curName;
            return names;
        }

        /// <summary>
        /// Converts a Local time to UTC, then returns whole milliseconds since s_baseTime. The long
        /// cast truncates toward zero, so 1500.9 ms becomes 1500. A time of kind Unspecified is
        /// used as it stands, without conversion.
        /// </summary>
        internal static long GetTimeStamp(DateTime time)
        {
            if (time.Kind == DateTimeKind.Local)
                time = time.ToUniversalTime();
            return (long)(time - s_baseTime).TotalMilliseconds;
        }
        /// <summary>
        /// Builds a PresentationInfo with path, name and open time for each open presentation with
        /// a resolvable name, and one more for the active presentation in curpres. curpres is never
        /// null: when the active presentation can't be read, it keeps the defaults of a new
        /// PresentationInfo.
        /// </summary>
        internal List<PresentationInfo> GetPresInfos(out PresentationInfo curpres)
        {
            List<PresentationInfo> infos = new List<PresentationInfo>();
            PresentationInfo curPres = new PresentationInfo();
            try
            {
                if (Rain.Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    Presentation pres = null;
                    try
                    {
                        pres = Rain.Globals.ThisAddIn.Application.ActivePresentation;
                        // Path is set before the name is worked out, so a failure while reading
                        // Name leaves curPres with a path but no name.
                        curPres.Path = pres.FullName;
                        string name = pres.Name;
                        if (string.IsNullOrEmpty(name))
                            name = pres.FullName;
                        if (!string.IsNullOrEmpty(name))
                            name = System.IO.Path.GetFileNameWithoutExtension(name);
                        if (!string.IsNullOrEmpty(name))
                            curPres.Name = name;
                        // PresOpenedAtTable is keyed by the Presentation object. A presentation
                        // missing from it gets the current time as its open time.
                        if (PresOpenedAtTable.ContainsKey(pres))
                            curPres.OpenAt = PresOpenedAtTable[pres];
                        else
                            curPres.OpenAt = GetTimeStamp(DateTime.UtcNow); //Now
                    }
                    catch
                    {

                    }
                    PresentationInfo info = null;
                    for (int i = 1; i <= Rain.Globals.ThisAddIn.Application.Presentations.Count; i++)
                    {
                        try
                        {
                            // A new info is made on each pass, and it is added only once a
                            // non-empty name is found. A half-filled entry from a failed
                            // presentation is never added.
                            info = new PresentationInfo();
                            pres = Rain.Globals.ThisAddIn.Application.Presentations[i];
                            info.Path = pres.FullName;
                            string name = pres.Name;
                            if (string.IsNullOrEmpty(name))
                                name = pres.FullName;
                            if (!string.IsNullOrEmpty(name))
                                name = System.IO.Path.GetFileNameWithoutExtension(name);
                            if (!string.IsNullOrEmpty(name))
                            {
                                info.Name = name;
                                if (PresOpenedAtTable.ContainsKey(pres))
                                    info.OpenAt = PresOpenedAtTable[pres];
                                else
                                    info.OpenAt = GetTimeStamp(DateTime.UtcNow); //Now
                                infos.Add(info);
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    // Same marshalling as in GetPresNames: curPres is captured, so the nested
                    // call's active-presentation info reaches curpres.
                    Rain.Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        infos.AddRange(GetPresInfos(out curPres));
                    }), new object[0]);
                }
            }
            catch
            {

            }
            curpres = curPres;
            return infos;
        }
        #endregion

        #region Public
        public void HideLoading()
        {
            loadingMask.Hide();
        }
        /// <summary>
        /// With clearDataOnly true, only DoEndSlideShow runs for the presentation. Otherwise the
        /// window is activated and then the running slide show view is exited. The add-in's
        /// ActivePres is used when set, and PowerPoint's active presentation otherwise. Each step
        /// is a separate synchronous Invoke with its own try, so a failed Activate does not stop
        /// the Exit.
        /// </summary>
        public void TryEndShow(bool clearDataOnly)
        {
            try
            {
                if (Rain.Globals.ThisAddIn.ActivePres != null)
                {
                    if (clearDataOnly)
                        Rain.Globals.ThisAddIn.Dispatcher.Invoke(
                            new Action(() =>
                            {
                                try
                                {
                                    Rain.Globals.ThisAddIn.DoEndSlideShow(Rain.Globals.ThisAddIn.ActivePres.OPres);
                                }
                                catch
                                {
                                }
                            }), new object[0]);
                    else
                    {
                        Rain.Globals.ThisAddIn.Dispatcher.Invoke(
                            new Action(() =>
                            {
                                try
                                {
                                    // Activation is a separate Invoke from the Exit below, so the
                                    // Exit is still attempted if activation throws.
                                    Rain.Globals.ThisAddIn.ActivePres.OPres.Application.Activate();
                                }
                                catch
                                {
                                }
                            }), new object[0]);
                        Rain.Globals.ThisAddIn.Dispatcher.Invoke(
                            new Action(() =>
                            {
                                try
                                {
                                    Rain.Globals.ThisAddIn.ActivePres.OPres.SlideShowWindow.View.Exit();
                                }
                                catch
                                {
                                }
                            }), new object[0]);
                    }
                }
                else
                {
                    if (clearDataOnly)
                        Rain.Globals.ThisAddIn.Dispatcher.Invoke(
                            new Action(() =>
                            {
                                try
                                {
                                    Rain.Globals.ThisAddIn.DoEndSlideShow(Rain.Globals.ThisAddIn.Application.ActivePresentation);
                                }
                                catch
                                {
                                }
                            }), new object[0]);
                    else
                    {
                        Rain.Globals.ThisAddIn.Dispatcher.Invoke(
                            new Action(() =>
                            {
                                try
                                {
                                    Rain.Globals.ThisAddIn.Application.Activate();
                                }
                                catch
                                {
                                }
                            }), new object[0]);
                        Rain.Globals.ThisAddIn.Dispatcher.Invoke(
                            new Action(() =>
                            {
                                try
                                {
                                    Rain.Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.Exit();
                                }
                                catch
                                {
                                }
                            }), new object[0]);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Ends a running slide show fully (not just its data), waits 100 ms, and then starts a
        /// show for path. An empty or null path starts the show for the active presentation.
        /// </summary>
        public void TryFullScreen(string path, bool showErr = true)
        {
            try
            {
                if (Rain.Globals.ThisAddIn.IsSlideShow)
                {
                    Rain.Globals.ThisAddIn.TryEndShow(false);
                    System.Threading.Thread.Sleep(100);
                }
                Rain.Globals.ThisAddIn.ShowPresentation(path, showErr);
            }
            catch
            {

            }
        }
        /// <summary>
        /// An empty path checks PowerPoint's current presentation, and any other path checks the
        /// presentation for that path. Both report whether a rejection was for a final or a
        /// read-only file. After the checks, the method sets the show to all slides, turns off
        /// presenter view under WPP, and runs the slide show.
        /// </summary>
        public void ShowPresentation(string path = null, bool showErr = true)
        {
            try
            {
                if (Rain.Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    Presentation pres = null;
                    bool isFinal, isReadOnly;
                    if (string.IsNullOrEmpty(path))
                        pres = Rain.Globals.ThisAddIn.CheckPresentation(out isFinal, out isReadOnly, null, showErr);
                    else
                        pres = Rain.Globals.ThisAddIn.CheckSpecifiedPresentation(out isFinal, out isReadOnly, path, showErr);
                    if (pres == null)
                    {
                        // When showErr is false, the caller learns of the failure and both flags
                        // through a "showpresfailed" message rather than a prompt.
                        if (!showErr)
                            Rain.Globals.ThisAddIn.RainMessager.WSSendQ(new cj<string, bool, bool>("showpresfailed", isFinal, isReadOnly));
                        return;
                    }
                    // The show is marked as the add-in's own before it starts. gotoIndex falls
                    // back to 1 unless the first window has a selected slide; a selection on slide
                    // 5 gives 5.
                    isRainSlideShow = true;
                    gotoIndex = 1;
                    try
                    {
                        gotoIndex = pres.Windows[1].Selection.SlideRange.SlideIndex;
                    }
                    catch
                    {
                    }
                    // Forcing ppShowAll makes the show cover the whole deck even if a range was
                    // saved with the presentation. The setting is written only when it differs.
                    if (pres.SlideShowSettings.RangeType != PpSlideShowRangeType.ppShowAll)
                        pres.SlideShowSettings.RangeType = PpSlideShowRangeType.ppShowAll;
                    if (AppVersion == ApplicationVersion.WPP && pres.SlideShowSettings.ShowPresenterView != Office.MsoTriState.msoFalse)
                        pres.SlideShowSettings.ShowPresenterView = Office.MsoTriState.msoFalse;
                    
                    // needAct is set when pres is not the active presentation, its first window is
                    // minimized, or (under WPP) the application window is minimized. Its window is
                    // then activated before the show runs.
                    bool needAct = false;
                    try
                    {
                        if (Rain.Globals.ThisAddIn.Application.ActivePresentation.FullName != pres.FullName
                            || pres.Windows[1].WindowState == PpWindowState.ppWindowMinimized
                            ||
                            (Rain.Globals.ThisAddIn.AppVersion == ApplicationVersion.WPP &&
                             Rain.Globals.ThisAddIn.Application.WindowState == PpWindowState.ppWindowMinimized)
                            )
                        {
                            pres.Windows[1].Activate();
                            needAct = true;
                        }
                    }
                    catch
                    {

                    }
                    
                    if (needAct)
                    {
                        // After an activation, Run is delayed on a background thread by 100 ms and
                        // then invoked on the dispatcher. This method returns without waiting, and
                        // a Run failure there is swallowed rather than logged.
                        new System.Threading.Thread(
                            new System.Threading.ThreadStart(
                                () =>
                                {
                                    System.Threading.Thread.Sleep(100);
                                    Rain.Globals.ThisAddIn.Dispatcher.Invoke(
                                        new Action(
                                            () =>
                                            {
                                                try
                                                {
                                                    pres.SlideShowSettings.Run();
                                                }
                                                catch
                                                {
                                                }
                                            }), new object[0]);

                                }))
                        { IsBackground = true }.Start();
                    }
                    else
                    {
                        // Without activation, Run is called at once. An exception here reaches the
                        // outer catch and is logged.
                        pres.SlideShowSettings.Run();
                    }
                }
                else
                {
                    // From another thread, the whole method runs again on the dispatcher with the
                    // same arguments.
                    Rain.Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        ShowPresentation(path, showErr);
                    }), new object[0]);
                }
            }
            catch (Exception ex)
            {
                log("ShowPresentation Failed. " + ex.ToString(), Rain.Definations.LogLevel.Error);
            }
        }

        /// <summary>
        /// Exits the active slide show view, then sends "showfinished". If Exit throws, the message
        /// is not sent and the error is logged only at Info level.
        /// </summary>
        void LoadingMask_OnClose()
        {
            Rain.Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Rain.Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.Exit();
                    Rain.Globals.ThisAddIn.RainMessager.WSSendQ(new j<string, string>("showfinished", "exe"));
                }
                catch (Exception ex)
                {
                    log(ex.Message, LogLevel.Info);
                }
            }), new object[0]);
        }

        #endregion

        #region Private
        /// <summary>
        /// Logs msg followed by the full exception text at the given level. Any failure in logging
        /// is swallowed, so the method never throws.
        /// </summary>
        public void ReportException(Exception ex, string msg, LogLevel logLevel)
        {
            try
            {
                log(string.Format("{0} {1}", msg, ex.ToString()), logLevel);
            }
            catch
            {
            }
        }
        #endregion

        #region EventHandler

        #region Custering
        /// <summary>
        /// Acts only while a lesson is active and this is the last open presentation. Yes sends
        /// "endlesson" with the lesson id and lets the close go ahead, No lets it close, and any
        /// other result cancels the close. HasForm stays true for as long as the modal dialog is
        /// open.
        /// </summary>
        void DoPresentationBeforeClose(Microsoft.Office.Interop.PowerPoint.Presentation Pres, ref bool Cancel)
        {
            if (_lesson != null && Application.Presentations.Count == 1)
            {
                EndClassForm endForm = new EndClassForm(Rain.Globals.ThisAddIn.AppVersion != ApplicationVersion.PPT2007);
                HasForm = true;
                DialogResult dr = endForm.ShowDialog();
                HasForm = false;
                if (dr == DialogResult.Yes)
                {
                    Rain.Globals.ThisAddIn.RainMessager.WSSendQ(new ce<string, string>("endlesson", _lesson.Id));
                    Cancel = false;
                }
                else if (dr == DialogResult.No)
                    Cancel = false;
                else
                    Cancel = true;
            }
        }
        /// <summary>
        /// Shows the same end-of-class dialog as before-close, but the close cannot be cancelled
        /// here, so only Yes has an effect. DoByePresentation runs for Pres in every case, lesson
        /// or not.
        /// </summary>
        void DoPresentationClose(Microsoft.Office.Interop.PowerPoint.Presentation Pres)
        {
            if (_lesson != null && Application.Presentations.Count == 1)
            {
                EndClassForm endForm = new EndClassForm(Rain.Globals.ThisAddIn.AppVersion != ApplicationVersion.PPT2007);
                HasForm = true;
                DialogResult dr = endForm.ShowDialog();
                HasForm = false;
                if (dr == DialogResult.Yes)
                    Rain.Globals.ThisAddIn.RainMessager.WSSendQ(new ce<string, string>("endlesson", _lesson.Id));
            }
            DoByePresentation(Pres);
        }

        /// <summary>
        /// Shutdown order: save the user config, unsubscribe from display changes, delete the
        /// temporary picture files, stop the debug log timer and form, then close the messenger
        /// connection. Saving comes first so the copy GetUserConfig reads reflects this session.
        /// </summary>
        void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            Rain.Globals.ThisAddIn.log("ThisAddIn Shutdown", LogLevel.Debug);
            SetUserConfig();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            // Each file is deleted inside its own try, so a locked file does not stop the others.
            // Empty or missing paths are skipped, and the map is cleared afterwards whatever the
            // outcome.
            foreach (KeyValuePair<string, string> item in _problemSettingsPicturePaths)
            {
                try
                {
                    if (!string.IsNullOrEmpty(item.Value) && System.IO.File.Exists(item.Value))
                        System.IO.File.Delete(item.Value);
                }
                catch
                {

                }
            }
            _problemSettingsPicturePaths.Clear();

            foreach (KeyValuePair<string, string> item in _videoBackgroundPicturePaths)
            {
                try
                {
                    if (!string.IsNullOrEmpty(item.Value) && System.IO.File.Exists(item.Value))
                        System.IO.File.Delete(item.Value);
                }
                catch
                {

                }
            }
            _videoBackgroundPicturePaths.Clear();

            foreach (KeyValuePair<string, string> item in _audioBackgroundPicturePaths)
            {
                try
                {
                    if (!string.IsNullOrEmpty(item.Value) && System.IO.File.Exists(item.Value))
                        System.IO.File.Delete(item.Value);
                }
                catch
                {

                }
            }
            _audioBackgroundPicturePaths.Clear();

            if (Rain.Conf.Config.IS_DEBUG)
            {
                if (_logsTimer != null)
                    _logsTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                logForm.Dispose();
            }
            if (RainMessager != null)
            {
                try
                {
                    RainMessager.CloseConnection();
                }
                catch
                {
                }
            }
            Rain.Globals.ThisAddIn.log("ThisAddIn Shutdown (done)", LogLevel.Debug);
        }

        /// <summary>
        /// Copies the per-user config file under its own file name into a fixed folder under local
        /// application data, creating the folder first. Nothing is written when the configuration
        /// has no file. All errors are swallowed.
        /// </summary>
        internal void SetUserConfig()
        {
            try
            {
                string userConfigFolder = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                    , "Microsoft_Corporation\\Rain_Classroom_Vsto");
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                if (!System.IO.Directory.Exists(userConfigFolder))
                {
                    System.IO.Directory.CreateDirectory(userConfigFolder);
                }
                string userConfigFilePath = System.IO.Path.Combine(userConfigFolder, System.IO.Path.GetFileName(config.FilePath));
                //If Config File Found, Save As The Folder
                if (config.HasFile)
                {
                    config.SaveAs(userConfigFilePath);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the copy written by SetUserConfig and merges it into the current settings. Plain
        /// settings are written through when they differ. APPSETTING__ entries are collected and
        /// then checked key by key against the app's own settings before being kept or cleared.
        /// </summary>
        void GetUserConfig()
        {
            try 
	        {
                string userConfigFolder = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                    ,  "Microsoft_Corporation\\Rain_Classroom_Vsto");

                //Open Local Config
                Configuration config = null;

                try
                {
                    config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                }
                catch (ConfigurationErrorsException confEx)
                {
                    Globals.ThisAddIn.log("OpenExeConfiguration Failed. " + confEx.ToString(), Rain.Definations.LogLevel.Error);
                    // A ConfigurationErrorsException names the file that failed to load. That file
                    // is deleted and the open is tried once more, and a second failure is logged
                    // and leaves config null.
                    try
                    {
                        if (confEx != null)
                        {
                            if (System.IO.File.Exists(confEx.Filename))
                                System.IO.File.Delete(confEx.Filename);
                        }
                        config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                    }
                    catch (Exception delEx)
                    {
                        Globals.ThisAddIn.log("Delete file and retry OpenExeConfiguration failed." + delEx.ToString(), Rain.Definations.LogLevel.Error);
                    }
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log("OpenExeConfiguration Failed. " + ex.ToString(), Rain.Definations.LogLevel.Error);
                }
                if (config == null)
                {
                    Globals.ThisAddIn.log("ConfigurationManager is null.", Rain.Definations.LogLevel.Error);
                    return;
                }
                // The copy is looked up under the same file name that SetUserConfig used, so the
                // two methods must agree on both the folder and the name.
                string userConfigFilePath = System.IO.Path.Combine(userConfigFolder, System.IO.Path.GetFileName(config.FilePath));
                //If There Is User Config, Apply The Changed Settings
                if (System.IO.File.Exists(userConfigFilePath))
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    // With no XmlResolver, the document does not resolve external DTDs or entities
                    // while loading.
                    doc.XmlResolver = null;
                    doc.Load(userConfigFilePath);
                    // Selects every setting element that has a name attribute, at any depth in the
                    // file.
                    System.Xml.XmlNodeList nodeList = doc.SelectNodes("//setting[@name]");
                    Dictionary<string, string> modifiedAppSettings = new Dictionary<string, string>();
                    foreach (System.Xml.XmlNode setting in nodeList)
                    {
                        try
                        {
                            if (setting.Attributes["name"] != null)
                            {
                                string name = setting.Attributes["name"].Value;
                                string value = null;
                                try
                                {
                                    // The value is the first child node of the value element. For
                                    // <setting name="X"><value>abc</value></setting>, the value is
                                    // "abc". A missing or empty value skips the setting.
                                    System.Xml.XmlNode valueNode = setting.SelectSingleNode("value");
                                    if (valueNode != null && valueNode.FirstChild != null)
                                        value = valueNode.FirstChild.Value;
                                }
                                catch
                                {

                                }

                                if (!string.IsNullOrEmpty(value))
                                {
                                    // Names starting with APPSETTING__ are held back for the
                                    // checks below. Others update the user settings only when the
                                    // stored value differs.
                                    if (name.StartsWith("APPSETTING__"))
                                    {
                                        // If a name occurs twice, the later entry wins, because
                                        // the indexer overwrites.
                                        modifiedAppSettings[name] = value;
                                    }
                                    else if (value != Utils.GetUserSettingsValueOnly(name))
                                    {
                                        Utils.UpdateUserSettings(name, value);
                                    }
                                }
                            }
                        }
                        catch 
        	            {

        	            }
                    }
                    //Do Some ProtectedSettings Validation
                    if (modifiedAppSettings.Count > 0)
                    {
                        try
                        {
                            bool needClearWhenUpgrade = false;
                            string firstRunAtKey = "APPSETTING__FIRST_RUN_AT";
                            string firstRunAt = null;
                            // firstRunAt is read only while the JUST_INSTALL app setting is
                            // "true". It is cleared when missing or unparseable, or when the
                            // registry install time is not before it. Example: an install time one
                            // hour after the saved first run gives a non-negative difference, so
                            // the stored value is removed.
                            if (Utils.GetAppSettingsValue("JUST_INSTALL") == "true")
                            {
                                if (modifiedAppSettings.ContainsKey(firstRunAtKey))
                                    firstRunAt = modifiedAppSettings[firstRunAtKey];
                                DateTime installedAt;
                                if (!string.IsNullOrEmpty(firstRunAt) && DateTime.TryParse(firstRunAt, out installedAt))
                                {
                                    DateTime? appInstalledAt = RegistryHelpers.GetInstallDateTime("LastDateTime");
                                    if (appInstalledAt != null)
                                    {
                                        installedAt = installedAt.ToUniversalTime();
                                        if ((appInstalledAt.Value - installedAt).TotalMilliseconds >= 0)
                                        {
                                            needClearWhenUpgrade = true;
                                        }
                                    }
                                }
                                else
                                {
                                    needClearWhenUpgrade = true;
                                }
                            }
                            // The else branch can fire only inside the JUST_INSTALL case. In that
                            // case the install time is earlier than the saved first run or
                            // unknown, and the saved value is copied when it differs.
                            if (needClearWhenUpgrade)
                            {
                                if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(firstRunAtKey)))
                                    Utils.RemoveUserSettings(firstRunAtKey);
                            }
                            else if (!string.IsNullOrEmpty(firstRunAt) && 
                                firstRunAt != Utils.GetUserSettingsValueOnly(firstRunAtKey))
                            {
                                Utils.UpdateUserSettings(firstRunAtKey, firstRunAt);
                            }
                        }
                        catch 
        	            {

        	            }
                        try
                        {
                            // A saved SHARED_DESKTOP is lower-cased before it is stored, so "True"
                            // becomes "true". An absent or empty saved value clears any stored one
                            // to empty.
                            string sharedDesktopKey = "APPSETTING__SHARED_DESKTOP";
                            string sharedDesktop = null;
                            if (modifiedAppSettings.ContainsKey(sharedDesktopKey))
                                sharedDesktop = modifiedAppSettings[sharedDesktopKey];
                            if (!string.IsNullOrEmpty(sharedDesktop))
                            {
                                sharedDesktop = sharedDesktop.ToLower();
                                if (sharedDesktop != Utils.GetUserSettingsValueOnly(sharedDesktopKey))
                                    Utils.UpdateUserSettings(sharedDesktopKey, sharedDesktop);
                            }
                            else if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(sharedDesktopKey)))
                            {
                                Utils.UpdateUserSettings(sharedDesktopKey, string.Empty);
                            }
                        }
                        catch 
        	            {

        	            }
                        //Prompt about software conflict
                        CheckAppSettings(modifiedAppSettings,
                            "SOFTWARE_CONFLICT_PROMPT_DATE"
                            ,
                            "SOFTWARE_CONFLICT_PROMPT");
                        //need update qrcode

                        CheckAppSettings(modifiedAppSettings,
                            "HELPCENTER_MINIP_QRCODE_DATE"
                            ,
                            "HELPCENTER_MINIP_QRCODE_IMAGE");
                        //reload hepler center

                        CheckAppSettings(modifiedAppSettings,
                            "HELPCENTER_URL_DATE"
                            ,
                            "HELPCENTER_URL");

                        CheckAppSettings(modifiedAppSettings,
                            "HELPCENTER_TELDIC_DATE"
                            ,
                            "HELPCENTER_TELDIC");

                        // Same rule as CheckAppSettings, but over three keys. Here the data counts
                        // as present when either the expressions or the sites are non-empty.
                        string videoRegularDateName = "VIDEO_REGULAR_DATE";
                        string videoRegularExpressionsName = "VIDEO_REGULAR_EXPRESSIONS";
                        string videoRegularSitesName = "VIDEO_REGULAR_SITES";
                        string videoRegularDateKey = "APPSETTING__" + videoRegularDateName;
                        string videoRegularExpressionsKey = "APPSETTING__" + videoRegularExpressionsName;
                        string videoRegularSitesKey = "APPSETTING__" + videoRegularSitesName;
                        string videoRegularDate = null;
                        string videoRegularExpressions = null;
                        string videoRegularSites = null;
                        if (modifiedAppSettings.ContainsKey(videoRegularDateKey))
                            videoRegularDate = modifiedAppSettings[videoRegularDateKey];
                        if (modifiedAppSettings.ContainsKey(videoRegularExpressionsKey))
                            videoRegularExpressions = modifiedAppSettings[videoRegularExpressionsKey];
                        if (modifiedAppSettings.ContainsKey(videoRegularSitesKey))
                            videoRegularSites = modifiedAppSettings[videoRegularSitesKey];
                        // The default is to clear. The saved values are kept only when the saved
                        // date parses and the app's video settings lack a date or data, have an
                        // unparseable date, or have a strictly earlier UTC date.
                        bool needClearVideoRegular = true;
                        try
                        {
                            if (!string.IsNullOrEmpty(videoRegularDate))
                            {
                                if (!string.IsNullOrEmpty(videoRegularExpressions) || !string.IsNullOrEmpty(videoRegularSites))
                                {
                                    DateTime clientVideoRegularDate;
                                    if (DateTime.TryParse(videoRegularDate, out clientVideoRegularDate))
                                    {
                                        string curVideoRegularDate = Utils.GetAppSettingsValue(videoRegularDateName);
                                        string curVideoRegularExpressions = Utils.GetAppSettingsValue(videoRegularExpressionsName);
                                        string curVideoRegularSites = Utils.GetAppSettingsValue(videoRegularSitesName);
                                        DateTime curRegularDate;
                                        if (string.IsNullOrEmpty(curVideoRegularDate)
                                            || (string.IsNullOrEmpty(curVideoRegularExpressions) && string.IsNullOrEmpty(curVideoRegularSites))
                                            || !DateTime.TryParse(curVideoRegularDate, out curRegularDate)
                                            || curRegularDate.ToUniversalTime() < clientVideoRegularDate.ToUniversalTime())
                                        {
                                            needClearVideoRegular = false;
                                        }
                                    }
                                }
                            }
                            if (needClearVideoRegular)
                            {
                                if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(videoRegularDateKey)))
                                    Utils.UpdateUserSettings(videoRegularDateKey, string.Empty);
                                if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(videoRegularExpressionsKey)))
                                    Utils.UpdateUserSettings(videoRegularExpressionsKey, string.Empty);
                                if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(videoRegularSitesKey)))
                                    Utils.UpdateUserSettings(videoRegularSitesKey, string.Empty);
                            }
                            else
                            {
                                // Each of the three saved values is written only when it differs
                                // from what is stored. A null from an absent key is passed through
                                // as it is.
                                if (videoRegularDate != Utils.GetUserSettingsValueOnly(videoRegularDateKey))
                                    Utils.UpdateUserSettings(videoRegularDateKey, videoRegularDate);
                                if (videoRegularExpressions != Utils.GetUserSettingsValueOnly(videoRegularExpressionsKey))
                                    Utils.UpdateUserSettings(videoRegularExpressionsKey, videoRegularExpressions);
                                if (videoRegularSites != Utils.GetUserSettingsValueOnly(videoRegularSitesKey))
                                    Utils.UpdateUserSettings(videoRegularSitesKey, videoRegularSites);
                            }
                        }
                        catch
                        {
                        }
                    }
                    
                }
	        }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("GetUserConfig Failed. " + ex.ToString(), Rain.Definations.LogLevel.Error);
            }
        }

        /// <summary>
        /// The keys are given bare, and the user-setting names get the APPSETTING__ prefix. Both
        /// saved values must be non-empty and the date must parse before the app's pair is
        /// compared. Example: an app date earlier than the saved date keeps the saved pair, while
        /// equal dates clear it because the comparison is strict.
        /// </summary>
        static void CheckAppSettings(Dictionary<string, string> modifiedAppSettings,
            string appDateKey,
            string appDataKey)
        {
            string modifiedDateKey = "APPSETTING__" + appDateKey;
            string modifiedDataKey = "APPSETTING__" + appDataKey;
            string modifiedDate = null;
            string modifiedData = null;
            if (modifiedAppSettings.ContainsKey(modifiedDateKey))
                modifiedDate = modifiedAppSettings[modifiedDateKey];
            if (modifiedAppSettings.ContainsKey(modifiedDataKey))
                modifiedData = modifiedAppSettings[modifiedDataKey];
            bool needClearMData = true;
            try
            {
                DateTime mDate = DateTime.MinValue;
                if (!string.IsNullOrEmpty(modifiedDate)
                    && !string.IsNullOrEmpty(modifiedData)
                    && DateTime.TryParse(modifiedDate, out mDate))
                {
                    string curModifiedDate = Utils.GetAppSettingsValue(appDateKey);
                    string curModifiedData = Utils.GetAppSettingsValue(appDataKey);
                    
                    DateTime curDate;
                    if (string.IsNullOrEmpty(curModifiedDate) 
                        || string.IsNullOrEmpty(curModifiedData)
                        || !DateTime.TryParse(curModifiedDate, out curDate)
                        || curDate.ToUniversalTime() < mDate.ToUniversalTime())
                    {
                        needClearMData = false;
                    }
                }
                // Clearing writes empty strings, and only for entries that currently hold a value.
                if (needClearMData)
                {
                    if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(modifiedDateKey)))
                        Utils.UpdateUserSettings(modifiedDateKey, string.Empty);
                    if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly(modifiedDataKey)))
                        Utils.UpdateUserSettings(modifiedDataKey, string.Empty);
                }
                else
                {
                    // Only values that differ from the stored ones are written.
                    if (modifiedDate != Utils.GetUserSettingsValueOnly(modifiedDateKey))
                        Utils.UpdateUserSettings(modifiedDateKey, modifiedDate);
                    if (modifiedData != Utils.GetUserSettingsValueOnly(modifiedDataKey))
                        Utils.UpdateUserSettings(modifiedDataKey, modifiedData);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the card, slide-show, problem and messenger data. The slide-show step also
        /// deletes each lesson presentation's temp directory.
        /// </summary>
        public void ClearTableData()
        {
            CardsTable.Clear();
            ClearSlideShowTableData();
            ProblemTable.Clear();
            RainMessager.ClearData();
        }
        /// <summary>
        /// Re-entry guard: a call that starts while a clear is under way returns at once.
        /// </summary>
        bool clearingSlideShowTable;
        public void ClearSlideShowTableData()
        {
            if (clearingSlideShowTable)
                return;
            clearingSlideShowTable = true;
            try
            {
                foreach (KeyValuePair<string, Dictionary<Presentation, Rain.Lesson.Presentation>> lst in LessonSlideShowTables)
                {
                    foreach (var item in lst.Value)
                    {
                        try
                        {
                            // Each temp directory is deleted in its own try, so one failure does
                            // not stop the rest. Each inner dictionary and then the outer table
                            // are emptied.
                            if (item.Value != null && !string.IsNullOrEmpty(item.Value.TempDir))
                                Utils.DeleteDirectory(item.Value.TempDir);
                        }
                        catch 
	                    {

	                    }
                    }
                    lst.Value.Clear();
                }
                LessonSlideShowTables.Clear();
            }
            catch (Exception ex)
            {
                log("Exception when clearing LessonSlideShowTables.", LogLevel.Error);
                log(ex.ToString(), LogLevel.Error);
            }
            finally
            {
                // The guard is reset in finally, so an exception during clearing does not block
                // later clears.
                clearingSlideShowTable = false;
            }
        }

        #endregion

        #endregion
    }
}
