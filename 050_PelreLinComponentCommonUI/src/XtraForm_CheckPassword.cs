/*
 * Modal password prompt. The text box is bound to the view model's UserPassword, and pressing OK
 * asks the view model to check it. If the check throws, the dialog stays open and shows the
 * exception's message.
 */
using PelreLin.Component.Common.MultiLangMsg;
using System;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI
{
    public class XtraForm_CheckPassword : DevExpress.XtraEditors.XtraForm
    {
        private ViewModel_XtraForm_CheckPassword VModel;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_OK;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Cancel;
        private DevExpress.XtraEditors.LabelControl LabelControl_Message;
        private DevExpress.XtraEditors.TextEdit TextEdit_Password;

        public XtraForm_CheckPassword(ViewModel_XtraForm_CheckPassword vModel)
        {
            VModel = vModel;
            InitializeComponent();
            BindingControls();
        }

        protected override void OnClosed(EventArgs e)
        {
            // The form disposes itself on close, so an instance cannot be shown again.
            Dispose();
            base.OnClosed(e);
        }

        private void BindingControls()
        {
            // Updates on every property change, so UserPassword is current when OK is clicked
            // without leaving the box.
            TextEdit_Password.DataBindings.Add("EditValue", VModel, "UserPassword", true, DataSourceUpdateMode.OnPropertyChanged);
        }

        private void SimpleButton_OK_Click(object sender, EventArgs e)
        {
            try
            {
                // The return value is ignored; only a thrown exception rejects the password.
                VModel.IsPasswordValid();
            }
            catch (Exception ex)
            {
                // Resetting DialogResult to None cancels the close that the OK button's
                // DialogResult would cause.
                DialogResult = DialogResult.None;
                DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_CheckPassword));
            tableLayoutPanel1 = new TableLayoutPanel();
            SimpleButton_OK = new DevExpress.XtraEditors.SimpleButton();
            SimpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            LabelControl_Message = new DevExpress.XtraEditors.LabelControl();
            TextEdit_Password = new DevExpress.XtraEditors.TextEdit();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)TextEdit_Password.Properties).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(SimpleButton_OK, 1, 0);
            tableLayoutPanel1.Controls.Add(SimpleButton_Cancel, 3, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // SimpleButton_OK
            // 
            SimpleButton_OK.DialogResult = DialogResult.OK;
            resources.ApplyResources(SimpleButton_OK, "SimpleButton_OK");
            SimpleButton_OK.Name = "SimpleButton_OK";
            SimpleButton_OK.Click += SimpleButton_OK_Click;
            // 
            // SimpleButton_Cancel
            // 
            SimpleButton_Cancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(SimpleButton_Cancel, "SimpleButton_Cancel");
            SimpleButton_Cancel.Name = "SimpleButton_Cancel";
            // 
            // LabelControl_Message
            // 
            resources.ApplyResources(LabelControl_Message, "LabelControl_Message");
            LabelControl_Message.Name = "LabelControl_Message";
            // 
            // TextEdit_Password
            // 
            resources.ApplyResources(TextEdit_Password, "TextEdit_Password");
            TextEdit_Password.Name = "TextEdit_Password";
            TextEdit_Password.Properties.MaxLength = 16;
            TextEdit_Password.Properties.UseSystemPasswordChar = true;
            // 
            // XtraForm_CheckPassword
            // 
            AcceptButton = SimpleButton_OK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = SimpleButton_Cancel;
            ControlBox = false;
            Controls.Add(TextEdit_Password);
            Controls.Add(LabelControl_Message);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "XtraForm_CheckPassword";
            tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)TextEdit_Password.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
