namespace PelreLin.DranoVel.Motion.Project.UI.Menu
{
    using PelreLin.DIAStudio.UIFramework.Commands;
    using PelreLin.DranoVel.Programming.UI.Utility.Device;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;

    /// <summary>
    /// Context menu of the Motion root node: check and compile, which run the device's own
    /// operations.
    /// </summary>
    public class MotionNodeMenuViewModel : ContextMenuViewModel
    {
        private readonly ITreeNodeItem node;

        private readonly DeviceOperationHolder deviceOperationHolder;

        public MotionNodeMenuViewModel(ITreeNodeItem node, DeviceOperationHolder deviceOperationHolder)
        {
            this.node = node;
            this.deviceOperationHolder = deviceOperationHolder;

            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;
            if (command is CheckCommand)
            {
                handler = deviceOperationHolder?.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                handler = deviceOperationHolder?.CompileOperation;
            }

            return handler;
        }
    }
}
