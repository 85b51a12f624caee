/*
 * Specializes the encoder mode settings view model. The constructor takes the encoder-mode editor
 * from the graphic view controller. The two factory overrides give the base class its child view
 * models for data-source selection and EtherCAT encoder settings, and both children are built from
 * that same controller.
 */
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    // hmiwidget中直接配置使用
    internal class ViewModel_XtraUserControl_EncoderModeSettingCorner : ViewModel_XtraUserControl_EncoderModeSetting
    {
        #region 私有變數
        AxisSettingCorner _axisPtr = null;
        GraphicViewControllerCorner _ViewController;
        #endregion

        #region constructor of class
        //hmiwidget中直接配置使用
        internal ViewModel_XtraUserControl_EncoderModeSettingCorner(GraphicViewControllerCorner viewController)
        {
            _ViewController = viewController;
            this.vm_EncoderMode= viewController.EncodeModeSetting;
        }
        #endregion

        /// <summary>
        /// Each call builds a new instance around the stored controller; the base class decides
        /// when to call it.
        /// </summary>
        protected override Component.Motion.Axis.UI.ViewModel.ViewModel_XtraUserControl_DataSourceIdentifierSelection GetViewModelDataSourceIdentifierSelection()
        {
            return new ViewModel_XtraUserControl_DataSourceIdentifierSelectionCorner(_ViewController);
        }
        /// <summary>
        /// Like the method above, this creates a new child on every call and passes in the same
        /// controller.
        /// </summary>
        protected override Component.Motion.Axis.UI.ViewModel.ViewModel_XtraUserControl_EtherCatEncoderSetting GetViewModel_XtraUserControl_EtherCatEncoderSetting()
        {
            return new ViewModel_XtraUserControl_EtherCatEncoderSettingCorner(_ViewController);
        }
    }
}
