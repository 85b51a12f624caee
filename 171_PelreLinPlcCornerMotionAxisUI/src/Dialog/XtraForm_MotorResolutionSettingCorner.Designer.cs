using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Drawing;
using System.ComponentModel;
using System;
using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.Dialog
{
    internal class XtraForm_MotorResolutionSettingCorner : XtraForm
    {
        ViewModel_XtraForm_MotorResolutionSettingCorner _VModel;
        private System.ComponentModel.IContainer components = null;
        TableLayoutPanel tableLayoutPanel2;
        GroupControl GroupControl_Setting;
        TableLayoutPanel tableLayoutPanel4;
        TextEdit TextEdit_PulsesRotation;
        LabelControl LabelControl_PulsesRotation;
        LabelControl LabelControl_MotorStroke;
        TextEdit TextEdit_MotorStroke;
        TableLayoutPanel tableLayoutPanel1;
        TableLayoutPanel tableLayoutPanel3;
        SimpleButton SimpleButton_Cancel;
        SimpleButton SimpleButton_Ok;
        LabelControl LabelControl_Pulse;
        LabelControl LabelControl_PerPulse;
        LabelControl LabelControl_Unit;
        TextEdit TextEdit_PerPulse;

        public XtraForm_MotorResolutionSettingCorner(ViewModel_XtraForm_MotorResolutionSettingCorner vModel)
        {
            InitializeComponent();

            _VModel = vModel;

            if (null != _VModel.Vm_PulsePerMotorRotation) _VModel.Vm_PulsePerMotorRotation.BindingTextEditor(TextEdit_PulsesRotation, true);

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_MotorResolutionSettingCorner));
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.GroupControl_Setting = new GroupControl();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.TextEdit_PulsesRotation = new TextEdit();
            this.LabelControl_PulsesRotation = new LabelControl();
            this.LabelControl_MotorStroke = new LabelControl();
            this.TextEdit_MotorStroke = new TextEdit();
            this.LabelControl_Pulse = new LabelControl();
            this.LabelControl_PerPulse = new LabelControl();
            this.LabelControl_Unit = new LabelControl();
            this.TextEdit_PerPulse = new TextEdit();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.SimpleButton_Cancel = new SimpleButton();
            this.SimpleButton_Ok = new SimpleButton();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).BeginInit();
            this.GroupControl_Setting.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation.Properties)).BeginInit();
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
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_PulsesRotation, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_PulsesRotation, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_MotorStroke, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_MotorStroke, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_Pulse, 2, 1);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_PerPulse, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_Unit, 2, 2);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_PerPulse, 1, 2);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // TextEdit_PulsesRotation
            // 
            resources.ApplyResources(this.TextEdit_PulsesRotation, "TextEdit_PulsesRotation");
            this.TextEdit_PulsesRotation.Name = "TextEdit_PulsesRotation";
            this.TextEdit_PulsesRotation.Properties.ValidateOnEnterKey = true;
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
            // LabelControl_Unit
            // 
            resources.ApplyResources(this.LabelControl_Unit, "LabelControl_Unit");
            this.LabelControl_Unit.Name = "LabelControl_Unit";
            // 
            // TextEdit_PerPulse
            // 
            resources.ApplyResources(this.TextEdit_PerPulse, "TextEdit_PerPulse");
            this.TextEdit_PerPulse.Name = "TextEdit_PerPulse";
            this.TextEdit_PerPulse.Properties.ReadOnly = true;
            this.TextEdit_PerPulse.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.SimpleButton_Cancel, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this.SimpleButton_Ok, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // SimpleButton_Cancel
            // 
            this.SimpleButton_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.SimpleButton_Cancel, "SimpleButton_Cancel");
            this.SimpleButton_Cancel.Name = "SimpleButton_Cancel";
            // 
            // SimpleButton_Ok
            // 
            this.SimpleButton_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.SimpleButton_Ok, "SimpleButton_Ok");
            this.SimpleButton_Ok.Name = "SimpleButton_Ok";
            // 
            // XtraForm_MotorResolutionSettingCorner
            // 
            this.AcceptButton = this.SimpleButton_Ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.SimpleButton_Cancel;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "XtraForm_MotorResolutionSettingCorner";
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).EndInit();
            this.GroupControl_Setting.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation.Properties)).EndInit();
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
