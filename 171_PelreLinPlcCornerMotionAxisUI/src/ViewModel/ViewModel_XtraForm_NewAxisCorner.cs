/*
 * Extends the new-axis dialog view model with a type selector and a driver list, and builds an
 * AxisSettingCorner from the user's choices. The device combo is enabled only while the type
 * selector's index is 0. DoCreateAxis stores the selected device's GuidCode only when the chosen
 * type equals AxisTypeEnum.Servo, and sets it to an empty string otherwise. Dispose detaches the
 * type-selector handler added in the constructor.
 */
namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
  using PelreLin.Component.Motion.Axis.Model;
  using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
  using PelreLin.Component.Motion.Axis.UI.ViewModel;
  using PelreLin.Plc.Corner.Motion.Axis.Model;

  using SolsaVel.Common.Utility;

  /// <summary>
  /// 畫面控制項綁定的ViewModel. 
  /// </summary>
  public class ViewModel_XtraForm_NewAxisCorner : ViewModel_XtraForm_NewAxis
  {
    /// <summary>
    /// <inheritdoc />
    /// </summary>
    /// <param name="axisManager"><inheritdoc /></param>
    /// <param name="defaultIdentifier"><inheritdoc /></param>
    public ViewModel_XtraForm_NewAxisCorner(IAxisPoolManager axisManager, string defaultIdentifier)
      : base(axisManager, defaultIdentifier)
    {
      this.vm_TypeNames = new VM_GraphicComboPar_TypeSelect(axisManager);

      this.vm_Devices = new VM_GraphicComboPar_DriverListCorner(axisManager, this.ServoInformationHelper);

      // The handler is attached to the type selector created just above, and Dispose must run to
      // detach it.
      this.vm_TypeNames.PropertyChanged += this.TypeSelectPropertyChanged;
    }

    /// <summary>
    /// 介面控制項-是否進行伺服下拉選單-啟用.
    /// </summary>
    public override bool IsBindingDeviceEnabled
    {
      get
      {
        if (this.vm_TypeNames.SelectedIndex == 0/* Servo Type*/)
        {
          return true;
        }

        return false;
      }
    }

    /// <summary>
    /// <inheritdoc /> 
    /// </summary>
    public override void Dispose()
    {
      this.vm_TypeNames.PropertyChanged -= this.TypeSelectPropertyChanged;
    }

    /// <summary>
    /// 進行驅動器清單的綁定; 伺服類型的軸進行綁定, 反之其他類型的軸不進行綁定.
    /// </summary>
    /// <returns><inheritdoc /></returns>
    protected override IAxisSetting DoCreateAxis()
    {
      // CreateAxis must return an AxisSettingCorner. Any other type makes the as-cast yield null,
      // and the next line then throws.
      AxisSettingCorner axisSetting = this.Manager.CreateAxis() as AxisSettingCorner;

      axisSetting.IdentifierName.RString = this.vm_IdentifierName.EditValue.ToString();
      
      this.Manager.AddNewAxis(axisSetting);

      axisSetting.AxisType = new ReferenceInt(this.vm_TypeNames.SelectedIndex);

      var selectedItem = this.vm_Devices.SelectedItem;

      // With no device selected, GuidCode keeps whatever CreateAxis gave it. If the selected
      // item's Data is null or the type is not servo, GuidCode is set to an empty string.
      if (selectedItem != null)
      {
        var servoObject = selectedItem.Data;

        if (servoObject != null 
          && axisSetting.AxisType.Value == ((int)AxisTypeEnum.Servo))
        {
          axisSetting.GuidCode = (servoObject as IServoDevice).GuidCode.ToString();
        }
        else
        {
          axisSetting.GuidCode = string.Empty;
        }
      }

      return axisSetting;
    }
  }
}
