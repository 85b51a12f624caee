namespace PelreLin.Plc.Corner.Motion.Axis.UI.Dialog
{
    partial class XtraForm_ServoGearRatioSettingCornerEx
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_ServoGearRatioSettingCornerEx));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_Setting = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.TextEdit_PulsesRotation = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_UnitNumerator = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_MaxResolution = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_MaxResolution = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_UnitDenominator = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_PulsesRotation = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MotorStroke = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_MotorStroke = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Pulse = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_PerPulse = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_PerPulse = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Unit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_UnitNumerator = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_UnitDenominator = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.dxErrorProvider_UnitNumerator = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_UnitDenominator = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.checkEdit_SpecifyTheNumOfPulsePerServoRev = new DevExpress.XtraEditors.CheckEdit();
            this.xtraTabControl_Pages = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage_NotSpecify = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage_Specify = new DevExpress.XtraTab.XtraTabPage();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButton_Ok = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_Setting2 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.TextEdit_PulsesRotation2 = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_UnitDenominator2 = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_UnitNumerator2 = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_UnitNumerator2 = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_MaxResolution2 = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_MaxResolution2 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_UnitDenominator2 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_PulsesRotation2 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MotorStroke2 = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_MotorStroke2 = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Pulse2 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_PerPulse2 = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_PerPulse2 = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Unit2 = new DevExpress.XtraEditors.LabelControl();
            this.dxErrorProvider_UnitNumerator2 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_UnitDenominator2 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).BeginInit();
            this.GroupControl_Setting.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxResolution.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MotorStroke.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PerPulse.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitNumerator.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitDenominator.Properties)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_UnitNumerator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_UnitDenominator)).BeginInit();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_SpecifyTheNumOfPulsePerServoRev.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl_Pages)).BeginInit();
            this.xtraTabControl_Pages.SuspendLayout();
            this.xtraTabPage_NotSpecify.SuspendLayout();
            this.xtraTabPage_Specify.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting2)).BeginInit();
            this.GroupControl_Setting2.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitDenominator2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitNumerator2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxResolution2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MotorStroke2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PerPulse2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_UnitNumerator2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_UnitDenominator2)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.GroupControl_Setting, 1, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // GroupControl_Setting
            // 
            this.GroupControl_Setting.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.GroupControl_Setting, "GroupControl_Setting");
            this.GroupControl_Setting.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.GroupControl_Setting.Name = "GroupControl_Setting";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_PulsesRotation, 1, 3);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_UnitNumerator, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_MaxResolution, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_MaxResolution, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_UnitDenominator, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_PulsesRotation, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_MotorStroke, 0, 4);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_MotorStroke, 1, 4);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_Pulse, 2, 4);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_PerPulse, 0, 5);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_PerPulse, 1, 5);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_Unit, 2, 5);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_UnitNumerator, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_UnitDenominator, 1, 2);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // TextEdit_PulsesRotation
            // 
            resources.ApplyResources(this.TextEdit_PulsesRotation, "TextEdit_PulsesRotation");
            this.TextEdit_PulsesRotation.Name = "TextEdit_PulsesRotation";
            this.TextEdit_PulsesRotation.Properties.ReadOnly = true;
            this.TextEdit_PulsesRotation.Properties.ValidateOnEnterKey = true;
            this.TextEdit_PulsesRotation.TabStop = false;
            // 
            // LabelControl_UnitNumerator
            // 
            resources.ApplyResources(this.LabelControl_UnitNumerator, "LabelControl_UnitNumerator");
            this.LabelControl_UnitNumerator.Name = "LabelControl_UnitNumerator";
            // 
            // TextEdit_MaxResolution
            // 
            resources.ApplyResources(this.TextEdit_MaxResolution, "TextEdit_MaxResolution");
            this.TextEdit_MaxResolution.Name = "TextEdit_MaxResolution";
            this.TextEdit_MaxResolution.Properties.ReadOnly = true;
            this.TextEdit_MaxResolution.Properties.ValidateOnEnterKey = true;
            this.TextEdit_MaxResolution.TabStop = false;
            // 
            // LabelControl_MaxResolution
            // 
            resources.ApplyResources(this.LabelControl_MaxResolution, "LabelControl_MaxResolution");
            this.LabelControl_MaxResolution.Name = "LabelControl_MaxResolution";
            // 
            // LabelControl_UnitDenominator
            // 
            resources.ApplyResources(this.LabelControl_UnitDenominator, "LabelControl_UnitDenominator");
            this.LabelControl_UnitDenominator.Name = "LabelControl_UnitDenominator";
            // 
            // LabelControl_PulsesRotation
            // 
            resources.ApplyResources(this.LabelControl_PulsesRotation, "LabelControl_PulsesRotation");
            this.LabelControl_PulsesRotation.Name = "LabelControl_PulsesRotation";
            // 
            // LabelControl_MotorStroke
            // 
            resources.ApplyResources(this.LabelControl_MotorStroke, "LabelControl_MotorStroke");
            this.LabelControl_MotorStroke.Name = "LabelControl_MotorStroke";
            // 
            // TextEdit_MotorStroke
            // 
            resources.ApplyResources(this.TextEdit_MotorStroke, "TextEdit_MotorStroke");
            this.TextEdit_MotorStroke.Name = "TextEdit_MotorStroke";
            this.TextEdit_MotorStroke.Properties.ReadOnly = true;
            this.TextEdit_MotorStroke.TabStop = false;
            // 
            // LabelControl_Pulse
            // 
            resources.ApplyResources(this.LabelControl_Pulse, "LabelControl_Pulse");
            this.LabelControl_Pulse.Name = "LabelControl_Pulse";
            // 
            // LabelControl_PerPulse
            // 
            resources.ApplyResources(this.LabelControl_PerPulse, "LabelControl_PerPulse");
            this.LabelControl_PerPulse.Name = "LabelControl_PerPulse";
            // 
            // TextEdit_PerPulse
            // 
            resources.ApplyResources(this.TextEdit_PerPulse, "TextEdit_PerPulse");
            this.TextEdit_PerPulse.Name = "TextEdit_PerPulse";
            this.TextEdit_PerPulse.Properties.ReadOnly = true;
            this.TextEdit_PerPulse.TabStop = false;
            // 
            // LabelControl_Unit
            // 
            resources.ApplyResources(this.LabelControl_Unit, "LabelControl_Unit");
            this.LabelControl_Unit.Name = "LabelControl_Unit";
            // 
            // TextEdit_UnitNumerator
            // 
            resources.ApplyResources(this.TextEdit_UnitNumerator, "TextEdit_UnitNumerator");
            this.TextEdit_UnitNumerator.Name = "TextEdit_UnitNumerator";
            this.TextEdit_UnitNumerator.Properties.ReadOnly = true;
            // 
            // TextEdit_UnitDenominator
            // 
            resources.ApplyResources(this.TextEdit_UnitDenominator, "TextEdit_UnitDenominator");
            this.TextEdit_UnitDenominator.Name = "TextEdit_UnitDenominator";
            this.TextEdit_UnitDenominator.Properties.ReadOnly = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // dxErrorProvider_UnitNumerator
            // 
            this.dxErrorProvider_UnitNumerator.ContainerControl = this;
            // 
            // dxErrorProvider_UnitDenominator
            // 
            this.dxErrorProvider_UnitDenominator.ContainerControl = this;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel7, 1, 3);
            this.tableLayoutPanel5.Controls.Add(this.checkEdit_SpecifyTheNumOfPulsePerServoRev, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.xtraTabControl_Pages, 0, 2);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // checkEdit_SpecifyTheNumOfPulsePerServoRev
            // 
            resources.ApplyResources(this.checkEdit_SpecifyTheNumOfPulsePerServoRev, "checkEdit_SpecifyTheNumOfPulsePerServoRev");
            this.checkEdit_SpecifyTheNumOfPulsePerServoRev.Name = "checkEdit_SpecifyTheNumOfPulsePerServoRev";
            this.checkEdit_SpecifyTheNumOfPulsePerServoRev.Properties.Caption = resources.GetString("checkEdit_SpecifyTheNumOfPulsePerServoRev.Properties.Caption");
            // 
            // xtraTabControl_Pages
            // 
            this.tableLayoutPanel5.SetColumnSpan(this.xtraTabControl_Pages, 3);
            resources.ApplyResources(this.xtraTabControl_Pages, "xtraTabControl_Pages");
            this.xtraTabControl_Pages.Name = "xtraTabControl_Pages";
            this.xtraTabControl_Pages.SelectedTabPage = this.xtraTabPage_NotSpecify;
            this.xtraTabControl_Pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage_NotSpecify,
            this.xtraTabPage_Specify});
            // 
            // xtraTabPage_NotSpecify
            // 
            this.xtraTabPage_NotSpecify.Controls.Add(this.tableLayoutPanel1);
            this.xtraTabPage_NotSpecify.Name = "xtraTabPage_NotSpecify";
            resources.ApplyResources(this.xtraTabPage_NotSpecify, "xtraTabPage_NotSpecify");
            // 
            // xtraTabPage_Specify
            // 
            this.xtraTabPage_Specify.Controls.Add(this.tableLayoutPanel6);
            this.xtraTabPage_Specify.Name = "xtraTabPage_Specify";
            resources.ApplyResources(this.xtraTabPage_Specify, "xtraTabPage_Specify");
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.tableLayoutPanel8, 0, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.simpleButton_Ok, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.simpleButton_Cancel, 3, 0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // simpleButton_Ok
            // 
            this.simpleButton_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.simpleButton_Ok, "simpleButton_Ok");
            this.simpleButton_Ok.Name = "simpleButton_Ok";
            this.simpleButton_Ok.Click += new System.EventHandler(this.SimpleButton_Ok_Click);
            // 
            // simpleButton_Cancel
            // 
            this.simpleButton_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.simpleButton_Cancel, "simpleButton_Cancel");
            this.simpleButton_Cancel.Name = "simpleButton_Cancel";
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.GroupControl_Setting2, 1, 1);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // GroupControl_Setting2
            // 
            this.GroupControl_Setting2.Controls.Add(this.tableLayoutPanel9);
            resources.ApplyResources(this.GroupControl_Setting2, "GroupControl_Setting2");
            this.GroupControl_Setting2.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.GroupControl_Setting2.Name = "GroupControl_Setting2";
            // 
            // tableLayoutPanel9
            // 
            resources.ApplyResources(this.tableLayoutPanel9, "tableLayoutPanel9");
            this.tableLayoutPanel9.Controls.Add(this.TextEdit_PulsesRotation2, 1, 3);
            this.tableLayoutPanel9.Controls.Add(this.TextEdit_UnitDenominator2, 1, 2);
            this.tableLayoutPanel9.Controls.Add(this.TextEdit_UnitNumerator2, 1, 1);
            this.tableLayoutPanel9.Controls.Add(this.LabelControl_UnitNumerator2, 0, 1);
            this.tableLayoutPanel9.Controls.Add(this.TextEdit_MaxResolution2, 1, 0);
            this.tableLayoutPanel9.Controls.Add(this.LabelControl_MaxResolution2, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.LabelControl_UnitDenominator2, 0, 2);
            this.tableLayoutPanel9.Controls.Add(this.LabelControl_PulsesRotation2, 0, 3);
            this.tableLayoutPanel9.Controls.Add(this.LabelControl_MotorStroke2, 0, 4);
            this.tableLayoutPanel9.Controls.Add(this.TextEdit_MotorStroke2, 1, 4);
            this.tableLayoutPanel9.Controls.Add(this.LabelControl_Pulse2, 2, 4);
            this.tableLayoutPanel9.Controls.Add(this.LabelControl_PerPulse2, 0, 5);
            this.tableLayoutPanel9.Controls.Add(this.TextEdit_PerPulse2, 1, 5);
            this.tableLayoutPanel9.Controls.Add(this.LabelControl_Unit2, 2, 5);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            // 
            // TextEdit_PulsesRotation2
            // 
            resources.ApplyResources(this.TextEdit_PulsesRotation2, "TextEdit_PulsesRotation2");
            this.TextEdit_PulsesRotation2.Name = "TextEdit_PulsesRotation2";
            this.TextEdit_PulsesRotation2.Properties.ValidateOnEnterKey = true;
            this.TextEdit_PulsesRotation2.TabStop = false;
            // 
            // TextEdit_UnitDenominator2
            // 
            resources.ApplyResources(this.TextEdit_UnitDenominator2, "TextEdit_UnitDenominator2");
            this.TextEdit_UnitDenominator2.Name = "TextEdit_UnitDenominator2";
            this.TextEdit_UnitDenominator2.Properties.ReadOnly = true;
            this.TextEdit_UnitDenominator2.Properties.ValidateOnEnterKey = true;
            this.TextEdit_UnitDenominator2.TabStop = false;
            // 
            // TextEdit_UnitNumerator2
            // 
            resources.ApplyResources(this.TextEdit_UnitNumerator2, "TextEdit_UnitNumerator2");
            this.TextEdit_UnitNumerator2.Name = "TextEdit_UnitNumerator2";
            this.TextEdit_UnitNumerator2.Properties.ReadOnly = true;
            this.TextEdit_UnitNumerator2.Properties.ValidateOnEnterKey = true;
            this.TextEdit_UnitNumerator2.TabStop = false;
            // 
            // LabelControl_UnitNumerator2
            // 
            resources.ApplyResources(this.LabelControl_UnitNumerator2, "LabelControl_UnitNumerator2");
            this.LabelControl_UnitNumerator2.Name = "LabelControl_UnitNumerator2";
            // 
            // TextEdit_MaxResolution2
            // 
            resources.ApplyResources(this.TextEdit_MaxResolution2, "TextEdit_MaxResolution2");
            this.TextEdit_MaxResolution2.Name = "TextEdit_MaxResolution2";
            this.TextEdit_MaxResolution2.Properties.ReadOnly = true;
            this.TextEdit_MaxResolution2.Properties.ValidateOnEnterKey = true;
            this.TextEdit_MaxResolution2.TabStop = false;
            // 
            // LabelControl_MaxResolution2
            // 
            resources.ApplyResources(this.LabelControl_MaxResolution2, "LabelControl_MaxResolution2");
            this.LabelControl_MaxResolution2.Name = "LabelControl_MaxResolution2";
            // 
            // LabelControl_UnitDenominator2
            // 
            resources.ApplyResources(this.LabelControl_UnitDenominator2, "LabelControl_UnitDenominator2");
            this.LabelControl_UnitDenominator2.Name = "LabelControl_UnitDenominator2";
            // 
            // LabelControl_PulsesRotation2
            // 
            resources.ApplyResources(this.LabelControl_PulsesRotation2, "LabelControl_PulsesRotation2");
            this.LabelControl_PulsesRotation2.Name = "LabelControl_PulsesRotation2";
            // 
            // LabelControl_MotorStroke2
            // 
            resources.ApplyResources(this.LabelControl_MotorStroke2, "LabelControl_MotorStroke2");
            this.LabelControl_MotorStroke2.Name = "LabelControl_MotorStroke2";
            // 
            // TextEdit_MotorStroke2
            // 
            resources.ApplyResources(this.TextEdit_MotorStroke2, "TextEdit_MotorStroke2");
            this.TextEdit_MotorStroke2.Name = "TextEdit_MotorStroke2";
            this.TextEdit_MotorStroke2.Properties.ReadOnly = true;
            this.TextEdit_MotorStroke2.TabStop = false;
            // 
            // LabelControl_Pulse2
            // 
            resources.ApplyResources(this.LabelControl_Pulse2, "LabelControl_Pulse2");
            this.LabelControl_Pulse2.Name = "LabelControl_Pulse2";
            // 
            // LabelControl_PerPulse2
            // 
            resources.ApplyResources(this.LabelControl_PerPulse2, "LabelControl_PerPulse2");
            this.LabelControl_PerPulse2.Name = "LabelControl_PerPulse2";
            // 
            // TextEdit_PerPulse2
            // 
            resources.ApplyResources(this.TextEdit_PerPulse2, "TextEdit_PerPulse2");
            this.TextEdit_PerPulse2.Name = "TextEdit_PerPulse2";
            this.TextEdit_PerPulse2.Properties.ReadOnly = true;
            this.TextEdit_PerPulse2.TabStop = false;
            // 
            // LabelControl_Unit2
            // 
            resources.ApplyResources(this.LabelControl_Unit2, "LabelControl_Unit2");
            this.LabelControl_Unit2.Name = "LabelControl_Unit2";
            // 
            // dxErrorProvider_UnitNumerator2
            // 
            this.dxErrorProvider_UnitNumerator2.ContainerControl = this;
            // 
            // dxErrorProvider_UnitDenominator2
            // 
            this.dxErrorProvider_UnitDenominator2.ContainerControl = this;
            // 
            // XtraForm_ServoGearRatioSettingCornerEx
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel5);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "XtraForm_ServoGearRatioSettingCornerEx";
            this.TopMost = true;
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).EndInit();
            this.GroupControl_Setting.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxResolution.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MotorStroke.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PerPulse.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitNumerator.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitDenominator.Properties)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_UnitNumerator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_UnitDenominator)).EndInit();
            this.tableLayoutPanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_SpecifyTheNumOfPulsePerServoRev.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl_Pages)).EndInit();
            this.xtraTabControl_Pages.ResumeLayout(false);
            this.xtraTabPage_NotSpecify.ResumeLayout(false);
            this.xtraTabPage_Specify.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting2)).EndInit();
            this.GroupControl_Setting2.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            this.tableLayoutPanel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitDenominator2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitNumerator2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxResolution2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MotorStroke2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PerPulse2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_UnitNumerator2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_UnitDenominator2)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.GroupControl GroupControl_Setting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.TextEdit TextEdit_PulsesRotation;
        private DevExpress.XtraEditors.LabelControl LabelControl_UnitNumerator;
        private DevExpress.XtraEditors.TextEdit TextEdit_MaxResolution;
        private DevExpress.XtraEditors.LabelControl LabelControl_MaxResolution;
        private DevExpress.XtraEditors.LabelControl LabelControl_UnitDenominator;
        private DevExpress.XtraEditors.LabelControl LabelControl_PulsesRotation;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl LabelControl_MotorStroke;
        private DevExpress.XtraEditors.TextEdit TextEdit_MotorStroke;
        private DevExpress.XtraEditors.LabelControl LabelControl_Pulse;
        private DevExpress.XtraEditors.LabelControl LabelControl_PerPulse;
        private DevExpress.XtraEditors.TextEdit TextEdit_PerPulse;
        private DevExpress.XtraEditors.LabelControl LabelControl_Unit;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_UnitNumerator;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_UnitDenominator;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private DevExpress.XtraEditors.CheckEdit checkEdit_SpecifyTheNumOfPulsePerServoRev;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl_Pages;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_NotSpecify;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage_Specify;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Ok;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Cancel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private DevExpress.XtraEditors.GroupControl GroupControl_Setting2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private DevExpress.XtraEditors.TextEdit TextEdit_PulsesRotation2;
        private DevExpress.XtraEditors.TextEdit TextEdit_UnitDenominator2;
        private DevExpress.XtraEditors.TextEdit TextEdit_UnitNumerator2;
        private DevExpress.XtraEditors.LabelControl LabelControl_UnitNumerator2;
        private DevExpress.XtraEditors.TextEdit TextEdit_MaxResolution2;
        private DevExpress.XtraEditors.LabelControl LabelControl_MaxResolution2;
        private DevExpress.XtraEditors.LabelControl LabelControl_UnitDenominator2;
        private DevExpress.XtraEditors.LabelControl LabelControl_PulsesRotation2;
        private DevExpress.XtraEditors.LabelControl LabelControl_MotorStroke2;
        private DevExpress.XtraEditors.TextEdit TextEdit_MotorStroke2;
        private DevExpress.XtraEditors.LabelControl LabelControl_Pulse2;
        private DevExpress.XtraEditors.LabelControl LabelControl_PerPulse2;
        private DevExpress.XtraEditors.TextEdit TextEdit_PerPulse2;
        private DevExpress.XtraEditors.LabelControl LabelControl_Unit2;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_UnitNumerator2;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_UnitDenominator2;
        private DevExpress.XtraEditors.TextEdit TextEdit_UnitNumerator;
        private DevExpress.XtraEditors.TextEdit TextEdit_UnitDenominator;
    }
}
