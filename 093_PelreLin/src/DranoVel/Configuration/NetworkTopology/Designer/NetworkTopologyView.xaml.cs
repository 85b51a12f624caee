/*
 * Hosts the network topology designer: the XAML diagram control dcNWView is also the
 * NetworkTopologyViewModel, and this code-behind routes the diagram's item generation, editing,
 * mouse, keyboard, move and zoom events into that view model. When the binding behaviour generates
 * items, each node gets a template, and then ports, default horizontal network lines, interval
 * shapes and automatic connections are built. Flags on the view model, chiefly
 * IsUsedForDataExchange, IsLoadedFile and FirstOpenAfterLoadedFile, decide which of those steps
 * run on each pass. Zoom is kept in step both ways between the toolbar's percentage ZoomValue and
 * the diagram's ZoomFactor. IsClickOnBlank and IsEscPressed carry state from one input event to a
 * later one, and Dispose unhooks the handlers and disposes the toolbar view model, the view model
 * and the shared network data, doing nothing on a second call.
 */
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Diagram;

using PelreLin.DranoVel.Configuration.NetworkTopology.Model;

using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.DevExpressExtention.Diagram;
using PelreLin.DranoVel.DevExpressExtention.Diagram.Automation;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.Product.Device;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// NetworkTopologyView.xaml 的互動邏輯
    /// </summary>
    public partial class NetworkTopologyView : UserControl, IDisposable
    {
        #region Properties

        /// <summary>
        /// Holds the same object as the diagram control dcNWView, set in the constructor; the
        /// handlers below dereference it without a null check, so they expect it to be non-null
        /// until Dispose clears it.
        /// </summary>
        public NetworkTopologyViewModel NetworkTopologyViewModel { get; set; } = null;

        /// <summary>
        /// Network data passed into the constructor; item generation in data-exchange mode hands it
        /// to AutoConnectNetworkLines, and Dispose disposes it and sets it to null.
        /// </summary>
        public CommonNetworkData CommonNetworkData { get; set; }

        /// <summary>
        /// Set on every preview mouse-button press to whether the press missed all diagram items;
        /// ScrollViewer_GotMouseCapture reads it afterwards to decide whether to clear the device
        /// click state and the table focus.
        /// </summary>
        internal bool IsClickOnBlank { get; set; } = false;

        /// <summary>
        /// 是否按下 Esc Key。
        /// 如果為 true，ClosedEditor事件時，不用更新Connector text
        /// </summary>
        internal bool IsEscPressed { get; set; } = false;

        /// <summary>
        /// Becomes true on the first ItemsGenerated pass that gets past the early return and goes
        /// back to false only in Dispose, so readers can tell that the topology has been bound at
        /// least once.
        /// </summary>
        public bool IsNetworkTopologyFinishBound { get; private set; } = false;

        #endregion

        #region Private Variables

        /// <summary>
        /// Guards Dispose so that the unsubscription and disposal run at most once.
        /// </summary>
        private bool disposedValue = false;
        /// <summary>
        /// The Layout key for "Network configuration - Topology" Layout instance
        /// </summary>
        private readonly string NWCONFIG_TOPOLOGY_KEY = "NWC_NetworkConfiguration_Topology";

        /// <summary>
        /// This char '/' is used as separator of line uid for port which connect to COM port.
        /// </summary>
        readonly char SLASH = Convert.ToChar(47);

        //Zoom調整目標只設定一次不重複設定
        private bool isFisrt = true;
        #endregion

        #region Contructor

        /// <summary>
        /// NetworkTopologyView 建構函式
        /// </summary>
        /// <param name="commonNetworkData"></param>
        /// <param name="isUploadingDataExchangStatus"></param>
        public NetworkTopologyView(CommonNetworkData commonNetworkData, bool isUploadingDataExchangStatus = false)
        {
            // Must run first, because dcNWView and NWViewBindingBehavior, used below and in
            // Dispose, are created from the XAML.
            this.InitializeComponent();
            //仕様書中要求Driver Selector Toolbox展示的是支援網絡Selector，將工具加入到Shapes工具中。
            //註冊Diagram自訂屬性
            DiagramControl.ItemTypeRegistrator.Register(typeof(DiagramConnectorEx));
            // Register custom Automation Peers for all available Diagram UI elements.
            DiagramAutomationPeersCreator.Default.RegisterDefaultAutomationPeers();
            // The data is stored before the view model is initialized with it; the uploading flag
            // is passed through to InitViewModel unchanged.
            this.CommonNetworkData = commonNetworkData;
            this.dcNWView.InitViewModel(commonNetworkData, isUploadingDataExchangStatus);
            // The diagram control itself serves as the view model, so the DataContext and every
            // handler below reach the control through this property.
            this.NetworkTopologyViewModel = this.dcNWView;
            this.DataContext = this.NetworkTopologyViewModel;
            // The toolbar view is built with the view model, and its DataContext is then read back
            // as the toolbar view model; if that DataContext is of another type, the as-cast
            // leaves NetworkTopologyDesignerToolBarVM null.
            this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarView = new NetworkTopologyDesignerToolBarView(this.NetworkTopologyViewModel);
            this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarVM = this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarView.DataContext as NetworkTopologyDesignerToolBarViewModel;
        }

        #endregion

        #region Events

        /// <summary>
        /// NWViewBindingBehavior_GenerateItem：加載模板，根據之前保存的模板配置動態加載控件
        /// </summary>
        /// <param name="sender">
        /// object，發送事件的對象。如果是NetworkTopologyView發送的事件，
        /// 則sender = NetworkTopologyViewModel。如果是DiagramDataBindingBehavior發送的，則sender = DiagramDataBindingBehavior。</param>
        /// <param name="e">DiagramGenerateItemEventArgs，DiagramGenerateItemEventArgs，事件內容</param>
        private void NWViewBindingBehavior_GenerateItem(object sender, DiagramGenerateItemEventArgs e)
        {
            // Only items whose data object is a NetworkNodeInfo are given a template here; for any
            // other data object e.Item is left untouched.
            NetworkNodeInfo nodeInfo = e.DataObject as NetworkNodeInfo;
            if (nodeInfo != null)
            {
                // Templates are checked in order: a model on the right or left side of the main
                // rack gets SCMContainer unless the page is used for data exchange, then a node
                // not above the line gets the below-line template, then a device accepted by
                // DeviceOption.IsDvpSxxDevice gets the CmtAtR variant, and anything else gets
                // NormalContainer. For example, a side-of-rack model on a data-exchange page falls
                // through to the later checks.
                if (nodeInfo.IsModelRightLeftSideOfMainRack && !this.NetworkTopologyViewModel.IsUsedForDataExchange)
                {
                    e.Item = e.CreateItemFromTemplate("SCMContainer");
                }
                else if (!this.NetworkTopologyViewModel.GetIsAboveLine(nodeInfo))
                {
                    e.Item = e.CreateItemFromTemplate("NormalContainerBelowLine");
                }
                else if (nodeInfo.DeviceDescription != null && DeviceOption.IsDvpSxxDevice(nodeInfo.DeviceDescription.Product.ProdSeries, nodeInfo.DeviceDescription.Product.ProdType))
                {
                    e.Item = e.CreateItemFromTemplate("NormalContainerCmtAtR");
                }
                else
                {
                    e.Item = e.CreateItemFromTemplate("NormalContainer");
                }
            }
        }

        /// <summary>
        /// dcNWView_ItemsGenerated：當添加自定義模板後，記錄加載的控件字典。
        /// </summary>
        /// <param name="sender">object，發送事件的對象。如果是NetworkTopologyView發送的事件，則sender = NetworkTopologyView。
        /// 如果是DiagramDataBindingBehavior發送的，則sender = DiagramDataBindingBehavior。</param>
        /// <param name="e">DiagramItemsGeneratedEventArgs，事件內容</param>
        private void DiagramDataBindingBehavior_ItemsGenerated(object sender, DiagramItemsGeneratedEventArgs e)
        {
            // Any exception from the generation steps is caught below, where the loading indicator
            // is stopped and the error is logged, so the steps already done stay applied and the
            // exception does not leave this event.
            try
            {
                // Time.Measure runs the whole body under this handler's name; a return inside the
                // lambda leaves only the lambda, which here means skipping everything that
                // follows.
                Time.Measure(() =>
                {
                    if (this.NetworkTopologyViewModel != null)
                    {
                        // More than one generated item is treated as a full load, so ports and
                        // positions are regenerated for all items; one or zero items take the
                        // incremental branch below.
                        if (e.GeneratedItems.Count > 1)
                        {
                            UIFrameworkManager.LoadingDecoratorManager.Start(LoadState.Loading);
                            // if more than 1 item refresh all items,don't need to move.
                            this.NetworkTopologyViewModel.GeneratePortsAndUpdatePositions();
                            // The zoom is queued on the dispatcher and runs after this handler
                            // finishes, so its rounded value replaces the unrounded ZoomFactor
                            // written at the end of the handler; for example, a ZoomValue of
                            // 87.456 ends up as 0.87.
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // The zoom factor is taken from the toolbar value, as a percentage.
                                var toolBarVM = this.NetworkTopologyViewModel?.NetworkTopologyDesignerToolBarVM as NetworkTopologyDesignerToolBarViewModel;
                                if (toolBarVM != null)
                                {
                                    this.AdjustZoomFactor(toolBarVM.ZoomValue / 100.0);
                                }
                            }));
                        }
                        else
                        {
                            // When the first-open flag is still false and no layout is stored
                            // under NWCONFIG_TOPOLOGY_KEY, the handler returns before starting the
                            // loading indicator, so none of the later steps run on that pass,
                            // including the IsNetworkTopologyFinishBound update.
                            if (!this.NetworkTopologyViewModel.FirstOpenAfterLoadedFile
                                && UIFrameworkManager.LayoutManager.Layouts.FirstOrDefault(layout => layout.Key == NWCONFIG_TOPOLOGY_KEY) == null)
                            {
                                // 只有第一次開此頁面是Layout為null，跳過
                                return;
                            }
                            else
                            {
                                // With zero generated items, FirstOrDefault passes null to
                                // GeneratePortsAndUpdatePositions.
                                UIFrameworkManager.LoadingDecoratorManager.Start(LoadState.Loading);
                                // generate 1 item
                                this.NetworkTopologyViewModel.GeneratePortsAndUpdatePositions(e.GeneratedItems.FirstOrDefault());
                            }
                        }

                        // Data-exchange pages skip the CANopen and interval-shape steps and use
                        // AutoConnectNetworkLines with the shared data instead.
                        if (!(this.NetworkTopologyViewModel.IsUsedForDataExchange))
                        {
                            //開啟新專案VERTICAL_INTERVAL
                            if (e.GeneratedItems.Count > 0)
                            {
                                // A project that was not loaded from a file and whose items
                                // contain no connector at all has its CANopen network info
                                // initialized once items arrive.
                                if (!this.NetworkTopologyViewModel.IsLoadedFile && !this.NetworkTopologyViewModel.Items.OfType<DiagramConnector>().Any())
                                {
                                    this.NetworkTopologyViewModel.InitCANopenNetworkInfos(null, this.NetworkTopologyViewModel.IsLoadedFile);
                                }
                            }
                        }

                        //拖拽DefaultInterval：New/Open專案初始化每條水平NWline，並給Shapes添加垂直NWline
                        this.GenerateDefaultNetworkLines();

                        // These steps run after GenerateDefaultNetworkLines, so the horizontal
                        // lines they lay out against are already in Items.
                        if (!(this.NetworkTopologyViewModel.IsUsedForDataExchange))
                        {
                            //開啟新專案進入網絡頁面回到初始狀態
                            if (e.GeneratedItems.Count > 0)
                            {
                                this.NetworkTopologyViewModel.GenerateIntervalShapes();

                                this.NetworkTopologyViewModel.UpdateDeviceNWInfoOnNetwork();

                                //拖拽Shapes：New/Open專案拖拽Shapes調整網絡位置
                                foreach (DiagramItem item in e.GeneratedItems)
                                {
                                    // A node marked IsFirstCreated is selected, gets the same
                                    // handling as a left-button press and is scrolled into view;
                                    // clearing the flag means this happens only on the first
                                    // generation that includes it.
                                    if (item != null
                                        && item.DataContext != null
                                        && item.DataContext is NetworkNodeInfo
                                        && (item.DataContext as NetworkNodeInfo).IsFirstCreated)
                                    {
                                        this.NetworkTopologyViewModel.SelectItem(item);
                                        this.NetworkTopologyViewModel.SetDeviceLeftButtonDownClickEvent(item);
                                        this.NetworkTopologyViewModel.BringSelectionIntoView();
                                        (item.DataContext as NetworkNodeInfo).IsFirstCreated = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            //各支援數據交換的網絡頁面配置Shapes
                            if (e.GeneratedItems.Count > 0)
                            {
                                // IsDataExchangeCollectionChanged is set to true after the
                                // auto-connection, for whatever reads it next.
                                this.NetworkTopologyViewModel.AutoConnectNetworkLines(this.CommonNetworkData);
                                this.NetworkTopologyViewModel.IsDataExchangeCollectionChanged = true;
                            }
                        }

                        // 如果連架構時有產生裝置就需要做架構整理
                        if (e.GeneratedItems.Count > 0)
                        {
                            //進入網絡頁面位置初始化提示
                            //不是頁面第一次加載都執行
                            if (!this.NetworkTopologyViewModel.FirstOpenAfterLoadedFile)
                            {
                                //开启新专案，设定未进行ProjectExplorer的非离线操作
                                this.NetworkTopologyViewModel.UpdateDeviceNWInfoOnNetwork();

                                // Only a loaded file gets its network lines auto-connected and the
                                // toolbar's network check run; RTU lines and online status are
                                // synced for new and loaded projects alike, and setting
                                // FirstOpenAfterLoadedFile stops this block from running on later
                                // generations.
                                if (this.NetworkTopologyViewModel.IsLoadedFile)
                                {
                                    this.NetworkTopologyViewModel.AutoConnectNetworkLines();
                                    this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarVM.OnNWCheck();
                                }

                                this.NetworkTopologyViewModel.AutoConnectRTULines();
                                this.NetworkTopologyViewModel.SyncOnlineStatusForTolologyInit();
                                this.NetworkTopologyViewModel.FirstOpenAfterLoadedFile = true;
                            }
                            // Set whenever items were generated, whether or not the first-open
                            // block above ran.
                            this.NetworkTopologyViewModel.FirstOpenAfterUploaded = true;
                        }
                        else
                        {
                            //開啟新專案，此時尚未放入NW Line Shapes
                            if (!this.NetworkTopologyViewModel.FirstOpenAfterLoadedFile)
                            {
                                // Even with no items the first-open flag is set, so a later
                                // single-item generation no longer takes the early return.
                                this.NetworkTopologyViewModel.FirstOpenAfterLoadedFile = true;
                            }
                        }

                        // These steps run on every pass that gets past the early return, including
                        // passes with no generated items.
                        this.NetworkTopologyViewModel.HighlightMasterPortInTopologyUI();
                        this.NetworkTopologyViewModel.SubscribeDeviceCommentChangedEvenets(e.GeneratedItems);

                        // From here on, a change to the toolbar's ZoomValue reaches
                        // AdjustZoomFactor through this handler; Dispose detaches it.
                        this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarVM.PropertyChanged += NetworkTopologyDesignerToolBarVM_PropertyChanged;

                        if (!this.IsNetworkTopologyFinishBound)
                        {
                            this.IsNetworkTopologyFinishBound = true;
                        }
                        UIFrameworkManager.LoadingDecoratorManager.Stop(LoadState.Render);
                        //只有非使用数据交换才需要调整
                        if (isFisrt && !this.NetworkTopologyViewModel.IsUsedForDataExchange)
                        {
                            // Cleared before the work is queued, so the arrangement is scheduled
                            // once per view, and only on a page not used for data exchange.
                            isFisrt = false;
                            //让UI调整到合适的位置
                            Task.Run(() =>
                            {
                                // Task.Run followed by Dispatcher.Invoke sends the work back to
                                // the UI thread as a separate operation rather than running it
                                // inside this handler; devices are reordered first, and then the Y
                                // positions of every network line are recomputed by line ID.
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    //整理连线和UI顺序一致
                                    this.NetworkTopologyViewModel.ArrangeNetworkDevicesUI();
                                    //将内容重新计算并整理Y坐标
                                    foreach (NetworkLineInfo info in this.NetworkTopologyViewModel.NetworkLines)
                                    {
                                        this.NetworkTopologyViewModel.CheckAndIncreasingNWLines(info.NetworkLineID);
                                    }
                                });
                            });
                        }
                        // Written directly, without the two-decimal rounding of AdjustZoomFactor,
                        // so a toolbar ZoomValue of 125 gives 1.25; the cast assumes the toolbar
                        // view model is a NetworkTopologyDesignerToolBarViewModel.
                        this.NetworkTopologyViewModel.ZoomFactor = (this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarVM as NetworkTopologyDesignerToolBarViewModel).ZoomValue / 100.0;
                    }
                }, nameof(DiagramDataBindingBehavior_ItemsGenerated));
            }
            catch (Exception ex)
            {
                // Stops the same Render state as the normal path, so the indicator does not stay
                // up after a failure.
                UIFrameworkManager.LoadingDecoratorManager.Stop(LoadState.Render);
                NWMessageLog.WriteErrorLogMessage(true, true, "", ex);
            }
        }

        /// <summary>
        /// GenerateDefaultNetworkLines：New/Open專案初始化每條水平NWline，並給Shapes添加垂直NWline
        /// </summary>
        private void GenerateDefaultNetworkLines()
        {
            // Set to false as soon as one expected line Uid is already present, which also ends
            // the loop; connector events and the model are wired only when the loop runs to the
            // end without meeting an existing line.
            bool isAllDefaultLinesExisted = true;

            // usedForDataExchange時，最多只有1條（網絡不需要多條），否則就算現有數量少時，預設也要有5條（做畫面切換時，有地方drop shape，不然畫面就會fail）
            int networkLineCount = this.NetworkTopologyViewModel.IsUsedForDataExchange ? 1 :
                                                         (this.NetworkTopologyViewModel.NetworkLines.Count > 5 ? this.NetworkTopologyViewModel.NetworkLines.Count : 5);

            // Lines are numbered from 1. On a data-exchange page only NetworkLine_1 is checked;
            // otherwise at least five are checked, or the current NetworkLines count when that is
            // higher, so 7 lines give NetworkLine_1 to NetworkLine_7.
            for (int i = 1; i <= networkLineCount; i++)
            {
                // 若沒既有的line，才新增default lines;
                string nwLineUid = string.Format("NetworkLine_{0}", i.ToString());
                // Lookup is by Uid among connectors only. With no lines yet, all five are created;
                // with NetworkLine_1 and NetworkLine_2 present, the loop recalculates
                // NetworkLine_1 and stops; with only NetworkLine_2 present, NetworkLine_1 is
                // created and the loop stops at NetworkLine_2.
                if (!this.NetworkTopologyViewModel.Items.Any(item => (item is DiagramConnector) && item.Uid == nwLineUid))
                {
                    // A designer line runs from x=120 to x=1000 at y = 330 + i ×
                    // HORIZONTAL_LINES_SPACE, so each line sits one spacing below the previous
                    // one, while the data-exchange line is fixed at y=405. The line is dashed and
                    // cannot be moved, rerouted or resized, but its text stays editable.
                    DiagramConnectorEx diagramConnectorEX = new DiagramConnectorEx()
                    {
                        CustomStyleId = "textLeftStyle",
                        Uid = nwLineUid,
                        BeginPoint = this.NetworkTopologyViewModel.IsUsedForDataExchange ? new Point(120, 405) :
                                                            new Point(120, 330 + i * this.NetworkTopologyViewModel.HORIZONTAL_LINES_SPACE),
                        EndPoint = this.NetworkTopologyViewModel.IsUsedForDataExchange ? new Point(1000, 405) :
                                                            new Point(1000, 330 + i * this.NetworkTopologyViewModel.HORIZONTAL_LINES_SPACE),
                        EndArrow = null,
                        BeginArrowSize = new Size(5, 5),
                        EndArrowSize = new Size(5, 5),
                        CanMove = false,
                        CanChangeRoute = false,
                        CanEdit = true,
                        CanResize = false,

                        Stroke = NetworkDataAPI.GetDefaultNetworkLineColor(),
                        StrokeDashArray = new DoubleCollection() { 10, 10 }
                    };
                    // The automation ID equals the Uid, so UI automation finds each line under the
                    // same name the code uses.
                    AutomationProperties.SetAutomationId(diagramConnectorEX, nwLineUid);

                    // 如果當下沒有足夠的table，會先把default line給補上，後面也不用再作確認了。
                    // defaultLines最後會給所有shape加上了rightside的線，這邊確認用
                    this.NetworkTopologyViewModel.Items.Add(diagramConnectorEX);
                    if (!this.NetworkTopologyViewModel.defaultLines.ContainsKey(330 + i * this.NetworkTopologyViewModel.HORIZONTAL_LINES_SPACE))
                    {
                        this.NetworkTopologyViewModel.defaultLines.Add(330 + i * this.NetworkTopologyViewModel.HORIZONTAL_LINES_SPACE, nwLineUid);
                    }
                    //Line資料中Position為flash位置，計算每條Line的真實位置
                    this.NetworkTopologyViewModel.CheckAndIncreasingNWLines(nwLineUid);
                }
                else
                {
                    //Line資料中Position為flash位置，計算每條Line的真實位置
                    this.NetworkTopologyViewModel.CheckAndIncreasingNWLines(nwLineUid);
                    isAllDefaultLinesExisted = false;
                    break;
                }
            }

            if (isAllDefaultLinesExisted)
            {
                this.NetworkTopologyViewModel.SetNetworkLinesConnectorEventsAndModel();
            }
        }

        /// <summary>
        /// 比例尺ZoomFactor改變，View調整ZoomFactor。
        /// </summary>
        /// <param name="sender">object，發送事件對象，是DiagramControl</param>
        /// <param name="e">PropertyChangedEventArgs，事件內容</param>
        private void NetworkTopologyDesignerToolBarVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ZoomValue changes are handled; the sender is cast to the concrete toolbar view
            // model, and a percentage such as 150 becomes a factor of 1.5.
            if (this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarVM != null && e.PropertyName == "ZoomValue")
            {
                double zoomValue = (sender as NetworkTopologyDesignerToolBarViewModel).ZoomValue;
                AdjustZoomFactor(zoomValue / 100.0);
            }
        }

        /// <summary>
        /// dcNWView_CustomLayoutItems：Diagram自定義佈局控制，返回空畫布
        /// </summary>
        /// <param name="sender">object，發送事件對象，是DiagramControl</param>
        /// <param name="e">DiagramCustomLayoutItemsEventArgs，事件內容</param>
        private void DiagramDataBindingBehavior_CustomLayoutItems(object sender, DiagramCustomLayoutItemsEventArgs e)
        {
            // Marking the event handled skips the diagram's automatic layout, so items keep the
            // positions the view model assigns.
            e.Handled = true;
        }

        /// <summary>
        /// 调整Diagram縮放比例，限制呈現比例範圍
        /// </summary>
        /// <param name="zoomFactor"> 縮放比例 </param>
        private void AdjustZoomFactor(double zoomFactor = 0)
        {
            if (this.NetworkTopologyViewModel != null)
            {
                // Rounding to two decimals keeps the factor at whole percentages, so 0.87456
                // becomes 0.87; the default argument of 0 is passed through as a zero factor.
                zoomFactor = Math.Round(zoomFactor, 2);

                this.NetworkTopologyViewModel.ZoomFactor = zoomFactor;
            }
        }

        /// <summary>
        /// 调整鼠标中心点，恢复原內容的左上角
        /// 使页面滚动定位到指定位置对齐。
        /// </summary>
        private void AdjustScrollPosition()
        {
            if (this.NetworkTopologyViewModel != null)
            {
                // Aligns the page to the top and stretched horizontally, then centres the view on
                // the point (250, 330).
                this.NetworkTopologyViewModel.AlignPage(HorizontalAlignment.Stretch, VerticalAlignment.Top);
                Point pt = new Point(250, 330);    // 默认线接点的中心
                this.NetworkTopologyViewModel.ScrollToPoint(pt, HorizontalAlignment.Center, VerticalAlignment.Center);
            }
        }

        /// <summary>
        ///  滚动调整鼠标停止时， 鼠標指針變化事件，選取與移動都會觸發的
        /// </summary>
        /// <param name="sender">ScrollViewer</param>
        /// <param name="e">MouseEventArgs</param>
        private void ScrollViewer_GotMouseCapture(object sender, MouseEventArgs e)
        {
            // Acts only when the last preview press hit no item; a capture whose source is exactly
            // a ScrollViewer is ignored, while any other source, including a type derived from
            // ScrollViewer, clears the device click state and the table focus.
            if (this.IsClickOnBlank)
            {
                if (e.Source.GetType() != typeof(ScrollViewer))
                {
                    this.NetworkTopologyViewModel.ClearDeviceLeftButtonDownClickEvent();

                    this.NetworkTopologyViewModel.NetworkTableViewModel?.ClearFocus();
                }
            }
        }

        /// <summary>
        /// dcNWView_ShowingEditor：給所有Connecter進行名稱配置，可以進行文本編輯
        /// 只條件允許時編輯網絡名稱，支援通訊的RTU編輯名稱。
        /// 修改主站名對樣板頁籤和編輯器頁籤進行後續處理。
        /// </summary>
        /// <param name="sender">object，發送事件的對象。如果是NetworkTopologyView發送的事件，則sender = NetworkTopologyView。
        /// 如果是NetworkTopologyViewModel發送的，則sender = NetworkTopologyViewModel。
        /// 如果是DiagramControl發送的，則sender = DiagramControl。</param>
        /// <param name="e">DiagramShowingEditorEventArgs，事件内容</param>
        private void dcNWView_ShowingEditor(object sender, DiagramShowingEditorEventArgs e)
        {
            // 1. 網路線可以編輯text（開放給用戶可以顯示線的名稱）
            if (e.Item is DiagramConnector)
            {
                // A connector's text is editable only when its Uid has no '/' separator and its
                // Name is non-empty, so connectors whose Uid contains the slash and connectors
                // with an empty Name are refused.
                var isNWLineText = e.Item.Uid.IndexOf(SLASH) < 0 && e.Item.Name != string.Empty;

                // 2. 只有connector(is线），可以進入編輯text
                if (isNWLineText)
                {
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }

            //只条件允许时编辑网络名称，支援通訊的RTU編輯名稱
            var networkNodeInfo = e.Item.DataContext as NetworkNodeInfo;
            // This check runs for every item; connectors and shapes without a NetworkNodeInfo get
            // true and keep the decision above, so this step can only cancel editing, never
            // re-enable it.
            if (!IsDeviceNameEditable(networkNodeInfo))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// dcNWView_ClosedEditor：修改主站名對樣板頁籤和編輯器頁籤進行後續處理
        /// </summary>
        /// <param name="sender">object，發送事件的對象。如果是NetworkTopologyView發送的事件，則sender = NetworkTopologyView。
        /// 如果是NetworkTopologyViewModel發送的，則sender = NetworkTopologyViewModel。
        /// 如果是DiagramControl發送的，則sender = DiagramControl。</param>
        /// <param name="e">DiagramClosedEditorEventArgs，事件内容</param>
        private void dcNWView_ClosedEditor(object sender, DiagramClosedEditorEventArgs e)
        {
            // 網路線可以編輯text（開放給用戶可以顯示線的名稱）
            if (e.Item is DiagramConnector)
            {
                // 1. 線
                // 2. 內部線(ex. 27W-A01_0#_N_27W-A01_1#_1.ddl)類型，代表realIO and virtualIO中間的line。此類line沒真正的data對應，所以Name/Content參數都是@“”
                var isNWLineText = e.Item.Uid.IndexOf(SLASH) < 0 && e.Item.Name != string.Empty;

                // Text reaches the model only when the editor reports a change and editing was not
                // ended with Escape; CRLF pairs are stripped, so "Line\r\nA" is saved as "LineA".
                if (isNWLineText && e.ValueChanged)
                {
                    #region 文本顯示改變後的處理方式

                    DiagramConnector connector = e.Item as DiagramConnector;

                    // IsEscPressed is not cleared on this path; it stays as set until the next
                    // Escape or Return press, or until a shape content change consumes it.
                    if (IsEscPressed == false)
                    {
                        string content = e.NewValue.Replace("\r\n", "");
                        this.NetworkTopologyViewModel.UpdateConnectedHorNwLineName(connector, content);
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// dcNWView_ItemContentChanged：Diagram中Shape控件Item某個屬性改變時的事件，進行修改設備名稱的操作。
        /// 1. 設備名：要管控
        /// 2. NetworkLine的Content：不可能空白
        /// </summary>
        /// <param name="sender"> object，发送事件的对象。如果是NetworkTopologyView发送的事件，则sender = NetworkTopologyView。
        ///如果是NetworkTopologyViewModel发送的，则sender = NetworkTopologyViewModel。
        ///如果是DiagramControl发送的，则sender = DiagramControl。。 </param>
        /// <param name="e"> DiagramItemContentChangedEventArgs，事件内容 </param>
        private void dcNWView_ItemContentChanged(object sender, DiagramItemContentChangedEventArgs e)
        {
            // For a shape, Escape restores the old content and clears the flag, consuming it;
            // otherwise the cleaned name goes to CheckAndUpdateDeviceNameByUsers together with the
            // old value. A connector always gets its old content back here, and its new text
            // reaches the model only through dcNWView_ClosedEditor.
            if (e.Item is DiagramShape)
            {
                var shape = e.Item as DiagramShape;

                if (IsEscPressed == true)
                {
                    //按下ESC鍵
                    shape.Content = e.OldValue;
                    IsEscPressed = false;
                    return;
                }

                //實時更新設備名稱到資料模型
                string content = e.NewValue.Replace("\r\n", "");
                this.NetworkTopologyViewModel.CheckAndUpdateDeviceNameByUsers(shape, content, e.OldValue);
            }
            else if ((e.Item is DiagramConnector))
            {
                (e.Item as DiagramConnector).Content = e.OldValue;
            }
        }

        /// <summary>
        /// dcNWView_PreviewMouseDoubleClick：產品拖拽到畫布產生的item，雙擊後顯示出屬性對話方塊介面，可以配置產品的通訊。
        /// 網絡線雙擊異常
        /// </summary>
        /// <param name="sender">object，發送事件的對象，是NetworkTopologyViewModel</param>
        /// <param name="e">MouseButtonEventArgs，事件內容</param>
        private void dcNWView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hit-testing uses the pointer position relative to the diagram; nothing happens for
            // empty space, a non-left button or a connector.
            DiagramItem hitItem = this.NetworkTopologyViewModel.CalcHitItem(e.GetPosition(this.NetworkTopologyViewModel));
            if (hitItem == null || e.ChangedButton != MouseButton.Left || hitItem is DiagramConnector)
            {
                return;
            }

            //非綁定Model 的DiagramShape，跳過跳過
            if (hitItem is DiagramShape && hitItem.Tag == null)
            {
                // A shape with no Tag is not bound to a device; on a data-exchange page the
                // double-click is marked handled, and elsewhere it is left to the diagram's
                // default handling.
                if (this.NetworkTopologyViewModel.IsUsedForDataExchange)
                {
                    e.Handled = true;
                }
            }
            else
            {

                // Any other hit item, including a non-shape item with no Tag, goes to
                // SetDeviceDoubleClickEvent.
                this.NetworkTopologyViewModel.SetDeviceDoubleClickEvent();

            }
        }

        /// <summary>
        /// dcNWView_PreviewMouseButtonDown：鼠標左鍵按下選擇Shape。替換模板點擊事件。
        /// </summary>
        /// <param name="sender">object，发送事件的对象。如果是NetworkTopologyView发送的事件，则sender = NetworkTopologyView。
        /// 如果是NetworkTopologyViewModel发送的，则sender = NetworkTopologyViewModel。
        /// 如果是DiagramControl发送的，则sender = DiagramControl。</param>
        /// <param name="e">MouseButtonEventArgs，发送事件的对象</param>
        private void dcNWView_PreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs for any mouse button; a hit item gets the left-button-down handling, and
            // IsClickOnBlank records a miss for the later mouse-capture handler.
            DiagramItem hitItem = this.NetworkTopologyViewModel.CalcHitItem(e.GetPosition(this.NetworkTopologyViewModel));

            if (hitItem != null)
            {
                this.NetworkTopologyViewModel.SetDeviceLeftButtonDownClickEvent(hitItem);
            }

            this.IsClickOnBlank = hitItem == null;
        }

        /// <summary>
        /// dcNWView_AddingNewItem：網絡拖拽的時候新連線開發才觸發，工具拖拽後產生新"Shape"和""連接線 "
        /// </summary>
        /// <param name="sender">object，发送事件的对象，是NetworkTopologyViewModel</param>
        /// <param name="e">DiagramAddingNewItemEventArgs，事件内容</param>
        private void dcNWView_AddingNewItem(object sender, DiagramAddingNewItemEventArgs e)
        {
            // The event is always cancelled, so the diagram never inserts the new item or
            // connection itself; on the designer page HandleNewConnections deals with it, and on a
            // data-exchange page the drop is discarded.
            if (!this.NetworkTopologyViewModel.IsUsedForDataExchange)
            {
                this.NetworkTopologyViewModel.HandleNewConnections(e);
            }

            e.Cancel = true;
        }

        /// <summary>
        /// dcNWView_ItemsMoving：portcollection這邊連接時，數量不一致的話，會移到整數。
        //在進行敞開(開始移動)/關閉 (結束移動)的操作下， 最開始move的時候觸發，其余的Move都不会触发，列出選取的物件按鍵的時候，會觸發這問文
        /// 針對Shape的移動的事件             
        /// </summary>
        /// <param name="sender">object，发送事件的对象，是NetworkTopologyViewModel</param>
        /// <param name="e">DiagramItemsMovingEventArgs，事件內容</param>
        private void dcNWView_ItemsMoving(object sender, DiagramItemsMovingEventArgs e)
        {
            // During the Continue stage a drag of more than one item is cancelled before the view
            // model sees it; when the event is already cancelled this check is bypassed and
            // HandleItemMoving still runs.
            if (e.Stage == DiagramActionStage.Continue)
            {
                if (e.Items.Count > 1 && !e.Cancel)
                {
                    // 每次一次只能拖拉一個item
                    e.Cancel = true;
                    return;
                }

                // 開始Move Item後，先針對item做些檢查，有異常行為，則做cancel
                this.NetworkTopologyViewModel.HandleItemMoving(e);
            }
            else if (e.Stage == DiagramActionStage.Finished)
            {
                //更新連線與Shape左上角定位點之間的線
                this.NetworkTopologyViewModel.HandleItemMoved(e);
                // The finished move is marked cancelled only after HandleItemMoved has processed
                // it.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// dcNWView_CustomCursor：在拖动过程中更改鼠标样式，In case when we cannot drop selected shapes.
        /// </summary>
        /// <param name="sender">object，发送事件的对象，是NetworkTopologyViewModel</param>
        /// <param name="e">DiagramCustomCursorEventArgs，事件內容</param>
        private void dcNWView_CustomCursor(object sender, DiagramCustomCursorEventArgs e)
        {
            // The cursor is changed only when a drop is not allowed; otherwise the diagram keeps
            // its own cursor.
            if (!this.NetworkTopologyViewModel.CheckCanBeDrop())
            {
                e.Cursor = Cursors.No;
            }
        }

        /// <summary>
        /// dcNWView_PreviewKeyDown：預覽按下某些鍵時執行的事件，預覽整個控件不是單個控件（手柄、連接器等）。
        /// </summary>
        /// <param name="sender">object，發送事件的對象，是NetworkTopologyViewModel</param>
        /// <param name="e">KeyEventArgs，事件內容</param>
        private void dcNWView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // H is caught and deliberately does nothing; F2 starts in-place editing unless the
            // primary selection is a shape whose NetworkNodeInfo maps to a device that
            // IsDeviceNameEditable rejects.
            if (e.Key == Key.H)
            {
                // 避免二次按下H鍵，出現訊息提示
            }
            else if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                // The Shift state is kept on the view model between this handler and
                // dcNWView_PreviewKeyUp.
                this.NetworkTopologyViewModel.IsActiveShift = true;
            }
            else if (e.Key == Key.F2)
            {
                // A selection that is not a shape, or a shape without a DataContext, goes straight
                // to editing.
                if (dcNWView.PrimarySelection is DiagramShape)
                {
                    var shapeItem = dcNWView.PrimarySelection as DiagramShape;
                    if (shapeItem.DataContext != null)
                    {
                        var networkNodeInfo = shapeItem.DataContext as NetworkNodeInfo;
                        if (!IsDeviceNameEditable(networkNodeInfo))
                        {
                            return;
                        }
                    }
                }
                this.NetworkTopologyViewModel.Controller.StartInplaceEditing();
            }
            // 問題: ESC鍵事件只有在畫布的context menu打開時才有作用，所以無法作控制全域ESC事件
            else if (e.Key == Key.Escape || e.Key == Key.Return)
            {
                // Escape and Return both end editing, but only Escape sets IsEscPressed and Return
                // clears it; the flag is set before FinishInplaceEditing, so the editor events
                // raised while finishing already see it.
                this.IsEscPressed = (e.Key == Key.Escape);
                this.NetworkTopologyViewModel.Controller.FinishInplaceEditing();
            }
        }

        /// <summary>
        /// dcNWView_PreviewKeyUp:函数套装函数，鼠标和键盘事件，预览键盘键弹起，预览方法的基本处理实现。方法在基于传入的参数之后引发一个PreviewEvent事件。
        /// 可参见私有虚拟方法预览键弹起（KeyEventArgs）它执行键首相关动作。预览比如键按下不是聚焦于文件的只读模式下有效。如果他没有聚焦，该文件是只读模式，将设置成true参数中的Handled属性。
        /// </summary>
        /// <param name="sender">object，发送事件的对象，是NetworkTopologyViewModel</param>
        /// <param name="e">KeyEventArgs，事件內容</param>
        private void dcNWView_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.H)
            {
                // 避免二次按下H鍵，出現訊息提示
            }
            else if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                // Releasing Shift clears the flag set in dcNWView_PreviewKeyDown; H is ignored
                // here as well.
                this.NetworkTopologyViewModel.IsActiveShift = false;
            }
        }

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="sender">object，发送事件的对象，是NetworkTopologyViewModel</param>
        /// <param name="e">MouseEventArgs，事件內容</param>
        private void dcNWView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // On every preview mouse move the view model chooses the active tool.
            this.NetworkTopologyViewModel.SetActiveTool(e);
        }

        /// <summary>
        /// 以Ctrl+滾輪縮放時，同步工具列的縮放值
        /// </summary>
        /// <param name="sender">object，發送事件的對象，是NetworkTopologyViewModel</param>
        /// <param name="e">DiagramZoomFactorChangedEventArgs，事件內容</param>
        private void dcNWView_ZoomFactorChanged(object sender, DiagramZoomFactorChangedEventArgs e)
        {
            // Only zoom changes made while Ctrl is held, such as Ctrl+wheel, are copied back to
            // the toolbar as a percentage, so 1.237 becomes 123.7; if the toolbar then raises
            // PropertyChanged, AdjustZoomFactor sets the diagram to 1.24. Changes made without
            // Ctrl are not echoed back.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarVM.ZoomValue = e.NewValue * 100.0;
            }
        }

        /// <summary>
        /// 设备名更改状态检查
        /// </summary>
        /// <param name="networkNodeInfo">NetworkNodeInfo，需设备名更改检测的项</param>
        /// <returns>需设备名更改的状态结果</returns>
        private bool IsDeviceNameEditable(NetworkNodeInfo networkNodeInfo)
        {
            // Names are editable by default: a null node, or one with no entry in
            // NetworkModelMappedIDeviceDic, returns true, and a mapped device is editable only
            // while IsASDASoftAliveForDevice reports no active link.
            if (networkNodeInfo != null)
            {
                if (this.NetworkTopologyViewModel.NetworkModelMappedIDeviceDic.ContainsKey(networkNodeInfo))
                {
                    IDevice device = this.NetworkTopologyViewModel.NetworkModelMappedIDeviceDic[networkNodeInfo];

                    //是否ASDA As/At Read/Write是否正在連線
                    var isLinked = this.NetworkTopologyViewModel.IsASDASoftAliveForDevice(device);

                    return !isLinked;
                }
            }

            return true;
        }
        #endregion
        #region IDisposable
        /// <summary>
        /// The first call unhooks the binding behaviour events, the scroll viewer capture handler
        /// and the toolbar zoom handler, disposes the toolbar view model, the view model and
        /// CommonNetworkData, and resets the flags; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                NWViewBindingBehavior.GenerateItem -= NWViewBindingBehavior_GenerateItem;
                NWViewBindingBehavior.ItemsGenerated -= DiagramDataBindingBehavior_ItemsGenerated;
                NWViewBindingBehavior.CustomLayoutItems -= DiagramDataBindingBehavior_CustomLayoutItems;

                // The toolbar handler is removed before the toolbar view model is disposed and
                // cleared, and both happen before the view model itself is disposed.
                if (this.NetworkTopologyViewModel != null)
                {
                    if (NetworkTopologyViewModel.ScrollViewer != null)
                    {
                        NetworkTopologyViewModel.ScrollViewer.GotMouseCapture -= ScrollViewer_GotMouseCapture;
                    }

                    if (this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarVM != null)
                    {
                        this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarVM.PropertyChanged -= NetworkTopologyDesignerToolBarVM_PropertyChanged;
                        this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarVM.Dispose();
                        this.NetworkTopologyViewModel.NetworkTopologyDesignerToolBarVM = null;
                    }

                    // After this the property is null, and the handlers that use it expect it to
                    // be non-null, so they must not run past this point.
                    this.NetworkTopologyViewModel.Dispose();
                    this.NetworkTopologyViewModel = null;
                }

                this.CommonNetworkData?.Dispose();
                this.CommonNetworkData = null;
                this.IsClickOnBlank = false;
                this.IsNetworkTopologyFinishBound = false;
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
        }

        #endregion
    }
}
