/*
 * Configures the linked-device page for a WJ axis by reusing the device field models already held
 * by the view controller, instead of creating its own. Editing is always enabled, and it is
 * read-only unless the pool properties mark an EtherCAT machine. A change of the axis-type
 * parameter re-raises the enable notification.
 */
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using System.ComponentModel;
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	internal class ViewModel_XtraUserControl_BindingDeviceWJ : ViewModel_XtraUserControl_BindingDevice
	{
		private AxisSettingWJ _axisSettingPtr;
		private AxisPoolManagerWJ _AxisManager;
		private AxisPropertiesWJ _Properties;
		private GroupItem_ParaBindingWJ _groupItemPtr;
		private GraphicViewControllerWJ ViewController { get; set; }

		internal ViewModel_XtraUserControl_BindingDeviceWJ(GraphicViewControllerWJ viewController)
		{
			this.ViewController = viewController;
			_axisSettingPtr = ViewController.AxisSettingPtr;
			// Requires the super manager to be an AxisPoolManagerWJ. Otherwise the `as` yields
			// null and the next line throws.
			_AxisManager = _axisSettingPtr.SuperManager as AxisPoolManagerWJ;
			_Properties = _AxisManager.Properties as AxisPropertiesWJ;
			// A direct cast, so a group item of another type throws here.
			_groupItemPtr = (GroupItem_ParaBindingWJ)_axisSettingPtr.GroupItemsMgr.GetGroupItemByPropName(nameof(GroupItem_ParaBindingWJ));
			_groupItemPtr.Para_AxisType.PropertyChanged += AxisTypeValueChanged;

			// These models belong to the view controller, so DisposeEvent only unsubscribes and
			// does not dispose them.
			base.Vm_LinkDevice = ViewController.Vm_LinkDevice;
			base.Vm_VenderID = ViewController.Vm_VenderID;
			base.Vm_DeviceType = ViewController.Vm_DeviceType;
			base.Vm_ProductCode = ViewController.Vm_ProductCode;
			base.Vm_RevNumber = ViewController.Vm_RevNumber;
		}

		protected override bool IsEnableEditDevice
		{
			get
			{
				return true;
			}
		}

		protected override bool IsEditDeviceReadOnly
		{
			get
			{
				return _Properties.IsEtherCatMachine ? false : true;
			}
		}

		protected override void DisposeEvent()
		{
			_groupItemPtr.Para_AxisType.PropertyChanged -= AxisTypeValueChanged;
		}

		private void AxisTypeValueChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnPropertyChanged(nameof(this.IsEnableEditDevice));
		}

	}
}
