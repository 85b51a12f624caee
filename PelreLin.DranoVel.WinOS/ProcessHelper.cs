using System.Diagnostics;
using System.Linq;

namespace PelreLin.DranoVel.WinOS
{
    /// <summary>
    /// Finds and ends the external programs the tools start, by process name (or, for
    /// CheckExist, by main window title as well).
    /// </summary>
    public static class ProcessHelper
    {
        /// <summary>The first running process of that name, or null.</summary>
        public static Process GetProcess(string processName)
        {
            return Process.GetProcessesByName(processName).FirstOrDefault();
        }

        /// <summary>True when a process of that name, or with that main window title, runs.</summary>
        public static bool CheckExist(string name)
        {
            return GetProcess(name) != null || Process.GetProcesses().Any(p => SafeTitle(p) == name);
        }

        /// <summary>Ends every process of that name.</summary>
        public static void Kill(string processName)
        {
            foreach (var process in Process.GetProcessesByName(processName))
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        private static string SafeTitle(Process process)
        {
            try { return process.MainWindowTitle; }
            catch (System.InvalidOperationException) { return null; }
        }
    }
}
