using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace PelreLin.DranoVel
{
    /// <summary>
    /// Waiting helpers.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// Waits the given milliseconds; with doEvents the window messages are handled meanwhile.
        /// </summary>
        public static void Delay_ms(int milliseconds, bool doEvents = false)
        {
            if (!doEvents)
            {
                Thread.Sleep(milliseconds);
                return;
            }
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(1);
            }
        }
        /// <summary>
        /// Runs the action and times it under the given label through the performance evaluation (used by 119/093).
        /// </summary>
        public static void Measure(System.Action action, string label)
        {
            PelreLin.DIAStudio.Performance.Evaluate.Measure(action, label);
        }
    }
}
