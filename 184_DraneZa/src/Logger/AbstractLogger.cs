/*
 * Base class for loggers that keeps a minimum level, EInfo by default. ProcessMessage accepts any
 * level whose enum value is at or above it, and subclasses supply LogMsg.
 */
namespace DraneZa.Logger
{
    public abstract class AbstractLogger : ILogger
    {
        private LogLevel _logLevel = LogLevel.EInfo;

        public abstract void LogMsg(LogEntry logEntry);

        public void SetLogLevel(LogLevel logLevel)
        {
            _logLevel = logLevel;
        }

        public bool ProcessMessage(LogLevel logLevel)
        {
            return logLevel >= _logLevel;
        }
    }
}
