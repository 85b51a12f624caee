using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Communication.Data;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Vfd.Device.Module.Spec;
using PelreLin.DranoVel.Vfd.Function.Communication.ParameterBackup;
using PelreLin.DranoVel.Vfd.Function.Communication.Spec;
using PelreLin.DranoVel.Vfd.Product;

namespace PelreLin.DranoVel.Vfd.Function.Communication
{
    /// <summary>
    /// The drive's Modbus link: register reads and writes in the widths the callers use, the
    /// drive's identity, status and error words, the parameter description it holds, and the
    /// parameter backup. No register map is in the tree: the addresses below are this tree's own
    /// (the command, frequency and status words follow the usual drive layout), and the device
    /// stand-in answers on the same map.
    /// </summary>
    public class VfdCommunication : DeviceCommunicationBase, IVfdCommunication, PelreLin.DranoVel.Plc.Function.Communication.IPlcCommunication, IToolNode
    {
        public const string NODE_NAME = "VFDCommunication";

        // Status words.
        public const int ERROR_CODE_ADDRESS = 0x2100;      // high byte warning code, low byte error code
        public const int DRIVE_STATUS_ADDRESS = 0x2101;    // bit 0-1 run state, bit 8 run, bit 9 error, bit 10 warning
        public const int COMMAND_STATUS_ADDRESS = 0x2119;
        public const int MONITOR_STATUS_ADDRESS = 0x2102;  // frequency command, output frequency, current, ...
        // Identity words.
        public const int SERIES_ADDRESS = 0x2180;
        public const int KW_ADDRESS = 0x2181;              // 0.01 kW
        public const int RATED_VOLTAGE_ADDRESS = 0x2182;   // V
        public const int RATED_CURRENT_ADDRESS = 0x2183;   // 0.01 A
        public const int PLC_STATUS_ADDRESS = 0x2190;      // 1 run, 0 stop
        public const int IP_ADDRESS = 0x2191;              // four words, one byte each
        // Parameter description.
        public const int LANGUAGE_ADDRESS = 0xF000;
        public const int GROUP_LENGTH_ADDRESS = 0xF001;
        public const int PARAMETER_LENGTH_ADDRESS = 0xF100; // one word per group
        public const int TEXT_SELECT_ADDRESS = 0xF010;     // write: group << 8 | number (number 0xFF: group text)
        public const int TEXT_LENGTH_ADDRESS = 0xF011;     // read: byte count
        public const int TEXT_ADDRESS = 0xF012;            // read: text bytes, two a word, low byte first
        // Parameter backup.
        public const int BACKUP_PASSWORD_ADDRESS = 0xF020;
        public const int BACKUP_LENGTH_ADDRESS = 0xF021;   // words in the backup
        public const int BACKUP_COMMIT_ADDRESS = 0xF022;   // write the length to restore what was written
        public const int BACKUP_RESULT_ADDRESS = 0xF023;   // 0 good, else an error code
        public const int ERROR_LOG_COUNT_ADDRESS = 0xF030;
        public const int ERROR_LOG_ADDRESS = 0xF031;       // per log: parameter address, value, error code
        public const int BACKUP_DATA_ADDRESS = 0xF200;
        public const int BLOCK_WORDS = 100;

        private readonly IVfdResource resource;
        private CommProcessManager processManager;
        private bool enablePlcCommunicationFunction;

        public VfdCommunication(IVfdResource resource, IVfdCommunicationSpec spec) : base(spec)
        {
            this.resource = resource;
            Spec = spec;
            Name = NODE_NAME;
        }

        public IVfdCommunicationSpec Spec { get; }

        public override bool OnlyCommgrSupported => false;

        protected override string QIPProductCode
        {
            get
            {
                var product = resource?.DeviceDescription?.Product;
                return product == null ? string.Empty : product.ProdClassCode + product.ProdCode;
            }
        }

        public override string DeviceModuleName => resource?.DeviceDescription?.Product?.ProdType ?? string.Empty;

        public bool HasCommunuicationCard => Spec?.CurrentCommunicaitonCardSpec != null;

        public bool IsSupportedParameterBackup => resource?.DeviceDescription != null;

