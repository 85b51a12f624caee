/*
 * Keeps the directory and file name of a device's file and passes save requests to the device
 * given at construction. Save(fullPath) records the new location before saving, while Save()
 * reuses the stored location.
 */
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using System;
using System.IO;

namespace PelreLin.DranoVel.Tc
{
    internal class TcFile : IFileInfo, IDisposable
    {
        #region Private Members

        private Device.TcDeviceBase device = null;

        private bool disposedValue = false;
        #endregion Private Members

        #region Public Members
        public string Directory { get; set; }

        public string FileName { get; set; }

        public bool IsModified { get; set; }

        #endregion Public Members
        public TcFile(Device.TcDeviceBase device)
        {
            this.device = device;
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Disposal only drops the device reference, so Save must not be called afterwards.
                device = null;

                disposedValue = true;
            }
        }
        ~TcFile()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void ChangePath(string fullPath)
        {
            this.Directory = Path.GetDirectoryName(fullPath);
            this.FileName = Path.GetFileName(fullPath);
        }
        public bool Save()
        {
            // Directory and FileName go to the device as separate parts, so they must already be
            // set through ChangePath or the setters. The method returns true once the device call
            // returns.
            this.device.Save(Directory, FileName);
            return true;
        }
        public void Save(string fullPath)
        {
            // Runs first so that Directory and FileName describe the path the device is given
            // next.
            ChangePath(fullPath);
            this.device.Save(fullPath);
        }

    }
}
