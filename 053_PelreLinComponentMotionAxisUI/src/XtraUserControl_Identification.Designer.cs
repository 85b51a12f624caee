namespace PelreLin.Component.Motion.Axis.UI
{
    partial class XtraUserControl_Identification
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_Identification));
            this.LabelControl_Name = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.TextEdit_Name = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Name.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelControl_Name
            // 
            resources.ApplyResources(this.LabelControl_Name, "LabelControl_Name");
            this.LabelControl_Name.Name = "LabelControl_Name";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_Name, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_Name, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // TextEdit_Name
            // 
            resources.ApplyResources(this.TextEdit_Name, "TextEdit_Name");
            this.TextEdit_Name.Name = "TextEdit_Name";
            this.TextEdit_Name.Properties.ValidateOnEnterKey = true;
            // 
            // XtraUserControl_Identification
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "XtraUserControl_Identification";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Name.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.TextEdit TextEdit_Name;
        private DevExpress.XtraEditors.LabelControl LabelControl_Name;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    }
}
