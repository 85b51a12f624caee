/*
 * Ties a UI command to starting an upload from the device. Run calls
 * IDevice.StartUploadFromDevice, and Update leaves the command enabled without consulting
 * IsConnected or IsOnLine.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Product.Commands
{
    public class UploadCommandHandler : ICommandHandler
    {
        IDevice device;

        public UploadCommandHandler(IDevice device)
        {
            this.device = device;
        }

        public void Run(CommandViewModel command)
        {
            device.StartUploadFromDevice();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }
    }
}
