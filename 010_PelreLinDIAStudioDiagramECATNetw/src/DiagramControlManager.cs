using System.Collections.Generic;
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView;
using SolsaVel.Define.Enum;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
    /// <summary>
    /// The edit area of the adapter holds one EtherCAT network view, always shown: showing the network focuses the
    /// node and the inner tab asked for; device and tag views do not exist here.
    /// </summary>
    internal class DiagramControlManager : IDiagramControlManager
    {
        private readonly DiagramViewBase _view;

        public DiagramControlManager(DiagramViewBase view)
        {
            _view = view;
        }

        public void ShowNetworkView(ShowNetworkViewEventArgs showNetworkViewEventArgs, bool isNeedToSwitchTab, EditAreaInnerTab innerTab)
        {
            if (_view is UserControl_ECAT_NetworkView ecatView)
                ecatView.OpenFocusTab(showNetworkViewEventArgs.NodeId, innerTab);
        }

        public void ShowDeviceView(ShowDeviceViewEventArgs showDeviceViewEventArgs, bool isNeedToSwitchTab = false, EditAreaInnerTab innerTab = EditAreaInnerTab.None)
        {
        }

        public void ShowPLCTagView(ShowPLCTagViewEventArgs showPLCTagViewEventArgs)
        {
        }

        public List<DiagramViewBase> GetAllDiagramViews() => new List<DiagramViewBase> { _view };

        public DiagramViewBase GetActiveDiagramView() => _view;
    }
}
