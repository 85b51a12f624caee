namespace PelreLin.DranoVel.Communication.CommProcessUtility.Structure
{
    /// <summary>
    /// Download M0 To RAM 時的錯誤訊息相關資料
    /// </summary>
    public class DownloadErrorMessage
    {
        /// <summary>
        /// 取得/設定 Download M0 To RAM 時最後的錯誤訊息
        /// </summary>
        public string DownloadLastErrorMsg { get; set; }

        /// <summary>
        /// 取得/設定 Download M0 To RAM Error Code 的值
        /// </summary>
        public ushort DownloadErrorCode { get; set; }

        /// <summary>
        /// 取得/設定 Download M0 To RAM 出現錯誤時所在的步驟
        /// 0: 連線步驟
        /// 1: 在 Download 之前的寫入作業，例如寫入斷電測試值，寫入數值區的值等。
        /// 2: Download 時。
        /// 3: CRC 測試時。
        /// 4: 設定 Download Buffer Begin Pointer 和 End pointer 時。
        /// 5: Checking Old parameter existence（查看舊參數是否存在）。
        /// 6: 清除舊參數並設定設備位址的步驟。
        /// </summary>
        public ushort DownloadErrorStep { get; set; }
    }
}
