using System;

namespace PelreLin.DranoVel.Handler
{
    /// <summary>
    /// Subscribes a listener to a source's EventHandler event without the source keeping the
    /// listener alive: the handler holds the listener weakly and unsubscribes itself once the
    /// listener has been collected.
    /// </summary>
    public static class WeakEventHandler
    {
        public static void Register<TSource, TListener>(TSource source,
            Action<TSource, EventHandler> subscribe,
            Action<TSource, EventHandler> unsubscribe,
            TListener listener,
            Action<TListener, object, EventArgs> handler) where TListener : class
        {
            if (source == null)
            {
                return;
            }
            var weakListener = new WeakReference(listener);
            EventHandler eventHandler = null;
            eventHandler = (sender, e) =>
            {
                var target = weakListener.Target as TListener;
                if (target == null)
                {
                    unsubscribe(source, eventHandler);
                    return;
                }
                handler(target, sender, e);
            };
            subscribe(source, eventHandler);
        }
    }
}
