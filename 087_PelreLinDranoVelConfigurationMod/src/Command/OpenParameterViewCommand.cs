/*
 * Defines the menu command for opening a module's parameter editor, supplying only its group key,
 * localized caption and icon; whether it is enabled and what it does are decided by a handler that
 * the view models return for it.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.Command
{
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework;
    using System.Windows.Media.Imaging;
    using System;

    public class OpenParameterViewCommand : CommandBases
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
            Key = UIFrameworkManager.LanguageManager.GetString("HWC_MENU_OPEN_PARAMETER_EDITOR");
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_OpenParameterSetting.ico"));
        }
    }
}
