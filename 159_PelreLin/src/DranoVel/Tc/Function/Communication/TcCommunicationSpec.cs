/*
 * Builds and holds the Modbus communication settings of a device from the communication info its
 * resource reads. The private constructor is reached only through CreateWithResource. It creates
 * empty name lookups and spec lists, then calls ReloadData once with
 * resource.ReadCommunicationInfo(). ReloadData resets the port flags and collections, marks a
 * serial port as present and derives StandardSpec from the default item of the first listed port,
 * which also becomes DefaultSerialPortSpec. The two port-name lookups answer from dictionaries
 * that ReloadData clears on each load.
 */
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Function.Communication.Spec;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Tc.Function.Communication
{
    public class TcCommunicationSpec : ITcCommunicationSpec
    {
        #region Properties
        public event Action<IDeviceCommunicationSpec> DefaultEthernetSpecChanged;
        public event Action<IDeviceCommunicationSpec> DefaultSerialPortSpecChanged;

        /// <summary>
        /// The only way to build an instance; because the constructor is private, every instance
        /// has loaded its data once before it is returned.
        /// </summary>
        public static TcCommunicationSpec CreateWithResource(ITcCommunicationResource resource)
        {
            return new TcCommunicationSpec(resource);
        }

        private readonly ITcCommunicationResource resource;

        /// <summary>
        /// Lookup by port name used by SerialPortSpecByPortName; ReloadData empties it on each
        /// load.
        /// </summary>
        private readonly Dictionary<string, IModbusSerialPortSpec> serialPortNameSpecDictionary;

        /// <summary>
        /// Lookup by port name used by EthernetSpecByPortName; ReloadData empties it on each load.
        /// </summary>
        private readonly Dictionary<string, IModbusEthernetSpec> ethernetPortNameSpecDictionary;

        public bool HasEthernetPort { get; protected set; }
        public bool HasSerialPort { get; protected set; }
        public bool HasUsbPort { get; protected set; }

        public IModbusEthernetSpec DefaultEthernetSpec { get; protected set; }
        public IModbusSerialPortSpec DefaultSerialPortSpec { get; protected set; }
        public IModbusSerialPortSpec StandardSpec { get; private set; }

        public List<IModbusEthernetSpec> EthernetSpecs { get; protected set; }
        public List<IModbusSerialPortSpec> SerialPortSpecs { get; protected set; }
        #endregion

        private TcCommunicationSpec(ITcCommunicationResource resource)
        {
            this.resource = resource;

            serialPortNameSpecDictionary = new Dictionary<string, IModbusSerialPortSpec>();
            ethernetPortNameSpecDictionary = new Dictionary<string, IModbusEthernetSpec>();

            EthernetSpecs = new List<IModbusEthernetSpec>();
            SerialPortSpecs = new List<IModbusSerialPortSpec>();

            // Must come after the collections above are created, since ReloadData clears them.
            ReloadData(resource.ReadCommunicationInfo());
        }

        private void ReloadData(CommunicationInfo communicationInfo)
        {
            // Every flag and collection is reset first so a reload starts from nothing; only the
            // serial flag is set again below.
            HasEthernetPort = false;
            HasSerialPort = false;
            HasUsbPort = false;

            EthernetSpecs.Clear();
            SerialPortSpecs.Clear();

            serialPortNameSpecDictionary.Clear();
            ethernetPortNameSpecDictionary.Clear();


            HasSerialPort = true;
            // Uses the first entry of communicationInfo.Ports; FirstOrDefault yields null for an
            // empty list, so at least one port is needed here.
            StandardSpec = ModbusSerialPortSpec.CreateWithCommunicationInfoAndPort(communicationInfo, communicationInfo.Ports.FirstOrDefault().DefaultPortItem);

            //for serialPort
            DefaultSerialPortSpec = StandardSpec;
        }

        public bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec)
        {
            // Reports whether the port name is known; the found spec comes back through the out
            // parameter.
            return this.ethernetPortNameSpecDictionary.TryGetValue(portName, out spec);
        }

        /// <summary>
        /// Works like EthernetSpecByPortName for serial ports: false and a null spec when the name
        /// is not a key, and Dictionary throws ArgumentNullException for a null name.
        /// </summary>
        public bool SerialPortSpecByPortName(string portName, out IModbusSerialPortSpec spec)
        {
            return this.serialPortNameSpecDictionary.TryGetValue(portName, out spec);
        }
    }
}
