/*
 * Replaces the base axis-type selector with a WJ-specific combo model bound to the group's
 * axis-type parameter. It keeps the combo in step with that parameter: every change of the
 * parameter refreshes the combo's edit value.
 */
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using System.ComponentModel;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	/// <summary>
	/// 继承馈线，增加轴类型 联和伺服轴 机械系统下拉框 的触发条件
	/// </summary>
	internal class ViewModel_XtraUserControl_AxisTypeWJ : ViewModel_XtraUserControl_AxisType
	{
		private GroupItem_ParaBindingWJ _groupItem;

		internal ViewModel_XtraUserControl_AxisTypeWJ(GroupItem_ParaBindingWJ groupItem, AxisSetting axSetting) : base(axSetting)
		{
			_groupItem = groupItem;
			base.vm_AxisType = new VM_GraphicComboParDdfParaAxisTypeChangedWJ(_groupItem.Para_AxisType, axSetting);
			//当绑定的轴类型变化时，机械系统列表的生成条件改变，差异点在：联合轴轴类型。
			_groupItem.Para_AxisType.PropertyChanged += UpdateComboPar;
		}

		/// <summary>
		/// Removes the one handler the constructor added, then disposes the combo.
		/// </summary>
		protected override void DisposeEvent()
		{
			_groupItem.Para_AxisType.PropertyChanged -= UpdateComboPar;
			base.vm_AxisType?.Dispose();
		}

		protected override void MultiLanguageImplement()
		{
			((IMultiLanguageControl)base.vm_AxisType)?.MultiLangeUpdate();
		}

		/// <summary>
		/// Passes null sender and arguments, so the refresh cannot depend on which property
		/// changed.
		/// </summary>
		private void UpdateComboPar(object sender, PropertyChangedEventArgs e)
		{
			base.vm_AxisType?.RefreshEditValue(null, null);
		}
	}
}
