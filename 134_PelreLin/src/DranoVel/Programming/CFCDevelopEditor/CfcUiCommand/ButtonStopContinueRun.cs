/*
 * Menu button that toggles continue-run during debugging. Its shortcut comes from the registered
 * stop/continue-run command, and its icon from a fixed icon path. Visible needs an online device
 * in debug mode and a POU that is not read-only. Enabled adds that the device is running, is not
 * in online edit mode, and has a breakpoint collection in continue-run state.
 */
using System;
using System.Drawing;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonStopContinueRun : AppImpBarSubItemButton
    {
        #region Constructor
        internal ButtonStopContinueRun(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            // The command must be registered, since its key gesture is read right away.
            _continueRunCommand = commandManager.GetCommand(typeof(StopContinueRunCommand));
            this.ShortCutKey = KeyGestureToFormKeys(_continueRunCommand.KeyGesture);
            this.Image = BitmapImageToBitmap(new BitmapImage(new Uri(IconPath.CommonPath.PRG_ContinueRun_Stop)));
            this.OnButtonClickEvt += () =>
            {
                // The handler itself checks nothing and relies on Enabled to gate the button.
                vModel.OnDebugStopContinueRun();
            };
        }

        #endregion

        #region Attribute
        CommandViewModel _continueRunCommand;
        #endregion

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_ContinueRun_Stop");

        public override bool Enabled
        {
            get
            {
                // Every condition must hold. For example, an online device in debug mode that is
                // stopped, or whose breakpoint collection is not in continue-run, leaves the
                // button visible but disabled.
                if (vModel.DeviceInfoObject != null && vModel.DeviceInfoObject.IsOnline &&
                    !vModel.DeviceInfoObject.IsOnlineEditMode &&
                    vModel.DeviceInfoObject.IsDebugMode &&
                    vModel.DeviceInfoObject.IsRun &&
                    vModel.DeviceInfoObject.BreakPointCollection.IsContinueRun &&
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
                // Looser than Enabled: run state, online edit mode and continue-run state are not
                // tested here.
                if (vModel.DeviceInfoObject != null && vModel.DeviceInfoObject.IsOnline &&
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
