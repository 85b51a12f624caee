/*
 * Base view model for views with a virtual-mode check box; a derived class assigns the protected
 * field, which the property exposes read-only.
 */
using PelreLin.Component.Common.UI;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class ViewModel_VirtualMode : ViewModelBase
    {
        protected VM_GraphicCheckBox_ParaVirtualMode vm_VirtualMode;
        public VM_GraphicCheckBox_ParaVirtualMode Vm_VirtualModel { get { return vm_VirtualMode; } }

        protected ViewModel_VirtualMode()
        {
        }
    }
}
