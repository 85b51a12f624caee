namespace PelreLin.DranoVel.Vfd
{
    using PelreLin.DIAStudio.IO;
    using PelreLin.DranoVel.Vfd.Device;

    /// <summary>
    /// VFD檔案物件.
    /// </summary>
    internal class VfdFile : IFileInfo
    {
        #region 私有成員宣告

        /// <summary>
        /// AS變頻器裝置.
        /// </summary>
        private VfdDevice device;

        /// <summary>
        /// To detect redundant calls.
        /// </summary>
        private bool disposedValue;

        #endregion 私有成員宣告

        #region 屬性

        /// <summary>
        /// Gets or sets 路徑.
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// Gets or sets 檔案名稱.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 檔案是否已被修改.
        /// </summary>
        public bool IsModified { get; set; }

        #endregion 屬性

        #region 建構式
        /// <summary>
        /// Initializes a new instance of the <see cref="VfdFile" /> class.
        /// </summary>
        /// <param name="device">AS變頻器裝置.</param>
        public VfdFile(VfdDevice device)
        {
            // Both Save overloads depend on device, and Dispose clears it, so saving after Dispose
            // throws NullReferenceException.
            this.device = device;
        }

        #endregion 建構式

        #region 維構式

        /// <summary>
        /// Finalizes an instance of the <see cref="VfdFile" /> class.
        /// </summary>
        ~VfdFile()
        {
            this.Dispose(false);
        }
        #endregion 維構式

        #region Override方法

        /// <summary>
        /// 釋放資料存取檔案物件.
        /// </summary>
        /// <param name="disposing">是否釋放資源.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The finalizer and Dispose follow the same path; the flag makes later calls no-ops.
            if (!this.disposedValue)
            {
                this.device = null;
                this.disposedValue = true;
            }
        }
        #endregion Override方法

        #region 公開方法

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
        }

        /// <summary>
        /// 變更檔案路徑.
        /// </summary>
        /// <param name="fullPath">新的檔案完整路徑.</param>
        public void ChangePath(string fullPath)
        {
            // For "D:\proj\a.vfd" this gives Directory "D:\proj" and FileName "a.vfd". A bare file
            // name leaves Directory empty, and a root path leaves it null.
            this.Directory = System.IO.Path.GetDirectoryName(fullPath);
            this.FileName = System.IO.Path.GetFileName(fullPath);
        }

        /// <summary>
        /// 儲存檔案.
        /// </summary>
        /// <returns>'true'代表執行結果為成功; 其他則為失敗.</returns>
        public bool Save()
        {
            this.device.Save(this.Directory, this.FileName);

            // Reports true whenever device.Save returns without throwing.
            return true;
        }

        /// <summary>
        /// 儲存檔案發起者.
        /// </summary>
        /// <param name="fullPath">指定儲存的檔案路徑.</param>
        public void Save(string fullPath)
        {
            // The path is updated before saving, so Directory and FileName hold the new path even
            // if device.Save throws.
            this.ChangePath(fullPath);
            this.device.Save(fullPath);
        }
        #endregion 公開方法
    }
}
