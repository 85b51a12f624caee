/*
 * Final wizard page that shows the progress, loading state and summary message of an import or an
 * uninstall, whichever manager reports that it is running. The constructor subscribes to both
 * managers' change notifications. Each handler re-raises the matching property of this page so
 * bindings re-read it. Those getters pull live values from the managers, and import wins when both
 * report activity. Finish and back-to-top availability is recomputed from IsEnableView and the
 * loading state, and the uninstall completion event also sets it. Dispose detaches every handler
 * and drops both manager references.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// Either manager may be null; every access is guarded, so a page built with only one manager
    /// still works.
    /// </summary>
    public class ResultPageBasicViewModel : WizardPageBase, IDisposable
    {
        /// <summary>
        /// Raised by OnFinish when the user presses Finish; Dispose clears all subscribers.
        /// </summary>
        public event Action FinishWizard;

        /// <summary>
        /// These backing fields only hold the last value computed by their getters, which overwrite
        /// them on every read.
        /// </summary>
        string progressPercentageString = string.Empty;
        string resultMsg = string.Empty;

        /// <summary>
        /// Both references are set to null by Dispose, after which every getter falls through to
        /// its default branch.
        /// </summary>
        ImportManager importManager;
        UninstallManager uninstallManager;

        /// <summary>
        /// Determines whether the finish and back-to-top buttons are enabled or not.
        /// </summary>
        public bool IsEnableView
        {
            get { return GetProperty(() => IsEnableView); }
            set
            {
                SetProperty(() => IsEnableView, value);
                // Finish and back-to-top are offered only while the view is enabled and nothing is
                // loading, e.g. enabled with loading true gives CanFinish false.
                this.CanFinish = this.IsEnableView ? !this.IsLoadingDecoratorVisible : false;
                this.ShowBackToTop = this.IsEnableView ? !this.IsLoadingDecoratorVisible : false;
            }
        }

        /// <summary>
        /// Gets the summary message of result page.
        /// </summary>
        public string ResultMsg
        {
            get
            {
                // Comparing with true turns a null manager into false. Import is tested first, so
                // if both managers report activity the import message is shown.
                if (importManager?.IsDoingImportation == true)
                {
                    this.resultMsg = importManager.ImportFileSummaryMsg;
                }
                else if (uninstallManager?.IsDoingUninstallation == true)
                {
                    this.resultMsg = uninstallManager.RemoveFileSummaryMsg;
                }
                else
                {
                    // With no operation running, the message is null rather than the empty string
                    // the field starts with.
                    this.resultMsg = null;
                }

                return resultMsg;
            }
        }

        /// <summary>
        /// Gets the current step name
        /// </summary>
        public override string StepName
        {
            get { return "Finish"; }
        }

        /// <summary>
        /// Like the string fields, this is overwritten on each get and is never read on its own.
        /// </summary>
        bool isLoadingDecoratorVisible;
        /// <summary>
        /// Gets visibility of loading decorator.
        /// </summary>
        public bool IsLoadingDecoratorVisible
        {
            get
            {
                if (importManager?.IsDoingImportation == true)
                {
                    this.isLoadingDecoratorVisible = importManager.IsLoadingDecoratorVisible_UploadFile;
                }
                else if (uninstallManager?.IsDoingUninstallation == true)
                {
                    this.isLoadingDecoratorVisible = uninstallManager.IsLoadingDecoratorVisible_RemoveFile;
                }
                else
                {
                    this.isLoadingDecoratorVisible = false;
                }

                return isLoadingDecoratorVisible;
            }
        }

        /// <summary>
        /// Gets the progress percentage of upload progressing.
        /// </summary>
        public string ProgressPercentageString
        {
            get
            {
                if (importManager?.IsDoingImportation == true)
                {
                    this.progressPercentageString = importManager.ProgressPercentageString;
                }
                else if (uninstallManager?.IsDoingUninstallation == true)
                {
                    this.progressPercentageString = uninstallManager.ProgressPercentageString;
                }
                else
                {
                    // Null here tells the view there is no progress to display.
                    this.progressPercentageString = null;
                }

                return progressPercentageString;
            }
        }

        /// <summary>
        /// Initial a instance of ResultPageViewModel view model.
        /// </summary>
        /// <param name="importManager">Managed the importation.</param>
        /// <param name="uninstallManager">Managed the deletion.</param>
        public ResultPageBasicViewModel(ImportManager importManager, UninstallManager uninstallManager)
        {
            this.importManager = importManager;
            this.uninstallManager = uninstallManager;

            this.ShowCancel = false;

            this.ShowFinish = true;
            // These two starting values can be replaced straight away, because setting
            // IsEnableView below recomputes them from the managers' current loading state.
            this.CanFinish = false;

            this.ShowBack = false;
            this.CanBack = false;

            this.ShowNext = false;
            this.CanNext = false;

            this.ShowBackToTop = false;
            this.IsEnableView = true;

            // Subscribing comes last, so both manager fields are already assigned when the first
            // notification arrives.
            InitialRegistryEvents();
        }

        private void InitialRegistryEvents()
        {
            if (this.importManager != null)
            {
                this.importManager.PropertyChanged += ImportManager_PropertyChanged;
            }

            if (this.uninstallManager != null)
            {
                this.uninstallManager.PropertyChanged += UninstallManager_PropertyChanged;
                this.uninstallManager.RemoveFileFinished += UninstallManager_RemoveFileFinished;
            }
        }

        /// <summary>
        /// On completion, both buttons follow IsEnableView directly and ignore the loading flag.
        /// </summary>
        private void UninstallManager_RemoveFileFinished()
        {
            this.ShowBackToTop = this.IsEnableView;
            this.CanFinish = this.IsEnableView;
        }

        private void UninstallManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three property names are forwarded; any other change on the manager is
            // ignored.
            if (e.PropertyName == nameof(UninstallManager.ProgressPercentageString))
            {
                this.RaisePropertyChanged(() => ProgressPercentageString);
            }
            else if (e.PropertyName == nameof(UninstallManager.IsLoadingDecoratorVisible_RemoveFile))
            {
                // The page's IsLoadingDecoratorVisible getter is re-evaluated here, so the button
                // state uses the manager's new value.
                this.RaisePropertyChanged(() => IsLoadingDecoratorVisible);
                this.CanFinish = this.IsEnableView ? !this.IsLoadingDecoratorVisible : false;
                this.ShowBackToTop = this.IsEnableView ? !this.IsLoadingDecoratorVisible : false;
            }
            else if(e.PropertyName == nameof(UninstallManager.RemoveFileSummaryMsg))
            {
                this.RaisePropertyChanged(() => ResultMsg);
            }
        }

        private void ImportManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Mirrors the uninstall handler, mapping the import manager's property names onto the
            // same three page properties.
            if (e.PropertyName == nameof(ImportManager.ProgressPercentageString))
            {
                this.RaisePropertyChanged(() => ProgressPercentageString);
            }
            else if (e.PropertyName == nameof(ImportManager.IsLoadingDecoratorVisible_UploadFile))
            {
                this.RaisePropertyChanged(() => IsLoadingDecoratorVisible);
                this.CanFinish = this.IsEnableView ? !this.IsLoadingDecoratorVisible : false;
                this.ShowBackToTop = this.IsEnableView ? !this.IsLoadingDecoratorVisible : false;
            }
            else if(e.PropertyName == nameof(ImportManager.ImportFileSummaryMsg))
            {
                this.RaisePropertyChanged(() => ResultMsg);
            }
        }

        protected override void OnFinish(System.ComponentModel.CancelEventArgs e)
        {
            // Subscribers run before the cancellation is set, so they see the wizard still open.
            FinishWizard?.Invoke();

            //for return the device repository page
            e.Cancel = true;
        }

        #region IDisposable Support
        bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Runs once; later calls find disposedValue set and do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The event is cleared on both paths, including the finalizer path.
                this.FinishWizard = null;

                // Handlers on the managers are removed only on an explicit Dispose; from the
                // finalizer the managers are left untouched.
                if (disposing)
                {
                    if (this.importManager != null)
                    {
                        this.importManager.PropertyChanged -= ImportManager_PropertyChanged;
                    }

                    if (this.uninstallManager != null)
                    {
                        this.uninstallManager.PropertyChanged -= UninstallManager_PropertyChanged;
                        this.uninstallManager.RemoveFileFinished -= UninstallManager_RemoveFileFinished;
                    }
                }

                this.importManager = null;
                this.uninstallManager = null;

                disposedValue = true;
            }
        }

        /// <summary>
        /// Reached only when Dispose was never called, and takes the path that skips unsubscribing.
        /// </summary>
        ~ResultPageBasicViewModel()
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
