/*
 * Keeps one lazily built library manager document view and opens it in the docking layout. It also
 * reconciles a library file in the system repository with the project's library list: it
 * reinstalls it, re-reads it in place, or switches it on or off. Most reconciliation is queued on
 * the UI dispatcher, so a caller sees the return value before that work has run. The stored view
 * field is shared by all of these paths: it is created on first access and cleared when the view
 * model closes or the task view is renewed. It also offers a popup for assigning an unassigned POU
 * to a task.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module.Library;
using PelreLin.DranoVel.Programming.Project.UI.Module.Library.View;
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Function; 
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text; 
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using System.Linq;
namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    /// <summary>
    /// 這類別的主要功能是管理Library相關的View
    /// 可以在這裡Create View，並取得View和Model
    /// </summary>
    public class LibraryViewManager : IErrorMessageHandler, IDisposable
    {
        #region Variable

        /// <summary>
        /// Configured series list. Only its first entry is compared with a requested series when
        /// library state is updated.
        /// </summary>
        private List<string> Series;

        /// <summary>
        /// Passed into the view model only when the view is built, so it affects views created
        /// after construction.
        /// </summary>
        private bool isShowNamespace = true; // 紀錄Library Manager Show不顯示Namespace 

        /// <summary>
        /// Supplier handed to the view model as its tooltip source. It must be set before the view
        /// is first built, because an existing view model keeps the value it received.
        /// </summary>
        protected Func<object> getNodeLayerName;



        #endregion Variable

        #region Property



        /// <summary>
        /// 取得在Docking介面上的layer name
        /// </summary>
        public object ContentID { get; set; }

        /// <summary>
        /// Write-only. Assigning it later does not reach a view that is already open.
        /// </summary>
        public Func<object> GetNodeLayerName { set { getNodeLayerName = value; } }

        #endregion Property

        #region Constructor

        /// <summary>
        /// ViewManager的建構子，設定專案功能、系列以及是否顯示Namespace
        /// </summary>
        public LibraryViewManager(ProgrammingProjectFunction programmingFunction, Func<ProgrammingProject> createProgrammingProject, List<string> Series, bool IsShowNamespace)
        {
            // The parameter shadows the field, so the field is reached through this.Series.
            this.Series = Series;
            this.programmingFunction = programmingFunction;
            this.createProgrammingProject = createProgrammingProject;
            this.isShowNamespace = IsShowNamespace;
        }

        #endregion Constructor

        #region Function

        protected ProgrammingProjectFunction programmingFunction;
        /// <summary>
        /// Null whenever no library manager view exists. It is set by
        /// CreateAndShowLibraryManagerView and cleared by RenewTaskView and by the view model's
        /// Closed event.
        /// </summary>
        protected FrameworkElement libraryManagerView;

        /// <summary>
        /// Factory for a fresh project instance, called each time a library file is re-read in
        /// RefreshLibraryList.
        /// </summary>
        private Func<ProgrammingProject> createProgrammingProject;


        #region IDisposable Support

        /// <summary>
        /// Makes repeated Dispose calls no-ops after the first.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫


        /// <summary>
        /// 定義如何處置 (類別) 的 Managed (受控)。
        /// </summary>
        /// <param name="disposing">Managed 資源是否該予以處置。</param>
		protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Only the project factory is released; the view and the project function are
                    // left untouched.
                    createProgrammingProject = null;
                }

                this.disposedValue = true;
            }
        }

        #region IDisposable Support

        /// <summary>
        /// SPEC：程式碼新增此項目的目的在於對正確執行 Dispose 模式所需的所有項目實作
        /// </summary>
		public void Dispose()
        {
            this.Dispose(true); //不要變更這個程式碼。請將清除程式碼放到上面的 Dispose(bool disposing) 中。
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support

        #endregion IDisposable Support


        /// <summary>
        /// 更新Task View，當要新建一個新專案
        /// </summary>
        public void RenewTaskView()
        {
            // Closes the open view through its DocumentPanelViewModel. The field is then cleared
            // explicitly, so the next access builds a new view even if no Closed event fires.
            if (this.libraryManagerView != null)
            {
                (this.libraryManagerView.DataContext as DocumentPanelViewModel).Close();
            }
            this.libraryManagerView = null;
        }

         

        /// <summary>
        /// 關閉所有額外開啟的View
        /// </summary>
        public void CloseAllView()
        {
            // Unlike RenewTaskView, the field is not cleared here; it is reset only if the view
            // model raises Closed.
            if (this.libraryManagerView != null)
            {
                (this.libraryManagerView.DataContext as DocumentPanelViewModel).Close();
            }
        }

        #region IErrorMessageHandler

        /// <summary>
        /// 實作 IErrorMessageHandler 的 HandleErrorMessage
        /// </summary>
        /// <param name="error">錯誤訊息</param>
        public void HandleErrorMessage(ErrorMessage error)
        {
            // The error content is not inspected. Any error just brings up the library manager
            // view.
            this.OnLibraryManager();
        }

        #endregion IErrorMessageHandler

        #region Library Manager View

        /// <summary>
        /// 在左邊選單上，如果點到Library Manager他的Module，就會開啟這個View
        /// </summary>
        public virtual void OnLibraryManager()
        {
            // The property getter builds the view if needed. The second access below returns the
            // same instance because the field is now set.
            var layout = this.LibraryManagerView.DataContext as ILayout;
            layout.ContentId = ContentID;
            // The layout ID is reapplied from ContentID on every call, so a changed ContentID
            // takes effect the next time the panel is shown.
            UIFrameworkManager.LayoutManager.AddDocumentPanel(this.LibraryManagerView, true);
        }
        /// <summary>
        /// 使用已選樞的Library進行更新
        /// </summary>
        /// <param name="Company">公司名</param>
        /// <param name="Title">函式庫名</param>
        /// <param name="Version">函式庫版本</param>
        /// <param name="Series">函式庫系列</param>
        /// <param name="FileName">檔名</param>
        /// <param name="libManager">專案的函式庫管理</param>
        /// <param name="IsEnableChanged">啟用狀態的變更</param>
        /// <param name="InstallLib">是否安裝函式庫</param>
        public bool UpdateSelectLibrary(string Company, string Title, string Version, string Series, string FileName, ProgrammingLibraryManager libManager, bool? IsEnableChanged, bool InstallLib = false)
        {
            // Expected file location: repository\Company\Title\Version\FileName. For example, "A",
            // "B", "1.0" and "x.lib" give repository\A\B\1.0\x.lib.
            string repository = FileUtility.GetSysRepositoryFolderPath();
            string FilePath = Path.Combine(repository, Company, Title, Version, FileName);
            // This local is the first repository from the repository manager and is distinct from
            // the libManager parameter, which holds the project's library list. With no
            // repositories it is null.
            var LibManager = ((LibraryManager)this.programmingFunction.ProgrammingProject.LibraryManager).LibRepositoryManager.LibraryRepositories.FirstOrDefault();
            // A missing file returns false. When a file exists, true is returned at once, even
            // though the non-install branch only queues its work.
            if (File.Exists(FilePath))
            {
                // Install path runs synchronously: any repository copy with the same company,
                // title and version is uninstalled before the file is loaded.
                if (InstallLib)
                {
                    ILibraryObject libraryObject = LibManager.Libraries.FirstOrDefault(libItem => libItem.Company.Equals(Company) &&
                                                                                                    libItem.Title.Equals(Title) &&
                                                                                                    libItem.Version.Equals(Version));
                    if (libraryObject != null)
                    {
                        LibManager?.UninstallLibrary(libraryObject);
                        libManager.LoadFile(FilePath, false);
                    }
                    else
                    {
                        libManager.LoadFile(FilePath, false);
                    }
                    // The project's list entry is then replaced with a fresh read of the same
                    // file, keeping its position.
                    this.RefreshLibraryList(Company, Title, Version, FilePath, libManager, LibManager);
                }
                else
                {
                    // Background priority defers this work until the dispatcher has finished
                    // higher-priority UI work.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        var ExistLibrary = LibManager.Libraries.FirstOrDefault(libItem => libItem != null &&
                                                                                                    libItem.Company.Equals(Company) &&
                                                                                                    libItem.Title.Equals(Title) &&
                                                                                                    libItem.Version.Equals(Version));
                        // A repository copy whose series maps to a different product suffix is
                        // uninstalled. ExistLibrary still refers to it afterwards for the checks
                        // below.
                        if (ExistLibrary != null && DeviceOption.GetProductSuffix(ExistLibrary.Series) != DeviceOption.GetProductSuffix(Series))
                        {
                            LibManager.UninstallLibrary(ExistLibrary);
                        }
                        // Null means no explicit enable request. The outcome then depends on
                        // whether the library manager view is open.
                        if (IsEnableChanged == null)
                        {
                            if (this.libraryManagerView != null)
                            {
                                // Reached with the view open. If the repository has no copy, or
                                // the configured series differs in product suffix, the library is
                                // disabled in the list and the first list entry is selected. The
                                // configured series list must hold at least one entry, since First
                                // throws on an empty list.
                                if (ExistLibrary == null || DeviceOption.GetProductSuffix(this.Series.First()) != DeviceOption.GetProductSuffix(Series))
                                {
                                    (this.libraryManagerView?.DataContext as LibraryManagerViewModel).LibraryListViewMode.DisabledLibrary(Title, Company, Version);
                                    (this.libraryManagerView?.DataContext as LibraryManagerViewModel).LibraryListViewMode.SelectedLibraryObject =
                                       (this.libraryManagerView?.DataContext as LibraryManagerViewModel).LibraryListViewMode.LibraryList.First() as LibraryDeveloper.Base.Library;
                                    // Returns only from the dispatched action; the outer method
                                    // has already returned true.
                                    return;
                                }

                                // Reached only when ExistLibrary is non-null and the suffixes
                                // match.
                                if (DeviceOption.GetProductSuffix(this.Series.First()) == DeviceOption.GetProductSuffix(Series))
                                {
                                    // Points the repository entry at the current file before the
                                    // project's list is refreshed from it.
                                    if (ExistLibrary.FilePath != FilePath)
                                    {
                                        ExistLibrary.FilePath = FilePath;
                                    }
                                    var LaterChangedLibrary = ((LibraryManager)this.programmingFunction.ProgrammingProject.LibraryManager).Libraries.FirstOrDefault(libItem => libItem != null &&
                                                                                                                                                                    libItem.Company.Equals(Company) &&
                                                                                                                                                                    libItem.Title.Equals(Title) &&
                                                                                                                                                                    libItem.Version.Equals(Version));

                                    // Re-enables the project's copy only if it is a
                                    // ProgrammingLibrary that is currently disabled.
                                    if (LaterChangedLibrary != null && (LaterChangedLibrary is ProgrammingLibrary) && !(LaterChangedLibrary as ProgrammingLibrary).IsEnabled)
                                    {
                                        (LaterChangedLibrary as ProgrammingLibrary).IsEnabled = true;
                                    }
                                    this.RefreshLibraryList(Company, Title, Version, FilePath, libManager, LibManager);
                                }
                            }
                            else
                            {
                                // With no view open and no explicit request, the matching project
                                // library is disabled.
                                var LaterChangedLibrary = ((LibraryManager)this.programmingFunction.ProgrammingProject.LibraryManager).Libraries.FirstOrDefault(libItem => libItem != null &&
                                                                                                                                                                    libItem.Company.Equals(Company) &&
                                                                                                                                                                    libItem.Title.Equals(Title) &&
                                                                                                                                                                    libItem.Version.Equals(Version));

                                if (LaterChangedLibrary != null && (LaterChangedLibrary is ProgrammingLibrary))
                                {
                                    (LaterChangedLibrary as ProgrammingLibrary).IsEnabled = false;
                                }
                            }
                        }
                        else
                        {
                            // An explicit request sets IsEnabled directly, whatever the series or
                            // view state.
                            var LaterChangedLibrary = ((LibraryManager)this.programmingFunction.ProgrammingProject.LibraryManager).Libraries.FirstOrDefault(libItem => libItem != null &&
                                                                                                                                                                libItem.Company.Equals(Company) &&
                                                                                                                                                                libItem.Title.Equals(Title) &&
                                                                                                                                                                libItem.Version.Equals(Version));
                            if (LaterChangedLibrary != null && (LaterChangedLibrary is ProgrammingLibrary))
                            {
                                (LaterChangedLibrary as ProgrammingLibrary).IsEnabled = IsEnableChanged.Value;
                            }
                        }
                    }));
                }
            }
            else
            {
                // With the file absent, only an explicit enable request is applied. The match also
                // requires the same product suffix as the requested series, unlike the branches
                // above.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    if (IsEnableChanged.HasValue)
                    {
                        var LaterChangedLibrary = ((LibraryManager)this.programmingFunction.ProgrammingProject.LibraryManager).Libraries.FirstOrDefault(libItem => libItem.Company.Equals(Company) &&
                                                                                                                                                                    libItem.Title.Equals(Title) &&
                                                                                                                                                                    libItem.Version.Equals(Version) && (DeviceOption.GetProductSuffix(libItem.Series) == DeviceOption.GetProductSuffix(Series))
                                                                                                                                                                     );
                        if (LaterChangedLibrary != null && (LaterChangedLibrary is ProgrammingLibrary))
                        {
                            (LaterChangedLibrary as ProgrammingLibrary).IsEnabled = IsEnableChanged.Value;
                        }
                    }
                }));
                return false;
            }

            return true;
        }

        private void RefreshLibraryList(string Company, string Title, string Version, string Filepath, ProgrammingLibraryManager libManager, ILibraryRepository LibRepositoryManager)
        {
            // Nothing happens when the project has no library with this title, company and
            // version.
            ILibraryObject existLibrary = libManager.Libraries.FirstOrDefault(libItem => libItem.Title.Equals(Title) &&
                                                                                        libItem.Company.Equals(Company) &&
                                                                                        libItem.Version.Equals(Version));
            if (existLibrary != null)
            {
                // The position is captured before removal so the re-read library can take the same
                // slot.
                int? index = libManager.Libraries.IndexOf(existLibrary);
                libManager.RemoveLibrary(existLibrary);
                // The library is read again from disk against a newly created project. The
                // uninstall lock is carried over from the old object on the next line.
                ProgrammingLibrary newLibraryObj = this.programmingFunction.ProgrammingLibraryReader.ReadFromFile(Filepath, createProgrammingProject(), ((LibraryManager)this.programmingFunction.ProgrammingProject.LibraryManager).LibRepositoryManager, false);
                newLibraryObj.CanNotUninstall = existLibrary.CanNotUninstall;

                // A missing or -1 index appends instead of inserting.
                if (index != null && index != -1)
                {
                    libManager.InsertLibrary((int)index, newLibraryObj);
                }
                else
                {
                    libManager.AddLibrary(newLibraryObj);
                }
                // Notification is raised once, after the list holds the new object.
                libManager.LibModifiedNotify();
                //Library Form已開啟
                if (this.libraryManagerView != null)
                {
                    // When the view is open, the new object is selected and the list is redrawn so
                    // it shows the fresh instance.
                    LibraryListViewModel listDataContext = (this.libraryManagerView.DataContext as LibraryManagerViewModel)?.LibraryListView.DataContext as LibraryListViewModel;
                    listDataContext.SelectedLibraryObject = newLibraryObj;
                    listDataContext?.RefreshLibraryList();

                }
            }
        }
        public void ShowHelp(string libName)
        {
        }
        /// <summary>
        /// Create library manager view if not exist
        /// </summary>
        protected void CreateAndShowLibraryManagerView()
        {
            // Builds the view only when none exists; showing it is left to OnLibraryManager.
            if (this.libraryManagerView == null)
            {
                this.libraryManagerView = new LibraryManagerView();
                var libraryManagerViewModel = new LibraryManagerViewModel(this.programmingFunction, this.createProgrammingProject, Series, this.programmingFunction.DeviceInfoObject, isShowNamespace);
                this.libraryManagerView.DataContext = libraryManagerViewModel;
                libraryManagerViewModel.DeviceInfoObject = this.programmingFunction.DeviceInfoObject;
                libraryManagerViewModel.Key = "PRG_LIBRARY_MANAGER";
                // The supplier is copied here, so later changes to getNodeLayerName do not reach
                // this view model.
                libraryManagerViewModel.GetToolTip = this.getNodeLayerName;
                libraryManagerViewModel.Closed += (s, e) =>
                {
                    // Clearing the field on close makes the next LibraryManagerView access build a
                    // new view.
                    this.libraryManagerView = null;
                };
            }
        }

        #endregion Library Manager View

        #region Main Task View

        /// <summary>
        /// Library Manager Module
        /// </summary>
        protected virtual FrameworkElement LibraryManagerView
        {
            get
            {
                // Every read may create the view, so reading the property is not side-effect free.
                CreateAndShowLibraryManagerView();
                return this.libraryManagerView;
            }
        }

        #endregion Main Task View

        #region Add POU Instance View

        /// <summary>
        /// 開啟Add POU Instance的View，讓使用者選擇POU手動加入Task中
        /// </summary>
        protected void OnPopUpAddPOUInstanceView(IecTaskViewModel parentTaskViewModel, bool? canAddTask)
        {
            // 取得所有尚未Assign的Unassigned的POU List,並從中選取一個來做Assign
            var unassignedList = new ObservableCollection<UnassignedPOU>();
            // Each unassigned entry is checked again. It is marked assigned if any task already
            // holds an instance of its POU type.
            foreach (var pou in this.programmingFunction.ProgrammingProject.TaskManager.UnassignedPOUList)
            {
                // 重新檢查POU是否已被Assign，校正
                if (this.programmingFunction.ProgrammingProject.TaskManager.TaskList.Any(
                    x => x.POUInstances.Any(y => y.POUType == pou.POUBase)))
                {
                    // Only ever set to true here. A POU found in some task's instance list stays
                    // marked assigned.
                    pou.IsAssigned = true;
                }

                // 不能被加入A POU ==>  只有在Global Variable和Function Task才可以有
                if (pou.POUBase.CodeLanguage != ProgrammingLanguage.SFC ||
                    (parentTaskViewModel.Type != TaskMode.Cyclic && parentTaskViewModel.Type != TaskMode.Freewheeling))
                {
                    // SFC POUs reach this point only when the parent task is neither Cyclic nor
                    // Freewheeling. Other languages are offered for any task type.
                    if (!pou.IsAssigned)
                    {
                        unassignedList.Add(pou);
                    }
                }
            }

            // Has Unassigned POU
            if (unassignedList.Count != 0)
            {
                // The popup is built only when at least one POU qualifies.
                AddPOUInstanceView addPOUInstanceView = new AddPOUInstanceView();

                var popupWindowView = new PopupWindowView();
                popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString("PRG_TASK_ASSIGN_POU");
                popupWindowView.CustomContent = addPOUInstanceView;
                // The dialog is owned by the main window and centred on the screen, without
                // resizing.
                popupWindowView.Owner = Window.GetWindow(Application.Current.MainWindow);
                popupWindowView.ResizeMode = ResizeMode.NoResize;
                popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
                popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                // The current item and undo manager handed to the popup are read from the stored
                // view's data context.
                var taskmanagerViewModel = this.libraryManagerView.DataContext as TaskManagerViewModel;
                // Receives both the full unassigned list and the filtered candidates.
                var addPOUInstanceViewModel = new AddPOUInstanceViewModel(this.programmingFunction.ProgrammingProject.TaskManager.UnassignedPOUList, unassignedList, taskmanagerViewModel.CurrentItem, parentTaskViewModel.IecTask, canAddTask, taskmanagerViewModel.UndoActionManager);
                addPOUInstanceView.DataContext = addPOUInstanceViewModel;
                // Cancel and a completed add both close the popup.
                addPOUInstanceViewModel.Cancel += () =>
                {
                    popupWindowView.Close();
                };
                addPOUInstanceViewModel.AddPOUInstance += (x) =>
                {
                    popupWindowView.Close();
                };
                popupWindowView.ShowIcon = false;
                // Modal: the method blocks here until the popup closes.
                popupWindowView.ShowDialog();
            }
            else // Do not have an unassigned POU! Need to create one.
            {
                // With no candidate POU, an error message box is shown instead of the dialog.
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_TaskNoUnassignedProgram"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Hand);
            }
        }

        #endregion Add POU Instance View

        #endregion Function
    }
}
