/*
 * Binds a spin editor for the axis ID to its view model and focuses that editor when a refresh
 * carries a spin-edit view model.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.Axis.UI.View
{
    public partial class XtraUserControl_ID : Common.UI.XtraUserControlBase
    {
        public XtraUserControl_ID()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            if (_VModelPtr == null) return;
            // A view model of another type makes this cast throw.
            ViewModel.ViewModel_XtraUserControl_ID _vm = (ViewModel.ViewModel_XtraUserControl_ID)_VModelPtr;
            if (_vm.GetVmAxisID() != null)
                _vm.GetVmAxisID().BindingSpinEdit(spinEdit_AxisID, false);
        }

        protected override void RefreshControls(int id, object obj)
        {
            if (_VModelPtr == null) return;
            ViewModel.ViewModel_XtraUserControl_ID _vm = (ViewModel.ViewModel_XtraUserControl_ID)_VModelPtr;
            // Any spin-edit view model focuses the editor, whatever the id; null or other objects
            // do nothing.
            if (obj is Common.UI.ViewModel.VM_GraphicSpinEdit)
                spinEdit_AxisID.Focus();
        }

    }
}
