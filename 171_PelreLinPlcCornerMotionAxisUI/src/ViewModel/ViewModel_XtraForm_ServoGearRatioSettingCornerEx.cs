/*
 * Builds the gear-ratio page for a Corner axis: it shows calculator results plus numerator and
 * denominator editors, whose allowed ranges come from the bound servo device when the device
 * supplies them. The outer view model takes a gear-ratio calculator from the AxisSettingCorner,
 * runs ComputBasicParams, and then seeds the editors from the calculator's numerator and
 * denominator, so the calculation must come before the editors are built. A nested view model
 * edits a cloned pulse-count parameter. From that count it recomputes numerator, denominator,
 * stroke and per-pulse values through a motor-resolution calculator. Both levels read displayed
 * values on demand and rely on change notifications to refresh bindings.
 */
namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
  using System;
  using System.Linq;

  using PelreLin.Component.Common.UI.ViewModel;
  using PelreLin.Component.Common.Utils;
  using PelreLin.Component.Motion.Axis.Model;
  using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
  using PelreLin.Component.Motion.Axis.UI.ViewModel;
  using PelreLin.Plc.Corner.Motion.Axis.Model;

  using SolsaVel.Common.Utility;

  /// <summary>
  /// UserControl_AxisCtrl_ServoGearRatioSettingCorner 畫面控制項綁定的ViewModel. 此類別改以為Corner的規則開發
  /// </summary>
  internal class ViewModel_XtraForm_ServoGearRatioSettingCornerEx : PropertyObservable, IDisposable
  {
    /// <summary>
    /// The member variable.
    /// </summary>
    private AxisSettingCorner _AxisSetting = null;

    private ServoGearRatioCalculatorCorner _ComputeMethod_ServoGearRatio = null;
    private GroupItem_ParaBindingCorner _groupItemPtr = null;

    // uint '只顯示'綁定伺服參數中,齒輪比的分子與分母
    private VM_GraphicTextEditor vm_UnitNumerator = null;
    private VM_GraphicTextEditor vm_UnitDenominator = null;

    private ViewModel_SpecifyTheNumberOfPulsesPerServoRev vModel_SpecifyTheNumberOfPulsesPerServoRev = null;

    //---------------------------------------

    /// <summary></summary>
    public ViewModel_XtraForm_ServoGearRatioSettingCornerEx(AxisSettingCorner axisSetting, GroupItem_ParaBindingCorner groupItemPtr)
    {
      this._AxisSetting = axisSetting;

      // The outer page's values come from this calculator. The nested view model uses a separate
      // motor-resolution calculator taken from the same axis setting.
      this._ComputeMethod_ServoGearRatio = this._AxisSetting.GetComputeServoGearRatio();

      this._groupItemPtr = groupItemPtr;

      // When the group item has no such parameter, the check box property stays null and the
      // constructor takes the branch with no check box below.
      if (this._groupItemPtr.Para_SpecifiesTheNumberOfPulsesPerRev != null)
      {
        this.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo = 
          new VM_GraphicCheckBox_Para(DdfParameterValueExtend.Clone(this._groupItemPtr.Para_SpecifiesTheNumberOfPulsesPerRev));
      }

      // The nested view model is built from the same axisSetting and groupItemPtr arguments,
      // whatever the state of the check box.
      this.vModel_SpecifyTheNumberOfPulsesPerServoRev = new ViewModel_SpecifyTheNumberOfPulsesPerServoRev(axisSetting, groupItemPtr);

      // All three branches run ComputBasicParams and then InitailizeNotSpecifyUI. Only the checked
      // branch ignores an exception from the calculation, so there the editors are still built
      // from whatever values the calculator holds. In the other two branches, an exception ends
      // the constructor before any editor exists.
      if (this.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo != null)
      {
        if (this.CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo.UnChecked)
        {
          this._ComputeMethod_ServoGearRatio.ComputBasicParams();

          this.InitailizeNotSpecifyUI();
        }
        else
        {
          // Errors may occur in this step.
          try
          {
            this._ComputeMethod_ServoGearRatio.ComputBasicParams();
          }
          catch (Exception)
          {
          }
          finally
          {
            this.InitailizeNotSpecifyUI();
          }
        }
      }
      else
      {
        this._ComputeMethod_ServoGearRatio.ComputBasicParams();

        this.InitailizeNotSpecifyUI();
      }

      this._groupItemPtr.UnitDisplay.PropertyChanged += this.Unit_PropertyChanged;
    }

    #region 介面使用的成員

    public VM_GraphicCheckBox CheckBox_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo
    {
      get;
      private set;
    }

    public string MaxResolution
    {
      get
      {
        return this._ComputeMethod_ServoGearRatio.MaxResolution.ToString();
      }
    }

    public string PPR
    {
      get
      {
        return this._ComputeMethod_ServoGearRatio.PPR.ToString();
      }
    }

    public string Stroke 
    { 
      get
      {
        return this._ComputeMethod_ServoGearRatio.ServoStroke.ToString();
      }
    }

    public string StrokeText
    {
      get
      {
        return ResourceAxisCorner.PerUnit + "(" + this._groupItemPtr.UnitDisplay.Value + ") :";
      }
    }

    public string PerPulse 
    {
      get
      {
        return this._ComputeMethod_ServoGearRatio.PerPulse.ToString();
      }
    }

    public string PerPulseText
    {
      get
      {
        return this._groupItemPtr.UnitDisplay.Value;
      }
    }

    internal VM_GraphicTextEditor Vm_UnitNumerator
    {
      get
      {
        return this.vm_UnitNumerator;
      }
    }

    internal VM_GraphicTextEditor Vm_UnitDenominator
    {
      get
      {
        return this.vm_UnitDenominator;
      }
    }

    internal ViewModel_SpecifyTheNumberOfPulsesPerServoRev VModel_SpecifyTheNumberOfPulsesPerServoRev
    {
      get
      {
        return this.vModel_SpecifyTheNumberOfPulsesPerServoRev;
      }
    }

    #endregion

    /// <summary></summary>
    public void Dispose()
    {
      // Removes the handler added at the end of the constructor, then disposes both gear-ratio
      // editors and the nested view model, which disposes its own editors.
      this._groupItemPtr.UnitDisplay.PropertyChanged -= this.Unit_PropertyChanged;

      this.vm_UnitNumerator?.Dispose();
      this.vm_UnitDenominator?.Dispose();

      this.VModel_SpecifyTheNumberOfPulsesPerServoRev?.Dispose();
    }

    /// <summary>
    /// Creates the numerator and denominator editors, seeded from the calculator's current
    /// GearRatioNumerator and GearRatioDenominator, so it must run after ComputBasicParams. It
    /// looks up the servo bound through the axis's GuidCode. If that servo's device information has
    /// a range entry named exactly "UnitNumerator" or "UnitDenominator" (ordinal, case-sensitive,
    /// first match), that entry's Min and Max bound the editor and true is passed. An editor still
    /// null afterwards gets a fixed range and false; this happens when there is no bound servo, no
    /// device information or no matching entry.
    /// </summary>
    private void InitailizeNotSpecifyUI()
    {
      IServoDevice servoObject = this._AxisSetting.GetBindingServoDeviceByServoGuid(this._AxisSetting.GuidCode);

      if (servoObject != null)
      {
        var deviceInformationObject = servoObject.GetDeviceInformationObject();

        if (deviceInformationObject != null)
        {
          var rangeValue = deviceInformationObject.GetDeviceRangeList().FirstOrDefault(x => x.Name.Equals("UnitNumerator"));

          if (rangeValue != null)
          {
            this.vm_UnitNumerator = new VM_GraphicTextEditorUInt32ErrorChecker(
              ResourceAxisCorner.ServoSetting_UnitNumerator, this._ComputeMethod_ServoGearRatio.GearRatioNumerator,
              rangeValue.Min,
              rangeValue.Max, 
              true);
          }

          // The denominator uses a lookup of its own, so a device may supply one range but not the
          // other. The missing one falls back to a fixed range below.
          rangeValue = deviceInformationObject.GetDeviceRangeList().FirstOrDefault(x => x.Name.Equals("UnitDenominator"));

          if (rangeValue != null)
          {
            this.vm_UnitDenominator = new VM_GraphicTextEditorUInt32ErrorChecker(
              ResourceAxisCorner.ServoSetting_UnitDenominator, this._ComputeMethod_ServoGearRatio.GearRatioDenominator,
              rangeValue.Min,
              rangeValue.Max, 
              true);
          }
        }
      }

      if (this.vm_UnitNumerator == null)
      {
        // The fallback upper bound uses integer division: uint.MaxValue / 8 = 4294967295 / 8 =
        // 536870911.
        this.vm_UnitNumerator = new VM_GraphicTextEditorUInt32ErrorChecker(
              ResourceAxisCorner.ServoSetting_UnitNumerator, this._ComputeMethod_ServoGearRatio.GearRatioNumerator,
              1,
              uint.MaxValue / 8,
              false);
      }

      if (this.vm_UnitDenominator == null)
      {
        // The denominator fallback is capped at int.MaxValue, 2147483647, which is higher than the
        // numerator's cap.
        this.vm_UnitDenominator = new VM_GraphicTextEditorUInt32ErrorChecker(
              ResourceAxisCorner.ServoSetting_UnitDenominator, this._ComputeMethod_ServoGearRatio.GearRatioDenominator,
              1,
              int.MaxValue, 
              false);
      }
    }

    /// <summary>
    /// 單位改變觸發更新GroupItemPainter猶豫是手動的不會自動更新
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Unit_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      OnPropertyChanged(nameof(this.StrokeText));
      OnPropertyChanged(nameof(this.PerPulseText));
    }

    private void Param_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      OnPropertyChanged(nameof(this.MaxResolution));
      OnPropertyChanged(nameof(this.PPR));
      OnPropertyChanged(nameof(this.Stroke));
      OnPropertyChanged(nameof(this.StrokeText));
      OnPropertyChanged(nameof(this.PerPulseText));
    }

    /// <summary>
    /// Handles the page where the pulses per servo revolution is entered directly. The edited pulse
    /// count is parsed on every read and passed to the motor-resolution calculator. Its results
    /// fill the numerator and denominator editors and the Stroke and PerPulse values.
    /// </summary>
    internal class ViewModel_SpecifyTheNumberOfPulsesPerServoRev : PropertyObservable, IDisposable
    {
      private AxisSettingCorner _AxisSetting = null;
      private MotorResolutionCalculatorCorner _ComputeMethod_MotorResolution = null;
      private GroupItem_ParaBindingCorner _groupItemPtr = null;

      // VM_GraphicTextEditDdfPara '伺服每轉脈波數'
      private VM_GraphicTextEditor vm_PulsePerMotorRotation = null;

      // uint '只顯示'綁定伺服參數中,齒輪比的分子與分母
      private VM_GraphicTextEditor vm_UnitNumerator = null;
      private VM_GraphicTextEditor vm_UnitDenominator = null;

      internal ViewModel_SpecifyTheNumberOfPulsesPerServoRev(AxisSettingCorner axisSetting, GroupItem_ParaBindingCorner groupItemPtr)
      {
        this._AxisSetting = axisSetting;

        this._groupItemPtr = groupItemPtr;

        this._ComputeMethod_MotorResolution = this._AxisSetting.GetMotorResolutionCalculator();

        // The editor is built on the result of DdfParameterValueExtend.Clone, not on the group
        // item's parameter itself.
        this.vm_PulsePerMotorRotation = new VM_GraphicTextEditDdfPara(DdfParameterValueExtend.Clone(this._groupItemPtr.Para_PulseCountsOfTravelB));

        // Parsed here only to seed the initial numerator and denominator. Text that is not a valid
        // uint, such as "abc", gives 0.
        uint.TryParse(this.vm_PulsePerMotorRotation.EditValue.ToString(), out uint pulsesPerRev);

        // After each edit, the numerator and denominator editors are overwritten with values
        // recomputed from the new pulse count, and then Stroke and PerPulse are raised. Those
        // editors are assigned further down in this constructor. The fallbacks below make both
        // non-null by the end of construction, so they exist for any edit made afterwards.
        this.vm_PulsePerMotorRotation.DoAfterEditValueSetted += () =>
        {
          this.vm_UnitNumerator.EditValue = GearRatioNumeratorStr;
          this.vm_UnitDenominator.EditValue = GearRatioDenominatorStr;

          this.OnPropertyChanged("Stroke");
          this.OnPropertyChanged("PerPulse");
        };

        #region === 綁定伺服參數中的corse齒輪比參數 ===

        int.TryParse(this._groupItemPtr.Para_Accuracy.GetValue(), out int accuracy);

      // The servo is found through the axis's GuidCode. With no bound device, no device
      // information or no matching range entry, the fixed-range fallbacks below apply.
      IServoDevice servoObject = this._AxisSetting.GetBindingServoDeviceByServoGuid(this._AxisSetting.GuidCode);

        if (servoObject != null)
        {
          DeviceObject deviceInformationObject = servoObject.GetDeviceInformationObject();

          if (deviceInformationObject != null)
          {
            var rangeValue = deviceInformationObject.GetDeviceRangeList().FirstOrDefault(x => x.Name.Equals("UnitNumerator"));

            if (rangeValue != null)
            {
              // The starting value comes from the motor-resolution calculator for the pulse count
              // parsed above. The device's Min and Max limit the editor.
              this.vm_UnitNumerator = new VM_GraphicTextEditorUInt32ErrorChecker(
                ResourceAxisCorner.ServoSetting_UnitNumerator, 
                this._ComputeMethod_MotorResolution.GetGearRatioNumerator(pulsesPerRev),
                rangeValue.Min,
                rangeValue.Max, 
                true);
            }

            rangeValue = deviceInformationObject.GetDeviceRangeList().FirstOrDefault(x => x.Name.Equals("UnitDenominator"));

            if (rangeValue != null)
            {
              this.vm_UnitDenominator = new VM_GraphicTextEditorUInt32ErrorChecker(
                ResourceAxisCorner.ServoSetting_UnitDenominator, 
                this._ComputeMethod_MotorResolution.GetGearRatioDenominator(pulsesPerRev),
                rangeValue.Min,
                rangeValue.Max, 
                true);
            }
          }
        }

        if (this.vm_UnitNumerator == null)
        {
          // 536870911 equals uint.MaxValue / 8, the same cap the outer view model uses for its
          // numerator fallback.
          this.vm_UnitNumerator = new VM_GraphicTextEditorUInt32ErrorChecker(
            ResourceAxisCorner.ServoSetting_UnitNumerator,
            this._ComputeMethod_MotorResolution.GetGearRatioNumerator(pulsesPerRev),
            1,
            536870911,
            false);
        }

        if (this.vm_UnitDenominator == null)
        {
          // 2147483647 equals int.MaxValue, the same cap as the outer denominator fallback.
          this.vm_UnitDenominator = new VM_GraphicTextEditorUInt32ErrorChecker(
            ResourceAxisCorner.ServoSetting_UnitDenominator,
            this._ComputeMethod_MotorResolution.GetGearRatioDenominator(pulsesPerRev),
            1,
            2147483647,
            false);
        }

        #endregion 綁定動作參數中的的校正參數
      }

      #region 介面使用的成員

      /// <summary>
      /// Recomputed from the editor's current text on every read. The edit handler in the
      /// constructor copies this value into the numerator editor.
      /// </summary>
      public string GearRatioNumeratorStr
      {
        get
        {
          uint.TryParse(this.vm_PulsePerMotorRotation.EditValue.ToString(), out uint pulsesPerRev);
          int.TryParse(this._groupItemPtr.Para_Accuracy.GetValue(), out int accuracy);
          return this._ComputeMethod_MotorResolution.GetGearRatioNumerator(pulsesPerRev).ToString();
        }
      }

      public string GearRatioDenominatorStr
      {
        get
        {
          uint.TryParse(this.vm_PulsePerMotorRotation.EditValue.ToString(), out uint pulsesPerRev);
          int.TryParse(this._groupItemPtr.Para_Accuracy.GetValue(), out int accuracy);
          return this._ComputeMethod_MotorResolution.GetGearRatioDenominator(pulsesPerRev).ToString();
        }
      }

      public string Stroke 
      { 
        get
        {
          uint.TryParse(this.vm_PulsePerMotorRotation.EditValue.ToString(), out uint pulsesPerRev);
          return this._ComputeMethod_MotorResolution.GetServoStrokeByPulsePerTurn(pulsesPerRev).ToString();
        }
      }

      public string PerPulse 
      {
        get
        {
          uint.TryParse(this.vm_PulsePerMotorRotation.EditValue.ToString(), out uint pulsesPerRev);
          return this._ComputeMethod_MotorResolution.GetPerPulse(pulsesPerRev).ToString();
        }
      }

      internal VM_GraphicTextEditor Vm_PulsePerMotorRotation
      {
        get
        {
          return this.vm_PulsePerMotorRotation;
        }
      }

      internal VM_GraphicTextEditor Vm_UnitNumerator
      {
        get
        {
          return this.vm_UnitNumerator;
        }
      }

      internal VM_GraphicTextEditor Vm_UnitDenominator
      {
        get
        {
          return this.vm_UnitDenominator;
        }
      }

      #endregion

      /// <summary>
      /// Disposes the three editors created in the constructor, including the pulse-count editor
      /// that carries the edit handler.
      /// </summary>
      public void Dispose()
      {
        this.vm_UnitNumerator?.Dispose();
        this.vm_UnitDenominator?.Dispose();

        this.vm_PulsePerMotorRotation?.Dispose();
      }
    }
  }
}
