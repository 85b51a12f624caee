/*
 * Binds the virtual-mode check box to its view model and makes it read-only while online, editable
 * again when offline.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.Axis.UI.View
{
    public partial class XtraUserControl_VirtualMode : Common.UI.XtraUserControlBase
    {
        public XtraUserControl_VirtualMode()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            if (_VModelPtr == null) return;
            ViewModel.ViewModel_VirtualMode _vm = (ViewModel.ViewModel_VirtualMode)_VModelPtr;
            if (_vm.Vm_VirtualModel != null)
                _vm.Vm_VirtualModel.BindingCheckBoxEditor(CheckEdit_EnableVirtualMode);
        }

        /// <summary>
        /// Refresh requests are ignored, so this box never takes focus from them.
        /// </summary>
        protected override void RefreshControls(int id, object obj)
        {
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            // Read-only follows isOnline directly: true blocks toggling the box, false allows it
            // again.
            this.CheckEdit_EnableVirtualMode.ReadOnly = isOnline;
        }
    }
}
