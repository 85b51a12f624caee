/*
 * Holds one Modbus setup per connector interface (serial port, Ethernet, Commgr) for a device,
 * tracks which one is selected, and re-raises their Applied and Saved events as its own. The
 * constructor builds the setups the spec allows in a fixed order, and each one it adds becomes the
 * selection, so the last available one wins. Settings persist either as XML (AppendXml/ParserXml)
 * or as a Project_Communication object (GetLatestProjectCommunication/Load). Both formats record
 * LastSavedConnectorInterface and hand each transport's part to its own setup. The spec can later
 * add or drop Ethernet, and a newly added Ethernet setup replays whichever saved data was loaded
 * last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.Communication.Commgr;

namespace PelreLin.DranoVel.Product.Function.Communication
{
    public class DeviceCommunicationSetup : 
        IDeviceCommunicationSetup, INotifyPropertyChanged, IDisposable
    {
        private ConnectorInterfaceType connectorInterface;

        /// <summary>
        /// ModbusSetup and IsConnectorInterfaceSupported both read this map, so a setup only counts
        /// as available once it has been added here.
        /// </summary>
        private Dictionary<ConnectorInterfaceType, IModbusSetup> connnectorSetupDic = new Dictionary<ConnectorInterfaceType, IModbusSetup>();

        public ConnectorInterfaceType ConnectorInterface
        {
            get { return connectorInterface; }
            set
            {
                // PropertyChanged fires only on a real change, so assigning the current value
                // again raises nothing.
                if (connectorInterface != value)
                {
                    connectorInterface = value;
                    OnPropertyChanged(nameof(ConnectorInterface));
                }
            }
        }

        /// <summary>
        /// Set by a transport's Saved handler or read back from stored data; it can differ from
        /// ConnectorInterface, which is the current choice.
        /// </summary>
        public ConnectorInterfaceType LastSavedConnectorInterface { get; private set; }

        public IDeviceCommunicationSpec Spec { get; private set; }

        public event Action<IDeviceCommunicationSetup, ModbusComm> Applied;
        public event Action<IDeviceCommunicationSetup, ModbusComm> Saved;
        public event PropertyChangedEventHandler PropertyChanged;

        public IModbusCommgrSetup CommgrSetup { get; private set; }

        public IModbusEthernetSetup EthernetSetup { get; private set; }

        public IModbusSerialPortSetup SerialPortSetup { get; protected set; }

        public ICommgrHelper CommgrHelper
        {
            // Every instance uses the one shared helper, so installed and running state is the
            // same for all setups.
            get { return PelreLin.DranoVel.Communication.Commgr.CommgrHelper.SharedInstance; }
        }

        public bool HasCommgrInstalled => CommgrHelper.IsInstalled;

        public bool IsCommgrRunning => CommgrHelper.IsRunning;

        public IModbusSetup ModbusSetup
        {
            get
            {
                IModbusSetup currentSetup;
                // Returns null when the selected interface has no entry, which ModbusComm and
                // Description turn into null and an empty string.
                if (connnectorSetupDic.TryGetValue(ConnectorInterface, out currentSetup))
                {
                    return currentSetup;
                }
                else
                {
                    return null;
                }
            }
        }

        public ModbusComm ModbusComm
        {
            get
            {
                if (ModbusSetup != null)
                {
                    return ModbusSetup.ModbusComm;
                }
                else
                {
                    return null;
                }
            }
        }

        public string Description
        {
            get
            {
                if (ModbusSetup != null)
                {
                    return ModbusSetup.Description;
                }
                else
                {
                    return "";
                }
            }
        }

        public static DeviceCommunicationSetup CreateWithSpec(IDeviceCommunicationSpec spec)
        {
            return new DeviceCommunicationSetup(spec);
        }

        /// <summary>
        /// The order of these calls decides the default: serial, Ethernet and Commgr each set
        /// ConnectorInterface when added. The result is COMMGR if Commgr is installed, else
        /// ETHERNET if the spec has Ethernet, else SERIAL_PORT if it has a serial port; with none
        /// of these the selection keeps the enum's default value.
        /// </summary>
        public DeviceCommunicationSetup(IDeviceCommunicationSpec spec)
        {
            Spec = spec;
            Spec.DefaultEthernetSpecChanged += Spec_DefaultEthernetSpecChanged;
            InitModbusSerialPortSetup();
            InitModbusEthernetSetup();
            InitModbusCommgrSetup();
            InitUsbSetup();
        }

        /// <summary>
        /// Because this method is virtual and runs from the base constructor, an override executes
        /// before any derived constructor body. Leaving SerialPortSetup null makes
        /// InitModbusSerialPortSetup skip the serial port entirely.
        /// </summary>
        public virtual void CreateSerialPortSetup()
        {
            SerialPortSetup = ModbusSerialPortSetup.CreateWithSpec(Spec.DefaultSerialPortSpec);
        }

        protected void InitModbusSerialPortSetup()
        {
            if (Spec.HasSerialPort)
            {
                CreateSerialPortSetup();
                if (SerialPortSetup != null)
                {
                    SerialPortSetup.Applied += ModbusSerialPortSetupApplied;
                    SerialPortSetup.Saved += ModbusSerialPortSetupSaved;
                    connnectorSetupDic.Add(ConnectorInterfaceType.SERIAL_PORT, SerialPortSetup);
                    ConnectorInterface = ConnectorInterfaceType.SERIAL_PORT;
                }
            }
        }

        protected void InitModbusEthernetSetup()
        {
            if (Spec.HasEthernetPort)
            {
                EthernetSetup = ModbusEthernetSetup.CreateWithSpec(Spec.DefaultEthernetSpec);
                EthernetSetup.Applied += ModbusEthernetSetupApplied;
                EthernetSetup.Saved += ModbusEthernetSetupSaved;
                connnectorSetupDic.Add(ConnectorInterfaceType.ETHERNET, EthernetSetup);
                ConnectorInterface = ConnectorInterfaceType.ETHERNET;
            }
        }

        protected void InitModbusCommgrSetup()
        {
            // The Commgr setup is created and registered whether or not Commgr is installed; only
            // the selection depends on installation, and IsConnectorInterfaceSupported further
            // requires Commgr to be running.
            CommgrSetup = ModbusCommgrSetup.CreateWithHelper(CommgrHelper);
            CommgrSetup.Applied += ModbusCommgrSetupApplied;
            CommgrSetup.Saved += ModbusCommgrSetupSaved;
            connnectorSetupDic.Add(ConnectorInterfaceType.COMMGR, CommgrSetup);
            if (HasCommgrInstalled)
            {
                ConnectorInterface = ConnectorInterfaceType.COMMGR;
            }
        }

        protected void InitUsbSetup()
        {
            if (Spec.HasUsbPort)
            {
            }
        }

        #region IDisposable

        ~DeviceCommunicationSetup()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;

        /// <summary>
        /// The finalizer path (disposing false) releases nothing and only sets the flag. The
        /// explicit path unhooks and disposes each child setup, detaches from the spec and drops
        /// all subscribers, and a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (CommgrSetup != null)
                    {
                        CommgrSetup.Applied -= ModbusCommgrSetupApplied;
                        CommgrSetup.Saved -= ModbusCommgrSetupSaved;
                        CommgrSetup.Dispose();
                    }
                    if (EthernetSetup != null)
                    {
                        EthernetSetup.Applied -= ModbusEthernetSetupApplied;
                        EthernetSetup.Saved -= ModbusEthernetSetupSaved;
                        EthernetSetup.Dispose();
                    }
                    if (SerialPortSetup != null)
                    {
                        SerialPortSetup.Applied -= ModbusSerialPortSetupApplied;
                        SerialPortSetup.Saved -= ModbusSerialPortSetupSaved;
                        SerialPortSetup.Dispose();
                    }
                    Spec.DefaultEthernetSpecChanged -= Spec_DefaultEthernetSpecChanged;
                    // Spec is null from here on, so AppendXml, ParserXml, Load and
                    // GetLatestProjectCommunication, which all read Spec, cannot be used after
                    // Dispose.
                    Spec = null;
                    Applied = null;
                    Saved = null;
                    PropertyChanged = null;
                }

                disposed = true;
            }
        }

        #endregion

        public void ReloadCommgrSetup()
        {
            // Driver info is loaded only when Commgr is installed and the helper doesn't already
            // hold it.
            if (HasCommgrInstalled && !CommgrHelper.HasMonitorDriverInfo)
            {
                CommgrHelper.InitMonitorDriverInfo();
            }
        }

        public void AppendXml(XElement source)
        {
            // Each child setup writes into an element named after its runtime type, and ParserXml
            // looks the element up by that same name.
            source.Add(new XAttribute("LastSavedConnectorInterface", LastSavedConnectorInterface.ToString()));

            if (HasCommgrInstalled && CommgrSetup != null)
            {
                XElement commgrElement = new XElement(CommgrSetup.GetType().Name);
                // A child's element is attached only if the child's AppendXml reports true.
                if (CommgrSetup.AppendXml(commgrElement))
                {
                    source.Add(commgrElement);
                }
            }

            if (Spec.HasEthernetPort)
            {
                XElement ethernetElement = new XElement(EthernetSetup.GetType().Name);
                if (EthernetSetup.AppendXml(ethernetElement))
                {
                    source.Add(ethernetElement);
                }
            }
            else
            {
                // Without an Ethernet port, any existing "ModbusEthernetSetup" element already in
                // the source is removed.
                XElement element = source.Element("ModbusEthernetSetup");
                if (element != null)
                {
                    element.Remove();
                }
            }

            if (Spec.HasSerialPort && SerialPortSetup != null)
            {
                XElement serialPortElement = new XElement(SerialPortSetup.GetType().Name);
                if (SerialPortSetup.AppendXml(serialPortElement))
                {
                    source.Add(serialPortElement);
                }
            }
        }

        private XElement savedConfiguration;

        private Project_Communication savedCommunication;

        public void ParserXml(XElement source)
        {
            // Kept so Spec_DefaultEthernetSpecChanged can restore Ethernet settings if Ethernet
            // appears later.
            savedConfiguration = source;
            var attribute = source.Attribute("LastSavedConnectorInterface");
            if (attribute != null)
            {
                // Parsing ignores case but throws for text that names no ConnectorInterfaceType
                // member. The saved value becomes the selection only if
                // IsConnectorInterfaceSupported accepts it: a saved COMMGR with Commgr not running
                // keeps the current selection, while LastSavedConnectorInterface still reads
                // COMMGR.
                LastSavedConnectorInterface = (ConnectorInterfaceType)Enum.Parse(typeof(ConnectorInterfaceType), attribute.Value, true);
                if (IsConnectorInterfaceSupported(LastSavedConnectorInterface))
                {
                    ConnectorInterface = LastSavedConnectorInterface;
                }
            }

            if (HasCommgrInstalled && CommgrSetup != null)
            {
                XElement commgrElement = source.Element(CommgrSetup.GetType().Name);
                if (commgrElement != null)
                {
                    CommgrSetup.ParserXml(commgrElement);
                }
            }

            if (Spec.HasEthernetPort)
            {
                XElement ethernetElement = source.Element(EthernetSetup.GetType().Name);
                if (ethernetElement != null)
                {
                    EthernetSetup.ParserXml(ethernetElement);
                }
            }

            if (Spec.HasSerialPort && SerialPortSetup != null)
            {
                XElement serialPortElement = source.Element(SerialPortSetup.GetType().Name);
                if (serialPortElement != null)
                {
                    SerialPortSetup.ParserXml(serialPortElement);
                }
            }
        }

        public Project_Communication GetLatestProjectCommunication()
        {
            // Only the parts for available transports are filled, and the others are left unset.
            var projectCommunication = new Project_Communication
            {
                LastSavedConnectorInterface = LastSavedConnectorInterface
            };
            if (HasCommgrInstalled && CommgrSetup != null)
            {
                projectCommunication.Commgr = CommgrSetup.GetLatestProjectModbusCommgr();
            }
            if (Spec.HasEthernetPort)
            {
                projectCommunication.Ethernet = EthernetSetup.GetLatestProjectModbusEthernet();
            }
            if (Spec.HasSerialPort && SerialPortSetup != null)
            {
                projectCommunication.SerialPort = SerialPortSetup.GetLatestProjectModbusSerialPort();
            }
            return projectCommunication;
        }

        public void Load(Project_Communication projectCommunication)
        {
            // Stored for the same reason as savedConfiguration; when both exist,
            // Spec_DefaultEthernetSpecChanged prefers this one.
            savedCommunication = projectCommunication;
            LastSavedConnectorInterface = projectCommunication.LastSavedConnectorInterface;
            if (IsConnectorInterfaceSupported(LastSavedConnectorInterface))
            {
                ConnectorInterface = LastSavedConnectorInterface;
            }
            if (HasCommgrInstalled && CommgrSetup != null)
            {
                CommgrSetup.Load(projectCommunication.Commgr);
            }
            if (Spec.HasEthernetPort)
            {
                EthernetSetup.Load(projectCommunication.Ethernet);
            }
            if (Spec.HasSerialPort && SerialPortSetup != null)
            {
                SerialPortSetup.Load(projectCommunication.SerialPort);
            }
        }

        public bool IsConnectorInterfaceSupported(ConnectorInterfaceType connectorInterface)
        {
            // Commgr must be running, not merely installed; every other interface only needs a
            // registered setup.
            if (connectorInterface.Equals(ConnectorInterfaceType.COMMGR) && IsCommgrRunning == false)
            {
                return false;
            }
            return connnectorSetupDic.ContainsKey(connectorInterface);
        }

        /// <summary>
        /// Each of the three Applied handlers forwards the ModbusComm supplied by its child setup,
        /// with this instance as sender.
        /// </summary>
        private void ModbusCommgrSetupApplied(ModbusComm modbusComm)
        {
            Applied?.Invoke(this, modbusComm);
        }

        private void ModbusEthernetSetupApplied(ModbusComm modbusComm)
        {
            Applied?.Invoke(this, modbusComm);
        }

        private void ModbusSerialPortSetupApplied(ModbusComm modbusComm)
        {
            Applied?.Invoke(this, modbusComm);
        }

        private void ModbusCommgrSetupSaved()
        {
            // Records the transport that saved, but the ModbusComm sent with Saved comes from the
            // currently selected interface, which may be a different one. Description is announced
            // as changed after every save.
            LastSavedConnectorInterface = ConnectorInterfaceType.COMMGR;
            Saved?.Invoke(this, ModbusComm);
            OnPropertyChanged(nameof(Description));
        }

        private void ModbusEthernetSetupSaved()
        {
            LastSavedConnectorInterface = ConnectorInterfaceType.ETHERNET;
            Saved?.Invoke(this, ModbusComm);
            OnPropertyChanged(nameof(Description));
        }

        private void ModbusSerialPortSetupSaved()
        {
            LastSavedConnectorInterface = ConnectorInterfaceType.SERIAL_PORT;
            Saved?.Invoke(this, ModbusComm);
            OnPropertyChanged(nameof(Description));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Spec_DefaultEthernetSpecChanged(IDeviceCommunicationSpec spec)
        {
            if (spec.HasEthernetPort)
            {
                // Ethernet is built only when absent; a repeated notice while a setup exists keeps
                // the current one.
                if (EthernetSetup == null)
                {
                    EthernetSetup = ModbusEthernetSetup.CreateWithSpec(spec.DefaultEthernetSpec);
                    EthernetSetup.Applied += ModbusEthernetSetupApplied;
                    EthernetSetup.Saved += ModbusEthernetSetupSaved;
                    connnectorSetupDic.Add(ConnectorInterfaceType.ETHERNET, EthernetSetup);

                    // Restores from the Project_Communication passed to Load first, otherwise from
                    // the XML passed to ParserXml, so a newly added Ethernet setup picks up
                    // previously loaded settings.
                    if (savedCommunication != null)
                    {
                        if (savedCommunication.Ethernet != null)
                        {
                            EthernetSetup.Load(savedCommunication.Ethernet);
                        }
                    }
                    else if (savedConfiguration != null)
                    {
                        XElement ethernetElement = savedConfiguration.Element(EthernetSetup.GetType().Name);
                        if (ethernetElement != null)
                        {
                            EthernetSetup.ParserXml(ethernetElement);
                        }
                    }
                }
            }
            else
            {
                // The selection moves off Ethernet before the entry is removed: to COMMGR if
                // installed, else to SERIAL_PORT if the spec has one. Otherwise it stays ETHERNET,
                // and ModbusSetup then returns null.
                if (ConnectorInterface.Equals(ConnectorInterfaceType.ETHERNET))
                {
                    if (HasCommgrInstalled)
                    {
                        ConnectorInterface = ConnectorInterfaceType.COMMGR;
                    }
                    else if (spec.HasSerialPort)
                    {
                        ConnectorInterface = ConnectorInterfaceType.SERIAL_PORT;
                    }
                }
                // The setup is unhooked and taken out of the map, so it no longer counts as
                // supported and ModbusSetup can no longer return it.
                if (EthernetSetup != null)
                {
                    EthernetSetup.Applied -= ModbusEthernetSetupApplied;
                    EthernetSetup.Saved -= ModbusEthernetSetupSaved;
                    connnectorSetupDic.Remove(ConnectorInterfaceType.ETHERNET);
                    EthernetSetup = null;
                }
            }
        }
    }
}
