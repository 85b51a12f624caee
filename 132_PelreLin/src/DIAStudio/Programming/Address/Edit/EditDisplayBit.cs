using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DIAStudio.UIFramework;


namespace PelreLin.DIAStudio.Programming.Address.Edit
{
    /// <summary>
    /// 編輯裝置參數時顯示用的位元寬度
    /// </summary>
    public enum EditDisplayBit
    {
        /// <summary>
        /// 16位元
        /// </summary>
        Bit16 = 0,
        /// <summary>
        /// 32位元
        /// </summary>
        Bit32 = 1
    }
}
