/*
 * Builds the context menu for the axis setting node, offering Add and Import with a separator
 * between them. GetCommandHandler pairs each chosen entry with a new handler bound to the node
 * given to the constructor. Any other command, including the separator, gets null.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using ImportCommandHandler = PelreLin.DranoVel.Quamevik.Function.Motion.ImportCommandHandler;
using AddCommandHandler = PelreLin.DranoVel.Quamevik.Function.Motion.AddCommandHandler;
using AddCommand = PelreLin.DranoVel.Quamevik.Function.Motion.AddCommand;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting;

namespace PelreLin.DIAStudio.Quamevik.Function.Motion.AxisSetting
{
    public class QuamevikAxisSettingContextMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// Node passed to each Add or Import handler.
        /// </summary>
        private QuamevikAxisSetting axisNode;

        public QuamevikAxisSettingContextMenuViewModel(QuamevikAxisSetting axisNode)
        {
            this.axisNode = axisNode;
            InitialMenuItem();
        }

        /// <summary>
        /// The menu shows entries in the order they are added: Add, separator, Import.
        /// </summary>
        private void InitialMenuItem()
        {
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(AddCommand)));
            ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;
            // AddCommand is aliased to the Motion namespace type, so this test and the GetCommand
            // lookup both use that class.
            if (command is AddCommand)
            {
                commandHandler = new AddCommandHandler(axisNode);
            }
            else if (command is ImportCommand)
            {
                commandHandler = new ImportCommandHandler(axisNode);
            }

            // Null for the separator or any command this menu did not add.
            return commandHandler;
        }
    }
}
