/*
 * Abstract view model base that exposes a subclass-assigned axis-use check-box view model through
 * a read-only property.
 */
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.UI;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class ViewModel_AxisUse:ViewModelBase
    {
        protected VM_GraphicCheckBox_Para vm_AxisUse;
        public VM_GraphicCheckBox_Para Vm_AxisUse { get => vm_AxisUse; }
    }
}
