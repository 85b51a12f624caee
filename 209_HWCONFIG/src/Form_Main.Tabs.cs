using System;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking2010.Views;
using HWCONFIG.Project;
using Obledex.Diagram.Shared;
using SolsaVel.Network.Structure;

namespace HWCONFIG
{
    internal sealed partial class Form_Main
    {
        // The two tab builders that ICreateDocument asks for, made like CreateTagViewTab: the
        // document's Tag holds the page, so TabbedView1_QueryControl and the diagram manager find it.
        public BaseDocument CreateNetworkViewTab(NetworkBase networkBase)
        {
            return AddDiagramViewDocument(CreateNetworkViewContainer(networkBase));
        }

        public BaseDocument CreateDeviceViewTab(Guid nodeId)
        {
            var mainModuleBase = UserProject.Node.GetNodeOperator(nodeId).GetMainModuleBase();
            return AddDiagramViewDocument(CreateDeviceViewContainer(mainModuleBase, nodeId));
        }

        private BaseDocument AddDiagramViewDocument(IDiagramViewContainer container)
        {
            var page = (UserControl)container;
            var view = container.GetDiagramViewBase();
            page.Text = view.Caption;

            var document = documentManager.View.AddDocument(page);
            document.Caption = view.Caption;
            document.Tag = container;
            RegisterBarButtonStatus(view);
            // Drawn in the form's loop, as TabbedView1_QueryControl draws a page it hands over: this document comes with its page.
            if (IsHandleCreated)
                BeginInvoke(new Action(() => view.Redraw(false)));

            view.Notify_Redraw += Redraw;
            view.Notify_SetUiState += SetUiState;
            view.Notify_OpenActionDialog += DiagramView_OpenActionDialog;
            view.Notify_OpenCommunicationSetting += DiagramView_OpenCommunicationSetting;
            // A device view's menu opens a network of its focused module (the AS view names EtherNet/IP by its telegram-level member).
            if (view is Obledex.Diagram.Base.DeviceView.DeviceViewBase deviceView)
                deviceView.Notify_OpenNetworkView += (block, protocol) => Uc_Notify_OpenNetworkView(block, protocol == SolsaVel.Define.Enum.ProtocolType.Ethernet_IP_Telegram_Level ? SolsaVel.Define.Enum.ProtocolType.EtherNetIp : protocol);

            documentManager.View.Controller.Activate(document);
            return document;
        }
    }
}
