/*
 * Declares how an axis data block moves to and from a device: DownloadAxis sends a byte array and
 * UploadAxis returns one, each in a blocking and a Task-based form. The overloads form a ladder
 * where each step adds one argument: id and password come first, then an optional
 * DeviceInfomation, then a byte slave id that appears only together with DeviceInfomation, and a
 * progress callback may be added at any step. Every member ends with an optional
 * CancellationToken, so callers can leave it out. Synchronous members take ReportProgressDelegate
 * and asynchronous ones ReportProgressAsyncDelegate.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Implementers must supply all twenty-four members because none has a default body, so adding
    /// an overload here forces a change in every implementing class.
    /// </summary>
    public interface IAxisProcessManager
    {
        #region 同步存取

        /// <summary>
        /// Smallest download form, with only the credentials and the payload; no target description
        /// or slave id is passed.
        /// </summary>
        void DownloadAxis(string id
                        , string password
                        , byte[] data
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// Same as the form above, with a synchronous progress callback placed before the token.
        /// </summary>
        void DownloadAxis(string id
                        , string password
                        , byte[] data
                        , ReportProgressDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// Adds a DeviceInfomation argument but still no slave id.
        /// </summary>
        void DownloadAxis(string id
                        , string password
                        , byte[] data
                        , DeviceInfomation deviceInformation
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// DeviceInfomation together with a progress callback.
        /// </summary>
        void DownloadAxis(string id
                        , string password
                        , byte[] data
                        , DeviceInfomation deviceInformation
                        , ReportProgressDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// The slave id comes first, ahead of id and password, and is a byte, so it ranges from 0
        /// to 255; it is offered only alongside DeviceInfomation.
        /// </summary>
        void DownloadAxis(byte slaveId
                        , string id
                        , string password
                        , byte[] data
                        , DeviceInfomation deviceInformation
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// Fullest synchronous download: slave id, credentials, data, device information and
        /// callback.
        /// </summary>
        void DownloadAxis(byte slaveId
                        , string id
                        , string password
                        , byte[] data
                        , DeviceInfomation deviceInformation
                        , ReportProgressDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        #endregion 同步存取

        #region 異步存取

        /// <summary>
        /// Asynchronous counterpart of the smallest download; the Task carries no result, so
        /// completing it is all a caller can await.
        /// </summary>
        Task DownloadAxisAsync(string id
                        , string password
                        , byte[] data
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes ReportProgressAsyncDelegate, so a synchronous ReportProgressDelegate cannot be
        /// passed to the asynchronous forms.
        /// </summary>
        Task DownloadAxisAsync(string id
                        , string password
                        , byte[] data
                        , ReportProgressAsyncDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        Task DownloadAxisAsync(string id
                        , string password
                        , byte[] data
                        , DeviceInfomation deviceInformation
                        , CancellationToken cancellationToken = default);

        Task DownloadAxisAsync(string id
                        , string password
                        , byte[] data
                        , DeviceInfomation deviceInformation
                        , ReportProgressAsyncDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// Asynchronous form with the slave id, without a callback.
        /// </summary>
        Task DownloadAxisAsync(byte slaveId
                        , string id
                        , string password
                        , byte[] data
                        , DeviceInfomation deviceInformation
                        , CancellationToken cancellationToken = default);

        Task DownloadAxisAsync(byte slaveId
                        , string id
                        , string password
                        , byte[] data
                        , DeviceInfomation deviceInformation
                        , ReportProgressAsyncDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        #endregion 異步存取

        #region 同步上傳

        /// <summary>
        /// Upload mirrors download without the data argument: the bytes come back as the return
        /// value instead.
        /// </summary>
        byte[] UploadAxis(string id
                        , string password
                        , CancellationToken cancellationToken = default);

        byte[] UploadAxis(string id
                        , string password
                        , ReportProgressDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// Adds DeviceInfomation, still without a slave id.
        /// </summary>
        byte[] UploadAxis(string id
                        , string password
                        , DeviceInfomation deviceInformation
                        , CancellationToken cancellationToken = default);

        byte[] UploadAxis(string id
                        , string password
                        , DeviceInfomation deviceInformation
                        , ReportProgressDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        /// <summary>
        /// The byte slave id again precedes id and password and needs DeviceInfomation.
        /// </summary>
        byte[] UploadAxis(byte slaveId
                        , string id
                        , string password
                        , DeviceInfomation deviceInformation
                        , CancellationToken cancellationToken = default);

        byte[] UploadAxis(byte slaveId
                        , string id
                        , string password
                        , DeviceInfomation deviceInformation
                        , ReportProgressDelegate reportCallback
                        , CancellationToken cancellationToken = default);

        #endregion 同步上傳

        #region 異步上傳

        /// <summary>
        /// The Task result carries the uploaded byte array, the same shape that UploadAxis returns.
        /// </summary>
        Task<byte[]> UploadAxisAsync(string id
                                   , string password
                                   , CancellationToken cancellationToken = default);

        Task<byte[]> UploadAxisAsync(string id
                                   , string password
                                   , ReportProgressAsyncDelegate reportCallback
                                   , CancellationToken cancellationToken = default);

        Task<byte[]> UploadAxisAsync(string id
                                   , string password
                                   , DeviceInfomation deviceInformation
                                   , CancellationToken cancellationToken = default);

        Task<byte[]> UploadAxisAsync(string id
                                   , string password
                                   , DeviceInfomation deviceInformation
                                   , ReportProgressAsyncDelegate reportCallback
                                   , CancellationToken cancellationToken = default);

        Task<byte[]> UploadAxisAsync(byte slaveId
                                   , string id
                                   , string password
                                   , DeviceInfomation deviceInformation
                                   , CancellationToken cancellationToken = default);

        /// <summary>
        /// Fullest asynchronous upload, with slave id, device information and async callback.
        /// </summary>
        Task<byte[]> UploadAxisAsync(byte slaveId
                                   , string id
                                   , string password
                                   , DeviceInfomation deviceInformation
                                   , ReportProgressAsyncDelegate reportCallback
                                   , CancellationToken cancellationToken = default);

        #endregion 異步上傳
    }
}
