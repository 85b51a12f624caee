namespace Multimedia
{
    #region Enumerations
	public enum TimerMode 
	{
		OneShot,
		Periodic 
	}

	public enum TimeType 
	{
		/// <summary>
		/// Each value is a distinct bit, so time types can be combined as flags.
		/// </summary>
		Milliseconds = 0x0001,
		Samples = 0x0002,
		Bytes = 0x0004,
		Smpte = 0x0008,
		Midi = 0x0010,
		Ticks = 0x0020
	}
    #endregion

    /// <summary>
    /// Represents the timer event caps.
    /// </summary>
    public struct TimerCaps
    {
        public int periodMin;
        public int periodMax;
    }
    /// <summary>
    /// A periodic or one-shot timer of millisecond period. Tick is raised on the timer's own
    /// thread, which keeps the period by the stopwatch rather than by the sum of the sleeps.
    /// </summary>
    public sealed class Timer
    {
        private System.Threading.Thread thread;
        private volatile bool running;

        public TimerMode Mode { get; set; } = TimerMode.Periodic;

        public int Period { get; set; } = 1;

        public int Resolution { get; set; } = 1;

        public event System.EventHandler Tick;

        public void Start()
        {
            if (running)
                return;
            running = true;
            thread = new System.Threading.Thread(Run) { IsBackground = true, Priority = System.Threading.ThreadPriority.Highest };
            thread.Start();
        }

        /// <summary>
        /// Waits for a running Tick to end, unless it is called from that Tick.
        /// </summary>
        public void Stop()
        {
            running = false;
            if (thread != null && thread != System.Threading.Thread.CurrentThread)
                thread.Join();
            thread = null;
        }

        private void Run()
        {
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            long next = Period;
            while (running)
            {
                long wait = next - stopwatch.ElapsedMilliseconds;
                if (wait > 0)
                    System.Threading.Thread.Sleep((int)wait);
                if (!running)
                    break;
                Tick?.Invoke(this, System.EventArgs.Empty);
                if (Mode == TimerMode.OneShot)
                    running = false;
                next += Period;
            }
        }
    }
}
