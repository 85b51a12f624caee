/*
 * Builds the WJ acceleration and deceleration settings page model. Each relevant parameter of one
 * group item is wrapped in a graphic editor model and stored in the base class fields. The same
 * group item is handed to the calculator the page creates, so the editors and the calculator share
 * the same parameter objects.
 */
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	internal class ViewModel_XtraUserControl_AccDecSettingWJ : ViewModel_XtraUserControl_AccDecSetting
	{
		private GroupItem_ParaBindingWJ _groupItemPtr;

		internal ViewModel_XtraUserControl_AccDecSettingWJ(GroupItem_ParaBindingWJ groupItemPtr)
		{
			this._groupItemPtr = groupItemPtr;
			base.vm_DirectSettingChecked = new VM_GraphicCheckBox_Para(this._groupItemPtr.Para_AccDecSettingMode);
			base.vm_SameAsAbove = new VM_GraphicCheckBox_Para(this._groupItemPtr.Para_SameAsAbove);
			base.vm_AccelerationTime = new VM_GraphicTextEditor_ParamDouble(this._groupItemPtr.Para_AccelerationTime);
			base.vm_DecelerationTime = new VM_GraphicTextEditor_ParamDouble(this._groupItemPtr.Para_DecelerationTime);
			base.vm_AccelerationRatio = new VM_GraphicTrackBar_ParaInt(this._groupItemPtr.Para_AccelerationRatio);
			base.vm_DecelerationRatio = new VM_GraphicTrackBar_ParaInt(this._groupItemPtr.Para_DecelerationRatio);
			base.vm_AccelerationSimulation = new VM_GraphicTextEditor_ParamDouble(this._groupItemPtr.Para_AccelerationSimulation);
			base.vm_DecelerationSimulation = new VM_GraphicTextEditor_ParamDouble(this._groupItemPtr.Para_DecelerationSimulation);
			base.vm_AccelerationJerkSimulation = new VM_GraphicTextEditor_ParamDouble(this._groupItemPtr.Para_JerkSimulation);
			base.vm_UnitDisplay = new VM_GraphicLabel_UnitDisplayEx(this._groupItemPtr.UnitDisplay);
			// Called only after every wrapper field above has been assigned.
			base.BindingEvent();
		}

		/// <summary>
		/// Runs the base cleanup first and then disposes each wrapper. The null-conditional calls
		/// skip any field that is null.
		/// </summary>
		protected override void DisposeEvent()
		{
			base.DisposeEvent();
			this.vm_DirectSettingChecked?.Dispose();
			this.vm_SameAsAbove?.Dispose();
			this.vm_AccelerationTime?.Dispose();
			this.vm_DecelerationTime?.Dispose();
			this.vm_AccelerationRatio?.Dispose();
			this.vm_DecelerationRatio?.Dispose();
			this.vm_AccelerationSimulation?.Dispose();
			this.vm_DecelerationSimulation?.Dispose();
			this.vm_AccelerationJerkSimulation?.Dispose();
			this.vm_UnitDisplay?.Dispose();
		}

		/// <summary>
		/// Each call returns a new controller bound to this page's group item.
		/// </summary>
		protected override MotionParameterCalController CreateController()
		{
			return new MotionParameterCalControllerWJ(this._groupItemPtr);
		}
	}
}
