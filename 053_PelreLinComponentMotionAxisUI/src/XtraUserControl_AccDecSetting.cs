/*
 * A DevExpress WinForms panel for entering acceleration and deceleration settings, bound to a view
 * model held in the base class field _VModelPtr. Two radio-style check boxes choose between two
 * entry modes: one group of time and ratio editors, and one group of acceleration, deceleration
 * and jerk editors. BindingControls casts the view model and attaches every binding. Mode
 * selection then locks one editor group or the other without further code here. OnlineEventUpdate
 * switches the whole panel on or off, and RefreshControls makes no change to any control.
 */
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface;
using System.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraTreeList;
using SolsaVel.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI
{
    /// <summary>
    /// The constructor runs InitializeComponent, so every control field exists before
    /// BindingControls can attach bindings to it.
    /// </summary>
    public class XtraUserControl_AccDecSetting : PelreLin.Component.Common.UI.XtraUserControlBase
    {
        /// <summary>
        /// Dispose releases this container only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// This and CheckEdit_DirectSetting share RadioGroupIndex 0, so checking one unchecks the
        /// other. Their Checked values also drive the ReadOnly bindings of the two editor groups.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit CheckEdit_IndirectSetting;
        private DevExpress.XtraEditors.CheckEdit CheckEdit_DirectSetting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.TrackBarControl TrackBarControl_DecRatio;
        private DevExpress.XtraEditors.LabelControl LabelControl_AccTime;
        private DevExpress.XtraEditors.TrackBarControl TrackBarControl_AccRatio;
        private DevExpress.XtraEditors.TextEdit TextEdit_AccTime;
        private DevExpress.XtraEditors.LabelControl LabelControl_AccRatio;
        private DevExpress.XtraEditors.TextEdit TextEdit_DecTime;
        private DevExpress.XtraEditors.LabelControl LabelControl_DecTime;
        private DevExpress.XtraEditors.LabelControl LabelControl_DecRatio;
        private DevExpress.XtraEditors.CheckEdit CheckEdit_SameAsAbove1;
        private DevExpress.XtraEditors.LabelControl LabelControl_AccTimeUnit;
        private DevExpress.XtraEditors.LabelControl LabelControl_DecTimeUnit;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.LabelControl LabelControl_AccJerkUnit;
        private DevExpress.XtraEditors.LabelControl LabelControl_Acc;
        private DevExpress.XtraEditors.TextEdit TextEdit_AccJerk;
        private DevExpress.XtraEditors.TextEdit TextEdit_Acc;
        private DevExpress.XtraEditors.LabelControl LabelControl_AccJerk;
        private DevExpress.XtraEditors.LabelControl LabelControl_Dec;
        private DevExpress.XtraEditors.LabelControl LabelControl_DecUnit;
        private DevExpress.XtraEditors.CheckEdit CheckEdit_SameAsAbove2;
        private DevExpress.XtraEditors.TextEdit TextEdit_Dec;
        private DevExpress.XtraEditors.LabelControl LabelControl_AccUnit;
        private DevExpress.XtraEditors.LabelControl LabelControl_DecSmoothnessDisplay;
        private DevExpress.XtraEditors.LabelControl LabelControl_AccSmoothnessDisplay;

        public XtraUserControl_AccDecSetting()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            // Without a view model the method returns early, and the controls keep their designer
            // defaults with no bindings.
            if (_VModelPtr == null)
                return;

            // bV is set to true here, so the ReadOnly branch below is the one taken.
            bool        bV = true;

            // The cast throws InvalidCastException if _VModelPtr holds any other type, so the base
            // must be given this exact view model type.
            var vm = (PelreLin.Component.Motion.Axis.UI.ViewModel.ViewModel_XtraUserControl_AccDecSetting)_VModelPtr;

            // Both radios bind to the same Vm_DirectSettingChecked object, through its UnChecked
            // and Checked properties. OnPropertyChanged writes each click to the source at once
            // instead of waiting for validation.
            CheckEdit_IndirectSetting	.DataBindings.Add("EditValue", vm.Vm_DirectSettingChecked	, "UnChecked"	, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            CheckEdit_DirectSetting		.DataBindings.Add("EditValue", vm.Vm_DirectSettingChecked	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            // Both same-as-above boxes share one source property, so ticking either one updates
            // the other through the view model.
            CheckEdit_SameAsAbove1		.DataBindings.Add("EditValue", vm.Vm_SameAsAbove			, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            CheckEdit_SameAsAbove2		.DataBindings.Add("EditValue", vm.Vm_SameAsAbove			, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            if (bV == true)
            {
                // These three bindings read another control, not the view model. When
                // CheckEdit_DirectSetting is checked, the acceleration time box, the first
                // same-as-above box and the acceleration ratio track bar become read-only.
                TextEdit_AccTime			.DataBindings.Add("ReadOnly"	, CheckEdit_DirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                CheckEdit_SameAsAbove1		.DataBindings.Add("ReadOnly"	, CheckEdit_DirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                TrackBarControl_AccRatio	.DataBindings.Add("ReadOnly"	, CheckEdit_DirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                // This is the mirror case. When CheckEdit_IndirectSetting is checked, the
                // acceleration, second same-as-above and jerk editors become read-only, so only
                // one group stays editable at a time.
                TextEdit_Acc				.DataBindings.Add("ReadOnly"	, CheckEdit_IndirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                CheckEdit_SameAsAbove2		.DataBindings.Add("ReadOnly"	, CheckEdit_IndirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                TextEdit_AccJerk			.DataBindings.Add("ReadOnly"	, CheckEdit_IndirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                // The deceleration editors take their read-only state from view model properties
                // rather than from a radio, so the view model decides when they are locked.
                TextEdit_DecTime			.DataBindings.Add("ReadOnly"	, vm						, "EditDecTimeReadOnly"	, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                TrackBarControl_DecRatio    .DataBindings.Add("ReadOnly"	, vm						, "EditDecRatioReadOnly", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                TextEdit_Dec				.DataBindings.Add("ReadOnly"	, vm						, "EditDecReadOnly"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            }
            else
            {
                TextEdit_AccTime			.DataBindings.Add("Enabled"		, CheckEdit_IndirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                CheckEdit_SameAsAbove1		.DataBindings.Add("Enabled"		, CheckEdit_IndirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                TrackBarControl_AccRatio	.DataBindings.Add("Enabled"		, CheckEdit_IndirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                TextEdit_Acc				.DataBindings.Add("Enabled"		, CheckEdit_DirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                CheckEdit_SameAsAbove2		.DataBindings.Add("Enabled"		, CheckEdit_DirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                TextEdit_AccJerk			.DataBindings.Add("Enabled"		, CheckEdit_DirectSetting	, "Checked"		, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                TextEdit_DecTime			.DataBindings.Add("Enabled"		, vm						, "EditDecTimeEnabled"	, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                TrackBarControl_DecRatio	.DataBindings.Add("Enabled"		, vm						, "EditDecRatioEnabled"	, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                TextEdit_Dec				.DataBindings.Add("Enabled"		, vm						, "EditDecEnabled"	, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            }

            
            // Each sub-model is null-checked on its own. A null one leaves only its own editor
            // unbound, and binding continues for the rest.
            if (vm.Vm_AccelerationTime != null)	vm.Vm_AccelerationTime.BindingTextEditor (this.TextEdit_AccTime, true);
            if (vm.Vm_DecelerationTime != null)	vm.Vm_DecelerationTime.BindingTextEditor (this.TextEdit_DecTime, true);
            if (vm.Vm_AccelerationRatio != null)
            {
                vm.Vm_AccelerationRatio.BindingTrackBarControl(this.TrackBarControl_AccRatio);
                // The label shows the ratio's EditValue as text, so it follows the track bar.
                // InitializeComponent sets the bar's Maximum to 99.
                this.LabelControl_AccSmoothnessDisplay.DataBindings.Add("Text", vm.Vm_AccelerationRatio, "EditValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            }
            if (vm.Vm_DecelerationRatio != null)
            {
                vm.Vm_DecelerationRatio.BindingTrackBarControl(this.TrackBarControl_DecRatio);
                this.LabelControl_DecSmoothnessDisplay.DataBindings.Add("Text", vm.Vm_DecelerationRatio, "EditValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            }
            if (vm.Vm_AccelerationSimulation != null) vm.Vm_AccelerationSimulation.BindingTextEditor (this.TextEdit_Acc, true);
            if (vm.Vm_DecelerationSimulation != null) vm.Vm_DecelerationSimulation.BindingTextEditor (this.TextEdit_Dec, true);
            if (vm.Vm_AccelerationJerkSimulation != null) vm.Vm_AccelerationJerkSimulation.BindingTextEditor(this.TextEdit_AccJerk,true);
            if (vm.Vm_UnitDisplay != null)
            {
                // All three unit labels read the same AcceUnit property, the jerk label included,
                // so they always show the same text.
                LabelControl_AccUnit	.DataBindings.Add("Text", vm.Vm_UnitDisplay	, "AcceUnit"	, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                LabelControl_DecUnit	.DataBindings.Add("Text", vm.Vm_UnitDisplay	, "AcceUnit"	, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
                LabelControl_AccJerkUnit.DataBindings.Add("Text", vm.Vm_UnitDisplay,"AcceUnit"			, true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged);
            }
        }
        /// <summary>
        /// Going online disables tableLayoutPanel2, which disables every editor inside it. For
        /// example, isOnline true gives bV false, and isOnline false re-enables the panel.
        /// </summary>
        protected override void OnlineEventUpdate(bool isOnline)
        {
            bool bV = isOnline == true ? false : true;
            this.tableLayoutPanel2.Enabled = bV;
            return;
        }

        /// <summary>
        /// This method only casts the view model. It ignores id and obj and returns without
        /// touching any control.
        /// </summary>
        protected override void RefreshControls(int id, object obj)
        {
            if (_VModelPtr == null)
                return;

            PelreLin.Component.Motion.Axis.UI.ViewModel.ViewModel_XtraUserControl_AccDecSetting vm = (PelreLin.Component.Motion.Axis.UI.ViewModel.ViewModel_XtraUserControl_AccDecSetting)_VModelPtr;
        }
        /// <summary>
        /// 清除所有正在使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該处置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing components is limited to the disposing path, and base.Dispose is called in
            // both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_AccDecSetting));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.CheckEdit_IndirectSetting = new DevExpress.XtraEditors.CheckEdit();
            this.CheckEdit_DirectSetting = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.TrackBarControl_DecRatio = new DevExpress.XtraEditors.TrackBarControl();
            this.LabelControl_AccTime = new DevExpress.XtraEditors.LabelControl();
            this.TrackBarControl_AccRatio = new DevExpress.XtraEditors.TrackBarControl();
            this.TextEdit_AccTime = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_AccRatio = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_DecTime = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_DecTime = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_DecRatio = new DevExpress.XtraEditors.LabelControl();
            this.CheckEdit_SameAsAbove1 = new DevExpress.XtraEditors.CheckEdit();
            this.LabelControl_AccTimeUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_DecTimeUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_AccSmoothnessDisplay = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_DecSmoothnessDisplay = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_AccJerkUnit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Acc = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_AccJerk = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_Acc = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_AccJerk = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Dec = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_DecUnit = new DevExpress.XtraEditors.LabelControl();
            this.CheckEdit_SameAsAbove2 = new DevExpress.XtraEditors.CheckEdit();
            this.TextEdit_Dec = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_AccUnit = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_IndirectSetting.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_DirectSetting.Properties)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarControl_DecRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarControl_DecRatio.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarControl_AccRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarControl_AccRatio.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_AccTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DecTime.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_SameAsAbove1.Properties)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_AccJerk.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Acc.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_SameAsAbove2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Dec.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.CheckEdit_IndirectSetting, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.CheckEdit_DirectSetting, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel4, 1, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // CheckEdit_IndirectSetting
            // 
            this.CheckEdit_IndirectSetting.CausesValidation = false;
            this.tableLayoutPanel2.SetColumnSpan(this.CheckEdit_IndirectSetting, 2);
            resources.ApplyResources(this.CheckEdit_IndirectSetting, "CheckEdit_IndirectSetting");
            this.CheckEdit_IndirectSetting.Name = "CheckEdit_IndirectSetting";
            this.CheckEdit_IndirectSetting.Properties.AutoWidth = true;
            this.CheckEdit_IndirectSetting.Properties.Caption = resources.GetString("CheckEdit_IndirectSetting.Properties.Caption");
            this.CheckEdit_IndirectSetting.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.CheckEdit_IndirectSetting.Properties.RadioGroupIndex = 0;
            // 
            // CheckEdit_DirectSetting
            // 
            this.CheckEdit_DirectSetting.CausesValidation = false;
            this.tableLayoutPanel2.SetColumnSpan(this.CheckEdit_DirectSetting, 2);
            resources.ApplyResources(this.CheckEdit_DirectSetting, "CheckEdit_DirectSetting");
            this.CheckEdit_DirectSetting.Name = "CheckEdit_DirectSetting";
            this.CheckEdit_DirectSetting.Properties.AutoWidth = true;
            this.CheckEdit_DirectSetting.Properties.Caption = resources.GetString("CheckEdit_DirectSetting.Properties.Caption");
            this.CheckEdit_DirectSetting.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.CheckEdit_DirectSetting.Properties.RadioGroupIndex = 0;
            this.CheckEdit_DirectSetting.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.TrackBarControl_DecRatio, 1, 3);
            this.tableLayoutPanel3.Controls.Add(this.LabelControl_AccTime, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.TrackBarControl_AccRatio, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.TextEdit_AccTime, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.LabelControl_AccRatio, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.TextEdit_DecTime, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.LabelControl_DecTime, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.LabelControl_DecRatio, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.CheckEdit_SameAsAbove1, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.LabelControl_AccTimeUnit, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this.LabelControl_DecTimeUnit, 3, 1);
            this.tableLayoutPanel3.Controls.Add(this.LabelControl_AccSmoothnessDisplay, 3, 2);
            this.tableLayoutPanel3.Controls.Add(this.LabelControl_DecSmoothnessDisplay, 3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // TrackBarControl_DecRatio
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.TrackBarControl_DecRatio, 2);
            resources.ApplyResources(this.TrackBarControl_DecRatio, "TrackBarControl_DecRatio");
            this.TrackBarControl_DecRatio.Name = "TrackBarControl_DecRatio";
            this.TrackBarControl_DecRatio.Properties.AutoSize = false;
            this.TrackBarControl_DecRatio.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.TrackBarControl_DecRatio.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TrackBarControl_DecRatio.Properties.Maximum = 99;
            this.TrackBarControl_DecRatio.Properties.ShowValueToolTip = true;
            this.TrackBarControl_DecRatio.Properties.TickStyle = System.Windows.Forms.TickStyle.Both;
            // 
            // LabelControl_AccTime
            // 
            resources.ApplyResources(this.LabelControl_AccTime, "LabelControl_AccTime");
            this.LabelControl_AccTime.Name = "LabelControl_AccTime";
            // 
            // TrackBarControl_AccRatio
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.TrackBarControl_AccRatio, 2);
            resources.ApplyResources(this.TrackBarControl_AccRatio, "TrackBarControl_AccRatio");
            this.TrackBarControl_AccRatio.Name = "TrackBarControl_AccRatio";
            this.TrackBarControl_AccRatio.Properties.AutoSize = false;
            this.TrackBarControl_AccRatio.Properties.LabelAppearance.Options.UseTextOptions = true;
            this.TrackBarControl_AccRatio.Properties.LabelAppearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.TrackBarControl_AccRatio.Properties.Maximum = 99;
            this.TrackBarControl_AccRatio.Properties.ShowValueToolTip = true;
            this.TrackBarControl_AccRatio.Properties.TickStyle = System.Windows.Forms.TickStyle.Both;
            // 
            // TextEdit_AccTime
            // 
            resources.ApplyResources(this.TextEdit_AccTime, "TextEdit_AccTime");
            this.TextEdit_AccTime.Name = "TextEdit_AccTime";
            this.TextEdit_AccTime.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_AccRatio
            // 
            resources.ApplyResources(this.LabelControl_AccRatio, "LabelControl_AccRatio");
            this.LabelControl_AccRatio.Name = "LabelControl_AccRatio";
            // 
            // TextEdit_DecTime
            // 
            resources.ApplyResources(this.TextEdit_DecTime, "TextEdit_DecTime");
            this.TextEdit_DecTime.Name = "TextEdit_DecTime";
            this.TextEdit_DecTime.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_DecTime
            // 
            resources.ApplyResources(this.LabelControl_DecTime, "LabelControl_DecTime");
            this.LabelControl_DecTime.Name = "LabelControl_DecTime";
            // 
            // LabelControl_DecRatio
            // 
            resources.ApplyResources(this.LabelControl_DecRatio, "LabelControl_DecRatio");
            this.LabelControl_DecRatio.Name = "LabelControl_DecRatio";
            // 
            // CheckEdit_SameAsAbove1
            // 
            resources.ApplyResources(this.CheckEdit_SameAsAbove1, "CheckEdit_SameAsAbove1");
            this.CheckEdit_SameAsAbove1.Name = "CheckEdit_SameAsAbove1";
            this.CheckEdit_SameAsAbove1.Properties.Caption = resources.GetString("CheckEdit_SameAsAbove1.Properties.Caption");
            // 
            // LabelControl_AccTimeUnit
            // 
            resources.ApplyResources(this.LabelControl_AccTimeUnit, "LabelControl_AccTimeUnit");
            this.LabelControl_AccTimeUnit.Name = "LabelControl_AccTimeUnit";
            // 
            // LabelControl_DecTimeUnit
            // 
            resources.ApplyResources(this.LabelControl_DecTimeUnit, "LabelControl_DecTimeUnit");
            this.LabelControl_DecTimeUnit.Name = "LabelControl_DecTimeUnit";
            // 
            // LabelControl_AccSmoothnessDisplay
            // 
            resources.ApplyResources(this.LabelControl_AccSmoothnessDisplay, "LabelControl_AccSmoothnessDisplay");
            this.LabelControl_AccSmoothnessDisplay.Name = "LabelControl_AccSmoothnessDisplay";
            // 
            // LabelControl_DecSmoothnessDisplay
            // 
            resources.ApplyResources(this.LabelControl_DecSmoothnessDisplay, "LabelControl_DecSmoothnessDisplay");
            this.LabelControl_DecSmoothnessDisplay.Name = "LabelControl_DecSmoothnessDisplay";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_AccJerkUnit, 3, 2);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_Acc, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_AccJerk, 2, 2);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_Acc, 2, 0);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_AccJerk, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_Dec, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_DecUnit, 3, 1);
            this.tableLayoutPanel4.Controls.Add(this.CheckEdit_SameAsAbove2, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.TextEdit_Dec, 2, 1);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_AccUnit, 3, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // LabelControl_AccJerkUnit
            // 
            resources.ApplyResources(this.LabelControl_AccJerkUnit, "LabelControl_AccJerkUnit");
            this.LabelControl_AccJerkUnit.Name = "LabelControl_AccJerkUnit";
            // 
            // LabelControl_Acc
            // 
            resources.ApplyResources(this.LabelControl_Acc, "LabelControl_Acc");
            this.LabelControl_Acc.Name = "LabelControl_Acc";
            // 
            // TextEdit_AccJerk
            // 
            resources.ApplyResources(this.TextEdit_AccJerk, "TextEdit_AccJerk");
            this.TextEdit_AccJerk.Name = "TextEdit_AccJerk";
            this.TextEdit_AccJerk.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_Acc
            // 
            resources.ApplyResources(this.TextEdit_Acc, "TextEdit_Acc");
            this.TextEdit_Acc.Name = "TextEdit_Acc";
            this.TextEdit_Acc.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_AccJerk
            // 
            resources.ApplyResources(this.LabelControl_AccJerk, "LabelControl_AccJerk");
            this.LabelControl_AccJerk.Name = "LabelControl_AccJerk";
            // 
            // LabelControl_Dec
            // 
            resources.ApplyResources(this.LabelControl_Dec, "LabelControl_Dec");
            this.LabelControl_Dec.Name = "LabelControl_Dec";
            // 
            // LabelControl_DecUnit
            // 
            resources.ApplyResources(this.LabelControl_DecUnit, "LabelControl_DecUnit");
            this.LabelControl_DecUnit.Name = "LabelControl_DecUnit";
            // 
            // CheckEdit_SameAsAbove2
            // 
            resources.ApplyResources(this.CheckEdit_SameAsAbove2, "CheckEdit_SameAsAbove2");
            this.CheckEdit_SameAsAbove2.Name = "CheckEdit_SameAsAbove2";
            this.CheckEdit_SameAsAbove2.Properties.Caption = resources.GetString("CheckEdit_SameAsAbove2.Properties.Caption");
            // 
            // TextEdit_Dec
            // 
            resources.ApplyResources(this.TextEdit_Dec, "TextEdit_Dec");
            this.TextEdit_Dec.Name = "TextEdit_Dec";
            this.TextEdit_Dec.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_AccUnit
            // 
            resources.ApplyResources(this.LabelControl_AccUnit, "LabelControl_AccUnit");
            this.LabelControl_AccUnit.Name = "LabelControl_AccUnit";
            // 
            // XtraUserControl_AccDecSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "XtraUserControl_AccDecSetting";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_IndirectSetting.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_DirectSetting.Properties)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarControl_DecRatio.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarControl_DecRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarControl_AccRatio.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TrackBarControl_AccRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_AccTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DecTime.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_SameAsAbove1.Properties)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_AccJerk.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Acc.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckEdit_SameAsAbove2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Dec.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
