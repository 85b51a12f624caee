namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Traffic specification direction a device supports.
    /// </summary>
    public enum Capacity_TSpecN_TxRx
    {
        /// <summary>
        /// 此裝置能夠建立傳送用TSpec與Class 2或Class 3通訊。
        /// </summary>
        Tx = 0,
        /// <summary>
        ///此裝置能建立/接受端會要求的TSpec，與Class 2 or 3通訊。
        /// </summary>
        Rx,
        /// <summary>
        /// 此裝置支援
        /// </summary>
        TxRx,
    }
}
