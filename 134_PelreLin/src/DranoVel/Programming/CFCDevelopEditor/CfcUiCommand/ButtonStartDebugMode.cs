/*
 * Adds one button that both starts and stops debug mode. Its caption and icon switch on the
 * device's IsDebugMode, and every click calls OnDebugStart on the CFC view model.
 * SetDebugModeCommand from the IoC command manager supplies the shortcut and the first icon Glyph.
 * Each read of Visible rebuilds the icon, so the image follows the debug state whenever the host
 * re-queries visibility.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonStartDebugMode : AppImpBarSubItemButton
    {
        /// <summary>
        /// Read only in the constructor, for KeyGesture and Glyph.
        /// </summary>
        CommandViewModel _debugModeStartCommand;
        internal ButtonStartDebugMode(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager cmdManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            _debugModeStartCommand = cmdManager.GetCommand(typeof(SetDebugModeCommand));

            ShortCutKey = KeyGestureToFormKeys(_debugModeStartCommand.KeyGesture);
            Image = BitmapImageToBitmap(_debugModeStartCommand.Glyph);
            // The handler does not branch on IsDebugMode; both the start and stop captions lead to
            // OnDebugStart.
            OnButtonClickEvt += () =>
            {
                vModel.OnDebugStart();
            };
        }
        public override string Caption
        {
            get
            {
                // With no DeviceInfoObject the start caption is shown.
                if (vModel.DeviceInfoObject != null && vModel.DeviceInfoObject.IsDebugMode)
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_StopDebug");
                }
                return UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG_START_DEBUG_MODE");
            }
        }

        public override bool Enabled
        {
            get
            {
                // Besides online and not online editing, the device must be running (IsRun) and
                // monitorable, and the POU writable.
                if (vModel.DeviceInfoObject != null && vModel.DeviceInfoObject.IsOnline &&
                    !vModel.DeviceInfoObject.IsOnlineEditMode && vModel.DeviceInfoObject.IsRun &&
                    vModel.DeviceInfoObject.IsMonitorable && !vModel.Pou.IsReadOnly)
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
                if (vModel.DeviceInfoObject != null && vModel.DeviceInfoObject.IsOnline &&
                    !vModel.DeviceInfoObject.IsOnlineEditMode && !vModel.Pou.IsReadOnly)
                {
                    // Every read of Visible that returns true disposes the current Image, loads a
                    // new bitmap from the start or stop path, and raises a change notification for
                    // Image. Disposing before the assignment releases the old bitmap rather than
                    // the new one.
                    string iconImagePath = vModel.DeviceInfoObject.IsDebugMode ?
                    CommonPath.PRG_StopDebug : CommonPath.PRG_StartDebug;
                    this.Image?.Dispose();
                    this.Image = BitmapImageToBitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(iconImagePath)));
                    OnPropertyChanged("Image");
                    return true;
                }
                return false;
            }
        }
    }
}
