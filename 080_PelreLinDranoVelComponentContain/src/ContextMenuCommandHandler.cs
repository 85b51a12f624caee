/*
 * Routes redo and undo commands to an IContextMenu. The rerouter builds a new handler on every
 * lookup. Update enables the command from CanRedo or CanUndo, and Run calls Redo or Undo.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.ComponentContainer
{
    /// <summary>
    /// Serves only as an outer class that groups the two nested handlers.
    /// </summary>
    public class ContainerCommandHandler
    {
        public class RedoCommandHandler : ICommandHandler
        {
            private IContextMenu vm;

            public RedoCommandHandler(IContextMenu vm)
            {
                this.vm = vm;
            }

            public void Run(CommandViewModel command)
            {
                vm.Redo();
            }

            public void Update(CommandViewModel command)
            {
                // The enabled state is read again from the context menu on every Update, so it
                // tracks the current undo history.
                command.IsEnabled = vm.CanRedo();
            }
        }

        public class UndoCommandHandler : ICommandHandler
        {
            private IContextMenu vm;

            public UndoCommandHandler(IContextMenu vm)
            {
                this.vm = vm;
            }

            public void Run(CommandViewModel command)
            {
                vm.Undo();
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = vm.CanUndo();
            }
        }
    }

    public class ContextMenuCommandHandler : ICommandRerouter
    {
        private readonly IContextMenu _editor;

        public ContextMenuCommandHandler(IContextMenu editor)
        {
            _editor = editor;
        }

        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;
            // Any command other than redo or undo gets null, which tells the caller that this
            // rerouter does not handle it.
            if (command is RedoCommand)
            {
                commandHandler = new ContainerCommandHandler.RedoCommandHandler(_editor);
            }
            else if (command is UndoCommand)
            {
                commandHandler = new ContainerCommandHandler.UndoCommandHandler(_editor);
            }
            return commandHandler;
        }
    }
}
