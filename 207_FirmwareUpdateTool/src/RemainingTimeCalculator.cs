using System;
using System.Diagnostics;

namespace FirmwareUpdateTool
{
    /// <summary>
    /// Estimates the time left for a transfer of a known size from the rate measured since Start.
    /// Until PreparingTimeMillisecond has passed the rate is not yet trusted, so the estimate is the
    /// preparing time itself; OffsetMillisecond is added for the work that follows the transfer.
    /// </summary>
    internal sealed class RemainingTimeCalculator
    {
        private readonly long _total;
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private long _done;

        public int PreparingTimeMillisecond { get; set; }
        public int OffsetMillisecond { get; set; }

        public RemainingTimeCalculator(long total)
        {
            _total = total;
        }

        public void Start()
        {
            _done = 0;
            _stopwatch.Restart();
        }

        public void Add(long amount)
        {
            _done += amount;
        }

        public double EstimatedMillisecond
        {
            get
            {
                var elapsed = _stopwatch.ElapsedMilliseconds;
                if (_done <= 0 || elapsed < PreparingTimeMillisecond)
                {
                    return PreparingTimeMillisecond + OffsetMillisecond;
                }

                return (double)elapsed / _done * Math.Max(0, _total - _done) + OffsetMillisecond;
            }
        }

        /// <summary>Whole minutes left, rounded up, e.g. "3 min".</summary>
        public string ReadableEstimatedMinutes
        {
            get { return string.Format("{0} min", (int)Math.Ceiling(EstimatedMillisecond / 60000.0)); }
        }
    }
}
