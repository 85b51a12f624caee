/*
 * Provides the application's log service on top of log4net. Each instance wraps one ILog whose
 * logger lives in its own private Hierarchy with rolling file appenders, apart from the global
 * log4net configuration. Constructors and the static GetLogService factories differ only in how
 * the path, logger name and appender settings are supplied. All of them build appenders through
 * CreateFileTextAppender and the logger through GetLog. Every write passes through one static lock
 * shared by all instances. Property setters and SetFilePath reconfigure the live appenders, found
 * through the logger's repository, and re-activate them.
 */
using PelreLin.DranoVel.IO;
using Path = System.IO.Path;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PelreLin.DranoVel.DranoVel.Common.IO
{
    public sealed class Log4NetLogService : ILogService
    {
        /// <summary>
        /// Static, so writes from every instance are serialized against each other, not only within
        /// one instance.
        /// </summary>
        private static object lockLogger = new object();
        private ILog log;
        private string filename = "message.log";
        /// <summary>
        /// Empty by default, so FullName is just "message.log", a path relative to the process's
        /// current directory.
        /// </summary>
        private string directory = "";
        private string dateFormat = "yyyy/MM/dd HH:mm:ss.fff";
        private string messageFormat = "%date [%thread] %-5level %logger - %message%newline";
        private int maxRollBackups = 5;
        private string maximumFileSize = "1MB";


        public bool IsDebugEnable { get { return log.IsDebugEnabled; } }
        public bool IsInfoEnable { get { return log.IsInfoEnabled; } }
        public bool IsWarnEnable { get { return log.IsWarnEnabled; } }
        public bool IsErrorEnable { get { return log.IsErrorEnabled; } }
        public bool IsFatalEnable { get { return log.IsFatalEnabled; } }
        public string FileName { get { return filename; } }
        /// <summary>
        /// Path.GetDirectoryName can give null, for example for a root path, so null is reported as
        /// an empty string and Path.Combine in FullName keeps working.
        /// </summary>
        public string Directory
        {
            get
            {
                if (!string.IsNullOrEmpty(directory))
                    return directory;
                else
                    return "";
            }
        }
        public string FullName
        {
            get { return Path.Combine(Directory, FileName); }
        }

        /// <summary>
        /// Assigning an equal string does nothing. A different value is stored, but it reaches the
        /// rolling appenders only when CheckDateFormat accepts it; otherwise only the field
        /// changes.
        /// </summary>
        public string DateFormat
        {
            get { return dateFormat; }
            set
            {
                if (string.Compare(dateFormat, value) != 0)
                {
                    dateFormat = value;
                    SetAppenderDateFormat(dateFormat);
                }
            }
        }

        /// <summary>
        /// A value rejected by CheckFileSizeInputFormat is ignored without notice; an accepted one
        /// such as "10MB" is stored and applied to every rolling appender.
        /// </summary>
        public string MaximumFileSize
        {
            get { return maximumFileSize; }
            set
            {
                if (CheckFileSizeInputFormat(value))
                {
                    maximumFileSize = value;
                    SetAppenderFileSize(maximumFileSize);
                }
            }
        }

        #region ctor(s)
        /// <summary>
        /// The logger name here is the full name itself, "message.log" with the default fields,
        /// while the path-based constructors below use only the file-name part.
        /// </summary>
        public Log4NetLogService()
        {
            log = GetLog(FullName, new RollingFileAppender[]
            {
                CreateFileTextAppender(FullName, "yyyy/MM/dd HH:mm:ss.fff", "%date [%thread] %-5level %logger - %message%newline", "1MB", 5)
            });
        }

        /// <summary>
        /// With a single string argument, C# overload resolution picks this constructor over those
        /// whose extra parameters are optional.
        /// </summary>
        public Log4NetLogService(string fullname)
        {
            SetFullPath(fullname);
            log = GetLog(this.filename, new RollingFileAppender[]
            {
                CreateFileTextAppender(fullname, "yyyy/MM/dd HH:mm:ss.fff", "%date [%thread] %-5level %logger - %message%newline", "1MB", 5)
            });
        }

        public Log4NetLogService(string fullname, string dateFormat = "yyyy/MM/dd HH:mm:ss.fff", string messageFormat = "%date [%thread] %-5level %logger - %message%newline", 
                                 string maxFileSize = "1MB", int maxRollBackups = 5)
        {
            SetFullPath(fullname);
            log = GetLog(this.filename, new RollingFileAppender[]
            {
                CreateFileTextAppender(fullname, dateFormat, messageFormat, maxFileSize, maxRollBackups)
            });
        }

        /// <summary>
        /// A two-string call such as new Log4NetLogService("app.log", "2MB") binds here rather than
        /// to the date-format constructor, because C# prefers the candidate that needs no omitted
        /// defaults. The second string is therefore a size. Formats and backup count come from the
        /// field defaults.
        /// </summary>
        public Log4NetLogService(string fullname, string maxFileSize = "1MB")
        {
            SetFullPath(fullname);
            log = GetLog(this.filename, new RollingFileAppender[]
            {
                CreateFileTextAppender(fullname, dateFormat, messageFormat, maxFileSize, maxRollBackups)
            });
        }

        /// <summary>
        /// Wraps an existing ILog; the directory and file-name fields are taken from the first file
        /// appender found in its repository.
        /// </summary>
        public Log4NetLogService(ILog log)
        {
            this.log = log;
            SetFullPath(GetAppenderFile());
        }

        #endregion
        /// <summary>
        /// Every level method follows this shape: take the shared lock, then delegate. The Format
        /// variants pass InvariantCulture so numbers and dates render the same whatever the
        /// thread's culture.
        /// </summary>
        public void Debug(object message)
        {
            lock (lockLogger)
            {
                log.Debug(message);
            }
        }

        public void Debug(object message, Exception exception)
        {
            lock (lockLogger)
            {
                log.Debug(message, exception);
            }
        }

        public void DebugFormat(string format, params object[] args)
        {
            lock (lockLogger)
            {
                log.DebugFormat(CultureInfo.InvariantCulture, format, args);
            }
        }

        public void Info(object message)
        {
            lock (lockLogger)
            {
                log.Info(message);
            }
        }
        public void Info(object message, Exception exception)
        {
            lock (lockLogger)
            {
                log.Info(message, exception);
            }
        }
        public void InfoFormat(string format, params object[] args)
        {
            lock (lockLogger)
            {
                log.InfoFormat(CultureInfo.InvariantCulture, format, args);
            }
        }

        public void Warn(object message)
        {
            lock (lockLogger)
            {
                log.Warn(message);
            }
        }

        public void Warn(object message, Exception exception)
        {
            lock (lockLogger)
            {
                log.Warn(message, exception);
            }
        }
        public void WarnFormat(string format, params object[] args)
        {
            lock (lockLogger)
            {
                log.WarnFormat(CultureInfo.InvariantCulture, format, args);
            }
        }

        public void Error(object message)
        {
            lock (lockLogger)
            {
                log.Error(message);
            }
        }

        public void Error(object message, Exception exception)
        {
            lock (lockLogger)
            {
                log.Error(message, exception);
            }
        }
        public void ErrorFormat(string format, params object[] args)
        {
            lock (lockLogger)
            {
                log.ErrorFormat(CultureInfo.InvariantCulture, format, args);
            }
        }
        public void Fatal(object message)
        {
            lock (lockLogger)
            {
                log.Fatal(message);
            }
        }
        public void Fatal(object message, Exception exception)
        {
            lock (lockLogger)
            {
                log.Fatal(message, exception);
            }
        }
        public void FatalFormat(string format, params object[] args)
        {
            lock (lockLogger)
            {
                log.FatalFormat(CultureInfo.InvariantCulture, format, args);
            }
        }

        /// <summary>
        /// Updates the stored directory and file name, then points every FileAppender in the
        /// repository at the new file. ActivateOptions makes each appender apply the new File
        /// value.
        /// </summary>
        public void SetFilePath(string fullname)
        {
            SetFullPath(fullname);
            SetAppenderFile(fullname);
        }

        private void SetFullPath(string fullname)
        {
            directory = Path.GetDirectoryName(fullname);
            filename = Path.GetFileName(fullname);
        }

        private void SetAppenderFile(string fullname)
        {
            foreach (var appender in log.Logger.Repository.GetAppenders())
            {
                if (appender is FileAppender)
                {
                    (appender as FileAppender).File = fullname;
                    (appender as FileAppender).ActivateOptions();
                }
            }
        }

        /// <summary>
        /// RollingFileAppender derives from FileAppender, so this returns the file of the first
        /// file-based appender, or an empty string when there is none.
        /// </summary>
        public string GetAppenderFile()
        {
            foreach (var appender in log.Logger.Repository.GetAppenders())
            {
                if (appender is FileAppender)
                {
                    return (appender as FileAppender).File;
                }
            }
            return string.Empty;
        }

        private void SetAppenderDateFormat(string dateFormat)
        {
            if (CheckDateFormat(dateFormat))
            {
                foreach (var appender in log.Logger.Repository.GetAppenders())
                {
                    if (appender is RollingFileAppender)
                    {
                        (appender as RollingFileAppender).DatePattern = dateFormat;
                        (appender as RollingFileAppender).ActivateOptions();
                    }
                }
            }
        }

        /// <summary>
        /// Tests the text with DateTime.TryParse as a date value, not as a format pattern. So
        /// "yyyy/MM/dd" is rejected, while a string that is itself a readable date passes.
        /// </summary>
        private bool CheckDateFormat(string dateFormat)
        {
            DateTime d;
            return DateTime.TryParse(dateFormat, out d);
        }

        private void SetAppenderFileSize(string fileSize)
        {
            foreach (var appender in log.Logger.Repository.GetAppenders())
            {
                if (appender is RollingFileAppender)
                {
                    (appender as RollingFileAppender).MaximumFileSize = fileSize;
                    (appender as RollingFileAppender).ActivateOptions();
                }
            }
        }

        /// <summary>
        /// Accepts a number optionally followed by KB, MB or GB, ignoring case and surrounding
        /// spaces. Example: " 10mb " becomes "10MB", is cut at "MB" to "10", and parses. Text after
        /// the unit is dropped, a bare number passes, and a null argument throws from Trim.
        /// </summary>
        private bool CheckFileSizeInputFormat(string fileSize)
        {
            var fs = fileSize.Trim().ToUpper(CultureInfo.InvariantCulture);
            int pos;
            if ((pos = fs.IndexOf("KB")) != -1)
                fs = fs.Substring(0, pos);
            else if ((pos = fs.IndexOf("MB")) != -1)
                fs = fs.Substring(0, pos);
            else if ((pos = fs.IndexOf("GB")) != -1)
                fs = fs.Substring(0, pos);

            double result;
            return (fs != null && double.TryParse(fs, out result));
        }

        /// <summary>
        /// The logger name is the file name without extension, so "C:\logs\app.log" gives "app".
        /// The appender uses the default formats, 1MB size and 5 backups.
        /// </summary>
        public static ILogService GetLogService(string fullname)
        {
            IAppender appender = null;

            var loggerName = Path.GetFileNameWithoutExtension(fullname);
            appender = CreateFileTextAppender(fullname, "yyyy/MM/dd HH:mm:ss.fff", "%date [%thread] %-5level %logger - %message%newline", "1MB", 5);
            return GetLogService(loggerName, new[] { appender });
        }

        public static ILogService GetLogService(string fullname, string dateFormat)
        {
            IAppender appender = null;

            var loggerName = Path.GetFileNameWithoutExtension(fullname);
            appender = CreateFileTextAppender(fullname, dateFormat, "%date [%thread] %-5level %logger - %message%newline", "1MB", 5);
            return GetLogService(loggerName, new[] { appender });
        }

        public static ILogService GetLogService(string fullname, string dateFormat, string messageFormat)
        {
            IAppender appender = null;

            var loggerName = Path.GetFileNameWithoutExtension(fullname);
            appender = CreateFileTextAppender(fullname, dateFormat, messageFormat, "1MB", 5);
            return GetLogService(loggerName, new[] { appender });
        }

        /// <summary>
        /// Builds the logger and wraps it with the ILog constructor, which reads the path back from
        /// the appender.
        /// </summary>
        public static ILogService GetLogService(string loggerName, IEnumerable<IAppender> appenders)
        {
            return new Log4NetLogService(GetLog(loggerName, appenders));
        }

        /// <summary>
        /// Each call creates a fresh Hierarchy, so loggers built here are isolated from log4net's
        /// default repository and from each other. Appenders go on the writing logger and also on
        /// the hierarchy's root. The root is where Repository.GetAppenders, used by the setters,
        /// finds them, because this logger is never registered in the hierarchy. Level.All on both
        /// passes every message.
        /// </summary>
        private static ILog GetLog(string loggerName, IEnumerable<IAppender> appenders)
        {
            var hierarchy = new Hierarchy();
            hierarchy.Root.Level = Level.All;
            hierarchy.Configured = true;

            var logger = new DummyLogger(loggerName);
            logger.Level = Level.All;
            foreach (var appender in appenders)
            {
                hierarchy.Root.AddAppender(appender);
                logger.AddAppender(appender);
            }
            logger.Hierarchy = hierarchy;

            return new LogImpl(logger);
        }

        #region internal
        /// <summary>
        /// log4net's Logger is abstract; this subclass exists only to supply a concrete type, so a
        /// named logger can be built without a repository factory.
        /// </summary>
        internal sealed class DummyLogger : Logger
        {
            internal DummyLogger(string name)
                : base(name)
            {
            }
        }
        #endregion

        #region appender
        /// <summary>
        /// Returns an activated size-based rolling appender. Once the file passes maxFileSize it is
        /// rolled, keeping up to maxRollBackups older files; with the defaults that is app.log plus
        /// app.log.1 to app.log.5. MinimalLock opens the file only for each write, so other
        /// processes can write to it too. StaticLogFileName keeps the active file under one name,
        /// and output is UTF-8.
        /// </summary>
        public static RollingFileAppender CreateFileTextAppender(string fullname, string dateFormat = "yyyy/MM/dd HH:mm:ss.fff", string messageFormat = "%date [%thread] %-5level %logger - %message%newline", string maxFileSize = "1MB", int maxRollBackups = 5)
        {
            var appender = new RollingFileAppender();
            appender.LockingModel = new FileAppender.MinimalLock();
            appender.AppendToFile = true;
            appender.RollingStyle = RollingFileAppender.RollingMode.Size;
            appender.MaxSizeRollBackups = maxRollBackups;
            appender.MaximumFileSize = maxFileSize;
            appender.DatePattern = dateFormat;
            appender.Layout = new PatternLayout();
            appender.File = fullname;
            appender.StaticLogFileName = true;
            appender.Encoding = Encoding.UTF8;

            // Replaces the placeholder layout set above. The layout is activated before the
            // appender so its conversion pattern is parsed by the time the appender starts.
            var layout = new PatternLayout();
            layout.ConversionPattern = messageFormat;
            layout.ActivateOptions();
            appender.Layout = layout;
            appender.ActivateOptions();

            return appender;
        }

        /// <summary>
        /// Console counterpart built with the same layout steps; the layout is activated before
        /// being handed to the appender.
        /// </summary>
        public static ConsoleAppender CreateConsoleAppender(string messageFormat = "%date [%thread] %-5level %logger - %message%newline")
        {
            var layout = new PatternLayout();
            layout.ConversionPattern = messageFormat;
            layout.ActivateOptions();
            var appender = new ConsoleAppender();
            appender.Layout = layout;
            appender.ActivateOptions();

            return appender;
        }
        #endregion
    }
}
