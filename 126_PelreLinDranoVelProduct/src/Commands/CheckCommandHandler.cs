/*
 * Connects a UI command to the controller's check step. Run forwards to IController.Check, and
 * Update keeps the command enabled whatever the controller reports, such as IsChecking or
 * IsOnline.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Product.Commands
{
    public class CheckCommandHandler : ICommandHandler
    {
        IController controller;

        public CheckCommandHandler(IController controller)
        {
            this.controller = controller;
        }

        public void Run(CommandViewModel command)
        {
            controller.Check();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }
    }
}
