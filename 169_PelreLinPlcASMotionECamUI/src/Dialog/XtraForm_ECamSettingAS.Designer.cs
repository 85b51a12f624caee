namespace PelreLin.Plc.AS.Motion.ECam.UI.Dialog
{
    partial class XtraForm_ECamSettingAS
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_ECamSettingAS));
            this.XtraTabControl_Security = new DevExpress.XtraTab.XtraTabControl();
            this.XtraTabPage_Common = new DevExpress.XtraTab.XtraTabPage();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_Name = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Name = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_ItemID = new DevExpress.XtraEditors.LabelControl();
            this.ComboBoxEdit_ItemID = new DevExpress.XtraEditors.ComboBoxEdit();
            this.XtraTabPage_Cam = new DevExpress.XtraTab.XtraTabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_Dimensions = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_MasterStartPosition = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_SlaveStartPosition = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MasterEndPosition = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_SlaveEndPosition = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_MasterStartPosition = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_SlaveStartPosition = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_MasterEndPosition = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_SlaveEndPosition = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.SimpleButton_Ok = new DevExpress.XtraEditors.SimpleButton();
            this.SimpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.dxErrorProvider_MasterEndPosition = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider();
            this.dxErrorProvider_SlaveStartPosition = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider();
            this.dxErrorProvider_SlaveEndPosition = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider();
            this.dxErrorProvider_Identifier = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(this.XtraTabControl_Security)).BeginInit();
            this.XtraTabControl_Security.SuspendLayout();
            this.XtraTabPage_Common.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Name.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_ItemID.Properties)).BeginInit();
            this.XtraTabPage_Cam.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Dimensions)).BeginInit();
            this.GroupControl_Dimensions.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MasterStartPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_SlaveStartPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MasterEndPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_SlaveEndPosition.Properties)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_MasterEndPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_SlaveStartPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_SlaveEndPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Identifier)).BeginInit();
            this.SuspendLayout();
            // 
            // XtraTabControl_Security
            // 
            resources.ApplyResources(this.XtraTabControl_Security, "XtraTabControl_Security");
            this.XtraTabControl_Security.Name = "XtraTabControl_Security";
            this.XtraTabControl_Security.SelectedTabPage = this.XtraTabPage_Common;
            this.XtraTabControl_Security.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.XtraTabPage_Common,
            this.XtraTabPage_Cam});
            // 
            // XtraTabPage_Common
            // 
            this.XtraTabPage_Common.Controls.Add(this.tableLayoutPanel6);
            this.XtraTabPage_Common.Name = "XtraTabPage_Common";
            resources.ApplyResources(this.XtraTabPage_Common, "XtraTabPage_Common");
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.tableLayoutPanel7, 1, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.LabelControl_Name, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.TextEdit_Name, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.LabelControl_ItemID, 0, 1);
            this.tableLayoutPanel7.Controls.Add(this.ComboBoxEdit_ItemID, 1, 1);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // LabelControl_Name
            // 
            resources.ApplyResources(this.LabelControl_Name, "LabelControl_Name");
            this.LabelControl_Name.Name = "LabelControl_Name";
            // 
            // TextEdit_Name
            // 
            resources.ApplyResources(this.TextEdit_Name, "TextEdit_Name");
            this.TextEdit_Name.Name = "TextEdit_Name";
            // 
            // LabelControl_ItemID
            // 
            resources.ApplyResources(this.LabelControl_ItemID, "LabelControl_ItemID");
            this.LabelControl_ItemID.Name = "LabelControl_ItemID";
            // 
            // ComboBoxEdit_ItemID
            // 
            resources.ApplyResources(this.ComboBoxEdit_ItemID, "ComboBoxEdit_ItemID");
            this.ComboBoxEdit_ItemID.Name = "ComboBoxEdit_ItemID";
            this.ComboBoxEdit_ItemID.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBoxEdit_ItemID.Properties.Buttons"))))});
            this.ComboBoxEdit_ItemID.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // XtraTabPage_Cam
            // 
            this.XtraTabPage_Cam.Controls.Add(this.tableLayoutPanel1);
            this.XtraTabPage_Cam.Name = "XtraTabPage_Cam";
            resources.ApplyResources(this.XtraTabPage_Cam, "XtraTabPage_Cam");
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.GroupControl_Dimensions, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // GroupControl_Dimensions
            // 
            this.GroupControl_Dimensions.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.GroupControl_Dimensions, "GroupControl_Dimensions");
            this.GroupControl_Dimensions.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.GroupControl_Dimensions.Name = "GroupControl_Dimensions";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_MasterStartPosition, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_SlaveStartPosition, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_MasterEndPosition, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_SlaveEndPosition, 2, 2);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_MasterStartPosition, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_SlaveStartPosition, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_MasterEndPosition, 3, 1);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_SlaveEndPosition, 3, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // LabelControl_MasterStartPosition
            // 
            resources.ApplyResources(this.LabelControl_MasterStartPosition, "LabelControl_MasterStartPosition");
            this.LabelControl_MasterStartPosition.Name = "LabelControl_MasterStartPosition";
            // 
            // LabelControl_SlaveStartPosition
            // 
            resources.ApplyResources(this.LabelControl_SlaveStartPosition, "LabelControl_SlaveStartPosition");
            this.LabelControl_SlaveStartPosition.Name = "LabelControl_SlaveStartPosition";
            // 
            // LabelControl_MasterEndPosition
            // 
            resources.ApplyResources(this.LabelControl_MasterEndPosition, "LabelControl_MasterEndPosition");
            this.LabelControl_MasterEndPosition.Name = "LabelControl_MasterEndPosition";
            // 
            // LabelControl_SlaveEndPosition
            // 
            resources.ApplyResources(this.LabelControl_SlaveEndPosition, "LabelControl_SlaveEndPosition");
            this.LabelControl_SlaveEndPosition.Name = "LabelControl_SlaveEndPosition";
            // 
            // TextEdit_MasterStartPosition
            // 
            resources.ApplyResources(this.TextEdit_MasterStartPosition, "TextEdit_MasterStartPosition");
            this.TextEdit_MasterStartPosition.Name = "TextEdit_MasterStartPosition";
            // 
            // TextEdit_SlaveStartPosition
            // 
            resources.ApplyResources(this.TextEdit_SlaveStartPosition, "TextEdit_SlaveStartPosition");
            this.TextEdit_SlaveStartPosition.Name = "TextEdit_SlaveStartPosition";
            // 
            // TextEdit_MasterEndPosition
            // 
            resources.ApplyResources(this.TextEdit_MasterEndPosition, "TextEdit_MasterEndPosition");
            this.TextEdit_MasterEndPosition.Name = "TextEdit_MasterEndPosition";
            // 
            // TextEdit_SlaveEndPosition
            // 
            resources.ApplyResources(this.TextEdit_SlaveEndPosition, "TextEdit_SlaveEndPosition");
            this.TextEdit_SlaveEndPosition.Name = "TextEdit_SlaveEndPosition";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.SimpleButton_Ok, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.SimpleButton_Cancel, 3, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // SimpleButton_Ok
            // 
            this.SimpleButton_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.SimpleButton_Ok, "SimpleButton_Ok");
            this.SimpleButton_Ok.Name = "SimpleButton_Ok";
            this.SimpleButton_Ok.Click += new System.EventHandler(this.SimpleButton_Ok_Click);
            // 
            // SimpleButton_Cancel
            // 
            this.SimpleButton_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.SimpleButton_Cancel, "SimpleButton_Cancel");
            this.SimpleButton_Cancel.Name = "SimpleButton_Cancel";
            // 
            // dxErrorProvider_MasterEndPosition
            // 
            this.dxErrorProvider_MasterEndPosition.ContainerControl = this;
            // 
            // dxErrorProvider_SlaveStartPosition
            // 
            this.dxErrorProvider_SlaveStartPosition.ContainerControl = this;
            // 
            // dxErrorProvider_SlaveEndPosition
            // 
            this.dxErrorProvider_SlaveEndPosition.ContainerControl = this;
            // 
            // dxErrorProvider_Identifier
            // 
            this.dxErrorProvider_Identifier.ContainerControl = this;
            // 
            // XtraForm_ECamSettingAS
            // 
            this.AcceptButton = this.SimpleButton_Ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.SimpleButton_Cancel;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel4);
            this.Controls.Add(this.XtraTabControl_Security);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "XtraForm_ECamSettingAS";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.XtraTabControl_Security)).EndInit();
            this.XtraTabControl_Security.ResumeLayout(false);
            this.XtraTabPage_Common.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Name.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_ItemID.Properties)).EndInit();
            this.XtraTabPage_Cam.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Dimensions)).EndInit();
            this.GroupControl_Dimensions.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MasterStartPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_SlaveStartPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MasterEndPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_SlaveEndPosition.Properties)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_MasterEndPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_SlaveStartPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_SlaveEndPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Identifier)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTab.XtraTabControl XtraTabControl_Security;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_Common;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private DevExpress.XtraEditors.LabelControl LabelControl_Name;
        private DevExpress.XtraEditors.TextEdit TextEdit_Name;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_Cam;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.GroupControl GroupControl_Dimensions;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl LabelControl_MasterStartPosition;
        private DevExpress.XtraEditors.LabelControl LabelControl_SlaveStartPosition;
        private DevExpress.XtraEditors.LabelControl LabelControl_MasterEndPosition;
        private DevExpress.XtraEditors.LabelControl LabelControl_SlaveEndPosition;
        private DevExpress.XtraEditors.TextEdit TextEdit_MasterStartPosition;
        private DevExpress.XtraEditors.TextEdit TextEdit_SlaveStartPosition;
        private DevExpress.XtraEditors.TextEdit TextEdit_MasterEndPosition;
        private DevExpress.XtraEditors.TextEdit TextEdit_SlaveEndPosition;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Ok;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Cancel;
        private DevExpress.XtraEditors.LabelControl LabelControl_ItemID;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBoxEdit_ItemID;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_MasterEndPosition;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_SlaveStartPosition;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_SlaveEndPosition;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_Identifier;
    }
}
