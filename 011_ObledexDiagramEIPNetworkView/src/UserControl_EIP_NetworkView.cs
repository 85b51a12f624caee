/*
 * Shows an EtherNet/IP network as a diagram, keeps the current focus in step with the edit area,
 * and takes the network online. Redraw clears the diagram and rebuilds the node groups and one bus
 * container per network bus, plus a spare connectable bus. It then selects the master node area.
 * Online first calls IsNeedToDownloadBeforeOnline, which compares the master device's verify code
 * with the device's own, and may download to the CPU after asking the user. It then collapses
 * expanded RTU areas, selects the master, and starts a background task that brings each
 * connection's module online. UiState gates closing: CanClose is true only while the state is
 * Normal.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraSplashScreen;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared.Diagram;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Logger;
using SolsaVel.Communication.Eip;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using DiagramPanZoomHelper = Obledex.Diagram.Shared.Diagram.DiagramPanZoomHelper;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// EIP NetworkView
    /// </summary>
    public sealed partial class UserControl_EIP_NetworkView : NetworkViewBase, ICaption
    {
        #region === 欄位 ===

        /// <summary>
        /// Network
        /// </summary>
        private readonly Network _network;

        /// <summary>
        /// Diagram PanZoom 助手
        /// </summary>
        private readonly DiagramPanZoomHelper _diagramPanZoomHelper;

        /// <summary>
        /// 產品型錄
        /// </summary>
        private readonly UserControl_ProductList _userControl_ProductList;

        /// <summary>
        /// 編輯區
        /// </summary>
        private readonly UserControl_EditArea _userControl_EditArea;

        /// <summary>
        /// 機櫃資訊
        /// </summary>
        private readonly UserControl_RackInfo _userControlRackInfo;

        /// <summary>
        /// 浮動遮罩處理 Handler (如果是連線中, 在進行處理時, 應該要出現的遮罩畫面, 可以透過此遮罩處理 Handler 處理)
        /// </summary>
        private IOverlaySplashScreenHandle _overlaySplashScreenHandle;

        /// <summary>
        /// 只有 EthernetIP 網路有提供 OnlineTask 為了檢查線上模式所提供的任務
        /// </summary>
        private Task _onlineTask;

        /// <summary>
        /// 重新產生氣泡視圖處理的專用函數
        /// </summary>
        private readonly bool DoubleClickOnEmptyAreaToRedraw;

        /// <summary>
        /// 是否有選中 RTU 資訊
        /// </summary>
        private bool _isCheckedShowRtuInformation = false;

        #endregion === 欄位 ===

        #region === 畫面元件 ===

        private System.ComponentModel.IContainer components;
        private BarManager barManager1;
        private Bar bar1;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        /// <summary>
        /// The base class reaches this control through PARENT_DiagramControl, so replacing it in
        /// the designer changes what the base draws on.
        /// </summary>
        private DiagramControlEx diagramControl;
        private Bar barZoom;
        private Bar bar2;
        private BarButtonItem barButtonItemRelayout;
        private BarButtonItem barButtonItemZoomOut;
        private BarButtonItem barButtonItemZoomIn;
        private RepositoryItemTextEdit repositoryItemTextEdit1;
        private BarEditItem barEditItemComboZoom;
        private RepositoryItemComboBox repositoryItemComboBoxZoom;
        private DiagramPanAndZoomControl diagramPanAndZoomControl1;
        private BarButtonItem barButtonItemPanAndZoom;
        private PopupMenu popupMenu;
        private BarButtonItem barButtonItemFastConnect;
        private BarButtonItem barButtonItemDelete;
        private BarButtonItem barButtonItem_ParameterBackup;
        private BarButtonItem barButtonItemCut;
        private BarButtonItem barButtonItemPaste;
        private BarButtonItem barButtonItemCopy;
        private BarButtonItem barButtonItemClearNode;
        private BarButtonItem barButtonItemRtuInformation;
        private BarButtonItem barButtonItem_HardwareConfiguration;
        private ToolTipController toolTipController;
        private BarButtonItem barButtonItem_RtuConfiguration;
        private BarButtonItem barButtonItemDataExchange;
        private BarButtonItem barButtonItemDataExchangePopup;
        private BarButtonItem barButtonItemInformation;
        private BarButtonItem barButtonItemDeviceParameter;
        private BarButtonItem barButtonItemEIPParameter;
        private BarSubItem barSubItem1;
        private BarCheckItem barCheckPointTool;
        private BarCheckItem barCheckPanTool;
        private BarButtonItem barButtonItem_ShowTagPage;

        #endregion === 畫面元件 ===

        #region === 事件 ===

        /// <summary>
        /// 通知網路匯流排區, 更新醒目通知
        /// </summary>
        public event Action<Guid> Notify_NetworkBus_UpdateFocus;

        /// <summary>
        /// 通知設定預設版面配置
        /// </summary>
        public event Action<UiDisplayMode> Notify_SetDefaultLayout;

        #endregion  === 事件 ===

        #region === 屬性或函式等 ===

        private DiagramItem tmpHoverItem;
        private bool virtualConnectorDrawStarted;
        private bool modifyConnectorDrawStarted;
        private DiagramItem modifyConnectorDrawDiagramItem;

        /// <summary>
        /// Starts as Normal. Online sets it to Online on success and back to Normal on each early
        /// exit, and CanClose depends on it.
        /// </summary>
        public override UiState UiState { get; protected set; } = UiState.Normal;

        /// <summary>
        /// Fixed to EtherNetIp. Caption, GetEditAreaProtocolList and the cleared focus in
        /// UpdateFocus all use this protocol.
        /// </summary>
        public override ProtocolType ProtocolType => ProtocolType.EtherNetIp;

        public override DiagramView DiagramView => DiagramView.NetworkView;

        /// <summary>
        /// Assigned once in the constructor from the protocol's display name, and read-only
        /// afterwards.
        /// </summary>
        public override string Caption { get; }

        public Guid? CurrentFocusNetworkBusId { get; private set; }

        protected override DiagramControlEx PARENT_DiagramControl => this.diagramControl;

        /// <summary>
        /// 是否啟用平移工具
        /// </summary>
        private bool IsEnablePanTool => barCheckPanTool.Checked;

        /// <summary>
        /// 此變數用來暫時記錄第一個點是哪一個
        /// (起點)
        /// </summary>
        private DiagramShape_LogicPort startPort;

        /// <summary>
        /// 虛擬連線工具
        /// </summary>
        private FactoryConnectorTool _factoryConnectorTool = new FactoryConnectorTool("StraightConnector", () => "StraightConnector", diagram => new DiagramConnector_NetworkVirtualConnector());

        /// <summary>
        /// OnlineDataExchangeTaskList
        /// </summary>
        private List<Task> _onlineDataExchangeTaskList = new List<Task>();

        private Color tmpHoverDefaultColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;

        /// <summary>
        /// 符合邏輯規則的節點集合
        /// </summary>
        private List<DiagramItem> _availableNodeList = new List<DiagramItem>();

        private DiagramItem _dcTargetItem;
        private DiagramItem _lastHighLightedItem;
        private DiagramConnector _connectorNormal;

        /// <summary>
        /// 最近可用的 Node (一個可以讓線進入的地方)
        /// </summary>
        private DiagramItem _closestAvailableNode;

        /// <summary>
        /// 是否可以添加 Node
        /// </summary>
        private bool _canAddNode = false;

        /// <summary>
        /// 可否執行 SelectionChanged 事件, (將此值給予 External, 有需要的話, 讓外部專案可以自己執行處理機制)
        /// </summary>
        private bool _canSelectionChanged = true;

        #endregion === 屬性或函式等 ===

        #region === 建構子 ===

        /// <summary>
        /// The order matters here. The panels are stored and InitializeComponent runs before
        /// anything touches the designer controls. DiagramPanZoomHelper receives the bar items and
        /// the pan-and-zoom control, so it must be built after InitializeComponent. InitForm and
        /// NormalUi then run on the fully wired control.
        /// </summary>
        internal UserControl_EIP_NetworkView(Guid stationId, Network network, UserControl_ProductList userControl_ProductList, UserControl_EditArea userControl_EditArea,
            UserControl_RackInfo userControlRackInfo) : base(stationId, network)
        {
            #region === 先初始化 View 相關資訊 ===

            _userControl_ProductList = userControl_ProductList;
            _userControl_EditArea = userControl_EditArea;
            _userControlRackInfo = userControlRackInfo;
            InitializeComponent();

            // Created as an empty map from bar action to button once the designer controls exist.
            BarButtonCollection = new Dictionary<BarItemAction, BarButtonItem>();

            #endregion === 先初始化 View 相關資訊 ===

            #region === 網路相關 ===

            // 保留去修改邏輯區
            _network = network;

            // 設定雙層視圖相關
            this.MasterBuildingBlock.NodeId = network.MasterNode.Id;
            // The focus protocol starts as EtherNetIp, the same value UpdateFocus restores when
            // the focus is cleared.
            this.CurrentFocus.Protocol = ProtocolType.EtherNetIp;

            // 初始化 _onlineDataExchangeTaskList
            this._onlineDataExchangeTaskList = new List<Task>();

            #endregion === 網路相關 ===

            // 初始化 Diagram 管理器
            _diagramPanZoomHelper = new DiagramPanZoomHelper(ZoomFactor100Percent, diagramControl, barButtonItemRelayout, barButtonItemZoomOut, barButtonItemZoomIn,
                barEditItemComboZoom, repositoryItemComboBoxZoom, barButtonItemPanAndZoom, diagramPanAndZoomControl1);

            // 初始化
            InitForm();

            // Caption
            this.Caption = this.ProtocolType.GetDisplayName();

            // 依啟動模式決定是否顯示標籤頁功能鍵
            this.barButtonItem_ShowTagPage.Visibility =
                ProjectInfo.StartupType == AppStartupMethod.EducationTrainingMode ? BarItemVisibility.Always : BarItemVisibility.Never;

            // Applies the Normal-state UI only after InitForm and the caption are set, which
            // matches the initial UiState.
            this.NormalUi();

            // Routes the diagram's key down and key up handling to this control's handlers instead
            // of the diagram's own.
            diagramControl.CustomKeyDownEvent = this.CustomOnKeyDown;
            diagramControl.CustomKeyUpEvent = this.CustomOnKeyUp;

            // Ethernet 因為指定讀/寫檔案路徑, 所以需要使用到通用的按鈕, 來做操作
            this.BarStatus.CommSetting.Enabled = true;
            // Turns on the shared status-bar communication setting, communication and online-text
            // items, because this network reads and writes through a chosen path.
            this.BarStatus.CommSetting.Visibility = BarItemVisibility.Always;
            this.BarStatus.Communication.Enabled = true;
            this.BarStatus.Communication.Visibility = BarItemVisibility.Always;
            this.BarStatus.IsOnlineText.Enabled = true;
            this.BarStatus.IsOnlineText.Visibility = BarItemVisibility.Always;
        }

        #endregion === 建構子 ===

        public override List<ProtocolType> GetEditAreaProtocolList()
        {
            // Always a one-element list holding this view's protocol, so the edit area shows
            // EtherNet/IP pages only.
            return new List<ProtocolType>() { this.ProtocolType };
        }

        /// <summary>
        /// Closing is refused in any state other than Normal, so an online view must go offline
        /// before it can close.
        /// </summary>
        public override bool CanClose() => this.UiState == UiState.Normal;

        public override void ShowEditAreaFocusPage(EditAreaInnerTab innerTab)
        {
            // Switches the edit area to the requested inner tab first, then raises the
            // floating-edit-area notification.
            this._userControl_EditArea.FocusNetworkViewEditAreaInnerTab(innerTab);

            // 若屬性儲存區有漂浮起來, 則把他關起來
            this.RaiseNotify_ShowFloatingEditArea();
        }

        public override void SetDefaultPanelLayout(UiDisplayMode uIDisplayMode)
        {
            // Forwards the layout request to subscribers. The null-conditional call makes it a
            // no-op when no one is subscribed.
            this.Notify_SetDefaultLayout?.Invoke(uIDisplayMode);
        }

        /// <summary>
        /// Reskins only diagram items that implement ISkinChangeable, then the edit area and
        /// product list panels. The panels are skipped if they are null.
        /// </summary>
        public override void ChangeSkin()
        {
            // 集合圖上的
            foreach (var item in this.diagramControl.Items.OfType<ISkinChangeable>())
            {
                item.ChangeSkin();
            }

            // 下面的視圖, 可以切換皮膚.
            this._userControl_EditArea?.ChangeSkin();
            this._userControl_ProductList?.ChangeSkin();
        }

        /// <summary>
        /// The whole diagram is rebuilt from the network model inside BeginUpdate/EndUpdate. The
        /// finally block ends the update and reselects the master even when rebuilding throws.
        /// </summary>
        public override void Redraw(bool raiseNotify = true)
        {
            try
            {
                this.diagramControl.BeginUpdate();
                this.diagramControl.ClearSelection();
                // Every item is deleted before InitGroup recreates the groups, so no shape from
                // the previous draw survives.
                this.diagramControl?.DeleteItems(this.diagramControl.Items);

                this.InitGroup();
                var containerNetworkGroup = GetContainerNetworkGroup();

                // With no buses, two not-connected containers with an empty id are added.
                // Otherwise one connected container is added per bus, named by its user-defined
                // name, plus one spare. For example, three buses give four containers, and zero
                // buses give two.
                if (_network.Buses == null || _network.Buses.Count() == 0)
                {
                    // 沒有 Bus, 後面固定會連接執行緒站台
                    DiagramContainer_NetworkBus container_NetworkBus = new DiagramContainer_NetworkBus(Guid.Empty, DiagramShape_NetworkBus.BusState.NotConnected);
                    containerNetworkGroup.AddNetworkBusContainer(container_NetworkBus);

                    DiagramContainer_NetworkBus connectableContainer = new DiagramContainer_NetworkBus(Guid.Empty, DiagramShape_NetworkBus.BusState.NotConnected);
                    containerNetworkGroup.AddNetworkBusContainer(connectableContainer);
                }
                else
                {
                    foreach (var network_bus in _network.Buses)
                    {
                        var container_NetworkBus = new DiagramContainer_NetworkBus(network_bus.Id, DiagramShape_NetworkBus.BusState.Connected);

                        container_NetworkBus.Name = network_bus.UserDefineName;
                        containerNetworkGroup.AddNetworkBusContainer(container_NetworkBus);
                    }

                    // 固定會有一個可連接的 BUS
                    DiagramContainer_NetworkBus connectableContainer = new DiagramContainer_NetworkBus(Guid.Empty, DiagramShape_NetworkBus.BusState.NotConnected);
                    containerNetworkGroup.AddNetworkBusContainer(connectableContainer);
                }

                // Each node group redraws its own contents once the bus containers are in place.
                foreach (var group in this.diagramControl.Items.OfType<DiagramContainer_NodeGroup>())
                {
                    group.Redraw();
                }

                // Alignment lays out the panels after all groups have been redrawn.
                this.Alignment(); // 把面板調整好
            }
            finally
            {
                // EndUpdate runs first, so the base redraw and the selection below act on a
                // rendered diagram.
                this.diagramControl.EndUpdate();

                // 在 EndUpdate 外處理, 讓 DiagramControl 有足夠的時間把內容渲染出來
                base.Redraw(raiseNotify);

                // 最後處理上方焦點: 主站的文件區塊
                var masterArea = GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole.Master).Items.OfType<DiagramContainer_Node>().FirstOrDefault();
                // The master area can be absent, so selection and hardware compilation are skipped
                // when no master node container exists.
                if (masterArea != null)
                {
                    this.diagramControl.SelectItem(masterArea.GetNodeArea(), ModifySelectionMode.ReplaceSelection);
                    (masterArea.GetNodeArea().NodeInfo as NodeInfo_EIP_Master).NodeInfoBase.CompileHardwareConfiguration();
                }

                // Scrolls back to the top-left corner and restores the default active tool after
                // each redraw.
                this.diagramControl.ScrollToPoint(new PointFloat(0, 0), HorzAlignment.Near, VertAlignment.Top);
                this.diagramControl.OptionsBehavior.ActiveTool = GetDefaultActiveTool();
            }

            // Tag Page visibility by startup mode
            this.barButtonItem_ShowTagPage.Visibility = ProjectInfo.StartupType == AppStartupMethod.EducationTrainingMode ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        /// <summary>
        /// There are three cases. A null focus clears every field and resets the protocol. An
        /// Unknown protocol is copied and always notified. Any other focus is always copied but
        /// notified only when the node, rack, module or port changed. Slot and function-card port
        /// changes alone do not notify.
        /// </summary>
        public override void UpdateFocus(BuildingBlock focus, bool raiseNotify = true)
        {
            if (focus == null)
            {
                // 清除焦點
                this.CurrentFocus.RackId = Guid.Empty;
                this.CurrentFocus.SlotIndex = null;
                this.CurrentFocus.ModuleId = Guid.Empty;
                this.CurrentFocus.FunctionCardPhysicalPortId = null;
                this.CurrentFocus.PortId = null;
                this.CurrentFocus.NodeId = Guid.Empty;
                this.CurrentFocus.Protocol = ProtocolType.EtherNetIp;
                base.UpdateFocus(new BuildingBlock(this.CurrentFocus), raiseNotify);
                return;
            }

            // An Unknown protocol bypasses the change check, so the base is notified even if the
            // ids are unchanged.
            if (focus.Protocol == ProtocolType.Unknown)
            {
                this.CurrentFocus.CopyFrom(focus);
                base.UpdateFocus(new BuildingBlock(this.CurrentFocus), raiseNotify);
                return;
            }

            // 焦點是否有改變
            bool isFocusChanged = this.CurrentFocus.NodeId != focus.NodeId
                || this.CurrentFocus.RackId != focus.RackId
                || this.CurrentFocus.ModuleId != focus.ModuleId
                || this.CurrentFocus.PortId != focus.PortId;

            // The copy happens before the change test is used, so fields outside the four compared
            // ids are updated as well.
            this.CurrentFocus.CopyFrom(focus);
            if (isFocusChanged)
            {
                base.UpdateFocus(new BuildingBlock(this.CurrentFocus), raiseNotify);
            }

            // When raiseNotify is false, the diagram selection and the edit area are updated here
            // directly instead of through notification.
            if (!raiseNotify)
            {
                UpdateFocusByBuildingBlock(focus);

                // focusNode is null when no node matches the focused id or the node is not
                // NodeInfo_EIP_Base, and the edit area receives that null.
                var focusNode = this._network.Nodes.FirstOrDefault(x => x.Id == this.CurrentFocus.NodeId);
                this._userControl_EditArea.UpdateFocus(this._network, focusNode as NodeInfo_EIP_Base, new BuildingBlock(this.CurrentFocus));
            }
        }

        /// <summary>
        /// 聯網
        /// </summary>
        /// <returns>執行成功 or 失敗</returns>
        public override bool Online()
        {
            #region === 網路相關操作 ===

            // Refuses to go online while the previous online task is still running, and logs a
            // warning asking the user to wait.
            if (_onlineTask != null && !this._onlineTask.IsCompleted)
            {
                Log.Write(Level.Warning, Message.WaitOffline);
                return false;
            }

            // Item1 of the validation result is the pass flag. An invalid master connector setting
            // stops the process before any communication.
            if (!this._network.MasterNode.ConnectorSetting.IsSettingValid().Item1)
            {
                Log.Write(Level.Error, Message.InvalidCommunicationSetting);
                return false;
            }

            // 檢查必須是乙太網, 若不是就會直接跳出視窗顯示
            if (!CheckIsEthernetDriver()) { return false; }

            #endregion === 網路相關操作 ===

            // The waiting splash is closed in every exit path by the finally block below.
            MySplashScreenManager.ShowForm(Message.WaitOnline, "");
            try
            {
                bool isNeedToDownload;
                int portId;
                // The cancel flag is reset before the comparison so that a cancel from an earlier
                // attempt does not stop this one.
                IsOnlineCanceled.Value = false;
                // GP 與控制器 EIP 不對應時, 互相下載節點資訊
                if (!IsNeedToDownloadBeforeOnline(out isNeedToDownload, out portId, this.IsOnlineCanceled))
                {
                    // 離線
                    this.SetUiState(UiState.Normal);
                    MySplashScreenManager.CloseForm();
                    return false;
                }
                if (isNeedToDownload)
                {
                    // The splash is closed before the Yes/No dialog and shown again afterwards if
                    // the process continues.
                    MySplashScreenManager.CloseForm();
                    // 不對應詢問下載
                    DialogResult dialogResult = MyRestrictMessageBox.ShowDialog(Message.OnlineNoMatchAskEipDownload, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (dialogResult == DialogResult.Yes)
                    {
                        MySplashScreenManager.ShowForm(Message.DownloadingEipDataExchange, "");
                        // The download reports progress through this callback, which ignores the
                        // values.
                        Action<int> progressCallback = progress =>
                        {
                        };

                        // portId comes from IsNeedToDownloadBeforeOnline and is the master's
                        // EtherNet/IP port. A failed download logs its message and leaves the UI
                        // in Normal.
                        var result = this._network.DownloadToCpu(portId, progressCallback, this.IsOnlineCanceled, true);
                        if (result.Result)
                        {
                            MySplashScreenManager.CloseForm();
                            Log.Write(Level.Info, Message.ReDownloadSuccess);
                        }
                        else
                        {
                            MySplashScreenManager.CloseForm();
                            Log.Write(Level.Error, result.ErrorMessage);
                            this.SetUiState(UiState.Normal);
                            return false;
                        }
                    }
                    else
                    {
                        this.SetUiState(UiState.Normal);
                        return false;
                    }

                    MySplashScreenManager.ShowForm(Message.WaitOnline, "");
                }

                #region === 檢視線上狀態 (Task) ===

                // 面板階層單一化
                this.diagramControl.ContainerIsCollapsedChanged -= this.DiagramControl_ContainerIsCollapsedChanged;
                // The collapse-changed handler is detached while RTU areas are collapsed in code,
                // and reattached after EndUpdate. This keeps the handler from reacting to each
                // programmatic collapse.
                this.diagramControl.BeginUpdate();
                {
                    // Only adapter nodes whose RTU area is supported are visited. Expanded ones
                    // are collapsed and partly redrawn, and collapsed ones stay as they are.
                    foreach (var nodeArea in this.GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole.Adapter).Items.OfType<DiagramContainer_Node>().Where(x => x.GetRtuAreaState() != DiagramContainer_RtuArea.RtuAreaStateType.NotSupported))
                    {
                        if (nodeArea.GetRtuAreaState() == DiagramContainer_RtuArea.RtuAreaStateType.Expand)
                        {
                            // RtuArea 展開的統一收合
                            nodeArea.SetRtuAreaState(DiagramContainer_RtuArea.RtuAreaStateType.Collapse);
                            nodeArea.RedrawPartialRtu();
                        }
                    }

                    this.Alignment();
                }
                this.diagramControl.EndUpdate();
                this.diagramControl.ContainerIsCollapsedChanged += this.DiagramControl_ContainerIsCollapsedChanged;

                // 切換線上狀態時, 都會把選取焦點移回 Master NodeArea
                var nodeMasterArea = this.GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole.Master).Items.OfType<DiagramContainer_Node>().First().GetNodeArea();

                // First requires a master node container. The master area is selected and the Data
                // Exchange tab is shown on each transition to online.
                this.diagramControl.SelectItem(nodeMasterArea, ModifySelectionMode.ReplaceSelection);
                this.ShowEditAreaFocusPage(EditAreaInnerTab.DataExchange);

                // Task.Run() 非同步處理
                this._onlineTask = Task.Run(() =>
                {
                    this._onlineDataExchangeTaskList.Clear();

                    // Connections are processed in parallel. Those with no matching module are
                    // skipped, and the lock guards the shared List, which is not thread-safe for
                    // concurrent Add.
                    Parallel.ForEach(this._network.Connections, (connection) =>
                    {
                        var nodeInfo = this._network.GetModuleBaseByConnectionInfo(connection);
                        if (nodeInfo != null)
                        {
                            var onlineModuleTask = this.OnlineModule(nodeInfo, connection.Id);
                            lock (this._onlineDataExchangeTaskList)
                            {
                                this._onlineDataExchangeTaskList.Add(onlineModuleTask);
                            }
                        }
                    });
                });

                #endregion === 檢視線上狀態 (Task) ===

                // The network and the UI are marked online only after the background task has been
                // started.
                this._network.IsOnlineMode = true;
                this.SetUiState(UiState.Online);

                return true;
            }
            finally
            {
                // The overlay handle is closed only if one was set, and the splash is always
                // closed.
                if (_overlaySplashScreenHandle != null)
                {
                    SplashScreenManager.CloseOverlayForm(_overlaySplashScreenHandle);
                }
                MySplashScreenManager.CloseForm();
            }
        }

        /// <summary>
        /// Returns false only when the pre-online comparison with the device fails.
        /// isNeedToDownload becomes true when the network's verify code check on the master's data
        /// exchange table reports a mismatch. portId is -1 on every early return.
        /// </summary>
        public bool IsNeedToDownloadBeforeOnline(out bool isNeedToDownload, out int portId, ReferenceBool isOnlineCanceled)
        {
            isNeedToDownload = false;
            bool hasMaster = false;
            ModuleBase masterModuleBase = null;
            ConnectionInfo masterConnectionInfo = null;

            //檢查是否有master
            foreach (var connection in this._network.Connections)
            {
                var tmpModuleBase = this._network.GetModuleBaseByConnectionInfo(connection);
                // Uses the first connection that maps to a master module and ignores all later
                // ones.
                if (tmpModuleBase == null || tmpModuleBase.IsMasterNode == false) continue;//只抓master底下的節點
                hasMaster = true;
                masterModuleBase = tmpModuleBase;
                masterConnectionInfo = connection;
                break;
            }

            //沒有主站就return true表示不用異動
            if (hasMaster == false)
            {
                // With no master connection nothing is compared. The method reports success with
                // no download and portId -1.
                isNeedToDownload = false;
                portId = -1;
                return true;
            }
            //從portId取得PORT資訊
            PortEtherNetIp portEtherNetIp = masterModuleBase.FieldBus.EtherNetIp.PortList.FirstOrDefault(x => x.Id == masterConnectionInfo.BuildingBlock.PortId);
            string ip = portEtherNetIp.IpAddress.ToIpAddressString();

            //主站EIP的DataExchangeTable
            IDataExchangeTable dataExchangeTable = masterModuleBase.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault(x => x.PortId == masterConnectionInfo.BuildingBlock.PortId);

            //檢查GP的VerifyCode與節點是否一樣(這邊不下載) 
            Eip eipTcp = new Eip(new TcpConnectorSource(ip) { TimeoutMs = 1000 }.GenerateConnector());
            // Each device field is formatted as uppercase hex padded to at least four digits, and
            // the parts are concatenated. For example, VendCode 1, ProdType 12, ProdCode 42,
            // MajRev 1 and MinRev 3 give "0001000C002A00010003".
            var vendorCode = masterModuleBase.FieldBus.EtherNetIp.EdsInfo.Device.VendCode.ToString("X4");
            var connectorTypeCode = masterModuleBase.FieldBus.EtherNetIp.EdsInfo.Device.ProdType.ToString("X4");
            var productCode = masterModuleBase.FieldBus.EtherNetIp.EdsInfo.Device.ProdCode.ToString("X4");
            var majorRevision = masterModuleBase.FieldBus.EtherNetIp.EdsInfo.Device.MajRev.ToString("X4");
            var minorRevision = masterModuleBase.FieldBus.EtherNetIp.EdsInfo.Device.MinRev.ToString("X4");
            var verifyCode = vendorCode + connectorTypeCode + productCode + majorRevision + minorRevision;
            string productName = masterModuleBase.FieldBus.EtherNetIp.EdsInfo.Device.ProdName;
            EipOnlineInfo EipOnlineInfo = default;

            // PreOnlineCompare fills EipOnlineInfo by reference. On failure each logged error from
            // the connector is written out and false is returned, which makes Online return the UI
            // to Normal.
            if (eipTcp.PreOnlineCompare(verifyCode, productName, ref EipOnlineInfo) == false)
            {
                foreach (var errorMessage in eipTcp.LastErrorMessage)
                {
                    Log.Write(errorMessage.Level, errorMessage.Message);
                }
                portId = -1;
                return false;//錯誤時中斷
            }

            // Blocks on the comparison task's Result. A false result marks the network as needing
            // a download rather than failing the check.
            if (this._network.CompareVerifyCode(dataExchangeTable, EipOnlineInfo, isOnlineCanceled).Result == false)
            {
                isNeedToDownload = true;
            }

            // Returns the master port id so that Online can pass it to DownloadToCpu.
            portId = portEtherNetIp.Id;
            return true;
        }
    }
}
