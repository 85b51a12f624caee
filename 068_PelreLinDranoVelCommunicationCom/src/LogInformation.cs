namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// One entry of a controller log: an error (rack, slot, module, code) or a download or
    /// status item, with the time it was logged.
    /// </summary>
    public class LogInformation
    {
        public byte BoardNo { get; set; }

        public byte SlotNo { get; set; }

        public ushort ModuleID { get; set; }

        public ushort ErrorCode { get; set; }

        /// <summary>The program step at which the error was logged (0 when the log gives none).</summary>
        public int ErrorStep { get; set; }

        public DownloadLog DownloadLog { get; set; }

        public StatusLog StatusLog { get; set; }

        /// <summary>
        /// "yyyy-MM-dd".
        /// </summary>
        public string PackDate { get; set; } = string.Empty;

        /// <summary>
        /// "HH:mm:ss".
        /// </summary>
        public string PackClock { get; set; } = string.Empty;

        public string CombineDate(byte year, byte month, byte date)
        {
            return BcdTime.Date(year, month, date);
        }

        public string CombineClock(byte hour, byte minute, byte second)
        {
            return BcdTime.Clock(hour, minute, second);
        }
    }
}
