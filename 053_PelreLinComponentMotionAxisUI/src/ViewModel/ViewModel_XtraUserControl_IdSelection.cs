/*
 * Abstract base view model that exposes a subclass-assigned axis ID combo view model through an
 * internal getter.
 */
using PelreLin.Component.Common.UI.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class ViewModel_XtraUserControl_IdSelection : PelreLin.Component.Common.UI.ViewModelBase
    {
        protected VM_GraphicComboPar Vm_AxisId { get; set; }

        internal VM_GraphicComboPar GetVm_AxisId()
        {
            return Vm_AxisId;
        }
    }
}
