namespace PelreLin.Component.Motion.ECam.UI.UserControl
{
    partial class XtraUserControl_WarningLimitSetting
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            ReleaseEvent();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_WarningLimitSetting));
            this.DxErrorProvider_PosLowerLimit = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.DxErrorProvider_PosUpperLimit = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.DxErrorProvider_VelLowerLimit = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.DxErrorProvider_VelUpperLimit = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.DxErrorProvider_AccLowerLimit = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.DxErrorProvider_AccUpperLimit = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.DxErrorProvider_JerkLowerLimit = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.DxErrorProvider_JerkUpperLimit = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.GroupControl_LimitSetting = new DevExpress.XtraEditors.GroupControl();
            this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_PosLowerLimit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_VelLowerLimit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_PosUpperLimit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_VelUpperLimit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_PosLowerLimit = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_VelLowerLimit = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_PosUpperLimit = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_VelUpperLimit = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_AccLowerLimit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_AccUpperLimit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_AccLowerLimit = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_AccUpperLimit = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_JerkLowerLimit = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_JerkUpperLimit = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_JerkLowerLimit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_JerkUpperLimit = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_PosLowerLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_PosUpperLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_VelLowerLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_VelUpperLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_AccLowerLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_AccUpperLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_JerkLowerLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_JerkUpperLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_LimitSetting)).BeginInit();
            this.GroupControl_LimitSetting.SuspendLayout();
            this.TableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PosLowerLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_VelLowerLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PosUpperLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_VelUpperLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_AccLowerLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_AccUpperLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_JerkLowerLimit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_JerkUpperLimit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // DxErrorProvider_PosLowerLimit
            // 
            this.DxErrorProvider_PosLowerLimit.ContainerControl = this;
            // 
            // DxErrorProvider_PosUpperLimit
            // 
            this.DxErrorProvider_PosUpperLimit.ContainerControl = this;
            // 
            // DxErrorProvider_VelLowerLimit
            // 
            this.DxErrorProvider_VelLowerLimit.ContainerControl = this;
            // 
            // DxErrorProvider_VelUpperLimit
            // 
            this.DxErrorProvider_VelUpperLimit.ContainerControl = this;
            // 
            // DxErrorProvider_AccLowerLimit
            // 
            this.DxErrorProvider_AccLowerLimit.ContainerControl = this;
            // 
            // DxErrorProvider_AccUpperLimit
            // 
            this.DxErrorProvider_AccUpperLimit.ContainerControl = this;
            // 
            // DxErrorProvider_JerkLowerLimit
            // 
            this.DxErrorProvider_JerkLowerLimit.ContainerControl = this;
            // 
            // DxErrorProvider_JerkUpperLimit
            // 
            this.DxErrorProvider_JerkUpperLimit.ContainerControl = this;
            // 
            // GroupControl_LimitSetting
            // 
            this.GroupControl_LimitSetting.Controls.Add(this.TableLayoutPanel1);
            resources.ApplyResources(this.GroupControl_LimitSetting, "GroupControl_LimitSetting");
            this.GroupControl_LimitSetting.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.GroupControl_LimitSetting.Name = "GroupControl_LimitSetting";
            // 
            // TableLayoutPanel1
            // 
            resources.ApplyResources(this.TableLayoutPanel1, "TableLayoutPanel1");
            this.TableLayoutPanel1.Controls.Add(this.LabelControl_PosLowerLimit, 0, 1);
            this.TableLayoutPanel1.Controls.Add(this.LabelControl_VelLowerLimit, 0, 2);
            this.TableLayoutPanel1.Controls.Add(this.LabelControl_PosUpperLimit, 2, 1);
            this.TableLayoutPanel1.Controls.Add(this.LabelControl_VelUpperLimit, 2, 2);
            this.TableLayoutPanel1.Controls.Add(this.TextEdit_PosLowerLimit, 1, 1);
            this.TableLayoutPanel1.Controls.Add(this.TextEdit_VelLowerLimit, 1, 2);
            this.TableLayoutPanel1.Controls.Add(this.TextEdit_PosUpperLimit, 3, 1);
            this.TableLayoutPanel1.Controls.Add(this.TextEdit_VelUpperLimit, 3, 2);
            this.TableLayoutPanel1.Controls.Add(this.LabelControl_AccLowerLimit, 0, 3);
            this.TableLayoutPanel1.Controls.Add(this.LabelControl_AccUpperLimit, 2, 3);
            this.TableLayoutPanel1.Controls.Add(this.TextEdit_AccLowerLimit, 1, 3);
            this.TableLayoutPanel1.Controls.Add(this.TextEdit_AccUpperLimit, 3, 3);
            this.TableLayoutPanel1.Controls.Add(this.TextEdit_JerkLowerLimit, 1, 4);
            this.TableLayoutPanel1.Controls.Add(this.TextEdit_JerkUpperLimit, 3, 4);
            this.TableLayoutPanel1.Controls.Add(this.LabelControl_JerkLowerLimit, 0, 4);
            this.TableLayoutPanel1.Controls.Add(this.LabelControl_JerkUpperLimit, 2, 4);
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            // 
            // LabelControl_PosLowerLimit
            // 
            resources.ApplyResources(this.LabelControl_PosLowerLimit, "LabelControl_PosLowerLimit");
            this.LabelControl_PosLowerLimit.Name = "LabelControl_PosLowerLimit";
            // 
            // LabelControl_VelLowerLimit
            // 
            resources.ApplyResources(this.LabelControl_VelLowerLimit, "LabelControl_VelLowerLimit");
            this.LabelControl_VelLowerLimit.Name = "LabelControl_VelLowerLimit";
            // 
            // LabelControl_PosUpperLimit
            // 
            resources.ApplyResources(this.LabelControl_PosUpperLimit, "LabelControl_PosUpperLimit");
            this.LabelControl_PosUpperLimit.Name = "LabelControl_PosUpperLimit";
            // 
            // LabelControl_VelUpperLimit
            // 
            resources.ApplyResources(this.LabelControl_VelUpperLimit, "LabelControl_VelUpperLimit");
            this.LabelControl_VelUpperLimit.Name = "LabelControl_VelUpperLimit";
            // 
            // TextEdit_PosLowerLimit
            // 
            resources.ApplyResources(this.TextEdit_PosLowerLimit, "TextEdit_PosLowerLimit");
            this.TextEdit_PosLowerLimit.Name = "TextEdit_PosLowerLimit";
            this.TextEdit_PosLowerLimit.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_VelLowerLimit
            // 
            resources.ApplyResources(this.TextEdit_VelLowerLimit, "TextEdit_VelLowerLimit");
            this.TextEdit_VelLowerLimit.Name = "TextEdit_VelLowerLimit";
            this.TextEdit_VelLowerLimit.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_PosUpperLimit
            // 
            resources.ApplyResources(this.TextEdit_PosUpperLimit, "TextEdit_PosUpperLimit");
            this.TextEdit_PosUpperLimit.Name = "TextEdit_PosUpperLimit";
            this.TextEdit_PosUpperLimit.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_VelUpperLimit
            // 
            resources.ApplyResources(this.TextEdit_VelUpperLimit, "TextEdit_VelUpperLimit");
            this.TextEdit_VelUpperLimit.Name = "TextEdit_VelUpperLimit";
            this.TextEdit_VelUpperLimit.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_AccLowerLimit
            // 
            resources.ApplyResources(this.LabelControl_AccLowerLimit, "LabelControl_AccLowerLimit");
            this.LabelControl_AccLowerLimit.Name = "LabelControl_AccLowerLimit";
            // 
            // LabelControl_AccUpperLimit
            // 
            resources.ApplyResources(this.LabelControl_AccUpperLimit, "LabelControl_AccUpperLimit");
            this.LabelControl_AccUpperLimit.Name = "LabelControl_AccUpperLimit";
            // 
            // TextEdit_AccLowerLimit
            // 
            resources.ApplyResources(this.TextEdit_AccLowerLimit, "TextEdit_AccLowerLimit");
            this.TextEdit_AccLowerLimit.Name = "TextEdit_AccLowerLimit";
            // 
            // TextEdit_AccUpperLimit
            // 
            resources.ApplyResources(this.TextEdit_AccUpperLimit, "TextEdit_AccUpperLimit");
            this.TextEdit_AccUpperLimit.Name = "TextEdit_AccUpperLimit";
            // 
            // TextEdit_JerkLowerLimit
            // 
            resources.ApplyResources(this.TextEdit_JerkLowerLimit, "TextEdit_JerkLowerLimit");
            this.TextEdit_JerkLowerLimit.Name = "TextEdit_JerkLowerLimit";
            // 
            // TextEdit_JerkUpperLimit
            // 
            resources.ApplyResources(this.TextEdit_JerkUpperLimit, "TextEdit_JerkUpperLimit");
            this.TextEdit_JerkUpperLimit.Name = "TextEdit_JerkUpperLimit";
            // 
            // LabelControl_JerkLowerLimit
            // 
            resources.ApplyResources(this.LabelControl_JerkLowerLimit, "LabelControl_JerkLowerLimit");
            this.LabelControl_JerkLowerLimit.Name = "LabelControl_JerkLowerLimit";
            // 
            // LabelControl_JerkUpperLimit
            // 
            resources.ApplyResources(this.LabelControl_JerkUpperLimit, "LabelControl_JerkUpperLimit");
            this.LabelControl_JerkUpperLimit.Name = "LabelControl_JerkUpperLimit";
            // 
            // XtraUserControl_WarningLimitSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupControl_LimitSetting);
            this.Name = "XtraUserControl_WarningLimitSetting";
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_PosLowerLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_PosUpperLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_VelLowerLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_VelUpperLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_AccLowerLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_AccUpperLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_JerkLowerLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DxErrorProvider_JerkUpperLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_LimitSetting)).EndInit();
            this.GroupControl_LimitSetting.ResumeLayout(false);
            this.TableLayoutPanel1.ResumeLayout(false);
            this.TableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PosLowerLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_VelLowerLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PosUpperLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_VelUpperLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_AccLowerLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_AccUpperLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_JerkLowerLimit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_JerkUpperLimit.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider DxErrorProvider_PosLowerLimit;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider DxErrorProvider_PosUpperLimit;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider DxErrorProvider_VelLowerLimit;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider DxErrorProvider_VelUpperLimit;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider DxErrorProvider_AccLowerLimit;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider DxErrorProvider_AccUpperLimit;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider DxErrorProvider_JerkLowerLimit;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider DxErrorProvider_JerkUpperLimit;
        private DevExpress.XtraEditors.GroupControl GroupControl_LimitSetting;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl LabelControl_PosLowerLimit;
        private DevExpress.XtraEditors.LabelControl LabelControl_VelLowerLimit;
        private DevExpress.XtraEditors.LabelControl LabelControl_PosUpperLimit;
        private DevExpress.XtraEditors.LabelControl LabelControl_VelUpperLimit;
        private DevExpress.XtraEditors.TextEdit TextEdit_PosLowerLimit;
        private DevExpress.XtraEditors.TextEdit TextEdit_VelLowerLimit;
        private DevExpress.XtraEditors.TextEdit TextEdit_PosUpperLimit;
        private DevExpress.XtraEditors.TextEdit TextEdit_VelUpperLimit;
        private DevExpress.XtraEditors.LabelControl LabelControl_AccLowerLimit;
        private DevExpress.XtraEditors.LabelControl LabelControl_AccUpperLimit;
        private DevExpress.XtraEditors.TextEdit TextEdit_AccLowerLimit;
        private DevExpress.XtraEditors.TextEdit TextEdit_AccUpperLimit;
        private DevExpress.XtraEditors.TextEdit TextEdit_JerkLowerLimit;
        private DevExpress.XtraEditors.TextEdit TextEdit_JerkUpperLimit;
        private DevExpress.XtraEditors.LabelControl LabelControl_JerkLowerLimit;
        private DevExpress.XtraEditors.LabelControl LabelControl_JerkUpperLimit;
    }
}
