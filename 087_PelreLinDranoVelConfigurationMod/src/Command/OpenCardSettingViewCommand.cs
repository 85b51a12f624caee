/*
 * Defines the menu command that opens a module's card setting view. It only supplies display data:
 * a group key, a localized caption and an icon. Whether it is enabled and what it does come from a
 * handler that the view models choose.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.Command
{
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Commands;
    using System;
    using System.Windows.Media.Imaging;

    public class OpenCardSettingViewCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "BOP_VfdHWconfig"; }
        }

        /// <summary>
        /// Called when command is initialized.
        /// </summary>
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = UIFrameworkManager.LanguageManager.GetString("HWC_MENU_SET_FUNCTION_CARD");
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_OpenParameterSetting.ico"));
        }
    }
}
