using System;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Product.Commands
{
    /// <summary>
    /// Takes the device offline. The enabled state comes from the predicate given at construction.
    /// </summary>
    public class OfflineCommandHandler : ICommandHandler
    {
        IDevice device;
        bool canExcute;

        /// <summary>
        /// The predicate is called exactly once, here. Later changes in its result never reach
        /// Update.
        /// </summary>
        public OfflineCommandHandler(IDevice device, Func<bool> canExcute)
        {
            this.device = device;
            this.canExcute = canExcute();
        }

        public void Run(CommandViewModel command)
        {
            device.Offline();
        }

        /// <summary>
        /// Reports the value captured at construction, not a fresh call of the predicate.
        /// </summary>
        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.canExcute;
        }
    }
}
