/*
 * Tree node that can carry a device. When a device is given, its ID is kept as a string in
 * MappedDeviceId.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Windows;

namespace PelreLin.DranoVel.Network.Configuration
{
    public class NetworkTreeNode : TreeNodeItem
    {
        private IDevice device;
        public IDevice Device { get { return this.device; } }
        /// <summary>
        /// The setter is public, so MappedDeviceId can be assigned even on a node built without a
        /// device.
        /// </summary>
        public string MappedDeviceId { get; set; }
        public NetworkTreeNode(string header, string iconSource = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null) : base(header, null, contextMenuViewModel, toolTip)
        {
        }
        public NetworkTreeNode(IDevice device, string header, string iconSource = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null) : base(header, null, contextMenuViewModel, toolTip)
        {
            this.device = device;
            // With a null device, MappedDeviceId stays null unless it is set later.
            if (device != null)
            {
                this.MappedDeviceId = $"{device.ID}";
            }
        }
    }
}
