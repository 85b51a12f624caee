/*
 * Download entry for the BOP_MENU_OPERATION group. It uses the same BOP_Download key as
 * DownloadCommand but has no icon or shortcut, and it is enabled after the base setup.
 */
namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 下载 命令
    /// </summary>
    public class DeviceDownloadCommand : CommandBases
    {
        public override string GroupKey => "BOP_MENU_OPERATION";
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_Download";
            IsEnabled = true;
        }
    }
}
