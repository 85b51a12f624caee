/*
 * Sets up the WJ software-limit page: an enable checkbox, minimum and maximum position editors
 * that both use the group's accuracy parameter, and a unit label. The whole limit group is enabled
 * only while the servo axis form parameter equals 1. A base handler stays subscribed to that
 * parameter's changes until DisposeEvent removes it.
 */
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	internal class ViewModel_XtraUserControl_SoftwareLimitSettingWJ : ViewModel_XtraUserControl_SoftwareLimitSetting
	{
		private GroupItem_ParaBindingWJ _groupItemPtr;

		internal ViewModel_XtraUserControl_SoftwareLimitSettingWJ(GroupItem_ParaBindingWJ groupItemPtr)
		{
			this._groupItemPtr = groupItemPtr;

			this.vm_EnableSoftwareLimitSetting = new VM_GraphicCheckBox_Para(this._groupItemPtr.Para_SoftwareLimitEnableSetting);
			this.vm_SoftwareLimitMinPosition = new VM_GraphicTextEditor_ParaDoubleAccuracy(this._groupItemPtr.Para_SoftwareLimitMinPosition, this._groupItemPtr.Para_Accuracy);
			this.vm_SoftwareLimitMaxPosition = new VM_GraphicTextEditor_ParaDoubleAccuracy(this._groupItemPtr.Para_SoftwareLimitMaxPosition, this._groupItemPtr.Para_Accuracy);

			this._groupItemPtr.Para_ServoAxisFormSetting.PropertyChanged += this.GroupControl_SoftwareLimitationEnable_PropretyChange;
			this.vm_UnitDisplay = new VM_GraphicLabel_UnitDisplayEx(this._groupItemPtr.UnitDisplay);
		}

		/// <summary>
		/// A null group item, or text that fails to parse, gives false. For example, "1" gives
		/// true, while "0" or "2" gives false.
		/// </summary>
		public override bool GroupControl_SoftwareLimitation_Enabled
		{
			get
			{
				if (this._groupItemPtr == null)
					return false;

				int inParam;
				int.TryParse(this._groupItemPtr.Para_ServoAxisFormSetting.GetValue(), out inParam);
				if (inParam == 1)
					return true;
				return false;
			}
		}

		protected override void DisposeEvent()
		{
			this._groupItemPtr.Para_ServoAxisFormSetting.PropertyChanged -= this.GroupControl_SoftwareLimitationEnable_PropretyChange;
			this.vm_EnableSoftwareLimitSetting?.Dispose();
			this.vm_SoftwareLimitMinPosition?.Dispose();
			this.vm_SoftwareLimitMaxPosition?.Dispose();
			this.vm_UnitDisplay?.Dispose();
		}

		protected override void FocusOnErrorImplement(IErrorItem error)
		{
		}

	}
}
