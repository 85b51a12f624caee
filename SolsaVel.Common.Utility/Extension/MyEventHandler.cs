using System;
using System.Collections.Generic;

namespace SolsaVel.Common.Utility.Extension
{
    /// <summary>
    /// An event whose handlers are kept per subscriber, one each: a subscriber that is already
    /// subscribed is refused (Subscribe returns false), so a view that subscribes again on each
    /// redraw is called once; Unsubscribe takes the subscriber's handler off.
    /// </summary>
    public class MyEventHandler<T>
    {
        private readonly List<(object subscriber, Action<T> handler)> _handlers = new List<(object subscriber, Action<T> handler)>();

        public bool Subscribe(object subscriber, Action<T> handler)
        {
            if (_handlers.Exists(x => ReferenceEquals(x.subscriber, subscriber)))
                return false;
            _handlers.Add((subscriber, handler));
            return true;
        }

        public void Unsubscribe(object subscriber)
        {
            _handlers.RemoveAll(x => ReferenceEquals(x.subscriber, subscriber));
        }

        public void Invoke(T args)
        {
            if (GlobalMyEventHandlerNotify.IsStopNotify())
                return;
            foreach (var item in _handlers.ToArray())
            {
                item.handler(args);
            }
        }
    }

    /// <summary>
    /// An event without arguments, handlers kept per subscriber; it is silent while notifications
    /// are suspended globally.
    /// </summary>
    public class MyEventHandler
    {
        private readonly List<(object subscriber, Action handler)> _handlers = new List<(object subscriber, Action handler)>();

        public bool Subscribe(object subscriber, Action handler)
        {
            if (_handlers.Exists(x => ReferenceEquals(x.subscriber, subscriber)))
                return false;
            _handlers.Add((subscriber, handler));
            return true;
        }

        public void Unsubscribe(object subscriber)
        {
            _handlers.RemoveAll(x => ReferenceEquals(x.subscriber, subscriber));
        }

        private int _suspendCount;

        /// <summary>
        /// Silences this event alone until ResumeNotify is called as often.
        /// </summary>
        public void SuspendNotify()
        {
            _suspendCount++;
        }

        public void ResumeNotify()
        {
            if (_suspendCount > 0)
                _suspendCount--;
        }

        public void Invoke()
        {
            if (GlobalMyEventHandlerNotify.IsStopNotify() || _suspendCount > 0)
                return;
            foreach (var item in _handlers.ToArray())
            {
                item.handler();
            }
        }
    }

    /// <summary>
    /// An event that keeps notifying while notifications are suspended globally; it can be
    /// suspended on its own, and can raise itself with the argument of a trigger function.
    /// </summary>
    public class MyEventHandlerTWithoutGlobalSuspend<T>
    {
        private readonly List<(object subscriber, Action<T> handler)> _handlers = new List<(object subscriber, Action<T> handler)>();

        private Func<T> _triggerParameter;

        private int _suspendCount;

        public bool Subscribe(object subscriber, Action<T> handler)
        {
            if (_handlers.Exists(x => ReferenceEquals(x.subscriber, subscriber)))
                return false;
            _handlers.Add((subscriber, handler));
            return true;
        }

        public void Unsubscribe(object subscriber)
        {
            _handlers.RemoveAll(x => ReferenceEquals(x.subscriber, subscriber));
        }

        public void SuspendNotify()
        {
            _suspendCount++;
        }

        public void ResumeNotify()
        {
            if (_suspendCount > 0)
                _suspendCount--;
        }

        public void SetTriggerParameter(Func<T> triggerParameter)
        {
            _triggerParameter = triggerParameter;
        }

        /// <summary>
        /// Raises the event with the value of the trigger function, if one is set.
        /// </summary>
        public void Trigger()
        {
            if (_triggerParameter != null)
                Invoke(_triggerParameter());
        }

        public void Invoke(T index)
        {
            if (_suspendCount > 0)
                return;
            foreach (var item in _handlers.ToArray())
            {
                item.handler(index);
            }
        }
    }
}
