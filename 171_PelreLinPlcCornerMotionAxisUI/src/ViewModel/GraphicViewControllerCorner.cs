/*
 * Builds and wires the view models behind the settings editor of one AxisSettingCorner, covering
 * device binding, transmission mechanism, motion parameter, homing and encoder controls. The
 * constructor reads the axis's GroupItemBinding parameters, creates a view model for each one it
 * needs, registers each through AddGraphicView, then calls AssociationHandling. That method
 * attaches check handlers, which run an AxisSettingCheckerCorner and copy its errors into a
 * control's ErrorMgr, and after-edit handlers, which call ComputeParameters on the axis and
 * refresh dependent controls. Per-page queries read the created controls, and DisposeImplement
 * detaches the two model-side subscriptions.
 */
using PelreLin.Plc.Corner.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using System;
using System.Linq;
using System.ComponentModel;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// For axis setting and motion parameter graphic view control initialize
    /// </summary>
    internal class GraphicViewControllerCorner : GraphicViewController
    {
        /// <summary>
        /// The axis setting model this controller edits. It is set once in the constructor and is
        /// then used by every check handler, every ComputeParameters call and the refresh event
        /// subscription that is removed on dispose.
        /// </summary>
        private AxisSettingCorner _AxisPtr;

        /// <summary>
        /// Parameter group taken from the axis's GroupItemBinding. Every view model is bound to one
        /// of its parameters, and the handlers read parameter values from it again after edits, so
        /// it must stay the same group the controls were built from.
        /// </summary>
        private GroupItem_ParaBindingCorner paraBindingItems;

        /// <summary>
        /// All view models are assigned before AssociationHandling runs at the end, because that
        /// method tests these properties for null when deciding which handlers to attach; a control
        /// assigned after that call would get no handlers.
        /// </summary>
        internal GraphicViewControllerCorner(AxisSettingCorner axisSetting)
        {
            // Stored first because several editors below receive the axis itself as an argument.
            _AxisPtr = axisSetting;

            var superMgr = _AxisPtr.SuperManager;
            var gpMgr = _AxisPtr.GroupItemsMgr;
            // Each Para_ member read below may be null on this group. Most controls are created
            // only when their parameter exists, and a property whose control is skipped stays null
            // for the life of the controller.
            paraBindingItems = _AxisPtr.GroupItemBinding;

            // The virtual mode wrapper is created unconditionally, and only its inner view model
            // is registered as a graphic view.
            Vm_VirtualModeCorner = new ViewModel_VirtualModeCorner(paraBindingItems.Para_VirtualMode);
            AddGraphicView(Vm_VirtualModeCorner.Vm_VirtualModel);

            // Axis use follows the same pattern as virtual mode: the wrapper holds the parameter
            // and its inner view model is what gets registered.
            Vm_AxisUseCorner = new ViewModel_AxisUseCorner(paraBindingItems.Para_AxisUsed);
            AddGraphicView(Vm_AxisUseCorner.Vm_AxisUse);

            // The direct-link button is built from the whole axis rather than a single parameter
            // and is always created; its after-edit and check handlers are attached in
            // AssociationHandling.
            Vm_LinkDevice = new VM_GraphicButtonEdit_DirectLinkCorner(_AxisPtr);
            AddGraphicView(Vm_LinkDevice);

            // The four servo identity fields share one editor type, each bound to its own
            // parameter, and they are refreshed together whenever the linked device changes.
            Vm_VenderID = new VM_GraphicTextEditor_ServoInfo(paraBindingItems.Para_VendorId);
            AddGraphicView(Vm_VenderID);
            Vm_DeviceType = new VM_GraphicTextEditor_ServoInfo(paraBindingItems.Para_DeviceType);
            AddGraphicView(Vm_DeviceType);
            Vm_ProductCode = new VM_GraphicTextEditor_ServoInfo(paraBindingItems.Para_ProductCode);
            AddGraphicView(Vm_ProductCode);
            Vm_RevNumber = new VM_GraphicTextEditor_ServoInfo(paraBindingItems.Para_RevNumber);
            AddGraphicView(Vm_RevNumber);

            // Accuracy is a combo bound to the accuracy parameter. The same parameter is also
            // passed to the position limit, pitch and diameter editors below as a second argument.
            if (paraBindingItems.Para_Accuracy != null)
            {
                Vm_Accuracy = new VM_GraphicComboParDdfPara(paraBindingItems.Para_Accuracy);
                AddGraphicView(Vm_Accuracy);
            }

            // The modulo and software limit position editors are tested only on their own
            // parameter, so they are built and handed the accuracy parameter even when that
            // parameter is null.
            if (paraBindingItems.Para_ModuloMaxPos != null)
            {
                // Each position editor receives the accuracy parameter and the axis as separate
                // arguments, so an accuracy change is followed by a refresh of these editors,
                // which both AccuracyOnPropertyChange and RefreshEditValueWithStrokeAssociation
                // perform.
                Vm_ModuloMaximumPosition = new VM_GraphicTextEditor_ParaDoubleAccuracyPosLimit(
                    paraBindingItems.Para_ModuloMaxPos, paraBindingItems.Para_Accuracy, this._AxisPtr);
                AddGraphicView(Vm_ModuloMaximumPosition);
            }
            if (paraBindingItems.Para_ModuloMinPos != null)
            {
                Vm_ModuloMinimumPosition = new VM_GraphicTextEditor_ParaDoubleAccuracyPosLimit(
                    paraBindingItems.Para_ModuloMinPos, paraBindingItems.Para_Accuracy, this._AxisPtr);
                AddGraphicView(Vm_ModuloMinimumPosition);
            }

            // The unit label is created only when the group has a unit display item.
            if (paraBindingItems.UnitDisplay != null)
            {
                Vm_UnitDisplay = new VM_GraphicLabel_UnitDisplayEx(paraBindingItems.UnitDisplay);
                AddGraphicView(Vm_UnitDisplay);
            }
            // The cyclic mode switch drives refreshes of both modulo editors through its
            // after-edit handler.
            if (paraBindingItems.Para_CyclicModeEnable != null)
            {
                Vm_CyclicModeEnable = new VM_GraphicCheckBox_Para(paraBindingItems.Para_CyclicModeEnable);
                AddGraphicView(Vm_CyclicModeEnable);
            }
            // The software limit switch likewise refreshes both software limit editors after each
            // edit.
            if (paraBindingItems.Para_SoftwareLimitEnableSetting != null)
            {
                Vm_EnableSoftwareLimitSetting = new VM_GraphicCheckBox_Para(paraBindingItems.Para_SoftwareLimitEnableSetting);
                AddGraphicView(Vm_EnableSoftwareLimitSetting);
            }
            if (paraBindingItems.Para_SoftwareLimitMinPosition != null)
            {
                Vm_SoftwareLimitMinPosition = new VM_GraphicTextEditor_ParaDoubleAccuracyPosLimit(
                    paraBindingItems.Para_SoftwareLimitMinPosition, paraBindingItems.Para_Accuracy, this._AxisPtr);
                AddGraphicView(Vm_SoftwareLimitMinPosition);
            }
            if (paraBindingItems.Para_SoftwareLimitMaxPosition != null)
            {
                Vm_SoftwareLimitMaxPosition = new VM_GraphicTextEditor_ParaDoubleAccuracyPosLimit(
                    paraBindingItems.Para_SoftwareLimitMaxPosition, paraBindingItems.Para_Accuracy, this._AxisPtr);
                AddGraphicView(Vm_SoftwareLimitMaxPosition);
            }

            // The mechanism type combo is also given the axis form selection parameter, so both
            // parameters must exist before it is created.
            if (paraBindingItems.Para_MechineType != null && paraBindingItems.Para_AxisFormSelect != null)
            {
                Vm_MechineType = new VM_GraphicComboParDdfParaMechanismTypeLinkToMotorType(
                    paraBindingItems.Para_MechineType, paraBindingItems.Para_AxisFormSelect);
                AddGraphicView(Vm_MechineType); 
            }


            // The pitch editor and the diameter editor below are both bound to
            // Para_CircumferenceOrPitch together with the accuracy parameter, so both controls
            // read and write the same stored parameter.
            if (paraBindingItems.Para_CircumferenceOrPitch != null && paraBindingItems.Para_Accuracy != null)
            {
                Vm_CircumferenceOrPitch = new VM_GraphicTextEditor_ParaDoubleAccuracy(paraBindingItems.Para_CircumferenceOrPitch, paraBindingItems.Para_Accuracy);
                AddGraphicView(Vm_CircumferenceOrPitch);
            }

            if (paraBindingItems.Para_CircumferenceOrPitch != null && paraBindingItems.Para_Accuracy != null)
            {
                // The diameter editor is guarded by the same pitch-and-accuracy condition as the
                // pitch editor, so the two always exist together or not at all.
                Vm_Diameter = new VM_GraphicTextEditor_DiameterAccuracy(paraBindingItems.Para_CircumferenceOrPitch, paraBindingItems.Para_Accuracy);
                AddGraphicView(Vm_Diameter);
            }

            // Gearbox input C and output D are plain parameter editors; the RPM and acceleration
            // time editors below take these two parameters together with the pitch.
            if (paraBindingItems.Para_GearBoxInputC != null)
            {
                Vm_GearBoxInput = new VM_GraphicTextEditDdfPara(paraBindingItems.Para_GearBoxInputC);
                AddGraphicView(Vm_GearBoxInput);
            }


            if (paraBindingItems.Para_GearBoxOutputD != null)
            {
                Vm_GearBoxOutput = new VM_GraphicTextEditDdfPara(paraBindingItems.Para_GearBoxOutputD);
                AddGraphicView(Vm_GearBoxOutput);
            }

            // The servo gear ratio button receives this controller instead of a parameter and is
            // always created; it is refreshed after link, accuracy, pitch and gearbox changes.
            Vm_ServoGearRatioBtn = new VM_GraphicButtonServoGearRatioButton(this);
            AddGraphicView(Vm_ServoGearRatioBtn);


            // Each velocity gets two editors on the same parameter: one limited against the axis,
            // and an RPM editor that is also built from pitch, gearbox output D and gearbox input
            // C. Only the velocity parameter is tested, so the pitch and gearbox parameters are
            // passed even when null.
            if (paraBindingItems.Para_MaxVelocitey != null)
            {
                MaxVelocity = new VM_GraphicTextEditor_ParamDoubleVelocityMaxLimit(
                    paraBindingItems.Para_MaxVelocitey, _AxisPtr);
                // The RPM editor is built over the same velocity parameter as MaxVelocity, so both
                // controls show one stored value.
                MaxVelocityRPM = new VM_GraphicTextEditor_VelocityUUToRPMVelocityMaxLimit(
                    paraBindingItems.Para_MaxVelocitey,
                    paraBindingItems.Para_CircumferenceOrPitch,
                    paraBindingItems.Para_GearBoxOutputD,
                    paraBindingItems.Para_GearBoxInputC,
                    _AxisPtr);
                // Each pair is registered only after both of its editors exist.
                AddGraphicView(MaxVelocity);
                AddGraphicView(MaxVelocityRPM);
            }

            // Acceleration-type values likewise get a plain double editor plus an AccToTAccms
            // editor built over the same parameter together with pitch and the two gearbox
            // parameters.
            if (paraBindingItems.Para_EmergencyStopAcceleration != null)
            {
                EmergencyStopAcceleration = new VM_GraphicTextEditor_ParamDouble(
                    paraBindingItems.Para_EmergencyStopAcceleration);
                // The pitch and gearbox parameters passed here are the same ones the pitch,
                // diameter and gearbox editors write.
                EmergencyStopAccelerationTacc = new VM_GraphicTextEditor_AccToTAccms(
                    paraBindingItems.Para_EmergencyStopAcceleration,
                    paraBindingItems.Para_CircumferenceOrPitch,
                    paraBindingItems.Para_GearBoxOutputD,
                    paraBindingItems.Para_GearBoxInputC);
                AddGraphicView(EmergencyStopAcceleration);
                AddGraphicView(EmergencyStopAccelerationTacc);
            }

            if (paraBindingItems.Para_EmergencyStopAcceleration != null)
            {
                EmergencyStopJerk = new VM_GraphicTextEditor_ParamDouble(
                    paraBindingItems.Para_EmergencyStopJerk);
                AddGraphicView(EmergencyStopJerk);
            }

            if (paraBindingItems.Para_MaxAcceleration != null)
            {
                MaxAcceleration = new VM_GraphicTextEditor_ParamDouble(
                   paraBindingItems.Para_MaxAcceleration);
                MaxAccelerationTacc = new VM_GraphicTextEditor_AccToTAccms(
                    paraBindingItems.Para_MaxAcceleration,
                    paraBindingItems.Para_CircumferenceOrPitch,
                    paraBindingItems.Para_GearBoxOutputD,
                    paraBindingItems.Para_GearBoxInputC);
                // Both editors share Para_MaxAcceleration but are registered separately, and each
                // is checked on its own in IsMotionParameterPageGetErrors.
                AddGraphicView(MaxAcceleration);
                AddGraphicView(MaxAccelerationTacc);
            }

            if (paraBindingItems.Para_MaxDeceleration != null)
            {
                MaxDeceleration = new VM_GraphicTextEditor_ParamDouble(
                    paraBindingItems.Para_MaxDeceleration);
                MaxDecelerationTacc = new VM_GraphicTextEditor_AccToTAccms(
                   paraBindingItems.Para_MaxDeceleration,
                   paraBindingItems.Para_CircumferenceOrPitch,
                   paraBindingItems.Para_GearBoxOutputD,
                   paraBindingItems.Para_GearBoxInputC);
                AddGraphicView(MaxDeceleration);
                AddGraphicView(MaxDecelerationTacc);
            }

            if (paraBindingItems.Para_MaxJerk != null)
            {
                MaxJerk = new VM_GraphicTextEditor_ParamDouble(
                    paraBindingItems.Para_MaxJerk);
                AddGraphicView(MaxJerk);
            }

            // Default velocity uses the same pair of editor types as the maximum velocity; its
            // check in AssociationHandling compares it against the stroke maximum range.
            if (paraBindingItems.Para_DefaultVelocitey != null)
            {
                DefaultVelocity = new VM_GraphicTextEditor_ParamDoubleVelocityMaxLimit(
                    paraBindingItems.Para_DefaultVelocitey,_AxisPtr);
                DefaultVelocityRPM = new VM_GraphicTextEditor_VelocityUUToRPMVelocityMaxLimit(
                    paraBindingItems.Para_DefaultVelocitey,
                    paraBindingItems.Para_CircumferenceOrPitch,
                    paraBindingItems.Para_GearBoxOutputD,
                    paraBindingItems.Para_GearBoxInputC,
                    _AxisPtr);
                AddGraphicView(DefaultVelocity);
                AddGraphicView(DefaultVelocityRPM);
            }

            if (paraBindingItems.Para_DefaultAcceleration != null)
            {
                DefaultAcceleration = new VM_GraphicTextEditor_ParamDouble(
                    paraBindingItems.Para_DefaultAcceleration);
                this.DefaultAccelerationTacc = new VM_GraphicTextEditor_AccToTAccms(
                   paraBindingItems.Para_DefaultAcceleration,
                   paraBindingItems.Para_CircumferenceOrPitch,
                   paraBindingItems.Para_GearBoxOutputD,
                   paraBindingItems.Para_GearBoxInputC);
                AddGraphicView(DefaultAcceleration);
                AddGraphicView(DefaultAccelerationTacc);
            }

            if (paraBindingItems.Para_DefaultAcceleration != null)
            {
                DefaultDeceleration = new VM_GraphicTextEditor_ParamDouble(
                    paraBindingItems.Para_DefaultDeceleration);
                this.DefaultDecelerationTacc = new VM_GraphicTextEditor_AccToTAccms(
                   paraBindingItems.Para_DefaultDeceleration,
                   paraBindingItems.Para_CircumferenceOrPitch,
                   paraBindingItems.Para_GearBoxOutputD,
                   paraBindingItems.Para_GearBoxInputC);
                AddGraphicView(DefaultDeceleration);
                AddGraphicView(DefaultDecelerationTacc);
            }

            if (paraBindingItems.Para_DefaultJerk != null)
            {
                DefaultJerk = new VM_GraphicTextEditor_ParamDouble(
                    paraBindingItems.Para_DefaultJerk);
                AddGraphicView(DefaultJerk);
            }

            // Each warning percentage editor is paired with the matching maximum parameter, so it
            // is created only when both the percentage and that maximum exist.
            if (paraBindingItems.Para_WarningVelocityPercentage != null && paraBindingItems.Para_MaxVelocitey != null)
            {
                // The second argument is the matching maximum, Para_MaxVelocitey here; the
                // acceleration, deceleration and jerk percentages below pair with
                // Para_MaxAcceleration, Para_MaxDeceleration and Para_MaxJerk.
                WarningVelocityPercentage = new VM_GraphicTextEditor_PercentageDouble(
                    paraBindingItems.Para_WarningVelocityPercentage, paraBindingItems.Para_MaxVelocitey);
                AddGraphicView(WarningVelocityPercentage);
            }

            if (paraBindingItems.Para_WarningAccelerationPercentage != null && paraBindingItems.Para_MaxAcceleration != null)
            {
                WarningAccelerationPercentage = new VM_GraphicTextEditor_PercentageDouble(
                    paraBindingItems.Para_WarningAccelerationPercentage, paraBindingItems.Para_MaxAcceleration);
                AddGraphicView(WarningAccelerationPercentage);
            }

            if (paraBindingItems.Para_WarningDeccelerationPercentage != null && paraBindingItems.Para_MaxDeceleration != null)
            {
                WarningDecelerationPercentage = new VM_GraphicTextEditor_PercentageDouble(
                    paraBindingItems.Para_WarningDeccelerationPercentage, paraBindingItems.Para_MaxDeceleration);
                AddGraphicView(WarningDecelerationPercentage);
            }

            if (paraBindingItems.Para_WarningJerkPercentage != null && paraBindingItems.Para_MaxJerk != null)
            {
                WarningJerkPercentage = new VM_GraphicTextEditor_PercentageDouble(
                    paraBindingItems.Para_WarningJerkPercentage, paraBindingItems.Para_MaxJerk);
                AddGraphicView(WarningJerkPercentage);
            }

            // Torque percentages, position lag warning and position lag alarm are plain parameter
            // editors with no paired maximum.
            if (paraBindingItems.Para_WarningPositiveTorquePercentage != null)
            {
                WarningPositiveTorquePercentage = new VM_GraphicTextEditDdfPara(
                    paraBindingItems.Para_WarningPositiveTorquePercentage);
                AddGraphicView(WarningPositiveTorquePercentage);
            }

            if (paraBindingItems.Para_WarningNegativeTorquePercentage != null)
            {
                WarningNegativeTorquePercentage = new VM_GraphicTextEditDdfPara(
                    paraBindingItems.Para_WarningNegativeTorquePercentage);
                AddGraphicView(WarningNegativeTorquePercentage);
            }

            if (paraBindingItems.Para_WarningPositionLag != null)
            {
                WarningPositionLag = new VM_GraphicTextEditDdfPara(
                    paraBindingItems.Para_WarningPositionLag);
                AddGraphicView(WarningPositionLag);
            }

            if (paraBindingItems.Para_PositionLagAlarm != null)
            {
                PositionLagAlarm = new VM_GraphicTextEditDdfPara(
                   paraBindingItems.Para_PositionLagAlarm);
                AddGraphicView(PositionLagAlarm);
            }

            // These four value-show editors are bound to the same warning percentage parameters as
            // the percentage editors above but use the plain double editor, and they are created
            // unconditionally.
            this.WarningVelocityValueShow = new VM_GraphicTextEditor_ParamDouble(
                paraBindingItems.Para_WarningVelocityPercentage);
            AddGraphicView(WarningVelocityValueShow);

            this.WarningAccelerationValueShow = new VM_GraphicTextEditor_ParamDouble(
                paraBindingItems.Para_WarningAccelerationPercentage);
            AddGraphicView(WarningAccelerationValueShow);

            this.WarningDecelerationValueShow = new VM_GraphicTextEditor_ParamDouble(
                paraBindingItems.Para_WarningDeccelerationPercentage);
            AddGraphicView(WarningDecelerationValueShow);

            this.WarningJerkValueShow = new VM_GraphicTextEditor_ParamDouble(
                paraBindingItems.Para_WarningJerkPercentage);
            AddGraphicView(WarningJerkValueShow);

            // Target velocity and its RPM view are always created, with the same argument pattern
            // as the maximum and default velocities.
            TargetVelocity = new VM_GraphicTextEditor_ParamDoubleVelocityMaxLimit(
                paraBindingItems.Para_TargetVelocity,_AxisPtr);
            TargetVelocityRPM = new VM_GraphicTextEditor_VelocityUUToRPMVelocityMaxLimit(
                paraBindingItems.Para_TargetVelocity,
                paraBindingItems.Para_CircumferenceOrPitch,
                paraBindingItems.Para_GearBoxOutputD,
                paraBindingItems.Para_GearBoxInputC,
                _AxisPtr);
            AddGraphicView(TargetVelocity);
            AddGraphicView(TargetVelocityRPM);

            // The switch check boxes from here on are always created, one per limit or warning;
            // among them only the maximum velocity switch gets an after-edit handler, which
            // refreshes MaxVelocity.
            this.MaxVelocitySwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_MaxVelociteySwitch);
            AddGraphicView(MaxVelocitySwitch);

            this.MaxAccelerationSwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_MaxAccelerationSwitch);
            AddGraphicView(MaxAccelerationSwitch);

            this.MaxDecelerationSwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_MaxDecelerationSwitch);
            AddGraphicView(MaxDecelerationSwitch);

            this.MaxJerkSwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_MaxJerkSwitch);
            AddGraphicView(MaxJerkSwitch);

            this.WarningVelSwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_WarningVelocityPercentageSwitch);
            AddGraphicView(WarningVelSwitch);

            this.WarningAccSwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_WarningAccelerationPercentageSwitch);
            AddGraphicView(WarningAccSwitch);

            this.WarningDecSwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_WarningDeccelerationPercentageSwitch);
            AddGraphicView(WarningDecSwitch);

            this.WarningJerkSwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_WarningJerkPercentageSwitch);
            AddGraphicView(WarningJerkSwitch);

            this.WarningPosTorqSwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_WarningPositiveTorquePercentageSwitch);
            AddGraphicView(WarningPosTorqSwitch);

            this.WarningNegTorqSwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_WarningNegativeTorquePercentageSwitch);
            AddGraphicView(WarningNegTorqSwitch);

            this.WarningPosLagSwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_WarningPositionLagSwitch);
            AddGraphicView(WarningPosLagSwitch);

            this.PosLagAlarmSwitch = new VM_GraphicCheckBox_Para(paraBindingItems.Para_PositionLagAlarmSwitch);
            AddGraphicView(PosLagAlarmSwitch);

            //homing parameter
            this.HomingModeCombo = new VM_GraphicComboParDdfPara(paraBindingItems.Para_HomingMethod);
            AddGraphicView(HomingModeCombo);

            // The homing mode combo, both homing speeds, their RPM views, the homing acceleration
            // and its time editor are always created; the speeds are limited against the axis like
            // the other velocities.
            this.HomingSpeed1 = new VM_GraphicTextEditor_ParamDoubleVelocityMaxLimit(paraBindingItems.Para_HomingSpeed1,_AxisPtr);
            AddGraphicView(HomingSpeed1);

            this.HomingSpeed2 = new VM_GraphicTextEditor_ParamDoubleVelocityMaxLimit(paraBindingItems.Para_HomingSpeed2,_AxisPtr);
            AddGraphicView(HomingSpeed2);

            this.HomingAcc = new VM_GraphicTextEditor_ParamDouble(paraBindingItems.Para_HomingAcc);
            AddGraphicView(HomingAcc);

            // Unlike the motion velocities, the homing speeds use the RPM editor type that takes
            // no axis argument, built from the same pitch and gearbox parameters.
            this.HomingSpeed1RPM = new VM_GraphicTextEditor_VelocityUUToRPM(
                paraBindingItems.Para_HomingSpeed1,
                paraBindingItems.Para_CircumferenceOrPitch,
                paraBindingItems.Para_GearBoxOutputD,
                paraBindingItems.Para_GearBoxInputC);
            AddGraphicView(HomingSpeed1RPM);

            this.HomingSpeed2RPM = new VM_GraphicTextEditor_VelocityUUToRPM(
                paraBindingItems.Para_HomingSpeed2,
                paraBindingItems.Para_CircumferenceOrPitch,
                paraBindingItems.Para_GearBoxOutputD,
                paraBindingItems.Para_GearBoxInputC);
            AddGraphicView(HomingSpeed2RPM);

            this.HomingTAccMS = new VM_GraphicTextEditor_AccToTAccms(
                paraBindingItems.Para_HomingAcc,
                paraBindingItems.Para_CircumferenceOrPitch,
                paraBindingItems.Para_GearBoxOutputD,
                paraBindingItems.Para_GearBoxInputC);
            AddGraphicView(HomingTAccMS);

            //encoder setting
            this.EncodeModeSetting = new VM_GraphicComboParDdfPara(paraBindingItems.Para_EncoderMode);
            AddGraphicView(EncodeModeSetting);

            // The encoder data source identifier editor needs the selection object exposed by the
            // corner-specific app function object; the as cast yields null for any other type, in
            // which case the editor is not created and EncoderDataSourceIdentifier stays null.
            var appImpFuncObj = this._AxisPtr.SuperManager.AppImpFuncObj as AxisAppImpFuncObjectCorner;
            if (appImpFuncObj != null)
            {
                // The editor receives the axis, the selection source and the axis's current
                // DataSourceIdentifier.
                this.EncoderDataSourceIdentifier = new VM_GraphicTextEdit_IntellisenseQuamevik(_AxisPtr, appImpFuncObj.EncoderDataSourceIdengifierSelectionObj, _AxisPtr.DataSourceIdentifier);
                AddGraphicView(EncoderDataSourceIdentifier);
            }

            // Runs last so every control the handlers reference has already been assigned or left
            // null.
            this.AssociationHandling();
        }

        #region item for the specific control

        /// <summary>
        /// axis setting model stored in ViewModelEditor
        /// </summary>
        internal AxisSettingCorner AxisSettingPtr => this._AxisPtr;

        /// <summary>
        /// Every property below is get-only and assigned only in the constructor; a property whose
        /// guard failed there remains null, which is why AssociationHandling tests before attaching
        /// handlers.
        /// </summary>
        internal ViewModel_VirtualModeCorner Vm_VirtualModeCorner { get; }
        internal ViewModel_AxisUseCorner Vm_AxisUseCorner { get; }
        /// <summary>
        /// Declared with the base direct-link type although the constructor assigns the corner
        /// variant.
        /// </summary>
        internal VM_GraphicButtonEdit_DirectLink Vm_LinkDevice { get; }
        internal VM_GraphicTextEditor Vm_VenderID { get; }
        internal VM_GraphicTextEditor Vm_DeviceType { get; }
        internal VM_GraphicTextEditor Vm_ProductCode { get; }
        internal VM_GraphicTextEditor Vm_RevNumber { get; }
        /// <summary>
        /// Declared as the base combo type while the instance assigned is a
        /// VM_GraphicComboParDdfPara; HomingModeCombo and EncodeModeSetting follow the same
        /// pattern.
        /// </summary>
        internal VM_GraphicComboPar Vm_Accuracy { get; }
        internal VM_GraphicCheckBox Vm_CyclicModeEnable { get; }
        internal VM_GraphicTextEditor Vm_ModuloMaximumPosition { get; }
        internal VM_GraphicTextEditor Vm_ModuloMinimumPosition { get; }
        internal VM_GraphicLabel_UnitDisplay Vm_UnitDisplay { get; }
        internal VM_GraphicCheckBox Vm_EnableSoftwareLimitSetting { get; }
        internal VM_GraphicTextEditor Vm_SoftwareLimitMinPosition { get; }
        internal VM_GraphicTextEditor Vm_SoftwareLimitMaxPosition { get; }
        /// <summary>
        /// Typed as the DDF combo, so the mechanism type view model assigned to it must derive from
        /// VM_GraphicComboParDdfPara.
        /// </summary>
        internal VM_GraphicComboParDdfPara Vm_MechineType { get; }
        internal VM_GraphicTextEditor Vm_CircumferenceOrPitch { get; }
        internal VM_GraphicTextEditor Vm_Diameter { get; }
        internal VM_GraphicTextEditor Vm_GearBoxOutput { get; }
        internal VM_GraphicTextEditor Vm_GearBoxInput { get; }
        internal VM_GraphicButton Vm_ServoGearRatioBtn { get; }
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
        /// <summary>
        /// Base-typed editors bound to the warning percentage parameters, separate from the
        /// percentage editors above.
        /// </summary>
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
        internal VM_GraphicComboPar HomingModeCombo { get; }
        internal VM_GraphicTextEditor HomingSpeed1 { get; }
        /// <summary>
        /// HomingSpeed1RPM, HomingSpeed2RPM and HomingTAccMS keep their concrete types instead of
        /// the base editor type.
        /// </summary>
        internal VM_GraphicTextEditor_VelocityUUToRPM HomingSpeed1RPM { get; }
        internal VM_GraphicTextEditor HomingSpeed2 { get; }
        internal VM_GraphicTextEditor_VelocityUUToRPM HomingSpeed2RPM { get; }
        internal VM_GraphicTextEditor HomingAcc { get; }
        internal VM_GraphicTextEditor_AccToTAccms HomingTAccMS { get; }
        internal VM_GraphicComboPar EncodeModeSetting { get; }
        /// <summary>
        /// Null whenever the app function object was not the corner type.
        /// </summary>
        internal VM_GraphicTextEdit_Intellisense EncoderDataSourceIdentifier { get; }

        /// <summary>
        /// For all control check error is occur or not start (axis setting)
        /// </summary>
        internal bool IsBasicSettingPageGetErrors()
        {
            //servo or virtual servo (virtual)
            if (this._AxisPtr.AxisType.Value.Equals((int)AxisType.AXIS_TYPE_SERVO_MODE)
                && VM_GraphicBase.IsErrorOccur(this.Vm_LinkDevice))
            {
                // An error on the direct-link control counts only when the axis type value equals
                // the servo mode constant.
                return true;
            }

            //stepper (stepper)
            if (this._AxisPtr.AxisType.Value.Equals((int)AxisType.AXIS_TYPE_ENCODER)
                && VM_GraphicBase.IsErrorOccur(this.EncoderDataSourceIdentifier)
                )
            {
                // For the encoder axis type only the encoder data source identifier control is
                // consulted.
                return true;
            }


            // Any other axis type, or either of those types without an error on its control,
            // leaves the basic page error-free; the identity fields are never consulted here.
            return false;
        }
        #endregion


        #region item for the specific control

        /// <summary>
        /// For all control check error is occur or not start (Transmission Mechanism)
        /// </summary>
        internal bool IsTransmissionMachanismPageGetErrors()
        {
            // Short-circuit OR over the transmission page controls: the first control that reports
            // an error ends the scan. Several of these may be null when their parameter was
            // missing, and each is passed as it is to VM_GraphicBase.IsErrorOccur.
            if (VM_GraphicBase.IsErrorOccur(this.Vm_CyclicModeEnable) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_ModuloMaximumPosition) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_ModuloMinimumPosition) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_Accuracy) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_UnitDisplay) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_EnableSoftwareLimitSetting) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_SoftwareLimitMinPosition) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_SoftwareLimitMaxPosition) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_MechineType) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_CircumferenceOrPitch) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_Diameter) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_GearBoxOutput) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_GearBoxInput) ||
                VM_GraphicBase.IsErrorOccur(this.Vm_ServoGearRatioBtn)
                )
            {
                return true;
            }
            return false;
        }
        #endregion

        #region item for the specific control
        /// <summary>
        /// For all control check error is occur or not start (Motion Parameter)
        /// </summary>
        internal bool IsMotionParameterPageGetErrors()
        {
            // Same pattern over every motion parameter control, including both editors of each
            // velocity and acceleration pair, the value-show editors and all switch check boxes; a
            // new motion control must be added here for its errors to be reported for this page.
            if (VM_GraphicBase.IsErrorOccur(this.MaxVelocity) ||
                VM_GraphicBase.IsErrorOccur(this.MaxVelocityRPM) ||
                VM_GraphicBase.IsErrorOccur(this.EmergencyStopAcceleration) ||
                VM_GraphicBase.IsErrorOccur(this.EmergencyStopAccelerationTacc) ||
                VM_GraphicBase.IsErrorOccur(this.EmergencyStopJerk) ||
                VM_GraphicBase.IsErrorOccur(this.MaxAcceleration) ||
                VM_GraphicBase.IsErrorOccur(this.MaxAccelerationTacc) ||
                VM_GraphicBase.IsErrorOccur(this.MaxDeceleration) ||
                VM_GraphicBase.IsErrorOccur(this.MaxDecelerationTacc) ||
                VM_GraphicBase.IsErrorOccur(this.MaxJerk) ||
                VM_GraphicBase.IsErrorOccur(this.DefaultVelocity) ||
                VM_GraphicBase.IsErrorOccur(this.DefaultVelocityRPM) ||
                VM_GraphicBase.IsErrorOccur(this.DefaultAcceleration) ||
                VM_GraphicBase.IsErrorOccur(this.DefaultAccelerationTacc) ||
                VM_GraphicBase.IsErrorOccur(this.DefaultDeceleration) ||
                VM_GraphicBase.IsErrorOccur(this.DefaultDecelerationTacc) ||
                VM_GraphicBase.IsErrorOccur(this.DefaultJerk) ||
                VM_GraphicBase.IsErrorOccur(this.WarningVelocityPercentage) ||
                VM_GraphicBase.IsErrorOccur(this.WarningAccelerationPercentage) ||
                VM_GraphicBase.IsErrorOccur(this.WarningDecelerationPercentage) ||
                VM_GraphicBase.IsErrorOccur(this.WarningJerkPercentage) ||
                VM_GraphicBase.IsErrorOccur(this.WarningPositiveTorquePercentage) ||
                VM_GraphicBase.IsErrorOccur(this.WarningNegativeTorquePercentage) ||
                VM_GraphicBase.IsErrorOccur(this.WarningPositionLag) ||
                VM_GraphicBase.IsErrorOccur(this.PositionLagAlarm) ||
                VM_GraphicBase.IsErrorOccur(this.WarningVelocityValueShow) ||
                VM_GraphicBase.IsErrorOccur(this.WarningAccelerationValueShow) ||
                VM_GraphicBase.IsErrorOccur(this.WarningDecelerationValueShow) ||
                VM_GraphicBase.IsErrorOccur(this.WarningJerkValueShow) ||
                VM_GraphicBase.IsErrorOccur(this.TargetVelocity) ||
                VM_GraphicBase.IsErrorOccur(this.TargetVelocityRPM) ||
                VM_GraphicBase.IsErrorOccur(this.MaxVelocitySwitch) ||
                VM_GraphicBase.IsErrorOccur(this.MaxAccelerationSwitch) ||
                VM_GraphicBase.IsErrorOccur(this.MaxDecelerationSwitch) ||
                VM_GraphicBase.IsErrorOccur(this.MaxJerkSwitch) ||
                VM_GraphicBase.IsErrorOccur(this.WarningVelSwitch) ||
                VM_GraphicBase.IsErrorOccur(this.WarningAccSwitch) ||
                VM_GraphicBase.IsErrorOccur(this.WarningDecSwitch) ||
                VM_GraphicBase.IsErrorOccur(this.WarningJerkSwitch) ||
                VM_GraphicBase.IsErrorOccur(this.WarningPosTorqSwitch) ||
                VM_GraphicBase.IsErrorOccur(this.WarningNegTorqSwitch) ||
                VM_GraphicBase.IsErrorOccur(this.WarningPosLagSwitch) ||
                VM_GraphicBase.IsErrorOccur(this.PosLagAlarmSwitch)
                )
            {
                return true;
            }
            return false;
        }

        #endregion


        #region item for the specific control
        /// <summary>
        /// For all control check error is occur or not start (Homing Parameter)
        /// </summary>
        internal bool IsHomingParameterPageGetErrors()
        {
            // Homing page check over the mode combo, both speeds with their RPM editors, and the
            // acceleration with its time editor.
            if (VM_GraphicBase.IsErrorOccur(this.HomingModeCombo) ||
                VM_GraphicBase.IsErrorOccur(this.HomingSpeed1) ||
                VM_GraphicBase.IsErrorOccur(this.HomingSpeed1RPM) ||
                VM_GraphicBase.IsErrorOccur(this.HomingSpeed2) ||
                VM_GraphicBase.IsErrorOccur(this.HomingSpeed2RPM) ||
                VM_GraphicBase.IsErrorOccur(this.HomingAcc) ||
                VM_GraphicBase.IsErrorOccur(this.HomingTAccMS))
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// For a parameter is it bind with a control in motion parameter page ?
        /// </summary>
        internal bool IsParameterInMotionParameterPage(IDdfParameterValue param)
        {
            // Tests the given parameter against each motion page control by calling Equals on the
            // control, so the answer depends on how those view model types compare themselves with
            // an IDdfParameterValue. Because Equals is an instance call, every listed control must
            // be non-null when this runs.
            if (this.MaxVelocity.Equals(param) ||
                this.MaxVelocityRPM.Equals(param) ||
                this.EmergencyStopAcceleration.Equals(param) ||
                this.EmergencyStopAccelerationTacc.Equals(param) ||
                this.EmergencyStopJerk.Equals(param) ||
                this.MaxAcceleration.Equals(param) ||
                this.MaxAccelerationTacc.Equals(param) ||
                this.MaxDeceleration.Equals(param) ||
                this.MaxDecelerationTacc.Equals(param) ||
                this.MaxJerk.Equals(param) ||
                this.DefaultVelocity.Equals(param) ||
                this.DefaultVelocityRPM.Equals(param) ||
                this.DefaultAcceleration.Equals(param) ||
                this.DefaultAccelerationTacc.Equals(param) ||
                this.DefaultDeceleration.Equals(param) ||
                this.DefaultDecelerationTacc.Equals(param) ||
                this.DefaultJerk.Equals(param) ||
                this.WarningVelocityPercentage.Equals(param) ||
                this.WarningAccelerationPercentage.Equals(param) ||
                this.WarningDecelerationPercentage.Equals(param) ||
                this.WarningJerkPercentage.Equals(param) ||
                this.WarningPositiveTorquePercentage.Equals(param) ||
                this.WarningNegativeTorquePercentage.Equals(param) ||
                this.WarningPositionLag.Equals(param) ||
                this.PositionLagAlarm.Equals(param) ||
                this.WarningVelocityValueShow.Equals(param) ||
                this.WarningAccelerationValueShow.Equals(param) ||
                this.WarningDecelerationValueShow.Equals(param) ||
                this.WarningJerkValueShow.Equals(param)||
                this.TargetVelocity.Equals(param) ||
                this.TargetVelocityRPM.Equals(param) ||
                this.MaxVelocitySwitch.Equals(param) ||
                this.MaxAccelerationSwitch.Equals(param) ||
                this.MaxDecelerationSwitch.Equals(param) ||
                this.MaxJerkSwitch.Equals(param) ||
                this.WarningVelSwitch.Equals(param) ||
                this.WarningAccSwitch.Equals(param) ||
                this.WarningDecSwitch.Equals(param) ||
                this.WarningJerkSwitch.Equals(param) ||
                this.WarningPosTorqSwitch.Equals(param) ||
                this.WarningNegTorqSwitch.Equals(param) ||
                this.WarningPosLagSwitch.Equals(param) ||
                this.PosLagAlarmSwitch.Equals(param))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For a parameter is it bind with a control in homing parameter page ?
        /// </summary>
        internal bool IsParameterInHomingParameterPage(IDdfParameterValue param)
        {
            // Same test for the homing page; all homing controls are created unconditionally in
            // the constructor, so each of these properties is assigned.
            if (this.HomingModeCombo.Equals(param) ||
                this.HomingSpeed1.Equals(param) ||
                this.HomingSpeed1RPM.Equals(param) ||
                this.HomingSpeed2.Equals(param) ||
                this.HomingSpeed2RPM.Equals(param) ||
                this.HomingAcc.Equals(param) ||
                this.HomingTAccMS.Equals(param))
            {
                return true;
            }
            return false;
        }

        #region disassemble
        /// <summary>
        /// Runs the base disposal first, then detaches the two handlers this controller registered
        /// on model objects, which would otherwise keep referencing this controller and refreshing
        /// its view models after disposal.
        /// </summary>
        protected override void DisposeImplement()
        {
            base.DisposeImplement();

            //remove event

            this.paraBindingItems.Para_Accuracy.PropertyChanged -= this.AccuracyOnPropertyChange;
            // Mirrors the subscription made in AssociationHandling; the null test covers only the
            // axis reference.
            if (_AxisPtr != null)
            {
                _AxisPtr.RefreshBindingViewModelEventHandler -= this.RefreshBindingControl;
            }
        }
        #endregion

        #region association processing
        /// <summary>
        /// Do the association function after event
        /// </summary>
        private void AssociationHandling()
        {
            //bind direct link and relative control start
            if (Vm_LinkDevice != null)
            {
                //after selected parameter

                this.Vm_LinkDevice.DoAfterEditValueSetted += () =>
                {
                    // After a device is picked through the direct-link control, the axis
                    // recomputes its derived parameters first, so the refreshes that follow read
                    // the values produced for the newly linked device.
                    this._AxisPtr.ComputeParameters();

                    // Identity fields, pitch, gearbox editors, accuracy and the gear ratio button
                    // are refreshed; the position, velocity and homing editors are not refreshed
                    // in this handler.
                    this.Vm_VenderID.RefreshEditValue(null, null);
                    this.Vm_DeviceType.RefreshEditValue(null, null);
                    this.Vm_ProductCode.RefreshEditValue(null, null);
                    this.Vm_RevNumber.RefreshEditValue(null, null);
                    this.Vm_CircumferenceOrPitch.RefreshEditValue(null, null);
                    this.Vm_GearBoxInput.RefreshEditValue(null, null);
                    this.Vm_GearBoxOutput.RefreshEditValue(null, null);
                    this.Vm_Accuracy.RefreshEditValue(null, null);
                    this.Vm_ServoGearRatioBtn.RefreshEditValue(null, null);
                };

                //check method
                this.Vm_LinkDevice.DoCheckError += () =>
                {
                    // Each check handler builds a fresh checker on the axis, runs its check and
                    // appends the checker's error list to this control's ErrorMgr, so these errors
                    // are reported on the direct-link control.
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckServoAxisHasBindingDevice();

                    this.Vm_LinkDevice.ErrorMgr.AddErrorItemRange(checker.GetErrorList().ToList());
                };

                if (this._AxisPtr != null)
                {
                    // Whenever the axis raises RefreshBindingViewModelEventHandler,
                    // RefreshBindingControl reloads the link-related controls; this subscription
                    // is removed in DisposeImplement.
                    this._AxisPtr.RefreshBindingViewModelEventHandler += RefreshBindingControl;
                }
            }
            //bind direct link end


            //cyclic mode following have special event



            //cyclic mode enable enable or disable the modulo maximum/minimum position start
            if (Vm_CyclicModeEnable != null)
            {
                // Toggling cyclic mode refreshes both modulo editors, using null-conditional calls
                // because either may not have been created.
                this.Vm_CyclicModeEnable.DoAfterEditValueSetted += () =>
                {
                    Vm_ModuloMaximumPosition?.RefreshEditValue(null, null);
                    Vm_ModuloMinimumPosition?.RefreshEditValue(null, null);
                };
            }
            //cyclic mode enable enable or disable the modulo maximum/minimum position end
            //modulo maximum/minimum position check start
            if (Vm_ModuloMaximumPosition != null)
            {
                // The maximum editor passes the maximum parameter to the max-over-min range check,
                // and the minimum editor below passes the minimum parameter, so the same
                // comparison is reported on whichever control is being checked.
                this.Vm_ModuloMaximumPosition.DoCheckError += () =>
                {
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckModuloMaxLargerThanMinPosRange(this.paraBindingItems.Para_ModuloMaxPos);

                    this.Vm_ModuloMaximumPosition.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };

                // After the maximum changes, the minimum is refreshed so both sides of the
                // max-over-min rule are re-read; the minimum's handler does the same in reverse.
                this.Vm_ModuloMaximumPosition.DoAfterEditValueSetted += () =>
                {
                    Vm_ModuloMinimumPosition?.RefreshEditValue(null, null);
                };
            }


            if (Vm_ModuloMinimumPosition != null)
            {
                this.Vm_ModuloMinimumPosition.DoCheckError += () =>
                {
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckModuloMaxLargerThanMinPosRange(this.paraBindingItems.Para_ModuloMinPos);

                    this.Vm_ModuloMinimumPosition.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };

                this.Vm_ModuloMinimumPosition.DoAfterEditValueSetted += () =>
                {
                    Vm_ModuloMaximumPosition?.RefreshEditValue(null, null);
                };
            }
            //modulo maximum/minimum position check end

            //enable software limit

            if (Vm_EnableSoftwareLimitSetting != null)
            {
                // Toggling the software limit switch refreshes both software limit editors.
                this.Vm_EnableSoftwareLimitSetting.DoAfterEditValueSetted += () =>
                {
                    Vm_SoftwareLimitMinPosition?.RefreshEditValue(null, null);
                    Vm_SoftwareLimitMaxPosition?.RefreshEditValue(null, null);
                };
            }

            if (Vm_SoftwareLimitMinPosition != null)
            {
                // Mirrors the modulo pair: each software limit editor checks the max-over-min rule
                // with its own parameter and refreshes the opposite bound after an edit.
                this.Vm_SoftwareLimitMinPosition.DoCheckError += () =>
                {
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckSoftwareLimitMaxLargeThanMinPosRange(this.paraBindingItems.Para_SoftwareLimitMinPosition);

                    Vm_SoftwareLimitMinPosition.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };
                this.Vm_SoftwareLimitMinPosition.DoAfterEditValueSetted += () =>
                {
                    Vm_SoftwareLimitMaxPosition?.RefreshEditValue(null, null);
                };
            }
            if (Vm_SoftwareLimitMaxPosition != null)
            {
                this.Vm_SoftwareLimitMaxPosition.DoCheckError += () =>
                {
                    //initial a checker object
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckSoftwareLimitMaxLargeThanMinPosRange(this.paraBindingItems.Para_SoftwareLimitMaxPosition);

                    Vm_SoftwareLimitMaxPosition.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };
                this.Vm_SoftwareLimitMaxPosition.DoAfterEditValueSetted += () =>
                {
                    Vm_SoftwareLimitMinPosition?.RefreshEditValue(null, null);
                };
            }

            //accuracy after event
            if (Vm_Accuracy != null)
            {
                //check first
                this.Vm_Accuracy.DoCheckError += () =>
                {
                    // Accuracy is validated with the stroke computation check, the same check used
                    // for pitch and both gearbox parameters.
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckStrokeComputation(this.paraBindingItems.Para_Accuracy);

                    this.Vm_Accuracy.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };

                // After a new accuracy is set, the pitch is raised to the smallest step the
                // accuracy can represent before parameters are recomputed.
                this.Vm_Accuracy.DoAfterEditValueSetted += () =>
                {
                    //修正當前的數值的正確性
                    double pitch;
                    // The TryParse results are not checked: an unparsable pitch stays 0 and an
                    // unparsable accuracy gives 0 decimal places.
                    double.TryParse(this.paraBindingItems.Para_CircumferenceOrPitch.GetValue(), out pitch);

                    int dp;
                    int.TryParse(this.paraBindingItems.Para_Accuracy.GetValue(), out dp);

                    // The smallest step is 10 to the power of minus the accuracy: 3 decimal places
                    // gives 1 / 1000 = 0.001, so a pitch of 0.0004 is raised to 0.001, while 0
                    // places gives a step of 1.
                    var propareVal = 1.0 / Math.Pow(10, dp);

                    // A pitch equal to the step is kept; only a smaller one, including the 0 left
                    // by a failed parse, is replaced.
                    if (pitch < propareVal)
                    {
                        // The step is written back as text through SetValidValue, formatted by
                        // double.ToString with the current culture, the same culture
                        // double.TryParse used when reading the pitch.
                        this.paraBindingItems.Para_CircumferenceOrPitch.SetValidValue(propareVal.ToString());
                    }

                    //one by one event refresh
                    this._AxisPtr.ComputeParameters();

                    // Only after ComputeParameters are pitch and both gearbox editors refreshed,
                    // followed by all stroke-dependent editors.
                    this.Vm_CircumferenceOrPitch.RefreshEditValue(null, null);
                    this.Vm_GearBoxInput.RefreshEditValue(null, null);
                    this.Vm_GearBoxOutput.RefreshEditValue(null, null);

                    //the following event refresh
                    RefreshEditValueWithStrokeAssociation();
                };
            }


            if (Vm_CircumferenceOrPitch != null)
            {
                // Pitch is checked with the stroke computation check on its own parameter.
                this.Vm_CircumferenceOrPitch.DoCheckError += () =>
                {
                    //initial a checker object
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckStrokeComputation(this.paraBindingItems.Para_CircumferenceOrPitch);

                    this.Vm_CircumferenceOrPitch.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };
                // After pitch changes, the axis recomputes and the gearbox editors and every
                // stroke-dependent editor are refreshed; neither the pitch editor nor the diameter
                // editor, which shares its parameter, is refreshed in this handler.
                this.Vm_CircumferenceOrPitch.DoAfterEditValueSetted += () =>
                {
                    //one by one event refresh
                    this._AxisPtr.ComputeParameters();
                    this.Vm_GearBoxInput.RefreshEditValue(null, null);
                    this.Vm_GearBoxOutput.RefreshEditValue(null, null);

                    //the following event refresh
                    RefreshEditValueWithStrokeAssociation();
                };
            }
            //diameter refresh
            if (Vm_Diameter != null)
            {
                // The diameter editor writes the pitch parameter, so its after-edit handler
                // performs the same recompute and refreshes as the pitch handler; it has no check
                // handler of its own.
                this.Vm_Diameter.DoAfterEditValueSetted += () =>
                {
                    //one by one event refresh
                    this._AxisPtr.ComputeParameters();
                    this.Vm_GearBoxInput.RefreshEditValue(null, null);
                    this.Vm_GearBoxOutput.RefreshEditValue(null, null);
                    //the following event refresh
                    RefreshEditValueWithStrokeAssociation();
                };
            }


            if (Vm_GearBoxInput != null)
            {
                // The gearbox input check uses the same stroke computation check with parameter C.
                this.Vm_GearBoxInput.DoCheckError += () =>
                {
                    //initial a checker object
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckStrokeComputation(this.paraBindingItems.Para_GearBoxInputC);

                    Vm_GearBoxInput.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };
                // Each gearbox handler recomputes, then refreshes the pitch and the opposite
                // gearbox editor but not itself, then the stroke-dependent editors.
                this.Vm_GearBoxInput.DoAfterEditValueSetted += () =>
                {
                    //one by one event refresh
                    this._AxisPtr.ComputeParameters();
                    this.Vm_CircumferenceOrPitch.RefreshEditValue(null, null);
                    this.Vm_GearBoxOutput.RefreshEditValue(null, null);

                    //the following event refresh
                    RefreshEditValueWithStrokeAssociation();
                };
            }

            if (Vm_GearBoxOutput != null)
            {
                this.Vm_GearBoxOutput.DoCheckError += () =>
                {
                    //initial a checker object
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckStrokeComputation(this.paraBindingItems.Para_GearBoxOutputD);

                    Vm_GearBoxOutput.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };
                this.Vm_GearBoxOutput.DoAfterEditValueSetted += () =>
                {
                    //one by one event refresh
                    this._AxisPtr.ComputeParameters();
                    this.Vm_CircumferenceOrPitch.RefreshEditValue(null, null);
                    this.Vm_GearBoxInput.RefreshEditValue(null, null);
                    //the following event refresh
                    RefreshEditValueWithStrokeAssociation();
                };
            }

            if (Vm_ServoGearRatioBtn != null)
            {
                // The gear ratio button runs two checks on one checker, the device-binding check
                // and the gear ratio check, so its ErrorMgr receives both sets of errors in one
                // list.
                this.Vm_ServoGearRatioBtn.DoCheckError += () => {
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckServoAxisHasBindingDevice();
                    checker.CheckServoGearRatioValid();

                    Vm_ServoGearRatioBtn.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };
            }

            //max speed check
            if (MaxVelocity != null)
            {
                // Maximum velocity uses a check that takes no parameter argument, unlike the
                // default and target velocity checks.
                this.MaxVelocity.DoCheckError += () =>
                {
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckMaxVelocityParam();

                    this.MaxVelocity.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };
            }
            //afterevent
            if (MaxVelocitySwitch != null)
            {
                // Flipping the maximum velocity switch refreshes MaxVelocity; the other switches
                // get no after-edit handler here.
                this.MaxVelocitySwitch.DoAfterEditValueSetted += () =>
                {
                    MaxVelocity.RefreshEditValue(null, null);
                };
            }


            if (DefaultVelocity != null)
            {
                //check
                this.DefaultVelocity.DoCheckError += () =>
                {
                    // Default and target velocities are each checked against the stroke maximum
                    // range using their own parameter.
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckVelocityParamWithStrokeMaxRange(this.paraBindingItems.Para_DefaultVelocitey);

                    this.DefaultVelocity.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };
            }

            if (TargetVelocity != null)
            {
                this.TargetVelocity.DoCheckError += () =>
                {
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckVelocityParamWithStrokeMaxRange(this.paraBindingItems.Para_TargetVelocity);

                    this.TargetVelocity.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };
            }

            //homing parameter
            if (HomingSpeed1 != null)
            {
                this.HomingSpeed1.DoCheckError += () =>
                {
                    // Each homing speed runs the homing mode speed check on its own parameter; the
                    // homing acceleration and mode combo get no check handler.
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckHomingModeSpeed(paraBindingItems.Para_HomingSpeed1);

                    this.HomingSpeed1.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };
            }
            if (HomingSpeed2 != null)
            {
                this.HomingSpeed2.DoCheckError += () =>
                {
                    var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                    checker.CheckHomingModeSpeed(paraBindingItems.Para_HomingSpeed2);

                    this.HomingSpeed2.ErrorMgr.
                        AddErrorItemRange(checker.GetErrorList().ToList());
                };
            }


            //encoder settting tab
            this.paraBindingItems.Para_Accuracy.PropertyChanged += this.AccuracyOnPropertyChange;

            // This handler is wired only when the encoder identifier editor was created, which
            // happens only when the app function object is AxisAppImpFuncObjectCorner.
            if (this.EncoderDataSourceIdentifier != null)
            this.EncoderDataSourceIdentifier.DoCheckError += () =>
            {
                // The encoder identifier's check validates the encoder symbol through a fresh
                // checker and reports the result on this editor.
                var checker = new AxisSettingCheckerCorner(this._AxisPtr);
                checker.CheckEncoderSymbolValid();

                this.EncoderDataSourceIdentifier.ErrorMgr.
                    AddErrorItemRange(checker.GetErrorList().ToList());
            };

        }

        /// <summary>
        /// when binding axis is changed , refresh the shown information on screen 
        /// </summary>
        private void RefreshBindingControl()
        {
            // Reloads the direct-link control itself, unlike the direct-link after-edit handler,
            // plus the identity fields, pitch, gearbox editors, gear ratio button and accuracy;
            // position, velocity and homing editors are not touched.
            Vm_LinkDevice.RefreshEditValue(null, null);
            this.Vm_VenderID.RefreshEditValue(null, null);
            this.Vm_DeviceType.RefreshEditValue(null, null);
            this.Vm_ProductCode.RefreshEditValue(null, null);
            this.Vm_RevNumber.RefreshEditValue(null, null);
            this.Vm_CircumferenceOrPitch.RefreshEditValue(null, null);
            this.Vm_GearBoxInput.RefreshEditValue(null, null);
            this.Vm_GearBoxOutput.RefreshEditValue(null, null);
            this.Vm_ServoGearRatioBtn.RefreshEditValue(null, null);
            this.Vm_Accuracy.RefreshEditValue(null, null);


        }


        /// <summary>
        /// the accuracy association event with stroke computation item
        /// </summary>
        private void RefreshEditValueWithStrokeAssociation()
        {
            // Shared tail of the accuracy, pitch, diameter and gearbox after-edit handlers: it
            // refreshes the position limits, the three velocity editors, both homing speeds,
            // accuracy and the gear ratio button, but not the RPM or acceleration time editors.
            // The calls have no null tests, so every listed control must exist when this runs.
            this.Vm_ModuloMaximumPosition.RefreshEditValue(null, null);
            this.Vm_ModuloMinimumPosition.RefreshEditValue(null, null);
            this.Vm_SoftwareLimitMinPosition.RefreshEditValue(null, null);
            this.Vm_SoftwareLimitMaxPosition.RefreshEditValue(null, null);

            this.MaxVelocity.RefreshEditValue(null, null);
            this.DefaultVelocity.RefreshEditValue(null, null);
            this.TargetVelocity.RefreshEditValue(null, null);

            this.HomingSpeed1.RefreshEditValue(null, null);
            this.HomingSpeed2.RefreshEditValue(null, null);

            this.Vm_Accuracy.RefreshEditValue(null, null);
            this.Vm_ServoGearRatioBtn.RefreshEditValue(null, null);
        }
        #endregion

        #region 自用事件參考文檔
        /// <summary>
        /// accuracy of uu 與 pulse的相關設定有了改變的事件
        /// </summary>
        private void AccuracyOnPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            // Handles PropertyChanged on the accuracy parameter itself for any property name, so
            // it also runs for accuracy changes made outside the accuracy combo. Sender and
            // arguments are ignored; the transmission editors, position limit editors and gear
            // ratio button are refreshed, but the velocity editors are not.
            this.Vm_CircumferenceOrPitch.RefreshEditValue(null, null);
            this.Vm_GearBoxInput.RefreshEditValue(null, null);
            this.Vm_GearBoxOutput.RefreshEditValue(null, null);

            this.Vm_ModuloMaximumPosition.RefreshEditValue(null, null);
            this.Vm_ModuloMinimumPosition.RefreshEditValue(null, null);

            this.Vm_SoftwareLimitMinPosition.RefreshEditValue(null, null);
            this.Vm_SoftwareLimitMaxPosition.RefreshEditValue(null, null);

            this.Vm_ServoGearRatioBtn.RefreshEditValue(null, null);
        }
        #endregion
    }
}
