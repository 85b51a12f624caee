/*
 * Communication spec for a device reached at a single Ethernet address. Construction and
 * ReloadData both reset every flag, list and lookup, then create one Modbus Ethernet spec from the
 * IP, port and station number. That spec becomes the default and is registered under the name
 * "Ethernet", while serial and USB stay unavailable. ReloadData can be called again to rebuild
 * with new values, which replaces the default.
 */
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.Function.Communication.Spec;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.Device.General.Communication.Spec
{
    public class GeneralCommunicationSpec : IDeviceCommunicationSpec
    {
        private Dictionary<string, IModbusSerialPortSpec> serialPortNameSpecDictionary;

        private Dictionary<string, IModbusEthernetSpec> ethernetPortNameSpecDictionary;

        #region Properties

        public bool HasEthernetPort { get; protected set; }

        public bool HasSerialPort { get; protected set; }

        public bool HasUsbPort { get; protected set; }

        public IModbusEthernetSpec DefaultEthernetSpec { get; protected set; }

        public IModbusSerialPortSpec DefaultSerialPortSpec { get; protected set; }

        public List<IModbusEthernetSpec> EthernetSpecs { get; protected set; }

        public List<IModbusSerialPortSpec> SerialPortSpecs { get; protected set; }

        public event Action<IDeviceCommunicationSpec> DefaultEthernetSpecChanged;

        public event Action<IDeviceCommunicationSpec> DefaultSerialPortSpecChanged;

        #endregion

        /// <summary>
        /// port defaults to 502, the standard Modbus TCP port, and the station number is a byte, so
        /// it ranges from 0 to 255.
        /// </summary>
        public GeneralCommunicationSpec(byte stationNumber, string ipAddress, int port = 502)
        {
            // All collections must exist before ReloadData runs, because it clears them first.
            serialPortNameSpecDictionary = new Dictionary<string, IModbusSerialPortSpec>();
            ethernetPortNameSpecDictionary = new Dictionary<string, IModbusEthernetSpec>();
            EthernetSpecs = new List<IModbusEthernetSpec>();
            SerialPortSpecs = new List<IModbusSerialPortSpec>();
            ReloadData(stationNumber, ipAddress, port);
        }

        #region Reload Data

        /// <summary>
        /// 以站號、IP與Port重建
        /// </summary>
        /// <param name="stationNumber">站號</param>
        /// <param name="ipAddress">IP</param>
        /// <param name="port">Port no.</param>
        public void ReloadData(byte stationNumber, string ipAddress, int port = 502)
        {
            // Clearing before rebuilding means a second call leaves only the new Ethernet entry;
            // without the clears, Add below would throw on the existing "Ethernet" key.
            HasEthernetPort = false;
            HasSerialPort = false;
            HasUsbPort = false;
            EthernetSpecs.Clear();
            SerialPortSpecs.Clear();
            serialPortNameSpecDictionary.Clear();
            ethernetPortNameSpecDictionary.Clear();

            HasEthernetPort = true;
            DefaultEthernetSpec = new ModbusEthernetSpec(ipAddress, port, stationNumber);
            // The dictionary uses the default comparer, so a lookup matches only the exact,
            // case-sensitive name "Ethernet".
            ethernetPortNameSpecDictionary.Add("Ethernet", DefaultEthernetSpec);



        }

        #endregion

        #region Methods

        public bool SerialPortSpecByPortName(string portName, out IModbusSerialPortSpec spec)
        {
            // Always false, because nothing in this class ever adds to the serial dictionary.
            return serialPortNameSpecDictionary.TryGetValue(portName, out spec);
        }


        public bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec)
        {
            return ethernetPortNameSpecDictionary.TryGetValue(portName, out spec);
        }

        #endregion
    }
}
