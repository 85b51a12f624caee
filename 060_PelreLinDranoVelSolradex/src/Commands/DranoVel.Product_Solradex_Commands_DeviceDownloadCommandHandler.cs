/*
 * Command handler that opens a modal download window each time it runs.
 */
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;

namespace PelreLin.DranoVel.Solradex.Commands
{
    [Obsolete()]
    public class DeviceDownloadCommandHandler : ICommandHandler
    {
        private readonly IDevice _device;
        public DeviceDownloadCommandHandler(IDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// ShowDialog blocks until the window is closed, and a new DownloadItemView is built on
        /// every run.
        /// </summary>
        public void Run(CommandViewModel command)
        {
            WindowService.CreateWindow("Test - Download View", new DownloadItemView()).ShowDialog();
        }

        /// <summary>
        /// Left empty, so the command's state is never changed by this handler.
        /// </summary>
        public void Update(CommandViewModel command)
        {
        }
    }
}
