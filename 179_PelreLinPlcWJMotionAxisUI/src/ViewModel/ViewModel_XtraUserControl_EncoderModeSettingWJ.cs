/*
 * Binds the encoder-mode selector to the WJ group's encoder-mode parameter. Each time an edit
 * value is set, it re-initialises the axis's encoder-axis servo settings. The data-source address
 * page it creates receives the same axis setting and group item.
 */
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	/// <summary>
	/// 编码器模式设定继承机能设定
	/// </summary>
	internal class ViewModel_XtraUserControl_EncoderModeSettingWJ : ViewModel_XtraUserControl_EncoderModeSetting
	{
		private PelreLin.Plc.WJ.Motion.Axis.Model.AxisSettingWJ axisSettingPtr;
		private GroupItem_ParaBindingWJ _groupItemPtr;

		internal ViewModel_XtraUserControl_EncoderModeSettingWJ(AxisSettingWJ axisSetting, GroupItem_ParaBindingWJ groupItem)
		{
			this.axisSettingPtr = axisSetting;
			_groupItemPtr = groupItem;
			base.vm_EncoderMode = new PelreLin.Component.Motion.Axis.UI.ViewModel.VM_GraphicComboParDdfPara(_groupItemPtr.Para_EncoderMode);
			base.vm_EncoderMode.DoAfterEditValueSetted += () =>
			{
				//更改编码器模式后，调整轴设置-同时设定编码器轴
				axisSettingPtr.InitializeEncoderAxisServoSetting();
			};
		}

		/// <summary>
		/// Returns a new instance on each call.
		/// </summary>
		protected override ViewModel_XtraUserControl_DataSourceAddress GetViewModelDataSourceAddress()
		{
			return new ViewModel_XtraUserControl_DataSourceAddressWJ(axisSettingPtr, _groupItemPtr);
		}
	}
}
