/*
 * Sends messages through one NLog logger named "DIAConfig" via a static facade that maps its own
 * Level enum onto NLog levels. Write also keeps the latest message for each level and overall in
 * static fields, which the GetLastMessage overloads read back.
 */
using System;
using NLog;
using System.Diagnostics;

namespace Obledex.Logger
{
    public static class Log
    {
        /// <summary>
        /// Each field below starts as String.Empty, so a level never written returns an empty
        /// string, not null.
        /// </summary>
        private static readonly NLog.Logger _logger = LogManager.GetLogger("DIAConfig");
        private static String _lastMessage = String.Empty;
        private static String _lastTraceMessage = String.Empty;
        private static String _lastDebugMessage = String.Empty;
        private static String _lastWarnMessage = String.Empty;
        private static String _lastErroreMessage = String.Empty;
        private static String _lastFatalMessage = String.Empty;
        public static void Write(Level level,String message)
        {
            // Every valid case replaces this event, and the default case throws before it is
            // logged.
            LogEventInfo Msg = new LogEventInfo(LogLevel.Trace, _logger.Name, message);
            switch (level)
            {
                case Level.Trace:
                    Msg = new LogEventInfo(LogLevel.Trace, _logger.Name, message);
                    _lastTraceMessage = message;
                    _lastMessage= message;
                    break;
                case Level.Debug:
                    Msg = new LogEventInfo(LogLevel.Debug, _logger.Name, message);
                    _lastDebugMessage = message;
                    _lastMessage = message;
                    break;
                case Level.Warn:
                    Msg = new LogEventInfo(LogLevel.Warn, _logger.Name, message);
                    _lastWarnMessage = message;
                    _lastMessage = message;
                    break;
                case Level.Error:
                    Msg = new LogEventInfo(LogLevel.Error, _logger.Name, message);
                    _lastErroreMessage = message;
                    _lastMessage = message;
                    break;
                case Level.Fatal:
                    Msg = new LogEventInfo(LogLevel.Fatal, _logger.Name, message);
                    _lastFatalMessage = message;
                    _lastMessage = message;
                    break;
                // Reached only by values cast outside the five members, which throw before the
                // last-message fields are touched.
                default:
                    throw new Exception("Not support this log level!");                  
            }
            // Passing typeof(Log) as the wrapper type lets NLog report the caller's location
            // instead of this method.
            _logger.Log(typeof(Log),Msg);
        }
        /// <summary>
        /// Per-level history is independent: after Write(Warn,"x") then Write(Error,"y"), Warn
        /// still returns "x" while GetLastMessage() returns "y".
        /// </summary>
        public static String GetLastMessage(Level level)
        {
            switch (level)
            {
                case Level.Trace:
                    return _lastTraceMessage;
                case Level.Debug:
                    return _lastDebugMessage;
                case Level.Warn:
                    return _lastWarnMessage;
                case Level.Error:
                    return _lastErroreMessage;
                case Level.Fatal:
                    return _lastFatalMessage;
                default:
                    throw new Exception("Not support this log level!");
            }
        }
        public static String GetLastMessage()
        {
            return _lastMessage;
        }
    }
    /// <summary>
    /// There is no Info member, so NLog's Info level is never produced here.
    /// </summary>
    public enum Level
    {
        Trace,
        Debug,
        Warn,
        Error,
        Fatal
    }
}