        public bool IsEthernetInterface => Spec != null && Spec.HasEthernetPort;

        public bool IsUsingEthernetPort => Setup.ConnectorInterface == ConnectorInterfaceType.ETHERNET;

        public bool EnablePlcCommunicationFunction
        {
            get { return enablePlcCommunicationFunction; }
            set { enablePlcCommunicationFunction = value; OnPropertyChanged(nameof(EnablePlcCommunicationFunction)); }
        }

        public bool IsNotSupportedQip => true;

        /// <summary>
        /// The drive's built-in PLC is reached through the VFD process manager (070) on this link,
        /// as the PLC and motion families do with theirs; its thread runs until Dispose.
        /// </summary>
        public CommProcessManager ProcessManager
        {
            get
            {
                if (processManager == null)
                {
                    processManager = new PelreLin.DranoVel.Communication.CommProcessVFD.Process.VFDCommProcessMgr(this);
                    processManager.StartCommthread();
                }
                return processManager;
            }
        }

        public VerifyDeviceResultType LastPlcVerifyResult { get; private set; } = VerifyDeviceResultType.NotFound;

        public bool OnlySupportPlcConnection => false;

        public bool AddAndReplaceVfdCommunicationCardByDdf(PelreLin.DranoVel.Product.DDF.DeviceDescription ddf)
        {
            if (ddf == null || Spec == null)
                return false;
            bool added = Spec.AddAndReplaceVfdCommunicationCard(VfdCommCardSpec.CreateWithDDF(ddf));
            OnPropertyChanged(nameof(HasCommunuicationCard));
            return added;
        }

        public void RemoveCommunicationCard()
        {
            Spec?.RemoveCommunicationCard();
            OnPropertyChanged(nameof(HasCommunuicationCard));
        }

        #region Verify, status

        public override VerifyDeviceResultType VerifyConnectedDevice()
        {
            if (!IsConnected)
                return VerifyDeviceResultType.NotFound;
            VerifyDeviceResultType result;
            if (!GetDeviceSeries(out VfdSeriesIdCode series, out _))
                result = VerifyDeviceResultType.NotFound;
            else
                result = resource == null || resource.SeriesIdCode == series ? VerifyDeviceResultType.Matched : VerifyDeviceResultType.NotMatched;
            LastVerifyResult = result;
            LastPlcVerifyResult = result;
            return result;
        }

        public override void StartAutoDetect()
        {
            bool connected = IsConnected || (CanConnect && Connect());
            OnFinishAutoDetect(connected ? VerifyConnectedDevice() : VerifyDeviceResultType.NotFound);
        }

        public override void StopAutoDetect()
        {
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
        }

        public override void OnShowCommunicationSettingView()
        {
        }

        public override bool ReadDeviceStatus(out DeviceStatus deviceStatus, out bool hasError, out bool hasWarning, out long errorCode, out long warningCode)
        {
            deviceStatus = DeviceStatus.STOP;
            hasError = hasWarning = false;
            errorCode = warningCode = 0;
            if (!GetUValue(ERROR_CODE_ADDRESS, 2, out ushort[] words, out _))
                return false;
            errorCode = words[0] & 0xFF;
            warningCode = words[0] >> 8;
            hasError = errorCode != 0;
            hasWarning = warningCode != 0;
            deviceStatus = (words[1] & 0x0100) != 0 ? DeviceStatus.RUN : DeviceStatus.STOP;
            return true;
        }

        public bool GetMonitorStatus(int length, out short[] monitorStatus, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false)
        {
            return GetValue(MONITOR_STATUS_ADDRESS, length, out monitorStatus, out exceptionType, enableDelay);
        }

        public bool GetCurrentErrorCode(out string currentErrorCode, out TalmetorModbusExceptionType exceptionType)
        {
            currentErrorCode = string.Empty;
            if (!GetValue(ERROR_CODE_ADDRESS, out ushort word, out exceptionType))
                return false;
            currentErrorCode = (word & 0xFF).ToString();
            return true;
        }

