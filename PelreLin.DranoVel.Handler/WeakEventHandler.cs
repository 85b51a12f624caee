using System;
using System.Reflection;

namespace PelreLin.DranoVel.Handler
{
    /// <summary>
    /// An event handler that holds its target weakly: subscribing Handler to a long-lived source
    /// does not keep the subscriber alive. Once the subscriber is collected, Handler does nothing.
    /// </summary>
    public class WeakEventHandler<TEventArgs> where TEventArgs : EventArgs
    {
        private readonly WeakReference _target;
        private readonly MethodInfo _method;

        public WeakEventHandler(EventHandler<TEventArgs> handler)
        {
            _target = handler.Target == null ? null : new WeakReference(handler.Target);
            _method = handler.Method;
        }

        public void Handler(object sender, TEventArgs e)
        {
            object target = null;
            if (_target != null)
            {
                target = _target.Target;
                if (target == null)
                {
                    return;
                }
            }
            _method.Invoke(target, new[] { sender, e });
        }

        /// <summary>
        /// Subscribes a listener weakly to a source's EventHandler&lt;TEventArgs&gt; event (see GenericWeakEventHandler; used by 119).
        /// </summary>
        public static void Register<TSource, TListener>(TSource source,
            Action<TSource, EventHandler<TEventArgs>> subscribe,
            Action<TSource, EventHandler<TEventArgs>> unsubscribe,
            TListener listener,
            Action<TListener, object, TEventArgs> handler) where TListener : class
            => GenericWeakEventHandler.Register(source, subscribe, unsubscribe, listener, handler);
    }
}
