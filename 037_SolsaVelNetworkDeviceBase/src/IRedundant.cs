namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 交錯備援功能。
    /// </summary>
    public interface IRedundant
    {
        /// <summary>
        /// Whether the device runs in redundant mode.
        /// </summary>
        bool IsRedundant { get; set; }

        /// <summary>
        /// 設定是主站時自動啟用交錯備援。
        /// </summary>
        bool IsConnectedMaster { get; set; }

        /// <summary>
        /// 設定是光纖線時，自動啟用交錯備援。
        /// </summary>
        bool IsConnectedFiberOpticCable { get; set; }
    }
}
