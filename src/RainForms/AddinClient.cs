using System.Diagnostics;
using System.IO;

namespace Rain
{
    /// <summary>
    /// Where the companion program (RainClassroom.exe) is installed and whether it runs.
    /// </summary>
    public static class AddinClient
    {
        private const string EXEPROCESSNAME = "RainClassroom";

        /// <summary>
        /// Set when the user starts the companion program by hand (the diagnosis repair).
        /// </summary>
        public static bool _ManualStart = false;

        /// <summary>
        /// Process id of the running companion program, or 0 when it does not run.
        /// </summary>
        public static int GetRainClassroomProcessID()
        {
            Process[] processes = Process.GetProcessesByName(EXEPROCESSNAME);
            return processes.Length > 0 ? processes[0].Id : 0;
        }

        /// <summary>
        /// Full path of the companion program in the install folder (the add-in's own folder when
        /// the registry names none), or null when it is not there.
        /// </summary>
        public static string GetExePath()
        {
            string path = Path.Combine(RegistryHelpers.GetInstallPath() ?? RainUtils.Utils.GetAssemblyPath(), EXEPROCESSNAME + ".exe");
            return File.Exists(path) ? path : null;
        }
    }
}
