using System.Threading;

namespace PelreLin.DranoVel.Threading
{
    /// <summary>
    /// Starts work on a background thread of its own.
    /// </summary>
    public static class ThreadHelper
    {
        public static Thread Start(ThreadStart start)
        {
            var thread = new Thread(start) { IsBackground = true };
            thread.Start();
            return thread;
        }
    }
}
