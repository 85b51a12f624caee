using System;
using System.Diagnostics;

namespace PelreLin.DranoVel.IO
{
    /// <summary>
    /// The suite's log. Each message goes to the trace listeners with its level as category, so
    /// the program's .config decides where it is written.
    /// </summary>
    public static class LogService
    {
        public static void Debug(object message)
        {
            Trace.WriteLine(message, "DEBUG");
        }

        public static void Info(object message)
        {
            Trace.WriteLine(message, "INFO");
        }

        public static void Info(object message, Exception exception)
        {
            Trace.WriteLine(message + Environment.NewLine + exception, "INFO");
        }

        public static void InfoFormat(string format, params object[] args)
        {
            Info(string.Format(format, args));
        }

        public static void Warn(object message)
        {
            Trace.WriteLine(message, "WARN");
        }

        // with the exception, as the PLC data logger (123) writes it
        public static void Warn(object message, Exception exception)
        {
            Trace.WriteLine(message + Environment.NewLine + exception, "WARN");
        }

        public static void Error(object message)
        {
            Trace.WriteLine(message, "ERROR");
        }

        public static void Error(object message, Exception exception)
        {
            Trace.WriteLine(message + Environment.NewLine + exception, "ERROR");
        }

        public static void Fatal(object message, Exception exception)
        {
            Trace.WriteLine(message + Environment.NewLine + exception, "FATAL");
        }
    }
}
