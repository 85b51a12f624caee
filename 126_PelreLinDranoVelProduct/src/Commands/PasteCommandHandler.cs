/*
 * Command handler built from a device and a tree node, both kept in fields for the handler's
 * lifetime. Update enables the command on every call, without reading either field.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Product.Commands
{
    public class PasteCommandHandler : ICommandHandler
    {
        IDevice device;
        ITreeNodeItem node;

        public PasteCommandHandler(IDevice device, ITreeNodeItem node)
        {
            this.device = device;
            this.node = node;
        }
        public void Run(CommandViewModel command)
        {

        }
        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }
    }
}
