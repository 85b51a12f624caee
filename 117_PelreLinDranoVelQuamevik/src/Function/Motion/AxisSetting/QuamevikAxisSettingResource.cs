/*
 * Bundles the controller resource, parent device name, device description and communication object
 * into one holder passed as a unit to axis-setting code. The constructor only copies its four
 * arguments into public settable properties, so any of them can be replaced later and none is
 * checked for null.
 */
using PelreLin.DranoVel.Quamevik.Function.Communication;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting
{
    public class QuamevikAxisSettingResource
    {
        public IQuamevikControllerResource QuamevikResource { get; set; }
        public string ParentDeviceName { get; set; }
        public IDeviceDescription DeviceDescription { get; set; }
        public IQuamevikCommunication Communication { get; set; }

        public QuamevikAxisSettingResource(IQuamevikControllerResource quamevikResource, string parentDeviceName, IDeviceDescription ddf, IQuamevikCommunication comm)
        {
            QuamevikResource = quamevikResource;
            ParentDeviceName = parentDeviceName;
            DeviceDescription = ddf;
            Communication = comm;
        }
    }
}
