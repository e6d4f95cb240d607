// Strongly typed access to the add-in's resources: Resources.resx (English, the neutral culture)
// and Resources.zh-CN.resx (Chinese). ResourcesManager sets Culture when the language changes.
namespace RainData.Properties {
    using System;


    /// <summary>
    /// Every getter below looks up its key under Culture through one shared ResourceManager. A
    /// missing key gives null for both strings and bitmaps. GetString throws
    /// InvalidOperationException if the key holds a non-string object, and a bitmap getter's cast
    /// throws InvalidCastException if the stored object is not a Bitmap.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {

        /// <summary>
        /// Created on the first ResourceManager access and reused for every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null until Culture is set. A null culture makes lookups use the thread's
        /// CurrentUICulture, and a key missing from the zh-CN resources falls back to the neutral
        /// English one.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Empty and internal: every member is static, so no instance is needed.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The check and assignment are not locked. Two threads racing here may each build
                // a manager, and the last assignment is the one kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's namespace and file name.
                    // After renaming either without updating it, lookups throw
                    // MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RainData.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // A new culture affects only getters called afterwards; text and images already read
            // keep their language.
            set {
                resourceCulture = value;
            }
        }

        public static global::System.Drawing.Bitmap about {
            get {
                // Images follow the same culture fallback as strings, so a zh-CN image replaces
                // the neutral one only where the zh-CN resources define it.
                object obj = ResourceManager.GetObject("about", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap add_option {
            get {
                object obj = ResourceManager.GetObject("add_option", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap add_option_rect {
            get {
                object obj = ResourceManager.GetObject("add_option_rect", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap AudioBack_Shape {
            get {
                object obj = ResourceManager.GetObject("AudioBack_Shape", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static string blankinsert {
            get {
                // Read with GetString because this key holds text, unlike the image keys around
                // it.
                return ResourceManager.GetString("blankinsert", resourceCulture);
            }
        }

        public static global::System.Drawing.Bitmap board_pie1_0lb {
            get {
                object obj = ResourceManager.GetObject("board_pie1_0lb", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_pie1_1rt {
            get {
                object obj = ResourceManager.GetObject("board_pie1_1rt", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_pie1_2rb {
            get {
                object obj = ResourceManager.GetObject("board_pie1_2rb", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_pie1_3lt {
            get {
                object obj = ResourceManager.GetObject("board_pie1_3lt", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_pie1s_0lb {
            get {
                object obj = ResourceManager.GetObject("board_pie1s_0lb", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_pie1s_1rt {
            get {
                object obj = ResourceManager.GetObject("board_pie1s_1rt", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_pie1s_2rb {
            get {
                object obj = ResourceManager.GetObject("board_pie1s_2rb", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_pie1s_3lt {
            get {
                object obj = ResourceManager.GetObject("board_pie1s_3lt", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_rect0_0lb {
            get {
                object obj = ResourceManager.GetObject("board_rect0_0lb", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_rect0_1rt {
            get {
                object obj = ResourceManager.GetObject("board_rect0_1rt", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_rect0_2rb {
            get {
                object obj = ResourceManager.GetObject("board_rect0_2rb", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_rect0_3lt {
            get {
                object obj = ResourceManager.GetObject("board_rect0_3lt", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_rect0s_0lb {
            get {
                object obj = ResourceManager.GetObject("board_rect0s_0lb", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_rect0s_1rt {
            get {
                object obj = ResourceManager.GetObject("board_rect0s_1rt", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_rect0s_2rb {
            get {
                object obj = ResourceManager.GetObject("board_rect0s_2rb", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap board_rect0s_3lt {
            get {
                object obj = ResourceManager.GetObject("board_rect0s_3lt", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap changjiang_title_r {
            get {
                object obj = ResourceManager.GetObject("changjiang_title_r", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap close_dialog {
            get {
                object obj = ResourceManager.GetObject("close_dialog", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap close_dialog_forblack {
            get {
                object obj = ResourceManager.GetObject("close_dialog_forblack", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap close_dialog_forblack_hover {
            get {
                object obj = ResourceManager.GetObject("close_dialog_forblack_hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap close_dialog_hover {
            get {
                object obj = ResourceManager.GetObject("close_dialog_hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap default_64x {
            get {
                object obj = ResourceManager.GetObject("default_64x", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap dropdown_blue {
            get {
                object obj = ResourceManager.GetObject("dropdown_blue", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static string edititem {
            get {
                return ResourceManager.GetString("edititem", resourceCulture);
            }
        }

        public static global::System.Drawing.Bitmap error_icon {
            get {
                object obj = ResourceManager.GetObject("error_icon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap expand {
            get {
                object obj = ResourceManager.GetObject("expand", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap fold {
            get {
                object obj = ResourceManager.GetObject("fold", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap folder_y {
            get {
                object obj = ResourceManager.GetObject("folder_y", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap GDUFElogo {
            get {
                object obj = ResourceManager.GetObject("GDUFElogo", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap helpicon {
            get {
                object obj = ResourceManager.GetObject("helpicon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap helpicon_blue {
            get {
                object obj = ResourceManager.GetObject("helpicon_blue", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap helpicon_red {
            get {
                object obj = ResourceManager.GetObject("helpicon_red", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap hetang_title_r {
            get {
                object obj = ResourceManager.GetObject("hetang_title_r", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap huanghe_title_r {
            get {
                object obj = ResourceManager.GetObject("huanghe_title_r", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap InteractionToolkit_Shape {
            get {
                object obj = ResourceManager.GetObject("InteractionToolkit_Shape", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap limanli {
            get {
                object obj = ResourceManager.GetObject("limanli", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap liuzhen {
            get {
                object obj = ResourceManager.GetObject("liuzhen", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap loading {
            get {
                object obj = ResourceManager.GetObject("loading", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap loading_icon {
            get {
                object obj = ResourceManager.GetObject("loading_icon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// CResources.LoginTitleLogo returns this image while CResources.useDefault is true.
        /// </summary>
        public static global::System.Drawing.Bitmap LoginTitleLogo {
            get {
                object obj = ResourceManager.GetObject("LoginTitleLogo", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// CResources.LoginTitleLogo returns this image once SetDefault(false) has cleared
        /// useDefault.
        /// </summary>
        public static global::System.Drawing.Bitmap LoginTitleLogo_Custom {
            get {
                object obj = ResourceManager.GetObject("LoginTitleLogo_Custom", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap mayuchun {
            get {
                object obj = ResourceManager.GetObject("mayuchun", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap minip_qrcode_contact_rain {
            get {
                object obj = ResourceManager.GetObject("minip_qrcode_contact_rain", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap minus {
            get {
                object obj = ResourceManager.GetObject("minus", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap new_course {
            get {
                object obj = ResourceManager.GetObject("new_course", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// CResources.NormalLogo returns this image while CResources.useDefault is true.
        /// </summary>
        public static global::System.Drawing.Bitmap NormalLogo {
            get {
                object obj = ResourceManager.GetObject("NormalLogo", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// CResources.NormalLogo returns this image once SetDefault(false) has cleared useDefault.
        /// </summary>
        public static global::System.Drawing.Bitmap NormalLogo_Custom {
            get {
                object obj = ResourceManager.GetObject("NormalLogo_Custom", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap ok_icon {
            get {
                object obj = ResourceManager.GetObject("ok_icon", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap pb_logo {
            get {
                object obj = ResourceManager.GetObject("pb_logo", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap pelbetia_white {
            get {
                object obj = ResourceManager.GetObject("pelbetia_white", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap pelrelia {
            get {
                object obj = ResourceManager.GetObject("pelrelia", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap RainClassroom {
            get {
                object obj = ResourceManager.GetObject("RainClassroom", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap rect_righttips {
            get {
                object obj = ResourceManager.GetObject("rect_righttips", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap Settings_Shape {
            get {
                object obj = ResourceManager.GetObject("Settings_Shape", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static string String_ABOUTUS_GETUPDATE_FAILED {
            get {
                return ResourceManager.GetString("String_ABOUTUS_GETUPDATE_FAILED", resourceCulture);
            }
        }

        public static string String_ABOUTUS_GETUPDATE_NEWVERSIONFORMAT {
            get {
                return ResourceManager.GetString("String_ABOUTUS_GETUPDATE_NEWVERSIONFORMAT", resourceCulture);
            }
        }

        public static string String_ABOUTUS_GETUPDATE_RUNNING {
            get {
                return ResourceManager.GetString("String_ABOUTUS_GETUPDATE_RUNNING", resourceCulture);
            }
        }

        public static string String_ABOUTUS_GETUPDATE_UPTODATE {
            get {
                return ResourceManager.GetString("String_ABOUTUS_GETUPDATE_UPTODATE", resourceCulture);
            }
        }

        public static string String_ABOUTUS_OFFICIALWEBSITE_DOWNLOAD {
            get {
                return ResourceManager.GetString("String_ABOUTUS_OFFICIALWEBSITE_DOWNLOAD", resourceCulture);
            }
        }

        public static string String_AI_TITLE_ONEKEYCHANGEPROBLEM {
            get {
                return ResourceManager.GetString("String_AI_TITLE_ONEKEYCHANGEPROBLEM", resourceCulture);
            }
        }

        public static string String_AI_TITLE_ONEKEYPROBLEMS {
            get {
                return ResourceManager.GetString("String_AI_TITLE_ONEKEYPROBLEMS", resourceCulture);
            }
        }

        public static string String_AI_TITLE_PREPASSISTANT {
            get {
                return ResourceManager.GetString("String_AI_TITLE_PREPASSISTANT", resourceCulture);
            }
        }

        public static string String_DIAGNOSIS_IEVERSION_TEXT {
            get {
                return ResourceManager.GetString("String_DIAGNOSIS_IEVERSION_TEXT", resourceCulture);
            }
        }

        public static string String_ENDCLASS_ENDBTN {
            get {
                return ResourceManager.GetString("String_ENDCLASS_ENDBTN", resourceCulture);
            }
        }

        public static string String_ENDCLASS_KEEPBTN {
            get {
                return ResourceManager.GetString("String_ENDCLASS_KEEPBTN", resourceCulture);
            }
        }

        public static string String_ENDCLASS_PROMPT {
            get {
                return ResourceManager.GetString("String_ENDCLASS_PROMPT", resourceCulture);
            }
        }

        public static string String_FOLDERDEFAULTNAME {
            get {
                return ResourceManager.GetString("String_FOLDERDEFAULTNAME", resourceCulture);
            }
        }

        public static string String_GENERAL_32BIT {
            get {
                return ResourceManager.GetString("String_GENERAL_32BIT", resourceCulture);
            }
        }

        public static string String_GENERAL_64BIT {
            get {
                return ResourceManager.GetString("String_GENERAL_64BIT", resourceCulture);
            }
        }

        public static string String_GENERAL_ADDINCONFLICT {
            get {
                return ResourceManager.GetString("String_GENERAL_ADDINCONFLICT", resourceCulture);
            }
        }

        public static string String_GENERAL_CANCEL {
            get {
                return ResourceManager.GetString("String_GENERAL_CANCEL", resourceCulture);
            }
        }

        public static string String_GENERAL_CLOSE {
            get {
                return ResourceManager.GetString("String_GENERAL_CLOSE", resourceCulture);
            }
        }

        public static string String_GENERAL_CONNECTED {
            get {
                return ResourceManager.GetString("String_GENERAL_CONNECTED", resourceCulture);
            }
        }

        public static string String_GENERAL_CONNECTIONFAILED {
            get {
                return ResourceManager.GetString("String_GENERAL_CONNECTIONFAILED", resourceCulture);
            }
        }

        public static string String_GENERAL_ERROR {
            get {
                return ResourceManager.GetString("String_GENERAL_ERROR", resourceCulture);
            }
        }

        public static string String_GENERAL_ERRORMSG_PRESENTATIONISEMPTY {
            get {
                return ResourceManager.GetString("String_GENERAL_ERRORMSG_PRESENTATIONISEMPTY", resourceCulture);
            }
        }

        public static string String_GENERAL_EXECUTINGDIR {
            get {
                return ResourceManager.GetString("String_GENERAL_EXECUTINGDIR", resourceCulture);
            }
        }

        public static string String_GENERAL_INFORMATION {
            get {
                return ResourceManager.GetString("String_GENERAL_INFORMATION", resourceCulture);
            }
        }

        public static string String_GENERAL_INSTALLDIR {
            get {
                return ResourceManager.GetString("String_GENERAL_INSTALLDIR", resourceCulture);
            }
        }

        public static string String_GENERAL_LENGHTMMFORMAT {
            get {
                return ResourceManager.GetString("String_GENERAL_LENGHTMMFORMAT", resourceCulture);
            }
        }

        public static string String_GENERAL_MENUITEM_REFRESH_TEXT {
            get {
                return ResourceManager.GetString("String_GENERAL_MENUITEM_REFRESH_TEXT", resourceCulture);
            }
        }

        public static string String_GENERAL_NETWORKAVAILABLE {
            get {
                return ResourceManager.GetString("String_GENERAL_NETWORKAVAILABLE", resourceCulture);
            }
        }

        public static string String_GENERAL_NETWORKNOTAVAILABLE {
            get {
                return ResourceManager.GetString("String_GENERAL_NETWORKNOTAVAILABLE", resourceCulture);
            }
        }

        public static string String_GENERAL_NETWORKSTATUS {
            get {
                return ResourceManager.GetString("String_GENERAL_NETWORKSTATUS", resourceCulture);
            }
        }

        public static string String_GENERAL_NONE {
            get {
                return ResourceManager.GetString("String_GENERAL_NONE", resourceCulture);
            }
        }

        public static string String_GENERAL_OFFICE {
            get {
                return ResourceManager.GetString("String_GENERAL_OFFICE", resourceCulture);
            }
        }

        public static string String_GENERAL_OK {
            get {
                return ResourceManager.GetString("String_GENERAL_OK", resourceCulture);
            }
        }

        public static string String_GENERAL_OK2 {
            get {
                return ResourceManager.GetString("String_GENERAL_OK2", resourceCulture);
            }
        }

        public static string String_GENERAL_OS {
            get {
                return ResourceManager.GetString("String_GENERAL_OS", resourceCulture);
            }
        }

        public static string String_GENERAL_PERCENTFORMAT {
            get {
                return ResourceManager.GetString("String_GENERAL_PERCENTFORMAT", resourceCulture);
            }
        }

        public static string String_GENERAL_PROMPT {
            get {
                return ResourceManager.GetString("String_GENERAL_PROMPT", resourceCulture);
            }
        }

        public static string String_GENERAL_SERVERSTATE {
            get {
                return ResourceManager.GetString("String_GENERAL_SERVERSTATE", resourceCulture);
            }
        }

        public static string String_GENERAL_SERVERSTATE_STARTEDANDCONNECTED {
            get {
                return ResourceManager.GetString("String_GENERAL_SERVERSTATE_STARTEDANDCONNECTED", resourceCulture);
            }
        }

        public static string String_GENERAL_SERVERSTATE_STARTEDANDCONNECTING {
            get {
                return ResourceManager.GetString("String_GENERAL_SERVERSTATE_STARTEDANDCONNECTING", resourceCulture);
            }
        }

        public static string String_GENERAL_SERVERSTATE_STARTEDBUTCONNECTFAILEDFORMAT {
            get {
                return ResourceManager.GetString("String_GENERAL_SERVERSTATE_STARTEDBUTCONNECTFAILEDFORMAT", resourceCulture);
            }
        }

        public static string String_GENERAL_SERVERSTATE_STARTFAILED {
            get {
                return ResourceManager.GetString("String_GENERAL_SERVERSTATE_STARTFAILED", resourceCulture);
            }
        }

        public static string String_GENERAL_SERVERSTATE_STARTINGUP {
            get {
                return ResourceManager.GetString("String_GENERAL_SERVERSTATE_STARTINGUP", resourceCulture);
            }
        }

        public static string String_GENERAL_TYPE {
            get {
                return ResourceManager.GetString("String_GENERAL_TYPE", resourceCulture);
            }
        }

        public static string String_GENERAL_UNFILLED {
            get {
                return ResourceManager.GetString("String_GENERAL_UNFILLED", resourceCulture);
            }
        }

        public static string String_GENERAL_UNKNOWN {
            get {
                return ResourceManager.GetString("String_GENERAL_UNKNOWN", resourceCulture);
            }
        }

        public static string String_GENERAL_VERSION {
            get {
                return ResourceManager.GetString("String_GENERAL_VERSION", resourceCulture);
            }
        }

        public static string String_GENERAL_WARNING {
            get {
                return ResourceManager.GetString("String_GENERAL_WARNING", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_MESSAGE_GETTINGINTERACTION {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_MESSAGE_GETTINGINTERACTION", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_MESSAGE_INSERTBEGIN {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_MESSAGE_INSERTBEGIN", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_MESSAGE_INSERTCANCELED {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_MESSAGE_INSERTCANCELED", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_MESSAGE_INSERTCOMPLETED {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_MESSAGE_INSERTCOMPLETED", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_MESSAGE_INSERTINGINTERACTION {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_MESSAGE_INSERTINGINTERACTION", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_MESSAGE_PARSINGINTERACTION {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_MESSAGE_PARSINGINTERACTION", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_MESSAGE_PROCESSINGPICTURES {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_MESSAGE_PROCESSINGPICTURES", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_MESSAGEFORMAT_INSERTFAILED {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_MESSAGEFORMAT_INSERTFAILED", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_MESSAGEFORMAT_INSERTSUCCEEDED {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_MESSAGEFORMAT_INSERTSUCCEEDED", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_TIPSFORMAT_INSERTCOMPLETED {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_TIPSFORMAT_INSERTCOMPLETED", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT", resourceCulture);
            }
        }

        public static string String_INTERACTIONSPROGRESS_TIPSFORMAT_INSERTINGPROGRESS {
            get {
                return ResourceManager.GetString("String_INTERACTIONSPROGRESS_TIPSFORMAT_INSERTINGPROGRESS", resourceCulture);
            }
        }

        public static string String_LANGUAGE_DISPLAY_EN {
            get {
                return ResourceManager.GetString("String_LANGUAGE_DISPLAY_EN", resourceCulture);
            }
        }

        public static string String_LANGUAGE_DISPLAY_ZH_CN {
            get {
                return ResourceManager.GetString("String_LANGUAGE_DISPLAY_ZH_CN", resourceCulture);
            }
        }

        public static string String_LESSON_ERRORMSG_ENDLESSONERROR_NOTLOGGEDIN {
            get {
                return ResourceManager.GetString("String_LESSON_ERRORMSG_ENDLESSONERROR_NOTLOGGEDIN", resourceCulture);
            }
        }

        public static string String_LESSON_ERRORMSG_ENDLESSONERROR_NOTSTARTED {
            get {
                return ResourceManager.GetString("String_LESSON_ERRORMSG_ENDLESSONERROR_NOTSTARTED", resourceCulture);
            }
        }

        public static string String_LESSON_ERRORMSG_PRESENTATIONISEMPTY {
            get {
                return ResourceManager.GetString("String_LESSON_ERRORMSG_PRESENTATIONISEMPTY", resourceCulture);
            }
        }

        public static string String_LOGIN_BTNTEXT_LOGIN {
            get {
                return ResourceManager.GetString("String_LOGIN_BTNTEXT_LOGIN", resourceCulture);
            }
        }

        public static string String_LOGIN_BTNTEXT_LOGINGIN {
            get {
                return ResourceManager.GetString("String_LOGIN_BTNTEXT_LOGINGIN", resourceCulture);
            }
        }

        public static string String_LOGIN_ERRMSG_EMPTYPHONENUM {
            get {
                return ResourceManager.GetString("String_LOGIN_ERRMSG_EMPTYPHONENUM", resourceCulture);
            }
        }

        public static string String_LOGIN_ERRMSG_EMPTYPWD {
            get {
                return ResourceManager.GetString("String_LOGIN_ERRMSG_EMPTYPWD", resourceCulture);
            }
        }

        public static string String_LOGIN_ERRMSG_EMPTYUSERNAME {
            get {
                return ResourceManager.GetString("String_LOGIN_ERRMSG_EMPTYUSERNAME", resourceCulture);
            }
        }

        public static string String_LOGIN_ERRMSG_NOACCOUNT {
            get {
                return ResourceManager.GetString("String_LOGIN_ERRMSG_NOACCOUNT", resourceCulture);
            }
        }

        public static string String_LOGIN_ERRMSG_WRONGCODE {
            get {
                return ResourceManager.GetString("String_LOGIN_ERRMSG_WRONGCODE", resourceCulture);
            }
        }

        public static string String_LOGIN_ERRMSG_WRONGFORMAT {
            get {
                return ResourceManager.GetString("String_LOGIN_ERRMSG_WRONGFORMAT", resourceCulture);
            }
        }

        public static string String_LOGIN_ERRMSG_WRONGPWD {
            get {
                return ResourceManager.GetString("String_LOGIN_ERRMSG_WRONGPWD", resourceCulture);
            }
        }

        public static string String_LOGIN_FORM_TEXT {
            get {
                return ResourceManager.GetString("String_LOGIN_FORM_TEXT", resourceCulture);
            }
        }

        public static string String_LOGIN_GETVERIFYCODE {
            get {
                return ResourceManager.GetString("String_LOGIN_GETVERIFYCODE", resourceCulture);
            }
        }

        public static string String_LOGIN_HASSTARTEDLESSON_DATETIMEFORMAT {
            get {
                return ResourceManager.GetString("String_LOGIN_HASSTARTEDLESSON_DATETIMEFORMAT", resourceCulture);
            }
        }

        public static string String_LOGIN_HASSTARTEDLESSON_FORMAT {
            get {
                return ResourceManager.GetString("String_LOGIN_HASSTARTEDLESSON_FORMAT", resourceCulture);
            }
        }

        public static string String_LOGIN_INPUTEMAIL {
            get {
                return ResourceManager.GetString("String_LOGIN_INPUTEMAIL", resourceCulture);
            }
        }

        public static string String_LOGIN_INPUTPHONE {
            get {
                return ResourceManager.GetString("String_LOGIN_INPUTPHONE", resourceCulture);
            }
        }

        public static string String_LOGIN_INPUTPWD {
            get {
                return ResourceManager.GetString("String_LOGIN_INPUTPWD", resourceCulture);
            }
        }

        public static string String_LOGIN_INPUTVERIFYCODE {
            get {
                return ResourceManager.GetString("String_LOGIN_INPUTVERIFYCODE", resourceCulture);
            }
        }

        public static string String_LOGIN_RECONNECTBTN_TEXT {
            get {
                return ResourceManager.GetString("String_LOGIN_RECONNECTBTN_TEXT", resourceCulture);
            }
        }

        public static string String_LOGIN_RECONNECTBTN_TEXT_CLICKED {
            get {
                return ResourceManager.GetString("String_LOGIN_RECONNECTBTN_TEXT_CLICKED", resourceCulture);
            }
        }

        public static string String_LOGIN_REGAITVERIFYCODE {
            get {
                return ResourceManager.GetString("String_LOGIN_REGAITVERIFYCODE", resourceCulture);
            }
        }

        public static string String_LOGIN_REGAITVERIFYCODEAFTERSECONDS {
            get {
                return ResourceManager.GetString("String_LOGIN_REGAITVERIFYCODEAFTERSECONDS", resourceCulture);
            }
        }

        public static string String_LOGIN_TIPS_MAKINGQRCODE {
            get {
                return ResourceManager.GetString("String_LOGIN_TIPS_MAKINGQRCODE", resourceCulture);
            }
        }

        public static string String_LOGIN_TIPS_RAINCLASSROOMCONNECTING {
            get {
                return ResourceManager.GetString("String_LOGIN_TIPS_RAINCLASSROOMCONNECTING", resourceCulture);
            }
        }

        public static string String_LOGIN_TIPS_RAINCLASSROOMSTARTINGUP {
            get {
                return ResourceManager.GetString("String_LOGIN_TIPS_RAINCLASSROOMSTARTINGUP", resourceCulture);
            }
        }

        public static string String_LOGIN_TIPS_REFRESHINGQRCODE {
            get {
                return ResourceManager.GetString("String_LOGIN_TIPS_REFRESHINGQRCODE", resourceCulture);
            }
        }

        public static string String_LOGIN_USERNAMEHELPFORMAT {
            get {
                return ResourceManager.GetString("String_LOGIN_USERNAMEHELPFORMAT", resourceCulture);
            }
        }

        public static string String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_GENERAL {
            get {
                return ResourceManager.GetString("String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_GENERAL", resourceCulture);
            }
        }

        public static string String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_INSERTMOOCVIDEO {
            get {
                return ResourceManager.GetString("String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_INSERTMOOCVIDEO", resourceCulture);
            }
        }

        public static string String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_NEWWEBPAPER {
            get {
                return ResourceManager.GetString("String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_NEWWEBPAPER", resourceCulture);
            }
        }

        public static string String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_STARTLESSON {
            get {
                return ResourceManager.GetString("String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_STARTLESSON", resourceCulture);
            }
        }

        public static string String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_UPLOAD {
            get {
                return ResourceManager.GetString("String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_UPLOAD", resourceCulture);
            }
        }

        public static string String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_USERCONFIG {
            get {
                return ResourceManager.GetString("String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_USERCONFIG", resourceCulture);
            }
        }

        public static string String_MESSAGEBOX_TITLE_PRODUCTNAME {
            get {
                return ResourceManager.GetString("String_MESSAGEBOX_TITLE_PRODUCTNAME", resourceCulture);
            }
        }

        public static string String_MOOCVIDEOBUTTON_FONTSIZE {
            get {
                return ResourceManager.GetString("String_MOOCVIDEOBUTTON_FONTSIZE", resourceCulture);
            }
        }

        public static string String_MOOCVIDEOBUTTON_PREVIEW {
            get {
                return ResourceManager.GetString("String_MOOCVIDEOBUTTON_PREVIEW", resourceCulture);
            }
        }

        public static string String_NAMELIST_WARNINGMSG_NAMEEXISTSFORMAT_GENERAL {
            get {
                return ResourceManager.GetString("String_NAMELIST_WARNINGMSG_NAMEEXISTSFORMAT_GENERAL", resourceCulture);
            }
        }

        public static string String_PAPER_CUSTOMLAYOUT_FRONTPAGENAME {
            get {
                return ResourceManager.GetString("String_PAPER_CUSTOMLAYOUT_FRONTPAGENAME", resourceCulture);
            }
        }

        public static string String_PAPER_FRONTPAGE_TIP_TEXT {
            get {
                return ResourceManager.GetString("String_PAPER_FRONTPAGE_TIP_TEXT", resourceCulture);
            }
        }

        public static string String_PAPER_FRONTPAGE_TITLEPLACEHOLDER {
            get {
                return ResourceManager.GetString("String_PAPER_FRONTPAGE_TITLEPLACEHOLDER", resourceCulture);
            }
        }

        public static string String_PAPER_SCORE {
            get {
                return ResourceManager.GetString("String_PAPER_SCORE", resourceCulture);
            }
        }

        public static string String_PPT_ERRORMSG_FINALPRESENTATION {
            get {
                return ResourceManager.GetString("String_PPT_ERRORMSG_FINALPRESENTATION", resourceCulture);
            }
        }

        public static string String_PPT_ERRORMSG_PROTECTEDWINDOW {
            get {
                return ResourceManager.GetString("String_PPT_ERRORMSG_PROTECTEDWINDOW", resourceCulture);
            }
        }

        public static string String_PPT_ERRORMSG_READONLYPRESENTATION {
            get {
                return ResourceManager.GetString("String_PPT_ERRORMSG_READONLYPRESENTATION", resourceCulture);
            }
        }

        public static string String_PRODUCTUPDATE_BUTTON_FORGETIT {
            get {
                return ResourceManager.GetString("String_PRODUCTUPDATE_BUTTON_FORGETIT", resourceCulture);
            }
        }

        public static string String_PRODUCTUPDATE_BUTTON_IGNORE {
            get {
                return ResourceManager.GetString("String_PRODUCTUPDATE_BUTTON_IGNORE", resourceCulture);
            }
        }

        public static string String_QUESTIONSPROGRESS_MESSAGE_GETTINGQUESTION {
            get {
                return ResourceManager.GetString("String_QUESTIONSPROGRESS_MESSAGE_GETTINGQUESTION", resourceCulture);
            }
        }

        public static string String_QUESTIONSPROGRESS_MESSAGE_INSERTBEGIN {
            get {
                return ResourceManager.GetString("String_QUESTIONSPROGRESS_MESSAGE_INSERTBEGIN", resourceCulture);
            }
        }

        public static string String_QUESTIONSPROGRESS_MESSAGE_INSERTCANCELED {
            get {
                return ResourceManager.GetString("String_QUESTIONSPROGRESS_MESSAGE_INSERTCANCELED", resourceCulture);
            }
        }

        public static string String_QUESTIONSPROGRESS_MESSAGE_INSERTCOMPLETED {
            get {
                return ResourceManager.GetString("String_QUESTIONSPROGRESS_MESSAGE_INSERTCOMPLETED", resourceCulture);
            }
        }

        public static string String_QUESTIONSPROGRESS_MESSAGE_INSERTINGQUESTION {
            get {
                return ResourceManager.GetString("String_QUESTIONSPROGRESS_MESSAGE_INSERTINGQUESTION", resourceCulture);
            }
        }

        public static string String_QUESTIONSPROGRESS_MESSAGE_PARSINGQUESTION {
            get {
                return ResourceManager.GetString("String_QUESTIONSPROGRESS_MESSAGE_PARSINGQUESTION", resourceCulture);
            }
        }

        public static string String_QUESTIONSPROGRESS_MESSAGE_PROCESSINGPICTURES {
            get {
                return ResourceManager.GetString("String_QUESTIONSPROGRESS_MESSAGE_PROCESSINGPICTURES", resourceCulture);
            }
        }

        public static string String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT {
            get {
                return ResourceManager.GetString("String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTEDRESULT", resourceCulture);
            }
        }

        public static string String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTINGPROGRESS {
            get {
                return ResourceManager.GetString("String_QUESTIONSPROGRESS_TIPSFORMAT_INSERTINGPROGRESS", resourceCulture);
            }
        }

        public static string String_RAINCOURSEWARE_BUYPROMPTFORMAT {
            get {
                return ResourceManager.GetString("String_RAINCOURSEWARE_BUYPROMPTFORMAT", resourceCulture);
            }
        }

        public static string String_RAINCOURSEWARE_ERRORFORMAT_ACCESSDENIED {
            get {
                return ResourceManager.GetString("String_RAINCOURSEWARE_ERRORFORMAT_ACCESSDENIED", resourceCulture);
            }
        }

        public static string String_RAINMSG_LOGINCANCELED {
            get {
                return ResourceManager.GetString("String_RAINMSG_LOGINCANCELED", resourceCulture);
            }
        }

        public static string String_RAINMSG_LOGINSUCCESS {
            get {
                return ResourceManager.GetString("String_RAINMSG_LOGINSUCCESS", resourceCulture);
            }
        }

        public static string String_RAINMSG_RCLAUNCHED {
            get {
                return ResourceManager.GetString("String_RAINMSG_RCLAUNCHED", resourceCulture);
            }
        }

        public static string String_RAINMSG_RCLAUNCHING {
            get {
                return ResourceManager.GetString("String_RAINMSG_RCLAUNCHING", resourceCulture);
            }
        }

        public static string String_RAINMSG_WAITINGFORLOGIN {
            get {
                return ResourceManager.GetString("String_RAINMSG_WAITINGFORLOGIN", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_ANSWERTIPSHAPE_POLLING_TEXTFORMAT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_ANSWERTIPSHAPE_POLLING_TEXTFORMAT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANK {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANK", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANK_ANSWER {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANK_ANSWER", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANK_CASESENSITIVE {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANK_CASESENSITIVE", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANK_FUZZY {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANK_FUZZY", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANK_FUZZY_TIP {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANK_FUZZY_TIP", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANK_LEFT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANK_LEFT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANK_RIGHT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANK_RIGHT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANK_TITLE_FONT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANK_TITLE_FONT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANKSCORE {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANKSCORE", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANKTITLE1 {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANKTITLE1", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANKTITLE2 {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANKTITLE2", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BLANKTITLE3 {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BLANKTITLE3", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BODY_FILLBLANK_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BODY_FILLBLANK_TEXT", resourceCulture);
            }
        }

        /// <summary>
        /// RainProblem.DefaultBodyText returns this text, and IsDefaultBodyText compares slide text
        /// against it. Changing the wording in the .resx makes bodies placed with the old wording
        /// count as edited.
        /// </summary>
        public static string String_RAINPROBLEM_BODY_GENERAL_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BODY_GENERAL_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BODY_POLLING_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BODY_POLLING_TEXT", resourceCulture);
            }
        }

        /// <summary>
        /// RainProblem.DefaultRemarkText returns this text, so IsDefaultRemarkText depends on its
        /// exact wording and on the culture in effect.
        /// </summary>
        public static string String_RAINPROBLEM_BODY_REMARK_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BODY_REMARK_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_BODY_SUBJECTIVEQUESTION_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_BODY_SUBJECTIVEQUESTION_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_EXCEPTIONMSG_CORRECT_ITEM_NOT_EXISTED {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_EXCEPTIONMSG_CORRECT_ITEM_NOT_EXISTED", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_EXCEPTIONMSG_FORMATWITHSLIDEINDEX {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_EXCEPTIONMSG_FORMATWITHSLIDEINDEX", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_EXCEPTIONMSG_ITEM_COUNT_LESS_THEN_TWO {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_EXCEPTIONMSG_ITEM_COUNT_LESS_THEN_TWO", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_EXCEPTIONMSG_ITEM_LABEL_NOT_EXISTED {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_EXCEPTIONMSG_ITEM_LABEL_NOT_EXISTED", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_EXCEPTIONMSG_PROBLEM_NOT_EXISTED {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_EXCEPTIONMSG_PROBLEM_NOT_EXISTED", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_EXCEPTIONMSG_PROBLEM_SCORE_IS_ZERO {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_EXCEPTIONMSG_PROBLEM_SCORE_IS_ZERO", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_EXCEPTIONMSG_REDUNDANT_CORRECT_ITEM {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_EXCEPTIONMSG_REDUNDANT_CORRECT_ITEM", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_EXCEPTIONMSG_REDUNDANT_ITEM_LABEL {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_EXCEPTIONMSG_REDUNDANT_ITEM_LABEL", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_EXCEPTIONMSG_REDUNDANT_SUBMIT_BUTTON {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_EXCEPTIONMSG_REDUNDANT_SUBMIT_BUTTON", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_EXCEPTIONMSG_SUBMIT_NOT_EXISTED {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_EXCEPTIONMSG_SUBMIT_NOT_EXISTED", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_EXCEPTIONMSG_UNKNOWN {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_EXCEPTIONMSG_UNKNOWN", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_DOCISEMPTY {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_DOCISEMPTY", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_READINGCONTEXTFROMDOCFAILED {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_READINGCONTEXTFROMDOCFAILED", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_READINGFROMDOCFAILED {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_READINGFROMDOCFAILED", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_ERRORTIPSHAPE_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_ERRORTIPSHAPE_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_MISSEDITEM_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_MISSEDITEM_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_PLACEHOLDERFORUSER_UNIMPORTEDITEMFORMAT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_PLACEHOLDERFORUSER_UNIMPORTEDITEMFORMAT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_PROGRESS_ANALYZING {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_PROGRESS_ANALYZING", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_PROGRESS_CREATINGSLIDES {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_PROGRESS_CREATINGSLIDES", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_PROGRESS_PLACEHOLDERFORUSEREXISTEDFORMAT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_PROGRESS_PLACEHOLDERFORUSEREXISTEDFORMAT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_PROGRESS_POPULATINGPROBLEMS {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_PROGRESS_POPULATINGPROBLEMS", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_PROGRESS_READINGCONTEXTFROMDOC {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_PROGRESS_READINGCONTEXTFROMDOC", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_PROGRESS_READINGFROMDOC {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_PROGRESS_READINGFROMDOC", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_WARNINGMSG_UNIMPORTEDPROBLEMFORMAT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_WARNINGMSG_UNIMPORTEDPROBLEMFORMAT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_WARNINGMSG_UNPROCESSEDSHAPEFORMAT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_WARNINGMSG_UNPROCESSEDSHAPEFORMAT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_IMPORT_WARNINGMSG_WARNINGSLIDEINDEXFORMAT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_IMPORT_WARNINGMSG_WARNINGSLIDEINDEXFORMAT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_ITEM_GENERAL_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_ITEM_GENERAL_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_NO {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_NO", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_YES {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_YES", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_REMARKTIP {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_REMARKTIP", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_REMARKTITLE {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_REMARKTITLE", resourceCulture);
            }
        }

        /// <summary>
        /// RainProblem.SubmitText returns this text unless a derived problem overrides it.
        /// </summary>
        public static string String_RAINPROBLEM_SUBMIT_GENERAL_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_SUBMIT_GENERAL_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_SUBMIT_SUBJECTIVEQUESTION_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_SUBMIT_SUBJECTIVEQUESTION_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_TYPE_FILLBLANK_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_TYPE_FILLBLANK_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_TYPE_MULTIPLECHOICEMA_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_TYPE_MULTIPLECHOICEMA_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_TYPE_MULTIPLECHOICESA_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_TYPE_MULTIPLECHOICESA_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_TYPE_POLLING {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_TYPE_POLLING", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_TYPE_POLLING_ANONYMOUSPART {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_TYPE_POLLING_ANONYMOUSPART", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_TYPE_SUBJECTIVEQUESTION_TEXT {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_TYPE_SUBJECTIVEQUESTION_TEXT", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_TYPEMARKER_TIPTEXT_FONTSIZE {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_TYPEMARKER_TIPTEXT_FONTSIZE", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_TYPEMARKER_TYPETEXT_FONTSIZE {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_TYPEMARKER_TYPETEXT_FONTSIZE", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNING_CHANGEPOLLINGANONYMOUSNESS {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNING_CHANGEPOLLINGANONYMOUSNESS", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNING_CHANGETYPEOFSENTPROBLEM_MSG {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNING_CHANGETYPEOFSENTPROBLEM_MSG", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNING_CHANGETYPEOFSENTPROBLEM_TIPS {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNING_CHANGETYPEOFSENTPROBLEM_TIPS", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNING_FIRSTTIMECHANGEGRADINGSTANDARD_MSG {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNING_FIRSTTIMECHANGEGRADINGSTANDARD_MSG", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNING_FIRSTTIMECHANGEGRADINGSTANDARD_TIPS {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNING_FIRSTTIMECHANGEGRADINGSTANDARD_TIPS", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNING_FIRSTTIMECHANGEPOLLINGANONYMOUSNESS {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNING_FIRSTTIMECHANGEPOLLINGANONYMOUSNESS", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED_ANSWERLABEL {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED_ANSWERLABEL", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED_ENDPART {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED_ENDPART", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNINGMSG_ENDPART {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNINGMSG_ENDPART", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNINGTIPTEXT_MEDIAIGNORED {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNINGTIPTEXT_MEDIAIGNORED", resourceCulture);
            }
        }

        public static string String_RAINPROBLEM_WARNINGTIPTEXT_MULTIPLECHOICE {
            get {
                return ResourceManager.GetString("String_RAINPROBLEM_WARNINGTIPTEXT_MULTIPLECHOICE", resourceCulture);
            }
        }

        public static string String_RAINWEBBROWSER_LOADINGLABEL_TEXT {
            get {
                return ResourceManager.GetString("String_RAINWEBBROWSER_LOADINGLABEL_TEXT", resourceCulture);
            }
        }

        public static string String_RIBBON_ABOUTUSBTN_SCREENTIP {
            get {
                return ResourceManager.GetString("String_RIBBON_ABOUTUSBTN_SCREENTIP", resourceCulture);
            }
        }

        public static string String_RIBBON_ABOUTUSBTN_SCREENTIP_YUDOU {
            get {
                return ResourceManager.GetString("String_RIBBON_ABOUTUSBTN_SCREENTIP_YUDOU", resourceCulture);
            }
        }

        public static string String_RIBBON_ABOUTUSBTN_SUPERTIP {
            get {
                return ResourceManager.GetString("String_RIBBON_ABOUTUSBTN_SUPERTIP", resourceCulture);
            }
        }

        public static string String_RIBBON_ABOUTUSBTN_SUPERTIP_YUDOU {
            get {
                return ResourceManager.GetString("String_RIBBON_ABOUTUSBTN_SUPERTIP_YUDOU", resourceCulture);
            }
        }

        public static string String_RIBBON_GROUP_SYSTEMPROMPT {
            get {
                return ResourceManager.GetString("String_RIBBON_GROUP_SYSTEMPROMPT", resourceCulture);
            }
        }

        public static string String_RIBBON_STARTLESSONBTN_LABEL {
            get {
                return ResourceManager.GetString("String_RIBBON_STARTLESSONBTN_LABEL", resourceCulture);
            }
        }

        public static string String_RIBBON_STARTLESSONBTN_LABEL_YUDOU {
            get {
                return ResourceManager.GetString("String_RIBBON_STARTLESSONBTN_LABEL_YUDOU", resourceCulture);
            }
        }

        public static string String_RIBBON_STARTLESSONBTN_SCREENTIP {
            get {
                return ResourceManager.GetString("String_RIBBON_STARTLESSONBTN_SCREENTIP", resourceCulture);
            }
        }

        public static string String_RIBBON_STARTLESSONBTN_SCREENTIP_YUDOU {
            get {
                return ResourceManager.GetString("String_RIBBON_STARTLESSONBTN_SCREENTIP_YUDOU", resourceCulture);
            }
        }

        public static string String_RIBBON_STARTLESSONBTN_SUPERTIP {
            get {
                return ResourceManager.GetString("String_RIBBON_STARTLESSONBTN_SUPERTIP", resourceCulture);
            }
        }

        public static string String_RIBBON_STARTLESSONBTN_SUPERTIP_YUDOU {
            get {
                return ResourceManager.GetString("String_RIBBON_STARTLESSONBTN_SUPERTIP_YUDOU", resourceCulture);
            }
        }

        public static string String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL {
            get {
                return ResourceManager.GetString("String_SERVER_ERRORMSG_COMMUNICATEFAILED_GENERAL", resourceCulture);
            }
        }

        public static string String_SERVER_ERRORMSG_COMMUNICATEFAILED_LOGIN {
            get {
                return ResourceManager.GetString("String_SERVER_ERRORMSG_COMMUNICATEFAILED_LOGIN", resourceCulture);
            }
        }

        public static string String_SERVER_ERRORMSG_COMMUNICATEFAILED_RETRY {
            get {
                return ResourceManager.GetString("String_SERVER_ERRORMSG_COMMUNICATEFAILED_RETRY", resourceCulture);
            }
        }

        public static string String_SERVER_ERRORMSG_COMMUNICATEFAILED_UPLOADONLESSON {
            get {
                return ResourceManager.GetString("String_SERVER_ERRORMSG_COMMUNICATEFAILED_UPLOADONLESSON", resourceCulture);
            }
        }

        public static string String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL {
            get {
                return ResourceManager.GetString("String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL", resourceCulture);
            }
        }

        public static string String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL {
            get {
                return ResourceManager.GetString("String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL", resourceCulture);
            }
        }

        public static string String_SERVER_ERRORMSG_JSONCONVERTFAILED_UPLOADONLESSON {
            get {
                return ResourceManager.GetString("String_SERVER_ERRORMSG_JSONCONVERTFAILED_UPLOADONLESSON", resourceCulture);
            }
        }

        public static string String_SETTINGS_DANMAKUTAB_SAVESTATUS_DONE {
            get {
                return ResourceManager.GetString("String_SETTINGS_DANMAKUTAB_SAVESTATUS_DONE", resourceCulture);
            }
        }

        public static string String_SETTINGS_DANMAKUTAB_SAVESTATUS_FAILED {
            get {
                return ResourceManager.GetString("String_SETTINGS_DANMAKUTAB_SAVESTATUS_FAILED", resourceCulture);
            }
        }

        public static string String_SETTINGS_DANMAKUTAB_SAVESTATUS_SAVING {
            get {
                return ResourceManager.GetString("String_SETTINGS_DANMAKUTAB_SAVESTATUS_SAVING", resourceCulture);
            }
        }

        public static string String_SETTINGS_DANMAKUTAB_SAVESTATUS_WEBREQUESTFAILED {
            get {
                return ResourceManager.GetString("String_SETTINGS_DANMAKUTAB_SAVESTATUS_WEBREQUESTFAILED", resourceCulture);
            }
        }

        public static string String_SETTINGS_ERRORMSG_CANNOTCLOSEWHENSAVING_MESSAGE {
            get {
                return ResourceManager.GetString("String_SETTINGS_ERRORMSG_CANNOTCLOSEWHENSAVING_MESSAGE", resourceCulture);
            }
        }

        public static string String_SETTINGS_ERRORMSG_CANNOTCLOSEWHENSAVING_TITLE {
            get {
                return ResourceManager.GetString("String_SETTINGS_ERRORMSG_CANNOTCLOSEWHENSAVING_TITLE", resourceCulture);
            }
        }

        public static string String_SETTINGS_ERRORMSG_SAVEERROR_TITLE {
            get {
                return ResourceManager.GetString("String_SETTINGS_ERRORMSG_SAVEERROR_TITLE", resourceCulture);
            }
        }

        public static string String_TASKPANES_POLLINGOPTIONS_TITLE {
            get {
                return ResourceManager.GetString("String_TASKPANES_POLLINGOPTIONS_TITLE", resourceCulture);
            }
        }

        public static string String_TASKPANES_PROBLEMOPTIONS_TITLE {
            get {
                return ResourceManager.GetString("String_TASKPANES_PROBLEMOPTIONS_TITLE", resourceCulture);
            }
        }

        public static string String_TASKPANES_QUESTIONLIBRARYCHOOSER_TITLE {
            get {
                return ResourceManager.GetString("String_TASKPANES_QUESTIONLIBRARYCHOOSER_TITLE", resourceCulture);
            }
        }

        public static string String_TASKPANES_VIDEOCHOOSER_TITLE {
            get {
                return ResourceManager.GetString("String_TASKPANES_VIDEOCHOOSER_TITLE", resourceCulture);
            }
        }

        public static string String_TASKPANES_VIDEOPREVIEW_TITLE {
            get {
                return ResourceManager.GetString("String_TASKPANES_VIDEOPREVIEW_TITLE", resourceCulture);
            }
        }

        public static string String_UPLOAD_COLLECTIONNAME_MYSLIDES {
            get {
                return ResourceManager.GetString("String_UPLOAD_COLLECTIONNAME_MYSLIDES", resourceCulture);
            }
        }

        public static string String_UPLOAD_COLLECTIONNAME_MYTESTS {
            get {
                return ResourceManager.GetString("String_UPLOAD_COLLECTIONNAME_MYTESTS", resourceCulture);
            }
        }

        public static string String_UPLOAD_ERRORMSG_DIRECTORYNAMEEMPTY {
            get {
                return ResourceManager.GetString("String_UPLOAD_ERRORMSG_DIRECTORYNAMEEMPTY", resourceCulture);
            }
        }

        public static string String_UPLOAD_ERRORMSG_DIRECTORYNAMELIMIT {
            get {
                return ResourceManager.GetString("String_UPLOAD_ERRORMSG_DIRECTORYNAMELIMIT", resourceCulture);
            }
        }

        public static string String_UPLOAD_ERRORMSG_PAPER_NOSLIDE {
            get {
                return ResourceManager.GetString("String_UPLOAD_ERRORMSG_PAPER_NOSLIDE", resourceCulture);
            }
        }

        public static string String_UPLOAD_ERRORMSG_PAPER_NOTITLE {
            get {
                return ResourceManager.GetString("String_UPLOAD_ERRORMSG_PAPER_NOTITLE", resourceCulture);
            }
        }

        public static string String_UPLOAD_ERRORMSG_PRESENTATIONISEMPTY {
            get {
                return ResourceManager.GetString("String_UPLOAD_ERRORMSG_PRESENTATIONISEMPTY", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_FAILED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_FAILED", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_QRCODING {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_QRCODING", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_UNAUTHORIZED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_GENERAL_UPLOAD_UNAUTHORIZED", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_SLIDES_PRESUCCESS_MOVEDFORMAT {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_SLIDES_PRESUCCESS_MOVEDFORMAT", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_SLIDES_PRESUCCESS_MOVEFAILED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_SLIDES_PRESUCCESS_MOVEFAILED", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_SLIDES_PRESUCCESS_NOMOVE {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_SLIDES_PRESUCCESS_NOMOVE", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_SLIDES_UPLOAD_ENDEDFORMAT {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_SLIDES_UPLOAD_ENDEDFORMAT", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_SLIDES_UPLOAD_PUSHEDFORMAT {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_SLIDES_UPLOAD_PUSHEDFORMAT", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_TESTS_PRESUCCESS_MOVEDFORMAT {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_TESTS_PRESUCCESS_MOVEDFORMAT", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_TESTS_PRESUCCESS_MOVEFAILED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_TESTS_PRESUCCESS_MOVEFAILED", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_TESTS_PRESUCCESS_NOMOVE {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_TESTS_PRESUCCESS_NOMOVE", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_TESTS_UPLOAD_ENDEDFORMAT {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_TESTS_UPLOAD_ENDEDFORMAT", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAIL_TESTS_UPLOAD_PUSHEDFORMAT {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAIL_TESTS_UPLOAD_PUSHEDFORMAT", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAILFORMAT_GENERAL_UPLOADING {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAILFORMAT_GENERAL_UPLOADING", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAILFORMAT_GENERAL_UPLOADING_HIDENINFO {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAILFORMAT_GENERAL_UPLOADING_HIDENINFO", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSDETAILFORMAT_GENERAL_UPLOADING_HIDENITEM {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSDETAILFORMAT_GENERAL_UPLOADING_HIDENITEM", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_CANCELLED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_CANCELLED", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_EXPORT_FAILED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_EXPORT_FAILED", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_FAILED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_FAILED", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_INITIALIZING {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_INITIALIZING", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_EXPORTING {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_EXPORTING", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_PARSING {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_PARSING", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_PREPARING {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_PARSE_PREPARING", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_ENDED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_ENDED", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_FAILED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_FAILED", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_POSTING {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_POSTING", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_PUSHED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_PUSHED", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_QRCODING {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_QRCODING", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_UNAUTHORIZED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_UNAUTHORIZED", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_UPLOADING {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_UPLOADING", resourceCulture);
            }
        }

        public static string String_UPLOAD_PROGRESSMSG_PAPER_PARSE_FAILED {
            get {
                return ResourceManager.GetString("String_UPLOAD_PROGRESSMSG_PAPER_PARSE_FAILED", resourceCulture);
            }
        }

        public static string String_UPLOAD_TIPS_UPLOADSLIDES {
            get {
                return ResourceManager.GetString("String_UPLOAD_TIPS_UPLOADSLIDES", resourceCulture);
            }
        }

        public static string String_UPLOAD_TIPS_UPLOADTESTS {
            get {
                return ResourceManager.GetString("String_UPLOAD_TIPS_UPLOADTESTS", resourceCulture);
            }
        }

        public static string String_UPLOAD_TITLE_UPLOADSLIDES {
            get {
                return ResourceManager.GetString("String_UPLOAD_TITLE_UPLOADSLIDES", resourceCulture);
            }
        }

        public static string String_UPLOAD_TITLE_UPLOADTESTS {
            get {
                return ResourceManager.GetString("String_UPLOAD_TITLE_UPLOADTESTS", resourceCulture);
            }
        }

        public static string String_USERINFO_JOINTIMELABEL_FORMAT {
            get {
                return ResourceManager.GetString("String_USERINFO_JOINTIMELABEL_FORMAT", resourceCulture);
            }
        }

        public static string String_VIDEO_AIRES_RECTANGLE_TITLE {
            get {
                return ResourceManager.GetString("String_VIDEO_AIRES_RECTANGLE_TITLE", resourceCulture);
            }
        }

        public static string String_VIDEO_GENERAL_RECTANGLE_TEXTFORMAT {
            get {
                return ResourceManager.GetString("String_VIDEO_GENERAL_RECTANGLE_TEXTFORMAT", resourceCulture);
            }
        }

        public static string String_VIDEO_GENERAL_RECTANGLE_TIPS {
            get {
                return ResourceManager.GetString("String_VIDEO_GENERAL_RECTANGLE_TIPS", resourceCulture);
            }
        }

        public static string String_VIDEO_WEB_FORM_PROMPT {
            get {
                return ResourceManager.GetString("String_VIDEO_WEB_FORM_PROMPT", resourceCulture);
            }
        }

        public static string String_VIDEO_WEB_FORM_TITLE {
            get {
                return ResourceManager.GetString("String_VIDEO_WEB_FORM_TITLE", resourceCulture);
            }
        }

        public static string String_VIDEO_WEB_RIBBONSUPERTIPSFORMAT {
            get {
                return ResourceManager.GetString("String_VIDEO_WEB_RIBBONSUPERTIPSFORMAT", resourceCulture);
            }
        }

        public static string String_VIDEO_WEB_SUPPORTEDSITES {
            get {
                return ResourceManager.GetString("String_VIDEO_WEB_SUPPORTEDSITES", resourceCulture);
            }
        }

        public static string String_VIDEOPREVIEW_DELETE {
            get {
                return ResourceManager.GetString("String_VIDEOPREVIEW_DELETE", resourceCulture);
            }
        }

        public static string String_VIDEOPREVIEW_INSERT {
            get {
                return ResourceManager.GetString("String_VIDEOPREVIEW_INSERT", resourceCulture);
            }
        }

        public static global::System.Drawing.Bitmap success {
            get {
                object obj = ResourceManager.GetObject("success", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap switch_pc {
            get {
                object obj = ResourceManager.GetObject("switch_pc", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap switch_qrcode {
            get {
                object obj = ResourceManager.GetObject("switch_qrcode", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap Talreria_logo {
            get {
                object obj = ResourceManager.GetObject("Talreria_logo", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap telrivan {
            get {
                object obj = ResourceManager.GetObject("telrivan", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap thu {
            get {
                object obj = ResourceManager.GetObject("thu", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap toast_completed {
            get {
                object obj = ResourceManager.GetObject("toast_completed", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap toast_failed {
            get {
                object obj = ResourceManager.GetObject("toast_failed", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap toast_loading {
            get {
                object obj = ResourceManager.GetObject("toast_loading", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap toast_succeeded {
            get {
                object obj = ResourceManager.GetObject("toast_succeeded", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap trackbtn_oval {
            get {
                object obj = ResourceManager.GetObject("trackbtn_oval", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap version_loading {
            get {
                object obj = ResourceManager.GetObject("version_loading", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap VideoBack_Shape {
            get {
                object obj = ResourceManager.GetObject("VideoBack_Shape", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap warning {
            get {
                object obj = ResourceManager.GetObject("warning", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap yudou34 {
            get {
                object obj = ResourceManager.GetObject("yudou34", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap yudou_title_r {
            get {
                object obj = ResourceManager.GetObject("yudou_title_r", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap yuxinjie {
            get {
                object obj = ResourceManager.GetObject("yuxinjie", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Bitmap zhuguiping {
            get {
                object obj = ResourceManager.GetObject("zhuguiping", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
