/*
 * Drive communication contract: register reads and writes by Modbus address, identity and status
 * queries, parameter-backup upload and download with an error log, DDF-driven communication-card
 * management, and reconnection with new serial or Ethernet setups. Most operations return a bool
 * and hand back a TalmetorModbusExceptionType through an out parameter, so callers check both. It
 * also inherits IDeviceCommunication, INotifyPropertyChanged and IDisposable, so implementations
 * raise property-change notifications and are disposed by their owner.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Communication.Data;
using PelreLin.DranoVel.Vfd.Function.Communication.ParameterBackup;
using PelreLin.DranoVel.Vfd.Product;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Function.Communication
{
  public interface IVfdCommunication
    : IDeviceCommunication, INotifyPropertyChanged, IDisposable
  {
    Spec.IVfdCommunicationSpec Spec { get; }

    bool HasCommunuicationCard { get; }

    bool IsSupportedParameterBackup { get; }

    bool IsEthernetInterface { get; }
    bool IsUsingEthernetPort { get; }

    /// <summary>
    /// 是否允許、使用PLC通訊功能
    /// </summary>
    bool EnablePlcCommunicationFunction { get; set; }

    /// <summary>
    /// 是否不支援Quick Parameter (QIP)
    /// </summary>
    bool IsNotSupportedQip { get; }

    /// <summary>
    /// 流程管理
    /// </summary>
    CommProcessManager ProcessManager { get; }

    VerifyDeviceResultType LastPlcVerifyResult { get; }

    /// <summary>
    /// 只支援PLC連線功能
    /// </summary>
    bool OnlySupportPlcConnection { get; }

    /// <summary>
    /// Takes the concrete DeviceDescription class, not IDeviceDescription; RemoveCommunicationCard
    /// below is its counterpart, and IVfdCommunicationSpec has a matching
    /// AddAndReplaceVfdCommunicationCard that takes an IVfdCommCardSpec instead.
    /// </summary>
    bool AddAndReplaceVfdCommunicationCardByDdf(PelreLin.DranoVel.Product.DDF.DeviceDescription ddf);
    /// <summary>
    /// 卸除通訊卡
    /// </summary>
    void RemoveCommunicationCard();

    #region Read/Write Command

    /// <summary>
    /// Every overload returns false on failure and reports the Modbus exception in exceptionType;
    /// isChecksum asks the drive to check the transfer (callers pass it by that name).
    /// </summary>
    bool SetValue(int address, int value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);
    bool SetValue(int address, uint value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);
    bool SetValue(int address, int[] value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);
    bool SetValue(int address, short value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);
    bool SetValue(int address, ushort value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);
    bool SetValue(int address, short[] value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);

    /// <summary>
    /// Reads mirror the SetValue overloads: the scalar forms return one value, while the array
    /// forms take an explicit length instead of sizing from an input array.
    /// </summary>
    bool GetValue(int address, out int value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);
    bool GetValue(int address, out uint value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);
    bool GetValue(int address, int length, out int[] value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);
    bool GetValue(int address, out short value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);
    bool GetValue(int address, out ushort value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);
    bool GetValue(int address, int length, out short[] value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);
    /// <summary>
    /// Unsigned array read with the same address and length shape as the short[] GetValue.
    /// </summary>
    bool GetUValue(int address, int length, out ushort[] value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false);

    /// <summary>
    /// Several query methods from here on take enableDelay rather than isChecksum, and return fixed
    /// types instead of raw registers.
    /// </summary>
    bool GetGroupLength(out short groupLength, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false);

    /// <summary>
    /// groupLength is a byte while GetGroupLength yields a short, so a caller feeding that result
    /// in must cast it down explicitly.
    /// </summary>
    bool GetAllParameterLength(byte groupLength, out short[] allParameterLength, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false);

    bool GetParameterLengthByGroup(byte groupIndex, byte groupLength, out short parameterLength, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false);

    /// <summary>
    /// The Encoding returned here is the type GetConfiguration and GetGroupDescription accept; when
    /// a caller omits it there, the parameter is null.
    /// </summary>
    bool GetLanguage(out VfdDefinition.LanguageCodeType language, out System.Text.Encoding encoding, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false);

    bool GetConfiguration(byte groupIndex, byte number, out XElement configuration, out TalmetorModbusExceptionType exceptionType, System.Text.Encoding encoding = null, bool enableDelay = false);

    bool GetGroupDescription(byte groupIndex, out string description, out TalmetorModbusExceptionType exceptionType, System.Text.Encoding encoding = null, bool enableDelay = false);

    bool GetMonitorStatus(int length, out short[] monitorStatus, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false);
    /// <summary>
    /// Error and warning codes come back as text, and these two methods take neither isChecksum nor
    /// enableDelay.
    /// </summary>
    bool GetCurrentErrorCode(out string currentErrorCode, out TalmetorModbusExceptionType exceptionType);

    bool GetCurrentWarningCode(out string currentWarningCode, out TalmetorModbusExceptionType exceptionType);

    bool GetCommandStatus(out int commandStatus, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false);
    /// <summary>
    /// The series comes back as the VfdSeriesIdCode enum, while kW, rated voltage and rated current
    /// come back as strings.
    /// </summary>
    bool GetDeviceSeries(out VfdSeriesIdCode deviceSeriesId, out TalmetorModbusExceptionType exceptionType);
    bool GetDeviceKW(out string deviceKW, out TalmetorModbusExceptionType exceptionType);
    bool GetRatedVoltage(out string deviceRatedVoltage, out TalmetorModbusExceptionType exceptionType);
    bool GetRatedCurrent(out string deviceRatedCurrent, out TalmetorModbusExceptionType exceptionType);
    /// <summary>
    /// Read driver mode status
    /// </summary>
    /// <param name="isRun">true: Run/ false: Stop</param>
    /// <param name="exceptionType"></param>
    /// <returns></returns>
    bool ReadPlcStatus(out bool isRun, out TalmetorModbusExceptionType exceptionType);

    #endregion Read/Write Command

    #region 網路模組

    /// <summary>
    /// IP Configuration
    /// </summary>
    /// <param name="ip"></param>
    /// <returns></returns>
    bool GetIP(out string ip);

    #endregion 網路模組

    #region Upload/Download Parameter Backup

    /// <summary>
    /// Request and response pairs; because the response is an out parameter, C# requires it to be
    /// assigned on every normal return, including a false result.
    /// </summary>
    bool UploadParameterBackup(UploadParameterBackupRequest requst, out UploadParameterBackupResponse response);

    bool DownloadParameterBackup(DownloadParameterBackupRequest request, out DownloadParameterBackupResponse response);

    /// <summary>
    /// ErrorCount is passed by ref, so the caller must initialize it and the method may change it;
    /// the log entries come back through out.
    /// </summary>
    bool GetErrorLog(ref ushort ErrorCount, out List<ErrorLogForDownloadParameterBackup> ErrorLogs);

    #endregion Upload/Download Parameter Backup

    /// <summary>
    /// Serial-port counterpart of the Ethernet reconnect below; its out result has the same type as
    /// LastPlcVerifyResult.
    /// </summary>
    bool ReconnectWithNewConfiguration(PelreLin.DranoVel.Communication.Setup.Modbus.IModbusSerialPortSetupData newSetupData, out VerifyDeviceResultType result);

    /// <summary>
    /// Reconnect with new configuration(ModbusEthernet)
    /// </summary>
    /// <param name="newSetupData">New connection parameters</param>
    /// <param name="result">Result</param>
    /// <returns>true: success /false: fail</returns>
    bool ReconnectWithNewConfiguration(PelreLin.DranoVel.Communication.Setup.ModbusEthernet.IModbusEthernetSetupData newSetupData, out VerifyDeviceResultType result);

    /// <summary>
    /// 檢查DO Ethernet
    /// </summary>
    /// <returns></returns>
    bool CheckEthernetConnected();
  }
}
