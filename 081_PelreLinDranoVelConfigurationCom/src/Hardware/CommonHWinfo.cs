using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// The main device that a hardware configuration belongs to: its description file, part
    /// number and project tree node.
    /// </summary>
    public class CommonHWinfo
    {
        public DeviceDescription Ddf { get; set; }

        public string mainDevicePartNumber { get; set; }

        public string mainDeviceProjectTreeNodeDisplayName { get; set; }

        public string mainDeviceProjectTreeNodeID { get; set; }

        public bool IsTableViewVisible { get; set; }

        /// <summary>
        /// The hardware configuration reads only the virtual rack mode.
        /// </summary>
        public DevUseRackMode DevRackMode { get; set; } = DevUseRackMode.ENUM_VIRTUAL_RACK_MODE;

        /// <summary>Lets go of the main device's description file (the PLC device, 123, calls it on close).</summary>
        public void Dispose()
        {
            Ddf = null;
        }
    }
}
