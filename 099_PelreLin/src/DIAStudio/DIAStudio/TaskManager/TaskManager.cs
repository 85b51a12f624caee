/*
 * Brings another application's window to the front. The window is found either by process name
 * through the process list, or by exact window title through the Win32 FindWindow call.
 */
using System;
using System.Diagnostics;

using System.Runtime.InteropServices;
namespace PelreLin.DIAStudio.DIAStudio.TaskManager
{
    public static class TaskManager
    {
        /// <summary>
        /// Passing null as lpClassName matches windows of any class.
        /// </summary>
        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        // Activate an application window.
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        public static bool BringApplicationToFrontByAppName(string appName)
        {
            bool rst = false;

            // Returns true once a non-zero main window handle is found and SetForegroundWindow is
            // called, even if that call itself returns false. A process with no main window gives
            // false.
            Process process = FindProcess(appName);
            if (process != null)
            {
                IntPtr hWnd = process.MainWindowHandle;
                if (hWnd != IntPtr.Zero)
                {
                    SetForegroundWindow(hWnd);
                    rst = true;
                }
            }
            return rst;
        }
        public static bool BringApplicationToFrontByAppTitle(string title)
        {
            bool rst = false;
            IntPtr hWnd = FindWindow(null, title);
            if (hWnd != IntPtr.Zero)
            {
                SetForegroundWindow(hWnd);
                rst = true;
            }

            return rst;
        }

        public static Process FindProcess(string targetProcessName)
        {
            Process[] processlist = Process.GetProcesses();
            Process proc = null;
            foreach (Process process in processlist)
            {

                string procName2 = process.ProcessName;
                // Compares exactly and case-sensitively with ProcessName, which carries no .exe
                // extension. The first match in enumeration order is returned, or null if none
                // matches.
                if (targetProcessName == procName2)
                {
                    proc = process;
                    break;
                }

            }

            return proc;
        }
    }
}
