using System;

namespace RainUtils
{
    public static class MachineInfo
    {
        private const string CURRENT_VERSION_KEY = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        /// <summary>
        /// 操作系统版本号，例如 "10.0.19045"；注册表读不到时用 Environment.OSVersion。
        /// </summary>
        public static string GetOSVersion()
        {
            try
            {
                string major = RegistryHelpers.GetRegistryValueStr_HKLM(CURRENT_VERSION_KEY, "CurrentMajorVersionNumber");
                string minor = RegistryHelpers.GetRegistryValueStr_HKLM(CURRENT_VERSION_KEY, "CurrentMinorVersionNumber");
                string build = RegistryHelpers.GetRegistryValueStr_HKLM(CURRENT_VERSION_KEY, "CurrentBuildNumber");
                if (!string.IsNullOrEmpty(major) && !string.IsNullOrEmpty(minor) && !string.IsNullOrEmpty(build))
                {
                    return major + "." + minor + "." + build;
                }
                Version v = Environment.OSVersion.Version;
                return v.Major + "." + v.Minor + "." + v.Build;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 操作系统名称，例如 "Windows 10 Pro"。
        /// </summary>
        public static string GetOSCaption()
        {
            try
            {
                string name = RegistryHelpers.GetRegistryValueStr_HKLM(CURRENT_VERSION_KEY, "ProductName");
                return string.IsNullOrEmpty(name) ? Environment.OSVersion.Platform.ToString() : name;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
