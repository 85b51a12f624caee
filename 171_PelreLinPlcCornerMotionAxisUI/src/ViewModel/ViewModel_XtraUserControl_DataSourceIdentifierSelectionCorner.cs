/*
 * Gives the data-source and identifier selection widget group its editor by taking the
 * controller's EncoderDataSourceIdentifier and placing it in the inherited Vm_Intellisense slot.
 */
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// 資料源暨辨識名稱設定Wigets群組
    /// </summary>
    internal class ViewModel_XtraUserControl_DataSourceIdentifierSelectionCorner : ViewModel_XtraUserControl_DataSourceIdentifierSelection
    {
        #region 私有變數
        GraphicViewControllerCorner _ViewController;
        #endregion

        #region constructor of class
        /// <summary>
        /// Hmiwidget中配置使用
        /// </summary>
        internal ViewModel_XtraUserControl_DataSourceIdentifierSelectionCorner(GraphicViewControllerCorner viewController)
        {
            _ViewController = viewController;
            // This assignment is the only behaviour this class adds to its base.
            Vm_Intellisense = _ViewController.EncoderDataSourceIdentifier;
        }
        #endregion

    }
}
