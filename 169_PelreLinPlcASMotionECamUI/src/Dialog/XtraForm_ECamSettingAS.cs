/*
 * Edits one ECam entry's name, item ID and cam start and end positions through a view model that
 * the caller passes in. The constructor stores the view model, builds the controls, then binds
 * each editor to it, so edits go straight into the view model rather than being copied over on OK.
 * The OK button already carries DialogResult.OK. Its click handler runs the view model's checks
 * and resets the result to None, which keeps the dialog open when a check fails or the user
 * declines the offered clean-up.
 */
#region using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;

using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Plc.AS.Motion.ECam.UI.ViewModel;

#endregion

namespace PelreLin.Plc.AS.Motion.ECam.UI.Dialog
{
    /// <summary>
    /// Dialog for changing the ECam parameters and ID
    /// </summary>
    internal partial class XtraForm_ECamSettingAS : XtraForm
    {
        #region - Fields -

        private ViewModel_XtraForm_ECamSettingAS VModel;

        #endregion

        #region - Constructors -

        internal XtraForm_ECamSettingAS(ViewModel_XtraForm_ECamSettingAS vModel)
        {
            // The view model is stored before BindingObject runs because that method reads it, and
            // InitializeComponent must come first so the editors exist when they are bound.
            VModel = vModel;
            InitializeComponent();
            BindingObject();
        }

        #endregion

        #region - Override Events -

        protected override void OnClosed(EventArgs e)
        {
            // The form is disposed as soon as it closes, so after ShowDialog returns the caller
            // should read the outcome from the view model, not from these controls.
            base.Dispose();
            base.OnClosed(e);
        }

        #endregion

        #region - Bind Object -

        /// <summary>
        /// Bind the UI and the corresponding object
        /// </summary>
        private void BindingObject()
        {
            /// Name
            if (VModel.Vm_IdentifierName != null)
            {
                VModel.Vm_IdentifierName.BindingTextEditor(TextEdit_Name);
                /// Error provider
                if (VModel.Vm_IdentifierName != null)
                {
                    // The error provider takes its messages from the bound view-model item, so
                    // validation errors appear beside the name editor without extra code here.
                    dxErrorProvider_Identifier.DataSource = VModel.Vm_IdentifierName;
                    dxErrorProvider_Identifier.ContainerControl = this;
                }
            }

            /// Item ID
            if (VModel.Vm_CamIdModify != null)
                VModel.Vm_CamIdModify.BindingComboPar(ComboBoxEdit_ItemID, false);

            // The name field's read-only state follows IsEcamNameReadOnly and updates whenever
            // that property changes.
            if (VModel.ECamProperties != null)
                TextEdit_Name.DataBindings.Add("ReadOnly", VModel.ECamProperties, "IsEcamNameReadOnly", true, DataSourceUpdateMode.OnPropertyChanged);                        

            // Master positions bind directly to view-model properties, with formatting enabled and
            // an update pushed on each change.
            TextEdit_MasterStartPosition.DataBindings.Add("EditValue", VModel, nameof(VModel.MasterStartPosition), true, DataSourceUpdateMode.OnPropertyChanged);
            TextEdit_MasterEndPosition.DataBindings.Add("EditValue", VModel, nameof(VModel.MasterEndPosition), true, DataSourceUpdateMode.OnPropertyChanged);

            /// Slave Start Position
            if (VModel.Vm_SlaveStartPosition != null)
            {
                VModel.Vm_SlaveStartPosition.BindingTextEditor(TextEdit_SlaveStartPosition);

                if (VModel.Vm_SlaveStartPosition != null)
                {
                    dxErrorProvider_SlaveStartPosition.DataSource = VModel.Vm_SlaveStartPosition;
                    dxErrorProvider_SlaveStartPosition.ContainerControl = this;
                }
            }

            /// Slave End Position
            if (VModel.Vm_SlaveEndPosition != null)
            {
                VModel.Vm_SlaveEndPosition.BindingTextEditor(TextEdit_SlaveEndPosition);

                if (VModel.Vm_SlaveEndPosition != null)
                {
                    dxErrorProvider_SlaveEndPosition.DataSource = VModel.Vm_SlaveEndPosition;
                    dxErrorProvider_SlaveEndPosition.ContainerControl = this;
                }
            }

            // This is set after binding, so the master start and end stay display-only whatever
            // the bindings would allow.
            TextEdit_MasterStartPosition.ReadOnly = true; //Always true
            TextEdit_MasterEndPosition.ReadOnly = true; //Always true
        }

        #endregion ~ BindingObject ~

        #region - Event Mouse-Click -

        /// <summary>
        /// 點擊確認Button，更新修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleButton_Ok_Click(object sender, EventArgs e)
        {
            try
            {
                var _VModel = VModel;

                // Any exception here rejects the input, and the outer catch shows its message as a
                // warning.
                _VModel.CheckEditValue();

                try
                {
                    _VModel.CheckControlPointList();
                }
                catch (System.Exception ex)
                {
                    // A failed control-point check is not fatal. Answering Yes leaves the result
                    // at OK and the dialog closes, while No keeps it open for further editing.
                    if (DisplayTool.ShowDialog(
                            ex.Message + "\n" +
                            ResourceECam.DoYouWantToAutoDeleteTheControlPointsThatAreNotInTheRange,
                        ResourceGeneral.Confirm
                        , MessageBoxButtons.YesNo
                        , MessageBoxIcon.Question
                        , MessageBoxDefaultButton.Button1) == DialogResult.No)
                        this.DialogResult = DialogResult.None;
                }
            }
            catch (System.Exception ex)
            {
                this.DialogResult = DialogResult.None;
                DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        #endregion ~ Event Mouse-Click ~

    }
}
