using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;

namespace PelreLin.Component.Motion.Axis.UI {
    public class XtraUserControl_SoftwareLimitSetting : PelreLin.Component.Common.UI.XtraUserControlBase {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private LabelControl LabelControl_SoftwareLimitEnable;
        private CheckEdit CheckEdit_Enable;
        private LabelControl LabelControl_MinimumPosition;
        private LabelControl LabelControl_Maximum;
        private TextEdit TextEdit_MinimumPosition;
        private TextEdit TextEdit_MaximumPosition;
        private LabelControl LabelControl_Unit1;
        private LabelControl LabelControl_Unit2;
        private DXErrorProvider dxErrorProvider_Minimum;
        private DXErrorProvider dxErrorProvider_Maximum;
        public XtraUserControl_SoftwareLimitSetting() {
            InitializeComponent();
        }

        protected override void BindingControls() {
            if (_VModelPtr == null)
                return;

            var VM = (Axis.UI.ViewModel.ViewModel_XtraUserControl_SoftwareLimitSetting)_VModelPtr;
            //checkbox
            if (VM.Vm_EnableSoftwareLimitSetting != null)
                VM.Vm_EnableSoftwareLimitSetting.BindingCheckBoxEditor(this.CheckEdit_Enable);

            //TextEdit
            if (VM.Vm_SoftwareLimitMinPosition != null) {
                VM.Vm_SoftwareLimitMinPosition.BindingTextEditor(TextEdit_MinimumPosition, true);
                if (VM.Vm_SoftwareLimitMinPosition != null) {
                    dxErrorProvider_Minimum.DataSource = VM.Vm_SoftwareLimitMinPosition;
                    dxErrorProvider_Minimum.ContainerControl = this;
                }
            }

            if (VM.Vm_SoftwareLimitMaxPosition != null) {
                VM.Vm_SoftwareLimitMaxPosition.BindingTextEditor(TextEdit_MaximumPosition, true);
                if (VM.Vm_SoftwareLimitMaxPosition != null) {
                    dxErrorProvider_Maximum.DataSource = VM.Vm_SoftwareLimitMaxPosition;
                    dxErrorProvider_Maximum.ContainerControl = this;
                }
            }

            //Enabled
            this.TextEdit_MinimumPosition.DataBindings.Add("Enabled", this.CheckEdit_Enable, "Checked");
            this.TextEdit_MaximumPosition.DataBindings.Add("Enabled", this.CheckEdit_Enable, "Checked");
            this.LabelControl_MinimumPosition.DataBindings.Add("Enabled", this.CheckEdit_Enable, "Checked");
            this.LabelControl_Maximum.DataBindings.Add("Enabled", this.CheckEdit_Enable, "Checked");
            this.LabelControl_Unit1.DataBindings.Add("Enabled", this.CheckEdit_Enable, "Checked");
            this.LabelControl_Unit2.DataBindings.Add("Enabled", this.CheckEdit_Enable, "Checked");

            //Unit
            if (VM.Vm_UnitDisplay != null) {
                this.LabelControl_Unit1.DataBindings.Add("Text", VM.Vm_UnitDisplay, "Unit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                this.LabelControl_Unit2.DataBindings.Add("Text", VM.Vm_UnitDisplay, "Unit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            }

            //Group Control
            this.DataBindings.Add("Enabled", VM, "GroupControl_SoftwareLimitation_Enabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
        }

        protected override void OnlineEventUpdate(bool isOnline) {
            this.CheckEdit_Enable.ReadOnly = isOnline;
            this.TextEdit_MinimumPosition.ReadOnly = isOnline;
            this.TextEdit_MaximumPosition.ReadOnly = isOnline;
        }

        protected override void RefreshControls(int id, object obj) {
            if (_VModelPtr == null || obj == null)
                return;

            var VM = (Axis.UI.ViewModel.ViewModel_XtraUserControl_SoftwareLimitSetting)_VModelPtr;
            if (obj is Common.UI.ViewModel.VM_GraphicTextEditor) {
                var temp = obj as Common.UI.ViewModel.VM_GraphicTextEditor;
                if (temp.Equals(VM.Vm_SoftwareLimitMinPosition)) {
                    this.TextEdit_MinimumPosition.Focus();
                    return;
                }

                if (temp.Equals(VM.Vm_SoftwareLimitMaxPosition)) {
                    this.TextEdit_MaximumPosition.Focus();
                    return;
                }

            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_SoftwareLimitSetting));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_SoftwareLimitEnable = new DevExpress.XtraEditors.LabelControl();
            this.CheckEdit_Enable = new DevExpress.XtraEditors.CheckEdit();
            this.LabelControl_MinimumPosition = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Maximum = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_MinimumPosition = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_MaximumPosition = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Unit1 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Unit2 = new DevExpress.XtraEditors.LabelControl();
            this.dxErrorProvider_Minimum = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_Maximum = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_Enable.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MinimumPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaximumPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Minimum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Maximum)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_SoftwareLimitEnable, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.CheckEdit_Enable, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_MinimumPosition, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Maximum, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_MinimumPosition, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_MaximumPosition, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Unit1, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Unit2, 2, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // LabelControl_SoftwareLimitEnable
            // 
            resources.ApplyResources(this.LabelControl_SoftwareLimitEnable, "LabelControl_SoftwareLimitEnable");
            this.LabelControl_SoftwareLimitEnable.Name = "LabelControl_SoftwareLimitEnable";
            // 
            // CheckEdit_Enable
            // 
            resources.ApplyResources(this.CheckEdit_Enable, "CheckEdit_Enable");
            this.CheckEdit_Enable.Name = "CheckEdit_Enable";
            this.CheckEdit_Enable.Properties.Caption = resources.GetString("CheckEdit_Enable.Properties.Caption");
            // 
            // LabelControl_MinimumPosition
            // 
            resources.ApplyResources(this.LabelControl_MinimumPosition, "LabelControl_MinimumPosition");
            this.LabelControl_MinimumPosition.Name = "LabelControl_MinimumPosition";
            // 
            // LabelControl_Maximum
            // 
            resources.ApplyResources(this.LabelControl_Maximum, "LabelControl_Maximum");
            this.LabelControl_Maximum.Name = "LabelControl_Maximum";
            // 
            // TextEdit_MinimumPosition
            // 
            resources.ApplyResources(this.TextEdit_MinimumPosition, "TextEdit_MinimumPosition");
            this.TextEdit_MinimumPosition.Name = "TextEdit_MinimumPosition";
            this.TextEdit_MinimumPosition.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_MaximumPosition
            // 
            resources.ApplyResources(this.TextEdit_MaximumPosition, "TextEdit_MaximumPosition");
            this.TextEdit_MaximumPosition.Name = "TextEdit_MaximumPosition";
            this.TextEdit_MaximumPosition.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_Unit1
            // 
            resources.ApplyResources(this.LabelControl_Unit1, "LabelControl_Unit1");
            this.LabelControl_Unit1.Name = "LabelControl_Unit1";
            // 
            // LabelControl_Unit2
            // 
            resources.ApplyResources(this.LabelControl_Unit2, "LabelControl_Unit2");
            this.LabelControl_Unit2.Name = "LabelControl_Unit2";
            // 
            // dxErrorProvider_Minimum
            // 
            this.dxErrorProvider_Minimum.ContainerControl = this;
            // 
            // dxErrorProvider_Maximum
            // 
            this.dxErrorProvider_Maximum.ContainerControl = this;
            // 
            // XtraUserControl_SoftwareLimitSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_SoftwareLimitSetting";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_Enable.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MinimumPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MaximumPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Minimum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Maximum)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
