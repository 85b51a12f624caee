/*
 * View model for the unit-and-transmission page. It takes the graphic controller built for the
 * axis and republishes that controller's editors, so the page shares those instances rather than
 * creating its own. It adds a motor type view model when the motor type binding exists, and it
 * always adds an axis type view model. Two visibility properties read the axis type on every get,
 * so they follow the current value.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.DVP.Motion.Axis.Model;

namespace PelreLin.Plc.DVP.Motion.Axis.UI.ViewModel
{
    /// <summary>
	/// 單位與傳動機構類型選擇視圖及控制器
	/// </summary>
    internal class ViewModel_XtraUserControl_UnitAndTransmissionMechanismPageNew : ViewModelBase
    {
        private AxisSettingDVP _axisPtr;
        private GraphicViewControllerDVP _ViewController;
        private GroupItem_ParaBindingDVP paraBindingItems;


        private ViewModel_XtraUserControl_MotorTypeSelectionDVP vModel_MotorTypeSelection;
        private ViewModel_XtraUserControl_AxisTypeDVP vModel_AxisType;

        internal ViewModel_XtraUserControl_UnitAndTransmissionMechanismPageNew(GraphicViewControllerDVP viewController)
        {
            _ViewController = viewController;
            // The axis is taken from the controller, so both always refer to the same settings
            // object.
            _axisPtr = viewController.AxisSettingPtr;
            
            // Group Items
            paraBindingItems = _axisPtr.GroupItemBinding;

            if (paraBindingItems.Para_MotorType != null)
            {
                // With no motor type binding, VModel_MotorTypeSelection stays null.
                vModel_MotorTypeSelection = new ViewModel_XtraUserControl_MotorTypeSelectionDVP(paraBindingItems.Para_MotorType);
            }

            VmPara_Modulo = _ViewController.VmPara_Modulo;
            VmPara_MasterAxisUnitPerRound = _ViewController.VmPara_MasterAxisUnitPerRound;

            Vm_CircumferenceOrPitch = _ViewController.Vm_CircumferenceOrPitch;
            Vm_MotorPulsePerRound = _ViewController.Vm_MotorPulsePerRound;
            Vm_GearBoxOutput = _ViewController.Vm_GearBoxOutput;
            Vm_GearBoxInput = _ViewController.Vm_GearBoxInput;

            // Built for every axis; its constructor dereferences Para_AxisMode, so that binding
            // must not be null.
            vModel_AxisType = new ViewModel_XtraUserControl_AxisTypeDVP(paraBindingItems, _axisPtr);
            VmPara_AxisName = _ViewController.VmPara_AxisName;

            UnitDisplay = _ViewController.Vm_UnitDisplay;

        }

        /// <summary>
        /// False only for rotating axes. Linear and multiple both give true, for example.
        /// </summary>
        public bool MasterAxisUnitPerRoundVisible
        {
            get
            {
                if (_axisPtr.AxisType.Value == (ushort)AxisMode.ParaTypeOptionValue.Rotating)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// False only for linear axes; rotating and multiple axes show the gearbox ratio.
        /// </summary>
        public bool GearBoxRatioVisible
        {
            get
            {
                if (_axisPtr.AxisType.Value == (ushort)AxisMode.ParaTypeOptionValue.Linear)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }


        internal VM_GraphicLabel_UnitDisplay UnitDisplay { get; }
        internal ViewModel_XtraUserControl_MotorTypeSelectionDVP VModel_MotorTypeSelection { get { return vModel_MotorTypeSelection; } }
        internal ViewModel_XtraUserControl_AxisTypeDVP VModel_AxisType { get { return vModel_AxisType; } }
        internal VM_GraphicTextEditor VmPara_Modulo { get; }
        internal VM_GraphicTextEditor VmPara_MasterAxisUnitPerRound { get; }
        internal VM_GraphicTextEditor Vm_CircumferenceOrPitch { get; set; }
        internal VM_GraphicTextEditor Vm_MotorPulsePerRound { get; set; }
        internal VM_GraphicTextEditor Vm_GearBoxOutput { get; set; }
        internal VM_GraphicTextEditor Vm_GearBoxInput { get; set; }
        internal VM_GraphicComboPar VmPara_AxisName { get; }

        /// <summary>
        /// Nothing is released here. The shared editors come from the controller, which the
        /// axis-setting view model disposes.
        /// </summary>
        protected override void DisposeEvent()
        {
        }

        /// <summary>
        /// Only the axis name combo and the unit display receive language updates. Either may be
        /// null when its binding was absent, which the null-conditional call skips.
        /// </summary>
        protected override void MultiLanguageImplement()
        {
            ((IMultiLanguageControl)VmPara_AxisName)?.MultiLangeUpdate();
            ((IMultiLanguageControl)UnitDisplay)?.MultiLangeUpdate();
        }
    }
}
