/*
 * Builds and runs the device repository wizard, which imports and removes device description
 * files. It has two hosts: a modal window (CreatDeviceFileManagerWizard) and an embeddable user
 * control (CreatDeviceRepositoryUserControlView). Both hosts first build the shared home, import
 * and removal pages through CreatWizardPages, then append their own result page and point the
 * import and removal pages at it. One ImportManager and one UninstallManager, built in the
 * constructor from a single FileManagerResource, are shared by every page. Event handlers track
 * whether files were uploaded or removed, move between pages, and lock or unlock the pages
 * depending on whether the solution has an open project. Dispose detaches those handlers and
 * disposes the views and managers.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using Caliburn.Micro;
using PelreLin.DranoVel.EventArg;
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// Document panel view model that owns every wizard page and its view model. Most page fields
    /// stay null until one of the Creat* methods has run, so code reading them checks for null
    /// first.
    /// </summary>
    public class DeviceRepository : DocumentPanelViewModel, IDisposable
    {
        #region Field & Property & Constructor

        /// <summary>
        /// Backing field for the shared instance that DeviceRepositoryForBasicView creates on first
        /// read.
        /// </summary>
        private static DeviceRepository deviceRepository;

        /// <summary>
        /// Current wizard page list. It starts as an empty collection, so
        /// Solution_CurrentProjectChanged does nothing until a Creat* method replaces it. It is set
        /// to null by Dispose.
        /// </summary>
        private ObservableCollection<FrameworkElement> wizardviewlist = new ObservableCollection<FrameworkElement>();

        private bool isRemoveIndexFileExisted;

        /// <summary>
        /// Repository taken from the shared FileManagerResource and also listed in
        /// deviceRepositories for the file tree.
        /// </summary>
        private DdfRepository ddfRepository;
        /// <summary>
        /// The three file managers below also come from the shared FileManagerResource and are
        /// collected in fileManagers.
        /// </summary>
        private CANEDSFileManager canEDSFileMgr;
        private EIPEDSFileManager eipEDSFileMgr;
        private ESIFileManager eSIFileManager;
        private ImportManager importManager;
        private UninstallManager uninstallManager;

        /// <summary>
        /// These two lists are handed to FileListView so the tree shows the ddf repository and the
        /// CAN EDS, EIP EDS and ESI file managers.
        /// </summary>
        private List<IDeviceRepository> deviceRepositories;
        private List<IFileManager> fileManagers;

        // 設備管理區視窗的視窗元素
        private WizardControlView wizardView;
        // 設備管理區視窗的COntext
        private WizardControlViewViewModel wizardVM;

        // 機殼視圖的WizardView
        private WizardUserControlView WizardUserControlView;
        // 機殼視圖的VIewModel
        private DevReposWizardUserControlViewModel devReposWizardUserControlViewModel;

        // 工作模式界面的UserControl視圖
        private HomePageView homePageView;
        // 工作模式界面的ViewModel
        private HomePageViewModel homePageViewModel;
        // 檔案列表的UserControl視圖
        private FileListView fileListView;
        // 檔案列表的ViewModel
        private FileListViewModel fileListViewModel;
        // 選擇匯入檔案的UserControl視圖
        private SelectImportedFileView selectImportFileView;
        // 選擇匯入檔案的ViewModel
        private SelectImportedFileViewModel selectImportFileViewModel;
        // 匯入檔案的UserControl視圖
        private ImportFileView importFileView;
        // 匯入檔案的ViewModel
        private ImportFileViewModel importFileViewModel;
        // 選擇移除檔案的UserControl視圖
        private SelectRemovalFileFormatView selectRemovalFileFormatView;
        // 選擇移除檔案的ViewModel
        private SelectRemovalFileFormatViewModel selectRemovalFileFormatViewModel;
        // 移除檔案的UserControl視圖
        private RemoveFileView removeFileView;
        // 移除檔案的ViewModel
        private RemoveFileViewModel removeFileViewModel;
        // 結果頁面的UserControl視圖
        private ResultPageView resultPageView;
        // 結果頁面的ViewModel
        private ResultPageViewModel resultPageViewModel;
        // 結果頁_BasicView的UserControl視圖
        private ResultPageBasicView resultPageBasicView;
        // 結果頁_BasicView的ViewModel
        private ResultPageBasicViewModel resultPageBasicViewModel;

        /// <summary>
        /// 子設備管理區Wizard方式的處理結果完成後，返回到匯入匯出頁面時觸發。
        /// </summary>
        public event Action FinishUserControlWizard;

        // 設備管理區是否進行了檔案的修改
        public bool IsModifiedFile
        {
            // Read and written through the base class helpers. It is changed only by the import
            // and uninstall PropertyChanged handlers, and is true while either manager reports
            // uploaded or removed files.
            get { return GetProperty(() => IsModifiedFile); }
            private set { SetProperty(() => IsModifiedFile, value); }
        }

        /// <summary>
        /// 設備子管理區Wizard方式需要的機殼視圖的View。
        /// </summary>
        public DevReposWizardUserControlView DevReposWizardUserControlView
        {
            // The private setter means only CreatDeviceRepositoryUserControlView assigns this view
            // and only Dispose clears it.
            get { return GetProperty(() => this.DevReposWizardUserControlView); }
            private set { SetProperty(() => this.DevReposWizardUserControlView, value); }
        }

        /// <summary>
        /// 設備管理區視窗因檔案處理中而取消關閉時，通知視窗重置關閉狀態。
        /// </summary>
        public event Action DXWindowsClosingResetEvent;

        #endregion Field & Property

        /// <summary>
        /// Shared instance for the basic view, created on first read and returned on every later
        /// read. The public constructor still allows separate instances.
        /// </summary>
        public static DeviceRepository DeviceRepositoryForBasicView
        {
            get
            {
                if (deviceRepository == null)
                {
                    deviceRepository = new DeviceRepository();
                }
                return deviceRepository;
            }
        }

        /// <summary>
        /// Wizard方式界面初始化，用於設備子管理區。
        /// </summary>
        public DeviceRepository()
        {
            // 初始化FileManagerResource資源
            var fileManagerResource = new FileManagerResource();

            // Both managers get the same resource object, so imports and removals act on the
            // repository and file managers registered below.
            importManager = new ImportManager(fileManagerResource);
            uninstallManager = new UninstallManager(fileManagerResource);

            // Only the ddf repository is registered as a device repository.
            deviceRepositories = new List<IDeviceRepository>();
            ddfRepository = fileManagerResource.DdfRepository;
            deviceRepositories.Add(ddfRepository);

            // The order here (CAN EDS, EIP EDS, ESI) is the order in which FileListView receives
            // the managers.
            fileManagers = new List<IFileManager>();
            canEDSFileMgr = fileManagerResource.CANEDSFileManager;
            eipEDSFileMgr = fileManagerResource.EIPEDSFileManager;
            eSIFileManager = fileManagerResource.ESIFileManager;
            fileManagers.Add(canEDSFileMgr);
            fileManagers.Add(eipEDSFileMgr);
            fileManagers.Add(eSIFileManager);

            // Stays subscribed for the object's lifetime so page enablement follows project
            // changes; Dispose removes this handler.
            IoC.Get<ISolutionManager>().CurrentProjectChanged += Solution_CurrentProjectChanged;

        }

        /// <summary>
        /// 創建設備管理區視窗
        /// </summary>
        public bool CreatDeviceFileManagerWizard()
        {
            // Must run first, because it assigns importFileViewModel and removeFileViewModel,
            // which receive their target page a few lines below.
            var wizardPages = CreatWizardPages();
            
            // In the window host the result page view is created once and reused on later calls.
            // Its view model is fetched again and subscribed on each call.
            if (resultPageView == null)
            {
                resultPageView = new ResultPageView(importManager, uninstallManager);
            }
            resultPageViewModel = resultPageView.DataContext as ResultPageViewModel;
            resultPageViewModel.PropertyChanged += ResultPageViewModel_PropertyChanged;
            // Both the import and the removal page continue to the window's result page.
            importFileViewModel.GoToPage = resultPageViewModel;
            removeFileViewModel.GoToPage = resultPageViewModel;
            // The result page is always last, after the five pages from CreatWizardPages, making
            // six pages in all.
            wizardPages.Add(resultPageView);
            wizardviewlist = wizardPages;

            // The dialog is built around the finished page list, so the list must be complete
            // before this line.
            wizardView = new WizardControlView(wizardPages);
            // Escape closes the window through WizardView_KeyDown.
            wizardView.KeyDown += WizardView_KeyDown;
            wizardVM = wizardView.DataContext as WizardControlViewViewModel;
            wizardView.Closing += WizardView_Closing;
            // Lets WizardView_Closing tell the window to reset its closing state after a close has
            // been cancelled.
            DXWindowsClosingResetEvent += wizardView.DXWindowsClosingResetEvent;
            wizardView.Title = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_DEVICE_REPOSITORY");
            // Owning the dialog by the main window keeps it in front of that window.
            wizardView.Owner = Application.Current.MainWindow;
            var solutionMgr = IoC.Get<ISolutionManager>();
            // An open project locks the pages and shows the cannot-use message. With no project
            // the pages are enabled.
            if (solutionMgr.IsExistProject)
            {
                IsWizardPagesViewEnable(false);
            }
            else
            {
                IsWizardPagesViewEnable(true);
            }

            // ShowDialog blocks until the window closes, so the returned flag reflects every
            // import and removal made in it. Callers use it to tell whether anything changed.
            wizardView.ShowDialog();
            return IsModifiedFile;
        }

        /// <summary>
        /// 子設備管理區Wizard方式初始化設備管理區視窗
        /// </summary>
        public DevReposWizardUserControlView CreatDeviceRepositoryUserControlView()
        {
            // As in the window host, this must run before the import and removal pages are pointed
            // at the result page.
            var wizardPages = CreatWizardPages();

            // 初始化結果頁
            resultPageBasicView = new ResultPageBasicView(importManager, uninstallManager);
            resultPageBasicViewModel = resultPageBasicView.DataContext as ResultPageBasicViewModel;
            // Pressing finish on the result page returns this embedded wizard to the home page
            // through ResultPageBasicViewModel_FinishWizard.
            resultPageBasicViewModel.FinishWizard += ResultPageBasicViewModel_FinishWizard;
            resultPageBasicViewModel.PropertyChanged += ResultPageBasicViewModel_PropertyChanged;
            importFileViewModel.GoToPage = resultPageBasicViewModel;
            removeFileViewModel.GoToPage = resultPageBasicViewModel;
            // The basic result page becomes the sixth and last page.
            wizardPages.Add(resultPageBasicView);
            wizardviewlist = wizardPages;

            WizardUserControlView = new WizardUserControlView(wizardPages);
            // wizardVM is shared by both hosts, so it holds the wizard from whichever Creat*
            // method ran last.
            wizardVM = WizardUserControlView.DataContext as WizardControlViewViewModel;

            this.DevReposWizardUserControlView = new DevReposWizardUserControlView();
            devReposWizardUserControlViewModel = this.DevReposWizardUserControlView.DataContext as DevReposWizardUserControlViewModel;
            // 傳遞WizardUserControlView視圖的ViewModel給機殼視圖的ViewModel
            devReposWizardUserControlViewModel.SetWizardUserControlView(WizardUserControlView);

            // Only the embedded host listens for language changes to re-translate its messages;
            // Dispose removes this handler.
            UIFramework.UIFrameworkManager.LanguageManager.LanguageChanged += DevReposWizardUserControlView_LanguageChanged;
            var solutionMgr = IoC.Get<ISolutionManager>();
            // Same project rule as the window host: an open project locks the pages.
            if (solutionMgr.IsExistProject)
            {
                IsWizardPagesViewEnable(false);
            }
            else
            {
                IsWizardPagesViewEnable(true);
            }

            return this.DevReposWizardUserControlView;
        }

        #region 屬性

        /// <summary>
        /// 左側的結構樹的View
        /// </summary>
        public UserControl GetFileListView()
        {
            // The tree view is built on the first call and reused afterwards. Every call, the
            // first one included, resets which nodes are expanded.
            if (fileListView == null)
            {
                fileListView = new FileListView(deviceRepositories, fileManagers);
                fileListViewModel = fileListView.DataContext as FileListViewModel;
            }
            fileListView.ResetExpandNodeStatus();
            return fileListView;
        }
        #endregion

        #region Event

        private void DevReposWizardUserControlView_LanguageChanged(object sender, EventArgs e)
        {
            // Only a message already on screen is re-translated, so an empty message stays empty
            // after a language switch.
            if (devReposWizardUserControlViewModel != null && !string.IsNullOrEmpty(devReposWizardUserControlViewModel.WizardViewMsg))
            {
                devReposWizardUserControlViewModel.WizardViewMsg = UIFramework.UIFrameworkManager.LanguageManager.GetString("DEVREPOS_CANNOTUSE");
            }
            
            if (!(importFileViewModel is null))
            {
                // Result messages are rebuilt in the new language only for the mode the home page
                // is in. A null status (no home page yet) does nothing.
                bool? homeViewModelImportFileStatus = homePageViewModel?.IsImportationFile;
                if (homeViewModelImportFileStatus != null && (bool)homeViewModelImportFileStatus)
                {
                    importManager?.ChangeLanguageImportResultMsg();
                }
            }
            
            if (!(removeFileViewModel is null))
            {
                // Same rule for removal results: they are re-translated only while the home page
                // is in removal mode.
                bool? homeViewModelRemoveFileStatus = homePageViewModel?.IsRemovalFile;
                if (homeViewModelRemoveFileStatus != null && (bool)homeViewModelRemoveFileStatus)
                {
                    uninstallManager.ChangeLanguageRemoveResultMsg();
                }
            }
        }

        /// <summary>
        /// 選項卡切換時，監聽SolutionManager工程切換，修改匯入匯出模式的匯入匯出檔案頁面的IsEnableView的值。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Solution_CurrentProjectChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // Ignored until a Creat* method has built pages. After Dispose the list is null, the
            // null-conditional count gives null, and the comparison is false.
            if (wizardviewlist?.Count() > 0)
            {
                // The sender decides how project presence is read. A solution manager reports
                // IsExistProject, while a solution reports its CurrentProject.
                if (sender is ISolutionManager)
                {
                    if ((sender as ISolutionManager).IsExistProject)
                    {
                        IsWizardPagesViewEnable(false);
                        return;
                    }
                    IsWizardPagesViewEnable(true);
                    return;
                }

                if (sender is ISolution)
                {
                    // No current project means the pages may be used; any project locks them.
                    if ((sender as ISolution)?.CurrentProject == null)
                    {
                        IsWizardPagesViewEnable(true);
                        return;
                    }
                    IsWizardPagesViewEnable(false);
                    return;
                }
            }
        }

        /// <summary>
        /// 匯入匯出模式下的視圖IsEnableWindows的狀態
        /// </summary>
        /// <param name="isEnable"></param>
        private void IsWizardPagesViewEnable(bool isEnable)
        {
            // Example: isEnable false shows the translated DEVREPOS_CANNOTUSE text on the chassis
            // view, and true clears it.
            if (isEnable == false && devReposWizardUserControlViewModel != null)
            {
                devReposWizardUserControlViewModel.WizardViewMsg = UIFramework.UIFrameworkManager.LanguageManager.GetString("DEVREPOS_CANNOTUSE");
            }
            else if (isEnable == true && devReposWizardUserControlViewModel != null)
            {
                devReposWizardUserControlViewModel.WizardViewMsg = string.Empty;
            }
            // Page view models are null until their host has been created, so each one set here is
            // checked first.
            if (!(homePageViewModel is null))
            {
                homePageViewModel.IsEnableView = isEnable;
            }
            if (!(selectImportFileViewModel is null))
            {
                selectImportFileViewModel.IsEnableView = isEnable;
            }
            if (!(importFileViewModel is null))
            {
                importFileViewModel.IsEnableView = isEnable;
            }
            if (removeFileViewModel != null)
            {
                removeFileViewModel.IsEnableView = isEnable;
            }
            // The basic result page exists only in the embedded host, so the window host skips it.
            if (resultPageBasicViewModel != null)
            {
                resultPageBasicViewModel.IsEnableView = isEnable;
            }
            // Sets the chassis-view message a second time with the same rule as at the top of this
            // method, so the final message matches isEnable.
            if (devReposWizardUserControlViewModel != null)
            {
                if (isEnable == true)
                {
                    devReposWizardUserControlViewModel.WizardViewMsg = string.Empty;
                }
                else
                {
                    devReposWizardUserControlViewModel.WizardViewMsg = UIFramework.UIFrameworkManager.LanguageManager.GetString("DEVREPOS_CANNOTUSE");
                }
            }
        }

        /// <summary>
        /// 創建POU編輯區和Wizard介面中設備管理區需要的Page頁面
        /// </summary>
        private ObservableCollection<FrameworkElement> CreatWizardPages()
        {
            // Subscribes to the shared managers so upload, removal and removal-start changes reach
            // this object's handlers.
            importManager.PropertyChanged += ImportManager_PropertyChanged;
            uninstallManager.PropertyChanged += UninstallManager_PropertyChanged;
            uninstallManager.RemoveFileStarting += uninstallManager_RemoveFileStarting;
            var wizardPages = new ObservableCollection<FrameworkElement>();
            // The home page receives both managers because it is where the user chooses between
            // import and removal.
            homePageView = new HomePageView(importManager, uninstallManager);
            homePageViewModel = homePageView.DataContext as HomePageViewModel;
            homePageViewModel.PropertyChanged += HomePageViewModel_PropertyChanged;

            selectImportFileView = new SelectImportedFileView(importManager);
            selectImportFileViewModel = selectImportFileView.DataContext as SelectImportedFileViewModel;
            importFileView = new ImportFileView(importManager);
            importFileViewModel = importFileView.DataContext as ImportFileViewModel;
            // Chains the import pages: file selection leads to the import page, whose next page
            // the host sets after this method returns.
            selectImportFileViewModel.GoToPage = importFileViewModel;

            selectRemovalFileFormatView = new SelectRemovalFileFormatView(uninstallManager);
            selectRemovalFileFormatViewModel = selectRemovalFileFormatView.DataContext as SelectRemovalFileFormatViewModel;
            removeFileView = new RemoveFileView(uninstallManager);
            removeFileViewModel = removeFileView.DataContext as RemoveFileViewModel;
            // Same chain for removal: choosing formats leads to the removal page, whose next page
            // the host also sets.
            selectRemovalFileFormatViewModel.GoToPage = removeFileViewModel;


            // This order is the wizard's page order, with home first. The host appends the result
            // page as the sixth page.
            wizardPages.Add(homePageView);
            wizardPages.Add(selectImportFileView);
            wizardPages.Add(importFileView);
            wizardPages.Add(selectRemovalFileFormatView);
            wizardPages.Add(removeFileView);

            return wizardPages;
        }

        /// <summary>
        /// 監聽卸載檔案狀態，如果有卸載的檔案，則IsModifiedFile = true；否則IsModifiedFile = false
        /// 用於關閉設備管理區時，是否需要儲存pfb檔案
        /// </summary>
        private void UninstallManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Both flags are read because either one marks the repository as modified. Example:
            // uploads true and removals false gives IsModifiedFile true.
            if (e.PropertyName == "DoesRemoveFiles")
            {
                if (!importManager.DoesUploadFiles && !uninstallManager.DoesRemoveFiles)
                {
                    IsModifiedFile = false;
                }
                else
                {
                    IsModifiedFile = true;
                }

            }
        }

        /// <summary>
        /// 監聽新增檔案狀態，如果有新增的檔案，則IsModifiedFile = true；否則IsModifiedFile = false 。
        /// 用於關閉設備管理區時，是否需要儲存pfb檔案。
        /// 新增檔案處理完成後，更新移除檔案的檔案格式。
        /// </summary>
        private void ImportManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DoesUploadFiles")
            {
                // Same rule as in the uninstall handler: IsModifiedFile becomes false only when
                // neither manager reports changes.
                if (!importManager.DoesUploadFiles && !uninstallManager.DoesRemoveFiles)
                {
                    IsModifiedFile = false;
                }
                else
                {
                    IsModifiedFile = true;
                }
            }
            else if (e.PropertyName == "IsLoadingDecoratorVisible_UploadFile")
            {
                // Hiding the upload loading indicator marks the end of an import, at which point
                // the removal page's file formats are refreshed.
                if (importManager.IsLoadingDecoratorVisible_UploadFile == false)
                {
                    uninstallManager?.SetRemoveFileFormat();
                }
            }
        }

        /// <summary>
        /// Runs as a removal begins. It points the removal page at the window host's result page if
        /// that exists, otherwise at the basic one.
        /// </summary>
        private void uninstallManager_RemoveFileStarting()
        {
            // If both hosts were created on this object, the window result page takes precedence.
            if (!(resultPageViewModel is null))
            {
                removeFileViewModel.GoToPage = resultPageViewModel;
            }
            else
            {
                removeFileViewModel.GoToPage = resultPageBasicViewModel;
            }
        }

        /// <summary>
        /// 如果處理匯入匯出結果完成，點選完成按鈕，返回到匯入匯出頁面
        /// </summary>
        private void ResultPageBasicViewModel_FinishWizard()
        {
            // Navigates back to the home page before notifying listeners, then clears and reloads
            // both managers so the next run starts afresh.
            wizardVM.SelectedItem = homePageViewModel;
            FinishUserControlWizard?.Invoke();
            importManager.ClearAndReLoad();
            uninstallManager.ClearAndReload();
        }

        /// <summary>
        /// 如果處理結果為LoadingDecorator隱藏時，在顯示【返回最上方】按鈕。
        /// </summary>
        private void ResultPageBasicViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowBackToTop")
            {
                // The back-to-top button is shown only after loading has finished.
                if (resultPageBasicViewModel.IsLoadingDecoratorVisible == false)
                {
                    resultPageBasicViewModel.SetShowBackToTopStatus(true);
                    return;
                }
                resultPageBasicViewModel.SetShowBackToTopStatus(false);
            }
        }

        /// <summary>
        /// 如果處理結果為LoadingDecorator隱藏時，在顯示檔案列表Child視窗的【返回最上方】按鈕。
        /// </summary>
        private void ResultPageViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowBackToTop")
            {
                // Same rule for the window host's result page: the button appears only once
                // loading has ended.
                if (resultPageViewModel.IsLoadingDecoratorVisible == false)
                {
                    resultPageViewModel.SetShowBackToTopStatus(true);

                    return;
                }
                resultPageViewModel.SetShowBackToTopStatus(false);
            }
        }

        /// <summary>
        /// 監聽HomePageViewModel的視圖狀態，並進入相應的匯入匯出模式的處理視圖
        /// </summary>
        private void HomePageViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsImportationFile")
            {
                // Choosing import on the home page moves to the file selection page. A change to
                // false does nothing.
                if (homePageViewModel.IsImportationFile == true)
                {
                    homePageViewModel.GoToPage = selectImportFileViewModel;
                }
            }
            else if (e.PropertyName == "IsRemovalFile")
            {
                // Choosing removal moves to the format selection page.
                if (homePageViewModel.IsRemovalFile == true)
                {
                    homePageViewModel.GoToPage = selectRemovalFileFormatViewModel;
                    // Entering removal mode discards any files queued for import.
                    importManager?.ClearAllImportFiles();
                }
            }
        }

        /// <summary>
        /// 設備管理區視窗在執行處理檔案時，在點選右上角X關閉的時候，統一進行提示：請稍後再關閉視窗
        /// </summary>
        private void WizardView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is blocked while either result page is loading or the import page is
            // classifying files. The null-conditional checks cover whichever result page this host
            // did not build.
            if ((resultPageBasicViewModel?.IsLoadingDecoratorVisible ?? false)
                 || (resultPageViewModel?.IsLoadingDecoratorVisible ?? false)
                 || importFileViewModel.IsClassifyingFileDecoratorVisible)
            {
                MessageBoxService.Show(UIFramework.UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_FILE_PROCESSING"), UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),MessageBoxImage.Warning);
                // Cancelling keeps the window open, and the reset event then tells the window to
                // reset its closing state.
                e.Cancel = true;
                DXWindowsClosingResetEvent?.Invoke();
                return;
            }
            // When no processing is running, the window is allowed to close.
            e.Cancel = false;
        }

        private void WizardView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                // The close goes through WizardView_Closing, so Escape is refused the same way
                // while files are processing.
                wizardView.Close();
            }
        }

        #endregion Event

        #region Dispose

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes any later Dispose call do nothing.
            if (!disposedValue)
            {
                // 設備管理區的裝置結構樹
                if (fileListView != null)
                {
                    fileListView.Dispose();
                    fileListView = null;
                }

                // 設備管理區的WizardView
                if (wizardView != null)
                {
                    // The window's handlers are detached before the reference is dropped.
                    wizardView.KeyDown -= WizardView_KeyDown;
                    wizardView.Closing -= WizardView_Closing;
                    if (DXWindowsClosingResetEvent != null)
                    {
                        DXWindowsClosingResetEvent -= wizardView.DXWindowsClosingResetEvent;
                    }

                    wizardView = null;
                }
                wizardVM = null;

                WizardUserControlView = null;

                // 設備子管理區視圖節點
                if (null != this.DevReposWizardUserControlView)
                {
                    // The language handler is removed only if the language manager still exists.
                    if (null != UIFramework.UIFrameworkManager.LanguageManager)
                    {
                        UIFramework.UIFrameworkManager.LanguageManager.LanguageChanged -= this.DevReposWizardUserControlView_LanguageChanged;
                    }
                    this.DevReposWizardUserControlView.Dispose();
                    this.DevReposWizardUserControlView = null;
                }
                devReposWizardUserControlViewModel = null;

                // Removes the project-change subscription made in the constructor.
                var solutionMgr = IoC.Get<ISolutionManager>();
                if (solutionMgr != null)
                {
                    solutionMgr.CurrentProjectChanged -= Solution_CurrentProjectChanged;
                }

                if (wizardviewlist != null)
                {
                    // Clearing the page list before setting it to null also makes
                    // Solution_CurrentProjectChanged skip from now on.
                    wizardviewlist.Clear();
                    wizardviewlist = null;
                }

                // 結果頁
                if (resultPageView != null)
                {
                    resultPageView.Dispose();
                    resultPageView = null;
                }
                if (resultPageViewModel != null)
                {
                    // The result page view models are unsubscribed before their references are
                    // dropped so the handlers above stop firing.
                    resultPageViewModel.PropertyChanged -= ResultPageViewModel_PropertyChanged;
                    resultPageViewModel = null;
                }

                // 結果頁_BasicView
                if (resultPageBasicView != null)
                {
                    resultPageBasicView.Dispose();
                    resultPageBasicView = null;
                }
                if (resultPageBasicViewModel != null)
                {
                    resultPageBasicViewModel.FinishWizard -= ResultPageBasicViewModel_FinishWizard;
                    resultPageBasicViewModel.PropertyChanged -= ResultPageBasicViewModel_PropertyChanged;
                    resultPageBasicViewModel = null;
                }

                // 移除檔案的UserControl視圖
                if (removeFileView != null)
                {
                    removeFileView.Dispose();
                    removeFileView = null;
                }

                if (removeFileViewModel != null)
                {
                    removeFileViewModel = null;
                }

                // 選擇移除檔案的UserControl視圖
                if (selectRemovalFileFormatView != null)
                {
                    selectRemovalFileFormatView.Dispose();
                    selectRemovalFileFormatView = null;
                }

                if (selectRemovalFileFormatViewModel != null)
                {
                    selectRemovalFileFormatViewModel = null;
                }

                // 匯入檔案的UserControl視圖

                if (importFileView != null)
                {
                    importFileView.Dispose();
                    importFileView = null;
                }

                if (importFileViewModel != null)
                {
                    importFileViewModel = null;
                }

                // 選擇匯入檔案的UserControl視圖
                if (selectImportFileView != null)
                {
                    selectImportFileView.Dispose();
                    selectImportFileView = null;
                }

                if (selectImportFileViewModel != null)
                {
                    selectImportFileViewModel = null;
                }

                // 設備管理區的工作模式介面
                if (homePageView != null)
                {
                    homePageView.Dispose();
                    homePageView = null;
                }

                if (homePageViewModel != null)
                {
                    // Detaches the navigation handler added in CreatWizardPages.
                    homePageViewModel.PropertyChanged -= HomePageViewModel_PropertyChanged;
                    homePageViewModel = null;
                }

                // The managers are released last, after every page that uses them has been
                // disposed.
                if (importManager != null)
                {
                    // Handlers are removed before the manager is disposed.
                    importManager.PropertyChanged -= ImportManager_PropertyChanged;
                    importManager?.Dispose();
                    importManager = null;
                }

                if (uninstallManager != null)
                {
                    // Both uninstall subscriptions from CreatWizardPages are removed before
                    // disposing.
                    uninstallManager.PropertyChanged -= UninstallManager_PropertyChanged;
                    uninstallManager.RemoveFileStarting -= uninstallManager_RemoveFileStarting;
                    uninstallManager?.Dispose();
                    uninstallManager = null;
                }

                // Set only after all cleanup has run, so a call that throws part way leaves the
                // flag false.
                disposedValue = true;
            }
        }

        ~DeviceRepository()
        {
            // Finalizer path: runs the same cleanup with disposing false if Dispose was never
            // called.
            Dispose(false);
        }

        public void Dispose()
        {
            // Runs the cleanup once. Later calls, including the finalizer's, find disposedValue
            // set and return.
            Dispose(true);
        }

        #endregion Dispose
    }
}
