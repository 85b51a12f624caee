/*
 * Drives an I/O mapping grid, either for one EtherCAT device or for every device node on a
 * network, by wrapping each IoMappingInfo in a row view model held in a binding list. The
 * single-node constructor builds rows straight from that node's mapping list. The network
 * constructor first gathers a master list from all device nodes and then builds rows from it. Both
 * listen for collection changes on their sources, rebuild the rows and then call RefreshDataSource
 * so the grid redraws. AutoFillSymbol gives empty symbols sanitized, length-capped, de-duplicated
 * names that each device's CheckSymbolLegal callback must accept, and Dispose removes the handlers
 * that construction and rebuilds attached.
 */
using DevExpress.Utils.Extensions;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.IoMapping;
using System;
using System.Linq;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    /// <summary>
    /// Runs in one of two modes, fixed at construction: node mode when a node is given, network
    /// mode when only a network is given.
    /// </summary>
    internal class UserControl_IOMapping_ViewController : CommonEditAreaTreeList_ViewController<UserControl_IOMapping_ViewModel>
    {
        /// <summary>
        /// Null in network mode, and several branches use that null to tell the modes apart.
        /// </summary>
        private readonly NodeInfo_ECAT_DeviceBase _nodeInfo;
        /// <summary>
        /// Flat list of every mapping from every device node in network mode; null in node mode,
        /// which is how Dispose knows whether per-node unsubscription is needed.
        /// </summary>
        private readonly ObservableCollectionEx<IoMappingInfo> _ioMappingMasterList;
        /// <summary>
        /// True only in network mode, where it selects the all-devices branch of AutoFillSymbol.
        /// </summary>
        private readonly bool _autoFillSymbol;
        private readonly PelreLin.DranoVel.Network.EtherCAT.Network _network;
        /// <summary>
        /// The rows shown by the grid; rebuilt in place rather than replaced, so the binding to the
        /// grid stays attached.
        /// </summary>
        private BindingListEx<UserControl_IOMapping_ViewModel> _viewModelList;

        /// <summary>
        /// Node mode: rows come from the given node's own mapping list.
        /// </summary>
        public UserControl_IOMapping_ViewController(PelreLin.DranoVel.Network.EtherCAT.Network network, NodeInfo_ECAT_DeviceBase nodeInfo)
        {
            _autoFillSymbol = false;
            _network = network;
            _nodeInfo = nodeInfo;
            _ioMappingMasterList = null;
            _viewModelList = new BindingListEx<UserControl_IOMapping_ViewModel>();

            InitializeViewModel();

            // Any change to the node's mappings rebuilds the rows through CollectionChanged.
            if (nodeInfo != null)
                _nodeInfo.IoMapping.IoMappings.CollectionChanged += CollectionChanged;
        }

        /// <summary>
        /// Network mode: rows cover the mappings of every device node on the network.
        /// </summary>
        public UserControl_IOMapping_ViewController(PelreLin.DranoVel.Network.EtherCAT.Network network)
        {
            _autoFillSymbol = true;

            _network = network;
            _nodeInfo = null;
            _viewModelList = new BindingListEx<UserControl_IOMapping_ViewModel>();
            // Must follow the _network assignment, because the master list is gathered from
            // _network.Nodes.
            _ioMappingMasterList = GetIoMappingMasterList();

            InitializeViewModelMaster();

            // Adding or removing slaves also rebuilds the master list, which picks up the new node
            // set.
            if (_network != null)
                _network.Slaves.CollectionChanged += CollectionChanged;
        }

        public override bool CanUploadFromDevice => throw new NotImplementedException();

        public override bool CanDownloadToDevice => throw new NotImplementedException();

        public override BindingListEx<UserControl_IOMapping_ViewModel> ViewModelList => _viewModelList;

        /// <summary>
        /// Null when there is no node or the node has no IoMapping, so it is always null in network
        /// mode.
        /// </summary>
        private ObservableCollectionEx<IoMappingInfo> IoMappingList => this._nodeInfo?.IoMapping?.IoMappings;

        /// <summary>
        /// Colours come from the row itself; anything that is not a row of this kind gets no
        /// override colours.
        /// </summary>
        public override void GetCellColor(object viewModel, string columnFieldName, out CellForeColor? foreColor, out CellBackColor? backColor)
        {
            if (!(viewModel is UserControl_IOMapping_ViewModel model))
            {
                foreColor = null;
                backColor = null;
                return;
            }

            var (f, b) = model.GetCellColor(columnFieldName);
            foreColor = f;
            backColor = b;
        }

        /// <summary>
        /// Rows decide selectability per column; any other object is never selectable.
        /// </summary>
        public override bool IsCellContentSelectable(object viewModel, string columnFieldName)
        {
            if (!(viewModel is UserControl_IOMapping_ViewModel model))
                return false;

            return model.IsCellContentSelectable(columnFieldName);
        }

        /// <summary>
        /// Same delegation for editability; foreign objects are read-only.
        /// </summary>
        public override bool IsCellEditable(object viewModel, string columnFieldName)
        {
            if (!(viewModel is UserControl_IOMapping_ViewModel model))
                return false;

            return model.IsCellEditable(columnFieldName);
        }

        /// <summary>
        /// Tears down in reverse of setup: disposes rows, then detaches collection and
        /// CheckSymbolLegal handlers from the node, the network and, in network mode, every device
        /// node.
        /// </summary>
        public override void Dispose()
        {
            _viewModelList.ForEach((x) =>
            {
                x.Dispose();
            });

            if (_nodeInfo != null)
                _nodeInfo.IoMapping.IoMappings.CollectionChanged -= CollectionChanged;

            if (_network != null)
                _network.Slaves.CollectionChanged -= CollectionChanged;

            if (this.IoMappingList != null)
            {
                foreach (IoMappingInfo x in this.IoMappingList)
                    x.CheckSymbolLegal -= _nodeInfo.CheckSymbolLegal;
            }

            // Mirrors GetIoMappingMasterList, which subscribed to a node's collection only when it
            // had items, so the same Any() test is used here.
            if (_ioMappingMasterList != null)
            {
                foreach (IFieldBusNode node in _network.Nodes)
                {
                    if (!(node is NodeInfo_ECAT_DeviceBase ecat_node))
                        continue;

                    if (ecat_node == null)
                        continue;

                    if (ecat_node?.IoMapping != null)
                    {
                        if (ecat_node.IoMapping.IoMappings.Any())
                            ecat_node.IoMapping.IoMappings.CollectionChanged -= CollectionChanged;

                        foreach (IoMappingInfo x in ecat_node?.IoMapping?.IoMappings)
                            x.CheckSymbolLegal -= ecat_node.CheckSymbolLegal;
                    }
                }
            }

            // Drops the refresh callback so no grid refresh is requested after disposal.
            RefreshDataSource = null;
        }

        public override System.Threading.Tasks.Task<MyResult> UploadFromDeviceAsync()
        {
            throw new NotImplementedException();
        }

        public override System.Threading.Tasks.Task<MyResult> DownloadToDeviceAsync()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Blanks every row's symbol through its view model; AutoFillSymbol only fills empty
        /// symbols, so calling this first lets every symbol be regenerated.
        /// </summary>
        public void ClearSymbol()
        {
            foreach (UserControl_IOMapping_ViewModel viewModel in _viewModelList)
                viewModel.Symbol = string.Empty;
        }

        /// <summary>
        /// Fills only empty symbols; existing ones are kept. Each new symbol is cleaned up, capped
        /// at 40 characters, made unique against the current rows and then re-suffixed until the
        /// device's CheckSymbolLegal accepts it.
        /// </summary>
        public void AutoFillSymbol()
        {
            // Network mode walks every device node; otherwise the single node is used, and only
            // when its mapping is editable.
            if (_autoFillSymbol && _network != null && _nodeInfo == null)
            {
                // One counter shared by all devices, so numeric suffixes keep increasing across
                // the whole network.
                int extraCount = 0;
                foreach (IFieldBusNode node in _network.Nodes)
                {
                    // Only NodeInfo_ECAT_Device nodes are filled here, not every
                    // NodeInfo_ECAT_DeviceBase that the master list collects.
                    if (!(node is NodeInfo_ECAT_Device ecat_device)) continue;

                    if (ecat_device == null)
                        continue;

                    if (ecat_device?.IoMapping != null && ecat_device.IoMapping.IsEditable)
                    {
                        foreach (IoMappingInfo item in (ecat_device)?.IoMapping?.IoMappings)
                        {
                            if (string.IsNullOrEmpty(item.Symbol))
                            {
                                // For example, the name "Status Word.1" becomes "_Status_Word_1"
                                // after the replacement below.
                                string autoSymbol = "_" + item.Name;

                                autoSymbol = System.Text.RegularExpressions.Regex.Replace(autoSymbol, "[^A-Za-z0-9]", "_",
                                                        System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                                // Collapses runs such as "_A___B" to "_A_B" by repeating the
                                // replacement until no double underscore is left.
                                while (autoSymbol.Contains("__"))
                                {
                                    autoSymbol = autoSymbol.Replace("__", "_");
                                }
                                // Strips trailing underscores but never empties the string: "_"
                                // alone stays "_".
                                while (autoSymbol.Length > 1 && autoSymbol.Right(1).Equals("_"))
                                {
                                    autoSymbol = autoSymbol.Substring(0, autoSymbol.Length - 1);
                                }

                                int symbolMaxLength = 40;
                                int symbolLegalLength = 5;

                                // A 50-character symbol keeps its first 35 characters plus the
                                // counter padded to five digits, "00000" on first use, giving
                                // exactly 40.
                                if (autoSymbol.Length > symbolMaxLength)
                                {
                                    autoSymbol = autoSymbol.Substring(0, symbolMaxLength - symbolLegalLength) + extraCount.ToString().PadLeft(symbolLegalLength, '0');
                                    extraCount++;
                                    autoSymbol = autoSymbol.TrimEnd('_');
                                }

                                // Appends the next counter value until no row holds the same
                                // symbol, e.g. a taken "_Out" with the counter at 1 becomes
                                // "_Out00001".
                                while (_viewModelList.Any((x) => x.Symbol == autoSymbol))
                                {
                                    autoSymbol = autoSymbol.Substring(0, Math.Min(autoSymbol.Length, symbolMaxLength - symbolLegalLength)) + extraCount.ToString().PadLeft(symbolLegalLength, '0');
                                    extraCount++;
                                    autoSymbol = autoSymbol.TrimEnd('_');
                                }

                                // The device may reject a symbol for reasons this class cannot
                                // see; each rejection appends a fresh counter value, and the check
                                // blocks on the returned task's Result.
                                if (ecat_device.CheckSymbolLegal != null)
                                {
                                    while (!ecat_device.CheckSymbolLegal(item.Id, autoSymbol).Result)
                                    {
                                        autoSymbol = autoSymbol.Substring(0, Math.Min(autoSymbol.Length, symbolMaxLength - symbolLegalLength)) + extraCount.ToString().PadLeft(symbolLegalLength, '0');
                                        extraCount++;
                                        autoSymbol = autoSymbol.TrimEnd('_');
                                    }
                                }

                                // Written to the mapping item, not to a row.
                                item.Symbol = autoSymbol;
                            }
                        }
                    }
                }
            }
            else if (_nodeInfo.IoMapping.IsEditable)
            {
                // Node mode keeps its own counter, starting at zero on each call.
                int extraCount = 0;

                foreach (UserControl_IOMapping_ViewModel viewModel in _viewModelList)
                {
                    if (string.IsNullOrEmpty(viewModel.Symbol))
                    {
                        string autoSymbol = "_" + viewModel.Name;
                        // For these network types the symbol is built from station address,
                        // optional slot and entry name, e.g. station 1001, slot 2, entry
                        // "Statusword" gives "_1001_M2_Statusword".
                        if (_network is Network_50MC || _network is Network_ASFECAT)
                        {
                            if (viewModel.Item.DependingSlotIndex != null)
                                autoSymbol = $"_{_nodeInfo.Information.StationAddress}_M{viewModel.Item.DependingSlotIndex.Value}_{viewModel.Item.EntryName}";
                            else
                                autoSymbol = $"_{_nodeInfo.Information.StationAddress}_{viewModel.Item.EntryName}";
                        }

                        autoSymbol = System.Text.RegularExpressions.Regex.Replace(autoSymbol, "[^A-Za-z0-9]", "_",
                                                        System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                        while (autoSymbol.Contains("__"))
                        {
                            autoSymbol = autoSymbol.Replace("__", "_");
                        }
                        while (autoSymbol.Length > 1 && autoSymbol.Right(1).Equals("_"))
                        {
                            autoSymbol = autoSymbol.Substring(0, autoSymbol.Length - 1);
                        }

                        int symbolMaxLength = 40;
                        int symbolLegalLength = 5;

                        // Same 40-character cap as in network mode: 35 characters plus a
                        // five-digit counter.
                        if (autoSymbol.Length > symbolMaxLength)
                        {
                            autoSymbol = autoSymbol.Substring(0, symbolMaxLength - symbolLegalLength) + extraCount.ToString().PadLeft(symbolLegalLength, '0');
                            extraCount++;
                            autoSymbol = autoSymbol.TrimEnd('_');
                        }

                        // Duplicates first try a readable "_n" suffix. If "_Out" and "_Out_1" are
                        // taken, two rows start with "_Out", so the bound is 3; "_Out_1" is
                        // skipped and "_Out_2" chosen.
                        if (_viewModelList.Any((x) => x.Symbol == autoSymbol))
                        {
                            int repeatedCount = _viewModelList.Where((x) => x.Symbol.StartsWith(autoSymbol)).ToList().Count + 1;
                            for (int i = 1; i <= repeatedCount; i++)
                            {
                                string newAutoSymbol = $"{autoSymbol}_{i}";
                                if (!_viewModelList.Any((x) => x.Symbol == newAutoSymbol))
                                {
                                    autoSymbol = newAutoSymbol;
                                    break;
                                }
                            }
                        }

                        // Fallback when every "_n" candidate was taken: the numeric counter suffix
                        // is applied until the symbol is unique.
                        while (_viewModelList.Any((x) => x.Symbol == autoSymbol))
                        {
                            autoSymbol = autoSymbol.Substring(0, symbolMaxLength - symbolLegalLength) + extraCount.ToString().PadLeft(symbolLegalLength, '0');
                            extraCount++;
                            autoSymbol = autoSymbol.TrimEnd('_');
                        }

                        if (viewModel.Item is IoMappingInfo ioMappingInfo)
                        {
                            // Only full devices with a CheckSymbolLegal callback get the legality
                            // loop; other nodes keep the symbol as built.
                            if (_nodeInfo is NodeInfo_ECAT_Device deviceInfo && deviceInfo.CheckSymbolLegal != null)
                            {
                                while (!deviceInfo.CheckSymbolLegal(ioMappingInfo.Id, autoSymbol).Result)
                                {
                                    autoSymbol = autoSymbol.Substring(0, Math.Min(autoSymbol.Length, symbolMaxLength - symbolLegalLength)) + extraCount.ToString().PadLeft(symbolLegalLength, '0');
                                    extraCount++;
                                    autoSymbol = autoSymbol.TrimEnd('_');
                                }
                            }
                        }

                        // Assigned through the row, so later rows in the same loop see it in their
                        // uniqueness checks.
                        viewModel.Symbol = autoSymbol;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty list when there is no network. As a side effect, each device node's
        /// mapping collection is subscribed to, and each item's CheckSymbolLegal has the owning
        /// node's CheckSymbolLegal added, so callers must undo both later.
        /// </summary>
        private ObservableCollectionEx<IoMappingInfo> GetIoMappingMasterList()
        {
            ObservableCollectionEx<IoMappingInfo> results = new ObservableCollectionEx<IoMappingInfo>();

            if (_network == null)
                return results;

            foreach (IFieldBusNode node in _network.Nodes)
            {
                if (!(node is NodeInfo_ECAT_DeviceBase ecat_node))
                    continue;

                if (ecat_node == null)
                    continue;

                if (ecat_node?.IoMapping != null)
                {
                    // Only non-empty collections are subscribed, so a node whose mapping list
                    // starts empty does not trigger rebuilds through this handler.
                    if (ecat_node.IoMapping.IoMappings.Any())
                        ecat_node.IoMapping.IoMappings.CollectionChanged += CollectionChanged;

                    foreach (IoMappingInfo x in ecat_node?.IoMapping?.IoMappings)
                    {
                        // Lets each item reach the legality check of the node that owns it, even
                        // though rows from many nodes share one list.
                        x.CheckSymbolLegal += ecat_node.CheckSymbolLegal;

                        results.Add(x);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Detaches everything GetIoMappingMasterList attached before calling it again, then
        /// refills the existing master list object rather than replacing it.
        /// </summary>
        private void RebuildMasterList()
        {
            foreach (IFieldBusNode node in _network.Nodes)
            {
                if (!(node is NodeInfo_ECAT_DeviceBase ecat_node) || ecat_node.IoMapping == null)
                    continue;

                ecat_node.IoMapping.IoMappings.CollectionChanged -= CollectionChanged;
                foreach (IoMappingInfo x in ecat_node.IoMapping.IoMappings)
                    x.CheckSymbolLegal -= ecat_node.CheckSymbolLegal;
            }

            _ioMappingMasterList.Clear();
            foreach (IoMappingInfo x in GetIoMappingMasterList())
                _ioMappingMasterList.Add(x);

            // InitializeViewModelMaster returns early on an empty list, so stale rows must be
            // cleared here explicitly.
            if (_ioMappingMasterList.Any())
                InitializeViewModelMaster();
            else
                _viewModelList.Clear();
            // InitializeViewModelMaster leaves the reset to its caller, so one reset here covers
            // both branches.
            _viewModelList.ResetBindings();
        }

        private void InitializeViewModel()
        {
            // If the node has no mapping list, stale rows are cleared so the grid shows nothing.
            // The network view rebuilds its master list in CollectionChanged instead.
            if (IoMappingList == null && _viewModelList.Any())
                _viewModelList.Clear();

            if (IoMappingList == null)
                return;

            try
            {
                // Suppresses per-row notifications during the rebuild, and the finally block
                // restores them even if building a row throws.
                _viewModelList.RaiseListChangedEvents = false;
                _viewModelList?.Clear();

                foreach (IoMappingInfo item in IoMappingList)
                {
                    item.CheckSymbolLegal += _nodeInfo.CheckSymbolLegal;

                    UserControl_IOMapping_ViewModel viewModel = new UserControl_IOMapping_ViewModel(item,-1);
                    _viewModelList.Add(viewModel);
                }
            }
            finally
            {
                _viewModelList.RaiseListChangedEvents = true;
                // One reset notification replaces the many suppressed add events, so the grid
                // reloads once.
                _viewModelList.ResetBindings();
            }
        }

        /// <summary>
        /// Builds rows from the master list without touching CheckSymbolLegal, since
        /// GetIoMappingMasterList already attached it.
        /// </summary>
        private void InitializeViewModelMaster()
        {
            // Null in node mode and empty when no device has mappings; existing rows are then left
            // untouched.
            if (_ioMappingMasterList == null || !_ioMappingMasterList.Any())
                return;

            try
            {
                _viewModelList.RaiseListChangedEvents = false;
                _viewModelList?.Clear();
                foreach (IoMappingInfo item in _ioMappingMasterList)
                {
                    UserControl_IOMapping_ViewModel viewModel = new UserControl_IOMapping_ViewModel(item, -1);
                    _viewModelList.Add(viewModel);
                }
            }
            finally
            {
                // No reset is raised here; the network constructor runs before any binding exists,
                // and RebuildMasterList resets afterwards.
                _viewModelList.RaiseListChangedEvents = true;
            }
        }

        /// <summary>
        /// Shared handler for node mappings, per-node mappings in network mode and the network's
        /// slave list, so it rebuilds everything rather than applying the individual change.
        /// </summary>
        private void CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // A null node with a network means network mode; a null node without a network
                    // falls to InitializeViewModel, which then finds no mapping list.
                    if (_nodeInfo == null && _network != null)
                        RebuildMasterList();
                    else
                        InitializeViewModel();
                    // Asks the grid to redraw after the rows are rebuilt; null after Dispose.
                    RefreshDataSource?.Invoke();
                    break;
                default:
                    break;
            }
        }
    }

}
