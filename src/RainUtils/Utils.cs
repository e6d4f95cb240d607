/*
 * Holds static helpers for opening links and folders, finding the log folder and the add-in's own
 * folder, and copying directory trees. GetLogFilePath builds on GetLogDirectory, and Copy calls
 * itself for each subdirectory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace RainUtils
{
    public static class Utils
    {
        /// <summary>
        /// 用系统默认浏览器打开网址。
        /// </summary>
        public static void LaunchBrowser(string url)
        {
            try
            {
                // Windows opens the link itself; elsewhere the desktop's opener program, xdg-open,
                // receives it.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    Process.Start(url);
                }
                else
                {
                    // Quoting the URL passes it to xdg-open as one argument even if it contains
                    // spaces.
                    Process.Start(new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false });
                }
            }
            catch (Exception ex)
            {
                // Failures are logged rather than rethrown, so callers never see an exception from
                // opening a link.
                Rain.Globals.ThisAddIn.log("LaunchBrowser failed: " + url + " " + ex.Message, Rain.Definations.LogLevel.Error);
            }
        }

        /// <summary>
        /// 日志目录（临时目录下的 RainClassroom\log），不存在时创建。
        /// </summary>
        public static string GetLogDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "RainClassroom", "log");
            if (!Directory.Exists(dir))
            {
                // CreateDirectory also creates a missing RainClassroom parent.
                Directory.CreateDirectory(dir);
            }
            return dir;
        }

        public static string GetLogFilePath(string filename)
        {
            // Going through GetLogDirectory means the log folder exists before the path is
            // returned.
            return Path.Combine(GetLogDirectory(), filename);
        }

        /// <summary>
        /// 在资源管理器中打开目录并选中其中的文件（文件不存在时只打开目录）。
        /// </summary>
        public static void ExplorerFile(string dir, string file)
        {
            string path = Path.Combine(dir, file);
            if (File.Exists(path))
            {
                // The /select, switch opens the folder with the file highlighted.
                Process.Start("explorer.exe", "/select,\"" + path + "\"");
            }
            else
            {
                Process.Start("explorer.exe", "\"" + dir + "\"");
            }
        }

        /// <summary>
        /// 插件程序集所在的目录。
        /// </summary>
        public static string GetAssemblyPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// 把目录 src 下的文件与子目录复制到目录 dst 下。
        /// </summary>
        public static void Copy(string src, string dst, bool overwrite)
        {
            // The target is created first so File.Copy has a destination.
            Directory.CreateDirectory(dst);
            foreach (string file in Directory.GetFiles(src))
            {
                // With overwrite false, File.Copy throws if the target file already exists, which
                // ends the copy partway.
                File.Copy(file, Path.Combine(dst, Path.GetFileName(file)), overwrite);
            }
            foreach (string dir in Directory.GetDirectories(src))
            {
                // Recursing mirrors the tree, so src\a\b.txt lands at dst\a\b.txt.
                Copy(dir, Path.Combine(dst, Path.GetFileName(dir)), overwrite);
            }
        }
    }
}
