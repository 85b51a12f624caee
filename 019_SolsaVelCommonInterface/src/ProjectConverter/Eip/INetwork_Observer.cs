namespace SolsaVel.Common.Interface.ProjectConverter.Eip
{
    /// <summary>
    /// Observer callback; every network-related change arrives as one NwEventArgs.
    /// </summary>
    public interface INetwork_Observer
    {
        /// <summary>
        /// 將關聯數據轉換, 同步至 Network 模組.
        /// </summary>
        /// <param name="e"></param>
        void NetworkDataChanged(NwEventArgs e);
    }
}
