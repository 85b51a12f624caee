namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    partial class XtraUserControl_EncoderPage
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary> 
        /// 已經使用過的任何資源，清除所有受控資源。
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_EncoderPage));
            this.groupControl_Properties = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.xtraUserControl_EncoderModeSetting1 = new PelreLin.Component.Motion.Axis.UI.View.XtraUserControl_EncoderModeSetting();
            this.xtraUserControl_AxisType1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_AxisType();
            this.xtraUserControl_Identification1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_Identification();
            this.xtraUserControl_ID1 = new PelreLin.Component.Motion.Axis.UI.View.XtraUserControl_ID();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_Properties)).BeginInit();
            this.groupControl_Properties.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupControl_Properties
            // 
            this.groupControl_Properties.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupControl_Properties, "groupControl_Properties");
            this.groupControl_Properties.Name = "groupControl_Properties";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.xtraUserControl_AxisType1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.xtraUserControl_Identification1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.xtraUserControl_ID1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.xtraUserControl_EncoderModeSetting1, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // xtraUserControl_EncoderModeSetting1
            // 
            resources.ApplyResources(this.xtraUserControl_EncoderModeSetting1, "xtraUserControl_EncoderModeSetting1");
            this.xtraUserControl_EncoderModeSetting1.Name = "xtraUserControl_EncoderModeSetting1";
            this.tableLayoutPanel1.SetRowSpan(this.xtraUserControl_EncoderModeSetting1, 2);
            // 
            // xtraUserControl_AxisType1
            // 
            resources.ApplyResources(this.xtraUserControl_AxisType1, "xtraUserControl_AxisType1");
            this.xtraUserControl_AxisType1.Name = "xtraUserControl_AxisType1";
            // 
            // xtraUserControl_Identification1
            // 
            resources.ApplyResources(this.xtraUserControl_Identification1, "xtraUserControl_Identification1");
            this.xtraUserControl_Identification1.Name = "xtraUserControl_Identification1";
            // 
            // xtraUserControl_ID1
            // 
            resources.ApplyResources(this.xtraUserControl_ID1, "xtraUserControl_ID1");
            this.xtraUserControl_ID1.Name = "xtraUserControl_ID1";
            // 
            // XtraUserControl_EncoderPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupControl_Properties);
            this.Name = "XtraUserControl_EncoderPage";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_Properties)).EndInit();
            this.groupControl_Properties.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Component.Motion.Axis.UI.View.XtraUserControl_ID xtraUserControl_ID1;
        private Component.Motion.Axis.UI.XtraUserControl_Identification xtraUserControl_Identification1;
        private Component.Motion.Axis.UI.XtraUserControl_AxisType xtraUserControl_AxisType1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.GroupControl groupControl_Properties;
        private Component.Motion.Axis.UI.View.XtraUserControl_EncoderModeSetting xtraUserControl_EncoderModeSetting1;
    }
}
