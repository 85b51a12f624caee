/*
 * Adds the debug-menu button that moves to the next breakpoint by calling OnDebugNextBreakpoint on
 * the CFC view model. NextBreakPointCommand is fetched from the IoC command manager only for its
 * key gesture, which becomes the shortcut. The icon is loaded from a fixed path. The caption is
 * localized, and Enabled and Visible read the device's online, debug and online-edit flags and the
 * POU's read-only flag on every query.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonNextBreakpoint : AppImpBarSubItemButton
    {
        /// <summary>
        /// Only its KeyGesture is read, in the constructor.
        /// </summary>
        private CommandViewModel _nextBreakPointCommand;
        internal ButtonNextBreakpoint(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager cmdManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            _nextBreakPointCommand = cmdManager.GetCommand(typeof(NextBreakPointCommand));

            ShortCutKey = KeyGestureToFormKeys(_nextBreakPointCommand.KeyGesture);
            Image = BitmapImageToBitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_NextBreakPoint)));
            OnButtonClickEvt += () =>
            {
                // No state check runs on click.
                vModel.OnDebugNextBreakpoint();
            };
        }

        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG_NEXT_BREAK_POINT");
            }
        }

        public override bool Enabled
        {
            get
            {
                // Example: online and in debug mode but in online edit mode gives Visible true and
                // Enabled false. Leaving online edit mode enables the item on the next read.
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
                // A null DeviceInfoObject stops the chain before any flag or Pou is read.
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
