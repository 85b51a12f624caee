/*
 * Builds a DevExpress settings page for the axis unit and transmission values: axis and motor type
 * selectors, modulo, machine parameter, motor pulses per round, master-axis units per round, axis
 * name and a gear ratio pair. The constructor builds the controls from resources, and the
 * base-class overrides then work on them through the view model stored in _VModelPtr.
 * BindingControls connects each editor to its view-model entry, OnlineEventUpdate locks the
 * numeric editors while online, and RefreshControls moves focus to the editor that belongs to a
 * given text-editor view model. The gear ratio group's visibility is copied once at binding time,
 * not bound, so later changes to GearBoxRatioVisible do not show or hide it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelreLin.Component.Common.UI;
using DevExpress.Data;
using DevExpress.XtraEditors;
using PelreLin.Plc.DVP.Motion.Axis.UI.ViewModel;
using DevExpress.XtraEditors.DXErrorProvider;

namespace PelreLin.Plc.DVP.Motion.Axis.UI
{
    internal class XtraUserControl_UnitAndTransmissionMechanismPageNew : XtraUserControlBase
    {
        /// <summary>
        /// Owns the three DXErrorProvider components, which are created with this container, and is
        /// disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.GroupControl GroupControl_TransmissionMechanism;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.GroupControl GroupControl_AxistypeAndUnit;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_AxisType;
        private DevExpress.XtraEditors.LabelControl LabelControl_Modulo;
        private DevExpress.XtraEditors.TextEdit TextEdit_Modulo;
        private DevExpress.XtraEditors.LabelControl LabelControl_ModuloUnit;
        private DevExpress.XtraEditors.GroupControl GroupControl_Properties;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel TableLayoutPanel_Properties;
        private PelreLin.Component.Motion.Axis.UI.XtraUserControl_AxisType XtraUserControl_AxisType1;
        private DevExpress.XtraEditors.LabelControl LabelControl_MasterAxisUnitPerRound;
        private DevExpress.XtraEditors.TextEdit TextEdit_MasterAxisUnitPerRound;
        private DevExpress.XtraEditors.LabelControl LabelControl_MasterAxisUnitPerRoundUnit;
        private DevExpress.XtraEditors.LabelControl LabelControl_AxisName;
        /// <summary>
        /// The designer makes this combo read-only and disables text entry, so its value comes only
        /// from the bound view model.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit ComboBoxEdit_AxisName;
        private PelreLin.Component.Motion.Axis.UI.XtraUserControl_MotorTypeSelection XtraUserControl_AxisFormSelect1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private DevExpress.XtraEditors.GroupControl GroupControl_ServoGearRatio;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl LabelControl_unitM;
        private DevExpress.XtraEditors.LabelControl LabelControl_unitN;
        /// <summary>
        /// Bound to Vm_GearBoxInput, so M holds the gear box input side even though it is listed
        /// after N.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit textEdit_M;
        /// <summary>
        /// Bound to Vm_GearBoxOutput, the output side of the M and N gear ratio pair.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit textEdit_N;
        private DevExpress.XtraEditors.LabelControl LabelControl_M;
        private DevExpress.XtraEditors.LabelControl LabelControl_N;
        private DevExpress.XtraEditors.LabelControl LabelControl_GearRatio;
        private DevExpress.XtraEditors.GroupControl GroupControl_Setting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private DevExpress.XtraEditors.LabelControl LabelControl_MachineParameter;
        /// <summary>
        /// Bound to Vm_CircumferenceOrPitch, and its unit label LabelControl_Unit1 follows
        /// UnitDisplay.Unit.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit TextEdit_Pitch;
        private DevExpress.XtraEditors.LabelControl LabelControl_MotorPulsePerRound;
        private DevExpress.XtraEditors.TextEdit TextEdit_MotorPulsePerRound;
        private DevExpress.XtraEditors.LabelControl LabelControl_Unit1;
        /// <summary>
        /// The three error providers use this page as their ContainerControl and are released
        /// through components.
        /// </summary>
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_GearBoxInput;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_GearBoxOutput;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_MachineParameter;
        private DevExpress.XtraEditors.LabelControl labelControl_Pulse;

        /// <summary>
        /// 軸卡>1.單位與傳動機構
        /// 使用此建構函式來初始化結構的新執行個體。
        /// </summary>
        public XtraUserControl_UnitAndTransmissionMechanismPageNew()
        {
            // Must run before BindingControls or OnlineEventUpdate, since both dereference the
            // control fields it creates.
            InitializeComponent();
        }

        /// <summary>
        /// 實作資料綁定項目
        /// </summary>
        protected override void BindingControls()
        {
            // With no view model assigned, nothing is bound and the controls keep their designer
            // defaults.
            if (_VModelPtr == null)
            {
                return;
            }
            // A direct cast, so a view model of any other type throws InvalidCastException instead
            // of being skipped.
            ViewModel_XtraUserControl_UnitAndTransmissionMechanismPageNew obj =
                (ViewModel_XtraUserControl_UnitAndTransmissionMechanismPageNew)_VModelPtr;

            // 按鈕
            if (obj.VModel_MotorTypeSelection != null)
            {
                // Each sub-model is checked on its own, so a view model with only some entries set
                // binds just those editors and leaves the rest unbound.
                this.XtraUserControl_AxisFormSelect1.SetModel(obj.VModel_MotorTypeSelection);
            }

            // Textbox
            if (obj.VmPara_Modulo != null)
            {
                // Every numeric editor passes true here, while the axis name combo passes false to
                // BindingComboPar.
                obj.VmPara_Modulo.BindingTextEditor(this.TextEdit_Modulo, true);
            }
            if (obj.VmPara_MasterAxisUnitPerRound != null)
            {
                obj.VmPara_MasterAxisUnitPerRound.BindingTextEditor(
                    this.TextEdit_MasterAxisUnitPerRound, true);
            }

            // 按鈕
            if (obj.VModel_AxisType != null)
            {
                this.XtraUserControl_AxisType1.SetModel(obj.VModel_AxisType);
            }

            // ComboBox
            if (obj.VmPara_AxisName != null)
            {
                // The ComboBoxEdit is bound through BindingComboPar rather than BindingTextEditor.
                obj.VmPara_AxisName.BindingComboPar(this.ComboBoxEdit_AxisName, false);
            }

            // Textbox
            if (obj.Vm_CircumferenceOrPitch != null)
            {
                obj.Vm_CircumferenceOrPitch.BindingTextEditor(
                    this.TextEdit_Pitch, true);
            }
            if (obj.Vm_MotorPulsePerRound != null)
            {
                obj.Vm_MotorPulsePerRound.BindingTextEditor(
                    this.TextEdit_MotorPulsePerRound, true);
            }
            if (obj.Vm_GearBoxOutput != null)
            {
                obj.Vm_GearBoxOutput.BindingTextEditor(
                    this.textEdit_N, true);
            }
            if (obj.Vm_GearBoxInput != null)
            {
                obj.Vm_GearBoxInput.BindingTextEditor(
                    this.textEdit_M, true);
            }

            // 單位
            this.LabelControl_ModuloUnit.DataBindings.Add("Text", obj.UnitDisplay, "Unit", true, DataSourceUpdateMode.OnPropertyChanged);
            // These labels show UnitDisplay.Unit and refresh on every property change. WinForms
            // throws ArgumentException when a second binding targets the same property, so these
            // Add calls can run only once per control instance.
            this.LabelControl_MasterAxisUnitPerRoundUnit.DataBindings.Add("Text", obj.UnitDisplay, "Unit", true, DataSourceUpdateMode.OnPropertyChanged);
            // The label, the editor and the unit label share one flag, so the whole master-axis
            // row shows or hides together.
            this.LabelControl_MasterAxisUnitPerRound.DataBindings.Add("Visible", obj, "MasterAxisUnitPerRoundVisible", true, DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_MasterAxisUnitPerRound.DataBindings.Add("Visible", obj, "MasterAxisUnitPerRoundVisible", true, DataSourceUpdateMode.OnPropertyChanged);
            this.LabelControl_MasterAxisUnitPerRoundUnit.DataBindings.Add("Visible", obj, "MasterAxisUnitPerRoundVisible", true, DataSourceUpdateMode.OnPropertyChanged);
            this.LabelControl_Unit1.DataBindings.Add("Text", obj.UnitDisplay, "Unit", true, DataSourceUpdateMode.OnPropertyChanged);

            // 齒數比選項
            this.GroupControl_ServoGearRatio.Visible = obj.GearBoxRatioVisible;
        }

        /// <summary>
        /// 實作連線狀態下的控制項目
        /// </summary>
        /// <param name="isOnline"></param>
        protected override void OnlineEventUpdate(bool isOnline)
        {
            // Only the six numeric editors are switched here. The axis name combo stays read-only
            // from the designer, and the axis type selector is not changed by this method.
            this.TextEdit_Modulo.ReadOnly = isOnline;
            this.TextEdit_MasterAxisUnitPerRound.ReadOnly = isOnline;
            this.TextEdit_Pitch.ReadOnly = isOnline;
            this.TextEdit_MotorPulsePerRound.ReadOnly = isOnline;
            this.textEdit_N.ReadOnly = isOnline;
            this.textEdit_M.ReadOnly = isOnline;
            // The motor type selector handles its own online locking through SetOnlineMode.
            XtraUserControl_AxisFormSelect1.SetOnlineMode(isOnline);
        }

        /// <summary>
        /// 刷新控制項
        /// </summary>
        /// <param name="id"></param>
        /// <param name="obj"></param>
        protected override void RefreshControls(int id, object obj)
        {
            // Without a view model there is nothing to compare against, so no focus change
            // happens.
            if (_VModelPtr == null)
            {
                return;
            }
            ViewModel_XtraUserControl_UnitAndTransmissionMechanismPageNew viewModel =
                (ViewModel_XtraUserControl_UnitAndTransmissionMechanismPageNew)_VModelPtr;

            // Textbox
            if (obj is PelreLin.Component.Common.UI.ViewModel.VM_GraphicTextEditor)
            {
                // This cannot be null because the is check above already passed. A null obj, or
                // any other type, falls through and leaves focus unchanged.
                var vm_GraphicTextEditor = obj as PelreLin.Component.Common.UI.ViewModel.VM_GraphicTextEditor;
                // Matching uses Equals against each view-model entry in a fixed order, and the
                // first match wins. For example, passing viewModel.Vm_GearBoxInput skips the first
                // five checks and focuses textEdit_M.
                if (vm_GraphicTextEditor.Equals(viewModel.VmPara_Modulo))
                {
                    this.TextEdit_Modulo.Focus();
                    return;
                }
                if (vm_GraphicTextEditor.Equals(viewModel.VmPara_MasterAxisUnitPerRound))
                {
                    this.TextEdit_MasterAxisUnitPerRound.Focus();
                    return;
                }
                if (vm_GraphicTextEditor.Equals(viewModel.Vm_CircumferenceOrPitch))
                {
                    this.TextEdit_Pitch.Focus();
                    return;
                }
                if (vm_GraphicTextEditor.Equals(viewModel.Vm_MotorPulsePerRound))
                {
                    this.TextEdit_MotorPulsePerRound.Focus();
                    return;
                }
                // The output entry maps to textEdit_N and the input entry maps to textEdit_M, the
                // same pairing used in BindingControls.
                if (vm_GraphicTextEditor.Equals(viewModel.Vm_GearBoxOutput))
                {
                    this.textEdit_N.Focus();
                    return;
                }
                if (vm_GraphicTextEditor.Equals(viewModel.Vm_GearBoxInput))
                {
                    this.textEdit_M.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// 執行與釋放或重設受控資源相關聯之應用程式定義的工作。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released when disposing is true. The base Dispose runs
            // in both cases so the child controls are torn down.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region 組件設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_UnitAndTransmissionMechanismPageNew));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_Setting = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_MasterAxisUnitPerRound = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_MasterAxisUnitPerRound = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_MasterAxisUnitPerRoundUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MachineParameter = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Pitch = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Unit1 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MotorPulsePerRound = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_MotorPulsePerRound = new DevExpress.XtraEditors.TextEdit();
            this.labelControl_Pulse = new DevExpress.XtraEditors.LabelControl();
            this.GroupControl_ServoGearRatio = new DevExpress.XtraEditors.GroupControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_unitM = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_unitN = new DevExpress.XtraEditors.LabelControl();
            this.textEdit_M = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_N = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_M = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_N = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_GearRatio = new DevExpress.XtraEditors.LabelControl();
            this.GroupControl_TransmissionMechanism = new DevExpress.XtraEditors.GroupControl();
            this.GroupControl_AxistypeAndUnit = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.TableLayoutPanel_AxisType = new System.Windows.Forms.TableLayoutPanel();
            this.XtraUserControl_AxisFormSelect1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_MotorTypeSelection();
            this.LabelControl_Modulo = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Modulo = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_ModuloUnit = new DevExpress.XtraEditors.LabelControl();
            this.GroupControl_Properties = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.TableLayoutPanel_Properties = new System.Windows.Forms.TableLayoutPanel();
            this.XtraUserControl_AxisType1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_AxisType();
            this.LabelControl_AxisName = new DevExpress.XtraEditors.LabelControl();
            this.ComboBoxEdit_AxisName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.dxErrorProvider_GearBoxInput = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_GearBoxOutput = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_MachineParameter = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).BeginInit();
            this.GroupControl_Setting.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MasterAxisUnitPerRound.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Pitch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MotorPulsePerRound.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_ServoGearRatio)).BeginInit();
            this.GroupControl_ServoGearRatio.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_M.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_N.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_TransmissionMechanism)).BeginInit();
            this.GroupControl_TransmissionMechanism.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_AxistypeAndUnit)).BeginInit();
            this.GroupControl_AxistypeAndUnit.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.TableLayoutPanel_AxisType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Modulo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Properties)).BeginInit();
            this.GroupControl_Properties.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.TableLayoutPanel_Properties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_AxisName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_GearBoxInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_GearBoxOutput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_MachineParameter)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel7, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.tableLayoutPanel6, 0, 0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.GroupControl_Setting, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.GroupControl_ServoGearRatio, 1, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel7.SetRowSpan(this.tableLayoutPanel6, 2);
            // 
            // GroupControl_Setting
            // 
            this.GroupControl_Setting.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this.GroupControl_Setting, "GroupControl_Setting");
            this.GroupControl_Setting.Name = "GroupControl_Setting";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.LabelControl_MasterAxisUnitPerRound, 1, 2);
            this.tableLayoutPanel5.Controls.Add(this.TextEdit_MasterAxisUnitPerRound, 2, 2);
            this.tableLayoutPanel5.Controls.Add(this.LabelControl_MasterAxisUnitPerRoundUnit, 3, 2);
            this.tableLayoutPanel5.Controls.Add(this.LabelControl_MachineParameter, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.TextEdit_Pitch, 2, 1);
            this.tableLayoutPanel5.Controls.Add(this.LabelControl_Unit1, 3, 1);
            this.tableLayoutPanel5.Controls.Add(this.LabelControl_MotorPulsePerRound, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.TextEdit_MotorPulsePerRound, 2, 0);
            this.tableLayoutPanel5.Controls.Add(this.labelControl_Pulse, 3, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // LabelControl_MasterAxisUnitPerRound
            // 
            resources.ApplyResources(this.LabelControl_MasterAxisUnitPerRound, "LabelControl_MasterAxisUnitPerRound");
            this.LabelControl_MasterAxisUnitPerRound.Name = "LabelControl_MasterAxisUnitPerRound";
            // 
            // TextEdit_MasterAxisUnitPerRound
            // 
            resources.ApplyResources(this.TextEdit_MasterAxisUnitPerRound, "TextEdit_MasterAxisUnitPerRound");
            this.TextEdit_MasterAxisUnitPerRound.Name = "TextEdit_MasterAxisUnitPerRound";
            this.TextEdit_MasterAxisUnitPerRound.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_MasterAxisUnitPerRoundUnit
            // 
            resources.ApplyResources(this.LabelControl_MasterAxisUnitPerRoundUnit, "LabelControl_MasterAxisUnitPerRoundUnit");
            this.LabelControl_MasterAxisUnitPerRoundUnit.Name = "LabelControl_MasterAxisUnitPerRoundUnit";
            // 
            // LabelControl_MachineParameter
            // 
            resources.ApplyResources(this.LabelControl_MachineParameter, "LabelControl_MachineParameter");
            this.LabelControl_MachineParameter.Name = "LabelControl_MachineParameter";
            // 
            // TextEdit_Pitch
            // 
            resources.ApplyResources(this.TextEdit_Pitch, "TextEdit_Pitch");
            this.TextEdit_Pitch.Name = "TextEdit_Pitch";
            this.TextEdit_Pitch.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_Unit1
            // 
            resources.ApplyResources(this.LabelControl_Unit1, "LabelControl_Unit1");
            this.LabelControl_Unit1.Name = "LabelControl_Unit1";
            // 
            // LabelControl_MotorPulsePerRound
            // 
            resources.ApplyResources(this.LabelControl_MotorPulsePerRound, "LabelControl_MotorPulsePerRound");
            this.LabelControl_MotorPulsePerRound.Name = "LabelControl_MotorPulsePerRound";
            // 
            // TextEdit_MotorPulsePerRound
            // 
            resources.ApplyResources(this.TextEdit_MotorPulsePerRound, "TextEdit_MotorPulsePerRound");
            this.TextEdit_MotorPulsePerRound.Name = "TextEdit_MotorPulsePerRound";
            this.TextEdit_MotorPulsePerRound.Properties.ValidateOnEnterKey = true;
            // 
            // labelControl_Pulse
            // 
            resources.ApplyResources(this.labelControl_Pulse, "labelControl_Pulse");
            this.labelControl_Pulse.Name = "labelControl_Pulse";
            // 
            // GroupControl_ServoGearRatio
            // 
            this.GroupControl_ServoGearRatio.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.GroupControl_ServoGearRatio, "GroupControl_ServoGearRatio");
            this.GroupControl_ServoGearRatio.Name = "GroupControl_ServoGearRatio";
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.labelControl3);
            this.panelControl1.Controls.Add(this.labelControl2);
            this.panelControl1.Controls.Add(this.LabelControl_unitM);
            this.panelControl1.Controls.Add(this.LabelControl_unitN);
            this.panelControl1.Controls.Add(this.textEdit_M);
            this.panelControl1.Controls.Add(this.textEdit_N);
            this.panelControl1.Controls.Add(this.LabelControl_M);
            this.panelControl1.Controls.Add(this.LabelControl_N);
            this.panelControl1.Controls.Add(this.LabelControl_GearRatio);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // labelControl3
            // 
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.labelControl3.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Horizontal;
            this.labelControl3.LineVisible = true;
            this.labelControl3.Name = "labelControl3";
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.labelControl2.LineOrientation = DevExpress.XtraEditors.LabelLineOrientation.Horizontal;
            this.labelControl2.LineVisible = true;
            this.labelControl2.Name = "labelControl2";
            // 
            // LabelControl_unitM
            // 
            resources.ApplyResources(this.LabelControl_unitM, "LabelControl_unitM");
            this.LabelControl_unitM.Name = "LabelControl_unitM";
            // 
            // LabelControl_unitN
            // 
            resources.ApplyResources(this.LabelControl_unitN, "LabelControl_unitN");
            this.LabelControl_unitN.Name = "LabelControl_unitN";
            // 
            // textEdit_M
            // 
            resources.ApplyResources(this.textEdit_M, "textEdit_M");
            this.textEdit_M.Name = "textEdit_M";
            this.textEdit_M.Properties.ValidateOnEnterKey = true;
            // 
            // textEdit_N
            // 
            resources.ApplyResources(this.textEdit_N, "textEdit_N");
            this.textEdit_N.Name = "textEdit_N";
            this.textEdit_N.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_M
            // 
            resources.ApplyResources(this.LabelControl_M, "LabelControl_M");
            this.LabelControl_M.Name = "LabelControl_M";
            // 
            // LabelControl_N
            // 
            resources.ApplyResources(this.LabelControl_N, "LabelControl_N");
            this.LabelControl_N.Name = "LabelControl_N";
            // 
            // LabelControl_GearRatio
            // 
            resources.ApplyResources(this.LabelControl_GearRatio, "LabelControl_GearRatio");
            this.LabelControl_GearRatio.Name = "LabelControl_GearRatio";
            // 
            // GroupControl_TransmissionMechanism
            // 
            this.GroupControl_TransmissionMechanism.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.GroupControl_TransmissionMechanism, "GroupControl_TransmissionMechanism");
            this.GroupControl_TransmissionMechanism.Name = "GroupControl_TransmissionMechanism";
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
            // TableLayoutPanel_AxisType
            // 
            resources.ApplyResources(this.TableLayoutPanel_AxisType, "TableLayoutPanel_AxisType");
            this.TableLayoutPanel_AxisType.Controls.Add(this.XtraUserControl_AxisFormSelect1, 0, 0);
            this.TableLayoutPanel_AxisType.Controls.Add(this.LabelControl_Modulo, 0, 1);
            this.TableLayoutPanel_AxisType.Controls.Add(this.TextEdit_Modulo, 1, 1);
            this.TableLayoutPanel_AxisType.Controls.Add(this.LabelControl_ModuloUnit, 2, 1);
            this.TableLayoutPanel_AxisType.Name = "TableLayoutPanel_AxisType";
            this.TableLayoutPanel_AxisType.SetColumnSpan(this.XtraUserControl_AxisFormSelect1, 3);
            // 
            // XtraUserControl_AxisFormSelect1
            // 
            resources.ApplyResources(this.XtraUserControl_AxisFormSelect1, "XtraUserControl_AxisFormSelect1");
            this.XtraUserControl_AxisFormSelect1.Name = "XtraUserControl_AxisFormSelect1";
            // 
            // LabelControl_Modulo
            // 
            resources.ApplyResources(this.LabelControl_Modulo, "LabelControl_Modulo");
            this.LabelControl_Modulo.Name = "LabelControl_Modulo";
            // 
            // TextEdit_Modulo
            // 
            resources.ApplyResources(this.TextEdit_Modulo, "TextEdit_Modulo");
            this.TextEdit_Modulo.Name = "TextEdit_Modulo";
            this.TextEdit_Modulo.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_ModuloUnit
            // 
            resources.ApplyResources(this.LabelControl_ModuloUnit, "LabelControl_ModuloUnit");
            this.LabelControl_ModuloUnit.Name = "LabelControl_ModuloUnit";
            // 
            // GroupControl_Properties
            // 
            this.GroupControl_Properties.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.GroupControl_Properties, "GroupControl_Properties");
            this.GroupControl_Properties.Name = "GroupControl_Properties";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.TableLayoutPanel_Properties, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // TableLayoutPanel_Properties
            // 
            resources.ApplyResources(this.TableLayoutPanel_Properties, "TableLayoutPanel_Properties");
            this.TableLayoutPanel_Properties.Controls.Add(this.XtraUserControl_AxisType1, 0, 0);
            this.TableLayoutPanel_Properties.Controls.Add(this.LabelControl_AxisName, 0, 1);
            this.TableLayoutPanel_Properties.Controls.Add(this.ComboBoxEdit_AxisName, 1, 1);
            this.TableLayoutPanel_Properties.Name = "TableLayoutPanel_Properties";
            this.TableLayoutPanel_Properties.SetColumnSpan(this.XtraUserControl_AxisType1, 3);
            // 
            // XtraUserControl_AxisType1
            // 
            resources.ApplyResources(this.XtraUserControl_AxisType1, "XtraUserControl_AxisType1");
            this.XtraUserControl_AxisType1.Name = "XtraUserControl_AxisType1";
            // 
            // LabelControl_AxisName
            // 
            resources.ApplyResources(this.LabelControl_AxisName, "LabelControl_AxisName");
            this.LabelControl_AxisName.Name = "LabelControl_AxisName";
            // 
            // ComboBoxEdit_AxisName
            // 
            resources.ApplyResources(this.ComboBoxEdit_AxisName, "ComboBoxEdit_AxisName");
            this.ComboBoxEdit_AxisName.Name = "ComboBoxEdit_AxisName";
            this.ComboBoxEdit_AxisName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBoxEdit_AxisName.Properties.Buttons"))))});
            this.ComboBoxEdit_AxisName.Properties.ReadOnly = true;
            this.ComboBoxEdit_AxisName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // dxErrorProvider_GearBoxInput
            // 
            dxErrorProvider_GearBoxInput.ContainerControl = this;
            // 
            // dxErrorProvider_GearBoxOutput
            // 
            dxErrorProvider_GearBoxOutput.ContainerControl = this;
            // 
            // dxErrorProvider_MachineParameter
            // 
            dxErrorProvider_MachineParameter.ContainerControl = this;
            // 
            // XtraUserControl_UnitAndTransmissionMechanismPageNew
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupControl_Properties);
            this.Controls.Add(this.GroupControl_TransmissionMechanism);
            this.Controls.Add(this.GroupControl_AxistypeAndUnit);
            this.Name = "XtraUserControl_UnitAndTransmissionMechanismPageNew";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Setting)).EndInit();
            this.GroupControl_Setting.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MasterAxisUnitPerRound.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Pitch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MotorPulsePerRound.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_ServoGearRatio)).EndInit();
            this.GroupControl_ServoGearRatio.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_M.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_N.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_TransmissionMechanism)).EndInit();
            this.GroupControl_TransmissionMechanism.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_AxistypeAndUnit)).EndInit();
            this.GroupControl_AxistypeAndUnit.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.TableLayoutPanel_AxisType.ResumeLayout(false);
            this.TableLayoutPanel_AxisType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Modulo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Properties)).EndInit();
            this.GroupControl_Properties.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.TableLayoutPanel_Properties.ResumeLayout(false);
            this.TableLayoutPanel_Properties.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_AxisName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_GearBoxInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_GearBoxOutput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_MachineParameter)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
