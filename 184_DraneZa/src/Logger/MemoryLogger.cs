/*
 * Keeps the most recent log entries in memory, newest first, capped at a fixed count. A change
 * flag lets a reader poll WasChanged and fetch a copy with GetEntries only when something new
 * arrived. Every access goes through one lock.
 */
using System.Collections.Generic;

namespace DraneZa.Logger
{
    public class MemoryLogger : AbstractLogger
    {
        /// <summary>
        /// Capacity of the buffer; older entries beyond this count are discarded.
        /// </summary>
        private const int MaxEntries = 32;
        private readonly List<LogEntry> _logBuffer;
        private readonly object _lock = new object();
        private bool _logBufferChanged;

        public MemoryLogger()
        {
            _logBuffer = new List<LogEntry>();
        }

        #region ILogger Members

        public override void LogMsg(LogEntry logEntry)
        {
            if (InternalError.PexMode && logEntry == null) return;
            if (!ProcessMessage(logEntry.LogLevel)) return;

            lock (_lock)
            {
                // Inserting at the front keeps index 0 as the newest entry.
                _logBuffer.Insert(0, logEntry);

                // Trims from the end, which holds the oldest entries. For example, a 33rd entry
                // gives an overflow of 1, and one entry is removed.
                int overFlowCount = _logBuffer.Count - MaxEntries;
                if (overFlowCount > 0)
                {
                    for (int i = 0; i < overFlowCount; i++)
                    {
                        _logBuffer.RemoveAt(_logBuffer.Count - 1);
                    }
                }

                _logBufferChanged = true;
            }
        }


    #endregion

        public bool WasChanged()
        {
            lock (_lock)
            {
                return _logBufferChanged;
            }
        }

        public LogEntry[] GetEntries()
        {
            lock (_lock)
            {
                // Reading resets the flag, so a second WasChanged stays false until another entry
                // or a Clear.
                _logBufferChanged = false;
                return _logBuffer.ToArray();
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _logBuffer.Clear();
                // Clearing counts as a change, so pollers refresh to an empty list.
                _logBufferChanged = true;
            }
        }
    }
}
