/*
 * Collects the Modbus Ethernet specs that a device description declares. The factory method builds
 * the instance. A null description leaves it with no specs, HasEthernetPort false and a null
 * default. Otherwise the communication info's ports are scanned once. Callers then read the list
 * and default spec, or look a spec up by port name.
 */
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Communication.Spec;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.Device.Ethernet
{
    public class EthernetDeviceSpec : IEthernetDeviceSpec
    {
        #region Fields

        private Dictionary<string, IModbusEthernetSpec> ethernetPortNameSpecDictionary;

        #endregion Fields

        #region Properties

        public bool HasEthernetPort { get; protected set; }

        public IModbusEthernetSpec DefaultEthernetSpec { get; protected set; }

        public List<IModbusEthernetSpec> EthernetSpecs { get; protected set; }
        #endregion Properties

        #region Constructors

        public static EthernetDeviceSpec CreateWithDDF(DeviceDescription ddf)
        {
            return new EthernetDeviceSpec(ddf);
        }

        private EthernetDeviceSpec(DeviceDescription ddf)
        {
            this.EthernetSpecs = new List<IModbusEthernetSpec>();
            this.ethernetPortNameSpecDictionary = new Dictionary<string, IModbusEthernetSpec>();
            // The list and dictionary are created before this check, so lookups on an instance
            // built from a null description return false instead of throwing.
            if (ddf is null)
            {
                return;
            }
            var communicationInfo = ddf.ReadCommunicationInfo();
            this.ReloadData(communicationInfo);
        }

        #endregion Constructors

        #region Methods

        private void ReloadData(DDF.Parser.CommunicationInfo communicationInfo)
        {
            var Ports = communicationInfo.Ports;
            // Resets all state first, so the result depends only on the ports passed in.
            this.HasEthernetPort = false;
            this.EthernetSpecs.Clear();
            this.ethernetPortNameSpecDictionary.Clear();

            foreach (var port in Ports)
            {
                if (port.HasEthernetPortItem())
                {
                    IModbusEthernetSpec spec = ModbusEthernetSpec.CreateWithPortItem(communicationInfo.DefaultEthernetPortItem);
                    // Overwritten on each match, so the default ends up as the spec added for the
                    // last port that has an Ethernet item.
                    this.DefaultEthernetSpec = spec;
                    this.EthernetSpecs.Add(spec);
                    // Dictionary.Add throws ArgumentException if two Ethernet ports share a name.
                    this.ethernetPortNameSpecDictionary.Add(port.Name, spec);
                    this.HasEthernetPort = true;
                }
            }
        }

        public bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec)
        {
            return this.ethernetPortNameSpecDictionary.TryGetValue(portName, out spec);
        }

        #endregion Methods
    }
}
