/*
 * Adapts the shared binding-device view model by taking its link-device editor and its
 * Vm_VenderID, Vm_DeviceType, Vm_ProductCode and Vm_RevNumber editors from the graphic view
 * controller instead of building them itself.
 */
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// 軸設定中配置EtherCat IDENTIFICATION的HMIWiget
    /// </summary>
    internal class ViewModel_XtraUserControl_BindingDeviceCorner : ViewModel_XtraUserControl_BindingDevice
    {
        #region 私有變數
        /// <summary>
        /// Kept only for the constructor's lookups; no other member of this class reads it.
        /// </summary>
        GraphicViewControllerCorner _ViewController;
        #endregion

        #region constructor of class

        internal ViewModel_XtraUserControl_BindingDeviceCorner(GraphicViewControllerCorner viewController)
        {
            _ViewController = viewController;
            // Fills the inherited editor properties. Nothing here checks the values for null, so
            // the controller must already have created them.
            Vm_LinkDevice = _ViewController.Vm_LinkDevice;
            Vm_VenderID = _ViewController.Vm_VenderID;
            Vm_DeviceType = _ViewController.Vm_DeviceType;
            Vm_ProductCode = _ViewController.Vm_ProductCode;
            Vm_RevNumber = _ViewController.Vm_RevNumber;
        }
        #endregion

        #region 繼承的方法
        /// <summary>
        /// VM物件回收事件時的特別需求放置於此
        /// </summary>
        protected override void DisposeEvent()
        {

        }
        #endregion
    }
}
