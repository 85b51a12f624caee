/*
 * Corner-specific view models for the axis parameter screen, all working on an AxisSettingCorner /
 * AxisSettingExtension and its GuidCode or parameter objects. A combo lists the servo devices that
 * no axis has bound yet, plus a "no binding" entry. A button editor shows the axis's bound servo
 * and changes it through a selection dialog. A gear-ratio button shows the pulses-per-turn value
 * and, depending on axis type and servo data, opens a servo gear ratio or motor resolution dialog,
 * then refreshes the controller's dependent editors. The rest are virtual-mode checkboxes and text
 * editors whose limits are narrowed by the axis stroke value.
 */
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using PelreLin.Component.Motion.Axis.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using System;
using System.Collections.Generic;
using System.Linq;



namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    class VM_GraphicComboPar_DriverListCorner : VM_GraphicComboPar_DriverList
    {
        /// <summary>
        /// VM_GraphicComboPar_DriverListCorner
        /// </summary>
        /// <param name="axisManager">軸參數資訊管理(Interface)</param>
        /// <param name="servoInformationHelper">取得伺服驅動器相關資訊的Helper</param>
        internal VM_GraphicComboPar_DriverListCorner(IAxisPoolManager axisManager, AppFuncServoDeviceInformationHelper servoInformationHelper) :
            base(axisManager, servoInformationHelper)
        {
            // Empties the list before rebuilding it, so it ends up holding only free servos and
            // the trailing no-binding entry.
            ComboParList.Clear();

            IEnumerable<IServoDevice> result = ServoInformationHelper.GetServoeDeviceIoMapping();

            // Ids are consecutive from 0 in list order; with two free servos they get Ids 0 and 1,
            // and the no-binding entry gets 2.
            ushort index = 0;
            foreach (IServoDevice d in result)
            {
                // The as-cast yields null for devices that are not ServoDevice, and the null check
                // then skips them.
                var servo = d as ServoDevice;
                //servo == null: 防止MachineSetting為空時的Exception
                //IsServoDeviceUsed(servo): 濾掉已使用中的
                if (servo != null && IsServoDeviceUsed(servo) == false)
                {
                    // Index carries the servo GUID as a string and Data keeps the original device,
                    // so a selection can be mapped back to the device.
                    ComboParList.Add(new VM_GraphicComboParItem
                    {
                        Id = index++,
                        Index = servo.GuidCode.ToString(),
                        Name = string.Format("{0} ({1})", servo.IdentifierName, servo.DevName),
                        Data = d
                    });
                }
            }

            // Appended last with Index "-1" and no Data; this is the choice for leaving the axis
            // without a servo.
            ComboParList.Add(new VM_GraphicComboParItem
            {
                Id = index++,
                Index = "-1",
                Name = ResourceAxis.NoBindingServoDevice
            });

            // The no-binding entry makes Count at least 1, so the default is the first free servo,
            // or the no-binding entry when none is free.
            if (ComboParList.Count > 0)
                CurrentValue = ComboParList.First();
        }

        /// <summary>
        /// Returns true as soon as any axis of the manager has a bound servo with the same GUID.
        /// Every axis returned by GetAxes must be an AxisSettingCorner, or the cast throws
        /// InvalidCastException.
        /// </summary>
        bool IsServoDeviceUsed(ServoDevice device)
        {
            foreach (IAxisSetting ax in this.Manager.GetAxes())
            {
                var axCorner = (AxisSettingCorner)ax;

                var myServo = axCorner.GetBindingServoDeviceByServoGuid(axCorner.GuidCode);
                if (myServo != null)
                {
                    if (myServo.GuidCode.Equals(device.GuidCode))
                        return true;
                }
            }

            return false;
        }
    }

    class VM_GraphicButtonEdit_DirectLinkCorner : VM_GraphicButtonEdit_DirectLink
    {
        /// <summary>
        /// VM_GraphicButtonEdit_DirectLinkCorner
        /// </summary>
        /// <param name="axisSetting">軸參數集合</param>
        internal VM_GraphicButtonEdit_DirectLinkCorner(AxisSettingExtension axisSetting) : base(axisSetting)
        {
        }

        /// <summary>
        /// EditValue getter
        /// </summary>
        public override object EditValue
        {
            get
            {
                string result = string.Empty;

                // With no bound servo the text is the no-binding resource string; otherwise the
                // format depends on the concrete device type.
                if (CurrentServoDevice != null)
                {
                    EtherCATServoDevice etherCatServo = CurrentServoDevice as EtherCATServoDevice;
                    if (etherCatServo != null)
                    {
                        // EtherCAT devices also show their node ID, e.g. "Name (Dev)[3]".
                        result = string.Format("{0} ({1})[{2}]", etherCatServo.IdentifierName, etherCatServo.DevName, etherCatServo.NodeID);
                    }
                    else
                    {
                        CANopenServoDevice canServo = CurrentServoDevice as CANopenServoDevice;
                        if (canServo != null)
                        {
                            result = string.Format("{0} ({1})", canServo.IdentifierName, canServo.DevName);
                        }
                        else
                        {
                            // Fallback for any other ServoDevice type, shown as "IdentifierName
                            // (DevName)".
                            IServoDevice servo = CurrentServoDevice;
                            if (servo != null)
                            {
                                result = string.Format("{0} ({1})", servo.IdentifierName, servo.DevName);
                            }
                        }
                    }
                }
                else
                {
                    result = ResourceAxis.NoBindingServoDevice;
                }
                return result;
            }
        }

        public ServoDevice CurrentServoDevice
        {
            get
            {
                // The axis GuidCode holds the bound servo's GUID string and is compared to each
                // device's GuidCode.ToString().
                string guid = ((AxisSettingExtension)_AxisSetting).GuidCode;
                var servoDeviceList = GetServoDeviceIoMapping();
                if (servoDeviceList != null)
                {
                    // Null when no device GUID matches or the match is not a ServoDevice.
                    return servoDeviceList.FirstOrDefault(x => x.GuidCode.ToString().Equals(guid)) as ServoDevice;
                }
                else
                {
                    return null;
                }
            }
            // Null stores an empty GuidCode, which the getter then matches to no device, so the
            // axis reads as unbound.
            set
            {
                if (value == null)
                {
                    ((AxisSettingExtension)_AxisSetting).GuidCode = string.Empty;
                }
                else
                {
                    ((AxisSettingExtension)_AxisSetting).GuidCode = value.GuidCode.ToString();
                }

                // The callback runs after the GUID is stored, then EditValue change is raised so
                // the display text is re-read from the new binding.
                DoAfterEditValueSetted?.Invoke();
                OnPropertyChanged("EditValue");
            }
        }

        /// <summary>
        /// ButtonClick事件
        /// </summary>
        public override void ButtonEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Without a device mapping the click does nothing.
            if (GetServoDeviceIoMapping() == null)
            {
                return;
            }

            ViewModel_XtraForm_SelectDevice vmSelect = new ViewModel_XtraForm_SelectDevice();

            // Cast<ServoDevice> throws InvalidCastException if any mapped device is not a
            // ServoDevice.
            foreach (ServoDevice device in GetServoDeviceIoMapping().Cast<ServoDevice>())
            {
                // Each device is paired with the axis whose GuidCode equals the device GUID, or
                // null when no axis matches, so the dialog can show the current owner.
                IAxisSetting axis = GetAxisSettingByGuid(device.GuidCode.ToString());
                vmSelect.AddDevice(device, axis);
            }

            vmSelect.IsColumnNodeIDVisible = false;
            vmSelect.CurrentServoDevice = this.CurrentServoDevice;
            XtraForm_SelectDevice xSelect = new XtraForm_SelectDevice(vmSelect);
            // Only OK writes the choice back; the setter then updates the GUID and raises the
            // change notification.
            if (xSelect.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.CurrentServoDevice = (ServoDevice)vmSelect.CurrentServoDevice;
            }
        }

        /// <summary>
        /// 客製Dispose的事件
        /// </summary>
        protected override void DisposeEvent()
        {
        }

        /// <summary>
        /// 依Guid取得軸參數集合
        /// </summary>
        /// <param name="guid">軸參數Guid</param>
        /// <returns>符合Guid的軸參數</returns>
        private IAxisSetting GetAxisSettingByGuid(string guid)
        {
            // Null when _AxisPoolManager is null or no axis has this GuidCode; every axis must be
            // an AxisSettingExtension for the cast.
            return _AxisPoolManager?.GetAxes().FirstOrDefault(x => ((AxisSettingExtension)x).GuidCode == guid);
        }
    }

    class VM_GraphicButtonServoGearRatioButton : VM_GraphicButton
    {
        private GraphicViewControllerCorner _ViewController;
        private AxisSettingCorner _axisPtr = null;
        private GroupItem_ParaBindingCorner _groupItemPtr = null;

        /// <summary>
        /// The controller's AxisSettingPtr and its GroupItem_ParaBindingCorner group item are
        /// cached; the cast throws if the group item has another type.
        /// </summary>
        public VM_GraphicButtonServoGearRatioButton(GraphicViewControllerCorner viewController)
        {
            _ViewController = viewController;
            _axisPtr = _ViewController.AxisSettingPtr;
            GroupItemsManager groupItemsMgr = _axisPtr.GroupItemsMgr;
            _groupItemPtr = (GroupItem_ParaBindingCorner)groupItemsMgr.GetGroupItemByPropName("GroupItem_ParaBindingCorner");

            // The text depends on pulse count B, so changes to that parameter refresh the button;
            // DisposeEvent removes this handler and the click handler again.
            _groupItemPtr.Para_PulseCountsOfTravelB.PropertyChanged += RefreshEditValue;

            OnButtonClickEvt += OnButtonClick;
        }

        public override string Text
        {
            get
            {
                string result = string.Empty;

 
                // Both templates have "%d" replaced by the same pulses-per-turn string; only the
                // surrounding text differs, marking whether a click edits B directly.
                if (CanDirectlyEditParamB() == false)
                {
                    result = ResourceAxis.ServoGearRatioPPRDisplay;
                    result = result.Replace("%d", PulsePerTurnDisplay);
                }
                else
                {
                    result = ResourceAxis.ClickToEditPPR;
                    result = result.Replace("%d", PulsePerTurnDisplay);
                }

                return result;
            }
        }

        private string PulsePerTurnDisplay
        {
            // In the locked case the value is computed from servo data. With no bound servo, or
            // when any step throws, the text is "#Error".
            get
            {
                if (CanDirectlyEditParamB() == false)
                {
                    try
                    {
                        var servo = _axisPtr.GetBindingServoDeviceByServoGuid(_axisPtr.GuidCode);
                        if (servo == null)
                            return "#Error";

                        DeviceObject servoObj = servo.GetDeviceInformationObject();
                        if (servoObj != null && servoObj.MaxResolution != string.Empty)
                        {
                            // If the calculator is not a ServoGearRatioCalculatorCorner it is
                            // null, and the call below throws, which shows "#Error".
                            var calculator = _axisPtr.GetComputeServoGearRatio() as ServoGearRatioCalculatorCorner;
                            // ComputBasicParams is called before PPR is read.
                            calculator.ComputBasicParams();
                            uint ppr = calculator.PPR;
                            return ppr.ToString();
                        }
                        else
                        {
                            // Without MaxResolution the stored B value is shown, read as uint;
                            // text that does not parse shows 0.
                            uint val = 0;
                            uint.TryParse(_groupItemPtr.Para_PulseCountsOfTravelB.GetValue(), out val);
                            return val.ToString();
                        }
                    }
                    catch (Exception)
                    {
                        return "#Error";
                    }
                }
                else
                {
                    // In the editable case B is read as int, so a negative stored value is shown
                    // with its sign; unparsable text shows 0.
                    int val = 0;
                    int.TryParse(_groupItemPtr.Para_PulseCountsOfTravelB.GetValue(), out val);
                    return val.ToString();
                }
            }
        }

        protected override void DisposeEvent()
        {
            _groupItemPtr.Para_PulseCountsOfTravelB.PropertyChanged -= RefreshEditValue;

            OnButtonClickEvt -= OnButtonClick;
        }

        protected override void RefreshEditValueImp()
        {
            // After the base refresh the error messages are cleared and the error state is
            // evaluated again for the new value.
            base.RefreshEditValueImp();

            //異動值完畢之後，將errorMsg進行初始化
            errorMsg.Clear();
            VM_GraphicBase.IsErrorOccur(this);
        }

        /// <summary>
        /// True for every non-rotary axis. A rotary axis is locked (false) when no servo is bound,
        /// the pulses-per-rev flag parameter is missing, or the servo has MaxResolution and the
        /// flag parses to 0. The flag "0001" parses to 1 and gives true; "0000" with MaxResolution
        /// gives false.
        /// </summary>
        private bool CanDirectlyEditParamB()
        {
            if (_axisPtr.AxisType.Value == AxisType.Rotary)
            {
                var servo = _axisPtr.GetBindingServoDeviceByServoGuid(_axisPtr.GuidCode);
                if (servo == null)
                    return false;

                DeviceObject servoObj = servo.GetDeviceInformationObject();

                var para = _groupItemPtr.Para_SpecifiesTheNumberOfPulsesPerRev;
                if (para == null)
                    return false;

                int val = 0;
                int.TryParse(para.GetValue(), out val);

                if (servoObj != null && servoObj.MaxResolution != string.Empty && val == 0)
                    return false;
                else
                    return true;
            }
            else
            {
                return true;
            }
        }

        private void OnButtonClick()
        {
            // 非旋轉/理論模式 => 直接跳去設定顯示MotorResolution對話框
            if (_axisPtr.AxisType.Value == AxisType.Linear || _axisPtr.AxisType.Value == AxisType.Radius)
            {
                ShowMotorResolutionSettingDialog();
                return;
            }

            // Other axis types need a bound servo; without one a warning is shown and nothing
            // changes.
            var servo = _axisPtr.GetBindingServoDeviceByServoGuid(_axisPtr.GuidCode);
            if (servo == null)
            {
                DisplayTool.MessageBox(ResourceAxis.NoBindingDeviceToServeAxis,
                                        ResourceGeneral.Warning,
                                        System.Windows.Forms.MessageBoxButtons.OK,
                                        System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            DeviceObject servoObj = servo.GetDeviceInformationObject();
            // Servo information with MaxResolution enables the gear ratio dialog; otherwise the
            // motor resolution dialog is used.
            if (servoObj != null && servoObj.MaxResolution != string.Empty)
            {
                try
                {
                    ViewModel_XtraForm_ServoGearRatioSettingCornerEx vmServoGearRatioSetting;
                    vmServoGearRatioSetting = new ViewModel_XtraForm_ServoGearRatioSettingCornerEx(_axisPtr, _groupItemPtr);

                    Dialog.XtraForm_ServoGearRatioSettingCornerEx formSetting
                        = new Dialog.XtraForm_ServoGearRatioSettingCornerEx(vmServoGearRatioSetting);

                    if (formSetting.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The checkbox is stored as "0001" or "0000", the same flag that
                        // CanDirectlyEditParamB parses to decide whether B is locked.
                        var para = _groupItemPtr.Para_SpecifiesTheNumberOfPulsesPerRev;

                        //確認設定內容是否使用 Servo Resolution Calculator，並填入正確參數。
                        if (para != null)
                            DdfParameterValueExtend.SetValidValue(para, vmServoGearRatioSetting.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo.Checked ? "0001" : "0000");
                        // Checked: B takes the pulses per motor rotation from the dialog.
                        // Unchecked: ComputeParameters derives B from the flag and servo
                        // resolution.
                        if (vmServoGearRatioSetting.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo.Checked)
                        {
                            //儲存Servo計算出來的PPR
                            ViewModel_XtraForm_ServoGearRatioSettingCornerEx.ViewModel_SpecifyTheNumberOfPulsesPerServoRev vmSetTherNumberOfPulses = vmServoGearRatioSetting.VModel_SpecifyTheNumberOfPulsesPerServoRev;
                            DdfParameterValueExtend.SetValidValue(_groupItemPtr.Para_PulseCountsOfTravelB, vmSetTherNumberOfPulses.Vm_PulsePerMotorRotation.EditValue.ToString());
                        }
                        else
                        {
                            //用Para_SpecifiesTheNumberOfPulsesPerRev與其他用Servo Resolution計算出來的參數，計算Para_PulseCountsOfTravelB
                            _axisPtr.ComputeParameters();
                        }
                        //用Para_PulseCountsOfTravelB重新計算參數。
                        _ViewController.Vm_ModuloMaximumPosition?.RefreshEditValue(null, null);
                        // Position and velocity editors display values derived from B, so each is
                        // refreshed; the null-conditional calls skip editors the controller does
                        // not have.
                        _ViewController.Vm_ModuloMinimumPosition?.RefreshEditValue(null, null);
                        _ViewController.Vm_SoftwareLimitMinPosition?.RefreshEditValue(null, null);
                        _ViewController.Vm_SoftwareLimitMaxPosition?.RefreshEditValue(null, null);
                        _ViewController.MaxVelocity?.RefreshEditValue(null, null);
                        _ViewController.DefaultVelocity?.RefreshEditValue(null, null);
                        _ViewController.TargetVelocity?.RefreshEditValue(null, null);
                        _ViewController.HomingSpeed1?.RefreshEditValue(null, null);
                        _ViewController.HomingSpeed2?.RefreshEditValue(null, null);

                        // This path also refreshes circumference/pitch, accuracy and gearbox
                        // editors, which the gear ratio dialog can affect.
                        _ViewController.Vm_CircumferenceOrPitch?.RefreshEditValue(null, null);

                        _ViewController.Vm_Accuracy?.RefreshEditValue(null, null);

                        _ViewController.Vm_GearBoxInput?.RefreshEditValue(null, null);
                        _ViewController.Vm_GearBoxOutput?.RefreshEditValue(null, null);

                        //最後更新來源值的資訊
                        RefreshEditValueImp();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from building or applying the dialog is shown as a warning
                    // instead of propagating; parameters already written stay written.
                    DisplayTool.MessageBox(ex.Message,
                                            ResourceGeneral.Warning,
                                            System.Windows.Forms.MessageBoxButtons.OK,
                                            System.Windows.Forms.MessageBoxIcon.Warning);
                }
                return;
            }
            else
            {
                ShowMotorResolutionSettingDialog();
            }
        }

        private void ShowMotorResolutionSettingDialog()
        {
            // Cancelling this dialog leaves B and the dependent editors untouched.
            ViewModel_XtraForm_MotorResolutionSettingCorner vmMotorResolutionSetting = new ViewModel_XtraForm_MotorResolutionSettingCorner(_axisPtr.GetMotorResolutionCalculator(), _groupItemPtr);

            Dialog.XtraForm_MotorResolutionSettingCorner formMotorResolutionSetting
                = new Dialog.XtraForm_MotorResolutionSettingCorner(vmMotorResolutionSetting);

            if (formMotorResolutionSetting.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            // The dialog's pulses per motor rotation becomes B before the dependent editors are
            // refreshed.
            DdfParameterValueExtend.SetValidValue(_groupItemPtr.Para_PulseCountsOfTravelB, vmMotorResolutionSetting.Vm_PulsePerMotorRotation.EditValue.ToString());

            //用Para_PulseCountsOfTravelB重新計算參數。
            _ViewController.Vm_ModuloMaximumPosition?.RefreshEditValue(null, null);
            _ViewController.Vm_ModuloMinimumPosition?.RefreshEditValue(null, null);
            _ViewController.Vm_SoftwareLimitMinPosition?.RefreshEditValue(null, null);
            _ViewController.Vm_SoftwareLimitMaxPosition?.RefreshEditValue(null, null);
            _ViewController.MaxVelocity?.RefreshEditValue(null, null);
            _ViewController.DefaultVelocity?.RefreshEditValue(null, null);
            _ViewController.TargetVelocity?.RefreshEditValue(null, null);
            _ViewController.HomingSpeed1?.RefreshEditValue(null, null);
            _ViewController.HomingSpeed2?.RefreshEditValue(null, null);

            //最後更新來源值的資訊
            RefreshEditValueImp();
        }
    }

    class VM_GraphicCheckBox_ParaVirtualModeEncoderCorner : VM_GraphicCheckBox_ParaVirtualMode
    {
        /// <summary>
        /// VM_GraphicCheckBox_ParaVirtualModeEncoderCorner
        /// </summary>
        /// <param name="paraItem">VirtualMode參數</param>
        internal VM_GraphicCheckBox_ParaVirtualModeEncoderCorner(IDdfParameterValue paraItem) : base(paraItem)
        {
        }

        /// <summary>
        /// For this encoder variant the checked state maps to 2 and unchecked to 1.
        /// </summary>
        protected override int VirtualModeEnabled()
        {
            return 2;
        }

        protected override int VirtualModeDisable()
        {
            return 1;
        }
    }

    class VM_GraphicCheckBox_ParaVirtualModeCorner : VM_GraphicCheckBox_ParaVirtualMode
    {
        /// <summary>
        /// VM_GraphicCheckBox_ParaVirtualModeCorner
        /// </summary>
        /// <param name="paraItem">VirtualMode參數</param>
        internal VM_GraphicCheckBox_ParaVirtualModeCorner(IDdfParameterValue paraItem) : base(paraItem)
        {
        }

        /// <summary>
        /// For this variant the checked state maps to 0 and unchecked to 1.
        /// </summary>
        protected override int VirtualModeEnabled()
        {
            return 0;
        }

        protected override int VirtualModeDisable()
        {
            return 1;
        }
    }

    class VM_GraphicTextEditor_ParaDoubleAccuracyPosLimit : VM_GraphicTextEditor_ParaDoubleAccuracy
    {
        private AxisSettingCorner _AxisSetting;
        public VM_GraphicTextEditor_ParaDoubleAccuracyPosLimit(IDdfParameterValue paraItem, IDdfParameterValue paraAccuracy, AxisSettingCorner axisSetting) : base(paraItem, paraAccuracy)
        {
            _AxisSetting = axisSetting;
        }

        /// <summary>
        /// When GetStrokeValue reports success (Item1), the lower limit -549755813887 / stroke is
        /// used if it is tighter than the parameter Min; stroke 1000 gives -549755813.887.
        /// </summary>
        public override string Minimum
        {
            get
            {
                var result = _AxisSetting.GetStrokeValue();
                if (result.Item1)
                {
                    double val;
                    // An unparsable Min leaves val at 0, so with a positive stroke the negative
                    // bound is never greater and base.Minimum is returned.
                    double.TryParse(this.Para_Item.Min, out val);

                    double stroke = result.Item2;

                    double tmpVal = -1 * (549755813887.0 / stroke);
                    if (tmpVal > val)
                        return tmpVal.ToString();
                }

                return base.Minimum;
            }
        }

        /// <summary>
        /// Same bound as Minimum with a positive sign; stroke 1000 gives 549755813.887, used only
        /// when below the parameter Max.
        /// </summary>
        public override string Maximum
        {
            get
            {
                var result = _AxisSetting.GetStrokeValue();
                if (result.Item1)
                {
                    double val;
                    double.TryParse(this.Para_Item.Max, out val);

                    double stroke = result.Item2;

                    double tmpVal = 549755813887.0 / stroke;
                    if (tmpVal < val)
                        return tmpVal.ToString();
                }

                return base.Maximum;
            }
        }
    }

    /// <summary>
    /// 使用PDO軸下 Double精度參數的 View Model基底,必須對   TargetVelocity 作UI端上/下限的判斷處理
    /// </summary>
    public class VM_GraphicTextEditor_ParamDoubleVelocityMaxLimit : VM_GraphicTextEditor_ParamDouble
    {
        private AxisSettingCorner _AxisSetting;
        public VM_GraphicTextEditor_ParamDoubleVelocityMaxLimit(IDdfParameterValue paraItem, AxisSettingCorner axisSetting) : base(paraItem)
        {
            _AxisSetting = axisSetting;
        }

        public override string Maximum
        {
            get 
            {
                // Without a stroke value (Item1 false) the limit is base.Maximum; an unparsable
                // Max gives 0, so with a positive stroke the ceiling does not apply.
                var result = _AxisSetting.GetStrokeValue();
                if (result.Item1)
                {
                    double val;
                    double.TryParse(this.Para_Item.Max, out val);

                    double stroke = result.Item2;

                    // Velocity ceiling is Int32.MaxValue divided by the stroke, e.g. stroke
                    // 1000 gives about 2147483.6. It replaces the parameter Max only when
                    // smaller.
                    double tmpVal = Int32.MaxValue / stroke;
                    if (tmpVal < val)
                        return tmpVal.ToString();
                }

                return base.Maximum;            
            }
        }
    }

    class VM_GraphicTextEditor_VelocityUUToRPMVelocityMaxLimit : VM_GraphicTextEditor_VelocityUUToRPM
    {
        private AxisSettingCorner _AxisSetting;
        public VM_GraphicTextEditor_VelocityUUToRPMVelocityMaxLimit(IDdfParameterValue paraVelocity, IDdfParameterValue paraCircumferenceOrPitch, IDdfParameterValue paraGearBoxOutput, IDdfParameterValue paraGearBoxInput, AxisSettingCorner axisSetting) : base(paraVelocity, paraCircumferenceOrPitch, paraGearBoxOutput, paraGearBoxInput)
        {
            _AxisSetting = axisSetting;
        }
        /// <summary>
        /// Both the parameter Max and the stroke ceiling Int32.MaxValue / stroke go through GetRpm,
        /// so they are compared in RPM, and the smaller RPM value replaces base.Maximum.
        /// </summary>
        public override string Maximum
        {
            get
            {
                var result = _AxisSetting.GetStrokeValue();
                if (result.Item1)
                {
                    double val;
                    double.TryParse(this.Para_Item.Max, out val);

                    double rpm = GetRpm(val);

                    double stroke = result.Item2;

                    double tmpRpm = GetRpm(Int32.MaxValue / stroke);

                    if (tmpRpm < rpm)
                        return tmpRpm.ToString();
                }

                return base.Maximum;
            }
        }
    }
}
