/*
 * Connects a UI command to the shell view model's online handling. Run calls OnOnline, and Update
 * enables the command only while CanOnline returns true; both pass null.
 */
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.BribeLor.Commands
{
    /// <summary>
    /// Online Command Handler
    /// </summary>
    public class OnlineCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Shell view model supplied at construction; every call is forwarded to it.
        /// </summary>
        private ShellViewModel viewModel;

        public OnlineCommandHandler(ShellViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public void Run(CommandViewModel command)
        {
            this.viewModel.OnOnline(null);
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.viewModel.CanOnline(null);
        }
    }
}
