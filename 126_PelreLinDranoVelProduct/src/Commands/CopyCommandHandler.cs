/*
 * Command handler that keeps the device and tree node it was constructed with; Run returns at once
 * without acting on either.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Product.Commands
{
    public class CopyCommandHandler : ICommandHandler
    {
        private IDevice device;
        private ITreeNodeItem node;
        public CopyCommandHandler(IDevice device, ITreeNodeItem node)
        {
            this.device = device;
            this.node = node;
        }
        public void Run(CommandViewModel command)
        {
            
        }

        public void Update(CommandViewModel command)
        {
            // Enabled on every update, whatever the device or node state.
            command.IsEnabled = true;
        }
    }
}
