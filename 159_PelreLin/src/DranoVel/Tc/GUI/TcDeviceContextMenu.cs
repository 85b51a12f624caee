/*
 * Builds the right-click menu for a device tree node. The constructor stores the node and then
 * fills ContextMenuCommands with eight commands taken from the shared command manager, in a fixed
 * order. A separator follows any entry that is a delete, download or offline command. Disposal
 * runs the base cleanup at most once, whether it is called directly or from the finalizer.
 */
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Tc.GUI
{
    class TcDeviceContextMenu : ContextMenuViewModel
    {
        /// <summary>
        /// Device node this menu belongs to; the Can* helpers read its Enable flags and need it to
        /// be non-null.
        /// </summary>
        private DeviceTreeNode node = null;

        public TcDeviceContextMenu(DeviceTreeNode node)
        {
            this.node = node;

            AddMenu();
        }

        private bool disposedValue = false; // 要偵測多餘的呼叫

        private bool CanCut()
        {
            return this.node.EnableCut;
        }

        private bool CanCopy()
        {
            return this.node.EnableCopy;
        }

        private bool CanPaste()
        {
            return this.node.EnablePaste;
        }

        private bool CanDelete()
        {
            return this.node.EnableDelete;
        }

        private IEnumerable<ICommandModel> GetContextCommands()
        {
            // Each command is looked up by its type in the framework-wide command manager, so this
            // menu holds the manager's instances rather than creating its own.
            CommandViewModel copyCommand = UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand));
            CommandViewModel pasteCommand = UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand));
            CommandViewModel deleteCommand = UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand));
            CommandViewModel uploadCommand = UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand));
            CommandViewModel downloadCommand = UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand));
            CommandViewModel onlineCommand = UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand));
            CommandViewModel offlineCommand = UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand));
            CommandViewModel updateDeviceCommand = UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(UpdateDeviceCommand));

            // Array order is the menu order: copy, paste, delete, upload, download, online,
            // offline, update device.
            return new CommandViewModel[] {
                copyCommand,
                pasteCommand,
                deleteCommand,
                uploadCommand,
                downloadCommand,
                onlineCommand,
                offlineCommand,
                updateDeviceCommand };
        }

        protected override void OnDispose()
        {
            // The flag makes a second call a no-op, for example an explicit dispose followed later
            // by the finalizer, so base.OnDispose runs only once.
            if (!this.disposedValue)
            {
                base.OnDispose();
                this.disposedValue = true;
            }
        }

        ~TcDeviceContextMenu()
        {
            OnDispose();
        }

        private void AddMenu()
        {
            foreach (ICommandModel command in GetContextCommands())
            {
                this.ContextMenuCommands.Add(command);

                // A separator is added after any command that is an instance of one of these three
                // types, which splits the menu into groups.
                if (command is DeleteCommand || command is DownloadCommand || command is OfflineCommand)
                {
                    this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
                }
            }
        }
    }
}
