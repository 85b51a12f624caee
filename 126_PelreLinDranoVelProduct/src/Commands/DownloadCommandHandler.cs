/*
 * Ties a UI command to starting a download to the device. Run calls IDevice.StartDownloadToDevice,
 * and Update leaves the command enabled without consulting IsConnected or IsOnLine.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Product.Commands
{
    public class DownloadCommandHandler : ICommandHandler
    {
        IDevice device;

        public DownloadCommandHandler(IDevice device)
        {
            this.device = device;
        }

        public void Run(CommandViewModel command)
        {
            device.StartDownloadToDevice();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }
    }
}