        public bool GetCurrentWarningCode(out string currentWarningCode, out TalmetorModbusExceptionType exceptionType)
        {
            currentWarningCode = string.Empty;
            if (!GetValue(ERROR_CODE_ADDRESS, out ushort word, out exceptionType))
                return false;
            currentWarningCode = (word >> 8).ToString();
            return true;
        }

        public bool GetCommandStatus(out int commandStatus, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false)
        {
            commandStatus = 0;
            bool ok = GetValue(COMMAND_STATUS_ADDRESS, out ushort word, out exceptionType, enableDelay);
            commandStatus = word;
            return ok;
        }

        public bool GetDeviceSeries(out VfdSeriesIdCode deviceSeriesId, out TalmetorModbusExceptionType exceptionType)
        {
            bool ok = GetValue(SERIES_ADDRESS, out ushort word, out exceptionType);
            deviceSeriesId = (VfdSeriesIdCode)word;
            return ok;
        }

        public bool GetDeviceKW(out string deviceKW, out TalmetorModbusExceptionType exceptionType)
        {
            bool ok = GetValue(KW_ADDRESS, out ushort word, out exceptionType);
            deviceKW = ok ? (word / 100.0).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
            return ok;
        }

        public bool GetRatedVoltage(out string deviceRatedVoltage, out TalmetorModbusExceptionType exceptionType)
        {
            bool ok = GetValue(RATED_VOLTAGE_ADDRESS, out ushort word, out exceptionType);
            deviceRatedVoltage = ok ? word.ToString() : string.Empty;
            return ok;
        }

        public bool GetRatedCurrent(out string deviceRatedCurrent, out TalmetorModbusExceptionType exceptionType)
        {
            bool ok = GetValue(RATED_CURRENT_ADDRESS, out ushort word, out exceptionType);
            deviceRatedCurrent = ok ? (word / 100.0).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
            return ok;
        }

        public bool ReadPlcStatus(out bool isRun, out TalmetorModbusExceptionType exceptionType)
        {
            bool ok = GetValue(PLC_STATUS_ADDRESS, out ushort word, out exceptionType);
            isRun = ok && word == 1;
            return ok;
        }

        public bool GetIP(out string ip)
        {
            ip = string.Empty;
            if (!GetUValue(IP_ADDRESS, 4, out ushort[] words, out _))
                return false;
            ip = string.Join(".", words.Select(w => (w & 0xFF).ToString()));
            return true;
        }

        public bool CheckEthernetConnected()
        {
            return IsUsingEthernetPort && IsConnected;
        }

        #endregion

        #region Read/Write

        public bool SetValue(int address, int value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            return Done(SetValue(address, value, out byte code), code, out exceptionType);
        }

        public bool SetValue(int address, uint value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            return SetValue(address, unchecked((int)value), out exceptionType, isChecksum);
        }

        public bool SetValue(int address, int[] value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            return Done(SetValue(address, value, out byte code), code, out exceptionType);
        }

        public bool SetValue(int address, short value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            return Done(SetValue(address, value, out byte code), code, out exceptionType);
        }

        public bool SetValue(int address, ushort value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            return SetValue(address, unchecked((short)value), out exceptionType, isChecksum);
        }

        public bool SetValue(int address, short[] value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            return Done(SetValue(address, value, out byte code), code, out exceptionType);
        }

        public bool GetValue(int address, out int value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            return Done(GetValue(address, out value, out byte code), code, out exceptionType);
        }

        public bool GetValue(int address, out uint value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            bool ok = GetValue(address, out int signed, out exceptionType, isChecksum);
            value = unchecked((uint)signed);
            return ok;
        }

        public bool GetValue(int address, int length, out int[] value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            return Done(GetValue(address, length, out value, out byte code), code, out exceptionType);
        }

        public bool GetValue(int address, out short value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            return Done(GetValue(address, out value, out byte code), code, out exceptionType);
        }

        public bool GetValue(int address, out ushort value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            bool ok = GetValue(address, out short signed, out exceptionType, isChecksum);
            value = unchecked((ushort)signed);
            return ok;
        }

        public bool GetValue(int address, int length, out short[] value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            return Done(GetValue(address, length, out value, out byte code), code, out exceptionType);
        }

