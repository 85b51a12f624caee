/*
 * Builds the view model for the basic axis settings panel. The constructor reads the axis setting
 * from the graphic view controller and creates child view models for the identifier name, the
 * bound device and the axis type. Two read-only flags, worked out from the axis's current type,
 * decide which parts of the panel are shown. The virtual-mode and axis-use view models are not
 * created here; they are read through the controller on each access. When asked to focus on an
 * error, this class passes on only a missing-device error, and it goes to the binding-device
 * child.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    internal class ViewModel_XtraUserControl_BasicSettingCorner : ViewModelBase
    {
        #region 私有variable

        /// <summary>
        /// The axis setting taken from the controller; the visibility flags read its AxisType each
        /// time they are evaluated.
        /// </summary>
        AxisSettingCorner _axisPtr = null;
        GraphicViewControllerCorner _ViewController;
        Component.Motion.Axis.UI.ViewModel.ViewModel_Identification vModel_Identification;
        ViewModel_XtraUserControl_BindingDeviceCorner vModel_BindingDevice;
        ViewModel_XtraUserControl_AxisTypeCorner vModel_AxisType;
        #endregion

        #region constructor of class
        internal ViewModel_XtraUserControl_BasicSettingCorner(GraphicViewControllerCorner viewController)
        {
            _ViewController = viewController;
            _axisPtr = _ViewController.AxisSettingPtr;
            // The cast results are used without null checks, so the super manager must be an
            // AxisPoolManagerCorner whose AppImpFuncObj is an AxisAppImpFuncObject, or the next
            // statement throws.
            AxisPoolManagerCorner superManager = _axisPtr.SuperManager as AxisPoolManagerCorner;
            GroupItem_ParaBindingCorner groupItemPtr = _axisPtr.GroupItemBinding;
            Component.Common.Utils.AppFuncObjects.AppFuncIdentifierCheckHelper identifierCheckHelper =
                    (superManager.AppImpFuncObj as Component.Motion.Axis.Model.AxisAppImpFuncObject).IdentifierCheckHelper;

            // The identifier view model gets the helper that checks identifier names and starts
            // from the axis's current IdentifierName.
            vModel_Identification = new ViewModel_Identification(identifierCheckHelper, _axisPtr.IdentifierName);
            this.vModel_BindingDevice = new ViewModel_XtraUserControl_BindingDeviceCorner(_ViewController);

            // The axis-type child works on the same binding group and axis setting that this
            // constructor resolved.
            vModel_AxisType = new ViewModel_XtraUserControl_AxisTypeCorner(groupItemPtr, _axisPtr);

        }
        #endregion

        #region property
        /// <summary>
        /// 控制虛擬軸的模式是否可視化，當軸為1737自定義軸的時候是不顯示的
        /// </summary>
        public bool IsVirtualVisible
        {
            get
            {
                // Returns true for PhysicalAxis and VirtualAxis and false for any other enum
                // value. This class raises no change notification for this flag, so it is only
                // re-read when the view queries it again.
                if (_axisPtr.AxisType.Value == EnumPlanetaryAxisType.PhysicalAxis || _axisPtr.AxisType.Value == EnumPlanetaryAxisType.VirtualAxis)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 控制軸類型為實體軸時ethercat的設置是否可視化
        /// </summary>
        public bool IsBindingControlVislble
        {
            get
            {
                // Only PhysicalAxis shows the device binding controls; a VirtualAxis shows the
                // virtual-mode controls but not these.
                if (_axisPtr.AxisType.Value == EnumPlanetaryAxisType.PhysicalAxis)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region ViewModel 共用類與屬性

        internal Component.Motion.Axis.UI.ViewModel.ViewModel_Identification VModel_Identification { get { return vModel_Identification; } }
        /// <summary>
        /// The ?. operator returns null if no controller was stored. The instance is held by the
        /// controller and is not created here.
        /// </summary>
        internal ViewModel_VirtualModeCorner VModel_VirtualMode { get { return _ViewController?.Vm_VirtualModeCorner; } }
        internal Component.Motion.Axis.UI.ViewModel.ViewModel_AxisUse VModel_AxisUse { get { return _ViewController?.Vm_AxisUseCorner; } }
        internal ViewModel_XtraUserControl_BindingDeviceCorner VModel_BindingDevice { get { return this.vModel_BindingDevice; } }
        internal ViewModel_XtraUserControl_AxisTypeCorner VModel_AxisType { get { return this.vModel_AxisType; } }
        #endregion

        #region override method of base

        protected override void DisposeEvent()
        {

        }
        protected override void MultiLanguageImplement()
        {

        }

        protected override void FocusOnErrorImplement(Component.Common.Utils.Error.IErrorItem error)
        {
            // Any other error type is ignored at this level; this one goes to the child that owns
            // the device controls.
            if (error is Component.Motion.Axis.Model.Errors.ServoAxisNoBindingDeviceError)
            {
                this.vModel_BindingDevice.SetFocusOnError(error);
            }
        }
        #endregion

    }
}
