/*
 * A setting panel with an encoder-mode combo and, below it, a panel that hosts a sub-control
 * supplied by the view-model. BindingControls binds the combo, docks the current sub-control, and
 * subscribes to DoAfterEditValueSetted, so each new mode value swaps the hosted control through
 * DockToPanel. The panel holds at most one child. OnlineEventUpdate locks the combo and passes the
 * online state to that child when it is an XtraUserControlBase.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.UI.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI.View
{
    public class XtraUserControl_EncoderModeSetting : XtraUserControlBase
    {
        private System.ComponentModel.IContainer components = null;

        public XtraUserControl_EncoderModeSetting()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            ViewModel_XtraUserControl_EncoderModeSetting VM = (ViewModel_XtraUserControl_EncoderModeSetting)_VModelPtr;

            // When Vm_EncoderMode is null the combo stays unbound and the panel stays empty.
            if (VM.Vm_EncoderMode != null)
            {
                // Typing is disabled, so the mode can only be picked from the combo's list.
                comboBoxEdit_EncoderMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                VM.Vm_EncoderMode.BindingComboPar(comboBoxEdit_EncoderMode, false);

                // This fills the panel once for the mode that is already set, before any edit
                // happens.
                DockToPanel();

                // After each mode value is set, the hosted sub-control is replaced with the one
                // the view-model returns for the new mode.
                VM.Vm_EncoderMode.DoAfterEditValueSetted += () =>
                {
                    DockToPanel();
                };
            }
        }  

        protected override void OnlineEventUpdate(bool isOnline)
        {
            comboBoxEdit_EncoderMode.ReadOnly = isOnline;

            // Only Controls[0] is checked, because DockToPanel leaves at most one child in the
            // panel.
            if (panel_DataSource.Controls.Count >= 1)
            {
                XtraUserControlBase UserCtl= panel_DataSource.Controls[0] as XtraUserControlBase;

                if (UserCtl != null)
                    UserCtl.SetOnlineMode(isOnline); 
            }
        }

        private void DockToPanel()
        {
            ViewModel_XtraUserControl_EncoderModeSetting VM = (ViewModel_XtraUserControl_EncoderModeSetting)_VModelPtr;

            // The old child is disposed before the clear, since Controls.Clear only detaches
            // controls and does not dispose them.
            if (panel_DataSource.Controls.Count >= 1)
                panel_DataSource.Controls[0].Dispose();

            this.panel_DataSource.Controls.Clear();

            // If GetDockingControl returns null, the panel is left empty.
            Control dockingUI = VM.GetDockingControl();
            if (dockingUI != null)
            {
                // Setting Parent adds the control to panel_DataSource.Controls, so it becomes the
                // Controls[0] that OnlineEventUpdate and the next DockToPanel find.
                dockingUI.Parent = this.panel_DataSource;
                dockingUI.Dock = DockStyle.Fill;
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_EncoderModeSetting));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_EncoderMode = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit_EncoderMode = new DevExpress.XtraEditors.ComboBoxEdit();
            this.panel_DataSource = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_EncoderMode.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelControl_EncoderMode, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxEdit_EncoderMode, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel_DataSource, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // labelControl_EncoderMode
            // 
            resources.ApplyResources(this.labelControl_EncoderMode, "labelControl_EncoderMode");
            this.labelControl_EncoderMode.Name = "labelControl_EncoderMode";
            // 
            // comboBoxEdit_EncoderMode
            // 
            resources.ApplyResources(this.comboBoxEdit_EncoderMode, "comboBoxEdit_EncoderMode");
            this.comboBoxEdit_EncoderMode.Name = "comboBoxEdit_EncoderMode";
            this.comboBoxEdit_EncoderMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit_EncoderMode.Properties.Buttons"))))});
            // 
            // panel_DataSource
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel_DataSource, 2);
            resources.ApplyResources(this.panel_DataSource, "panel_DataSource");
            this.panel_DataSource.Name = "panel_DataSource";
            // 
            // XtraUserControl_EncoderModeSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_EncoderModeSetting";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_EncoderMode.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl labelControl_EncoderMode;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_EncoderMode;
        private Panel panel_DataSource;

    }
}
