/*
 * Base view model for a transmission mechanism panel: mechanism type, circumference or pitch,
 * diameter, gearbox input and output, and a servo gear ratio button. Assigning the mechanism-type
 * combo attaches a callback that runs after each selection. The callback re-raises
 * EditDiameterEnabled and passes the combo's selected index to UpdateImageWhenMachanismIsChanged
 * so the view can swap its picture. Visibility and enabled flags default to true and are virtual
 * for derived classes. Internal getters expose the protected editors to other code in the same
 * assembly.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using System;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    //VM, Info: Binding: CloseButton.(I/O, AX).Collocation mechanism
    public abstract class ViewModel_XtraUserControl_TransmissionMechanismSetting : ViewModelBase
    {
        #region Properity

        /// <summary>
        /// The defaults make every control visible and the diameter editable; a derived class
        /// overrides only the ones it restricts.
        /// </summary>
        public virtual bool ServoGearRatioVisible
        {
            get { return true; }
        }

        public virtual bool EditDiameterEnabled
        {
            get { return true; }
        }

        public virtual bool EditDiameterVisible
        {
            get { return true; }
        }

        /// <summary>
        /// Set by the view. It receives the mechanism list index, for example 0 when the first
        /// entry is selected.
        /// </summary>
        internal Action<int> UpdateImageWhenMachanismIsChanged { get; set; }

        #region VmComponent
        protected VM_GraphicComboParDdfPara Vm_MechineType
        {
            get
            {
                return vm_MechineType;
            }
            // Because the callback is attached in the setter, it is wired whenever a derived class
            // assigns the combo; assigning null just clears the field.
            set
            {
                vm_MechineType = value;
                if (vm_MechineType != null)
                    vm_MechineType.DoAfterEditValueSetted += () =>
                    {
                        // EditDiameterEnabled is raised first, so the diameter editor's state is
                        // re-read before the image changes.
                        this.OnPropertyChanged(nameof(EditDiameterEnabled));
                        UpdateButtonImage();
                    };
            }
        }

        protected VM_GraphicTextEditor Vm_CircumferenceOrPitch { get; set; }

        protected VM_GraphicTextEditor Vm_Diameter { get; set; }

        protected VM_GraphicTextEditor Vm_GearBoxOutput { get; set; }

        protected VM_GraphicTextEditor Vm_GearBoxInput { get; set; }

        protected VM_GraphicLabel Vm_UnitDisplay { get; set; }

        protected VM_GraphicButton Vm_ServoGearRatioBtn { get; set; }

        #endregion VmComponent

        #region Private

        /// <summary>
        /// Backing field for Vm_MechineType. Assign through the property so the selection callback
        /// gets attached.
        /// </summary>
        private VM_GraphicComboParDdfPara vm_MechineType;

        #endregion Private
        #endregion Properity

        #region Method

        //For CANopen
        internal VM_GraphicComboParDdfPara GetVmMechineType()
        {
            return Vm_MechineType;
        }
        //For CANopen
        internal VM_GraphicTextEditor GetVmCircumferenceOrPitch()
        {
            return Vm_CircumferenceOrPitch;
        }
        //For CANopen
        internal VM_GraphicTextEditor GetVmDiameter()
        {
            return Vm_Diameter;
        }
        //For CANopen
        internal VM_GraphicTextEditor GetVmGearBoxOutput()
        {
            return Vm_GearBoxOutput;
        }
        //For CANopen
        internal VM_GraphicTextEditor GetVmGearBoxInput()
        {
            return Vm_GearBoxInput;
        }
        //For CANopen
        internal VM_GraphicLabel GetVmUnitDisplay()
        {
            return Vm_UnitDisplay;
        }
        //For CANopen
        internal VM_GraphicButton GetVmServoGearRatioBtn()
        {
            return Vm_ServoGearRatioBtn;
        }

        #endregion Method

        #region Implement Emvent

        protected void UpdateButtonImage()
        {
            // With no combo assigned this does nothing. Otherwise
            // UpdateImageWhenMachanismIsChanged must already be set, as it is invoked without a
            // null check.
            if (Vm_MechineType != null)
            {
                int machanismListIndex = Vm_MechineType.SelectedIndex;
                UpdateImageWhenMachanismIsChanged.Invoke(machanismListIndex);
            }
        }

        #endregion Implement Emvent
    }
}
