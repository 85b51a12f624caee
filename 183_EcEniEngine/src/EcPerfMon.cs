using System;
using System.Diagnostics;
using DraneZa.Logger;

namespace EcEniEngine
{
    /// <summary>
    /// Times a step of the engine and writes its duration to the debug log.
    /// </summary>
    internal static class EcPerfMon
    {
        public static void Trace(string name, Action action)
        {
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                action();
            }
            finally
            {
                LogManager.GlobalLogger.LogDebug(string.Format("{0}: {1} ms", name, watch.ElapsedMilliseconds));
            }
        }
    }
}
