namespace SolsaVel.Tools.LCWizard.View.MainUI.Channel
{
    partial class UserControl_ChannelStatus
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_ChannelStatus));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControlChannel1Num = new DevExpress.XtraEditors.LabelControl();
            this.labelControlChannel2Num = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelControl1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelControl2, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelControlChannel1Num, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelControlChannel2Num, 4, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Name = "labelControl1";
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl2.Appearance.Font")));
            this.labelControl2.Appearance.Options.UseFont = true;
            this.labelControl2.Name = "labelControl2";
            // 
            // labelControlChannel1Num
            // 
            resources.ApplyResources(this.labelControlChannel1Num, "labelControlChannel1Num");
            this.labelControlChannel1Num.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControlChannel1Num.Appearance.Font")));
            this.labelControlChannel1Num.Appearance.Options.UseFont = true;
            this.labelControlChannel1Num.Name = "labelControlChannel1Num";
            // 
            // labelControlChannel2Num
            // 
            resources.ApplyResources(this.labelControlChannel2Num, "labelControlChannel2Num");
            this.labelControlChannel2Num.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControlChannel2Num.Appearance.Font")));
            this.labelControlChannel2Num.Appearance.Options.UseFont = true;
            this.labelControlChannel2Num.Name = "labelControlChannel2Num";
            // 
            // UserControl_ChannelStatus
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "UserControl_ChannelStatus";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControlChannel1Num;
        private DevExpress.XtraEditors.LabelControl labelControlChannel2Num;
    }
}
