/*
 * Binds a single enable check box to the axis-use view model and makes it read-only while the
 * system is online.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.Axis.UI.View
{
    public partial class XtraUserControl_AxisUse : Common.UI.XtraUserControlBase
    {
        public XtraUserControl_AxisUse()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            // A null view model leaves the check box unbound; a view model of another type makes
            // the cast below throw.
            if (_VModelPtr == null) return;
            ViewModel.ViewModel_AxisUse _vm = (ViewModel.ViewModel_AxisUse)_VModelPtr;
            if (_vm.Vm_AxisUse != null)
                _vm.Vm_AxisUse.BindingCheckBoxEditor(CheckEdit_Enable);
        }

        protected override void RefreshControls(int id, object obj)
        {
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            this.CheckEdit_Enable.ReadOnly = isOnline;
        }
    }
}