        public bool GetUValue(int address, int length, out ushort[] value, out TalmetorModbusExceptionType exceptionType, bool isChecksum = false)
        {
            bool ok = GetValue(address, length, out short[] words, out exceptionType, isChecksum);
            value = words?.Select(w => unchecked((ushort)w)).ToArray();
            return ok;
        }

        private static bool Done(bool ok, byte code, out TalmetorModbusExceptionType exceptionType)
        {
            exceptionType = (TalmetorModbusExceptionType)code;
            return ok;
        }

        #endregion

        #region Parameter description

        public bool GetGroupLength(out short groupLength, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false)
        {
            return GetValue(GROUP_LENGTH_ADDRESS, out groupLength, out exceptionType, enableDelay);
        }

        public bool GetAllParameterLength(byte groupLength, out short[] allParameterLength, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false)
        {
            return GetValue(PARAMETER_LENGTH_ADDRESS, groupLength, out allParameterLength, out exceptionType, enableDelay);
        }

        public bool GetParameterLengthByGroup(byte groupIndex, byte groupLength, out short parameterLength, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false)
        {
            parameterLength = 0;
            exceptionType = TalmetorModbusExceptionType.NONE;
            if (groupIndex >= groupLength)
                return false;
            return GetValue(PARAMETER_LENGTH_ADDRESS + groupIndex, out parameterLength, out exceptionType, enableDelay);
        }

        public bool GetLanguage(out VfdDefinition.LanguageCodeType language, out Encoding encoding, out TalmetorModbusExceptionType exceptionType, bool enableDelay = false)
        {
            bool ok = GetValue(LANGUAGE_ADDRESS, out short word, out exceptionType, enableDelay);
            language = ok ? (VfdDefinition.LanguageCodeType)word : VfdDefinition.LanguageCodeType.None;
            encoding = EncodingOf(language);
            return ok;
        }

        /// <summary>The code page each drive language writes its texts in.</summary>
        public static Encoding EncodingOf(VfdDefinition.LanguageCodeType language)
        {
            switch (language)
            {
                case VfdDefinition.LanguageCodeType.TraditionalChinese: return Encoding.GetEncoding(950);
                case VfdDefinition.LanguageCodeType.SimplifiedChinese: return Encoding.GetEncoding(936);
                case VfdDefinition.LanguageCodeType.Russian: return Encoding.GetEncoding(1251);
                case VfdDefinition.LanguageCodeType.Polski: return Encoding.GetEncoding(1250);
                case VfdDefinition.LanguageCodeType.Turkish: return Encoding.GetEncoding(1254);
                default: return Encoding.GetEncoding(1252);
            }
        }

