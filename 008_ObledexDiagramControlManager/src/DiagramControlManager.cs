/*
 * Keeps one DiagramControlObject per station and routes requests to show network, device or PLC
 * tag views to the controller of the station that owns the item. The station collection is
 * watched, so controllers are created when stations are added and are closed and disposed when
 * stations are removed. Activation and focus events of the shared DocumentManager's view raise
 * Notify_DocumentActivated with the diagram view hosted in the document. Lookups of the active
 * document and of all documents cover both docked and floating documents. Dispose detaches the
 * handlers the constructor attaches and disposes every controller in the map.
 */
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Station;
using Force.DeepCloner;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Network.DeviceBase;
using System.Collections.Specialized;
using SolsaVel.Define.Enum;


namespace Obledex.Diagram.ControlManager
{
    /// <summary>
    /// Tabpage控制器
    /// </summary>
    public partial class DiagramControlManager : IDiagramControlManager, IDisposable
    {
        /// <summary>
        /// One DocumentManager is shared: every station's DiagramControlObject receives this same
        /// instance, and each view event handled here comes from its View.
        /// </summary>
        private DocumentManager _documentManager;

        /// <summary>
        /// Source of the stations; its CollectionChanged event keeps TabControlObjectMap in step
        /// with it.
        /// </summary>
        private ObservableCollectionEx<StationBase> _stationBases;

        /// <summary>
        /// 取得目前Ui State的委派
        /// </summary>
        private Func<UiState> GetUiState = null;

        //open document的委派
        private ICreateDocument _createDocument;

        /// <summary>
        /// TabPage控制器map
        /// </summary>
        private Dictionary<StationBase, DiagramControlObject> TabControlObjectMap;

        /// <summary>
        /// 讓文件被啟動的通知
        /// </summary>
        public event Action<DiagramViewBase> Notify_DocumentActivated;

        /// <summary>
        /// 是否為目前的文件
        /// </summary>
        public bool IsActiveDocument { get; set; } = true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="documentManager"></param>
        /// <param name="stationBases"></param>
        /// <param name="getUiState"></param>
        /// <param name="createDocument"></param>
        public DiagramControlManager(DocumentManager documentManager, ObservableCollectionEx<StationBase> stationBases, Func<UiState> getUiState, ICreateDocument createDocument)
        {
            _documentManager = documentManager;
            // Handlers attached here are detached in Dispose; the BeginFloating handler is defined
            // in the floating partial.
            _documentManager.View.DocumentActivated += View_DocumentActivated;
            _documentManager.View.GotFocus += View_GotFocus;
            _documentManager.View.BeginFloating += View_BeginFloating;
            _stationBases = stationBases;

            GetUiState = getUiState;
            _createDocument = createDocument;

            // Keyed by station object; each entry owns the tabs of that station.
            TabControlObjectMap = new Dictionary<StationBase, DiagramControlObject>();

            //訂閱station集合變更事件，並為每個station建立控制器
            _stationBases.CollectionChanged += StationBases_CollectionChanged;
            foreach (var station in _stationBases)
            {
                if (!TabControlObjectMap.ContainsKey(station))
                {
                    // The ContainsKey guard means a station listed twice keeps its first
                    // controller instead of being overwritten.
                    TabControlObjectMap[station] = new DiagramControlObject(documentManager, station, getUiState, createDocument);
                }
            }
        }


        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Each handler added in the constructor is removed, so the view and the station
            // collection stop calling into this instance.
            _documentManager.View.DocumentActivated -= View_DocumentActivated;
            _documentManager.View.GotFocus -= View_GotFocus;
            _documentManager.View.BeginFloating -= View_BeginFloating;
            _stationBases.CollectionChanged -= StationBases_CollectionChanged;

            foreach (DiagramControlObject tabControlObject in TabControlObjectMap.Values)
            {
                // Controllers are disposed here but their entries stay in the map.
                tabControlObject.Dispose();
            }
        }


        #region ShowView

