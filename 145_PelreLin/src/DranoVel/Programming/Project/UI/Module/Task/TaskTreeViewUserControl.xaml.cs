/*
 * Six near-identical handlers each connect a CommandViewModel to the matching command on a
 * TaskManagerViewModel: cut, copy, paste, delete, undo and redo. Run executes that view-model
 * command with a null parameter. Update copies the result of its CanExecute(null) into the
 * CommandViewModel's IsEnabled flag. Run does not check CanExecute, so the enabled state shown
 * comes only from Update calls.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    public class CutCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Set once by the constructor; one view-model instance can be shared by all six handlers
        /// so they act on the same state.
        /// </summary>
        private TaskManagerViewModel vm;

        public CutCommandHandler(TaskManagerViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            // The CommandViewModel argument is not used; the view-model command always receives
            // null as its parameter.
            vm.CutCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            // Queries CanExecute with the same null parameter that Run passes, so the enabled
            // state matches the call Run will make.
            command.IsEnabled = vm.CutCommand.CanExecute(null);
        }
    }

    public class CopyCommandHandler : ICommandHandler
    {
        private TaskManagerViewModel vm;

        public CopyCommandHandler(TaskManagerViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.CopyCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.CopyCommand.CanExecute(null);
        }
    }

    public class PasteCommandHandler : ICommandHandler
    {
        private TaskManagerViewModel vm;

        public PasteCommandHandler(TaskManagerViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.PasteCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.PasteCommand.CanExecute(null);
        }
    }

    public class DeleteCommandHandler : ICommandHandler
    {
        private TaskManagerViewModel vm;

        public DeleteCommandHandler(TaskManagerViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.DeleteCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.DeleteCommand.CanExecute(null);
        }
    }

    public class UndoCommandHandler : ICommandHandler
    {
        private TaskManagerViewModel vm;

        public UndoCommandHandler(TaskManagerViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            // Same pattern as the other handlers; undo goes through the view-model's own
            // UndoCommand.
            vm.UndoCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            // IsEnabled reflects CanExecute only as of this call and changes only when Update runs
            // again.
            command.IsEnabled = vm.UndoCommand.CanExecute(null);
        }
    }

    public class RedoCommandHandler : ICommandHandler
    {
        private TaskManagerViewModel vm;

        public RedoCommandHandler(TaskManagerViewModel vm)
        {
            this.vm = vm;
        }

        public void Run(CommandViewModel command)
        {
            vm.RedoCommand.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.RedoCommand.CanExecute(null);
        }
    }
}
