/*
 * Binds the shared axis-type page to the corner group item's axis-type parameter and keeps its
 * combo in step with that parameter. The constructor builds the combo view model and subscribes
 * UpdateComboPar to the parameter's PropertyChanged, so each change to the parameter refreshes the
 * combo's edit value. DisposeEvent removes that handler and then disposes the combo.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModelControl;
using System.ComponentModel;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
	//
	//Define Ctrl_AxisType HMI routine
	//
	internal class ViewModel_XtraUserControl_AxisTypeCorner:ViewModel_XtraUserControl_AxisType
	{
		private GroupItem_ParaBindingCorner _groupItem;
		internal ViewModel_XtraUserControl_AxisTypeCorner(GroupItem_ParaBindingCorner groupItem,AxisSetting axSetting): base(axSetting)
		{
			_groupItem=groupItem;
			vm_AxisType=new VM_GraphicComboParDdfParaAxisTypeChangedCorner(_groupItem.Para_AxisType,axSetting);
			// This subscription holds a reference to this view model from the parameter, and only
			// DisposeEvent removes it.
			this._groupItem.Para_AxisType.PropertyChanged+=UpdateComboPar;
		}

		protected override void DisposeEvent()
		{
			this._groupItem.Para_AxisType.PropertyChanged-=UpdateComboPar;
			vm_AxisType?.Dispose();
		}
		protected override void MultiLanguageImplement()
		{
			((IMultiLanguageControl)vm_AxisType)?.MultiLangeUpdate();
		}
		/// <summary>
		/// No error is routed to this page, so focus requests are ignored.
		/// </summary>
		protected override void FocusOnErrorImplement(IErrorItem error)
		{
			/*it is dummy*/
		}
		private void UpdateComboPar(object sender,PropertyChangedEventArgs e)
		{
			vm_AxisType?.RefreshEditValue(null,null);
		}

	}
}
