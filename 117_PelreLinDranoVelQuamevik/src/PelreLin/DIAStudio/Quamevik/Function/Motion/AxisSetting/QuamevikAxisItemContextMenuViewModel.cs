/*
 * Builds the right-click menu for a single axis item and decides which handler runs for each
 * entry. The constructor stores the target item and then fills the menu with Delete, Export and
 * Property, with a separator between each pair. Each entry comes from the shared command manager.
 * GetCommandHandler makes a new handler on each call, and each handler is bound to the stored
 * item.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using ShowPropertyCommandHandler = PelreLin.DranoVel.Quamevik.Function.Motion.ShowPropertyCommandHandler;
using ExportCommandHandler = PelreLin.DranoVel.Quamevik.Function.Motion.ExportCommandHandler;
using PelreLin.DranoVel.ComponentContainer;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;

namespace PelreLin.DIAStudio.Quamevik.Function.Motion.AxisSetting
{
    public class QuamevikAxisItemContextMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// Target handed to every handler built in GetCommandHandler; set to null by OnDispose.
        /// </summary>
        IContextMenu axisItemContextMenu;

        public QuamevikAxisItemContextMenuViewModel(IContextMenu axisItem)
        {
            // Assigned before InitialMenuItem so the item is in place before any entry can be
            // chosen.
            axisItemContextMenu = axisItem;
            InitialMenuItem();
        }

        protected override void OnDispose()
        {
            axisItemContextMenu = null;
            base.OnDispose();
        }

        private void InitialMenuItem()
        {
            // The order of these Add calls is the order the entries appear in the menu.
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;
            // The Delete branch casts the item to IEdit, so it throws InvalidCastException if the
            // constructor's object does not implement IEdit.
            if (command is DeleteCommand)
            {
                //删除数据(加入还原)
                commandHandler = new DeleteCommandHandler((IEdit)axisItemContextMenu);
            }
            else if (command is ExportCommand)
            {
                commandHandler = new ExportCommandHandler(axisItemContextMenu);
            }
            else if (command is PropertyCommand)
            {
                commandHandler = new ShowPropertyCommandHandler(axisItemContextMenu);
            }

            // Null when no branch matches, for example for a separator entry.
            return commandHandler;
        }
    }
}
