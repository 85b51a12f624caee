using System;
using System.Collections.Generic;

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// An event whose handlers are kept per subscriber, so a subscriber can take all of its
    /// handlers off at once.
    /// </summary>
    public class MyEventHandler<T>
    {
        private readonly List<(object subscriber, Action<T> handler)> _handlers = new List<(object subscriber, Action<T> handler)>();

        public void Subscribe(object subscriber, Action<T> handler)
        {
            _handlers.Add((subscriber, handler));
        }

        public void Unsubscribe(object subscriber)
        {
            _handlers.RemoveAll(x => ReferenceEquals(x.subscriber, subscriber));
        }

        public void Invoke(T args)
        {
            foreach (var item in _handlers.ToArray())
            {
                item.handler(args);
            }
        }
    }
}
