namespace PelreLin.DranoVel.Product.Function.UpDownloadInfo
{
    /// <summary>
    /// 記錄 DL / UL 後的行為
    /// </summary>
    public interface IUpDownloadInfo
    {
        /// <summary>
        /// DL 後記錄按鈕是否被勾選
        /// </summary>
        bool DeviceStatusAfterDownloadRememberIsChecked { get; set; }

        /// <summary>
        /// 選取 DL 後的設備狀態
        /// </summary>
        DeviceStatusAfterDownload DeviceStatusAfterDownload { get; set; }

        /// <summary>
        /// 記錄 DL 設備密碼
        /// </summary>
        string DownloadDevicePassword { get; set; }

        /// <summary>
        /// 記錄 UL 設備密碼
        /// </summary>
        string UploadDevicePassword { get; set; }

        /// <summary>
        /// 記錄 DL 後 密碼記錄按鈕是否被勾選
        /// </summary>
        bool DownloadDevicePasswordRememberIsChecked { get; set; }

        /// <summary>
        /// 記錄 UL 後 密碼記錄按鈕是否被勾選
        /// </summary>
        bool UploadDevicePasswordRememberIsChecked { get; set; }

        /// <summary>
        /// 記錄 UL PLC ID 密碼
        /// </summary>
        string UploadPlcIdPassword { get; set; }

        /// <summary>
        /// 記錄 UL 後 密碼記錄按鈕是否被勾選
        /// </summary>
        bool UploadPlcIdPasswordRememberIsChecked { get; set; }
    }
}
