using PelreLin.DIAStudio.IO;
using System;
using System.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Solradex.Device;

namespace PelreLin.DranoVel.Solradex
{
    /// <summary>
    /// Wraps an SolradexDevice for saving. Directory and FileName always hold the path given last, and
    /// the device does the actual writing.
    /// </summary>
    internal class SolradexFile : IFileInfo, IDisposable
    {
        private SolradexDevice device = null;
        private bool disposedValue = false;

        #region IFileInfo Members

        /// <summary>
        /// 檔案目錄
        /// </summary>
        public string Directory { get; set; }

        /// <summary>
        /// 檔案名稱
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 是否已修改
        /// </summary>
        public bool IsModified { get; set; }

        #endregion IFileInfo Members

        public SolradexFile(SolradexDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// After disposal the device reference is null, so Save must not be called on a disposed
        /// SolradexFile.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!disposedValue)
            {
                this.device = null;
                disposedValue = true;
            }
        }

        ~SolradexFile()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 變更檔案路徑
        /// </summary>
        /// <param name="fullPath"></param>
        public void ChangePath(string fullPath)
        {
            Directory = Path.GetDirectoryName(fullPath);
            FileName = Path.GetFileName(fullPath);
        }

        /// <summary>
        /// 存檔
        /// </summary>
        /// <returns></returns>
        public Boolean Save()
        {
            // Saves to the Directory and FileName set last. Returns true whenever device.Save
            // returns without throwing.
            device.Save(Directory, FileName);
            return true;
        }

        /// <summary>
        /// 另存新檔
        /// </summary>
        /// <param name="fullPath"></param>
        public void Save(string fullPath)
        {
            // The path is updated before the device writes, so the new path stays recorded even if
            // the write throws.
            ChangePath(fullPath);
            device.Save(fullPath);
        }
    }
}
