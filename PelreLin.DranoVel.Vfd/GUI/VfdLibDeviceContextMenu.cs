namespace PelreLin.DranoVel.Vfd.GUI
{
    using PelreLin.DranoVel.Product.Device;
    using PelreLin.DranoVel.Product.Modules.TreeNodes;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;

    /// <summary>
    /// The context menu of a VFD library device's tree node: the device menu's commands, as the
    /// library node enables them.
    /// </summary>
    public class VfdLibDeviceContextMenu : VfdDeviceContextMenu
    {
        public VfdLibDeviceContextMenu(IDevice device, DeviceTreeNode node) : base(device, node)
        {
        }
    }
}
