namespace PelreLin.DranoVel.Communication.Setup.ModbusEthernet
{
    using System;
    using System.ComponentModel;
    using System.Net;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Communication.Application;
    using PelreLin.DranoVel.Communication.Connector;
    using PelreLin.DranoVel.ProjectFile.Latest;

    /// <summary>
    /// The settings of a Modbus line over Ethernet.
    /// </summary>
    public class ModbusEthernetSetupData : IModbusEthernetSetupData
    {
        public byte StationNumber { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
        public int ReceiveTimeOut { get; set; }
        public ProtocolType Protocol { get; set; }
    }

    /// <summary>
    /// The Modbus line over Ethernet: its settings, kept apart until applied, and the ModbusComm
    /// that Apply makes of them (a TCP client to the device's IP and port).
    /// </summary>
    public class ModbusEthernetSetup : IModbusEthernetSetup
    {
        private const int DefaultReceiveTimeout = 1000;
        private ModbusEthernetSetupData appliedData;
        private ModbusEthernetSetupData savedData;

        private ModbusEthernetSetup(IModbusEthernetSpec spec)
        {
            ReloadDataBySpec(spec);
        }

        public static ModbusEthernetSetup CreateWithSpec(IModbusEthernetSpec spec)
        {
            return new ModbusEthernetSetup(spec);
        }

        public IModbusEthernetSpec Spec { get; private set; }

        public IModbusEthernetSetupData SetupData { get; set; }

        public ModbusComm ModbusComm { get; private set; }

        public Protocol.ModbusProtocolBase CustomProtocol { get; set; }

        public string Description => SetupData.IP + ":" + SetupData.Port + " " + SetupData.Protocol;

        public event Action<ModbusComm> Applied;
        public event Action Restored;
        public event Action Saved;
        public event PropertyChangedEventHandler PropertyChanged;

        public bool ValidateSetupData(IModbusEthernetSetupData setupData)
        {
            return setupData != null && IPAddress.TryParse(setupData.IP, out _) && setupData.Port > 0 && setupData.Port <= ushort.MaxValue;
        }

        public void ReloadDataBySpec(IModbusEthernetSpec spec)
        {
            Spec = spec;
            SetupData = new ModbusEthernetSetupData
            {
                StationNumber = spec.DefaultStationNumber,
                IP = spec.DefaultIP,
                Port = spec.DefaultPort,
                ReceiveTimeOut = DefaultReceiveTimeout,
                Protocol = spec.DefaultProtocol,
            };
        }

        /// <summary>
        /// Makes the ModbusComm of the settings: a TCP client connector with the Modbus TCP
        /// framing, or the custom protocol when one is set.
        /// </summary>
        public bool Apply()
        {
            if (!ValidateSetupData(SetupData))
            {
                return false;
            }
            var connector = new TcpClientConnector(SetupData.IP, SetupData.Port);
            Protocol.ModbusProtocolBase protocol = CustomProtocol ?? new Protocol.ModbusTCP(SetupData.StationNumber);
            protocol.StationNumber = SetupData.StationNumber;
            ModbusComm?.Dispose();
            ModbusComm = new ModbusComm(connector, protocol) { ReceiveTimeout = SetupData.ReceiveTimeOut };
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
        }

        public bool AppendXml(XElement source)
        {
            source.Add(new XElement("ModbusEthernet",
                new XAttribute(nameof(SetupData.IP), SetupData.IP ?? string.Empty),
                new XAttribute(nameof(SetupData.Port), SetupData.Port),
                new XAttribute(nameof(SetupData.StationNumber), SetupData.StationNumber),
                new XAttribute(nameof(SetupData.Protocol), SetupData.Protocol),
                new XAttribute(nameof(SetupData.ReceiveTimeOut), SetupData.ReceiveTimeOut)));
            return true;
        }

        public void ParserXml(XElement source)
        {
            var element = source.Element("ModbusEthernet");
            if (element == null)
            {
                return;
            }
            Load(new Project_ModbusEthernet
            {
                IP = (string)element.Attribute(nameof(SetupData.IP)),
                Port = (int)element.Attribute(nameof(SetupData.Port)),
                StationNumber = (byte)(int)element.Attribute(nameof(SetupData.StationNumber)),
                Protocol = (ProtocolType)Enum.Parse(typeof(ProtocolType), (string)element.Attribute(nameof(SetupData.Protocol))),
                ReceiveTimeOut = (int)element.Attribute(nameof(SetupData.ReceiveTimeOut)),
            });
        }

        public Project_ModbusEthernet GetLatestProjectModbusEthernet()
        {
            return new Project_ModbusEthernet
            {
                IP = SetupData.IP,
                Port = SetupData.Port,
                StationNumber = SetupData.StationNumber,
                Protocol = SetupData.Protocol,
                ReceiveTimeOut = SetupData.ReceiveTimeOut,
            };
        }

        public void Load(Project_ModbusEthernet projectModbusEthernet)
        {
            SetupData = new ModbusEthernetSetupData
            {
                IP = projectModbusEthernet.IP,
                Port = projectModbusEthernet.Port,
                StationNumber = projectModbusEthernet.StationNumber,
                Protocol = projectModbusEthernet.Protocol,
                ReceiveTimeOut = projectModbusEthernet.ReceiveTimeOut,
            };
            savedData = Copy(SetupData);
        }

        public void Dispose()
        {
            ModbusComm?.Dispose();
            ModbusComm = null;
        }

        private static ModbusEthernetSetupData Copy(IModbusEthernetSetupData source)
        {
            return new ModbusEthernetSetupData
            {
                IP = source.IP,
                Port = source.Port,
                StationNumber = source.StationNumber,
                Protocol = source.Protocol,
                ReceiveTimeOut = source.ReceiveTimeOut,
            };
        }

        private static bool SameAs(IModbusEthernetSetupData a, IModbusEthernetSetupData b)
        {
            return a.IP == b.IP && a.Port == b.Port && a.StationNumber == b.StationNumber && a.Protocol == b.Protocol
                && a.ReceiveTimeOut == b.ReceiveTimeOut;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
