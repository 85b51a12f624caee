/*
 * Plain data for a parameter-backup download reply: an overall error code plus a list of log
 * entries, each with an id, addresses, a value, an error code and a time.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.Function.Communication.Data
{
    public class ErrorLogForDownloadParameterBackup
    {
        public ushort LogId { get; set; }
        public string ModelAddress { get; set; }
        public string ParamAddress { get; set; }
        public string Value { get; set; }
        public string ErrorCode { get; set; }
        public DateTime Time { get; set; }
    }
    public class DownloadParameterBackupResponse
    {
        public string ErrorCode { get; set; }
        public List<ErrorLogForDownloadParameterBackup> ErrorLogs { get; set; }
    }
}
