/*
 * Builds the motion-parameter editing view model for one parameter-binding group item. Two editors
 * show the same maximum velocity, one in user units and one in RPM, converted using the
 * circumference or pitch and the gearbox output and input values. Editing either one refreshes the
 * other, reruns the motion calculation controller and tells the acceleration/deceleration view
 * model to update. The acc/dec view model, the curve view model and the unit label are built from
 * the same group item and exposed to the view.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	#region ViewModel_XtraUserControl_Velocity
	internal class ViewModel_XtraUserControl_MotionParameters_WJ : ViewModelBase
    {
		private GroupItem_ParaBindingWJ _groupItemPtr;
		private MotionParameterCalControllerWJ _motionCalController;
		private ViewModel_XtraUserControl_AccDecSettingWJ vModel_AccDecSetting;
		private ViewModel_XtraUserControl_MotionParameterCurves_WJ _vModel_XtraUserControl_MotionParameterCurves_WJ;

		public VM_GraphicLabel_UnitDisplay UnitDisplay { get; set; }
		internal VM_GraphicTextEditor MaxVelocity { get; set; }
		internal VM_GraphicTextEditor MaxVelocityRPM { get; set; }
		private double _RPM = 0.0;

		internal ViewModel_XtraUserControl_MotionParameters_WJ(GroupItem_ParaBindingWJ groupItemPtr)
		{
			_groupItemPtr = groupItemPtr;
			_motionCalController = new MotionParameterCalControllerWJ(groupItemPtr);

			// Both editors wrap Para_MaxVelocity, so they hold one value shown in two units, and
			// both also take Para_Accuracy.
			MaxVelocity = new VM_GraphicTextEditor_ParaDoubleAccuracy(
				_groupItemPtr.Para_MaxVelocity,
				_groupItemPtr.Para_Accuracy);

			MaxVelocityRPM = new VM_GraphicTextEditor_VelocityUUToRPMAccuracy(
				_groupItemPtr.Para_MaxVelocity,
				_groupItemPtr.Para_CircumferenceOrPitch,
				_groupItemPtr.Para_GearBoxOutput,
				_groupItemPtr.Para_GearBoxInput,
				_groupItemPtr.Para_Accuracy);
			// The handlers read vModel_AccDecSetting only when an edit fires, not at subscription,
			// so its assignment further down in the constructor comes in time for any edit made
			// after construction.
			MaxVelocity.DoAfterEditValueSetted += () =>
			{
				MaxVelocityRPM.RefreshEditValue(null, null);
				_motionCalController.MaxVelocityChanged(null, null);
				vModel_AccDecSetting.AccDecParmeter_PropertyChanged(null, null);
			};
			// Mirror of the handler above: an RPM edit refreshes the user-unit editor, then runs
			// the same recalculation and acc/dec update in the same order.
			MaxVelocityRPM.DoAfterEditValueSetted += () =>
			{
				MaxVelocity.RefreshEditValue(null, null);
				_motionCalController.MaxVelocityChanged(null, null);
				vModel_AccDecSetting.AccDecParmeter_PropertyChanged(null, null);
			};

            vModel_AccDecSetting = new ViewModel_XtraUserControl_AccDecSettingWJ(groupItemPtr);
			_vModel_XtraUserControl_MotionParameterCurves_WJ = new ViewModel_XtraUserControl_MotionParameterCurves_WJ(groupItemPtr);
			UnitDisplay = new VM_GraphicLabel_UnitDisplayEx(groupItemPtr.UnitDisplay);

		}

		internal ViewModel_XtraUserControl_AccDecSettingWJ VModel_AccDecSetting { get { return vModel_AccDecSetting; } }
		internal ViewModel_XtraUserControl_MotionParameterCurves_WJ VModel_XtraUserControl_MotionParameterCurves_WJ { get { return _vModel_XtraUserControl_MotionParameterCurves_WJ; } }

		/// <summary>
		/// Disposes the two velocity editors and the unit label created in the constructor; each
		/// call is null-conditional.
		/// </summary>
		protected override void DisposeEvent()
		{
			MaxVelocity?.Dispose();
			MaxVelocityRPM?.Dispose();
			UnitDisplay?.Dispose();
		}

		protected override void MultiLanguageImplement()
		{
			UnitDisplay?.MultiLangeUpdate();
		}

        protected override void FocusOnErrorImplement(IErrorItem error)
        {

        }

    }
    #endregion ViewModel_XtraUserControl_Velocity
}
