namespace PelreLin.DranoVel.Programming.Utility.ExtensionMethod
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Starts the work behind the tasks that TaskExtension creates.
    /// </summary>
    public static class TaskEx
    {
        public static Task Run(Action action)
        {
            return Task.Run(action);
        }

        /// <summary>
        /// Starts the thread; the returned task completes when the thread's work sets tcs.
        /// </summary>
        public static Task Run(Thread thread, TaskCompletionSource<object> tcs)
        {
            thread.Start();
            return tcs.Task;
        }
    }
}
