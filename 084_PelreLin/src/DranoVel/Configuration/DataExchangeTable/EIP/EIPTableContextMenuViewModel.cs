/*
 * Builds the right-click menu for the EIP data-exchange table. It holds add, move up and move
 * down, then a separator, then cut, copy, paste and delete, each looked up by type from the
 * framework's command manager. Handler lookup goes straight to the base class.
 */
using PelreLin.DranoVel.Configuration.DataExchangeTable.Command;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public class EIPTableContextMenuViewModel : ContextMenuViewModel
    {
        public EIPTableContextMenuViewModel()
        {
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(AddDataExCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(MoveUpDataExCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(MoveDownDataExCommand)));
            // A CommandViewModel with IsSeparator set sits in the list as a divider rather than an
            // action.
            ContextMenuCommands.Add(new UIFramework.Commands.CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UIFramework.Commands.CutCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UIFramework.Commands.CopyCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UIFramework.Commands.PasteCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UIFramework.Commands.DeleteCommand)));
        }

        public override PelreLin.DranoVel.UIFramework.Commands.ICommandHandler GetCommandHandler(PelreLin.DranoVel.UIFramework.Commands.CommandViewModel command)
        {
            return base.GetCommandHandler(command);
        }
    }
}
