/*
 * Connects a homing-parameter panel to a homing view model held in _VModelPtr. BindingControls
 * wires the mode combo, six numeric editors, the unit labels and the embedded image-change control
 * to that view model. It also ties the Enabled state of all six editors to IsVelAccEditable.
 * RefreshControls moves keyboard focus to a speed editor when a notification carries that editor's
 * view-model object. OnlineEventUpdate makes the panel read-only while online.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.Plc.Corner.Motion.Axis.UI
{
    using SolsaVel.Common.Utility;

    using PelreLin.Component.Common.UI;
    using PelreLin.Component.Common.UI.ViewModel;
    using PelreLin.Component.Common.Utils;

    using HomingViewModel = ViewModel.ViewModel_XtraUserControl_HomingParameterSetting;

    internal partial class XtraUserControl_HomingParameterSettingEx : XtraUserControlBase
    {
        public XtraUserControl_HomingParameterSettingEx() : base()
        {
            // Creates every editor and label field; until this runs they are null, so any binding
            // must come after it.
            this.InitializeComponent();
        }

        protected override void BindingControls()
        {
            // With no view model attached nothing is bound, and the editors keep their designer
            // defaults.
            if (this._VModelPtr == null)
            {
                return;
            }

            var vModel = this._VModelPtr as HomingViewModel;

            if (vModel.HomingModeCombo != null)
            {
                vModel.HomingModeCombo.BindingComboPar(this.ComboBoxEdit_ModeSelect, false);
            }

            if (vModel.HomingSpeed1 != null)
            {
                {
                    vModel.HomingSpeed1.BindingTextEditor(this.TextEdit_Velocity1, true);

                    if (vModel.HomingSpeed1 != null)
                    {
                        // An extra error provider is made for each speed field, with that field's
                        // object as DataSource; passing components registers it there, so Dispose
                        // releases it with the control.
                        var errorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(components);
                        errorProvider.DataSource = vModel.HomingSpeed1;
                        errorProvider.ContainerControl = this;
                    }
                }
            }

            if (vModel.HomingSpeed2 != null)
            {
                {
                    vModel.HomingSpeed2.BindingTextEditor(this.TextEdit_Velocity2, true);

                    if (vModel.HomingSpeed2 != null)
                    {
                        var errorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(components);
                        errorProvider.DataSource = vModel.HomingSpeed2;
                        errorProvider.ContainerControl = this;
                    }
                }
            }

            if (vModel.HomingAcc != null)
            {
                vModel.HomingAcc.BindingTextEditor(this.TextEdit_Acceleration, true);
            }

            if (vModel.HomingSpeed1RPM != null)
            {
                vModel.HomingSpeed1RPM.BindingTextEditor(this.TextEdit_Velocity1RPM, true);
            }

            if (vModel.HomingSpeed2RPM != null)
            {
                vModel.HomingSpeed2RPM.BindingTextEditor(this.TextEdit_Velocity2RPM, true);
            }

            if (vModel.HomingTAccMS != null)
            {
                vModel.HomingTAccMS.BindingTextEditor(this.TextEdit_tacc, true);
            }

            if (vModel.UnitDisplay != null)
            {
                // Both velocity unit labels bind to the same VelocityUnit property, so they always
                // show the same unit; the acceleration label uses AcceUnit. The Unit2 labels are
                // not bound and keep their resource text.
                this.LabelControl_Velocity1Unit.DataBindings.Add(
                    "Text",
                    vModel.UnitDisplay,
                    "VelocityUnit");

                this.LabelControl_Velocity2Unit.DataBindings.Add(
                    "Text",
                    vModel.UnitDisplay,
                    "VelocityUnit");

                this.LabelControl_AccUnit.DataBindings.Add(
                    "Text",
                    vModel.UnitDisplay,
                    "AcceUnit");
            }

            if (vModel.VModel_HomingImgChange != null)
            {
                // The embedded image-change control gets its own sub-model and handles it on its
                // own.
                this.xtraUserControl_HomingDocmentChanged1.SetModel(vModel.VModel_HomingImgChange);
            }

            {
                // All six editors follow IsVelAccEditable together, with formatting enabled and
                // updates on property change; the mode combo is left out, so the mode can still be
                // chosen when they are disabled.
                this.TextEdit_Velocity1.DataBindings.Add(
                    "Enabled", vModel, nameof(vModel.IsVelAccEditable), true, DataSourceUpdateMode.OnPropertyChanged);

                this.TextEdit_Velocity2.DataBindings.Add(
                    "Enabled", vModel, nameof(vModel.IsVelAccEditable), true, DataSourceUpdateMode.OnPropertyChanged);

                this.TextEdit_Acceleration.DataBindings.Add(
                    "Enabled", vModel, nameof(vModel.IsVelAccEditable), true, DataSourceUpdateMode.OnPropertyChanged);

                this.TextEdit_Velocity1RPM.DataBindings.Add(
                    "Enabled", vModel, nameof(vModel.IsVelAccEditable), true, DataSourceUpdateMode.OnPropertyChanged);

                this.TextEdit_Velocity2RPM.DataBindings.Add(
                    "Enabled", vModel, nameof(vModel.IsVelAccEditable), true, DataSourceUpdateMode.OnPropertyChanged);

                this.TextEdit_tacc.DataBindings.Add(
                    "Enabled", vModel, nameof(vModel.IsVelAccEditable), true, DataSourceUpdateMode.OnPropertyChanged);
            }
        }

        protected override void RefreshControls(int id, object obj)
        {
            if (this._VModelPtr == null)
            {
                return;
            }

            var vModel = this._VModelPtr as HomingViewModel;

            // Only notifications carrying a VM_GraphicTextEditor are handled and id is ignored;
            // HomingSpeed1 is checked first, so if both speeds were the same object, Velocity1
            // would get focus.
            if (obj is VM_GraphicTextEditor value)
            {
                if (value.Equals(vModel.HomingSpeed1))
                {
                    this.TextEdit_Velocity1.Focus();
                }
                else if (value.Equals(vModel.HomingSpeed2))
                {
                    this.TextEdit_Velocity2.Focus();
                }
            }

            return;
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            var vm = this._VModelPtr as HomingViewModel;

            {
                // The mode combo follows the online flag in every case: online true makes it
                // read-only, false makes it editable again.
                this.ComboBoxEdit_ModeSelect.ReadOnly = isOnline;

                // When IsVelAccEditable is false, the six editors' ReadOnly flags are left as they
                // were. For example, going online with editable false keeps their earlier state;
                // they are disabled by the Enabled binding anyway.
                if (vm.IsVelAccEditable == true)
                {
                    this.TextEdit_Velocity1.ReadOnly = isOnline;
                    this.TextEdit_Velocity2.ReadOnly = isOnline;
                    this.TextEdit_Acceleration.ReadOnly = isOnline;

                    this.TextEdit_Velocity1RPM.ReadOnly = isOnline;
                    this.TextEdit_Velocity2RPM.ReadOnly = isOnline;
                    this.TextEdit_tacc.ReadOnly = isOnline;
                }
            }

            return;
        }
    }
}
