/*
 * Builds, through the designer code, a panel with an index combo box, selection options, a
 * parameter tree list and read, write, import and export buttons on top of XtraUserControlBase;
 * its BindingControls override only casts the shared view model to its page type.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    internal partial class XtraUserControl_ParameterEditing : XtraUserControlBase
    {
        /* ========================================================================= */
        #region 建構子區域

        // 使用預設建構函式
        internal XtraUserControl_ParameterEditing()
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
            // The explicit cast throws InvalidCastException if _VModelPtr holds another view model
            // type, while a null reference passes through as null.
            ViewModel_XtraUserControl_ParameterEditing crtVModel =
                     (ViewModel_XtraUserControl_ParameterEditing)_VModelPtr;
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
