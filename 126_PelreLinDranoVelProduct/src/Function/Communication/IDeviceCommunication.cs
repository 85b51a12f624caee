/*
 * Contract for talking to one device. It covers connecting and disconnecting with Connected,
 * Disconnecting and Disconnected events, verification and auto-detection reporting
 * VerifyDeviceResultType, and reads of identity, station number, status, download/upload result,
 * LED states, port and extension modules. Raw access goes through coil and register reads and
 * writes addressed by int. These methods return a bool and pass data back through out parameters,
 * with a byte exception code for coil and register access. The interface also extends IDisposable
 * and INotifyPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using PelreLin.DranoVel.Product.Function.Communication.Data;
using PelreLin.DranoVel.Communication.Protocol.Lib.Qip;



namespace PelreLin.DranoVel.Product.Function.Communication
{
    public interface IDeviceCommunication : INotifyPropertyChanged, IDisposable
    {
        bool IsConnected { get; }
        int ReceiveTimeout { get; set; }
        bool CanConnect { get; }
        IDeviceCommunicationSetup Setup { get; }
        int StationNumber { get; }
        bool OnlyCommgrSupported { get; }
        VerifyDeviceResultType LastVerifyResult { get; }
        string CustomDeviceName { get; }
        string DeviceModuleName { get; }
        event EventHandler Connected;
        event EventHandler Disconnecting;
        event EventHandler Disconnected;
        /// <summary>
        /// These Action events hand the VerifyDeviceResultType straight to handlers, and
        /// UnpredictedFailOccurred passes the failing communication object itself.
        /// </summary>
        event Action<VerifyDeviceResultType> AutoDetectFinished;
        event Action<VerifyDeviceResultType> VerifyResultChanged;
        event Action<IDeviceCommunication> UnpredictedFailOccurred;

        bool Connect();
        bool Disconnect();
        void Close();
        VerifyDeviceResultType VerifyConnectedDevice();
        bool ReadDeviceId(out string vendorName, out string productCode, out string firmwareVersion);
        bool ReadDeviceStationNumber(out byte stationNumber);
        /// <summary>
        /// One call yields the run state, error and warning flags, and their codes as long values.
        /// </summary>
        bool ReadDeviceStatus(out DeviceStatus deviceStatus, out bool hasError, out bool hasWarning, out long errorCode, out long warningCode);
        /// <summary>
        /// Returns the status paired with its DownloadUploadErrorCode, for example BUSY with
        /// NO_ERROR or ERROR with a specific code.
        /// </summary>
        bool ReadDownloadUploadResult(out DownloadUploadStatus status, out DownloadUploadErrorCode errorCode);
        bool ReadEtherNetIPLedStatus(out EIPNSLedStatus nsLed, out EIPMSLedStatus msLed);
        bool ReadPortID(out PorInformation PorInformation);
        bool ReadExtensionInformation(out List<ExtensionModule> modules);
        void StartAutoDetect();
        void StopAutoDetect();

        /// <summary>
        /// hexAddress and length select the coils; values comes back as a byte array, and
        /// exceptionCode carries the device's exception code.
        /// </summary>
        bool TryGetCoilStatus(int hexAddress, int length, out byte[] values, out byte exceptionCode);
        bool TrySetCoil(int hexAddress, bool coilOn, out byte exceptionCode);

        /// <summary>
        /// The overloads differ only in int or short and in single value or array, so the
        /// argument's static type picks which one runs.
        /// </summary>
        bool SetValue(int address, int value, out byte exceptionCode);
        bool SetValue(int address, int[] value, out byte exceptionCode);
        bool SetValue(int address, short value, out byte exceptionCode);
        bool SetValue(int address, short[] value, out byte exceptionCode);

        /// <summary>
        /// Reads mirror the writes; only the array forms also take a length.
        /// </summary>
        bool GetValue(int address, out int value, out byte exceptionCode);
        bool GetValue(int address, int length, out int[] value, out byte exceptionCode);
        bool GetValue(int address, out short value, out byte exceptionCode);
        bool GetValue(int address, int length, out short[] value, out byte exceptionCode);
    }
}
