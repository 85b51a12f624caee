/*
 * Ties an axis unit and transmission settings page to its view model. InitializeComponent builds
 * the layout first; BindingControls then reads the view model in _VModelPtr, gives each non-null
 * sub-model to its child control and binds the modulo editor and unit label.
 */
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    internal partial class XtraUserControl_UnitAndTransmissionMechanismPage : PelreLin.Component.Common.UI.XtraUserControlBase
    {
        internal XtraUserControl_UnitAndTransmissionMechanismPage()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            // With no view model, nothing is bound and the controls keep their designer defaults.
            if (_VModelPtr == null)
                return;

            // The cast throws if _VModelPtr holds any other type.
            var vmodel = (ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage)_VModelPtr;

            if (vmodel.VModel_AxisAxisFormSelect != null)
                xtraUserControl_AxisFormSelect1.SetModel(vmodel.VModel_AxisAxisFormSelect);

            if (vmodel.VModel_UnitSelect != null)
                xtraUserControl_UnitSelect1.SetModel(vmodel.VModel_UnitSelect);

            if (vmodel.VModel_TextEdit_Modulo != null)
                vmodel.VModel_TextEdit_Modulo.BindingTextEditor(TextEdit_Modulo, true);

            // The label's text tracks the Unit property of UnitDisplay and updates when it
            // changes.
            LabelControl_ModuloUnit.DataBindings.Add("Text", vmodel.UnitDisplay, "Unit", true, DataSourceUpdateMode.OnPropertyChanged);

            if (vmodel.VModel_SoftwareLimitation != null)
                xtraUserControl_SoftwareLimitSetting1.SetModel(vmodel.VModel_SoftwareLimitation);

            if (vmodel.VModel_TransmissionMechanismSetting != null)
                xtraUserControl_TransmissionMechanismSetting1.SetModel(vmodel.VModel_TransmissionMechanismSetting);
        }

    }
}
