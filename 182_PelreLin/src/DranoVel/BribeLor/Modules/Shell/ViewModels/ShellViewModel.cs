using PelreLin.DIAStudio.DIAStudio.Common.Device;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DIAStudio.BribeLor.Modules.Option;
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.DranoVel.Common.Device;
using PelreLin.DranoVel.DranoVel.Common.Modules.Interface;
using PelreLin.DIAStudio.DIAStudio.Common.Modules.EventArgs;
using PelreLin.DranoVel.DranoVel.Common.Modules.Enum;
using PelreLin.DranoVel.BribeLor.Commands;
using PelreLin.DIAStudio.BribeLor.Commands;
using PelreLin.DranoVel.BribeLor.Modules.Option;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.BribeLor.Modules.WorkspaceManager;
using PelreLin.DIAStudio.BribeLor.Modules.About;
using PelreLin.DIAStudio.BribeLor.RegInfo;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.Output;
using PelreLin.DranoVel.BribeLor.Modules.Shell.Views;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.Bar;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using ScopeIPC = PelreLin.DranoVel.Communication.ScopeIPC;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Modules.StatusBar;
using StatusBar = PelreLin.DranoVel.UIFramework.Modules.StatusBar.StatusBar;
using PelreLin.DranoVel.UIFramework.Modules.Option;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Project;
using NetworkConfigurationViewModel = PelreLin.DranoVel.Network.Configuration.NetworkConfigurationViewModel;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.PLC.Function.Communication;
using PelreLin.DranoVel.Plc.Function.Oscilloscope;
using PelreLin.DranoVel.Product.Device;
using MonitorAdaptor = PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Project.UI.PreCompileManager;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Communication.UI.Scan;
using DevExpress.Xpf.Docking;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Resources;
using PelreLin.DIAStudio.Resources;
using PelreLin.DranoVel.Common.Utility.Extension;
using System.Text;
using System.Threading;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using PelreLin.DranoVel.BribeLor.Modules.Solution.OnlineManager;
using System.Windows.Forms;

namespace PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels
{
    /// <summary>
    /// CreationPolicy.Shared makes MEF create a single instance for the IShell export and hand that
    /// same object to every importer, so the panel fields, the subscribed device and the search
    /// progress below exist once per application rather than once per import.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IShell))]
    public class ShellViewModel : ViewModelBase, IShell, IWindowWorkspaceManager, ILoadStateInfo, ICommandRerouterMethod, ICommandRerouter, ILoadStateUpdate, IDesignerProject
    {
        /// <summary>
        /// A Windows Forms timer, so Tick is raised through the message loop of the thread that
        /// created it, here the UI thread. It is created in InitDefaultOption and torn down in
        /// DestroyDefaultOption, and its interval in milliseconds is derived from the minutes
        /// option.
        /// </summary>
        private System.Windows.Forms.Timer AutoSaveProjectTimer;
        /// <summary>
        /// Converts the auto-save option from minutes to timer milliseconds, for example 5 minutes
        /// × 60000 = 300000 ms.
        /// </summary>
        private const int MillisecondsPerMinute = 60000;

        /// <summary>
        /// Filled by MEF. InitStatusBar adds the field list, and OnStatusBarChange and
        /// SetStatusVisible later address those fields purely by position in
        /// statusBarManager.Fields.
        /// </summary>
        [Import]
        private IStatusBarManager statusBarManager;
        /// <summary>
        /// DevExpress workspace manager used to capture, save, load and apply dock layouts.
        /// Assigning it through the WorkspaceManager property also loads the startup layout at
        /// once.
        /// </summary>
        private DevExpress.Xpf.Core.IWorkspaceManager workspaceManager;
        /// <summary>
        /// MEF may leave this null, in which case the OptionManager property creates a local
        /// OptionManager on first use and keeps it here.
        /// </summary>
        [Import]
        private IOptionManager optionManager;
        /// <summary>
        /// Built on the first Options click, then the same instance is placed into every later
        /// options window.
        /// </summary>
        private OptionView optionView;
        private ICommand _goBasicDesignerCommand;
        /// <summary>
        /// The device whose DataChanged event is currently subscribed. OnStatusBarChange swaps the
        /// subscription when the selected device changes and drops it when nothing is selected, so
        /// at most one device is listened to at a time.
        /// </summary>
        private IDevice currentDevice;
        [Import]
        private IBarManager barManager;
        [Import]
        private ILayoutManager layoutManager;
        private ErrorListView errorListView;
        private FrameworkElement outputView;
        private PropertiesView propertiesView;
        private SearchResultsView searchResultsView;
        private FindReplaceView findReplaceView;
        /// <summary>
        /// The options of the last FindNext call. The next call compares them with its own options
        /// to decide whether searchDownDir must start over.
        /// </summary>
        private IFindReplaceInfo previousInfo;
        private SolutionView solutionView;
        private ToolBoxView tabToolboxView;
        private ToolBoxView plclibraryToolboxView;
        [Import]
        private IBookMarkManager bookMarkManager;
        private OnlineStatusView onlineStatusView;
        private SetRegisterManager setRegisterManager;
        private SetRegisterValueView setRegisterValueView;
        private PreCompileManager preCompileManager;
        private BreakPointManager breakPointManager;
        private BreakPointView breakPointView;

        /// <summary>
        /// Startup theme name, the same value the white-theme menu command assigns.
        /// </summary>
        private string themeName = "Office2016White";
        /// <summary>
        /// The left column starts 200 pixels wide, and the setter raises the change notification
        /// through SetProperty.
        /// </summary>
        private GridLength leftItemWidth = new GridLength(200d, GridUnitType.Pixel);
        /// <summary>
        /// Detached copies of CenterHost's document groups. RecordDocumentPanel fills this list and
        /// ReShowDocumentPanel puts it back, and it is cleared only when there are document panels
        /// to record.
        /// </summary>
        private List<DocumentGroup> docgroup = new List<DocumentGroup>();
        /// <summary>
        /// FindNext progress. Each key is a document taking part in the search, and its value turns
        /// true once that document reports no further match. The whole map is cleared when the
        /// search options change or when every document is exhausted.
        /// </summary>
        private Dictionary<IFindReplace, bool> searchDownDir = new Dictionary<IFindReplace, bool>();
        /// <summary>
        /// A single list object shared by the file menu's recent-project item,
        /// RecentlyProjectCommandHandler and RefreshRecentlyProjectCommands. It is rebuilt in place
        /// so all three holders see the new entries without being given a new reference.
        /// </summary>
        private IList<ICommandModel> recentlyProjectsCommands = new UIObservableCollection<ICommandModel>();

        /// <summary>
        /// Raised by UpdateLoadState around auto-save, project opening and compiling, with
        /// LoadBegin and LoadComplete arguments.
        /// </summary>
        public event EventHandler<LoadStateEventArgs> LoadStateEvent;

        public event EventHandler ThemeChanged;

        public GridLength LeftItemWidth
        {
            get { return leftItemWidth; }
            set { SetProperty(ref leftItemWidth, value, "LeftItemWidth"); }
        }

        /// <summary>
        /// The setter stores the manager and immediately runs LoadLayout(). LoadLayout goes through
        /// RecordDocumentPanel, which reads DockLayoutManager, so DockLayoutManager must already be
        /// assigned before this property is set.
        /// </summary>
        public DevExpress.Xpf.Core.IWorkspaceManager WorkspaceManager
        {
            get { return workspaceManager; }
            set
            {
                workspaceManager = value;
                LoadLayout();
            }
        }

        /// <summary>
        /// Prefers the MEF-imported manager and falls back to a lazily created OptionManager, so
        /// callers such as the language commands and the options window always get a non-null
        /// instance.
        /// </summary>
        private IOptionManager OptionManager
        {
            get
            {
                if (optionManager == null)
                {
                    optionManager = new OptionManager();
                }
                return optionManager;
            }
        }

        /// <summary>
        /// Assigned from outside. The layout-saving and window-splitting methods look up the group
        /// named "CenterHost" in it.
        /// </summary>
        public DockLayoutManager DockLayoutManager { get; set; }

        /// <summary>
        /// Created in the constructor and used by the save, apply and manage window-layout menu
        /// commands.
        /// </summary>
        public WindowWorkspaceManager WindowWorkspaceManager { get; protected set; }

