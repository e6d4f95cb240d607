/*
 * Detects whether Word or WPS is installed. It first tries the Word registry key for the host's
 * own version, then looks for wps.exe beside a WPP host, and otherwise probes a fixed list of Word
 * install-root keys.
 */
using System;
using System.Windows.Forms;
using WindowsForms = System.Windows.Forms;
using System.IO;
using Word = Microsoft.Office.Interop.Word;

namespace Rain
{
    internal class WordAppUtils
    {
        /// <summary>
        /// 检查是否有Office Word或 WPS Office
        /// </summary>
        internal static bool HasWordApp()
        {
            // A positive AppVersion lets the host's own version build the key path. If that key is
            // missing, control falls through to the fixed list below.
            if(Globals.ThisAddIn.AppVersion > 0)
            {
                using (Microsoft.Win32.RegistryKey officeKey = RegistryHelpers.GetRegistryKey(subReg_Front + Globals.ThisAddIn.Application.Version + subReg_End))
                {
                    if (officeKey != null)
                    {
                        return true;
                    }
                }
            }
            else if(Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
            {
                // For WPP, the answer rests only on wps.exe existing in the host's folder; the
                // registry list is never consulted.
                string wpsFile = Path.Combine(Globals.ThisAddIn.Application.Path, "wps.exe");
                return File.Exists(wpsFile);
            }
            // 安装状态检测
            Microsoft.Win32.RegistryKey rwi = null;
            // Stops at the first key found, so any listed version counts as installed.
            for (int i = 0; i < regs.Length; i++)
            {
                rwi = RegistryHelpers.GetRegistryKey(regs[i]);
                if (rwi != null)
                {
                    break;
                }
            }
            return rwi != null;
        }
        private static string[] regs = new string[]
        {
            @"Software\Microsoft\Office\12.0\Word\InstallRoot",
            @"Software\Microsoft\Office\14.0\Word\InstallRoot",
            @"Software\Microsoft\Office\15.0\Word\InstallRoot",
            @"Software\Microsoft\Office\16.0\Word\InstallRoot"
        };
        private static string subReg_Front = @"Software\Microsoft\Office\";
        private static string subReg_End = @"\Word\InstallRoot";
    }
}
