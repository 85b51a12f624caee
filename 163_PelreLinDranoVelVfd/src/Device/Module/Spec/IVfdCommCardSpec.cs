/*
 * Card spec contract that extends IModbusEthernetSpecContainer. It reports whether an Ethernet
 * port exists, gives the default Ethernet spec, and looks up a spec by port name with a bool for
 * success.
 */
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.Function.Communication.Interface;
using PelreLin.DranoVel.Product.Function.Communication.Restriction;
using PelreLin.DranoVel.Product.Function.Communication.Spec;

namespace PelreLin.DranoVel.Vfd.Device.Module.Spec
{
    public interface IVfdCommCardSpec : IModbusEthernetSpecContainer
    {
        bool HasEthernetPort { get; }
        IModbusEthernetSpec DefaultEthernetSpec { get; }

        bool EthernetSpecByPortName(string portName, out IModbusEthernetSpec spec);
    }
}
