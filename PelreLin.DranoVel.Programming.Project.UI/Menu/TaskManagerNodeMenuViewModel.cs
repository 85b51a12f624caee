using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    /// <summary>
    /// Context menu of the task manager node: open it, check and compile the project.
    /// </summary>
    public class TaskManagerNodeMenuViewModel : ContextMenuViewModel
    {
        readonly ITreeNodeItem node;
        readonly DeviceOperationHolder deviceOperationHolder;

        public TaskManagerNodeMenuViewModel(ITreeNodeItem node, DeviceOperationHolder deviceOperationHolder)
        {
            this.node = node;
            this.deviceOperationHolder = deviceOperationHolder;
            var open = UIFramework.Mvvm.DelegateCommandFactory.Create(() => this.node.DoubleClick?.Invoke());
            ContextMenuCommands.Add(new CommandViewModel("Open", open) { Key = "BOP_Open", IsEnabled = true });
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            ContextMenuCommands.Add(UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            if (command is CheckCommand)
                return deviceOperationHolder?.CheckOperation;
            if (command is CompileCommand)
                return deviceOperationHolder?.CompileOperation;
            return null;
        }
    }
}
