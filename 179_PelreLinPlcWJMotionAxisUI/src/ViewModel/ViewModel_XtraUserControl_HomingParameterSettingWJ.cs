/*
 * Supplies the WJ homing page, whose homing-method combo, two speed editors, method-dependent
 * image model and unit label all bind to one group item. It also listens to the axis-type
 * parameter. When the axis is not a servo axis, the combo is disabled and the homing method is
 * forced to a fixed value.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using System.ComponentModel;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	internal class ViewModel_XtraUserControl_HomingParameterSettingWJ : ViewModelBase
	{
		private GroupItem_ParaBindingWJ _groupItemPtr;

		private VM_GraphicComboPar homingModeCombo;
		private VM_GraphicTextEditor homingSpeed1;
		private VM_GraphicTextEditor homingSpeed2;
		private VM_GraphicTextEditor_VelocityUUToRPM homingSpeed1RPM;
		private VM_GraphicTextEditor_VelocityUUToRPM homingSpeed2RPM;
		private VM_GraphicLabel_UnitDisplay unitDisplay;

		internal ViewModel_XtraUserControl_HomingParameterSettingWJ(GroupItem_ParaBindingWJ groupItemPtr)
		{
			this._groupItemPtr = groupItemPtr;
			this.homingModeCombo = new VM_GraphicComboPar_HominigMode(this._groupItemPtr.Para_HomingMethod);
			this.homingSpeed1 = new VM_GraphicTextEditDdfPara(this._groupItemPtr.Para_HomingSpeed1);
			this.homingSpeed2 = new VM_GraphicTextEditDdfPara(this._groupItemPtr.Para_HomingSpeed2);
			// The image model takes the homing-method parameter and the WJ subfolder of the system
			// axis data directory.
			this.VModel_HomingImgChange = new ViewModel_HomingImgChanged(this._groupItemPtr.Para_HomingMethod, AxisSysDataPath.SysAxisDir + "WJ\\");
			this.unitDisplay = new VM_GraphicLabel_UnitDisplayEx(this._groupItemPtr.UnitDisplay);

			this._groupItemPtr.Para_AxisType.PropertyChanged += HomingPageUpdate;
		}

		public VM_GraphicComboPar HomingModeCombo
		{
			get { return homingModeCombo; }
		}

		public VM_GraphicTextEditor HomingSpeed1
		{
			get { return homingSpeed1; }
		}

		public VM_GraphicTextEditor HomingSpeed2
		{
			get { return homingSpeed2; }
		}

		public ViewModel_HomingImgChanged VModel_HomingImgChange { get; set; }

		public VM_GraphicLabel_UnitDisplay UnitDisplay
		{
			get { return unitDisplay; }
		}

		public bool EnabledHomingModeCombo
		{
			get
			{
				return IsServoAxis();
			}
		}

		protected override void DisposeEvent()
		{
			HomingModeCombo?.Dispose();
			HomingSpeed1?.Dispose();
			HomingSpeed2?.Dispose();
			UnitDisplay?.Dispose();
			this._groupItemPtr.Para_AxisType.PropertyChanged -= HomingPageUpdate;
		}

		protected override void MultiLanguageImplement()
		{
			if (HomingModeCombo != null)
				((IMultiLanguageControl)HomingModeCombo).MultiLangeUpdate();
			((IMultiLanguageControl)UnitDisplay)?.MultiLangeUpdate();
		}

		private void HomingPageUpdate(object sender, PropertyChangedEventArgs e)
		{
			// Raised first, so the combo's enabled state follows the new axis type before any
			// value is rewritten.
			this.OnPropertyChanged(nameof(EnabledHomingModeCombo));
			if (!IsServoAxis())
			{
				// Writes the fixed method and then refreshes the combo explicitly so its display
				// matches the parameter.
				this._groupItemPtr.Para_HomingMethod.SetValidValue("35");
				this.homingModeCombo.RefreshEditValue(null, null);
			}
		}

		/// <summary>
		/// An axis counts as servo only when its axis type parses to 0. For example, "0" gives true
		/// and "1" gives false. Unparseable text also yields 0 and so counts as servo.
		/// </summary>
		private bool IsServoAxis()
		{
			int inParam;
			int.TryParse(this._groupItemPtr.Para_AxisType.GetValue(), out inParam);
			return inParam == 0;
		}
	}
}
