/*
 * Modal dialog that edits an axis identifier name through a view model. The constructor builds the
 * controls, then binds the name editor and the error provider to the view model's identifier.
 * Pressing OK runs the view model's Check and then Modify; an exception keeps the dialog open and
 * shows its message. Closing the form disposes it, and that disposal also disposes the view model.
 */
using PelreLin.Component.Motion.Axis.UI.DialogViewModel;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.Axis.UI.Dialog
{
    public class XtraForm_AxisProperties : DevExpress.XtraEditors.XtraForm
    {
        private ViewModel_XtraForm_AxisProperties VModel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel3;
        private SimpleButton SimpleButton_OK;
        private SimpleButton SimpleButton_Cancel;
        private TableLayoutPanel tableLayoutPanel2;
        private LabelControl labelControl_Name;
        private TextEdit TextEdit_Name;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_Identifier;

        public XtraForm_AxisProperties(ViewModel_XtraForm_AxisProperties vmodel)
        {
            InitializeComponent();
            VModel = vmodel;
            // Binding has to come after InitializeComponent, because it uses the editor and error
            // provider created there.
            BindingControls();
        }
        protected override void OnClosed(EventArgs e)
        {
            // Dispose() calls the Dispose(bool) override below, so closing also runs ReleaseEvent
            // and disposes the view model, before the base close handling.
            base.Dispose();
            base.OnClosed(e);
        }
        private void BindingControls()
        {
            if (VModel.Vm_IdentifierName != null)
            {
                // Bind the content of the text editor to the specified data member.
                VModel.Vm_IdentifierName.BindingTextEditor(this.TextEdit_Name, true);

                // Set up error handling.
                if (VModel.Vm_IdentifierName != null)
                {
                    // Specify the data source for the DXErrorProvider.
                    this.dxErrorProvider_Identifier.DataSource = VModel.Vm_IdentifierName;

                    // The error provider automatically applies validation rules declared through the ViewModel's IDataErrorInfo interface.
                    this.dxErrorProvider_Identifier.ContainerControl = this;
                }
            }

            this.SimpleButton_OK.Click += SimpleButton_OK_Click;
        }

        /// <summary>
        /// The OK button's DialogResult is OK, so the dialog closes on click unless this handler
        /// resets it. Modify runs only if Check did not throw.
        /// </summary>
        private void SimpleButton_OK_Click(object sender, EventArgs e)
        {
            try
            {
                VModel.Check();
                VModel.Modify();
            }
            catch (Exception ex)
            {
                // Setting None cancels the pending close, so the user stays in the dialog to
                // correct the entry.
                this.DialogResult = DialogResult.None; 
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
            }
        }

        private void ReleaseEvent()
        {
            if (this.VModel == null)
                return;
            VModel?.Dispose();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs whatever the disposing flag is, so the view model is released on both paths.
            ReleaseEvent();
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_AxisProperties));
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.SimpleButton_OK = new DevExpress.XtraEditors.SimpleButton();
            this.SimpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_Name = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Name = new DevExpress.XtraEditors.TextEdit();
            this.dxErrorProvider_Identifier = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Name.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Identifier)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.SimpleButton_OK, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.SimpleButton_Cancel, 3, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // SimpleButton_OK
            // 
            this.SimpleButton_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.SimpleButton_OK, "SimpleButton_OK");
            this.SimpleButton_OK.Name = "SimpleButton_OK";
            // 
            // SimpleButton_Cancel
            // 
            this.SimpleButton_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.SimpleButton_Cancel, "SimpleButton_Cancel");
            this.SimpleButton_Cancel.Name = "SimpleButton_Cancel";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.labelControl_Name, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_Name, 2, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // labelControl_Name
            // 
            resources.ApplyResources(this.labelControl_Name, "labelControl_Name");
            this.labelControl_Name.Name = "labelControl_Name";
            // 
            // TextEdit_Name
            // 
            resources.ApplyResources(this.TextEdit_Name, "TextEdit_Name");
            this.TextEdit_Name.Name = "TextEdit_Name";
            // 
            // dxErrorProvider_Identifier
            // 
            this.dxErrorProvider_Identifier.ContainerControl = this;
            // 
            // XtraForm_AxisProperties
            // 
            this.AcceptButton = this.SimpleButton_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.SimpleButton_Cancel;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.tableLayoutPanel3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.Name = "XtraForm_AxisProperties";
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Name.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Identifier)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
