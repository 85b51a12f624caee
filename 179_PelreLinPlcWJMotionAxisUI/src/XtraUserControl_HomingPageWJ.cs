/*
 * Binds the homing page's editors to a ViewModel_XtraUserControl_HomingParameterSettingWJ. These
 * are the mode combo, both homing speed editors, their unit labels and the nested image-change
 * control. BindingControls returns without binding while _VModelPtr is null, and the direct cast
 * throws InvalidCastException for any other view model type. Each view model member is bound only
 * when it is non-null, so a partly filled view model leaves the matching controls unbound.
 */
using System.Windows.Forms;

using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    internal partial class XtraUserControl_HomingPageWJ : XtraUserControlBase
    {
        /// <summary>
        /// The Constructor.
        /// </summary>
        internal XtraUserControl_HomingPageWJ()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            if (this._VModelPtr == null) return;

            ViewModel_XtraUserControl_HomingParameterSettingWJ vmodel = (ViewModel_XtraUserControl_HomingParameterSettingWJ)this._VModelPtr;


            if (vmodel.HomingModeCombo != null)
            {
                vmodel.HomingModeCombo.BindingComboPar(this.ComboBoxEdit_ModeSelect, false);
            }

            // This binding is added even when HomingModeCombo is null. With OnPropertyChanged, the
            // combo is enabled or disabled as soon as EnabledHomingModeCombo changes.
            this.ComboBoxEdit_ModeSelect.DataBindings.Add(
                "Enabled", vmodel, nameof(vmodel.EnabledHomingModeCombo), true, DataSourceUpdateMode.OnPropertyChanged);

            if (vmodel.HomingSpeed1 != null)
            {
                vmodel.HomingSpeed1.BindingTextEditor(this.TextEdit_Velocity1, true);
            }

            if (vmodel.HomingSpeed2 != null)
            {
                vmodel.HomingSpeed2.BindingTextEditor(this.TextEdit_Velocity2, true);
            }

            if (vmodel.UnitDisplay != null)
            {
                // Both unit labels bind to the same VelocityUnit, so the two homing speeds always
                // show one unit.
                this.LabelControl_Velocity1Unit.DataBindings.Add(
                    "Text", vmodel.UnitDisplay, nameof(vmodel.UnitDisplay.VelocityUnit));
                this.LabelControl_Velocity2Unit.DataBindings.Add(
                    "Text", vmodel.UnitDisplay, nameof(vmodel.UnitDisplay.VelocityUnit));
            }

            if (vmodel.VModel_HomingImgChange != null)
            {
                this.xtraUserControl_HomingDocmentChanged1.SetModel(vmodel.VModel_HomingImgChange);
            }
        }
    }
}
