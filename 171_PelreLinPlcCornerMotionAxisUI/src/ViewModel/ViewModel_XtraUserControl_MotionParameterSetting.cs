/*
 * Backs the motion parameter panel. The constructor takes the parameter binding group from the
 * axis setting and builds three helpers on it: the acceleration/deceleration settings, the
 * motion-curve preview and a parameter calculation controller. It then reads every maximum,
 * default, warning, target and switch editor from the graphic view controller. An edit to the
 * target velocity, in either unit, runs the calculation controller and then the
 * acceleration/deceleration helper, so values derived from it follow the change. A velocity-limit
 * error is sent back to whichever of the maximum, default or target velocity editors owns the
 * failing parameter.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    internal class ViewModel_XtraUserControl_MotionParameterSetting : ViewModelBase
    {

        #region 私有變數
        GraphicViewControllerCorner _ViewController;

        /// <summary>
        /// The axis setting's parameter binding group. All three helpers are built on this same
        /// instance, and FocusOnErrorImplement compares error parameters against it.
        /// </summary>
        GroupItem_ParaBindingCorner _groupItemPtr;
        /// <summary>
        /// Created once for each view model instance and reached only through the target velocity
        /// handlers.
        /// </summary>
        MotionParameterCalControllerCorner _motionCalController;
        /// <summary>
        /// Declared with the base AccDec type but filled with the Corner subclass; the matching
        /// property also exposes the base type.
        /// </summary>
        ViewModel_XtraUserControl_AccDecSetting vModel_XtraUserControl_AccDecSetting;
        ViewModel_XtraUserControl_MotionParameterCurvesCorner vModel_XtraUserControl_MotionParameterCurvesCorner;
        #endregion

        #region constructor of class
        internal ViewModel_XtraUserControl_MotionParameterSetting(GraphicViewControllerCorner viewController)
        {
            _ViewController = viewController;

            _groupItemPtr = _ViewController.AxisSettingPtr.GroupItemBinding;
            // The helpers must exist before the TargetVelocity handlers below are attached,
            // because those lambdas call them.
            vModel_XtraUserControl_AccDecSetting = new ViewModel_XtraUserControl_AccDecCorner(_groupItemPtr);
            vModel_XtraUserControl_MotionParameterCurvesCorner = new ViewModel_XtraUserControl_MotionParameterCurvesCorner(_groupItemPtr);
            _motionCalController = new MotionParameterCalControllerCorner(_groupItemPtr);

            // No editor is built here; each one, with its values and checks, comes from the
            // controller.
            MaxVelocity = _ViewController.MaxVelocity;
            // Velocity editors come in pairs, one in user units and one ending in RPM.
            // Acceleration and deceleration editors pair with a Tacc editor in the same way.
            MaxVelocityRPM = _ViewController.MaxVelocityRPM;
            EmergencyStopAcceleration = _ViewController.EmergencyStopAcceleration;
            EmergencyStopAccelerationTacc = _ViewController.EmergencyStopAccelerationTacc;
            EmergencyStopJerk = _ViewController.EmergencyStopJerk;

            MaxAcceleration = _ViewController.MaxAcceleration;
            MaxAccelerationTacc = _ViewController.MaxAccelerationTacc;
            MaxDeceleration = _ViewController.MaxDeceleration;
            MaxDecelerationTacc = _ViewController.MaxDecelerationTacc;
            MaxJerk = _ViewController.MaxJerk;

            DefaultVelocity = _ViewController.DefaultVelocity;
            DefaultVelocityRPM = _ViewController.DefaultVelocityRPM;
            DefaultAcceleration = _ViewController.DefaultAcceleration;
            DefaultAccelerationTacc = _ViewController.DefaultAccelerationTacc;
            DefaultDeceleration = _ViewController.DefaultDeceleration;
            DefaultDecelerationTacc = _ViewController.DefaultDecelerationTacc;
            DefaultJerk = _ViewController.DefaultJerk;

            // Warning thresholds entered as percentages, plus the position-lag warning and alarm
            // values.
            WarningVelocityPercentage = _ViewController.WarningVelocityPercentage;
            WarningAccelerationPercentage = _ViewController.WarningAccelerationPercentage;
            WarningDecelerationPercentage = _ViewController.WarningDecelerationPercentage;
            WarningJerkPercentage = _ViewController.WarningJerkPercentage;
            WarningPositiveTorquePercentage = _ViewController.WarningPositiveTorquePercentage;
            WarningNegativeTorquePercentage = _ViewController.WarningNegativeTorquePercentage;
            WarningPositionLag = _ViewController.WarningPositionLag;
            PositionLagAlarm = _ViewController.PositionLagAlarm;

            // The ValueShow editors are separate entries taken from the controller alongside the
            // percentage editors.
            WarningVelocityValueShow = _ViewController.WarningVelocityValueShow;
            WarningAccelerationValueShow = _ViewController.WarningAccelerationValueShow;
            WarningDecelerationValueShow = _ViewController.WarningDecelerationValueShow;
            WarningJerkValueShow = _ViewController.WarningJerkValueShow;

            TargetVelocity = _ViewController.TargetVelocity;
            TargetVelocityRPM = _ViewController.TargetVelocityRPM;
            // Both target velocity editors get the same handler, so an edit in either unit
            // triggers the same recalculation. MaxVelocityChanged runs first and
            // AccDecParmeter_PropertyChanged second. Both are called with a null sender and null
            // arguments, so neither may rely on those arguments.
            TargetVelocity.DoAfterEditValueSetted += () =>
            {
                _motionCalController.MaxVelocityChanged(null, null);
                vModel_XtraUserControl_AccDecSetting.AccDecParmeter_PropertyChanged(null, null);
            };
            TargetVelocityRPM.DoAfterEditValueSetted += () =>
            {
                _motionCalController.MaxVelocityChanged(null, null);
                vModel_XtraUserControl_AccDecSetting.AccDecParmeter_PropertyChanged(null, null);
            };
            // The check boxes go with the limit and warning editors above; this class attaches no
            // handlers to them.
            MaxVelocitySwitch = _ViewController.MaxVelocitySwitch;
            MaxAccelerationSwitch = _ViewController.MaxAccelerationSwitch;
            MaxDecelerationSwitch = _ViewController.MaxDecelerationSwitch;
            MaxJerkSwitch = _ViewController.MaxJerkSwitch;

            WarningVelSwitch = _ViewController.WarningVelSwitch;
            WarningAccSwitch = _ViewController.WarningAccSwitch;
            WarningDecSwitch = _ViewController.WarningDecSwitch;
            WarningJerkSwitch = _ViewController.WarningJerkSwitch;
            WarningPosTorqSwitch = _ViewController.WarningPosTorqSwitch;
            WarningNegTorqSwitch = _ViewController.WarningNegTorqSwitch;
            WarningPosLagSwitch = _ViewController.WarningPosLagSwitch;
            PosLagAlarmSwitch = _ViewController.PosLagAlarmSwitch;

            // Read from the same controller property that the homing and software-limit panels use
            // for their unit label.
            UnitDisplay = _ViewController.Vm_UnitDisplay;
        }


        #endregion

        #region 其它VM要使用到的方法,屬性,數據等等
        /// <summary>
        /// These are get-only auto-properties, so they are set only in the constructor, and the
        /// view binds to whatever the controller supplied.
        /// </summary>
        internal VM_GraphicTextEditor MaxVelocity { get; }
        internal VM_GraphicTextEditor MaxVelocityRPM { get; }
        internal VM_GraphicTextEditor EmergencyStopAcceleration { get; }
        internal VM_GraphicTextEditor EmergencyStopAccelerationTacc { get; }
        internal VM_GraphicTextEditor EmergencyStopJerk { get; }

        internal VM_GraphicTextEditor MaxAcceleration { get; }
        internal VM_GraphicTextEditor MaxAccelerationTacc { get; }
        internal VM_GraphicTextEditor MaxDeceleration { get; }
        internal VM_GraphicTextEditor MaxDecelerationTacc { get; }
        internal VM_GraphicTextEditor MaxJerk { get; }

        internal VM_GraphicTextEditor DefaultVelocity { get; }
        internal VM_GraphicTextEditor DefaultVelocityRPM { get; }
        internal VM_GraphicTextEditor DefaultAcceleration { get; }
        internal VM_GraphicTextEditor DefaultAccelerationTacc { get; }
        internal VM_GraphicTextEditor DefaultDeceleration { get; }
        internal VM_GraphicTextEditor DefaultDecelerationTacc { get; }

        internal VM_GraphicTextEditor DefaultJerk { get; }


        internal VM_GraphicTextEditor WarningVelocityPercentage { get; }
        internal VM_GraphicTextEditor WarningAccelerationPercentage { get; }
        internal VM_GraphicTextEditor WarningDecelerationPercentage { get; }
        internal VM_GraphicTextEditor WarningJerkPercentage { get; }
        internal VM_GraphicTextEditor WarningPositiveTorquePercentage { get; }
        internal VM_GraphicTextEditor WarningNegativeTorquePercentage { get; }
        internal VM_GraphicTextEditor WarningPositionLag { get; }

        internal VM_GraphicTextEditor PositionLagAlarm { get; }



        internal VM_GraphicTextEditor WarningVelocityValueShow { get; }
        internal VM_GraphicTextEditor WarningAccelerationValueShow { get; }
        internal VM_GraphicTextEditor WarningDecelerationValueShow { get; }
        internal VM_GraphicTextEditor WarningJerkValueShow { get; }
        internal VM_GraphicTextEditor TargetVelocity { get; }

        internal VM_GraphicTextEditor TargetVelocityRPM { get; }

        internal VM_GraphicCheckBox MaxVelocitySwitch { get; }
        internal VM_GraphicCheckBox MaxAccelerationSwitch { get; }
        internal VM_GraphicCheckBox MaxDecelerationSwitch { get; }
        internal VM_GraphicCheckBox MaxJerkSwitch { get; }

        internal VM_GraphicCheckBox WarningVelSwitch { get; }
        internal VM_GraphicCheckBox WarningAccSwitch { get; }
        internal VM_GraphicCheckBox WarningDecSwitch { get; }
        internal VM_GraphicCheckBox WarningJerkSwitch { get; }
        internal VM_GraphicCheckBox WarningPosTorqSwitch { get; }
        internal VM_GraphicCheckBox WarningNegTorqSwitch { get; }
        internal VM_GraphicCheckBox WarningPosLagSwitch { get; }
        internal VM_GraphicCheckBox PosLagAlarmSwitch { get; }


        internal VM_GraphicLabel_UnitDisplay UnitDisplay { get; }
        /// <summary>
        /// These expose the helper instances created in the constructor, the same ones the target
        /// velocity handlers update.
        /// </summary>
        internal ViewModel_XtraUserControl_AccDecSetting VModel_XtraUserControl_AccDecSetting { get { return vModel_XtraUserControl_AccDecSetting; } }
        internal ViewModel_XtraUserControl_MotionParameterCurvesCorner VModel_XtraUserControl_MotionParameterCurvesCorner { get { return vModel_XtraUserControl_MotionParameterCurvesCorner; } }
        #endregion

        #region override method of base
        /// <summary>
        /// Only the unit label is refreshed for language here; ?. skips it when the controller
        /// supplied none.
        /// </summary>
        protected override void MultiLanguageImplement()
        {
            UnitDisplay?.MultiLangeUpdate();
        }
        protected override void DisposeEvent()
        {
        }

        protected override void FocusOnErrorImplement(Component.Common.Utils.Error.IErrorItem error)
        {
            // Any other error type, or a parameter that matches none of the three, leaves the
            // panel unchanged.
            if (error is Plc.Corner.Motion.Axis.Model.Errors.ParameterWithStrokeVelocityMaxError)
            {
                // The as cast cannot give null here because the is test above has already passed.
                SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue paraTemp = (error as Plc.Corner.Motion.Axis.Model.Errors.ParameterWithStrokeVelocityMaxError).Parameter;
                // The parameter is checked in the order maximum, default, target, and the first
                // match refreshes its editor. For example, an error on Para_DefaultVelocitey
                // refreshes only DefaultVelocity.
                if (paraTemp.Equals(_groupItemPtr.Para_MaxVelocitey))
                {
                    this.RefreshBindingControls(0, MaxVelocity);
                }
                else if (paraTemp.Equals(_groupItemPtr.Para_DefaultVelocitey))
                {
                    this.RefreshBindingControls(0, DefaultVelocity);
                }
                else if (paraTemp.Equals(_groupItemPtr.Para_TargetVelocity))
                {
                    this.RefreshBindingControls(0, TargetVelocity);
                }
            }
        }
        #endregion

    }
}
