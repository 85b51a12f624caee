namespace SolsaVel.Tools.LCWizard.View.MainUI.Monitoring
{
    partial class UserControl_Monitor
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_Monitor));
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelChannelStatus = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelModuleStatus = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControlExternalPowerFailed = new DevExpress.XtraEditors.LabelControl();
            this.labelControlHardwareFailed = new DevExpress.XtraEditors.LabelControl();
            this.labelControlDriverBoardFailed = new DevExpress.XtraEditors.LabelControl();
            this.labelControlCalibrationEnable = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.tableLayoutPanelMain.SuspendLayout();
            this.tableLayoutPanelModuleStatus.SuspendLayout();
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
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelChannelStatus, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelModuleStatus, 0, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // tableLayoutPanelChannelStatus
            // 
            resources.ApplyResources(this.tableLayoutPanelChannelStatus, "tableLayoutPanelChannelStatus");
            this.tableLayoutPanelChannelStatus.Name = "tableLayoutPanelChannelStatus";
            // 
            // tableLayoutPanelModuleStatus
            // 
            resources.ApplyResources(this.tableLayoutPanelModuleStatus, "tableLayoutPanelModuleStatus");
            this.tableLayoutPanelModuleStatus.Controls.Add(this.labelControl8, 1, 3);
            this.tableLayoutPanelModuleStatus.Controls.Add(this.labelControl7, 1, 2);
            this.tableLayoutPanelModuleStatus.Controls.Add(this.labelControl6, 1, 1);
            this.tableLayoutPanelModuleStatus.Controls.Add(this.labelControl5, 1, 0);
            this.tableLayoutPanelModuleStatus.Controls.Add(this.labelControlExternalPowerFailed, 0, 0);
            this.tableLayoutPanelModuleStatus.Controls.Add(this.labelControlHardwareFailed, 0, 1);
            this.tableLayoutPanelModuleStatus.Controls.Add(this.labelControlDriverBoardFailed, 0, 2);
            this.tableLayoutPanelModuleStatus.Controls.Add(this.labelControlCalibrationEnable, 0, 3);
            this.tableLayoutPanelModuleStatus.Name = "tableLayoutPanelModuleStatus";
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
            // labelControl6
            // 
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            // 
            // labelControl5
            // 
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // labelControlExternalPowerFailed
            // 
            resources.ApplyResources(this.labelControlExternalPowerFailed, "labelControlExternalPowerFailed");
            this.labelControlExternalPowerFailed.ImageOptions.SvgImage = global::SolsaVel.Tools.LCWizard.Properties.Resources.appointmentnightclock;
            this.labelControlExternalPowerFailed.ImageOptions.SvgImageSize = new System.Drawing.Size(24, 24);
            this.labelControlExternalPowerFailed.Name = "labelControlExternalPowerFailed";
            // 
            // labelControlHardwareFailed
            // 
            resources.ApplyResources(this.labelControlHardwareFailed, "labelControlHardwareFailed");
            this.labelControlHardwareFailed.ImageOptions.SvgImage = global::SolsaVel.Tools.LCWizard.Properties.Resources.appointmentnightclock;
            this.labelControlHardwareFailed.ImageOptions.SvgImageSize = new System.Drawing.Size(24, 24);
            this.labelControlHardwareFailed.Name = "labelControlHardwareFailed";
            // 
            // labelControlDriverBoardFailed
            // 
            resources.ApplyResources(this.labelControlDriverBoardFailed, "labelControlDriverBoardFailed");
            this.labelControlDriverBoardFailed.ImageOptions.SvgImage = global::SolsaVel.Tools.LCWizard.Properties.Resources.appointmentnightclock;
            this.labelControlDriverBoardFailed.ImageOptions.SvgImageSize = new System.Drawing.Size(24, 24);
            this.labelControlDriverBoardFailed.Name = "labelControlDriverBoardFailed";
            // 
            // labelControlCalibrationEnable
            // 
            resources.ApplyResources(this.labelControlCalibrationEnable, "labelControlCalibrationEnable");
            this.labelControlCalibrationEnable.ImageOptions.SvgImage = global::SolsaVel.Tools.LCWizard.Properties.Resources.appointmentnightclock;
            this.labelControlCalibrationEnable.ImageOptions.SvgImageSize = new System.Drawing.Size(24, 24);
            this.labelControlCalibrationEnable.Name = "labelControlCalibrationEnable";
            // 
            // UserControl_Monitor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupControl1);
            this.Name = "UserControl_Monitor";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelModuleStatus.ResumeLayout(false);
            this.tableLayoutPanelModuleStatus.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelChannelStatus;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelModuleStatus;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControlExternalPowerFailed;
        private DevExpress.XtraEditors.LabelControl labelControlHardwareFailed;
        private DevExpress.XtraEditors.LabelControl labelControlDriverBoardFailed;
        private DevExpress.XtraEditors.LabelControl labelControlCalibrationEnable;
    }
}
