/*
 * Defines the command that opens the parameter editor, in the hardware configuration group. It
 * takes its display key from the language manager and its icon from a packed resource image.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    /// <summary>
    /// 编辑模块参数指令集
    /// </summary>
    public class OpenParameterViewCommand : CommandBases
    {
        public override string GroupKey
        {
            get
            {
                return "BOP_HWconfig";
            }
        }
        protected override void OnInitializeCommand()
        {
            // Base initialization runs first; Key and Glyph are then set to the localized menu
            // text and the editor icon.
            base.OnInitializeCommand();
            this.Key = UIFrameworkManager.LanguageManager.GetString("HWC_MENU_OPEN_PARAMETER_EDITOR");
            this.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_OpenParameterSetting.ico"));
           
        }
    }
}
