/*
 * Modal dialog for a single motor value, pulses per motor rotation, bound to a servo-setting view
 * model. The constructor creates the controls and then binds the text editor to the view model's
 * value when that value exists. OK and Cancel close the dialog through their designer-set
 * DialogResult values. No handler here checks or saves the value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
namespace PelreLin.Component.Motion.Axis.UI.Dialog
{
    public class XtraForm_MotorResolutionSetting : DevExpress.XtraEditors.XtraForm
    {
        private ViewModel.ViewModel_XtraForm_NonDeltaServoSetting _VModel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.GroupControl GroupControl_Setting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.TextEdit TextEdit_PulsesRotation;
        private DevExpress.XtraEditors.LabelControl LabelControl_PulsesRotation;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Cancel;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Ok;

        public XtraForm_MotorResolutionSetting(ViewModel.ViewModel_XtraForm_NonDeltaServoSetting vModel)
        {
            InitializeComponent();
            this._VModel = vModel;
            {
                // If PulsePerMotorRotation is null, the editor stays unbound.
                if (_VModel.PulsePerMotorRotation != null)
                {
                    _VModel.PulsePerMotorRotation.BindingTextEditor(this.TextEdit_PulsesRotation, true);
                }
            }
            
        }

        protected override void OnClosed(EventArgs e)
        {
            // Disposes the form as it closes. Unlike the axis-properties dialog, the Dispose
            // override here does not dispose the view model.
            base.Dispose();
            base.OnClosed(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_MotorResolutionSetting));
            this.GroupControl_Setting = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.TextEdit_PulsesRotation = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_PulsesRotation = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.SimpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.SimpleButton_Ok = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).BeginInit();
            this.GroupControl_Setting.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation.Properties)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupControl_Setting
            // 
            this.GroupControl_Setting.Controls.Add(this.tableLayoutPanel4);
            this.GroupControl_Setting.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            resources.ApplyResources(this.GroupControl_Setting, "GroupControl_Setting");
            this.GroupControl_Setting.Name = "GroupControl_Setting";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_PulsesRotation, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_PulsesRotation, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // TextEdit_PulsesRotation
            // 
            resources.ApplyResources(this.TextEdit_PulsesRotation, "TextEdit_PulsesRotation");
            this.TextEdit_PulsesRotation.Name = "TextEdit_PulsesRotation";
            this.TextEdit_PulsesRotation.Properties.ValidateOnEnterKey = true;
            this.TextEdit_PulsesRotation.TabStop = false;
            // 
            // LabelControl_PulsesRotation
            // 
            resources.ApplyResources(this.LabelControl_PulsesRotation, "LabelControl_PulsesRotation");
            this.LabelControl_PulsesRotation.Name = "LabelControl_PulsesRotation";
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
            // XtraForm_MotorResolutionSetting
            // 
            this.AcceptButton = this.SimpleButton_Ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.SimpleButton_Cancel;
            this.ControlBox = false;
            this.Controls.Add(this.GroupControl_Setting);
            this.Controls.Add(this.tableLayoutPanel3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "XtraForm_MotorResolutionSetting";
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).EndInit();
            this.GroupControl_Setting.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation.Properties)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
