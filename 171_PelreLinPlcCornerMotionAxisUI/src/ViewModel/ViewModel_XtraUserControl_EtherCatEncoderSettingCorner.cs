/*
 * Stores the graphic view controller it is given and adds nothing to the inherited EtherCAT
 * encoder settings behaviour.
 */
using PelreLin.Plc.Corner.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    internal class ViewModel_XtraUserControl_EtherCatEncoderSettingCorner : Component.Motion.Axis.UI.ViewModel.ViewModel_XtraUserControl_EtherCatEncoderSetting
    {

        #region 私有變數
        /// <summary>
        /// Assigned in the constructor; no member of this class reads it.
        /// </summary>
        GraphicViewControllerCorner _ViewController;
        #endregion

        #region constructor of class
        internal ViewModel_XtraUserControl_EtherCatEncoderSettingCorner(GraphicViewControllerCorner viewController)
        {
            _ViewController = viewController;

            
        }
        #endregion



    }
}
