namespace PelreLin.Component.Motion.Axis.UI.View
{
    partial class XtraUserControl_ID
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_ID));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_AxisID = new DevExpress.XtraEditors.LabelControl();
            this.spinEdit_AxisID = new DevExpress.XtraEditors.SpinEdit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit_AxisID.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelControl_AxisID, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.spinEdit_AxisID, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // labelControl_AxisID
            // 
            resources.ApplyResources(this.labelControl_AxisID, "labelControl_AxisID");
            this.labelControl_AxisID.Name = "labelControl_AxisID";
            // 
            // spinEdit_AxisID
            // 
            resources.ApplyResources(this.spinEdit_AxisID, "spinEdit_AxisID");
            this.spinEdit_AxisID.Name = "spinEdit_AxisID";
            this.spinEdit_AxisID.Properties.Appearance.Options.UseTextOptions = true;
            this.spinEdit_AxisID.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.spinEdit_AxisID.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEdit_AxisID.Properties.Buttons"))))});
            this.spinEdit_AxisID.Properties.IsFloatValue = false;
            this.spinEdit_AxisID.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.spinEdit_AxisID.Properties.MaskSettings.Set("mask", "[0-9]+");
            this.spinEdit_AxisID.Properties.ValidateOnEnterKey = true;
            // 
            // XtraUserControl_ID
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_ID";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit_AxisID.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl labelControl_AxisID;
        private DevExpress.XtraEditors.SpinEdit spinEdit_AxisID;
    }
}
