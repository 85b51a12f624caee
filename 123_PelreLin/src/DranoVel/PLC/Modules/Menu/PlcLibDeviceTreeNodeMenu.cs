/*
 * Builds a reduced right-click menu for a PLC library device node: Delete, then after a separator
 * Check and Compile, each command fetched by type from UIFrameworkManager.CommandManager. The
 * fields and predicates mirror PlcDeviceTreeNodeMenu; edit rights come from the node's
 * EnableDelete flag together with the CanNotEdit lock in the DeviceInfoObject.
 */
namespace PelreLin.DranoVel.Plc.Modules.Menu
{
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.Product.Modules.TreeNodes;
    using PelreLin.DranoVel.Programming.UI.Utility.Device;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DIAStudio.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;

    public class PlcLibDeviceTreeNodeMenu : DeviceContextMenuViewModel
    {
        /// <summary>
        /// Node.
        /// </summary>
        private DeviceTreeNode node;

        /// <summary>
        /// 主站或分站.
        /// </summary>
        private PelreLin.DranoVel.Product.Device.IController controller;
        private PelreLin.DranoVel.Product.Device.IDevice device;
        private DeviceInfoObject deviceInfoObject;
        /// <summary>
        /// 初始化 <see cref="PlcLibDeviceTreeNodeMenu"/> 類別的新執行個體.
        /// </summary>
        /// <param name="node">DeviceTreeNode.</param>
        public PlcLibDeviceTreeNodeMenu(DeviceTreeNode node, DeviceInfoObject deviceInfoObject)
        {
            this.node = node;
            this.device = node.Device;
            this.deviceInfoObject = deviceInfoObject;
            // controller stays null when the device is not an IController; node must be non-null,
            // since node.Device is read above.
            this.controller = this.node.Device as PelreLin.DranoVel.Product.Device.IController;
        }

        /// <summary>
        /// 增加Command至 ContextMenu.
        /// </summary>
        protected override void AddComandToContextMenuCommand()
        {
            // Delete
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));

            // Check
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));

            // Compile ALL Program
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
        }
        private bool CanEdit()
        {
            // A true CanNotEdit blocks every edit action regardless of the node's own flags.
            if (deviceInfoObject.CanNotEdit)
            {
                return false;
            }
            return true;
        }

        private bool CanOnline()
        {
            // True only while the device is connected but not yet online.
            return this.device.IsConnected && !this.device.IsOnLine;
        }
        /// <summary>
        /// 是否可刪除.
        /// </summary>
        private bool CanDelete()
        {
            // Deletion needs both the node's EnableDelete flag and an editable device.
            return this.node.EnableDelete && this.CanEdit();
        }
    }

}
