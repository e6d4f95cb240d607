namespace Rain.Properties
{
    /// <summary>
    /// The add-in's user settings, saved per user by Save(). All values are strings; an empty
    /// value means "not set", which every reader handles.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>The config index (server environment) last used, as a number.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CONFIG_INDEX
        {
            get { return ((string)(this["CONFIG_INDEX"])); }
            set { this["CONFIG_INDEX"] = value; }
        }

        /// <summary>"True"/"False": show the danmaku animation; empty counts as on.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SHOWDANMUANIM
        {
            get { return ((string)(this["SHOWDANMUANIM"])); }
            set { this["SHOWDANMUANIM"] = value; }
        }

        /// <summary>Delay in milliseconds before a slide change is sent.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2500")]
        public string SLIDENAVINTERVAL
        {
            get { return ((string)(this["SLIDENAVINTERVAL"])); }
            set { this["SLIDENAVINTERVAL"] = value; }
        }

        /// <summary>Width in pixels of the slide pictures exported for a lesson.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1280")]
        public string SLIDEWIDTH4EXPORTING
        {
            get { return ((string)(this["SLIDEWIDTH4EXPORTING"])); }
            set { this["SLIDEWIDTH4EXPORTING"] = value; }
        }

        /// <summary>Board pot button type chosen on this machine.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BOARDSETTING_BTNTYPE
        {
            get { return ((string)(this["BOARDSETTING_BTNTYPE"])); }
            set { this["BOARDSETTING_BTNTYPE"] = value; }
        }

        /// <summary>Board frame corner chosen on this machine.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BOARDSETTING_DIRECTION
        {
            get { return ((string)(this["BOARDSETTING_DIRECTION"])); }
            set { this["BOARDSETTING_DIRECTION"] = value; }
        }

        /// <summary>Board eraser threshold chosen on this machine.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BOARDSETTING_ERASERTHRESHOLD
        {
            get { return ((string)(this["BOARDSETTING_ERASERTHRESHOLD"])); }
            set { this["BOARDSETTING_ERASERTHRESHOLD"] = value; }
        }

        /// <summary>Board pen size chosen on this machine.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BOARDSETTING_PENSIZE
        {
            get { return ((string)(this["BOARDSETTING_PENSIZE"])); }
            set { this["BOARDSETTING_PENSIZE"] = value; }
        }

        /// <summary>JSON record of the classrooms a lesson was cloned to.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CLONE_CLASSROOMS
        {
            get { return ((string)(this["CLONE_CLASSROOMS"])); }
            set { this["CLONE_CLASSROOMS"] = value; }
        }

        /// <summary>"True" once the first-time warning about anonymous polls was shown.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FUNCCONFIRMED_ANONYMOUSPOLL
        {
            get { return ((string)(this["FUNCCONFIRMED_ANONYMOUSPOLL"])); }
            set { this["FUNCCONFIRMED_ANONYMOUSPOLL"] = value; }
        }

        /// <summary>"True" once the first-time warning about multiple-choice grading was shown.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FUNCCONFIRMED_GRADINGSTANDARD_MCMA
        {
            get { return ((string)(this["FUNCCONFIRMED_GRADINGSTANDARD_MCMA"])); }
            set { this["FUNCCONFIRMED_GRADINGSTANDARD_MCMA"] = value; }
        }

        /// <summary>"True"/"False": take part in the improvement plan (import logs); empty counts as on.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IMPROVEMENTPLAN
        {
            get { return ((string)(this["IMPROVEMENTPLAN"])); }
            set { this["IMPROVEMENTPLAN"] = value; }
        }
    }
}
