using System;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.WinOS
{
    /// <summary>Brings another program's window to the front, found by its exact title.</summary>
    public static class TaskManager
    {
        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("USER32.DLL")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>False when no window has the title.</summary>
        public static bool BringApplicationToFrontByAppTitle(string appTitle)
        {
            IntPtr hWnd = FindWindow(null, appTitle);
            return hWnd != IntPtr.Zero && SetForegroundWindow(hWnd);
        }
    }
}
