/*
 * Holds the directory and file name of a device's file and hands saving to the device. ChangePath
 * splits a full path into those two parts, and Save(string) updates them before it saves. Dispose
 * only drops the device reference, so any Save call after it fails.
 */
using PelreLin.DranoVel.IO;
using Path = System.IO.Path;
using PelreLin.DranoVel.QUAMEVIK.Device;
using PelreLin.DranoVel.Product.Device;
using System;
using System.IO;
using PelreLin.DIAStudio.IO;

namespace PelreLin.DranoVel.Quamevik
{
    class QuamevikFile : IFileInfo, IDisposable
    {
        /// <summary>
        /// Owning device that receives every Save call; it becomes null after Dispose.
        /// </summary>
        private QuamevikDeviceBase device;
        public string Directory { get; set; }

        public string FileName { get; set; }

        public bool IsModified { get; set; }

        public QuamevikFile(QuamevikDeviceBase device)
        {
            this.device = device;
        }

        #region IDisposable Support
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Releases the device reference only; the disposing flag is not read.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                device = null;
                disposedValue = true;
            }
        }

        ~QuamevikFile()
        {
            // 變更此程式碼以在上方的 Dispose (bool disposing) 中撰寫清除程式碼。
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// 變更檔案路徑或名稱
        /// </summary>
        public void ChangePath(string fullPath)
        {
            // Splits a full path; for example "d\x.quamevik" gives directory "d" and file name "x.quamevik".
            Directory = Path.GetDirectoryName(fullPath);
            FileName = Path.GetFileName(fullPath);
        }

        /// <summary>
        /// 儲存檔案
        /// </summary>
        public bool Save()
        {
            // Passes the stored directory and file name, and returns true whenever device.Save
            // does not throw.
            device.Save(Directory, FileName);
            return true;
        }

        public void Save(string fullPath)
        {
            ChangePath(fullPath);
            // Passes the full path unchanged; the split parts are stored so that a later Save()
            // call uses the same location.
            device.Save(fullPath);
        }

    }
}
