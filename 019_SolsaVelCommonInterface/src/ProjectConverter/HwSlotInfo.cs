/*
 * Property bag for one slot's settings: identifiers, paired communication settings, firmware
 * numbers and I/O address ranges. It has no logic. Strings start as null, numbers at zero and
 * IsSupportFunctionCard at false until a caller sets them.
 */
namespace SolsaVel.Common.Interface.ProjectConverter
{
    public sealed class HwSlotInfo
    {
        #region Member

        /// <summary>
        /// BID and SID are 16-bit values; the port settings are kept as the text of the file.
        /// </summary>
        public ushort BID { get; set; }

        public ushort SID { get; set; }

        public int ModuleId { get; set; }

        public int SynchId { get; set; }

        /// <summary>
        /// Settings ending in 1 and 2 come in pairs of the same type; nothing here ties a pair
        /// together or checks that both halves are set.
        /// </summary>
        public string StationAddress1 { get; set; }

        public string StationAddress2 { get; set; }

        public string Ip1 { get; set; }

        public string Ip2 { get; set; }

        public string Mask1 { get; set; }

        public string Mask2 { get; set; }

        public string Gateway1 { get; set; }

        public string Gateway2 { get; set; }

        public string Dhcp1 { get; set; }

        public string Dhcp2 { get; set; }

        public string Protocol1 { get; set; }

        public string Protocol2 { get; set; }

        public string RetryTimes1 { get; set; }

        public string RetryTimes2 { get; set; }

        public string DelayTimeToReplay1 { get; set; }

        public string DelayTimeToReplay2 { get; set; }

        public string Timeout1 { get; set; }

        public string Timeout2 { get; set; }

        /// <summary>
        /// Card type, baud rate, format and the extended addresses are integer pairs, unlike the
        /// string pairs above.
        /// </summary>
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

        public string AsFCopmStation { get; set; }

        public string AsFCopmRate { get; set; }

        /// <summary>
        /// Three independent firmware numbers; no code here compares them.
        /// </summary>
        public int FwVersion { get; set; }

        public int CurrentFwVersion { get; set; }

        public int LatestFwVersion { get; set; }

        /// <summary>
        /// The input and output ranges are each a start address plus a count, both signed ints.
        /// </summary>
        public int InputAddr { get; set; }

        public int InputCount { get; set; }

        public int OutputAddr { get; set; }

        public int OutputCount { get; set; }

        public int DhcpSW { get; set; }

        public int TcpKeepAliveTime { get; set; }

        public int DnsAutoSw { get; set; }

        public string DnsPrimaryServer { get; set; }

        public string DnsSecondryServer { get; set; }

        public string CanopenBaudRate { get; set; }

        public string MotionBaudRate { get; set; }

        public string CanopenStation { get; set; }

        public bool IsSupportFunctionCard { get; set; }

        public string DeviceLabelModule { get; set; }

        public string MODE { get; set; }

        #endregion
    }
}
