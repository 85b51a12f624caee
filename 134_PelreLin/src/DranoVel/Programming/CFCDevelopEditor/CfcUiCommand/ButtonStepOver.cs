/*
 * Adds the debug-menu button that steps over the current position by calling OnDebugStepOver on
 * the CFC view model. StepOverCommand, found through the IoC command manager, supplies only the
 * key gesture for the shortcut; the icon is loaded from a fixed path. Visibility needs an online
 * device in debug mode with a writable POU, and enabling further needs online edit mode to be off.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonStepOver : AppImpBarSubItemButton
    {
        /// <summary>
        /// Kept for its key gesture; the click bypasses it.
        /// </summary>
        private CommandViewModel _stepoverCommand;
        internal ButtonStepOver(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager cmdManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            _stepoverCommand = cmdManager.GetCommand(typeof(StepOverCommand));

            ShortCutKey = KeyGestureToFormKeys(_stepoverCommand.KeyGesture);
            Image = BitmapImageToBitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_StepOver)));
            OnButtonClickEvt += () =>
            {
                // Runs unconditionally on click, without consulting Enabled.
                vModel.OnDebugStepOver();
            };
        }

        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_StepOver");
            }
        }

        public override bool Enabled
        {
            get
            {
                // Example: online, in debug mode, POU writable, IsOnlineEditMode false gives true.
                // Any one of these failing, or a null DeviceInfoObject, gives false.
                if (vModel.DeviceInfoObject != null &&
                    vModel.DeviceInfoObject.IsOnline &&
                    !vModel.DeviceInfoObject.IsOnlineEditMode &&
                    vModel.DeviceInfoObject.IsDebugMode &&
                    !vModel.Pou.IsReadOnly)
                {
                    return true;
                }
                return false;
            }
        }
        public override bool Visible
        {
            get
            {
                if (vModel.DeviceInfoObject != null &&
                    vModel.DeviceInfoObject.IsOnline &&
                    vModel.DeviceInfoObject.IsDebugMode &&
                    !vModel.Pou.IsReadOnly)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
