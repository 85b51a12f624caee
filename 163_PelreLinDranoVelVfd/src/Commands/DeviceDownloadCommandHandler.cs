/*
 * When Run is called, opens a modal window showing a new DownloadItemView, titled with the device
 * name followed by " Download View". Update does nothing, and the device is used only for that
 * title.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System.Windows;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Vfd.Commands
{
    [System.Obsolete]
    public class DeviceDownloadCommandHandler : ICommandHandler
    {
        private readonly IDevice _device;

        public DeviceDownloadCommandHandler(IDevice device)
        {
            _device = device;
        }

        public void Run(CommandViewModel command)
        {
            var da = new DownloadItemView();

            WindowService.CreateWindow(_device.Name.ToString() + " Download View", da).ShowDialog();
        }

        public void Update(CommandViewModel command)
        {
        }
    }
}
