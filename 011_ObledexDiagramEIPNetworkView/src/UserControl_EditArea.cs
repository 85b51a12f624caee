using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Obledex.Diagram.EIP.NetworkView.EditAreaPage.EipParameter;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// Edit area under the EtherNet/IP network view: the pages of the focused node (its
    /// information and its EtherNet/IP parameters), one tab each.
    /// </summary>
    public sealed class UserControl_EditArea : XtraUserControl, ISkinChangeable
    {
        private readonly TabControl _tabControl = new TabControl { Dock = DockStyle.Fill };
        private readonly UserControl_SlaveInfo _slaveInfo = new UserControl_SlaveInfo { Dock = DockStyle.Fill };
        private readonly UserControl_EipParameter _eipParameter = new UserControl_EipParameter { Dock = DockStyle.Fill };
        private readonly Dictionary<EditAreaInnerTab, TabPage> _pages = new Dictionary<EditAreaInnerTab, TabPage>();

        public UserControl_EditArea()
        {
            AddPage(EditAreaInnerTab.EIP_NODE, "Information", _slaveInfo);
            AddPage(EditAreaInnerTab.EIP, "EtherNet/IP", _eipParameter);
            Controls.Add(_tabControl);
        }

        private void AddPage(EditAreaInnerTab tab, string text, System.Windows.Forms.Control page)
        {
            var tabPage = new TabPage(text);
            tabPage.Controls.Add(page);
            _tabControl.TabPages.Add(tabPage);
            _pages[tab] = tabPage;
        }

        /// <summary>Shows the page of the tab; a tab without a page here leaves the selection as it is.</summary>
        public void FocusNetworkViewEditAreaInnerTab(EditAreaInnerTab innerTab)
        {
            if (_pages.TryGetValue(innerTab, out var page))
            {
                _tabControl.SelectedTab = page;
            }
        }

        /// <summary>The pages show the focused node; no node clears nothing and keeps the last one.</summary>
        public void UpdateFocus(Network network, NodeInfo_EIP_Base nodeInfoEip, BuildingBlock buildingBlock)
        {
            if (nodeInfoEip == null)
            {
                return;
            }
            _slaveInfo.UpdateFocus(nodeInfoEip, network);
            _eipParameter.UpdateFocus(nodeInfoEip, buildingBlock);
        }

        public void ChangeSkin()
        {
            _slaveInfo.ChangeSkin();
            _eipParameter.ChangeSkin();
        }

        /// <summary>The state of the view the pages are edited in.</summary>
        public UiState UiState { get; private set; }

        public void SetUiState(UiState uiState)
        {
            UiState = uiState;
        }
    }
}
