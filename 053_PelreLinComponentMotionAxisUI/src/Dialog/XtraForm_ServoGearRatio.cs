/*
 * Dialog that shows a servo gear ratio. Read-only boxes are bound to the view model's computed
 * MaxResolution and PulsePerTurn, and editable numerator and denominator boxes are bound through
 * the view model's text-editor parts when those exist. The constructor binds everything once,
 * after InitializeComponent has created the controls. OK and Cancel close the dialog through their
 * DialogResult values without any check. Closing the form disposes it, and that disposal releases
 * only the designer components.
 */
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.Axis.UI.Dialog
{
    public class XtraForm_ServoGearRatio : XtraForm
    {
        private ViewModel_XtraForm_ServoGearRatio _VModel;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Ok;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Cancel;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.TextEdit TextEdit_UnitDenominator;
        private DevExpress.XtraEditors.TextEdit TextEdit_UnitNumerator;
        private DevExpress.XtraEditors.LabelControl LabelControl_UnitNumerator;
        private DevExpress.XtraEditors.TextEdit TextEdit_MaxResolution;
        private DevExpress.XtraEditors.LabelControl LabelControl_MaxResolution;
        private DevExpress.XtraEditors.LabelControl LabelControl_UnitDenominator;
        private DevExpress.XtraEditors.LabelControl LabelControl_PulsesRotation;
        private DevExpress.XtraEditors.TextEdit TextEdit_PulsesRotation;

        public XtraForm_ServoGearRatio(ViewModel_XtraForm_ServoGearRatio vModel)
        {
            InitializeComponent();
            _VModel = vModel;
            BindingObject();
        }

        public void BindingObject()
        {
            ViewModel_XtraForm_ServoGearRatio vm = _VModel;

            // Formatting is on and the box refreshes when the view model raises PropertyChanged
            // for MaxResolution; the value is recomputed on every read.
            this.TextEdit_MaxResolution.DataBindings.Add("EditValue",
                                                         vm, "MaxResolution", true,
                                                         DataSourceUpdateMode.OnPropertyChanged);

            // MaxResolution has only a getter, so the box is display-only.
            this.TextEdit_MaxResolution.ReadOnly = true;


            if (vm.UnitDenominator != null) { vm.UnitDenominator.BindingTextEditor(this.TextEdit_UnitDenominator, true); }
            if (vm.UnitNumerator != null) { vm.UnitNumerator.BindingTextEditor(this.TextEdit_UnitNumerator, true); }

            // PulsePerTurn is recomputed on each read; the box updates when the view model raises
            // PropertyChanged for PulsePerTurn, which PulsePerTurn_PropertyChanged does.
            this.TextEdit_PulsesRotation.DataBindings.Add("EditValue", 
                                                          vm, "PulsePerTurn", true, 
                                                          DataSourceUpdateMode.OnPropertyChanged);

            this.TextEdit_PulsesRotation.ReadOnly = true;
        }

        /// <summary>
        /// Disposes the dialog as soon as it closes, so callers must read any results from the view
        /// model, not from the form.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            Dispose();
            base.OnClosed(e);
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_ServoGearRatio));
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.TextEdit_UnitDenominator = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_UnitNumerator = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_UnitNumerator = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_MaxResolution = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_MaxResolution = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_UnitDenominator = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_PulsesRotation = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_PulsesRotation = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButton_Ok = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitDenominator.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitNumerator.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxResolution.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation.Properties)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.tableLayoutPanel4);
            this.groupControl1.GroupStyle = DevExpress.Utils.GroupStyle.Title;
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Name = "groupControl1";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_UnitDenominator, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_UnitNumerator, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_UnitNumerator, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_MaxResolution, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_MaxResolution, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_UnitDenominator, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_PulsesRotation, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_PulsesRotation, 1, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // TextEdit_UnitDenominator
            // 
            resources.ApplyResources(this.TextEdit_UnitDenominator, "TextEdit_UnitDenominator");
            this.TextEdit_UnitDenominator.Name = "TextEdit_UnitDenominator";
            this.TextEdit_UnitDenominator.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_UnitNumerator
            // 
            resources.ApplyResources(this.TextEdit_UnitNumerator, "TextEdit_UnitNumerator");
            this.TextEdit_UnitNumerator.Name = "TextEdit_UnitNumerator";
            this.TextEdit_UnitNumerator.Properties.ValidateOnEnterKey = true;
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
            // TextEdit_PulsesRotation
            // 
            resources.ApplyResources(this.TextEdit_PulsesRotation, "TextEdit_PulsesRotation");
            this.TextEdit_PulsesRotation.Name = "TextEdit_PulsesRotation";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.simpleButton_Ok, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.simpleButton_Cancel, 3, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // simpleButton_Ok
            // 
            this.simpleButton_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.simpleButton_Ok, "simpleButton_Ok");
            this.simpleButton_Ok.Name = "simpleButton_Ok";
            // 
            // simpleButton_Cancel
            // 
            this.simpleButton_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.simpleButton_Cancel, "simpleButton_Cancel");
            this.simpleButton_Cancel.Name = "simpleButton_Cancel";
            // 
            // XtraForm_ServoGearRatio
            // 
            this.AcceptButton = this.simpleButton_Ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.simpleButton_Cancel;
            this.ControlBox = false;
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.tableLayoutPanel3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XtraForm_ServoGearRatio";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitDenominator.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_UnitNumerator.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaxResolution.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_PulsesRotation.Properties)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
