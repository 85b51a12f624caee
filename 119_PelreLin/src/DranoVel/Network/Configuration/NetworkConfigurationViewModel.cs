/*
 * Hosts a network configuration document that pairs a topology view with a table view, supplies
 * the device toolbox and a standard fieldbus tab, and passes toolbox clicks and drops on to
 * listeners. Toolbox items and the tab list are built on first request and then reused, and both
 * are withheld while the topology view model is used for data exchange. When either view gets
 * focus, FocusView is set to it, and command routing then asks that view's data context for a
 * handler. A language change either renames the data exchange document or refreshes toolbox texts,
 * and disposal detaches handlers and view references. NetworkTopologyView must be set before the
 * toolbox, tab, inactivation or language code runs, because each casts it and reads its view model
 * without a null check.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Network.Configuration
{
    public class NetworkConfigurationViewModel : DeviceDocumentPanel, IToolBoxFunction, IToolBoxTabExtend, IShowToolBox, ICommandRerouter
    {
        /// <summary>
        /// Network device tree shown in the toolbox. A list passed to the constructor is used only
        /// until GetToolboxItems finds an event flag unset, which replaces it with a fresh list
        /// from ProductListManager.
        /// </summary>
        private List<ProdListToolBoxItem> toolboxItems;
        /// <summary>
        /// Stays null until GetTabItems first runs. While the document is not used for data
        /// exchange, it holds one standard fieldbus tree.
        /// </summary>
        private List<IToolBoxTabItemViewModel> tabItemList;
        private ITreeNodeItem topologyNodeItem;

        /// <summary>
        /// These flags make GetToolboxItems register each handler with ProductListManager only
        /// once. RefreshToolboxItems registers both handlers again and leaves the flags as they
        /// are.
        /// </summary>
        private bool isSetDoubleClickEvent;
        private bool isSetDragDropEvent;

        #region Event
        public event EventHandler<ProductListEventArgs> ClickEventTrigger;
        public event EventHandler<ProductListEventArgs> DragDropEventTrigger;
        #endregion

        #region Properties
        public object FocusView
        {
            get { return GetProperty(() => FocusView); }
            set { SetProperty(() => FocusView, value); }
        }

        public object NetworkTopologyView
        {
            get { return GetProperty(() => NetworkTopologyView); }
            set
            {
                // Unhooks the old control before the new one is stored, so a replaced view no
                // longer moves FocusView. OnNetworkTopologyViewChanged then hooks the new control.
                if (NetworkTopologyView != value && NetworkTopologyView != null)
                {
                    (NetworkTopologyView as UserControl).GotFocus -= NetworkTopologyView_GotFocus;
                }
                this.SetProperty(() => NetworkTopologyView, value, OnNetworkTopologyViewChanged);
            }
        }

        public object NetworkTableView
        {
            get { return GetProperty(() => NetworkTableView); }
            set
            {
                // Follows the same steps as the topology setter: the old table control is unhooked
                // here, and OnNetworkTableViewChanged hooks the new one.
                if (NetworkTableView != value && NetworkTableView != null)
                {
                    (NetworkTableView as UserControl).GotFocus -= NetworkTableView_GotFocus;
                }
                this.SetProperty(() => NetworkTableView, value, OnNetworkTableViewChanged);
            }
        }

        /// <summary>
        /// Returns a fixed key. Any value assigned through the setter is ignored.
        /// </summary>
        public string ToolBoxKey { get { return "BOP_TB_NW_Devicelist_tab1"; } set { } }
        #endregion

        public NetworkConfigurationViewModel(ITreeNodeItem topologyNodeItem, List<ProdListToolBoxItem> toolboxItems)
        {
            this.toolboxItems = toolboxItems;
            IsEnableDisposeWhenClosed = false;
            if (topologyNodeItem != null)
            {
                this.topologyNodeItem = topologyNodeItem;
                // Key and ContentId are copied from the tree node, so the document is tied to that
                // node. The tooltip delegate reads the node's layer display name each time it is
                // asked.
                this.Key = topologyNodeItem.Key;
                this.ContentId = topologyNodeItem.ContentId;
                this.GetNodeFullPath = GetToolTip;
                ReloadToolTip();
            }
            isSetDoubleClickEvent = false;
            isSetDragDropEvent = false;
            // OnDispose removes both of these subscriptions.
            Inactivated += NetworkConfigurationViewModel_Inactivated;
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        private object GetToolTip()
        {
            return topologyNodeItem?.GetTreeNodeLayerDisplayName();
        }

        public IEnumerable<IToolBoxItem> GetToolboxItems()
        {
            List<ProdListToolBoxItem> result = new List<ProdListToolBoxItem>();
            Time.Measure(() =>
            {
                // In data exchange mode, result is set to null, so no device toolbox is offered.
                if (!(NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel.IsUsedForDataExchange)
                {
                    // The list is reloaded whenever either handler is still unregistered. For
                    // example, on the first call both flags are false, so GetAllNodes runs and
                    // both handlers are registered. On later calls both flags are true and the
                    // list is non-null, so the cached list is returned.
                    if (toolboxItems == null || !isSetDoubleClickEvent || !isSetDragDropEvent)
                    {
                    Time.Measure(() =>
                    {
                        toolboxItems = ProductListManager.GetAllNodes(ProductNodeType.NetworkDevice);
                    }, "GetAllNodes");
                    }
                    Time.Measure(() =>
                    {
                        if (!isSetDoubleClickEvent)
                        {
                            ProductListManager.SetDoubleClickEventForHW(DoubleClickEvent);
                            isSetDoubleClickEvent = true;
                        }
                    }, "SetDoubleClickEvent");
                    Time.Measure(() =>
                    {
                        if (!isSetDragDropEvent)
                        {
                            ProductListManager.SetDragDropEvent(DragDropEvent);
                            isSetDragDropEvent = true;
                        }
                    }, "SetDragDropEvent");
                    result = toolboxItems;
                }
                else
                {
                    result = null;
                }
            }, "GetToolboxItems");

            return result;
        }

        /// <summary>
        /// Reloads the device list and re-registers both handlers without checking the flags. This
        /// call also reads the topology view model, so NetworkTopologyView must already be set.
        /// </summary>
        public void RefreshToolboxItems()
        {
            if (!(NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel.IsUsedForDataExchange)
            {
                toolboxItems = ProductListManager.GetAllNodes(ProductNodeType.NetworkDevice);
                ProductListManager.SetDoubleClickEventForHW(DoubleClickEvent);
                ProductListManager.SetDragDropEvent(DragDropEvent);
            }
        }

        private void DoubleClickEvent(object sender, ProductListEventArgs e)
        {
            // The document shows a loading state while the listeners of the public trigger run. It
            // is cleared after they return.
            UpdateLoadingView(true);
            ClickEventTrigger?.Invoke(sender, e);
            UpdateLoadingView(false);
        }

        private void DragDropEvent(object sender, ProductListEventArgs e)
        {
            UpdateLoadingView(true);
            DragDropEventTrigger?.Invoke(sender, e);
            UpdateLoadingView(false);
        }

        public IEnumerable<IToolBoxTabItemViewModel> GetTabItems()
        {
            {
                Time.Measure(() =>
                {
                    // Only show standard fieldbus when not use network table for data exchange.
                    if (!(NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel.IsUsedForDataExchange)
                    {
                        // The standard fieldbus tab is built only once. Later calls return the
                        // same list until RefreshTabItems rebuilds it.
                        if (tabItemList == null)
                        {
                            tabItemList = new List<IToolBoxTabItemViewModel>();

                            var standardListTree = new ToolBoxUseTreeStruct(UIFrameworkManager.LanguageManager.GetString("NWC_StandardList"))
                            {
                                Key = "NWC_StandardList"
                            };
                            // The third-party handlers passed in here send a double click or a
                            // drop on a standard device into AddEdsDeviceIntoTopology.
                            standardListTree.AddNodes(ProductListManager.GetStandardFieldbusDevices(ThirdPartyDoubleClickEvent, ThirdPartyDragDropEvent));
                            new DIATreeView(standardListTree);
                            tabItemList.Add(standardListTree);
                        }
                    }
                    else
                    {
                        // In data exchange mode, a new empty list replaces any existing tabs on
                        // every call. Because that list is not null, a later call outside data
                        // exchange does not rebuild the tab.
                        tabItemList = new List<IToolBoxTabItemViewModel>();
                    }
                }, "GetTabItems");

                return tabItemList;
            }
        }

        public void RefreshTabItems()
        {
            // Only show standard fieldbus when not use network table for data exchange.
            if (!(NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel.IsUsedForDataExchange)
            {
                // Needs tabItemList to be non-null, so GetTabItems must have run first. The list
                // is cleared and one rebuilt standard tree is added.
                tabItemList.Clear();
                var standardListTree = new ToolBoxUseTreeStruct(UIFrameworkManager.LanguageManager.GetString("NWC_StandardList"))
                {
                    Key = "NWC_StandardList"
                };
                standardListTree.AddNodes(ProductListManager.GetStandardFieldbusDevices(ThirdPartyDoubleClickEvent, ThirdPartyDragDropEvent));
                new DIATreeView(standardListTree);
                tabItemList.Add(standardListTree);
            }
        }

        private void ThirdPartyDoubleClickEvent(object sender, ProductListEventArgs e)
        {
            AddEdsDeviceIntoTopology(e);
        }

        private void ThirdPartyDragDropEvent(object sender, ProductListEventArgs e)
        {
            AddEdsDeviceIntoTopology(e);
        }

        private void AddEdsDeviceIntoTopology(ProductListEventArgs e)
        {
            NetworkTopologyViewModel viewModel = (NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel;
            // While the topology is online, the device is not added. A warning is shown and the
            // method returns before the loading decorator starts.
            if (viewModel.IsTopologyOnline)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_TURN_OFF_ONLINE_RUN"),
                    UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                    string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Cancel_Ok);
                return;
            }

            UIFrameworkManager.LoadingDecoratorManager.Start();
            ProdListToolBoxItem prod = e.ProdListData;
            // CANopen products are passed whole to the view model. Every other fieldbus type goes
            // through an EDS lookup by name.
            if (prod.FieldBusType == PelreLin.DranoVel.ProjectFile.Latest.FieldbusType.CANopen)
            {
                viewModel.SetEDSDeviceNameAndAddIntoTopology(prod);
            }
            else
            {
                // A new GUID gives the node an identity, and its EDS info is looked up from the
                // product's EDS name. The node is used only for the scanner check and the
                // auto-connect call below.
                NetworkNodeInfo networkNodeInfo = new NetworkNodeInfo()
                {
                    DeviceId = Guid.NewGuid().ToString(),
                    EDSNetworkNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(prod.EDSName),
                    ProductClass = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.NotDeviceProduct
                };

                // The null-conditional chain passes null to the scanner check if the EDS lookup
                // returned nothing.
                if (NetworkDataAPI.CheckIsFieldbusSCM(networkNodeInfo?.EDSNetworkNodeInfo?.EdsName))
                {
                    // This part is meant for scanner connection
                    viewModel.AutoConnectToEIPMaster(networkNodeInfo);
                }
                else
                {
                    // If it is a "normal" EIP device
                    viewModel.SetEDSDeviceNameAndAddIntoTopology(prod.EDSName, newProdType: null);
                }
            }
            // Stops the decorator that was started above, on every path that gets past the online
            // check.
            UIFrameworkManager.LoadingDecoratorManager.Stop();
        }

        private void OnNetworkTopologyViewChanged()
        {
            if (NetworkTopologyView != null)
            {
                (NetworkTopologyView as UserControl).GotFocus += NetworkTopologyView_GotFocus;
            }
        }

        private void OnNetworkTableViewChanged()
        {
            if (NetworkTableView != null)
            {
                (NetworkTableView as UserControl).GotFocus += NetworkTableView_GotFocus;
            }
        }

        /// <summary>
        /// Both states use the same loading resource key. Only the state value changes.
        /// </summary>
        public void UpdateLoadingView(bool isDisplay)
        {
            if (isDisplay)
            {
                SetLoadState(new LoadStateEventArgs(LoadState.Loading, "BOP_Loading"));
            }
            else
            {
                SetLoadState(new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
            }
        }

        private void NetworkTopologyView_GotFocus(object sender, RoutedEventArgs e)
        {
            // The focused control becomes FocusView, and GetCommandHandler routes commands through
            // its data context.
            this.FocusView = sender;
        }

        private void NetworkTableView_GotFocus(object sender, RoutedEventArgs e)
        {
            this.FocusView = sender;
        }

        private void NetworkConfigurationViewModel_Inactivated(object sender, System.EventArgs e)
        {
            // When the document becomes inactive, this resets transient editing state: the line
            // hint toggle, the H hot key and its highlighting, any in-place edit and the
            // selection.
            NetworkTopologyViewModel vm = (this.NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel;
            if (vm != null)
            {
                NetworkTopologyDesignerToolBarViewModel hintVm = (vm.NetworkTopologyDesignerToolBarView as FrameworkElement).DataContext as NetworkTopologyDesignerToolBarViewModel;
                if (hintVm != null)
                {
                    hintVm.IsChecked_NWLineHint = false;
                }
                vm.IsActiveHotKey_H = false;
                vm.CleanHotKeyHighlighter();
                vm.Controller.FinishInplaceEditing();
                vm.ClearSelection();
            }
        }

        private void LanguageManager_LanguageChanged(object sender, System.EventArgs e)
        {
            NetworkTopologyViewModel vm = (this.NetworkTopologyView as NetworkTopologyView).NetworkTopologyViewModel;
            if (vm != null)
            {
                if (vm.IsUsedForDataExchange)
                {
                    // Only the part after the last underscore is localized. For example,
                    // "Net_Table" splits to "Net" and "Table", and "Table" is replaced by the
                    // NWC_DataExTable string. String.Replace changes every occurrence of that
                    // segment. A name with no underscore is replaced as a whole.
                    var titleArray = DisplayName.Split('_');
                    DisplayName = DisplayName.Replace(titleArray.LastOrDefault(), UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"));
                    this.ToolTip = DisplayName;
                }
                else
                {
                    // Outside data exchange mode, both toolbox sources get new texts before the
                    // base class is told about the change.
                    UpdateToolBoxDescription();
                    UpdateThirdPartyToolBoxDescription();
                    OnLanguageChanged();
                }
            }
        }

        private void UpdateToolBoxDescription()
        {
            // The culture name is turned into an enum name: "en-US" becomes "en_us" and is parsed
            // without regard to case. If LanguageType has no matching member, the descriptions are
            // left as they are.
            if (toolboxItems != null && toolboxItems.Count > 0
                && System.Enum.TryParse(UIFrameworkManager.LanguageManager.CurrentCulture.Name.Replace("-", "_").ToLower(), true, out LanguageType currentLanguageType))
            {
                foreach (var item in toolboxItems)
                {
                    UpdateToolboxSingleItemDescription(item, currentLanguageType);
                }
            }
        }

        private void UpdateToolboxSingleItemDescription(ProdListToolBoxItem deviceItem, LanguageType currentLanguageType)
        {
            // Folder node
            if (deviceItem.Nodes.Count() > 0)
            {
                foreach (var item in deviceItem.Nodes)
                {
                    var item2 = (ProdListToolBoxItem)item;
                    UpdateToolboxSingleItemDescription(item2, currentLanguageType);
                }
            }
            else
            {
                if (deviceItem != null && deviceItem.ProductDescriptionLangDict != null && deviceItem.ProductDescriptionLangDict.ContainsKey(currentLanguageType))
                {
                    deviceItem.Description = deviceItem.ProductDescriptionLangDict[currentLanguageType];
                    // DisplayContent turns each literal backslash-n pair in the stored text into a
                    // real line break. Description keeps the raw text.
                    deviceItem.DisplayContent = deviceItem.ProductDescriptionLangDict[currentLanguageType].Replace(@"\n", "\n");
                }
            }
        }

        private void UpdateThirdPartyToolBoxDescription()
        {
            if (tabItemList != null && tabItemList.Count > 0)
            {
                // Only the first tab is updated, and it is cast to ToolBoxUseTreeStruct, which is
                // how GetTabItems and RefreshTabItems build it.
                foreach (var standardVm in (tabItemList.FirstOrDefault() as ToolBoxUseTreeStruct).Items)
                {
                    UpdateThirdPartyToolboxSingleItemDescription(standardVm as ProdListToolBoxItem);
                }
            }
        }

        private void UpdateThirdPartyToolboxSingleItemDescription(ProdListToolBoxItem deviceItem)
        {
            // Folder node
            if (deviceItem.Nodes.Count() > 0)
            {
                foreach (var item in deviceItem.Nodes)
                {
                    var item2 = (ProdListToolBoxItem)item;
                    UpdateThirdPartyToolboxSingleItemDescription(item2);
                }
            }
            else
            {
                // Only EtherNetIP leaves are relabeled. Leaves of other fieldbus types keep their
                // current text.
                if (deviceItem != null && deviceItem.FieldBusType == PelreLin.DranoVel.ProjectFile.Latest.FieldbusType.EtherNetIP)
                {
                    // The version is the text after the last colon once all spaces are removed.
                    // For example, "EIP Version: 1.2" becomes "EIPVersion:1.2", which yields
                    // "1.2". Text with no colon is used whole.
                    var tmpStr = (deviceItem.DisplayContent).ToString().Replace(" ", "");
                    deviceItem.DisplayContent = $"{UIFrameworkManager.LanguageManager.GetString("NWC_EIP")} {UIFrameworkManager.LanguageManager.GetString("EPT_Version")}: {tmpStr.Split(':').LastOrDefault()}";
                }
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Removes the two handlers that the constructor attached.
            Inactivated -= NetworkConfigurationViewModel_Inactivated;
            UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
            //remove current UIElement reference to avoid memeory leak.
            FocusView = null;
            // Clearing the DataContext drops the view's link to its view model. Setting both views
            // to null then runs their setters, which unhook GotFocus.
            if (NetworkTopologyView != null)
            {
                (NetworkTopologyView as NetworkTopologyView).DataContext = null;
            }
            NetworkTopologyView = null;
            NetworkTableView = null;
        }

        #region 實作ICommandRerouter.GetCommandHandler
        /// <summary>
        /// 是否支援該指令由誰負責 Handle
        /// </summary>
        /// <param name="command">指令</param>
        /// <returns>支援 Command 的 Handler</returns>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // The handler comes from the focused view's data context when that context is an
            // ICommandRerouter. If nothing is focused or the context is of another type, null is
            // returned.
            return ((this.FocusView as UserControl)?.DataContext as ICommandRerouter)?.GetCommandHandler(command);
        }
        #endregion 實作ICommandRerouter.GetCommandHandler

        #region Print
        public override bool PrintDocument(object sender)
        {
            // Printing is handed to the topology view's data context, cast to
            // NetworkTopologyViewModel.
            return ((this.NetworkTopologyView as UserControl)?.DataContext as NetworkTopologyViewModel).PrintDocument(sender);
        }

        public override bool CanPrintDocument(object sender)
        {
            return true;
        }
        #endregion 
    }
}
