using PelreLin.DIAStudio.IO;
namespace PelreLin.DranoVel.Plc.Product
{
    using System.IO;
    using Path = System.IO.Path;
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.PLC.Devices;

    /// <summary>
    /// Plc 文件類別.
    /// </summary>
    public class PlcFile : IFileInfo
    {
        /// <summary>
        /// Device.
        /// </summary>
        private PLCDeviceBase device;

        /// <summary>
        /// 初始化 <see cref="PlcFile"/> 類別的新執行個體.
        /// </summary>
        /// <param name="device">PLCDeviceBase.</param>
        public PlcFile(PLCDeviceBase device)
        {
            this.device = device;
        }

        /// <summary>
        /// Gets 取得檔案目錄.
        /// </summary>
        public string Directory { get; private set; }

        /// <summary>
        /// Gets 取得檔案名稱.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets or sets 是否修改.
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// 變更檔案路徑.
        /// </summary>
        /// <param name="fullPath">檔案路徑.</param>
        public void ChangePath(string fullPath)
        {
            // Directory and FileName stay null until a path is set, so Save() before ChangePath
            // hands the device null values.
            Directory = Path.GetDirectoryName(fullPath);
            FileName = Path.GetFileName(fullPath);
        }

        /// <summary>
        /// 儲存裝置.
        /// </summary>
        /// <returns>成功或失敗.</returns>
        public bool Save()
        {
            // The result is always true, whatever the device does; any failure can only surface as
            // an exception from the device.
            device.Save(Directory, FileName);
            return true;
        }

        /// <summary>
        /// 儲存檔案.
        /// </summary>
        /// <param name="fullPath">檔案路徑.</param>
        public void Save(string fullPath)
        {
            // The path is recorded first, so a later parameterless Save writes to the same place
            // even if this device save throws.
            ChangePath(fullPath);
            device.Save(fullPath);
        }
    }
}
