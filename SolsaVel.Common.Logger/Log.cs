using System;
using System.Diagnostics;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Logger
{
    /// <summary>
    /// Writes log entries, each with its time and level, to the trace listeners of the program.
    /// </summary>
    public static class Log
    {
        public static void Write(Level level, string message)
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}");
        }

        public static void Debug(string message) => Write(Level.Debug, message);

        public static void Error(string message) => Write(Level.Error, message);

        public static void Warn(string message) => Write(Level.Warn, message);
    }
}
