using System;
using System.Globalization;
using Microsoft.Win32;

namespace RainUtils
{
    /// <summary>
    /// 读写注册表。产品自己的值在 Software\RainClassroom 下。
    /// </summary>
    public static class RegistryHelpers
    {
        private const string PRODUCT_KEY = @"Software\RainClassroom";

        /// <summary>
        /// 直播伴侣程序的路径（安装时写入注册表）。
        /// </summary>
        public static string KUAISHOU_EXECUTABLE
        {
            get { return GetRegistryValueStr(PRODUCT_KEY, "KuaishouExecutable"); }
        }

        /// <summary>
        /// 当前用户（HKCU）下的值，不存在时为 null。
        /// </summary>
        public static string GetRegistryValueStr(string subKey, string name)
        {
            return GetValueStr(Registry.CurrentUser, subKey, name);
        }

        /// <summary>
        /// 本机（HKLM）下的值，不存在时为 null。
        /// </summary>
        public static string GetRegistryValueStr_HKLM(string subKey, string name)
        {
            return GetValueStr(Registry.LocalMachine, subKey, name);
        }

        private static string GetValueStr(RegistryKey root, string subKey, string name)
        {
            using (RegistryKey key = root.OpenSubKey(subKey))
            {
                object value = key?.GetValue(name);
                return value?.ToString();
            }
        }

        public static void SetRegistryValue(string subKey, string name, RegistryValueKind kind, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(subKey))
            {
                key.SetValue(name, value, kind);
            }
        }

        /// <summary>
        /// 打开本机（HKLM）下的键，不存在时为 null。调用者负责关闭。
        /// </summary>
        public static RegistryKey GetRegistryKey(string subKey)
        {
            return Registry.LocalMachine.OpenSubKey(subKey);
        }

        /// <summary>
        /// 安装目录（安装程序写入的 InstallPath）。先看本机，再看当前用户。
        /// </summary>
        public static string GetInstallPath(string subKey = null)
        {
            string key = subKey ?? PRODUCT_KEY;
            try
            {
                string path = GetRegistryValueStr_HKLM(key, "InstallPath");
                return string.IsNullOrEmpty(path) ? GetRegistryValueStr(key, "InstallPath") : path;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 安装程序记下的时间（UTC，格式 yyyy-MM-ddTHH:mm:ssZ），没有或无法解析时为 null。
        /// </summary>
        public static DateTime? GetInstallDateTime(string name)
        {
            try
            {
                DateTime dt;
                string str = GetRegistryValueStr(PRODUCT_KEY, name);
                if (!string.IsNullOrEmpty(str) && DateTime.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dt))
                {
                    return dt;
                }
            }
            catch { }
            return null;
        }
    }
}
