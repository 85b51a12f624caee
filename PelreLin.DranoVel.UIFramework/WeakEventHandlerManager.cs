using System;
using System.Reflection;
using PelreLin.DranoVel.Handler;

namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>Subscribes handlers to events by name, holding each handler's target weakly.</summary>
    public class WeakEventHandlerManager
    {
        /// <summary>Adds the handler to the named event of the source; the source does not keep the handler's target alive.</summary>
        public void AddEventHandler<TEventArgs>(object source, string eventName, EventHandler<TEventArgs> handler) where TEventArgs : EventArgs
        {
            EventInfo eventInfo = source.GetType().GetEvent(eventName);
            if (eventInfo == null)
            {
                throw new ArgumentException("No event " + eventName + " on " + source.GetType().Name + ".", nameof(eventName));
            }
            var weakHandler = new WeakEventHandler<TEventArgs>(handler);
            eventInfo.AddEventHandler(source, Delegate.CreateDelegate(eventInfo.EventHandlerType, weakHandler, nameof(WeakEventHandler<TEventArgs>.Handler)));
        }
    }
}
