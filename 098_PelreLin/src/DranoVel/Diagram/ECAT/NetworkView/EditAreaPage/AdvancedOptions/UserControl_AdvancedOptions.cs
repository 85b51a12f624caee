// Adapted from 009 (./EditAreaPage/AdvancedOptions/UserControl_AdvancedOptions.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.SlaveOptions;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.AdvancedOptions
{
	public class UserControl_AdvancedOptions : DevExpress.XtraEditors.XtraUserControl, ICaption, ISkinChangeable
	{
		#region Fields

		/// <summary>
		/// Holds this control's own copy of the focus, filled by CopyFrom, so the last requested
		/// node can be replayed from Load once the handle exists.
		/// </summary>
		private readonly BuildingBlock _currentFocus = new BuildingBlock();

		/// <summary>
		/// 可以測試出來但 ESI CoE Communications Area 裡面缺少定義(官方在開發 1.2.X 的版本時發現的問題)
		/// </summary>
		private static readonly bool CanRevisionNumberWayChanged = false;
		private readonly global::PelreLin.DranoVel.Network.EtherCAT.Network _network;
		private UserControl_AdvancedOptions_ViewModel _vm;
		private bool _isBindingIdentification;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Every option group except startup checking starts hidden, and all spin editors are
		/// limited to 0..65535 (0xFFFF) before any view model is bound.
		/// </summary>
		public UserControl_AdvancedOptions(global::PelreLin.DranoVel.Network.EtherCAT.Network network, bool canRevisionNumberWayChanged = true)
		{
			this._network = network;

			this.InitializeComponent();
			// 098's edit area passes whether the revision number check way may be changed.
			this.comboBoxEditCheckRevisionNumber.Properties.ReadOnly = !canRevisionNumberWayChanged;

			// The read-only placeholder takes the combo box's exact bounds so it can cover the
			// combo while the revision number check is off.
			this.textEditPlaceHolder_DoNotCheckRevisionNumber.Bounds = this.comboBoxEditCheckRevisionNumber.Bounds;
			this.textEditPlaceHolder_DoNotCheckRevisionNumber.Text = "(Revision Number Check is disabled)";
			// Every spin editor gets the same 16-bit range, 0 to 0xFFFF (65535).
			this.spinEditSetMultiplier.Properties.MinValue = 0;
			this.spinEditSetMultiplier.Properties.MaxValue = 0xFFFF;
			this.spinEditSetPdiWatchdog.Properties.MinValue = 0;
			this.spinEditSetPdiWatchdog.Properties.MaxValue = 0xFFFF;
			this.spinEditSetSmWatchDog.Properties.MinValue = 0;
			this.spinEditSetSmWatchDog.Properties.MaxValue = 0xFFFF;
			this.spinEditSdoAccess.Properties.MinValue = 0;
			this.spinEditSdoAccess.Properties.MaxValue = 0xFFFF;
			this.spinEditInitToPreOp.Properties.MinValue = 0;
			this.spinEditInitToPreOp.Properties.MaxValue = 0xFFFF;
			this.spinEditPreOpToSafeOp_SafeOpToOp.Properties.MinValue = 0;
			this.spinEditPreOpToSafeOp_SafeOpToOp.Properties.MaxValue = 0xFFFF;
			this.spinEditBackToPreOp_Init.Properties.MinValue = 0;
			this.spinEditBackToPreOp_Init.Properties.MaxValue = 0xFFFF;
			this.spinEditOpToSafeOp.Properties.MinValue = 0;
			this.spinEditOpToSafeOp.Properties.MaxValue = 0xFFFF;
			this.spinEditMailboxOutputSize.Properties.MinValue = 0;
			this.spinEditMailboxOutputSize.Properties.MaxValue = 0xFFFF;
			this.spinEditMailboxInputSize.Properties.MinValue = 0;
			this.spinEditMailboxInputSize.Properties.MaxValue = 0xFFFF;
			this.spinEditCyclicInterval.Properties.MinValue = 0;
			this.spinEditCyclicInterval.Properties.MaxValue = 0xFFFF;

			this.groupControlIdentificationChecking.Visible = false;
			this.groupControlProcessDataMode.Visible = false;
			this.groupControlOverwriteWatchdog.Visible = false;
			this.groupControlDistributedClocks.Visible = false;
			this.groupControlTimeouts.Visible = false;
			this.groupControlMailboxMode.Visible = false;
			this.groupControlOverwriteMailboxSize.Visible = false;
		}

		#endregion Constructors

		#region Properties

		public string Caption => UserInterface.AdvancedOption;

		/// <summary>
		/// Index 1 of the format radio group means hex, so the order of its items decides which
		/// mask and conversion apply.
		/// </summary>
		private bool IdentificationInputFormatIsHex => this.radioGroupIdentificationFormat.SelectedIndex == 1;

		#endregion Properties

		#region Methods

		/// <summary>
		/// Rebuilds every binding for the node in the focus. Calls made before the handle exists
		/// only store the focus; Load then calls this again with the stored copy.
		/// </summary>
		public void UpdateFocus(BuildingBlock focus, UiState uiState = UiState.Normal)
		{
			this._currentFocus.CopyFrom(focus);
			if(!this.IsHandleCreated)
			{
				return;
			}
			// The old view model and its bindings go first. WinForms rejects a second binding to
			// the same control property, so rebinding without clearing would throw.
			this._vm?.Dispose();
			this._vm = null;
			this.ClearDataBindings();

			// An all-default focus means nothing is selected, so the controls stay unbound and
			// keep their current Enabled state.
			if(this._currentFocus.AllDefault())
			{
				return;
			}
			// If the node id matches no slave in the network, the whole page is disabled rather
			// than bound to nothing.
			var slave = this._network.Slaves.FirstOrDefault(x => x.Id == this._currentFocus.NodeId);
			if(null == slave)
			{
				this.Enabled = false;
				return;
			}
			this.Enabled = true;

			this._vm = new UserControl_AdvancedOptions_ViewModel(slave);

			this.checkEditCheckVendorId.DataBindings.Add("Checked", this._vm, "StartupChecking_CheckVendorId", false, DataSourceUpdateMode.OnPropertyChanged);
			this.checkEditCheckProductCode.DataBindings.Add("Checked", this._vm, "StartupChecking_CheckProductCode", false, DataSourceUpdateMode.OnPropertyChanged);
			this.checkEditCheckRevisionNumber.DataBindings.Add("Checked", this._vm, "StartupChecking_CheckRevisionNumber", false, DataSourceUpdateMode.OnPropertyChanged);
			// The combo box's Enabled is bound only while the check-type choice is allowed; with
			// the flag off, Load has already removed the combo.
			if(CanRevisionNumberWayChanged)
			{
				this.comboBoxEditCheckRevisionNumber.DataBindings.Add("Enabled", this._vm, "StartupChecking_CheckRevisionNumber", false, DataSourceUpdateMode.OnPropertyChanged);
			}
			// The placeholder is shown through the inverted flag, so it appears exactly when the
			// revision number check is off.
			this.textEditPlaceHolder_DoNotCheckRevisionNumber.DataBindings.Add("Visible", this._vm, "StartupChecking_CheckRevisionNumber_Invert", false, DataSourceUpdateMode.OnPropertyChanged);
			this.checkEditCheckSerialNumber.DataBindings.Add("Checked", this._vm, "StartupChecking_CheckSerialNumber", false, DataSourceUpdateMode.OnPropertyChanged);
			this.RefreshRevisionNumberCheckTypeComboBox();

			this._isBindingIdentification = true;
			try
			{
				this.checkEditCheckIdentification.DataBindings.Add("Checked", this._vm, "IdentificationChecking_CheckIdentification", false, DataSourceUpdateMode.OnPropertyChanged);
			}
			finally
			{
				this._isBindingIdentification = false;
			}
			this.radioGroupIdentificationFormat.DataBindings.Add("Enabled", this._vm, "IdentificationChecking_CheckIdentification", false, DataSourceUpdateMode.OnPropertyChanged);
			this.textEditCheckIdentificationValue.DataBindings.Add("EditValue", this._vm, "IdentificationChecking_CheckIdentificationValue", true, DataSourceUpdateMode.OnPropertyChanged);

			// This replaces the plain value binding above with one that has format and parse
			// handlers for the decimal and hex modes.
			this.SetTextEditCheckIdentifiactionValueBinding();

			this.checkEditDisableLrw.DataBindings.Add("Checked", this._vm, "ProcessDataMode_DisableLrw", false, DataSourceUpdateMode.OnPropertyChanged);
			this.checkEditSetMultiplier.DataBindings.Add("Checked", this._vm, "OverwriteWatchdog_SetMultiplier", false, DataSourceUpdateMode.OnPropertyChanged);
			this.checkEditSetPdiWatchdog.DataBindings.Add("Checked", this._vm, "OverwriteWatchdog_SetPdiWatchdog", false, DataSourceUpdateMode.OnPropertyChanged);
			this.checkEditSetSmWatchdog.DataBindings.Add("Checked", this._vm, "OverwriteWatchdog_SetSmWatchdog", false, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditSetMultiplier.DataBindings.Add("Enabled", this._vm, "OverwriteWatchdog_SetMultiplier", false, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditSetPdiWatchdog.DataBindings.Add("Enabled", this._vm, "OverwriteWatchdog_SetPdiWatchdog", false, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditSetSmWatchDog.DataBindings.Add("Enabled", this._vm, "OverwriteWatchdog_SetSmWatchdog", false, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditSetMultiplier.DataBindings.Add("EditValue", this._vm, "OverwriteWatchdog_SetMultiplierValue", true, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditSetPdiWatchdog.DataBindings.Add("EditValue", this._vm, "OverwriteWatchdog_SetPdiWatchdogValue", true, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditSetSmWatchDog.DataBindings.Add("EditValue", this._vm, "OverwriteWatchdog_SetSmWatchdogValue", true, DataSourceUpdateMode.OnPropertyChanged);

			this.checkEditPotentialReferenceClock.DataBindings.Add("Checked", this._vm, "DistributedClocks_PotentialReferenceClock", false, DataSourceUpdateMode.OnPropertyChanged);

			this.spinEditSdoAccess.DataBindings.Add("EditValue", this._vm, "Timeouts_SdoAccess", true, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditInitToPreOp.DataBindings.Add("EditValue", this._vm, "Timeouts_InitToPreOp", true, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditPreOpToSafeOp_SafeOpToOp.DataBindings.Add("EditValue", this._vm, "Timeouts_PreOpToSafeOp_SafeOpToOp", true, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditBackToPreOp_Init.DataBindings.Add("EditValue", this._vm, "Timeouts_BackToPreOp_Init", true, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditOpToSafeOp.DataBindings.Add("EditValue", this._vm, "Timeouts_OpToSafeOp", true, DataSourceUpdateMode.OnPropertyChanged);

			// Setting the index here raises RadioGroupMailboxMode_SelectedIndexChanged, which
			// writes the mode back to the view model. Index 0 is the cyclic item.
			this.radioGroupMailboxMode.SelectedIndex = this._vm.IsMailboxModeSelectedAsCyclic ? 0 : 1;
			this.spinEditCyclicInterval.DataBindings.Add("Enabled", this._vm, "IsMailboxModeSelectedAsCyclic", false, DataSourceUpdateMode.OnPropertyChanged);
			// This binding has formatting off, unlike the other spin-editor value bindings, so the
			// control and the property must use matching types.
			this.spinEditCyclicInterval.DataBindings.Add("EditValue", this._vm, "MailboxMode_CyclicPollingInterval", false, DataSourceUpdateMode.OnPropertyChanged);

			this.checkEditMailboxOutputSize.DataBindings.Add("Checked", this._vm, "OverwriteMailboxSize_OutputSize", false, DataSourceUpdateMode.OnPropertyChanged);
			this.checkEditMailboxInputSize.DataBindings.Add("Checked", this._vm, "OverwriteMailboxSize_InputSize", false, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditMailboxOutputSize.DataBindings.Add("Enabled", this._vm, "OverwriteMailboxSize_OutputSize", false, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditMailboxInputSize.DataBindings.Add("Enabled", this._vm, "OverwriteMailboxSize_InputSize", false, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditMailboxOutputSize.DataBindings.Add("EditValue", this._vm, "OverwriteMailboxSize_OutputSizeValue", true, DataSourceUpdateMode.OnPropertyChanged);
			this.spinEditMailboxInputSize.DataBindings.Add("EditValue", this._vm, "OverwriteMailboxSize_InputSizeValue", true, DataSourceUpdateMode.OnPropertyChanged);

			// Subscribed last, so change notifications raised while the bindings above are created
			// do not reach the handler.
			this._vm.PropertyChanged += this.VM_PropertyChanged;
		}

		public void ChangeSkin()
		{
		}

		/// <summary>
		/// When the check type cannot be changed, the combo and placeholder are taken out of the
		/// group. RefreshRevisionNumberCheckTypeComboBox then returns early because the combo is
		/// not visible.
		/// </summary>
		private void UserControl_AdvancedOptions_Load(object sender, EventArgs e)
		{
			if(!CanRevisionNumberWayChanged)
			{
				this.comboBoxEditCheckRevisionNumber.Visible = false;
				this.textEditPlaceHolder_DoNotCheckRevisionNumber.Visible = false;
				this.groupControlStartupChecking.Controls.Remove(this.comboBoxEditCheckRevisionNumber);
				this.groupControlStartupChecking.Controls.Remove(this.textEditPlaceHolder_DoNotCheckRevisionNumber);
			}
			this.UpdateFocus(this._currentFocus);
		}

		/// <summary>
		/// The combo is refilled only when the revision number check is turned on. Turning it off
		/// leaves the items as they are.
		/// </summary>
		private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "StartupChecking_CheckRevisionNumber")
			{
				if(!this._vm.StartupChecking_CheckRevisionNumber)
				{
					return;
				}
				this.RefreshRevisionNumberCheckTypeComboBox();
			}
		}

		/// <summary>
		/// Clears every binding set in UpdateFocus, empties the combo items so a refill does not
		/// duplicate them, and detaches from the current view model if one is still assigned.
		/// </summary>
		private void ClearDataBindings()
		{
			this.checkEditCheckVendorId.DataBindings.Clear();
			this.checkEditCheckProductCode.DataBindings.Clear();
			this.checkEditCheckRevisionNumber.DataBindings.Clear();
			this.comboBoxEditCheckRevisionNumber.DataBindings.Clear();
			this.textEditPlaceHolder_DoNotCheckRevisionNumber.DataBindings.Clear();
			this.checkEditCheckSerialNumber.DataBindings.Clear();

			this.checkEditCheckIdentification.DataBindings.Clear();
			this.radioGroupIdentificationFormat.DataBindings.Clear();
			this.textEditCheckIdentificationValue.DataBindings.Clear();

			this.checkEditDisableLrw.DataBindings.Clear();

			this.checkEditSetMultiplier.DataBindings.Clear();
			this.checkEditSetPdiWatchdog.DataBindings.Clear();
			this.checkEditSetSmWatchdog.DataBindings.Clear();
			this.spinEditSetMultiplier.DataBindings.Clear();
			this.spinEditSetPdiWatchdog.DataBindings.Clear();
			this.spinEditSetSmWatchDog.DataBindings.Clear();

			this.checkEditPotentialReferenceClock.DataBindings.Clear();

			this.spinEditSdoAccess.DataBindings.Clear();
			this.spinEditInitToPreOp.DataBindings.Clear();
			this.spinEditPreOpToSafeOp_SafeOpToOp.DataBindings.Clear();
			this.spinEditBackToPreOp_Init.DataBindings.Clear();
			this.spinEditOpToSafeOp.DataBindings.Clear();

			this.radioGroupMailboxMode.DataBindings.Clear();
			this.spinEditCyclicInterval.DataBindings.Clear();

			this.checkEditMailboxOutputSize.DataBindings.Clear();
			this.checkEditMailboxInputSize.DataBindings.Clear();
			this.spinEditMailboxOutputSize.DataBindings.Clear();
			this.spinEditMailboxInputSize.DataBindings.Clear();

			this.comboBoxEditCheckRevisionNumber.Properties.Items.Clear();

			if(null != this._vm)
			{
				this._vm.PropertyChanged -= this.VM_PropertyChanged;
			}
		}

		/// <summary>
		/// Repaints the whole control after any check box changes, so the drawn check state matches
		/// the bound values.
		/// </summary>
		private void CheckEdit_EditValueChanged(object sender, EventArgs e)
		{
			// 當 2 個只能選一個的 CheckButton, A 原值是 false, 按了會變 true, B 原值是 true, 按了會變 false, 且因為他們彼此是互斥關係, 所以派神奇的事情發生了
			// A 會字典 B 變 false, B 字典 A 變 true, 在 2 個事件都觸發後, 會產生 "A 和 B 都是 true" 或 "A 和 B 都是 false" 的狀態
			// DevExpress 或 .NET Framework 會認定是以上兩種特殊狀態。
			// 為了解決上面的問題, 故強制更新 CheckEdit 的外觀, 不然只有兩個都是 true 的情況下, 重繪視窗時, GDI 重繪讀取的值會是兩個都為 true, 這樣就無法得到正確數值
			this.Invalidate();
		}

		/// <summary>
		/// The mode is chosen by the item's Tag string, not its index. Only a Tag of exactly
		/// "Cyclic" selects cyclic; any other Tag selects acyclic.
		/// </summary>
		private void RadioGroupMailboxMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(!(sender is RadioGroup radioGroup))
			{
				return;
			}
			if(radioGroup.Properties.Items[radioGroup.SelectedIndex].Tag.ToString() == "Cyclic")
			{
				this._vm.MailboxMode = MailboxMode.Cyclic;
			}
			else
			{
				this._vm.MailboxMode = MailboxMode.StateChange;
			}
		}

		/// <summary>
		/// Selection changes that happen while no view model is bound, or that leave no item
		/// selected, are ignored.
		/// </summary>
		private void ComboBoxEditCheckRevisionNumber_SelectedValueChanged(object sender, EventArgs e)
		{
			if(null == this._vm)
			{
				return;
			}
			if(!(this.comboBoxEditCheckRevisionNumber.SelectedItem is RevisionNumberVerifyWayKv kv))
			{
				return;
			}
			this._vm.StartupChecking_RevisionNumberVerifyWay = kv.Value;
		}

		private void RadioGroupIdentificationFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.SetTextEditCheckIdentifiactionValueBinding();
		}

		/// <summary>
		/// Switches the value editor between hex and decimal input. The old bindings are removed
		/// first so the Enabled and EditValue bindings can be added again with the new format.
		/// </summary>
		private void SetTextEditCheckIdentifiactionValueBinding()
		{
			// 因為將 Hex String 解釋成數值需要額外的處理, 我是用 Convert 實作這個功能, 所以要先取消 XtraDatabinding
			// ref: https://docs.microsoft.com/zh-tw/dotnet/framework/winforms/controls/how-to-add-custom-formatting-and-parsing-functions-to-windows-forms-data-binding
			this.textEditCheckIdentificationValue.DataBindings.Clear();

			if(this.IdentificationInputFormatIsHex)
			{
				// Hex input must start with "0x" and allows up to four hex digits, so the largest
				// value it can hold is 0xFFFF (65535).
				this.textEditCheckIdentificationValue.Properties.Mask.MaskType = MaskType.RegEx;
				this.textEditCheckIdentificationValue.Properties.Mask.EditMask = "0x[0-9a-fA-F]{0,4}";
				this.textEditCheckIdentificationValue.Properties.Mask.UseMaskAsDisplayFormat = true;
			}
			else
			{
				// Decimal input allows one to five characters, enough for 65535.
				this.textEditCheckIdentificationValue.Properties.Mask.MaskType = MaskType.RegEx;
				this.textEditCheckIdentificationValue.Properties.Mask.EditMask = "[0-9a-fA-F]{1,5}";
				this.textEditCheckIdentificationValue.Properties.Mask.UseMaskAsDisplayFormat = true;
			}

			this.textEditCheckIdentificationValue.DataBindings.Add("Enabled", this._vm, "IdentificationChecking_CheckIdentification", false, DataSourceUpdateMode.OnPropertyChanged);

			var binding = new Binding("EditValue", this._vm, "IdentificationChecking_CheckIdentificationValue", true, DataSourceUpdateMode.OnPropertyChanged);
			binding.Format += this.DecimalToCurrencyString;
			binding.Parse += this.CurrencyStringToDecimal;
			this.textEditCheckIdentificationValue.DataBindings.Add(binding);
		}

		/// <summary>
		/// Format handler. In hex mode the uint value becomes "0x" plus uppercase digits, for
		/// example 300 becomes "0x12C". In decimal mode the value passes through unchanged.
		/// </summary>
		private void DecimalToCurrencyString(object sender, ConvertEventArgs cevent)
		{
			if(this.IdentificationInputFormatIsHex)
			{
				cevent.Value = "0x" + ((uint)cevent.Value).ToString("X");
			}
		}

		/// <summary>
		/// Parse handler. It converts only when the binding asks for the view model property's
		/// type, and any other target type is left alone. Blank text is replaced by 0 and then
		/// parsed, so an empty editor stores 0.
		/// </summary>
		private void CurrencyStringToDecimal(object sender, ConvertEventArgs cevent)
		{
			if(cevent.DesiredType != this._vm.IdentificationChecking_CheckIdentificationValue.GetType())
			{
				return;
			}

			if(this.IdentificationInputFormatIsHex)
			{
				if(string.IsNullOrWhiteSpace(cevent.Value.ToString()))
				{
					cevent.Value = 0;
				}
				cevent.Value = cevent.Value.ToString().ConvertHexStringToUInt32();
			}
			else
			{
				if(string.IsNullOrWhiteSpace(cevent.Value.ToString()))
				{
					cevent.Value = 0;
				}
				cevent.Value = uint.Parse(cevent.Value.ToString());
			}
		}

		/// <summary>
		/// Fills the combo with one item per check type and selects the item matching the view
		/// model. Disable counts as matched without needing an item.
		/// </summary>
		private void RefreshRevisionNumberCheckTypeComboBox()
		{
			if(!this.comboBoxEditCheckRevisionNumber.Visible)
			{
				return;
			}
			var enumValues = EnumExtension.GetEnumList<RevisionNumberCheckType>();
			// ESI_AtLeast is added on top of the enum list returned by GetEnumList.
			enumValues.Add(RevisionNumberCheckType.EEqOrG);

			var hasMatched = this._vm.StartupChecking_RevisionNumberVerifyWay == RevisionNumberCheckType.ENone;
			foreach(var type in enumValues)
			{
				var tag = new RevisionNumberVerifyWayKv(type);
				this.comboBoxEditCheckRevisionNumber.Properties.Items.Add(tag);
				if(this._vm.StartupChecking_RevisionNumberVerifyWay != type)
				{
					continue;
				}
				hasMatched = true;
				this.comboBoxEditCheckRevisionNumber.SelectedItem = tag;
			}

			// When a stored value matches no item and is not Disable, the view model is reset to
			// ESI_AtLeast.
			if(!hasMatched)
			{
				// ViewModel 的資料已經損壞, 但 Enum 定義已經重構過了, 所以套用一個預設值
				this._vm.StartupChecking_RevisionNumberVerifyWay = RevisionNumberCheckType.EEqOrG;
			}
		}

		/// <summary>
		/// Turning identification checking on seeds the value with the slave's station address.
		/// Turning it off leaves the value unchanged.
		/// </summary>
		private void CheckEditCheckIdentification_CheckedChanged(object sender, EventArgs e)
		{
			if(this._isBindingIdentification)
			{
				return;
			}
			var slave = this._network.Slaves.FirstOrDefault(x => x.Id == this._currentFocus.NodeId);
			if(null == slave)
			{
				return;
			}
			if(this.checkEditCheckIdentification.Checked)
			{
				this._vm.IdentificationChecking_CheckIdentificationValue = slave.Information.StationAddress;
			}
		}

		#endregion Methods

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private DevExpress.Utils.Layout.TablePanel tablePanel1;
		private DevExpress.Utils.Layout.TablePanel tablePanel3;
		private DevExpress.XtraEditors.GroupControl groupControlStartupChecking;
		private DevExpress.XtraEditors.GroupControl groupControlIdentificationChecking;
		private DevExpress.XtraEditors.GroupControl groupControlProcessDataMode;
		private DevExpress.XtraEditors.GroupControl groupControlDistributedClocks;
		private DevExpress.XtraEditors.GroupControl groupControlOverwriteWatchdog;
		private DevExpress.Utils.Layout.TablePanel tablePanel2;
		private DevExpress.XtraEditors.GroupControl groupControlTimeouts;
		private DevExpress.XtraEditors.GroupControl groupControlMailboxMode;
		private DevExpress.XtraEditors.GroupControl groupControlOverwriteMailboxSize;
		private DevExpress.XtraEditors.CheckEdit checkEditCheckSerialNumber;
		private DevExpress.XtraEditors.CheckEdit checkEditCheckRevisionNumber;
		private DevExpress.XtraEditors.CheckEdit checkEditCheckProductCode;
		private DevExpress.XtraEditors.CheckEdit checkEditCheckVendorId;
		private DevExpress.XtraEditors.CheckEdit checkEditCheckIdentification;
		private DevExpress.XtraEditors.CheckEdit checkEditDisableLrw;
		private DevExpress.XtraEditors.CheckEdit checkEditPotentialReferenceClock;
		private DevExpress.XtraEditors.CheckEdit checkEditSetSmWatchdog;
		private DevExpress.XtraEditors.CheckEdit checkEditSetPdiWatchdog;
		private DevExpress.XtraEditors.CheckEdit checkEditSetMultiplier;
		private DevExpress.XtraEditors.RadioGroup radioGroupIdentificationFormat;
		private DevExpress.XtraEditors.TextEdit textEditCheckIdentificationValue;
		private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditCheckRevisionNumber;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.SpinEdit spinEditSetSmWatchDog;
		private DevExpress.XtraEditors.SpinEdit spinEditSetPdiWatchdog;
		private DevExpress.XtraEditors.SpinEdit spinEditSetMultiplier;
		private DevExpress.XtraEditors.SpinEdit spinEditSdoAccess;
		private DevExpress.XtraEditors.LabelControl labelControl7;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.SpinEdit spinEditOpToSafeOp;
		private DevExpress.XtraEditors.SpinEdit spinEditBackToPreOp_Init;
		private DevExpress.XtraEditors.SpinEdit spinEditPreOpToSafeOp_SafeOpToOp;
		private DevExpress.XtraEditors.SpinEdit spinEditInitToPreOp;
		private DevExpress.XtraEditors.LabelControl labelControl12;
		private DevExpress.XtraEditors.LabelControl labelControl11;
		private DevExpress.XtraEditors.LabelControl labelControl10;
		private DevExpress.XtraEditors.LabelControl labelControl9;
		private DevExpress.XtraEditors.LabelControl labelControl8;
		private DevExpress.XtraEditors.LabelControl labelControl13;
		private DevExpress.XtraEditors.SpinEdit spinEditCyclicInterval;
		private DevExpress.XtraEditors.RadioGroup radioGroupMailboxMode;
		private DevExpress.XtraEditors.LabelControl labelControl15;
		private DevExpress.XtraEditors.SpinEdit spinEditMailboxInputSize;
		private DevExpress.XtraEditors.CheckEdit checkEditMailboxInputSize;
		private DevExpress.XtraEditors.LabelControl labelControl14;
		private DevExpress.XtraEditors.SpinEdit spinEditMailboxOutputSize;
		private DevExpress.XtraEditors.CheckEdit checkEditMailboxOutputSize;
		private DevExpress.Utils.Layout.TablePanel tablePanel4;
		private DevExpress.XtraEditors.TextEdit textEditPlaceHolder_DoNotCheckRevisionNumber;

		/// <summary>
		/// Bindings are cleared before the view model is disposed, so no binding still points at a
		/// disposed source.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				this.ClearDataBindings();
				this._vm?.Dispose();
				this.components?.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_AdvancedOptions));
			this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
			this.tablePanel4 = new DevExpress.Utils.Layout.TablePanel();
			this.groupControlTimeouts = new DevExpress.XtraEditors.GroupControl();
			this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
			this.spinEditOpToSafeOp = new DevExpress.XtraEditors.SpinEdit();
			this.spinEditBackToPreOp_Init = new DevExpress.XtraEditors.SpinEdit();
			this.spinEditPreOpToSafeOp_SafeOpToOp = new DevExpress.XtraEditors.SpinEdit();
			this.spinEditInitToPreOp = new DevExpress.XtraEditors.SpinEdit();
			this.spinEditSdoAccess = new DevExpress.XtraEditors.SpinEdit();
			this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.groupControlOverwriteWatchdog = new DevExpress.XtraEditors.GroupControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.spinEditSetSmWatchDog = new DevExpress.XtraEditors.SpinEdit();
			this.spinEditSetPdiWatchdog = new DevExpress.XtraEditors.SpinEdit();
			this.spinEditSetMultiplier = new DevExpress.XtraEditors.SpinEdit();
			this.checkEditSetSmWatchdog = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditSetPdiWatchdog = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditSetMultiplier = new DevExpress.XtraEditors.CheckEdit();
			this.groupControlDistributedClocks = new DevExpress.XtraEditors.GroupControl();
			this.checkEditPotentialReferenceClock = new DevExpress.XtraEditors.CheckEdit();
			this.tablePanel3 = new DevExpress.Utils.Layout.TablePanel();
			this.groupControlStartupChecking = new DevExpress.XtraEditors.GroupControl();
			this.textEditPlaceHolder_DoNotCheckRevisionNumber = new DevExpress.XtraEditors.TextEdit();
			this.comboBoxEditCheckRevisionNumber = new DevExpress.XtraEditors.ComboBoxEdit();
			this.checkEditCheckSerialNumber = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditCheckRevisionNumber = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditCheckProductCode = new DevExpress.XtraEditors.CheckEdit();
			this.checkEditCheckVendorId = new DevExpress.XtraEditors.CheckEdit();
			this.groupControlIdentificationChecking = new DevExpress.XtraEditors.GroupControl();
			this.radioGroupIdentificationFormat = new DevExpress.XtraEditors.RadioGroup();
			this.textEditCheckIdentificationValue = new DevExpress.XtraEditors.TextEdit();
			this.checkEditCheckIdentification = new DevExpress.XtraEditors.CheckEdit();
			this.groupControlProcessDataMode = new DevExpress.XtraEditors.GroupControl();
			this.checkEditDisableLrw = new DevExpress.XtraEditors.CheckEdit();
			this.tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
			this.groupControlMailboxMode = new DevExpress.XtraEditors.GroupControl();
			this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
			this.spinEditCyclicInterval = new DevExpress.XtraEditors.SpinEdit();
			this.radioGroupMailboxMode = new DevExpress.XtraEditors.RadioGroup();
			this.groupControlOverwriteMailboxSize = new DevExpress.XtraEditors.GroupControl();
			this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
			this.spinEditMailboxInputSize = new DevExpress.XtraEditors.SpinEdit();
			this.checkEditMailboxInputSize = new DevExpress.XtraEditors.CheckEdit();
			this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
			this.spinEditMailboxOutputSize = new DevExpress.XtraEditors.SpinEdit();
			this.checkEditMailboxOutputSize = new DevExpress.XtraEditors.CheckEdit();
			((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
			this.tablePanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tablePanel4)).BeginInit();
			this.tablePanel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.groupControlTimeouts)).BeginInit();
			this.groupControlTimeouts.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinEditOpToSafeOp.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditBackToPreOp_Init.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditPreOpToSafeOp_SafeOpToOp.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditInitToPreOp.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditSdoAccess.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlOverwriteWatchdog)).BeginInit();
			this.groupControlOverwriteWatchdog.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinEditSetSmWatchDog.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditSetPdiWatchdog.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditSetMultiplier.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditSetSmWatchdog.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditSetPdiWatchdog.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditSetMultiplier.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlDistributedClocks)).BeginInit();
			this.groupControlDistributedClocks.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.checkEditPotentialReferenceClock.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).BeginInit();
			this.tablePanel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.groupControlStartupChecking)).BeginInit();
			this.groupControlStartupChecking.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.textEditPlaceHolder_DoNotCheckRevisionNumber.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxEditCheckRevisionNumber.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditCheckSerialNumber.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditCheckRevisionNumber.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditCheckProductCode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditCheckVendorId.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlIdentificationChecking)).BeginInit();
			this.groupControlIdentificationChecking.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.radioGroupIdentificationFormat.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditCheckIdentificationValue.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditCheckIdentification.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlProcessDataMode)).BeginInit();
			this.groupControlProcessDataMode.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.checkEditDisableLrw.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).BeginInit();
			this.tablePanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.groupControlMailboxMode)).BeginInit();
			this.groupControlMailboxMode.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinEditCyclicInterval.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radioGroupMailboxMode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlOverwriteMailboxSize)).BeginInit();
			this.groupControlOverwriteMailboxSize.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinEditMailboxInputSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditMailboxInputSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditMailboxOutputSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditMailboxOutputSize.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// tablePanel1
			// 
			this.tablePanel1.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.tablePanel1.Appearance.Options.UseBackColor = true;
			this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 279F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 418F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 15F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 269F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 70F)});
			this.tablePanel1.Controls.Add(this.tablePanel4);
			this.tablePanel1.Controls.Add(this.tablePanel3);
			this.tablePanel1.Controls.Add(this.tablePanel2);
			resources.ApplyResources(this.tablePanel1, "tablePanel1");
			this.tablePanel1.Name = "tablePanel1";
			this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F)});
			// 
			// tablePanel4
			// 
			this.tablePanel1.SetColumn(this.tablePanel4, 2);
			this.tablePanel4.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
			this.tablePanel4.Controls.Add(this.groupControlTimeouts);
			this.tablePanel4.Controls.Add(this.groupControlOverwriteWatchdog);
			this.tablePanel4.Controls.Add(this.groupControlDistributedClocks);
			resources.ApplyResources(this.tablePanel4, "tablePanel4");
			this.tablePanel4.Name = "tablePanel4";
			this.tablePanel1.SetRow(this.tablePanel4, 0);
			this.tablePanel4.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 104F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 55F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 151F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
			// 
			// groupControlTimeouts
			// 
			this.tablePanel4.SetColumn(this.groupControlTimeouts, 0);
			this.groupControlTimeouts.Controls.Add(this.labelControl12);
			this.groupControlTimeouts.Controls.Add(this.labelControl11);
			this.groupControlTimeouts.Controls.Add(this.labelControl10);
			this.groupControlTimeouts.Controls.Add(this.labelControl9);
			this.groupControlTimeouts.Controls.Add(this.labelControl8);
			this.groupControlTimeouts.Controls.Add(this.spinEditOpToSafeOp);
			this.groupControlTimeouts.Controls.Add(this.spinEditBackToPreOp_Init);
			this.groupControlTimeouts.Controls.Add(this.spinEditPreOpToSafeOp_SafeOpToOp);
			this.groupControlTimeouts.Controls.Add(this.spinEditInitToPreOp);
			this.groupControlTimeouts.Controls.Add(this.spinEditSdoAccess);
			this.groupControlTimeouts.Controls.Add(this.labelControl7);
			this.groupControlTimeouts.Controls.Add(this.labelControl6);
			this.groupControlTimeouts.Controls.Add(this.labelControl5);
			this.groupControlTimeouts.Controls.Add(this.labelControl4);
			this.groupControlTimeouts.Controls.Add(this.labelControl3);
			resources.ApplyResources(this.groupControlTimeouts, "groupControlTimeouts");
			this.groupControlTimeouts.Name = "groupControlTimeouts";
			this.tablePanel4.SetRow(this.groupControlTimeouts, 2);
			// 
			// labelControl12
			// 
			resources.ApplyResources(this.labelControl12, "labelControl12");
			this.labelControl12.Name = "labelControl12";
			// 
			// labelControl11
			// 
			resources.ApplyResources(this.labelControl11, "labelControl11");
			this.labelControl11.Name = "labelControl11";
			// 
			// labelControl10
			// 
			resources.ApplyResources(this.labelControl10, "labelControl10");
			this.labelControl10.Name = "labelControl10";
			// 
			// labelControl9
			// 
			resources.ApplyResources(this.labelControl9, "labelControl9");
			this.labelControl9.Name = "labelControl9";
			// 
			// labelControl8
			// 
			resources.ApplyResources(this.labelControl8, "labelControl8");
			this.labelControl8.Name = "labelControl8";
			// 
			// spinEditOpToSafeOp
			// 
			resources.ApplyResources(this.spinEditOpToSafeOp, "spinEditOpToSafeOp");
			this.spinEditOpToSafeOp.Name = "spinEditOpToSafeOp";
			this.spinEditOpToSafeOp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditOpToSafeOp.Properties.Buttons"))))});
			this.spinEditOpToSafeOp.Properties.Mask.EditMask = resources.GetString("spinEditOpToSafeOp.Properties.Mask.EditMask");
			this.spinEditOpToSafeOp.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditOpToSafeOp.Properties.Mask.MaskType")));
			// 
			// spinEditBackToPreOp_Init
			// 
			resources.ApplyResources(this.spinEditBackToPreOp_Init, "spinEditBackToPreOp_Init");
			this.spinEditBackToPreOp_Init.Name = "spinEditBackToPreOp_Init";
			this.spinEditBackToPreOp_Init.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditBackToPreOp_Init.Properties.Buttons"))))});
			this.spinEditBackToPreOp_Init.Properties.Mask.EditMask = resources.GetString("spinEditBackToPreOp_Init.Properties.Mask.EditMask");
			this.spinEditBackToPreOp_Init.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditBackToPreOp_Init.Properties.Mask.MaskType")));
			// 
			// spinEditPreOpToSafeOp_SafeOpToOp
			// 
			resources.ApplyResources(this.spinEditPreOpToSafeOp_SafeOpToOp, "spinEditPreOpToSafeOp_SafeOpToOp");
			this.spinEditPreOpToSafeOp_SafeOpToOp.Name = "spinEditPreOpToSafeOp_SafeOpToOp";
			this.spinEditPreOpToSafeOp_SafeOpToOp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditPreOpToSafeOp_SafeOpToOp.Properties.Buttons"))))});
			this.spinEditPreOpToSafeOp_SafeOpToOp.Properties.Mask.EditMask = resources.GetString("spinEditPreOpToSafeOp_SafeOpToOp.Properties.Mask.EditMask");
			this.spinEditPreOpToSafeOp_SafeOpToOp.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditPreOpToSafeOp_SafeOpToOp.Properties.Mask.MaskType")));
			// 
			// spinEditInitToPreOp
			// 
			resources.ApplyResources(this.spinEditInitToPreOp, "spinEditInitToPreOp");
			this.spinEditInitToPreOp.Name = "spinEditInitToPreOp";
			this.spinEditInitToPreOp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditInitToPreOp.Properties.Buttons"))))});
			this.spinEditInitToPreOp.Properties.Mask.EditMask = resources.GetString("spinEditInitToPreOp.Properties.Mask.EditMask");
			this.spinEditInitToPreOp.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditInitToPreOp.Properties.Mask.MaskType")));
			// 
			// spinEditSdoAccess
			// 
			resources.ApplyResources(this.spinEditSdoAccess, "spinEditSdoAccess");
			this.spinEditSdoAccess.Name = "spinEditSdoAccess";
			this.spinEditSdoAccess.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditSdoAccess.Properties.Buttons"))))});
			this.spinEditSdoAccess.Properties.Mask.EditMask = resources.GetString("spinEditSdoAccess.Properties.Mask.EditMask");
			this.spinEditSdoAccess.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditSdoAccess.Properties.Mask.MaskType")));
			// 
			// labelControl7
			// 
			resources.ApplyResources(this.labelControl7, "labelControl7");
			this.labelControl7.Name = "labelControl7";
			// 
			// labelControl6
			// 
			resources.ApplyResources(this.labelControl6, "labelControl6");
			this.labelControl6.Name = "labelControl6";
			// 
			// labelControl5
			// 
			resources.ApplyResources(this.labelControl5, "labelControl5");
			this.labelControl5.Name = "labelControl5";
			// 
			// labelControl4
			// 
			resources.ApplyResources(this.labelControl4, "labelControl4");
			this.labelControl4.Name = "labelControl4";
			// 
			// labelControl3
			// 
			resources.ApplyResources(this.labelControl3, "labelControl3");
			this.labelControl3.Name = "labelControl3";
			// 
			// groupControlOverwriteWatchdog
			// 
			this.tablePanel4.SetColumn(this.groupControlOverwriteWatchdog, 0);
			this.groupControlOverwriteWatchdog.Controls.Add(this.labelControl2);
			this.groupControlOverwriteWatchdog.Controls.Add(this.labelControl1);
			this.groupControlOverwriteWatchdog.Controls.Add(this.spinEditSetSmWatchDog);
			this.groupControlOverwriteWatchdog.Controls.Add(this.spinEditSetPdiWatchdog);
			this.groupControlOverwriteWatchdog.Controls.Add(this.spinEditSetMultiplier);
			this.groupControlOverwriteWatchdog.Controls.Add(this.checkEditSetSmWatchdog);
			this.groupControlOverwriteWatchdog.Controls.Add(this.checkEditSetPdiWatchdog);
			this.groupControlOverwriteWatchdog.Controls.Add(this.checkEditSetMultiplier);
			resources.ApplyResources(this.groupControlOverwriteWatchdog, "groupControlOverwriteWatchdog");
			this.groupControlOverwriteWatchdog.Name = "groupControlOverwriteWatchdog";
			this.tablePanel4.SetRow(this.groupControlOverwriteWatchdog, 0);
			// 
			// labelControl2
			// 
			resources.ApplyResources(this.labelControl2, "labelControl2");
			this.labelControl2.Name = "labelControl2";
			// 
			// labelControl1
			// 
			resources.ApplyResources(this.labelControl1, "labelControl1");
			this.labelControl1.Name = "labelControl1";
			// 
			// spinEditSetSmWatchDog
			// 
			resources.ApplyResources(this.spinEditSetSmWatchDog, "spinEditSetSmWatchDog");
			this.spinEditSetSmWatchDog.Name = "spinEditSetSmWatchDog";
			this.spinEditSetSmWatchDog.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditSetSmWatchDog.Properties.Buttons"))))});
			this.spinEditSetSmWatchDog.Properties.Mask.EditMask = resources.GetString("spinEditSetSmWatchDog.Properties.Mask.EditMask");
			this.spinEditSetSmWatchDog.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditSetSmWatchDog.Properties.Mask.MaskType")));
			// 
			// spinEditSetPdiWatchdog
			// 
			resources.ApplyResources(this.spinEditSetPdiWatchdog, "spinEditSetPdiWatchdog");
			this.spinEditSetPdiWatchdog.Name = "spinEditSetPdiWatchdog";
			this.spinEditSetPdiWatchdog.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditSetPdiWatchdog.Properties.Buttons"))))});
			this.spinEditSetPdiWatchdog.Properties.Mask.EditMask = resources.GetString("spinEditSetPdiWatchdog.Properties.Mask.EditMask");
			this.spinEditSetPdiWatchdog.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditSetPdiWatchdog.Properties.Mask.MaskType")));
			// 
			// spinEditSetMultiplier
			// 
			resources.ApplyResources(this.spinEditSetMultiplier, "spinEditSetMultiplier");
			this.spinEditSetMultiplier.Name = "spinEditSetMultiplier";
			this.spinEditSetMultiplier.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditSetMultiplier.Properties.Buttons"))))});
			this.spinEditSetMultiplier.Properties.Mask.EditMask = resources.GetString("spinEditSetMultiplier.Properties.Mask.EditMask");
			this.spinEditSetMultiplier.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditSetMultiplier.Properties.Mask.MaskType")));
			// 
			// checkEditSetSmWatchdog
			// 
			resources.ApplyResources(this.checkEditSetSmWatchdog, "checkEditSetSmWatchdog");
			this.checkEditSetSmWatchdog.Name = "checkEditSetSmWatchdog";
			this.checkEditSetSmWatchdog.Properties.Caption = resources.GetString("checkEditSetSmWatchdog.Properties.Caption");
			this.checkEditSetSmWatchdog.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// checkEditSetPdiWatchdog
			// 
			resources.ApplyResources(this.checkEditSetPdiWatchdog, "checkEditSetPdiWatchdog");
			this.checkEditSetPdiWatchdog.Name = "checkEditSetPdiWatchdog";
			this.checkEditSetPdiWatchdog.Properties.Caption = resources.GetString("checkEditSetPdiWatchdog.Properties.Caption");
			this.checkEditSetPdiWatchdog.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// checkEditSetMultiplier
			// 
			resources.ApplyResources(this.checkEditSetMultiplier, "checkEditSetMultiplier");
			this.checkEditSetMultiplier.Name = "checkEditSetMultiplier";
			this.checkEditSetMultiplier.Properties.Caption = resources.GetString("checkEditSetMultiplier.Properties.Caption");
			this.checkEditSetMultiplier.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// groupControlDistributedClocks
			// 
			this.tablePanel4.SetColumn(this.groupControlDistributedClocks, 0);
			this.groupControlDistributedClocks.Controls.Add(this.checkEditPotentialReferenceClock);
			resources.ApplyResources(this.groupControlDistributedClocks, "groupControlDistributedClocks");
			this.groupControlDistributedClocks.Name = "groupControlDistributedClocks";
			this.tablePanel4.SetRow(this.groupControlDistributedClocks, 1);
			// 
			// checkEditPotentialReferenceClock
			// 
			resources.ApplyResources(this.checkEditPotentialReferenceClock, "checkEditPotentialReferenceClock");
			this.checkEditPotentialReferenceClock.Name = "checkEditPotentialReferenceClock";
			this.checkEditPotentialReferenceClock.Properties.Caption = resources.GetString("checkEditPotentialReferenceClock.Properties.Caption");
			this.checkEditPotentialReferenceClock.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// tablePanel3
			// 
			this.tablePanel1.SetColumn(this.tablePanel3, 0);
			this.tablePanel3.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
			this.tablePanel3.Controls.Add(this.groupControlStartupChecking);
			this.tablePanel3.Controls.Add(this.groupControlIdentificationChecking);
			this.tablePanel3.Controls.Add(this.groupControlProcessDataMode);
			resources.ApplyResources(this.tablePanel3, "tablePanel3");
			this.tablePanel3.Name = "tablePanel3";
			this.tablePanel1.SetRow(this.tablePanel3, 0);
			this.tablePanel3.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 101F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 131F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 57F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
			// 
			// groupControlStartupChecking
			// 
			this.tablePanel3.SetColumn(this.groupControlStartupChecking, 0);
			this.groupControlStartupChecking.Controls.Add(this.textEditPlaceHolder_DoNotCheckRevisionNumber);
			this.groupControlStartupChecking.Controls.Add(this.comboBoxEditCheckRevisionNumber);
			this.groupControlStartupChecking.Controls.Add(this.checkEditCheckSerialNumber);
			this.groupControlStartupChecking.Controls.Add(this.checkEditCheckRevisionNumber);
			this.groupControlStartupChecking.Controls.Add(this.checkEditCheckProductCode);
			this.groupControlStartupChecking.Controls.Add(this.checkEditCheckVendorId);
			resources.ApplyResources(this.groupControlStartupChecking, "groupControlStartupChecking");
			this.groupControlStartupChecking.Name = "groupControlStartupChecking";
			this.tablePanel3.SetRow(this.groupControlStartupChecking, 0);
			// 
			// textEditPlaceHolder_DoNotCheckRevisionNumber
			// 
			resources.ApplyResources(this.textEditPlaceHolder_DoNotCheckRevisionNumber, "textEditPlaceHolder_DoNotCheckRevisionNumber");
			this.textEditPlaceHolder_DoNotCheckRevisionNumber.Name = "textEditPlaceHolder_DoNotCheckRevisionNumber";
			this.textEditPlaceHolder_DoNotCheckRevisionNumber.Properties.ReadOnly = true;
			// 
			// comboBoxEditCheckRevisionNumber
			// 
			resources.ApplyResources(this.comboBoxEditCheckRevisionNumber, "comboBoxEditCheckRevisionNumber");
			this.comboBoxEditCheckRevisionNumber.Name = "comboBoxEditCheckRevisionNumber";
			this.comboBoxEditCheckRevisionNumber.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditCheckRevisionNumber.Properties.Buttons"))))});
			this.comboBoxEditCheckRevisionNumber.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comboBoxEditCheckRevisionNumber.SelectedValueChanged += new System.EventHandler(this.ComboBoxEditCheckRevisionNumber_SelectedValueChanged);
			// 
			// checkEditCheckSerialNumber
			// 
			resources.ApplyResources(this.checkEditCheckSerialNumber, "checkEditCheckSerialNumber");
			this.checkEditCheckSerialNumber.Name = "checkEditCheckSerialNumber";
			this.checkEditCheckSerialNumber.Properties.Caption = resources.GetString("checkEditCheckSerialNumber.Properties.Caption");
			this.checkEditCheckSerialNumber.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// checkEditCheckRevisionNumber
			// 
			resources.ApplyResources(this.checkEditCheckRevisionNumber, "checkEditCheckRevisionNumber");
			this.checkEditCheckRevisionNumber.Name = "checkEditCheckRevisionNumber";
			this.checkEditCheckRevisionNumber.Properties.Caption = resources.GetString("checkEditCheckRevisionNumber.Properties.Caption");
			this.checkEditCheckRevisionNumber.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// checkEditCheckProductCode
			// 
			resources.ApplyResources(this.checkEditCheckProductCode, "checkEditCheckProductCode");
			this.checkEditCheckProductCode.Name = "checkEditCheckProductCode";
			this.checkEditCheckProductCode.Properties.Caption = resources.GetString("checkEditCheckProductCode.Properties.Caption");
			this.checkEditCheckProductCode.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// checkEditCheckVendorId
			// 
			resources.ApplyResources(this.checkEditCheckVendorId, "checkEditCheckVendorId");
			this.checkEditCheckVendorId.Name = "checkEditCheckVendorId";
			this.checkEditCheckVendorId.Properties.Caption = resources.GetString("checkEditCheckVendorId.Properties.Caption");
			this.checkEditCheckVendorId.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// groupControlIdentificationChecking
			// 
			this.tablePanel3.SetColumn(this.groupControlIdentificationChecking, 0);
			this.groupControlIdentificationChecking.Controls.Add(this.radioGroupIdentificationFormat);
			this.groupControlIdentificationChecking.Controls.Add(this.textEditCheckIdentificationValue);
			this.groupControlIdentificationChecking.Controls.Add(this.checkEditCheckIdentification);
			resources.ApplyResources(this.groupControlIdentificationChecking, "groupControlIdentificationChecking");
			this.groupControlIdentificationChecking.Name = "groupControlIdentificationChecking";
			this.tablePanel3.SetRow(this.groupControlIdentificationChecking, 1);
			// 
			// radioGroupIdentificationFormat
			// 
			resources.ApplyResources(this.radioGroupIdentificationFormat, "radioGroupIdentificationFormat");
			this.radioGroupIdentificationFormat.Name = "radioGroupIdentificationFormat";
			this.radioGroupIdentificationFormat.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.radioGroupIdentificationFormat.Properties.Appearance.Options.UseBackColor = true;
			this.radioGroupIdentificationFormat.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.radioGroupIdentificationFormat.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
			new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroupIdentificationFormat.Properties.Items"), resources.GetString("radioGroupIdentificationFormat.Properties.Items1"), ((bool)(resources.GetObject("radioGroupIdentificationFormat.Properties.Items2"))), resources.GetString("radioGroupIdentificationFormat.Properties.Items3")),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroupIdentificationFormat.Properties.Items4"), resources.GetString("radioGroupIdentificationFormat.Properties.Items5"), ((bool)(resources.GetObject("radioGroupIdentificationFormat.Properties.Items6"))), resources.GetString("radioGroupIdentificationFormat.Properties.Items7"))});
			this.radioGroupIdentificationFormat.Properties.Padding = new System.Windows.Forms.Padding(0);
			this.radioGroupIdentificationFormat.SelectedIndexChanged += new System.EventHandler(this.RadioGroupIdentificationFormat_SelectedIndexChanged);
			// 
			// textEditCheckIdentificationValue
			// 
			resources.ApplyResources(this.textEditCheckIdentificationValue, "textEditCheckIdentificationValue");
			this.textEditCheckIdentificationValue.Name = "textEditCheckIdentificationValue";
			// 
			// checkEditCheckIdentification
			// 
			resources.ApplyResources(this.checkEditCheckIdentification, "checkEditCheckIdentification");
			this.checkEditCheckIdentification.Name = "checkEditCheckIdentification";
			this.checkEditCheckIdentification.Properties.Caption = resources.GetString("checkEditCheckIdentification.Properties.Caption");
			this.checkEditCheckIdentification.CheckedChanged += new System.EventHandler(this.CheckEditCheckIdentification_CheckedChanged);
			this.checkEditCheckIdentification.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// groupControlProcessDataMode
			// 
			this.tablePanel3.SetColumn(this.groupControlProcessDataMode, 0);
			this.groupControlProcessDataMode.Controls.Add(this.checkEditDisableLrw);
			resources.ApplyResources(this.groupControlProcessDataMode, "groupControlProcessDataMode");
			this.groupControlProcessDataMode.Name = "groupControlProcessDataMode";
			this.tablePanel3.SetRow(this.groupControlProcessDataMode, 2);
			// 
			// checkEditDisableLrw
			// 
			resources.ApplyResources(this.checkEditDisableLrw, "checkEditDisableLrw");
			this.checkEditDisableLrw.Name = "checkEditDisableLrw";
			this.checkEditDisableLrw.Properties.Caption = resources.GetString("checkEditDisableLrw.Properties.Caption");
			this.checkEditDisableLrw.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// tablePanel2
			// 
			this.tablePanel1.SetColumn(this.tablePanel2, 4);
			this.tablePanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
			this.tablePanel2.Controls.Add(this.groupControlMailboxMode);
			this.tablePanel2.Controls.Add(this.groupControlOverwriteMailboxSize);
			resources.ApplyResources(this.tablePanel2, "tablePanel2");
			this.tablePanel2.Name = "tablePanel2";
			this.tablePanel1.SetRow(this.tablePanel2, 0);
			this.tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 81F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 84F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
			// 
			// groupControlMailboxMode
			// 
			this.tablePanel2.SetColumn(this.groupControlMailboxMode, 0);
			this.groupControlMailboxMode.Controls.Add(this.labelControl13);
			this.groupControlMailboxMode.Controls.Add(this.spinEditCyclicInterval);
			this.groupControlMailboxMode.Controls.Add(this.radioGroupMailboxMode);
			resources.ApplyResources(this.groupControlMailboxMode, "groupControlMailboxMode");
			this.groupControlMailboxMode.Name = "groupControlMailboxMode";
			this.tablePanel2.SetRow(this.groupControlMailboxMode, 0);
			// 
			// labelControl13
			// 
			resources.ApplyResources(this.labelControl13, "labelControl13");
			this.labelControl13.Name = "labelControl13";
			// 
			// spinEditCyclicInterval
			// 
			resources.ApplyResources(this.spinEditCyclicInterval, "spinEditCyclicInterval");
			this.spinEditCyclicInterval.Name = "spinEditCyclicInterval";
			this.spinEditCyclicInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditCyclicInterval.Properties.Buttons"))))});
			this.spinEditCyclicInterval.Properties.Mask.EditMask = resources.GetString("spinEditCyclicInterval.Properties.Mask.EditMask");
			this.spinEditCyclicInterval.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditCyclicInterval.Properties.Mask.MaskType")));
			// 
			// radioGroupMailboxMode
			// 
			resources.ApplyResources(this.radioGroupMailboxMode, "radioGroupMailboxMode");
			this.radioGroupMailboxMode.Name = "radioGroupMailboxMode";
			this.radioGroupMailboxMode.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.radioGroupMailboxMode.Properties.Appearance.Options.UseBackColor = true;
			this.radioGroupMailboxMode.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.radioGroupMailboxMode.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
			new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroupMailboxMode.Properties.Items"), resources.GetString("radioGroupMailboxMode.Properties.Items1"), ((bool)(resources.GetObject("radioGroupMailboxMode.Properties.Items2"))), resources.GetString("radioGroupMailboxMode.Properties.Items3")),
			new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroupMailboxMode.Properties.Items4"), resources.GetString("radioGroupMailboxMode.Properties.Items5"), ((bool)(resources.GetObject("radioGroupMailboxMode.Properties.Items6"))), resources.GetString("radioGroupMailboxMode.Properties.Items7"))});
			this.radioGroupMailboxMode.Properties.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.radioGroupMailboxMode.SelectedIndexChanged += new System.EventHandler(this.RadioGroupMailboxMode_SelectedIndexChanged);
			// 
			// groupControlOverwriteMailboxSize
			// 
			this.tablePanel2.SetColumn(this.groupControlOverwriteMailboxSize, 0);
			this.groupControlOverwriteMailboxSize.Controls.Add(this.labelControl15);
			this.groupControlOverwriteMailboxSize.Controls.Add(this.spinEditMailboxInputSize);
			this.groupControlOverwriteMailboxSize.Controls.Add(this.checkEditMailboxInputSize);
			this.groupControlOverwriteMailboxSize.Controls.Add(this.labelControl14);
			this.groupControlOverwriteMailboxSize.Controls.Add(this.spinEditMailboxOutputSize);
			this.groupControlOverwriteMailboxSize.Controls.Add(this.checkEditMailboxOutputSize);
			resources.ApplyResources(this.groupControlOverwriteMailboxSize, "groupControlOverwriteMailboxSize");
			this.groupControlOverwriteMailboxSize.Name = "groupControlOverwriteMailboxSize";
			this.tablePanel2.SetRow(this.groupControlOverwriteMailboxSize, 1);
			// 
			// labelControl15
			// 
			resources.ApplyResources(this.labelControl15, "labelControl15");
			this.labelControl15.Name = "labelControl15";
			// 
			// spinEditMailboxInputSize
			// 
			resources.ApplyResources(this.spinEditMailboxInputSize, "spinEditMailboxInputSize");
			this.spinEditMailboxInputSize.Name = "spinEditMailboxInputSize";
			this.spinEditMailboxInputSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditMailboxInputSize.Properties.Buttons"))))});
			this.spinEditMailboxInputSize.Properties.Mask.EditMask = resources.GetString("spinEditMailboxInputSize.Properties.Mask.EditMask");
			this.spinEditMailboxInputSize.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditMailboxInputSize.Properties.Mask.MaskType")));
			// 
			// checkEditMailboxInputSize
			// 
			resources.ApplyResources(this.checkEditMailboxInputSize, "checkEditMailboxInputSize");
			this.checkEditMailboxInputSize.Name = "checkEditMailboxInputSize";
			this.checkEditMailboxInputSize.Properties.Caption = resources.GetString("checkEditMailboxInputSize.Properties.Caption");
			this.checkEditMailboxInputSize.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// labelControl14
			// 
			resources.ApplyResources(this.labelControl14, "labelControl14");
			this.labelControl14.Name = "labelControl14";
			// 
			// spinEditMailboxOutputSize
			// 
			resources.ApplyResources(this.spinEditMailboxOutputSize, "spinEditMailboxOutputSize");
			this.spinEditMailboxOutputSize.Name = "spinEditMailboxOutputSize";
			this.spinEditMailboxOutputSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditMailboxOutputSize.Properties.Buttons"))))});
			this.spinEditMailboxOutputSize.Properties.Mask.EditMask = resources.GetString("spinEditMailboxOutputSize.Properties.Mask.EditMask");
			this.spinEditMailboxOutputSize.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditMailboxOutputSize.Properties.Mask.MaskType")));
			// 
			// checkEditMailboxOutputSize
			// 
			resources.ApplyResources(this.checkEditMailboxOutputSize, "checkEditMailboxOutputSize");
			this.checkEditMailboxOutputSize.Name = "checkEditMailboxOutputSize";
			this.checkEditMailboxOutputSize.Properties.Caption = resources.GetString("checkEditMailboxOutputSize.Properties.Caption");
			this.checkEditMailboxOutputSize.EditValueChanged += new System.EventHandler(this.CheckEdit_EditValueChanged);
			// 
			// UserControl_AdvancedOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tablePanel1);
			this.Name = "UserControl_AdvancedOptions";
			this.Load += new System.EventHandler(this.UserControl_AdvancedOptions_Load);
			((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
			this.tablePanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tablePanel4)).EndInit();
			this.tablePanel4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.groupControlTimeouts)).EndInit();
			this.groupControlTimeouts.ResumeLayout(false);
			this.groupControlTimeouts.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinEditOpToSafeOp.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditBackToPreOp_Init.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditPreOpToSafeOp_SafeOpToOp.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditInitToPreOp.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditSdoAccess.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlOverwriteWatchdog)).EndInit();
			this.groupControlOverwriteWatchdog.ResumeLayout(false);
			this.groupControlOverwriteWatchdog.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinEditSetSmWatchDog.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditSetPdiWatchdog.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditSetMultiplier.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditSetSmWatchdog.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditSetPdiWatchdog.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditSetMultiplier.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlDistributedClocks)).EndInit();
			this.groupControlDistributedClocks.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.checkEditPotentialReferenceClock.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).EndInit();
			this.tablePanel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.groupControlStartupChecking)).EndInit();
			this.groupControlStartupChecking.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.textEditPlaceHolder_DoNotCheckRevisionNumber.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxEditCheckRevisionNumber.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditCheckSerialNumber.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditCheckRevisionNumber.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditCheckProductCode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditCheckVendorId.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlIdentificationChecking)).EndInit();
			this.groupControlIdentificationChecking.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.radioGroupIdentificationFormat.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditCheckIdentificationValue.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditCheckIdentification.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlProcessDataMode)).EndInit();
			this.groupControlProcessDataMode.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.checkEditDisableLrw.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).EndInit();
			this.tablePanel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.groupControlMailboxMode)).EndInit();
			this.groupControlMailboxMode.ResumeLayout(false);
			this.groupControlMailboxMode.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinEditCyclicInterval.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radioGroupMailboxMode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControlOverwriteMailboxSize)).EndInit();
			this.groupControlOverwriteMailboxSize.ResumeLayout(false);
			this.groupControlOverwriteMailboxSize.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinEditMailboxInputSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditMailboxInputSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditMailboxOutputSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkEditMailboxOutputSize.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion Component Designer generated code

		#region Nested Types

		/// <summary>
		/// 儲存值及顯示字串的型別
		/// </summary>
		private class RevisionNumberVerifyWayKv
		{
			#region Fields

			private readonly string _text;

			#endregion Fields

			#region Constructors

			/// <summary>
			/// Pairs a check type with its display name. The combo box shows ToString, and the
			/// selection handler reads Value.
			/// </summary>
			public RevisionNumberVerifyWayKv(RevisionNumberCheckType way)
			{
				this.Value = way;
				this._text = way.GetDisplayName();
			}

			#endregion Constructors

			#region Properties

			public RevisionNumberCheckType Value
			{
				get;
			}

			#endregion Properties

			#region Methods

			public override string ToString()
			{
				return this._text;
			}

			#endregion Methods
		}

		#endregion Nested Types
	}
}
