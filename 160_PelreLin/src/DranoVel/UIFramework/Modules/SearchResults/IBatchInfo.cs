namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    /// <summary>
    /// 提供實作批次內部更換暫存Info
    /// </summary>
    public interface IBatchInfo
    {
        /// <summary>
        /// 搜尋值
        /// </summary>
        string FindRegister { get; set; }
        /// <summary>
        /// 取代值
        /// </summary>
        string ReplaceRegister { get; set; }
        /// <summary>
        /// 編號
        /// </summary>
        int DevicePoint { get; set; }
        /// <summary>
        /// 深層複製
        /// </summary>
        /// <returns>複製的實體。</returns>
        IBatchInfo DeepCopy();
    }
}
