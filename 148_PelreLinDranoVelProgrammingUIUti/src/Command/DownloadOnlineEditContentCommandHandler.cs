/*
 * Links a command to an IOnlineEditFunction. Run starts the content download, and Update enables
 * the command only while OnlineEditEnabled is true.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class DownloadOnlineEditContentCommandHandler : ICommandHandler
    {
        private IOnlineEditFunction vm;
        /// <summary>
        /// vm is stored without a null check. A null argument therefore shows up only as a
        /// NullReferenceException on the first Run or Update.
        /// </summary>
        public DownloadOnlineEditContentCommandHandler(IOnlineEditFunction vm)
        {
            this.vm = vm;
        }
        public void Run(CommandViewModel command)
        {
            this.vm.DownloadOnlineEditContent();
        }
        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.vm.OnlineEditEnabled;
        }
    }
}
