/*
 * A context-menu view model for a library device node. It fills its menu with shared Delete, Check
 * and Compile commands and makes deletion depend on the device info's edit lock. The node, its
 * device, the device seen as an IController and the DeviceInfoObject are all captured in the
 * constructor and not reassigned here.
 */
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Quamevik.GUI
{
    public class QUAMEVIKLibDeviceTreeNodeMenu : DeviceContextMenuViewModel
    {
        #region Fields
        DeviceTreeNode node = null;
        private IController controller = null;
        /// <summary>
        /// Taken from node.Device at construction, so a later change of the node's device is not
        /// seen here.
        /// </summary>
        private IDevice device = null;
        /// <summary>
        /// Supplies the CanNotEdit flag that CanEdit inverts.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;
        #endregion

        #region CTOR
        public QUAMEVIKLibDeviceTreeNodeMenu(DeviceTreeNode node, DeviceInfoObject deviceInfoObject)
        {
            this.node = node;
            device = node.Device;
            this.deviceInfoObject = deviceInfoObject;
            // The as-cast leaves controller null when the node's device does not implement
            // IController.
            controller = this.node.Device as IController;
        }
        #endregion
        
        #region Private method
        /// <summary>
        /// Builds the menu in a fixed order: Delete, then a separator, then Check and Compile. Each
        /// command comes from the shared CommandManager by type, so the menu holds the same
        /// instances the rest of the UI uses.
        /// </summary>
        protected override void AddComandToContextMenuCommand()
        {
            DeleteCommand deleteCommand =
                UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)) as DeleteCommand;
            ContextMenuCommands.Add(deleteCommand);
            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            CheckCommand checkCommand =
            UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)) as CheckCommand;
            ContextMenuCommands.Add(checkCommand);

            CompileCommand compileCommand =
            UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)) as CompileCommand;
            ContextMenuCommands.Add(compileCommand);
        }

        /// <summary>
        /// 刪除測試
        /// </summary>
        /// <returns>是否可刪除</returns>
        private bool IsDeleteEnabled()
        {
            // Both conditions must hold: for example, EnableDelete true with CanNotEdit true
            // yields false.
            return node.EnableDelete && CanEdit();
        }

        /// <summary>
        /// 是否可編輯依據
        /// </summary>
        /// <returns></returns>
        private bool CanEdit()
        {
            return !deviceInfoObject.CanNotEdit;
        }
        #endregion
    }
}
