/*
 * Builds the basic-setting page for encoder axes from the shared view controller. The constructor
 * takes the axis setting from the controller, looks up its pool manager, group bindings and
 * identifier-check helper, and creates child view models for identification, axis type and encoder
 * mode. The axis-use view model is not owned here but read from the controller on each access.
 * Error focusing forwards only encoder data-source identifier errors, and only to the encoder-mode
 * child.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.Errors;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
	internal class ViewModel_XtraUserControl_BasicSettingEncoder:ViewModelBase
	{
		private AxisSettingCorner _axisPtr=null;
		private GraphicViewControllerCorner _ViewController;
		private ViewModel_Identification _vModel_Identification;
		private ViewModel_XtraUserControl_AxisTypeCorner _vModel_AxisType;
		private ViewModel_XtraUserControl_EncoderModeSetting _vModel_EncoderModeSetting;

		internal ViewModel_XtraUserControl_BasicSettingEncoder(GraphicViewControllerCorner viewController)
		{

			_ViewController=viewController;
			_axisPtr=_ViewController.AxisSettingPtr;

			// The axis must belong to an AxisPoolManagerCorner whose AppImpFuncObj is an
			// AxisAppImpFuncObject, because both casts use "as" and the next line dereferences the
			// results.
			var database=_axisPtr.SuperManager as AxisPoolManagerCorner;
			var groupItemsManager=_axisPtr.GroupItemBinding;
			var appFuncIdentifierCheckHelper=(database.AppImpFuncObj as AxisAppImpFuncObject).IdentifierCheckHelper;

			_vModel_Identification=new ViewModel_Identification(appFuncIdentifierCheckHelper,_axisPtr.IdentifierName);
			_vModel_AxisType=new ViewModel_XtraUserControl_AxisTypeCorner(groupItemsManager,_axisPtr);
			// The field is typed as the base encoder-mode view model but holds the corner
			// subclass.
			_vModel_EncoderModeSetting=new ViewModel_XtraUserControl_EncoderModeSettingCorner(_ViewController);

		}

		public bool IsVirtualVisible
		{
			get
			{
				// Only axis type values 0 and 1 show the virtual option; for example, a value of 2
				// returns false.
				if(_axisPtr.AxisType.Value==0||_axisPtr.AxisType.Value==1)
				{
					return true;
				}
				return false;
			}
		}
		internal ViewModel_Identification VModel_Identification
		{
			get
			{
				return _vModel_Identification;
			}
		}
		internal ViewModel_XtraUserControl_AxisTypeCorner VModel_AxisType
		{
			get
			{
				return _vModel_AxisType;
			}
		}
		internal ViewModel_AxisUse VModel_AxisUse
		{
			get
			{
				// Yields null when there is no view controller.
				return _ViewController?.Vm_AxisUseCorner;
			}
		}
		internal ViewModel_XtraUserControl_EncoderModeSetting VModel_EncoderModeSetting
		{
			get
			{
				return _vModel_EncoderModeSetting;
			}
		}
		protected override void DisposeEvent()
		{
			
		}
		protected override void MultiLanguageImplement()
		{
			/*it is dummy*/
		}
		protected override void FocusOnErrorImplement(IErrorItem error)
		{
			// Every other error type is ignored by this page.
			if(error is EncoderDataSourceIdentifierSettingError)
			{
				_vModel_EncoderModeSetting.SetFocusOnError(error);
			}
		}
	}

}
