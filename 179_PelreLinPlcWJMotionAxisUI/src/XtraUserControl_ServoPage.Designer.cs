namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    partial class XtraUserControl_ServoPage
    {
        /// <summary>
        /// 設計工具所需的變數
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region 元件設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_ServoPage));
            this.xtraUserControl_AxisType1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_AxisType();
            this.xtraUserControl_ID1 = new PelreLin.Component.Motion.Axis.UI.View.XtraUserControl_ID();
            this.xtraUserControl_BindingDrive1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_BindingDrive();
            this.xtraUserControl_Identification1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_Identification();
            this.groupControl_Properties = new DevExpress.XtraEditors.GroupControl();
            this.groupControl_BindignDevice = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.xtraUserControl_IdSelection1 = new PelreLin.Component.Motion.Axis.UI.View.XtraUserControl_IdSelection();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_Properties)).BeginInit();
            this.groupControl_Properties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_BindignDevice)).BeginInit();
            this.groupControl_BindignDevice.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // xtraUserControl_AxisType1
            // 
            resources.ApplyResources(this.xtraUserControl_AxisType1, "xtraUserControl_AxisType1");
            this.xtraUserControl_AxisType1.Name = "xtraUserControl_AxisType1";
            // 
            // xtraUserControl_ID1
            // 
            resources.ApplyResources(this.xtraUserControl_ID1, "xtraUserControl_ID1");
            this.xtraUserControl_ID1.Name = "xtraUserControl_ID1";
            // 
            // xtraUserControl_BindingDrive1
            // 
            resources.ApplyResources(this.xtraUserControl_BindingDrive1, "xtraUserControl_BindingDrive1");
            this.xtraUserControl_BindingDrive1.Name = "xtraUserControl_BindingDrive1";
            // 
            // xtraUserControl_Identification1
            // 
            resources.ApplyResources(this.xtraUserControl_Identification1, "xtraUserControl_Identification1");
            this.xtraUserControl_Identification1.Name = "xtraUserControl_Identification1";
            // 
            // groupControl_Properties
            // 
            this.groupControl_Properties.Controls.Add(this.xtraUserControl_IdSelection1);
            this.groupControl_Properties.Controls.Add(this.xtraUserControl_ID1);
            this.groupControl_Properties.Controls.Add(this.xtraUserControl_Identification1);
            this.groupControl_Properties.Controls.Add(this.xtraUserControl_AxisType1);
            resources.ApplyResources(this.groupControl_Properties, "groupControl_Properties");
            this.groupControl_Properties.Name = "groupControl_Properties";
            // 
            // groupControl_BindignDevice
            // 
            this.groupControl_BindignDevice.Controls.Add(this.xtraUserControl_BindingDrive1);
            resources.ApplyResources(this.groupControl_BindignDevice, "groupControl_BindignDevice");
            this.groupControl_BindignDevice.Name = "groupControl_BindignDevice";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.groupControl_Properties, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.groupControl_BindignDevice, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // xtraUserControl_IdSelection1
            // 
            resources.ApplyResources(this.xtraUserControl_IdSelection1, "xtraUserControl_IdSelection1");
            this.xtraUserControl_IdSelection1.Name = "xtraUserControl_IdSelection1";
            // 
            // XtraUserControl_ServoPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "XtraUserControl_ServoPage";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_Properties)).EndInit();
            this.groupControl_Properties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_BindignDevice)).EndInit();
            this.groupControl_BindignDevice.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private PelreLin.Component.Motion.Axis.UI.XtraUserControl_BindingDrive xtraUserControl_BindingDrive1;
        private PelreLin.Component.Motion.Axis.UI.XtraUserControl_Identification xtraUserControl_Identification1;
        private PelreLin.Component.Motion.Axis.UI.View.XtraUserControl_ID xtraUserControl_ID1;
        private PelreLin.Component.Motion.Axis.UI.XtraUserControl_AxisType xtraUserControl_AxisType1;
        private DevExpress.XtraEditors.GroupControl groupControl_Properties;
        private DevExpress.XtraEditors.GroupControl groupControl_BindignDevice;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private PelreLin.Component.Motion.Axis.UI.View.XtraUserControl_IdSelection xtraUserControl_IdSelection1;
    }
}
