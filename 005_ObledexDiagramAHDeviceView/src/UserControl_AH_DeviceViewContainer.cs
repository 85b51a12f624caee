using System;
using System.Windows.Forms;
using Obledex.Diagram.AH.DeviceView;
using Obledex.Diagram.AH.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Network.Structure;

// The configurator (209 HWCONFIG) opens the AH device page under this namespace.
namespace Obledex.Diagram.AS.DeviceView
{
    /// <summary>
    /// The AH device page: the device view, its product list at the right and its edit area below.
    /// </summary>
    public class UserControl_AH_DeviceViewContainer : DevExpress.XtraEditors.XtraUserControl, IDiagramViewContainer
    {
        private readonly UserControl_AH_DeviceView _deviceView;

        public UserControl_AH_DeviceViewContainer(NodeInfoShell nodeInfoShell, Guid stationId, IExternalSoftwareHelper externalSoftwareHelper, IProjectTreeManager projectTreeManager)
        {
            var productList = new UserControl_ProductList { Dock = DockStyle.Right, Width = 260 };
            var editArea = new UserControl_EditArea_AH { Dock = DockStyle.Bottom, Height = 260 };
            _deviceView = new UserControl_AH_DeviceView(productList, editArea, nodeInfoShell, stationId, externalSoftwareHelper, projectTreeManager) { Dock = DockStyle.Fill };
            Controls.Add(_deviceView);
            Controls.Add(editArea);
            Controls.Add(productList);
        }

        public DiagramViewBase GetDiagramViewBase()
        {
            return _deviceView;
        }
    }
}
