using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel;

namespace PelreLin.Plc.Corner.Motion.Axis.UI
{
    internal class XtraUserControl_MotionParameterSetting : PelreLin.Component.Common.UI.XtraUserControlBase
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_MotionParameterSetting));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.TextEdit_TargetVelocity = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_TargetVelocity = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_TergetVelicityRPM = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_TargetVelocityRPMUnit = new DevExpress.XtraEditors.LabelControl();
            this.pictureEdit8 = new DevExpress.XtraEditors.PictureEdit();
            this.LabelControl_TargetVelocityUnit = new DevExpress.XtraEditors.LabelControl();
            this.XtraUserControl_MotionParameterCurves1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_MotionParameterCurves();
            this.XtraUserControl_AccDecSetting1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_AccDecSetting();
            this.TabelLayoutPanel_Warning = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_WarningVelocityValue = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_WarningVelocityValue = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Percent0 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_WarningAccValue = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_WarningJerkValue = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_WarningAccValue = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_WarningJerkValue = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Percent1 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_WarningPositiveTorqueValue = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_WarningNegativeTorqueVa = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_WarningPositiveTorqueValue = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_WarningNegativeTorqueValue = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_WarningPositiveLag = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_PositiveLagAlarm = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_WarningPositiveLag = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_WarningPositiveLagUnit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_PositiveLagAlarm = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_PositiveLagAlarmUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_WarningDecValue = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_WarningDecValue = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Percent2 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Percent3 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Percent4 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Percent5 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_WarningVelocityUnit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_WarningVelocityShow = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Equal0 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Equal1 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Equal2 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Equal3 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_WarningAccValueUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_WarningDecValueUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_WarningJerkValueUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_WarningAccValueShow = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_WarningDecValueShow = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_WarningJerkValueShow = new DevExpress.XtraEditors.TextEdit();
            this.CheckEdit_WarningVelSwitch = new DevExpress.XtraEditors.CheckEdit();
            this.CheckEdit_WarningAccSwitch = new DevExpress.XtraEditors.CheckEdit();
            this.CheckEdit_WarningDecSwitch = new DevExpress.XtraEditors.CheckEdit();
            this.CheckEdit_WarningJerkSwitch = new DevExpress.XtraEditors.CheckEdit();
            this.CheckEdit_WarningPosTorqueSwitch = new DevExpress.XtraEditors.CheckEdit();
            this.CheckEdit_WarningNegTorqSwitch = new DevExpress.XtraEditors.CheckEdit();
            this.CheckEdit_WarningPosLagSwitch = new DevExpress.XtraEditors.CheckEdit();
            this.CheckEdit_WarningLagAlarm = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_MaxVelocityRPMUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MaxVelocity = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MaxVelUnit = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_MaxVelocity = new DevExpress.XtraEditors.TextEdit();
            this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            this.TextEdit_MaxVelocityRPM = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_MaxAcceleration = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MaxDeceleration = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MaxJerk = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MaxAccelerationUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MaxDecelerationUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MaxJerkUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MaxAccelerationTaccUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MaxDecelerationTaccUnit = new DevExpress.XtraEditors.LabelControl();
            this.pictureEdit4 = new DevExpress.XtraEditors.PictureEdit();
            this.pictureEdit5 = new DevExpress.XtraEditors.PictureEdit();
            this.TextEdit_MaxAcceleration = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_MaxDeceleration = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_MaxJerk = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_MaxAccelerationTacc = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_MaxDecelerationTacc = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_EmergencyStopAcceleration = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_EmergencyStopAcceleration = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_EAccUnit = new DevExpress.XtraEditors.LabelControl();
            this.pictureEdit3 = new DevExpress.XtraEditors.PictureEdit();
            this.TextEdit_EmergencyStopAccelerationTacc = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_EmergencyStopAccelerationTaccUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_EmergencyStopJerk = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_EmergencyStopJerk = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_EJerkUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_DefaultVelocity = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_DefaultVelocity = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_DefaultVelUnit = new DevExpress.XtraEditors.LabelControl();
            this.pictureEdit2 = new DevExpress.XtraEditors.PictureEdit();
            this.TextEdit_DefaultVelocityRPM = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_DefaultVelRPMUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_DefaultAcceleration = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_DefaultDeceleration = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_DefaultJerk = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_DefaultAcceleration = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_DefaultDeceleration = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_DefaultJerk = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_DefaultAccUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_DefaultDecUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_DefaultJerkUnit = new DevExpress.XtraEditors.LabelControl();
            this.pictureEdit6 = new DevExpress.XtraEditors.PictureEdit();
            this.pictureEdit7 = new DevExpress.XtraEditors.PictureEdit();
            this.TextEdit_DefaultAccTacc = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_DefaultDecTacc = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_DefaultAccelerationTaccUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_DefaultDecelerationTaccUnit = new DevExpress.XtraEditors.LabelControl();
            this.CheckEdit_MaxVelocitySwitch = new DevExpress.XtraEditors.CheckEdit();
            this.CheckEdit_MaxAccSwitch = new DevExpress.XtraEditors.CheckEdit();
            this.CheckEdit_MaxDecSwitch = new DevExpress.XtraEditors.CheckEdit();
            this.CheckEdit_MaxJerkSwitch = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_MotionParameter = new DevExpress.XtraEditors.GroupControl();
            this.GroupControl_Warning = new DevExpress.XtraEditors.GroupControl();
            this.GroupControl_Simulation = new DevExpress.XtraEditors.GroupControl();
            this.dxErrorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_TargetVelocity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_TergetVelicityRPM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit8.Properties)).BeginInit();
            this.TabelLayoutPanel_Warning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningVelocityValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningAccValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningJerkValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningPositiveTorqueValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningNegativeTorqueValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningPositiveLag.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PositiveLagAlarm.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningDecValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningVelocityShow.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LabelControl_WarningAccValueShow.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LabelControl_WarningDecValueShow.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LabelControl_WarningJerkValueShow.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningVelSwitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningAccSwitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningDecSwitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningJerkSwitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningPosTorqueSwitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningNegTorqSwitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningPosLagSwitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningLagAlarm.Properties)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxVelocity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxVelocityRPM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxAcceleration.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxDeceleration.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxJerk.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxAccelerationTacc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxDecelerationTacc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_EmergencyStopAcceleration.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_EmergencyStopAccelerationTacc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_EmergencyStopJerk.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultVelocity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultVelocityRPM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultAcceleration.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultDeceleration.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultJerk.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit6.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit7.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultAccTacc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultDecTacc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_MaxVelocitySwitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_MaxAccSwitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_MaxDecSwitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_MaxJerkSwitch.Properties)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_MotionParameter)).BeginInit();
            this.GroupControl_MotionParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Warning)).BeginInit();
            this.GroupControl_Warning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Simulation)).BeginInit();
            this.GroupControl_Simulation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_TargetVelocity, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_TargetVelocity, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_TergetVelicityRPM, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_TargetVelocityRPMUnit, 5, 0);
            this.tableLayoutPanel2.Controls.Add(this.pictureEdit8, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_TargetVelocityUnit, 2, 0);
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // TextEdit_TargetVelocity
            // 
            resources.ApplyResources(this.TextEdit_TargetVelocity, "TextEdit_TargetVelocity");
            this.TextEdit_TargetVelocity.Name = "TextEdit_TargetVelocity";
            this.TextEdit_TargetVelocity.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_TargetVelocity
            // 
            resources.ApplyResources(this.LabelControl_TargetVelocity, "LabelControl_TargetVelocity");
            this.LabelControl_TargetVelocity.Name = "LabelControl_TargetVelocity";
            // 
            // TextEdit_TergetVelicityRPM
            // 
            resources.ApplyResources(this.TextEdit_TergetVelicityRPM, "TextEdit_TergetVelicityRPM");
            this.TextEdit_TergetVelicityRPM.Name = "TextEdit_TergetVelicityRPM";
            this.TextEdit_TergetVelicityRPM.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_TargetVelocityRPMUnit
            // 
            resources.ApplyResources(this.LabelControl_TargetVelocityRPMUnit, "LabelControl_TargetVelocityRPMUnit");
            this.LabelControl_TargetVelocityRPMUnit.Name = "LabelControl_TargetVelocityRPMUnit";
            // 
            // pictureEdit8
            // 
            resources.ApplyResources(this.pictureEdit8, "pictureEdit8");
            this.pictureEdit8.Name = "pictureEdit8";
            this.pictureEdit8.Properties.AllowFocused = false;
            this.pictureEdit8.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // LabelControl_TargetVelocityUnit
            // 
            resources.ApplyResources(this.LabelControl_TargetVelocityUnit, "LabelControl_TargetVelocityUnit");
            this.LabelControl_TargetVelocityUnit.Name = "LabelControl_TargetVelocityUnit";
            // 
            // XtraUserControl_MotionParameterCurves1
            // 
            resources.ApplyResources(this.XtraUserControl_MotionParameterCurves1, "XtraUserControl_MotionParameterCurves1");
            this.XtraUserControl_MotionParameterCurves1.Name = "XtraUserControl_MotionParameterCurves1";
            // 
            // XtraUserControl_AccDecSetting1
            // 
            resources.ApplyResources(this.XtraUserControl_AccDecSetting1, "XtraUserControl_AccDecSetting1");
            this.XtraUserControl_AccDecSetting1.Name = "XtraUserControl_AccDecSetting1";
            // 
            // TabelLayoutPanel_Warning
            // 
            resources.ApplyResources(this.TabelLayoutPanel_Warning, "TabelLayoutPanel_Warning");
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningVelocityValue, 1, 0);
            this.TabelLayoutPanel_Warning.Controls.Add(this.TextEdit_WarningVelocityValue, 3, 0);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_Percent0, 4, 0);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningAccValue, 1, 1);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningJerkValue, 1, 3);
            this.TabelLayoutPanel_Warning.Controls.Add(this.TextEdit_WarningAccValue, 3, 1);
            this.TabelLayoutPanel_Warning.Controls.Add(this.TextEdit_WarningJerkValue, 3, 3);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_Percent1, 4, 1);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningPositiveTorqueValue, 1, 4);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningNegativeTorqueVa, 1, 5);
            this.TabelLayoutPanel_Warning.Controls.Add(this.TextEdit_WarningPositiveTorqueValue, 3, 4);
            this.TabelLayoutPanel_Warning.Controls.Add(this.TextEdit_WarningNegativeTorqueValue, 3, 5);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningPositiveLag, 1, 6);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_PositiveLagAlarm, 1, 7);
            this.TabelLayoutPanel_Warning.Controls.Add(this.TextEdit_WarningPositiveLag, 3, 6);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningPositiveLagUnit, 4, 6);
            this.TabelLayoutPanel_Warning.Controls.Add(this.TextEdit_PositiveLagAlarm, 3, 7);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_PositiveLagAlarmUnit, 4, 7);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningDecValue, 1, 2);
            this.TabelLayoutPanel_Warning.Controls.Add(this.TextEdit_WarningDecValue, 3, 2);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_Percent2, 4, 2);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_Percent3, 4, 3);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_Percent4, 4, 4);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_Percent5, 4, 5);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningVelocityUnit, 7, 0);
            this.TabelLayoutPanel_Warning.Controls.Add(this.TextEdit_WarningVelocityShow, 6, 0);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_Equal0, 5, 0);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_Equal1, 5, 1);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_Equal2, 5, 2);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_Equal3, 5, 3);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningAccValueUnit, 7, 1);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningDecValueUnit, 7, 2);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningJerkValueUnit, 7, 3);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningAccValueShow, 6, 1);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningDecValueShow, 6, 2);
            this.TabelLayoutPanel_Warning.Controls.Add(this.LabelControl_WarningJerkValueShow, 6, 3);
            this.TabelLayoutPanel_Warning.Controls.Add(this.CheckEdit_WarningVelSwitch, 2, 0);
            this.TabelLayoutPanel_Warning.Controls.Add(this.CheckEdit_WarningAccSwitch, 2, 1);
            this.TabelLayoutPanel_Warning.Controls.Add(this.CheckEdit_WarningDecSwitch, 2, 2);
            this.TabelLayoutPanel_Warning.Controls.Add(this.CheckEdit_WarningJerkSwitch, 2, 3);
            this.TabelLayoutPanel_Warning.Controls.Add(this.CheckEdit_WarningPosTorqueSwitch, 2, 4);
            this.TabelLayoutPanel_Warning.Controls.Add(this.CheckEdit_WarningNegTorqSwitch, 2, 5);
            this.TabelLayoutPanel_Warning.Controls.Add(this.CheckEdit_WarningPosLagSwitch, 2, 6);
            this.TabelLayoutPanel_Warning.Controls.Add(this.CheckEdit_WarningLagAlarm, 2, 7);
            this.TabelLayoutPanel_Warning.Name = "TabelLayoutPanel_Warning";
            // 
            // LabelControl_WarningVelocityValue
            // 
            resources.ApplyResources(this.LabelControl_WarningVelocityValue, "LabelControl_WarningVelocityValue");
            this.LabelControl_WarningVelocityValue.Name = "LabelControl_WarningVelocityValue";
            // 
            // TextEdit_WarningVelocityValue
            // 
            resources.ApplyResources(this.TextEdit_WarningVelocityValue, "TextEdit_WarningVelocityValue");
            this.TextEdit_WarningVelocityValue.Name = "TextEdit_WarningVelocityValue";
            this.TextEdit_WarningVelocityValue.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_Percent0
            // 
            resources.ApplyResources(this.LabelControl_Percent0, "LabelControl_Percent0");
            this.LabelControl_Percent0.Name = "LabelControl_Percent0";
            // 
            // LabelControl_WarningAccValue
            // 
            resources.ApplyResources(this.LabelControl_WarningAccValue, "LabelControl_WarningAccValue");
            this.LabelControl_WarningAccValue.Name = "LabelControl_WarningAccValue";
            // 
            // LabelControl_WarningJerkValue
            // 
            resources.ApplyResources(this.LabelControl_WarningJerkValue, "LabelControl_WarningJerkValue");
            this.LabelControl_WarningJerkValue.Name = "LabelControl_WarningJerkValue";
            // 
            // TextEdit_WarningAccValue
            // 
            resources.ApplyResources(this.TextEdit_WarningAccValue, "TextEdit_WarningAccValue");
            this.TextEdit_WarningAccValue.Name = "TextEdit_WarningAccValue";
            this.TextEdit_WarningAccValue.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_WarningJerkValue
            // 
            resources.ApplyResources(this.TextEdit_WarningJerkValue, "TextEdit_WarningJerkValue");
            this.TextEdit_WarningJerkValue.Name = "TextEdit_WarningJerkValue";
            this.TextEdit_WarningJerkValue.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_Percent1
            // 
            resources.ApplyResources(this.LabelControl_Percent1, "LabelControl_Percent1");
            this.LabelControl_Percent1.Name = "LabelControl_Percent1";
            // 
            // LabelControl_WarningPositiveTorqueValue
            // 
            resources.ApplyResources(this.LabelControl_WarningPositiveTorqueValue, "LabelControl_WarningPositiveTorqueValue");
            this.LabelControl_WarningPositiveTorqueValue.Name = "LabelControl_WarningPositiveTorqueValue";
            // 
            // LabelControl_WarningNegativeTorqueVa
            // 
            resources.ApplyResources(this.LabelControl_WarningNegativeTorqueVa, "LabelControl_WarningNegativeTorqueVa");
            this.LabelControl_WarningNegativeTorqueVa.Name = "LabelControl_WarningNegativeTorqueVa";
            // 
            // TextEdit_WarningPositiveTorqueValue
            // 
            resources.ApplyResources(this.TextEdit_WarningPositiveTorqueValue, "TextEdit_WarningPositiveTorqueValue");
            this.TextEdit_WarningPositiveTorqueValue.Name = "TextEdit_WarningPositiveTorqueValue";
            this.TextEdit_WarningPositiveTorqueValue.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_WarningNegativeTorqueValue
            // 
            resources.ApplyResources(this.TextEdit_WarningNegativeTorqueValue, "TextEdit_WarningNegativeTorqueValue");
            this.TextEdit_WarningNegativeTorqueValue.Name = "TextEdit_WarningNegativeTorqueValue";
            this.TextEdit_WarningNegativeTorqueValue.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_WarningPositiveLag
            // 
            resources.ApplyResources(this.LabelControl_WarningPositiveLag, "LabelControl_WarningPositiveLag");
            this.LabelControl_WarningPositiveLag.Name = "LabelControl_WarningPositiveLag";
            // 
            // LabelControl_PositiveLagAlarm
            // 
            resources.ApplyResources(this.LabelControl_PositiveLagAlarm, "LabelControl_PositiveLagAlarm");
            this.LabelControl_PositiveLagAlarm.Name = "LabelControl_PositiveLagAlarm";
            // 
            // TextEdit_WarningPositiveLag
            // 
            resources.ApplyResources(this.TextEdit_WarningPositiveLag, "TextEdit_WarningPositiveLag");
            this.TextEdit_WarningPositiveLag.Name = "TextEdit_WarningPositiveLag";
            this.TextEdit_WarningPositiveLag.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_WarningPositiveLagUnit
            // 
            resources.ApplyResources(this.LabelControl_WarningPositiveLagUnit, "LabelControl_WarningPositiveLagUnit");
            this.LabelControl_WarningPositiveLagUnit.Name = "LabelControl_WarningPositiveLagUnit";
            // 
            // TextEdit_PositiveLagAlarm
            // 
            resources.ApplyResources(this.TextEdit_PositiveLagAlarm, "TextEdit_PositiveLagAlarm");
            this.TextEdit_PositiveLagAlarm.Name = "TextEdit_PositiveLagAlarm";
            this.TextEdit_PositiveLagAlarm.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_PositiveLagAlarmUnit
            // 
            resources.ApplyResources(this.LabelControl_PositiveLagAlarmUnit, "LabelControl_PositiveLagAlarmUnit");
            this.LabelControl_PositiveLagAlarmUnit.Name = "LabelControl_PositiveLagAlarmUnit";
            // 
            // LabelControl_WarningDecValue
            // 
            resources.ApplyResources(this.LabelControl_WarningDecValue, "LabelControl_WarningDecValue");
            this.LabelControl_WarningDecValue.Name = "LabelControl_WarningDecValue";
            // 
            // TextEdit_WarningDecValue
            // 
            resources.ApplyResources(this.TextEdit_WarningDecValue, "TextEdit_WarningDecValue");
            this.TextEdit_WarningDecValue.Name = "TextEdit_WarningDecValue";
            this.TextEdit_WarningDecValue.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_Percent2
            // 
            resources.ApplyResources(this.LabelControl_Percent2, "LabelControl_Percent2");
            this.LabelControl_Percent2.Name = "LabelControl_Percent2";
            // 
            // LabelControl_Percent3
            // 
            resources.ApplyResources(this.LabelControl_Percent3, "LabelControl_Percent3");
            this.LabelControl_Percent3.Name = "LabelControl_Percent3";
            // 
            // LabelControl_Percent4
            // 
            resources.ApplyResources(this.LabelControl_Percent4, "LabelControl_Percent4");
            this.LabelControl_Percent4.Name = "LabelControl_Percent4";
            // 
            // LabelControl_Percent5
            // 
            resources.ApplyResources(this.LabelControl_Percent5, "LabelControl_Percent5");
            this.LabelControl_Percent5.Name = "LabelControl_Percent5";
            // 
            // LabelControl_WarningVelocityUnit
            // 
            resources.ApplyResources(this.LabelControl_WarningVelocityUnit, "LabelControl_WarningVelocityUnit");
            this.LabelControl_WarningVelocityUnit.Name = "LabelControl_WarningVelocityUnit";
            // 
            // TextEdit_WarningVelocityShow
            // 
            resources.ApplyResources(this.TextEdit_WarningVelocityShow, "TextEdit_WarningVelocityShow");
            this.TextEdit_WarningVelocityShow.Name = "TextEdit_WarningVelocityShow";
            this.TextEdit_WarningVelocityShow.Properties.ReadOnly = true;
            // 
            // LabelControl_Equal0
            // 
            resources.ApplyResources(this.LabelControl_Equal0, "LabelControl_Equal0");
            this.LabelControl_Equal0.Name = "LabelControl_Equal0";
            // 
            // LabelControl_Equal1
            // 
            resources.ApplyResources(this.LabelControl_Equal1, "LabelControl_Equal1");
            this.LabelControl_Equal1.Name = "LabelControl_Equal1";
            // 
            // LabelControl_Equal2
            // 
            resources.ApplyResources(this.LabelControl_Equal2, "LabelControl_Equal2");
            this.LabelControl_Equal2.Name = "LabelControl_Equal2";
            // 
            // LabelControl_Equal3
            // 
            resources.ApplyResources(this.LabelControl_Equal3, "LabelControl_Equal3");
            this.LabelControl_Equal3.Name = "LabelControl_Equal3";
            // 
            // LabelControl_WarningAccValueUnit
            // 
            resources.ApplyResources(this.LabelControl_WarningAccValueUnit, "LabelControl_WarningAccValueUnit");
            this.LabelControl_WarningAccValueUnit.Name = "LabelControl_WarningAccValueUnit";
            // 
            // LabelControl_WarningDecValueUnit
            // 
            resources.ApplyResources(this.LabelControl_WarningDecValueUnit, "LabelControl_WarningDecValueUnit");
            this.LabelControl_WarningDecValueUnit.Name = "LabelControl_WarningDecValueUnit";
            // 
            // LabelControl_WarningJerkValueUnit
            // 
            resources.ApplyResources(this.LabelControl_WarningJerkValueUnit, "LabelControl_WarningJerkValueUnit");
            this.LabelControl_WarningJerkValueUnit.Name = "LabelControl_WarningJerkValueUnit";
            // 
            // LabelControl_WarningAccValueShow
            // 
            resources.ApplyResources(this.LabelControl_WarningAccValueShow, "LabelControl_WarningAccValueShow");
            this.LabelControl_WarningAccValueShow.Name = "LabelControl_WarningAccValueShow";
            this.LabelControl_WarningAccValueShow.Properties.ReadOnly = true;
            // 
            // LabelControl_WarningDecValueShow
            // 
            resources.ApplyResources(this.LabelControl_WarningDecValueShow, "LabelControl_WarningDecValueShow");
            this.LabelControl_WarningDecValueShow.Name = "LabelControl_WarningDecValueShow";
            this.LabelControl_WarningDecValueShow.Properties.ReadOnly = true;
            // 
            // LabelControl_WarningJerkValueShow
            // 
            resources.ApplyResources(this.LabelControl_WarningJerkValueShow, "LabelControl_WarningJerkValueShow");
            this.LabelControl_WarningJerkValueShow.Name = "LabelControl_WarningJerkValueShow";
            this.LabelControl_WarningJerkValueShow.Properties.ReadOnly = true;
            // 
            // CheckEdit_WarningVelSwitch
            // 
            resources.ApplyResources(this.CheckEdit_WarningVelSwitch, "CheckEdit_WarningVelSwitch");
            this.CheckEdit_WarningVelSwitch.Name = "CheckEdit_WarningVelSwitch";
            this.CheckEdit_WarningVelSwitch.Properties.Caption = resources.GetString("CheckEdit_WarningVelSwitch.Properties.Caption");
            // 
            // CheckEdit_WarningAccSwitch
            // 
            resources.ApplyResources(this.CheckEdit_WarningAccSwitch, "CheckEdit_WarningAccSwitch");
            this.CheckEdit_WarningAccSwitch.Name = "CheckEdit_WarningAccSwitch";
            this.CheckEdit_WarningAccSwitch.Properties.Caption = resources.GetString("CheckEdit_WarningAccSwitch.Properties.Caption");
            // 
            // CheckEdit_WarningDecSwitch
            // 
            resources.ApplyResources(this.CheckEdit_WarningDecSwitch, "CheckEdit_WarningDecSwitch");
            this.CheckEdit_WarningDecSwitch.Name = "CheckEdit_WarningDecSwitch";
            this.CheckEdit_WarningDecSwitch.Properties.Caption = resources.GetString("CheckEdit_WarningDecSwitch.Properties.Caption");
            // 
            // CheckEdit_WarningJerkSwitch
            // 
            resources.ApplyResources(this.CheckEdit_WarningJerkSwitch, "CheckEdit_WarningJerkSwitch");
            this.CheckEdit_WarningJerkSwitch.Name = "CheckEdit_WarningJerkSwitch";
            this.CheckEdit_WarningJerkSwitch.Properties.Caption = resources.GetString("CheckEdit_WarningJerkSwitch.Properties.Caption");
            // 
            // CheckEdit_WarningPosTorqueSwitch
            // 
            resources.ApplyResources(this.CheckEdit_WarningPosTorqueSwitch, "CheckEdit_WarningPosTorqueSwitch");
            this.CheckEdit_WarningPosTorqueSwitch.Name = "CheckEdit_WarningPosTorqueSwitch";
            this.CheckEdit_WarningPosTorqueSwitch.Properties.Caption = resources.GetString("CheckEdit_WarningPosTorqueSwitch.Properties.Caption");
            // 
            // CheckEdit_WarningNegTorqSwitch
            // 
            resources.ApplyResources(this.CheckEdit_WarningNegTorqSwitch, "CheckEdit_WarningNegTorqSwitch");
            this.CheckEdit_WarningNegTorqSwitch.Name = "CheckEdit_WarningNegTorqSwitch";
            this.CheckEdit_WarningNegTorqSwitch.Properties.Caption = resources.GetString("CheckEdit_WarningNegTorqSwitch.Properties.Caption");
            // 
            // CheckEdit_WarningPosLagSwitch
            // 
            resources.ApplyResources(this.CheckEdit_WarningPosLagSwitch, "CheckEdit_WarningPosLagSwitch");
            this.CheckEdit_WarningPosLagSwitch.Name = "CheckEdit_WarningPosLagSwitch";
            this.CheckEdit_WarningPosLagSwitch.Properties.Caption = resources.GetString("CheckEdit_WarningPosLagSwitch.Properties.Caption");
            // 
            // CheckEdit_WarningLagAlarm
            // 
            resources.ApplyResources(this.CheckEdit_WarningLagAlarm, "CheckEdit_WarningLagAlarm");
            this.CheckEdit_WarningLagAlarm.Name = "CheckEdit_WarningLagAlarm";
            this.CheckEdit_WarningLagAlarm.Properties.Caption = resources.GetString("CheckEdit_WarningLagAlarm.Properties.Caption");
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MaxVelocityRPMUnit, 7, 0);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MaxVelocity, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MaxVelUnit, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_MaxVelocity, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.pictureEdit1, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_MaxVelocityRPM, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MaxAcceleration, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MaxDeceleration, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MaxJerk, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MaxAccelerationUnit, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MaxDecelerationUnit, 4, 2);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MaxJerkUnit, 4, 3);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MaxAccelerationTaccUnit, 7, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MaxDecelerationTaccUnit, 7, 2);
            this.tableLayoutPanel1.Controls.Add(this.pictureEdit4, 5, 1);
            this.tableLayoutPanel1.Controls.Add(this.pictureEdit5, 5, 2);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_MaxAcceleration, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_MaxDeceleration, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_MaxJerk, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_MaxAccelerationTacc, 6, 1);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_MaxDecelerationTacc, 6, 2);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_EmergencyStopAcceleration, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_EmergencyStopAcceleration, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_EAccUnit, 4, 4);
            this.tableLayoutPanel1.Controls.Add(this.pictureEdit3, 5, 4);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_EmergencyStopAccelerationTacc, 6, 4);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_EmergencyStopAccelerationTaccUnit, 7, 4);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_EmergencyStopJerk, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_EmergencyStopJerk, 3, 5);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_EJerkUnit, 4, 5);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DefaultVelocity, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_DefaultVelocity, 3, 6);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DefaultVelUnit, 4, 6);
            this.tableLayoutPanel1.Controls.Add(this.pictureEdit2, 5, 6);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_DefaultVelocityRPM, 6, 6);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DefaultVelRPMUnit, 7, 6);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DefaultAcceleration, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DefaultDeceleration, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DefaultJerk, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_DefaultAcceleration, 3, 7);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_DefaultDeceleration, 3, 8);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_DefaultJerk, 3, 9);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DefaultAccUnit, 4, 7);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DefaultDecUnit, 4, 8);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DefaultJerkUnit, 4, 9);
            this.tableLayoutPanel1.Controls.Add(this.pictureEdit6, 5, 7);
            this.tableLayoutPanel1.Controls.Add(this.pictureEdit7, 5, 8);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_DefaultAccTacc, 6, 7);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_DefaultDecTacc, 6, 8);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DefaultAccelerationTaccUnit, 7, 7);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_DefaultDecelerationTaccUnit, 7, 8);
            this.tableLayoutPanel1.Controls.Add(this.CheckEdit_MaxVelocitySwitch, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.CheckEdit_MaxAccSwitch, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.CheckEdit_MaxDecSwitch, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.CheckEdit_MaxJerkSwitch, 2, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // LabelControl_MaxVelocityRPMUnit
            // 
            resources.ApplyResources(this.LabelControl_MaxVelocityRPMUnit, "LabelControl_MaxVelocityRPMUnit");
            this.LabelControl_MaxVelocityRPMUnit.Name = "LabelControl_MaxVelocityRPMUnit";
            // 
            // LabelControl_MaxVelocity
            // 
            resources.ApplyResources(this.LabelControl_MaxVelocity, "LabelControl_MaxVelocity");
            this.LabelControl_MaxVelocity.Name = "LabelControl_MaxVelocity";
            // 
            // LabelControl_MaxVelUnit
            // 
            resources.ApplyResources(this.LabelControl_MaxVelUnit, "LabelControl_MaxVelUnit");
            this.LabelControl_MaxVelUnit.Name = "LabelControl_MaxVelUnit";
            // 
            // TextEdit_MaxVelocity
            // 
            resources.ApplyResources(this.TextEdit_MaxVelocity, "TextEdit_MaxVelocity");
            this.TextEdit_MaxVelocity.Name = "TextEdit_MaxVelocity";
            this.TextEdit_MaxVelocity.Properties.ValidateOnEnterKey = true;
            // 
            // pictureEdit1
            // 
            resources.ApplyResources(this.pictureEdit1, "pictureEdit1");
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.Properties.AllowFocused = false;
            this.pictureEdit1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // TextEdit_MaxVelocityRPM
            // 
            resources.ApplyResources(this.TextEdit_MaxVelocityRPM, "TextEdit_MaxVelocityRPM");
            this.TextEdit_MaxVelocityRPM.Name = "TextEdit_MaxVelocityRPM";
            this.TextEdit_MaxVelocityRPM.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_MaxAcceleration
            // 
            resources.ApplyResources(this.LabelControl_MaxAcceleration, "LabelControl_MaxAcceleration");
            this.LabelControl_MaxAcceleration.Name = "LabelControl_MaxAcceleration";
            // 
            // LabelControl_MaxDeceleration
            // 
            resources.ApplyResources(this.LabelControl_MaxDeceleration, "LabelControl_MaxDeceleration");
            this.LabelControl_MaxDeceleration.Name = "LabelControl_MaxDeceleration";
            // 
            // LabelControl_MaxJerk
            // 
            resources.ApplyResources(this.LabelControl_MaxJerk, "LabelControl_MaxJerk");
            this.LabelControl_MaxJerk.Name = "LabelControl_MaxJerk";
            // 
            // LabelControl_MaxAccelerationUnit
            // 
            resources.ApplyResources(this.LabelControl_MaxAccelerationUnit, "LabelControl_MaxAccelerationUnit");
            this.LabelControl_MaxAccelerationUnit.Name = "LabelControl_MaxAccelerationUnit";
            // 
            // LabelControl_MaxDecelerationUnit
            // 
            resources.ApplyResources(this.LabelControl_MaxDecelerationUnit, "LabelControl_MaxDecelerationUnit");
            this.LabelControl_MaxDecelerationUnit.Name = "LabelControl_MaxDecelerationUnit";
            // 
            // LabelControl_MaxJerkUnit
            // 
            resources.ApplyResources(this.LabelControl_MaxJerkUnit, "LabelControl_MaxJerkUnit");
            this.LabelControl_MaxJerkUnit.Name = "LabelControl_MaxJerkUnit";
            // 
            // LabelControl_MaxAccelerationTaccUnit
            // 
            resources.ApplyResources(this.LabelControl_MaxAccelerationTaccUnit, "LabelControl_MaxAccelerationTaccUnit");
            this.LabelControl_MaxAccelerationTaccUnit.Name = "LabelControl_MaxAccelerationTaccUnit";
            // 
            // LabelControl_MaxDecelerationTaccUnit
            // 
            resources.ApplyResources(this.LabelControl_MaxDecelerationTaccUnit, "LabelControl_MaxDecelerationTaccUnit");
            this.LabelControl_MaxDecelerationTaccUnit.Name = "LabelControl_MaxDecelerationTaccUnit";
            // 
            // pictureEdit4
            // 
            resources.ApplyResources(this.pictureEdit4, "pictureEdit4");
            this.pictureEdit4.Name = "pictureEdit4";
            this.pictureEdit4.Properties.AllowFocused = false;
            this.pictureEdit4.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // pictureEdit5
            // 
            resources.ApplyResources(this.pictureEdit5, "pictureEdit5");
            this.pictureEdit5.Name = "pictureEdit5";
            this.pictureEdit5.Properties.AllowFocused = false;
            this.pictureEdit5.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // TextEdit_MaxAcceleration
            // 
            resources.ApplyResources(this.TextEdit_MaxAcceleration, "TextEdit_MaxAcceleration");
            this.TextEdit_MaxAcceleration.Name = "TextEdit_MaxAcceleration";
            this.TextEdit_MaxAcceleration.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_MaxDeceleration
            // 
            resources.ApplyResources(this.TextEdit_MaxDeceleration, "TextEdit_MaxDeceleration");
            this.TextEdit_MaxDeceleration.Name = "TextEdit_MaxDeceleration";
            this.TextEdit_MaxDeceleration.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_MaxJerk
            // 
            resources.ApplyResources(this.TextEdit_MaxJerk, "TextEdit_MaxJerk");
            this.TextEdit_MaxJerk.Name = "TextEdit_MaxJerk";
            this.TextEdit_MaxJerk.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_MaxAccelerationTacc
            // 
            resources.ApplyResources(this.TextEdit_MaxAccelerationTacc, "TextEdit_MaxAccelerationTacc");
            this.TextEdit_MaxAccelerationTacc.Name = "TextEdit_MaxAccelerationTacc";
            this.TextEdit_MaxAccelerationTacc.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_MaxDecelerationTacc
            // 
            resources.ApplyResources(this.TextEdit_MaxDecelerationTacc, "TextEdit_MaxDecelerationTacc");
            this.TextEdit_MaxDecelerationTacc.Name = "TextEdit_MaxDecelerationTacc";
            this.TextEdit_MaxDecelerationTacc.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_EmergencyStopAcceleration
            // 
            resources.ApplyResources(this.LabelControl_EmergencyStopAcceleration, "LabelControl_EmergencyStopAcceleration");
            this.LabelControl_EmergencyStopAcceleration.Name = "LabelControl_EmergencyStopAcceleration";
            // 
            // TextEdit_EmergencyStopAcceleration
            // 
            resources.ApplyResources(this.TextEdit_EmergencyStopAcceleration, "TextEdit_EmergencyStopAcceleration");
            this.TextEdit_EmergencyStopAcceleration.Name = "TextEdit_EmergencyStopAcceleration";
            this.TextEdit_EmergencyStopAcceleration.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_EAccUnit
            // 
            resources.ApplyResources(this.LabelControl_EAccUnit, "LabelControl_EAccUnit");
            this.LabelControl_EAccUnit.Name = "LabelControl_EAccUnit";
            // 
            // pictureEdit3
            // 
            resources.ApplyResources(this.pictureEdit3, "pictureEdit3");
            this.pictureEdit3.Name = "pictureEdit3";
            this.pictureEdit3.Properties.AllowFocused = false;
            this.pictureEdit3.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // TextEdit_EmergencyStopAccelerationTacc
            // 
            resources.ApplyResources(this.TextEdit_EmergencyStopAccelerationTacc, "TextEdit_EmergencyStopAccelerationTacc");
            this.TextEdit_EmergencyStopAccelerationTacc.Name = "TextEdit_EmergencyStopAccelerationTacc";
            this.TextEdit_EmergencyStopAccelerationTacc.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_EmergencyStopAccelerationTaccUnit
            // 
            resources.ApplyResources(this.LabelControl_EmergencyStopAccelerationTaccUnit, "LabelControl_EmergencyStopAccelerationTaccUnit");
            this.LabelControl_EmergencyStopAccelerationTaccUnit.Name = "LabelControl_EmergencyStopAccelerationTaccUnit";
            // 
            // LabelControl_EmergencyStopJerk
            // 
            resources.ApplyResources(this.LabelControl_EmergencyStopJerk, "LabelControl_EmergencyStopJerk");
            this.LabelControl_EmergencyStopJerk.Name = "LabelControl_EmergencyStopJerk";
            // 
            // TextEdit_EmergencyStopJerk
            // 
            resources.ApplyResources(this.TextEdit_EmergencyStopJerk, "TextEdit_EmergencyStopJerk");
            this.TextEdit_EmergencyStopJerk.Name = "TextEdit_EmergencyStopJerk";
            this.TextEdit_EmergencyStopJerk.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_EJerkUnit
            // 
            resources.ApplyResources(this.LabelControl_EJerkUnit, "LabelControl_EJerkUnit");
            this.LabelControl_EJerkUnit.Name = "LabelControl_EJerkUnit";
            // 
            // LabelControl_DefaultVelocity
            // 
            resources.ApplyResources(this.LabelControl_DefaultVelocity, "LabelControl_DefaultVelocity");
            this.LabelControl_DefaultVelocity.Name = "LabelControl_DefaultVelocity";
            // 
            // TextEdit_DefaultVelocity
            // 
            resources.ApplyResources(this.TextEdit_DefaultVelocity, "TextEdit_DefaultVelocity");
            this.TextEdit_DefaultVelocity.Name = "TextEdit_DefaultVelocity";
            this.TextEdit_DefaultVelocity.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_DefaultVelUnit
            // 
            resources.ApplyResources(this.LabelControl_DefaultVelUnit, "LabelControl_DefaultVelUnit");
            this.LabelControl_DefaultVelUnit.Name = "LabelControl_DefaultVelUnit";
            // 
            // pictureEdit2
            // 
            resources.ApplyResources(this.pictureEdit2, "pictureEdit2");
            this.pictureEdit2.Name = "pictureEdit2";
            this.pictureEdit2.Properties.AllowFocused = false;
            this.pictureEdit2.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // TextEdit_DefaultVelocityRPM
            // 
            resources.ApplyResources(this.TextEdit_DefaultVelocityRPM, "TextEdit_DefaultVelocityRPM");
            this.TextEdit_DefaultVelocityRPM.Name = "TextEdit_DefaultVelocityRPM";
            this.TextEdit_DefaultVelocityRPM.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_DefaultVelRPMUnit
            // 
            resources.ApplyResources(this.LabelControl_DefaultVelRPMUnit, "LabelControl_DefaultVelRPMUnit");
            this.LabelControl_DefaultVelRPMUnit.Name = "LabelControl_DefaultVelRPMUnit";
            // 
            // LabelControl_DefaultAcceleration
            // 
            resources.ApplyResources(this.LabelControl_DefaultAcceleration, "LabelControl_DefaultAcceleration");
            this.LabelControl_DefaultAcceleration.Name = "LabelControl_DefaultAcceleration";
            // 
            // LabelControl_DefaultDeceleration
            // 
            resources.ApplyResources(this.LabelControl_DefaultDeceleration, "LabelControl_DefaultDeceleration");
            this.LabelControl_DefaultDeceleration.Name = "LabelControl_DefaultDeceleration";
            // 
            // LabelControl_DefaultJerk
            // 
            resources.ApplyResources(this.LabelControl_DefaultJerk, "LabelControl_DefaultJerk");
            this.LabelControl_DefaultJerk.Name = "LabelControl_DefaultJerk";
            // 
            // TextEdit_DefaultAcceleration
            // 
            resources.ApplyResources(this.TextEdit_DefaultAcceleration, "TextEdit_DefaultAcceleration");
            this.TextEdit_DefaultAcceleration.Name = "TextEdit_DefaultAcceleration";
            this.TextEdit_DefaultAcceleration.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_DefaultDeceleration
            // 
            resources.ApplyResources(this.TextEdit_DefaultDeceleration, "TextEdit_DefaultDeceleration");
            this.TextEdit_DefaultDeceleration.Name = "TextEdit_DefaultDeceleration";
            this.TextEdit_DefaultDeceleration.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_DefaultJerk
            // 
            resources.ApplyResources(this.TextEdit_DefaultJerk, "TextEdit_DefaultJerk");
            this.TextEdit_DefaultJerk.Name = "TextEdit_DefaultJerk";
            this.TextEdit_DefaultJerk.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_DefaultAccUnit
            // 
            resources.ApplyResources(this.LabelControl_DefaultAccUnit, "LabelControl_DefaultAccUnit");
            this.LabelControl_DefaultAccUnit.Name = "LabelControl_DefaultAccUnit";
            // 
            // LabelControl_DefaultDecUnit
            // 
            resources.ApplyResources(this.LabelControl_DefaultDecUnit, "LabelControl_DefaultDecUnit");
            this.LabelControl_DefaultDecUnit.Name = "LabelControl_DefaultDecUnit";
            // 
            // LabelControl_DefaultJerkUnit
            // 
            resources.ApplyResources(this.LabelControl_DefaultJerkUnit, "LabelControl_DefaultJerkUnit");
            this.LabelControl_DefaultJerkUnit.Name = "LabelControl_DefaultJerkUnit";
            // 
            // pictureEdit6
            // 
            resources.ApplyResources(this.pictureEdit6, "pictureEdit6");
            this.pictureEdit6.Name = "pictureEdit6";
            this.pictureEdit6.Properties.AllowFocused = false;
            this.pictureEdit6.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // pictureEdit7
            // 
            resources.ApplyResources(this.pictureEdit7, "pictureEdit7");
            this.pictureEdit7.Name = "pictureEdit7";
            this.pictureEdit7.Properties.AllowFocused = false;
            this.pictureEdit7.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // TextEdit_DefaultAccTacc
            // 
            resources.ApplyResources(this.TextEdit_DefaultAccTacc, "TextEdit_DefaultAccTacc");
            this.TextEdit_DefaultAccTacc.Name = "TextEdit_DefaultAccTacc";
            this.TextEdit_DefaultAccTacc.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_DefaultDecTacc
            // 
            resources.ApplyResources(this.TextEdit_DefaultDecTacc, "TextEdit_DefaultDecTacc");
            this.TextEdit_DefaultDecTacc.Name = "TextEdit_DefaultDecTacc";
            this.TextEdit_DefaultDecTacc.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_DefaultAccelerationTaccUnit
            // 
            resources.ApplyResources(this.LabelControl_DefaultAccelerationTaccUnit, "LabelControl_DefaultAccelerationTaccUnit");
            this.LabelControl_DefaultAccelerationTaccUnit.Name = "LabelControl_DefaultAccelerationTaccUnit";
            // 
            // LabelControl_DefaultDecelerationTaccUnit
            // 
            resources.ApplyResources(this.LabelControl_DefaultDecelerationTaccUnit, "LabelControl_DefaultDecelerationTaccUnit");
            this.LabelControl_DefaultDecelerationTaccUnit.Name = "LabelControl_DefaultDecelerationTaccUnit";
            // 
            // CheckEdit_MaxVelocitySwitch
            // 
            resources.ApplyResources(this.CheckEdit_MaxVelocitySwitch, "CheckEdit_MaxVelocitySwitch");
            this.CheckEdit_MaxVelocitySwitch.Name = "CheckEdit_MaxVelocitySwitch";
            this.CheckEdit_MaxVelocitySwitch.Properties.Caption = resources.GetString("CheckEdit_MaxVelocitySwitch.Properties.Caption");
            // 
            // CheckEdit_MaxAccSwitch
            // 
            resources.ApplyResources(this.CheckEdit_MaxAccSwitch, "CheckEdit_MaxAccSwitch");
            this.CheckEdit_MaxAccSwitch.Name = "CheckEdit_MaxAccSwitch";
            this.CheckEdit_MaxAccSwitch.Properties.Caption = resources.GetString("CheckEdit_MaxAccSwitch.Properties.Caption");
            // 
            // CheckEdit_MaxDecSwitch
            // 
            resources.ApplyResources(this.CheckEdit_MaxDecSwitch, "CheckEdit_MaxDecSwitch");
            this.CheckEdit_MaxDecSwitch.Name = "CheckEdit_MaxDecSwitch";
            this.CheckEdit_MaxDecSwitch.Properties.Caption = resources.GetString("CheckEdit_MaxDecSwitch.Properties.Caption");
            // 
            // CheckEdit_MaxJerkSwitch
            // 
            resources.ApplyResources(this.CheckEdit_MaxJerkSwitch, "CheckEdit_MaxJerkSwitch");
            this.CheckEdit_MaxJerkSwitch.Name = "CheckEdit_MaxJerkSwitch";
            this.CheckEdit_MaxJerkSwitch.Properties.Caption = resources.GetString("CheckEdit_MaxJerkSwitch.Properties.Caption");
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.GroupControl_MotionParameter, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.GroupControl_Warning, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.GroupControl_Simulation, 0, 2);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // GroupControl_MotionParameter
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.GroupControl_MotionParameter, 2);
            this.GroupControl_MotionParameter.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.GroupControl_MotionParameter, "GroupControl_MotionParameter");
            this.GroupControl_MotionParameter.Name = "GroupControl_MotionParameter";
            // 
            // GroupControl_Warning
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.GroupControl_Warning, 2);
            this.GroupControl_Warning.Controls.Add(this.TabelLayoutPanel_Warning);
            resources.ApplyResources(this.GroupControl_Warning, "GroupControl_Warning");
            this.GroupControl_Warning.Name = "GroupControl_Warning";
            // 
            // GroupControl_Simulation
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.GroupControl_Simulation, 2);
            this.GroupControl_Simulation.Controls.Add(this.tableLayoutPanel2);
            this.GroupControl_Simulation.Controls.Add(this.XtraUserControl_AccDecSetting1);
            this.GroupControl_Simulation.Controls.Add(this.XtraUserControl_MotionParameterCurves1);
            resources.ApplyResources(this.GroupControl_Simulation, "GroupControl_Simulation");
            this.GroupControl_Simulation.Name = "GroupControl_Simulation";
            // 
            // dxErrorProvider1
            // 
            this.dxErrorProvider1.ContainerControl = this;
            // 
            // XtraUserControl_MotionParameterSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel3);
            this.Name = "XtraUserControl_MotionParameterSetting";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_TargetVelocity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_TergetVelicityRPM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit8.Properties)).EndInit();
            this.TabelLayoutPanel_Warning.ResumeLayout(false);
            this.TabelLayoutPanel_Warning.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningVelocityValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningAccValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningJerkValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningPositiveTorqueValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningNegativeTorqueValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningPositiveLag.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PositiveLagAlarm.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningDecValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_WarningVelocityShow.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LabelControl_WarningAccValueShow.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LabelControl_WarningDecValueShow.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LabelControl_WarningJerkValueShow.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningVelSwitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningAccSwitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningDecSwitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningJerkSwitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningPosTorqueSwitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningNegTorqSwitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningPosLagSwitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_WarningLagAlarm.Properties)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxVelocity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxVelocityRPM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxAcceleration.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxDeceleration.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxJerk.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxAccelerationTacc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxDecelerationTacc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_EmergencyStopAcceleration.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_EmergencyStopAccelerationTacc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_EmergencyStopJerk.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultVelocity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultVelocityRPM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultAcceleration.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultDeceleration.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultJerk.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit6.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit7.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultAccTacc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DefaultDecTacc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_MaxVelocitySwitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_MaxAccSwitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_MaxDecSwitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_MaxJerkSwitch.Properties)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_MotionParameter)).EndInit();
            this.GroupControl_MotionParameter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Warning)).EndInit();
            this.GroupControl_Warning.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Simulation)).EndInit();
            this.GroupControl_Simulation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public XtraUserControl_MotionParameterSetting()
        {
            InitializeComponent();
        }

        #region Implementation of ViewModelBase

        /// <summary>
        /// 控制項與ViewModel綁定
        /// </summary>
        protected override void BindingControls()
        {
            if (this._VModelPtr != null)
            {
                ViewModel_XtraUserControl_MotionParameterSetting viewModel_XtraUserControl_MotionParameterSetting = (ViewModel_XtraUserControl_MotionParameterSetting)_VModelPtr;
                #region Binding MotionParameterSetting
                if (viewModel_XtraUserControl_MotionParameterSetting.MaxVelocity != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.MaxVelocity.BindingTextEditor(this.TextEdit_MaxVelocity);
                    if (viewModel_XtraUserControl_MotionParameterSetting.MaxVelocity != null)
                    {
                        DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider maxVelocityErrorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
                        maxVelocityErrorProvider.DataSource = viewModel_XtraUserControl_MotionParameterSetting.MaxVelocity;
                        maxVelocityErrorProvider.ContainerControl = this;
                    }
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.MaxVelocityRPM != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.MaxVelocityRPM.BindingTextEditor(this.TextEdit_MaxVelocityRPM);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.EmergencyStopAcceleration != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.EmergencyStopAcceleration.BindingTextEditor(this.TextEdit_EmergencyStopAcceleration);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.EmergencyStopAccelerationTacc != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.EmergencyStopAccelerationTacc.BindingTextEditor(this.TextEdit_EmergencyStopAccelerationTacc);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.EmergencyStopJerk != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.EmergencyStopJerk.BindingTextEditor(this.TextEdit_EmergencyStopJerk);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.MaxAcceleration != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.MaxAcceleration.BindingTextEditor(this.TextEdit_MaxAcceleration);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.MaxAccelerationTacc != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.MaxAccelerationTacc.BindingTextEditor(this.TextEdit_MaxAccelerationTacc);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.MaxDeceleration != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.MaxDeceleration.BindingTextEditor(this.TextEdit_MaxDeceleration);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.MaxDecelerationTacc != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.MaxDecelerationTacc.BindingTextEditor(this.TextEdit_MaxDecelerationTacc);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.MaxJerk != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.MaxJerk.BindingTextEditor(this.TextEdit_MaxJerk);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.DefaultVelocity != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.DefaultVelocity.BindingTextEditor(this.TextEdit_DefaultVelocity);
                    if (viewModel_XtraUserControl_MotionParameterSetting.DefaultVelocity != null)
                    {
                        DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider defaultVelocityErrorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
                        defaultVelocityErrorProvider.DataSource = viewModel_XtraUserControl_MotionParameterSetting.DefaultVelocity;
                        defaultVelocityErrorProvider.ContainerControl = this;
                    }
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.DefaultVelocityRPM != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.DefaultVelocityRPM.BindingTextEditor(this.TextEdit_DefaultVelocityRPM);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.DefaultAcceleration != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.DefaultAcceleration.BindingTextEditor(this.TextEdit_DefaultAcceleration);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.DefaultAccelerationTacc != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.DefaultAccelerationTacc.BindingTextEditor(this.TextEdit_DefaultAccTacc);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.DefaultDeceleration != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.DefaultDeceleration.BindingTextEditor(this.TextEdit_DefaultDeceleration);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.DefaultDecelerationTacc != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.DefaultDecelerationTacc.BindingTextEditor(this.TextEdit_DefaultDecTacc);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.DefaultJerk != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.DefaultJerk.BindingTextEditor(this.TextEdit_DefaultJerk);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.WarningVelocityPercentage != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningVelocityPercentage.BindingTextEditor(this.TextEdit_WarningVelocityValue);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.WarningAccelerationPercentage != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningAccelerationPercentage.BindingTextEditor(this.TextEdit_WarningAccValue);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.WarningDecelerationPercentage != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningDecelerationPercentage.BindingTextEditor(this.TextEdit_WarningDecValue);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.WarningJerkPercentage != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningJerkPercentage.BindingTextEditor(this.TextEdit_WarningJerkValue);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.WarningPositiveTorquePercentage != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningPositiveTorquePercentage.BindingTextEditor(this.TextEdit_WarningPositiveTorqueValue);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.WarningNegativeTorquePercentage != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningNegativeTorquePercentage.BindingTextEditor(this.TextEdit_WarningNegativeTorqueValue);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.WarningPositionLag != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningPositionLag.BindingTextEditor(this.TextEdit_WarningPositiveLag);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.PositionLagAlarm != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.PositionLagAlarm.BindingTextEditor(this.TextEdit_PositiveLagAlarm);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.WarningVelocityValueShow != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningVelocityValueShow.BindingTextEditor(this.TextEdit_WarningVelocityShow, false);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.WarningAccelerationValueShow != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningAccelerationValueShow.BindingTextEditor(this.LabelControl_WarningAccValueShow, false);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.WarningDecelerationValueShow != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningDecelerationValueShow.BindingTextEditor(this.LabelControl_WarningDecValueShow, false);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.WarningJerkValueShow != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningJerkValueShow.BindingTextEditor(this.LabelControl_WarningJerkValueShow, false);
                }

                this.LabelControl_MaxVelUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "VelocityUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_DefaultVelUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "VelocityUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_MaxAccelerationUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "AcceUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_MaxDecelerationUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "AcceUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_MaxJerkUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "AcceUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_EAccUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "AcceUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_EJerkUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "AcceUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_DefaultAccUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "AcceUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_DefaultDecUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "AcceUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_DefaultJerkUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "AcceUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_WarningPositiveLagUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "Unit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_PositiveLagAlarmUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "Unit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_WarningVelocityUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "VelocityUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_WarningAccValueUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "VelocityUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_WarningDecValueUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "VelocityUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_WarningJerkValueUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "AcceUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);

                if (viewModel_XtraUserControl_MotionParameterSetting.TargetVelocity != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.TargetVelocity.BindingTextEditor(this.TextEdit_TargetVelocity);
                    if (viewModel_XtraUserControl_MotionParameterSetting.TargetVelocity != null)
                    {
                        DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider targetVelocityErrorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
                        targetVelocityErrorProvider.DataSource = viewModel_XtraUserControl_MotionParameterSetting.TargetVelocity;
                        targetVelocityErrorProvider.ContainerControl = this;
                    }
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.TargetVelocityRPM != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.TargetVelocityRPM.BindingTextEditor(this.TextEdit_TergetVelicityRPM);
                }

                this.LabelControl_TargetVelocityUnit.DataBindings.Add("Text", viewModel_XtraUserControl_MotionParameterSetting.UnitDisplay, "VelocityUnit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);

                if (viewModel_XtraUserControl_MotionParameterSetting.VModel_XtraUserControl_AccDecSetting != null)
                {
                    this.XtraUserControl_AccDecSetting1.SetModel(viewModel_XtraUserControl_MotionParameterSetting.VModel_XtraUserControl_AccDecSetting);
                }

                if (viewModel_XtraUserControl_MotionParameterSetting.VModel_XtraUserControl_MotionParameterCurvesCorner != null)
                {
                    this.XtraUserControl_MotionParameterCurves1.SetModel(viewModel_XtraUserControl_MotionParameterSetting.VModel_XtraUserControl_MotionParameterCurvesCorner);

                    if (viewModel_XtraUserControl_MotionParameterSetting.VModel_XtraUserControl_AccDecSetting != null)
                        viewModel_XtraUserControl_MotionParameterSetting.VModel_XtraUserControl_AccDecSetting.RefreshAllCharts = viewModel_XtraUserControl_MotionParameterSetting.VModel_XtraUserControl_MotionParameterCurvesCorner.RefreshAllCharts;
                }

                #region Switch 
                if (viewModel_XtraUserControl_MotionParameterSetting.MaxVelocitySwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.MaxVelocitySwitch.BindingCheckBoxEditor(this.CheckEdit_MaxVelocitySwitch);
                    this.TextEdit_MaxVelocity.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.MaxVelocitySwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                    this.TextEdit_MaxVelocityRPM.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.MaxVelocitySwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                if (viewModel_XtraUserControl_MotionParameterSetting.MaxAccelerationSwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.MaxAccelerationSwitch.BindingCheckBoxEditor(this.CheckEdit_MaxAccSwitch);
                    this.TextEdit_MaxAcceleration.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.MaxAccelerationSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                    this.TextEdit_MaxAccelerationTacc.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.MaxAccelerationSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                if (viewModel_XtraUserControl_MotionParameterSetting.MaxDecelerationSwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.MaxDecelerationSwitch.BindingCheckBoxEditor(this.CheckEdit_MaxDecSwitch);
                    this.TextEdit_MaxDeceleration.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.MaxDecelerationSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                    this.TextEdit_MaxDecelerationTacc.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.MaxDecelerationSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                if (viewModel_XtraUserControl_MotionParameterSetting.MaxJerkSwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.MaxJerkSwitch.BindingCheckBoxEditor(this.CheckEdit_MaxJerkSwitch);
                    this.TextEdit_MaxJerk.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.MaxJerkSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                if (viewModel_XtraUserControl_MotionParameterSetting.WarningVelSwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningVelSwitch.BindingCheckBoxEditor(this.CheckEdit_WarningVelSwitch);
                    this.TextEdit_WarningVelocityValue.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.WarningVelSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                if (viewModel_XtraUserControl_MotionParameterSetting.WarningAccSwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningAccSwitch.BindingCheckBoxEditor(this.CheckEdit_WarningAccSwitch);
                    this.TextEdit_WarningAccValue.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.WarningAccSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                if (viewModel_XtraUserControl_MotionParameterSetting.WarningDecSwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningDecSwitch.BindingCheckBoxEditor(this.CheckEdit_WarningDecSwitch);
                    this.TextEdit_WarningDecValue.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.WarningDecSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                if (viewModel_XtraUserControl_MotionParameterSetting.WarningJerkSwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningJerkSwitch.BindingCheckBoxEditor(this.CheckEdit_WarningJerkSwitch);
                    this.TextEdit_WarningJerkValue.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.WarningJerkSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                if (viewModel_XtraUserControl_MotionParameterSetting.WarningPosTorqSwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningPosTorqSwitch.BindingCheckBoxEditor(this.CheckEdit_WarningPosTorqueSwitch);
                    this.TextEdit_WarningPositiveTorqueValue.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.WarningPosTorqSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                if (viewModel_XtraUserControl_MotionParameterSetting.WarningNegTorqSwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningNegTorqSwitch.BindingCheckBoxEditor(this.CheckEdit_WarningNegTorqSwitch);
                    this.TextEdit_WarningNegativeTorqueValue.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.WarningNegTorqSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                if (viewModel_XtraUserControl_MotionParameterSetting.WarningPosLagSwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.WarningPosLagSwitch.BindingCheckBoxEditor(this.CheckEdit_WarningPosLagSwitch);
                    this.TextEdit_WarningPositiveLag.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.WarningPosLagSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                if (viewModel_XtraUserControl_MotionParameterSetting.PosLagAlarmSwitch != null)
                {
                    viewModel_XtraUserControl_MotionParameterSetting.PosLagAlarmSwitch.BindingCheckBoxEditor(this.CheckEdit_WarningLagAlarm);
                    this.TextEdit_PositiveLagAlarm.DataBindings.Add("Enabled", viewModel_XtraUserControl_MotionParameterSetting.PosLagAlarmSwitch, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                }
                #endregion
                #endregion
            }
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            this.CheckEdit_MaxVelocitySwitch.ReadOnly = isOnline;
            this.TextEdit_MaxVelocity.ReadOnly = isOnline;
            this.TextEdit_MaxVelocityRPM.ReadOnly = isOnline;
            this.CheckEdit_MaxAccSwitch.ReadOnly = isOnline;
            this.TextEdit_MaxAcceleration.ReadOnly = isOnline;
            this.TextEdit_MaxAccelerationTacc.ReadOnly = isOnline;
            this.CheckEdit_MaxDecSwitch.ReadOnly = isOnline;
            this.TextEdit_MaxDeceleration.ReadOnly = isOnline;
            this.TextEdit_MaxDecelerationTacc.ReadOnly = isOnline;
            this.CheckEdit_MaxJerkSwitch.ReadOnly = isOnline;
            this.TextEdit_MaxJerk.ReadOnly = isOnline;

            this.TextEdit_EmergencyStopAcceleration.ReadOnly = isOnline;
            this.TextEdit_EmergencyStopAccelerationTacc.ReadOnly = isOnline;
            this.TextEdit_EmergencyStopJerk.ReadOnly = isOnline;

            this.TextEdit_DefaultVelocity.ReadOnly = isOnline;
            this.TextEdit_DefaultVelocityRPM.ReadOnly = isOnline;
            this.TextEdit_DefaultAcceleration.ReadOnly = isOnline;
            this.TextEdit_DefaultAccTacc.ReadOnly = isOnline;
            this.TextEdit_DefaultDeceleration.ReadOnly = isOnline;
            this.TextEdit_DefaultDecTacc.ReadOnly = isOnline;
            this.TextEdit_DefaultJerk.ReadOnly = isOnline;

            this.CheckEdit_WarningVelSwitch.ReadOnly = isOnline;
            this.TextEdit_WarningVelocityValue.ReadOnly = isOnline;
            this.CheckEdit_WarningAccSwitch.ReadOnly = isOnline;
            this.TextEdit_WarningAccValue.ReadOnly = isOnline;
            this.CheckEdit_WarningDecSwitch.ReadOnly = isOnline;
            this.TextEdit_WarningDecValue.ReadOnly = isOnline;
            this.CheckEdit_WarningJerkSwitch.ReadOnly = isOnline;
            this.TextEdit_WarningJerkValue.ReadOnly = isOnline;
            this.CheckEdit_WarningPosTorqueSwitch.ReadOnly = isOnline;
            this.TextEdit_WarningPositiveTorqueValue.ReadOnly = isOnline;
            this.CheckEdit_WarningNegTorqSwitch.ReadOnly = isOnline;
            this.TextEdit_WarningNegativeTorqueValue.ReadOnly = isOnline;
            this.CheckEdit_WarningPosLagSwitch.ReadOnly = isOnline;
            this.TextEdit_WarningPositiveLag.ReadOnly = isOnline;
            this.CheckEdit_WarningLagAlarm.ReadOnly = isOnline;
            this.TextEdit_PositiveLagAlarm.ReadOnly = isOnline;

            //Simulation
            this.TextEdit_TargetVelocity.ReadOnly = isOnline;
            this.TextEdit_TergetVelicityRPM.ReadOnly = isOnline;

            this.XtraUserControl_AccDecSetting1.SetOnlineMode(isOnline);
        }

        protected override void RefreshControls(int id, object obj)
        {
            if (this._VModelPtr != null)
            {
                ViewModel_XtraUserControl_MotionParameterSetting viewModel_XtraUserControl_MotionParameterSetting = (ViewModel_XtraUserControl_MotionParameterSetting)_VModelPtr;
                if (obj is PelreLin.Component.Common.UI.ViewModel.VM_GraphicTextEditor)
                {
                    var tmpObj = obj as PelreLin.Component.Common.UI.ViewModel.VM_GraphicTextEditor;
                    if (tmpObj.Equals(viewModel_XtraUserControl_MotionParameterSetting.MaxVelocity))
                    {
                        this.TextEdit_MaxVelocity.Focus();
                    }
                    else if (tmpObj.Equals(viewModel_XtraUserControl_MotionParameterSetting.DefaultVelocity))
                    {
                        this.TextEdit_DefaultVelocity.Focus();
                    }
                    else if (tmpObj.Equals(viewModel_XtraUserControl_MotionParameterSetting.TargetVelocity))
                    {
                        this.TextEdit_TargetVelocity.Focus();
                    }
                }
            }
        }
        #endregion

		private DevExpress.XtraEditors.GroupControl GroupControl_MotionParameter;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private DevExpress.XtraEditors.GroupControl GroupControl_Warning;
		private System.Windows.Forms.TableLayoutPanel TabelLayoutPanel_Warning;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private DevExpress.XtraEditors.GroupControl GroupControl_Simulation;
		private DevExpress.XtraEditors.LabelControl LabelControl_MaxVelocity;
		private DevExpress.XtraEditors.LabelControl LabelControl_MaxVelUnit;
		private DevExpress.XtraEditors.TextEdit TextEdit_MaxVelocity;
		private DevExpress.XtraEditors.PictureEdit pictureEdit1;
		private DevExpress.XtraEditors.LabelControl LabelControl_MaxVelocityRPMUnit;
		private DevExpress.XtraEditors.TextEdit TextEdit_MaxVelocityRPM;
		private DevExpress.XtraEditors.LabelControl LabelControl_MaxAcceleration;
		private DevExpress.XtraEditors.LabelControl LabelControl_MaxDeceleration;
		private DevExpress.XtraEditors.LabelControl LabelControl_MaxJerk;
		private DevExpress.XtraEditors.LabelControl LabelControl_MaxAccelerationUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_MaxDecelerationUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_MaxJerkUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_MaxAccelerationTaccUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_MaxDecelerationTaccUnit;
		private DevExpress.XtraEditors.PictureEdit pictureEdit4;
		private DevExpress.XtraEditors.PictureEdit pictureEdit5;
		private DevExpress.XtraEditors.TextEdit TextEdit_MaxAcceleration;
		private DevExpress.XtraEditors.TextEdit TextEdit_MaxDeceleration;
		private DevExpress.XtraEditors.TextEdit TextEdit_MaxJerk;
		private DevExpress.XtraEditors.TextEdit TextEdit_MaxAccelerationTacc;
		private DevExpress.XtraEditors.TextEdit TextEdit_MaxDecelerationTacc;
		private DevExpress.XtraEditors.LabelControl LabelControl_EmergencyStopAcceleration;
		private DevExpress.XtraEditors.TextEdit TextEdit_EmergencyStopAcceleration;
		private DevExpress.XtraEditors.LabelControl LabelControl_EAccUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_EmergencyStopAccelerationTaccUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_EmergencyStopJerk;
		private DevExpress.XtraEditors.PictureEdit pictureEdit3;
		private DevExpress.XtraEditors.TextEdit TextEdit_EmergencyStopAccelerationTacc;
		private DevExpress.XtraEditors.TextEdit TextEdit_EmergencyStopJerk;
		private DevExpress.XtraEditors.LabelControl LabelControl_EJerkUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_Percent1;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningPositiveTorqueValue;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningNegativeTorqueVa;
		private DevExpress.XtraEditors.TextEdit TextEdit_WarningPositiveTorqueValue;
		private DevExpress.XtraEditors.TextEdit TextEdit_WarningNegativeTorqueValue;
		private DevExpress.XtraEditors.LabelControl LabelControl_Percent2;
		private DevExpress.XtraEditors.LabelControl LabelControl_Percent3;
		private DevExpress.XtraEditors.LabelControl LabelControl_Percent4;
		private DevExpress.XtraEditors.LabelControl LabelControl_Percent5;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningPositiveLag;
		private DevExpress.XtraEditors.LabelControl LabelControl_PositiveLagAlarm;
		private DevExpress.XtraEditors.TextEdit TextEdit_WarningPositiveLag;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningPositiveLagUnit;
		private DevExpress.XtraEditors.TextEdit TextEdit_PositiveLagAlarm;
		private DevExpress.XtraEditors.LabelControl LabelControl_PositiveLagAlarmUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningVelocityValue;
		private DevExpress.XtraEditors.TextEdit TextEdit_WarningVelocityValue;
		private DevExpress.XtraEditors.LabelControl LabelControl_Percent0;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningAccValue;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningJerkValue;
		private DevExpress.XtraEditors.TextEdit TextEdit_WarningAccValue;
		private DevExpress.XtraEditors.TextEdit TextEdit_WarningJerkValue;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningDecValue;
		private DevExpress.XtraEditors.TextEdit TextEdit_WarningDecValue;
		private PelreLin.Component.Motion.Axis.UI.XtraUserControl_AccDecSetting XtraUserControl_AccDecSetting1;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningVelocityUnit;
		private DevExpress.XtraEditors.TextEdit TextEdit_WarningVelocityShow;
		private DevExpress.XtraEditors.LabelControl LabelControl_Equal0;
		private DevExpress.XtraEditors.LabelControl LabelControl_Equal1;
		private DevExpress.XtraEditors.LabelControl LabelControl_Equal2;
		private DevExpress.XtraEditors.LabelControl LabelControl_Equal3;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningAccValueUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningDecValueUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_WarningJerkValueUnit;
		private DevExpress.XtraEditors.TextEdit LabelControl_WarningAccValueShow;
		private DevExpress.XtraEditors.TextEdit LabelControl_WarningDecValueShow;
		private DevExpress.XtraEditors.TextEdit LabelControl_WarningJerkValueShow;
		private PelreLin.Component.Motion.Axis.UI.XtraUserControl_MotionParameterCurves XtraUserControl_MotionParameterCurves1;
		private DevExpress.XtraEditors.LabelControl LabelControl_DefaultVelocity;
		private DevExpress.XtraEditors.LabelControl LabelControl_DefaultAcceleration;
		private DevExpress.XtraEditors.LabelControl LabelControl_DefaultDeceleration;
		private DevExpress.XtraEditors.LabelControl LabelControl_DefaultJerk;
		private DevExpress.XtraEditors.TextEdit TextEdit_DefaultVelocity;
		private DevExpress.XtraEditors.TextEdit TextEdit_DefaultAcceleration;
		private DevExpress.XtraEditors.TextEdit TextEdit_DefaultDeceleration;
		private DevExpress.XtraEditors.TextEdit TextEdit_DefaultJerk;
		private DevExpress.XtraEditors.LabelControl LabelControl_DefaultVelUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_DefaultAccUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_DefaultDecUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_DefaultJerkUnit;
		private DevExpress.XtraEditors.PictureEdit pictureEdit2;
		private DevExpress.XtraEditors.PictureEdit pictureEdit6;
		private DevExpress.XtraEditors.PictureEdit pictureEdit7;
		private DevExpress.XtraEditors.TextEdit TextEdit_DefaultVelocityRPM;
		private DevExpress.XtraEditors.LabelControl LabelControl_DefaultVelRPMUnit;
		private DevExpress.XtraEditors.TextEdit TextEdit_DefaultAccTacc;
		private DevExpress.XtraEditors.TextEdit TextEdit_DefaultDecTacc;
		private DevExpress.XtraEditors.LabelControl LabelControl_DefaultAccelerationTaccUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_DefaultDecelerationTaccUnit;
		private DevExpress.XtraEditors.LabelControl LabelControl_TargetVelocity;
		private DevExpress.XtraEditors.LabelControl LabelControl_TargetVelocityUnit;
		private DevExpress.XtraEditors.TextEdit TextEdit_TergetVelicityRPM;
		private DevExpress.XtraEditors.LabelControl LabelControl_TargetVelocityRPMUnit;
		private DevExpress.XtraEditors.PictureEdit pictureEdit8;
		private DevExpress.XtraEditors.TextEdit TextEdit_TargetVelocity;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_WarningVelSwitch;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_WarningAccSwitch;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_WarningDecSwitch;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_WarningJerkSwitch;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_WarningPosTorqueSwitch;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_WarningNegTorqSwitch;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_WarningPosLagSwitch;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_WarningLagAlarm;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_MaxVelocitySwitch;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_MaxAccSwitch;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_MaxDecSwitch;
		private DevExpress.XtraEditors.CheckEdit CheckEdit_MaxJerkSwitch;
		private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider1;
	}
}
