/*
 * Creates the axis-ID spin editor for a WJ axis, bound to the pool manager and the group's axis-ID
 * parameter. It does so only when the manager supports unique axis IDs and both the group and the
 * parameter exist; otherwise Vm_AxisId keeps whatever the base class set.
 */
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModelControl;
namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	internal class ViewModel_XtraUserControl_ID_WJ : ViewModel_XtraUserControl_ID
	{
		private AxisSettingWJ axisSettingPtr;

		internal ViewModel_XtraUserControl_ID_WJ(AxisSettingWJ axisSetting)
		{
			this.axisSettingPtr = axisSetting;
			var axisManagerPtr = axisSettingPtr.SuperManager;
			// A direct cast, so a group item of another type throws, while null passes through and
			// is caught by the check below.
			var groupItemPtr = (GroupItem_ParaBindingWJ)axisSetting.GroupItemsMgr.GetGroupItemByPropName(nameof(GroupItem_ParaBindingWJ));

			if (axisManagerPtr != null && axisManagerPtr is IAxisPoolManagerSupportUniqueAxisID && null != groupItemPtr && null != groupItemPtr.Para_AxisID)
			{
				//axis id
				this.Vm_AxisId = new VM_GraphicSpinEdit_AxisID(axisManagerPtr as IAxisPoolManagerSupportUniqueAxisID, groupItemPtr.Para_AxisID);
			}
		}

		protected override void DisposeEvent()
		{

		}
	}
}
