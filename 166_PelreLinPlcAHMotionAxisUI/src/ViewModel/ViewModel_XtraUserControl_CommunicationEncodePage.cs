/*
 * Holds the axis setting a communication-encoder page binds to: the constructor stores the
 * AxisSettingAH it receives, AxisGroupPtr returns that same reference, and the language and
 * disposal overrides do nothing.
 */
using PelreLin.Plc.AH.Motion.Axis.Model;

namespace PelreLin.Plc.AH.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraUserControl_CommunicationEncodePage :Component.Common.UI.ViewModelBase
    {
        #region Private Properties
        private AxisSettingAH axisGroupPtr;
        #endregion

        #region Constructor

        public ViewModel_XtraUserControl_CommunicationEncodePage(AxisSettingAH axisGroup)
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
        protected override void MultiLanguageImplement()
        {
        }
        protected override void DisposeEvent()
        {
        }
        #endregion
    }
}
