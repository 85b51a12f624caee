// Stand-in for Caliburn.Micro (v3 API): Publish with an Action<Action> marshaller, on top of Core's PublishAsync.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    public static class EventAggregatorPublishExtensions
    {
        /// <summary>Publishes a message; the marshaller runs the delivery (for example on the UI thread).</summary>
        public static void Publish(this IEventAggregator eventAggregator, object message, Action<Action> marshal)
        {
            eventAggregator.PublishAsync(message, deliver =>
            {
                Task delivery = null;
                marshal(() => delivery = deliver());
                return delivery ?? Task.FromResult(0);
            }, CancellationToken.None);
        }
    }
}