        public bool GetConfiguration(byte groupIndex, byte number, out XElement configuration, out TalmetorModbusExceptionType exceptionType, Encoding encoding = null, bool enableDelay = false)
        {
            configuration = null;
            if (!ReadText((groupIndex << 8) | number, encoding, out string text, out exceptionType, enableDelay))
                return false;
            try
            {
                configuration = XElement.Parse(text);
                return true;
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
        }

        public bool GetGroupDescription(byte groupIndex, out string description, out TalmetorModbusExceptionType exceptionType, Encoding encoding = null, bool enableDelay = false)
        {
            return ReadText((groupIndex << 8) | 0xFF, encoding, out description, out exceptionType, enableDelay);
        }

        private bool ReadText(int select, Encoding encoding, out string text, out TalmetorModbusExceptionType exceptionType, bool enableDelay)
        {
            text = string.Empty;
            if (!SetValue(TEXT_SELECT_ADDRESS, unchecked((short)select), out exceptionType, enableDelay)
                || !GetValue(TEXT_LENGTH_ADDRESS, out short byteCount, out exceptionType, enableDelay))
                return false;
            if (!ReadBlock(TEXT_ADDRESS, (byteCount + 1) / 2, out ushort[] words, out exceptionType))
                return false;
            byte[] bytes = words.SelectMany(w => new[] { (byte)(w & 0xFF), (byte)(w >> 8) }).Take(byteCount).ToArray();
            text = (encoding ?? Encoding.UTF8).GetString(bytes);
            return true;
        }

        private bool ReadBlock(int address, int count, out ushort[] words, out TalmetorModbusExceptionType exceptionType)
        {
            var all = new List<ushort>(count);
            exceptionType = TalmetorModbusExceptionType.NONE;
            words = null;
            for (int offset = 0; offset < count; offset += BLOCK_WORDS)
            {
                if (!GetUValue(address + offset, Math.Min(BLOCK_WORDS, count - offset), out ushort[] block, out exceptionType))
                    return false;
                all.AddRange(block);
            }
            words = all.ToArray();
            return true;
        }

        #endregion

        #region Parameter backup

        public bool UploadParameterBackup(UploadParameterBackupRequest requst, out UploadParameterBackupResponse response)
        {
            response = new UploadParameterBackupResponse();
            if (requst == null)
                return false;
            if (!SetValue(BACKUP_PASSWORD_ADDRESS, requst.Password, out TalmetorModbusExceptionType ex)
                || !GetValue(BACKUP_LENGTH_ADDRESS, out ushort length, out ex)
                || !ReadBlock(BACKUP_DATA_ADDRESS, length, out ushort[] data, out ex))
            {
                response.ErrorCode = ex.ToString();
                return false;
            }
            response.Data = data;
            return true;
        }

        public bool DownloadParameterBackup(DownloadParameterBackupRequest request, out DownloadParameterBackupResponse response)
        {
            response = new DownloadParameterBackupResponse { ErrorLogs = new List<ErrorLogForDownloadParameterBackup>() };
            if (request?.Data == null)
                return false;
            TalmetorModbusExceptionType ex = TalmetorModbusExceptionType.NONE;
            bool ok = SetValue(BACKUP_PASSWORD_ADDRESS, request.Password, out ex);
            for (int offset = 0; ok && offset < request.Data.Length; offset += BLOCK_WORDS)
            {
                short[] block = request.Data.Skip(offset).Take(BLOCK_WORDS).Select(w => unchecked((short)w)).ToArray();
                ok = SetValue(BACKUP_DATA_ADDRESS + offset, block, out ex);
            }
            ok = ok && SetValue(BACKUP_COMMIT_ADDRESS, (ushort)request.Data.Length, out ex)
                    && GetValue(BACKUP_RESULT_ADDRESS, out ushort result, out ex) && result == 0;
            if (!ok)
            {
                response.ErrorCode = ex != TalmetorModbusExceptionType.NONE ? ex.ToString() : "Restore";
                ushort count = ushort.MaxValue;
                if (GetErrorLog(ref count, out List<ErrorLogForDownloadParameterBackup> logs))
                    response.ErrorLogs = logs;
            }
            return ok;
        }

        public bool GetErrorLog(ref ushort ErrorCount, out List<ErrorLogForDownloadParameterBackup> ErrorLogs)
        {
            ErrorLogs = new List<ErrorLogForDownloadParameterBackup>();
            if (!GetValue(ERROR_LOG_COUNT_ADDRESS, out ushort count, out TalmetorModbusExceptionType ex))
                return false;
            count = Math.Min(count, ErrorCount);
            ushort[] words = new ushort[0];
            if (count > 0 && !ReadBlock(ERROR_LOG_ADDRESS, count * 3, out words, out ex))
                return false;
            for (ushort i = 0; i < count; i++)
            {
                ErrorLogs.Add(new ErrorLogForDownloadParameterBackup
                {
                    LogId = i,
                    ModelAddress = string.Empty,
                    ParamAddress = words[i * 3].ToString("X4"),
                    Value = words[i * 3 + 1].ToString(),
                    ErrorCode = words[i * 3 + 2].ToString(),
                    Time = DateTime.Now
                });
            }
            ErrorCount = count;
            return true;
        }

        #endregion

        #region Reconnect

        public bool ReconnectWithNewConfiguration(IModbusSerialPortSetupData newSetupData, out VerifyDeviceResultType result)
        {
            result = VerifyDeviceResultType.NotFound;
            if (newSetupData == null || !DisconnectWithEvent(false)
                || !Setup.SerialPortSetup.ValidateSetupData(newSetupData))
                return false;
            Setup.SerialPortSetup.SetupData = newSetupData;
            return Reconnect(Setup.SerialPortSetup.Apply() && Setup.SerialPortSetup.Save(), out result);
        }

        public bool ReconnectWithNewConfiguration(IModbusEthernetSetupData newSetupData, out VerifyDeviceResultType result)
        {
            result = VerifyDeviceResultType.NotFound;
            if (newSetupData == null || !DisconnectWithEvent(false)
                || !Setup.EthernetSetup.ValidateSetupData(newSetupData))
                return false;
            Setup.EthernetSetup.SetupData = newSetupData;
            return Reconnect(Setup.EthernetSetup.Apply() && Setup.EthernetSetup.Save(), out result);
        }

        private bool Reconnect(bool applied, out VerifyDeviceResultType result)
        {
            result = VerifyDeviceResultType.NotFound;
            if (!applied || !Connect())
                return false;
            result = VerifyConnectedDevice();
            if (result != VerifyDeviceResultType.Matched)
            {
                DisconnectWithEvent(false);
                return false;
            }
            InvokeConnected();
            return true;
        }

        #endregion

        #region IToolNode: the device keeps its communication among its tool nodes

        public string Name { get; protected set; }
        public bool Enable => true;
        public object PasswordWindows => null;
        public bool IsOnline => IsConnected;
        public bool HasToBeRetainData => false;
        public DownloadItem DownloadItem => null;
        public UploadItem UploadItem => null;
        public PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplace FindReplace => null;
        public object GetLatestProjectStructure() => Setup.GetLatestProjectCommunication();
        public void LoadProjectStructure(Project_Device projectDevice) { if (projectDevice?.Communication != null) Setup.Load(projectDevice.Communication); }
        public void DownloadToDevice(object information) { }
        public void UploadFromDevice(object information) { }
        public void StartDownloadToDevice(object information) { }
        public void StopDownloadToDevice(object information) { }
        public void StartUploadFromDevice(object information) { }
        public void StopUploadFromDevice(object information) { }
        public void CleanBeforeRemoveToolNode() { }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                processManager?.Dispose();
                processManager = null;
            }
            base.Dispose(disposing);
        }

