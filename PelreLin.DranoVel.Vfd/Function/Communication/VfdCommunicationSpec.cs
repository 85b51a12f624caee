using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Function.Communication.Spec;
using PelreLin.DranoVel.Vfd.Device.Module.Spec;

namespace PelreLin.DranoVel.Vfd.Function.Communication.Spec
{
    /// <summary>
    /// The drive's ports as its description file gives them; a communication card adds its
    /// Ethernet ports (one card at a time).
    /// </summary>
    public class VfdCommunicationSpec : IVfdCommunicationSpec
    {
        public event Action<IDeviceCommunicationSpec> DefaultEthernetSpecChanged;
        public event Action<IDeviceCommunicationSpec> DefaultSerialPortSpecChanged;

        private IModbusEthernetSpec ownEthernetSpec;
        private readonly Dictionary<string, IModbusSerialPortSpec> serialByName = new Dictionary<string, IModbusSerialPortSpec>();
        private readonly Dictionary<string, IModbusEthernetSpec> ethernetByName = new Dictionary<string, IModbusEthernetSpec>();

        public static VfdCommunicationSpec CreateWithResource(IVfdResource resource)
        {
            return new VfdCommunicationSpec(resource?.DeviceDescription?.ReadCommunicationInfo());
        }

        public static VfdCommunicationSpec CreateWithCommunicationInfo(CommunicationInfo info)
        {
            return new VfdCommunicationSpec(info);
        }

        private VfdCommunicationSpec(CommunicationInfo info)
        {
            EthernetSpecs = new List<IModbusEthernetSpec>();
            SerialPortSpecs = new List<IModbusSerialPortSpec>();
            if (info == null)
                return;
            foreach (Port port in info.Ports)
            {
                if (port.HasSerialPortItem())
                {
                    var spec = ModbusSerialPortSpec.CreateWithCommunicationInfoAndPort(info, port.DefaultPortItem);
                    SerialPortSpecs.Add(spec);
                    serialByName[port.Name] = spec;
                    if (DefaultSerialPortSpec == null)
                        DefaultSerialPortSpec = spec;
                    HasSerialPort = true;
                }
                if (port.HasEthernetPortItem())
                {
                    var spec = ModbusEthernetSpec.CreateWithPortItem(info.DefaultEthernetPortItem);
                    EthernetSpecs.Add(spec);
                    ethernetByName[port.Name] = spec;
                    if (ownEthernetSpec == null)
                        ownEthernetSpec = spec;
                    HasEthernetPort = true;
                }
                if (port.HasUsbPortItem())
                    HasUsbPort = true;
            }
            DefaultEthernetSpec = ownEthernetSpec;
        }

        public bool HasEthernetPort { get; private set; }
        public bool HasSerialPort { get; private set; }
        public bool HasUsbPort { get; private set; }
        public IModbusEthernetSpec DefaultEthernetSpec { get; private set; }
        public IModbusSerialPortSpec DefaultSerialPortSpec { get; private set; }
        public List<IModbusEthernetSpec> EthernetSpecs { get; private set; }
        public List<IModbusSerialPortSpec> SerialPortSpecs { get; private set; }

        /// <summary>Only an Ethernet card; the monitor (MNTR) runs on the drive's serial port.</summary>
        public bool HasEthernetCard => CurrentCommunicaitonCardSpec != null && CurrentCommunicaitonCardSpec.HasEthernetPort;

        public bool HasMNTR => HasSerialPort;

        public IVfdCommCardSpec CurrentCommunicaitonCardSpec { get; private set; }

        public bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec)
        {
            spec = null;
            return portName != null && ethernetByName.TryGetValue(portName, out spec);
        }

        public bool SerialPortSpecByPortName(string portName, out IModbusSerialPortSpec spec)
        {
            spec = null;
            return portName != null && serialByName.TryGetValue(portName, out spec);
        }

        public bool AddAndReplaceVfdCommunicationCard(IVfdCommCardSpec commCardSpec)
        {
            if (commCardSpec == null)
                return false;
            CurrentCommunicaitonCardSpec = commCardSpec;
            if (commCardSpec.HasEthernetPort)
            {
                EthernetSpecs = new List<IModbusEthernetSpec>(commCardSpec.EthernetSpecs);
                DefaultEthernetSpec = commCardSpec.DefaultEthernetSpec;
                HasEthernetPort = true;
                DefaultEthernetSpecChanged?.Invoke(this);
            }
            return true;
        }

        public void RemoveCommunicationCard()
        {
            if (CurrentCommunicaitonCardSpec == null)
                return;
            CurrentCommunicaitonCardSpec = null;
            EthernetSpecs = ownEthernetSpec == null ? new List<IModbusEthernetSpec>() : new List<IModbusEthernetSpec> { ownEthernetSpec };
            DefaultEthernetSpec = ownEthernetSpec;
            HasEthernetPort = ownEthernetSpec != null;
            DefaultEthernetSpecChanged?.Invoke(this);
        }
    }
}
