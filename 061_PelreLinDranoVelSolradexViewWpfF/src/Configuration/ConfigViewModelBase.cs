using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// Config Base
    /// </summary>
    public abstract class ConfigViewModelBase : PelreLin.DranoVel.Solradex.GUI.SolradexDocumentPanel
    {
        #region Command Properties
        private ICommand downloadCommand;
        private ICommand uploadCommand;
        #endregion

        #region Properties
        /// <summary>
        /// ConfigTool Properties
        /// </summary>
        public abstract IConfigTool ConfigTool
        {
            // Each subclass supplies the tool that both Download and Upload act on.
            get;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Write Parameter Command
        /// </summary>
        public ICommand DownloadCommand
        {
            get
            {
                // Created on first get and cached, so every binding shares one command instance.
                return downloadCommand ?? (downloadCommand = DelegateCommandFactory.Create(OnDownload, CanDownloadCommadExecute));
            }
        }

        /// <summary>
        /// Read Parameter Commands
        /// </summary>
        public ICommand UploadCommand
        {
            get
            {
                return uploadCommand ?? (uploadCommand = DelegateCommandFactory.Create(OnUpload, CanUploadCommadExecute));
            }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Write Parameter To Hardware
        /// </summary>
        protected virtual void OnDownload()
        {
            // With no ConfigTool this does nothing; subclasses override it to add steps around the
            // transfer.
            ConfigTool?.Download();
        }

        /// <summary>
        /// Can Download Execute
        /// </summary>
        protected virtual bool CanDownloadCommadExecute()
        {
            // Always enabled here; a subclass overrides this to disable the command.
            return true;
        }

        /// <summary>
        /// Read Parameter From Hardware
        /// </summary>
        protected virtual void OnUpload()
        {
            ConfigTool?.Upload();
        }

        /// <summary>
        /// Can Read Execute
        /// </summary>
        protected virtual bool CanUploadCommadExecute()
        {
            return true;
        }
        #endregion
    }
}