        /// <summary>
        /// 顯示Network View
        /// </summary>
        /// <param name="showNetworkViewEventArgs"></param>
        /// <param name="isNeedToSwitchTab"></param>
        /// <param name="innerTab"></param>
        public void ShowNetworkView(ShowNetworkViewEventArgs showNetworkViewEventArgs, bool isNeedToSwitchTab, EditAreaInnerTab innerTab)
        {
            // A network id found in no station yields a random Guid, so FirstOrDefault returns
            // null and the method returns; for example an empty NetworkId ends the call here.
            Guid stationId = GetStationIdOfNetwork(showNetworkViewEventArgs.NetworkId);
            StationBase station = _stationBases.FirstOrDefault(x => x.Id == stationId);
            if (station is null)
            {
                return;
            }

            // A station without a map entry is skipped without error.
            if (TabControlObjectMap.ContainsKey(station))
            {
                TabControlObjectMap[station].ShowNetworkView(showNetworkViewEventArgs, isNeedToSwitchTab, innerTab);
            }
        }

        /// <summary>
        /// 顯示Device View
        /// </summary>
        /// <param name="showDeviceViewEventArgs"></param>
        /// <param name="isNeedToSwitchTab"></param>
        /// <param name="innerTab"></param>
        public void ShowDeviceView(ShowDeviceViewEventArgs showDeviceViewEventArgs, bool isNeedToSwitchTab, EditAreaInnerTab innerTab)
        {
            // Device requests find the station through the node id, with the same random-Guid
            // fallback as networks.
            Guid stationId = GetStationIdOfNode(showDeviceViewEventArgs.NodeId);
            StationBase station = _stationBases.FirstOrDefault(x => x.Id == stationId);
            if (station is null)
            {
                return;
            }

            if (TabControlObjectMap.ContainsKey(station))
            {
                TabControlObjectMap[station].ShowDeviceView(showDeviceViewEventArgs, isNeedToSwitchTab, innerTab);
            }

        }

        /// <summary>
        /// 顯示Tag view
        /// </summary>
        /// <param name="showPLCTagViewEventArgs"></param>
        public void ShowPLCTagView(ShowPLCTagViewEventArgs showPLCTagViewEventArgs)
        {
            // Tag requests carry the station id directly, so no node or network search is needed.
            Guid stationId = showPLCTagViewEventArgs.StationId;
            StationBase station = _stationBases.FirstOrDefault(x => x.Id == stationId);
            if (station is null)
            {
                return;
            }

            if (TabControlObjectMap.ContainsKey(station))
            {
                TabControlObjectMap[station].ShowPLCTagView(showPLCTagViewEventArgs);
            }
        }
        #endregion

        /// <summary>
        /// 取得所有的diagram view
        /// </summary>
        /// <returns></returns>
        public List<DiagramViewBase> GetAllDiagramViews()
        {
            // With no DocumentManager the result is an empty list rather than null.
            if (_documentManager is null)
            {
                return new List<DiagramViewBase>();
            }

            // Documents whose control is not an IDiagramViewContainer are dropped by OfType, and
            // order follows GetAllDocuments: docked first, then floating.
            return GetAllDocuments()
                .Select(x => x.Control)
                .OfType<IDiagramViewContainer>()
                .Select(x => x.GetDiagramViewBase())
                .ToList();
        }

        /// <summary>
        /// 取得所有的TabPage
        /// </summary>
        /// <returns></returns>
        public IEnumerable<BaseDocument> GetAllDocuments()
        {
            // A new list is built on each call, docked documents first and floating ones after, so
            // callers can change it without touching the view's collections.
            List<BaseDocument> allDocuments = new List<BaseDocument>();
            allDocuments.AddRange(_documentManager.View.Documents);
            allDocuments.AddRange(_documentManager.View.FloatDocuments);
            return allDocuments;
        }


        public DiagramViewBase GetActiveDiagramView()
        {
            var view = _documentManager.View;
            if (view is null)
            {
                return null;
            }

            // An active floating document takes precedence over the docked active document.
            var doc = view.ActiveFloatDocument ?? view.ActiveDocument;
            if (doc is null)
            {
                return null;
            }
            // A document whose control is no IDiagramViewContainer, such as the tag view, gives
            // null.
            return (doc.Control as IDiagramViewContainer)?.GetDiagramViewBase();
        }

