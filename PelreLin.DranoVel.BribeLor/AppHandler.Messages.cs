using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// The application's exchange with programs it started: whether one still runs (by process
    /// id), a window message to one (found by its window title), and the messages the drive's
    /// setup software sends back (wParam, lParam), which the main window passes to
    /// ReceiveASDASoftMessage.
    /// </summary>
    public partial class AppHandler
    {
        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("USER32.DLL")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>Raised with (wParam, lParam) of a message from the drive's setup software.</summary>
        public event Action<int, int> onReceive_ASDASoft_Message;

        public void ReceiveASDASoftMessage(int wParam, int lParam)
        {
            this.onReceive_ASDASoft_Message?.Invoke(wParam, lParam);
        }

        /// <summary>The running process of the id; null when none runs (or the id is not a process's).</summary>
        public Process IsApplicationLaunchedByProcessID(int processId)
        {
            if (processId <= 0)
            {
                return null;
            }

            try
            {
                Process process = Process.GetProcessById(processId);
                return process.HasExited ? null : process;
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>Posts the message (id, with the value as wParam) to the window of the title; false when no window has it.</summary>
        public bool SendMessageToApplication(string windowTitle, uint messageId, int value)
        {
            IntPtr hWnd = FindWindow(null, windowTitle);
            return hWnd != IntPtr.Zero && PostMessage(hWnd, messageId, new IntPtr(value), new IntPtr(Process.GetCurrentProcess().Id));
        }
    }
}
