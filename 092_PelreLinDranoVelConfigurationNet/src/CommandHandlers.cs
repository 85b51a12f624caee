using PelreLin.DranoVel.UIFramework.Commands;


namespace PelreLin.DranoVel.Configuration.NetworkTopology.Base
{
    public class CommandHandler
    {
    }

    /// <summary>
    /// The command handler for "Cut" command.
    /// </summary>
    public class TopologyCutCommandHandler : ICommandHandler
    {
        private NetworkTopologyViewModel vm;

        /// <summary>
        /// The constructor of <see cref="TopologyCutCommandHandler"/>
        /// </summary>
        /// <param name="vm">The view model of network topology.</param>
        public TopologyCutCommandHandler(NetworkTopologyViewModel vm)
        {
            // The handler keeps this view model for its whole lifetime. A null argument is stored
            // as is, so Run and Update would then throw NullReferenceException.
            this.vm = vm;
        }

        /// <summary>
        /// To execute the command.
        /// </summary>
        /// <param name="command"> The command of "Cut".</param>
        public void Run(CommandViewModel command)
        {
            // Run does not check CanExecute first. It relies on the framework invoking it only
            // while Update has left the command enabled.
            vm.CutCommand.Execute(null);
        }

        /// <summary>
        /// To update the status of command.
        /// </summary>
        /// <param name="command">The command of "Cut".</param>
        public void Update(CommandViewModel command)
        {
            // Update passes the same null parameter to CanExecute that Run passes to Execute, so
            // the enabled state matches what Run would do. If one call starts passing a parameter,
            // change both together.
            command.IsEnabled = vm.CutCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// The command handler for "Copy" command.
    /// </summary>
    public class TopologyCopyCommandHandler : ICommandHandler
    {
        private NetworkTopologyViewModel vm;

        /// <summary>
        /// The constructor of <see cref="TopologyCopyCommandHandler"/>.
        /// </summary>
        /// <param name="vm">The view model of network topology.</param>
        public TopologyCopyCommandHandler(NetworkTopologyViewModel vm)
        {
            this.vm = vm;
        }

        /// <summary>
        /// To run/execute the "Copy" command.
        /// </summary>
        /// <param name="command">The command of "Copy"</param>
        public void Run(CommandViewModel command)
        {
            // Copy forwards to the view model with a null parameter, the same one Update checks.
            vm.CopyCommand.Execute(null);
        }

        /// <summary>
        /// To update the status of command.
        /// </summary>
        /// <param name="command">The command of "Copy".</param>
        public void Update(CommandViewModel command)
        {
            // The enabled state is read again on each Update, so it is only as current as the last
            // time the framework called Update.
            command.IsEnabled = vm.CopyCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// The command handler for "Paste" command.
    /// </summary>
    public class TopologyPasteCommandHandler : ICommandHandler
    {
        private NetworkTopologyViewModel vm;

        /// <summary>
        /// The constructor of <see cref="TopologyPasteCommandHandler"/>.
        /// </summary>
        /// <param name="vm">The view model of network topology.</param>
        public TopologyPasteCommandHandler(NetworkTopologyViewModel vm)
        {
            this.vm = vm;
        }

        /// <summary>
        /// To run/execute the "Paste" command.
        /// </summary>
        /// <param name="command">The command of "Paste".</param>
        public void Run(CommandViewModel command)
        {
            vm.PasteCommand.Execute(null);
        }

        /// <summary>
        /// To update the status of command.
        /// </summary>
        /// <param name="command">The command of "Paste".</param>
        public void Update(CommandViewModel command)
        {
            // Paste availability comes entirely from the view model's PasteCommand. This handler
            // adds no condition of its own.
            command.IsEnabled = vm.PasteCommand.CanExecute(null);
        }
    }

    /// <summary>
    /// The command handler for "Delete" command.
    /// </summary>
    public class TopologyDeleteCommandHandler : ICommandHandler
    {
        private NetworkTopologyViewModel vm;

        /// <summary>
        /// The constructor of <see cref="TopologyDeleteCommandHandler"/>.
        /// </summary>
        /// <param name="vm">The view model of network topology.</param>
        public TopologyDeleteCommandHandler(NetworkTopologyViewModel vm)
        {
            this.vm = vm;
        }

        /// <summary>
        /// To run/execute the "Delete" command.
        /// </summary>
        /// <param name="command"> The command of "Delete".</param>
        public void Run(CommandViewModel command)
        {
            vm.DeleteCommand.Execute(null);
        }

        /// <summary>
        /// To update the status of command.
        /// </summary>
        /// <param name="command">The command of "Delete".</param>
        public void Update(CommandViewModel command)
        {
            // Delete follows the same rule as the other handlers: it is enabled exactly when
            // DeleteCommand.CanExecute(null) returns true.
            command.IsEnabled = vm.DeleteCommand.CanExecute(null);
        }
    }
}
