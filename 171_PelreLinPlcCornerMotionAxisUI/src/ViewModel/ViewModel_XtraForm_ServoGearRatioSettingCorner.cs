/*
 * Exposes the results of a Corner servo gear-ratio calculator as strings for display, together
 * with a check box bound to the group item's Para_SpecifiesTheNumberOfPulsesPerRev. Each value
 * getter reads the calculator's current properties without caching, so the view sees new numbers
 * only after a change notification makes it re-read them. Toggling the check box raises
 * notifications for the calculated values and the unit labels. A change of the group item's
 * UnitDisplay raises notifications for the two labels only. Dispose removes both handlers attached
 * in the constructor.
 */
namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
  using System;

  using PelreLin.Component.Common.UI.ViewModel;
  using PelreLin.Component.Motion.Axis.Model;
  using PelreLin.Component.Motion.Axis.UI.ViewModel;
  using PelreLin.Plc.Corner.Motion.Axis.Model;

  using SolsaVel.Common.Utility;

  /// <summary>
  /// XtraForm_ServoGearRatioSetting_Corner 畫面控制項綁定的ViewModel. 此類別在Corner中拿取的地方進行更動的地方如下:
  ///   1) 將"計算器"改以透過Corner的計算器進行替換.
  /// </summary>
  internal class ViewModel_XtraForm_ServoGearRatioSettingCorner : PropertyObservable, IDisposable
  {
    /// <summary>
    /// The member variable.
    /// </summary>
    private ServoGearRatioCalculatorCorner _ComputeMethod = null;

    private GroupItem_ParaBindingCorner _groupItemPtr = null;

    //---------------------------------------

    /// <summary></summary>
    public ViewModel_XtraForm_ServoGearRatioSettingCorner(ServoGearRatioCalculatorCorner computeMethod, GroupItem_ParaBindingCorner groupItemPtr)
    {
      this._ComputeMethod = computeMethod;

      this._groupItemPtr = groupItemPtr ;
      this._groupItemPtr.UnitDisplay.PropertyChanged += this.Unit_PropertyChanged;

      // The check box is given the group item's parameter directly, not the result of
      // DdfParameterValueExtend.Clone as in the Ex view model.
      this.Param_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo = new VM_GraphicCheckBox_Para(this._groupItemPtr.Para_SpecifiesTheNumberOfPulsesPerRev);
      this.Param_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo.PropertyChanged += this.Param_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo_PropertyChanged;
    }

    #region 介面使用的成員

    public VM_GraphicCheckBox Param_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo
    {
      get;
      private set;
    }

    public string MaxResolution
    {
      get
      {
        return this._ComputeMethod.MaxResolution.ToString();
      }
    }

    public string UnitNumerator
    {
      get
      {
        return this._ComputeMethod.GearRatioNumerator.ToString();
      }
    }

    public string UnitDenominator
    {
      get
      {
        return this._ComputeMethod.GearRatioDenominator.ToString();
      }
    }

    public string PPR
    {
      get
      {
        return this._ComputeMethod.PPR.ToString();
      }
    }

    public string Stroke 
    { 
      get
      {
        return this._ComputeMethod.ServoStroke.ToString();
      }
    }

    public string StrokeText
    {
      get
      {
        // Puts the current unit in parentheses after the PerUnit resource text and adds a colon.
        // For example, a unit value of mm gives PerUnit + "(mm) :".
        return ResourceAxisCorner.PerUnit + "(" + this._groupItemPtr.UnitDisplay.Value + ") :";
      }
    }

    public string PerPulse 
    {
      get
      {
        return this._ComputeMethod.PerPulse.ToString();
      }
    }

    public string PerPulseText
    {
      get
      {
        return this._groupItemPtr.UnitDisplay.Value;
      }
    }

    #endregion

    /// <summary></summary>
    public void Dispose()
    {
      this._groupItemPtr.UnitDisplay.PropertyChanged -= this.Unit_PropertyChanged;
      this.Param_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo.PropertyChanged -= this.Param_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo_PropertyChanged;
    }

    /// <summary>
    /// 單位改變觸發更新GroupItemPainter猶豫是手動的不會自動更新
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Unit_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // A unit change affects only the labels, because the numeric values come from the
      // calculator.
      OnPropertyChanged(nameof(this.StrokeText));
      OnPropertyChanged(nameof(this.PerPulseText));
    }

    /// <summary>
    /// The handler does not inspect e, so a change to any property of the check box refreshes the
    /// calculated values and both labels.
    /// </summary>
    private void Param_SpecifiesTheNumberOfPulsesPerRevolutionOfTheServo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      OnPropertyChanged(nameof(this.MaxResolution));
      OnPropertyChanged(nameof(this.UnitNumerator));
      OnPropertyChanged(nameof(this.UnitDenominator));
      OnPropertyChanged(nameof(this.PPR));
      OnPropertyChanged(nameof(this.Stroke));
      OnPropertyChanged(nameof(this.StrokeText));
      OnPropertyChanged(nameof(this.PerPulseText));
    }
  }
}
