namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IDeviceType
    {
        /// <summary>
        /// e.g 217 GeNi_X
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Compared according to CheckProductCode.
        /// </summary>
        uint? ProductCode { get; }

        /// <summary>
        /// Compared according to CheckRevisionNo, where the low and high words may be checked
        /// separately.
        /// </summary>
        uint? RevisionNo { get; }

        /// <summary>
        /// Compared according to CheckSerialNo.
        /// </summary>
        uint? SerialNo { get; }

        CheckProductCode CheckProductCode { get; }

        CheckRevisionNo CheckRevisionNo { get; }

        CheckSerialNo CheckSerialNo { get; }

        /// <summary>
        /// TwinCAT_SoftMotion_to_EtherCAT_Master_Interface_EN.pdf
        ///   Because the Slave's SyncManager channels can be configured in several ways, it is not useful to write information for the Vxx.xml file; instead, the CoE- DB has been provided to EtherCAT Slave Information XMLs. To configure the correct settings for the Beckhoff Distributed Clocks PLL, the CoE Directory has to be available.
        /// </summary>
        string TcSmClass { get; }

        bool? TcCfgModeSafeOp { get; }

        /// <summary>
        ///   正規應該採 : (比較正式用) Ecat Project Tool，只是內容值可以混用。
        /// </summary>
        bool? UseLrdLwr { get; }

        int ModulePdoGroup { get; }

        bool? DownloadModuleList { get; }
    }
}
