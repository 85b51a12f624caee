/*
 * Minimal identity of a VFD card: an ID object, a type string and its device description.
 */
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Communication.Spec;

namespace PelreLin.DranoVel.Vfd.Device.Module
{
    public interface IVfdCard
    {
        object ID { get; }
        string Type { get; }
        IDeviceDescription DeviceDescription { get; }
    }
}
