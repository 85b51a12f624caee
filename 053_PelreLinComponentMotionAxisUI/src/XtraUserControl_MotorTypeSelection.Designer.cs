namespace PelreLin.Component.Motion.Axis.UI
{
    partial class XtraUserControl_MotorTypeSelection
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_MotorTypeSelection));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.RadioGroup_MotorType = new DevExpress.XtraEditors.RadioGroup();
            this.LabelControl_AxisType = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RadioGroup_MotorType.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.RadioGroup_MotorType, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_AxisType, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // RadioGroup_MotorType
            // 
            resources.ApplyResources(this.RadioGroup_MotorType, "RadioGroup_MotorType");
            this.RadioGroup_MotorType.Name = "RadioGroup_MotorType";
            this.RadioGroup_MotorType.Properties.Columns = 2;
            this.RadioGroup_MotorType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("RadioGroup_MotorType.Properties.Items"), resources.GetString("RadioGroup_MotorType.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("RadioGroup_MotorType.Properties.Items2"), resources.GetString("RadioGroup_MotorType.Properties.Items3"))});
            this.RadioGroup_MotorType.Properties.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            // 
            // LabelControl_AxisType
            // 
            resources.ApplyResources(this.LabelControl_AxisType, "LabelControl_AxisType");
            this.LabelControl_AxisType.Name = "LabelControl_AxisType";
            // 
            // XtraUserControl_MotorTypeSelection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "XtraUserControl_MotorTypeSelection";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RadioGroup_MotorType.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.RadioGroup RadioGroup_MotorType;
        private DevExpress.XtraEditors.LabelControl LabelControl_AxisType;
    }
}
