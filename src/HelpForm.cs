/*
 * Loads three help center values (a QR code image, a dictionary of telephone entries and a help
 * center URL) into static fields of HelpFormBase, then refreshes them from the server in the
 * background each time a form is created. The static constructor takes each value from user
 * settings, falls back to app settings, and finally falls back to built-in defaults.
 * UpdateHelpCenter fetches each item and replaces the cached value only when the server's
 * modify_time is later than the stored UTC timestamp. It then pushes the change to the open help
 * dialog on the dispatcher thread and writes it back to settings. The three items are handled
 * independently, so a failure in one is swallowed and the next still runs.
 */
using Newtonsoft.Json;
using Rain.Conf;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace Rain
{
    public class HelpForm : HelpFormBase
    {
        /// <summary>
        /// 更新帮助中心的线程
        /// </summary>
        private System.Threading.Thread _threadUpdateHelpCenter = null;

        /// <summary>
        /// Runs once before the first HelpForm is used, so the shared values exist before any
        /// instance starts its refresh thread. For each item the user setting (prefixed
        /// APPSETTING__) wins only when both the value and its date are non-empty. Otherwise both
        /// are read from app settings, so a value and its date always come from the same store. For
        /// example, a user value with an empty user date is discarded along with that date.
        /// </summary>
        static HelpForm()
        {
            string MINIP_QRCODE_IMAGE = Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_MINIP_QRCODE_IMAGE");
            string MINIP_QRCODE_DATE = Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_MINIP_QRCODE_DATE");
            try
            {
                if (string.IsNullOrEmpty(MINIP_QRCODE_IMAGE) || string.IsNullOrEmpty(MINIP_QRCODE_DATE))
                {
                    MINIP_QRCODE_IMAGE = Utils.GetAppSettingsValue("HELPCENTER_MINIP_QRCODE_IMAGE");
                    MINIP_QRCODE_DATE = Utils.GetAppSettingsValue("HELPCENTER_MINIP_QRCODE_DATE");
                }
                if (!string.IsNullOrEmpty(MINIP_QRCODE_IMAGE))
                {
                    try
                    {
                        // The image is kept as Base64 text. Invalid Base64 or non-image bytes
                        // throw into the inner catch, which leaves MINIP_QRCODE unset so the
                        // embedded default is used below.
                        byte[] b = Convert.FromBase64String(MINIP_QRCODE_IMAGE);
                        if (b != null && b.Length > 0)
                        {
                            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(b))
                            {
                                ms.Write(b, 0, b.Length);
                                System.Drawing.Image src = System.Drawing.Image.FromStream(ms);
                                // Copying into a new Bitmap gives an image that no longer depends
                                // on the stream, so the source image and the stream can be
                                // disposed right away.
                                System.Drawing.Image wb = new Bitmap(src);
                                src.Dispose();
                                if (wb != null)
                                {
                                    HelpFormBase.MINIP_QRCODE = wb;
                                }
                            }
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
            // When nothing was decoded, the embedded resource is used with the default timestamp,
            // so any server image with a later modify_time will replace it.
            if (HelpFormBase.MINIP_QRCODE == null)
            {
                HelpFormBase.MINIP_QRCODE = RainData.Properties.Resources.minip_qrcode_contact_rain;
                HelpFormBase.QRCODE_UPDATED_AT = HelpFormBase.DEFAULT_QRCODE_UPDATED;
            }
            else
            {
                // TryParse writes straight into the shared field; on failure the else branch
                // resets it to the default. A parsed time is converted to UTC so it compares
                // correctly with the server's modify_time, which UpdateHelpCenter also converts to
                // UTC.
                if (!string.IsNullOrEmpty(MINIP_QRCODE_DATE) && DateTime.TryParse(MINIP_QRCODE_DATE, out HelpFormBase.QRCODE_UPDATED_AT))
                {
                    HelpFormBase.QRCODE_UPDATED_AT = HelpFormBase.QRCODE_UPDATED_AT.ToUniversalTime();
                }
                else
                {
                    HelpFormBase.QRCODE_UPDATED_AT = HelpFormBase.DEFAULT_QRCODE_UPDATED;
                }
            }

            string HELPCENTER_TELDIC = Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_TELDIC");
            string HELPCENTER_TELDIC_DATE = Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_TELDIC_DATE");
            if (string.IsNullOrEmpty(HELPCENTER_TELDIC) || string.IsNullOrEmpty(HELPCENTER_TELDIC_DATE))
            {
                HELPCENTER_TELDIC = Utils.GetAppSettingsValue("HELPCENTER_TELDIC");
                HELPCENTER_TELDIC_DATE = Utils.GetAppSettingsValue("HELPCENTER_TELDIC_DATE");
            }
            if (!string.IsNullOrEmpty(HELPCENTER_TELDIC))
            {
                try
                {
                    // Malformed JSON is ignored and leaves TELDIC as it was; the count check below
                    // treats a null or empty dictionary as missing.
                    HelpFormBase.TELDIC = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(HELPCENTER_TELDIC);
                }
                catch
                {
                }
            }
            // Unlike the image and the URL, no built-in dictionary is supplied; only the timestamp
            // falls back to the default.
            if (HelpFormBase.TELDIC == null || HelpFormBase.TELDIC.Count == 0)
            {
                HelpFormBase.TELDIC_UPDATED_AT = HelpFormBase.DEFAULT_TELDIC_UPDATED;
            }
            else
            {
                if (!string.IsNullOrEmpty(HELPCENTER_TELDIC_DATE) && DateTime.TryParse(HELPCENTER_TELDIC_DATE, out HelpFormBase.TELDIC_UPDATED_AT))
                {
                    HelpFormBase.TELDIC_UPDATED_AT = HelpFormBase.TELDIC_UPDATED_AT.ToUniversalTime();
                }
                else
                {
                    HelpFormBase.TELDIC_UPDATED_AT = HelpFormBase.DEFAULT_TELDIC_UPDATED;
                }
            }

            string HELPCENTER_URL = Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_URL");
            string HELPCENTER_URL_DATE = Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_URL_DATE");
            if (string.IsNullOrEmpty(HELPCENTER_URL) || string.IsNullOrEmpty(HELPCENTER_URL_DATE))
            {
                HELPCENTER_URL = Utils.GetAppSettingsValue("HELPCENTER_URL");
                HELPCENTER_URL_DATE = Utils.GetAppSettingsValue("HELPCENTER_URL_DATE");
            }
            // An empty URL falls back to a fixed address with the default timestamp. A URL with a
            // missing or unparsable date also gets the default timestamp, so the next server value
            // with a later modify_time replaces it.
            if (string.IsNullOrEmpty(HELPCENTER_URL))
            {
                HelpFormBase.HELP_CENTER_URL = "http://helpcenter.example/help";
                HelpFormBase.URL_UPDATED_AT = HelpFormBase.DEFAULT_URL_UPDATED;
            }
            else
            {
                HelpFormBase.HELP_CENTER_URL = HELPCENTER_URL;
                if (!string.IsNullOrEmpty(HELPCENTER_URL_DATE) && DateTime.TryParse(HELPCENTER_URL_DATE, out HelpFormBase.URL_UPDATED_AT))
                {
                    HelpFormBase.URL_UPDATED_AT = HelpFormBase.URL_UPDATED_AT.ToUniversalTime();
                }
                else
                {
                    HelpFormBase.URL_UPDATED_AT = HelpFormBase.DEFAULT_URL_UPDATED;
                }
            }

        }

        /// <summary>
        /// Runs on the background thread started by the constructor. Each of the three fetches has
        /// its own try block, so a network or parse failure in one does not skip the others. Each
        /// reply is merged into a GlobalConfigRet by PopulateObject. If the stored time is earlier
        /// than the server's and the data is non-empty, the value is replaced. An equal or later
        /// stored time, or empty data, leaves everything as it was.
        /// </summary>
        private static void UpdateHelpCenter()
        {
            try
            {
                Data.CallRet r = Utils.GetJSON("/api/ppt_global_config/help_center_url", Globals.ThisAddIn.ActiveUser.Cookie);
                if (r.OK)
                {
                    GlobalConfigRet<string> _cfg = new GlobalConfigRet<string>();
                    JsonConvert.PopulateObject(r.Response, _cfg);
                    _cfg.modify_time = _cfg.modify_time.ToUniversalTime();
                    // The shared field and its timestamp are set before ResetHelpCenterUrl, so the
                    // dialog reads the new URL when it refreshes.
                    if (HelpFormBase.URL_UPDATED_AT < _cfg.modify_time && !string.IsNullOrEmpty(_cfg.data))
                    {
                        HelpFormBase.HELP_CENTER_URL = _cfg.data;
                        HelpFormBase.URL_UPDATED_AT = _cfg.modify_time;
                        ResetHelpCenterUrl();
                        // App settings are preferred, and any user copy is cleared, because the
                        // static constructor reads the user copy first and would otherwise keep
                        // loading the older value. If writing app settings throws, the value and
                        // date both go to user settings instead, where they take precedence on the
                        // next load.
                        try
                        {
                            Utils.UpdateAppSettings("HELPCENTER_URL", HelpFormBase.HELP_CENTER_URL);
                            if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_URL")))
                            {
                                Utils.UpdateUserSettings("APPSETTING__HELPCENTER_URL", "");
                            }
                            // The UTC timestamp is written with a literal T and Z. On the next
                            // load DateTime.TryParse reads it as local time, and ToUniversalTime
                            // restores the same UTC instant.
                            Utils.UpdateAppSettings("HELPCENTER_URL_DATE", HelpFormBase.URL_UPDATED_AT.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                            if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_URL_DATE")))
                            {
                                Utils.UpdateUserSettings("APPSETTING__HELPCENTER_URL_DATE", "");
                            }
                        }
                        catch
                        {
                            Utils.UpdateUserSettings("APPSETTING__HELPCENTER_URL", HelpFormBase.HELP_CENTER_URL);
                            Utils.UpdateUserSettings("APPSETTING__HELPCENTER_URL_DATE", HelpFormBase.URL_UPDATED_AT.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                Data.CallRet r = Utils.GetJSON("/api/ppt_global_config/help_tel", Globals.ThisAddIn.ActiveUser.Cookie);
                if (r.OK)
                {
                    GlobalConfigRet<Dictionary<string, string>> _cfg = new GlobalConfigRet<Dictionary<string, string>>();
                    JsonConvert.PopulateObject(r.Response, _cfg);
                    _cfg.modify_time = _cfg.modify_time.ToUniversalTime();
                    // A dictionary with no entries is ignored, matching the static constructor's
                    // rule that an empty dictionary counts as missing.
                    if (HelpFormBase.TELDIC_UPDATED_AT < _cfg.modify_time && _cfg.data != null && _cfg.data.Count > 0)
                    {
                        HelpFormBase.TELDIC = _cfg.data;
                        HelpFormBase.TELDIC_UPDATED_AT = _cfg.modify_time;
                        ResetTelDic();
                        try
                        {
                            // The dictionary is stored as JSON text, the same form the static
                            // constructor deserializes.
                            Utils.UpdateAppSettings("HELPCENTER_TELDIC", JsonConvert.SerializeObject(HelpFormBase.TELDIC));
                            if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_TELDIC")))
                            {
                                Utils.UpdateUserSettings("APPSETTING__HELPCENTER_TELDIC", "");
                            }
                            Utils.UpdateAppSettings("HELPCENTER_TELDIC_DATE", HelpFormBase.TELDIC_UPDATED_AT.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                            if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_TELDIC_DATE")))
                            {
                                Utils.UpdateUserSettings("APPSETTING__HELPCENTER_TELDIC_DATE", "");
                            }
                        }
                        catch
                        {
                            Utils.UpdateUserSettings("APPSETTING__HELPCENTER_TELDIC", JsonConvert.SerializeObject(HelpFormBase.TELDIC));
                            Utils.UpdateUserSettings("APPSETTING__HELPCENTER_TELDIC_DATE", HelpFormBase.TELDIC_UPDATED_AT.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                Data.CallRet r = Utils.GetJSON("/api/ppt_global_config/minip_qrcode_url", Globals.ThisAddIn.ActiveUser.Cookie);
                if (r.OK)
                {
                    GlobalConfigRet<string> _cfg = new GlobalConfigRet<string>();
                    JsonConvert.PopulateObject(r.Response, _cfg);
                    _cfg.modify_time = _cfg.modify_time.ToUniversalTime();
                    if (HelpFormBase.QRCODE_UPDATED_AT < _cfg.modify_time && !string.IsNullOrEmpty(_cfg.data))
                    {
                        // The server sends the location of the image, not the image itself. The
                        // downloaded bytes are stored as Base64 so the static constructor can
                        // rebuild the image without the network.
                        byte[] b = Utils.DownloadData(_cfg.data);
                        if (b != null && b.Length > 0)
                        {
                            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(b))
                            {
                                // Non-image bytes make the Bitmap constructor throw into the outer
                                // catch, which keeps the old image and timestamp.
                                Bitmap src = new Bitmap(ms);
                                Bitmap wb = new Bitmap(src);
                                src.Dispose();
                                if (wb != null)
                                {
                                    HelpFormBase.MINIP_QRCODE = wb;
                                    // The timestamp advances only after the image has decoded, so
                                    // a failed download is tried again by the next form that is
                                    // created.
                                    HelpFormBase.QRCODE_UPDATED_AT = _cfg.modify_time;
                                    ResetMinipQRCode();
                                    try
                                    {
                                        Utils.UpdateAppSettings("HELPCENTER_MINIP_QRCODE_IMAGE", Convert.ToBase64String(b));
                                        if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_MINIP_QRCODE_IMAGE")))
                                        {
                                            Utils.UpdateUserSettings("APPSETTING__HELPCENTER_MINIP_QRCODE_IMAGE", "");
                                        }
                                        Utils.UpdateAppSettings("HELPCENTER_MINIP_QRCODE_DATE", HelpFormBase.QRCODE_UPDATED_AT.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                                        if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__HELPCENTER_MINIP_QRCODE_DATE")))
                                        {
                                            Utils.UpdateUserSettings("APPSETTING__HELPCENTER_MINIP_QRCODE_DATE", "");
                                        }
                                    }
                                    catch
                                    {
                                        Utils.UpdateUserSettings("APPSETTING__HELPCENTER_MINIP_QRCODE_IMAGE", Convert.ToBase64String(b));
                                        Utils.UpdateUserSettings("APPSETTING__HELPCENTER_MINIP_QRCODE_DATE", HelpFormBase.QRCODE_UPDATED_AT.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses a blocking Invoke on the add-in's dispatcher so the background thread never touches
        /// dialog controls directly. It does nothing when no help dialog is open, and errors from
        /// the dialog are swallowed.
        /// </summary>
        private static void ResetMinipQRCode()
        {
            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    if (Globals.ThisAddIn.HelpDialog != null)
                    {
                        Globals.ThisAddIn.HelpDialog.SetMinipQRCode();
                    }
                }
                catch
                {
                }
            }));
        }

        /// <summary>
        /// Same pattern as ResetMinipQRCode, but public, so it can also be called from outside this
        /// class.
        /// </summary>
        public static void ResetTelDic()
        {
            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    if (Globals.ThisAddIn.HelpDialog != null)
                    {
                        Globals.ThisAddIn.HelpDialog.SetTel();
                    }
                }
                catch
                {
                }
            }));
        }

        /// <summary>
        /// Same dispatcher pattern, refreshing the dialog's help center URL from the shared field.
        /// </summary>
        private static void ResetHelpCenterUrl()
        {
            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    if (Globals.ThisAddIn.HelpDialog != null)
                    {
                        Globals.ThisAddIn.HelpDialog.SetHelpCenterUrl();
                    }
                }
                catch
                {
                }
            }));
        }

        /// <summary>
        /// Each new instance starts its own refresh thread, and IsBackground lets the process exit
        /// without waiting for it. If the thread cannot start, the error is only logged and the
        /// form works with the values loaded by the static constructor.
        /// </summary>
        public HelpForm()
        {
            try
            {
                _threadUpdateHelpCenter = new System.Threading.Thread(UpdateHelpCenter);
                _threadUpdateHelpCenter.IsBackground = true;
                _threadUpdateHelpCenter.Start();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("HelpForm.ctor _threadUpdateHelpCenter Error: " + ex.ToString());
            }
            this.FormClosing += new FormClosingEventHandler(HelpForm_FormClosing);
        }

        /// <summary>
        /// Stops this instance's refresh thread if it is still running when the form closes.
        /// Setting the field to null makes a second closing event do nothing.
        /// </summary>
        void HelpForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_threadUpdateHelpCenter != null && _threadUpdateHelpCenter.IsAlive)
            {

                _threadUpdateHelpCenter.Abort();
                _threadUpdateHelpCenter = null;
            }
        }
    }
}
