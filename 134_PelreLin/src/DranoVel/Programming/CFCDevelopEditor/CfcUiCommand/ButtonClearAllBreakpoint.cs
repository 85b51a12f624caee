/*
 * Adds a debug-menu button that clears every breakpoint through the CFC editor's view model. The
 * constructor gets ClearAllBreakPointCommand from the IoC command manager to reuse its key gesture
 * as the shortcut, loads a fixed icon and wires the click to OnDebugClearBreakpoint. The caption
 * is a localized string, and Enabled and Visible are recomputed from the device state on every
 * read.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonClearAllBreakpoint : AppImpBarSubItemButton
    {
        /// <summary>
        /// Kept for its key gesture only; a click calls the view model directly rather than running
        /// this command.
        /// </summary>
        private CommandViewModel _clearAllBreakPointCommand;
        internal ButtonClearAllBreakpoint(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager cmdManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            _clearAllBreakPointCommand = cmdManager.GetCommand(typeof(ClearAllBreakPointCommand));

            ShortCutKey = KeyGestureToFormKeys(_clearAllBreakPointCommand.KeyGesture);
            Image = BitmapImageToBitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_ClearAllBreakPoint)));
            // The handler checks no state, so OnDebugClearBreakpoint is called whatever Enabled
            // reports at that moment.
            OnButtonClickEvt += () =>
            {
                vModel.OnDebugClearBreakpoint();
            };
        }

        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_ClearAllBreakPoint");
            }
        }

        public override bool Enabled
        {
            get
            {
                // DeviceInfoObject is tested first so the short-circuit && never reads its flags
                // when it is null. Enabled adds !IsOnlineEditMode to what Visible asks, so an
                // online-edit session in debug mode shows the item greyed.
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
