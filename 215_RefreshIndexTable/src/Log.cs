using System;
using System.Diagnostics;

namespace RefreshIndexTable
{
    /// <summary>
    /// The run's log: each entry goes to the console with its type.
    /// </summary>
    public static class Log
    {
        public static void WriteEventLog(string message, EventLogEntryType type = EventLogEntryType.Information)
        {
            Console.WriteLine("[{0}] {1}", type, message);
        }
    }
}
