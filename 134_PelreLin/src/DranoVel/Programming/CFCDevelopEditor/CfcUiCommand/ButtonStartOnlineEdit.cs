/*
 * Adds one button that both starts and stops online editing through OnlineEditStart on the CFC
 * view model. Its caption and, on each Visible read, its icon switch on IsOnlineEditMode.
 * OnlineEditStartCommand from the IoC command manager provides only the shortcut. The click runs
 * only when Visible holds: an online device outside debug mode, a writable POU and no
 * function-block instance shown.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonStartOnlineEdit : AppImpBarSubItemButton
    {
        /// <summary>
        /// Used for KeyGesture alone; the icon comes from fixed paths instead of this command's
        /// Glyph.
        /// </summary>
        private CommandViewModel _onlineEditStartCommand;

        internal ButtonStartOnlineEdit(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager cmdManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            _onlineEditStartCommand = cmdManager.GetCommand(typeof(OnlineEditStartCommand));

            ShortCutKey = KeyGestureToFormKeys(_onlineEditStartCommand.KeyGesture);
            Image = BitmapImageToBitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_StartOnlineEdit)));
            OnButtonClickEvt += () =>
            {
                // Re-reading Visible here also rebuilds the icon as a side effect, before
                // OnlineEditStart is called.
                if (Visible)
                {
                    vModel.OnlineEditStart();
                }
            };
        }
        /// <summary>
        /// Caption
        /// </summary>
        public override string Caption
        {
            get
            {
                // The caption flips to stop while online edit mode is on, and a missing
                // DeviceInfoObject yields the start caption.
                if (vModel.DeviceInfoObject != null && vModel.DeviceInfoObject.IsOnlineEditMode)
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_StopOnlineEdit");
                }
                return UIFrameworkManager.LanguageManager.GetString("PRG_StartOnlineEdit");
            }
        }

        public override bool Enabled
        {
            get
            {
                // IsOnlineEditMode is not tested, so the stop action stays enabled during editing
                // as long as the device is online, running, monitorable and not in debug mode.
                if (vModel.DeviceInfoObject != null &&
                    vModel.DeviceInfoObject.IsOnline &&
                    !vModel.DeviceInfoObject.IsDebugMode &&
                    vModel.DeviceInfoObject.IsRun &&
                    vModel.DeviceInfoObject.IsMonitorable)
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
                // Example: online, not debugging, writable POU, no FbInstance and IsOnlineEditMode
                // true gives true, and the icon switches to the stop image. The same state with a
                // function-block instance open gives false, and the icon is left unchanged.
                if (vModel.FbInstance == null && vModel.DeviceInfoObject != null && vModel.DeviceInfoObject.IsOnline
                    && !vModel.DeviceInfoObject.IsDebugMode && !vModel.Pou.IsReadOnly)
                {
                    string iconImagePath = vModel.DeviceInfoObject.IsOnlineEditMode ?
                    CommonPath.PRG_StopOnlineEdit : CommonPath.PRG_StartOnlineEdit;
                    // The old bitmap is disposed before the new one is assigned, and the Image
                    // change notice lets the bound view pick up the swap.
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
