/*
 * Declares the device communication contract on top of IDeviceCommunication. It covers the device
 * IP, operation status changes, and file download and upload with optional progress callbacks that
 * receive this object and an int. It also covers access-code handling, a simulator-driver check
 * and scope settings. Implementers also raise property change notifications and are disposable.
 * DownloadFile and ReleaseAccessCode take an access code byte array of the kind GetAccessCode
 * fills through its ref parameter.
 */
using System.ComponentModel;

using PelreLin.DranoVel.Quamevik.Communication.Protocol;
using PelreLin.DranoVel.Product.Function.Communication;
using static PelreLin.DIAStudio.Quamevik.Communication.Protocol.QuamevikProtocolLib;
using System;

using Corner;
using PelreLin.DIAStudio.Quamevik.Communication.Protocol;

namespace PelreLin.DranoVel.Quamevik.Function.Communication
{
    public interface IQuamevikCommunication : IDeviceCommunication, INotifyPropertyChanged, IDisposable
    {
        string IP { get; }

        #region Connect
        
        /// <summary>
        /// Success comes back as a bool and the reason through the out value; the exception enum
        /// defines only NONE = 0.
        /// </summary>
        bool SetOperationStatus(OperationStatusType operationStatus, out QuamevikCommunicationExceptionType exception);

        #endregion

        #region Download
        /// <summary>
        /// Download file to Device
        /// </summary>
        /// <param name="accessCode"></param>
        /// <param name="fileRawData"></param>
        /// <param name="errorCodeDefinition"></param>
        /// <param name="OnDownloadingProgress"></param>
        /// <returns></returns>
        bool DownloadFile(byte[] accessCode, byte[] fileRawData, out string errorCodeDefinition, Action<IQuamevikCommunication, int> OnDownloadingProgress = null);
        #endregion Download

        #region Upload
        /// <summary>
        /// Upload file from Device
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        bool UploadFile(out byte[] data, Action<IQuamevikCommunication, int> OnUploadingProgress = null);
        #endregion Upload

        #region Others
        bool CheckIsConnectedQuamevikSimulatorDriver();
        /// <summary>
        /// The ref parameter lets the implementation fill or replace the caller's array; the bool
        /// reports whether an access code was obtained.
        /// </summary>
        bool GetAccessCode(ref byte[] accessCode);
        bool ReleaseAccessCode(byte[] accessCode);
        /// <summary>
        /// Failure is reported both by the bool result and by the out ScopeCommunicationError.
        /// </summary>
        bool DownloadScopeSetting(ScopeConfiguration configuation, out ScopeCommunicationError errorCode);

        #endregion Others
    }
}
