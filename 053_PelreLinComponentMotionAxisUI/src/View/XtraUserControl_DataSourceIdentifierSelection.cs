/*
 * Binds an intellisense combo box for a data-source identifier, and an error provider, to one
 * view-model object; it focuses the box when that object is refreshed and locks the box while
 * online.
 */
using PelreLin.Component.Common.UI.ViewModel;
using System;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.Axis.UI.View
{
    public partial class XtraUserControl_DataSourceIdentifierSelection : Common.UI.XtraUserControlBase
    {
        public XtraUserControl_DataSourceIdentifierSelection()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            ViewModel.ViewModel_XtraUserControl_DataSourceIdentifierSelection _vm = (ViewModel.ViewModel_XtraUserControl_DataSourceIdentifierSelection)_VModelPtr;
            // The explicit cast lets null through, so this check covers a missing view model.
            if (_vm == null) return;

            if (_vm.GetIdentifierIntellisense() != null)
            {
                _vm.GetIdentifierIntellisense().BindingComboparControl(ComboBoxEdit_IdentifierInput, true);
                // The error provider draws its errors from the same object that feeds the combo
                // box.
                dxErrorProvider1.DataSource = _vm.GetIdentifierIntellisense();
                dxErrorProvider1.ContainerControl = this;
            }

        }

        protected override void RefreshControls(int id, object obj)
        {
            if (_VModelPtr == null || obj == null) return;
            ViewModel.ViewModel_XtraUserControl_DataSourceIdentifierSelection _vm = (ViewModel.ViewModel_XtraUserControl_DataSourceIdentifierSelection)_VModelPtr;

            ViewModel.VM_GraphicTextEdit_Intellisense _comboBoxEdit = obj as ViewModel.VM_GraphicTextEdit_Intellisense;
            // Focus moves only when obj equals the identifier view model held here; any other
            // object leaves focus alone.
            if (_comboBoxEdit != null && _comboBoxEdit.Equals(_vm.GetIdentifierIntellisense()))
                this.ComboBoxEdit_IdentifierInput.Focus();
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            this.ComboBoxEdit_IdentifierInput.ReadOnly = isOnline;
        }
    }
}
