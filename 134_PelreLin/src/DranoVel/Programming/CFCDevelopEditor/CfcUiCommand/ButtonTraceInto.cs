/*
 * Adds the debug-menu button that traces into the current call by calling OnDebugTraceInto on the
 * CFC view model. Its shortcut is the key gesture of StepInCommand from the IoC command manager,
 * and its icon comes from a fixed path. Enabled and Visible require an online device in debug mode
 * and a writable POU, and Enabled also requires online edit mode to be off.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonTraceInto : AppImpBarSubItemButton
    {
        /// <summary>
        /// Holds StepInCommand; only its KeyGesture is used.
        /// </summary>
        private CommandViewModel _traceIntoCommand;
        internal ButtonTraceInto(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager cmdManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            _traceIntoCommand = cmdManager.GetCommand(typeof(StepInCommand));

            ShortCutKey = KeyGestureToFormKeys(_traceIntoCommand.KeyGesture);
            Image = BitmapImageToBitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_TraceInto)));
            OnButtonClickEvt += () =>
            {
                // No guard: the call goes to the view model on every click.
                vModel.OnDebugTraceInto();
            };
        }

        public override string Caption
        {
            get { return UIFrameworkManager.LanguageManager.GetString("PRG_TraceInto"); }
        }

        public override bool Enabled
        {
            get
            {
                // Short-circuit order matters: the null test guards every later DeviceInfoObject
                // read.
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
                // Without the online-edit test, this stays true during online editing in debug
                // mode, so the item shows disabled.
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
