/*
 * Holds the communication settings for this device family. Instances are created only through
 * CreateWithResource, whose constructor sets up the collections and then calls ReloadData.
 * ReloadData resets the port flags and lists and then registers one fixed default Modbus Ethernet
 * spec as the only Ethernet port. The port-name dictionaries are cleared by ReloadData and never
 * filled by it, so the name lookups return false after construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Function.Communication.Spec;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Quamevik.Function.Communication.Spec
{
    public class QuamevikCommunicationSpec : IQuamevikCommunicationSpec
    {
        private IQuamevikCommunicationResource resource;

        public IModbusEthernetSpec OscilloscopeSpec { get; private set; }

        private Dictionary<string, IModbusSerialPortSpec> serialPortNameSpecDictionary;
        private Dictionary<string, IModbusEthernetSpec> ethernetPortNameSpecDictionary;

        public bool HasEthernetPort { get; protected set; }

        public bool HasSerialPort { get; protected set; }

        public bool HasUsbPort { get; protected set; }

        public IModbusEthernetSpec DefaultEthernetSpec { get; protected set; }

        public IModbusSerialPortSpec DefaultSerialPortSpec { get; protected set; }

        public List<IModbusEthernetSpec> EthernetSpecs { get; protected set; }
        public List<IModbusSerialPortSpec> SerialPortSpecs { get; protected set; }

        public event Action<IDeviceCommunicationSpec> DefaultEthernetSpecChanged;
        public event Action<IDeviceCommunicationSpec> DefaultSerialPortSpecChanged;

        public static QuamevikCommunicationSpec CreateWithResource(IQuamevikCommunicationResource resource)
        {
            return new QuamevikCommunicationSpec(resource);
        }

        /// <summary>
        /// All lists and dictionaries are created before ReloadData because ReloadData clears them;
        /// calling it earlier would throw a NullReferenceException.
        /// </summary>
        private QuamevikCommunicationSpec(IQuamevikCommunicationResource resource)
        {
            this.resource = resource;
            this.serialPortNameSpecDictionary = new Dictionary<string, IModbusSerialPortSpec>();
            this.ethernetPortNameSpecDictionary = new Dictionary<string, IModbusEthernetSpec>();
            this.EthernetSpecs = new List<IModbusEthernetSpec>();
            this.SerialPortSpecs = new List<IModbusSerialPortSpec>();
            ReloadData(null);
        }

        private void ReloadData(CommunicationInfo communicationInfo)
        {
            // All three port flags are reset, and only the Ethernet flag is set again below;
            // serial and USB stay false.
            HasEthernetPort = false;
            HasSerialPort = false;
            HasUsbPort = false;

            EthernetSpecs.Clear();
            SerialPortSpecs.Clear();
            serialPortNameSpecDictionary.Clear();
            ethernetPortNameSpecDictionary.Clear();

            IModbusEthernetSpec defaultEthernetSpec;

            #region parse
            // The fixed default uses port 502, the standard Modbus TCP port, with the Modbus RTU
            // over TCP framing. It becomes both DefaultEthernetSpec and the only item in
            // EthernetSpecs.
            defaultEthernetSpec = new ModbusEthernetSpec("192.168.1.1", 502, 1, ProtocolType.ModbusRTUOverTCP);
            this.DefaultEthernetSpec = defaultEthernetSpec;
            HasEthernetPort = true;
            EthernetSpecs.Add(defaultEthernetSpec);
            #endregion parse
        }

        /// <summary>
        /// The looked-up spec comes back through the out parameter; the bool tells whether the
        /// port name matched.
        /// </summary>
        public bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec)
        {
            return this.ethernetPortNameSpecDictionary.TryGetValue(portName, out spec);
        }

        /// <summary>
        /// Works like EthernetSpecByPortName, using the serial port dictionary.
        /// </summary>
        public bool SerialPortSpecByPortName(string portName, out IModbusSerialPortSpec spec)
        {
            return this.serialPortNameSpecDictionary.TryGetValue(portName, out spec);
        }
    }
}
