/*
 * Implements a wizard page where the user picks device description files to import, either as
 * single files or as a whole folder, and then classifies them when Next is pressed. The view
 * creates a view model around an ImportManager it is given. The view model forwards its commands
 * to that manager and re-raises the manager's path changes for binding. It enables Next only while
 * the view is enabled and at least one path is known. Unloading the view cancels a running folder
 * scan, and disposal detaches the event handlers.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// Interaction logic for SelectImportedFileView.xaml
    /// </summary>
    public partial class SelectImportedFileView : UserControl, IDisposable
    {
        #region DependencyProperty

        /// <summary>
        /// Registered as a dependency property so XAML bindings can reach the view model; the
        /// setter is private, and only the constructor assigns it.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(SelectImportedFileViewModel), typeof(SelectImportedFileView));

        #endregion DependencyProperty

        #region Fields

        /// <summary>
        /// Makes a second Dispose call return early.
        /// </summary>
        private bool _isDisposed = false;

        #endregion Fields

        public SelectImportedFileView(ImportManager importManager)
        {
            // Created before InitializeComponent, so the view model already exists when the XAML
            // content is built.
            ViewModel = new SelectImportedFileViewModel(importManager);
            InitializeComponent();
        }

        #region Destructor

        /// <summary> Finalizes an instance of the <see cref="SelectImportedFileView"/> class. </summary>
        ~SelectImportedFileView()
        {
            // The finalizer passes false, so the view model is never touched from the finalizer
            // thread; only an explicit Dispose releases it.
            this.Dispose(false);
        }

        #endregion Destructor

        #region Properties

        public SelectImportedFileViewModel ViewModel
        {
            get { return this.GetValue(SelectImportedFileView.ViewModelProperty) as SelectImportedFileViewModel; }
            private set { this.SetValue(SelectImportedFileView.ViewModelProperty, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// 释放資源
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this._isDisposed)
            {
                return;
            }

            if (disposing)
            {
                ViewModel.Dispose();
            }
            this._isDisposed = true;
        }

        #endregion Methods

        #region Event Handlers for View's Control
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only stops a folder scan in progress; the view model stays attached until Dispose is
            // called.
            ViewModel.CancelExecution();
        }


        #endregion Event Handlers for View's Control
    }

    /// <summary>
    /// Binds the page to an ImportManager: the commands start file or folder selection, manager
    /// property changes are relayed, and CanNext and CanBack follow the paths and the busy state.
    /// </summary>
    public class SelectImportedFileViewModel : WizardPageBase
    {

        #region Fields        

        private ImportManager _importManager;
        /// <summary>
        /// Set while classification runs, so a repeated Next press cannot start a second
        /// classification.
        /// </summary>
        private bool _isBusy = false;
        private bool _isDisposed = false;
        /// <summary>
        /// False while a folder scan runs; it gates both CanNext and CanBack.
        /// </summary>
        private bool _isEnableView;

        /// <summary>
        /// <see cref="CancellationTokenSource"/> of choosing folder task.
        /// </summary>
        private CancellationTokenSource _selectFolderCancellationTokenSource;

        private string _supportedFileFormats;

        #endregion Fields     

        #region Constructors

        public SelectImportedFileViewModel(ImportManager importManager)
        {
            _importManager = importManager;

            SelectDeviceDescriptionFileCmd = DelegateCommandFactory.Create(ExeSelectDeviceDescriptionFiles);
            SelectDeviceDescriptionFileFolderCmd = DelegateCommandFactory.Create(ExeSelectDeviceDescriptionFileFolder);

            //form intial
            ShowCancel = false;
            // Next starts disabled until the manager reports a file or folder path.
            this.CanNext = false;
            IsEnableView = true;
            //intial item status
            ShowBackToTop = true;
            //set events
            InitialRegistryEvents();

            // Hint text made of a localized lead-in followed by the localized format names in
            // parentheses; LanguageManager_LanguageChanged rebuilds it.
            SupportedFileFormats = $"{UIFrameworkManager.LanguageManager.GetString("DEVREPOS_SELECTIMPORTHINT")}({UIFrameworkManager.LanguageManager.GetString("BOP_DDF")}, {UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP")}, {UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN")}, {UIFrameworkManager.LanguageManager.GetString("BOP_ESI")}, {UIFrameworkManager.LanguageManager.GetString("BOP_ECAT_CUSTOMIZED_SETTING")}).";
        }

        #endregion Constructors

        #region Destructor

        /// <summary> Finalizes an instance of the <see cref="SelectImportedFileViewModel"/> class. </summary>
        ~SelectImportedFileViewModel()
        {
            this.Dispose(false);
        }

        #endregion Destructor

        #region PropertyPath

        /// <summary>
        /// Both paths are read live from the manager, so they become null once Dispose has cleared
        /// the reference.
        /// </summary>
        public string FolderPathInFileWay => _importManager?.FolderPathInFileWay;
        public string FolderPathInFolderWay => _importManager?.FolderPathInFolderWay;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { Set(ref _isBusy, value); }
        }

        public bool IsEnableView
        {
            get { return _isEnableView; }
            set
            {
                Set(ref _isEnableView, value);
                // CanNext is recomputed because IsNextButtonAvailable reads IsEnableView; CanBack
                // follows the value, so going back is blocked during a scan.
                this.CanNext = this.IsNextButtonAvailable();
                this.CanBack = value;

            }
        }

        public bool IsInFolderWay
        {
            get => _importManager?.IsInFolderWay ?? false;
            set
            {
                // Nothing is stored here: the value is passed to the manager, and the getter reads
                // it back from there.
                RaisePropertyChanged(nameof(IsInFolderWay));
                if (_importManager != null)
                {
                    _importManager.IsInFolderWay = value;
                }
            }
        }

        public ICommand SelectDeviceDescriptionFileCmd { get; }
        public ICommand SelectDeviceDescriptionFileFolderCmd { get; }

        public string SupportedFileFormats
        {
            get => _supportedFileFormats;
            set => Set(ref _supportedFileFormats, value);
        }

        public override string StepName { get; } = "Please select the files to be imported";

        #endregion PropertyPath

        #region Methods

        public void CancelExecution()
        {
            // Does nothing when no scan is running, since the token source field is null then.
            _selectFolderCancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// 釋放資源
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void ExeSelectDeviceDescriptionFiles()
        {
            _importManager?.SelectDeviceDescriptionFiles();
            // Next is enabled only when at least one file was selected; an empty selection leaves
            // CanNext as it was.
            if (_importManager?.SelectedFileNameList?.Any() == true)
            {
                CanNext = true;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this._isDisposed)
            {
                return;
            }

            // Cancels first, so a running folder scan is stopped before the manager is detached.
            CancelExecution();

            // Unregist events
            if (_importManager != null)
            {
                _importManager.PropertyChanged -= ImportManager_PropertyChanged;
                _importManager = null;
            }

            if (UIFrameworkManager.LanguageManager != null)
            {
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
            }
        }

        protected override async void OnNext(CancelEventArgs e)
        {
            // The base handler runs before the busy check, and because this method is async void
            // the caller regains control before classification finishes.
            base.OnNext(e);
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                await _importManager.ClassifyFileAsync();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, since one escaping an async void
                // method would be raised on the synchronization context.
                LogService.Error("Unhandled exception.", ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void ExeSelectDeviceDescriptionFileFolder()
        {
            // Disabling the view also turns off CanNext and CanBack through the IsEnableView
            // setter.
            IsEnableView = false;
            IsBusy = true;

            try
            {
                // A new source is made for each scan and kept in a field, so CancelExecution from
                // Unloaded or Dispose can reach it.
                _selectFolderCancellationTokenSource = new CancellationTokenSource();
                await _importManager?.SelectDeviceDescriptionFileFolderAsync(_selectFolderCancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                LogService.Error("Unhandled exception.", ex);
            }
            finally
            {
                // Disposed and cleared in finally, so a later CancelExecution does nothing once
                // the scan has ended.
                _selectFolderCancellationTokenSource.Dispose();
                _selectFolderCancellationTokenSource = null;
                IsBusy = false;
                // Re-enabling the view recomputes CanNext from the paths the scan produced.
                IsEnableView = true;
            }
        }

        private void ImportManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Progress and loading-decorator changes are not shown on this page, but they
                // still reach the CanNext recomputation below.
                case nameof(ImportManager.ProgressPercentageString):
                case nameof(ImportManager.IsLoadingDecoratorVisible_ClassifyFile):
                    break;

                case nameof(ImportManager.FolderPathInFileWay):
                    RaisePropertyChanged(() => FolderPathInFileWay);
                    break;

                case nameof(ImportManager.FolderPathInFolderWay):
                    RaisePropertyChanged(() => FolderPathInFolderWay);
                    break;

                case nameof(ImportManager.IsInFolderWay):
                    RaisePropertyChanged(() => IsInFolderWay);
                    break;
            }

            // Runs after every manager property change, so Next tracks the paths whatever property
            // changed.
            this.CanNext = this.IsNextButtonAvailable();
        }

        private void InitialRegistryEvents()
        {
            // Called once from the constructor, and Dispose removes both handlers; the manager
            // must be non-null here, because this line dereferences it without a check.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
            _importManager.PropertyChanged += ImportManager_PropertyChanged;
        }

        private bool IsNextButtonAvailable()
        {
            var isAvailable = false;
            // Either path is enough: with the view enabled, FolderPathInFileWay null and
            // FolderPathInFolderWay set to a folder, the result is true; with both paths empty or
            // the view disabled, it is false.
            if (!IsEnableView || (string.IsNullOrEmpty(FolderPathInFileWay) && string.IsNullOrEmpty(FolderPathInFolderWay)))
            {
                isAvailable = false;
            }
            else
            {
                isAvailable = true;
            }

            return isAvailable;
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Rebuilds the hint from the strings of the newly selected language.
            SupportedFileFormats = $"{UIFrameworkManager.LanguageManager.GetString("DEVREPOS_SELECTIMPORTHINT")}({UIFrameworkManager.LanguageManager.GetString("BOP_DDF")}, {UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP")}, {UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN")}, {UIFrameworkManager.LanguageManager.GetString("BOP_ESI")}).";
        }

        #endregion Methods
    }
}
