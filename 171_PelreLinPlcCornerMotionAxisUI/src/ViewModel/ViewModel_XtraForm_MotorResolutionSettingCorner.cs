/*
 * Shows the travel per unit and the per-pulse value that a motor-resolution calculator derives
 * from a pulses-per-rotation value being edited. The constructor builds one editor on the value
 * returned by DdfParameterValueExtend.Clone for the group item's Para_PulseCountsOfTravelB. Stroke
 * and PerPulse re-parse that editor's text on every read and pass it to the calculator, so they
 * cache nothing. Edits to the editor, and changes to the group item's UnitDisplay, raise change
 * notifications for the values and labels that depend on them. Dispose must be called to detach
 * from UnitDisplay.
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
  /// UserControl_AxisCtrl_MotorResolutionSettingCorner 畫面控制項綁定的ViewModel. 此類別改以為Corner的規則開發
  /// </summary>
  internal class ViewModel_XtraForm_MotorResolutionSettingCorner : PropertyObservable, IDisposable
  {
    /// <summary>
    /// The member variable.
    /// </summary>
    private MotorResolutionCalculatorCorner _ComputeMethod = null;

    private GroupItem_ParaBindingCorner _groupItemPtr = null;

    // 控制項的值更改動作
    private VM_GraphicTextEditor vm_PulsePerMotorRotation = null;

    //---------------------------------------

    /// <summary></summary>
    internal ViewModel_XtraForm_MotorResolutionSettingCorner(MotorResolutionCalculatorCorner computeMethod, GroupItem_ParaBindingCorner groupItemPtr)
    {
      this._ComputeMethod = computeMethod;

      this._groupItemPtr = groupItemPtr;

      this.vm_PulsePerMotorRotation = new VM_GraphicTextEditDdfPara(DdfParameterValueExtend.Clone(this._groupItemPtr.Para_PulseCountsOfTravelB));

      uint.TryParse(this.vm_PulsePerMotorRotation.EditValue.ToString(), out uint pulsesPerRev);

      // Stroke and PerPulse are both derived from this editor and are raised after an edit.
      this.vm_PulsePerMotorRotation.DoAfterEditValueSetted += () =>
      {
        // These literal names must match the Stroke and PerPulse properties for bindings to
        // refresh. The unit labels are not raised here because they do not depend on the pulse
        // count.
        this.OnPropertyChanged("Stroke");
        this.OnPropertyChanged("PerPulse");
      };

      // Dispose removes this handler; until then UnitDisplay keeps a reference to this view model.
      this._groupItemPtr.UnitDisplay.PropertyChanged += this.Unit_PropertyChanged;
    }

    public string Stroke 
    { 
      get
      {
        // Text that is not a valid uint, such as "-5" or "abc", leaves pulsesPerRev at 0, so the
        // calculator is called with 0.
        uint.TryParse(this.vm_PulsePerMotorRotation.EditValue.ToString(), out uint pulsesPerRev);
        return this._ComputeMethod.GetServoStrokeByPulsePerTurn(pulsesPerRev).ToString();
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
        uint.TryParse(this.vm_PulsePerMotorRotation.EditValue.ToString(), out uint pulsesPerRev);
        return this._ComputeMethod.GetPerPulse(pulsesPerRev).ToString();
      }
    }

    public string PerPulseText
    {
      get
      {
        return this._groupItemPtr.UnitDisplay.Value;
      }
    }

    internal VM_GraphicTextEditor Vm_PulsePerMotorRotation
    {
      get
      {
        return this.vm_PulsePerMotorRotation;
      }
    }

    /// <summary></summary>
    public void Dispose()
    {
      this._groupItemPtr.UnitDisplay.PropertyChanged -= this.Unit_PropertyChanged;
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
  }
}
