/*
 * Connects a UI command to the shell view model's offline handling. Run calls OnOffline, and
 * Update enables the command only while CanOffline returns true; both pass null.
 */
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.BribeLor.Commands
{
    /// <summary>
    /// Disconnect Command Handler
    /// </summary>
    public class OfflineCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Shell view model supplied at construction; every call is forwarded to it.
        /// </summary>
        private ShellViewModel viewModel;

        public OfflineCommandHandler(ShellViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public void Run(CommandViewModel command)
        {
            this.viewModel.OnOffline(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.viewModel.CanOffline(null);
        }
    }
}
