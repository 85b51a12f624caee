//*************************************************************************************************
// 程式功能說明：
// ==============
// (1) 軸組參數頁面
//
//*************************************************************************************************

using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.AH.Motion.Axis.Model;
using static PelreLin.Plc.AH.Motion.Axis.Model.AxisPropertiesAH;

namespace PelreLin.Plc.AH.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// 軸組參數頁面.
    /// </summary>
    public class ViewModel_XtraUserControl_AxisParameterPage_AH : Component.Common.UI.ViewModelBase
    {
        #region Private Properties

        /// <summary>
        /// Set once in the constructor and never reassigned, and every public property of this
        /// class reads through it.
        /// </summary>
        private Plc.AH.Motion.Axis.Model.AxisSettingAH axisPtr;
        /// <summary>
        /// Which of these four page models exist depends on AxisType at construction: Not_Set or AH
        /// fills the servo and parameter-setting fields, IntEncoder fills only the internal-encoder
        /// field, CommEncoder fills only the communication-encoder field, and any other value
        /// leaves all four null.
        /// </summary>
        private ViewModel_XtraUserControl_ServoPage vModel_XtraUserControl_ServoPage = null;
        private ViewModel_XtraUserControl_InternalEncoderPage vModel_XtraUserControl_InternalEncoderPage = null;
        private ViewModel_XtraUserControl_CommunicationEncodePage vModel_XtraUserControl_CommunicationEncodePage = null;
        private Component.Motion.Axis.UI.ViewModel.ViewModel_XtraUserControl_ParameterSetting vModel_XtraUserControl_ParameterSetting = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ViewModel_XtraUserControl_AxisParameterPage_AH(Component.Motion.Axis.Model.IAxisSetting axisSetting)
        {
            // The as cast yields null for any IAxisSetting that is not an AxisSettingAH, and the
            // next line then throws on reading GroupItemsMgr, so callers must pass an
            // AxisSettingAH.
            axisPtr = axisSetting as Plc.AH.Motion.Axis.Model.AxisSettingAH;

            var itemsMgr = axisPtr.GroupItemsMgr;

            // AxisType reads through axisPtr, so the assignment above must come first; Not_Set is
            // handled exactly like AH.
            if (AxisType == AxisPropertiesAH.SingleAxisType.Not_Set || AxisType == AxisPropertiesAH.SingleAxisType.AH)
            {
                this.vModel_XtraUserControl_ServoPage = new ViewModel_XtraUserControl_ServoPage(this.axisPtr);

                // The lookup key is the type's own name produced by nameof, and the explicit cast
                // throws InvalidCastException if the manager returns an item of another type.
                Component.Motion.Axis.Model.GroupViewItem.GroupItem_ParameterSetting groupParameterSetting =
                    (Component.Motion.Axis.Model.GroupViewItem.GroupItem_ParameterSetting)itemsMgr.GetGroupItemByPropName(nameof(Component.Motion.Axis.Model.GroupViewItem.GroupItem_ParameterSetting));

                this.vModel_XtraUserControl_ParameterSetting = new Component.Motion.Axis.UI.ViewModel.ViewModel_XtraUserControl_ParameterSetting(groupParameterSetting, null);
            }
            else if (AxisType == AxisPropertiesAH.SingleAxisType.IntEncoder)
            {
                this.vModel_XtraUserControl_InternalEncoderPage = new ViewModel_XtraUserControl_InternalEncoderPage(this.axisPtr);
            }
            else if (AxisType == AxisPropertiesAH.SingleAxisType.CommEncoder)
            {
                this.vModel_XtraUserControl_CommunicationEncodePage = new ViewModel_XtraUserControl_CommunicationEncodePage(this.axisPtr);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// AxisPtr
        /// </summary>
        public AxisSettingAH AxisPtr
        {
            get { return axisPtr; }
        }

        /// <summary>
        /// IdentifierName
        /// </summary>
        public string IdentifierName
        {
            // The parameter page control copies this value into its Text when it binds.
            get { return axisPtr.IdentifierName.RString; }
        }

        /// <summary>
        /// AxisType
        /// </summary>
        public Plc.AH.Motion.Axis.Model.AxisPropertiesAH.SingleAxisType AxisType
        {
            // The stored Value is converted by explicit cast and is read again on every call, so a
            // value outside the enum's named members still converts and then matches none of the
            // constructor's branches.
            get { return (Plc.AH.Motion.Axis.Model.AxisPropertiesAH.SingleAxisType)axisPtr.AxisType.Value; }
        }

        /// <summary>
        /// VModel_XtraUserControl_ServoPage
        /// </summary>
        public ViewModel_XtraUserControl_ServoPage VModel_XtraUserControl_ServoPage
        {
            // Null unless AxisType was Not_Set or AH when this object was built; the view chooses
            // its pages by reading AxisType again, so the axis type must not change between
            // construction and binding.
            get { return vModel_XtraUserControl_ServoPage; }
        }

        /// <summary>
        /// VModel_XtraUserControl_InternalEncoderPage
        /// </summary>
        public ViewModel_XtraUserControl_InternalEncoderPage VModel_XtraUserControl_InternalEncoderPage
        {
            // Null unless AxisType was IntEncoder at construction.
            get { return this.vModel_XtraUserControl_InternalEncoderPage; }
        }
        /// <summary>
        /// VModel_XtraUserControl_CommunicationEncodePage
        /// </summary>
        public ViewModel_XtraUserControl_CommunicationEncodePage VModel_XtraUserControl_CommunicationEncodePage
        {
            // Null unless AxisType was CommEncoder at construction.
            get { return this.vModel_XtraUserControl_CommunicationEncodePage; }
        }

        /// <summary>
        /// VModel_XtraUserControl_ParameterSetting
        /// </summary>
        public Component.Motion.Axis.UI.ViewModel.ViewModel_XtraUserControl_ParameterSetting VModel_XtraUserControl_ParameterSetting
        {
            // Built together with the servo page model and null in the same cases.
            get { return vModel_XtraUserControl_ParameterSetting; }
        }

        #endregion

        #region Function

        #region MultiLanguageImplement
        /// <summary>
        /// Empty override, so this view model applies no language-dependent text.
        /// </summary>
        protected override void MultiLanguageImplement()
        {

        }
        #endregion

        #region DisposeEvent
        /// <summary>
        /// Empty override, so disposing releases nothing held by this class.
        /// </summary>
        protected override void DisposeEvent()
        {
        }
        #endregion

        #endregion
    }
}
