/*
 * Backs the wizard step that lists the files an ImportManager has classified and then uploads
 * them. Most properties pass straight through to the manager. The constructor subscribes to the
 * manager's PropertyChanged and ClassifyFileFinished, so the progress text, the classifying
 * indicator, the device count and the Next button follow the manager's state. Next is enabled only
 * while the list holds at least one file and the view is enabled; pressing it runs UploadFile on a
 * background task. Dispose removes both subscriptions and drops the manager.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    public class ImportFileViewModel : WizardPageBase
    {
        private ImportManager importManager;

        private ICommand onFrontViewDoubleClickCmd;
        private ICommand onSideViewDoubleClickCmd;

        public bool IsEnableView
        {
            get { return GetProperty<bool>(() => IsEnableView); }
            set
            {
                SetProperty<bool>(() => IsEnableView, value);
                this.CanBack = IsEnableView;
                // A null list makes ?.Count null, and null > 0 is false, so Next stays off. For
                // example, 3 files with IsEnableView true enable Next, while an empty or null list
                // disables it whatever IsEnableView is.
                this.CanNext = this.DeviceFileList?.Count > 0 ? IsEnableView : false;
            }
        }

        public override string StepName { get { return "File information"; } }

        public IDeviceInfo SelectedDevice
        {
            get
            {
                // Reads and writes go straight to the manager. After Dispose the getter returns
                // null and the setter ignores the value.
                return importManager?.SelectedDevice;
            }
            set
            {
                if (importManager != null)
                {
                    importManager.SelectedDevice = value;
                }
            }
        }

        public ObservableCollection<IDeviceInfo> DeviceFileList
        {
            get
            {
                return importManager?.DeviceFileList;
            }
        }

        /// <summary>
        /// Updated only when classification finishes, not on every change to DeviceFileList in
        /// between.
        /// </summary>
        public int TotalDeviceCount
        {
            get { return GetProperty<int>(() => TotalDeviceCount); }
            private set { SetProperty<int>(() => TotalDeviceCount, value); }
        }

        public string ImportFileSummaryMsg
        {
            get { return importManager?.ImportFileSummaryMsg; }
        }

        public bool IsClassifyingFileDecoratorVisible
        {
            get
            {
                return this.importManager != null && this.importManager.IsLoadingDecoratorVisible_ClassifyFile;
            }
        }

        public event Action UploadFileFinished;

        public string ProgressPercentageString
        {
            get
            {
                return importManager?.ProgressPercentageString;
            }
        }

        public ImportFileViewModel(ImportManager importManager)
        {
            this.importManager = importManager;
            // The manager must not be null, because it is subscribed to immediately. Dispose(bool)
            // removes both handlers again.
            this.importManager.PropertyChanged += ImportManager_PropertyChanged;
            this.importManager.ClassifyFileFinished += ImportManager_ClassifyFileFinished;

            this.ShowCancel = false;
            this.CanNext = false;
            this.IsEnableView = true;

            this.ShowBackToTop = true;
        }

        private void ImportManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Bindings watch this view model, not the manager, so the manager's changes are
            // re-raised under this object's property names. The string literals must match the
            // manager's property names exactly.
            if (e.PropertyName == "ProgressPercentageString")
            {
                RaisePropertyChanged(nameof(ProgressPercentageString));
            }

            if (e.PropertyName == "IsLoadingDecoratorVisible_ClassifyFile")
            {
                RaisePropertyChanged(nameof(IsClassifyingFileDecoratorVisible));
                // Next is disabled while classification runs. ImportManager_ClassifyFileFinished
                // is what enables it again.
                if (this.IsClassifyingFileDecoratorVisible == true)
                {
                    this.CanNext = false;
                }
            }
        }

        private void ImportManager_ClassifyFileFinished()
        {
            // Resetting to 0 first keeps an empty result from showing an earlier total. For
            // example, 5 listed files give a count of 5 with Next following IsEnableView, and no
            // files give a count of 0 with Next off.
            this.TotalDeviceCount = 0;
            if (this.DeviceFileList?.Count > 0)
            {
                this.CanNext = IsEnableView;
                this.TotalDeviceCount = DeviceFileList.Count;
            }
            else
            {
                this.CanNext = false;
            }
        }

        public ICommand OnFrontViewDoubleClickCmd
        {
            // The command is created on first read and cached. The public setter lets a caller
            // replace it.
            get { return onFrontViewDoubleClickCmd ?? (this.onFrontViewDoubleClickCmd = DelegateCommandFactory.Create<object>(FrontViewDoubleClickCmd, true)); }
            set { this.onFrontViewDoubleClickCmd = value; }
        }
        public ICommand OnSideViewDoubleClickCmd
        {
            get { return onSideViewDoubleClickCmd ?? (this.onSideViewDoubleClickCmd = DelegateCommandFactory.Create<object>(SideViewDoubleClickCmd, true)); }
            set { this.onSideViewDoubleClickCmd = value; }
        }

        public void FrontViewDoubleClickCmd(object buttonTag)
        {
            // The button tag goes to the manager unchanged. After Dispose, importManager is null
            // and nothing happens.
            this.importManager?.ChangeFrontViewImage(buttonTag);
        }

        public void SideViewDoubleClickCmd(object buttonTag)
        {
            this.importManager?.ChangeSideViewImage(buttonTag);
        }

        /// <summary>
        /// Being async void, the method returns to its caller at the first await, before the upload
        /// ends. The argument e is never set, so nothing here cancels navigation.
        /// </summary>
        protected override async void OnNext(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                string Icon_Correct = "pack://application:,,,/PelreLin.DranoVel.UIFramework;component/Resources/Images/DXApply_16x16.png";
                this.ItemGlyph = Icon_Correct;

                if (this.DeviceFileList?.Count > 0 && this.importManager != null)
                {
                    // Both flags are set on the calling thread before the task starts, so the
                    // upload indicator is already on when UploadFile begins.
                    this.importManager.IsLoadingDecoratorVisible_UploadFile = true;
                    this.importManager.DoesUploadFiles = true;
                    // UploadFile runs on a thread-pool thread. An exception thrown inside it is
                    // rethrown at the await and handled by the catch below.
                    await System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        this.importManager?.UploadFile();
                    });
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message.
                LogService.Error($"Device Repository-ImportFileViewModel OnNext {ex.ToString()}");
                PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(ex.Message);
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.importManager != null)
                {
                    this.importManager.PropertyChanged -= ImportManager_PropertyChanged;
                    this.importManager.ClassifyFileFinished -= ImportManager_ClassifyFileFinished;
                    this.importManager = null;
                }

                disposedValue = true;
            }
        }
        
        /// <summary>
        /// The finalizer calls Dispose(false), which still unsubscribes from and drops the manager.
        /// </summary>
        ~ImportFileViewModel()
        {
            Dispose(false);
        }
        
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
