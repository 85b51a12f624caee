/*
 * A modal dialog that edits a pair of DDF parameter values: a bit address and a state. The
 * constructor resolves the device type and the option lists. PutDataToUi then decodes the stored
 * hex address into a register and fills the data type, device number, bit and state fields.
 * Choosing a data type rebuilds the bit options and the range tooltip. On OK, FormClosing
 * validates the input and encodes the address and state back into the two parameters.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// Both parameter values are written only when the dialog closes with OK and every check in
    /// FormClosing passes.
    /// </summary>
    sealed internal class Form_BitValue : MyRestoreXtraForm
    {
        /// <summary>
        /// The two values the dialog reads when it opens and overwrites on a valid OK; both hold
        /// hexadecimal strings.
        /// </summary>
        private readonly IDdfParameterValue _bitValueDdfParam;
        private readonly IDdfParameterValue _bitStateDdfParam;
        private readonly ModuleBase _moduleBase;
        /// <summary>
        /// Metadata matched by Id to each value's Param_N; their ComboParList entries supply the
        /// data type and state options.
        /// </summary>
        private readonly IParameterInfo _bitParam;
        private readonly IParameterInfo _stateParam;
        /// <summary>
        /// Resolved once in the constructor and passed to every DdfMappingTable lookup below.
        /// </summary>
        private readonly DeviceType _deviceType;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupControl groupControl1;
        private TableLayoutPanel tableLayoutPanel3;
        private LabelControl labelControl1;
        private ComboBoxEdit comboBoxEditState;
        private LookUpEdit comboBoxEditDeviceName;
        private LabelControl labelControl2;
        private TextEdit textEditDeviceNumber;
        private LabelControl labelControl3;
        private LabelControl labelControl4;
        private TableLayoutPanel tableLayoutPanel2;
        private SimpleButton buttonOk;
        private SimpleButton buttonCancel;
        private ComboBoxEdit comboBoxEditBit;
        private BarManager barManager;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;

        /// <summary>
        /// InitializeComponent must run first, because PutDataToUi writes into the controls it
        /// creates.
        /// </summary>
        public Form_BitValue(ModuleBase moduleBase, IDdfParameterValue bitValueParam, IDdfParameterValue stateParam)
        {
            InitializeComponent();

            _moduleBase = moduleBase;
            // The module code string is parsed as hexadecimal, so "00FF" becomes 255 before the
            // device type is looked up.
            _deviceType = DdfMappingTable.GetDeviceType(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, ushort.Parse(_moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber));
            _bitValueDdfParam = bitValueParam;
            _bitStateDdfParam = stateParam;
            var parameterList = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList;
            _bitParam = parameterList.FirstOrDefault(x => x.Id == bitValueParam.Param_N);
            _stateParam = parameterList.FirstOrDefault(x => x.Id == stateParam.Param_N);

            PutDataToUi();
        }

        /// <summary>
        /// Options are filled before any selection is made, so the stored data type, bit and state
        /// can be matched against them.
        /// </summary>
        private void PutDataToUi()
        {
            var _dataTypes = new List<DataType>();
            foreach (var comboPar in _bitParam.ComboParList)
            {
                var dataType = comboPar.Name.GetEnumValueFromPrimaryKeyword<DataType>();
                _dataTypes.Add(dataType);
            }
            var dataTypeOptions = _dataTypes.ToKeyValuePairListByDisplayName();
            UtilityView.SetLookUpEditAsComboBox(comboBoxEditDeviceName, dataTypeOptions);

            foreach (var comboPar in _stateParam.ComboParList)
            {
                comboBoxEditState.Properties.Items.Add(comboPar.Name);
            }

            // The stored value is the total register address in hex, the same form FormClosing
            // writes; "012C", for example, decodes to address 300.
            var register = DdfMappingTable.GetRegister(_deviceType, RegisterClass.Register, _bitValueDdfParam.Value.ConvertHexStringToUInt32());

            RefreshBitAddressOptions(register.RegisterInfo);

            // The fields are filled only for coil-type registers; otherwise they stay empty and OK
            // is refused until a data type is chosen.
            if (register.GetRegisterType(true).Contains("Coil"))
            {
                var dataType = register.RegisterInfo.DataType;
                textEditDeviceNumber.Text = register.Value.Integer.ToString();

                // The data type is selected only if the bit parameter offers it; otherwise it is
                // logged and the field is left blank.
                if (_bitParam.ComboParList.FirstOrDefault(x => dataType == x.Name.GetEnumValueFromPrimaryKeyword<DataType>()) != null)
                {
                    comboBoxEditDeviceName.EditValue = dataType;
                    TrySetBitAddress(register);
                }
                else
                {
                    Log.Write(Level.Error, string.Format("Cannot find data type {0} in combobox.", dataType));
                }

                // The stored state is matched by Index against its decimal form, so "000A" looks
                // for Index "10". With no match, the value is used as a position in the name list.
                var comboPar = _stateParam.ComboParList.FirstOrDefault(x => x.Index == _bitStateDdfParam.Value.ConvertHexStringToInt32().ToString());
                if (comboPar == null)
                {
                    comboBoxEditState.SelectedItem = _stateParam.ComboParList.Select(x => x.Name).ToList()[_bitStateDdfParam.Value.ConvertHexStringToInt32()];
                    return;
                }
                else
                {
                    comboBoxEditState.SelectedItem = comboPar.Name;
                }
            }
        }

        private void BitValueForm_Shown(object sender, EventArgs e)
        {
            comboBoxEditDeviceName.Focus();
        }

        /// <summary>
        /// Any failed check sets e.Cancel and focuses the offending field, so the dialog stays open
        /// and neither parameter changes. Closing with Cancel skips every check and writes nothing.
        /// </summary>
        private void BitValueForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
                return;

            if (!(comboBoxEditDeviceName.EditValue is DataType))
            {
                e.Cancel = true;
                comboBoxEditDeviceName.Focus();
                return;
            }
            if (comboBoxEditState.SelectedItem == null)
            {
                e.Cancel = true;
                comboBoxEditState.Focus();
                return;
            }

            var dataType = (DataType)comboBoxEditDeviceName.EditValue;
            var registerType = DdfMappingTable.GetRegisterType(_deviceType, RegisterClass.Register, dataType);
            // Because of short-circuiting, GetTotalAddress runs only when the number parses. The
            // bit comes from the bit combo, and a null selection converts to 0.
            if (uint.TryParse(textEditDeviceNumber.Text, out uint deviceNumber) == false
                || DdfMappingTable.GetTotalAddress(_deviceType, registerType, deviceNumber, Convert.ToUInt32(comboBoxEditBit.SelectedItem), out uint totalAddress) == false)
            {
                e.Cancel = true;
                MyRestrictMessageBox.ShowDialog(Message.DeviceNumberIsInvalid + Environment.NewLine + string.Format(Message.RangeWithDescription, GetAddressRange()), Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                textEditDeviceNumber.Focus();
                return;
            }

            // The combined address is looked up again so that a number which computes but lies
            // outside the register's intervals is still rejected.
            var targetRegister = DdfMappingTable.GetRegister(_deviceType, RegisterClass.Register, totalAddress);
            if (targetRegister == null || targetRegister.IsValueInRange() == false)
            {
                e.Cancel = true;
                MyRestrictMessageBox.ShowDialog(Message.DeviceNumberIsInvalid + Environment.NewLine + string.Format(Message.RangeWithDescription, GetAddressRange()), Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                textEditDeviceNumber.Focus();
                return;
            }
            // Written as at least four uppercase hex digits, the form PutDataToUi decodes; address
            // 300 becomes "012C".
            _bitValueDdfParam.SetValue(totalAddress.ToString("X4"));

            // The state is stored as the selected entry's Index when that entry has one, and as
            // its list position otherwise. For example, Index "10" is written as
            // "000A".
            var parameter = _stateParam.ComboParList.FirstOrDefault(x => x.Name == comboBoxEditState.SelectedItem.ToString());

            if (parameter == null || string.IsNullOrWhiteSpace(parameter.Index))
            {
                _bitStateDdfParam.SetValue(_stateParam.ComboParList.Select(x => x.Name).ToList().IndexOf(comboBoxEditState.SelectedItem.ToString()).ToString("X4"));
            }
            else
            {
                _bitStateDdfParam.SetValue(int.Parse(parameter.Index).ToString("X4"));
            }

        }


        /// <summary>
        /// Setting EditValue in PutDataToUi also raises this handler, which rebuilds the bit list
        /// and resets the bit to 0. TrySetBitAddress therefore runs after it to restore the stored
        /// bit.
        /// </summary>
        private void ComboBoxEditDeviceName_EditValueChanged(object sender, EventArgs e)
        {
            if (comboBoxEditDeviceName.EditValue == null)
            {
                textEditDeviceNumber.ToolTip = string.Empty;
                return;
            }

            var dataType = (DataType)comboBoxEditDeviceName.EditValue;
            var registerType = DdfMappingTable.GetRegisterType(_deviceType, RegisterClass.Register, dataType);
            var registerInfo = DdfMappingTable.DevicesRegisterInfo[_deviceType].RegistersInfo[registerType];
            // The bit selector is enabled only for register types that support a decimal part; for
            // the others it stays at 0.
            var supportsDecimalNumber = registerInfo.SupportsDecimalNumber;

            RefreshBitAddressOptions(registerInfo);

            comboBoxEditBit.Enabled = supportsDecimalNumber;
            // The items are boxed ints, so the int 0 selects the first entry.
            comboBoxEditBit.SelectedItem = 0;

            textEditDeviceNumber.ToolTip = GetAddressRange();
        }

        /// <summary>
        /// The range spans the lowest interval minimum and the highest interval maximum. With
        /// display name "D" and intervals 0–99 and 200–299, it reads "D0 - D299", gap included. It
        /// assumes a data type is selected.
        /// </summary>
        private string GetAddressRange()
        {
            var dataType = (DataType)comboBoxEditDeviceName.EditValue;
            var registerType = DdfMappingTable.GetRegisterType(_deviceType, RegisterClass.Register, dataType);
            var intervals = DdfMappingTable.DevicesRegisterInfo[_deviceType].RegistersInfo[registerType].Intervals;
            return string.Format("{0}{1} - {0}{2}", dataType.GetDisplayName(), intervals.Min(x => x.Min.Integer), intervals.Max(x => x.Max.Integer));
        }

        /// <summary>
        /// Lists 0 through the largest decimal maximum inclusive; a maximum of 15 gives 16 items.
        /// BeginUpdate/EndUpdate batch the refill.
        /// </summary>
        private void RefreshBitAddressOptions(RegisterInfo registerInfo)
        {
            comboBoxEditBit.Properties.BeginUpdate();
            comboBoxEditBit.Properties.Items.Clear();

            var maxDecimal = registerInfo.Intervals.Max(a => a.Max.Decimal);
            for (var i = 0; i <= maxDecimal; i++)
            {
                comboBoxEditBit.Properties.Items.Add(i);
            }

            comboBoxEditBit.Properties.EndUpdate();
        }

        /// <summary>
        /// itemsCount holds the last index, so an out-of-range bit is clamped to it. With items
        /// 0–15, a stored bit of 20 selects 15.
        /// </summary>
        private void TrySetBitAddress(RegisterTypeAddress register)
        {
            var itemsCount = comboBoxEditBit.Properties.Items.Count - 1;
            var decimalValue = register.Value.Decimal;
            comboBoxEditBit.SelectedItem = decimalValue <= itemsCount ? decimalValue : itemsCount;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, masks and layout come from the form's resources. The OK and Cancel buttons set
        /// the DialogResult that FormClosing checks. The EditValueChanged, FormClosing and Shown
        /// handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(Form_BitValue));
            tableLayoutPanel1 = new TableLayoutPanel();
            groupControl1 = new GroupControl();
            tableLayoutPanel3 = new TableLayoutPanel();
            comboBoxEditDeviceName = new LookUpEdit();
            labelControl1 = new LabelControl();
            comboBoxEditState = new ComboBoxEdit();
            labelControl2 = new LabelControl();
            textEditDeviceNumber = new TextEdit();
            labelControl3 = new LabelControl();
            labelControl4 = new LabelControl();
            comboBoxEditBit = new ComboBoxEdit();
            tableLayoutPanel2 = new TableLayoutPanel();
            buttonOk = new SimpleButton();
            buttonCancel = new SimpleButton();
            barManager = new BarManager(components);
            barDockControlTop = new BarDockControl();
            barDockControlBottom = new BarDockControl();
            barDockControlLeft = new BarDockControl();
            barDockControlRight = new BarDockControl();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)groupControl1).BeginInit();
            groupControl1.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            ((ISupportInitialize)comboBoxEditDeviceName.Properties).BeginInit();
            ((ISupportInitialize)comboBoxEditState.Properties).BeginInit();
            ((ISupportInitialize)textEditDeviceNumber.Properties).BeginInit();
            ((ISupportInitialize)comboBoxEditBit.Properties).BeginInit();
            tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)barManager).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(groupControl1, 0, 0);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // groupControl1
            // 
            groupControl1.Controls.Add(tableLayoutPanel3);
            resources.ApplyResources(groupControl1, "groupControl1");
            groupControl1.Name = "groupControl1";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(tableLayoutPanel3, "tableLayoutPanel3");
            tableLayoutPanel3.Controls.Add(comboBoxEditDeviceName, 2, 0);
            tableLayoutPanel3.Controls.Add(labelControl1, 1, 0);
            tableLayoutPanel3.Controls.Add(comboBoxEditState, 2, 3);
            tableLayoutPanel3.Controls.Add(labelControl2, 1, 1);
            tableLayoutPanel3.Controls.Add(textEditDeviceNumber, 2, 1);
            tableLayoutPanel3.Controls.Add(labelControl3, 1, 2);
            tableLayoutPanel3.Controls.Add(labelControl4, 1, 3);
            tableLayoutPanel3.Controls.Add(comboBoxEditBit, 2, 2);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // comboBoxEditDeviceName
            // 
            resources.ApplyResources(comboBoxEditDeviceName, "comboBoxEditDeviceName");
            comboBoxEditDeviceName.MenuManager = barManager;
            comboBoxEditDeviceName.Name = "comboBoxEditDeviceName";
            comboBoxEditDeviceName.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton((ButtonPredefines)resources.GetObject("comboBoxEditDeviceName.Properties.Buttons"))});
            comboBoxEditDeviceName.Properties.NullText = resources.GetString("comboBoxEditDeviceName.Properties.NullText");
            comboBoxEditDeviceName.Properties.NullValuePrompt = resources.GetString("comboBoxEditDeviceName.Properties.NullValuePrompt");
            comboBoxEditDeviceName.Properties.NullValuePromptShowForEmptyValue = (bool)resources.GetObject("comboBoxEditDeviceName.Properties.NullValuePromptShowForEmptyValue");
            comboBoxEditDeviceName.Properties.ShowNullValuePromptWhenFocused = true;
            comboBoxEditDeviceName.EditValueChanged += ComboBoxEditDeviceName_EditValueChanged;
            // 
            // labelControl1
            // 
            resources.ApplyResources(labelControl1, "labelControl1");
            labelControl1.Name = "labelControl1";
            // 
            // comboBoxEditState
            // 
            resources.ApplyResources(comboBoxEditState, "comboBoxEditState");
            comboBoxEditState.MenuManager = barManager;
            comboBoxEditState.Name = "comboBoxEditState";
            comboBoxEditState.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton((ButtonPredefines)resources.GetObject("comboBoxEditState.Properties.Buttons"))});
            comboBoxEditState.Properties.NullValuePrompt = resources.GetString("comboBoxEditState.Properties.NullValuePrompt");
            comboBoxEditState.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            // 
            // labelControl2
            // 
            resources.ApplyResources(labelControl2, "labelControl2");
            labelControl2.Name = "labelControl2";
            // 
            // textEditDeviceNumber
            // 
            resources.ApplyResources(textEditDeviceNumber, "textEditDeviceNumber");
            textEditDeviceNumber.MenuManager = barManager;
            textEditDeviceNumber.Name = "textEditDeviceNumber";
            textEditDeviceNumber.Properties.Mask.BeepOnError = (bool)resources.GetObject("textEditDeviceNumber.Properties.Mask.BeepOnError");
            textEditDeviceNumber.Properties.Mask.EditMask = resources.GetString("textEditDeviceNumber.Properties.Mask.EditMask");
            textEditDeviceNumber.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)resources.GetObject("textEditDeviceNumber.Properties.Mask.MaskType");
            textEditDeviceNumber.Properties.MaxLength = 9;
            textEditDeviceNumber.Properties.NullValuePrompt = resources.GetString("textEditDeviceNumber.Properties.NullValuePrompt");
            // 
            // labelControl3
            // 
            resources.ApplyResources(labelControl3, "labelControl3");
            labelControl3.Name = "labelControl3";
            // 
            // labelControl4
            // 
            resources.ApplyResources(labelControl4, "labelControl4");
            labelControl4.Name = "labelControl4";
            // 
            // comboBoxEditBit
            // 
            resources.ApplyResources(comboBoxEditBit, "comboBoxEditBit");
            comboBoxEditBit.MenuManager = barManager;
            comboBoxEditBit.Name = "comboBoxEditBit";
            comboBoxEditBit.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton((ButtonPredefines)resources.GetObject("comboBoxEditBit.Properties.Buttons"))});
            comboBoxEditBit.Properties.NullValuePrompt = resources.GetString("comboBoxEditBit.Properties.NullValuePrompt");
            comboBoxEditBit.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(buttonOk, 1, 0);
            tableLayoutPanel2.Controls.Add(buttonCancel, 3, 0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // buttonOk
            // 
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.Name = "buttonOk";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            // 
            // barManager
            // 
            barManager.DockControls.Add(barDockControlTop);
            barManager.DockControls.Add(barDockControlBottom);
            barManager.DockControls.Add(barDockControlLeft);
            barManager.DockControls.Add(barDockControlRight);
            barManager.Form = this;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            resources.ApplyResources(barDockControlTop, "barDockControlTop");
            barDockControlTop.Manager = barManager;
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(barDockControlBottom, "barDockControlBottom");
            barDockControlBottom.Manager = barManager;
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(barDockControlLeft, "barDockControlLeft");
            barDockControlLeft.Manager = barManager;
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            resources.ApplyResources(barDockControlRight, "barDockControlRight");
            barDockControlRight.Manager = barManager;
            // 
            // Form_BitValue
            // 
            AcceptButton = buttonOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form_BitValue";
            FormClosing += BitValueForm_FormClosing;
            Shown += BitValueForm_Shown;
            tableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)groupControl1).EndInit();
            groupControl1.ResumeLayout(false);
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            ((ISupportInitialize)comboBoxEditDeviceName.Properties).EndInit();
            ((ISupportInitialize)comboBoxEditState.Properties).EndInit();
            ((ISupportInitialize)textEditDeviceNumber.Properties).EndInit();
            ((ISupportInitialize)comboBoxEditBit.Properties).EndInit();
            tableLayoutPanel2.ResumeLayout(false);
            ((ISupportInitialize)barManager).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