        #region IPlcCommunication (the drive's built-in PLC is read through ProcessManager only)

        PelreLin.DranoVel.Plc.Function.Communication.Spec.IPlcCommunicationSpec PelreLin.DranoVel.Plc.Function.Communication.IPlcCommunication.Spec => throw new NotSupportedException();
        PelreLin.DranoVel.PLC.Product.PlcDeviceTypeCode PelreLin.DranoVel.Plc.Function.Communication.IPlcCommunication.ProjectPlcType => PelreLin.DranoVel.PLC.Product.PlcDeviceTypeCode.PLC_Unknown;
        event Action<PelreLin.DranoVel.Communication.Application.IEthernetIPScan, List<PelreLin.DranoVel.Communication.Protocol.EthenetIP.EipNode>> PelreLin.DranoVel.Communication.Application.IEthernetIPScan.OnScanFinished { add { } remove { } }
        event Action<PelreLin.DranoVel.Communication.Application.IEthernetIPScan> PelreLin.DranoVel.Communication.Application.IEthernetIPScan.OnScanFailed { add { } remove { } }
        event Action<PelreLin.DranoVel.Communication.Application.IEthernetIPScan> PelreLin.DranoVel.Communication.Application.IEthernetIPScan.OnScanAborted { add { } remove { } }
        List<PelreLin.DranoVel.Communication.Protocol.EthenetIP.EipNode> PelreLin.DranoVel.Communication.Application.IEthernetIPScan.ScanResult => throw new NotSupportedException();
        bool PelreLin.DranoVel.Communication.Application.IEthernetIPScan.IsScanRunning => false;
        void PelreLin.DranoVel.Communication.Application.IEthernetIPScan.StartScanEipNode(int retryCount, int timeout) => throw new NotSupportedException();
        void PelreLin.DranoVel.Communication.Application.IEthernetIPScan.StopScanEipNode() { }
        int IProcessManagerConfiguration.SlaveID => StationNumber;
        ushort IProcessManagerConfiguration.SerialNumber => throw new NotSupportedException();
        PelreLin.DranoVel.Communication.Setup.IModbusSetup IProcessManagerConfiguration.ModbusSetup => Setup.ModbusSetup;
        bool IProcessManagerConfiguration.IsCommgrInstalled => false;
        bool IProcessManagerConfiguration.IsCommgrRunning => false;
        bool IProcessManagerConfiguration.IsDeviceMatched => LastVerifyResult == VerifyDeviceResultType.Matched;
        PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor.ExtMonDataTypeConfig IProcessManagerConfiguration.ExtMonDataTypeConfig => throw new NotSupportedException();
        event Action IProcessManagerConfiguration.CommgrConnected { add { } remove { } }
        event Action IProcessManagerConfiguration.CommgrDisconnected { add { } remove { } }
        event Action<bool> IProcessManagerConfiguration.DeviceMatchedResultChanged { add { } remove { } }
        bool IProcessManagerConfiguration.CheckDeviceMatched() => VerifyConnectedDevice() == VerifyDeviceResultType.Matched;
        // The process manager asks back here (CommProcessManager.VerifyCommgrCommunication): the drive on the link is checked.
        VerifyCommgrResultType IProcessManagerConfiguration.VerifyCommgrCommunication() => !IsConnected ? VerifyCommgrResultType.Without_ConnectVM
            : VerifyConnectedDevice() == VerifyDeviceResultType.Matched ? VerifyCommgrResultType.VERIFY_COMM_OK : VerifyCommgrResultType.Find_Another_Device;

