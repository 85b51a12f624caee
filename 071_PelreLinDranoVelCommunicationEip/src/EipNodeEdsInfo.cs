namespace PelreLin.DranoVel.Communication.Eip
{
    /// <summary>
    /// Plain data holder with no validation: every string may be null or empty, and the counts
    /// default to zero until a caller sets them.
    /// </summary>
    public class EipNodeEdsInfo
    {
        #region 屬性

        /// <summary>
        /// 供應商編碼
        /// </summary>
        public string VendCode { get; set; }

        /// <summary>
        /// Kept as text rather than a number, so any parsing is up to the caller.
        /// </summary>
        public string ProdType { get; set; }
        /// <summary>
        /// 機種名稱
        /// </summary>
        public string ProdName { get; set; }

        /// <summary>
        /// Major and minor revision are separate strings, so comparing versions needs both parts.
        /// </summary>
        public string MajRev { get; set; }

        public string MinRev { get; set; }
        /// <summary>
        /// ip
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// 檢查TCP IP Interface Class的最大 Instance數量
        /// </summary>
        public int TcpIpInterfaceClassMaxInst { get; set; }

        /// <summary>
        /// ethernetLinkClassMaxInst
        /// </summary>
        public int EthernetLinkClassMaxInst { get; set; }

        /// <summary>
        /// PortListCount
        /// </summary>
        public int PortListCount { get; set; }

        #endregion
    }
}
