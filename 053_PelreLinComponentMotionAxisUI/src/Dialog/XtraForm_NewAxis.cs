/*
 * Dialog that collects a new axis's identifier, axis type and driver device by binding its editors
 * to the view model passed in. The constructor builds the controls, then binds each editor only if
 * its matching view-model part is not null. Pressing OK runs VModel.Check. If Check throws, the
 * dialog stays open and shows the message. Closing the form disposes it, and disposal also
 * disposes the view model, so the form owns that object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Component.Motion.Axis.UI.Dialog
{
    public class XtraForm_NewAxis : XtraForm
    {
        private ViewModel_XtraForm_NewAxis VModel;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl labelControl_Name;
        private DevExpress.XtraEditors.LabelControl labelControl_Type;
        private DevExpress.XtraEditors.TextEdit TextEdit_Name;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBoxEdit_Type;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_OK;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Cancel;
        private DevExpress.XtraEditors.LabelControl LabelControl_BindingServo;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBoxEdit_Devices;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_Identifier;

        public XtraForm_NewAxis(ViewModel_XtraForm_NewAxis vmodel)
        {
            InitializeComponent();
            // Set after InitializeComponent so it overrides any AutoSize value that ApplyResources
            // put on the form.
            this.AutoSize = false;

            VModel = vmodel;
            BindingControls();
        }

        protected override void OnClosed(EventArgs e)
        {
            Dispose();
            base.OnClosed(e);
        }

        #region Binding
        private void BindingControls()
        {
            if (VModel.Vm_IdentifierName != null)
            {
                VModel.Vm_IdentifierName.BindingTextEditor(TextEdit_Name, true);

                if (VModel.Vm_IdentifierName != null)
                {
                    // The error provider reads its errors from the identifier view model, so
                    // identifier problems show beside the form's editors.
                    this.dxErrorProvider_Identifier.DataSource = VModel.Vm_IdentifierName;
                    this.dxErrorProvider_Identifier.ContainerControl = this;
                }
            }

            if (VModel.Vm_TypeNames != null) { VModel.Vm_TypeNames.BindingComboPar(ComboBoxEdit_Type, false); }

            if (VModel.Vm_Devices != null)
            {
                VModel.Vm_Devices.BindingComboPar(ComboBoxEdit_Devices, false);

                // Enabled follows IsBindingDeviceEnabled and re-reads it whenever the view model
                // raises PropertyChanged for that name; the base view model returns false, so the
                // combo stays disabled unless a subclass overrides it.
                ComboBoxEdit_Devices.DataBindings.Add("Enabled",
                                                      VModel, "IsBindingDeviceEnabled", true,
                                                      DataSourceUpdateMode.OnPropertyChanged);
            }
        }
        #endregion

        /// <summary>
        /// The OK button already carries DialogResult.OK; resetting DialogResult to None inside
        /// this handler stops the form from closing when Check reports an error.
        /// </summary>
        private void SimpleButton_OK_Click(object sender, EventArgs e)
        {
            try { VModel.Check(); }
            catch (Exception ex)
            {
                DialogResult = DialogResult.None;
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
            }
        }

        private void ReleaseEvent()
        {
            if (VModel == null) return;
            // Disposes the view model given to the constructor; do not reuse that view model after
            // the dialog closes.
            VModel?.Dispose();
        }

        /// <summary>
        /// Runs from OnClosed as well; ReleaseEvent is called whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();

            ReleaseEvent();
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_NewAxis));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_Name = new DevExpress.XtraEditors.LabelControl();
            this.labelControl_Type = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Name = new DevExpress.XtraEditors.TextEdit();
            this.ComboBoxEdit_Type = new DevExpress.XtraEditors.ComboBoxEdit();
            this.LabelControl_BindingServo = new DevExpress.XtraEditors.LabelControl();
            this.ComboBoxEdit_Devices = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.SimpleButton_OK = new DevExpress.XtraEditors.SimpleButton();
            this.SimpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.dxErrorProvider_Identifier = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Name.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_Type.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_Devices.Properties)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Identifier)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.labelControl_Name, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.labelControl_Type, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_Name, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.ComboBoxEdit_Type, 2, 2);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_BindingServo, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.ComboBoxEdit_Devices, 2, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // labelControl_Name
            // 
            resources.ApplyResources(this.labelControl_Name, "labelControl_Name");
            this.labelControl_Name.Name = "labelControl_Name";
            // 
            // labelControl_Type
            // 
            resources.ApplyResources(this.labelControl_Type, "labelControl_Type");
            this.labelControl_Type.Name = "labelControl_Type";
            // 
            // TextEdit_Name
            // 
            resources.ApplyResources(this.TextEdit_Name, "TextEdit_Name");
            this.TextEdit_Name.Name = "TextEdit_Name";
            // 
            // ComboBoxEdit_Type
            // 
            resources.ApplyResources(this.ComboBoxEdit_Type, "ComboBoxEdit_Type");
            this.ComboBoxEdit_Type.Name = "ComboBoxEdit_Type";
            this.ComboBoxEdit_Type.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBoxEdit_Type.Properties.Buttons"))))});
            this.ComboBoxEdit_Type.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // LabelControl_BindingServo
            // 
            resources.ApplyResources(this.LabelControl_BindingServo, "LabelControl_BindingServo");
            this.LabelControl_BindingServo.Name = "LabelControl_BindingServo";
            // 
            // ComboBoxEdit_Devices
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.ComboBoxEdit_Devices, 2);
            resources.ApplyResources(this.ComboBoxEdit_Devices, "ComboBoxEdit_Devices");
            this.ComboBoxEdit_Devices.Name = "ComboBoxEdit_Devices";
            this.ComboBoxEdit_Devices.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBoxEdit_Devices.Properties.Buttons"))))});
            this.ComboBoxEdit_Devices.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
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
            this.SimpleButton_OK.Click += new System.EventHandler(this.SimpleButton_OK_Click);
            // 
            // SimpleButton_Cancel
            // 
            this.SimpleButton_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.SimpleButton_Cancel, "SimpleButton_Cancel");
            this.SimpleButton_Cancel.Name = "SimpleButton_Cancel";
            // 
            // dxErrorProvider_Identifier
            // 
            this.dxErrorProvider_Identifier.ContainerControl = this;
            // 
            // XtraForm_NewAxis
            // 
            this.AcceptButton = this.SimpleButton_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.SimpleButton_Cancel;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.tableLayoutPanel3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraForm_NewAxis";
            this.TopMost = true;
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Name.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_Type.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_Devices.Properties)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Identifier)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
