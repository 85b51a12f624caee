using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Drawing;
using System.ComponentModel;
using System;
using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.Dialog
{
    internal class XtraForm_ServoGearRatioSettingCorner : XtraForm
    {
        ViewModel_XtraForm_ServoGearRatioSettingCorner _VModel;
        private System.ComponentModel.IContainer components = null;
        TableLayoutPanel tableLayoutPanel2;
        GroupControl GroupControl_Setting;
        TableLayoutPanel tableLayoutPanel4;
        TextEdit TextEdit_PulsesRotation;
        TextEdit TextEdit_UnitDenominator;
        TextEdit TextEdit_UnitNumerator;
        LabelControl LabelControl_UnitNumerator;
        TextEdit TextEdit_MaxResolution;
        LabelControl LabelControl_MaxResolution;
        LabelControl LabelControl_UnitDenominator;
        LabelControl LabelControl_PulsesRotation;
        TableLayoutPanel tableLayoutPanel1;
        TableLayoutPanel tableLayoutPanel3;
        SimpleButton SimpleButton_Close;
        LabelControl LabelControl_MotorStroke;
        TextEdit TextEdit_MotorStroke;
        LabelControl LabelControl_Pulse;
        LabelControl LabelControl_PerPulse;
        TextEdit TextEdit_PerPulse;
        LabelControl LabelControl_Unit;

        public XtraForm_ServoGearRatioSettingCorner(ViewModel_XtraForm_ServoGearRatioSettingCorner vModel)
        {
            InitializeComponent();

            _VModel = vModel;


            TextEdit_MaxResolution.DataBindings.Add("EditValue", _VModel, "MaxResolution", true, DataSourceUpdateMode.OnPropertyChanged);
            TextEdit_UnitNumerator.DataBindings.Add("EditValue", _VModel, "UnitNumerator", true, DataSourceUpdateMode.OnPropertyChanged);
            TextEdit_UnitDenominator.DataBindings.Add("EditValue", _VModel, "UnitDenominator", true, DataSourceUpdateMode.OnPropertyChanged);
            TextEdit_PulsesRotation.DataBindings.Add("EditValue", _VModel, "PPR", true, DataSourceUpdateMode.OnPropertyChanged);
            TextEdit_MotorStroke.DataBindings.Add("EditValue", _VModel, "Stroke", true, DataSourceUpdateMode.OnPropertyChanged);
            LabelControl_MotorStroke.DataBindings.Add("Text", _VModel, "StrokeText", true, DataSourceUpdateMode.OnPropertyChanged);
            TextEdit_PerPulse.DataBindings.Add("EditValue", _VModel, "PerPulse", true, DataSourceUpdateMode.OnPropertyChanged);
            LabelControl_Unit.DataBindings.Add("Text", _VModel, "PerPulseText", true, DataSourceUpdateMode.OnPropertyChanged);

        }

        protected override void OnClosed(EventArgs e)
        {
            Dispose();
            base.OnClosed(e);
        }

        private void ReleaseEvent()
        {
            if (null == _VModel) return;
            _VModel.Dispose();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_ServoGearRatioSettingCorner));
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.GroupControl_Setting = new GroupControl();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.TextEdit_PulsesRotation = new TextEdit();
            this.TextEdit_UnitDenominator = new TextEdit();
            this.TextEdit_UnitNumerator = new TextEdit();
            this.LabelControl_UnitNumerator = new LabelControl();
            this.TextEdit_MaxResolution = new TextEdit();
            this.LabelControl_MaxResolution = new LabelControl();
            this.LabelControl_UnitDenominator = new LabelControl();
            this.LabelControl_PulsesRotation = new LabelControl();
            this.LabelControl_MotorStroke = new LabelControl();
            this.TextEdit_MotorStroke = new TextEdit();
            this.LabelControl_Pulse = new LabelControl();
            this.LabelControl_PerPulse = new LabelControl();
            this.TextEdit_PerPulse = new TextEdit();
            this.LabelControl_Unit = new LabelControl();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.SimpleButton_Close = new SimpleButton();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).BeginInit();
            this.GroupControl_Setting.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitDenominator.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitNumerator.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxResolution.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MotorStroke.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PerPulse.Properties)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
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
            this.GroupControl_Setting.GroupStyle = DevExpress.Utils.GroupStyle.Title;
            this.GroupControl_Setting.Name = "GroupControl_Setting";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_PulsesRotation, 1, 3);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_UnitDenominator, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_UnitNumerator, 1, 1);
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
            // TextEdit_UnitDenominator
            // 
            resources.ApplyResources(this.TextEdit_UnitDenominator, "TextEdit_UnitDenominator");
            this.TextEdit_UnitDenominator.Name = "TextEdit_UnitDenominator";
            this.TextEdit_UnitDenominator.Properties.ReadOnly = true;
            this.TextEdit_UnitDenominator.Properties.ValidateOnEnterKey = true;
            this.TextEdit_UnitDenominator.TabStop = false;
            // 
            // TextEdit_UnitNumerator
            // 
            resources.ApplyResources(this.TextEdit_UnitNumerator, "TextEdit_UnitNumerator");
            this.TextEdit_UnitNumerator.Name = "TextEdit_UnitNumerator";
            this.TextEdit_UnitNumerator.Properties.ReadOnly = true;
            this.TextEdit_UnitNumerator.Properties.ValidateOnEnterKey = true;
            this.TextEdit_UnitNumerator.TabStop = false;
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
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.SimpleButton_Close, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // SimpleButton_Close
            // 
            this.SimpleButton_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.SimpleButton_Close, "SimpleButton_Close");
            this.SimpleButton_Close.Name = "SimpleButton_Close";
            // 
            // XtraForm_ServoGearRatioSettingCorner
            // 
            this.AcceptButton = this.SimpleButton_Close;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "XtraForm_ServoGearRatioSettingCorner";
            this.TopMost = true;
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).EndInit();
            this.GroupControl_Setting.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitDenominator.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitNumerator.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxResolution.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MotorStroke.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PerPulse.Properties)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            ReleaseEvent();

            base.Dispose(disposing);
        }
    }
}