        /// <summary>
        /// ThemeChanged is raised only when the name actually differs, so assigning the current
        /// theme again does nothing.
        /// </summary>
        public string ThemeName
        {
            get { return themeName; }
            set
            {
                if (themeName != value)
                {
                    themeName = value;
                    if (ThemeChanged != null)
                    {
                        ThemeChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public ICommand InitCommand { get; set; }

        /// <summary>
        /// Created on first read and cached in _goBasicDesignerCommand, so every binding gets the
        /// same command object.
        /// </summary>
        public ICommand GoBasicDesignerCommand
        {
            get
            {
                return _goBasicDesignerCommand ?? (_goBasicDesignerCommand = DelegateCommandFactory.Create(OnGoBasicDesignerView, true));
            }
        }

        /// <summary>
        /// Only creates InitCommand and the window workspace manager. The rest of the setup waits
        /// for InitCommand to run OnInit, because MEF fills the [Import] fields only after the
        /// constructor has returned.
        /// </summary>
        public ShellViewModel()
        {
            InitCommand = DelegateCommandFactory.Create<object>(OnInit);
            WindowWorkspaceManager = new WindowWorkspaceManager(this);
        }

        /// <summary>
        /// Undoes what InitDefaultOption set up: the two option-event subscriptions and the
        /// auto-save timer.
        /// </summary>
        ~ShellViewModel()
        {
            DestroyDefaultOption();
        }

        /// <summary>
        /// Runs the whole startup sequence in a fixed order. InitStatusBar must come before any
        /// OnStatusBarChange call, because that method indexes fields 0 to 12, and the event
        /// handlers are attached before OpenNewProject so the starter project's changes reach
        /// handlers that are already in place.
        /// </summary>
        public void OnInit(object param)
        {
            InitDefaultLayout();
            InitDefaultOption();
            InitStatusBar();
            InitRecentlyProjectCommands();
            LoadCommandShortCut();
            // When a solution closes, every layout panel is reset through the layout manager.
            IoC.Get<ISolutionManager>().SolutionClosed += SolutionManager_SolutionClosed;
            preCompileManager = IoC.Get<PreCompileManager>();
            // The pre-compile manager's handler is added before this shell's own handler, so on
            // each document change it runs first, since multicast delegates run in subscription
            // order.
            layoutManager.CurrentDocumentChanged += preCompileManager.Layout_CurrentDocumentChanged;
            layoutManager.CurrentDocumentChanged += LayoutManager_CurrentDocumentChanged;
            // Caps the number of open document tabs at the MaxTabWindowNumber environment option.
            layoutManager.SetDocumentCanOpenMaxQuantity(EnvironmentGeneralSettingOption.Instance().MaxTabWindowNumber);
            PelreLin.DranoVel.Product.Modules.Layouts.DeviceDocumentPanel.IsEnableShowDeivceName = true;
            UIFrameworkManager.TreeViewManager.SelectedItemChanged += TreeViewManager_SelectedItemChanged;
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
            // Called last, once the status bar, timer and event handlers exist.
            OpenNewProject();
        }

        /// <summary>
        /// Creates a starter project at startup by driving the new-project view model directly
        /// rather than showing its dialog, adds one controller and opens that controller's data
        /// tracer oscilloscope view.
        /// </summary>
        private void OpenNewProject()
        {
            // Skipped entirely when the solution panel's DataContext is not a
            // SolutionExplorerViewModel.
            if (!(SolutionViewModel is SolutionExplorerViewModel))
            {
                return;
            }
            // The view is constructed only to get its view model. Executing its OK command creates
            // the project, and the current project, or null when none exists, is passed in.
            NewProjectView newProjectView = new NewProjectView(IoC.Get<ISolutionManager>().Solution?.CurrentProject, true);
            (newProjectView.DataContext as NewProjectViewModel).OKCommand.Execute(null);
            IProject project = IoC.Get<ISolutionManager>().Solution?.CurrentProject;
            if (project != null)
            {
                // Adds one device named Controller_1 to the new project, identified by the fixed
                // strings passed here.
                new DeviceOperationManager(project).AddDevice("0001", "0x000002000001", "01.04.00", new ObservableCollection<string> { "Controller_1" }, CloneType.NONE, null);
                // In a freshly created project this is the device that was just added.
                IDevice device = project.Devices.FirstOrDefault();
                if (device != null)
                {
                    IToolNode toolNode;
                    // TryGetValue leaves toolNode null when no "PLC_DATA_TRACER" function exists,
                    // and the oscilloscope and language steps are then skipped.
                    device.FunctionNode.TryGetValue("PLC_DATA_TRACER", out toolNode);
                    if (toolNode != null)
                    {
                        (toolNode as PlcDataTracer).ShowOscilloscopeView();
                        LanguageType languageType;
                        // The language is taken from the IPC server only after the oscilloscope
                        // view is shown. ChangeLanguage receives the culture name that
                        // GetDescription attaches to the chosen LanguageType.
                        GetLanguageTypeSettingByIPC(out languageType);
                        UIFrameworkManager.LanguageManager.ChangeLanguage(languageType.GetDescription());
                    }
                }
            }
        }

        /// <summary>
        /// Asks the IPC server for its basic software data and maps the MultiLang code to a
        /// LanguageType, ignoring case, so "chs" and "CHS" both give SimplifiedChinese. With no
        /// response, no server data or a null code (treated as empty), the English default stays.
        /// CHT gives TraditionalChinese, and every other code, POL, RUS and SPN included, ends as
        /// English because the default is never replaced for them.
        /// </summary>
        private void GetLanguageTypeSettingByIPC(out LanguageType languageType)
        {
            languageType = LanguageType.English;
            ScopeIPC.CTDrvIPC_RespData respData = ScopeIPC.ScopeIPC_Manager.GetServerSWbasicData();
            if (respData != null && respData.HasResp_ServerSWData)
            {
                string language = respData.MultiLang ?? string.Empty;
                if (language.Equals("CHS", StringComparison.InvariantCultureIgnoreCase))
                {
                    languageType = LanguageType.SimplifiedChinese;
                    return;
                }
                if (language.Equals("CHT", StringComparison.InvariantCultureIgnoreCase))
                {
                    languageType = LanguageType.TraditionalChinese;
                    return;
                }
                if (language.Equals("ENG", StringComparison.InvariantCultureIgnoreCase))
                {
                    languageType = LanguageType.English;
                    return;
                }
                if (!language.Equals("POL", StringComparison.InvariantCultureIgnoreCase)
                    && !language.Equals("RUS", StringComparison.InvariantCultureIgnoreCase)
                    && !language.Equals("SPN", StringComparison.InvariantCultureIgnoreCase))
                {
                    languageType = LanguageType.English;
                }
            }
        }

        /// <summary>
        /// The status bar texts come from LanguageManager.GetString, so a language switch rebuilds
        /// them in the new language.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            OnStatusBarChange();
        }

        private void SolutionManager_SolutionClosed(object sender, PelreLin.DranoVel.UIFramework.ItemChangedEventArgs e)
        {
            layoutManager.ResetAllLayoutPanel();
        }

        /// <summary>
        /// The status bar is refreshed only when no document is current. With a document open, the
        /// refresh comes from LayoutManager_CurrentDocumentChanged instead.
        /// </summary>
        private void TreeViewManager_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (LayoutManager.CurrentDocument == null)
            {
                OnStatusBarChange();
            }
        }

        /// <summary>
        /// Reopens the PLC library panel when it is closed, but only if its view model is a
        /// LibraryNodeViewModel with tab items. A null or differently typed view model counts as
        /// having none.
        /// </summary>
        private void openLibraryView()
        {
            if ((PLCLibraryToolBoxViewModel as LibraryNodeViewModel)?.HasTabItems ?? false)
            {
                OpenLayout(PLCLibraryToolBoxViewModel);
            }
        }

        /// <summary>
        /// On each document switch, the steps run in this order: the status bar, the library panel,
        /// the toolbox key and toolbox panel, and finally the find and replace inputs.
        /// </summary>
        private void LayoutManager_CurrentDocumentChanged(object sender, EventArgs e)
        {
            OnStatusBarChange();
            openLibraryView();
            ActiveToolBoxView();
            UpdateFindReplaceState();
        }

        /// <summary>
        /// Expects the solution panel to hold a SolutionExplorerViewModel and the find panel to
        /// hold a FindReplaceViewModel, since both are dereferenced directly.
        /// </summary>
        private void UpdateFindReplaceState()
        {
            IDevice device = (SolutionViewModel as SolutionExplorerViewModel).SelectedDevice;
            IDocumentPanel document = LayoutManager.CurrentDocument;
            FindReplaceViewModel findReplaceViewModel = SearchReplaceViewModel as FindReplaceViewModel;
            // With a current document that implements IFindReplace and a selected device, find is
            // enabled, and replace is enabled too while that device is offline. An online device
            // leaves find on and replace off, and anything else switches both off.
            if (document != null && device != null && document is IFindReplace)
            {
                findReplaceViewModel.IsEnableFindInput = true;
                if (!device.IsOnLine)
                {
                    findReplaceViewModel.IsEnableReplaceInput = true;
                    return;
                }
                findReplaceViewModel.IsEnableReplaceInput = false;
                return;
            }
            findReplaceViewModel.IsEnableFindInput = false;
            findReplaceViewModel.IsEnableReplaceInput = false;
        }

        /// <summary>
        /// Picks the toolbox content for the active panel and, for panels that ask for a toolbox,
        /// brings the toolbox forward without stealing activation from the panel.
        /// </summary>
        private void ActiveToolBoxView()
        {
            // A panel implementing IShowToolBox supplies its own toolbox key, and every other
            // panel falls back to "BOP_ToolBox".
            bool showToolBox = ActiveLayoutPanel is IShowToolBox;
            // Captured now so the deferred step reactivates the panel that was active at this
            // moment, even after ShowLayout has made the toolbox panel active.
            ILayoutPanel currpanel = ActiveLayoutPanel;
            if (showToolBox)
            {
                ChangeToolBoxKey((ActiveLayoutPanel as IShowToolBox).ToolBoxKey);
            }
            else
            {
                ChangeToolBoxKey("BOP_ToolBox");
            }
            if (showToolBox)
            {
                // Deferred through InvokeHelper. The toolbox panel is shown only when no device is
                // selected or the selected device is offline, and the captured panel is then
                // activated again so the user stays in the document.
                InvokeHelper.Invoke(new SendOrPostCallback(state =>
                {
                    if (!((SolutionViewModel as SolutionExplorerViewModel).SelectedDevice?.IsOnLine ?? false))
                    {
                        OnShowAndActiveTablToolboxPanel();
                    }
                    currpanel.Activate();
                }), null, false);
            }
        }

        /// <summary>
        /// Connects the auto-save option events and creates the timer. The timer runs from startup
        /// only if auto-save is already switched on.
        /// </summary>
        private void InitDefaultOption()
        {
            ProjectGeneralSettingOption settings = ProjectGeneralSettingOption.Instance();
            settings.OnAutoSaveTimeChangedEvent += OnAutoSaveTimeChangedHandler;
            settings.OnAutoSaveChangedEvent += OnAutoSaveChangedHandler;
            AutoSaveProjectTimer = new System.Windows.Forms.Timer();
            // For example, a Minute option of 10 gives an interval of 10 × 60000 = 600000 ms.
            AutoSaveProjectTimer.Interval = settings.Minute * MillisecondsPerMinute;
            AutoSaveProjectTimer.Tick += AutoSaveProjectTimer_Tick;
            if (settings.IsAutoSave)
            {
                AutoSaveProjectTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Reverses InitDefaultOption: both option handlers are removed, and the timer is stopped
        /// and released.
        /// </summary>
        private void DestroyDefaultOption()
        {
            ProjectGeneralSettingOption settings = ProjectGeneralSettingOption.Instance();
            settings.OnAutoSaveTimeChangedEvent -= OnAutoSaveTimeChangedHandler;
            settings.OnAutoSaveChangedEvent -= OnAutoSaveChangedHandler;
            AutoSaveProjectTimer.Enabled = false;
            AutoSaveProjectTimer = null;
        }

        /// <summary>
        /// Switches the timer on or off as auto-save is toggled, leaving the interval unchanged.
        /// </summary>
        private void OnAutoSaveChangedHandler(bool isAutoSave)
        {
            if (isAutoSave)
            {
                AutoSaveProjectTimer.Enabled = true;
                return;
            }
            AutoSaveProjectTimer.Enabled = false;
        }

        /// <summary>
        /// Stops the timer, sets the new interval and starts it again only if auto-save is on, so
        /// the countdown restarts from the new length. For example, a change from 10 to 3 minutes
        /// sets 180000 ms, and the next save comes 3 minutes after the change.
        /// </summary>
        private void OnAutoSaveTimeChangedHandler(int minutes)
        {
            AutoSaveProjectTimer.Enabled = false;
            AutoSaveProjectTimer.Interval = minutes * MillisecondsPerMinute;
            if (ProjectGeneralSettingOption.Instance().IsAutoSave)
            {
                AutoSaveProjectTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Checks the option again on every tick, so auto-save switched off elsewhere stops the
        /// timer at its next tick. A save happens only when BribeLorProject.SollaNia is non-null,
        /// and it is wrapped in Saving LoadBegin and LoadComplete events so listeners can show
        /// progress.
        /// </summary>
        private void AutoSaveProjectTimer_Tick(object sender, EventArgs e)
        {
            if (ProjectGeneralSettingOption.Instance().IsAutoSave)
            {
                if (BribeLorProject.SollaNia != null)
                {
                    if (!AutoSaveProjectTimer.Enabled)
                    {
                        AutoSaveProjectTimer.Enabled = true;
                    }
                    UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.LoadBegin, LoadType.Saving));
                    SaveProjectCommandHandler.SaveProject();
                    UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.LoadComplete, LoadType.Saving));
                }
            }
            else
            {
                AutoSaveProjectTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Adds the error list as the only default panel. It is virtual so a derived shell can add
        /// more panels.
        /// </summary>
        protected virtual void InitDefaultLayout()
        {
            layoutManager.AddLayoutPanel(ErrorListView, true);
        }

        /// <summary>
        /// Builds the status bar. Scan time and usage are aligned far, while online, light, state,
        /// communication and product are aligned near, with separators between them.
        /// </summary>
        protected virtual void InitStatusBar()
        {
            StatusBar scanTimeBar = new StatusBar { Alignment = BarAlignment.Far, MinWidth = 120 };
            StatusBar usageBar = new StatusBar { Alignment = BarAlignment.Far, MinWidth = 200 };
            StatusBar onlineBar = new StatusBar { Alignment = BarAlignment.Near, MinWidth = 120 };
            // The connection light starts hidden with the Off image. OnStatusBarChange shows it
            // only while the device is online and switches to the On image for a RUN status.
            LightStatusBar lightBar = new LightStatusBar
            {
                Alignment = BarAlignment.Near,
                MinWidth = 45,
                ImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Communication/Off.png",
                IsVisible = false
            };
            StatusBar stateBar = new StatusBar { Alignment = BarAlignment.Near, MinWidth = 120 };
            StatusBar communicationBar = new StatusBar { Alignment = BarAlignment.Near, MinWidth = 250 };
            StatusBar productBar = new StatusBar { Alignment = BarAlignment.Near, MinWidth = 120 };
            BlankStatusBar blankBar = new BlankStatusBar { Alignment = BarAlignment.Far, IsSeparator = true };
            // This order fixes the indexes the rest of the class uses: 0 scan time, 1 blank, 2
            // usage, 4 online, 6 light, 8 state, 10 communication and 12 product, with separators
            // at 3, 5, 7, 9 and 11.
            statusBarManager.AddFields(new List<StatusBarItem>
            {
                scanTimeBar,
                blankBar,
                usageBar,
                AddSeparator(),
                onlineBar,
                AddSeparator(),
                lightBar,
                AddSeparator(),
                stateBar,
                AddSeparator(),
                communicationBar,
                AddSeparator(),
                productBar
            });
        }

        /// <summary>
        /// Returns a new near-aligned separator item on each call, so every gap in the list gets
        /// its own object.
        /// </summary>
        private StatusBarItem AddSeparator()
        {
            BlankStatusBar separator = new BlankStatusBar();
            separator.Alignment = BarAlignment.Near;
            separator.IsSeparator = true;
            return separator;
        }

        /// <summary>
        /// Rebuilds every status field from the selected device and moves the DataChanged
        /// subscription to that device. It relies on the field positions laid down by
        /// InitStatusBar.
        /// </summary>
        private void OnStatusBarChange()
        {
            IDevice device = (SolutionViewModel as SolutionExplorerViewModel).SelectedDevice;
            if (device != null)
            {
                // Makes all seven fields visible first, and the branches below hide individual
                // fields again for offline devices.
                OpenStatus();
                // This branch handles the first selection after none: the device is subscribed
                // once. A different device has the old subscription removed before the new one is
                // added, and reselecting the same device changes nothing.
                if (currentDevice == null)
                {
                    currentDevice = device;
                    currentDevice.DataChanged += Device_DataChanged;
                }
                else if (currentDevice != device)
                {
                    currentDevice.DataChanged -= Device_DataChanged;
                    currentDevice = device;
                    currentDevice.DataChanged += Device_DataChanged;
                }
                IList<StatusBarItem> fields = statusBarManager.Fields;
                StatusBarItem scanTimeItem = fields[0];
                StatusBarItem usageItem = fields[2];
                StatusBarItem onlineItem = fields[4];
                LightStatusBar lightItem = fields[6] as LightStatusBar;
                StatusBarItem stateItem = fields[8];
                StatusBarItem communicationItem = fields[10];
                StatusBarItem productItem = fields[12];
                // Cleared up front so a device that is not an IProgrammingDevice shows no scan
                // time, usage or state left over from a previously selected device.
                scanTimeItem.Text = string.Empty;
                usageItem.Text = string.Empty;
                stateItem.Text = string.Empty;
                onlineItem.Text = currentDevice.IsOnLine ? UIFrameworkManager.LanguageManager.GetString("BOP_Online") : UIFrameworkManager.LanguageManager.GetString("BOP_Offline");
                // Online devices get a green online label with white text, plus the light and
                // state fields. Offline devices get a transparent label with black text, and the
                // light and state fields are hidden.
                if (currentDevice.IsOnLine)
                {
                    lightItem.IsVisible = true;
                    stateItem.IsVisible = true;
                    onlineItem.Background = Brushes.Green;
                    onlineItem.Foreground = Brushes.White;
                }
                else
                {
                    lightItem.IsVisible = false;
                    stateItem.IsVisible = false;
                    onlineItem.Background = Brushes.Transparent;
                    onlineItem.Foreground = Brushes.Black;
                }
                // Only a DeviceStatus whose text is exactly "RUN" gives the On image, and every
                // other status shows Off.
                lightItem.ImagePath = currentDevice.DeviceStatus.ToString() == "RUN"
                    ? "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Communication/On.png"
                    : "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Communication/Off.png";
                // Null-conditional access leaves the communication text null when the device has
                // no Communication or no Setup.
                communicationItem.Text = currentDevice.Communication?.Setup?.Description;
                productItem.Text = currentDevice.DeviceDescription.ProductType;
                if (currentDevice is IProgrammingDevice)
                {
                    IProgrammingDevice programmingDevice = currentDevice as IProgrammingDevice;
                    // Usage is taken from the first ProgResourceList entry, so a programming
                    // device is expected to have at least one resource entry.
                    usageItem.Text = programmingDevice.ProgResourceList.ElementAt(0).Usage;
                    // "(Err)" appears next to the light whenever ErrInfor is nonzero and is
                    // cleared when it is 0.
                    lightItem.Text = programmingDevice.ErrInfor == 0 ? string.Empty : "(Err)";
                    // English puts a space between the two words and other cultures join them.
                    // With the strings "Scan" and "Time" the title reads "Scan Time:", and with an
                    // AvgScanTime of "5" the field reads "Scan Time: 5 ms".
                    string format = "{0}{1}:";
                    if (UIFrameworkManager.LanguageManager.CurrentCulture.Name == new CultureInfo(LanguageType.English.GetDescription()).Name)
                    {
                        format = "{0} {1}:";
                    }
                    string title = string.Format(format, UIFrameworkManager.LanguageManager.GetString("NWC_Scan"), UIFrameworkManager.LanguageManager.GetString("CMS_TIME"));
                    scanTimeItem.Text = string.IsNullOrEmpty(programmingDevice.AvgScanTime) ? title : string.Format("{0} {1} ms", title, programmingDevice.AvgScanTime);
                    // Scan time is hidden for an offline device, overriding the visibility
                    // OpenStatus set above.
                    if (!currentDevice.IsOnLine)
                    {
                        scanTimeItem.IsVisible = false;
                    }
                    // The state text follows this priority: online edit, then debug mode, then
                    // controller state. Each earlier match returns before the later checks run.
                    stateItem.Foreground = Brushes.Black;
                    if (programmingDevice.DeviceInfoObject.IsOnlineEditMode)
                    {
                        stateItem.Text = UIFrameworkManager.LanguageManager.GetString("PRG_BASICDESIGNER_FAV_ONLINE_EDIT");
                        return;
                    }
                    if (programmingDevice.DeviceInfoObject.IsDebugMode)
                    {
                        stateItem.Text = UIFrameworkManager.LanguageManager.GetString("CMS_BASICDESIGNER_FAV_DEBUG_MODE");
                        return;
                    }
                    string controllerState = programmingDevice.DeviceInfoObject.ControllerState.ToString();
                    // CS_Run and CS_Debug both show the Run text in green, and CS_Stop shows Stop
                    // in red. Any other controller state leaves the state text empty in black.
                    if (controllerState == "CS_Run" || controllerState == "CS_Debug")
                    {
                        stateItem.Text = UIFrameworkManager.LanguageManager.GetString("PRG_Run");
                        stateItem.Foreground = Brushes.Green;
                        return;
                    }
                    if (controllerState == "CS_Stop")
                    {
                        stateItem.Text = UIFrameworkManager.LanguageManager.GetString("PRG_Stop");
                        stateItem.Foreground = Brushes.Red;
                    }
                }
            }
            else
            {
                // With nothing selected, all fields are hidden and the device subscription is
                // dropped, so the next selection starts from a clean state.
                CloseStatus();
                if (currentDevice != null)
                {
                    currentDevice.DataChanged -= Device_DataChanged;
                    currentDevice = null;
                }
            }
        }

        private void CloseStatus()
        {
            SetStatusVisible(false);
        }

        private void OpenStatus()
        {
            SetStatusVisible(true);
        }

        /// <summary>
        /// Touches only the seven data fields at even indexes, leaving the separators and the blank
        /// item as they are.
        /// </summary>
        private void SetStatusVisible(bool isVisible)
        {
            IList<StatusBarItem> fields = statusBarManager.Fields;
            fields[0].IsVisible = isVisible;
            fields[2].IsVisible = isVisible;
            fields[4].IsVisible = isVisible;
            (fields[6] as LightStatusBar).IsVisible = isVisible;
            fields[8].IsVisible = isVisible;
            fields[10].IsVisible = isVisible;
            fields[12].IsVisible = isVisible;
        }

        /// <summary>
        /// Only these exact, case-sensitive message names trigger a refresh. The refresh is
        /// marshalled through InvokeHelper and runs only when InvokeHelper reports support,
        /// otherwise the change is ignored.
        /// </summary>
        private void Device_DataChanged(IDevice Device, DeviceEventArgs args)
        {
            if (args.Message.Equals("Usage") || args.Message.Equals("IsOnLine") || args.Message.Equals("DeviceStatus")
                || args.Message.Equals("IsOnlineEditMode") || args.Message.Equals("IsDebugMode")
                || args.Message.Equals("Description") || args.Message.Equals("AvgScanTime"))
            {
                if (InvokeHelper.IsSupported)
                {
                    InvokeHelper.Invoke(new SendOrPostCallback(state =>
                    {
                        OnStatusBarChange();
                        // Find and replace are refreshed too, because the device's online state
                        // decides whether replace is allowed.
                        UpdateFindReplaceState();
                    }), null, false);
                }
            }
        }

        /// <summary>
        /// Fills the recent-project list once at startup, then rebuilds it whenever
        /// RecentlyProjectHelper reports a change.
        /// </summary>
        protected virtual void InitRecentlyProjectCommands()
        {
            RefreshRecentlyProjectCommands();
            RecentlyProjectHelper.RecentProjectsChanged += RecentlyProjectHelper_RecentProjectsChanged;
        }

        /// <summary>
        /// By default the shortcuts come from Settings\Shortcuts.xml under the application
        /// directory. When the project-load option is on and App.DesignerShortcutsFileName exists,
        /// that file is used instead, and nothing is loaded if the chosen file is missing.
        /// </summary>
        protected virtual void LoadCommandShortCut()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings\\Shortcuts.xml");
            if (ProjectGeneralSettingOption.Instance().IsProjectLoadSetting && File.Exists(App.DesignerShortcutsFileName))
            {
                path = App.DesignerShortcutsFileName;
            }
            if (File.Exists(path))
            {
                IoC.Get<ICommandManager>().Open(path);
            }
        }

        /// <summary>
        /// Writes the shortcuts to Settings\Shortcuts.xml under the user directory, creating the
        /// Settings folder first when it does not exist.
        /// </summary>
        protected virtual void SaveCommandShortCut()
        {
            string path = Path.Combine(App.UserBribeLorDirectoryPath, "Settings\\Shortcuts.xml");
            string directory = Path.GetDirectoryName(path);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            IoC.Get<ICommandManager>().Save(path);
        }

        /// <summary>
        /// Saves the dock layout to App.WorkspaceFileName, which the parameterless LoadLayout reads
        /// back at startup when the project-load option is on, and then saves the shortcuts.
        /// </summary>
        public void Save()
        {
            SaveLayout(App.WorkspaceFileName);
            SaveCommandShortCut();
        }

        private void RecentlyProjectHelper_RecentProjectsChanged(object sender, EventArgs e)
        {
            RefreshRecentlyProjectCommands();
        }

        /// <summary>
        /// Creates a document view model, opens it, and passes it to OpenOrCloseLayout with
        /// activation requested.
        /// </summary>
        private void OnNewFileExecuted(object param)
        {
            ILayoutPanel document = CreateDocumentViewModel();
            document.Open();
            OpenOrCloseLayout(document, true);
        }

        private void OnCloseFileExecuted(object param)
        {
        }

        private CommandViewModel GetSeparator()
        {
            return new CommandViewModel { IsSeparator = true };
        }

        /// <summary>
        /// Switches the main window's view status to BasicDesigner.
        /// </summary>
        private void OnGoBasicDesignerView()
        {
            IoC.Get<IMainWindow>().ViewStatus = MainViewStatus.BasicDesigner;
        }

        /// <summary>
        /// Forwards the event with the caller's sender and does nothing when there are no
        /// subscribers.
        /// </summary>
        public void UpdateLoadState(object sender, LoadStateEventArgs e)
        {
            LoadStateEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// The first read, detected by both default command sets being null, builds the toolbars
        /// and menu. Later reads return the bar manager's current bars unchanged.
        /// </summary>
        public IEnumerable<IBarModel> Bars
        {
            get
            {
                if (barManager.DefaultMenuBarCommand == null && barManager.DefaultToolBarCommand == null)
                {
                    CreateBars();
                }
                return barManager.Bars;
            }
        }

        public IBarModel MenuBar
        {
            get { return barManager.MenuBar; }
        }

        public IEnumerable<IBarModel> ToolBars
        {
            get { return barManager.ToolBars; }
        }

        /// <summary>
        /// The default toolbar set is stored before ReloadToolBar runs, and the default menu is
        /// filled before any extension menus are appended, so extension entries always follow the
        /// defaults.
        /// </summary>
        protected virtual List<IBarModel> CreateBars()
        {
            List<IBarModel> bars = new List<IBarModel>();
            barManager.DefaultToolBarCommand = RestoreDefaultToolBar();
            barManager.ReloadToolBar();
            barManager.DefaultMenuBarCommand = RestoreDefaultMenuBar();
            bars.Add(MenuBar);
            RestoreMenuBarEx();
            return bars;
        }

        /// <summary>
        /// Mixes newly created command objects with instances from the ICommandManager registry.
        /// The recent-project item's submenu is bound to the shared recentlyProjectsCommands list.
        /// </summary>
        protected virtual List<ICommandModel> CreateFileCommands()
        {
            NewProjectCommand newProject = new NewProjectCommand();
            OpenProjectCommand openProject = new OpenProjectCommand();
            CloseProjectCommand closeProject = new CloseProjectCommand();
            SaveProjectCommand saveProject = new SaveProjectCommand();
            CommandViewModel saveAsProject = IoC.Get<ICommandManager>().GetCommand(typeof(SaveAsProjectCommand));
            CommandViewModel exit = IoC.Get<ICommandManager>().GetCommand(typeof(ExitCommand));
            CommandViewModel recentlyProject = IoC.Get<ICommandManager>().GetCommand(typeof(RecentlyProjectCommand));
            recentlyProject.Commands = recentlyProjectsCommands;
            return new List<ICommandModel> { newProject, openProject, closeProject, saveProject, saveAsProject, exit, recentlyProject };
        }

        protected virtual List<ICommandModel> CreateEditCommands()
        {
            UndoCommand undo = new UndoCommand();
            RedoCommand redo = new RedoCommand();
            CutCommand cut = new CutCommand();
            CopyCommand copy = new CopyCommand();
            PasteCommand paste = new PasteCommand();
            DeleteCommand delete = new DeleteCommand();
            CommandViewModel export = IoC.Get<ICommandManager>().GetCommand(typeof(ExportCommand));
            CommandViewModel import = IoC.Get<ICommandManager>().GetCommand(typeof(ImportCommand));
            // Select All is part of the list but hidden.
            SelectAllCommand selectAll = new SelectAllCommand { IsVisible = false };
            return new List<ICommandModel> { undo, redo, cut, copy, paste, delete, export, import, selectAll };
        }

        /// <summary>
        /// Returns seven registry commands: toggle, previous, next and clear all, plus the three
        /// in-document variants. The disable and enable commands are also requested from the
        /// registry but are not part of the list.
        /// </summary>
        private IList<ICommandModel> CreateBookmarkCommands()
        {
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            CommandViewModel toggle = commandManager.GetCommand(typeof(BookmarkToggleCommand));
            commandManager.GetCommand(typeof(BookmarkDisableCommand));
            commandManager.GetCommand(typeof(BookmarkEnableCommand));
            CommandViewModel previous = commandManager.GetCommand(typeof(BookmarkPreviousCommand));
            CommandViewModel next = commandManager.GetCommand(typeof(BookmarkNextCommand));
            CommandViewModel clearAll = commandManager.GetCommand(typeof(BookmarksClearAllCommand));
            CommandViewModel previousInDoc = commandManager.GetCommand(typeof(BookmarkPreviousInDocCommand));
            CommandViewModel nextInDoc = commandManager.GetCommand(typeof(BookmarkNextInDocCommand));
            CommandViewModel clearAllInDoc = commandManager.GetCommand(typeof(BookmarksClearAllInDocCommand));
            return new List<ICommandModel> { toggle, previous, next, clearAll, previousInDoc, nextInDoc, clearAllInDoc };
        }

        private IList<ICommandModel> CreateFindReplaceCommands()
        {
            CommandViewModel find = IoC.Get<ICommandManager>().GetCommand(typeof(FindCommand));
            CommandViewModel replace = IoC.Get<ICommandManager>().GetCommand(typeof(ReplaceCommand));
            return new List<ICommandModel> { find, replace };
        }

        /// <summary>
        /// One View menu item toggles the error-list panel. Its display text comes from the error
        /// list view model cast to IDisplayModel.
        /// </summary>
        protected virtual List<ICommandModel> CreateViewCommands()
        {
            ICommand showErrorList = DelegateCommandFactory.Create<object>(OnShowErrorListPanel);
            CommandViewModel errorList = new CommandViewModel((IDisplayModel)ErrorListViewModel, showErrorList, null);
            return new List<ICommandModel> { errorList };
        }

        /// <summary>
        /// The Run and Stop items are enabled through CanRunExecute and CanStopExecute, which both
        /// require a controller that is neither debugging nor in online edit.
        /// </summary>
        protected virtual List<ICommandModel> CreateOperationCommands()
        {
            ICommand runCommand = DelegateCommandFactory.Create<object>(OnRun, CanRunExecute);
            ICommand stopCommand = DelegateCommandFactory.Create<object>(OnStop, CanStopExecute);
            CommandViewModel run = new CommandViewModel("run", runCommand, null)
            {
                Key = "BOP_Run",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Run.ico"))
            };
            CommandViewModel stop = new CommandViewModel("stop", stopCommand, null)
            {
                Key = "BOP_Stop",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Stop.ico"))
            };
            return new List<ICommandModel> { run, stop };
        }

        /// <summary>
        /// Builds the Tool menu: a language submenu with one entry per supported culture, Options,
        /// the purchasing list and the device repository wizard.
        /// </summary>
        protected virtual List<ICommandModel> CreateToolCommands()
        {
            CommandViewModel language = new CommandViewModel(string.Empty, CreateLanguageToolCommands())
            {
                Key = "BOP_LANGUAGE",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Language.ico"))
            };
            CommandViewModel option = new CommandViewModel(string.Empty, DelegateCommandFactory.Create<object>(OnShowOptionPanel), null) { Key = "BOP_MENU_OPTION" };
            CommandViewModel purchasingList = new CommandViewModel(string.Empty, DelegateCommandFactory.Create<object>(OnShowPurchasingListPanel), null) { Key = "BOP_MENU_PURCHASINGLIST" };
            CommandViewModel deviceRepository = new CommandViewModel(string.Empty, DelegateCommandFactory.Create(OnShowDeviceRepositoryWizard), null) { Key = "BOP_DEVICE_REPOSITORY" };
            return new List<ICommandModel> { language, option, purchasingList, deviceRepository };
        }

        protected virtual List<ICommandModel> CreateWindowCommands()
        {
            CommandViewModel vertical = new CommandViewModel(string.Empty, DelegateCommandFactory.Create(OnCreateVerticalWindowLayout, CanExecuteCreateVerticalWindowLayout), null) { Key = "BOP_Vertical" };
            CommandViewModel horizontal = new CommandViewModel(string.Empty, DelegateCommandFactory.Create(OnCreateHorizontalWindowLayout, CanExecuteCreateHorizontalWindowLayout), null) { Key = "BOP_Horizontal" };
            CommandViewModel tab = new CommandViewModel(string.Empty, DelegateCommandFactory.Create(OnCreateTabWindowLayout, CanExecuteCreateTabWindowLayout), null) { Key = "BOP_Tab" };
            CommandViewModel separator1 = new CommandViewModel { IsSeparator = true };
            // Called before the apply-layout item reads WindowWorkpaceCommands, so the submenu is
            // built from the workspaces it has just set up.
            WindowWorkspaceManager.SettingApplyWindowWorkspaces();
            CommandViewModel saveLayout = new CommandViewModel(string.Empty, DelegateCommandFactory.Create(OnSaveWindowLayout), null) { Key = "BOP_SAVEWINDOWSLAYOUT", IsEnabled = true };
            CommandViewModel applyLayout = new CommandViewModel(string.Empty, WindowWorkspaceManager.WindowWorkpaceCommands) { Key = "BOP_APPLYWINDOWSLAYOUT", IsEnabled = true };
            CommandViewModel manageLayout = new CommandViewModel(string.Empty, DelegateCommandFactory.Create(OnManageWindowLayout), null) { Key = "BOP_MANAGEWINDOWSLAYOUT", IsEnabled = true };
            CommandViewModel resetLayout = new CommandViewModel(string.Empty, DelegateCommandFactory.Create(OnResetWindowLayout), null) { Key = "BOP_RESETWINDOWSLAYOUT", IsEnabled = true };
            CommandViewModel separator2 = new CommandViewModel { IsSeparator = true };
            CommandViewModel autoHideAll = new CommandViewModel(string.Empty, DelegateCommandFactory.Create(OnAutoHideAllLayout), null) { Key = "BOP_AUTOHIDEALL", IsEnabled = true };
            CommandViewModel closeDocuments = new CommandViewModel(string.Empty, DelegateCommandFactory.Create(OnCloseAllDocuments), null) { Key = "BOP_CloseDoucment", IsEnabled = true };
            return new List<ICommandModel> { vertical, horizontal, tab, separator1, saveLayout, applyLayout, manageLayout, resetLayout, separator2, autoHideAll, closeDocuments };
        }

        protected virtual List<ICommandModel> CreateHelpCommands()
        {
            // The About dialog is modal and centred on the main window. It closes on Escape or
            // when its view model raises Canceled.
            CommandViewModel about = new CommandViewModel(string.Empty, DelegateCommandFactory.Create(() =>
            {
                AboutView aboutView = new AboutView();
                PopupWindowView window = new PopupWindowView();
                window.Title = IoC.Get<ILanguageManager>().GetString("BOP_ABOUT");
                window.CustomContent = aboutView;
                window.SizeToContent = SizeToContent.WidthAndHeight;
                window.Owner = System.Windows.Application.Current.MainWindow;
                window.ResizeMode = ResizeMode.NoResize;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.ShowIcon = false;
                window.KeyDown += (s, e) =>
                {
                    if (e.Key == Key.Escape)
                    {
                        window.Close();
                    }
                };
                (aboutView.DataContext as AboutViewModel).Canceled += (s, e) =>
                {
                    window.Close();
                };
                window.ShowDialog();
            }), null)
            {
                Key = "BOP_ABOUT",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_About.ico"))
            };
            return new List<ICommandModel> { about };
        }

        private void OnFeedBack()
        {
        }

        /// <summary>
        /// The two theme commands only assign ThemeName, and listeners of ThemeChanged apply the
        /// new theme.
        /// </summary>
        protected virtual List<ICommandModel> CreateThemeCommands()
        {
            CommandViewModel white = new CommandViewModel("White", DelegateCommandFactory.Create<object>(OnChangeWhiteTheme), null) { Key = "BOP_MENU_WHITE", IsEnabled = true };
            CommandViewModel black = new CommandViewModel("Black", DelegateCommandFactory.Create<object>(OnChangeBlackTheme), null) { Key = "BOP_MENU_BLACK", IsEnabled = true };
            return new List<ICommandModel> { white, black };
        }

        /// <summary>
        /// Clears MenuBar.Commands completely, removing any extension entries as well, then adds
        /// the default View, Tool and Help entries and returns them.
        /// </summary>
        public IList<ICommandModel> RestoreDefaultMenuBar()
        {
            MenuBar.Commands.Clear();
            IList<ICommandModel> commands = CreateDefaultMenuBarCommands();
            foreach (ICommandModel command in commands)
            {
                MenuBar.Commands.Add(command);
            }
            return commands;
        }

        /// <summary>
        /// Appends every command of every extension menu bar, in the bar manager's order, after the
        /// current menu entries. A second call without RestoreDefaultMenuBar in between appends the
        /// same commands again.
        /// </summary>
        public IList<ICommandModel> RestoreMenuBarEx()
        {
            List<ICommandModel> commands = new List<ICommandModel>();
            foreach (IMenuBarModel menuBarEx in barManager.MenuBarExs)
            {
                foreach (ICommandModel command in menuBarEx.Commands)
                {
                    MenuBar.Commands.Add(command);
                    commands.Add(command);
                }
            }
            return commands;
        }

        /// <summary>
        /// The default toolbar set consists of the communication toolbar alone.
        /// </summary>
        public IList<IBarModel> RestoreDefaultToolBar()
        {
            IBarModel communicationToolBar = CreateCommunicationToolBarCommands();
            return new List<IBarModel> { communicationToolBar };
        }

        /// <summary>
        /// The default menu has three top-level entries, View, Tool and Help, each carrying the
        /// list its Create* method returns.
        /// </summary>
        protected virtual IList<ICommandModel> CreateDefaultMenuBarCommands()
        {
            List<ICommandModel> viewCommands = CreateViewCommands();
            List<ICommandModel> toolCommands = CreateToolCommands();
            List<ICommandModel> helpCommands = CreateHelpCommands();
            CommandViewModel view = new CommandViewModel("View", viewCommands) { Key = "BOP_View" };
            CommandViewModel tool = new CommandViewModel("Tool", toolCommands) { Key = "BOP_Tool" };
            CommandViewModel help = new CommandViewModel("Help", helpCommands) { Key = "BOP_Help" };
            return new List<ICommandModel> { view, tool, help };
        }

        /// <summary>
        /// Uses the registry's shared command instances marked as toolbar items, plus a Software
        /// Manual button that starts disabled.
        /// </summary>
        protected virtual IBarModel CreateStandardToolBarCommands()
        {
            CommandViewModel newProject = IoC.Get<ICommandManager>().GetCommand(typeof(NewProjectCommand));
            newProject.IsToolbarItem = true;
            CommandViewModel openProject = IoC.Get<ICommandManager>().GetCommand(typeof(OpenProjectCommand));
            openProject.IsToolbarItem = true;
            CommandViewModel saveProject = IoC.Get<ICommandManager>().GetCommand(typeof(SaveProjectCommand));
            saveProject.IsToolbarItem = true;
            CommandViewModel softwareManual = new CommandViewModel("BribeLor Software Manual", DelegateCommandFactory.Create(() =>
            {
                Manual.OpenManulByTopic(ResourcePath.Manual, ResourcePath.SoftwareManual, IoC.Get<ILanguageManager>().GetString("EPT_BribeLor_CH1_TOPIC_URL"), IoC.Get<ILanguageManager>().CurrentCulture);
            }), null)
            {
                Key = "BOP_SoftwareManual",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_SoftwareManual.ico")),
                IsEnabled = false
            };
            softwareManual.IsToolbarItem = true;
            BarModel toolBar = new BarModel(new List<ICommandModel> { newProject, openProject, saveProject, softwareManual });
            toolBar.Key = "BOP_STANDARDTOOLBAR";
            return toolBar;
        }

        /// <summary>
        /// Reuses the registry's edit commands and marks them as toolbar items, so menu and toolbar
        /// share the same command objects.
        /// </summary>
        protected virtual IBarModel CreateEditorToolBarCommands()
        {
            CommandViewModel undo = IoC.Get<ICommandManager>().GetCommand(typeof(UndoCommand));
            CommandViewModel redo = IoC.Get<ICommandManager>().GetCommand(typeof(RedoCommand));
            CommandViewModel cut = IoC.Get<ICommandManager>().GetCommand(typeof(CutCommand));
            CommandViewModel copy = IoC.Get<ICommandManager>().GetCommand(typeof(CopyCommand));
            CommandViewModel paste = IoC.Get<ICommandManager>().GetCommand(typeof(PasteCommand));
            CommandViewModel delete = IoC.Get<ICommandManager>().GetCommand(typeof(DeleteCommand));
            undo.IsToolbarItem = true;
            redo.IsToolbarItem = true;
            cut.IsToolbarItem = true;
            copy.IsToolbarItem = true;
            paste.IsToolbarItem = true;
            delete.IsToolbarItem = true;
            BarModel toolBar = new BarModel(new List<ICommandModel> { undo, redo, cut, copy, paste, delete });
            toolBar.Key = "BOP_EDITTOOLBAR";
            return toolBar;
        }

        /// <summary>
        /// Builds its own Run and Stop command objects, separate from the ones in
        /// CreateOperationCommands, with the same handlers and enable checks.
        /// </summary>
        protected virtual IBarModel CreateDevelopmentToolBarCommands()
        {
            ICommand runCommand = DelegateCommandFactory.Create<object>(OnRun, CanRunExecute);
            ICommand stopCommand = DelegateCommandFactory.Create<object>(OnStop, CanStopExecute);
            CommandViewModel run = new CommandViewModel("run", runCommand, null)
            {
                Key = "BOP_Run",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Run.ico"))
            };
            CommandViewModel stop = new CommandViewModel("stop", stopCommand, null)
            {
                Key = "BOP_Stop",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Stop.ico"))
            };
            run.IsToolbarItem = true;
            stop.IsToolbarItem = true;
            BarModel toolBar = new BarModel(new List<ICommandModel> { run, stop });
            toolBar.Key = "BOP_DEVELOPMENTTOOLBAR";
            return toolBar;
        }

        /// <summary>
        /// A single always-enabled button that opens the first device's communication settings
        /// through OnCommunSetting.
        /// </summary>
        protected virtual IBarModel CreateCommunicationToolBarCommands()
        {
            CommandViewModel communicationSetting = new CommandViewModel("Communication Setting", DelegateCommandFactory.Create<object>(OnCommunSetting, CanCommunSetting), null)
            {
                Key = "COM_CommunicationSetting",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Offline.ico")),
                IsEnabled = true
            };
            communicationSetting.IsToolbarItem = true;
            BarModel toolBar = new BarModel(new List<ICommandModel> { communicationSetting });
            toolBar.Key = "COM_COMMUNICATIONTOOLBAR";
            return toolBar;
        }

        /// <summary>
        /// Rebuilds the default menu when the bar manager reports that the menu was restored.
        /// </summary>
        private void BarMagager_MenuBarRestored(object sender, EventArgs e)
        {
            RestoreDefaultMenuBar();
        }

        private void BarMagager_ToolBarRestore(object sender, EventArgs e)
        {
            RestoreDefaultToolBar();
        }

        public void MigrateProject()
        {
            // An old (ISP) project is converted into the programming device of the project, a new
            // project being made first when none is open.
            OpenFileDialog dialog = new OpenFileDialog { Filter = "ISP (*.isp)|*.isp" };
            // The dialog must return OK. If no project exists, CreateNewProject runs and a
            // cancelled new-project dialog ends the migration, and thanks to the short-circuit no
            // dialog appears when a project is already open.
            if (dialog.ShowDialog() != DialogResult.OK || (!IoC.Get<ISolutionManager>().IsExistProject && !CreateNewProject()))
            {
                return;
            }
            // The first programming device of the current project receives the conversion, and
            // without one nothing is converted.
            IProgrammingDevice device = ProjectDevices.OfType<IProgrammingDevice>().FirstOrDefault();
            if (device != null)
            {
                MigrateProject(dialog.FileName, device.Name, device.ProgrammingProjectFunction);
            }
        }

        /// <summary>
        /// Converts the old project file through the program's project converter (as the upload of
        /// a controller's source code does): read in the code page its header gives, then its data
        /// types, POUs and folders go into the device's programming project. False when nothing
        /// could be read from the file.
        /// </summary>
        public bool MigrateProject(string ispFilePath, string deviceName, PelreLin.DranoVel.Programming.Project.UI.Function.ProgrammingProjectFunction target)
        {
            int codePage;
            // A nonzero code page read from the file's header becomes the matching Encoding. When
            // none is found or it is 0, null is passed on to UnZipISPProject.
            Encoding encoding = PelreLin.DranoVel.IspProgramming.Converter.ISP.IspFileUtility.TryGetAnsiCodePage(ispFilePath, out codePage) && codePage != 0 ? Encoding.GetEncoding(codePage) : null;
            // The IProjectConverter registered in the container is used as the ISP converter, and
            // its DeviceName is set before the file is unzipped.
            var converter = IoC.Get<PelreLin.DranoVel.Programming.Converter.IProjectConverter>() as PelreLin.DranoVel.Programming.Converter.ISP.ISPProjectConverter;
            converter.DeviceName = deviceName;
            converter.UnZipISPProject(ispFilePath, encoding);
            // Text that is only whitespace counts as nothing read, just like an empty string.
            if (string.IsNullOrWhiteSpace(converter.UnicodeString))
            {
                return false;
            }
            // The converted content goes into the target's programming project, root node manager,
            // keyword manager and project file reader, and the remaining arguments are passed as
            // null.
            converter.StartConverting(converter.UnicodeString, target.ProgrammingProject, target.ProgrammingRootNodeManager, null, null, null, target.KeyWordManager, target.ProgrammingProjectFileReader, null, null);
            return true;
        }

        private void OnShowCardUtilityBackupWizard()
        {
        }

        /// <summary>
        /// One submenu whose entries launch other applications through AppHandler.
        /// </summary>
        private IList<ICommandModel> CreateAuxiliaryToolCommands()
        {
            CommandViewModel studio = new CommandViewModel("DranoVel", CreateDranoVelSWLinkCommands());
            return new CommandViewModel[] { studio };
        }

        /// <summary>
        /// The two items open the offline and online comparison documents.
        /// </summary>
        private IList<ICommandModel> CreateComparisonCommands()
        {
            CommandViewModel offlineComparison = new CommandViewModel("Offline Comparison", DelegateCommandFactory.Create<object>(s =>
            {
                OnShowOfflineComparison(this);
            }), null) { Key = "BOP_MENU_OFFLINE_COMPARISON" };
            CommandViewModel onlineComparison = new CommandViewModel("Online Comparison", DelegateCommandFactory.Create<object>(s =>
            {
                OnShowOnlineComparison(this);
            }), null) { Key = "COM_MENU_ONLINE_COMPARISON" };
            return new CommandViewModel[] { offlineComparison, onlineComparison };
        }

        /// <summary>
        /// The Software Manual item starts disabled. The instruction manual and the official site
        /// open for the current language culture.
        /// </summary>
        private IList<ICommandModel> CreateManualsCommands()
        {
            CommandViewModel softwareManual = new CommandViewModel("Software Manual", DelegateCommandFactory.Create(() =>
            {
                Manual.OpenManulByTopic(ResourcePath.Manual, ResourcePath.SoftwareManual, IoC.Get<ILanguageManager>().GetString("EPT_BribeLor_CH1_TOPIC_URL"), IoC.Get<ILanguageManager>().CurrentCulture);
            }), null)
            {
                Key = "BOP_SoftwareManual",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_SoftwareManual.ico")),
                IsEnabled = false
            };
            CommandViewModel instructionManual = new CommandViewModel("Instruction Manual", DelegateCommandFactory.Create(() =>
            {
                Manual.OpenManul(ResourcePath.Manual, ResourcePath.InstructionManual, "", UIFrameworkManager.LanguageManager.CurrentCulture);
            }), null)
            {
                Key = "BOP_InstructionMamual",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_InstructionMamual.ico"))
            };
            CommandViewModel officialSite = new CommandViewModel("Official Site", DelegateCommandFactory.Create(() =>
            {
                Website.OpenOfficialService(IoC.Get<ILanguageManager>().CurrentCulture);
            }), null)
            {
                Key = "BOP_OfficialSite",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_OfficialSite.ico"))
            };
            return new CommandViewModel[] { softwareManual, instructionManual, officialSite };
        }

        /// <summary>
        /// Each entry captures its own CultureInfo, because a foreach variable is fresh on every
        /// iteration. Choosing an entry stores that culture in the environment option and saves the
        /// option file at once, and CanLanguageExecute decides whether any entry is enabled.
        /// </summary>
        private IList<ICommandModel> CreateLanguageToolCommands()
        {
            List<ICommandModel> commands = new List<ICommandModel>();
            ILanguageManager languageManager = IoC.Get<ILanguageManager>();
            int index = 0;
            foreach (CultureInfo language in languageManager.SupportedCultures)
            {
                CommandViewModel command = new CommandViewModel(new LanguageOwner(languageManager, language, index), DelegateCommandFactory.Create(() =>
                {
                    OnChangeLanguage(language);
                    OptionManager.Save(App.DesignerOptionFileName);
                }, CanLanguageExecute), null);
                commands.Add(command);
            }
            return commands;
        }

        /// <summary>
        /// The PriteRix entry starts disabled, while the DIAScreen entry launches its application
        /// through AppHandler.
        /// </summary>
        private IList<ICommandModel> CreateDranoVelSWLinkCommands()
        {
            CommandViewModel selector = new CommandViewModel("PriteRix", DelegateCommandFactory.Create(() =>
            {
                AppHandler.Instance().RunApplication(AppInfo.APPTag.PriteRix);
            }), null) { IsEnabled = false };
            CommandViewModel screen = new CommandViewModel("DIAScreen", DelegateCommandFactory.Create(() =>
            {
                AppHandler.Instance().RunApplication(AppInfo.APPTag.DIAScreen);
            }), null);
            return new CommandViewModel[] { selector, screen };
        }

        /// <summary>
        /// A modal purchasing-list window, 600 pixels wide with its height sized to the content. OK
        /// and Canceled both simply close it.
        /// </summary>
        private void OnShowPurchasingListPanel(object sender)
        {
            PurchasingListView purchasingListView = new PurchasingListView();
            PopupWindowView window = new PopupWindowView();
            window.Title = IoC.Get<ILanguageManager>().GetString("BOP_BASICDESIGNER_FAV_PURCHASING_LIST");
            window.Content = purchasingListView;
            window.SizeToContent = SizeToContent.Height;
            window.Width = 600d;
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowIcon = false;
            PurchasingListViewModel viewModel = purchasingListView.DataContext as PurchasingListViewModel;
            viewModel.OK += (s, e) =>
            {
                window.Close();
            };
            viewModel.Canceled += (s, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Opens an offline comparison as a new, activated document panel, with its tooltip set to
        /// its display name.
        /// </summary>
        private void OnShowOfflineComparison(object sender)
        {
            OfflineCompareProjectView view = new OfflineCompareProjectView();
            OfflineCompareProjectViewModel viewModel = view.DataContext as OfflineCompareProjectViewModel;
            viewModel.ToolTip = viewModel.DisplayName;
            layoutManager.AddDocumentPanel(view, true);
        }

        private void OnShowOnlineComparison(object sender)
        {
            OnlineCompareProjectView view = new OnlineCompareProjectView();
            OnlineCompareProjectViewModel viewModel = view.DataContext as OnlineCompareProjectViewModel;
            viewModel.ToolTip = viewModel.DisplayName;
            layoutManager.AddDocumentPanel(view, true);
        }

        /// <summary>
        /// The options window is fixed at 800×480 and centred on the main window.
        /// </summary>
        private void OnShowOptionPanel(object sender)
        {
            if (optionView == null)
            {
                optionView = new OptionView(OptionManager.Options);
            }
            PopupWindowView window = new PopupWindowView();
            window.Title = IoC.Get<ILanguageManager>().GetString("BOP_MENU_OPTION");
            window.CustomContent = optionView;
            window.SizeToContent = SizeToContent.Manual;
            window.ResizeMode = ResizeMode.NoResize;
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowIcon = false;
            window.Height = 480d;
            window.Width = 800d;
            window.MinHeight = 400d;
            window.MinWidth = 600d;
            // OK saves the options to App.DesignerOptionFileName before closing, while Cancel
            // closes without saving.
            optionView.OkClicked += (s, e) =>
            {
                OptionManager.Save(App.DesignerOptionFileName);
                window.Close();
            };
            optionView.Canceled += (s, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        /// <summary>
        /// The wizard runs only after CanOpenDeviceRepositoryWizard has closed any open project.
        /// After a successful wizard run, the network view's toolbox and tab items are refreshed
        /// and the toolbox manager is told about the current document so the new device files show
        /// up.
        /// </summary>
        private void OnShowDeviceRepositoryWizard()
        {
            PelreLin.DranoVel.DranoVel.Common.DeviceRepository.DeviceRepository repository = new PelreLin.DranoVel.DranoVel.Common.DeviceRepository.DeviceRepository();
            if (CanOpenDeviceRepositoryWizard())
            {
                if (repository.CreatDeviceFileManagerWizard())
                {
                    NetworkConfigurationViewModel networkViewModel = (SolutionViewModel as SolutionExplorerViewModel)?.networkTreeNodeManager?.NWCONFIGView.DataContext as NetworkConfigurationViewModel;
                    if (networkViewModel != null)
                    {
                        networkViewModel.RefreshToolboxItems();
                        networkViewModel.RefreshTabItems();
                        IoC.Get<IToolBoxManager>().CurrentDocumentChanged(UIFrameworkManager.LayoutManager.CurrentDocument);
                    }
                }
                // The repository is disposed only on the path where the wizard was allowed to run.
                repository.Dispose();
            }
        }

        /// <summary>
        /// With no project open, the wizard may start at once. Otherwise Yes saves the project and
        /// closes everything, No closes without saving, and Cancel or any other answer returns
        /// false.
        /// </summary>
        private bool CanOpenDeviceRepositoryWizard()
        {
            if (IoC.Get<ISolutionManager>().IsExistProject)
            {
                MessageBoxResult result = MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_STARTUP"), UIFrameworkManager.LanguageManager.GetString("DEVREPOS_MSG_TITLE_STARTUP"), null, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    BribeLorProject.SollaNia.Save();
                    IoC.Get<ISolutionManager>().CloseAllProject();
                }
                else if (result == MessageBoxResult.No)
                {
                    IoC.Get<ISolutionManager>().CloseAllProject();
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private void OnShowLanguagePanel(object sender)
        {
        }

        /// <summary>
        /// Only stores the culture in the environment option, which other code reads to perform the
        /// switch.
        /// </summary>
        protected void OnChangeLanguage(CultureInfo sender)
        {
            EnvironmentGeneralSettingOption.Instance().CurrentLanguage = sender;
        }

        /// <summary>
        /// Opens the communication settings of the first device in the current project. Nothing
        /// happens when there is no project, no device or no "PLCCommunication" function node.
        /// </summary>
        private void OnCommunSetting(object sender)
        {
            IProject project = IoC.Get<ISolutionManager>().Solution?.CurrentProject;
            if (project != null)
            {
                IDevice device = project.Devices.FirstOrDefault();
                if (device != null)
                {
                    IToolNode toolNode;
                    device.FunctionNode.TryGetValue("PLCCommunication", out toolNode);
                    if (toolNode != null)
                    {
                        ((PelreLin.DranoVel.Product.Function.Communication.DeviceCommunicationBase)(toolNode as PlcCommunication)).OnShowCommunicationSettingView();
                    }
                }
            }
        }

        private bool CanCommunSetting(object sender)
        {
            return true;
        }

        private void OnSaveWindowLayout()
        {
            WindowWorkspaceManager.SaveWindowWorkspace();
        }

        private void OnManageWindowLayout()
        {
            WindowWorkspaceManager.ManageWindowWorkspace();
        }

        /// <summary>
        /// Loads the default layout file through LoadLayout(path), so open documents are preserved
        /// by the same record-and-restore steps used for any layout.
        /// </summary>
        private void OnResetWindowLayout()
        {
            string path = App.GetDefaultWorkSpaceLayoutFilePath();
            LoadLayout(path);
        }

        /// <summary>
        /// Moves every item in CenterHost's document groups into newly built groups kept in
        /// docgroup, taking them out of the dock tree while a workspace is captured or applied.
        /// </summary>
        private void RecordDocumentPanel()
        {
            IEnumerable<DocumentGroup> documentGroups = (this.DockLayoutManager.GetItem("CenterHost") as LayoutGroup).Items.OfType<DocumentGroup>();
            // Runs only when at least one DocumentPanel exists, otherwise docgroup keeps whatever
            // it held before.
            if (this.DockLayoutManager.GetItems().OfType<DocumentPanel>().Count() != 0)
            {
                docgroup.Clear();
                foreach (DocumentGroup documentGroup in documentGroups)
                {
                    DocumentGroup copy = new DocumentGroup
                    {
                        BindableName = "DocumentHost",
                        DestroyOnClosingChildren = true,
                        MDIStyle = MDIStyle.Tabbed,
                        ClosePageButtonShowMode = ClosePageButtonShowMode.InAllTabPageHeaders,
                        TabContentCacheMode = DevExpress.Xpf.Core.TabContentCacheMode.None
                    };
                    // The ToList snapshot is needed because removing each item from its parent
                    // changes documentGroup.Items while it is being walked.
                    foreach (BaseLayoutItem item in documentGroup.Items.ToList())
                    {
                        item.Parent.Remove(item);
                        copy.Add(item);
                    }
                    docgroup.Add(copy);
                }
            }
        }

        /// <summary>
        /// Clears all of CenterHost, replacing whatever the workspace put there, and adds the
        /// recorded groups back. Nothing changes when docgroup is empty.
        /// </summary>
        private void ReShowDocumentPanel()
        {
            LayoutGroup centerHost = this.DockLayoutManager.GetItem("CenterHost") as LayoutGroup;
            if (docgroup.Count != 0)
            {
                centerHost.Clear();
                centerHost.AddRange(docgroup.ToArray());
            }
        }

        /// <summary>
        /// Returns true only for an XML file whose root element is XtraSerializer with an
        /// application attribute of shellBarManager, both compared case-insensitively.
        /// </summary>
        public bool IsWindowWorkspaceFile(string filename)
        {
            bool result = false;
            XmlDocument document = new XmlDocument();
            // With no resolver, Load fetches no external DTDs or entities referenced by the file.
            document.XmlResolver = null;
            document.Load(filename);
            if (string.Compare(document.DocumentElement.Name, "XtraSerializer", true) == 0
                && string.Compare(document.DocumentElement.Attributes["application"].Value, "shellBarManager", true) == 0)
            {
                result = true;
            }
            return result;
        }

        private void OnAutoHideAllLayout()
        {
            layoutManager.AutoHideAllLayoutPanel();
        }

        private void OnCloseAllDocuments()
        {
            layoutManager.CloseAllDocumentPanels();
        }

        public ILayoutManager LayoutManager
        {
            get { return layoutManager; }
        }

        public IEnumerable<ILayout> Layouts
        {
            get { return layoutManager.Layouts; }
        }

        public ILayoutPanel ActiveLayoutPanel
        {
            get { return layoutManager.ActiveLayoutPanel; }
            // Assigns the layout manager's active panel only when it differs from the current one.
            set
            {
                if (layoutManager.ActiveLayoutPanel != value)
                {
                    layoutManager.ActiveLayoutPanel = value;
                }
            }
        }

        protected virtual void InitLayoutPanelViewModel(ILayoutPanel viewModel)
        {
        }

        /// <summary>
        /// DevExpress ViewModelSource creates a runtime-generated POCO view model of type T, which
        /// then goes through the InitLayoutPanelViewModel hook before being returned.
        /// </summary>
        protected T CreatePanelWorkspaceViewModel<T>() where T : ILayoutPanel
        {
            T viewModel = DevExpress.Mvvm.POCO.ViewModelSource<T>.Create();
            InitLayoutPanelViewModel(viewModel);
            return viewModel;
        }

        /// <summary>
        /// Activates the panel only when the layout manager knows it and it is neither closed nor
        /// auto-hidden.
        /// </summary>
        protected void ShowLayout(ILayoutPanel layout, bool activateOnOpen)
        {
            if (Layouts.Contains(layout) && !layout.IsClosed && !layout.AutoHidden)
            {
                layout.IsActive = true;
            }
        }

        /// <summary>
        /// Reopens a closed panel the layout manager already knows, and does nothing for unknown or
        /// already open panels.
        /// </summary>
        protected void OpenLayout(ILayoutPanel layout)
        {
            if (Layouts.Contains(layout) && layout.IsClosed)
            {
                layout.IsClosed = false;
            }
        }

        /// <summary>
        /// A known panel is toggled: an open one is closed and deactivated, a closed one is
        /// reopened and activated. A panel not yet in Layouts is marked open and is activated only
        /// when activateOnOpen is true.
        /// </summary>
        protected void OpenOrCloseLayout(ILayoutPanel layout, bool activateOnOpen)
        {
            if (Layouts.Contains(layout))
            {
                layout.IsClosed = !layout.IsClosed;
                layout.IsActive = !layout.IsClosed;
                return;
            }
            layout.IsClosed = false;
            if (activateOnOpen)
            {
                SetActiveLayout(layout);
            }
        }

        protected void OpenOrCloseLayoutPanel(ILayoutPanel layoutPanel)
        {
            OpenOrCloseLayout(layoutPanel, false);
        }

        private void SetActiveLayout(ILayout layout)
        {
            layout.IsActive = true;
        }

        /// <summary>
        /// Virtual so a derived shell can supply a different document type, and by default returns
        /// a POCO DocumentPanelViewModel.
        /// </summary>
        protected virtual ILayoutPanel CreateDocumentViewModel()
        {
            return CreatePanelWorkspaceViewModel<DocumentPanelViewModel>();
        }

        private void OnChangeWhiteTheme(object param)
        {
            ThemeName = "Office2016White";
        }

        private void OnChangeBlackTheme(object param)
        {
            ThemeName = "MetropolisDark";
        }

        private void OnOpenDocument(object param)
        {
            ILayoutPanel document = CreateDocumentViewModel();
            OpenOrCloseLayout(document, true);
        }

        /// <summary>
        /// Needs a workspace manager. The dialog result is not checked, so an empty FileName after
        /// Cancel is what stops the save.
        /// </summary>
        private void OnSaveDocument(object param)
        {
            if (this.WorkspaceManager != null)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Layout|*.xml";
                dialog.Title = "Layout";
                dialog.ShowDialog();
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    SaveLayout(dialog.FileName);
                }
            }
        }

        private void OnLoadDocument(object param)
        {
            if (this.WorkspaceManager != null)
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = "Layout|*.xml";
                dialog.Title = "Layout";
                dialog.ShowDialog();
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    LoadLayout(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// The workspace name is the file name without its extension, so "Layout.xml" is captured
        /// and saved as "Layout". Documents are lifted out before the capture and put back
        /// afterwards.
        /// </summary>
        public void SaveLayout(string filename)
        {
            string workspaceName = Path.GetFileNameWithoutExtension(filename);
            string path = filename;
            RecordDocumentPanel();
            this.DockLayoutManager.OwnsFloatWindows = false;
            this.WorkspaceManager.CaptureWorkspace(workspaceName);
            this.WorkspaceManager.SaveWorkspace(workspaceName, path);
            ReShowDocumentPanel();
        }

        /// <summary>
        /// The workspace is applied only when LoadWorkspace reports success, and the recorded
        /// documents are put back in either case.
        /// </summary>
        public void LoadLayout(string filename)
        {
            string workspaceName = Path.GetFileNameWithoutExtension(filename);
            string path = filename;
            RecordDocumentPanel();
            if (this.WorkspaceManager.LoadWorkspace(workspaceName, path))
            {
                this.WorkspaceManager.ApplyWorkspace(workspaceName);
            }
            ReShowDocumentPanel();
        }

        /// <summary>
        /// Starts from the default layout path and switches to App.WorkspaceFileName when the
        /// project-load option is on and that file exists.
        /// </summary>
        private void LoadLayout()
        {
            string path = App.GetDefaultWorkSpaceLayoutFilePath();
            if (ProjectGeneralSettingOption.Instance().IsProjectLoadSetting && File.Exists(App.WorkspaceFileName))
            {
                path = App.WorkspaceFileName;
            }
            LoadLayout(path);
        }

        /// <summary>
        /// Acts only when the active dock item is a document panel. That panel is reactivated after
        /// the split, since moving it between groups can change the activation.
        /// </summary>
        protected void OnCreateVerticalWindowLayout()
        {
            BaseLayoutItem activeItem = this.DockLayoutManager.ActiveDockItem;
            if (activeItem != null && activeItem is DocumentPanel)
            {
                CreateNewDocumentGroup(System.Windows.Controls.Orientation.Vertical);
                activeItem.IsActive = true;
            }
        }

        protected void OnCreateHorizontalWindowLayout()
        {
            BaseLayoutItem activeItem = this.DockLayoutManager.ActiveDockItem;
            if (activeItem != null && activeItem is DocumentPanel)
            {
                CreateNewDocumentGroup(System.Windows.Controls.Orientation.Horizontal);
                activeItem.IsActive = true;
            }
        }

        /// <summary>
        /// Merges every document panel into one tab group. When CenterHost has no document group, a
        /// new one is made. Otherwise the last existing group is kept as the target and all groups
        /// are first taken out of CenterHost.
        /// </summary>
        protected void OnCreateTabWindowLayout()
        {
            BaseLayoutItem activeItem = this.DockLayoutManager.ActiveDockItem;
            if (activeItem != null && activeItem is DocumentPanel)
            {
                IEnumerable<DocumentPanel> documentPanels = this.DockLayoutManager.GetItems().OfType<DocumentPanel>();
                LayoutGroup centerHost = this.DockLayoutManager.GetItem("CenterHost") as LayoutGroup;
                LayoutGroup targetGroup = null;
                if (centerHost.Items.OfType<DocumentGroup>().Count() == 0)
                {
                    targetGroup = new DocumentGroup
                    {
                        BindableName = "DocumentHost",
                        DestroyOnClosingChildren = true,
                        MDIStyle = MDIStyle.Tabbed,
                        ClosePageButtonShowMode = ClosePageButtonShowMode.InAllTabPageHeaders,
                        TabContentCacheMode = DevExpress.Xpf.Core.TabContentCacheMode.None
                    };
                }
                else
                {
                    targetGroup = centerHost.Items.OfType<DocumentGroup>().Last();
                    foreach (DocumentGroup documentGroup in centerHost.Items.OfType<DocumentGroup>().ToList())
                    {
                        documentGroup.DestroyOnClosingChildren = true;
                        centerHost.Items.Remove(documentGroup);
                    }
                }
                // The target group has DestroyOnClosingChildren switched off before the panels
                // move in, so DevExpress does not remove it as a group without children. The other
                // removed groups are marked to be destroyed.
                targetGroup.DestroyOnClosingChildren = false;
                centerHost.Items.Add(targetGroup);
                foreach (DocumentPanel documentPanel in documentPanels)
                {
                    documentPanel.Parent.Remove(documentPanel);
                    targetGroup.Add(documentPanel);
                }
                activeItem.IsActive = true;
            }
        }

        protected bool CanExecuteCreateVerticalWindowLayout()
        {
            return CanExecuteCreateWindowLayout(System.Windows.Controls.Orientation.Vertical);
        }

        protected bool CanExecuteCreateHorizontalWindowLayout()
        {
            return CanExecuteCreateWindowLayout(System.Windows.Controls.Orientation.Horizontal);
        }

        /// <summary>
        /// Enabled when there are at least two document panels spread over more than one non-empty
        /// document group, that is, when there is a split left to merge.
        /// </summary>
        protected bool CanExecuteCreateTabWindowLayout()
        {
            bool result = false;
            if (layoutManager.Layouts.OfType<IDocumentPanel>().Count() > 1)
            {
                LayoutGroup centerHost = this.DockLayoutManager.GetItem("CenterHost") as LayoutGroup;
                if (!IsOneDocumentGroupOrNull(centerHost))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// True when CenterHost has at most one document group or at most one non-empty group. For
        /// example, groups holding 3 and 0 panels give true, while groups holding 2 and 1 give
        /// false.
        /// </summary>
        private bool IsOneDocumentGroupOrNull(LayoutGroup layoutGroup)
        {
            bool result = false;
            IEnumerable<DocumentGroup> documentGroups = layoutGroup.Items.OfType<DocumentGroup>();
            if (documentGroups.Count() <= 1)
            {
                result = true;
            }
            else
            {
                int nonEmptyCount = 0;
                foreach (DocumentGroup documentGroup in documentGroups)
                {
                    if (documentGroup.Items.Count > 0)
                    {
                        nonEmptyCount++;
                    }
                }
                if (nonEmptyCount <= 1)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// When CenterHost has at most one document group, the given panel is moved into a new
        /// group appended to CenterHost. With two or more items, every item is marked
        /// DestroyOnClosingChildren, and CenterHost finally takes the requested orientation.
        /// </summary>
        private void AddNewDocumentGroup(BaseLayoutItem layoutPanel, System.Windows.Controls.Orientation orientation)
        {
            LayoutGroup centerHost = this.DockLayoutManager.GetItem("CenterHost") as LayoutGroup;
            if (centerHost.Items.OfType<DocumentGroup>().Count() <= 1)
            {
                layoutPanel.Parent.Items.Remove(layoutPanel);
                DocumentGroup newGroup = new DocumentGroup
                {
                    BindableName = "DocumentHost",
                    DestroyOnClosingChildren = true,
                    MDIStyle = MDIStyle.Tabbed,
                    ClosePageButtonShowMode = ClosePageButtonShowMode.InAllTabPageHeaders,
                    TabContentCacheMode = DevExpress.Xpf.Core.TabContentCacheMode.None
                };
                newGroup.Items.Add(layoutPanel);
                centerHost.Items.Add(newGroup);
            }
            BaseLayoutItemCollection items = centerHost.Items;
            if (items.Count() >= 2)
            {
                foreach (BaseLayoutItem item in items)
                {
                    (item as LayoutGroup).DestroyOnClosingChildren = true;
                }
            }
            centerHost.Orientation = orientation;
        }

        /// <summary>
        /// When the number of document groups differs from the DocumentGroupNumber option, all
        /// groups are rebuilt: every document goes into one new group and the active document into
        /// a second one. For example, with an option of 2 and one group in place, the active
        /// document ends up alone beside the rest. When the count already matches, only the
        /// orientation changes.
        /// </summary>
        private void CreateNewDocumentGroup(System.Windows.Controls.Orientation orientation)
        {
            LayoutGroup centerHost = this.DockLayoutManager.GetItem("CenterHost") as LayoutGroup;
            BaseLayoutItem activeItem = this.DockLayoutManager.ActiveDockItem;
            IEnumerable<DocumentGroup> documentGroups = centerHost.Items.OfType<DocumentGroup>();
            IEnumerable<DocumentPanel> documentPanels = this.DockLayoutManager.GetItems().OfType<DocumentPanel>();
            int groupNumber = EnvironmentGeneralSettingOption.Instance().DocumentGroupNumber;
            if (documentGroups.Count() != groupNumber)
            {
                foreach (DocumentGroup documentGroup in documentGroups.ToList())
                {
                    documentGroup.DestroyOnClosingChildren = true;
                    centerHost.Items.Remove(documentGroup);
                }
                DocumentGroup otherGroup = new DocumentGroup
                {
                    BindableName = "DocumentHost",
                    DestroyOnClosingChildren = true,
                    MDIStyle = MDIStyle.Tabbed,
                    ClosePageButtonShowMode = ClosePageButtonShowMode.InAllTabPageHeaders,
                    TabContentCacheMode = DevExpress.Xpf.Core.TabContentCacheMode.None
                };
                foreach (DocumentPanel documentPanel in documentPanels)
                {
                    documentPanel.Parent.Remove(documentPanel);
                    otherGroup.Add(documentPanel);
                }
                centerHost.Items.Add(otherGroup);
                DocumentGroup activeGroup = new DocumentGroup
                {
                    BindableName = "DocumentHost",
                    DestroyOnClosingChildren = true,
                    MDIStyle = MDIStyle.Tabbed,
                    ClosePageButtonShowMode = ClosePageButtonShowMode.InAllTabPageHeaders,
                    TabContentCacheMode = DevExpress.Xpf.Core.TabContentCacheMode.None
                };
                // The active item is taken out of its group after the loop above and put into its
                // own group, which is added after the group holding the other documents.
                activeItem.Parent.Remove(activeItem);
                activeGroup.Add(activeItem);
                centerHost.Items.Add(activeGroup);
            }
            centerHost.Orientation = orientation;
        }

        /// <summary>
        /// Requires at least two document panels. Splitting is offered when the documents are not
        /// yet split, or when they are split along the other orientation, so with a vertical split
        /// only the horizontal command is enabled.
        /// </summary>
        private bool CanExecuteCreateWindowLayout(System.Windows.Controls.Orientation orientation)
        {
            bool result = false;
            if (layoutManager.Layouts.OfType<IDocumentPanel>().Count() > 1)
            {
                LayoutGroup centerHost = this.DockLayoutManager.GetItem("CenterHost") as LayoutGroup;
                if (IsOneDocumentGroupOrNull(centerHost))
                {
                    result = true;
                }
                else if (centerHost.Orientation != orientation)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Created on first access with the error list and language managers from the container and
        /// kept afterwards. The matching view model property reads it through the view's
        /// DataContext.
        /// </summary>
        public ErrorListView ErrorListView
        {
            get
            {
                if (errorListView == null)
                {
                    errorListView = new ErrorListView(IoC.Get<IErrorListManager>(), IoC.Get<ILanguageManager>());
                }
                return errorListView;
            }
        }

        public ILayoutPanel ErrorListViewModel
        {
            get { return ErrorListView?.DataContext as ILayoutPanel; }
        }

        private void OnShowErrorListPanel(object param)
        {
            OpenOrCloseLayoutPanel(ErrorListViewModel);
        }

        /// <summary>
        /// Created on first access and kept afterwards, and OutputViewModel reads its DataContext.
        /// </summary>
        public FrameworkElement OutputView
        {
            get
            {
                if (outputView == null)
                {
                    outputView = new OutputView();
                }
                return outputView;
            }
        }

        public ILayoutPanel OutputViewModel
        {
            get { return OutputView?.DataContext as ILayoutPanel; }
        }

        private void OnShowOutputPanel(object param)
        {
            OpenOrCloseLayoutPanel(OutputViewModel);
        }

        public PropertiesView PropertiesView
        {
            get
            {
                if (propertiesView == null)
                {
                    propertiesView = new PropertiesView();
                }
                return propertiesView;
            }
        }

        /// <summary>
        /// Creates the properties view itself when needed, so the view model can be read before
        /// PropertiesView was ever accessed.
        /// </summary>
        public ILayoutPanel PropertiesViewModel
        {
            get
            {
                if (propertiesView == null)
                {
                    propertiesView = new PropertiesView();
                }
                return propertiesView.DataContext as ILayoutPanel;
            }
        }

        /// <summary>
        /// Reads Solution.CurrentProject without null checks, so callers need an open solution with
        /// a current project.
        /// </summary>
        public IEnumerable<IDevice> ProjectDevices
        {
            get { return IoC.Get<ISolutionManager>().Solution.CurrentProject.Devices; }
        }

        private void OnShowPropertiesPanel(object param)
        {
            OpenOrCloseLayoutPanel(PropertiesViewModel);
        }

        public SearchResultsView SearchResultsView
        {
            get
            {
                if (searchResultsView == null)
                {
                    searchResultsView = new SearchResultsView(IoC.Get<ILanguageManager>());
                }
                return searchResultsView;
            }
        }

        public ILayoutPanel SearchResultsViewModel
        {
            get { return SearchResultsView?.DataContext as ILayoutPanel; }
        }

        private void OnShowSearchResultsPanel(object param)
        {
            OpenOrCloseLayoutPanel(SearchResultsViewModel);
        }

        /// <summary>
        /// Created once. Pressing Enter in the view runs Find Next on tab 0 or Replace on tab 1,
        /// each only if its command can execute, and the key is marked handled on either tab.
        /// </summary>
        public FindReplaceView FindReplaceView
        {
            get
            {
                if (findReplaceView == null)
                {
                    findReplaceView = new FindReplaceView(IoC.Get<ILanguageManager>());
                    findReplaceView.KeyDown += (s, e) =>
                    {
                        if (e.Key == Key.Enter || e.Key == Key.Return)
                        {
                            FindReplaceViewModel viewModel = findReplaceView?.DataContext as FindReplaceViewModel;
                            if (viewModel.SelectedTabIndex == 0)
                            {
                                if (viewModel.FindNextCommand?.CanExecute(null) ?? false)
                                {
                                    viewModel.FindNextCommand?.Execute(null);
                                }
                            }
                            else if (viewModel.SelectedTabIndex == 1)
                            {
                                if (viewModel.ReplaceCommand?.CanExecute(null) ?? false)
                                {
                                    viewModel.ReplaceCommand?.Execute(null);
                                }
                            }
                            e.Handled = true;
                        }
                    };
                }
                return findReplaceView;
            }
        }

        public ILayoutPanel SearchReplaceViewModel
        {
            get { return FindReplaceView?.DataContext as ILayoutPanel; }
        }

        private void OnShowSearchReplacePanel(object param)
        {
            OpenOrCloseLayoutPanel(SearchReplaceViewModel);
        }

        /// <summary>
        /// Connects the view's Find All, Find Next, Replace All and Replace buttons to the four
        /// search methods of this class.
        /// </summary>
        private void SetActionToFindRepalce()
        {
            FindReplaceView.OnFindAllClick = FindAll;
            FindReplaceView.OnFindNextClick = FindNext;
            FindReplaceView.OnReplaceAllClick = ReplaceAll;
            FindReplaceView.OnReplaceClick = ReplaceNext;
        }

        /// <summary>
        /// Returns the documents to search, in order. Current-document and selected-text modes give
        /// the current document if it implements IFindReplace. Open-documents mode visits every
        /// open document once, starting from the current one, and project mode gives each device's
        /// FindReplace.
        /// </summary>
        private IEnumerable<IFindReplace> SwitchSearchDocumentMode(IFindReplaceInfo info)
        {
            List<IFindReplace> documents = new List<IFindReplace>();
            switch (info.SearchDocumentMode)
            {
                case SearchDocumentMode.CurrentDocument:
                case SearchDocumentMode.SelectedText:
                    {
                        IFindReplace currentDocument = layoutManager.CurrentDocument as IFindReplace;
                        if (currentDocument != null)
                        {
                            documents.Add(currentDocument);
                        }
                        break;
                    }
                case SearchDocumentMode.AllOpenDocuments:
                    {
                        IEnumerable<DocumentPanel> documentPanels = this.DockLayoutManager.GetItems().OfType<DocumentPanel>();
                        List<IDocumentPanel> openDocuments = new List<IDocumentPanel>();
                        foreach (DocumentPanel documentPanel in documentPanels)
                        {
                            IDocumentPanel document = documentPanel.DataContext as IDocumentPanel;
                            if (document != null)
                            {
                                openDocuments.Add(document);
                            }
                        }
                        // A current document not found among the open ones starts the rotation at
                        // index 0.
                        IDocumentPanel current = LayoutManager.CurrentDocument;
                        int currentIndex = openDocuments.IndexOf(current);
                        if (currentIndex < 0)
                        {
                            currentIndex = 0;
                        }
                        // The index wraps around the list. With 4 documents and the current one at
                        // index 2, Down visits 2, 3, 0, 1 and Up visits 2, 1, 0, 3.
                        for (int offset = 0; offset < openDocuments.Count; offset++)
                        {
                            int index = 0;
                            if (info.SearchDirection == SearchDirection.Down)
                            {
                                index = offset + currentIndex;
                                if (index >= openDocuments.Count)
                                {
                                    index -= openDocuments.Count;
                                }
                            }
                            else if (info.SearchDirection == SearchDirection.Up)
                            {
                                index = currentIndex - offset;
                                if (index < 0)
                                {
                                    index += openDocuments.Count;
                                }
                            }
                            IFindReplace findReplace = openDocuments[index] as IFindReplace;
                            if (findReplace != null)
                            {
                                documents.Add(findReplace);
                            }
                        }
                        break;
                    }
                case SearchDocumentMode.CurrentProject:
                    {
                        foreach (IDevice device in ProjectDevices)
                        {
                            IFindReplace findReplace = device.FindReplace;
                            if (findReplace != null)
                            {
                                documents.Add(findReplace);
                            }
                        }
                        break;
                    }
            }
            return documents;
        }

        /// <summary>
        /// Clears the search results, collects FindAll results from every document in search order,
        /// records the search text and mode on the results view and brings that panel forward.
        /// </summary>
        private void FindAll(IFindReplaceInfo info)
        {
            ((ISearchResult)SearchResultsView).Clear();
            foreach (IFindReplace findReplace in SwitchSearchDocumentMode(info))
            {
                IEnumerable<IFindResultInfo> results = findReplace.FindAll(info);
                ((ISearchResult)SearchResultsView).AddItems(results);
            }
            SearchResultsView.FindText = info.FindEditorValue;
            SearchResultsView.ActionMode = info.ActionMode;
            OpenSearchResultsLayout();
        }

        /// <summary>
        /// Returns the documents for this search and brings searchDownDir in line with them. New
        /// documents are added with false. If the map then holds more entries than there are
        /// documents, it is rebuilt from the current documents only, keeping their flags. For
        /// example, a map with A, B and C searched over A and C shrinks to A and C.
        /// </summary>
        private List<IFindReplace> GetSearchDocument(IFindReplaceInfo info)
        {
            List<IFindReplace> documents = new List<IFindReplace>(SwitchSearchDocumentMode(info));
            foreach (IFindReplace document in documents)
            {
                if (!searchDownDir.ContainsKey(document))
                {
                    searchDownDir.Add(document, false);
                }
            }
            if (documents.Count != searchDownDir.Count)
            {
                Dictionary<IFindReplace, bool> remaining = new Dictionary<IFindReplace, bool>();
                foreach (IFindReplace document in documents)
                {
                    if (searchDownDir.ContainsKey(document))
                    {
                        remaining.Add(document, searchDownDir[document]);
                    }
                }
                searchDownDir.Clear();
                foreach (KeyValuePair<IFindReplace, bool> pair in remaining)
                {
                    searchDownDir.Add(pair.Key, pair.Value);
                }
            }
            return documents;
        }

        /// <summary>
        /// Compares six settings: find text, direction, match case, whole word, regular expressions
        /// and wildcards. A difference in any of them counts as a new search.
        /// </summary>
        private bool CheckFindReplaceInfo(IFindReplaceInfo previous, IFindReplaceInfo newinfo)
        {
            bool changed = false;
            if (previous.FindEditorValue != newinfo.FindEditorValue)
            {
                changed = true;
            }
            if (previous.SearchDirection != newinfo.SearchDirection)
            {
                changed = true;
            }
            if (previous.IsCheckedMatchCase != newinfo.IsCheckedMatchCase)
            {
                changed = true;
            }
            if (previous.IsCheckedMatchWholeWord != newinfo.IsCheckedMatchWholeWord)
            {
                changed = true;
            }
            if (previous.IsCheckedUserRegularExpressions != newinfo.IsCheckedUserRegularExpressions)
            {
                changed = true;
            }
            if (previous.IsCheckedWildcards != newinfo.IsCheckedWildcards)
            {
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Searches document by document, skipping those already marked exhausted, activating each
        /// one that is not current, and stopping at the first match. For example, with A current
        /// and B and C open, A finding nothing is marked true, B is activated and finds a match, so
        /// the map holds A true, B false and C false, and the next call continues in B.
        /// </summary>
        private void FindNext(IFindReplaceInfo info)
        {
            if (previousInfo == null)
            {
                previousInfo = info;
            }
            // On the very first call previousInfo was just set to info, so nothing is reset. Later
            // calls clear the progress when any of the compared settings changed.
            if (CheckFindReplaceInfo(previousInfo, info))
            {
                searchDownDir.Clear();
            }
            IDocumentPanel currentDocument = layoutManager.CurrentDocument;
            bool finished = true;
            // Nothing happens when no document is current, and previousInfo stays as it was.
            if (currentDocument != null)
            {
                foreach (IFindReplace findReplace in GetSearchDocument(info))
                {
                    if (!searchDownDir[findReplace])
                    {
                        IDocumentPanel document = findReplace as IDocumentPanel;
                        if (document != currentDocument)
                        {
                            ((ILayout)document).Activate();
                        }
                        if (findReplace.FindNext(info))
                        {
                            break;
                        }
                        searchDownDir[findReplace] = true;
                    }
                }
                // The search counts as finished only when every document in the map is marked
                // exhausted. The map is then cleared so the next Find Next starts again, and the
                // finish message is shown.
                foreach (bool searched in searchDownDir.Values)
                {
                    if (!searched)
                    {
                        finished = false;
                        break;
                    }
                }
                previousInfo = info;
                if (finished)
                {
                    searchDownDir.Clear();
                    string message = UIFrameworkManager.LanguageManager.GetString("BOP_Msg_Find_Finish");
                    string title = UIFrameworkManager.LanguageManager.GetString("BOP_Search");
                    MessageBoxService.Show(message, title, null, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }

        /// <summary>
        /// Works like FindAll but calls ReplaceAll on each document, and also hands the replacement
        /// text to the results view.
        /// </summary>
        private void ReplaceAll(IFindReplaceInfo info)
        {
            ((ISearchResult)SearchResultsView).Clear();
            foreach (IFindReplace findReplace in SwitchSearchDocumentMode(info))
            {
                IEnumerable<IFindResultInfo> results = findReplace.ReplaceAll(info);
                ((ISearchResult)SearchResultsView).AddItems(results);
            }
            SearchResultsView.FindText = info.FindEditorValue;
            SearchResultsView.ReplaceText = info.ReplaceEditorValue;
            SearchResultsView.ActionMode = info.ActionMode;
            OpenSearchResultsLayout();
        }

        /// <summary>
        /// Reopens the search results panel if it was closed and makes it the active layout.
        /// </summary>
        private void OpenSearchResultsLayout()
        {
            SearchResultsViewModel.IsClosed = false;
            SetActiveLayout(SearchResultsViewModel);
        }

        /// <summary>
        /// Activates each document in turn and stops at the first one where Replace succeeds. When
        /// none succeeds, the replace-finished message is shown. Unlike FindNext, no progress is
        /// kept between calls.
        /// </summary>
        private void ReplaceNext(IFindReplaceInfo info)
        {
            IEnumerable<IFindReplace> documents = SwitchSearchDocumentMode(info);
            bool finished = true;
            foreach (IFindReplace findReplace in documents)
            {
                ((ILayout)(findReplace as IDocumentPanel)).IsActive = true;
                if (findReplace.Replace(info))
                {
                    finished = false;
                    break;
                }
            }
            if (finished)
            {
                string message = UIFrameworkManager.LanguageManager.GetString("BOP_Msg_Replace_Finish");
                string title = UIFrameworkManager.LanguageManager.GetString("BOP_REPLACE");
                MessageBoxService.Show(message, title, null, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Created once with the solution manager. Most methods reach the selected device through
        /// its DataContext cast to SolutionExplorerViewModel.
        /// </summary>
        public SolutionView SolutionView
        {
            get
            {
                if (solutionView == null)
                {
                    solutionView = new SolutionView(IoC.Get<ISolutionManager>());
                }
                return solutionView;
            }
        }

        public ILayoutPanel SolutionViewModel
        {
            get { return SolutionView?.DataContext as ILayoutPanel; }
        }

        private void OnShowSolutionExplorerPanel(object param)
        {
            OpenOrCloseLayoutPanel(SolutionViewModel);
        }

        /// <summary>
        /// Rebuilds the shared list in place with one command per recent project. The path is the
        /// project folder joined with the project name plus BribeLorProject.ProjectExtension, so
        /// folder "Work" and name "Line1" give "Work\Line1" followed by that extension.
        /// </summary>
        private void RefreshRecentlyProjectCommands()
        {
            recentlyProjectsCommands.Clear();
            foreach (RecentlyProjectData projectData in RecentlyProjectHelper.GetRecentProjects())
            {
                string projectPath = Path.Combine(projectData.ProjectPath, projectData.ProjectName);
                string fullPath = projectPath + BribeLorProject.ProjectExtension;
                recentlyProjectsCommands.Add(new CommandViewModel(fullPath, DelegateCommandFactory.Create(() =>
                {
                    OpenProject(fullPath);
                }), null) { IsEnabled = true });
            }
        }

        /// <summary>
        /// Opening the project is wrapped in Loading LoadBegin and LoadComplete events so listeners
        /// can show progress.
        /// </summary>
        public void OpenProject(string fullPath)
        {
            UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.LoadBegin, LoadType.Loading));
            BribeLorProject.OpenProject(fullPath);
            UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.LoadComplete, LoadType.Loading));
        }

        private static void OnNewDevice(object sender = null)
        {
            SolutionExplorerViewModel.NewDevice(IoC.Get<ISolutionManager>().Solution.CurrentProject);
        }

        /// <summary>
        /// Enabled when the current project has no online device. It also enables or disables
        /// delete, copy, cut and paste on every device's tree node to match, so evaluating it
        /// changes the tree's editing state.
        /// </summary>
        private bool CanNewDeviceExecute(object o)
        {
            bool result = false;
            if (IoC.Get<ISolutionManager>().Solution?.CurrentProject != null)
            {
                IEnumerable<IDevice> devices = IoC.Get<ISolutionManager>().Solution?.CurrentProject.Devices;
                if (devices.Where(dev => dev.IsOnLine).Count() == 0)
                {
                    result = true;
                    foreach (IDevice device in devices)
                    {
                        device.DeviceTreeNode.SetEnableDelete(true);
                        device.DeviceTreeNode.SetEnableCopy(true);
                        device.DeviceTreeNode.SetEnableCut(true);
                        device.DeviceTreeNode.SetEnablePaste(true);
                    }
                }
                else
                {
                    result = false;
                    foreach (IDevice device in devices)
                    {
                        device.DeviceTreeNode.SetEnableDelete(false);
                        device.DeviceTreeNode.SetEnableCopy(false);
                        device.DeviceTreeNode.SetEnableCut(false);
                        device.DeviceTreeNode.SetEnablePaste(false);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Shows the scan view in a modal window sized to its content and centred on the main
        /// window.
        /// </summary>
        private void OnUploadScan(object sender)
        {
            ScanView scanView = new ScanView();
            PopupWindowView window = new PopupWindowView();
            window.Title = IoC.Get<ILanguageManager>().GetString("NWC_MENU_UPLOADAFTERSCAN");
            window.Content = scanView;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowIcon = false;
            window.ShowDialog();
        }

        /// <summary>
        /// Announces a full-lock compile, optionally saves first, clears only the compiler entries
        /// of the error list, then compiles every device that reports CanCompile on a Task. The
        /// method returns without waiting for that Task, so ProjectCompile runs off the UI thread.
        /// </summary>
        private void OnProjectCompile(object sender)
        {
            UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.LoadBegin, LoadType.Compiling) { IsLockFull = true });
            IEnumerable<IProgrammingDevice> devices = ProjectDevices.OfType<IProgrammingDevice>();
            if (devices != null)
            {
                if (ProjectGeneralSettingOption.Instance().IsAutoSaveCompile)
                {
                    SaveProjectCommandHandler.SaveProject();
                }
                UIFrameworkManager.ErrorListManager.ClearItems(ErrorListType.Compiler);
                Task compileTask = new Task(() =>
                {
                    foreach (IProgrammingDevice device in devices)
                    {
                        if (device.CanCompile)
                        {
                            device.ProjectCompile();
                        }
                    }
                });
                compileTask.Start();
            }
        }

        /// <summary>
        /// True as soon as any programming device in the current project can compile, and false
        /// without a solution or a current project.
        /// </summary>
        private bool CanProjectComplieAndCheckExecute(object o)
        {
            ISolution solution = IoC.Get<ISolutionManager>().Solution;
            if (solution != null && solution.CurrentProject != null)
            {
                IEnumerable<IProgrammingDevice> devices = solution.CurrentProject.Devices.OfType<IProgrammingDevice>();
                if (devices != null)
                {
                    foreach (IProgrammingDevice device in devices)
                    {
                        if (device.CanCompile)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compiles only the selected device, and only when it is an IController, after the
        /// optional save.
        /// </summary>
        private void OnDeviceCompile(object sender)
        {
            UpdateLoadState(this, new DIAStudioLoadStateEventArgs(LoadState.LoadBegin, LoadType.Compiling));
            IController controller = (SolutionViewModel as SolutionExplorerViewModel).SelectedDevice as IController;
            if (controller != null)
            {
                if (ProjectGeneralSettingOption.Instance().IsAutoSaveCompile)
                {
                    SaveProjectCommandHandler.SaveProject();
                }
                controller.Compile();
            }
        }

        /// <summary>
        /// Expects the solution panel to hold the explorer view model. Only a selected programming
        /// device that reports CanCompile enables the command.
        /// </summary>
        private bool CanCompileExecute(object sender)
        {
            bool result = false;
            SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
            if (explorer.SelectedDevice is IProgrammingDevice)
            {
                result = (explorer.SelectedDevice as IProgrammingDevice).CanCompile;
            }
            return result;
        }

        /// <summary>
        /// Run is allowed for a selected controller that is neither in debug mode nor in online
        /// edit.
        /// </summary>
        private bool CanRunExecute(object sender)
        {
            bool result = false;
            SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
            if (explorer.SelectedDevice is IController)
            {
                IController controller = explorer.SelectedDevice as IController;
                result = !controller.IsDebugMode && !controller.IsOnlineEditMode;
            }
            return result;
        }

        /// <summary>
        /// Stop uses the same condition as Run, and OnStop checks it again before stopping.
        /// </summary>
        private bool CanStopExecute(object sender)
        {
            bool result = false;
            SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
            if (explorer.SelectedDevice is IController)
            {
                IController controller = explorer.SelectedDevice as IController;
                result = !controller.IsDebugMode && !controller.IsOnlineEditMode;
            }
            return result;
        }

        /// <summary>
        /// Routes a CompileCommand to the handler that the selected solution item provides, and
        /// does nothing when the item offers none.
        /// </summary>
        private void OnProgramCompileAndGenLib(object sender)
        {
            ICommandRerouter rerouter = SolutionView.SelectedItem as ICommandRerouter;
            CommandViewModel command = IoC.Get<ICommandManager>().GetCommand(typeof(CompileCommand));
            ICommandHandler handler = rerouter?.GetCommandHandler(command);
            if (handler != null)
            {
                handler.Run(command);
            }
        }

        /// <summary>
        /// The handler's Update call refreshes command.IsEnabled, which is then read back as the
        /// result.
        /// </summary>
        private bool CanProgramCompileAndGenLibExecute(object sender)
        {
            bool result = false;
            ICommandRerouter rerouter = SolutionView.SelectedItem as ICommandRerouter;
            CommandViewModel command = IoC.Get<ICommandManager>().GetCommand(typeof(CompileCommand));
            ICommandHandler handler = rerouter?.GetCommandHandler(command);
            if (handler != null)
            {
                handler.Update(command);
                result = command.IsEnabled;
            }
            return result;
        }

        /// <summary>
        /// Runs Check on every controller of the current project.
        /// </summary>
        private void OnCheck(object sender)
        {
            foreach (IController controller in ProjectDevices.OfType<IController>())
            {
                controller.Check();
            }
        }

        private void OnStopCompileCheck(object sender)
        {
            foreach (IController controller in ProjectDevices.OfType<IController>())
            {
                controller.StopCompileCheck();
            }
        }

        private void OnlineStartTransfer(OnlineMode mode)
        {
        }

        public void OnOnline(object sender)
        {
            SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
            if (explorer.SelectedDevice != null)
            {
                explorer.SelectedDevice.Online();
            }
        }

        /// <summary>
        /// Going online needs a selected device that is connected but not yet online, and going
        /// offline needs one that is online.
        /// </summary>
        public bool CanOnline(object sender)
        {
            SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
            return explorer.SelectedDevice != null && !explorer.SelectedDevice.IsOnLine && explorer.SelectedDevice.IsConnected;
        }

        public bool CanOffline(object sender)
        {
            SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
            return explorer.SelectedDevice != null && explorer.SelectedDevice.IsOnLine;
        }

        public void OnOffline(object sender)
        {
            SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
            if (explorer.SelectedDevice != null)
            {
                explorer.SelectedDevice.Offline();
            }
        }

        /// <summary>
        /// Starts the selected device when it is a controller, and any other selection is ignored.
        /// </summary>
        private void OnRun(object sender)
        {
            SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
            if (explorer.SelectedDevice is IController)
            {
                (explorer.SelectedDevice as IController).Run();
            }
        }

        private void OnStop(object sender)
        {
            SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
            if (explorer.SelectedDevice is IController)
            {
                IController controller = explorer.SelectedDevice as IController;
                if (!controller.IsDebugMode && !controller.IsOnlineEditMode)
                {
                    controller.Stop();
                }
            }
        }

        /// <summary>
        /// Shuts down every controller of the current project, and OnRestart restarts all of them.
        /// </summary>
        private void OnShutdown(object sender)
        {
            foreach (IController controller in ProjectDevices.OfType<IController>())
            {
                controller.Shutdown();
            }
        }

        private void OnRestart(object sender)
        {
            foreach (IController controller in ProjectDevices.OfType<IController>())
            {
                controller.Restart();
            }
        }

        private void OnSimulation(object sender)
        {
        }

        /// <summary>
        /// The view model is disposed exactly once. Canceled closes the window, which raises
        /// Closed, where it is disposed and set to null, so the null check after Close then skips a
        /// second Dispose.
        /// </summary>
        private void OnBackupRestore(object sender)
        {
            BackupRestoreManagerView view = new BackupRestoreManagerView();
            BackupRestoreManagerViewModel viewModel = new BackupRestoreManagerViewModel(this, null);
            view.DataContext = viewModel;
            PopupWindowView window = new PopupWindowView();
            window.Title = IoC.Get<ILanguageManager>().GetString("CMS_BACKUP_RESTORE");
            window.CustomContent = view;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ResizeMode = ResizeMode.NoResize;
            window.ShowIcon = false;
            window.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    window.Close();
                }
            };
            window.Closed += (s, e) =>
            {
                if (viewModel != null)
                {
                    viewModel.Dispose();
                    viewModel = null;
                    view = null;
                }
            };
            viewModel.Canceled += (s, e) =>
            {
                window.Close();
                if (viewModel != null)
                {
                    viewModel.Dispose();
                    viewModel = null;
                    view = null;
                }
            };
            window.ShowDialog();
        }

        /// <summary>
        /// True when any device of the current project allows backup and restore, and false without
        /// a solution, project or device list.
        /// </summary>
        private bool CanBackupRestore(object sender)
        {
            ISolution solution = IoC.Get<ISolutionManager>().Solution;
            if (solution != null && solution.CurrentProject != null)
            {
                IEnumerable<IDevice> devices = solution.CurrentProject.Devices;
                if (devices != null)
                {
                    foreach (IDevice device in devices)
                    {
                        if (device.EnableBackupRestore)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Enabled only when the first device of the current project has a data tracer that is not
        /// capturing. A missing solution, project or device list makes deviceCount null, and null
        /// &gt; 0 evaluates to false.
        /// </summary>
        private bool CanLanguageExecute()
        {
            bool result = false;
            SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
            if (explorer != null)
            {
                int? deviceCount = explorer.Solution?.CurrentProject?.Devices?.Count();
                if (deviceCount > 0)
                {
                    IToolNode toolNode = null;
                    IProject project = explorer.Solution.CurrentProject;
                    IDevice device = project == null ? null : project.Devices.First();
                    if (device != null)
                    {
                        device.FunctionNode.TryGetValue("PLC_DATA_TRACER", out toolNode);
                    }
                    if (toolNode != null)
                    {
                        result = !(toolNode as PlcDataTracer).IsCapturing;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Built once. The tree structure keyed "BOP_ToolBox" becomes the toolbox's tab item, and
        /// ChangeToolBoxKey later rewrites that key to switch the toolbox contents.
        /// </summary>
        public FrameworkElement TabToolboxView
        {
            get
            {
                if (tabToolboxView == null)
                {
                    ToolBoxViewModel toolBoxViewModel = new ToolBoxViewModel(IoC.Get<IToolBoxManager>());
                    tabToolboxView = new ToolBoxView(toolBoxViewModel) { IsToolboxPreviewVisible = true };
                    ToolBoxUseTreeStruct treeStruct = new ToolBoxUseTreeStruct("BOP_ToolBox");
                    new DIATreeView(treeStruct);
                    toolBoxViewModel.ToolBoxTabItem = treeStruct;
                }
                return tabToolboxView;
            }
        }

        public ILayoutPanel TabToolBoxViewModel
        {
            get { return TabToolboxView?.DataContext as ILayoutPanel; }
        }

        /// <summary>
        /// Changes the Key of the tab toolbox's tab item, which is how ActiveToolBoxView switches
        /// between the default toolbox and one a panel asks for.
        /// </summary>
        private void ChangeToolBoxKey(string key)
        {
            ((IKeyword)((TabToolBoxViewModel as ToolBoxViewModel).ToolBoxTabItem as IDisplayModel)).Key = key;
        }

        private void OnShowTabToolboxPanel(object param)
        {
            OpenOrCloseLayoutPanel(TabToolBoxViewModel);
        }

        /// <summary>
        /// Shows the tab toolbox only if it is already a known, open and not auto-hidden panel, as
        /// decided by ShowLayout.
        /// </summary>
        private void OnShowAndActiveTablToolboxPanel()
        {
            ShowLayout(TabToolBoxViewModel, true);
        }

        /// <summary>
        /// Built once around a LibraryNodeViewModel. openLibraryView checks that view model for tab
        /// items before reopening the panel.
        /// </summary>
        public FrameworkElement PLCLibraryToolboxView
        {
            get
            {
                if (plclibraryToolboxView == null)
                {
                    LibraryNodeViewModel libraryViewModel = new LibraryNodeViewModel(IoC.Get<ILibraryNodeManager>());
                    plclibraryToolboxView = new ToolBoxView(libraryViewModel) { IsToolboxPreviewVisible = true };
                }
                return plclibraryToolboxView;
            }
        }

        public ILayoutPanel PLCLibraryToolBoxViewModel
        {
            get { return PLCLibraryToolboxView?.DataContext as ILayoutPanel; }
        }

        private void OnShowPLCLibraryToolboxPanel(object param)
        {
            OpenOrCloseLayoutPanel(PLCLibraryToolBoxViewModel);
        }

        public IBookMarkManager BookMarkManager
        {
            get { return bookMarkManager; }
        }

        public FrameworkElement BookMarkView
        {
            // No bookmark view is created, so BookMarkViewModel is null as well.
            get { return null; }
        }

        public ILayoutPanel BookMarkViewModel
        {
            get { return BookMarkView?.DataContext as ILayoutPanel; }
        }

        private void OnShowBookMarkPanel(object param)
        {
            OpenOrCloseLayoutPanel(BookMarkViewModel);
        }

        /// <summary>
        /// Activates the bookmarked document if it is already open and marks it activated.
        /// Otherwise the first tree node with the same ContentId is double-clicked to open it, and
        /// the event is marked new-open and activated only if the document now exists.
        /// </summary>
        private void BookMarkManager_ActivateDocumentPanelEvent(object sender, ActivateDocumentPanelEventArgs e)
        {
            if (LayoutManager.CheckDocumentPanelIsExist(e.ContentId))
            {
                LayoutManager.ActivateDocumentPanel(e.ContentId);
                e.IsActivate = true;
                return;
            }
            IEnumerable<ITreeNodeItem> nodes = UIFrameworkManager.TreeViewManager.TreeNodeItems.Where(node => node.ContentId.Equals(e.ContentId));
            if (nodes.Any())
            {
                nodes.First().DoubleClick.Invoke();
                if (LayoutManager.CheckDocumentPanelIsExist(e.ContentId))
                {
                    e.IsNewOpen = true;
                    e.IsActivate = true;
                }
            }
        }

        /// <summary>
        /// Created once, and OnlineStatusViewModel reads its DataContext directly.
        /// </summary>
        public OnlineStatusView OnlineStatusView
        {
            get
            {
                if (onlineStatusView == null)
                {
                    onlineStatusView = new OnlineStatusView();
                }
                return onlineStatusView;
            }
        }

        public ILayoutPanel OnlineStatusViewModel
        {
            get { return OnlineStatusView.DataContext as ILayoutPanel; }
        }

        private void OnShowOnlineStatusPanel(object param)
        {
            OpenOrCloseLayoutPanel(OnlineStatusViewModel);
        }

        /// <summary>
        /// Maps project, file, search, download, upload and online commands to new handlers. The
        /// first matching type test wins, so a command whose type passes more than one test gets
        /// the earlier handler. Unmatched commands fall back to the break-point panel, then, for
        /// online-edit commands, to the current document.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;
            if (command is NewProjectCommand)
            {
                handler = new NewProjectCommandHandler(this);
            }
            else if (command is OpenProjectCommand)
            {
                handler = new OpenProjectCommandHandler(this);
            }
            else if (command is CloseProjectCommand)
            {
                handler = new CloseProjectCommandHandler();
            }
            else if (command is SaveProjectCommand)
            {
                handler = new SaveProjectCommandHandler();
            }
            else if (command is SaveAsProjectCommand)
            {
                handler = new SaveAsProjectCommandHandler();
            }
            else if (command is PrintProjectCommand)
            {
                handler = new PrintProjectCommandHandler();
            }
            else if (command is ProtectProjectCommand)
            {
                handler = new ProtectProjectCommandHandler();
            }
            else if (command is ConvertOldProjectCommand)
            {
                handler = new ConvertOldProjectCommandHandler(this);
            }
            else if (command is ExitCommand)
            {
                handler = new ExitCommandHandler();
            }
            else if (command is RecentlyProjectCommand)
            {
                handler = new RecentlyProjectCommandHandler(recentlyProjectsCommands);
            }
            else if (command is ExportCommand)
            {
                // Export and import handlers are given the explorer view model, and import also
                // receives the current project's devices, which may be null.
                SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
                handler = new ExportCommandHandler(IoC.Get<ITreeViewManager>(), explorer);
            }
            else if (command is ImportCommand)
            {
                SolutionExplorerViewModel explorer = SolutionViewModel as SolutionExplorerViewModel;
                handler = new ImportCommandHandler(explorer.Solution?.CurrentProject?.Devices, IoC.Get<ITreeViewManager>(), explorer);
            }
            else if (command is FindCommand)
            {
                handler = new FindCommandHandler(this);
            }
            else if (command is ReplaceCommand)
            {
                handler = new ReplaceCommandHandler(this);
            }
            else if (command is DownloadProjectCommand)
            {
                handler = new DownloadProjectCommandHandler(this);
            }
            else if (command is DownloadCommand)
            {
                handler = new DownloadCommandHandler(this);
            }
            else if (command is UploadProjectCommand)
            {
                handler = new UploadProjectCommandHandler(this);
            }
            else if (command is UploadCommand)
            {
                handler = new UploadCommandHandler(this);
            }
            else if (command is OnlineCommand)
            {
                handler = new OnlineCommandHandler(this);
            }
            else if (command is OfflineCommand)
            {
                handler = new OfflineCommandHandler(this);
            }
            if (handler == null)
            {
                handler = (BreakPointViewModel as ICommandRerouter)?.GetCommandHandler(command);
            }
            if (handler == null)
            {
                if (command is OnlineEditStartCommand)
                {
                    IDocumentPanel document = UIFrameworkManager.LayoutManager.CurrentDocument;
                    if (document != null)
                    {
                        handler = (document as ICommandRerouter)?.GetCommandHandler(command);
                    }
                }
                else if (command is DownloadOnlineEditContentCommand)
                {
                    IDocumentPanel document = UIFrameworkManager.LayoutManager.CurrentDocument;
                    // The online-edit download goes to the current document only when that
                    // document implements IOnlineEditFunction.
                    if (document != null && document is IOnlineEditFunction)
                    {
                        handler = (document as ICommandRerouter)?.GetCommandHandler(command);
                    }
                }
            }
            return handler;
        }

        /// <summary>
        /// Looks for a handler in this order: the active panel, then each element from the keyboard
        /// focus up the visual tree, and finally the shell's own GetCommandHandler.
        /// </summary>
        public ICommandHandler GetCommandHandlerMethod(CommandViewModel command)
        {
            ICommandHandler handler = null;
            ILayoutPanel activePanel = IoC.Get<IShell>().ActiveLayoutPanel;
            if (activePanel != null)
            {
                handler = (activePanel as ICommandRerouter)?.GetCommandHandler(command);
            }
            if (handler == null)
            {
                DependencyObject element = Keyboard.FocusedElement as DependencyObject;
                if (element != null)
                {
                    // At each level of the visual tree, the element's DataContext is tried first,
                    // then the selected solution item, then that item's context menu, and the
                    // first handler found is returned.
                    do
                    {
                        FrameworkElement frameworkElement = element as FrameworkElement;
                        if (frameworkElement != null)
                        {
                            object dataContext = frameworkElement.DataContext;
                            if (dataContext != null)
                            {
                                handler = (dataContext as ICommandRerouter)?.GetCommandHandler(command);
                                if (handler != null)
                                {
                                    return handler;
                                }
                            }
                        }
                        handler = (SolutionView.SelectedItem as ICommandRerouter)?.GetCommandHandler(command);
                        if (handler != null)
                        {
                            return handler;
                        }
                        ContextMenuViewModel contextMenu = SolutionView.SelectedItem?.ContextMenuViewModel;
                        handler = contextMenu == null ? null : ((ICommandRerouter)contextMenu).GetCommandHandler(command);
                        if (handler != null)
                        {
                            return handler;
                        }
                        element = VisualTreeHelper.GetParent(element);
                    }
                    while (element != null);
                }
            }
            if (handler == null)
            {
                // The last resort is whatever the container returns for IShell, normally this
                // shared instance, so GetCommandHandler above decides.
                IShell shell = IoC.Get<IShell>();
                if (shell != null)
                {
                    handler = (shell as ICommandRerouter)?.GetCommandHandler(command);
                }
            }
            return handler;
        }

        private List<ICommandModel> CreateTestCommands()
        {
            CommandViewModel migrateTest = new CommandViewModel("Migrate Test", DelegateCommandFactory.Create<object>(OnMigrateTest), null) { IsEnabled = true };
            return new List<ICommandModel> { migrateTest };
        }

        /// <summary>
        /// Both items belong to bar group 2 and can be unchecked within the group, and the first
        /// one starts selected.
        /// </summary>
        private List<ICommandModel> CreateSubTestCommands()
        {
            int groupIndex = 2;
            BarGroupItem firstItem = new BarGroupItem(groupIndex) { DisplayName = "Test1", IsSelected = true, AllowUncheckInGroup = true };
            BarGroupItem secondItem = new BarGroupItem(groupIndex);
            secondItem.DisplayName = "Test2";
            secondItem.AllowUncheckInGroup = true;
            CommandViewModel first = new CommandViewModel(firstItem, DelegateCommandFactory.Create<object>(OnTestDockAllLayout), null) { IsEnabled = true };
            CommandViewModel second = new CommandViewModel(secondItem, DelegateCommandFactory.Create<object>(OnTestDockAllLayout), null) { IsEnabled = true };
            return new List<ICommandModel> { first, second };
        }

        private void OnMigrateTest(object param)
        {
        }

        /// <summary>
        /// Same compile steps as OnProjectCompile without the load-state event, except that the
        /// compile Task is awaited.
        /// </summary>
        private async void complierForTest()
        {
            IEnumerable<IProgrammingDevice> devices = ProjectDevices.OfType<IProgrammingDevice>();
            if (devices != null)
            {
                if (ProjectGeneralSettingOption.Instance().IsAutoSaveCompile)
                {
                    SaveProjectCommandHandler.SaveProject();
                }
                UIFrameworkManager.ErrorListManager.ClearItems(ErrorListType.Compiler);
                Task compileTask = new Task(() =>
                {
                    foreach (IProgrammingDevice device in devices)
                    {
                        if (device.CanCompile)
                        {
                            device.ProjectCompile();
                        }
                    }
                });
                compileTask.Start();
                await compileTask;
            }
        }

        /// <summary>
        /// Closes the project and writes a console line before and after.
        /// </summary>
        private void CloseForTest()
        {
            Console.WriteLine("start close project!");
            BribeLorProject.Close();
            Console.WriteLine("close project finish!");
        }

        private void OnTestAutoHideAllLayout(object param)
        {
        }

        private void OnTestDockAllLayout(object param)
        {
        }

        private void OnTestMenuAdd(object param)
        {
        }

        /// <summary>
        /// Copies the standard toolbar's commands into a new bar named "Extend ToolBar" and passes
        /// it to the bar manager as an extension toolbar.
        /// </summary>
        private void OnExtendToolBar()
        {
            BarModel extendToolBar = new BarModel("Extend ToolBar", null);
            foreach (ICommandModel command in CreateStandardToolBarCommands().Commands)
            {
                extendToolBar.Commands.Add(command);
            }
            IoC.Get<IBarManager>().ExtendToolBars(new List<BarModel> { extendToolBar });
        }

        /// <summary>
        /// Reloads the toolbars from the bar manager's default set.
        /// </summary>
        private void OnDefaultToolBar()
        {
            IoC.Get<IBarManager>().ReloadToolBar();
        }

        /// <summary>
        /// Created once around an empty register model named "Initial".
        /// </summary>
        public FrameworkElement SetRegisterValueView
        {
            get
            {
                if (setRegisterValueView == null)
                {
                    SetRegisterWrappedModel model = new SetRegisterWrappedModel(new SetRegisterModel(), null, null, null) { Name = "Initial" };
                    setRegisterValueView = new SetRegisterValueView(model);
                }
                return setRegisterValueView;
            }
        }

        public ILayoutPanel SetRegisterValueViewModel
        {
            get { return SetRegisterValueView?.DataContext as ILayoutPanel; }
        }

        private void OnShowSetRegisterValuePanel(object param)
        {
            OpenOrCloseLayoutPanel(SetRegisterValueViewModel);
        }

        /// <summary>
        /// Created once. GetCommandHandler asks its view model for handlers when no other mapping
        /// matched.
        /// </summary>
        public FrameworkElement BreakPointView
        {
            get
            {
                if (breakPointView == null)
                {
                    breakPointView = new BreakPointView();
                }
                return breakPointView;
            }
        }

        public ILayoutPanel BreakPointViewModel
        {
            get { return BreakPointView?.DataContext as ILayoutPanel; }
        }

        private void OnShowBreakPointPanel(object param)
        {
            OpenOrCloseLayoutPanel(BreakPointViewModel);
        }

        /// <summary>
        /// Shows a modal new-project dialog, 600×350, centred on the main window. Enter runs OK and
        /// Escape runs Cancel. The result is true only if the view model raised Created before the
        /// window closed, and Cancel or closing the window gives false.
        /// </summary>
        public bool CreateNewProject()
        {
            NewProjectView newProjectView = new NewProjectView(BribeLorProject.SollaNia, false);
            PopupWindowView window = new PopupWindowView();
            window.Title = (newProjectView.DataContext as IDisplayModel)?.DisplayName;
            window.CustomContent = newProjectView;
            window.ResizeMode = ResizeMode.NoResize;
            window.Width = 600d;
            window.Height = 350d;
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowIcon = false;
            bool flag = false;
            NewProjectViewModel viewModel = newProjectView.DataContext as NewProjectViewModel;
            window.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Return)
                {
                    viewModel.OKCommand.Execute(null);
                    e.Handled = true;
                    return;
                }
                if (e.Key == Key.Escape)
                {
                    viewModel.CancelCommand.Execute(null);
                    e.Handled = true;
                }
            };
            viewModel.Canceled += (s, e) =>
            {
                window.Close();
            };
            viewModel.Created += (s, e) =>
            {
                flag = true;
                window.Close();
            };
            window.ShowDialog();
            return flag;
        }
    }
}
