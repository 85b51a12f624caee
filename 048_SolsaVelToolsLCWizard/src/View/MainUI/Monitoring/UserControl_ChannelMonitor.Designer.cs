namespace SolsaVel.Tools.LCWizard.View.MainUI.Monitoring
{
    partial class UserControl_ChannelMonitor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_ChannelMonitor));
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControlStableMeasurement = new DevExpress.XtraEditors.LabelControl();
            this.labelControlNoLoad = new DevExpress.XtraEditors.LabelControl();
            this.labelControlOutMeasurementRange = new DevExpress.XtraEditors.LabelControl();
            this.labelControlOutWeightLimit = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControlTuneError = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.tableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.tableLayoutPanelMain);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.GroupStyle = DevExpress.Utils.GroupStyle.Card;
            this.groupControl1.Name = "groupControl1";
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.labelControl10, 1, 4);
            this.tableLayoutPanelMain.Controls.Add(this.labelControl9, 1, 3);
            this.tableLayoutPanelMain.Controls.Add(this.labelControl8, 1, 2);
            this.tableLayoutPanelMain.Controls.Add(this.labelControl7, 1, 1);
            this.tableLayoutPanelMain.Controls.Add(this.labelControlStableMeasurement, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.labelControlNoLoad, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.labelControlOutMeasurementRange, 0, 2);
            this.tableLayoutPanelMain.Controls.Add(this.labelControlOutWeightLimit, 0, 3);
            this.tableLayoutPanelMain.Controls.Add(this.labelControl6, 1, 0);
            this.tableLayoutPanelMain.Controls.Add(this.labelControlTuneError, 0, 4);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // labelControl10
            // 
            resources.ApplyResources(this.labelControl10, "labelControl10");
            this.labelControl10.Name = "labelControl10";
            // 
            // labelControl9
            // 
            resources.ApplyResources(this.labelControl9, "labelControl9");
            this.labelControl9.Name = "labelControl9";
            // 
            // labelControl8
            // 
            resources.ApplyResources(this.labelControl8, "labelControl8");
            this.labelControl8.Name = "labelControl8";
            // 
            // labelControl7
            // 
            resources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            // 
            // labelControlStableMeasurement
            // 
            resources.ApplyResources(this.labelControlStableMeasurement, "labelControlStableMeasurement");
            this.labelControlStableMeasurement.ImageOptions.SvgImage = global::SolsaVel.Tools.LCWizard.Properties.Resources.appointmentnightclock;
            this.labelControlStableMeasurement.ImageOptions.SvgImageSize = new System.Drawing.Size(24, 24);
            this.labelControlStableMeasurement.Name = "labelControlStableMeasurement";
            // 
            // labelControlNoLoad
            // 
            resources.ApplyResources(this.labelControlNoLoad, "labelControlNoLoad");
            this.labelControlNoLoad.ImageOptions.SvgImage = global::SolsaVel.Tools.LCWizard.Properties.Resources.appointmentnightclock;
            this.labelControlNoLoad.ImageOptions.SvgImageSize = new System.Drawing.Size(24, 24);
            this.labelControlNoLoad.Name = "labelControlNoLoad";
            // 
            // labelControlOutMeasurementRange
            // 
            resources.ApplyResources(this.labelControlOutMeasurementRange, "labelControlOutMeasurementRange");
            this.labelControlOutMeasurementRange.ImageOptions.SvgImage = global::SolsaVel.Tools.LCWizard.Properties.Resources.appointmentnightclock;
            this.labelControlOutMeasurementRange.ImageOptions.SvgImageSize = new System.Drawing.Size(24, 24);
            this.labelControlOutMeasurementRange.Name = "labelControlOutMeasurementRange";
            // 
            // labelControlOutWeightLimit
            // 
            resources.ApplyResources(this.labelControlOutWeightLimit, "labelControlOutWeightLimit");
            this.labelControlOutWeightLimit.ImageOptions.SvgImage = global::SolsaVel.Tools.LCWizard.Properties.Resources.appointmentnightclock;
            this.labelControlOutWeightLimit.ImageOptions.SvgImageSize = new System.Drawing.Size(24, 24);
            this.labelControlOutWeightLimit.Name = "labelControlOutWeightLimit";
            // 
            // labelControl6
            // 
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            // 
            // labelControlTuneError
            // 
            resources.ApplyResources(this.labelControlTuneError, "labelControlTuneError");
            this.labelControlTuneError.ImageOptions.SvgImage = global::SolsaVel.Tools.LCWizard.Properties.Resources.appointmentnightclock;
            this.labelControlTuneError.ImageOptions.SvgImageSize = new System.Drawing.Size(24, 24);
            this.labelControlTuneError.Name = "labelControlTuneError";
            // 
            // UserControl_ChannelMonitor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupControl1);
            this.Name = "UserControl_ChannelMonitor";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.GroupControl groupControl1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private DevExpress.XtraEditors.LabelControl labelControl10;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControlStableMeasurement;
        private DevExpress.XtraEditors.LabelControl labelControlNoLoad;
        private DevExpress.XtraEditors.LabelControl labelControlOutMeasurementRange;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControlOutWeightLimit;
        private DevExpress.XtraEditors.LabelControl labelControlTuneError;
    }
}
