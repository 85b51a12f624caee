/*
 * Holds the axis setting an internal-encoder page binds to: the constructor stores the
 * AxisSettingAH it receives, AxisGroupPtr returns that same reference unchanged, and both the
 * disposal and language overrides are empty, so calling them does nothing.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Plc.AH.Motion.Axis.Model;

namespace PelreLin.Plc.AH.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraUserControl_InternalEncoderPage : Component.Common.UI.ViewModelBase
    {
        #region Private Properties
        private AxisSettingAH axisGroupPtr;

        #endregion

        #region Constructor

        public ViewModel_XtraUserControl_InternalEncoderPage(AxisSettingAH axisGroup)
        {
            this.axisGroupPtr = axisGroup;
            var itemsMgr = this.axisGroupPtr.GroupItemsMgr;
        }

        #endregion
        #region Public Properties
        public AxisSettingAH AxisGroupPtr
        {
            get { return axisGroupPtr; }
        }
        #endregion

        #region Function

        protected override void DisposeEvent()
        {
        }
        protected override void MultiLanguageImplement()
        {
        }

        #endregion

    }
}
