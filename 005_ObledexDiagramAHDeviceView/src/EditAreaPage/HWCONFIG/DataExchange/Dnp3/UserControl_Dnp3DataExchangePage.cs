using System.Windows.Forms;
using Obledex.Diagram.Base.DeviceView.HWCONFIG.DataExchange;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange.Dnp3
{
    /// <summary>
    /// The DNP3 table of the AH CPU: its rows in a grid, edited in place, with add, copy and remove
    /// through the page's view controller.
    /// </summary>
    internal class UserControl_Dnp3DataExchangePage : UserControl_DataExchangePage
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private UserControl_Dnp3DataExchangePage_VC _viewController;

        public UserControl_Dnp3DataExchangePage(NodeInfoShell nodeInfoShell) : base(nodeInfoShell)
        {
            AddButton("+", () => _viewController.AddModel());
            AddButton("Copy", () => { if (SelectedRow != null) _viewController.CopyModel(SelectedRow.Id); });
            AddButton("-", () => { if (SelectedRow != null) _viewController.Remove(SelectedRow.Id); });
            Controls.Add(_grid);
            Controls.Add(_buttons);
        }

        private UserControl_Dnp3DataExchangePage_VM SelectedRow => _grid.CurrentRow?.DataBoundItem as UserControl_Dnp3DataExchangePage_VM;

        private void AddButton(string text, System.Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => { if (_viewController?.IsTableProtocolMatches == true) action(); };
            _buttons.Controls.Add(button);
        }

        public override void UpdateFocus(BuildingBlock focus, int dataExchangeId)
        {
            _viewController?.Dispose();
            _viewController = new UserControl_Dnp3DataExchangePage_VC(_nodeInfoShell, focus, dataExchangeId);
            _grid.DataSource = _viewController.ViewModelList;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _viewController?.Dispose();
            base.Dispose(disposing);
        }
    }
}
