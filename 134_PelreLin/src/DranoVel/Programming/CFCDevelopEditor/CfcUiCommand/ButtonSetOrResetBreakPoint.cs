/*
 * Adds the debug-menu button that toggles a breakpoint, calling OnAddBreakPoint on the CFC view
 * model when the debug adaptor reports the previous set or reset as finished. The shortcut is the
 * key gesture of DeleteBreakPointCommand from the IoC command manager, and the icon comes from a
 * fixed path. Enabled and Visible follow the same online and debug-mode rules as the other
 * breakpoint buttons.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonSetOrResetBreakPoint : AppImpBarSubItemButton
    {
        /// <summary>
        /// Holds DeleteBreakPointCommand, whose key gesture becomes this button's shortcut; the
        /// click never runs it.
        /// </summary>
        private CommandViewModel _setOrRestBreakPointCommand;
        internal ButtonSetOrResetBreakPoint(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager cmdManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            _setOrRestBreakPointCommand = cmdManager.GetCommand(typeof(DeleteBreakPointCommand));

            ShortCutKey = KeyGestureToFormKeys(_setOrRestBreakPointCommand.KeyGesture);
            Image = BitmapImageToBitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_SetUnsetBreakPoint)));
            OnButtonClickEvt += () =>
            {
                // While IsSetRstBreakPointFinished is false, a click is dropped rather than
                // queued, so a second toggle cannot start before the first completes. This line
                // reads DeviceInfoObject without a null test, unlike Enabled and Visible.
                if (vModel.DeviceInfoObject.DebugAdaptor.IsSetRstBreakPointFinished)
                {
                    vModel.OnAddBreakPoint();
                }
            };
        }

        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_SetUnsetBreakPoint");
            }
        }

        public override bool Enabled
        {
            get
            {
                // Online edit mode disables the toggle even in debug mode, while Visible below
                // still shows it.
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
                // Online edit mode is not tested here, so the item keeps its place in the menu
                // whenever a writable POU is debugged online.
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
