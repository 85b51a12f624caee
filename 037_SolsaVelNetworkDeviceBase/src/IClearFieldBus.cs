namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 定義清除功能
    /// </summary>
    public interface IClearFieldBus
    {
        /// <summary>
        /// 清除 EtherNetIp 設定，不影響 Master/Slave 的運作模式。
        /// </summary>
        void ClearEtherNetIp();
    }
}
