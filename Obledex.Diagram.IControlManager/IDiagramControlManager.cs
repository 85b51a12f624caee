using Obledex.Diagram.Shared;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.IControlManager
{
    /// <summary>
    /// Opens the network and device views of the edit area (008's DiagramControlManager); the
    /// project-tree managers reach it through a delegate.
    /// </summary>
    public interface IDiagramControlManager
    {
        void ShowNetworkView(ShowNetworkViewEventArgs showNetworkViewEventArgs, bool isNeedToSwitchTab, EditAreaInnerTab innerTab);

        void ShowDeviceView(ShowDeviceViewEventArgs showDeviceViewEventArgs, bool isNeedToSwitchTab = false, EditAreaInnerTab innerTab = EditAreaInnerTab.None);

        void ShowPLCTagView(ShowPLCTagViewEventArgs showPLCTagViewEventArgs);

        System.Collections.Generic.List<DiagramViewBase> GetAllDiagramViews();

        DiagramViewBase GetActiveDiagramView();
    }
}
