/*
 * Minimal view of an Ethernet-attached device: an identifier object, a type string and its device
 * description.
 */
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Product.Device.Ethernet
{
    public interface IEthernetDevice
    {
        object ID { get; }
        string Type { get; }
        IDeviceDescription DeviceDescription { get; }
    }
}
