using Obledex.Diagram.Shared.Forms.ActionDialog;
using SolsaVel.Common.Utility;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
{
    /// <summary>
    /// The IIoT customize page: the parameter groups of the function card's description file as an
    /// indented list, with the factory-reset, password and certificate actions of its view controller.
    /// </summary>
    public class UserControl_IndustrialInternetOfThings : UserControl_HWCONFIG_CustomizePage
    {
        private readonly ListBox _listGroups = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly FlowLayoutPanel _panelButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
        private readonly Button _buttonFactoryReset = new Button { Text = "Factory Reset", AutoSize = true };
        private readonly Button _buttonPassword = new Button { Text = "Change Password", AutoSize = true };
        private readonly Button _buttonClearCertificate = new Button { Text = "Clear Certificate", AutoSize = true };
        private UserControl_IndustrialInternetOfThings_ViewController _viewController;
        private UiState _uiState = UiState.Normal;

        public UserControl_IndustrialInternetOfThings()
        {
            _panelButtons.Controls.AddRange(new Control[] { _buttonFactoryReset, _buttonPassword, _buttonClearCertificate });
            Controls.Add(_listGroups);
            Controls.Add(_panelButtons);
            _buttonFactoryReset.Click += (s, e) => _viewController?.FactoryReset_Click();
            _buttonPassword.Click += (s, e) => _viewController?.PasswordChanged_Click();
            _buttonClearCertificate.Click += (s, e) => _viewController?.OpcuaClearCertificate_Click();
        }

        /// <summary>Opens an action dialog (download/upload) for the editor that holds this page.</summary>
        public Func<ActionDialogEventArgs, DialogResult> RaiseNotify_OpenActionDialog { get; set; }

        public override bool IsVisible { get; set; } = true;

        public override string Caption => _viewController?.Caption ?? "IIoT";

        public override UiState UiState => _uiState;

        public BuildingBlock Focus { get; private set; }

        /// <summary>The page shows only what a view controller gives it; without one it stays hidden.</summary>
        public override void UpdateFocus(NodeInfoShell nodeInfoShell, BuildingBlock focus)
        {
            Focus = focus;
            IsVisible = _viewController != null;
        }

        public void UpdateFocus(BuildingBlock focus, UserControl_IndustrialInternetOfThings_ViewController viewController)
        {
            _viewController?.Dispose();
            Focus = focus;
            _viewController = viewController;
            _viewController.RefreshData = RefreshList;
            IsVisible = true;
            RefreshList();
        }

        private void RefreshList()
        {
            _listGroups.BeginUpdate();
            _listGroups.Items.Clear();
            var list = _viewController.ViewModelList.ToList();
            foreach (var item in list)
            {
                int depth = 0;
                for (var node = item; node != null && !node.IsRootNode; node = list.FirstOrDefault(x => x.ID == node.ParentID))
                {
                    depth++;
                }
                _listGroups.Items.Add(new string(' ', depth * 4) + item.Name);
            }
            _listGroups.EndUpdate();
        }

        public override void ChangeSkin()
        {
        }

        public override void SetUiState(UiState uiState)
        {
            _uiState = uiState;
            // Card actions talk to the device, so they are open only online.
            _buttonFactoryReset.Enabled = _buttonPassword.Enabled = _buttonClearCertificate.Enabled = uiState == UiState.Online;
        }
    }
}
