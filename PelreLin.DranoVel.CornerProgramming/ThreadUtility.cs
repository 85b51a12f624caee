using System;
using System.Windows;

namespace PelreLin.DranoVel.CornerProgramming.Compilation
{
    /// <summary>
    /// Runs work of the compile thread on the UI thread and waits for it, so each step is done
    /// before the compile goes on.
    /// </summary>
    public static class ThreadUtility
    {
        public static void UiThreadDoItAndWaitUi(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
