namespace SolsaVel.Tools.LCWizard.View.MainUI.ParameterSetting
{
    partial class UserControl_ParameterSetting
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_ParameterSetting));
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButtonSubtractTare = new DevExpress.XtraEditors.SimpleButton();
            this.labelControlTareWeight = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonZero = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonClearSubtractTare = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControlMeasurementSetting = new DevExpress.XtraEditors.GroupControl();
            this.groupControlParameterSetting = new DevExpress.XtraEditors.GroupControl();
            this.userControl_GeneralSetting = new UserControl_GeneralSetting();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlMeasurementSetting)).BeginInit();
            this.groupControlMeasurementSetting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlParameterSetting)).BeginInit();
            this.groupControlParameterSetting.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.simpleButtonSubtractTare, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.labelControlTareWeight, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.labelControl1, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.simpleButtonZero, 0, 7);
            this.tableLayoutPanel3.Controls.Add(this.simpleButtonClearSubtractTare, 0, 5);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // simpleButtonSubtractTare
            // 
            this.simpleButtonSubtractTare.AllowFocus = false;
            resources.ApplyResources(this.simpleButtonSubtractTare, "simpleButtonSubtractTare");
            this.simpleButtonSubtractTare.Name = "simpleButtonSubtractTare";
            this.simpleButtonSubtractTare.Click += new System.EventHandler(this.SimpleButtonSubtractTare_Click);
            // 
            // labelControlTareWeight
            // 
            resources.ApplyResources(this.labelControlTareWeight, "labelControlTareWeight");
            this.labelControlTareWeight.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControlTareWeight.Appearance.Font")));
            this.labelControlTareWeight.Appearance.Options.UseFont = true;
            this.labelControlTareWeight.Name = "labelControlTareWeight";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // simpleButtonZero
            // 
            this.simpleButtonZero.AllowFocus = false;
            resources.ApplyResources(this.simpleButtonZero, "simpleButtonZero");
            this.simpleButtonZero.Name = "simpleButtonZero";
            this.simpleButtonZero.Click += new System.EventHandler(this.SimpleButtonZero_Click);
            // 
            // simpleButtonClearSubtractTare
            // 
            this.simpleButtonClearSubtractTare.AllowFocus = false;
            resources.ApplyResources(this.simpleButtonClearSubtractTare, "simpleButtonClearSubtractTare");
            this.simpleButtonClearSubtractTare.Name = "simpleButtonClearSubtractTare";
            this.simpleButtonClearSubtractTare.Click += new System.EventHandler(this.SimpleButtonClearSubtractTare_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupControlMeasurementSetting, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupControlParameterSetting, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // groupControlMeasurementSetting
            // 
            this.groupControlMeasurementSetting.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.groupControlMeasurementSetting, "groupControlMeasurementSetting");
            this.groupControlMeasurementSetting.GroupStyle = DevExpress.Utils.GroupStyle.Card;
            this.groupControlMeasurementSetting.Name = "groupControlMeasurementSetting";
            // 
            // groupControlParameterSetting
            // 
            this.groupControlParameterSetting.Controls.Add(this.userControl_GeneralSetting);
            resources.ApplyResources(this.groupControlParameterSetting, "groupControlParameterSetting");
            this.groupControlParameterSetting.GroupStyle = DevExpress.Utils.GroupStyle.Card;
            this.groupControlParameterSetting.Name = "groupControlParameterSetting";
            // 
            // userControl_GeneralSetting
            // 
            resources.ApplyResources(this.userControl_GeneralSetting, "userControl_GeneralSetting");
            this.userControl_GeneralSetting.Name = "userControl_GeneralSetting";
            // 
            // UserControl_ParameterSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "UserControl_ParameterSetting";
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlMeasurementSetting)).EndInit();
            this.groupControlMeasurementSetting.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlParameterSetting)).EndInit();
            this.groupControlParameterSetting.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.SimpleButton simpleButtonClearSubtractTare;
        private DevExpress.XtraEditors.SimpleButton simpleButtonSubtractTare;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.GroupControl groupControlMeasurementSetting;
        private DevExpress.XtraEditors.LabelControl labelControlTareWeight;
        private DevExpress.XtraEditors.SimpleButton simpleButtonZero;
        private DevExpress.XtraEditors.GroupControl groupControlParameterSetting;
        private UserControl_GeneralSetting userControl_GeneralSetting;
        private DevExpress.XtraEditors.LabelControl labelControl1;
    }
}
