namespace PelreLin.Component.Motion.Axis.UI
{
    partial class XtraUserControl_BindingDrive
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_BindingDrive));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_DeviceInformation = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.TextEdit_RevNumber = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_VenderID = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_VenderID = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_RevNumber = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_DeviceType = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_ProductCode = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_ProductCode = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_DeviceType = new DevExpress.XtraEditors.LabelControl();
            this.ButtonEdit_DeviceLink = new DevExpress.XtraEditors.ButtonEdit();
            this.LabelControl_LinkTo = new DevExpress.XtraEditors.LabelControl();
            this.dxErrorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_DeviceInformation)).BeginInit();
            this.GroupControl_DeviceInformation.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_RevNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_VenderID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DeviceType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_ProductCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ButtonEdit_DeviceLink.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.GroupControl_DeviceInformation, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.ButtonEdit_DeviceLink, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_LinkTo, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // GroupControl_DeviceInformation
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.GroupControl_DeviceInformation, 3);
            this.GroupControl_DeviceInformation.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.GroupControl_DeviceInformation, "GroupControl_DeviceInformation");
            this.GroupControl_DeviceInformation.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.GroupControl_DeviceInformation.Name = "GroupControl_DeviceInformation";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_RevNumber, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_VenderID, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_VenderID, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_RevNumber, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_DeviceType, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_ProductCode, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_ProductCode, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DeviceType, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // TextEdit_RevNumber
            // 
            resources.ApplyResources(this.TextEdit_RevNumber, "TextEdit_RevNumber");
            this.TextEdit_RevNumber.Name = "TextEdit_RevNumber";
            this.TextEdit_RevNumber.Properties.ReadOnly = true;
            this.TextEdit_RevNumber.TabStop = false;
            // 
            // LabelControl_VenderID
            // 
            resources.ApplyResources(this.LabelControl_VenderID, "LabelControl_VenderID");
            this.LabelControl_VenderID.Name = "LabelControl_VenderID";
            // 
            // TextEdit_VenderID
            // 
            resources.ApplyResources(this.TextEdit_VenderID, "TextEdit_VenderID");
            this.TextEdit_VenderID.Name = "TextEdit_VenderID";
            this.TextEdit_VenderID.Properties.ReadOnly = true;
            this.TextEdit_VenderID.TabStop = false;
            // 
            // LabelControl_RevNumber
            // 
            resources.ApplyResources(this.LabelControl_RevNumber, "LabelControl_RevNumber");
            this.LabelControl_RevNumber.Name = "LabelControl_RevNumber";
            // 
            // TextEdit_DeviceType
            // 
            resources.ApplyResources(this.TextEdit_DeviceType, "TextEdit_DeviceType");
            this.TextEdit_DeviceType.Name = "TextEdit_DeviceType";
            this.TextEdit_DeviceType.Properties.ReadOnly = true;
            this.TextEdit_DeviceType.TabStop = false;
            // 
            // LabelControl_ProductCode
            // 
            resources.ApplyResources(this.LabelControl_ProductCode, "LabelControl_ProductCode");
            this.LabelControl_ProductCode.Name = "LabelControl_ProductCode";
            // 
            // TextEdit_ProductCode
            // 
            resources.ApplyResources(this.TextEdit_ProductCode, "TextEdit_ProductCode");
            this.TextEdit_ProductCode.Name = "TextEdit_ProductCode";
            this.TextEdit_ProductCode.Properties.ReadOnly = true;
            this.TextEdit_ProductCode.TabStop = false;
            // 
            // LabelControl_DeviceType
            // 
            resources.ApplyResources(this.LabelControl_DeviceType, "LabelControl_DeviceType");
            this.LabelControl_DeviceType.Name = "LabelControl_DeviceType";
            // 
            // ButtonEdit_DeviceLink
            // 
            resources.ApplyResources(this.ButtonEdit_DeviceLink, "ButtonEdit_DeviceLink");
            this.ButtonEdit_DeviceLink.Name = "ButtonEdit_DeviceLink";
            this.ButtonEdit_DeviceLink.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ButtonEdit_DeviceLink.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.ButtonEdit_DeviceLink.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_LinkTo
            // 
            resources.ApplyResources(this.LabelControl_LinkTo, "LabelControl_LinkTo");
            this.LabelControl_LinkTo.Name = "LabelControl_LinkTo";
            // 
            // dxErrorProvider1
            // 
            this.dxErrorProvider1.ContainerControl = this;
            // 
            // XtraUserControl_BindingDrive
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "XtraUserControl_BindingDrive";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_DeviceInformation)).EndInit();
            this.GroupControl_DeviceInformation.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_RevNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_VenderID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DeviceType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_ProductCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ButtonEdit_DeviceLink.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl LabelControl_LinkTo;
        private DevExpress.XtraEditors.ButtonEdit ButtonEdit_DeviceLink;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.TextEdit TextEdit_RevNumber;
        private DevExpress.XtraEditors.LabelControl LabelControl_VenderID;
        private DevExpress.XtraEditors.TextEdit TextEdit_VenderID;
        private DevExpress.XtraEditors.LabelControl LabelControl_RevNumber;
        private DevExpress.XtraEditors.TextEdit TextEdit_DeviceType;
        private DevExpress.XtraEditors.LabelControl LabelControl_ProductCode;
        private DevExpress.XtraEditors.TextEdit TextEdit_ProductCode;
        private DevExpress.XtraEditors.LabelControl LabelControl_DeviceType;
        private DevExpress.XtraEditors.GroupControl GroupControl_DeviceInformation;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider1;
    }
}
