using System;
using System.Windows;

namespace PelreLin.DranoVel
{
    /// <summary>
    /// Runs work on the UI thread of the WPF application: Invoke waits for it, BeginInvoke queues it.
    /// Without an application (or on the UI thread for Invoke) the work runs at once.
    /// </summary>
    public static class DispatchHelper
    {
        public static void Invoke(Action action)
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

        public static void BeginInvoke(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }
    }
}
