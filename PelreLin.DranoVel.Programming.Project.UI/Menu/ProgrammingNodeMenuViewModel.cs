using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    /// <summary>
    /// Context menu of the project's programming root node: check and compile the project.
    /// </summary>
    public class ProgrammingNodeMenuViewModel : ContextMenuViewModel
    {
        protected ITreeNodeItem Node { get; }
        protected DeviceOperationHolder DeviceOperationHolder { get; }
        protected IPouOptionManager PouOptionManager { get; }
        protected DeviceInfoObject DeviceInfoObject { get; }

        public ProgrammingNodeMenuViewModel(ITreeNodeItem node, DeviceOperationHolder deviceOperationHolder, IPouOptionManager pouOptionManager, DeviceInfoObject deviceInfoObject)
        {
            Node = node;
            DeviceOperationHolder = deviceOperationHolder;
            PouOptionManager = pouOptionManager;
            DeviceInfoObject = deviceInfoObject;
            SetContextMenuCommands();
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            if (command is CheckCommand)
                return DeviceOperationHolder?.CheckOperation;
            if (command is CompileCommand)
                return DeviceOperationHolder?.CompileOperation;
            return null;
        }

        /// <summary>
        /// Fills ContextMenuCommands; the root node's menu has no commands beyond the routed ones.
        /// </summary>
        protected virtual void SetContextMenuCommands()
        {
        }
    }
}
