/*
 * Base view model for a panel that binds an axis to a device. It holds a link editor and four text
 * editors for the device identity fields. Internal getters expose these protected editors to other
 * code in the same assembly. Two virtual flags, which derived classes may override, decide whether
 * the device edit is enabled or read-only.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model.Errors;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    //VM, Info: Binding: CloseButton.(I/O, AX).Binding device
    public abstract class ViewModel_XtraUserControl_BindingDevice : ViewModelBase
    {
        #region Properity

        /// <summary>
        /// Public read-only wrappers let the view bind to the protected virtual flags; by default
        /// the editor is enabled and not read-only.
        /// </summary>
        public bool GetIsEnableEditDevice => IsEnableEditDevice;

        public bool GetIsEditDeviceReadOnly => IsEditDeviceReadOnly;

        protected VM_GraphicButtonEdit_DirectLink Vm_LinkDevice { get; set; }// Device

        protected VM_GraphicTextEditor Vm_VenderID { get; set; }// VenderID

        protected VM_GraphicTextEditor Vm_DeviceType { get; set; }// DeviceType

        protected VM_GraphicTextEditor Vm_ProductCode { get; set; }// ProductCode

        protected VM_GraphicTextEditor Vm_RevNumber { get; set; }// RevisionNumber
        #endregion Properity

        #region Method

        //For CANopen
        internal VM_GraphicButtonEdit_DirectLink GetVmLinkDevice()
        {
            return Vm_LinkDevice;
        }
        //For CANopen
        internal VM_GraphicTextEditor GetVmVenderID()
        {
            return Vm_VenderID;
        }
        //For CANopen
        internal VM_GraphicTextEditor GetVmDeviceType()
        {
            return Vm_DeviceType;
        }
        //For CANopen
        internal VM_GraphicTextEditor GetVmProductCode()
        {
            return Vm_ProductCode;
        }
        //For CANopen
        internal VM_GraphicTextEditor GetVmRevNumber()
        {
            return Vm_RevNumber;
        }

        #endregion Method

        #region Implement override

        protected virtual bool IsEnableEditDevice
        {
            get { return true; }
        }
        protected virtual bool IsEditDeviceReadOnly
        {
            get { return false; }
        }
        /// <summary>
        /// Nothing is subscribed in this base, so disposal has nothing to release.
        /// </summary>
        protected override void DisposeEvent()
        {
        }

        /// <summary>
        /// Only the no-binding-device error moves focus, passing the link editor to
        /// RefreshBindingControls; any other error is ignored here.
        /// </summary>
        protected override void FocusOnErrorImplement(IErrorItem error)
        {
            if (error is ServoAxisNoBindingDeviceError)
                RefreshBindingControls(0, Vm_LinkDevice);
        }

        #endregion Implement override
    }
}
