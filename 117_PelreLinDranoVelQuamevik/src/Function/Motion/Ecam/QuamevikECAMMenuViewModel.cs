/*
 * Builds the right-click menus for the ECAM tree. One menu serves the ECAM mother node and offers
 * Add, a separator and Import. The other serves a single table node and offers Delete, a
 * separator, Import, Export, another separator and Property. Each menu fills ContextMenuCommands
 * once in its constructor, fetching each command by type from the shared command manager. When a
 * command is clicked, GetCommandHandler maps it to a new handler bound to the node or table
 * context menu that the menu was built for.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.ComponentContainer;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.Ecam
{
    class QuamevikECAMMenuViewModel
    {
        public QuamevikECAMMenuViewModel()
        {
        }
    }

    public class QuamevikECAMMotherNodeMenuViewModel : ContextMenuViewModel
    {
        private QuamevikECAM ecamNode;

        public QuamevikECAMMotherNodeMenuViewModel(QuamevikECAM ecamNode)
        {
            this.ecamNode = ecamNode;
            this.InitialMenuItem();
        }

        private void InitialMenuItem()
        {
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(AddCommand)));

            // A CommandViewModel with only IsSeparator set draws a divider, so Add and Import
            // appear as two groups.
            this.ContextMenuCommands.Add(new CommandViewModel
            {
                IsSeparator = true
            });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            
        }

        /// <summary>
        /// Matches the clicked command by runtime type and builds a fresh handler on each call. Any
        /// command not listed in InitialMenuItem falls through and returns null.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;

            if (command is AddCommand)
            {
                handler = new AddCommandHandler(this.ecamNode);
            }
            else if (command is ImportCommand)
            {
                handler = new ImportCommandHandler(this.ecamNode);
            }

            return handler;
        }
    }

    public class QuamevikECAMTableNodeMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// The table whose actions the handlers run. It is cleared in OnDispose.
        /// </summary>
        private CommonComponentAdapter.IContextMenu ecamTableContextMenu;

        
        public QuamevikECAMTableNodeMenuViewModel(CommonComponentAdapter.IContextMenu ecamTableContextMenu)
        {
            this.ecamTableContextMenu = ecamTableContextMenu;
            this.InitialMenuItem();
        }
        /// <summary>
        /// Builds three groups in order: Delete; Import and Export; Property.
        /// </summary>
        private  void InitialMenuItem()
        {
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UIFramework.Commands.DeleteCommand)));

            this.ContextMenuCommands.Add(new CommandViewModel
            {
                IsSeparator = true
            });

            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));

            this.ContextMenuCommands.Add(new CommandViewModel
            {
                IsSeparator = true
            });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;

            if (command is UIFramework.Commands.DeleteCommand)
            {
                // The delete handler takes an IEdit, so the stored context menu object must also
                // implement IEdit. Otherwise this cast throws InvalidCastException when Delete is
                // chosen.
                handler = new ComponentContainer.DeleteCommandHandler((CommonComponentAdapter.IEdit)this.ecamTableContextMenu);
            }
            else if (command is ImportCommand)
            {
                handler = new ImportCommandHandler(this.ecamTableContextMenu);
            }
            else if (command is ExportCommand)
            {
                handler = new ExportCommandHandler(this.ecamTableContextMenu);
            }
            else if (command is PropertyCommand)
            {
                handler = new ShowPropertyCommandHandler(this.ecamTableContextMenu);
            }
            return handler;
        }

        /// <summary>
        /// Drops the table reference before the base dispose runs, so this view model no longer
        /// keeps the table alive.
        /// </summary>
        protected override void OnDispose()
        {
            this.ecamTableContextMenu = null;
            base.OnDispose();
        }

    }

}
