namespace PelreLin.Component.Common.UI
{
    partial class XtraUserControl_PasswordSetting
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_PasswordSetting));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_Password = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_Password = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_PasswordConfirm = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Password = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_PasswordConfirm = new DevExpress.XtraEditors.TextEdit();
            this.CheckEdit_ShowCharacters = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Password)).BeginInit();
            this.GroupControl_Password.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Password.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PasswordConfirm.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_ShowCharacters.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.GroupControl_Password, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // GroupControl_Password
            // 
            this.GroupControl_Password.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.GroupControl_Password, "GroupControl_Password");
            this.GroupControl_Password.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.GroupControl_Password.Name = "GroupControl_Password";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_Password, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_PasswordConfirm, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_Password, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_PasswordConfirm, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.CheckEdit_ShowCharacters, 0, 5);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // LabelControl_Password
            // 
            resources.ApplyResources(this.LabelControl_Password, "LabelControl_Password");
            this.LabelControl_Password.Name = "LabelControl_Password";
            // 
            // LabelControl_PasswordConfirm
            // 
            resources.ApplyResources(this.LabelControl_PasswordConfirm, "LabelControl_PasswordConfirm");
            this.LabelControl_PasswordConfirm.Name = "LabelControl_PasswordConfirm";
            // 
            // TextEdit_Password
            // 
            resources.ApplyResources(this.TextEdit_Password, "TextEdit_Password");
            this.TextEdit_Password.Name = "TextEdit_Password";
            this.TextEdit_Password.Properties.MaxLength = 16;
            this.TextEdit_Password.Properties.UseSystemPasswordChar = true;
            // 
            // TextEdit_PasswordConfirm
            // 
            resources.ApplyResources(this.TextEdit_PasswordConfirm, "TextEdit_PasswordConfirm");
            this.TextEdit_PasswordConfirm.Name = "TextEdit_PasswordConfirm";
            this.TextEdit_PasswordConfirm.Properties.MaxLength = 16;
            this.TextEdit_PasswordConfirm.Properties.UseSystemPasswordChar = true;
            // 
            // CheckEdit_ShowCharacters
            // 
            resources.ApplyResources(this.CheckEdit_ShowCharacters, "CheckEdit_ShowCharacters");
            this.CheckEdit_ShowCharacters.Name = "CheckEdit_ShowCharacters";
            this.CheckEdit_ShowCharacters.Properties.Caption = resources.GetString("CheckEdit_ShowCharacters.Properties.Caption");
            this.CheckEdit_ShowCharacters.CheckedChanged += new System.EventHandler(this.CheckEdit_ShowCharacters_CheckedChanged);
            // 
            // XtraUserControl_PasswordSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_PasswordSetting";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Password)).EndInit();
            this.GroupControl_Password.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Password.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PasswordConfirm.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_ShowCharacters.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.GroupControl GroupControl_Password;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl LabelControl_Password;
        private DevExpress.XtraEditors.LabelControl LabelControl_PasswordConfirm;
        private DevExpress.XtraEditors.TextEdit TextEdit_Password;
        private DevExpress.XtraEditors.TextEdit TextEdit_PasswordConfirm;
        private DevExpress.XtraEditors.CheckEdit CheckEdit_ShowCharacters;
    }
}
