namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// UI層使用於一般設備屬性頁內判斷如間接傳輸，EDS(Editor)，IOLink的頁面。
    /// </summary>
    public interface ISupportInfo
    {
        /// <summary>
        /// Tell the property pages whether to show data exchange, EDS and IO-Link pages.
        /// </summary>
        bool IsSupportDataExchange { get; }

        bool IsSupportEds { get; }

        bool IsSupportIOLink { get; }

        /// <summary>
        /// 可以於「屬性視窗> 功能頁籤」中設定「診斷」功能。
        /// </summary>
        bool IsSupportDiagnosis { get; }

        /// <summary>
        /// 有相關 UserControl 設定內容。
        /// </summary>
        bool IsSupportEditArea { get; }
    }
}
