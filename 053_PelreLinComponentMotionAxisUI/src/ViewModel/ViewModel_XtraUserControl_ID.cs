/*
 * Abstract base view model that exposes a subclass-assigned axis ID spin edit view model through a
 * public getter.
 */
using PelreLin.Component.Common.UI.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class ViewModel_XtraUserControl_ID : PelreLin.Component.Common.UI.ViewModelBase
    {
        protected VM_GraphicSpinEdit Vm_AxisId { get; set; }

        public VM_GraphicSpinEdit GetVmAxisID()
        {
            return Vm_AxisId;
        }
    }
}
