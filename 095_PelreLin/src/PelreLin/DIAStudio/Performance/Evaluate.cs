/*
 * Times one action with a Stopwatch. Only when needWriteToLogFile is true does it write "<name>
 * cost time : <ms>" through the project's log service; otherwise the measured text is discarded.
 */
using System;
using System.Diagnostics;

// All evaluate methods
namespace PelreLin.DIAStudio.Performance {
    using IO = PelreLin.DranoVel.IO;
    /// <summary>
    /// 評估用的類別
    /// </summary>
    public static class Evaluate {
        /// <summary>
        /// for performance evaluate.
        /// </summary>
        /// <param name="action">要被測量的method</param>
        public static void Measure(Action action, string FuncationName = "Method", bool needWriteToLogFile = false) {
            var debugWatch = Stopwatch.StartNew();

            // An exception from the action propagates out of Measure, so nothing is logged for a
            // failed run.
            action.Invoke();

            var debugResult = string.Format(
                                            "{0} cost time : {1}",
                                            FuncationName,
                                            debugWatch.ElapsedMilliseconds.ToString());

            // print to log file
            if (needWriteToLogFile) {
                IO.LogService.Info(debugResult);
            }
        }
    }
}
