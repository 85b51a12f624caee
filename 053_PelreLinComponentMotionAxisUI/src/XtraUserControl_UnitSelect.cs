/*
 * A one-row unit selector with a label and a combo whose text entry is disabled in the designer,
 * so only list items can be chosen. BindingControls binds the combo to Vm_UnitParaCombo when the
 * view-model provides one. OnlineEventUpdate locks the combo while online, and RefreshControls
 * ignores notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using SolsaVel.Define;

namespace PelreLin.Component.Motion.Axis.UI
{
    public class XtraUserControl_UnitSelect : XtraUserControlBase
    {
        private System.ComponentModel.IContainer components = null;

        public XtraUserControl_UnitSelect()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            // With no view-model the combo is left unbound and keeps no items.
            if (_VModelPtr == null) return;
            ViewModel_XtraUserControl_UnitSelect VM = (ViewModel_XtraUserControl_UnitSelect)_VModelPtr;

            // A null Vm_UnitParaCombo also leaves the combo unbound, without any error.
            if (VM.Vm_UnitParaCombo != null)
                VM.Vm_UnitParaCombo.BindingComboPar(this.ComboBoxEdit_UnitSelect, false);
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            // The unit cannot be changed while online and becomes editable again when offline.
            this.ComboBoxEdit_UnitSelect.ReadOnly = isOnline;
        }

        /// <summary>
        /// Left empty, so change notices do not update this control.
        /// </summary>
        protected override void RefreshControls(int id, object obj)
        {                     
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent here never assigns components, so it stays null and only
            // base.Dispose runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_UnitSelect));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_UnitDisplay = new DevExpress.XtraEditors.LabelControl();
            this.ComboBoxEdit_UnitSelect = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_UnitSelect.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_UnitDisplay, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ComboBoxEdit_UnitSelect, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // LabelControl_UnitDisplay
            // 
            resources.ApplyResources(this.LabelControl_UnitDisplay, "LabelControl_UnitDisplay");
            this.LabelControl_UnitDisplay.Name = "LabelControl_UnitDisplay";
            // 
            // ComboBoxEdit_UnitSelect
            // 
            resources.ApplyResources(this.ComboBoxEdit_UnitSelect, "ComboBoxEdit_UnitSelect");
            this.ComboBoxEdit_UnitSelect.Name = "ComboBoxEdit_UnitSelect";
            this.ComboBoxEdit_UnitSelect.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBoxEdit_UnitSelect.Properties.Buttons"))))});
            this.ComboBoxEdit_UnitSelect.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // XtraUserControl_UnitSelect
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_UnitSelect";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_UnitSelect.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl LabelControl_UnitDisplay;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBoxEdit_UnitSelect;

    }
}