        /// <summary>
        /// 取得目前啟動中的document
        /// </summary>
        /// <returns></returns>
        public BaseDocument GetActiveDocument()
        {
            var view = _documentManager.View;
            if (view is null)
            {
                return null;
            }

            // Same precedence as GetActiveDiagramView, but the document is returned whatever its
            // control is, so documents such as the tag view are included.
            var doc = view.ActiveFloatDocument ?? view.ActiveDocument;
            if (doc is null)
            {
                return null;
            }
            return doc;
        }

        /// <summary>
        /// 啟動第一個文件
        /// </summary>
        public void SelectFirstDocument()
        {
            // Only docked documents are considered; a floating document is never selected here.
            var firstDoc = _documentManager.View.Documents.FirstOrDefault();

            if (firstDoc is null)
            {
                return;
            }

            _documentManager.View.Controller.Activate(firstDoc);
        }

        /// <summary>
        /// 啟動Documnet事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_DocumentActivated(object sender, DocumentEventArgs e)
        {
            if (e.Document is null)
            {
                return;
            }
            
            // Documents whose control hosts no diagram view raise no notification.
            if (e.Document.Control is IDiagramViewContainer documentControl)
            {
                Notify_DocumentActivated?.Invoke(documentControl.GetDiagramViewBase());
            }
        }

        /// <summary>
        /// Got focus事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_GotFocus(object sender, EventArgs e)
        {
            if (_documentManager.View is null)
            {
                return;
            }
            
            // Only the docked ActiveDocument is read here, unlike GetActiveDocument, so with no
            // docked active document nothing is notified even if a floating document has focus.
            if (_documentManager.View.ActiveDocument is null)
            {
                return;
            }

            if (_documentManager.View.ActiveDocument.Control is IDiagramViewContainer documentControl)
            {
                Notify_DocumentActivated?.Invoke(documentControl.GetDiagramViewBase());
            }
        }

        /// <summary>
        /// stationbases改變的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StationBases_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove change the map; Replace, Move and Reset actions pass through the
            // switch with no effect.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (StationBase stationBase in e.NewItems)
                        {
                            if (!TabControlObjectMap.ContainsKey(stationBase))
                            {
                                // New controllers get the same manager, UiState delegate and
                                // document creator as the controllers built in the constructor.
                                TabControlObjectMap.Add(stationBase, new DiagramControlObject(_documentManager, stationBase, GetUiState, _createDocument));
                            }
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (StationBase stationBase in e.OldItems)
                        {
                            if (TabControlObjectMap.ContainsKey(stationBase))
                            {
                                // Tabs are closed while the controller is still live, then it is
                                // disposed and its entry removed.
                                TabControlObjectMap[stationBase].CloseAllTabs();
                                TabControlObjectMap[stationBase].Dispose();
                                TabControlObjectMap.Remove(stationBase);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 取得node對應的StationId
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        private Guid GetStationIdOfNode(Guid nodeId)
        {
            //如果不在任一站台上就回傳亂數
            if (nodeId == default)
            {
                // A random Guid serves as the result for a node in no station, since it matches no
                // station Id in the callers' FirstOrDefault lookups.
                return Guid.NewGuid();
            }


            //找到目標站台回傳
            foreach (StationBase stationBase in _stationBases)
            {
                // Stations are searched in collection order, and the first one holding the node
                // gives the result.
                if (stationBase.GetAllNodeId().Contains(nodeId))
                {
                    return stationBase.Id;
                }
            }

            return Guid.NewGuid();
        }

        /// <summary>
        /// 取得network對應的StationId
        /// </summary>
        /// <param name="networkId"></param>
        /// <returns></returns>
        private Guid GetStationIdOfNetwork(Guid networkId)
        {
            //如果不在任一站台上就回傳亂數
            if (networkId == default)
            {
                return Guid.NewGuid();
            }


            //找到目標站台回傳
            foreach (StationBase stationBase in _stationBases)
            {
                // Stations are searched in collection order, and the first one listing the network
                // gives the result.
                if (stationBase.GetAllNetworkId().Contains(networkId))
                {
                    return stationBase.Id;
                }
            }

            return Guid.NewGuid();
        }
    }
}
