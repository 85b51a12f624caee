namespace PelreLin.Component.Motion.Axis.UI.View
{
    partial class XtraUserControl_AxisUse
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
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
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_AxisUse));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_AxisUse = new DevExpress.XtraEditors.LabelControl();
            this.CheckEdit_Enable = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_Enable.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_AxisUse, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.CheckEdit_Enable, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // LabelControl_AxisUse
            // 
            resources.ApplyResources(this.LabelControl_AxisUse, "LabelControl_AxisUse");
            this.LabelControl_AxisUse.Name = "LabelControl_AxisUse";
            // 
            // CheckEdit_Enable
            // 
            resources.ApplyResources(this.CheckEdit_Enable, "CheckEdit_Enable");
            this.CheckEdit_Enable.Name = "CheckEdit_Enable";
            this.CheckEdit_Enable.Properties.Caption = resources.GetString("CheckEdit_Enable.Properties.Caption");
            // 
            // XtraUserControl_AxisUse
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "XtraUserControl_AxisUse";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_Enable.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl LabelControl_AxisUse;
        private DevExpress.XtraEditors.CheckEdit CheckEdit_Enable;
    }
}
