using System;
using System.Globalization;
using System.Threading;

namespace Rain
{
    /// <summary>
    /// Switches the add-in's resources between Chinese (zh-CN) and English (en-US). The chosen
    /// language is kept in the language config through the read/write hooks that the add-in
    /// registers; every window that shows resources listens to CultureChanged.
    /// </summary>
    public static class ResourcesManager
    {
        public const string ZH_CN = "zh-CN";
        public const string EN_US = "en-US";

        public delegate string ReadLanguageConfigHandler();
        public delegate void WriteLanguageConfigHandler(string cultureName);

        /// <summary>Reads the culture name saved in the language config.</summary>
        public static event ReadLanguageConfigHandler OnReadLanguageConfig;

        /// <summary>Saves a culture name in the language config.</summary>
        public static event WriteLanguageConfigHandler OnWriteLanguageConfig;

        /// <summary>Raised after the resources culture has changed.</summary>
        public static event EventHandler CultureChanged;

        private static CultureInfo _currentResourcesCulture;

        /// <summary>
        /// The culture the resources are read in. Until a culture is chosen it is the saved
        /// language, or else the language of the user interface.
        /// </summary>
        public static CultureInfo CurrentResourcesCulture
        {
            get
            {
                if (_currentResourcesCulture == null)
                {
                    string name = ConfigCultureName;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = CultureInfo.CurrentUICulture.Name;
                    }
                    ApplyCulture(AdjustCultureName(name));
                }
                return _currentResourcesCulture;
            }
        }

        public static string CurrentUsedCultureName
        {
            get { return CurrentResourcesCulture.Name; }
        }

        /// <summary>
        /// The culture name in the language config; empty when none is saved or no hook is
        /// registered.
        /// </summary>
        public static string ConfigCultureName
        {
            get
            {
                var read = OnReadLanguageConfig;
                return read != null ? (read() ?? string.Empty) : string.Empty;
            }
            set
            {
                OnWriteLanguageConfig?.Invoke(value);
            }
        }

        /// <summary>
        /// Maps a culture name to one of the two supported cultures: any Chinese name to zh-CN,
        /// every other name to en-US.
        /// </summary>
        public static string AdjustCultureName(string cultureName)
        {
            if (!string.IsNullOrEmpty(cultureName) && cultureName.StartsWith("zh", StringComparison.OrdinalIgnoreCase))
            {
                return ZH_CN;
            }
            return EN_US;
        }

        /// <summary>
        /// Switches the resources to the given culture and saves it in the language config.
        /// CultureChanged is raised only when the culture really changes.
        /// </summary>
        public static void ChangeCulture(string cultureName)
        {
            string name = AdjustCultureName(cultureName);
            ConfigCultureName = name;
            if (_currentResourcesCulture != null && string.Equals(_currentResourcesCulture.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            ApplyCulture(name);
            CultureChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Records the culture in use in the language config: always when required, else only
        /// when the config holds none yet (for example after the first login of a user).
        /// </summary>
        public static void LogCultureRequired(bool required)
        {
            if (required || string.IsNullOrEmpty(ConfigCultureName))
            {
                ConfigCultureName = CurrentUsedCultureName;
            }
        }

        private static void ApplyCulture(string cultureName)
        {
            CultureInfo culture = CultureInfo.GetCultureInfo(cultureName);
            _currentResourcesCulture = culture;
            RainData.Properties.Resources.Culture = culture;
            // Designer code applies its resources in the UI culture of the thread.
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
