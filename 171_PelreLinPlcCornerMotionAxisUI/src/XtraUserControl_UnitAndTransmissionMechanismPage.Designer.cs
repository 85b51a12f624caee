using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using System;
using System.Windows.Forms;

namespace PelreLin.Plc.Corner.Motion.Axis.UI
{
    internal class XtraUserControl_UnitAndTransmissionMechanismPage : XtraUserControlBase
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public XtraUserControl_UnitAndTransmissionMechanismPage()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// 設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_UnitAndTransmissionMechanismPage));
            this.TableLayoutPanel_AxisType = new System.Windows.Forms.TableLayoutPanel();
            this.XtraUserControl_AxisFormSelect = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_MotorTypeSelection();
            this.LabelControl_CyclicMode = new DevExpress.XtraEditors.LabelControl();
            this.XtraUserControl_UnitSelect1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_UnitSelect();
            this.TextEdit_ModuloMaximumPosition = new DevExpress.XtraEditors.TextEdit();
            this.CheckEdit_CyclicModeEnable = new DevExpress.XtraEditors.CheckEdit();
            this.LabelControl_ModuloMax = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_ModuloMin = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_ModuloMinimumPosition = new DevExpress.XtraEditors.TextEdit();
            this.LlabelControl_Unit1 = new DevExpress.XtraEditors.LabelControl();
            this.LlabelControl_Unit2 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Accuracy = new DevExpress.XtraEditors.LabelControl();
            this.ComboBoxEdit_Accuracy = new DevExpress.XtraEditors.ComboBoxEdit();
            this.LabelControl_Unit = new DevExpress.XtraEditors.LabelControl();
            this.dxErrorProvider_ModuloMinimumPosition = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.GroupControl_AxistypeAndUnit = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_TransmissionMechanism = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.XtraUserControl_TransmissionMechanismSetting1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_TransmissionMechanismSetting();
            this.GroupControl_SoftwareLimitation = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.XtraUserControl_SoftwareLimitSetting1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_SoftwareLimitSetting();
            this.dxErrorProvider_ModuloMaxmumPosition = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.TableLayoutPanel_AxisType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_ModuloMaximumPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_CyclicModeEnable.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_ModuloMinimumPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_Accuracy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_ModuloMinimumPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_AxistypeAndUnit)).BeginInit();
            this.GroupControl_AxistypeAndUnit.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_TransmissionMechanism)).BeginInit();
            this.GroupControl_TransmissionMechanism.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_SoftwareLimitation)).BeginInit();
            this.GroupControl_SoftwareLimitation.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_ModuloMaxmumPosition)).BeginInit();
            this.SuspendLayout();
            // 
            // TableLayoutPanel_AxisType
            // 
            resources.ApplyResources(this.TableLayoutPanel_AxisType, "TableLayoutPanel_AxisType");
            this.TableLayoutPanel_AxisType.Controls.Add(this.XtraUserControl_AxisFormSelect, 0, 0);
            this.TableLayoutPanel_AxisType.Controls.Add(this.LabelControl_CyclicMode, 0, 3);
            this.TableLayoutPanel_AxisType.Controls.Add(this.XtraUserControl_UnitSelect1, 0, 1);
            this.TableLayoutPanel_AxisType.Controls.Add(this.TextEdit_ModuloMaximumPosition, 1, 4);
            this.TableLayoutPanel_AxisType.Controls.Add(this.CheckEdit_CyclicModeEnable, 1, 3);
            this.TableLayoutPanel_AxisType.Controls.Add(this.LabelControl_ModuloMax, 0, 4);
            this.TableLayoutPanel_AxisType.Controls.Add(this.LabelControl_ModuloMin, 0, 5);
            this.TableLayoutPanel_AxisType.Controls.Add(this.TextEdit_ModuloMinimumPosition, 1, 5);
            this.TableLayoutPanel_AxisType.Controls.Add(this.LlabelControl_Unit1, 2, 4);
            this.TableLayoutPanel_AxisType.Controls.Add(this.LlabelControl_Unit2, 2, 5);
            this.TableLayoutPanel_AxisType.Controls.Add(this.LabelControl_Accuracy, 0, 2);
            this.TableLayoutPanel_AxisType.Controls.Add(this.ComboBoxEdit_Accuracy, 1, 2);
            this.TableLayoutPanel_AxisType.Controls.Add(this.LabelControl_Unit, 2, 2);
            this.TableLayoutPanel_AxisType.Name = "TableLayoutPanel_AxisType";
            // 
            // XtraUserControl_AxisFormSelect
            // 
            this.TableLayoutPanel_AxisType.SetColumnSpan(this.XtraUserControl_AxisFormSelect, 3);
            resources.ApplyResources(this.XtraUserControl_AxisFormSelect, "XtraUserControl_AxisFormSelect");
            this.XtraUserControl_AxisFormSelect.Name = "XtraUserControl_AxisFormSelect";
            // 
            // LabelControl_CyclicMode
            // 
            resources.ApplyResources(this.LabelControl_CyclicMode, "LabelControl_CyclicMode");
            this.LabelControl_CyclicMode.Name = "LabelControl_CyclicMode";
            // 
            // XtraUserControl_UnitSelect1
            // 
            this.TableLayoutPanel_AxisType.SetColumnSpan(this.XtraUserControl_UnitSelect1, 3);
            resources.ApplyResources(this.XtraUserControl_UnitSelect1, "XtraUserControl_UnitSelect1");
            this.XtraUserControl_UnitSelect1.Name = "XtraUserControl_UnitSelect1";
            // 
            // TextEdit_ModuloMaximumPosition
            // 
            // 
            // TextEdit_ModuloMaximumPosition.Properties
            // 
            resources.ApplyResources(this.TextEdit_ModuloMaximumPosition, "TextEdit_ModuloMaximumPosition");
            this.TextEdit_ModuloMaximumPosition.Name = "TextEdit_ModuloMaximumPosition";
            this.TextEdit_ModuloMaximumPosition.Properties.ValidateOnEnterKey = true;
            // 
            // CheckEdit_CyclicModeEnable
            // 
            resources.ApplyResources(this.CheckEdit_CyclicModeEnable, "CheckEdit_CyclicModeEnable");
            this.CheckEdit_CyclicModeEnable.Name = "CheckEdit_CyclicModeEnable";
            this.CheckEdit_CyclicModeEnable.Properties.Caption = resources.GetString("CheckEdit_CyclicModeEnable.Properties.Caption");
            // 
            // LabelControl_ModuloMax
            // 
            resources.ApplyResources(this.LabelControl_ModuloMax, "LabelControl_ModuloMax");
            this.LabelControl_ModuloMax.Name = "LabelControl_ModuloMax";
            // 
            // LabelControl_ModuloMin
            // 
            resources.ApplyResources(this.LabelControl_ModuloMin, "LabelControl_ModuloMin");
            this.LabelControl_ModuloMin.Name = "LabelControl_ModuloMin";
            // 
            // TextEdit_ModuloMinimumPosition
            // 
            // 
            // TextEdit_ModuloMinimumPosition.Properties
            // 
            resources.ApplyResources(this.TextEdit_ModuloMinimumPosition, "TextEdit_ModuloMinimumPosition");
            this.TextEdit_ModuloMinimumPosition.Name = "TextEdit_ModuloMinimumPosition";
            this.TextEdit_ModuloMinimumPosition.Properties.ValidateOnEnterKey = true;
            // 
            // LlabelControl_Unit1
            // 
            resources.ApplyResources(this.LlabelControl_Unit1, "LlabelControl_Unit1");
            this.LlabelControl_Unit1.Name = "LlabelControl_Unit1";
            // 
            // LlabelControl_Unit2
            // 
            resources.ApplyResources(this.LlabelControl_Unit2, "LlabelControl_Unit2");
            this.LlabelControl_Unit2.Name = "LlabelControl_Unit2";
            // 
            // LabelControl_Accuracy
            // 
            resources.ApplyResources(this.LabelControl_Accuracy, "LabelControl_Accuracy");
            this.LabelControl_Accuracy.Name = "LabelControl_Accuracy";
            // 
            // ComboBoxEdit_Accuracy
            // 
            resources.ApplyResources(this.ComboBoxEdit_Accuracy, "ComboBoxEdit_Accuracy");
            this.ComboBoxEdit_Accuracy.Name = "ComboBoxEdit_Accuracy";
            this.ComboBoxEdit_Accuracy.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBoxEdit_Accuracy.Properties.Buttons"))))});
            this.ComboBoxEdit_Accuracy.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // LabelControl_Unit
            // 
            resources.ApplyResources(this.LabelControl_Unit, "LabelControl_Unit");
            this.LabelControl_Unit.Name = "LabelControl_Unit";
            // 
            // dxErrorProvider_ModuloMinimumPosition
            // 
            this.dxErrorProvider_ModuloMinimumPosition.ContainerControl = this;
            // 
            // GroupControl_AxistypeAndUnit
            // 
            this.GroupControl_AxistypeAndUnit.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.GroupControl_AxistypeAndUnit, "GroupControl_AxistypeAndUnit");
            this.GroupControl_AxistypeAndUnit.Name = "GroupControl_AxistypeAndUnit";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.TableLayoutPanel_AxisType, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // GroupControl_TransmissionMechanism
            // 
            this.GroupControl_TransmissionMechanism.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.GroupControl_TransmissionMechanism, "GroupControl_TransmissionMechanism");
            this.GroupControl_TransmissionMechanism.Name = "GroupControl_TransmissionMechanism";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.XtraUserControl_TransmissionMechanismSetting1, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // XtraUserControl_TransmissionMechanismSetting1
            // 
            resources.ApplyResources(this.XtraUserControl_TransmissionMechanismSetting1, "XtraUserControl_TransmissionMechanismSetting1");
            this.XtraUserControl_TransmissionMechanismSetting1.Name = "XtraUserControl_TransmissionMechanismSetting1";
            // 
            // GroupControl_SoftwareLimitation
            // 
            this.GroupControl_SoftwareLimitation.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.GroupControl_SoftwareLimitation, "GroupControl_SoftwareLimitation");
            this.GroupControl_SoftwareLimitation.Name = "GroupControl_SoftwareLimitation";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.XtraUserControl_SoftwareLimitSetting1, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // XtraUserControl_SoftwareLimitSetting1
            // 
            resources.ApplyResources(this.XtraUserControl_SoftwareLimitSetting1, "XtraUserControl_SoftwareLimitSetting1");
            this.XtraUserControl_SoftwareLimitSetting1.Name = "XtraUserControl_SoftwareLimitSetting1";
            // 
            // dxErrorProvider_ModuloMaxmumPosition
            // 
            this.dxErrorProvider_ModuloMaxmumPosition.ContainerControl = this;
            // 
            // XtraUserControl_UnitAndTransmissionMechanismPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupControl_SoftwareLimitation);
            this.Controls.Add(this.GroupControl_TransmissionMechanism);
            this.Controls.Add(this.GroupControl_AxistypeAndUnit);
            this.Name = "XtraUserControl_UnitAndTransmissionMechanismPage";
            this.TableLayoutPanel_AxisType.ResumeLayout(false);
            this.TableLayoutPanel_AxisType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_ModuloMaximumPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_CyclicModeEnable.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_ModuloMinimumPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_Accuracy.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_ModuloMinimumPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_AxistypeAndUnit)).EndInit();
            this.GroupControl_AxistypeAndUnit.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_TransmissionMechanism)).EndInit();
            this.GroupControl_TransmissionMechanism.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_SoftwareLimitation)).EndInit();
            this.GroupControl_SoftwareLimitation.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_ModuloMaxmumPosition)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        protected override void BindingControls()
        {
            if (_VModelPtr == null)
            {
                return;
            }
            var vm = _VModelPtr as ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage;
            if (vm.VModel_XtraUserControl_AxisFormSelect != null)
            {
                XtraUserControl_AxisFormSelect.SetModel(vm.VModel_XtraUserControl_AxisFormSelect);
            }
            if (vm.VModel_XtraUserControl_UnitSelect != null)
            {
                XtraUserControl_UnitSelect1.SetModel(vm.VModel_XtraUserControl_UnitSelect);
            }
            if (vm.Vm_Accuracy != null)
            {
                vm.Vm_Accuracy.BindingComboPar(this.ComboBoxEdit_Accuracy, false);
                if (vm.Vm_Accuracy != null)
                {
                    DXErrorProvider dxErrorProvider_PositionScaleNumerator1 = new DXErrorProvider(components);
                    dxErrorProvider_PositionScaleNumerator1.DataSource = vm.Vm_Accuracy;
                    dxErrorProvider_PositionScaleNumerator1.ContainerControl = this;
                }
            }

            this.TextEdit_ModuloMaximumPosition.DataBindings.Add("Enabled", this.CheckEdit_CyclicModeEnable, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_ModuloMinimumPosition.DataBindings.Add("Enabled", this.CheckEdit_CyclicModeEnable, "Checked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            if (vm.ModuloMaximumPosition != null)
            {
                vm.ModuloMaximumPosition.BindingTextEditor(this.TextEdit_ModuloMaximumPosition, true);
                if (vm.ModuloMaximumPosition != null)
                {
                    DXErrorProvider dxErrorProvider_PositionScaleNumerator1 = new DXErrorProvider(components);
                    dxErrorProvider_PositionScaleNumerator1.DataSource = vm.ModuloMaximumPosition;
                    dxErrorProvider_PositionScaleNumerator1.ContainerControl = this;
                }
            }
            if (vm.ModuloMinimumPosition != null)
            {
                vm.ModuloMinimumPosition.BindingTextEditor(this.TextEdit_ModuloMinimumPosition, true);
                if (vm.ModuloMinimumPosition != null)
                {
                    DXErrorProvider dxErrorProvider_PositionScaleNumerator1 = new DXErrorProvider(components);
                    dxErrorProvider_PositionScaleNumerator1.DataSource = vm.ModuloMinimumPosition;
                    dxErrorProvider_PositionScaleNumerator1.ContainerControl = this;
                }
            }
            if (vm.CyclicModeEnable != null)
            {
                this.CheckEdit_CyclicModeEnable.DataBindings.Add("EditValue", vm.CyclicModeEnable, "UnChecked", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            }

            this.LlabelControl_Unit1.DataBindings.Add("Text", vm.UnitDisplay, "Unit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            this.LlabelControl_Unit2.DataBindings.Add("Text", vm.UnitDisplay, "Unit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            if (vm.VModel_XtraUserControl_SoftwareLimitationSetting != null)
            {
                XtraUserControl_SoftwareLimitSetting1.SetModel(vm.VModel_XtraUserControl_SoftwareLimitationSetting);
            }
            if (vm.VModel_XtraUserControl_TransmissionMechanismSetting != null)
            {
                XtraUserControl_TransmissionMechanismSetting1.SetModel(vm.VModel_XtraUserControl_TransmissionMechanismSetting);
            }

            this.LabelControl_Unit.DataBindings.Add("Text", vm.UnitDisplay, "Unit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <inheritdoc cref="PelreLin.Component.Common.UI.XtraUserControlBase.OnlineEventUpdate" />
        protected override void OnlineEventUpdate(bool isOnline)
        {
            this.TextEdit_ModuloMaximumPosition.ReadOnly = isOnline;
            this.TextEdit_ModuloMinimumPosition.ReadOnly = isOnline;
            this.CheckEdit_CyclicModeEnable.ReadOnly = isOnline;
            this.ComboBoxEdit_Accuracy.ReadOnly = isOnline;
            XtraUserControl_AxisFormSelect.SetOnlineMode(isOnline);
            XtraUserControl_UnitSelect1.SetOnlineMode(isOnline);
            XtraUserControl_SoftwareLimitSetting1.SetOnlineMode(isOnline);
            XtraUserControl_TransmissionMechanismSetting1.SetOnlineMode(isOnline);
        }


        protected override void RefreshControls(int id, object obj)
        {
            if (_VModelPtr == null)
            {
                return;
            }
            var vm = _VModelPtr as ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage;

            if (obj is VM_GraphicTextEditor)
            {
                VM_GraphicTextEditor tvm = obj as VM_GraphicTextEditor;
                if (tvm.Equals(vm.ModuloMaximumPosition))
                {
                    this.TextEdit_ModuloMaximumPosition.Focus();
                    return;
                }
                if (tvm.Equals(vm.ModuloMinimumPosition))
                {
                    this.TextEdit_ModuloMinimumPosition.Focus();
                    return;
                }
            }
        }
        private TableLayoutPanel TableLayoutPanel_AxisType;
        private LabelControl LabelControl_CyclicMode;
        private CheckEdit CheckEdit_CyclicModeEnable;
        private LabelControl LabelControl_ModuloMax;
        private LabelControl LabelControl_ModuloMin;
        private TextEdit TextEdit_ModuloMaximumPosition;
        private TextEdit TextEdit_ModuloMinimumPosition;
        private Component.Motion.Axis.UI.XtraUserControl_MotorTypeSelection XtraUserControl_AxisFormSelect;
        private Component.Motion.Axis.UI.XtraUserControl_SoftwareLimitSetting XtraUserControl_SoftwareLimitSetting1;
        private LabelControl LlabelControl_Unit1;
        private LabelControl LlabelControl_Unit2;
        private Component.Motion.Axis.UI.XtraUserControl_UnitSelect XtraUserControl_UnitSelect1;
        internal Component.Motion.Axis.UI.XtraUserControl_TransmissionMechanismSetting XtraUserControl_TransmissionMechanismSetting1;
        private DXErrorProvider dxErrorProvider_ModuloMinimumPosition;
        private GroupControl GroupControl_SoftwareLimitation;
        private GroupControl GroupControl_TransmissionMechanism;
        private GroupControl GroupControl_AxistypeAndUnit;
        private DXErrorProvider dxErrorProvider_ModuloMaxmumPosition;
        private LabelControl LabelControl_Accuracy;
        private ComboBoxEdit ComboBoxEdit_Accuracy;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel1;
        private LabelControl LabelControl_Unit;
    }
}
