using System.Windows.Forms;

namespace SolsaVel.Common.Utility.Extension
{
    public static class ControlExtension
    {
        /// <summary>
        /// Runs the action on the control's UI thread: directly when called there, else through Invoke.
        /// </summary>
        public static void SafeInvoke(this Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
