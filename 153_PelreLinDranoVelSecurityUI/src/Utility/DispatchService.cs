/*
 * Runs an action on the application's dispatcher thread. If the caller is already on that thread,
 * or there is no dispatcher, both methods run the action inline at once. In that case BeginInvoke
 * does not defer it. Otherwise Invoke blocks until the action finishes, while BeginInvoke queues
 * it and returns.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Security.UI.Utility
{
    public static class DispatchService
    {
        public static void Invoke(Action action)
        {
            Dispatcher dispatchObject = Application.Current.Dispatcher;
            if (dispatchObject == null || dispatchObject.CheckAccess())
            {
                action();
            }
            else
            {
                dispatchObject.Invoke(action);
            }
        }

        public static void BeginInvoke(Action action)
        {
            Dispatcher dispatchObject = Application.Current.Dispatcher;
            if (dispatchObject == null || dispatchObject.CheckAccess())
            {
                action();
            }
            else
            {
                dispatchObject.BeginInvoke(action);
            }
        }
    }
}
