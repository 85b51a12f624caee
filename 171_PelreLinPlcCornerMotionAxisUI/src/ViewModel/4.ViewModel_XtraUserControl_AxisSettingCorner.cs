/*
 * Top-level view model for the corner axis settings dialog. The constructor registers itself as
 * the axis's BindingControl, and only for servo, pulse and encoder axes does it create a
 * GraphicViewControllerCorner together with the page view models that share it. An encoder axis
 * gets the encoder basic page, while servo and pulse axes get the servo basic page. For any other
 * axis type every page field stays null and the error queries report no errors.
 * FocusOnErrorImplement maps each error type to a page, switches the view to it through
 * RefreshBindingControls and then asks that page to focus the error. The online state follows the
 * axis's IsOnline value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.Errors;
using PelreLin.Component.Motion.Axis.Model.GroupViewItem;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using PelreLin.Plc.Corner.Motion.Axis.Model.Errors;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
	/// <summary>
	/// Define ParaContainer HMI UserControl view routine
	/// </summary>
	public partial class ViewModel_XtraUserControl_AxisSettingCorner:ViewModelBase
	{
		private AxisSettingCorner _axisPtr;
		private ViewModel_XtraUserControl_BasicSettingCorner vModel_Control_BasicSettingServoMode;
		private ViewModel_XtraUserControl_BasicSettingEncoder vModel_Control_BasicSettingEncoder;
		private ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage vModel_UnitAndTransmissionMechanismPage;
		private ViewModel_XtraUserControl_MotionParameterSetting vModel_MotionParameterSetting;
		private ViewModel_XtraUserControl_HomingParameterSetting vModel_HomingParameterSetting;
		private ViewModel_XtraUserControl_ParameterSetting vModel_XtraUserControl_ParameterSetting;

		/// <summary>
		/// Stays null for axis types other than servo, pulse and encoder, and every null check
		/// below depends on that.
		/// </summary>
		private GraphicViewControllerCorner ViewController=null;

		public ViewModel_XtraUserControl_AxisSettingCorner(AxisSettingCorner axisSetting)
		{
			_axisPtr=axisSetting;
			// DisposeEvent sets this back to null.
			_axisPtr.BindingControl=this;
			var groupItemsManager=_axisPtr.GroupItemsMgr;
			if(_axisPtr.AxisType.Value==AxisType.AXIS_TYPE_SERVO_MODE||_axisPtr.AxisType.Value==AxisType.AXIS_TYPE_PULSE_MODE||_axisPtr.AxisType.Value==AxisType.AXIS_TYPE_ENCODER)
			{
				ViewController=new GraphicViewControllerCorner(_axisPtr);
				// Exactly one of the two basic-setting fields is assigned, and the other stays
				// null.
				if(_axisPtr.AxisType.Value==AxisType.AXIS_TYPE_ENCODER)
				{
					vModel_Control_BasicSettingEncoder=new ViewModel_XtraUserControl_BasicSettingEncoder(ViewController);

				}
				else
				{
					vModel_Control_BasicSettingServoMode=new ViewModel_XtraUserControl_BasicSettingCorner(ViewController);
				}

				vModel_UnitAndTransmissionMechanismPage=new ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage(ViewController);
				vModel_MotionParameterSetting=new ViewModel_XtraUserControl_MotionParameterSetting(ViewController);
				vModel_HomingParameterSetting=new ViewModel_XtraUserControl_HomingParameterSetting(ViewController);

				// The lookup is by name string, so this literal must match the group item's
				// registered property name for the cast to succeed.
				var groupItemParameterSetting=(GroupItem_ParameterSetting)groupItemsManager.GetGroupItemByPropName("GroupItem_ParameterSetting");
				vModel_XtraUserControl_ParameterSetting=new ViewModel_XtraUserControl_ParameterSetting(groupItemParameterSetting,ViewController.Vm_UnitDisplay);
				// The subscription is made only when a view controller exists.
				_axisPtr.IsOnline.PropertyChanged+=OnlineStateChange;
			}
		}

		public bool HomingPageVisible
		{
			get
			{
				// Only servo axes show the homing page; pulse and encoder axes return false.
				if(_axisPtr.AxisType.Value==AxisType.AXIS_TYPE_SERVO_MODE)
				{
					return true;
				}

				return false;
			}
		}

		public bool MotionParameterPageVisible
		{
			get
			{
				// Every axis type other than encoder returns true.
				if(_axisPtr.AxisType.Value==AxisType.AXIS_TYPE_ENCODER)
				{
					return false;
				}

				return true;
			}
		}

		internal AxisSettingCorner AxisSettingPtr
		{
			get
			{
				return _axisPtr;
			}
		}

		internal ViewModel_XtraUserControl_BasicSettingCorner VModel_Control_BasicSettingServoMode
		{
			get
			{
				return vModel_Control_BasicSettingServoMode;
			}
		}

		internal ViewModel_XtraUserControl_BasicSettingEncoder VModel_Control_BasicSettingEncoder
		{
			get
			{
				return vModel_Control_BasicSettingEncoder;
			}
		}

		internal ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage VModel_UnitAndTransmissionMechanismPage
		{
			get
			{
				return vModel_UnitAndTransmissionMechanismPage;
			}
		}
		internal ViewModel_XtraUserControl_MotionParameterSetting VModel_MotionParameterSetting
		{
			get
			{
				return vModel_MotionParameterSetting;
			}
		}
		internal ViewModel_XtraUserControl_HomingParameterSetting VModel_HomingParameterSetting
		{
			get
			{
				return vModel_HomingParameterSetting;
			}
		}
		internal ViewModel_XtraUserControl_ParameterSetting VModel_XtraUserControl_ParameterSetting
		{
			get
			{
				return vModel_XtraUserControl_ParameterSetting;
			}
		}

		internal void RefreshOnlineMode()
		{
			// Null arguments are acceptable here because the handler reads IsOnline directly and
			// never looks at them.
			OnlineStateChange(null,null);
		}
		internal bool IsBasicSettingPageGetErrors()
		{
			// With no view controller there are no pages, so the check reports no errors; the
			// three checks that follow apply the same rule.
			if(ViewController==null)
			{
				return false;
			}
			return ViewController.IsBasicSettingPageGetErrors();
		}
		internal bool IsTransmissionMachanismPageGetErrors()
		{
			if(ViewController==null)
			{
				return false;
			}
			return ViewController.IsTransmissionMachanismPageGetErrors();
		}
		internal bool IsMotionParameterPageGetErrors()
		{
			if(ViewController==null)
			{
				return false;
			}
			return ViewController.IsMotionParameterPageGetErrors();
		}
		internal bool IsHomingParameterPageGetErrors()
		{
			if(ViewController==null)
			{
				return false;
			}
			return ViewController.IsHomingParameterPageGetErrors();
		}
		internal void RestoreToDefaultValue()
		{
			_axisPtr.RestoreToDefaultValue();
			// The notification uses the method name so that bound views reload the restored
			// values.
			OnPropertyChanged("RestoreToDefaultValue");
		}

		internal void ImportFile()
		{
			AxisAppFunctionalHandlerCorner.OpenAxisImportDialog(_axisPtr);
		}
		internal void BarButtonItem_Export_ItemClick(Action refreshControl)
		{
			AxisAppFunctionalHandlerCorner.OpenAxisExportDialog(_axisPtr);
		}
		protected override void DisposeEvent()
		{
			// The controller is disposed first, then the axis is unbound and the online handler is
			// removed.
			ViewController?.Dispose();
			_axisPtr.BindingControl=null;
			_axisPtr.IsOnline.PropertyChanged-=OnlineStateChange;
		}
		protected override void MultiLanguageImplement()
		{
			/*it is dummy*/
		}
		protected override void FocusOnErrorImplement(IErrorItem error)
		{
			// Axis types without pages ignore every focus request.
			if(ViewController==null)
			{
				return;
			}
			if(error is ServoAxisNoBindingDeviceError)
			{
				base.RefreshBindingControls((int)XtraUserControls.BasicSetting,vModel_Control_BasicSettingServoMode);
				vModel_Control_BasicSettingServoMode.SetFocusOnError(error);
			}
			else if(error is EncoderDataSourceIdentifierSettingError)
			{
				base.RefreshBindingControls((int)XtraUserControls.BasicSetting,vModel_Control_BasicSettingEncoder);
				vModel_Control_BasicSettingEncoder.SetFocusOnError(error);
			}
			else
			//unit & TransmissionMechanismPage
			if(error is ServoGearRatioCalculatorError||error is ModuloMinLargerThenMaxError||error is SoftwareLimitMinLargerThenMaxError||error is MotorResolutionCalculatorError||error is ParameterWithStrokeMaxMinError||error is AxisUnitDenominatorOutOfRangeError||error is AxisUnitNumeratorOutOfRangeError)
			{
				// These unit, gear-ratio, resolution, limit and stroke errors are all shown on the
				// unit and transmission mechanism page.
				base.RefreshBindingControls((int)XtraUserControls.TransmissionMechanism,vModel_UnitAndTransmissionMechanismPage);
				vModel_UnitAndTransmissionMechanismPage.SetFocusOnError(error);
			}
			else
			if(error is ParameterWithStrokeVelocityMaxError)
			{
				var parameterWithStrokeVelocityMaxError=(ParameterWithStrokeVelocityMaxError)error;
				// The page is chosen by which page owns the offending parameter: the motion page
				// is checked first, then the homing page. If the parameter is on neither page,
				// nothing is focused.
				if(ViewController.IsParameterInMotionParameterPage(parameterWithStrokeVelocityMaxError.Parameter))
				{
					base.RefreshBindingControls((int)XtraUserControls.TransmissionMechanism,vModel_MotionParameterSetting);
					vModel_MotionParameterSetting.SetFocusOnError(error);
				}
				else
				if(ViewController.IsParameterInHomingParameterPage(parameterWithStrokeVelocityMaxError.Parameter))
				{
					base.RefreshBindingControls((int)XtraUserControls.TransmissionMechanism,vModel_HomingParameterSetting);
					vModel_HomingParameterSetting.SetFocusOnError(error);
				}
			}

		}
		private void OnlineStateChange(object sender,PropertyChangedEventArgs e)
		{
			// The value is read from the axis rather than from the event arguments, so the call
			// made by RefreshOnlineMode with null arguments behaves the same way.
			var isOnline=_axisPtr.IsOnline.Value;
			base.SetOnlineState(isOnline);

		}
	}

}
