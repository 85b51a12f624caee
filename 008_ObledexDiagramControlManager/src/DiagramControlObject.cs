/*
 * Keeps the diagram editor's document tabs for one station in step with that station's network
 * model. The Show methods find an existing tab by what its diagram view shows, and either refocus
 * it, activate it, or ask the document factory for a new one. Switching to another tab is refused
 * while the UI is online. Collection-change handlers on the station's networks, nodes and bus
 * connections close tabs whose subject has been removed. Dispose detaches those handlers and
 * closes the network-related tabs.
 */
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.PlcTagView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Station;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Obledex.Diagram.ControlManager
{
    /// <summary>
    /// Binds one station to a shared DocumentManager. The constructor subscribes to the station's
    /// collections and Dispose must run to release them; until then the handlers keep this object
    /// reachable from the station.
    /// </summary>
    public class DiagramControlObject : IDisposable
    {
        private readonly DocumentManager _documentManager;
        private readonly StationBase _stationBase;
        /// <summary>
        /// Read on every Show call, so the online check always uses the current UI state rather
        /// than the state at construction.
        /// </summary>
        private readonly Func<UiState> _getUiState;
        /// <summary>
        /// Builds new network, device and tag view tabs. Callers here rely on it to add the tab to
        /// the same DocumentManager, so GetAllDocuments finds it later.
        /// </summary>
        private readonly ICreateDocument _createDocument;

        public DiagramControlObject(DocumentManager documentManager, StationBase stationBase, Func<UiState> getUiState, ICreateDocument createDocument)
        {
            _documentManager = documentManager;
            _stationBase = stationBase;
            _getUiState = getUiState;
            _createDocument = createDocument;

            // Networks added later are hooked by Networks_CollectionChanged. The loop below covers
            // only the networks present now.
            _stationBase.Networks.CollectionChanged += Networks_CollectionChanged;

            foreach (var network in _stationBase.Networks)
            {
                // Every network's node list is watched. Connection lists are watched only on
                // bus-type networks, the only type that exposes them here.
                network.Nodes.CollectionChanged += Nodes_CollectionChanged;
                if (network is NetworkBusType busType)
                {
                    busType.Connections.CollectionChanged += Connections_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Finds the tab showing the requested network, or creates one, then moves the focus in the
        /// active view to the requested node and module. When isNeedToSwitchTab is true, it also
        /// selects innerTab in the edit area.
        /// </summary>
        public void ShowNetworkView(ShowNetworkViewEventArgs showNetworkViewEventArgs, bool isNeedToSwitchTab, EditAreaInnerTab innerTab)
        {
            var network = _stationBase.Networks.FirstOrDefault(x => x.Id == showNetworkViewEventArgs.NetworkId);
            // Tabs are matched by the NetworkId of their diagram view, so a network has at most
            // one tab found here. Docked documents come before floating ones in GetAllDocuments,
            // so a docked match wins.
            var existingDocument = GetAllDocuments().FirstOrDefault(x => x.Tag is IDiagramViewContainer container && container.GetDiagramViewBase() is NetworkViewBase viewBase && viewBase.NetworkId == network.Id);

            // Refocusing inside the tab that is already active is allowed even when online. Only a
            // change of tab is blocked below.
            if (existingDocument != null && GetActiveDocument() == existingDocument)
            {
                DidActiveTabChanged();
                return;
            }

            if (_getUiState.Invoke() == UiState.Online)
            {
                Log.Write(Level.Warning, Message.MessageTurnOffOnlineModeFirstToSwitchTab);
                return;
            }

            // An existing but inactive tab is brought to the front instead of opening a duplicate.
            if (existingDocument != null)
            {
                _documentManager.View.Controller.Activate(existingDocument);
            }
            else
            {
                _createDocument.CreateNetworkViewTab(network);
            }

            // Runs against whatever diagram view is active after activation or creation, not
            // necessarily the one just looked up.
            DidActiveTabChanged();

            // Shared tail of every successful path. A null active view, such as a document without
            // a diagram container Tag, makes it a no-op.
            void DidActiveTabChanged()
            {
                var activeDiagramView = GetActiveDiagramView();

                if (activeDiagramView == null)
                {
                    return;
                }

                // The protocol is taken from the active view itself, so the focus target always
                // matches that view's protocol.
                activeDiagramView.UpdateFocus(new BuildingBlock
                {
                    NodeId = showNetworkViewEventArgs.NodeId,
                    ModuleId = showNetworkViewEventArgs.ModuleId,
                    Protocol = activeDiagramView.ProtocolType
                }, true);

                if (activeDiagramView is NetworkViewBase networkViewBase && isNeedToSwitchTab)
                {
                    networkViewBase.ShowEditAreaFocusPage(innerTab);
                }
            }
        }

        /// <summary>
        /// Same flow as ShowNetworkView, but device tabs are keyed by the node their view currently
        /// focuses on. The focus carries rack and slot as well as node and module.
        /// </summary>
        public void ShowDeviceView(ShowDeviceViewEventArgs showDeviceViewEventArgs, bool isNeedToSwitchTab, EditAreaInnerTab innerTab)
        {
            // Only views whose DiagramView is DeviceView count. Their CurrentFocus.NodeId
            // identifies which device the tab shows.
            var existingDocument = GetAllDocuments().FirstOrDefault(x =>
                    x.Tag is IDiagramViewContainer container &&
                    container.GetDiagramViewBase().DiagramView == DiagramView.DeviceView &&
                    container.GetDiagramViewBase().CurrentFocus.NodeId == showDeviceViewEventArgs.NodeId);

            if (existingDocument != null && GetActiveDocument() == existingDocument)
            {
                DidActiveTabChanged();
                return;
            }

            if (_getUiState.Invoke() == UiState.Online)
            {
                Log.Write(Level.Warning, Message.MessageTurnOffOnlineModeFirstToSwitchTab);
                return;
            }

            if (existingDocument != null)
            {
                _documentManager.View.Controller.Activate(existingDocument);
            }
            else
            {
                var newDocument = _createDocument.CreateDeviceViewTab(showDeviceViewEventArgs.NodeId);
                // For a non-master node, the new tab's caption follows the node's EtherNetIP
                // settings. The master node's caption is left as created.
                var nodeOperator = _stationBase.GetNodeOperator(showDeviceViewEventArgs.NodeId);

                if (!nodeOperator.Node.IsMasterNode())
                {
                    var etherNetIp = nodeOperator.GetMainModuleBase().FieldBus.EtherNetIp;
                    // Any property change rewrites the caption. For example, renaming the device
                    // to "Line2" yields the RtuConfig text followed by " (Line2)".
                    etherNetIp.PropertyChanged += (s, e) =>
                    {
                        newDocument.Caption = $"{UserInterface.RtuConfig} ({etherNetIp.UserDefineName})";
                    };
                }

            }

            DidActiveTabChanged();

            void DidActiveTabChanged()
            {
                var activeDiagramView = GetActiveDiagramView();

                if (activeDiagramView == null)
                {
                    return;
                }

                // No Protocol is set here, unlike the network case. Device focus is addressed by
                // node, rack, module and slot index.
                activeDiagramView.UpdateFocus(new BuildingBlock()
                {
                    NodeId = showDeviceViewEventArgs.NodeId,
                    RackId = showDeviceViewEventArgs.RackId,
                    ModuleId = showDeviceViewEventArgs.ModuleId,
                    SlotIndex = showDeviceViewEventArgs.SlotIndex
                }, true);

                if (activeDiagramView is DeviceViewBase deviceViewBase && isNeedToSwitchTab)
                {
                    deviceViewBase.ShowEditAreaFocusPage(innerTab);
                }
            }
        }

        /// <summary>
        /// Tag-view tabs are identified by their hosted control and station id, not by a Tag
        /// container. Unlike the other Show methods, nothing is refocused when the tab is already
        /// active.
        /// </summary>
        public void ShowPLCTagView(ShowPLCTagViewEventArgs showPLCTagViewEventArgs)
        {
            var existingDocument = GetAllDocuments().FirstOrDefault(x => x.Control is UserControl_PlcTagView plcTagForm && plcTagForm.StationId == showPLCTagViewEventArgs.StationId);

            if (existingDocument != null && GetActiveDocument() == existingDocument)
            {
                return;
            }

            if (_getUiState.Invoke() == UiState.Online)
            {
                Log.Write(Level.Warning, Message.MessageTurnOffOnlineModeFirstToSwitchTab);
                return;
            }

            if (existingDocument != null)
            {
                _documentManager.View.Controller.Activate(existingDocument);
            }
            else
            {
                var newDocument = _createDocument.CreateTagViewTab(showPLCTagViewEventArgs.StationId);
                // The newly created tag tab is activated explicitly, which the network path does
                // not do after creating its tab.
                _documentManager.View.Controller.Activate(newDocument);
            }
        }

        /// <summary>
        /// Only documents whose Tag is a diagram container for this station are closed. Other
        /// stations' tabs and documents without such a Tag stay open.
        /// </summary>
        public void CloseAllTabs()
        {
            // The filtered set is materialized before any Close call, so closing tabs cannot
            // disturb the enumeration.
            GetAllDocuments()
                .Where(x => x.Tag is IDiagramViewContainer container && (container).GetDiagramViewBase().StationId == _stationBase.Id)
                .ToList().ForEach(x => _documentManager.View.Controller.Close(x));
        }

        /// <summary>
        /// Handlers are detached first so no collection event reaches this object while tabs are
        /// being closed.
        /// </summary>
        public void Dispose()
        {
            _stationBase.Networks.CollectionChanged -= Networks_CollectionChanged;

            foreach (var network in _stationBase.Networks)
            {
                network.Nodes.CollectionChanged -= Nodes_CollectionChanged;
                if (network is NetworkBusType busType)
                {
                    busType.Connections.CollectionChanged -= Connections_CollectionChanged;
                }
            }

            // Tab closing depends on the protocol. Networks of protocols not listed here keep
            // their tabs open.
            foreach (var network in _stationBase.Networks)
            {
                switch (network.Protocol)
                {
                    // For EtherNetIP, the network's own tabs are closed along with device tabs of
                    // RTU slaves connected to the master. Those devices are reached through this
                    // network.
                    case ProtocolType.EtherNetIp:
                        {
                            var eIP = (network as SolsaVel.Network.EtherNetIP.Network);

                            eIP.Connections.CollectionChanged -= Connections_CollectionChanged;
                            eIP.Nodes.CollectionChanged -= Nodes_CollectionChanged;

                            // Computed before the network's tabs are closed, because the
                            // device-tab filter below needs this list.
                            var asRtuNodes = eIP.GetConnectedToMasterNodeAsRtuSlaves();

                            // A device tab matches when its master building block's node is one of
                            // those RTU slaves.
                            GetAllDocuments()
                            .Where(x => x.Tag is IDiagramViewContainer container
                                && ((container.GetDiagramViewBase() is NetworkViewBase viewBase && viewBase.NetworkId == network.Id)
                                || (container.GetDiagramViewBase() is DeviceViewBase deviceViewBase &&
                                asRtuNodes.Any(y => y.Id == deviceViewBase.MasterBuildingBlock.NodeId))))
                            .ToList().ForEach(x => _documentManager.View.Controller.Close(x));

                            break;
                        }
                    // ModbusTCP networks have only network-view tabs to close here.
                    case ProtocolType.ModbusTCP:
                        {
                            GetAllDocuments()
                            .Where(x => x.Tag is IDiagramViewContainer container && (container.GetDiagramViewBase() is NetworkViewBase viewBase && viewBase.NetworkId == network.Id))
                            .ToList().ForEach(x => _documentManager.View.Controller.Close(x));

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Returns a new list: docked documents first, then floating ones. Callers may filter or
        /// close from it without touching the view's own collections.
        /// </summary>
        public IEnumerable<BaseDocument> GetAllDocuments()
        {
            var documents = new List<BaseDocument>();
            documents.AddRange(_documentManager.View.Documents);
            documents.AddRange(_documentManager.View.FloatDocuments);

            return documents;
        }

        /// <summary>
        /// Returns null when nothing is active or the active document's Tag is not a diagram
        /// container. Callers check for null before using it.
        /// </summary>
        public DiagramViewBase GetActiveDiagramView()
        {
            var activeDocument = GetActiveDocument();

            if (activeDocument == null)
            {
                return null;
            }

            return (activeDocument.Tag as IDiagramViewContainer)?.GetDiagramViewBase();
        }

        public BaseDocument GetActiveDocument()
        {
            // A floating document that is active takes precedence over the docked active document.
            return _documentManager.View.ActiveFloatDocument ?? _documentManager.View.ActiveDocument;
        }

        /// <summary>
        /// Additions attach handlers only to EtherNetIP networks. Removals detach them and close
        /// the removed network's tabs in the same way Dispose does. Other actions, such as Reset,
        /// are ignored.
        /// </summary>
        private void Networks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (var network in e.NewItems.OfType<NetworkBase>())
                        {
                            switch (network.Protocol)
                            {
                                case ProtocolType.EtherNetIp:
                                    {
                                        var eIP = network as SolsaVel.Network.EtherNetIP.Network;

                                        eIP.Connections.CollectionChanged += Connections_CollectionChanged;
                                        eIP.Nodes.CollectionChanged += Nodes_CollectionChanged;

                                        break;
                                    }
                                // ModbusTCP networks added at run time get no node or connection
                                // handlers.
                                case ProtocolType.ModbusTCP:
                                    break;
                            }
                        }

                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (var network in e.OldItems.OfType<NetworkBase>())
                        {
                            switch (network.Protocol)
                            {
                                case ProtocolType.EtherNetIp:
                                    {
                                        var eIP = (network as SolsaVel.Network.EtherNetIP.Network);

                                        eIP.Connections.CollectionChanged -= Connections_CollectionChanged;
                                        eIP.Nodes.CollectionChanged -= Nodes_CollectionChanged;

                                        // Queried on the removed network after its handlers are
                                        // detached. The device tabs of those slaves are closed
                                        // together with the network view.
                                        var asRtuNodes = eIP.GetConnectedToMasterNodeAsRtuSlaves();

                                        GetAllDocuments()
                                        .Where(x => x.Tag is IDiagramViewContainer container
                                            && ((container.GetDiagramViewBase() is NetworkViewBase viewBase && viewBase.NetworkId == network.Id)
                                            || (container.GetDiagramViewBase() is DeviceViewBase deviceViewBase &&
                                            asRtuNodes.Any(y => y.Id == deviceViewBase.MasterBuildingBlock.NodeId))))
                                        .ToList().ForEach(x => _documentManager.View.Controller.Close(x));

                                        break;
                                    }
                                case ProtocolType.ModbusTCP:
                                    {
                                        GetAllDocuments()
                                        .Where(x => x.Tag is IDiagramViewContainer container && container.GetDiagramViewBase() is NetworkViewBase viewBase && viewBase.NetworkId == network.Id)
                                        .ToList().ForEach(x => _documentManager.View.Controller.Close(x));

                                        break;
                                    }
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// When nodes leave a network, their device tabs are closed. A tab whose master node is the
        /// station's master node is kept, even if that node id was removed.
        /// </summary>
        private void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Each old item is cast to IFieldBusNode. Add, Replace and Reset events do nothing
                // here.
                foreach (IFieldBusNode node in e.OldItems)
                {
                    GetAllDocuments()
                    .Where(x => x.Tag is IDiagramViewContainer container && container.GetDiagramViewBase() is DeviceViewBase deviceViewBase && deviceViewBase.MasterBuildingBlock.NodeId == node.Id && deviceViewBase.MasterBuildingBlock.NodeId != _stationBase.MasterNodeId)
                    .ToList().ForEach(x => _documentManager.View.Controller.Close(x));
                }
            }
        }

        /// <summary>
        /// Removing or replacing connections closes device tabs of this station, while the master
        /// node's own tab always survives.
        /// </summary>
        private void Connections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    {
                        // If a removed connection pointed at the master node, every non-master
                        // device tab in the station is closed at once. For example, dropping the
                        // master's link closes all RTU device tabs, and the loop below is skipped.
                        if (e.OldItems.OfType<ConnectionInfo>().Any(x => x.BuildingBlock.NodeId == _stationBase.MasterNodeId))
                        {

                            GetAllDocuments()
                            .Where(x => x.Tag is IDiagramViewContainer container && container.GetDiagramViewBase() is DeviceViewBase deviceViewBase && deviceViewBase.StationId == _stationBase.Id && deviceViewBase.MasterBuildingBlock.NodeId != _stationBase.MasterNodeId)
                            .ToList().ForEach(x => _documentManager.View.Controller.Close(x));

                            // Leaves the switch, so the per-connection pass does not run after the
                            // station-wide close.
                            break;
                        }

                        // Otherwise only the tabs whose master building block is a disconnected
                        // node are closed, one connection at a time.
                        foreach (ConnectionInfo connection in e.OldItems)
                        {
                            GetAllDocuments()
                            .Where(x => x.Tag is IDiagramViewContainer container && container.GetDiagramViewBase() is DeviceViewBase deviceViewBase && deviceViewBase.StationId == _stationBase.Id && deviceViewBase.MasterBuildingBlock.NodeId == connection.BuildingBlock.NodeId && deviceViewBase.MasterBuildingBlock.NodeId != _stationBase.MasterNodeId)
                            .ToList().ForEach(x => _documentManager.View.Controller.Close(x));
                        }

                        break;
                    }
            }
        }
    }
}
