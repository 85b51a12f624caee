namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    internal partial class XtraUserControl_UnitAndTransmissionMechanismPage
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
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_UnitAndTransmissionMechanismPage));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.TextEdit_Modulo = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_ModuloUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Modulo = new DevExpress.XtraEditors.LabelControl();
            this.xtraUserControl_TransmissionMechanismSetting1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_TransmissionMechanismSetting();
            this.xtraUserControl_SoftwareLimitSetting1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_SoftwareLimitSetting();
            this.xtraUserControl_UnitSelect1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_UnitSelect();
            this.xtraUserControl_AxisFormSelect1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_MotorTypeSelection();
            this.groupControl_AxisFormAndUnit = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControl_SoftwareLimitation = new DevExpress.XtraEditors.GroupControl();
            this.groupControl_TransmissionMechanism = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Modulo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_AxisFormAndUnit)).BeginInit();
            this.groupControl_AxisFormAndUnit.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_SoftwareLimitation)).BeginInit();
            this.groupControl_SoftwareLimitation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_TransmissionMechanism)).BeginInit();
            this.groupControl_TransmissionMechanism.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel2.SetColumnSpan(this.tableLayoutPanel1, 2);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_Modulo, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_ModuloUnit, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Modulo, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // TextEdit_Modulo
            // 
            resources.ApplyResources(this.TextEdit_Modulo, "TextEdit_Modulo");
            this.TextEdit_Modulo.Name = "TextEdit_Modulo";
            // 
            // LabelControl_ModuloUnit
            // 
            resources.ApplyResources(this.LabelControl_ModuloUnit, "LabelControl_ModuloUnit");
            this.LabelControl_ModuloUnit.Name = "LabelControl_ModuloUnit";
            // 
            // LabelControl_Modulo
            // 
            resources.ApplyResources(this.LabelControl_Modulo, "LabelControl_Modulo");
            this.LabelControl_Modulo.Name = "LabelControl_Modulo";
            // 
            // xtraUserControl_TransmissionMechanismSetting1
            // 
            resources.ApplyResources(this.xtraUserControl_TransmissionMechanismSetting1, "xtraUserControl_TransmissionMechanismSetting1");
            this.xtraUserControl_TransmissionMechanismSetting1.Name = "xtraUserControl_TransmissionMechanismSetting1";
            // 
            // xtraUserControl_SoftwareLimitSetting1
            // 
            resources.ApplyResources(this.xtraUserControl_SoftwareLimitSetting1, "xtraUserControl_SoftwareLimitSetting1");
            this.xtraUserControl_SoftwareLimitSetting1.Name = "xtraUserControl_SoftwareLimitSetting1";
            // 
            // xtraUserControl_UnitSelect1
            // 
            resources.ApplyResources(this.xtraUserControl_UnitSelect1, "xtraUserControl_UnitSelect1");
            this.xtraUserControl_UnitSelect1.Name = "xtraUserControl_UnitSelect1";
            // 
            // xtraUserControl_AxisFormSelect1
            // 
            resources.ApplyResources(this.xtraUserControl_AxisFormSelect1, "xtraUserControl_AxisFormSelect1");
            this.xtraUserControl_AxisFormSelect1.Name = "xtraUserControl_AxisFormSelect1";
            // 
            // groupControl_AxisFormAndUnit
            // 
            this.groupControl_AxisFormAndUnit.Controls.Add(this.xtraUserControl_UnitSelect1);
            this.groupControl_AxisFormAndUnit.Controls.Add(this.tableLayoutPanel2);
            this.groupControl_AxisFormAndUnit.Controls.Add(this.xtraUserControl_AxisFormSelect1);
            resources.ApplyResources(this.groupControl_AxisFormAndUnit, "groupControl_AxisFormAndUnit");
            this.groupControl_AxisFormAndUnit.Name = "groupControl_AxisFormAndUnit";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // groupControl_SoftwareLimitation
            // 
            this.groupControl_SoftwareLimitation.Controls.Add(this.xtraUserControl_SoftwareLimitSetting1);
            resources.ApplyResources(this.groupControl_SoftwareLimitation, "groupControl_SoftwareLimitation");
            this.groupControl_SoftwareLimitation.Name = "groupControl_SoftwareLimitation";
            // 
            // groupControl_TransmissionMechanism
            // 
            this.groupControl_TransmissionMechanism.Controls.Add(this.xtraUserControl_TransmissionMechanismSetting1);
            resources.ApplyResources(this.groupControl_TransmissionMechanism, "groupControl_TransmissionMechanism");
            this.groupControl_TransmissionMechanism.Name = "groupControl_TransmissionMechanism";
            // 
            // XtraUserControl_UnitAndTransmissionMechanismPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupControl_TransmissionMechanism);
            this.Controls.Add(this.groupControl_SoftwareLimitation);
            this.Controls.Add(this.groupControl_AxisFormAndUnit);
            this.Name = "XtraUserControl_UnitAndTransmissionMechanismPage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Modulo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_AxisFormAndUnit)).EndInit();
            this.groupControl_AxisFormAndUnit.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_SoftwareLimitation)).EndInit();
            this.groupControl_SoftwareLimitation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl_TransmissionMechanism)).EndInit();
            this.groupControl_TransmissionMechanism.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private PelreLin.Component.Motion.Axis.UI.XtraUserControl_TransmissionMechanismSetting xtraUserControl_TransmissionMechanismSetting1;
        private PelreLin.Component.Motion.Axis.UI.XtraUserControl_SoftwareLimitSetting xtraUserControl_SoftwareLimitSetting1;
        private PelreLin.Component.Motion.Axis.UI.XtraUserControl_UnitSelect xtraUserControl_UnitSelect1;
        private PelreLin.Component.Motion.Axis.UI.XtraUserControl_MotorTypeSelection xtraUserControl_AxisFormSelect1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.TextEdit TextEdit_Modulo;
        private DevExpress.XtraEditors.LabelControl LabelControl_ModuloUnit;
        private DevExpress.XtraEditors.LabelControl LabelControl_Modulo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.GroupControl groupControl_AxisFormAndUnit;
        private DevExpress.XtraEditors.GroupControl groupControl_SoftwareLimitation;
        private DevExpress.XtraEditors.GroupControl groupControl_TransmissionMechanism;
    }
}
