/*
 * Helpers for the communication code: a spin-wait delay, a queue that drops its oldest items past
 * a limit, and a timed log record.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace PelreLin.CYVORA.Communication
{
    public class Utils
    {
        public static void Sleep(int time)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Spins on the CPU rather than yielding the thread; a zero or negative time returns at
            // once.
            while (sw.ElapsedMilliseconds < time)
                continue;
        }
    }

    public class ConcurrentQueue_MaxCount<T> : ConcurrentQueue<T>
    {
        public int MaxCount = 3000;
        private T result;
        /// <summary>
        /// Hides the base Enqueue, so the limit holds only when called through this type; with
        /// MaxCount 0 the queue grows without bound.
        /// </summary>
        public new void Enqueue(T item)
        {
            base.Enqueue(item);
            if (MaxCount == 0) return;
            if (Count > MaxCount)
            {
                TryDequeue(out result);
            }
        }
    }

    public class LogStruct
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public double Duration_ms
        {
            get
            {
                return End.Subtract(Start).TotalMilliseconds;
            }
        }
        public LogType LogType { get; set; }
        public string Status { get; set; }
        public IEnumerable<byte> Data { get; set; }
        public string Info { get; set; }
    }
}
