/*
 * Builds the editors of the transmission mechanism panel for a WJ axis, plus a button that shows
 * and edits the servo gear ratio. The outer view model resolves the AxisPoolManagerWJ, its
 * AxisPropertiesWJ and the GroupItem_ParaBindingWJ once from the AxisSettingWJ. It hands their
 * parameters to child view models and disposes those children together. The nested button view
 * model resolves the same objects again and picks a resolution source by axis type and encoder
 * mode. It turns numerator and denominator into a pulses-per-turn caption and, on click, writes a
 * dialog's result back into the ratio parameters.
 */
using System;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.Dialog;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// View model for the transmission mechanism panel of a GALTEVIO axis; every editor binds to
    /// parameters of the axis's GroupItem_ParaBindingWJ.
    /// </summary>
    public class ViewModel_XtraUserControl_TransmissionMechanismSettingWJ : ViewModel_XtraUserControl_TransmissionMechanismSetting
    {
        AxisSettingWJ _axisSettingPtr = null;
        GroupItem_ParaBindingWJ _groupItemPtr = null;
        AxisPoolManagerWJ _axisPoolManager = null;
        AxisPropertiesWJ _axisProperties = null;
        public ViewModel_XtraUserControl_TransmissionMechanismSettingWJ(AxisSettingWJ axisSetting) : base()
        {
            _axisSettingPtr = axisSetting;
            // The as-casts are not checked, so an axis whose manager or group item is not the
            // GALTEVIO type fails with a null reference in this constructor.
            _axisPoolManager = _axisSettingPtr.SuperManager as AxisPoolManagerWJ;
            _axisProperties = _axisPoolManager.Properties as AxisPropertiesWJ;
            var gitemMgr = _axisSettingPtr.GroupItemsMgr;
            // Every child view model built below reads parameters of this group item, so this
            // lookup and cast must succeed before any of them is created.
            _groupItemPtr = gitemMgr.GetGroupItemByPropName("GroupItem_ParaBindingWJ") as GroupItem_ParaBindingWJ;
            // Besides the mechanism type parameter, the combo also receives
            // Para_ServoAxisFormSetting, so its view model works with both values.
            Vm_MechineType = new VM_GraphicComboParDdfParaMechanismTypeLinkToMotorTypeWJ(_groupItemPtr.Para_MechineType, _groupItemPtr.Para_ServoAxisFormSetting);
            // This editor and the diameter editor on the next line bind the same
            // Para_CircumferenceOrPitch and Para_Accuracy. An edit made through either one changes
            // the parameter that the other one reads.
            Vm_CircumferenceOrPitch = new VM_GraphicTextEditor_ParaDoubleAccuracy(_groupItemPtr.Para_CircumferenceOrPitch, _groupItemPtr.Para_Accuracy);
            Vm_Diameter = new VM_GraphicTextEditor_DiameterAccuracy(_groupItemPtr.Para_CircumferenceOrPitch, _groupItemPtr.Para_Accuracy);
            Vm_GearBoxInput = new VM_GraphicTextEditDdfPara(_groupItemPtr.Para_GearBoxInput);
            Vm_GearBoxOutput = new VM_GraphicTextEditDdfPara(_groupItemPtr.Para_GearBoxOutput);
            Vm_UnitDisplay = new VM_GraphicLabel_UnitDisplayEx(_groupItemPtr.UnitDisplay);
            // The gear ratio button receives the whole axis setting rather than the group item,
            // because it resolves the manager, properties and group item on its own.
            Vm_ServoGearRatioBtn = new VM_GraphicButtonServoGearRatioButton(axisSetting);
        }

        /// <summary>
        /// Returns true while Vm_MechineType is still null. Once the combo exists, only
        /// SelectedIndex 2 enables diameter entry; for example, index 0 or 1 disables it.
        /// </summary>
        public override bool EditDiameterEnabled => null == Vm_MechineType ? true : Vm_MechineType.SelectedIndex == 2;

        /// <summary>
        /// Disposes each of the seven child view models created in the constructor. Any child added
        /// there needs a matching Dispose call here.
        /// </summary>
        protected override void DisposeEvent()
        {
            Vm_MechineType?.Dispose();
            Vm_CircumferenceOrPitch?.Dispose();
            Vm_Diameter?.Dispose();
            Vm_GearBoxInput?.Dispose();
            Vm_GearBoxOutput?.Dispose();
            Vm_UnitDisplay?.Dispose();
            Vm_ServoGearRatioBtn?.Dispose();
        }
        protected override void FocusOnErrorImplement(Component.Common.Utils.Error.IErrorItem error)
        {

        }
        /// <summary>
        /// Button view model whose caption shows the servo gear ratio as a pulses-per-turn value.
        /// Its click opens a dialog, chosen by axis kind, that edits the ratio numerator and
        /// denominator.
        /// </summary>
        internal class VM_GraphicButtonServoGearRatioButton : Component.Common.UI.ViewModel.VM_GraphicButton
        {
            AxisSettingWJ _axisSettingPtr = null;
            GroupItem_ParaBindingWJ _groupItemPtr = null;
            AxisPoolManagerWJ _axisPoolManager = null;
            AxisPropertiesWJ _axisProperties = null;
            /// <summary>
            /// Resolves the same manager, properties and group item as the outer view model, with
            /// no null checks on the as-casts.
            /// </summary>
            internal VM_GraphicButtonServoGearRatioButton(AxisSettingWJ axisSetting) : base()
            {
                _axisSettingPtr = axisSetting;
                _axisPoolManager = _axisSettingPtr.SuperManager as AxisPoolManagerWJ;
                _axisProperties = _axisPoolManager.Properties as AxisPropertiesWJ;
                var gitemMgr = _axisSettingPtr.GroupItemsMgr;
                _groupItemPtr = gitemMgr.GetGroupItemByPropName("GroupItem_ParaBindingWJ") as GroupItem_ParaBindingWJ;
                // These handlers keep this button referenced from the node-ID parameter and the
                // axis setting. They must be removed in DisposeEvent, which unsubscribes the same
                // targets.
                _groupItemPtr.Para_NodeID.PropertyChanged += RefreshEditValue;
                _axisSettingPtr.PropertyChanged += RefreshEditValue;
                OnButtonClickEvt += OnButtonClick;
            }
            /// <summary>
            /// When the ratio is editable, the caption template is ClickServoGearRatioPPRDisplay;
            /// otherwise it is ServoGearRatioPPRDisplay. In both cases "%d" is replaced by
            /// PulsePerTurnDisplay, so a template containing "%d" with a value of 10000 shows 10000
            /// in its place.
            /// </summary>
            public override string Text
            {
                get
                {
                    string result = string.Empty;
                    if (IsSupportEditServoGearRatio())
                    {
                        result = Component.Common.MultiLangMsg.ResourceAxis.ClickServoGearRatioPPRDisplay;

                        result = result.Replace("%d", PulsePerTurnDisplay);
                    }
                    else
                    {
                        int encodermodevalue = 0;
                        int.TryParse(_groupItemPtr.Para_EncoderMode.Value, out encodermodevalue);
                        result = Component.Common.MultiLangMsg.ResourceAxis.ServoGearRatioPPRDisplay;
                        result = result.Replace("%d", PulsePerTurnDisplay);
                    }
                    return result;
                }
            }
            /// <summary>
            /// Chooses the resolution source by axis kind. An encoder axis in mode 3 uses
            /// EncoderTypeDefaultResolution from the pool properties. EtherCAT axes use the
            /// MaxResolution of the servo bound by NodeID, and CANopen axes use the servo found by
            /// product information. Without a non-empty MaxResolution, or when the ratio is not
            /// editable, the raw numerator is shown. The result is empty when no servo is bound or
            /// when an editable axis matches none of these kinds.
            /// </summary>
            string PulsePerTurnDisplay
            {
                get
                {
                    if (IsSupportEditServoGearRatio())
                    {
                        if (IsEncoderAxisWithDataSourceMode())
                        {
                            uint pulsePerTurn = 0;
                            uint denominator = 0;
                            uint numerator = 0;
                            // uint.TryParse sets the out value to 0 when the text is empty,
                            // negative or not numeric, so the calculator can then receive a zero
                            // denominator or numerator.
                            uint.TryParse(_groupItemPtr.Para_ServoGearRatioDenominator.GetValue(), out denominator);
                            uint.TryParse(_groupItemPtr.Para_ServoGearRatioNumerator.GetValue(), out numerator);
                            pulsePerTurn = ServoGearRatioCalculator.GetPulsePerTurn(_axisProperties.EncoderTypeDefaultResolution, denominator, numerator);
                            return pulsePerTurn.ToString();
                        }
                        else if (_axisSettingPtr is Component.Motion.Axis.Model.Interface.IAxisSettingEtherCAT)
                        {
                            var axisSetting = _axisSettingPtr as Component.Motion.Axis.Model.Interface.IAxisSettingEtherCAT;
                            var servoDevice = axisSetting.GetBindingServoDeviceByNodeID(axisSetting.NodeID);
                            if (null == servoDevice)
                            {
                                return string.Empty;
                            }
                            var obj = servoDevice.GetDeviceInformationObject();
                            uint pulsePerTurn = 0;
                            uint denominator = 0;
                            uint numerator = 0;
                            // Only a non-null information object whose MaxResolution differs from
                            // the empty string leads to the conversion. Otherwise the numerator
                            // text is shown unchanged.
                            if (null != obj && obj.MaxResolution != string.Empty)
                            {
                                uint maxResolutio = 0;
                                uint.TryParse(obj.MaxResolution, out maxResolutio);
                                uint.TryParse(_groupItemPtr.Para_ServoGearRatioDenominator.GetValue(), out denominator);
                                uint.TryParse(_groupItemPtr.Para_ServoGearRatioNumerator.GetValue(), out numerator);
                                pulsePerTurn = ServoGearRatioCalculator.GetPulsePerTurn(maxResolutio, denominator, numerator);
                                return pulsePerTurn.ToString();
                            }
                            else
                            {
                                uint.TryParse(_groupItemPtr.Para_ServoGearRatioNumerator.GetValue(), out numerator);
                                return numerator.ToString();
                            }
                        }
                        else if (_axisSettingPtr is AxisSettingCANopenWJ)
                        {
                            // Unlike the EtherCAT branch, the bound servo is found here from
                            // product information rather than from the node ID.
                            var servoDevice = (_axisSettingPtr as AxisSettingCANopenWJ).GetBindingServoDeviceByProductInform();
                            if (null == servoDevice)
                            {
                                return string.Empty;
                            }
                            var obj = servoDevice.GetDeviceInformationObject();
                            uint pulsePerTurn = 0;
                            uint denominator = 0;
                            uint numerator = 0;
                            if (null != obj && obj.MaxResolution != string.Empty)
                            {
                                uint maxResolutio = 0;
                                uint.TryParse(obj.MaxResolution, out maxResolutio);
                                uint.TryParse(_groupItemPtr.Para_ServoGearRatioDenominator.GetValue(), out denominator);
                                uint.TryParse(_groupItemPtr.Para_ServoGearRatioNumerator.GetValue(), out numerator);
                                pulsePerTurn = ServoGearRatioCalculator.GetPulsePerTurn(maxResolutio, denominator, numerator);
                                return pulsePerTurn.ToString();
                            }
                            else
                            {
                                uint.TryParse(_groupItemPtr.Para_ServoGearRatioNumerator.GetValue(), out numerator);
                                return numerator.ToString();
                            }
                        }
                    }
                    else
                    {
                        // For a non-editable ratio the numerator is displayed directly; for
                        // example, "131072" shows as 131072, and text that does not parse shows as
                        // 0.
                        uint numerator = 0;
                        uint.TryParse(_groupItemPtr.Para_ServoGearRatioNumerator.GetValue(), out numerator);
                        return numerator.ToString();
                    }
                    return string.Empty;
                }
            }
            /// <summary>
            /// Removes the three handlers added in the constructor. It relies on _groupItemPtr and
            /// _axisSettingPtr still referring to the objects they were attached to, and in this
            /// class both are assigned only in the constructor.
            /// </summary>
            protected override void DisposeEvent()
            {
                _groupItemPtr.Para_NodeID.PropertyChanged -= RefreshEditValue;
                _axisSettingPtr.PropertyChanged -= RefreshEditValue;
                OnButtonClickEvt -= OnButtonClick;
            }
            /// <summary>
            /// Does nothing unless the ratio is editable. An encoder axis in mode 3 edits the ratio
            /// against the default encoder resolution. EtherCAT axes go to their own helper, and
            /// every other axis goes to the CANopen helper. The encoder branch returns before the
            /// refresh when its dialog is cancelled. After either helper returns, the refresh below
            /// runs whether or not that helper's dialog was accepted.
            /// </summary>
            void OnButtonClick()
            {
                if (false == IsSupportEditServoGearRatio())
                {
                    return;
                }
                if (IsEncoderAxisWithDataSourceMode())
                {
                    var vm = new ViewModel_XtraForm_ServoGearRatioWJ(_groupItemPtr, _axisProperties.EncoderTypeDefaultResolution);
                    var Dlg = new Component.Motion.Axis.UI.Dialog.XtraForm_ServoGearRatio(vm);
                    if (Dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    // Parameters are written only after the dialog returns OK. Numerator is set
                    // first and denominator second, using the values the dialog view model
                    // reports.
                    _groupItemPtr.Para_ServoGearRatioNumerator.SetValidValue(vm.GetNumerator());
                    _groupItemPtr.Para_ServoGearRatioDenominator.SetValidValue(vm.GetDenominator());
                }
                else if (_axisSettingPtr is Component.Motion.Axis.Model.Interface.IAxisSettingEtherCAT)
                {
                    ButtonClickOnEtherCatAxis();
                }
                else
                {
                    // The helper casts the axis to AxisSettingCANopenWJ with as, so it expects
                    // every remaining axis to be of that type.
                    ButtonClickOnCANopenAxis();
                }
                RefreshEditValueImp();
            }
            /// <summary>
            /// Axis type 1 is never editable. Axis type 2 is editable only when the encoder mode
            /// parses to a value other than 0, 1 or 2, for example 3. Any other axis type is
            /// editable. Encoder mode text that does not parse becomes 0 and so turns editing off.
            /// </summary>
            bool IsSupportEditServoGearRatio()
            {
                int encoderAxisType;
                if (_axisSettingPtr.AxisType.Value == 2)
                {
                    int.TryParse(_groupItemPtr.Para_EncoderMode.Value, out encoderAxisType);
                    if (encoderAxisType == 0 || encoderAxisType == 1 || encoderAxisType == 2)
                    {
                        return false;
                    }
                }
                else if (_axisSettingPtr.AxisType.Value == 1)
                {
                    return false;
                }
                return true;
            }
            /// <summary>
            /// If no servo is bound, the click ends without a dialog. With a known MaxResolution,
            /// the ratio dialog edits numerator and denominator against that resolution. Without
            /// one, the motor resolution dialog supplies pulses per motor rotation as the
            /// numerator.
            /// </summary>
            void ButtonClickOnEtherCatAxis()
            {
                var axisSetting = _axisSettingPtr as Component.Motion.Axis.Model.Interface.IAxisSettingEtherCAT;
                var servoDevice = axisSetting.GetBindingServoDeviceByNodeID(axisSetting.NodeID);
                if (null == servoDevice)
                {
                    return;
                }
                var obj = servoDevice.GetDeviceInformationObject();
                if (null != obj && obj.MaxResolution != string.Empty)
                {
                    uint maxResolutio = 0;
                    uint.TryParse(obj.MaxResolution, out maxResolutio);
                    var vm = new ViewModel_XtraForm_ServoGearRatioWJ(_groupItemPtr, maxResolutio);
                    var Dlg = new Component.Motion.Axis.UI.Dialog.XtraForm_ServoGearRatio(vm);
                    if (Dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    _groupItemPtr.Para_ServoGearRatioNumerator.SetValidValue(vm.GetNumerator());
                    _groupItemPtr.Para_ServoGearRatioDenominator.SetValidValue(vm.GetDenominator());
                }
                else
                {
                    var vm = new ViewModel_XtraForm_NonDeltaServoSettingWJ(_groupItemPtr);
                    var Dlg = new Component.Motion.Axis.UI.Dialog.XtraForm_MotorResolutionSetting(vm);
                    if (Dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    _groupItemPtr.Para_ServoGearRatioNumerator.SetValidValue(vm.GetPulsePerMorRotation());
                    // Fixing the denominator at 1 makes the ratio equal to the entered pulses per
                    // rotation; for example, 10000 gives 10000/1.
                    _groupItemPtr.Para_ServoGearRatioDenominator.SetValidValue(1.ToString());
                }
                // This line runs only after an accepted dialog, because a cancel returns earlier.
                // OnButtonClick then refreshes once more after this helper returns.
                RefreshEditValueImp();
            }
            /// <summary>
            /// Same flow as the EtherCAT helper, except that the servo is found through
            /// GetBindingServoDeviceByProductInform instead of by node ID.
            /// </summary>
            void ButtonClickOnCANopenAxis()
            {
                var servoDevice = (_axisSettingPtr as AxisSettingCANopenWJ).GetBindingServoDeviceByProductInform();
                if (null == servoDevice)
                {
                    return;
                }
                var obj = servoDevice.GetDeviceInformationObject();
                if (null != obj && obj.MaxResolution != string.Empty)
                {
                    uint maxResolutio = 0;
                    uint.TryParse(obj.MaxResolution, out maxResolutio);
                    var vm = new ViewModel_XtraForm_ServoGearRatioWJ(_groupItemPtr, maxResolutio);
                    var Dlg = new Component.Motion.Axis.UI.Dialog.XtraForm_ServoGearRatio(vm);
                    if (Dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    _groupItemPtr.Para_ServoGearRatioNumerator.SetValidValue(vm.GetNumerator());
                    _groupItemPtr.Para_ServoGearRatioDenominator.SetValidValue(vm.GetDenominator());
                }
                else
                {
                    var vm = new ViewModel_XtraForm_NonDeltaServoSettingWJ(_groupItemPtr);
                    var Dlg = new Component.Motion.Axis.UI.Dialog.XtraForm_MotorResolutionSetting(vm);
                    if (Dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    _groupItemPtr.Para_ServoGearRatioNumerator.SetValidValue(vm.GetPulsePerMorRotation());
                    _groupItemPtr.Para_ServoGearRatioDenominator.SetValidValue(1.ToString());
                }
                RefreshEditValueImp();
            }
            /// <summary>
            /// 為軸類型為Encoder軸, 且來源形態為ExternalEncoder
            /// </summary>
            /// <returns></returns>
            bool IsEncoderAxisWithDataSourceMode()
            {
                int motionType = _axisSettingPtr.AxisType.Value;
                int encoderAxisType;
                int.TryParse(_groupItemPtr.Para_EncoderMode.Value, out encoderAxisType);
                // Type 2 with encoder mode 3 is the only combination that returns true; for
                // example, type 2 with mode 2 returns false, and so does type 1 with mode 3.
                if (motionType == 2 && encoderAxisType == 3)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
