using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.UI.Utility.Device
{
    /// <summary>
    /// The device's own check, compile, online and offline actions, which the tree menus and the
    /// debugger run.
    /// </summary>
    public class DeviceOperationHolder
    {
        public ICommandHandler CheckOperation { get; set; }

        public ICommandHandler CompileOperation { get; set; }

        public ICommandHandler OnlineOperation { get; set; }

        public ICommandHandler OfflineOperation { get; set; }
    }
}
