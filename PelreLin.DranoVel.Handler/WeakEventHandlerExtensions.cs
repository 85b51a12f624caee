using System;
using System.ComponentModel;

namespace PelreLin.DranoVel.Handler
{
    /// <summary>
    /// Turns a handler into one that holds its target weakly: the returned PropertyChanged handler
    /// calls the original while its target lives, and once the target is collected it calls
    /// unregister with itself so the source drops it.
    /// </summary>
    public static class WeakEventHandlerExtensions
    {
        public static PropertyChangedEventHandler MakeWeak(this EventHandler<PropertyChangedEventArgs> handler, Action<PropertyChangedEventHandler> unregister)
        {
            WeakReference target = handler.Target == null ? null : new WeakReference(handler.Target);
            System.Reflection.MethodInfo method = handler.Method;
            PropertyChangedEventHandler weakHandler = null;
            weakHandler = (sender, e) =>
            {
                object instance = target?.Target;
                if (target != null && instance == null)
                {
                    unregister?.Invoke(weakHandler);
                    return;
                }

                method.Invoke(instance, new object[] { sender, e });
            };
            return weakHandler;
        }
    }
}
