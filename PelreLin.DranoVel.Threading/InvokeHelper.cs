using System.Threading;

namespace PelreLin.DranoVel.Threading
{
    /// <summary>
    /// Hands work to the thread whose SynchronizationContext was taken by Initialize (the UI
    /// thread). Until then IsSupported is false and callers run the work themselves.
    /// </summary>
    public static class InvokeHelper
    {
        static SynchronizationContext context;

        public static bool IsSupported
        {
            get { return context != null; }
        }

        public static void Initialize()
        {
            context = SynchronizationContext.Current;
        }

        /// <summary>
        /// Runs callback on the captured thread: waits for it when synchronous, else queues it.
        /// </summary>
        /// <summary>
        /// Runs callback on the captured thread and waits for it; without a captured thread, here.
        /// </summary>
        public static void Do(SendOrPostCallback callback, object state = null)
        {
            if (context == null)
            {
                callback(state);
            }
            else
            {
                Invoke(callback, state, true);
            }
        }

        public static void Invoke(SendOrPostCallback callback, object state = null, bool synchronous = true)
        {
            if (synchronous)
            {
                context.Send(callback, state);
            }
            else
            {
                context.Post(callback, state);
            }
        }
    }
}
