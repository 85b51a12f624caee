namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Sync unit pair association
    /// </summary>
    sealed internal class EcConfigDeviceSyncUnitPair
    {
        /// <summary>
        /// The sync unit at master
        /// </summary>
        public uint SyncUnit { get; set; }

        /// <summary>
        /// The slave physical address
        /// </summary>
        public uint SlaveAddress { get; set; }

        /// <summary>
        /// The slave sync unit
        /// </summary>
        public int SlaveSu { get; set; }

        /// <summary>
        /// Formats as address:slave sync unit = master sync unit. Example: SlaveAddress 1001,
        /// SlaveSu 0, SyncUnit 2 give "1001:0 = 2".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}:{1} = {2}", SlaveAddress, SlaveSu, SyncUnit);
        }
    }
}
