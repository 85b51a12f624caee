/*
 * Writes network-configuration errors to LogService, with a fixed tag in front of each message.
 * One method logs the given text unchanged. The other also puts the calling class and method name,
 * read from the stack, in front of the text, and logs only when asked to.
 */
namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    using PelreLin.DranoVel.IO;
    using System;
    using System.Diagnostics;

    public static class NWMessageLog
    {
        private static string STR_NWCONFIG = "[NWCONFIG]";

        public static void WriteToFileLog(string errorMessage, Exception ex = null)
        {
            // The tag is joined straight onto the text with no separator, so "timeout" is logged
            // as "[NWCONFIG]timeout".
            errorMessage = STR_NWCONFIG + errorMessage;
            if (ex == null)
            {
                LogService.Error(errorMessage);
            }
            else
            {
                LogService.Error(errorMessage, ex);
            }
        }

        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string otherMessage = "", Exception ex = null)
        {
            // Skipping one frame makes frame 0 the method that called WriteErrorLogMessage, so the
            // message reads tag, caller class, "/", caller method, ": ", then the text.
            var stackTrace = new StackTrace(1); // callee
            var callerMethod = stackTrace.GetFrame(0).GetMethod(); // caller

            string errorMessage = STR_NWCONFIG + callerMethod.ReflectedType.Name + "/" + callerMethod.Name + ": " + otherMessage;

            if (ex == null)
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(errorMessage);
                }
            }
            else
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(errorMessage, ex);
                }
            }
        }
    }
}
