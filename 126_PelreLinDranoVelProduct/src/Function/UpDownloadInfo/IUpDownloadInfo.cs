using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Product.Function.UpDownloadInfo
{
    /// <summary>
    /// State the device is put in once a download finishes.
    /// </summary>
    public enum DeviceStatusAfterDownload
    {
        /// <summary> An enum constant representing the stop option. </summary>
        Stop = 0,

        /// <summary> An enum constant representing the run option. </summary>
        Run = 1,
        // keep the state the device had before the download (123)
        Same
    }

    /// <summary> Interface for up download information. </summary>
    public interface IUpDownloadInfo
    {
        #region Properties

        /// <summary> Gets or sets the device status after download. </summary>
        DeviceStatusAfterDownload DeviceStatusAfterDownload { get; set; }

        /// <summary> Gets or sets a value indicating whether the device status after download remember is checked. </summary>
        bool DeviceStatusAfterDownloadRememberIsChecked { get; set; }

        /// <summary> Gets or sets the download device password. </summary>
        string DownloadDevicePassword { get; set; }

        /// <summary> Gets or sets the Upload device password. </summary>
        string UploadDevicePassword { get; set; }

        /// <summary> Gets or sets a value indicating whether the download device password remember is checked. </summary>
        bool DownloadDevicePasswordRememberIsChecked { get; set; }

        /// <summary> Gets or sets a value indicating whether the Upload device password remember is checked. </summary>
        bool UploadDevicePasswordRememberIsChecked { get; set; }

        /// <summary> Gets or sets the upload plc identifier password. </summary>
        string UploadPlcIdPassword { get; set; }

        /// <summary> Gets or sets a value indicating whether the up plc identifier password remember is checked. </summary>
        bool UploadPlcIdPasswordRememberIsChecked { get; set; }
        #endregion
    }

    /// <summary> An up download information. </summary>
    public class UpDownloadInfoBase : IUpDownloadInfo
    {
        #region Properties

        /// <summary> Gets or sets the device status after download. </summary>
        public DeviceStatusAfterDownload DeviceStatusAfterDownload { get; set; }

        /// <summary> Gets or sets a value indicating whether the device status after download remember is checked. </summary>
        public bool DeviceStatusAfterDownloadRememberIsChecked { get; set; }

        /// <summary> Gets or sets the download device password. </summary>
        public string DownloadDevicePassword { get; set; }

        /// <summary> Gets or sets the Upload device password. </summary>
        public string UploadDevicePassword { get; set; }

        /// <summary> Gets or sets a value indicating whether the download device password remember is checked. </summary>
        public bool DownloadDevicePasswordRememberIsChecked { get; set; }

        /// <summary> Gets or sets a value indicating whether the Upload device password remember is checked. </summary>
        public bool UploadDevicePasswordRememberIsChecked { get; set; }

        /// <summary> Gets or sets the upload plc identifier password. </summary>
        /// <value> The upload plc identifier.</value>
        public string UploadPlcIdPassword{ get; set; }

        /// <summary> Gets or sets a value indicating whether the up plc identifier password remember is checked. </summary>
        /// <value> The up plc identifier password is remember checked.</value>
        public bool UploadPlcIdPasswordRememberIsChecked { get; set; }
        #endregion
    }
}
