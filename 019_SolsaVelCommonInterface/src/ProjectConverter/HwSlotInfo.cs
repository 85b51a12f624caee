namespace SolsaVel.Common.Interface.ProjectConverter
{
    /// <summary>
    /// Holds the settings of one slot. Paired properties ending in 1 and 2 describe the same
    /// setting for two separate interfaces.
    /// </summary>
    public sealed class HwSlotInfo
    {
        #region Member

        /// <summary>
        /// BID and SID are 16-bit values, while every other numeric field in this class is an int.
        /// </summary>
        public ushort BID { get; set; }

        public ushort SID { get; set; }

        public int ModuleId { get; set; }

        public int SynchId { get; set; }

        public int StationAddress1 { get; set; }

        public int StationAddress2 { get; set; }

        public string Ip1 { get; set; }

        public string Ip2 { get; set; }

        public string Mask1 { get; set; }

        public string Mask2 { get; set; }

        public string Gateway1 { get; set; }

        public string Gateway2 { get; set; }

        public int Dhcp1 { get; set; }

        public int Dhcp2 { get; set; }

        public int Protocol1 { get; set; }

        public int Protocol2 { get; set; }

        public int RetryTimes1 { get; set; }

        public int RetryTimes2 { get; set; }

        public int DelayTimeToReplay1 { get; set; }

        public int DelayTimeToReplay2 { get; set; }

        public int Timeout1 { get; set; }

        public int Timeout2 { get; set; }

        public int CardType1 { get; set; }

        public int CardType2 { get; set; }

        public int BaudRate1 { get; set; }

        public int BaudRate2 { get; set; }

        public int Format1 { get; set; }

        public int Format2 { get; set; }

        public int ExtInputAddress1 { get; set; }

        public int ExtInputAddress2 { get; set; }

        public int ExtOutputAddress1 { get; set; }

        public int ExtOutputAddress2 { get; set; }

        public int AsFCopmStation { get; set; }

        public int AsFCopmRate { get; set; }

        public int FwVersion { get; set; }

        public int CurrentFwVersion { get; set; }

        /// <summary>
        /// The property names are used as they stand, because callers may bind to them by name.
        /// </summary>
        public int LastestFwVersion { get; set; }

        public int InputAddr { get; set; }

        public int InputCount { get; set; }

        public int OutputAddr { get; set; }

        public int OutputCount { get; set; }

        public int DhcpSW { get; set; }

        public int TcpKeepAliveTime { get; set; }

        public int DnsAutoSw { get; set; }

        public string DnsPrimaryServer { get; set; }

        public string DnsSecondryServer { get; set; }

        public int CanopenBaudRate { get; set; }

        public int MotionBaudRate { get; set; }

        public int CanopenStation { get; set; }

        public bool IsSupportFunctionCard { get; set; }

        #endregion
    }
}
