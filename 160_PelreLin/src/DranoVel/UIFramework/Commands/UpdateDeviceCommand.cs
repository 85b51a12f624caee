/*
 * Update-device command in BOP_Operation that only adds the BOP_UpdateDevice key to the base
 * setup, with no icon or shortcut.
 */
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 更新设备 命令
    /// </summary>
    public class UpdateDeviceCommand : CommandBases
    {
        public override string GroupKey => "BOP_Operation";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_UpdateDevice";
        }
    }
}
