using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Protocol.Lib.Qip;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Product.Function.Communication.Data;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using static PelreLin.DranoVel.Communication.Protocol.QipLib;

namespace PelreLin.DranoVel.Product.Function.Communication
{
    /// <summary>
    /// The base of each device's communication: the setup built from the device's spec, the Modbus
    /// link it applies, connecting and disconnecting with their events, and word, double-word and
    /// coil access through the link. Each device says how it is verified, detected and shown.
    /// </summary>
    public abstract class DeviceCommunicationBase : IDeviceCommunication
    {
        /// <summary>True while a communication setting window is open, so that a second one is not opened.</summary>
        public static bool hasOpenCommunicationSettingWindow;

        private VerifyDeviceResultType lastVerifyResult;
        private bool disposed;

        protected DeviceCommunicationBase(IDeviceCommunicationSpec spec)
        {
            Setup = new DeviceCommunicationSetup(spec);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Connected;
        public event EventHandler Disconnecting;
        public event EventHandler Disconnected;
        public event Action<VerifyDeviceResultType> AutoDetectFinished;
        public event Action<VerifyDeviceResultType> VerifyResultChanged;
        public event Action<IDeviceCommunication> UnpredictedFailOccurred;

        public IDeviceCommunicationSetup Setup { get; }

        /// <summary>The Modbus link of the interface the setup applied last.</summary>
        public ModbusComm ModbusComm => Setup.ModbusComm;

        public bool IsConnected => ModbusComm?.Connector != null && ModbusComm.IsConnected;

        public int ReceiveTimeout
        {
            get { return ModbusComm?.ReceiveTimeout ?? 0; }
            set
            {
                if (ModbusComm != null)
                {
                    ModbusComm.ReceiveTimeout = value;
                }
            }
        }

        public virtual bool CanConnect => ModbusComm != null && !IsConnected;

        public int StationNumber => ModbusComm?.Protocol?.StationNumber ?? 0;

        public abstract bool OnlyCommgrSupported { get; }

        /// <summary>The product code the device must report when it is verified.</summary>
        protected abstract string QIPProductCode { get; }

        public VerifyDeviceResultType LastVerifyResult
        {
            get { return lastVerifyResult; }
            protected set
            {
                if (lastVerifyResult != value)
                {
                    lastVerifyResult = value;
                    OnPropertyChanged(nameof(LastVerifyResult));
                    VerifyResultChanged?.Invoke(value);
                }
            }
        }

        public virtual string CustomDeviceName => string.Empty;

        public virtual string DeviceModuleName => string.Empty;

        public virtual bool Connect()
        {
            if (!CanConnect)
            {
                return IsConnected;
            }
            try
            {
                ModbusComm.Connect();
            }
            catch (Exception)
            {
                UnpredictedFailOccurred?.Invoke(this);
                return false;
            }
            if (IsConnected)
            {
                InvokeConnected();
            }
            return IsConnected;
        }

        public virtual bool Disconnect()
        {
            return DisconnectWithEvent(true);
        }

        /// <summary>True while this communication holds the serial port it is connected through.</summary>
        public bool isSerialPortSelfConnected => IsConnected && Setup.ConnectorInterface == PelreLin.DranoVel.ProjectFile.Latest.ConnectorInterfaceType.SERIAL_PORT;

        public bool DisconnectWithoutEvent()
        {
            return DisconnectWithEvent(false);
        }

        /// <summary>Closes the link; the Disconnecting and Disconnected events are raised only when raiseEvent is set.</summary>
        protected bool DisconnectWithEvent(bool raiseEvent)
        {
            if (ModbusComm == null)
            {
                return false;
            }
            if (raiseEvent)
            {
                Disconnecting?.Invoke(this, EventArgs.Empty);
            }
            ModbusComm.Disconnect();
            if (raiseEvent)
            {
                InvokeDisconnected();
            }
            return !IsConnected;
        }

        public void Close()
        {
            if (IsConnected)
            {
                Disconnect();
            }
        }

        protected void InvokeConnected()
        {
            OnPropertyChanged(nameof(IsConnected));
            Connected?.Invoke(this, EventArgs.Empty);
        }

        protected void InvokeDisconnected()
        {
            OnPropertyChanged(nameof(IsConnected));
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        protected void OnFinishAutoDetect(VerifyDeviceResultType result)
        {
            LastVerifyResult = result;
            AutoDetectFinished?.Invoke(result);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>The communication's node in the project tree, made by AppendTreeNode.</summary>
        protected ITreeNodeItem communicationSettingNode;

        /// <summary>Shows the online or offline icon on the communication node.</summary>
        protected void ChangeTreeNodeIcon(bool isConnected)
        {
            if (communicationSettingNode != null)
            {
                communicationSettingNode.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(isConnected
                    ? "/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Online.ico"
                    : "/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Offline.ico", UriKind.Relative));
            }
        }

        protected void UpdateTreeNodeIcon()
        {
            ChangeTreeNodeIcon(IsConnected);
        }

        /// <summary>Reads the five identification words of the device (Modbus report server id).</summary>
        protected bool ReadEmbuDeviceId(out short id1, out short id2, out short id3, out short id4, out short id5)
        {
            id1 = id2 = id3 = id4 = id5 = 0;
            return ModbusComm != null && ModbusComm.TryReadDeviceId(out id1, out id2, out id3, out id4, out id5, out _);
        }

        public abstract VerifyDeviceResultType VerifyConnectedDevice();

        public abstract void StartAutoDetect();

        public abstract void StopAutoDetect();

        /// <summary>Adds the communication's node under the device's node in the project tree.</summary>
        public abstract void AppendTreeNode(ITreeNodeItem sourceNode);

        public abstract void OnShowCommunicationSettingView();

        /// <summary>The communication's view, for those that show one as a tool node; none by default.</summary>
        public virtual System.Windows.FrameworkElement GetView()
        {
            return null;
        }

        /// <summary>Reads vendor name, product code and firmware version through Modbus device identification.</summary>
        public bool ReadDeviceId(out string vendorName, out string productCode, out string firmwareVersion)
        {
            vendorName = productCode = firmwareVersion = null;
            if (ModbusComm == null || !ModbusComm.TryDeviceIdentify(DeviceIdCode.ReadBasicInformation, ObjectIdCode.VendorName, out Dictionary<string, string> ids, out _))
            {
                return false;
            }
            ids.TryGetValue(((int)ObjectIdCode.VendorName).ToString(), out vendorName);
            ids.TryGetValue(((int)ObjectIdCode.ProductCode).ToString(), out productCode);
            ids.TryGetValue(((int)ObjectIdCode.FirmwareVersion).ToString(), out firmwareVersion);
            return true;
        }

        public virtual bool ReadDeviceStationNumber(out byte stationNumber)
        {
            stationNumber = (byte)StationNumber;
            return ModbusComm != null && ModbusComm.TryReadDeviceId(out _, out _, out _, out _, out _, out _);
        }

        /// <summary>Devices that report their run state override this; the base has none to read.</summary>
        public virtual bool ReadDeviceStatus(out DeviceStatus deviceStatus, out bool hasError, out bool hasWarning, out long errorCode, out long warningCode)
        {
            deviceStatus = default(DeviceStatus);
            hasError = hasWarning = false;
            errorCode = warningCode = 0;
            return false;
        }

        public virtual bool ReadDownloadUploadResult(out DownloadUploadStatus status, out DownloadUploadErrorCode errorCode)
        {
            status = default(DownloadUploadStatus);
            errorCode = default(DownloadUploadErrorCode);
            return false;
        }

        public virtual bool ReadEtherNetIPLedStatus(out EIPNSLedStatus nsLed, out EIPMSLedStatus msLed)
        {
            nsLed = default(EIPNSLedStatus);
            msLed = default(EIPMSLedStatus);
            return false;
        }

        public bool ReadPortID(out PorInformation porInformation)
        {
            porInformation = null;
            return Setup.ModbusSetup != null && new ReadDeviceInfo(Setup.ModbusSetup).GetPortID(out porInformation);
        }

        public virtual bool ReadExtensionInformation(out List<ExtensionModule> modules)
        {
            modules = new List<ExtensionModule>();
            return false;
        }

        public bool TryGetCoilStatus(int hexAddress, int length, out byte[] values, out byte exceptionCode)
        {
            values = null;
            exceptionCode = 0;
            return ModbusComm != null && ModbusComm.TryGetCoilStatus(hexAddress, length, out values, out exceptionCode);
        }

        public bool TrySetCoil(int hexAddress, bool coilOn, out byte exceptionCode)
        {
            exceptionCode = 0;
            return ModbusComm != null && ModbusComm.TrySetCoil(hexAddress, coilOn, out exceptionCode);
        }

        // A double word takes two registers, the low word first.
        public bool SetValue(int address, int value, out byte exceptionCode)
        {
            return SetValue(address, new[] { value }, out exceptionCode);
        }

        public bool SetValue(int address, int[] value, out byte exceptionCode)
        {
            exceptionCode = 0;
            return ModbusComm != null && ModbusComm.TrySetValue(address, value.SelectMany(BitConverter.GetBytes).ToArray(), out exceptionCode, false);
        }

        public bool SetValue(int address, short value, out byte exceptionCode)
        {
            exceptionCode = 0;
            return ModbusComm != null && ModbusComm.TrySetValue(address, value, out exceptionCode);
        }

        public bool SetValue(int address, short[] value, out byte exceptionCode)
        {
            exceptionCode = 0;
            return ModbusComm != null && ModbusComm.TrySetValue(address, value.SelectMany(BitConverter.GetBytes).ToArray(), out exceptionCode, false);
        }

        public bool GetValue(int address, out int value, out byte exceptionCode)
        {
            bool succeed = GetValue(address, 1, out int[] values, out exceptionCode);
            value = succeed ? values[0] : 0;
            return succeed;
        }

        public bool GetValue(int address, int length, out int[] value, out byte exceptionCode)
        {
            value = null;
            exceptionCode = 0;
            if (ModbusComm == null || !ModbusComm.TryGetByteArray(address, length * 4, out byte[] data, out exceptionCode, false))
            {
                return false;
            }
            value = Enumerable.Range(0, length).Select(i => BitConverter.ToInt32(data, i * 4)).ToArray();
            return true;
        }

        public bool GetValue(int address, out short value, out byte exceptionCode)
        {
            value = 0;
            exceptionCode = 0;
            return ModbusComm != null && ModbusComm.TryGetWord(address, out value, out exceptionCode);
        }

        public bool GetValue(int address, int length, out short[] value, out byte exceptionCode)
        {
            value = null;
            exceptionCode = 0;
            if (ModbusComm == null || !ModbusComm.TryGetByteArray(address, length * 2, out byte[] data, out exceptionCode, false))
            {
                return false;
            }
            value = Enumerable.Range(0, length).Select(i => BitConverter.ToInt16(data, i * 2)).ToArray();
            return true;
        }

        /// <summary>Writes the communication setup into the device's project element.</summary>
        public virtual void AppendXml(XElement source)
        {
            Setup.AppendXml(source);
        }

        public virtual void ParserXml(XElement source)
        {
            Setup.ParserXml(source);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                Close();
                Setup.Dispose();
            }
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
