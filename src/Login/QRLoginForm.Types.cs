/*
 * Holds the login form's shared settings and data shapes: static colors and countdown values for
 * its controls, a remembered-account record, the four login modes and a login parameter object.
 * RememberedUser and LoginParams are written with Newtonsoft.Json, where attributes decide which
 * members appear and computed getters supply live values when read.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

namespace Rain.Login
{
    public partial class QRLoginForm : RainForms.ShadowForm
    {
        private static Color LoginTabColor_Hightlight = Color.White;
        private static Color LoginTabColor_Normal = Color.FromArgb(255, 200, 200, 200);

        private static Color InputForeColor_Input = Color.FromArgb(255, 51, 51, 51);
        private static Color InputForeColor_Tips = Color.FromArgb(255, 155, 155, 155);

        private static Color GetCodeLabelForeColor_Enabled = Color.FromArgb(255, 80, 150, 245);
        private static Color GetCodeLabelForeColor_Disabled = Color.FromArgb(255, 155, 155, 155);

        private static int RegainCodeCountDownInterval = 500;
        private static int RegainCodeCountDownTotal = 60;

        private static Image CustomerServiceWeChat = null;
        private static string NoQRCodeCSWeChat = "https://help.example/qrcode4.jpeg";

        class RememberedUser
        {
            public string Name { get; set; }
            public string UserID { get; set; }
            public SerializableImage Avater { get; set; }
            public int ConfigIndex { get; set; }

            /// <summary>
            /// A null Username is left out of the JSON instead of being written as null.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string Username { get; set; }
            public LoginMode LoginMode { get; set; }

            /// <summary>
            /// Defaults mark an account with nothing chosen: ConfigIndex -1 and a LoginMode of -1,
            /// which matches none of the four defined modes, so a fresh instance fails any test for
            /// a specific mode.
            /// </summary>
            public RememberedUser()
            {
                this.Avater = new SerializableImage();
                this.UserID = null;
                this.Name = "";
                this.ConfigIndex = -1;
                this.Username = null;
                this.LoginMode = (LoginMode)(-1);
            }
        }

        enum LoginMode
        {
            QRCode = 0,
            PhonePwd = 1,
            SMSCode = 2,
            EmailPwd = 3,
        }

        class LoginParams
        {
            /// <summary>
            /// Version and Language are getters, so each read or serialization takes the current
            /// culture rather than a stored value.
            /// </summary>
            public string Version { get { return "5.7"; } }
            public string Language { get { return ResourcesManager.CurrentUsedCultureName; } }
            public string type;

            public string name;
            public string pwd;
            /// <summary>
            /// The serializer skips pwdStr, so pwd is the only password field in the output.
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public string pwdStr;
            /// <summary>
            /// These getters query the machine and host on every read, including during
            /// serialization.
            /// </summary>
            public string os_version { get { return RainUtils.MachineInfo.GetOSVersion(); } }
            public string office_version { get { return Globals.ThisAddIn.GetOfficeVersionFlag(); } }

            /// <summary>
            /// For a given IsPersonal value, one of these two properties is null and the other is
            /// non-null. Because nulls are ignored, the JSON carries software_version for personal
            /// builds and pre_software_version otherwise.
            /// </summary>
            [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string software_version { get { if (Conf.FuncStatus.IsPersonal) { return Conf.Config.PRODUCT_VERSION; } else { return null; } } }
            [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public string pre_software_version { get { if (!Conf.FuncStatus.IsPersonal) { return Conf.Config.PRODUCT_VERSION; } else { return null; } } }
        }
    }
}
