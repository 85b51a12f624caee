/*
 * Builds a context menu holding an Enable command, a separator and a Disable command, and maps a
 * chosen command to a handler bound to the menu given at construction.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.CommonComponentAdapter;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT.Utility
{
    public class CornerNodeMenuVM : ContextMenuViewModel
    {
        private IContextMenu menu;

        public CornerNodeMenuVM(IContextMenu contextMenu) {
            menu = contextMenu;
            InitialMenuItem();
        }

        private void InitialMenuItem() {
            // Commands come from the shared command manager by type, so GetCommandHandler can
            // match them by their runtime type.
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(Function.Motion.EnableCommand)));
            ContextMenuCommands.Add(new CommandViewModel() {IsSeparator=true});
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(Function.Motion.DisableCommand)));
        }

        /// <summary>
        /// Any command other than Enable or Disable, the separator included, yields a null handler.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command) {
            ICommandHandler commandHandler = null;
            if (command is Function.Motion.EnableCommand) {
                commandHandler = new Motion.EnableCommandHandler(menu);
            }
            else if (command is Function.Motion.DisableCommand) {
                commandHandler = new Motion.DisableCommandHandler(menu);
            }
            return commandHandler;
        }
    }
}
