using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library
{
    /// <summary>Routes a framework command to one command of the library manager.</summary>
    public abstract class LibraryManagerCommandHandler : ICommandHandler
    {
        readonly ICommand target;

        protected LibraryManagerCommandHandler(ICommand target)
        {
            this.target = target;
        }

        public void Run(CommandViewModel command)
        {
            target.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = target.CanExecute(null);
        }
    }

    public class AddLibraryCommandHandler : LibraryManagerCommandHandler
    {
        public AddLibraryCommandHandler(LibraryManagerViewModel vm) : base(vm.AddLibraryCommand) { }
    }

    public class DeleteLibraryCommandHandler : LibraryManagerCommandHandler
    {
        public DeleteLibraryCommandHandler(LibraryManagerViewModel vm) : base(vm.DeleteLibraryCommand) { }
    }

    public class UpdateLibHelpCommandHandler : LibraryManagerCommandHandler
    {
        public UpdateLibHelpCommandHandler(LibraryManagerViewModel vm) : base(vm.UpdateLibHelpCommand) { }
    }

    public class LibraryRepositoryCommandHandler : LibraryManagerCommandHandler
    {
        public LibraryRepositoryCommandHandler(LibraryManagerViewModel vm) : base(vm.LibraryRepositoryCommand) { }
    }

    public class PlaceHolderCommandHandler : LibraryManagerCommandHandler
    {
        public PlaceHolderCommandHandler(LibraryManagerViewModel vm) : base(vm.PlaceHolderCommand) { }
    }
}
