/*
 * Builds the right-click menu for a PLC device node in the project tree. The constructor captures
 * the node, its device and a DeviceInfoObject. AddComandToContextMenuCommand then fills
 * ContextMenuCommands with commands looked up by type from UIFrameworkManager.CommandManager,
 * grouped by separator entries. The private predicates combine the node's own Enable flags with
 * the edit lock in the DeviceInfoObject, so a locked device answers false for every edit action
 * whatever the node allows.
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

    public class PlcDeviceTreeNodeMenu : DeviceContextMenuViewModel
    {
        /// <summary>
        /// Node.
        /// </summary>
        private DeviceTreeNode node;

        /// <summary>
        /// 主站或分站.
        /// </summary>
        private PelreLin.DranoVel.Product.Device.IController controller;
        /// <summary>
        /// Taken from node.Device at construction; CanOnline reads its connection and online flags
        /// each time it runs.
        /// </summary>
        private PelreLin.DranoVel.Product.Device.IDevice device;
        /// <summary>
        /// Source of the CanNotEdit lock read by CanEdit; it must be non-null before any edit
        /// predicate runs.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;
        /// <summary>
        /// 初始化 <see cref="PlcDeviceTreeNodeMenu"/> 類別的新執行個體.
        /// </summary>
        /// <param name="node">DeviceTreeNode.</param>
        public PlcDeviceTreeNodeMenu(DeviceTreeNode node,DeviceInfoObject deviceInfoObject)
        {
            // node is dereferenced two lines below, so a null node throws at construction.
            this.node = node;
            this.device = node.Device;
            this.deviceInfoObject = deviceInfoObject;
            // The as cast leaves controller null when the device does not implement IController.
            this.controller = this.node.Device as PelreLin.DranoVel.Product.Device.IController;
        }

        /// <summary>
        /// 增加Command至 ContextMenu.
        /// </summary>
        protected override void AddComandToContextMenuCommand()
        {
            // Copy
             this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));

            // Paste
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));

            // Delete
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));

            // Check
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            // Menu order as the user sees it: clipboard and delete first, then check and compile,
            // then transfer and connection commands, then properties, then update, each later
            // group opened by the separator added just before it.
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));

            // Compile ALL Program
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));

            // Upload
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));

            //Download
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));

            //Online
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            //Offline
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));

            // Device Property
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));

            // Update
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UpdateDeviceCommand)));
        }
        /// <summary>
        /// Returns false only when the DeviceInfoObject marks the device as not editable; every
        /// clipboard and delete predicate below ANDs its node flag with this.
        /// </summary>
        private bool CanEdit()
        {
            if (deviceInfoObject.CanNotEdit)
            {
                return false;
            }
            return true;
        }

        private bool CanOnline()
        {
            // Online is offered only for a connected device that is not yet online: IsConnected
            // true and IsOnLine false gives true, while a device already online gives false.
            return this.device.IsConnected && !this.device.IsOnLine;
        }
        /// <summary>
        /// 是否可剪下.
        /// </summary>
        private bool IsCuttable()
        {
            // Both conditions must hold: a node with EnableCut true on a device flagged CanNotEdit
            // still returns false.
            return this.node.EnableCut && this.CanEdit();
        }
        /// <summary>
        /// 是否可複製.
        /// </summary>
        private bool IsCopyable()
        {
            return this.node.EnableCopy && this.CanEdit();
        }
        /// <summary>
        /// 是否可貼上.
        /// </summary>
        private bool CanPaste()
        {
            return this.node.EnablePaste && this.CanEdit();
        }
        /// <summary>
        /// 是否可刪除.
        /// </summary>
        private bool CanDelete()
        {
            return this.node.EnableDelete && this.CanEdit();
        }
    }
}
