namespace PelreLin.DranoVel.Communication.Setup.Modbus
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO.Ports;
    using System.Linq;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Communication.Application;
    using PelreLin.DranoVel.Communication.Connector;
    using PelreLin.DranoVel.ProjectFile.Latest;

    /// <summary>
    /// One format of a serial Modbus line.
    /// </summary>
    public class ModbusSerialPortFormat : IModbusSerialPortFormat
    {
        public ModbusSerialPortFormat(int dataBits, Parity parity, StopBits stopBits, ProtocolType protocol)
        {
            DataBits = dataBits;
            Parity = parity;
            StopBits = stopBits;
            Protocol = protocol;
        }

        public int DataBits { get; }
        public Parity Parity { get; }
        public StopBits StopBits { get; }
        public ProtocolType Protocol { get; }
    }

    /// <summary>
    /// What a port scan tries: the usual baud rates with the RTU and ASCII formats.
    /// </summary>
    public class ModbusSerialPortScanSpec : IModbusSerialPortSpec
    {
        public byte DefaultStationNumber => 1;
        public int DefaultBaudrate => 9600;
        public int DefaultDataBits => 8;
        public StopBits DefaultStopBits => StopBits.One;
        public Parity DefaultParity => Parity.None;
        public ProtocolType DefaultProtocol => ProtocolType.Modbus_RTU;
        public int[] SupportedBaudrates => new[] { 9600, 19200, 38400, 57600, 115200 };
        public int[] SupportedDataBits => new[] { 7, 8 };
        public StopBits[] SupportedStopBits => new[] { StopBits.One, StopBits.Two };
        public Parity[] SupportedParitys => new[] { Parity.None, Parity.Even, Parity.Odd };
        public ProtocolType[] SupportedProtocols => new[] { ProtocolType.Modbus_RTU, ProtocolType.Modbus_ASCII };

        public List<IModbusSerialPortFormat> SupportedFormat =>
            (from protocol in SupportedProtocols
             from dataBits in SupportedDataBits
             from parity in SupportedParitys
             from stopBits in SupportedStopBits
             select (IModbusSerialPortFormat)new ModbusSerialPortFormat(dataBits, parity, stopBits, protocol)).ToList();
    }

    /// <summary>
    /// The Modbus line on a serial port: its settings, kept apart until applied, and the
    /// ModbusComm that Apply makes of them.
    /// </summary>
    public class ModbusSerialPortSetup : IModbusSerialPortSetup
    {
        private const int DefaultReceiveTimeout = 1000;
        private ModbusSerialPortSetupData appliedData;
        private ModbusSerialPortSetupData savedData;

        protected ModbusSerialPortSetup(IModbusSerialPortSpec spec)
        {
            ReloadDataBySpec(spec);
            ReloadSupportedPortNames();
        }

        public static ModbusSerialPortSetup CreateWithSpec(IModbusSerialPortSpec spec)
        {
            return new ModbusSerialPortSetup(spec);
        }

        public string[] SupportedPortNames { get; private set; }

        public IModbusSerialPortSpec Spec { get; private set; }

        public IModbusSerialPortSetupData SetupData { get; set; }

        public int ReceiveTimeout { get; set; } = DefaultReceiveTimeout;

        public ModbusComm ModbusComm { get; private set; }

        public Protocol.ModbusProtocolBase CustomProtocol { get; set; }

        public string Description => SetupData.PortName + " " + SetupData.Protocol;

        public event Action<IModbusSerialPortSetup, string> AppliedSerialPortRemovedEvent;
        public event Action<ModbusComm> Applied;
        public event Action Restored;
        public event Action Saved;
        public event PropertyChangedEventHandler PropertyChanged;

        public bool ValidateSetupData(IModbusSerialPortSetupData setupData)
        {
            return setupData != null && !string.IsNullOrEmpty(setupData.PortName)
                && Spec.SupportedBaudrates.Contains(setupData.Baudrate)
                && Spec.SupportedDataBits.Contains(setupData.DataBits)
                && Spec.SupportedParitys.Contains(setupData.Parity)
                && Spec.SupportedStopBits.Contains(setupData.StopBits)
                && Spec.SupportedProtocols.Contains(setupData.Protocol);
        }

        public void ReloadDataBySpec(IModbusSerialPortSpec spec)
        {
            Spec = spec;
            SetupData = new ModbusSerialPortSetupData(spec.DefaultBaudrate, spec.DefaultParity, spec.DefaultDataBits, spec.DefaultStopBits,
                spec.DefaultStationNumber, SupportedPortNames?.FirstOrDefault(), spec.DefaultProtocol);
        }

        public virtual bool IsComPortConnected(string portName)
        {
            return SerialPort.GetPortNames().Contains(portName);
        }

        /// <summary>The settings being edited (a device's setup reads them before the first Apply).</summary>
        protected IModbusSerialPortSetupData tmpSetupData => SetupData;

        /// <summary>The settings of the last Apply.</summary>
        protected ModbusSerialPortSetupData appliedSetupData => appliedData;

        /// <summary>The connectors already open on a port; a device's setup may keep its own.</summary>
        public virtual List<IConnector> GetUartByPortName(string portName)
        {
            return new List<IConnector>();
        }

        /// <summary>The connector that Apply uses for the settings.</summary>
        public virtual IConnector GetUartBySetupData(IModbusSerialPortSetupData setupData)
        {
            return new UartConnector(setupData.PortName, setupData.Baudrate, setupData.DataBits, setupData.Parity, setupData.StopBits);
        }

        /// <summary>Called by Apply once the link is made, so a device can widen the receive timeout.</summary>
        protected virtual void AdjustReceiveTimeout(IConnector uart)
        {
        }

        public void ReloadSupportedPortNames()
        {
            SupportedPortNames = SerialPort.GetPortNames();
            if (appliedData != null && !SupportedPortNames.Contains(appliedData.PortName))
            {
                AppliedSerialPortRemovedEvent?.Invoke(this, appliedData.PortName);
            }
        }

        /// <summary>
        /// Makes the ModbusComm of the settings: a UART connector with the RTU or ASCII framing,
        /// or the custom protocol when one is set.
        /// </summary>
        public bool Apply()
        {
            if (!ValidateSetupData(SetupData))
            {
                return false;
            }
            var connector = GetUartBySetupData(SetupData);
            Protocol.ModbusProtocolBase protocol = CustomProtocol
                ?? (SetupData.Protocol == ProtocolType.Modbus_ASCII ? new Protocol.ModbusASCII(SetupData.StationNumber) : new Protocol.ModbusRTU(SetupData.StationNumber));
            protocol.StationNumber = SetupData.StationNumber;
            ModbusComm?.Dispose();
            ModbusComm = new ModbusComm(connector, protocol) { ReceiveTimeout = ReceiveTimeout };
            AdjustReceiveTimeout(connector);
            appliedData = Copy(SetupData);
            Applied?.Invoke(ModbusComm);
            OnPropertyChanged(nameof(ModbusComm));
            return true;
        }

        public bool Restore()
        {
            if (savedData == null)
            {
                return false;
            }
            SetupData = Copy(savedData);
            Restored?.Invoke();
            return true;
        }

        public bool Save()
        {
            savedData = Copy(SetupData);
            Saved?.Invoke();
            return true;
        }

        public bool HasChanged()
        {
            return appliedData == null || !SameAs(appliedData, SetupData);
        }

        public bool NeedSave()
        {
            return savedData == null || !SameAs(savedData, SetupData);
        }

        public void ReloadData()
        {
            ReloadSupportedPortNames();
        }

        public bool AppendXml(XElement source)
        {
            source.Add(new XElement("ModbusSerialPort",
                new XAttribute(nameof(SetupData.PortName), SetupData.PortName ?? string.Empty),
                new XAttribute(nameof(SetupData.StationNumber), SetupData.StationNumber),
                new XAttribute(nameof(SetupData.Baudrate), SetupData.Baudrate),
                new XAttribute(nameof(SetupData.DataBits), SetupData.DataBits),
                new XAttribute(nameof(SetupData.Parity), SetupData.Parity),
                new XAttribute(nameof(SetupData.StopBits), SetupData.StopBits),
                new XAttribute(nameof(SetupData.Protocol), SetupData.Protocol),
                new XAttribute(nameof(ReceiveTimeout), ReceiveTimeout)));
            return true;
        }

        public void ParserXml(XElement source)
        {
            var element = source.Element("ModbusSerialPort");
            if (element == null)
            {
                return;
            }
            Load(new Project_ModbusSerialPort
            {
                PortName = (string)element.Attribute(nameof(SetupData.PortName)),
                StationNumber = (byte)(int)element.Attribute(nameof(SetupData.StationNumber)),
                Baudrate = (int)element.Attribute(nameof(SetupData.Baudrate)),
                DataBits = (int)element.Attribute(nameof(SetupData.DataBits)),
                Parity = (Parity)Enum.Parse(typeof(Parity), (string)element.Attribute(nameof(SetupData.Parity))),
                StopBits = (StopBits)Enum.Parse(typeof(StopBits), (string)element.Attribute(nameof(SetupData.StopBits))),
                Protocol = (ProtocolType)Enum.Parse(typeof(ProtocolType), (string)element.Attribute(nameof(SetupData.Protocol))),
                ReceiveTimeOut = (int)element.Attribute(nameof(ReceiveTimeout)),
            });
        }

        public Project_ModbusSerialPort GetLatestProjectModbusSerialPort()
        {
            return new Project_ModbusSerialPort
            {
                PortName = SetupData.PortName,
                StationNumber = SetupData.StationNumber,
                Baudrate = SetupData.Baudrate,
                DataBits = SetupData.DataBits,
                Parity = SetupData.Parity,
                StopBits = SetupData.StopBits,
                Protocol = SetupData.Protocol,
                ReceiveTimeOut = ReceiveTimeout,
            };
        }

        public void Load(Project_ModbusSerialPort projectModbusSerialPort)
        {
            SetupData = new ModbusSerialPortSetupData(projectModbusSerialPort.Baudrate, projectModbusSerialPort.Parity, projectModbusSerialPort.DataBits,
                projectModbusSerialPort.StopBits, projectModbusSerialPort.StationNumber, projectModbusSerialPort.PortName, projectModbusSerialPort.Protocol);
            ReceiveTimeout = projectModbusSerialPort.ReceiveTimeOut;
            savedData = Copy(SetupData);
        }

        public void Dispose()
        {
            ModbusComm?.Dispose();
            ModbusComm = null;
        }

        private static ModbusSerialPortSetupData Copy(IModbusSerialPortSetupData source)
        {
            var copy = new ModbusSerialPortSetupData();
            copy.Copy(source);
            return copy;
        }

        private static bool SameAs(IModbusSerialPortSetupData a, IModbusSerialPortSetupData b)
        {
            return a.PortName == b.PortName && a.StationNumber == b.StationNumber && a.Baudrate == b.Baudrate && a.DataBits == b.DataBits
                && a.Parity == b.Parity && a.StopBits == b.StopBits && a.Protocol == b.Protocol;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
