/*
 * Builds the main HWCONFIG window at startup, loads the project that the startup mode calls for,
 * and then opens that project's diagrams. The public constructor sets the startup type, applies
 * skin and language, shows a splash screen and starts LoadProjectAsync before any control exists.
 * In Standalone mode the load runs on a thread-pool task; in other modes it finishes inside the
 * constructor. MainForm_Load raises an overlay and, depending on the mode, either closes it at
 * once or waits for the load task to end. CloseOverlayForm creates the DiagramControlManager,
 * opens the first station's device and network views, sets the title and ribbon, and closes the
 * overlay and splash.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using Obledex.Diagram.AS.DeviceView;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.ControlManager;
using Obledex.Diagram.PlcTagView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Plugin;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.ProjectConverter.HWCONFIG;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Station;
using HWCONFIG.Project;
using HWCONFIG.Properties;
using System;
using SolsaVel.Common.Interface.ProjectFile;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using SolsaVel.DescriptionFile.Manager;
//209 using SolsaVel.ProjectFile.Setting;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using My = HWCONFIG;

namespace HWCONFIG
{
    internal sealed partial class Form_Main : XtraForm, ISkinChangeable, ICreateDocument
    {
        /// <summary>
        /// Current UI state of the frame. It starts as SoftwareFrame, which is also the fallback
        /// AddStation uses when no diagram view is active.
        /// </summary>
        private UiState _uiState = UiState.SoftwareFrame;
        private readonly Dictionary<string, IPlugin> _Plugins = new Dictionary<string, IPlugin>();
        private readonly Dictionary<string, IProjectFile> _IProjectFiles = new Dictionary<string, IProjectFile>();
        /// <summary>
        /// Holds the load started in the constructor. In Standalone mode it is the thread-pool task
        /// that MainForm_Load continues on; in other modes the load has already run and this is a
        /// completed task.
        /// </summary>
        private Task _loadTask;

        #region Constructor (Public/Internal) and Destructor

        /// <summary>
        /// Runs the private constructor first, so the theme getters, the message box service and
        /// the station-collection handler exist before any project is loaded. The splash screen is
        /// shown before InitializeComponent so it covers control creation. LoadProjectAsync is
        /// started before the controls are built, and MainForm_Load hands its end on.
        /// </summary>
        public Form_Main(AppStartupMethod startupType) : this()
        {
            // Set first because LanguageSetting, LoadProjectAsync and MainForm_Load all branch on
            // StartupType.
            ProjectInfo.StartupType = startupType;

            // Hands the tree a delegate rather than the manager itself, because
            // DiagramControlManager stays null until CloseOverlayForm creates it. The tree reads
            // the current value on each call.
            My.Project.UserProject.ProjectTree.GetDiagramControlManager = GetDiagramControlManager;

            ChangeSkin();
            LanguageSetting();
            MySplashScreenManager.ShowForm(typeof(HwSplashScreen));
            // Outside Standalone mode the whole load, including any error dialog, happens inside
            // this call, before InitializeComponent builds the controls.
            _loadTask = LoadProjectAsync();
            InitializeComponent();
            InitForm();
            ChangeDisplayMode();
        }

        #endregion Constructor (Public/Internal) and Destructor

        #region Constructor

        /// <summary>
        /// Runs before the public constructor's body. Because the subscription is made here, before
        /// LoadProjectAsync starts, any station added to this collection from then on reaches
        /// StationBases_CollectionChanged.
        /// </summary>
        private Form_Main()
        {
            MyRestrictTreeList.GetThemeStyle = () => EnvironmentSettingInfo.Instance.GeneralInfo.Skin;
            MyOverlayWindowPainter.GetThemeStyle = () => EnvironmentSettingInfo.Instance.GeneralInfo.Skin;
            Operator.MessageBoxService = MessageBoxService.Instance;
            My.Project.UserProject.Station.GetStationBases().CollectionChanged += StationBases_CollectionChanged;
        }

        #endregion Constructor

        #region Property

        public DiagramControlManager DiagramControlManager { get; private set; }

        /// <summary>
        /// Returns the software name while no project is loaded, and otherwise the project name
        /// followed by " - HWCONFIG". For example, a project named Line1 gives "Line1 - HWCONFIG".
        /// </summary>
        public string MainWindowTitle
        {
            get
            {
                if (!My.Project.UserProject.State.HasProjectLoaded)
                {
                    return ProjectInfo.SOFTWARE_NAME;
                }

                if (ProjectInfo.StartupType == AppStartupMethod.Standalone)
                {
                    return String.Format("{0} - HWCONFIG", My.Project.UserProject.Name);
                }

                return String.Format("{0} - HWCONFIG", My.Project.UserProject.Name);
            }
        }

        #endregion Property

        #region Event Handler

        #region Communication Status Button Event Handler

        public void PacketChangeNotify(bool isSend, bool hasData)
        {
            // ObjectDisposedException is swallowed, so a notification that arrives while the form
            // or the status item is being disposed is dropped without an error.
            try
            {
                // When this is called off the UI thread, the same call is re-run on the UI thread
                // through Invoke, which waits for it to finish.
                if (InvokeRequired)
                {
                    Invoke(new Action(() => { PacketChangeNotify(isSend, hasData); }));
                }
                else
                {
                    // The idle glyph shows for a send or for a receive with no data. Only a
                    // receive with data lights the button: isSend false with hasData true gives
                    // radio_enable.
                    if (isSend || !hasData)
                    {
                        barStatusButtonItemCommunication.Glyph = Resources.radio_normal_32x32;
                    }
                    else
                    {
                        barStatusButtonItemCommunication.Glyph = Resources.radio_enable_32x32;
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        #endregion

        #region General



        /// <summary>
        /// Only Add actions are handled. For each new StationBase, the device type of its master
        /// node's main module decides which task-tab factories register. Items that are not
        /// StationBase are skipped.
        /// </summary>
        private void StationBases_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                return;
            }

            foreach (Object item in e.NewItems)
            {
                StationBase station = item as StationBase;

                if (station != null)
                {
                    ModuleBase mainModule = My.Project.UserProject.Node.GetNodeOperator(station.MasterNodeId).GetMainModuleBase();

                    // The main module is found through the station's master node, so
                    // station.MasterNodeId must already resolve to a node operator.
                    switch (mainModule.FieldBus.HardwareConfiguration.ProductInfo.DeviceType)
                    {
                        // AS stations also register the EIP and ECAT network-view tabs, AH
                        // stations register only the ECAT ones, and IFD stations register their
                        // device-view tabs alone.
                        case DeviceType.AS:
                        case DeviceType.AS300: // what the product info of an AS main module reports (as GetDeviceViewType reads it)
                            Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.TaskTabFactory.Register();
                            Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.TaskTabFactory_FunctionCard.Register();
                            Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.TaskTabFactory.Register();
                            Obledex.Diagram.ECAT.NetworkView.Forms.ActionDialog.ActionTabs.TaskTabFactory.Register();
                            break;
                        case DeviceType.AH:
                        case DeviceType.AH500: // what the product info of an AH main module reports
                            Obledex.Diagram.AH.DeviceView.Forms.ActionDialog.ActionTabs.TaskTabFactory.Register();
                            Obledex.Diagram.ECAT.NetworkView.Forms.ActionDialog.ActionTabs.TaskTabFactory.Register();
                            break;
                        case DeviceType.IFD:
                            Obledex.Diagram.IFD.DeviceView.Forms.ActionDialog.ActionTabs.TaskTabFactory.Register();
                            break;
                        default:
                            // An unlisted device type returns from the whole handler, so any new
                            // items after it in the same event are not processed.
                            return;
                    }
                }
            }
        }




        #endregion General

        #endregion Event Handler

        #region Function/Method

        #region Bar Status

        /// <summary>
        /// Subscribes a handler to the PropertyChanged event of each ribbon status item of the
        /// view. Each call adds its own subscriptions, so calling it twice for the same view runs
        /// every handler twice.
        /// </summary>
        private void RegisterBarButtonStatus(IHwConfigMainFormRibbonStatus view)
        {
            view.BarStatus.Communication.PropertyChanged += BarStatusButtonItemCommunication_PropertyChanged;
            view.BarStatus.IsOnlineText.PropertyChanged += BarHeaderItemIsOnline_PropertyChanged;
            view.BarStatus.CommSetting.PropertyChanged += BarStatusButtonCommSetting_PropertyChanged;

            view.File.AddDevice.PropertyChanged += AddDevice_PropertyChanged;
            view.File.New.PropertyChanged += New_PropertyChanged;
            view.File.Open.PropertyChanged += Open_PropertyChanged;
            view.File.Save.PropertyChanged += Save_PropertyChanged;
            view.File.SaveAs.PropertyChanged += SaveAs_PropertyChanged;
            view.File.Print.PropertyChanged += Print_PropertyChanged;
            view.File.Exit.PropertyChanged += Exit_PropertyChanged;

            view.Edit.Paste.PropertyChanged += Paste_PropertyChanged;
            view.Edit.Cut.PropertyChanged += Cut_PropertyChanged;
            view.Edit.Copy.PropertyChanged += Copy_PropertyChanged;
            view.Edit.Delete.PropertyChanged += Delete_PropertyChanged;

            view.View.OutputWindow.PropertyChanged += OutputWindow_PropertyChanged;
            view.View.ResetLayout.PropertyChanged += ResetLayout_PropertyChanged;

            view.Communication.Upload.PropertyChanged += Upload_PropertyChanged;
            view.Communication.Download.PropertyChanged += Download_PropertyChanged;
            view.Communication.Scan.PropertyChanged += Scan_PropertyChanged;
            view.Communication.OnlineMode.PropertyChanged += OnlineMode_PropertyChanged;
            view.Communication.CommunicationSetting.PropertyChanged += CommunicationSetting_PropertyChanged;

            view.Tool.DeviceDescriptionFileManager.PropertyChanged += DeviceDescriptionFileManager_PropertyChanged;
            view.Tool.Environment.PropertyChanged += Environment_PropertyChanged;
            view.Tool.POList.PropertyChanged += POList_PropertyChanged;
            // PingTestTool, DhcpServer and IpManagerTool share POList_PropertyChanged with POList,
            // so that one handler receives changes from all four items.
            view.Tool.PingTestTool.PropertyChanged += POList_PropertyChanged;
            view.Tool.DhcpServer.PropertyChanged += POList_PropertyChanged;
            view.Tool.IpManagerTool.PropertyChanged += POList_PropertyChanged;

            view.Help.About.PropertyChanged += About_PropertyChanged;
            view.Help.Help.PropertyChanged += Help_PropertyChanged;
            view.Help.RevisionHistory.PropertyChanged += RevisionHistory_PropertyChanged;
        }

        #endregion Bar Status

        #region Title OP

        private void SetWindowTitleFromProjectName()
        {
            this.Text = MainWindowTitle;

            // Test builds get UserInterface.ForTestingPurposesOnly appended after a space.
            if (ProjectInfo.IsTestVersion)
            {
                this.Text += " " + UserInterface.ForTestingPurposesOnly;
            }
        }

        /// <summary>
        /// Besides setting the bare software name, this resets the project's name and directory and
        /// clears the tree and the bar status, returning the window to its no-project look. The
        /// null-conditional covers the case where the tree has not been created yet.
        /// </summary>
        private void SetWindowTitleOnNoProjectIsOpened()
        {
            this.Text = ProjectInfo.SOFTWARE_NAME;

            if (ProjectInfo.IsTestVersion)
            {
                this.Text += " " + UserInterface.ForTestingPurposesOnly;
            }

            My.Project.UserProject.ResetNameAndDirectory();
            _projectTree?.ClearAll();
            this.HideAndClearBarStatusButton();
        }

        #endregion Title OP

        #region New/Open Project

        /// <summary>
        /// In Standalone mode, the description files are copied and the DiaReader database is
        /// reloaded every time on a thread-pool thread, followed by the load, and the caller gets
        /// the running task. In other modes the work runs synchronously on the calling thread and a
        /// completed task is returned. Files are copied only when IsDataUpdateRequired says so, and
        /// NO_PROJECT_LOADED loads nothing.
        /// </summary>
        private Task LoadProjectAsync()
        {
            if (ProjectInfo.StartupType == AppStartupMethod.Standalone)
            {
                return Task.Run(() =>
                {
                    {
                        CopyDescriptionFile();
                        DiaReader.ReloadDb();
                    }

                    LoadProject_Standalone();
                });
            }

            if (IsDataUpdateRequired())
            {
                CopyDescriptionFile();
                DiaReader.ReloadDb();
            }

            if (ProjectInfo.StartupType != AppStartupMethod.NO_PROJECT_LOADED)
            {
                MyResult ispResult = LoadProject_FromIspSoft();

                // A failed ISP load is reported in a dialog here, while the splash screen is still
                // showing, and startup then carries on.
                if (!ispResult.Result)
                {
                    MyRestrictMessageBox.ShowDialog(ispResult.ErrorMessage, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs on the background task, so it records its outcome in _loadProjectResult instead of
        /// showing any UI. The result is reset to OK first, so with no standalone arguments or a
        /// blank ProjectDirectory nothing is loaded and OK stands.
        /// </summary>
        private void LoadProject_Standalone()
        {
            _loadProjectResult = MyResult.OK();
            if (Program.StandaloneArgs != null && !String.IsNullOrWhiteSpace(Program.StandaloneArgs.ProjectDirectory))
            {
                // The project file comes from HwconfigProjectPath. ProjectDirectory, checked
                // above, becomes the project's directory only after a successful load, and the
                // loaded name is kept.
                MyResult<Guid> result = My.Project.UserProject.Io.LoadHwc(Program.StandaloneArgs.HwconfigProjectPath, null, out String _);

                if (!result.Result)
                {
                    // ShowLoadProjectResult shows it and closes the form, on the UI thread.
                    _loadProjectResult = MyResult.Failure(result.ErrorMessage);
                    return;
                }

                My.Project.UserProject.SetNameAndDirectory(My.Project.UserProject.Name, Program.StandaloneArgs.ProjectDirectory);
            }
        }

        /// <summary>
        /// Description files attached in the ISP project's folder are imported before the project
        /// is loaded from that path. The Guid returned by the load is dropped; only success or the
        /// error message is passed on.
        /// </summary>
        private MyResult LoadProject_FromIspSoft()
        {
            DiaReader.ImportAttachDescriptionFile(Path.GetDirectoryName(Program.IspSoftArgs.ProjectFilePath));
            MyResult<Guid> result = My.Project.UserProject.Io.LoadFromIspSoftProjectFolder(Program.IspSoftArgs.ProjectFilePath, false, null);

            if (!result.Result)
            {
                return MyResult.Failure(result.ErrorMessage);
            }

            return MyResult.OK();
        }

        #endregion New/Open Project

        #region General

        /// <summary>
        /// Chooses the UI culture before the controls are built. Without a project the culture
        /// comes from the saved environment settings. In Standalone mode it comes from the ISP ini
        /// language read through IspSoftArgs.ProjectFilePath, and a failed read leaves the culture
        /// unchanged. Other startup types change nothing here.
        /// </summary>
        private void LanguageSetting()
        {
            if (ProjectInfo.StartupType == AppStartupMethod.NO_PROJECT_LOADED)
            {
                String cultureName = EnvironmentSettingInfo.Instance.InternationalInfo.GetCultureName();
                Program.SetUiCulture(cultureName);
            }
            else if (ProjectInfo.StartupType == AppStartupMethod.Standalone)
            {
                MyResult<String> result = HwConfigConverter.GetIspSoftIniLanguage(Program.IspSoftArgs.ProjectFilePath);
                if (result.Result)
                {
                    String cultureName = result.ReturnValue;
                    InternationalInfo.ConvertCultureNameToSupportedCultureInfo(cultureName, out EnvironmentSettingLanguage language, out _);

                    // Old and new language get the same value, so the settings hold the ini
                    // language as both the current and the chosen language.
                    EnvironmentSettingInfo.Instance.InternationalInfo.OldLanguage = language;
                    EnvironmentSettingInfo.Instance.InternationalInfo.NewLanguage = language;

                    Program.SetUiCulture(cultureName);
                }
            }
        }

        private void DeveloperModeChanged()
        {
            // Help group 2 is shown only in developer mode.
            ribbonPageGroupHelp2.Visible = ProjectInfo.IsDeveloperMode;
        }

        /// <summary>
        /// Adds a station for devId and returns its id. With the splash flag set, it also shows the
        /// splash and a wait cursor, opens the device view of the master node's main module in rack
        /// 0 on the home-parameter tab, and adopts the active view's UI state. With the flag
        /// cleared, only the station is added. It needs DiagramControlManager, which exists only
        /// after CloseOverlayForm.
        /// </summary>
        private Guid AddStation(Int32 devId, Boolean isShowSplashScreenManager = true)
        {
            try
            {
                if (isShowSplashScreenManager)
                {
                    MySplashScreenManager.ShowForm();
                    this.Cursor = Cursors.WaitCursor;
                }

                Guid stationId = My.Project.UserProject.Station.AddStation(devId);

                #region 打開裝置圖

                if (isShowSplashScreenManager)
                {
                    Guid nodeId = My.Project.UserProject.Station.GetMasterNodeId(stationId);
                    NodeOperator nodeOperator = My.Project.UserProject.Node.GetNodeOperator(nodeId);
                    Guid rackId = nodeOperator.GetRackIdByRackIndex(0);
                    Guid moduleId = nodeOperator.GetMainModuleBase().Id;

                    DiagramControlManager.ShowDeviceView(new ShowDeviceViewEventArgs(nodeId, rackId, moduleId), false, EditAreaInnerTab.SystemParameter_HomeParameter);

                    // Falls back to SoftwareFrame when no diagram view is active after
                    // ShowDeviceView.
                    UiState uiState = UiState.SoftwareFrame;

                    if (DiagramControlManager.GetActiveDiagramView() != null)
                    {
                        uiState = DiagramControlManager.GetActiveDiagramView().UiState;
                    }

                    SetUiState(uiState);
                }

                #endregion

                return stationId;
            }
            finally
            {
                // Done in finally so the splash closes and the cursor resets even when adding the
                // station or opening its view throws.
                if (isShowSplashScreenManager)
                {
                    MySplashScreenManager.CloseForm();
                    this.Cursor = Cursors.Default;
                }
            }
        }



        /// <summary>
        /// 當主畫面(Form MainForm)被顯示出來時所發生的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// (1) 關掉SplashScreenManager
        /// </remarks>
        private void MainForm_Load(Object sender, EventArgs e)
        {
            // The overlay stays up until CloseOverlayForm. When a project is loaded at startup,
            // ShowLoadProjectResult makes that call once the load has ended.
            _overlaySplashScreenHandle = SplashScreenManager.ShowOverlayForm(this);

            dockManager.DockingOptions.CustomResizeZoneThickness = 5;
            WindowsFormsSettings.AnimationMode = DevExpress.XtraEditors.AnimationMode.EnableAll;

            documentManager.View.PopupMenuShowing += DocumentCancelPopupMenuShowing;

            DeveloperModeChanged();

            // Records the panel sizes set by InitializeComponent as the default sizes, before
            // anything resizes the panels.
            _defaultProjectTreeWidth = projectTreePanel.Width;
            _defaultOutputMessageHeight = outputMessagePanel.Height;

            // With no project to load, the overlay is closed at once. For ISP startup this method
            // leaves the overlay open.
            if (ProjectInfo.StartupType == AppStartupMethod.NO_PROJECT_LOADED)
            {
                CloseOverlayForm();
            }
            else if (ProjectInfo.StartupType == AppStartupMethod.Standalone)
            {
                // The continuation runs whether the task succeeded or faulted, and it runs off the
                // UI thread; SafeInvoke hands ShowLoadProjectResult back to the form.
                _loadTask.ContinueWith(_ => this.SafeInvoke(ShowLoadProjectResult));
            }
        }

        /// <summary>
        /// Creates the DiagramControlManager over the document manager and the project's station
        /// collection, so it must run after loading; GetDiagramControlManager returns null before
        /// this point. With a project loaded it opens that project's views and sets the title;
        /// otherwise it shows the empty-project title.
        /// </summary>
        private void CloseOverlayForm()
        {
            ObservableCollectionEx<StationBase> stationBases = My.Project.UserProject.Station.GetStationBases();
            DiagramControlManager = new DiagramControlManager(documentManager, stationBases, GetUiState, this);
            DiagramControlManager.Notify_DocumentActivated += DiagramControlManager_Notify_DocumentActivated;

            if (My.Project.UserProject.State.HasProjectLoaded)
            {
                My.Project.UserProject.SetNameAndDirectory(My.Project.UserProject.Name, My.Project.UserProject.RootDirectory);

                // Only the first station is opened. Its master node's main module in rack 0 is the
                // device view shown, and every network under that station gets a network view.
                Guid stationId = My.Project.UserProject.Station.GetAllStationId().FirstOrDefault();
                Guid masterNodeId = My.Project.UserProject.Station.GetMasterNodeId(stationId);
                IEnumerable<Guid> networkIds = My.Project.UserProject.Station.GetAllNetworkIdUnderStation(stationId);

                var nodeOperator = My.Project.UserProject.Node.GetNodeOperator(masterNodeId);
                Guid rackId = nodeOperator.GetRackIdByRackIndex(0);
                Guid moduleId = nodeOperator.GetMainModuleBase().Id;

                // Documents are added while IsActiveDocument is off. It is set back on before
                // SelectFirstDocument selects the first tab.
                DiagramControlManager.IsActiveDocument = false;
                DiagramControlManager.ShowDeviceView(new ShowDeviceViewEventArgs(masterNodeId, rackId, moduleId), false, EditAreaInnerTab.SystemParameter_HomeParameter);

                foreach (Guid networkId in networkIds)
                {
                    // A network whose node with the master id is a NodeInfo_EIP_Master opens on
                    // NetworkInfo. Any other network opens on EcMaster, including one where no
                    // such node exists and FirstOrDefault gives null.
                    EditAreaInnerTab editAreaInnerTab = My.Project.UserProject.Station.GetNetwork(networkId).Nodes.FirstOrDefault(x => x.Id == masterNodeId) is NodeInfo_EIP_Master ? EditAreaInnerTab.NetworkInfo : EditAreaInnerTab.EcMaster;
                    DiagramControlManager.ShowNetworkView(new ShowNetworkViewEventArgs(networkId, masterNodeId, moduleId), false, editAreaInnerTab);
                }

                DiagramControlManager.IsActiveDocument = true;
                DiagramControlManager.SelectFirstDocument();

                SetWindowTitleFromProjectName();
            }
            else
            {
                SetWindowTitleOnNoProjectIsOpened();
            }

            // In Standalone mode the file ribbon groups are hidden and the comm-setting button
            // loses its click handler. Communication group 3 is hidden when it holds fewer than
            // two item links.
            if (ProjectInfo.StartupType == AppStartupMethod.Standalone)
            {
                ribbonPageGroupFile1.Visible = false;
                ribbonPageGroupFile2.Visible = false;
                barButtonCommSetting.ItemClick -= BarButtonCommSetting_ItemClick;
                if (ribbonPageGroupCommunication3.ItemLinks.Count < 2)
                {
                    ribbonPageGroupCommunication3.Visible = false;
                }
            }
            else if (ProjectInfo.StartupType == AppStartupMethod.NO_PROJECT_LOADED && !My.Project.UserProject.State.HasProjectLoaded)
            {
                // BeginInvoke queues the prompt to run after this method returns, so it appears
                // after the overlay and splash have closed.
                BeginInvoke(new Action(() =>
                {
                    AskUserToCreateNewProject();
                }));
            }

            DevExpress.XtraSplashScreen.SplashScreenManager.CloseOverlayForm(_overlaySplashScreenHandle);
            MySplashScreenManager.CloseForm();

            // Activation and the project tree's binding are passed through SafeInvoke at the very
            // end, after both splash forms are gone.
            this.SafeInvoke(() =>
            {
                this.Activate();
                _projectTree.AttachBindingList();
            });
        }

        /// <summary>
        /// Given to the project tree as a delegate. The value it returns is null until
        /// CloseOverlayForm has run.
        /// </summary>
        private DiagramControlManager GetDiagramControlManager()
        {
            return DiagramControlManager;
        }

        /// <summary>
        /// A null view is ignored. Otherwise the view handles its own activation first, and then
        /// the form refreshes its active-state UI.
        /// </summary>
        private void DiagramControlManager_Notify_DocumentActivated(DiagramViewBase view)
        {
            view?.OnDocumentActivate();

            if (view != null)
            {
                this.UpdateUIActiveStatus();
            }
        }


        #endregion General

        /// <summary>
        /// Supplies the control for a tabbed document whose Tag is an IDiagramViewContainer; other
        /// documents are left unchanged. The redraw is queued with BeginInvoke so it runs after the
        /// control has been handed over, and the splash shown here closes once the redraw ends.
        /// </summary>
        private void TabbedView1_QueryControl(object sender, QueryControlEventArgs e)
        {
            Object tag = e.Document.Tag;

            if (tag is IDiagramViewContainer networkContainer)
            {
                MySplashScreenManager.ShowForm("");

                BeginInvoke(new Action(() =>
                {
                    if (networkContainer.GetDiagramViewBase() is DeviceViewBase deviceView)
                    {
                        deviceView.Redraw(false);
                    }
                    else
                    if (networkContainer.GetDiagramViewBase() is NetworkViewBase networkView)
                    {
                        networkView.Redraw(false);
                    }

                    MySplashScreenManager.CloseForm();
                }));

                // The container is passed on as a UserControl; the as cast gives null if it is not
                // one.
                e.Control = (networkContainer as UserControl);
            }
        }

        /// <summary>
        /// Names a network tab after the view caption and the station's UI id. An EtherCAT tab also
        /// shows the master node's user-defined name, and any other network type leaves the text
        /// unchanged. For example, caption Network, station 3 and master EC1 give "Network (Device
        /// 3, EC1)" when UserInterface.Device reads Device.
        /// </summary>
        private void SetNetworkTabName(NetworkBase networkBase, IDiagramViewContainer networkContainer, String diagramViewCaption, UInt64? stationUiId)
        {
            switch (networkBase)
            {
                case SolsaVel.Network.EtherNetIP.Network eipNetwork:
                    (networkContainer as UserControl).Text = $"{diagramViewCaption} ({UserInterface.Device} {stationUiId})";
                    break;
                case SolsaVel.Network.EtherCAT.Network ecNetwork:
                    (networkContainer as UserControl).Text = $"{diagramViewCaption} ({UserInterface.Device} {stationUiId}, {ecNetwork.MasterNode.UserDefinedName})";

                    // Keeps the EtherCAT tab text in step when the master node is renamed; other
                    // property changes are ignored. Each call adds one more such handler to the
                    // master node.
                    ecNetwork.MasterNode.PropertyChanged += (sender, e) =>
                    {
                        if (sender is NodeInfo_ECAT_Master masterNode)
                        {
                            if (e.PropertyName != nameof(NodeInfo_ECAT_Master.UserDefinedName))
                            {
                                return;
                            }

                            (networkContainer as UserControl).Text = $"{diagramViewCaption} ({UserInterface.Device} {stationUiId}, {masterNode.UserDefinedName})";
                        }
                    };

                    break;
                default:
                    break;
            }
        }
        #endregion Function/Method
    }
}
