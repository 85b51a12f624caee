namespace PelreLin.Plc.Corner.Motion.Axis.UI.View
{
    partial class XtraUserControl_BasicSettingEncoder
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">若應該處置受控資源則為 true，否則為 false。</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_BasicSettingEncoder));
            this.groupControl_Properties = new DevExpress.XtraEditors.GroupControl();
            this.xtraUserControl_AxisUse1 = new Component.Motion.Axis.UI.View.XtraUserControl_AxisUse();
            this.xtraUserControl_AxisType1 = new Component.Motion.Axis.UI.XtraUserControl_AxisType();
            this.xtraUserControl_IdentificationServo = new Component.Motion.Axis.UI.XtraUserControl_Identification();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.xtraUserControl_EncoderModeSetting1 = new Component.Motion.Axis.UI.View.XtraUserControl_EncoderModeSetting();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_Properties)).BeginInit();
            this.groupControl_Properties.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupControl_Properties
            // 
            this.groupControl_Properties.Controls.Add(this.xtraUserControl_AxisUse1);
            this.groupControl_Properties.Controls.Add(this.xtraUserControl_AxisType1);
            this.groupControl_Properties.Controls.Add(this.xtraUserControl_IdentificationServo);
            resources.ApplyResources(this.groupControl_Properties, "groupControl_Properties");
            this.groupControl_Properties.Name = "groupControl_Properties";
            // 
            // xtraUserControl_AxisUse1
            // 
            resources.ApplyResources(this.xtraUserControl_AxisUse1, "xtraUserControl_AxisUse1");
            this.xtraUserControl_AxisUse1.Name = "xtraUserControl_AxisUse1";
            // 
            // xtraUserControl_AxisType1
            // 
            resources.ApplyResources(this.xtraUserControl_AxisType1, "xtraUserControl_AxisType1");
            this.xtraUserControl_AxisType1.Name = "xtraUserControl_AxisType1";
            // 
            // xtraUserControl_IdentificationServo
            // 
            resources.ApplyResources(this.xtraUserControl_IdentificationServo, "xtraUserControl_IdentificationServo");
            this.xtraUserControl_IdentificationServo.Name = "xtraUserControl_IdentificationServo";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupControl_Properties, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupControl1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.xtraUserControl_EncoderModeSetting1);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Name = "groupControl1";
            // 
            // xtraUserControl_EncoderModeSetting1
            // 
            resources.ApplyResources(this.xtraUserControl_EncoderModeSetting1, "xtraUserControl_EncoderModeSetting1");
            this.xtraUserControl_EncoderModeSetting1.Name = "xtraUserControl_EncoderModeSetting1";
            // 
            // XtraUserControl_BasicSettingEncoder
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_BasicSettingEncoder";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_Properties)).EndInit();
            this.groupControl_Properties.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.GroupControl groupControl_Properties;
        private Component.Motion.Axis.UI.XtraUserControl_AxisType xtraUserControl_AxisType1;
        private Component.Motion.Axis.UI.XtraUserControl_Identification xtraUserControl_IdentificationServo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private Component.Motion.Axis.UI.View.XtraUserControl_EncoderModeSetting xtraUserControl_EncoderModeSetting1;
        private Component.Motion.Axis.UI.View.XtraUserControl_AxisUse xtraUserControl_AxisUse1;
    }
}
