/*
 * Builds the serial communication settings for a Solradex device from the communication info its
 * resource reports. A static factory calls the private constructor. The constructor creates the
 * collections and runs one reload, which finds the CN3 and CN4 connectors by name and derives a
 * standard spec from CN3. Depending on the device type code, the reload also derives a custom
 * protocol spec, either from CN4 or from an auxiliary item on CN3. Callers then read the results
 * through the properties and through name-keyed lookups.
 */
namespace PelreLin.DranoVel.Solradex.Function.Communication.Spec {
    using System;
    using System.Collections.Generic;
    using PelreLin.DranoVel.Solradex.Product;
    using PelreLin.DranoVel.Communication.Setup;
    using PelreLin.DranoVel.Communication.Setup.Modbus;
    using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
    using PelreLin.DranoVel.Solradex.Communication.Protocol;
    using PelreLin.DranoVel.Product.DDF.Parser;
    using PelreLin.DranoVel.Product.Function.Communication.Spec;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;

    public class SolradexCommunicationSpec : ISolradexCommunicationSpec {
        #region Properties

        public bool HasEthernetPort { get; protected set; }

        public bool HasSerialPort { get; protected set; }

        public bool HasUsbPort { get; protected set; }

        public IModbusEthernetSpec DefaultEthernetSpec { get; protected set; }

        public IModbusSerialPortSpec DefaultSerialPortSpec { get; protected set; }

        public List<IModbusEthernetSpec> EthernetSpecs { get; protected set; }

        public List<IModbusSerialPortSpec> SerialPortSpecs { get; protected set; }
        #endregion

        #region Public ISolradexCommunicationSpec Properties
        public IModbusSerialPortSpec StandardSpec { get; private set; }

        public IModbusSerialPortSpec CustomProtocolSpec { get; private set; }

        // Motion Editor 懶人包溝通規格資訊
        public SolradexProtocolType CustomProtoclType { get; private set; }
        #endregion

        #region Public EventHandler
        public event Action<IDeviceCommunicationSpec> DefaultEthernetSpecChanged;
        public event Action<IDeviceCommunicationSpec> DefaultSerialPortSpecChanged;
        #endregion

