/*
 * Defines a BOP_Edit command that sets only its Key, BOP_OutputILCode, after the base
 * initialization; it has no glyph and no shortcut.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class OutputILCodeCommand : CommandBases
    {
        /// <summary>
        /// 分组Key 一般与GroupNameResourceKey一致
        /// </summary>
        public override string GroupKey => "BOP_Edit";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "BOP_OutputILCode";
        }
    }
}
