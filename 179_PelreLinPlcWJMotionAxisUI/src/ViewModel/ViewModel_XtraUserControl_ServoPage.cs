/*
 * Assembles the servo page view model from the graphic view controller. It takes the axis setting,
 * looks up the parameter-binding group item, and reaches the identifier check helper through the
 * axis pool manager. It then creates the child view models for identification, ID and axis type,
 * plus the binding device for servo axes only. The view reads these children through the internal
 * properties. Error focus is forwarded to the binding device view model when the error reports a
 * servo axis with no bound device.
 */
using System.Diagnostics.CodeAnalysis;
using SolsaVel.Common.Utility;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.Errors;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using PelreLin.Plc.WJ.Motion.Axis.Model.PeckLogic.Servo;


namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
	internal class ViewModel_XtraUserControl_ServoPage: ViewModelBase
    {
		private AxisSettingWJ axisSettingPtr;

        private ViewModel_Identification vModel_Identification;
		private ViewModel_XtraUserControl_ID_WJ vModel_ID;
		private ViewModel_XtraUserControl_IdSelection vModel_IdSelection;
		private ViewModel_XtraUserControl_BindingDeviceWJ vModel_BindingDevice;
		private ViewModel_XtraUserControl_AxisTypeWJ vModel_AxisType;

        GraphicViewControllerWJ ViewController;

        public ViewModel_XtraUserControl_ServoPage(GraphicViewControllerWJ viewController)
		{
			ViewController = viewController;

			axisSettingPtr = ViewController.AxisSettingPtr;
			var axisPoolMgr = ViewController.AxisSettingPtr.SuperManager as AxisPoolManagerWJ;
			
			// The explicit cast requires the group item registered under this property name to be
			// a GroupItem_ParaBindingWJ; the result feeds the axis type view model.
			var groupItemAxisType = (GroupItem_ParaBindingWJ) axisSettingPtr.GroupItemsMgr.GetGroupItemByPropName("GroupItem_ParaBindingWJ");
			// Requires the pool manager's application object to be an AxisAppImpFuncObject to
			// reach the identifier check helper passed to the identification view model.
			var identifierCheckHelper = (axisPoolMgr.AppImpFuncObj as AxisAppImpFuncObject).IdentifierCheckHelper;
			
			vModel_Identification = new ViewModel_Identification(identifierCheckHelper, axisSettingPtr.IdentifierName);
			vModel_ID = new ViewModel_XtraUserControl_ID_WJ(axisSettingPtr);
			// Only servo axes get a binding device view model; for any other axis type the field
			// stays null and VModel_BindingDevice returns null.
			if (axisSettingPtr.AxisType.Value == NameAxisType.Servo)
			{
				vModel_BindingDevice = new ViewModel_XtraUserControl_BindingDeviceWJ(ViewController);	
			}
            vModel_AxisType = new ViewModel_XtraUserControl_AxisTypeWJ(groupItemAxisType, axisSettingPtr);
        }

        internal ViewModel_Identification VModel_Identification
        {
            get
            {
                return vModel_Identification;
            }
        }
        internal ViewModel_XtraUserControl_ID_WJ VModel_ID
		{
			get
			{
				return vModel_ID;
			}
		}
		internal ViewModel_XtraUserControl_IdSelection VModel_IdSelection
		{
			get
			{
				return vModel_IdSelection;
			}
		}
        internal ViewModel_XtraUserControl_BindingDeviceWJ VModel_BindingDevice 
		{ 
			get
			{
				return vModel_BindingDevice;
			}
		}
		internal ViewModel_XtraUserControl_AxisTypeWJ VModel_AxisType
		{
			get
			{
				return vModel_AxisType;
			}
		}
        protected override void DisposeEvent()
		{
		}

		protected override void MultiLanguageImplement()
		{
		}

		protected override void FocusOnErrorImplement(IErrorItem error)
		{
			// This error type is routed to the binding device view model, which exists only when
			// the axis was a servo axis at construction.
			if (error is ServoAxisNoBindingDeviceError)
			{
				vModel_BindingDevice.SetFocusOnError(error);
            }
			
		}
		
	}
}
