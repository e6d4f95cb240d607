/*
 * Runs the product and companion-app update flows, and relays presenter, login and slide-show
 * commands from the add-in to its dialogs, windows and lesson message channel.
 * StartGetKwaiVersionInfo fills _curKwaiVersion, _newKwaiVersion and _kwaiUpdatePath on a
 * background thread. KwaiUpdateForm_DoRunUpdate reads those same fields, starts the companion
 * updater and waits on a named event, then reads a JSON result from a named shared-memory block
 * under a named mutex into _kwaiUpdateResult; KwaiUpdate_Release ends that wait. Most messaging
 * methods build an anonymous object, queue it with RainMessager.WSSendQ and read ActiveLesson or
 * ActivePres directly, so those must be set first. UI work is marshalled through the add-in
 * Dispatcher or the login dialog's Invoke, and most steps swallow their own exceptions so one
 * failure does not stop the next.
 */
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Newtonsoft.Json;
using Rain.Conf;
using Rain.Data;
using Rain.Definations;
using Rain.Definations.Delegate;
using Rain.Login;
using RainData;
using RainUtils;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Office = Microsoft.Office.Core;

namespace Rain
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : AddInBase
    {
        /// <summary>
        /// Starts the product updater if one is installed, otherwise opens the download page. It
        /// looks for the updater executable in the Update folder under the registry install path,
        /// copies that folder into a folder under the user's temp directory, and starts the copy,
        /// so the running process comes from the temp folder rather than the install folder. With
        /// no install path, no updater in the Update folder, or no executable after the copy, it
        /// falls back to the browser; if the download URL is also missing, nothing is launched.
        /// </summary>
        private void ProductUpdateForm_DoRunUpdate()
        {
            // The flag is set before anything is checked and this method never clears it, so it
            // stays true even when neither the updater nor the browser is launched.
            _rainUpdating = true;
            bool updaterStarted = false;
            string installPath = RegistryHelpers.GetInstallPath(null);
            if (!string.IsNullOrEmpty(installPath))
            {
                string updateDir = Path.Combine(installPath, "Update");
                if (Directory.Exists(updateDir) && File.Exists(Path.Combine(updateDir, "RainClassroomUpdate.exe")))
                {
                    string updaterPath = Path.Combine(Path.GetTempPath(), "RainClassroom", "Update");
                    // A failure to create the folder is ignored here; the copy still runs, and the
                    // File.Exists check after it decides whether anything is started.
                    try
                    {
                        if (!Directory.Exists(updaterPath))
                        {
                            Directory.CreateDirectory(updaterPath);
                        }
                    }
                    catch { }
                    // The whole Update folder is copied, not just the executable, so everything
                    // that sits beside the executable in that folder is copied with it.
                    RainUtils.Utils.Copy(updateDir, updaterPath, true);
                    // updaterPath is reused: from here on it names the copied executable rather
                    // than the folder.
                    updaterPath = Path.Combine(updaterPath, "RainClassroomUpdate.exe");
                    if (File.Exists(updaterPath))
                    {
                        // The updater gets four space-separated arguments in a fixed order:
                        // culture name, numeric user id, Office version flag and config index. For
                        // example, the values "en-US", 42, 16 and 0 produce "en-US 42 16 0".
                        // updaterStarted is set only after Process.Start returns, and the call has
                        // no handler here, so an exception from it leaves this method before the
                        // browser fallback.
                        Process.Start(updaterPath, string.Format("{0} {1} {2} {3}", new object[]
                        {
                            ResourcesManager.CurrentUsedCultureName,
                            Globals.ThisAddIn.ActiveUser.UserIdInt,
                            Globals.ThisAddIn.GetOfficeVersionFlag(),
                            Config.CONFIG_INDEX
                        }));
                        updaterStarted = true;
                    }
                }
            }
            // The browser fallback needs both a Stable record on the active user and a non-empty
            // DownloadURL on it.
            if (!updaterStarted && ActiveUser.Stable != null && !string.IsNullOrEmpty(ActiveUser.Stable.DownloadURL))
            {
                // The product version is URL-escaped and each "%20" is then turned into "+", so
                // "1.2 beta" becomes "1.2+beta" in the query string after "/download?version=".
                RainUtils.Utils.LaunchBrowser(ActiveUser.Stable.DownloadURL + "/download?version=" + Uri.EscapeDataString(Config.PRODUCT_VERSION).Replace("%20", "+"));
            }
        }

        /// <summary>
        /// Collects the companion app's installed version and updater path and, when ElderThan says
        /// a newer build exists, its download details. The work runs on a background thread so the
        /// caller returns at once. Each stage runs only if the one before it succeeded, and every
        /// stage swallows its own errors, so the fields keep whatever the last successful stage
        /// wrote. KwaiUpdateForm_DoRunUpdate reads these fields and may do so while this thread is
        /// still writing them.
        /// </summary>
        internal void StartGetKwaiVersionInfo()
        {
            try
            {
                new Thread(delegate ()
                {
                    try
                    {
                        // All three results are cleared first, so a failed or partial run never
                        // leaves values from an earlier run; a reader sees null until the stage
                        // that fills each field succeeds.
                        _curKwaiVersion = null;
                        _newKwaiVersion = null;
                        _kwaiUpdatePath = null;
                        string kUAISHOU_EXECUTABLE = RegistryHelpers.KUAISHOU_EXECUTABLE;
                        if (File.Exists(kUAISHOU_EXECUTABLE))
                        {
                            try
                            {
                                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(kUAISHOU_EXECUTABLE);
                                if (versionInfo != null)
                                {
                                    // The installed version is the ProductVersion string from the
                                    // executable's version resource; if it can't be read,
                                    // _curKwaiVersion stays null and no later stage runs.
                                    _curKwaiVersion = versionInfo.ProductVersion;
                                }
                            }
                            catch { }
                            if (!string.IsNullOrEmpty(_curKwaiVersion))
                            {
                                try
                                {
                                    string directoryName = Path.GetDirectoryName(kUAISHOU_EXECUTABLE);
                                    // The updater is expected as update.exe in the same folder as
                                    // the executable. The path is stored before its existence is
                                    // checked, so _kwaiUpdatePath can name a missing file;
                                    // KwaiUpdateForm_DoRunUpdate checks File.Exists again before
                                    // using it.
                                    _kwaiUpdatePath = Path.Combine(directoryName, "update.exe");
                                }
                                catch { }
                                if (!string.IsNullOrEmpty(_kwaiUpdatePath))
                                {
                                    if (File.Exists(_kwaiUpdatePath))
                                    {
                                        VersionRet versionRet = null;
                                        try
                                        {
                                            // This call supplies the version record whose Stable
                                            // entry is compared with the installed version; a
                                            // failed call or a parse error leaves _newKwaiVersion
                                            // null.
                                            CallRet versionCallRet = LoginUtils.GetVersionCallRet(true, 2);
                                            if (versionCallRet.OK)
                                            {
                                                try
                                                {
                                                    versionRet = new VersionRet();
                                                    JsonConvert.PopulateObject(versionCallRet.Response, versionRet);
                                                    if (versionRet.Stable != null)
                                                    {
                                                        if (!string.IsNullOrEmpty(versionRet.Stable.Version))
                                                        {
                                                            // _newKwaiVersion is set as soon as Stable has a
                                                            // version, so it is non-null even when no update is
                                                            // needed; in that case it keeps the values from the
                                                            // version response unchanged.
                                                            _newKwaiVersion = versionRet.Stable;
                                                            // Only when ElderThan returns true against the
                                                            // installed version string does the code go on to
                                                            // request a token and release details.
                                                            if (_newKwaiVersion.ElderThan(_curKwaiVersion))
                                                            {
                                                                bool resolved = false;
                                                                // The token request sends the numeric user id and
                                                                // the auth value with an 8000 timeout. Both app_id
                                                                // and access_token must come back non-empty for the
                                                                // release query below to run; a failed call, a parse
                                                                // error or an incomplete token all leave resolved
                                                                // false.
                                                                CallRet callRet = Utils.PostJSON(
                                                                    "/pc/ks_token",
                                                                    Globals.ThisAddIn.ActiveUser.Cookie,
                                                                    new
                                                                    {
                                                                        uid = Globals.ThisAddIn.ActiveUser.UserIdInt,
                                                                        auth = Globals.ThisAddIn.ActiveUser.Auth
                                                                    },
                                                                    8000);
                                                                if (callRet != null && callRet.OK)
                                                                {
                                                                    ThisAddIn.KwaiTokenRet kwaiTokenRet = new ThisAddIn.KwaiTokenRet();
                                                                    try
                                                                    {
                                                                        JsonConvert.PopulateObject(callRet.Response, kwaiTokenRet);
                                                                        if (kwaiTokenRet.OK && kwaiTokenRet.Data != null &&
                                                                            !string.IsNullOrEmpty(kwaiTokenRet.Data.app_id) &&
                                                                            !string.IsNullOrEmpty(kwaiTokenRet.Data.access_token))
                                                                        {
                                                                            try
                                                                            {
                                                                                string baseUrl = "https://open.kuaishou.com";
                                                                                // The query string carries the installed version,
                                                                                // fixed product and platform names, and the token's
                                                                                // app_id and access_token; baseUrl is passed as the
                                                                                // final argument of this call.
                                                                                CallRet releaseCallRet = Utils.GetJSON(
                                                                                    string.Format(
                                                                                        "/openapi/sdk/live/releaseInfo?appVer={0}&productName={1}&platform={2}&app_id={3}&access_token={4}",
                                                                                        _curKwaiVersion,
                                                                                        "RAIN_CLASSROOM_LIVE_MATE",
                                                                                        "WINDOWS_PC",
                                                                                        kwaiTokenRet.Data.app_id,
                                                                                        kwaiTokenRet.Data.access_token
                                                                                    ),
                                                                                    Globals.ThisAddIn.ActiveUser.Cookie,
                                                                                    8000,
                                                                                    0, 0, null, baseUrl);
                                                                                if (releaseCallRet.OK)
                                                                                {
                                                                                    ThisAddIn.KwaiVersionRet kwaiVersionRet = new ThisAddIn.KwaiVersionRet();
                                                                                    JsonConvert.PopulateObject(releaseCallRet.Response, kwaiVersionRet);
                                                                                    // A release is accepted only when result is 0,
                                                                                    // content is present and downloadUrl is non-empty;
                                                                                    // its message, download URL and version then
                                                                                    // overwrite the matching fields of _newKwaiVersion.
                                                                                    if (kwaiVersionRet.result == 0 && kwaiVersionRet.content != null
                                                                                        && !string.IsNullOrEmpty(kwaiVersionRet.content.downloadUrl))
                                                                                    {
                                                                                        _newKwaiVersion.ChangeLog = kwaiVersionRet.content.message;
                                                                                        _newKwaiVersion.DownloadURL = kwaiVersionRet.content.downloadUrl;
                                                                                        _newKwaiVersion.Version = kwaiVersionRet.content.version;
                                                                                        resolved = true;
                                                                                    }
                                                                                }
                                                                            }
                                                                            catch { }
                                                                        }
                                                                    }
                                                                    catch { }
                                                                }
                                                                // When any step from the token request onward fails,
                                                                // the record is neutralised: ChangeLog and
                                                                // DownloadURL become empty and Version is set to the
                                                                // installed version, so it reports the version that
                                                                // is already installed.
                                                                if (!resolved)
                                                                {
                                                                    _newKwaiVersion.ChangeLog = "";
                                                                    _newKwaiVersion.DownloadURL = "";
                                                                    _newKwaiVersion.Version = _curKwaiVersion;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                })
                {
                    // IsBackground lets the process exit without waiting for this thread.
                    IsBackground = true
                }.Start();
            }
            catch (Exception ex)
            {
                // Only a failure to create or start the thread is logged; errors inside the thread
                // are swallowed.
                Globals.ThisAddIn.log("StartGetKwaiVersionInfo thread Error: " + ex.ToString(), LogLevel.Fatal, null);
            }
        }

        /// <summary>
        /// Stores the version the user chose to ignore. The value goes into app settings under
        /// "KWAIVERSIONIGNORE", and a non-empty user-level "APPSETTING__KWAIVERSIONIGNORE" entry is
        /// then emptied, so only the app-level setting holds the value. If either step throws, the
        /// value is written to the user-level entry instead.
        /// </summary>
        private void KwaiUpdateForm_DoIgnoreVersion(string versionIgnored)
        {
            try
            {
                Utils.UpdateAppSettings("KWAIVERSIONIGNORE", versionIgnored);
                if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__KWAIVERSIONIGNORE")))
                    Utils.UpdateUserSettings("APPSETTING__KWAIVERSIONIGNORE", "");
            }
            catch
            {
                Utils.UpdateUserSettings("APPSETTING__KWAIVERSIONIGNORE", versionIgnored);
            }
        }

        /// <summary>
        /// Runs the companion updater and records its outcome in _kwaiUpdateResult. It needs the
        /// installed version, a new version string and an existing updater path, as
        /// StartGetKwaiVersionInfo fills them; otherwise it does nothing. A call while the previous
        /// worker thread is still alive is ignored. The worker creates the named event,
        /// shared-memory block and mutex before starting the updater, passes the memory name with
        /// -m, then blocks until the event fires and polls the block for a result.
        /// </summary>
        private void KwaiUpdateForm_DoRunUpdate()
        {
            if (!string.IsNullOrEmpty(_curKwaiVersion) && _newKwaiVersion != null && !string.IsNullOrEmpty(_newKwaiVersion.Version) &&
                !string.IsNullOrEmpty(_kwaiUpdatePath) && File.Exists(_kwaiUpdatePath))
            {
                if (_kwaiUpdateThread == null || !_kwaiUpdateThread.IsAlive)
                {
                    // The result is reset to null before the thread starts, so it stays null until
                    // the updater's report is parsed or a caught failure sets "failure".
                    _kwaiUpdateResult = null;
                    try
                    {
                        _kwaiUpdateThread = new Thread(delegate ()
                        {
                            // These two fields are shared with KwaiUpdate_Release, which pulses
                            // the event only while the handle is non-zero and _kwaiUpdateWaiting
                            // is true; each run starts them from zero and false.
                            _kwaiUpdateEventHandler = IntPtr.Zero;
                            _kwaiUpdateWaiting = false;
                            try
                            {
                                // With the Win32 CreateEvent argument order, manual reset and
                                // initial state are both false: the event starts unsignalled and
                                // resets itself after releasing one waiter.
                                _kwaiUpdateEventHandler = WinApi.CreateEvent(IntPtr.Zero, false, false, KwaiUpdateEventName);
                                if (_kwaiUpdateEventHandler != IntPtr.Zero)
                                {
                                    IntPtr mappingHandle = IntPtr.Zero;
                                    try
                                    {
                                        // The named mapping is created before the updater starts,
                                        // so the block already exists under KwaiUpdateMemName when
                                        // the updater receives that name.
                                        mappingHandle = WinApi.CreateFileMapping(IntPtr.Zero, IntPtr.Zero, 134217732, 0, 1000000, KwaiUpdateMemName);
                                        if (mappingHandle != IntPtr.Zero)
                                        {
                                            bool createdNew = false;
                                            try
                                            {
                                                // initiallyOwned is requested, and createdNew reports
                                                // whether this process created the mutex. The update
                                                // runs only when it did, which keeps a second run
                                                // from starting while another updater still holds
                                                // the same named mutex.
                                                _kwaiUpdateMutex = new Mutex(true, KwaiUpdateMutexName, out createdNew);
                                                if (_kwaiUpdateMutex != null && createdNew)
                                                {
                                                    // Releasing the mutex at once leaves it unowned
                                                    // while the updater runs; this process takes it
                                                    // again only around each read in the loop below.
                                                    _kwaiUpdateMutex.ReleaseMutex();
                                                    // The per-user roaming application data folder plus
                                                    // a subfolder, ending in a backslash; the format
                                                    // string adds one more before the closing quote.
                                                    string dataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RainClassroomLive\\");
                                                    // The download URL and the change log are quoted and
                                                    // have their inner quotes escaped. The data folder is
                                                    // quoted, with its trailing backslash doubled so it
                                                    // does not escape the closing quote. The current and
                                                    // new versions are passed as they are, so a space in
                                                    // either would split the argument.
                                                    Process.Start(new ProcessStartInfo(_kwaiUpdatePath,
                                                            string.Format(" -d \"{0}\" -c {1} -n {2} -r \"{3}\" -a \"{4}\" -m \"{5}\"",
                                                                EscapeArgument(_newKwaiVersion.DownloadURL), _curKwaiVersion,
                                                                _newKwaiVersion.Version, EscapeArgument(_newKwaiVersion.ChangeLog),
                                                                dataDirectory + "\\", KwaiUpdateMemName))
                                                    {
                                                        UseShellExecute = true
                                                    });
                                                    // _kwaiUpdateWaiting brackets the wait so
                                                    // KwaiUpdate_Release can tell when a pulse is
                                                    // needed; a timeout of -1 blocks with no limit until
                                                    // the event is set or pulsed.
                                                    _kwaiUpdateWaiting = true;
                                                    WinApi.WaitForSingleObject(_kwaiUpdateEventHandler, -1);
                                                    _kwaiUpdateWaiting = false;
                                                    IntPtr view = IntPtr.Zero;
                                                    string json = null;
                                                    try
                                                    {
                                                        // A view of the mapping is opened only after the
                                                        // event fires, and is read under the mutex in the
                                                        // loop below.
                                                        view = WinApi.MapViewOfFile(mappingHandle, 4, 0, 0, new IntPtr(1024));
                                                        if (view != IntPtr.Zero)
                                                        {
                                                            // The loop leaves only by break, once a non-empty
                                                            // JSON payload is read. Each pass waits up to 1000
                                                            // ms for the mutex, and a timeout goes straight to
                                                            // the next pass without reading.
                                                            while (true)
                                                            {
                                                                try
                                                                {
                                                                    if (!_kwaiUpdateMutex.WaitOne(1000))
                                                                    {
                                                                        continue;
                                                                    }
                                                                    try
                                                                    {
                                                                        byte[] header = new byte[16];
                                                                        Marshal.Copy(view, header, 0, 16);
                                                                        // The block holds a 16-byte header whose bytes 4 and
                                                                        // 5 give the payload length in big-endian order,
                                                                        // followed by the UTF-8 payload from offset 16. For
                                                                        // example, header[4] = 0x01 and header[5] = 0x2C
                                                                        // give 1 * 256 + 44 = 300 bytes. A zero length means
                                                                        // nothing has been written yet, so the pass ends and
                                                                        // the loop tries again.
                                                                        ushort length = Convert.ToUInt16((header[4] << 8) + header[5]);
                                                                        if (length > 0)
                                                                        {
                                                                            byte[] payload = new byte[length];
                                                                            Marshal.Copy((IntPtr)((long)view + 16L), payload, 0, length);
                                                                            json = Encoding.UTF8.GetString(payload);
                                                                            if (!string.IsNullOrEmpty(json))
                                                                            {
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                    catch { }
                                                                    finally
                                                                    {
                                                                        try
                                                                        {
                                                                            // This is reached only after WaitOne succeeded,
                                                                            // since a timeout continues before this try; the
                                                                            // mutex is released after every such pass, whether
                                                                            // the read succeeded, threw or found nothing, so it
                                                                            // is never held across passes.
                                                                            _kwaiUpdateMutex.ReleaseMutex();
                                                                        }
                                                                        catch { }
                                                                    }
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                    }
                                                    catch { }
                                                    finally
                                                    {
                                                        try
                                                        {
                                                            // The view is unmapped whether the loop ended by
                                                            // break or the block was left by an exception.
                                                            if (view != IntPtr.Zero)
                                                            {
                                                                WinApi.UnmapViewOfFile(view);
                                                                WinApi.CloseHandle(view);
                                                            }
                                                        }
                                                        catch { }
                                                    }
                                                    // The parsed result maps as follows: result 0 gives
                                                    // "success"; any other result gives error_msg when
                                                    // it is non-empty, else "failure"; JSON that fails
                                                    // to parse also gives "failure". For example,
                                                    // {"result":3,"error_msg":""} becomes "failure".
                                                    if (!string.IsNullOrEmpty(json))
                                                    {
                                                        ThisAddIn.SharedMemData sharedMemData = new ThisAddIn.SharedMemData();
                                                        try
                                                        {
                                                            JsonConvert.PopulateObject(json, sharedMemData);
                                                            if (sharedMemData.result == 0)
                                                            {
                                                                _kwaiUpdateResult = "success";
                                                            }
                                                            else
                                                            {
                                                                if (!string.IsNullOrEmpty(sharedMemData.error_msg))
                                                                {
                                                                    _kwaiUpdateResult = sharedMemData.error_msg;
                                                                }
                                                                else
                                                                {
                                                                    _kwaiUpdateResult = "failure";
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            _kwaiUpdateResult = "failure";
                                                        }
                                                    }
                                                }
                                            }
                                            catch { }
                                            finally
                                            {
                                                // The mutex is closed only when this process created
                                                // it; in both cases the field is cleared, so the
                                                // next run starts from null.
                                                if (_kwaiUpdateMutex != null)
                                                {
                                                    if (createdNew)
                                                    {
                                                        try
                                                        {
                                                            _kwaiUpdateMutex.Close();
                                                            _kwaiUpdateMutex.Dispose();
                                                        }
                                                        catch { }
                                                    }
                                                    _kwaiUpdateMutex = null;
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // Only exceptions not swallowed by the inner handlers get
                                        // here, such as one from CreateFileMapping; the run is
                                        // then marked "failure".
                                        _kwaiUpdateResult = "failure";
                                    }
                                    finally
                                    {
                                        // The mapping handle is closed only after the mutex block
                                        // has finished, so the shared block stays open until the
                                        // result has been read or the attempt given up.
                                        if (mappingHandle != IntPtr.Zero)
                                        {
                                            try
                                            {
                                                WinApi.CloseHandle(mappingHandle);
                                            }
                                            catch { }
                                            mappingHandle = IntPtr.Zero;
                                        }
                                    }
                                }
                            }
                            catch { }
                            finally
                            {
                                // Whatever the outcome, the waiting flag is cleared and the event
                                // handle closed and zeroed, which are the two conditions
                                // KwaiUpdate_Release tests before pulsing.
                                _kwaiUpdateWaiting = false;
                                if (_kwaiUpdateEventHandler != IntPtr.Zero)
                                {
                                    try
                                    {
                                        WinApi.CloseHandle(_kwaiUpdateEventHandler);
                                    }
                                    catch { }
                                    _kwaiUpdateEventHandler = IntPtr.Zero;
                                }
                            }
                        });
                        // A background thread does not keep the process alive while it is blocked
                        // on the event.
                        _kwaiUpdateThread.IsBackground = true;
                        _kwaiUpdateThread.Start();
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("KwaiUpdateForm_DoRunUpdate _kwaiUpdateThread Error: " + ex.ToString(), LogLevel.Fatal, null);
                    }
                }
            }
        }

        /// <summary>
        /// Escapes only double quotes, putting a backslash before each, so a"b becomes a\"b.
        /// Backslashes already in the value are left as they are. Null or empty input is returned
        /// unchanged, and string.Format writes null as an empty string.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return value.Replace("\"", "\\\"");
        }

        /// <summary>
        /// Stops the updater worker: the thread is aborted if it is alive and the field is cleared;
        /// then, if the worker was blocked in its event wait, the event is pulsed so
        /// WaitForSingleObject returns. Each step has its own handler, so a failure in the first
        /// does not skip the second.
        /// </summary>
        private void KwaiUpdate_Release()
        {
            try
            {
                if (_kwaiUpdateThread != null && _kwaiUpdateThread.IsAlive)
                {
                    _kwaiUpdateThread.Abort();
                }
                _kwaiUpdateThread = null;
            }
            catch { }
            try
            {
                if (_kwaiUpdateEventHandler != IntPtr.Zero && _kwaiUpdateWaiting)
                {
                    WinApi.PulseEvent(_kwaiUpdateEventHandler);
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds the user info dialog on the first call and, on later calls, refreshes the same
        /// instance from ActiveUser. Errors are logged, and a failed first build leaves the field
        /// null.
        /// </summary>
        public void UpdateUserInfoDialog()
        {
            try
            {
                if (userInfoDialog == null)
                    userInfoDialog = new Rain.Login.UserInfoForm(ActiveUser);
                else
                    userInfoDialog.UpdateInfo(ActiveUser);
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("UpdateUserInfoDialog Error: " + ex.ToString(), LogLevel.Fatal, null);
            }
        }

        /// <summary>
        /// HasForm is true only while the modal ShowDialog call runs; ShowDialog blocks until the
        /// dialog closes.
        /// </summary>
        public void ShowUserInfoDialog()
        {
            if (userInfoDialog == null)
                UpdateUserInfoDialog();

            Globals.ThisAddIn.HasForm = true;
            userInfoDialog.ShowDialog();
            Globals.ThisAddIn.HasForm = false;
        }

        /// <summary>
        /// Queues a "qrcodezoomed" message for the active lesson with the given code; ActiveLesson
        /// must be set, since its Id is read directly.
        /// </summary>
        public void QRCodeZoomed(int qrcode)
        {
            RainMessager.WSSendQ(new
            {
                act = "qrcodezoomed",
                lesson_id = ActiveLesson.Id,
                qr_code = qrcode
            }, false);
        }

        /// <summary>
        /// The "wakelesson" message carries confirmed = true only for a lesson whose Clone is 1;
        /// for any other value the field is left out.
        /// </summary>
        public void WakeLesson()
        {
            if (ActiveLesson.Clone == 1)
            {
                RainMessager.WSSendQ(new
                {
                    act = "wakelesson",
                    lesson_id = ActiveLesson.Id,
                    confirmed = true
                }, false);
            }
            else
            {
                RainMessager.WSSendQ(new
                {
                    act = "wakelesson",
                    lesson_id = ActiveLesson.Id
                }, false);
            }
        }

        /// <summary>
        /// Forwards a speed test message marked as coming from the add-in and addressed to the
        /// active lesson id, with msgid and rec passed through unchanged.
        /// </summary>
        public void SpeedTest(string msgid, string rec)
        {
            RainMessager.WSSendQ(new
            {
                act = "speedtest",
                source = "addin",
                msgid = msgid,
                to = ActiveLesson.Id,
                rec = rec
            }, false);
        }

        /// <summary>
        /// Sends the "showpresentation" message for a slide and records whether the last step of
        /// its sequence has been sent. slideIndex is 1-based, since Slides is read at slideIndex -
        /// 1, so slide 1 uses entry 0. There are four message shapes: slide_id is included when the
        /// slide has one, and sync_path when a saved copy is chosen below.
        /// </summary>
        public void ShowPresentation(int slideIndex)
        {
            string saveAsLocalPath = null;
            if (!ActivePres.SaveAsUpToDate && !string.IsNullOrEmpty(ActivePres.SaveAsLocalPath) &&
                !ActivePres.SaveAsLocalPath.StartsWith("rain://error"))
            {
                if (File.Exists(ActivePres.SaveAsLocalPath))
                {
                    saveAsLocalPath = ActivePres.SaveAsLocalPath;
                    ActivePres.SaveAsUpToDate = true;
                }
            }

            // CurrentSlideIndex is updated before the slide lookup, so it holds the new index even
            // if that lookup throws.
            CurrentSlideIndex = slideIndex;
            if (!string.IsNullOrEmpty(ActivePres.Slides[CurrentSlideIndex - 1].SlideId))
            {
                if (!string.IsNullOrEmpty(saveAsLocalPath))
                {
                    RainMessager.WSSendQ(new
                    {
                        act = "showpresentation",
                        lesson_id = ActiveLesson.Id,
                        pre_id = ActivePres.PresentationId,
                        index = CurrentSlideIndex,
                        slide_id = ActivePres.Slides[CurrentSlideIndex - 1].SlideId,
                        slide_sequences = _slideSequences,
                        slide_sequence_step = _slideSequenceStep,
                        title = ActivePres.Title,
                        sync_path = saveAsLocalPath
                    }, false);
                }
                else
                {
                    RainMessager.WSSendQ(new
                    {
                        act = "showpresentation",
                        lesson_id = ActiveLesson.Id,
                        pre_id = ActivePres.PresentationId,
                        index = CurrentSlideIndex,
                        slide_id = ActivePres.Slides[CurrentSlideIndex - 1].SlideId,
                        slide_sequences = _slideSequences,
                        slide_sequence_step = _slideSequenceStep,
                        title = ActivePres.Title
                    }, false);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(saveAsLocalPath))
                {
                    var data = new
                    {
                        act = "showpresentation",
                        lesson_id = ActiveLesson.Id,
                        pre_id = ActivePres.PresentationId,
                        index = CurrentSlideIndex,
                        slide_sequences = _slideSequences,
                        slide_sequence_step = _slideSequenceStep,
                        title = ActivePres.Title,
                        sync_path = saveAsLocalPath
                    };
                    RainMessager.WSSendQ(data, false);
                    // Only the messages without a slide id are also passed to Utils.ReportCollect,
                    // serialized as JSON with the fixed code 21.
                    Utils.ReportCollect(JsonConvert.SerializeObject(data), 21);
                }
                else
                {
                    var data = new
                    {
                        act = "showpresentation",
                        lesson_id = ActiveLesson.Id,
                        pre_id = ActivePres.PresentationId,
                        index = CurrentSlideIndex,
                        slide_sequences = _slideSequences,
                        slide_sequence_step = _slideSequenceStep,
                        title = ActivePres.Title
                    };
                    RainMessager.WSSendQ(data, false);
                    Utils.ReportCollect(JsonConvert.SerializeObject(data), 21);
                }
            }
            // _sliceSend_Last is true when there are no sequences (0 or fewer), the step is -1, or
            // the step equals the count. For example, 3 sequences at step 3 give true, step 2
            // gives false, and 0 sequences give true at any step.
            _sliceSend = true;
            _sliceSend_Last = (_slideSequences <= 0 || _slideSequenceStep == -1 || _slideSequenceStep == _slideSequences);
        }

        /// <summary>
        /// Clears PIsActive, then on the add-in dispatcher first sends the current slide and
        /// refreshes the problem pad, then activates the slide show window. Dispatcher.Invoke is
        /// synchronous, so the two blocks run in that order, and each swallows its own errors, so a
        /// failed send does not stop the activation. Without a wrapper and its slide show window,
        /// only the flag and log steps that apply run.
        /// </summary>
        public void LaunchPresentation()
        {
            if (SlideShowWnd != null)
            {
                SlideShowWnd.PIsActive = false;
                Globals.ThisAddIn.log("addin Do Launch Presentation", LogLevel.Info, null);
                if (SlideShowWnd.SlideShowWnd != null)
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            Globals.ThisAddIn.ShowPresentation(SlideShowWnd.SlideShowWnd.View.Slide.SlideIndex);
                            Globals.ThisAddIn.RefreshProblemPad(SlideShowWnd.SlideShowWnd);

                            Globals.ThisAddIn.log("addin Show Slide with current index", LogLevel.Trace, null);
                        }
                        catch { }
                    });
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        try
                        {
                            SlideShowWnd.SlideShowWindowActivate(true);
                        }
                        catch { }
                    });
                }
            }
        }

        /// <summary>
        /// This int overload only touches the slide show wrapper; the string overload below drives
        /// the login dialog.
        /// </summary>
        public void ShowQRCode(int qrcode)
        {
            if (SlideShowWnd != null)
            {
                SlideShowWnd.PIsActive = true;
            }
        }

        /// <summary>
        /// Runs on the login dialog's UI thread through Control.Invoke, which blocks until the
        /// delegate returns. The arguments are checked inside the delegate: a null code or login
        /// id, or expireSeconds of zero or less, does nothing.
        /// </summary>
        public void ShowQRCode(string qrcode, string loginID, int expireSeconds)
        {
            if (LoginDialog != null)
            {
                LoginDialog.Invoke((MethodInvoker)delegate ()
                {
                    if (qrcode != null && loginID != null && expireSeconds > 0)
                    {
                        LoginDialog.ShowQRCode(qrcode, loginID, expireSeconds);
                    }
                });
            }
        }

        /// <summary>
        /// After an export, flags the slide show wrapper to reset focus and may reactivate the
        /// slide show window, depending on which window is in the foreground.
        /// </summary>
        public void ActiveSlideShowWndAfterExport()
        {
            if (SlideShowWnd != null)
            {
                SlideShowWnd.NeedResetFocusForSlideShowWnd = true;
                int foregroundHwnd = -1;
                try
                {
                    foregroundHwnd = WndUtils.GetCurrentHWND();
                }
                catch { }
                // If the current foreground window is already the one held by SlideShowWnd, nothing
                // needs to be done. If the lookup fails, foregroundHwnd stays -1 and the check is skipped.
                if (foregroundHwnd > 0)
                {
                    if (foregroundHwnd == SlideShowWnd.Hwnd)
                    {
                        return;
                    }
                }

                // Activation happens only when NeedToActiveSlideShowWnd was set, as
                // ActiveSlideShowWnd does with active true, and the slide show window's HWND
                // equals the foreground handle found above.
                if (SlideShowWnd.NeedToActiveSlideShowWnd)
                {
                    if (SlideShowWnd.SlideShowWnd != null)
                    {
                        if (SlideShowWnd.SlideShowWnd.HWND == foregroundHwnd)
                        {
                            Dispatcher.Invoke(delegate ()
                            {
                                try
                                {
                                    SlideShowWnd.SlideShowWindowActivate(false);
                                }
                                catch { }
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the requested state in NeedToActiveSlideShowWnd, which
        /// ActiveSlideShowWndAfterExport reads later, and when active is true activates the window
        /// on the dispatcher. hwnd 0 matches any window; any other value must equal the slide show
        /// window's HWND. For example, hwnd 0 activates, while hwnd 1234 against a window whose
        /// HWND is 5678 does nothing.
        /// </summary>
        public void ActiveSlideShowWnd(int hwnd, bool active)
        {
            if (SlideShowWnd != null)
            {
                Globals.ThisAddIn.log("addin Active SlideShowWindow: " + active.ToString(), LogLevel.Trace, null);
                SlideShowWnd.NeedToActiveSlideShowWnd = active;

                if (active)
                {
                    Dispatcher.Invoke(delegate ()
                    {
                        try
                        {
                            if (SlideShowWnd.SlideShowWnd != null)
                            {
                                var activeHwnd = hwnd;
                                if (activeHwnd == 0 || SlideShowWnd.SlideShowWnd.HWND == activeHwnd)
                                {
                                    SlideShowWnd.SlideShowWindowActivate(true);
                                }
                            }
                        }
                        catch { }
                    });
                }
            }
        }

        /// <summary>
        /// Acts only during a slide show with a wrapper present; async is passed to TryActivate
        /// unchanged and defaults to true.
        /// </summary>
        public void ActiveNTWnd(bool async = true)
        {
            if (Globals.ThisAddIn.IsSlideShow && SlideShowWnd != null)
            {
                Globals.ThisAddIn.log("addin Active NTWin", LogLevel.Trace, null);
                SlideShowWnd.TryActivate(async);
            }
        }

        /// <summary>
        /// LaunchPresentation and ShowQRCode(int) fix PIsActive to false or true; this sets
        /// whatever value the caller passes.
        /// </summary>
        public void SetRainPadActive(bool active)
        {
            if (SlideShowWnd != null)
            {
                SlideShowWnd.PIsActive = active;
            }
        }

        /// <summary>
        /// Finishes a login in a fixed order: sets the Bluetooth flags, hands the result to the
        /// login dialog, closes the waiting mask, sends a "hello" over the message channel unless
        /// LoginByShowLogin is true, and reports usage. This four-argument overload is the entry
        /// point; the three-argument one below only forwards to the dialog.
        /// </summary>
        internal void LoginSuccess(string userId, string jcmd, string loginId, bool updateProductVersion)
        {
            // Bluetooth counts as active when either dialog reports BluetoothLogin; && binds
            // tighter than ||, so each null check guards only its own dialog's flag.
            // BluetoothLogin and BluetoothConnected both follow this single test.
            if (Globals.ThisAddIn.BluetoothLoginDialog != null && Globals.ThisAddIn.BluetoothLoginDialog.BluetoothLogin ||
                Globals.ThisAddIn.LoginDialog != null && Globals.ThisAddIn.LoginDialog.BluetoothLogin)
            {
                Globals.ThisAddIn.BluetoothLoginDialog.SetLoginSuccess(userId);
                Globals.ThisAddIn.BluetoothLogin = true;
                Globals.ThisAddIn.BluetoothConnected = true;
            }
            else
            {
                Globals.ThisAddIn.BluetoothLogin = false;
                Globals.ThisAddIn.BluetoothConnected = false;
            }

            if (Globals.ThisAddIn.LoginDialog != null)
                Globals.ThisAddIn.LoginSuccess(jcmd, loginId, updateProductVersion);
            // The mask that waited for the login (QR code or PC login) closes.
            CloseLoggingInMsgForm(DialogResult.OK);

            if (!Globals.ThisAddIn.LoginByShowLogin)
            {
                // JCMD is added to the hello only when there is an active lesson with a non-empty
                // id; otherwise the same message goes without it.
                if (Globals.ThisAddIn.ActiveLesson != null && !string.IsNullOrEmpty(Globals.ThisAddIn.ActiveLesson.Id))
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new
                    {
                        act = "hello",
                        source = "addin",
                        client_type = "Bluetooth",
                        user_id = Globals.ThisAddIn.ActiveUser.UserId,
                        connect_key = Globals.ThisAddIn.ActiveUser.Auth,
                        client_version = "5.7",
                        JCMD = Globals.ThisAddIn.ActiveLesson.Id
                    }, false);
                }
                else
                {
                    Globals.ThisAddIn.RainMessager.WSSendQ(new
                    {
                        act = "hello",
                        source = "addin",
                        client_type = "Bluetooth",
                        user_id = Globals.ThisAddIn.ActiveUser.UserId,
                        connect_key = Globals.ThisAddIn.ActiveUser.Auth,
                        client_version = "5.7"
                    }, false);
                }
            }

            Report();
        }

        /// <summary>
        /// Reports a "use" event with the user id and add-in version; any failure here is
        /// swallowed, so the login finishes regardless.
        /// </summary>
        private void Report()
        {
            try
            {
                InstallationReporter.Report(Globals.ThisAddIn.ActiveUser.UserId, "use",
                    Globals.ThisAddIn.AppVersion.ToString());
            }
            catch { }
        }

        /// <summary>
        /// 登录成功后调用
        /// </summary>
        private void LoginSuccess(string jcmd, string loginID, bool updateProductVersion)
        {
            // InvokeRequired lets the dialog call run inline when already on the dialog's thread
            // and be marshalled otherwise.
            if (LoginDialog != null)
            {
                if (LoginDialog.InvokeRequired)
                {
                    LoginDialog.Invoke((MethodInvoker)delegate ()
                    {
                        LoginDialog.LoginSuccess(jcmd, loginID, updateProductVersion);
                    });
                }
                else
                {
                    LoginDialog.LoginSuccess(jcmd, loginID, updateProductVersion);
                }
            }
        }

        /// <summary>
        /// 为登录发送验证码
        /// </summary>
        public void LoginSendCode(string loginID)
        {
            // Control.Invoke runs SendCode on the dialog's UI thread and blocks until it returns;
            // there is no handler here, so exceptions reach the caller.
            if (LoginDialog != null)
            {
                LoginDialog.Invoke((MethodInvoker)delegate ()
                {
                    LoginDialog.SendCode(loginID);
                });
            }
        }

        /// <summary>
        /// 为登录校验验证码
        /// </summary>
        public void LoginVerifyCode(string loginID, bool error)
        {
            // Same pattern as LoginSendCode; the error flag is passed to VerifyCode unchanged.
            if (LoginDialog != null)
            {
                LoginDialog.Invoke((MethodInvoker)delegate ()
                {
                    LoginDialog.VerifyCode(loginID, error);
                });
            }
        }

        /// <summary>
        /// 展示连接错误
        /// </summary>
        public void LoginShowConnError(string errorMsg)
        {
            // The error is shown only while the dialog reports IsShow; every exception, including
            // one from Invoke, is swallowed.
            try
            {
                if (LoginDialog != null && LoginDialog.IsShow)
                {
                    if (LoginDialog.InvokeRequired)
                    {
                        LoginDialog.Invoke((MethodInvoker)delegate ()
                        {
                            LoginDialog.ShowConnError(errorMsg);
                        });
                    }
                    else
                    {
                        LoginDialog.ShowConnError(errorMsg);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 清除选中
        /// </summary>
        internal void ClearMouseSelect()
        {
            // The selection is cleared only when shapes or text are selected. The cached entries
            // for the active presentation are set to null rather than removed, so their keys stay;
            // each cache is cleared in its own try, so one failure does not skip the other or the
            // Unselect.
            try
            {
                if (Globals.ThisAddIn.Application.ActiveWindow.Selection.Type == PpSelectionType.ppSelectionShapes ||
                    Globals.ThisAddIn.Application.ActiveWindow.Selection.Type == PpSelectionType.ppSelectionText)
                {
                    try
                    {
                        if (selectedShapeTable.ContainsKey(Application.ActivePresentation))
                        {
                            selectedShapeTable[Application.ActivePresentation] = null;
                        }
                    }
                    catch { }
                    try
                    {
                        if (selectedShapeRangeTable.ContainsKey(Application.ActivePresentation))
                        {
                            selectedShapeRangeTable[Application.ActivePresentation] = null;
                        }
                    }
                    catch { }

                    Globals.ThisAddIn.Application.ActiveWindow.Selection.Unselect();
                }
            }
            catch { }
        }

        /// <summary>
        /// 粗略判断Pres是否与destPath是相同文件
        /// </summary>
        private static bool IsHelpPres(Microsoft.Office.Interop.PowerPoint.Presentation Pres, string destPath)
        {
            // Compares the short-path forms of both paths after turning forward slashes into
            // backslashes, ignoring case; for example "C:/Docs/A.pptx" and "c:\docs\a.pptx" match.
            // A null presentation or any exception gives false.
            bool bHelp = false;
            if (Pres != null)
            {
                try
                {
                    string resStr = Utils.GetShortPath(Pres.FullName);
                    destPath = Utils.GetShortPath(destPath);

                    bHelp = destPath.Replace('/', '\\').Equals(resStr.Replace('/', '\\'), StringComparison.OrdinalIgnoreCase);
                }
                catch { }
            }

            return bHelp;
        }

        /// <summary>
        /// Picks the logo mode and tells the message channel, but only once code is set, which
        /// LoadCustomFile does. With config index 0 and SwitchRain, it calls
        /// CResources.SetDefault(true) and sends custom = CResources.useDefault. With index 4 or
        /// 10, it calls SetDefault(false) and sends custom = true. Any other index asks the server
        /// on a background thread. The message is skipped whenever RainMessager is null.
        /// </summary>
        public void CustomLogo()
        {
            if (code != null)
            {
                if (Config.CONFIG_INDEX == 0 && FuncStatus.SwitchRain)
                {
                    CResources.SetDefault(true);
                    if (Globals.ThisAddIn.RainMessager != null)
                        Globals.ThisAddIn.RainMessager.WSSend(new
                        {
                            act = "customlogo",
                            custom = CResources.useDefault
                        }, true);
                }
                else if (Config.CONFIG_INDEX == 4 || Config.CONFIG_INDEX == 10)
                {
                    CResources.SetDefault(false);
                    if (Globals.ThisAddIn.RainMessager != null)
                        Globals.ThisAddIn.RainMessager.WSSend(new
                        {
                            act = "customlogo",
                            custom = true
                        }, true);
                }
                else
                {
                    try
                    {
                        new Thread(delegate ()
                        {
                            try
                            {
                                CallRet callRet = null;
                                // The request sends StreamFileUtils.ID as file_id, the value read
                                // after LoadCustomFile's GetStream call, with a 100000 timeout.
                                callRet = Utils.PostJSON_Proxy(
                                    "/edu_admin/api/check_pro_ppt_valid",
                                    Globals.ThisAddIn.ActiveUser.Cookie,
                                    null,
                                    new
                                    {
                                        client_version = "5.7",
                                        locale = ResourcesManager.CurrentUsedCultureName,
                                        file_id = StreamFileUtils.ID
                                    }, 100000);

                                // A successful request whose check passes calls SetDefault(false)
                                // and sends custom = false, and a failing check calls
                                // SetDefault(true) and sends custom = true. A request that is not
                                // OK calls SetDefault(false) and sends custom = false. An
                                // exception, such as one from an unparsable response, sends
                                // nothing.
                                if (callRet.OK)
                                {
                                    var data = new Rain.RainDataRet();
                                    JsonConvert.PopulateObject(callRet.Response, data);

                                    Rain.RainCustomValid rainCustomValid = new RainCustomValid();

                                    // data.Data is turned back into text with ToString and parsed
                                    // again into RainCustomValid; a null Data throws here, and the
                                    // swallowed exception means no message is sent.
                                    JsonConvert.PopulateObject(data.Data.ToString(), rainCustomValid);

                                    if (rainCustomValid.CheckValidation())
                                    {
                                        CResources.SetDefault(false);
                                        if (Globals.ThisAddIn.RainMessager != null)
                                            Globals.ThisAddIn.RainMessager.WSSend(new
                                            {
                                                act = "customlogo",
                                                custom = false
                                            }, true);
                                    }
                                    else
                                    {
                                        CResources.SetDefault(true);
                                        if (Globals.ThisAddIn.RainMessager != null)
                                            Globals.ThisAddIn.RainMessager.WSSend(new
                                            {
                                                act = "customlogo",
                                                custom = true
                                            }, true);
                                    }
                                }
                                else
                                {
                                    CResources.SetDefault(false);
                                    if (Globals.ThisAddIn.RainMessager != null)
                                        Globals.ThisAddIn.RainMessager.WSSend(new
                                        {
                                            act = "customlogo",
                                            custom = false
                                        }, true);
                                }
                            }
                            catch { }
                        })
                        {
                            // A background thread, so a slow server check does not keep the
                            // process alive.
                            IsBackground = true
                        }.Start();
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("CustomLogo thread Error: " + ex.ToString(), LogLevel.Fatal, null);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the "custom" file from the registry install path through StreamFileUtils and
        /// stores StreamFileUtils.ID in code. Without an install path or that file, code is left as
        /// it was, and CustomLogo does nothing while it is null.
        /// </summary>
        public void LoadCustomFile()
        {
            string installPath = RegistryHelpers.GetInstallPath(null);
            if (!string.IsNullOrEmpty(installPath))
            {
                string fileName = Path.Combine(installPath, "custom");
                if (File.Exists(fileName))
                {
                    StreamFileUtils.GetStream(fileName);
                    code = StreamFileUtils.ID;
                }
            }
        }
    }
}
