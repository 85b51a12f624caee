/*
 * Declares a view model that derives from the shared base and implements its monitor interface but
 * holds no state of its own, and its disposal and multi-language hooks are overridden with empty
 * bodies, so calling them does nothing.
 */
namespace PelreLin.Plc.AH.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraUserControl_AxisMonitor_AH : Component.Common.UI.ViewModelBase, IViewModel_XtraUserControl_AxisMonitor_AH
    {
        #region Function

        #region DisposeEvent
        /// <summary>
        /// DisposeEvent
        /// </summary>
        protected override void DisposeEvent()
        {

        }
        #endregion

        #region MultiLanguageImplement
        protected override void MultiLanguageImplement()
        {

        }
        #endregion

        #endregion
    }
}
