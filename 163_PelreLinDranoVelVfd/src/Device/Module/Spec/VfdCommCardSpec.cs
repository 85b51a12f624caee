/*
 * Builds the Ethernet communication spec of a VFD card from its device description. The private
 * constructor, reached through CreateWithDDF, reads the communication info. ReloadData turns each
 * port that has an Ethernet item into a Modbus Ethernet spec, kept both in a list and in a lookup
 * by port name. A null description leaves no Ethernet port and empty collections.
 */
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Function.Communication.Spec;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Vfd.Device.Module.Spec
{
    public class VfdCommCardSpec : IVfdCommCardSpec
    {
        /// <summary>
        /// Keyed by port name and filled only by ReloadData, alongside EthernetSpecs.
        /// </summary>
        Dictionary<string, IModbusEthernetSpec> ethernetPortNameSpecDictionary;

        public bool HasEthernetPort { get; protected set; }
        public IModbusEthernetSpec DefaultEthernetSpec { get; protected set; }

        public List<IModbusEthernetSpec> EthernetSpecs { get; protected set; }
        
        public static VfdCommCardSpec CreateWithDDF(DeviceDescription ddf)
        {
            return new VfdCommCardSpec(ddf);

        }

        VfdCommCardSpec(DeviceDescription ddf)
        {
            EthernetSpecs = new List<IModbusEthernetSpec>();
            ethernetPortNameSpecDictionary = new Dictionary<string, IModbusEthernetSpec>();

            if(ddf == null)
            {
                return;
            }

            CommunicationInfo communicationInfo = ddf.ReadCommunicationInfo();
            this.ReloadData(communicationInfo);
        }

        void ReloadData(CommunicationInfo communicationInfo)
        {
            List<Port> ports = communicationInfo.Ports;
            HasEthernetPort = false;
            this.EthernetSpecs.Clear();
            this.ethernetPortNameSpecDictionary.Clear();

            // Every Ethernet spec is created from the communication info's default Ethernet port
            // item. DefaultEthernetSpec ends up as the one made for the last matching port. A
            // repeated port name makes Dictionary.Add throw ArgumentException.
            foreach(Port port in ports)
            {
                if(port.HasEthernetPortItem())
                {
                    IModbusEthernetSpec ethernetSpec = ModbusEthernetSpec.CreateWithPortItem(communicationInfo.DefaultEthernetPortItem);
                    this.DefaultEthernetSpec = ethernetSpec;
                    this.EthernetSpecs.Add(ethernetSpec);
                    this.ethernetPortNameSpecDictionary.Add(port.Name, ethernetSpec);
                    HasEthernetPort = true;
                }
            }
        }

        /// <summary>
        /// The found spec comes back through the out parameter; the bool tells whether the port
        /// name matched.
        /// </summary>
        public bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec)
        {
            return this.ethernetPortNameSpecDictionary.TryGetValue(portName, out spec);
        }
    }
}
