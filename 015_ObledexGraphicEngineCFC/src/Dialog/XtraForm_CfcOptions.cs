namespace Obledex.GraphicEngine.CFC.Dialog
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using SolsaVel.Programming.MultiLanguage;

    /// <summary>
    /// The CFC options dialog: the execution order mode, whether output variables show their
    /// order, and the hint of the chosen mode. OK warns first when the mode changes, because the
    /// undo history is dropped then.
    /// </summary>
    public class XtraForm_CfcOptions : XtraForm
    {
        private readonly XtraForm_CfcOptions_ViewModel _viewModel;
        private readonly ComboBoxEdit _comboExecutionOrder = new ComboBoxEdit { Dock = DockStyle.Top };
        private readonly CheckEdit _checkDisplayOutVarOrder = new CheckEdit { Dock = DockStyle.Top };
        private readonly Label _labelHint = new Label { Dock = DockStyle.Fill, AutoSize = false };
        private readonly Button _buttonOk = new Button { Text = ResourceProgramminigEditor.Ok };
        private readonly Button _buttonCancel = new Button { Text = ResourceProgramminigEditor.Cancel, DialogResult = DialogResult.Cancel };

        public XtraForm_CfcOptions(XtraForm_CfcOptions_ViewModel viewModel)
        {
            _viewModel = viewModel;
            Text = ResourceProgramminigEditor.PRG_CFC_TOOLBAR_OPTION;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            Width = 360;
            Height = 220;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(_buttonCancel);
            buttons.Controls.Add(_buttonOk);
            Controls.Add(_labelHint);
            Controls.Add(_checkDisplayOutVarOrder);
            Controls.Add(_comboExecutionOrder);
            Controls.Add(buttons);
            AcceptButton = _buttonOk;
            CancelButton = _buttonCancel;

            _viewModel.VmComboPar_ExecutionOrder.BindingComboPar(_comboExecutionOrder, true);
            _viewModel.VmCheckBox_DisplayOutVarOrder.BindingCheckBoxEditor(_checkDisplayOutVarOrder);
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;
            UpdateState();

            _buttonOk.Click += ButtonOk_Click;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) => UpdateState();

        private void UpdateState()
        {
            _checkDisplayOutVarOrder.Enabled = _viewModel.EnabledEditOutVarDisplay;
            _labelHint.Text = _viewModel.ExecutionOrderHint;
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            if (_viewModel.IsShowInformationMessage()
                && XtraMessageBox.Show(this, ResourceProgramminigEditor.OptionInformation_NotReturnToPreviousState, Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
            {
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            base.Dispose(disposing);
        }
    }
}
