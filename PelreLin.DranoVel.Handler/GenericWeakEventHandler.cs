using System;

namespace PelreLin.DranoVel.Handler
{
    /// <summary>
    /// Subscribes a listener to a source's EventHandler&lt;TEventArgs&gt; event without the source
    /// keeping the listener alive: the handler holds the listener weakly and unsubscribes itself
    /// once the listener has been collected.
    /// </summary>
    public static class GenericWeakEventHandler
    {
        public static void Register<TSource, TListener, TEventArgs>(TSource source,
            Action<TSource, EventHandler<TEventArgs>> subscribe,
            Action<TSource, EventHandler<TEventArgs>> unsubscribe,
            TListener listener,
            Action<TListener, object, TEventArgs> handler) where TListener : class where TEventArgs : EventArgs
        {
            if (source == null)
            {
                return;
            }
            var weakListener = new WeakReference(listener);
            EventHandler<TEventArgs> eventHandler = null;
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
