/*
 * Defines a menu command in the BOP_MENU_OPERATION group. After the base initialization it sets
 * only its Key, with no glyph and no shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class BatchSettingPouPasswordCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_MENU_OPERATION";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_BATCH_SETTING_POU_PASSWORD";
        }
    }
}
