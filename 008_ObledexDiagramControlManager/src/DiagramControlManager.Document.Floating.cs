/*
 * Moves documents between floating and docked states and decides whether floating may start.
 * IsAnyFloating reports whether anything has left the single main tab group. SetFloatingToDefault
 * docks extra tab groups and floating windows back into the first group of the main view, then
 * restores focus. View_BeginFloating is attached to the view's BeginFloating event in the
 * constructor and cancels floating while the UI is not online or the active diagram's network or
 * node is in online mode.
 */
using System;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010;
using System.Linq;
using SolsaVel.Common.Utility;
using Obledex.Diagram.Shared;



namespace Obledex.Diagram.ControlManager
{
    public partial class DiagramControlManager
    {

        /// <summary>
        /// 判斷是否有浮動視窗
        /// </summary>
        /// <returns></returns>
        public bool IsAnyFloating()
        {
            TabbedView tbv = _documentManager.View as TabbedView;

            // A tabbed view split into a second group also counts as floating, so one group with
            // no float documents gives false.
            return _documentManager.View.FloatDocuments.Any() || ((tbv != null) && tbv.DocumentGroups.Count > 1);
        }

        public void SetFloatingToDefault()
        {
            //記錄目前的focus所在document
            BaseDocument activeDocument = GetActiveDocument();
            
#region TabbedView

            TabbedView tbv = _documentManager.View as TabbedView;
            // Everything is docked into DocumentGroups[0], so nothing needs doing while only one
            // group exists.
            if (tbv != null && tbv.DocumentGroups.Count > 1)
            {
                for (int i = 0; i < tbv.DocumentGroups.Count; i++)
                {
                    if (i != 0)
                    {                        
                        // Items is copied with ToList because Dock takes each document out of the
                        // group being enumerated.
                        foreach (Document doc in tbv.DocumentGroups[i].Items.ToList())
                        {
                            //moving document group from other group to DocumentGroup[0]
                            tbv.Controller.Dock(doc, tbv.DocumentGroups[0]);
                        }
                    }
                }
            }


#endregion

#region FloatView

            if (_documentManager.View.FloatDocuments.Any())
            {
                // FloatDocuments is copied so the loop does not enumerate it while AddDocument
                // moves each control into the main view.
                foreach (BaseDocument doc in _documentManager.View.FloatDocuments.ToList())
                {
                    //moving document from floatview to mainview
                    _documentManager.View.AddDocument(doc.Control, null);
                }
            }

            #endregion

            //moving focus
            if (activeDocument != null)
            {
                // Focus returns through the control of the document captured before anything
                // moved, rather than through the saved document object.
                _documentManager.View.ActivateDocument(activeDocument.Control);
            }
        }

        /// <summary>
        /// 浮動視窗進入事件
        /// </summary>
        private void View_BeginFloating(object sender, DocumentCancelEventArgs e)
        {
            // With no active diagram view or no master building block the event is left
            // uncancelled, so floating goes ahead without any check.
            DiagramViewBase activeDiagramView = GetActiveDiagramView();
            if (activeDiagramView == null)
            {
                return;
            }

            if (activeDiagramView.MasterBuildingBlock == null)
            {
                return;
            }

            Guid nodeId = activeDiagramView.MasterBuildingBlock.NodeId;
            // A node found in no station maps to a fresh random Guid, which matches no station Id
            // in the lookup below.
            Guid stationId = GetStationIdOfNode(nodeId);
            SolsaVel.Station.StationBase station = _stationBases.FirstOrDefault(x => x.Id == stationId);

            //model階段無法浮動
            if ((GetUiState != null) && (GetUiState.Invoke() != UiState.Online))
            {
                // When no UiState delegate was supplied, this state check is skipped entirely.
                e.Cancel = true;
                return;
            }
            //在線模式無法浮動 
            if (activeDiagramView.ProtocolType == SolsaVel.Define.Enum.ProtocolType.EtherNetIp)
            {
                // EtherNet/IP views are judged by their network's online flag, and the view is
                // cast to NetworkViewBase to read NetworkId.
                Guid networkId = (activeDiagramView as Obledex.Diagram.Base.NetworkView.NetworkViewBase).NetworkId;
                SolsaVel.Network.EtherNetIP.Network network = station.Networks.FirstOrDefault(x => x.Id == networkId) as SolsaVel.Network.EtherNetIP.Network;
                if (network is not null)
                {
                    if (network.IsOnlineMode is true)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            else
            {
                SolsaVel.Network.Operator.NodeOperator nodeOperator;
                // Other protocols ask the station for this node's operator, and a node without an
                // operator may float.
                nodeOperator = station.GetNodeOperator(nodeId);

                if (nodeOperator is not null)
                {
                    //在線模式無法浮動
                    if (nodeOperator.IsOnlineMode() == true)
                    {
                        e.Cancel = true;
                    }
                }
            }



        }

    }
}
