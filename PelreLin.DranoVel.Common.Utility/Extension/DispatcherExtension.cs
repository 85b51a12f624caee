using System;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Common.Utility.Extension
{
    public static class DispatcherExtension
    {
        /// <summary>
        /// Runs the action on the dispatcher's thread: at once when already there (or when there
        /// is no dispatcher), else waiting for the dispatcher to run it.
        /// </summary>
        public static void SafeInvoke(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }
    }
}
