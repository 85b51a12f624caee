/*
 * Fills an encoder-axis settings panel by passing parts of its view model to four embedded child
 * controls, and passes the online state on to them. BindingControls casts the base-class view
 * model and binds each child only when its part is present. OnlineEventUpdate sends the same flag
 * to all four children.
 */
using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel;
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PelreLin.Component.Common.UI;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.View
{
    internal partial class XtraUserControl_BasicSettingEncoder : XtraUserControlBase
    {
        internal XtraUserControl_BasicSettingEncoder()
        {
            InitializeComponent();
        }
        protected override void BindingControls()
        {
            // A direct cast, so a view model of another type throws InvalidCastException here.
            ViewModel_XtraUserControl_BasicSettingEncoder vModel = (ViewModel_XtraUserControl_BasicSettingEncoder)_VModelPtr;

            // A null part is skipped and leaves that child without a model.
            if (vModel.VModel_AxisType != null)
            {
                xtraUserControl_AxisType1.SetModel(vModel.VModel_AxisType);
            }
            if(vModel.VModel_Identification != null)
            {
                xtraUserControl_IdentificationServo.SetModel(vModel.VModel_Identification);
            }

            if (vModel.VModel_AxisUse != null)
            {
                xtraUserControl_AxisUse1.SetModel(vModel.VModel_AxisUse);
            }
            if (vModel.VModel_EncoderModeSetting != null)
            {
                xtraUserControl_EncoderModeSetting1.SetModel(vModel.VModel_EncoderModeSetting);
            }
        }

        protected override void OnlineEventUpdate(Boolean isOnline)
        {
            // Every child gets the flag, even one that was never given a model.
            xtraUserControl_AxisType1.SetOnlineMode(isOnline);
            xtraUserControl_IdentificationServo.SetOnlineMode(isOnline);
            xtraUserControl_EncoderModeSetting1.SetOnlineMode(isOnline);
            xtraUserControl_AxisUse1.SetOnlineMode(isOnline);
        }
    }
}
