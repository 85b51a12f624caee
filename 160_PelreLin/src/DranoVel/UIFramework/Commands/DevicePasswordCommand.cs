/*
 * Operation-menu command that only adds the SEC_DOWNLOAD_DEVICE_PASSWORD key on top of the base
 * setup; it has no icon or shortcut.
 */
namespace PelreLin.DranoVel.UIFramework.Commands
{
    public class DevicePasswordCommand : CommandBases
    {
        public override string GroupKey => "BOP_MENU_OPERATION";
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "SEC_DOWNLOAD_DEVICE_PASSWORD";
        }
    }
}
