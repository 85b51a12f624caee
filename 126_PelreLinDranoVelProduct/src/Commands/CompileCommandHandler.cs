/*
 * Connects a UI command to the controller's compile step. Run forwards to IController.Compile, and
 * Update keeps the command enabled whatever the controller reports, such as IsCompiling or
 * IsOnline.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Product.Commands
{
    public class CompileCommandHandler : ICommandHandler
    {
        IController controller;

        public CompileCommandHandler(IController controller)
        {
            this.controller = controller;
        }

        public void Run(CommandViewModel command)
        {
            controller.Compile();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }
    }
}
