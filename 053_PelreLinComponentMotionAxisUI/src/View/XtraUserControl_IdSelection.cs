/*
 * Binds the axis-ID combo box to its view model's combo parameter and focuses the box when a
 * refresh carries a combo-parameter view model.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.Axis.UI.View
{
    public partial class XtraUserControl_IdSelection : Common.UI.XtraUserControlBase
    {
        public XtraUserControl_IdSelection()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            if (_VModelPtr == null) return;
            ViewModel.ViewModel_XtraUserControl_IdSelection _vm = (ViewModel.ViewModel_XtraUserControl_IdSelection)_VModelPtr;
            // If the view model has no combo parameter, the box stays unbound.
            if (_vm.GetVm_AxisId() != null)
                _vm.GetVm_AxisId().BindingComboPar(comboBoxEdit_Id, false);
        }

        protected override void RefreshControls(int id, object obj)
        {
            if (_VModelPtr == null) return;
            ViewModel.ViewModel_XtraUserControl_IdSelection _vm = (ViewModel.ViewModel_XtraUserControl_IdSelection)_VModelPtr;
            // Focus depends only on obj's type, so null or any other object does nothing.
            if (obj is Common.UI.ViewModel.VM_GraphicComboPar)
                comboBoxEdit_Id.Focus();
        }
    }
}
