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
        Func<bool> canExcutePredicate;

        /// <summary>
        /// The predicate is called here and again on each Update, so later changes in its result
        /// reach Update.
        /// </summary>
        public OfflineCommandHandler(IDevice device, Func<bool> canExcute)
        {
            this.device = device;
            this.canExcutePredicate = canExcute;
            this.canExcute = canExcute();
        }

        public void Run(CommandViewModel command)
        {
            device.Offline();
        }

        /// <summary>
        /// Reports the result of a fresh call of the predicate.
        /// </summary>
        public void Update(CommandViewModel command)
        {
            this.canExcute = this.canExcutePredicate();
            command.IsEnabled = this.canExcute;
        }
    }
}
