/*
 * Declares how electronic cam data moves between the caller and a device, in three groups each
 * offered as blocking calls and as Task-based calls. DownloadECam sends a list of IProgramBuffer
 * items; UploadECamData takes a list of byte cam ids and returns a list of byte arrays;
 * UploadECamTable returns a single byte array. The download and data-upload groups share the same
 * overload ladder: id and password, then an optional DeviceInfomation, then a byte slave id that
 * comes only with DeviceInfomation, with a progress callback addable at each step. The table group
 * takes no id, password or DeviceInfomation, only an optional slave id and callback. Every member
 * ends with an optional CancellationToken.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Thirty-two members without default bodies, so every implementer must provide each download,
    /// data upload and table upload form.
    /// </summary>
    public interface IECamProcessManager
    {
        #region  同步存取

        /// <summary>
        /// Smallest download form; the payload is a list of IProgramBuffer items instead of one
        /// byte array, so several buffers go out in one call.
        /// </summary>
        void DownloadECam(string id
                        , string password
                        , IList<IProgramBuffer> data
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// Adds a synchronous progress callback before the token.
        /// </summary>
        void DownloadECam(string id
                        , string password
                        , IList<IProgramBuffer> data
                        , ReportProgressDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// Adds DeviceInfomation, still without a slave id.
        /// </summary>
        void DownloadECam(string id
                        , string password
                        , IList<IProgramBuffer> data
                        , DeviceInfomation deviceInformation
                        , CancellationToken cancellationToken = default);

        void DownloadECam(string id
                        , string password
                        , IList<IProgramBuffer> data
                        , DeviceInfomation deviceInformation
                        , ReportProgressDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// The byte slave id, 0 to 255, leads the argument list and is offered only with
        /// DeviceInfomation.
        /// </summary>
        void DownloadECam(byte slaveId
                        , string id
                        , string password
                        , IList<IProgramBuffer> data
                        , DeviceInfomation deviceInformation
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// Fullest synchronous download form.
        /// </summary>
        void DownloadECam(byte slaveId
                        , string id
                        , string password
                        , IList<IProgramBuffer> data
                        , DeviceInfomation deviceInformation
                        , ReportProgressDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        #endregion

        #region  異步存取

        /// <summary>
        /// Asynchronous counterpart of the smallest download; the Task has no result, so only its
        /// completion can be awaited.
        /// </summary>
        Task DownloadECamAsync(string id
                             , string password
                             , IList<IProgramBuffer> data
                             , CancellationToken cancellationToken = default);

        /// <summary>
        /// Asynchronous forms take ReportProgressAsyncDelegate instead of the synchronous callback
        /// type.
        /// </summary>
        Task DownloadECamAsync(string id
                             , string password
                             , IList<IProgramBuffer> data
                             , ReportProgressAsyncDelegate reportCallback
                             , CancellationToken cancellationToken = default);

        Task DownloadECamAsync(string id
                             , string password
                             , IList<IProgramBuffer> data
                             , DeviceInfomation deviceInformation
                             , CancellationToken cancellationToken = default);

        Task DownloadECamAsync(string id
                             , string password
                             , IList<IProgramBuffer> data
                             , DeviceInfomation deviceInformation
                             , ReportProgressAsyncDelegate reportCallback
                             , CancellationToken cancellationToken = default);

        /// <summary>
        /// Asynchronous download with slave id and device information, without a callback.
        /// </summary>
        Task DownloadECamAsync(byte slaveId
                                , string id
                                , string password
                                , IList<IProgramBuffer> data
                                , DeviceInfomation deviceInformation
                                , CancellationToken cancellationToken = default);

        /// <summary>
        /// Fullest asynchronous download form.
        /// </summary>
        Task DownloadECamAsync(byte slaveId
                             , string id
                             , string password
                             , IList<IProgramBuffer> data
                             , DeviceInfomation deviceInformation
                             , ReportProgressAsyncDelegate reportCallback
                             , CancellationToken cancellationToken = default);

        #endregion

        #region  同步上傳

        /// <summary>
        /// Requests cam data by id: eCamIds is a list of bytes, so each id ranges from 0 to 255,
        /// and the result is a list of byte arrays rather than one array.
        /// </summary>
        IList<byte[]> UploadECamData(string id
                                   , string password
                                   , IList<byte> eCamIds
                                   , CancellationToken cancellationToken = default);

        /// <summary>
        /// Adds a synchronous progress callback.
        /// </summary>
        IList<byte[]> UploadECamData(string id
                                   , string password
                                   , IList<byte> eCamIds
                                   , ReportProgressDelegate reportCallback
                                   , CancellationToken cancellationToken = default);

        /// <summary>
        /// Adds DeviceInfomation, still without a slave id.
        /// </summary>
        IList<byte[]> UploadECamData(string id
                                   , string password
                                   , IList<byte> eCamIds
                                   , DeviceInfomation deviceInformation
                                   , CancellationToken cancellationToken = default);

        IList<byte[]> UploadECamData(string id
                                   , string password
                                   , IList<byte> eCamIds
                                   , DeviceInfomation deviceInformation
                                   , ReportProgressDelegate reportCallback
                                   , CancellationToken cancellationToken = default);

        /// <summary>
        /// The byte slave id comes before the credentials and needs DeviceInfomation.
        /// </summary>
        IList<byte[]> UploadECamData(byte slaveId
                                   , string id
                                   , string password
                                   , IList<byte> eCamIds
                                   , DeviceInfomation deviceInformation
                                   , CancellationToken cancellationToken = default);

        IList<byte[]> UploadECamData(byte slaveId
                                   , string id
                                   , string password
                                   , IList<byte> eCamIds
                                   , DeviceInfomation deviceInformation
                                   , ReportProgressDelegate reportCallback
                                   , CancellationToken cancellationToken = default);

        #endregion
        #region 異步上傳

        /// <summary>
        /// Asynchronous data upload; the Task result is the same list of byte arrays the blocking
        /// form returns.
        /// </summary>
        Task<IList<byte[]>> UploadECamDataAsync(string id
                                              , string password
                                              , IList<byte> eCamIds
                                              , CancellationToken cancellationToken = default);

        /// <summary>
        /// Adds an asynchronous progress callback.
        /// </summary>
        Task<IList<byte[]>> UploadECamDataAsync(string id
                                              , string password
                                              , IList<byte> eCamIds
                                              , ReportProgressAsyncDelegate reportCallback
                                              , CancellationToken cancellationToken = default);

        Task<IList<byte[]>> UploadECamDataAsync(string id
                                              , string password
                                              , IList<byte> eCamIds
                                              , DeviceInfomation deviceInformation
                                              , CancellationToken cancellationToken = default);

        Task<IList<byte[]>> UploadECamDataAsync(string id
                                              , string password
                                              , IList<byte> eCamIds
                                              , DeviceInfomation deviceInformation
                                              , ReportProgressAsyncDelegate reportCallback
                                              , CancellationToken cancellationToken = default);

        /// <summary>
        /// Asynchronous data upload with slave id and device information.
        /// </summary>
        Task<IList<byte[]>> UploadECamDataAsync(byte slaveId
                                              , string id
                                              , string password
                                              , IList<byte> eCamIds
                                              , DeviceInfomation deviceInformation
                                              , CancellationToken cancellationToken = default);

        Task<IList<byte[]>> UploadECamDataAsync(byte slaveId
                                              , string id
                                              , string password
                                              , IList<byte> eCamIds
                                              , DeviceInfomation deviceInformation
                                              , ReportProgressAsyncDelegate reportCallback
                                              , CancellationToken cancellationToken = default);

        #endregion

        #region Table

        /// <summary>
        /// Table upload takes no id, password or DeviceInfomation, unlike every other member here,
        /// and returns one byte array.
        /// </summary>
        byte[] UploadECamTable(CancellationToken cancellationToken = default);

        byte[] UploadECamTable(ReportProgressDelegate reportCallback
                             , CancellationToken cancellationToken = default);

        /// <summary>
        /// Adds only a byte slave id; no DeviceInfomation is required, unlike the slave-id forms
        /// above.
        /// </summary>
        byte[] UploadECamTable(byte slaveId
                              , CancellationToken cancellationToken = default);

        /// <summary>
        /// Slave id together with a synchronous progress callback.
        /// </summary>
        byte[] UploadECamTable(byte slaveId
                             , ReportProgressDelegate reportCallback
                             , CancellationToken cancellationToken = default);

        /// <summary>
        /// Asynchronous table upload; the Task result is the single byte array.
        /// </summary>
        Task<byte[]> UploadECamTableAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Adds an asynchronous progress callback.
        /// </summary>
        Task<byte[]> UploadECamTableAsync(ReportProgressAsyncDelegate reportCallback
                                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// Asynchronous table upload for a given slave id.
        /// </summary>
        Task<byte[]> UploadECamTableAsync(byte slaveId
                                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// Fullest asynchronous table upload form.
        /// </summary>
        Task<byte[]> UploadECamTableAsync(byte slaveId
                                        , ReportProgressAsyncDelegate reportCallback
                                        , CancellationToken cancellationToken = default);
        #endregion
    }
}
