/*
 * Marks the device configuration node of a device, passing its resource to TcNodeBase and naming
 * the node, and adds no behaviour of its own.
 */
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Tc.Function
{
    public class TcDeviceConfiguration : TcNodeBase
    {
        public const string NODE_NAME = "DeviceConfiguration";
        public TcDeviceConfiguration(ITcResource deviceInfor) : base(deviceInfor)
        {
        }
    }
}
