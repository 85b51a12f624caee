/*
 * Builds and keeps two library trees, one for the vendor library (the SyvoNia tab) and one for
 * user-defined libraries, from ProgrammingProject objects, and finds and selects items in them by
 * name. The constructor subscribes to the two project lists of ProjectLibraryManager. When a
 * project is added, a handler creates a root node, fills it with the project's public function
 * blocks, functions, data types and global variable sheets, and adds the root to the matching tab
 * item. When a project is removed from the user list, its root is looked up by display name and
 * taken out. AddSyvoNia and AddUserDefinedLibrary build roots straight from an ILibraryObject and
 * follow its folder layout XML when one is present. SetActivedLibItem walks both trees
 * recursively, switches the visible page and selects the match; F1 on a vendor root opens a manual
 * topic for a product type taken from GetProductTypeEvent; Dispose removes the list subscriptions.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Library.Device;
using PelreLin.DranoVel.Programming.Library.Menu;
using PelreLin.DranoVel.Programming.Library.Project;
using PelreLin.DranoVel.Programming.Library.ViewModel;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Xpf.Core;
using System.Xml.Linq;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    /// <summary>
    /// 程式功能塊庫管理器
    /// </summary>
    public class ProgrammingLibraryManager : NotifyPropertyChangedModel, IDisposable, IDetachProject
    {
        /// <summary>
        /// 設備信息對象
        /// </summary>
        private DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// 專案程式庫管理對象
        /// </summary>
        private ProjectLibraryManager projectLibraryManager;

        /// <summary>
        /// 設備程式庫管理對象
        /// </summary>
        private DeviceLibraryUtility deviceLibraryUtility;

        /// <summary>
        /// 程式Project讀取器
        /// </summary>
        private ProgrammingProjectFileReader programmingProjectFileReader;

        /// <summary>
        /// 是否已釋放
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// 子類 獲取產品型號事件
        /// </summary>
        public event GetProductTypeHandler GetProductTypeEvent;

        /// <summary>
        /// Shared glyphs, created once per manager in field initializers and reused by the node
        /// builders below, so nodes of one kind point to the same image instance. Folder, method,
        /// root and version glyphs are not kept here; a new image is created for each of those
        /// nodes.
        /// </summary>
        private readonly BitmapImage globalVarIcon = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_GlobalVar.ico"));
        private readonly BitmapImage structIcon = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_DUT.ico"));
        private readonly BitmapImage enumIcon = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_Enumeration.ico"));
        private readonly BitmapImage unionIcon = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_Union.ico"));
        private readonly BitmapImage fbIcon = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_FunctionBlock.ico"));
        private readonly BitmapImage funcIcon = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/Icons.16x16.SharpReport.Function.png"));

        /// <summary>
        /// 預設程式庫類型
        /// </summary>
        private LibraryUseTreeStructViewModel syvoNiaTabItem = new LibraryUseTreeStructViewModel("PRG_SYVONIA");

        /// <summary>
        /// 使用者自訂程式庫類型
        /// </summary>
        private LibraryUseTreeStructViewModel userDefinedLibraryTabItem = new LibraryUseTreeStructViewModel("PRG_USER_DEFINED_LIBRARY");

        /// <summary>
        /// 初始化 <see cref="ProgrammingLibraryManager"/> 類別的新執行個體。
        /// </summary>
        /// <param name="deviceInfoObject">設備信息對象</param>
        /// <param name="projectLibraryManager">工程庫管理器</param>
        /// <param name="deviceLibraryUtility">裝置庫工具</param>
        /// <param name="programmingProjectFileReader">讀取器</param>
        /// <param name="dutBuilder"><see cref="DutBuilder"/> 的實例</param>
        public ProgrammingLibraryManager(DeviceInfoObject deviceInfoObject, ProjectLibraryManager projectLibraryManager, DeviceLibraryUtility deviceLibraryUtility, ProgrammingProjectFileReader programmingProjectFileReader, DutBuilder dutBuilder)
        {
            // The device info is only stored and exposed through the DeviceInfoObject property;
            // nothing else in this class reads it.
            this.deviceInfoObject = deviceInfoObject;
            // Empties the user tab item before anything is wired to it, so the tree starts with no
            // roots and is filled only by the project-list handlers and the Add methods.
            userDefinedLibraryTabItem.RemoveAllNode();
            DIATreeView deltaTreeView = new DIATreeView(syvoNiaTabItem);              //跟View綁一起
            DIATreeView myLibraryTreeView = new DIATreeView(userDefinedLibraryTabItem);    //跟View綁一起
            this.projectLibraryManager = projectLibraryManager;
            this.deviceLibraryUtility = deviceLibraryUtility;
            //工程庫物件，初始化只要new一個工程程式庫物件，
            this.projectLibraryManager.SyvoNiaProjectList.CollectionChanged += this.SyvoNiaProjectList_CollectionChanged;
            this.projectLibraryManager.UserDefinedLibraryProjectList.CollectionChanged += this.UserDefinedLibraryProjectList_CollectionChanged;
            this.programmingProjectFileReader = programmingProjectFileReader;
            if (this.syvoNiaTabItem != null)
            {
                // Both tab items receive the same DutBuilder instance.
                this.syvoNiaTabItem.dutBuilder = dutBuilder;
            }

            if (this.userDefinedLibraryTabItem != null)
            {
                this.userDefinedLibraryTabItem.dutBuilder = dutBuilder;
            }

            // Only the user-defined tab gets a tab-level context menu. It is built on the device
            // library utility, while each user root gets its own menu in
            // CreateUserDefinedLibraryMotherNode.
            this.userDefinedLibraryTabItem.ContextMenuViewModel = new UserDefinedLibraryTabItemContextMenuViewModel(this.deviceLibraryUtility);
        }

        /// <summary>
        /// 取消掛接工程的事件
        /// </summary>
        public void DetachProject()
        {
            // Forwards to both tab items, vendor first. The manager has no project state of its
            // own to release.
            this.syvoNiaTabItem.DetachProject();
            this.userDefinedLibraryTabItem.DetachProject();
        }

        /// <summary>
        /// 解構函數
        /// </summary>
        ~ProgrammingLibraryManager()
        {
            // Dispose(false) only sets the disposed flag, because the event subscriptions and tab
            // items are managed objects that must not be touched from a finalizer.
            this.Dispose(false);
        }

        /// <summary>
        /// 釋放執行緒所使用的所有資源。
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup and then tells the garbage collector to skip the finalizer,
            // since nothing is left for it to do.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 釋放這個執行緒鎖。
        /// </summary>
        /// <param name="disposing">若為 <c>true</c>，則會釋放受控&amp;非受控資源。否則會釋放非受控資源。</param>
        public virtual void Dispose(bool disposing)
        {
            // A second call returns at once, so Dispose can be called more than once without
            // unsubscribing twice or disposing the tab items twice.
            if (this._isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Removes the handlers so the project lists no longer hold a delegate that
                // references this manager. Without this, later adds would keep building nodes into
                // disposed tab items and keep the manager reachable. projectLibraryManager itself
                // must still be non-null here, because only its list properties are checked.
                if (this.projectLibraryManager.SyvoNiaProjectList != null)
                {
                    this.projectLibraryManager.SyvoNiaProjectList.CollectionChanged -= this.SyvoNiaProjectList_CollectionChanged;
                }

                if (this.projectLibraryManager.UserDefinedLibraryProjectList != null)
                {
                    this.projectLibraryManager.UserDefinedLibraryProjectList.CollectionChanged -= this.UserDefinedLibraryProjectList_CollectionChanged;
                }

                // Disposes the vendor tab item before the user one. Both are created by this
                // manager in field initializers, so it owns them.
                this.syvoNiaTabItem.Dispose();
                this.userDefinedLibraryTabItem.Dispose();
            }

            // The flag is set on both paths, so a finalizer run after Dispose(true) cannot repeat
            // the cleanup even if SuppressFinalize had not been called.
            this._isDisposed = true;
        }

        /// <summary>
        /// 獲取官方程式位操作庫的TreeView內容
        /// </summary>
        public LibraryUseTreeStructViewModel SyvoNiaTabItem
        {
            get { return this.syvoNiaTabItem; }
        }

        /// <summary>
        /// 獲取使用者自訂程式庫的TreeView內容
        /// </summary>
        public LibraryUseTreeStructViewModel UserDefinedLibraryTabItem
        {
            get { return this.userDefinedLibraryTabItem; }
        }

        /// <summary>
        /// 獲取設備信息對象
        /// </summary>
        public DeviceInfoObject DeviceInfoObject
        {
            get { return this.deviceInfoObject; }
        }

        /// <summary>
        /// 獲取工程程式庫管理對象
        /// </summary>
        public ProjectLibraryManager ProjectLibraryManager
        {
            get { return this.projectLibraryManager; }
        }

        /// <summary>
        /// 設置被選中的庫Item項目
        /// </summary>
        /// <param name="strLib">library名称</param>
        public void SetActivedLibItem(string strLib)
        {
            // Reduces a qualified name to the part the trees are searched by. For example
            // "MyLib.TON" becomes "TON" and "TON" stays "TON"; with more dots, "A.B.C" gives "B",
            // because only the second piece is kept. A null name returns before any page is
            // switched.
            string fbName = string.Empty;
            if (strLib == null)
            {
                return;
            }

            if (strLib.Contains("."))
            {
                string[] s = strLib.Split('.');
                fbName = s[1];
            }
            else
            {
                fbName = strLib;
            }

            // The node manager that switches the visible library page is resolved from the
            // Caliburn.Micro IoC container on each call rather than held in a field.
            ILibraryNodeManager libNodeManager = IoC.Get<ILibraryNodeManager>();

            IDIATreeNodeItem findedItem = null;
            // The vendor tree is searched first, so when a name exists in both trees, the vendor
            // item is the one shown and selected.
            if (this.IsLibraryItemExist(fbName, this.syvoNiaTabItem, ref findedItem))
            {
                libNodeManager.ShowLayout(E_LibNodePage.E_SyvoNia);
                // Expands only the direct parent, so the item becomes visible when it sits one
                // level under an expanded node. Deeper ancestors keep their current state.
                if (findedItem.ParentNode != null)
                {
                    findedItem.ParentNode.IsExpanded = true;
                }

                // Selection is posted at Background priority, so it runs after the dispatcher has
                // handled the higher-priority work queued by ShowLayout and the expansion. The
                // lambda captures findedItem, which no longer changes because the method returns
                // right after.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.syvoNiaTabItem.SelectedItem = findedItem as ILibraryNodeItem;
                }));
                return;
            }

            if (this.IsLibraryItemExist(fbName, this.UserDefinedLibraryTabItem, ref findedItem))
            {
                libNodeManager.ShowLayout(E_LibNodePage.E_UserDefined);
                if (findedItem.ParentNode != null)
                {
                    findedItem.ParentNode.IsExpanded = true;
                }

                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.userDefinedLibraryTabItem.SelectedItem = findedItem as ILibraryNodeItem;
                }));
                return;
            }

            // When neither tree contains the name, the vendor page is still brought forward, but
            // no selection changes.
            libNodeManager.ShowLayout(E_LibNodePage.E_SyvoNia);
        }

        /// <summary>
        /// 顯示幫助文檔
        /// </summary>
        /// <param name="libName">muti語系下的lib名稱</param>
        public void ShowHelp(string libName)
        {
            // Only locates and selects the item in the trees; opening a manual topic is done by
            // InvokeHelp, which is reached through F1 on vendor roots.
            this.SetActivedLibItem(libName);
        }

        /// <summary>
        ///  添加item到完整官方程式庫樹中
        /// </summary>
        /// <param name="item">item</param>
        public void AddSyvoNiaItem(ILibraryNodeItem item)
        {
            this.syvoNiaTabItem.AddNode(item);
        }

        /// <summary>
        /// 搜索完整官方程式庫中是否存在字符串fbName
        /// </summary>
        /// <param name="fbName">字符串fbName</param>
        /// <param name="tablItem">菜单Item</param>
        /// <param name="findedItem">ItemNode</param>
        /// <returns>存在返回<see langword="true"/>否則返回<see langword="false"/></returns>
        public bool IsLibraryItemExist(string fbName, LibraryUseTreeStructViewModel tablItem, ref IDIATreeNodeItem findedItem)
        {
            // Only the descendants of each top-level root are compared, never the root's own name.
            // Each top-level node must implement ILibraryNodeItem, because the foreach casts every
            // element. The search stops at the first root that yields a match; when nothing
            // matches, findedItem keeps whatever value the caller passed in.
            bool isFind = false;
            foreach (ILibraryNodeItem item in tablItem.Nodes)
            {
                isFind = this.SearchSubNodeTree(fbName, item, ref findedItem);
                if (isFind)
                {
                    break;
                }
            }

            return isFind;
        }

        /// <summary>
        /// Depth-first search below node. For each child, its subtree is searched before the
        /// child's own name is compared. So under a function block "Motor" with a method "Start",
        /// searching "Start" finds the method node, and searching "Motor" finds the block only
        /// after its methods have been checked.
        /// </summary>
        private bool SearchSubNodeTree(string fbName, IDIATreeNodeItem node, ref IDIATreeNodeItem findedItem)
        {
            bool isFind = false;
            foreach (IDIATreeNodeItem item in node.Nodes)
            {
                // Any node with children is searched recursively, whatever its type. This is what
                // reaches method nodes under function blocks and the version nodes under functions
                // and data types.
                if (item.Nodes.Count() > 0 && this.SearchSubNodeTree(fbName, item, ref findedItem))
                {
                    isFind = true;
                    break;
                }

                // Folders are descended through the folder overload and skipped by the name
                // comparison, so a folder whose name equals fbName is never returned.
                if (item is FolderItem)
                {
                    if (this.IsLibraryItemExist(fbName, item as FolderItem, ref findedItem))
                    {
                        isFind = true;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                // The comparison uses string ==, which is exact, ordinal and case-sensitive, so
                // "ton" does not match "TON".
                string tagStringEditName = item.EditName;
                if (fbName == tagStringEditName)
                {
                    findedItem = item;
                    isFind = true;
                    break;
                }
            }

            return isFind;
        }

        /// <summary>
        ///  搜索isvLibrary中是否存在字符串fbName
        /// </summary>
        /// <param name="fbName">fbName</param>
        /// <param name="tablItem">菜单Item</param>
        /// <param name="findedItem">存放參數</param>
        /// <returns>存在返回<see langword="true"/>否則返回<see langword="false"/></returns>
        public bool IsLibraryItemExist(string fbName, FolderItem tablItem, ref IDIATreeNodeItem findedItem)
        {
            bool isFind = false;
            foreach (ILibraryNodeItem item in tablItem.Nodes)
            {
                if (item is FolderItem)
                {
                    if (this.IsLibraryItemExist(fbName, item as FolderItem, ref findedItem))
                    {
                        isFind = true;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                string tagStringEditName = item.EditName;
                if (fbName == tagStringEditName)
                {
                    findedItem = item;
                    isFind = true;
                    break;
                }
            }

            return isFind;
        }

        /// <summary>
        ///  搜索完整官方程式庫中是否存在字符串fbName
        /// </summary>
        /// <param name="fbName">字符串fbName</param>
        /// <returns>存在返回<see langword="true"/>否則返回<see langword="false"/></returns>
        public bool IsSyvoNiaItemExist(string fbName)
        {
            // A convenience wrapper that discards the found node and answers only whether the name
            // exists somewhere below the vendor roots.
            IDIATreeNodeItem findedItem = null;
            return this.IsLibraryItemExist(fbName, this.syvoNiaTabItem, ref findedItem);
        }

        /// <summary>
        /// 搜索使用者自訂的程式庫中是否存在字符串fbName
        /// </summary>
        /// <param name="fbName">字符串fbName</param>
        /// <returns>存在返回<see langword="true"/>否則返回<see langword="false"/></returns>
        public bool IsUserDefinedLibraryItemExist(string fbName)
        {
            // The same as IsSyvoNiaItemExist but for the user-defined tree; the found node is
            // discarded.
            IDIATreeNodeItem findedItem = null;
            return this.IsLibraryItemExist(fbName, this.userDefinedLibraryTabItem, ref findedItem);
        }

        /// <summary>
        /// 移除使用者自訂的程式庫Item
        /// </summary>
        /// <param name="item">item</param>
        public void RemoveUserDefinedLibraryItem(ILibraryNodeItem item)
        {
            // Removes a top-level root from the user tab.
            // UserDefinedLibraryProjectList_CollectionChanged uses it to drop the root of a
            // removed project.
            this.userDefinedLibraryTabItem.RemoveNode(item);
        }

        /// <summary>
        /// 創建在Tree的Node
        /// </summary>
        /// <param name="programmingProject">Project</param>
        /// <param name="fileName">Project Name</param>
        public void CreateSyvoNiaTree(ProgrammingProject programmingProject, string fileName)
        {
            // The name is set before the project is handed over, because the Add handler reads
            // ContentHeader.Name for the new root's DisplayName.
            programmingProject.ContentHeader.Name = fileName;
            this.projectLibraryManager.AddSyvoNiaProject(programmingProject);
        }

        /// <summary>
        /// 創建在Tree的Node
        /// </summary>
        /// <param name="programmingProject">Project</param>
        /// <param name="fileName">Project Name</param>
        public void CreateUserDefinedLibraryTree(ProgrammingProject programmingProject, string fileName)
        {
            // Names are checked only against top-level roots and must match exactly. For example,
            // with a root "MyLib" already present, adding "MyLib" opens the rename dialog, while
            // "mylib" is added directly.
            if (this.userDefinedLibraryTabItem.Items.Where(item => item.DisplayName == fileName).ToList().Count != 0)
            {
                AddItemView view = new AddItemView();

                // The modal dialog is owned by the main window and centred on it, and it sizes
                // itself to the rename view.
                DXWindow window = new DXWindow()
                {
                    Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADD_NEW_LIBRARY"),
                    Content = view,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ShowIcon = false
                };

                RenameUserDefinedLibraryViewModel viewModel = new RenameUserDefinedLibraryViewModel(this, fileName);
                view.DataContext = viewModel;

                // The project is named and added only when the user confirms, and the add runs
                // inside the handler before the window closes, so the new root exists by the time
                // ShowDialog returns.
                viewModel.Confirmed += newName =>
                {
                    programmingProject.ContentHeader.Name = newName;
                    this.projectLibraryManager.AddUserDefinedLibraryProject(programmingProject);
                    window.Close();
                };

                // Cancelling closes the window without adding anything, so the project is dropped
                // from the library lists. Closing the window by other means has the same effect.
                viewModel.Cancel += (s, e) => window.Close();

                // Blocks the caller until the dialog closes; the else branch below is the path
                // that adds without asking.
                window.ShowDialog();
            }
            else
            {
                programmingProject.ContentHeader.Name = fileName;
                this.projectLibraryManager.AddUserDefinedLibraryProject(programmingProject);
            }
        }

        /// <summary>
        /// syvoNia專案新增事件
        /// </summary>
        /// <param name="sender">專案</param>
        /// <param name="e">新增事件</param>
        private void SyvoNiaProjectList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add is handled. Remove, Replace and Reset on the vendor list leave the vendor
            // tree unchanged. Each new project is handled independently, so several projects in
            // one event give several roots.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ProgrammingProject item in e.NewItems)
                {
                    // The root is filled before it is attached to the tab, so the tree receives a
                    // complete subtree in one AddNode call. With no layout passed, the child
                    // builder lists items flat.
                    ILibraryNodeItem library = this.CreateSyvoNiaMotherNode(item);
                    this.AddSyvoNiaChildItem(library, item);
                    this.AddSyvoNiaItem(library);
                }
            }
        }

        /// <summary>
        /// 根據<paramref name="project"/>創建syvoNia的根節點
        /// </summary>
        /// <param name="project">刷新的<see cref="ProgrammingProject"/>物件</param>
        /// <returns>僅含父分支的<see cref="ILibraryNodeItem"/>物件</returns>
        private ILibraryNodeItem CreateSyvoNiaMotherNode(ProgrammingProject project)
        {
            // Root built from the project alone. DisplayName comes from ContentHeader.Name, and no
            // library information, file path or series is assigned, so children copy whatever
            // FilePath and Series the root has by default.
            ProgrammingSyvoNiaProjectItem motherNode = new ProgrammingSyvoNiaProjectItem(project)
            {
                DisplayName = project.ContentHeader.Name,
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/ElementPart/Manual.png"))
            };
            (motherNode as ProgrammingSyvoNiaProjectItem).KeyDownEvent += this.ItemKeyDownHandler;
            return motherNode;
        }

        /// <summary>
        /// 根據<paramref name="project"/>創建syvoNia的根節點
        /// </summary>
        /// <param name="project">刷新的<see cref="ProgrammingProject"/>物件</param>
        /// <param name="programmingProjectFileReader">讀取器</param>
        /// <param name="library">當前庫資系信息</param>
        /// <returns>僅含父分支的<see cref="ILibraryNodeItem"/>物件</returns>
        private ILibraryNodeItem CreateSyvoNiaMotherNode(ProgrammingProject project, ProgrammingProjectFileReader programmingProjectFileReader, ILibraryObject library)
        {
            // Root built from library metadata. The display name and comment come from the
            // ILibraryObject rather than from the project header, and FilePath and Series set here
            // are copied to every child the builders create.
            ProgrammingSyvoNiaProjectItem motherNode = new ProgrammingSyvoNiaProjectItem(project)
            {
                libraryInfomation = library,
                Comment = library.Comment,
                DisplayName = library.Name,
                DisplayContent = library.Comment,
                FilePath = library.FilePath,
                Series = library.Series,
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/ElementPart/Manual.png"))
            };
            (motherNode as ProgrammingSyvoNiaProjectItem).KeyDownEvent += this.ItemKeyDownHandler;
            return motherNode;
        }

        /// <summary>
        /// FolderLayout XML 解析
        /// </summary>
        /// <param name="data">整個FolderLayout Xml 檔案</param>
        /// <param name="programmingProject">programmingProject Xml 檔案</param>
        /// <param name="parent">lib結點</param>
        /// <param name="IsSystemLibrary">true官方庫 false自定義庫</param>
        private void PaserFolderLayoutXml(XElement data, ProgrammingProject programmingProject, ILibraryNodeItem parent, bool IsSystemLibrary)
        {
            // 處理zip裡不存在FolderLayout的情況
            XElement varNode = data.Element("VarNode");
            XElement dutNode = data.Element("DutNode");
            XElement fbNode = data.Element("FBNode");
            if (varNode == null && dutNode == null && fbNode == null)
            {
                this.AddLibraryItem(data, programmingProject, parent, IsSystemLibrary);
                return;
            }

            // Sections are processed in a fixed order: global variables, then data types, then
            // POUs. This sets the order of children under the root, whatever the order of the
            // sections in the XML. A missing section arrives as null and is skipped by
            // AddLibraryItem.
            this.AddLibraryItem(varNode, programmingProject, parent, IsSystemLibrary);
            this.AddLibraryItem(dutNode, programmingProject, parent, IsSystemLibrary);
            this.AddLibraryItem(fbNode, programmingProject, parent, IsSystemLibrary);
        }

        private void AddLibraryItem(XElement data, ProgrammingProject programmingProject, ILibraryNodeItem parent, bool IsSystemLibrary)
        {
            // Null is expected here, since PaserFolderLayoutXml passes absent sections straight
            // through.
            if (data == null)
            {
                return;
            }

            foreach (XElement element in data?.Elements())
            {
                // Elements are matched on LocalName, so a namespace on the layout elements does
                // not matter. Elements with any other name are ignored without error.
                if (element.Name.LocalName == "VirtualFolder")
                {
                    string name = element.Attribute(PLCopenXMLTag.Name)?.Value;
                    string comment = element.Attribute(PLCopenXMLTag.Comment)?.Value;
                    Guid guid;
                    if (element.Attribute(PLCopenXMLTag.GlobalID) == null || !Guid.TryParse(element.Attribute(PLCopenXMLTag.GlobalID).Value, out guid))
                    {
                        guid = Guid.NewGuid();
                    }

                    // A folder inherits the parent's FilePath and Series, and those values are
                    // copied in turn to the items built under it.
                    FolderItem newChild = this.createFolderItem(name, comment, parent.FilePath);
                    newChild.Series = parent.Series;
                    parent.AddChildItem(newChild);
                    // Nested folders recurse with the new folder as parent, so the tree mirrors
                    // the XML nesting to any depth. Folders with no child elements still appear,
                    // empty.
                    if (element.HasElements)
                    {
                        this.AddLibraryItem(element, programmingProject, newChild, IsSystemLibrary);
                    }
                }
                else if (element.Name.LocalName == "VirtualPou")
                {
                    // A POU entry can name either a function block or a function. Both lookups
                    // run, so if a block and a function share the name, two sibling nodes are
                    // created; if neither matches, nothing is added.
                    string pouName = element.Attribute(PLCopenXMLTag.Name)?.Value;
                    if (IsSystemLibrary)
                    {
                        this.GetFbSyvoNiaChildItem(parent, pouName, programmingProject);
                        this.GetFuncSyvoNiaChildItem(parent, pouName, programmingProject);
                    }
                    else
                    {
                        this.GetFbUserDefinedChildItem(parent, pouName, programmingProject);
                        this.GetFuncUserDefinedChildItem(parent, pouName, programmingProject);
                    }
                }
                else if (element.Name.LocalName == "VirtualDut")
                {
                    // Data type entries are resolved by name against the project's type list; a
                    // name that matches nothing adds no node.
                    string dutName = element.Attribute(PLCopenXMLTag.Name)?.Value;
                    if (IsSystemLibrary)
                    {
                        this.GetDutSyvoNiaChildItem(parent, dutName, programmingProject);
                    }
                    else
                    {
                        this.GetDutUserDefinedChildItem(parent, dutName, programmingProject);
                    }
                }
                else if (element.Name.LocalName == "VirtualGlobalVar")
                {
                    // Global variable entries are matched against worksheet names; the attribute
                    // value is used as it is, so a missing Name attribute passes null.
                    string globalVarName = element.Attribute(PLCopenXMLTag.Name)?.Value;
                    if (IsSystemLibrary)
                    {
                        this.GetGlobalVarSyvoNiaChildItem(parent, globalVarName, programmingProject);
                    }
                    else
                    {
                        this.GetGlobalVarUserDefinedChildItem(parent, globalVarName, programmingProject);
                    }
                }
            }
        }

        /// <summary>
        /// Each folder gets its own new folder glyph instance rather than a shared field.
        /// </summary>
        private FolderItem createFolderItem(string name, string comment, string filePath)
        {
            BitmapImage folderIcon = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Folder.ico"));
            return new FolderItem()
            {
                EditName = name,
                Comment = comment,
                FilePath = filePath,
                Glyph = folderIcon
            };
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="libItem">刷新的<see cref="ProgrammingProject"/>物件</param>
        /// <param name="library">庫資訊</param>
        public void AddSyvoNia(ProgrammingProject libItem, ILibraryObject library)
        {
            // library must be a ProgrammingLibrary: the as-cast below returns null for any other
            // implementation, and reading TemplateLayout would then throw NullReferenceException.
            // A null TemplateLayout selects the flat listing in AddSyvoNiaChildItem.
            ILibraryNodeItem systemMenu = this.CreateSyvoNiaMotherNode(libItem, this.programmingProjectFileReader, library);
            systemMenu.Series = library.Series;
            this.AddSyvoNiaChildItem(systemMenu, libItem, (library as ProgrammingLibrary).TemplateLayout);
            this.AddSyvoNiaItem(systemMenu);
        }

        /// <summary>
        /// Without a layout, every public block, function and non-default public data type is
        /// listed flat under the root, in that order. These nodes get no context menu and no method
        /// children, and global variable sheets are not listed. With a layout, only the entries
        /// named in the XML are added, in layout order.
        /// </summary>
        private void AddSyvoNiaChildItem(ILibraryNodeItem library, ProgrammingProject programmingProject, XElement folderLayout = null)
        {
            // 不帶FolderLayout.xml的情況
            if (folderLayout == null)
            {
                foreach (POU tmpItem in programmingProject.PouManager.GetFbPouList())
                {
                    if (tmpItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                    {
                        // Nodes are draggable and carry the root's FilePath and Series, so a
                        // dropped item can be traced back to its library.
                        ProgrammingSyvoNiaPouItem pouitem = new ProgrammingSyvoNiaPouItem(tmpItem)
                        {
                            DisplayContent = tmpItem.Comment,
                            AllowDrag = true,
                            ParentNode = library,
                            FilePath = library.FilePath,
                            Series = library.Series,
                            Glyph = this.fbIcon
                        };
                        library.AddChildItem(pouitem);
                    }
                }

                foreach (POU pouItem in programmingProject.PouManager.GetFunctionPouList())
                {
                    if (pouItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                    {
                        ProgrammingSyvoNiaPouItem pouitem = new ProgrammingSyvoNiaPouItem(pouItem)
                        {
                            DisplayContent = pouItem.Comment,
                            AllowDrag = true,
                            ParentNode = library,
                            FilePath = library.FilePath,
                            Series = library.Series,
                            Glyph = this.funcIcon
                        };
                        library.AddChildItem(pouitem);
                    }
                }

                foreach (DataType dutType in programmingProject.DutManager.DataTypeList)
                {
                    // Data types flagged IsSystemDefault are left out even when public, so only
                    // types defined in the library itself appear.
                    if (!dutType.IsSystemDefault && dutType.AccessSpecifier == AccessSpecifier.PUBLIC)
                    {
                        ProgrammingUserDefinedLibraryDutItem dutItem = new ProgrammingUserDefinedLibraryDutItem(dutType)
                        {
                            DisplayContent = dutType.Comment,
                            AllowDrag = true,
                            ParentNode = library,
                            FilePath = library.FilePath,
                            Series = library.Series,
                            programmingProject = programmingProject,
                            Glyph = this.GetDutIcon(dutType)
                        };
                        library.AddChildItem(dutItem);
                    }
                }
            }
            else // 帶FolderLayout.xml的情況
            {
                // true selects the vendor builders for every virtual entry in the layout.
                this.PaserFolderLayoutXml(folderLayout, programmingProject, library, true);
            }
        }

        /// <summary>
        /// Takes the first function block whose Name equals the layout name exactly; break ensures
        /// duplicates in the POU list produce only one node.
        /// </summary>
        private void GetFbSyvoNiaChildItem(ILibraryNodeItem library, string name, ProgrammingProject programmingProject)
        {
            foreach (POU tmpItem in programmingProject.PouManager.GetFbPouList())
            {
                if (name == tmpItem.Name)
                {
                    ProgrammingSyvoNiaPouItem pouitem = new ProgrammingSyvoNiaPouItem(tmpItem)
                    {
                        DisplayContent = tmpItem.Comment,
                        AllowDrag = true,
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        Glyph = this.fbIcon
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    // The node menu receives null for its version node and the user tab's root
                    // collection. Public methods are then added below the block.
                    pouitem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, pouitem, null, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(pouitem);

                    this.AddSyvoNiaMethodNode(tmpItem?.MethodManager?.MethodList, pouitem);
                    break;
                }
            }
        }

        /// <summary>
        /// Functions must both match the name and be PUBLIC; a non-public function named in the
        /// layout adds no node.
        /// </summary>
        private void GetFuncSyvoNiaChildItem(ILibraryNodeItem library, string name, ProgrammingProject programmingProject)
        {
            foreach (POU pouItem in programmingProject.PouManager.GetFunctionPouList())
            {
                if (name == pouItem.Name && pouItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                {
                    ProgrammingSyvoNiaPouItem pouitem = new ProgrammingSyvoNiaPouItem(pouItem)
                    {
                        DisplayContent = pouItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        Glyph = this.funcIcon
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    pouitem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, pouitem, null, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(pouitem);

                    this.AddSyvoNiaMethodNode(pouItem?.MethodManager?.MethodList, pouitem);
                    break;
                }
            }
        }

        /// <summary>
        /// Picks the glyph by the kind of BaseType. A null or other base type fails every is-test
        /// and falls back to the struct icon, so every data type gets some glyph.
        /// </summary>
        private BitmapImage GetDutIcon(DataType dut)
        {
            if (dut.BaseType is StructType)
            {
                return this.structIcon;
            }

            if (dut.BaseType is EnumType)
            {
                return this.enumIcon;
            }

            if (dut.BaseType is UnionType)
            {
                return this.unionIcon;
            }

            return this.structIcon;
        }

        /// <summary>
        /// Data types must be non-default, public and match the name exactly; the first match wins.
        /// </summary>
        private void GetDutSyvoNiaChildItem(ILibraryNodeItem library, string name, ProgrammingProject programmingProject)
        {
            foreach (DataType tmpItem in programmingProject.DutManager.DataTypeList)
            {
                if (!tmpItem.IsSystemDefault && name == tmpItem.Name && tmpItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                {
                    ProgrammingSyvoNiaDutItem dutItem = new ProgrammingSyvoNiaDutItem(tmpItem)
                    {
                        DisplayContent = tmpItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        programmingProject = programmingProject,
                        Glyph = this.GetDutIcon(tmpItem)
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    dutItem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, dutItem, null, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(dutItem);
                    break;
                }
            }
        }

        /// <summary>
        /// Global variable sheets are matched by name only; the first sheet with that name becomes
        /// the node.
        /// </summary>
        private void GetGlobalVarSyvoNiaChildItem(ILibraryNodeItem library, string name, ProgrammingProject programmingProject)
        {
            foreach (GlobalVarWorkSheet tmpItem in programmingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                if (name == tmpItem.Name)
                {
                    ProgrammingSyvoNiaGlobalVarItem dutItem = new ProgrammingSyvoNiaGlobalVarItem(tmpItem)
                    {
                        DisplayContent = tmpItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        Glyph = this.globalVarIcon
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    dutItem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, dutItem, null, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(dutItem);
                    break;
                }
            }
        }

        /// <summary>
        /// Adds only public methods. Each method node gets its own new method glyph and a node menu
        /// without a version node. A null method list, such as when a POU has no MethodManager,
        /// adds nothing.
        /// </summary>
        private void AddSyvoNiaMethodNode(System.Collections.ObjectModel.ObservableCollection<Method> MethodList, PLCLibraryItem library)
        {
            if (MethodList == null)
            {
                return;
            }

            foreach (Method tmpItem in MethodList)
            {
                if (tmpItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                {
                    ProgrammingSyvoNiaPouItem pouitem = new ProgrammingSyvoNiaPouItem(tmpItem)
                    {
                        DisplayContent = tmpItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/PropertiesWindow_16x16.png"))
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    pouitem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, pouitem, null, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(pouitem);
                }
            }
        }

        /// <summary>
        /// Variant used by the flat user-library builders. Method nodes take the glyph passed in,
        /// get no context menu, and an empty list skips the loop.
        /// </summary>
        private void AddSyvoNiaMethodNode(System.Collections.ObjectModel.ObservableCollection<Method> MethodList, PLCLibraryItem library, BitmapImage icon)
        {
            if (MethodList != null && MethodList.Any())
            {
                foreach (Method tmpItem in MethodList)
                {
                    if (tmpItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                    {
                        ProgrammingSyvoNiaPouItem pouitem = new ProgrammingSyvoNiaPouItem(tmpItem)
                        {
                            DisplayContent = tmpItem.Comment,
                            AllowDrag = true,
                            ParentNode = library,
                            FilePath = library.FilePath,
                            Series = library.Series,
                            Glyph = icon
                        };
                        library.AddChildItem(pouitem);
                    }
                }
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="libItem">刷新的<see cref="ProgrammingProject"/>物件</param>
        /// <param name="library">庫資訊</param>
        public void AddUserDefinedLibrary(ProgrammingProject libItem, ILibraryObject library)
        {
            // The root is built with the vendor root factory. A user library added this way
            // therefore gets the vendor root type and the F1 handler, and not the user root
            // context menu that roots built from the project list receive. library must be a
            // ProgrammingLibrary, as in AddSyvoNia.
            ILibraryNodeItem systemMenu = this.CreateSyvoNiaMotherNode(libItem, this.programmingProjectFileReader, library);
            systemMenu.Series = library.Series;
            // A null TemplateLayout makes the child builder list everything flat rather than
            // follow a layout.
            this.AddUserDefinedLibraryChildItem(systemMenu, libItem, (library as ProgrammingLibrary).TemplateLayout);
            // The root is added to the user tab only after all of its children are built.
            this.AddUserDefinedLibraryItem(systemMenu);
        }

        /// <inheritdoc cref="AddSyvoNiaChildItem(ILibraryNodeItem, ProgrammingProject, XElement)"/>
        private void AddUserDefinedLibraryChildItem(ILibraryNodeItem library, ProgrammingProject programmingProject, XElement folderLayout = null)
        {
            // 不帶FolderLayout.xml的情況
            if (folderLayout == null)
            {
                // Flat order for user libraries is data types, function blocks, functions, then
                // global variable sheets, and that is the order they appear under the root.
                this.GetDutChildItem(library, programmingProject);
                this.GetFbChildItem(library, programmingProject);
                this.GetFuncChildItem(library, programmingProject);
                this.GetGlobalVarChildItem(library, programmingProject);
            }
            else // 帶FolderLayout.xml的情況
            {
                // false routes every virtual entry to the user-defined builders, which attach
                // context menus to each node.
                this.PaserFolderLayoutXml(folderLayout, programmingProject, library, false);
            }
        }

        /// <summary>
        /// Lists every public function block. Unlike the function, data type and global variable
        /// builders, the version node here is not added as a child; it is only referenced by the
        /// two context-menu models.
        /// </summary>
        private void GetFbChildItem(ILibraryNodeItem library, ProgrammingProject programmingProject)
        {
            foreach (POU pouItem in programmingProject.PouManager.GetFbPouList())
            {
                if (pouItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                {
                    ProgrammingUserDefinedLibraryPouItem pouitem = new ProgrammingUserDefinedLibraryPouItem(pouItem)
                    {
                        DisplayContent = pouItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        Glyph = this.fbIcon
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    menu.ContextMenuViewModel = new VersionMenuViewModel(library, pouitem, menu, this.userDefinedLibraryTabItem.Items);
                    pouitem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, pouitem, menu, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(pouitem);

                    // Method children of a block use the block's glyph and no context menu.
                    this.AddSyvoNiaMethodNode(pouItem?.MethodManager?.MethodList, pouitem, this.fbIcon);
                }
            }
        }

        /// <summary>
        /// Layout variant for a single named block. The node menu gets null for its version node,
        /// and methods get the block glyph through AddUserDefinedMethodNode, which gives each
        /// method its own menu.
        /// </summary>
        private void GetFbUserDefinedChildItem(ILibraryNodeItem library, string name, ProgrammingProject programmingProject)
        {
            foreach (POU pouItem in programmingProject.PouManager.GetFbPouList())
            {
                if (name == pouItem.Name && pouItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                {
                    ProgrammingUserDefinedLibraryPouItem pouitem = new ProgrammingUserDefinedLibraryPouItem(pouItem)
                    {
                        DisplayContent = pouItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        Glyph = this.fbIcon
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    pouitem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, pouitem, null, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(pouitem);

                    this.AddUserDefinedMethodNode(pouItem?.MethodManager?.MethodList, pouitem, this.fbIcon);
                    break;
                }
            }
        }

        /// <summary>
        /// Each public function gets a version child node whose menu and the function's own menu
        /// both refer to the same version node. Its public methods follow as further children,
        /// after the version node.
        /// </summary>
        private void GetFuncChildItem(ILibraryNodeItem library, ProgrammingProject programmingProject)
        {
            foreach (POU pouItem in programmingProject.PouManager.GetFunctionPouList())
            {
                if (pouItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                {
                    ProgrammingUserDefinedLibraryPouItem pouitem = new ProgrammingUserDefinedLibraryPouItem(pouItem)
                    {
                        DisplayContent = pouItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        Glyph = this.funcIcon
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    menu.ContextMenuViewModel = new VersionMenuViewModel(library, pouitem, menu, this.userDefinedLibraryTabItem.Items);
                    pouitem.AddChildItem(menu);
                    pouitem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, pouitem, menu, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(pouitem);

                    this.AddUserDefinedMethodNode(pouItem?.MethodManager?.MethodList, pouitem, this.funcIcon);
                }
            }
        }

        /// <summary>
        /// Data types follow the same rule as the flat vendor path: non-default and public. Each
        /// one gets a version child shared with its node menu.
        /// </summary>
        private void GetDutChildItem(ILibraryNodeItem library, ProgrammingProject programmingProject)
        {
            foreach (DataType dutType in programmingProject.DutManager.DataTypeList)
            {
                if (!dutType.IsSystemDefault && dutType.AccessSpecifier == AccessSpecifier.PUBLIC)
                {
                    ProgrammingUserDefinedLibraryDutItem dutItem = new ProgrammingUserDefinedLibraryDutItem(dutType)
                    {
                        DisplayContent = dutType.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        programmingProject = programmingProject,
                        Glyph = this.GetDutIcon(dutType)
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    menu.ContextMenuViewModel = new VersionMenuViewModel(library, dutItem, menu, this.userDefinedLibraryTabItem.Items);
                    dutItem.AddChildItem(menu);
                    dutItem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, dutItem, menu, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(dutItem);
                }
            }
        }

        /// <summary>
        /// Every global variable sheet is listed, with no access filter. Each one gets a version
        /// child node.
        /// </summary>
        private void GetGlobalVarChildItem(ILibraryNodeItem library, ProgrammingProject programmingProject)
        {
            foreach (GlobalVarWorkSheet tmpItem in programmingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                ProgrammingUserDefinedLibraryGlobalVarItem dutItem = new ProgrammingUserDefinedLibraryGlobalVarItem(tmpItem)
                {
                    DisplayContent = tmpItem.Comment,
                    AllowDrag = true,
                    Version = "1.0.0",
                    ParentNode = library,
                    FilePath = library.FilePath,
                    Series = library.Series,
                    Glyph = this.globalVarIcon
                };
                PLCLibraryItem menu = new PLCLibraryItem()
                {
                    DisplayName = "1.0.0",
                    IsEnableRename = true,
                    Version = "1.0.0",
                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                };

                menu.ContextMenuViewModel = new VersionMenuViewModel(library, dutItem, menu, this.userDefinedLibraryTabItem.Items);
                dutItem.AddChildItem(menu);
                dutItem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, dutItem, menu, this.userDefinedLibraryTabItem.Items);
                library.AddChildItem(dutItem);
            }
        }

        /// <summary>
        /// Layout variant for a named function. It has no version child, and its methods get the
        /// separate method glyph from the two-parameter AddUserDefinedMethodNode.
        /// </summary>
        private void GetFuncUserDefinedChildItem(ILibraryNodeItem library, string name, ProgrammingProject programmingProject)
        {
            foreach (POU pouItem in programmingProject.PouManager.GetFunctionPouList())
            {
                if (name == pouItem.Name && pouItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                {
                    ProgrammingUserDefinedLibraryPouItem pouitem = new ProgrammingUserDefinedLibraryPouItem(pouItem)
                    {
                        DisplayContent = pouItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        Glyph = this.funcIcon
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    pouitem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, pouitem, null, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(pouitem);

                    this.AddUserDefinedMethodNode(pouItem?.MethodManager?.MethodList, pouitem);
                    break;
                }
            }
        }

        /// <summary>
        /// Layout variant for a named data type. The first non-default public type with that exact
        /// name becomes the node, with no version child.
        /// </summary>
        private void GetDutUserDefinedChildItem(ILibraryNodeItem library, string name, ProgrammingProject programmingProject)
        {
            foreach (DataType tmpItem in programmingProject.DutManager.DataTypeList)
            {
                if (!tmpItem.IsSystemDefault && name == tmpItem.Name && tmpItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                {
                    ProgrammingUserDefinedLibraryDutItem dutItem = new ProgrammingUserDefinedLibraryDutItem(tmpItem)
                    {
                        DisplayContent = tmpItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        programmingProject = programmingProject,
                        Glyph = this.GetDutIcon(tmpItem)
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    dutItem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, dutItem, null, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(dutItem);

                    break;
                }
            }
        }

        /// <summary>
        /// Layout variant for a named global variable sheet, matched by name alone. The node menu
        /// gets null for its version node.
        /// </summary>
        private void GetGlobalVarUserDefinedChildItem(ILibraryNodeItem library, string name, ProgrammingProject programmingProject)
        {
            foreach (GlobalVarWorkSheet tmpItem in programmingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                if (name == tmpItem.Name)
                {
                    ProgrammingUserDefinedLibraryGlobalVarItem dutItem = new ProgrammingUserDefinedLibraryGlobalVarItem(tmpItem)
                    {
                        DisplayContent = tmpItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        Glyph = this.globalVarIcon
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    dutItem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, dutItem, null, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(dutItem);
                    break;
                }
            }
        }

        private void UserDefinedLibraryProjectList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Each added project becomes a root with a user-library context menu. This call
                // binds to the two-parameter AddUserDefinedLibraryChildItem overload, because C#
                // overload resolution prefers a method that needs no default argument, so projects
                // from the list are always listed flat.
                foreach (ProgrammingProject item in e.NewItems)
                {
                    ILibraryNodeItem newNode = this.CreateUserDefinedLibraryMotherNode(item, this.programmingProjectFileReader);
                    this.AddUserDefinedLibraryChildItem(newNode, item);
                    this.AddUserDefinedLibraryItem(newNode);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                // For a Reset raised by ObservableCollection, OldItems is null, so clearing the
                // list removes no roots from the tree. Replace and Move fall through both branches
                // and change nothing.
                if (e.OldItems != null)
                {
                    foreach (ProgrammingProject item in e.OldItems)
                    {
                        // Removal is by name. If a project was renamed after its root was built,
                        // no root matches and the old node stays.
                        ILibraryNodeItem motherNode = this.GetRemoveMotherNode(item);
                        if (motherNode != null)
                        {
                            this.RemoveUserDefinedLibraryItem(motherNode);
                        }
                    }
                }
            }
        }

        private ILibraryNodeItem CreateUserDefinedLibraryMotherNode(ProgrammingProject project, ProgrammingProjectFileReader programmingProjectFileReader)
        {
            // User roots accept drops and are built with the file reader, unlike vendor roots.
            // They have no F1 handler.
            ProgrammingUserDefinedLibraryProjectItem motherNode = new ProgrammingUserDefinedLibraryProjectItem(project, programmingProjectFileReader)
            {
                DisplayName = project.ContentHeader.Name,
                AllowDrop = true,
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/ElementPart/Manual.png"))
            };
            // The root menu gets this manager and the project, so menu actions can call back into
            // the manager.
            motherNode.ContextMenuViewModel = new UserDefinedLibraryMotherNodeMenuViewModel(motherNode, this.deviceLibraryUtility, this, project);
            return motherNode;
        }

        /// <summary>
        /// 添加使用者自訂程式庫的子節點（不帶FolderLayout.xml的情況）
        /// </summary>
        /// <param name="library">lib結點</param>
        /// <param name="programmingProject">Project</param>
        private void AddUserDefinedLibraryChildItem(ILibraryNodeItem library, ProgrammingProject programmingProject)
        {
            // Same order as the flat branch of the optional-layout overload: data types, function
            // blocks, functions, global variable sheets.
            this.GetDutChildItem(library, programmingProject);
            this.GetFbChildItem(library, programmingProject);
            this.GetFuncChildItem(library, programmingProject);
            this.GetGlobalVarChildItem(library, programmingProject);
        }

        /// <summary>
        /// 添加item到使用者自定义程式庫樹中
        /// </summary>
        /// <param name="item">item</param>
        public void AddUserDefinedLibraryItem(ILibraryNodeItem item)
        {
            // Appends a root to the user tab. It is used both by the project-list handler and by
            // AddUserDefinedLibrary.
            this.userDefinedLibraryTabItem.AddNode(item);
        }

        /// <summary>
        /// Adds public methods under a node, each with its own new method glyph and a node menu
        /// that refers to no version node; a null list adds nothing.
        /// </summary>
        private void AddUserDefinedMethodNode(System.Collections.ObjectModel.ObservableCollection<Method> MethodList, PLCLibraryItem library)
        {
            if (MethodList == null)
            {
                return;
            }

            foreach (Method tmpItem in MethodList)
            {
                if (tmpItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                {
                    ProgrammingUserDefinedLibraryPouItem pouitem = new ProgrammingUserDefinedLibraryPouItem(tmpItem)
                    {
                        DisplayContent = tmpItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/PropertiesWindow_16x16.png"))
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    pouitem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, pouitem, null, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(pouitem);
                }
            }
        }

        /// <summary>
        /// Same as the two-parameter overload except that each method node uses the glyph passed
        /// in, such as the block or function icon.
        /// </summary>
        private void AddUserDefinedMethodNode(System.Collections.ObjectModel.ObservableCollection<Method> MethodList, PLCLibraryItem library, BitmapImage icon)
        {
            if (MethodList == null)
            {
                return;
            }

            foreach (Method tmpItem in MethodList)
            {
                if (tmpItem.AccessSpecifier == AccessSpecifier.PUBLIC)
                {
                    ProgrammingUserDefinedLibraryPouItem pouitem = new ProgrammingUserDefinedLibraryPouItem(tmpItem)
                    {
                        DisplayContent = tmpItem.Comment,
                        AllowDrag = true,
                        Version = "1.0.0",
                        ParentNode = library,
                        FilePath = library.FilePath,
                        Series = library.Series,
                        Glyph = icon
                    };
                    PLCLibraryItem menu = new PLCLibraryItem()
                    {
                        DisplayName = "1.0.0",
                        IsEnableRename = true,
                        Version = "1.0.0",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_BribeLorLogo.ico"))
                    };

                    pouitem.ContextMenuViewModel = new UserDefinedLibraryNodeMenuViewModel(library, pouitem, null, this.userDefinedLibraryTabItem.Items);
                    library.AddChildItem(pouitem);
                }
            }
        }

        private ILibraryNodeItem GetRemoveMotherNode(ProgrammingProject project)
        {
            ILibraryNodeItem motherNode = null;
            // Compares the top-level roots' DisplayName with Equals, which is ordinal and
            // case-sensitive. Every root must have a non-null DisplayName, or the call throws
            // NullReferenceException. When roots share a name, the first one is returned.
            var TmpNode = this.userDefinedLibraryTabItem.Items.Where(item => item.DisplayName.Equals(project.ContentHeader.Name));
            if (TmpNode.Any())
            {
                motherNode = TmpNode.First();
            }

            return motherNode;
        }

        private void ItemKeyDownHandler(ProgrammingSyvoNiaPouItem item, Key key)
        {
            // Only F1 is acted on; every other key passed by the root's KeyDownEvent is ignored.
            if (key == Key.F1)
            {
                this.InvokeHelp(item.EditName);
            }
        }

        /// <summary>
        /// 呼叫說明書中指定的內容
        /// </summary>
        /// <param name="apiName">UI显示名称</param>
        public void InvokeHelp(string apiName)
        {
            // Opens a manual topic only when ProjectLibraryManager can map apiName to a manual
            // key. Unknown names do nothing and give no feedback. The product suffix, the two
            // manual folders and the current UI culture select which manual file and language are
            // opened.
            string manualRootPath = ResourcePath.Manual;
            string manualDfbUserFolder = ResourcePath.DfbUserManual;
            string manualKey = string.Empty;
            if (this.ProjectLibraryManager != null && this.ProjectLibraryManager.TryGetProgrammingSyvoNiaManualKeyByName(apiName, out manualKey))
            {
                string prefix = ManualUtility.GetProductSuffix(this.GetProductType());
                ManualUtility.OpenManulByTopic(manualRootPath, manualDfbUserFolder, prefix, manualKey, UIFrameworkManager.LanguageManager.CurrentCulture, true);
            }
        }

        /// <summary>
        /// 獲取產品類型
        /// </summary>
        /// <returns>產品類型</returns>
        private string GetProductType()
        {
            // With no subscriber, an empty product type is passed to
            // ManualUtility.GetProductSuffix. With several subscribers, invoking the multicast
            // delegate returns the last subscriber's value.
            if (this.GetProductTypeEvent != null)
            {
                return this.GetProductTypeEvent();
            }

            return string.Empty;
        }
    }
}
