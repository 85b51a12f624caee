using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.DataExchange
{
    /// <summary>
    /// The data-exchange page of a module: its tables grouped on the left, and the page of the chosen
    /// table's protocol on the right.
    /// </summary>
    public class UserControl_DataExchangeOverview : XtraUserControl, ICaption, ISkinChangeable
    {
        private readonly NodeInfoShell _nodeInfoShell;
        private readonly Func<NodeInfoShell, BuildingBlock, UserControl_DataExchangeOverview_ViewController> _getViewController;
        private readonly Dictionary<ProtocolType, UserControl_DataExchangePage> _pageByProtocol;
        private readonly ListBox _tables = new ListBox { Dock = DockStyle.Left, Width = 200 };
        private readonly Panel _pageArea = new Panel { Dock = DockStyle.Fill };
        private UserControl_DataExchangeOverview_ViewController _viewController;
        private UiState _uiState;

        public UserControl_DataExchangeOverview(
            NodeInfoShell nodeInfoShell,
            Func<NodeInfoShell, BuildingBlock, UserControl_DataExchangeOverview_ViewController> getViewController,
            Dictionary<ProtocolType, UserControl_DataExchangePage> pageByProtocol,
            List<UserControl_DataExchangePage> pages)
        {
            _nodeInfoShell = nodeInfoShell;
            _getViewController = getViewController;
            _pageByProtocol = pageByProtocol;
            foreach (var page in pages)
            {
                page.Dock = DockStyle.Fill;
                page.Visible = false;
                _pageArea.Controls.Add(page);
            }
            Controls.Add(_pageArea);
            Controls.Add(_tables);
            _tables.SelectedIndexChanged += (s, e) => ShowTable(_tables.SelectedItem as UserControl_DataExchangeOverview_ViewModel);
        }

        public string Caption => UserInterface.DataExchange;

        /// <summary>Whether the focused module has any table to show.</summary>
        public bool HasContent => _viewController != null && _viewController.ViewModelList.Any(x => x.IsTable && x.IsVisible);

        public void UpdateFocus(BuildingBlock focus, NodeInfoShell nodeInfoShell)
        {
            _viewController?.Dispose();
            _viewController = _getViewController(nodeInfoShell, focus);
            _viewController.ExpandAll = RefreshList;
            _viewController.RefreshUI = RefreshList;
            RefreshList();
        }

        public void SetUiState(UiState uiState)
        {
            _uiState = uiState;
            foreach (var page in _pageByProtocol.Values.Distinct()) page.SetUiState(uiState);
        }

        public void ChangeSkin()
        {
            foreach (var page in _pageByProtocol.Values.Distinct()) page.ChangeSkin();
        }

        private void RefreshList()
        {
            _tables.Items.Clear();
            if (_viewController == null) return;
            var visible = _viewController.ViewModelList.Where(x => x.IsVisible).ToList();
            foreach (var group in visible.Where(x => !x.IsTable))
            {
                _tables.Items.Add(group);
                foreach (var table in visible.Where(x => x.IsTable && x.ParentID == group.ID)) _tables.Items.Add(table);
            }
            foreach (var table in visible.Where(x => x.IsTable && !visible.Any(g => g.ID == x.ParentID))) _tables.Items.Add(table);
            ShowTable(null);
        }

        private void ShowTable(UserControl_DataExchangeOverview_ViewModel viewModel)
        {
            foreach (Control page in _pageArea.Controls) page.Visible = false;
            if (viewModel == null || !viewModel.IsTable || !_pageByProtocol.TryGetValue(viewModel.ProtocolType, out var shown)) return;
            shown.UpdateFocus(_viewController.Focus, viewModel.DataExchangeId);
            shown.SetUiState(_uiState);
            shown.Visible = true;
        }
    }
}

namespace Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange
{
    /// <summary>One node of the data-exchange overview: a group (CPU, function card) or a table under it.</summary>
    public class UserControl_DataExchangeOverview_ViewModel
    {
        public UserControl_DataExchangeOverview_ViewModel(string name)
        {
            Name = name;
        }

        public UserControl_DataExchangeOverview_ViewModel(string name, int dataExchangeId, Guid parentId, ProtocolType protocolType)
        {
            Name = name;
            DataExchangeId = dataExchangeId;
            ParentID = parentId;
            ProtocolType = protocolType;
            IsTable = true;
        }

        public Guid ID { get; } = Guid.NewGuid();
        public Guid ParentID { get; }
        public string Name { get; }
        public int DataExchangeId { get; } = -1;
        public ProtocolType ProtocolType { get; }
        public bool IsTable { get; }
        public bool IsVisible { get; set; } = true;

        public override string ToString() => ParentID == Guid.Empty ? Name : "    " + Name;
    }

    /// <summary>Builds the overview's nodes for the focused module; each series fills the list its own way.</summary>
    public abstract class UserControl_DataExchangeOverview_ViewController : IDisposable
    {
        protected readonly NodeInfoShell _nodeInfoShell;
        protected readonly BuildingBlock _focus;
        protected readonly ModuleBase _moduleBase;

        protected UserControl_DataExchangeOverview_ViewController(NodeInfoShell nodeInfoShell, BuildingBlock focus)
        {
            _nodeInfoShell = nodeInfoShell;
            _focus = focus;
            if (focus != null)
                _moduleBase = Operator.GetNodeOperator(nodeInfoShell).GetModuleBase(focus.RackId, focus.ModuleId);
        }

        public BindingList<UserControl_DataExchangeOverview_ViewModel> ViewModelList { get; } = new BindingList<UserControl_DataExchangeOverview_ViewModel>();
        public BuildingBlock Focus => _focus;
        public Action ExpandAll { get; set; }
        public Action RefreshUI { get; set; }

        public abstract void InitializeViewModel();

        public virtual void Dispose() { }
    }

    /// <summary>The page that edits one data-exchange table of a protocol.</summary>
    public abstract class UserControl_DataExchangePage : XtraUserControl, ISkinChangeable
    {
        protected readonly NodeInfoShell _nodeInfoShell;

        protected UserControl_DataExchangePage(NodeInfoShell nodeInfoShell)
        {
            _nodeInfoShell = nodeInfoShell;
        }

        public abstract void UpdateFocus(BuildingBlock focus, int dataExchangeId);

        /// <summary>Tables are edited offline only.</summary>
        public virtual void SetUiState(UiState uiState) => Enabled = uiState != UiState.Online;

        public virtual void ChangeSkin() { }
    }
}

namespace Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange.Modbus
{
    /// <summary>The Modbus table of a module: its connections, edited in place.</summary>
    public class UserControl_ModbusDataExchangePage : UserControl_DataExchangePage
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };

        public UserControl_ModbusDataExchangePage(NodeInfoShell nodeInfoShell) : base(nodeInfoShell)
        {
            Controls.Add(_grid);
        }

        public IDdfDataExchange Table { get; private set; }

        public override void UpdateFocus(BuildingBlock focus, int dataExchangeId)
        {
            var moduleBase = Operator.GetNodeOperator(_nodeInfoShell).GetModuleBase(focus.RackId, focus.ModuleId);
            Table = moduleBase?.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList.FirstOrDefault(x => x.Id == dataExchangeId);
            _grid.DataSource = Table?.DdfDataExchangeInfoList;
        }
    }
}
