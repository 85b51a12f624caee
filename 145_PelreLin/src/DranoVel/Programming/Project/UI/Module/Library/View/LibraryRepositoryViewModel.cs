/*
 * A view model for a tree of installed function libraries. On construction it takes the first
 * repository from the library manager and groups that repository's libraries into one
 * LibrarySeries node per device family. If the manager has no repository, it instead registers a
 * "System" repository rooted at the inherited folder. The install command browses for a file,
 * loads and validates it, installs it into the selected repository, adds it to the tree and copies
 * its help folder. The uninstall command deletes the selected version's folders, removes the
 * repository entry and tree node, and notifies BribeLor. SyncLibraryList is shared between
 * install, SyncLibraryInfo and uninstall to track manager entries that were given a file path.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    using File = PelreLin.DranoVel.IO.File;
    using Directory = System.IO.Directory;
    using Library = PelreLin.DranoVel.Programming.LibraryDeveloper.Base.Library;
    /// <summary>
    /// 函数库资料夹预览的 ViewModel
    /// </summary>
    public class LibraryRepositoryViewModel : InstallLibraryManager
    {
        #region Fields

        /// <summary>
        /// Each command field is filled on the first read of its property and reused after that, so
        /// the view always binds to the same command instance.
        /// </summary>
        private ICommand cancelCommand;
        private ICommand installClickCommand;
        private ICommand uninstallClickCommand;
        /// <summary>
        /// Root nodes of the tree, one per family name returned by GetDeviceType; AddLibrary looks
        /// up an existing node here before creating a new one.
        /// </summary>
        private ObservableCollection<LibrarySeries> libraries = new ObservableCollection<LibrarySeries>();
        private ILibRepositoryManager libRepositoryManager;
        /// <summary>
        /// Set by the view's selection; CanUninstallLibrary and UnInstallLibrary read it, and they
        /// expect a LibraryItem whose Parent is the library object.
        /// </summary>
        private LibraryBase selectedNode;
        private ILibraryRepository selectLibraryRepository;
        private ILibraryManager libraryManager;
        private LibraryListViewModel libraryListViewModel;
        private LibraryViewModel libraryViewModel;
        /// <summary>
        /// Holds the library most recently read by LoadFile; the lookup lambda in LoadFile reads
        /// this field rather than a local.
        /// </summary>
        private Library lib;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// The series list goes to the base class and is later used by AddLibrary for node
        /// visibility. A null libraryManager leaves LibRepositoryManager null, and the constructor
        /// still completes.
        /// </summary>
        public LibraryRepositoryViewModel(ILibraryManager libraryManager, LibraryListViewModel libraryListViewModel, LibraryViewModel libraryViewModel, List<string> series)
            : base(series)
        {
            this.libraryManager = libraryManager;
            this.libraryListViewModel = libraryListViewModel;
            this.libraryViewModel = libraryViewModel;
            // Assigned through the property so change notification fires; it must be set before
            // InitialLibraryRepository, which reads it.
            LibRepositoryManager = libraryManager?.LibRepositoryManager;
            InitialLibraryRepository();
        }
        /// <summary>
        /// 函数集对象管理类的初始化
        /// </summary>
        private void InitialLibraryRepository()
        {
            // Only the first repository is shown. With a null manager, the lifted comparison of
            // null with 0 is false, so control goes to the else branch.
            if (LibRepositoryManager?.LibraryRepositories.Count() > 0)
            {
                foreach (ILibraryObject item in LibRepositoryManager?.LibraryRepositories?.First().Libraries)
                {
                    AddLibrary(item);
                }
                SelectLibraryRepository = LibRepositoryManager?.LibraryRepositories?.First();
            }
            else
            {
                // The fallback repository is rooted at the inherited folder; it is not walked
                // here, so the tree starts empty in this branch.
                ILibraryRepository systemRepository = new LibraryRepository(null)
                {
                    Name = "System",
                    RootFolder = folder
                };
                LibRepositoryManager?.AddLibraryRepository(systemRepository);
                // If LibRepositoryManager is null, the add is skipped and SelectLibraryRepository
                // ends up null, which later makes installs skip the repository step.
                SelectLibraryRepository = LibRepositoryManager?.LibraryRepositories?.First();
            }
        }

        #endregion Constructor

        #region Property

        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(
                    () => this.OnCancel(), true));
            }
        }
        public ICommand InstallClickCommand
        {
            get
            {
                return this.installClickCommand ?? (this.installClickCommand = DelegateCommandFactory.Create(
                    () => this.OnInstall(), true));
            }
        }
        public ICommand UnInstallClickCommand
        {
            get
            {
                // Enablement is delegated to CanUninstallLibrary, so the button follows
                // SelectedNode.
                return this.uninstallClickCommand ?? (this.uninstallClickCommand = DelegateCommandFactory.Create(
                    () => this.OnUnInstall(), () => CanUninstallLibrary()));
            }
        }
        private bool CanUninstallLibrary()
        {
            // Only a version leaf (LibraryItem) can be uninstalled, and only when its parent
            // library is not flagged CanNotUninstall; series and library nodes never enable the
            // command.
            return SelectedNode != null && SelectedNode is LibraryItem && !(SelectedNode.Parent as ILibraryObject).CanNotUninstall;
        }
        /// <summary>
        /// Raised by OnCancel with empty arguments; this class never subscribes to it itself.
        /// </summary>
        public event EventHandler Cancel;
        public ILibRepositoryManager LibRepositoryManager
        {
            get
            {
                return this.libRepositoryManager;
            }
            set
            {
                this.libRepositoryManager = value;
                base.RaisePropertyChanged("LibRepositoryManager");
            }
        }
        /// <summary>
        /// 取得或設定使用者所選取的函數集
        /// </summary>
        public ILibraryRepository SelectLibraryRepository
        {
            get
            {
                return this.selectLibraryRepository;
            }
            set
            {
                this.selectLibraryRepository = value;
                base.RaisePropertyChanged("SelectLibraryRepository");
            }
        }
        /// <summary>
        /// 要显示的函数库树
        /// </summary>
        public ObservableCollection<LibrarySeries> Libraries
        {
            get { return this.libraries; }
        }
        /// <summary>
        /// 取得或設定使用者所選取的節點
        /// </summary>
        public LibraryBase SelectedNode
        {
            get { return this.selectedNode; }
            set
            {
                this.selectedNode = value;
                base.RaisePropertyChanged("SelectedNode");
            }
        }
        /// <summary>
        /// List for saving Libraries that has been added to LibraryManager
        /// </summary>
        public List<ILibraryObject> SyncLibraryList { get; set; }

        #endregion Property

        #region Private Method

        private void AddLibrary(ILibraryObject item)      // 创建一个用于添加到 View 中的库，以系列作为根节点
        {
            // Null entries are skipped, so they produce no series node.
            if (item == null)
                return;

            string type = GetDeviceType(item.Series);
            // The comparison is exact, which works because GetDeviceType only returns fixed
            // uppercase tokens or "Miscellaneous".
            LibrarySeries series = libraries.FirstOrDefault(i => i.Series.Equals(type));

            if (series != null)
            {
                series.NewLibraryVersionTree(item as Library);
            }
            else
            {
                series = new LibrarySeries { Series = type };
                // Visibility is decided once, when the family node is created. The node is visible
                // if the raw series string is exactly in the base series list, or if the family is
                // Miscellaneous. Libraries added to an existing node do not change it.
                if (this.series.Contains(item.Series) || type.Equals("Miscellaneous"))
                    series.IsVisable = true;

                series.NewLibraryVersionTree(item as Library);
                libraries.Add(series);
            }
        }
        /// <summary>
        /// Matching is case-insensitive and by substring, and the first test that hits wins. For
        /// example, "dvp-vfd12" returns "VFD", because VFD is tested before DVP, and a series
        /// matching none of the tokens returns "Miscellaneous".
        /// </summary>
        private string GetDeviceType(string Series)
        {
            if (Series.ToUpper().Contains("SOLRADEX"))
                return "SOLRADEX";
            if (Series.ToUpper().Contains("QUAMEVIK"))
                return "QUAMEVIK";
            if (Series.ToUpper().Contains("M300"))
                return "M300";
            if (Series.ToUpper().Contains("C2000"))
                return "C2000";
            if (Series.ToUpper().Contains("VFD"))
                return "VFD";
            // Tested after SOLRADEX, QUAMEVIK and the other families, because "AS" is also a substring of
            // "SOLRADEX"; moving this check earlier would file every SOLRADEX library under AS.
            if (Series.ToUpper().Contains("AS"))
                return "AS";
            if (Series.ToUpper().Contains("DTC"))
                return "DTC";
            if (Series.ToUpper().Contains("DVP"))
                return "DVP";
            return "Miscellaneous";
        }
        /// <summary>
        /// 复制函数库
        /// </summary>
        private void InstallLibrary()
        {
            // Nothing happens unless OnBrowse returns true. The help copy below runs whether or
            // not LoadFile accepted the library.
            if (OnBrowse())
            {
                LoadFile(FilePath, false);
                // Where the help lives depends on the picked file. For a compiled library, the
                // help sits beside the file. Otherwise it is two levels up: for a\b\c\Foo.x,
                // GetParent gives a\b\c and then a\b, so the help is looked for in
                // a\b\Foo_Help\Help.
                if (Path.GetExtension(OldFullPath).Contains("diaCompiledLibrary"))
                {
                    string dirPath = Path.GetDirectoryName(OldFullPath);
                    CopyHelp(dirPath, OldFullPath, FilePath);
                }
                else
                {
                    var temp = Directory.GetParent(OldFullPath);
                    string sourceDir = Directory.GetParent(temp.FullName).FullName;
                    CopyHelp(sourceDir, OldFullPath, FilePath);
                }
            }
        }

        private static void CopyFilesRecursively(string sourcePath, string targetPath)
        {
            // The target tree is created first so that every File.Copy target directory exists.
            // Each destination path is formed by swapping the source prefix for the target prefix,
            // and existing files are overwritten.
            Directory.CreateDirectory(targetPath);
            foreach (var srcPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(srcPath.Replace(sourcePath, targetPath));

            foreach (var srcPath in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories))
                File.Copy(srcPath, srcPath.Replace(sourcePath, targetPath), true);
        }

        private void CopyHelp(string sourceLibDir, string sourceLibFile, string destLibFilePathPath)
        {
            string sourceHelpDir = sourceLibDir + "\\" + Path.GetFileNameWithoutExtension(sourceLibFile) + "_Help" + "\\Help";
            string destHelpDir = Path.GetDirectoryName(destLibFilePathPath) + "\\Help";
            if (Directory.Exists(sourceHelpDir))
                CopyFilesRecursively(sourceHelpDir, destHelpDir);
        }

        /// <summary>
        /// 从指定路径读取函数库并创建函数集树节点
        /// </summary>
        /// <param name="path"></param>
        private void LoadFile(string path, bool IsInitLoad)
        {
            // ReadFromFile may return null; that case falls through IsLibraryItemExist (false) and
            // CheckLibraryNecessaryItem (false) to the format-error message.
            lib = ReadFromFile(path);
            // A library already present in the selected repository is ignored silently, with no
            // message.
            if (!IsLibraryItemExist(lib))
            {
                if (CheckLibraryNecessaryItem(lib))
                {
                    // Save Library Info so that can be unload when BribeLor closes.
                    SyncLibraryInfo(lib);

                    // The library is installed only when a repository is selected; it is still
                    // added to the tree either way.
                    SelectLibraryRepository?.InstallLibrary(lib);

                    AddLibrary(lib); //Add New Library to TreeView

                    // When the list view model reports the library as enabled, the library is
                    // shown and the method returns, skipping the manager lookup below.
                    if (libraryListViewModel.EnabledLibrary(lib))
                    {
                        libraryViewModel.ShowLibraryItem(lib);
                        return;
                    }

                    // Otherwise the manager entry with the same Name, NameSpace and Version is
                    // recorded in SyncLibraryList with the new file path. The Contains check
                    // avoids a second entry when SyncLibraryInfo already added it.
                    var findLib = libraryManager?.Libraries.FirstOrDefault(libItem => libItem.Name.Equals(lib.Name) && libItem.NameSpace.Equals(lib.NameSpace) && libItem.Version.Equals(lib.Version));
                    if (findLib != null)
                    {
                        if (SyncLibraryList == null)
                            SyncLibraryList = new List<ILibraryObject>();

                        if (!SyncLibraryList.Contains(findLib))
                        {
                            SyncLibraryList.Add(findLib);
                            (findLib as ProgrammingLibrary).FilePath = lib.FilePath;
                        }
                    }
                }
                else
                {
                    // A null library means the file could not be read as a library; a non-null one
                    // here is missing a required field, and its name is shown.
                    if (lib == null)
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_FORMAT_IS_WRONG") + "\n (" + UIFrameworkManager.LanguageManager.GetString("PRG_LIB_CAN_NOT_BE_INSTALLED") + ").", UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), null, MessageBoxButton.OK, MessageBoxImage.Hand, ButtonType.OK);
                    else
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_LIB_THE_SPECIFIED_LIB_IS_NOT_MANAGED") + "\n" + lib.Name + " " + UIFrameworkManager.LanguageManager.GetString("PRG_LIB_CAN_NOT_BE_INSTALLED") + ".", UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), null, MessageBoxButton.OK, MessageBoxImage.Hand, ButtonType.OK);
                }
            }
        }

        /// <summary>
        /// Two libraries are treated as the same when Title, Company and Version match and their
        /// series share a product suffix, so series strings that differ elsewhere still count as
        /// duplicates. A non-null library requires SelectLibraryRepository to be set.
        /// </summary>
        private bool IsLibraryItemExist(Library library)
        {
            if (library != null)
            {
                foreach (Library item in SelectLibraryRepository.Libraries)
                {
                    if (item != null)
                    {
                        if ((item.Title == library.Title) &&
                        (item.Company == library.Company) &&
                        (item.Version == library.Version) &&
                        (DeviceOption.GetProductSuffix(item.Series) == DeviceOption.GetProductSuffix(library.Series)))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// All five identity fields must be non-empty; a null library is rejected.
        /// </summary>
        private bool CheckLibraryNecessaryItem(Library library)
        {
            if (library != null)
            {
                if (!string.IsNullOrEmpty(library.NameSpace) &&
                    !string.IsNullOrEmpty(library.Version) &&
                    !string.IsNullOrEmpty(library.Title) &&
                    !string.IsNullOrEmpty(library.Company) &&
                    !string.IsNullOrEmpty(library.Series))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 删除函数库（子函数库）
        /// </summary>
        private void UnInstallLibrary()
        {
            // The dialog defaults to No, and only a Yes answer proceeds.
            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_ITEM_QUESTION") + "\n" + UIFrameworkManager.LanguageManager.GetString("BOP_DELETECHECK"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), "", MessageBoxButton.YesNo, MessageBoxImage.Asterisk, ButtonType.No) == MessageBoxResult.Yes)
            {
                if (SelectedNode != null)
                {
                    if (SelectedNode is LibraryItem)
                    {
                        string company = (SelectedNode.Parent as ILibraryObject).Company;
                        // The folder name is the company with commas and periods removed, so "A.B,
                        // C" becomes "AB C". Repository matching below still uses the unstripped
                        // company.
                        company = (SelectedNode.Parent as ILibraryObject).Company.Replace(",", "").Replace(".", "");
                        // When other versions remain, only the folder<company>\<title>\<version>
                        // folder is deleted, and the matching repository entry and version node
                        // are removed.
                        if ((SelectedNode.Parent as ILibraryObject).Nodes.Count() > 1)
                        {
                            if (File.IsExist_Folder(Path.Combine(folder, company, (SelectedNode.Parent as ILibraryObject).Title, SelectedNode.DisplayName)))
                                Directory.Delete(Path.Combine(folder, company, (SelectedNode.Parent as ILibraryObject).Title, SelectedNode.DisplayName), true);
                            IEnumerable<ILibraryObject> enumberLibraries = selectLibraryRepository.Libraries.Where(delegate(ILibraryObject lib)
                            {
                                return lib.Title == (SelectedNode.Parent as ILibraryObject).Title && lib.Company == (SelectedNode.Parent as ILibraryObject).Company && lib.Version == SelectedNode.DisplayName;
                            });
                            if (enumberLibraries.Count() > 0)
                            {
                                libraryListViewModel.DisabledLibrary(enumberLibraries.First());
                                selectLibraryRepository.UninstallLibrary(enumberLibraries.First());
                                (SelectedNode.Parent as ILibraryObject).RemoveNode(SelectedNode);
                            }
                        }
                        else
                        {
                            // For the last version, the delete depth depends on other libraries of
                            // the same company in the repository. If there are more than one, only
                            // the title folder goes. Otherwise the whole company folder is deleted
                            // and the entry is dropped from SyncLibraryList.
                            if (selectLibraryRepository.Libraries.Where((ILibraryObject lib)=> lib!=null&&lib.Company.Equals((SelectedNode.Parent as ILibraryObject).Company)).Count()>1)
                            {
                                if (File.IsExist_Folder(Path.Combine(folder, company, (SelectedNode.Parent as ILibraryObject).Title)))
                                    Directory.Delete(Path.Combine(folder, company, (SelectedNode.Parent as ILibraryObject).Title), true);
                            }
                            else
                            {
                                if (File.IsExist_Folder(Path.Combine(folder, company)))
                                {
                                    Directory.Delete(Path.Combine(folder, company), true);

                                    if (SyncLibraryList != null)
                                    {
                                        // The manager entry is matched by its DisplayName against
                                        // the parent's Title, with an ordinal version comparison.
                                        ILibraryObject libInfo = libraryManager?.Libraries.FirstOrDefault(libItem => libItem.Company.Equals((SelectedNode.Parent as ILibraryObject).Company)
                                                                                                                && libItem.DisplayName.Equals((SelectedNode.Parent as ILibraryObject).Title)
                                                                                                                && libItem.Version.Equals(SelectedNode.DisplayName, StringComparison.Ordinal));
                                        if (libInfo != null)
                                        {
                                            if (SyncLibraryList.Contains(libInfo))
                                                SyncLibraryList.Remove(libInfo);
                                        }
                                    }
                                }
                            }
                            // The library node is removed from the series node found by mapping
                            // the entry's series through GetDeviceType, the same mapping
                            // AddLibrary used to place it.
                            ILibraryObject findLib = selectLibraryRepository.Libraries.FirstOrDefault(delegate(ILibraryObject lib) { return lib != null && lib.Title == (SelectedNode.Parent as ILibraryObject).Title && lib.Company == (SelectedNode.Parent as ILibraryObject).Company && lib.Version == SelectedNode.DisplayName; });
                            if (findLib != null)
                            {
                                libraryListViewModel.DisabledLibrary(findLib);
                                selectLibraryRepository.UninstallLibrary(findLib);
                                libraries.FirstOrDefault(item => item.Series.Equals(GetDeviceType(findLib.Series))).Nodes.Remove(SelectedNode.Parent as ILibraryObject);

                                // Tells BribeLor to unload the library. The fields are
                                // comma-separated, so a comma inside any value shifts the fields
                                // that follow.
                                string message = SendMessageAction.NotifyLibraryDisEnable.ToString() + "," + findLib.Company + "," + findLib.Title + "," + findLib.Version + "," + findLib.Series + "," + string.Empty;
                                // The RPC code and target name route the disable notice to
                                // BribeLor.
                                LibrarySendMessage.CshapSendMessage((int)RpcActionCode.RpcFunLibraryFMH, message, "BribeLor");
                            }
                        }
                        // The detail view is cleared after any version uninstall attempt, even
                        // when no matching repository entry was found.
                        libraryViewModel.ClearLibraryObject();
                    }
                }
            }
        }

        /// <summary>
        /// Save Library Info so that can be unload when BribeLor closes
        /// </summary>
        private void SyncLibraryInfo(ILibraryObject library)
        {
            // The manager entry is matched by Name only and taken only when its FilePath is
            // exactly empty. A null FilePath does not qualify, and an entry whose path was already
            // set is left alone.
            var findLibInLibManager = libraryManager?.Libraries.FirstOrDefault(lib => lib.Name.Equals(library.Name));
            if (findLibInLibManager != null && (findLibInLibManager as ProgrammingLibrary).FilePath == string.Empty)
            {
                if (SyncLibraryList == null)
                    SyncLibraryList = new List<ILibraryObject>();

                if (!SyncLibraryList.Contains(findLibInLibManager))
                {
                    SyncLibraryList.Add(findLibInLibManager);
                    (findLibInLibManager as ProgrammingLibrary).FilePath = (library as Library).FilePath;
                }
            }
        }

        #endregion Private Method

        #region Event

        private void OnCancel()
        {
            // Subscribers receive this view model as sender; with no subscribers, nothing happens.
            this.Cancel?.Invoke(this, new EventArgs());
        }
        private void OnInstall()
        {
            this.InstallLibrary();
        }
        private void OnUnInstall()
        {
            this.UnInstallLibrary();
        }

        #endregion Event
    }
}
