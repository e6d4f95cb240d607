using System.IO;
using Microsoft.Win32;

namespace RainUtils
{
    /// <summary>
    /// 客户端程序的开机启动（HKCU\...\Run 下的 RainClassroom 值）。
    /// </summary>
    public static class AutoStartHelper
    {
        private const string RUN_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string VALUE_NAME = "RainClassroom";

        public static bool CheckAutoStart()
        {
            return !string.IsNullOrEmpty(RegistryHelpers.GetRegistryValueStr(RUN_KEY, VALUE_NAME));
        }

        public static void SetMeAutoStart(bool autoStart)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RUN_KEY))
            {
                if (autoStart)
                {
                    string exe = Path.Combine(RegistryHelpers.GetInstallPath() ?? Utils.GetAssemblyPath(), "RainClassroom.exe");
                    key.SetValue(VALUE_NAME, "\"" + exe + "\" -autostart");
                }
                else if (key.GetValue(VALUE_NAME) != null)
                {
                    key.DeleteValue(VALUE_NAME);
                }
            }
        }
    }
}
