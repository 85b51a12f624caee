/*
 * Uses the same setup as the spin-edit ID page, except that the axis ID is chosen through a combo
 * model built from the pool manager and the group's axis-ID parameter. The combo is created only
 * when the manager supports unique IDs and both the group and the parameter exist.
 */
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModelControl;
namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	internal class ViewModel_XtraUserControl_IdSelectionWJ : ViewModel_XtraUserControl_IdSelection
	{
		private AxisSettingWJ axisSettingPtr;

		internal ViewModel_XtraUserControl_IdSelectionWJ(AxisSettingWJ axisSetting)
		{
			this.axisSettingPtr = axisSetting;
			var axisManagerPtr = axisSettingPtr.SuperManager;
			// A direct cast, so a group item of another type throws here.
			var groupItemPtr = (GroupItem_ParaBindingWJ)axisSetting.GroupItemsMgr.GetGroupItemByPropName(nameof(GroupItem_ParaBindingWJ));

			if (axisManagerPtr != null && axisManagerPtr is IAxisPoolManagerSupportUniqueAxisID && null != groupItemPtr && null != groupItemPtr.Para_AxisID)
			{
				//axis id
				this.Vm_AxisId = new VM_GraphicComboParDdfParaAxisId(axisManagerPtr as IAxisPoolManagerSupportUniqueAxisID, groupItemPtr.Para_AxisID);
			}
		}

		protected override void DisposeEvent()
		{

		}
	}
}
