namespace PelreLin.DranoVel.Programming.Utility.ExtensionMethod
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The static Task extensions
    /// </summary>
    public static class TaskExtension
    {
        /// <summary>
        /// Run async Task action.
        /// </summary>
        /// <param name="action">The Task action.</param>
        public static async void RunAsyncTask(Action action)
        {
        }

        /// <summary>
        /// Run async Task by thread run and taskCompletionSource get result.
        /// </summary>
        /// <param name="thread">The thread. </param>
        /// <param name="tcs">The tcs.</param>
        public static async void RunAsyncTask(Thread thread, TaskCompletionSource<object> tcs)
        {
        }

        /// <summary>
        /// Create Task.
        /// </summary>
        /// <param name="action">The Task action.</param>
        /// <returns>The task.</returns>
        public static Task CreateTask(Action action)
        {
            // Delegates to TaskEx, whose behaviour is defined elsewhere.
            return TaskEx.Run(action);
        }

        /// <summary>
        /// Create Task.
        /// </summary>
        /// <param name="thread">The thead.</param>
        /// <param name="tcs">The TaskCompletionSource.</param>
        /// <returns>The task.</returns>
        public static Task CreateTask(this Thread thread, TaskCompletionSource<object> tcs)
        {
            return TaskEx.Run(thread, tcs);
        }
    }
}
