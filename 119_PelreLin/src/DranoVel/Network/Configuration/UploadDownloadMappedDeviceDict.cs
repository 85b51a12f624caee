/*
 * Holds one device's state for a data exchange table upload or download: the device, a keyed map
 * of upload models, flags for which tables exist, and the finish results that the download code
 * writes and callers read afterwards. Dispose releases these references once.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Network.Configuration
{
    internal class UploadDownloadMappedDeviceDict: IDisposable
    {
        private bool disposedValue;
        internal IDevice ProjectDevice { get; set; }

        /// <summary>
        /// Starts empty and is cleared and set to null on dispose, so reading it after Dispose
        /// yields null.
        /// </summary>
        internal Dictionary<UploadKeyModel, UploadInfoModel> DataExchangeUploadModelData { get; set; }

        /// <summary>
        /// Null until a download run sets it, which leaves three states: not run yet, no table, or
        /// table present.
        /// </summary>
        internal bool? IsExistCommonTable { get; set; }

        internal bool? IsExistCANOpenTable { get; set; }

        /// <summary>
        /// Key is the success flag and Value the result labels; the default pair, with both null,
        /// means no result has arrived.
        /// </summary>
        internal KeyValuePair<bool?, List<string>> OnFinishResults_Common { get; set; }

        internal KeyValuePair<bool?, List<string>> OnFinishResults_CANOpen { get; set; }

        internal bool IsAllDataExDataFormatCorrect { get; set; }

        internal UploadItem UploadItem { get; set; }

        internal DownloadItem DownloadItem { get; set; }

        internal UploadDownloadMappedDeviceDict()
        {
            this.ProjectDevice = null;
            this.DataExchangeUploadModelData = new Dictionary<UploadKeyModel, UploadInfoModel>();
            // Starts true, so a format check elsewhere has to clear it explicitly.
            this.IsAllDataExDataFormatCorrect = true;
        }

        /// <summary>
        /// The disposedValue guard turns repeat calls into no-ops. The disposing flag is not
        /// consulted; references are dropped either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this.ProjectDevice = null;
                this.DataExchangeUploadModelData?.Clear();
                this.DataExchangeUploadModelData = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
        }
    }
}
