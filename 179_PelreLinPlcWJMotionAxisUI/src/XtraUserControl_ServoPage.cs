/*
 * Composes a servo page from shared axis sub-controls (axis type, identification, ID, ID selection
 * and bound drive) and hands each one its part of a page view model. BindingControls reads the
 * sub-view-models from the ViewModel_XtraUserControl_ServoPage held in _VModelPtr and passes each
 * non-null one to its control's SetModel. The ID selection control and the whole binding-device
 * group are hidden when their view model is missing, while the other three controls simply stay
 * unbound.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI;
using PelreLin.Component.Motion.Axis.UI.View;
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    internal partial class XtraUserControl_ServoPage : XtraUserControlBase
    {
        /* ========================================================================= */
        #region 建構子區域

        // 使用預設建構函式
        internal XtraUserControl_ServoPage()
        {
            // Windows Form 設計工具需要此呼叫
            InitializeComponent();
        }

        #endregion

        /* ========================================================================= */
        #region 公有函式區域

        /// <summary>
        /// 綁定控制項，將 ViewModel 中的屬性與控制項綁定
        /// </summary>
        protected override void BindingControls()
        {
            // Without a view model nothing is bound, and every sub-control keeps its designer
            // state, including its visibility.
            if (_VModelPtr == null)
            {
                return;
            }

            ViewModel_XtraUserControl_ServoPage crtVModel =
                    (ViewModel_XtraUserControl_ServoPage)_VModelPtr;

            if (crtVModel.VModel_AxisType != null)
            {
                xtraUserControl_AxisType1.SetModel(crtVModel.VModel_AxisType);
            }
            if (crtVModel.VModel_Identification != null)
            {
                xtraUserControl_Identification1.SetModel(crtVModel.VModel_Identification);
            } 
            if (crtVModel.VModel_ID != null)
            {
                xtraUserControl_ID1.SetModel(crtVModel.VModel_ID);
            }
            if (crtVModel.VModel_IdSelection != null)
            {
                xtraUserControl_IdSelection1.SetModel(crtVModel.VModel_IdSelection);
            }
            else
            {
                // Only this control is hidden; the surrounding properties group stays visible with
                // its other sub-controls.
                xtraUserControl_IdSelection1.Visible = false;
            }
            if (crtVModel.VModel_BindingDevice != null)
            {
                xtraUserControl_BindingDrive1.SetModel(crtVModel.VModel_BindingDevice);
            }
            else
            {
                // The whole group box is hidden rather than just the drive control, so no empty
                // frame remains on the page.
                groupControl_BindignDevice.Visible = false;
            }
        }

        #endregion

        /* ========================================================================= */
        #region 成員函式區域

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /* ========================================================================= */
    }
}