        #region Public Methods
        /// <summary>
        /// This is the only way to create an instance, since the constructor is private, so the
        /// communication info is read once, during construction.
        /// </summary>
        public static SolradexCommunicationSpec CreateWithResource(ISolradexResource resource) {
            return new SolradexCommunicationSpec(resource);
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// The resource is kept so the reload can check the device type code after the ports have
        /// been found.
        /// </summary>
        private ISolradexResource resource;

        // 若不從 project file 初始化，只使用本併 matching Dictionary 的話，遭遇 Version 1.3 & Version 1.6 Motion Editor 版本格式不一到 custom protocol (FW 1.4.x) 升級上會有機率遇到問題。
        private Dictionary<string, IModbusSerialPortSpec> serialPortNameSpecDictionary;
        private Dictionary<string, IModbusEthernetSpec> ethernetPortNameSpecDictionary;
        #endregion

        #region Private Methods
        /// <summary>
        /// The dictionaries and lists must exist before the reload runs, because the reload clears
        /// them first.
        /// </summary>
        private SolradexCommunicationSpec(ISolradexResource resource) {
            this.resource = resource;

            this.serialPortNameSpecDictionary = new Dictionary<string, IModbusSerialPortSpec>();
            this.ethernetPortNameSpecDictionary = new Dictionary<string, IModbusEthernetSpec>();
            this.EthernetSpecs = new List<IModbusEthernetSpec>();
            this.SerialPortSpecs = new List<IModbusSerialPortSpec>();

            this.ReloadData(resource.ReadCommunicationInfo());
        }

        private void ReloadData(CommunicationInfo communicationInfo) {
            var portList = communicationInfo.Ports;

            this.HasEthernetPort = false;
            this.HasSerialPort = false;
            this.HasUsbPort = false;

            this.EthernetSpecs.Clear();
            this.SerialPortSpecs.Clear();
            // Clearing both dictionaries before anything is added keeps the later Add calls from
            // throwing on a key that is already present.
            this.serialPortNameSpecDictionary.Clear();
            this.ethernetPortNameSpecDictionary.Clear();

            // When several ports share a connector name, the later one in the list wins, because
            // each match overwrites the variable.
            Port portCN3 = null;
            Port portCN4 = null;
            foreach (var prot in portList) {
                // Matching is an exact, case-sensitive comparison against the enum member names
                // CN3 and CN4.
                if (prot.Name.Equals(nameof(CnConnectorName.CN3))) {
                    portCN3 = prot;
                } else if (prot.Name.Equals(nameof(CnConnectorName.CN4))) {
                    portCN4 = prot;
                }
            }

            // With neither connector present, every flag stays false and no spec is assigned, so
            // on construction the specs remain null.
            if (portCN3 == null && portCN4 == null) {
                return;
            }

            // Either connector counts as a serial port, so a device with only CN4 reports a serial
            // port even though StandardSpec is not assigned.
            this.HasSerialPort = true;
            if (portCN3 != null) {
                // Only the port's default item is used here; the other items on CN3 are examined
                // only in the B2 branch below.
                this.StandardSpec = ModbusSerialPortSpec.CreateWithCommunicationInfoAndPort(communicationInfo, portCN3.DefaultPortItem);
                this.DefaultSerialPortSpec = this.StandardSpec;
                // 標準通訊 for Modbus
                this.serialPortNameSpecDictionary.Add(nameof(CnConnectorName.CN3), this.StandardSpec);
            }
            // For these four types, CN4 carries the custom protocol and replaces CN3 as the
            // default serial spec, so when both connectors exist the default is CN4. For any type
            // other than these and B2, a CN4 port is found but ignored.
            if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A2R ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.A3 ||
                this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B3) {

                if (portCN4 != null) {
                    this.CustomProtocolSpec = ModbusSerialPortSpec.CreateWithCommunicationInfoAndPort(communicationInfo, portCN4.DefaultPortItem);
                    this.serialPortNameSpecDictionary.Add(nameof(CnConnectorName.CN4), this.CustomProtocolSpec);
                    this.DefaultSerialPortSpec = this.CustomProtocolSpec;

                    // Only the Delta and Synolor protocols on CN4 set the custom protocol type;
                    // any other protocol leaves the value from an earlier reload unchanged.
                    if (portCN4.DefaultPortItem.Protocol == IAProtocolType.CustomIP1) {
                        // For example, a CN4 default item with protocol CustomIP2 yields
                        // SynolorDI, and one with Hctl yields HCTL.
                        this.CustomProtoclType = SolradexProtocolType.DeltaCustomFwVersion14;
                    } else if (portCN4.DefaultPortItem.Protocol == IAProtocolType.CustomIP2) {
                        this.CustomProtoclType = SolradexProtocolType.SynolorDI;
                    } else if (portCN4.DefaultPortItem.Protocol == IAProtocolType.Hct) {
                        this.CustomProtoclType = SolradexProtocolType.HCT;
                    } else if (portCN4.DefaultPortItem.Protocol == IAProtocolType.Hctl) {
                        this.CustomProtoclType = SolradexProtocolType.HCTL;
                    }
                }
            } else if (this.resource.DeviceTypeCode == SolradexDeviceTypeCode.B2) {
                // On B2 the custom spec comes from an auxiliary CustomIP1 item on CN3. It is
                // neither added to the lookup dictionary nor made the default, so
                // DefaultSerialPortSpec stays the standard spec.
                if (portCN3 != null) {
                    foreach (var item in portCN3.PortItems) {
                        // Each matching item overwrites the previous spec, so the last matching
                        // item in the list is the one kept.
                        if (item.Interface == InterfaceType.Auxiliary && item.Protocol == IAProtocolType.CustomIP1) {
                            this.CustomProtocolSpec = ModbusSerialPortSpec.CreateWithCommunicationInfoAndPort(communicationInfo, item);
                            this.CustomProtoclType = SolradexProtocolType.DeltaCustomFwVersion14;
                        }
                    }
                }
            }
        }
        #endregion

        #region Reader methods
        /// <summary>
        /// The keys are "CN3" and "CN4", exactly as added during the reload; an unknown name
        /// returns false with spec set to null.
        /// </summary>
        public bool SerialPortSpecByPortName(string portName, out IModbusSerialPortSpec spec) {
            return this.serialPortNameSpecDictionary.TryGetValue(portName, out spec);
        }

        /// <summary>
        /// This works like the serial lookup, returning false and a null spec when the name has no
        /// entry.
        /// </summary>
        public bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec) {
            return this.ethernetPortNameSpecDictionary.TryGetValue(portName, out spec);
        }
        #endregion
    }
}
