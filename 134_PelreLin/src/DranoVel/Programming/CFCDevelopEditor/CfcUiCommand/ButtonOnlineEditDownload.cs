/*
 * Adds the button that downloads online-edit changes to the device by calling
 * DownloadOnlineEditContent on the CFC view model. Its shortcut comes from the key gesture of
 * DownloadOnlineEditContentCommand in the IoC command manager, and its icon from a fixed path. The
 * click runs only while Visible holds, which requires an online device in online edit mode outside
 * debug mode, on a writable POU not opened as a function-block instance.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonOnlineEditDownload : AppImpBarSubItemButton
    {
        /// <summary>
        /// Used only for its KeyGesture.
        /// </summary>
        private CommandViewModel _onlineEditDownloadCommand;

        internal ButtonOnlineEditDownload(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager cmdManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            _onlineEditDownloadCommand = cmdManager.GetCommand(typeof(DownloadOnlineEditContentCommand));

            ShortCutKey = KeyGestureToFormKeys(_onlineEditDownloadCommand.KeyGesture);
            Image = BitmapImageToBitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_DownloadOnlineEditContent)));
            OnButtonClickEvt += () =>
            {
                // Visible is re-evaluated at click time, so a state change since the menu was
                // drawn turns the click into a no-op.
                if (Visible)
                {
                    vModel.DownloadOnlineEditContent();
                }
            };
        }

        public override string Caption
        {
            get { return UIFrameworkManager.LanguageManager.GetString("PRG_DownloadOnlineEditContent"); }
        }

        public override bool Enabled
        {
            get
            {
                // Enabled omits the FbInstance and read-only checks that Visible makes. Example:
                // in online edit mode with a read-only POU, Visible is false, and the click guard
                // blocks the download even though Enabled is true.
                if (vModel.DeviceInfoObject != null && vModel.DeviceInfoObject.IsOnline &&
                    vModel.DeviceInfoObject.IsOnlineEditMode && !vModel.DeviceInfoObject.IsDebugMode)
                    return true;
                return false;
            }
        }

        public override bool Visible
        {
            get
            {
                // FbInstance must be null, so the item is hidden while a function-block instance
                // is shown.
                if (vModel.FbInstance == null && vModel.DeviceInfoObject != null && vModel.DeviceInfoObject.IsOnline &&
                    vModel.DeviceInfoObject.IsOnlineEditMode && !vModel.DeviceInfoObject.IsDebugMode && !vModel.Pou.IsReadOnly)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
