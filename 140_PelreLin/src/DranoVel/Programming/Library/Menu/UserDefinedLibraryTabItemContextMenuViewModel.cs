using PelreLin.DranoVel.Programming.Library.Command;
using PelreLin.DranoVel.Programming.Library.Device;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;

namespace PelreLin.DranoVel.Programming.Library.Menu
{
    /// <summary>
    /// Context menu of the user-defined library tab: import a library from an export file.
    /// </summary>
    public class UserDefinedLibraryTabItemContextMenuViewModel : ContextMenuViewModel
    {
        private DeviceLibraryUtility deviceLibraryUtility;

        public UserDefinedLibraryTabItemContextMenuViewModel(DeviceLibraryUtility deviceLibraryUtility)
        {
            this.deviceLibraryUtility = deviceLibraryUtility;
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            if (command is ImportCommand)
            {
                return new ImportCommandHandler(deviceLibraryUtility);
            }
            return null;
        }
    }
}
