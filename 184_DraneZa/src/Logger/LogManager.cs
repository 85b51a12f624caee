/*
 * Fans log entries out to a list of registered loggers and is itself an ILogger, so managers can
 * be nested. A lazily created global manager acts as the root. Registering a logger with any other
 * manager also adds that manager to the global one, so global messages reach it. Removing a logger
 * prompts the global manager to drop child managers left empty. Message-id logging picks a level
 * from the id's numeric range and formats text fetched from MelmeBexManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa.Language;

namespace DraneZa.Logger
{
    public class LogManager : ILogger
    {
        private static LogManager _globalLogger;

        public static LogManager GlobalLogger
        {
            // Created on the first read when nothing has been assigned; the setter can replace the
            // root at any time.
            get { return _globalLogger ?? (_globalLogger = new LogManager()); }
            set { _globalLogger = value; }
        }

        #region Fields

        private readonly List<ILogger> _observers;

        #endregion

        public LogManager()
        {
            _observers = new List<ILogger>();
        }

        #region ILogger Members

        public void LogMsg(LogEntry logEntry)
        {
            if (InternalError.PexMode && logEntry == null) return;

            // Entries go to observers in registration order. Each observer applies its own level
            // filter, and a nested manager forwards the entry further.
            foreach (ILogger obj in _observers)
                obj.LogMsg(logEntry);
        }

        public void SetLogLevel(LogLevel lvl)
        {
            foreach (ILogger observer in _observers)
            {
                observer.SetLogLevel(lvl);
            }
        }

        public bool ProcessMessage(LogLevel lvl)
        {
            // True if at least one observer would accept the level; with no observers it is false.
            return _observers.Any(logger => logger.ProcessMessage(lvl));
        }

        #endregion

        #region public Methods

        /// <summary>
        /// Registers an Observer to inform about new log entries.
        /// </summary>
        /// <param name="observer">Reference to the Logger</param>
        public void RegisterLogger(ILogger observer)
        {
            // Duplicate registrations are ignored, which also stops the global manager from adding
            // the same child twice.
            if (!_observers.Contains(observer))
            {
                _observers.Add(observer);
                if (GlobalLogger != this)
                    GlobalLogger.RegisterLogger(this);
            }
        }

        /// <summary>
        /// Unregisters an Observer from this plugin.
        /// </summary>
        public void UnregisterLogger(ILogger observer)
        {
            if (_observers.Contains(observer))
            {
                _observers.Remove(observer);
                // The global manager prunes every nested manager that has no observers, not only
                // this one.
                if (GlobalLogger != this)
                    GlobalLogger.RemoveUnusedLogManagers();
            }
        }

        public void LogMsg(LogLevel logLevel, string msg)
        {
            var le = new LogEntry
                         {
                             LogLevel = logLevel,
                             Msg = msg,
                             Time = DateTime.Now
                         };
            LogMsg(le);
        }

        public void LogMsg(LogMsg msgId, params object[] args)
        {
            LogLevel logLevel = LogLevel.EDebug;
            // Ids of 4200 and up are errors, 4100–4199 warnings, 4000–4099 info, and anything
            // lower debug; for example, 4150 maps to EWarn.
            if ((uint) msgId >= 4200)
                logLevel = LogLevel.EError;
            else if ((uint) msgId >= 4100)
                logLevel = LogLevel.EWarn;
            else if ((uint) msgId >= 4000)
                logLevel = LogLevel.EInfo;

            // With null args the stored text is logged as is, so format placeholders in it stay
            // literal.
            if (args != null)
                LogMsg(logLevel, String.Format(MelmeBexManager.Instance[(int) msgId].Text, args));
            else LogMsg(logLevel, MelmeBexManager.Instance[(int) msgId].Text);
        }

        public void LogInternal(string msg)
        {
            // Logs the EErrInternal message with msg as its format argument, then logs the raw msg
            // again at debug level.
            LogMsg(Logger.LogMsg.EErrInternal, msg);
            LogMsg(LogLevel.EDebug, msg);
        }

        public void LogDebug(string msg)
        {
            LogMsg(LogLevel.EDebug, msg);
        }

        public void LogWarn(string msg)
        {
            LogMsg(LogLevel.EWarn, msg);
        }

        public void LogError(string msg)
        {
            LogMsg(LogLevel.EError, msg);
        }

        public void LogInfo(string msg)
        {
            LogMsg(LogLevel.EInfo, msg);
        }

        public void LogException(string msg, Exception e)
        {
            // Counts every exception passed here, including those reported by InternalError.Assert
            // when ThrowException is off.
            InternalError.ExceptionCount++;
            LogError(msg);
            // The debug entry holds both the exception's text and the current call stack at the
            // point of logging.
            LogMsg(LogLevel.EDebug, "Exception in '" + msg + "':\n" + e + "\n!STACKTRACE!\n" + Environment.StackTrace);
        }

        #endregion

        #region Helper Methods

        private void RemoveUnusedLogManagers()
        {
            while (true)
            {
                // The scan restarts after each removal because changing the list inside the
                // foreach would invalidate its enumerator.
                bool removed = false;

                foreach (ILogger logger in _observers)
                {
                    var lm = logger as LogManager;
                    if (lm != null && lm._observers.Count == 0)
                    {
                        _observers.Remove(logger);
                        removed = true;
                        break;
                    }
                }

                if (!removed)
                {
                    break;
                }
            }
        }

        #endregion
    }
}
