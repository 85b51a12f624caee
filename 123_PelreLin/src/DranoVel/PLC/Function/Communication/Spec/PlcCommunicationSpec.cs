/*
 * Turns a communication description into per-port Modbus specs for Ethernet, serial and USB ports.
 * The specs can come from a PLC resource through CreateWithResource, or from a device description
 * through ScmCommunicationSpec, which reads the English-language info. ReloadData clears the
 * flags, lists and name maps and then classifies each port. A single port can add to more than one
 * list because the three checks are independent. The name maps back SerialPortSpecByPortName and
 * EthernetSpecByPortName.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Communication.Spec;
using PelreLin.DranoVel.Plc.Function.Communication.Spec;
using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;

namespace PelreLin.DranoVel.Plc.Function.Communication.Spec
{
    public class PlcCommunicationSpec : IPlcCommunicationSpec, IDeviceCommunicationSpec
    {
        public bool HasEthernetPort { get; protected set; }
        public bool HasSerialPort { get; protected set; }
        public bool HasUsbPort { get; protected set; }

        /// <summary>
        /// USB specs share this serial map with serial-port specs, so a USB port and a serial port
        /// with the same name cannot both be stored.
        /// </summary>
        private Dictionary<string, IModbusSerialPortSpec> serialPortNameSpecDictionary = new Dictionary<string, IModbusSerialPortSpec>();
        private Dictionary<string, IModbusEthernetSpec> ethernetPortNameSpecDictionary = new Dictionary<string, IModbusEthernetSpec>();

        public IModbusEthernetSpec DefaultEthernetSpec { get; protected set; }
        public IModbusSerialPortSpec DefaultSerialPortSpec { get; protected set; }

        public List<IModbusEthernetSpec> EthernetSpecs { get; protected set; } = new List<IModbusEthernetSpec>();
        public List<IModbusSerialPortSpec> SerialPortSpecs { get; protected set; } = new List<IModbusSerialPortSpec>();
        public List<byte> EthernetPortIds { get; protected set; } = new List<byte>();

        //
        // 摘要:
        //     DefaultEthernetSpec changed handler.
        public event Action<IDeviceCommunicationSpec> DefaultEthernetSpecChanged;
        //
        // 摘要:
        //     DefaultSerialPortSpec changed handler.
        public event Action<IDeviceCommunicationSpec> DefaultSerialPortSpecChanged;

        public static PlcCommunicationSpec CreateWithResource(IPlcResource resource)
        {
            return new PlcCommunicationSpec(resource);
        }

        protected PlcCommunicationSpec(IPlcResource resource)
        {
            this.ReloadData(resource.ReadCommunicationInfo());
        }

        protected PlcCommunicationSpec(CommunicationInfo communicationInfo)
        {
            this.ReloadData(communicationInfo);
        }

        private void ReloadData(CommunicationInfo communicationInfo)
        {
            var ports = communicationInfo.Ports;
            // Everything is cleared first so that a reload reflects only the new description. The
            // defaults are overwritten only by ports that set them.
            this.HasEthernetPort = false;
            this.HasSerialPort = false;
            this.HasUsbPort = false;
            this.EthernetSpecs.Clear();
            this.SerialPortSpecs.Clear();
            this.EthernetPortIds.Clear();
            this.serialPortNameSpecDictionary.Clear();
            this.ethernetPortNameSpecDictionary.Clear();

            foreach (var port in ports)
            {
                if (port.HasEthernetPortItem())
                {
                    // Each Ethernet spec is built from the description's DefaultEthernetPortItem,
                    // not from the port's own item. The last Ethernet port in the loop becomes the
                    // default.
                    IModbusEthernetSpec spec = PelreLin.DranoVel.Product.Function.Communication.Spec.ModbusEthernetSpec.CreateWithPortItem(communicationInfo.DefaultEthernetPortItem);
                    this.DefaultEthernetSpec = spec;
                    this.HasEthernetPort = true;
                    this.EthernetSpecs.Add(spec);

                    // When Ethernet names repeat, the first port's spec stays in the map, but
                    // every port's spec is still added to the list.
                    if (!this.ethernetPortNameSpecDictionary.ContainsKey(port.Name))
                    {
                        this.ethernetPortNameSpecDictionary.Add(port.Name, spec);
                    }

                    // In an unchecked context, the byte cast keeps only the low eight bits, so an
                    // Id of 256 becomes 0.
                    this.EthernetPortIds.Add((byte)port.Id);
                }
                if (port.HasSerialPortItem())
                {
                    PortItem portItem = port.DefaultPortItem;
                    IModbusSerialPortSpec spec = PelreLin.DranoVel.Product.Function.Communication.Spec.ModbusSerialPortSpec.CreateWithCommunicationInfoAndPort(
                        communicationInfo,
                        portItem);

                    this.HasSerialPort = true;
                    this.SerialPortSpecs.Add(spec);
                    // This Add has no ContainsKey guard, so a repeated serial port name throws
                    // ArgumentException.
                    this.serialPortNameSpecDictionary.Add(port.Name, spec);
                }
                if (port.HasUsbPortItem())
                {
                    PortItem portItem = port.DefaultPortItem;
                    IModbusSerialPortSpec spec = PelreLin.DranoVel.Product.Function.Communication.Spec.ModbusSerialPortSpec.CreateWithCommunicationInfoAndPort(
                        communicationInfo,
                        portItem);
                    // A USB spec is kept only for the IA protocol; for any other protocol it is
                    // built and dropped. The last such port sets DefaultSerialPortSpec, which
                    // serial ports never set.
                    if (portItem.Protocol == IAProtocolType.IA_Protocol)
                    {
                        this.HasUsbPort = true;
                        this.SerialPortSpecs.Add(spec);
                        if (!this.serialPortNameSpecDictionary.ContainsKey(port.Name))
                        {
                            this.serialPortNameSpecDictionary.Add(port.Name, spec);
                        }
                        this.DefaultSerialPortSpec = spec;
                    }
                }                
            }
        }

        public bool SerialPortSpecByPortName(string portName, out IModbusSerialPortSpec spec)
        {
            // Returns false with a null spec when the name is absent. TryGetValue throws
            // ArgumentNullException for a null name.
            return this.serialPortNameSpecDictionary.TryGetValue(portName, out spec);
        }
        
        public bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec)
        {
            // Same lookup rules as the serial version, applied to the Ethernet map.
            return this.ethernetPortNameSpecDictionary.TryGetValue(portName, out spec);
        }
    }

    public class ScmCommunicationSpec : PlcCommunicationSpec
    {
        /// <summary>
        /// The communication info is always read in English from the device description.
        /// </summary>
        public ScmCommunicationSpec(PelreLin.DranoVel.Product.DDF.DeviceDescription ddf) : base(ddf.ReadCommunicationInfo(LanguageType.EN_US))
        {
        }
    }
}
