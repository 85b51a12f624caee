/*
 * Adds the debug-menu button that resumes continuous running by calling OnDebugContinueRun on the
 * CFC view model. Its shortcut comes from the key gesture of StartContinueRunCommand, taken from
 * the IoC command manager, and its icon from a fixed resource path. Visibility follows online
 * debug mode on a writable POU, and enabling further needs online editing off and no continue-run
 * already active.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;
namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonContinueRun : AppImpBarSubItemButton
    {
        /// <summary>
        /// Used only to read KeyGesture for ShortCutKey; the click does not run this command.
        /// </summary>
        private CommandViewModel _continueRunCommand;
        internal ButtonContinueRun(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ICommandManager cmdManager = Caliburn.Micro.IoC.Get<ICommandManager>();
            _continueRunCommand = cmdManager.GetCommand(typeof(StartContinueRunCommand));

            ShortCutKey = KeyGestureToFormKeys(_continueRunCommand.KeyGesture);
            Image = BitmapImageToBitmap(new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_ContinueRun)));
            OnButtonClickEvt += () =>
            {
                vModel.OnDebugContinueRun();
            };
        }

        public override string Caption
        {
            get { return UIFrameworkManager.LanguageManager.GetString("PRG_ContinueRun"); }
        }

        public override bool Enabled
        {
            get
            {
                // Example: online, in debug mode, not online editing, POU writable, and
                // BreakPointCollection.IsContinueRun already true gives Visible true but Enabled
                // false. The item stays shown but greyed until IsContinueRun turns false.
                if (vModel.DeviceInfoObject != null &&
                    vModel.DeviceInfoObject.IsOnline &&
                    !vModel.DeviceInfoObject.IsOnlineEditMode &&
                    vModel.DeviceInfoObject.IsDebugMode &&
                    !vModel.DeviceInfoObject.BreakPointCollection.IsContinueRun &&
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
                // Unlike Enabled, this ignores IsContinueRun and IsOnlineEditMode, so the item
                // stays in the menu throughout a debug session.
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
