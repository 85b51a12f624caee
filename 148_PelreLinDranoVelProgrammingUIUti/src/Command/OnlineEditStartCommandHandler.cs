/*
 * Binds the online-edit start command to IOnlineEditFunction. Run calls OnlineEditStart, and
 * Update copies the OnlineEditStartEnabled property into the command's IsEnabled.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class OnlineEditStartCommandHandler: ICommandHandler
    {
        private IOnlineEditFunction vm;

        public OnlineEditStartCommandHandler(IOnlineEditFunction vm)
        {
            this.vm = vm;
        }
        public void Run(CommandViewModel command)
        {
            vm.OnlineEditStart();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = vm.OnlineEditStartEnabled;
        }
    }
}
