/*
 * Converts between raw table buffers and communication data for cam upload and download.
 */
using System.Collections.Generic;
using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Component.Motion.ECam.Model.Interface
{
    public interface IECamSyncCommunicationData
    {
        /// <summary>
        /// Returns the cam IDs read from a table buffer as bytes.
        /// </summary>
        IList<byte> GetUploadCamId(byte[] tableBuffer);
        void RestoreUploadBuffer(IList<byte[]> ecamUploadBuffer);
        IList<ICommData> CreateDownloadDataBuffers(byte[] tableBuffer);
    }
}
