/*
 * Drives the wizard's final page for either an import or an uninstall run. Its three read-only
 * properties take their value from whichever manager reports it is busy, import first. The
 * constructor subscribes to both managers' change events, and each relevant manager property
 * change is re-raised under this page's own property name. The same handlers turn Finish and
 * Back-to-top on when loading stops, and Dispose detaches them.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    public class ResultPageViewModel :WizardPageBase, IDisposable
    {
        /// <summary>
        /// Either manager may be null; every use goes through a null check or the ?. operator.
        /// </summary>
        private ImportManager importManager = null;
        private UninstallManager uninstallManager = null;

        /// <summary>
        /// Is enable view
        /// </summary>
        public bool IsEnableView
        {
            get { return GetProperty(() => IsEnableView); }
            set { SetProperty(() => IsEnableView, value); }
        }

        /// <summary>
        /// 導入設備結果消息
        /// </summary>
        public string ResultMsg
        {
            // Recomputed on every read: an active import wins, otherwise an active uninstall,
            // otherwise null. A null manager counts as not busy through ?? false, so with both
            // null the result is null.
            get 
            {
                if (importManager?.IsDoingImportation ?? false)
                {
                    resultMsg = importManager.ImportFileSummaryMsg;
                }
                else if(uninstallManager?.IsDoingUninstallation ?? false)
                {
                    resultMsg = uninstallManager.RemoveFileSummaryMsg;
                }
                else
                {
                    resultMsg = null;
                }

                return resultMsg; 
            }
        }

        public override string StepName
        {
            get
            {
                return "Finish";
            }
        }

        /// <summary>
        /// Same precedence as ResultMsg; with neither manager busy the decorator is reported
        /// hidden, and the handlers below read this value to enable Finish.
        /// </summary>
        public bool IsLoadingDecoratorVisible
        {
            get
            {
                if (importManager?.IsDoingImportation ?? false)
                {
                    isLoadingDecoratorVisible = importManager.IsLoadingDecoratorVisible_UploadFile;
                }
                else if (uninstallManager?.IsDoingUninstallation ?? false)
                {
                    isLoadingDecoratorVisible = uninstallManager.IsLoadingDecoratorVisible_RemoveFile;
                }
                else
                {
                    isLoadingDecoratorVisible = false;
                }

                return isLoadingDecoratorVisible;
            }
        }

        /// <summary>
        /// Like progressPercentageString and resultMsg below, this field only holds the last value
        /// a getter computed and is overwritten on every read.
        /// </summary>
        private bool isLoadingDecoratorVisible = false;

        /// <summary>
        /// Returns null, not the empty-string initial value of its field, when neither manager is
        /// busy.
        /// </summary>
        public string ProgressPercentageString
        {
            get
            {
                if (importManager?.IsDoingImportation ?? false)
                {
                    progressPercentageString = importManager.ProgressPercentageString;
                }
                else if (uninstallManager?.IsDoingUninstallation ?? false)
                {
                    progressPercentageString = uninstallManager.ProgressPercentageString;
                }
                else
                {
                    progressPercentageString = null;
                }

                return progressPercentageString;
            }
        }

        private string progressPercentageString = string.Empty;

        private string resultMsg = string.Empty;

        public ResultPageViewModel(ImportManager importManager, UninstallManager uninstallManager)
        {
            this.importManager = importManager;
            this.uninstallManager = uninstallManager;

            // Only the Finish button is shown, and it starts disabled; it becomes usable once
            // loading ends or removal reports it has finished.
            this.ShowCancel = false;
            this.ShowFinish = true;

            this.CanFinish = false;

            this.ShowBack = false;
            this.CanBack = false;


            this.CanNext = false;
            this.ShowNext = false;

            this.ShowBackToTop = false;

            this.IsEnableView = true;

            InitialRegistryEvents();
        }

        private void InitialRegistryEvents()
        {
            if (importManager != null)
            {
                importManager.PropertyChanged += ImportManager_PropertyChanged;
            }

            if (uninstallManager != null)
            {
                uninstallManager.PropertyChanged += UninstallManager_PropertyChanged;

                uninstallManager.RemoveFileFinished += UninstallManager_RemoveFileFinished;
            }
        }

        /// <summary>
        /// Enables Finish and Back-to-top from IsEnableView alone, without checking the loading
        /// decorator; only the uninstall manager has this hook here, so an import run depends on
        /// the decorator change instead.
        /// </summary>
        private void UninstallManager_RemoveFileFinished()
        {
            ShowBackToTop = IsEnableView;

            CanFinish = IsEnableView;
        }

        /// <summary>
        /// Matches the manager's property names as strings, so renaming those properties on
        /// UninstallManager silently stops the forwarding.
        /// </summary>
        private void UninstallManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProgressPercentageString")
            {
                RaisePropertyChanged(() => this.ProgressPercentageString);
            }
            else if (e.PropertyName == "IsLoadingDecoratorVisible_RemoveFile")
            {
                RaisePropertyChanged(() => this.IsLoadingDecoratorVisible);

                // Example: with IsEnableView true, loading turning on gives CanFinish false and
                // turning off gives true; with IsEnableView false both stay false.
                // IsLoadingDecoratorVisible is read after the raise, so it reflects the manager's
                // new value.
                CanFinish = IsEnableView ? !IsLoadingDecoratorVisible : false;

                ShowBackToTop = IsEnableView ? !IsLoadingDecoratorVisible : false;
            }
            else if (e.PropertyName == "RemoveFileSummaryMsg")
            {
                RaisePropertyChanged(() => this.ResultMsg);
            }
        }


        /// <summary>
        /// Mirrors the uninstall handler for the import manager's property names, with no finish
        /// event of its own.
        /// </summary>
        private void ImportManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProgressPercentageString")
            {
                RaisePropertyChanged(() => this.ProgressPercentageString);
            }
            else if (e.PropertyName == "IsLoadingDecoratorVisible_UploadFile")
            {
                RaisePropertyChanged(() => this.IsLoadingDecoratorVisible);

                CanFinish = IsEnableView ? !IsLoadingDecoratorVisible : false;

                ShowBackToTop = IsEnableView ? !IsLoadingDecoratorVisible : false;
            }
            else if (e.PropertyName == "ImportFileSummaryMsg")
            {
                RaisePropertyChanged(() => this.ResultMsg);
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Unhooks every handler added in InitialRegistryEvents and drops both references, so the
        /// managers' events no longer hold this page. The finalizer and Dispose run the same body,
        /// and only the first call does anything.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (importManager != null)
                {
                    importManager.PropertyChanged -= ImportManager_PropertyChanged;
                    importManager = null;
                }

                if (uninstallManager != null)
                {
                    uninstallManager.PropertyChanged -= UninstallManager_PropertyChanged;
                    uninstallManager.RemoveFileFinished -= UninstallManager_RemoveFileFinished;
                    uninstallManager = null;
                }

                disposedValue = true;
            }
        }

        ~ResultPageViewModel()
        {
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion

    }
}
