namespace PelreLin.Plc.Corner.Motion.Axis.UI
{
    partial class XtraUserControl_BasicSettingCorner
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
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        ///這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_BasicSettingCorner));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControl_Properties = new DevExpress.XtraEditors.GroupControl();
            this.xtraUserControl_AxisUse1 = new Component.Motion.Axis.UI.View.XtraUserControl_AxisUse();
            this.XtraUserControl_VirtualMode1 = new Component.Motion.Axis.UI.View.XtraUserControl_VirtualMode();
            this.xtraUserControl_AxisType1 = new Component.Motion.Axis.UI.XtraUserControl_AxisType();
            this.xtraUserControl_IdentificationServo = new Component.Motion.Axis.UI.XtraUserControl_Identification();
            this.groupControl_BindingDevice = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.XtraUserControl_BindingDrive1 = new Component.Motion.Axis.UI.XtraUserControl_BindingDrive();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_Properties)).BeginInit();
            this.groupControl_Properties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_BindingDevice)).BeginInit();
            this.groupControl_BindingDevice.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupControl_Properties, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupControl_BindingDevice, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // groupControl_Properties
            // 
            this.groupControl_Properties.Controls.Add(this.xtraUserControl_AxisUse1);
            this.groupControl_Properties.Controls.Add(this.XtraUserControl_VirtualMode1);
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
            // XtraUserControl_VirtualMode1
            // 
            resources.ApplyResources(this.XtraUserControl_VirtualMode1, "XtraUserControl_VirtualMode1");
            this.XtraUserControl_VirtualMode1.Name = "XtraUserControl_VirtualMode1";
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
            // groupControl_BindingDevice
            // 
            this.groupControl_BindingDevice.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.groupControl_BindingDevice, "groupControl_BindingDevice");
            this.groupControl_BindingDevice.Name = "groupControl_BindingDevice";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.XtraUserControl_BindingDrive1, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // XtraUserControl_BindingDrive1
            // 
            resources.ApplyResources(this.XtraUserControl_BindingDrive1, "XtraUserControl_BindingDrive1");
            this.XtraUserControl_BindingDrive1.Name = "XtraUserControl_BindingDrive1";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_BasicSettingCorner";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_Properties)).EndInit();
            this.groupControl_Properties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_BindingDevice)).EndInit();
            this.groupControl_BindingDevice.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Component.Motion.Axis.UI.XtraUserControl_Identification xtraUserControl_IdentificationServo;
        private Component.Motion.Axis.UI.XtraUserControl_BindingDrive XtraUserControl_BindingDrive1;
        private Component.Motion.Axis.UI.View.XtraUserControl_VirtualMode XtraUserControl_VirtualMode1;
        private Component.Motion.Axis.UI.XtraUserControl_AxisType xtraUserControl_AxisType1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.GroupControl groupControl_Properties;
        private DevExpress.XtraEditors.GroupControl groupControl_BindingDevice;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Component.Motion.Axis.UI.View.XtraUserControl_AxisUse xtraUserControl_AxisUse1;
    }
}
