/*
 * A single log record of level, time and message. ToString joins the three-letter level code, the
 * time as yyyy-MM-dd HH:mm:ss, and the message with " | ".
 */
using System;

namespace DraneZa.Logger
{
    public class LogEntry
    {
        public LogLevel LogLevel { get; set; }

        public string LogLevelName
        {
            get { return LogLevelHelper.GetName(LogLevel); }
        }

        public DateTime Time { get; set; }
        public string Msg { get; set; }

        public override string ToString()
        {
            string msg = Msg;
            return string.Format("{0} | {1} | {2}",
                                 LogLevelName,
                                 Time.ToString("yyyy-MM-dd HH:mm:ss"),
                                 msg);
        }
    }
}
