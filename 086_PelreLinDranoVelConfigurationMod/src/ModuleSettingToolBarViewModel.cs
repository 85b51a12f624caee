/*
 * A toolbar view model offering Download, Upload, Online and IO Scan commands, each built on first
 * read by DelegateCommandFactory from an action and a can-execute check. Download does no work
 * itself: it finds the application-wide download command through the IoC command manager and runs
 * it. Its enabled state comes from the ModuleSettingManager given to the constructor. The other
 * three can-execute checks return false, so those commands stay disabled. Dispose drops the
 * manager reference.
 */
using System.Windows.Input;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    public class ModuleSettingToolBarViewModel : DocumentPanelViewModel
    {
        ModuleSettingManager moduleSettingManager;

        private bool isBarItemVisible;
        public bool IsBarItemVisible
        {
            // The value lives in the base class's GetProperty/SetProperty store, keyed by the
            // property expression.
            get { return this.GetProperty(() => IsBarItemVisible); }
            set { this.SetProperty(() => IsBarItemVisible, value); }
        }

        private ICommand downloadCommand;

        public ICommand DownloadCommand
        {
            get
            {
                // The command is built only once, on first read, and then cached, so every binding
                // gets the same instance.
                if (downloadCommand == null)
                {
                    downloadCommand = PelreLin.DranoVel.UIFramework.Mvvm.DelegateCommandFactory.Create(OnDownload, CanDownloadCommadExecute);
                }
                return downloadCommand;
            }
        }

        private ICommand uploadCommand;
        public ICommand UploadCommand
        {
            get
            {
                if (uploadCommand == null)
                {
                    uploadCommand = PelreLin.DranoVel.UIFramework.Mvvm.DelegateCommandFactory.Create(OnUpload, CanUploadCommadExecute);
                }
                return uploadCommand;
            }
        }
        private ICommand ioScanCommand;
        public ICommand IOScanCommand
        {
            get
            {
                if (ioScanCommand == null)
                {
                    ioScanCommand = PelreLin.DranoVel.UIFramework.Mvvm.DelegateCommandFactory.Create(IOScan, CanIOScanCommadExecute);
                }
                return ioScanCommand;
            }
        }
        private ICommand onlineCommand;
        public ICommand OnlineCommand
        {
            get
            {
                if (onlineCommand == null)
                {
                    onlineCommand = PelreLin.DranoVel.UIFramework.Mvvm.DelegateCommandFactory.Create(Online, CanOnlineCommadExecute);
                }
                return onlineCommand;
            }
        }

        /// <summary>
        /// With toolBarOptionVisible left at its default of true, IsBarItemVisible starts true.
        /// </summary>
        public ModuleSettingToolBarViewModel(ModuleSettingManager moduleMgr, bool toolBarOptionVisible = true)
        {
            IsBarItemVisible = toolBarOptionVisible;
            moduleSettingManager = moduleMgr;
        }

        protected void OnDownload()
        {
            // Asks the command manager, resolved from Caliburn.Micro's IoC container, for the
            // command registered under the DownloadCommand type.
            var commandViewModel = Caliburn.Micro.IoC.Get<PelreLin.DranoVel.UIFramework.Commands.ICommandManager>().GetCommand(typeof(PelreLin.DranoVel.UIFramework.Commands.DownloadCommand));
            // Runs nothing when no command is registered or when that command's own CanExecute
            // refuses.
            if (commandViewModel != null && commandViewModel.Command.CanExecute(null))
            {
                commandViewModel.Command.Execute(null);
            }
        }
        public bool CanDownloadCommadExecute()
        {
            // The manager decides whether DownloadCommand is enabled.
            return moduleSettingManager.CanDownloadCommadExecute();
        }
        //Upload
        protected void OnUpload()
        {

        }
        public bool CanUploadCommadExecute()
        {
            // Returning false here keeps UploadCommand disabled in the UI.
            return false;
        }
        //Online
        protected void Online()
        {

        }
        protected bool CanOnlineCommadExecute()
        {
            // Returning false keeps OnlineCommand disabled.
            return false;
        }

        //IO Scan
        protected void IOScan()
        {

        }
        protected bool CanIOScanCommadExecute()
        {
            // Returning false keeps IOScanCommand disabled.
            return false;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes later Dispose calls do nothing, and releasing the manager reference
            // is the only cleanup.
            if (!disposedValue)
            {
                moduleSettingManager = null;
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