        #endregion
            #region MNTR (oscilloscope monitor over the serial link)

        private MNTR_Library.MNTR_Service mntrService;

        /// <summary>The monitor service on the connector of the applied serial port; built on first use.</summary>
        private MNTR_Library.MNTR_Service MntrService
        {
            get
            {
                if (mntrService == null)
                {
                    var data = Setup.SerialPortSetup?.SetupData;
                    if (data == null)
                    {
                        return null;
                    }
                    var uart = VfdCommunicationHelper.CreateUart(data.PortName, data.Baudrate, data.DataBits, data.Parity, data.StopBits) as MNTR_Library.VFDUartConnector;
                    mntrService = new MNTR_Library.MNTR_Service(uart,
                        data.Protocol == ProtocolType.Modbus_ASCII ? PelreLin.CYVORA.Communication.ModbusType.ASCII : PelreLin.CYVORA.Communication.ModbusType.RTU);
                }
                return mntrService;
            }
        }

        public bool GetOscilloscopeDefaultTables(out List<MNTR_Library.DefaultTable> defaultTables, out MNTR_Library.MNTR_Info info, out MNTR_Library.ErrorState errorState)
        {
            defaultTables = null;
            info = new MNTR_Library.MNTR_Info();
            var service = MntrService;
            if (service == null)
            {
                errorState = MNTR_Library.ErrorState.Exception;
                return false;
            }
            return service.GetMNTRInfo(out info, out errorState) && service.GetDefaultTables(out defaultTables, out errorState);
        }

        public bool StartOscilloscopeMonitor(out MNTR_Library.ErrorState errorState)
        {
            var service = MntrService;
            errorState = MNTR_Library.ErrorState.Exception;
            return service != null && service.StartMonitor(out errorState);
        }

        public bool GetOscilloscopeChannelData(out List<MNTR_Library.PCSampleOnceScopeData> channelDatas, out MNTR_Library.ErrorState errorState)
        {
            channelDatas = null;
            var service = MntrService;
            errorState = MNTR_Library.ErrorState.Exception;
            return service != null && service.GetChannelData(out channelDatas, out errorState);
        }

        public bool StopOscilloscopeMonitor(out MNTR_Library.ErrorState errorState)
        {
            var service = MntrService;
            errorState = MNTR_Library.ErrorState.Exception;
            return service != null && service.QuitMNTR(out errorState);
        }

        #endregion
    }
}
