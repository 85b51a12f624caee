/*
 * Writes each non-null entry that passes the level filter to standard error as its formatted
 * string.
 */
using System;

namespace DraneZa.Logger
{
    public class ConsoleLogger : AbstractLogger
    {
        public override void LogMsg(LogEntry logEntry)
        {
            if (logEntry == null) return;
            if (!ProcessMessage(logEntry.LogLevel)) return;

            Console.Error.WriteLine(logEntry.ToString());
        }
    }
}
