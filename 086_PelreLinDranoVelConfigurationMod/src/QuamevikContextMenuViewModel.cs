/*
 * Builds the module designer's context menu: the parameter editor command, a separator, then cut,
 * copy, paste and delete. Each command is fetched from the framework's command manager by command
 * type. Handler lookup is left to the base class.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    public class QuamevikContextMenuViewModel : ContextMenuViewModel
    {
        public QuamevikContextMenuViewModel() : base() 
        {
            // The order of the Add calls is the order of entries in the menu. The separator is a
            // plain CommandViewModel with IsSeparator set, not a registered command.
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OpenParameterViewCommand)));

            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
        }
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return base.GetCommandHandler(command);
        }
    }
}
