using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Rain
{
    /// <summary>
    /// Settings. App settings are the appSettings of the add-in's own config file beside the
    /// assembly (written by the installer, shared by all users). User settings are the add-in's
    /// declared user settings (Properties.Settings) when one of that name exists, and otherwise
    /// entries of a per-user file, %APPDATA%\RainClassroom\user.config, in the same
    /// &lt;appSettings&gt;&lt;add key value/&gt; form. A user setting named "APPSETTING__X"
    /// overrides the app setting "X".
    /// </summary>
    partial class Utils
    {
        private const string USER_SETTING_PREFIX = "APPSETTING__";
        private static readonly object _settingsLocker = new object();

        private static Configuration OpenAppConfig()
        {
            return ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
        }

        public static string GetAppSettingsValue(string key)
        {
            lock (_settingsLocker)
            {
                return OpenAppConfig().AppSettings.Settings[key]?.Value;
            }
        }

        /// <summary>
        /// Throws when the config file can't be written (e.g. no write access to the install folder).
        /// </summary>
        public static void UpdateAppSettings(string key, string value)
        {
            lock (_settingsLocker)
            {
                Configuration config = OpenAppConfig();
                KeyValueConfigurationElement element = config.AppSettings.Settings[key];
                if (element == null)
                {
                    config.AppSettings.Settings.Add(key, value);
                }
                else
                {
                    element.Value = value;
                }
                config.Save(ConfigurationSaveMode.Modified);
            }
        }

        /// <summary>
        /// The user's value, or the app setting when the user has none.
        /// </summary>
        public static string GetUserSettingsValue(string key)
        {
            string value = GetUserSettingsValueOnly(key);
            if (string.IsNullOrEmpty(value))
            {
                value = GetAppSettingsValue(key.StartsWith(USER_SETTING_PREFIX) ? key.Substring(USER_SETTING_PREFIX.Length) : key);
            }
            return value;
        }

        public static string GetUserSettingsValueOnly(string key)
        {
            lock (_settingsLocker)
            {
                if (Properties.Settings.Default.Properties[key] != null)
                {
                    return Properties.Settings.Default[key] as string;
                }
                return UserSettingElements(LoadUserSettings()).FirstOrDefault(e => (string)e.Attribute("key") == key)?.Attribute("value")?.Value;
            }
        }

        public static void UpdateUserSettings(string key, string value)
        {
            lock (_settingsLocker)
            {
                if (Properties.Settings.Default.Properties[key] != null)
                {
                    Properties.Settings.Default[key] = value;
                    Properties.Settings.Default.Save();
                    return;
                }
                XDocument doc = LoadUserSettings();
                XElement element = UserSettingElements(doc).FirstOrDefault(e => (string)e.Attribute("key") == key);
                if (element == null)
                {
                    doc.Root.Element("appSettings").Add(new XElement("add", new XAttribute("key", key), new XAttribute("value", value ?? string.Empty)));
                }
                else
                {
                    element.SetAttributeValue("value", value ?? string.Empty);
                }
                doc.Save(UserSettingsFile);
            }
        }

        public static void RemoveUserSettings(string key)
        {
            lock (_settingsLocker)
            {
                if (Properties.Settings.Default.Properties[key] != null)
                {
                    Properties.Settings.Default[key] = string.Empty;
                    Properties.Settings.Default.Save();
                    return;
                }
                XDocument doc = LoadUserSettings();
                UserSettingElements(doc).Where(e => (string)e.Attribute("key") == key).Remove();
                doc.Save(UserSettingsFile);
            }
        }

        private static string UserSettingsFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RainClassroom", "user.config"); }
        }

        private static XDocument LoadUserSettings()
        {
            if (File.Exists(UserSettingsFile))
            {
                return XDocument.Load(UserSettingsFile);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(UserSettingsFile));
            return new XDocument(new XElement("configuration", new XElement("appSettings")));
        }

        private static System.Collections.Generic.IEnumerable<XElement> UserSettingElements(XDocument doc)
        {
            return doc.Root.Element("appSettings").Elements("add");
        }
    }
}
