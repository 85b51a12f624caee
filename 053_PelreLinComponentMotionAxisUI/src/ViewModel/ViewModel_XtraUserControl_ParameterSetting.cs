/*
 * Wraps a parameter-setting group item for its view. The constructor builds a ViewController from
 * the group's DdfInfo, DdfParameterList and ShowParameterNoList, and DisposeEvent disposes that
 * controller. The unit display label is supplied by the caller and exposed read-only.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model.GroupViewItem;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraUserControl_ParameterSetting : ViewModelBase
    {
        protected VM_GraphicLabel_UnitDisplay vm_UnitDisplay;
        public VM_GraphicLabel_UnitDisplay Vm_UnitDisplay { get { return vm_UnitDisplay; } }

        private GroupItem_ParameterSetting _groupItemPtr;
        private ViewController _viewController;
        #region Constructors

        public ViewModel_XtraUserControl_ParameterSetting(GroupItem_ParameterSetting groupItemPtr, VM_GraphicLabel_UnitDisplay vm_unitDisplay)
        {
            _groupItemPtr = groupItemPtr;//take over obj owner ship
            _viewController?.Dispose();
            _viewController = new ViewController(_groupItemPtr.DdfInfo, _groupItemPtr.DdfParameterList, _groupItemPtr.ShowParameterNoList);
            vm_UnitDisplay = vm_unitDisplay;
        }

        #endregion Constructors

        /// <summary>
        /// Returns the same controller on every call; callers must not use it after this view model
        /// is disposed.
        /// </summary>
        public ViewController GetViewController()
        {
            return _viewController;
        }

        #region implement override

        protected override void MultiLanguageImplement()
        {
        }

        protected override void DisposeEvent()
        {
            _viewController?.Dispose();
        }

        protected override void FocusOnErrorImplement(IErrorItem error)
        {
        }

        #endregion implement override
    }
}
