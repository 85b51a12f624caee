/*
 * Runs a modal dialog that edits a PLC device block (a register data type, a device number and a
 * length) held in two DDF parameter values stored as hex strings. The constructor works out the
 * device type from the hardware configuration and finds the parameter definitions that match the
 * two values passed in. On load, the data-type choices come from the address parameter's combo
 * entries, and the fields are pre-filled if the stored address resolves to a register. On an OK
 * close, the inputs are checked in order and written back only when every check passes; a failure
 * cancels the close and focuses the field at fault.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// Results reach the caller only through SetValue on the two IDdfParameterValue objects it was
    /// given; the form returns nothing else.
    /// </summary>
    internal sealed class Form_PlcDevice : MyRestoreXtraForm
    {
        private readonly IDdfParameterValue _ddfAddressParam;
        private readonly IDdfParameterValue _ddfLengthParam;
        private readonly ModuleBase _moduleBase;
        /// <summary>
        /// Definitions found by matching Id to each value's Param_N; FirstOrDefault yields null if
        /// none matches, and Load and FormClosing use them directly.
        /// </summary>
        private readonly IParameterInfo _addressParam;
        private readonly IParameterInfo _lengthParam;
        /// <summary>
        /// Resolved once here; every register lookup, address conversion and range description in
        /// this form goes through it.
        /// </summary>
        private readonly DeviceType _deviceType;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupControl groupControl1;
        private TableLayoutPanel tableLayoutPanel3;
        private LabelControl labelControl1;
        private LookUpEdit comboBoxEditDeviceName;
        private LabelControl labelControl2;
        private TextEdit textEditDeviceNumber;
        private LabelControl labelControl3;
        private TextEdit textEditLength;
        private TableLayoutPanel tableLayoutPanel2;
        private SimpleButton buttonOk;
        private SimpleButton buttonCancel;
        private BarManager barManager;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;

        public Form_PlcDevice(ModuleBase moduleBase, IDdfParameterValue plcDeviceAddressParam,
            IDdfParameterValue plcDeviceLengthParam)
        {
            InitializeComponent();
            _moduleBase = moduleBase;
            // ModuleCode is parsed as hexadecimal, so "1A" becomes 26; ushort.Parse throws on text
            // that is not hex or is above 0xFFFF.
            _deviceType =
                DdfMappingTable.GetDeviceType(_moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType,
                    ushort.Parse(_moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode
                        .ModuleCode, NumberStyles.HexNumber));
            _ddfAddressParam = plcDeviceAddressParam;
            _ddfLengthParam = plcDeviceLengthParam;
            _addressParam = _moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList
                .FirstOrDefault(x => x.Id == _ddfAddressParam.Param_N);
            _lengthParam = _moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Parameter.ParameterList
                .FirstOrDefault(x => x.Id == _ddfLengthParam.Param_N);
        }

        private void PLCDeviceForm_Load(object sender, EventArgs e)
        {
            var indexType = new List<DataType>();

            // Each combo entry's name is mapped to a DataType by its primary keyword, and the
            // list, shown by display name, becomes the lookup edit's choices.
            foreach (var comboPar in _addressParam.ComboParList)
            {
                var dataType = comboPar.Name.GetEnumValueFromPrimaryKeyword<DataType>();
                indexType.Add(dataType);
            }

            var indexTypeDisplayList = indexType.ToKeyValuePairListByDisplayName();
            comboBoxEditDeviceName.SetLookUpEditAsComboBox(indexTypeDisplayList);

            // The stored hex address is taken as a total address and resolved back to a register;
            // the fields are filled only when its type string contains "Register", otherwise they
            // stay empty.
            var registerType = DdfMappingTable.GetRegister(_deviceType, RegisterClass.Register,
                _ddfAddressParam.Value.ConvertHexStringToUInt32());
            if (registerType != null && registerType.GetRegisterType(true).Contains("Register"))
            {
                // Shows the register's own integer value, the number that FormClosing passes to
                // GetTotalAddress to rebuild the total address.
                textEditDeviceNumber.Text = registerType.Value.Integer.ToString();
                var dataType = registerType.RegisterInfo.DataType;
                // The data type is selected only if some combo entry maps to it; otherwise the
                // selection stays empty and the mismatch is logged.
                if (_addressParam.ComboParList.FirstOrDefault(x =>
                        dataType == x.Name.GetEnumValueFromPrimaryKeyword<DataType>()) !=
                    null)
                {
                    comboBoxEditDeviceName.EditValue = dataType;
                }
                else
                {
                    Log.Write(Level.Error, $"Cannot find data type {dataType} in combobox.");
                }

                // The length is stored in hex but shown in decimal, so "0010" appears as 16.
                textEditLength.Text = _ddfLengthParam.Value.ConvertHexStringToInt32().ToString();
            }

            // Min and max are hex strings, so "0001" and "0100" give the tooltip "1 - 256".
            textEditLength.ToolTip = _lengthParam.Min.ConvertHexStringToInt32() + " - " +
                                     _lengthParam.Max.ConvertHexStringToInt32();
        }

        /// <summary>
        /// Puts focus in the data-type combo once the dialog is visible.
        /// </summary>
        private void PLCDeviceForm_Shown(object sender, EventArgs e)
        {
            comboBoxEditDeviceName.Focus();
        }

        private void PLCDeviceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close is checked; Cancel or closing the window leaves both parameters
            // untouched.
            if (DialogResult != DialogResult.OK)
            {
                return;
            }

            // With no data type chosen the close is cancelled and focus returns to the combo, with
            // no message shown.
            if (comboBoxEditDeviceName.EditValue == null)
            {
                e.Cancel = true;
                comboBoxEditDeviceName.Focus();
                return;
            }

            var dataType = (DataType)comboBoxEditDeviceName.EditValue;
            var registerType = DdfMappingTable.GetRegisterType(_deviceType, RegisterClass.Register, dataType);
            // The device number must parse as a uint and map to a total address for the chosen
            // register type; offset 0 checks the block's start.
            if (!uint.TryParse(textEditDeviceNumber.Text, out var address) ||
                !DdfMappingTable.GetTotalAddress(_deviceType, registerType, address, 0,
                    out var totalAddress))
            {
                e.Cancel = true;
                var rangeMessage = GetAddressRange();
                MyRestrictMessageBox.ShowDialog(
                    Message.DeviceNumberIsInvalid + Environment.NewLine + string.Format(Message.RangeWithDescription, rangeMessage),
                    Language.Common.Warning,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                textEditDeviceNumber.Focus();
                return;
            }

            // The start address is resolved to a register and its value checked against that
            // register's intervals.
            var register = DdfMappingTable.GetRegister(_deviceType, RegisterClass.Register, totalAddress);
            if (register == null || !register.IsValueInRange())
            {
                e.Cancel = true;

                var rangeMessage = GetAddressRange();
                MyRestrictMessageBox.ShowDialog(
                    Message.DeviceNumberIsInvalid + Environment.NewLine + string.Format(Message.RangeWithDescription, rangeMessage),
                    Language.Common.Warning,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                textEditDeviceNumber.Focus();
                return;
            }

            var lengthParsed = int.TryParse(textEditLength.Text, out var length);
            var lengthMin = _lengthParam.Min.ConvertHexStringToInt32();
            var lengthMax = _lengthParam.Max.ConvertHexStringToInt32();

            // A zero length skips the end-of-block check, because totalAddress + 0 - 1 would point
            // before the start; zero, like a length that is empty or no number, is then judged
            // only against the parameter's min and max below.
            if (lengthParsed && length != 0)
            {
                // The highest interval end in the register area bounds how far the block may
                // reach.
                var maxAddressValue = register.RegisterInfo.Intervals.Max(x => x.Max.Integer);
                var lengthRegister =
                    DdfMappingTable.GetRegister(_deviceType, RegisterClass.Register,
                        (uint)(totalAddress + length - 1));
                if (lengthRegister == null || !lengthRegister.IsValueInRange())
                {
                    // When the block's last address falls outside the area, the largest length
                    // offered is the highest address minus the device number plus one, capped by
                    // lengthMax; highest 999, device number 990 and lengthMax 256 give "1 - 10".
                    var maxLength = Math.Min((long)(maxAddressValue - address + 1), lengthMax);
                    e.Cancel = true;

                    var rangeMessage = $"{lengthMin} - {maxLength}";
                    MyRestrictMessageBox.ShowDialog(
                        Message.LengthIsOutOfRange + Environment.NewLine +
                        string.Format(Message.RangeWithDescription, rangeMessage), Language.Common.Warning,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    textEditLength.Focus();
                    textEditLength.SelectAll();
                    return;
                }
            }

            // This runs even after the end check passes, so a length that fits the area can still
            // fail the parameter's own min and max.
            if (!lengthParsed || length < lengthMin || length > lengthMax)
            {
                e.Cancel = true;

                var rangeMessage = $"{lengthMin} - {lengthMax}";
                MyRestrictMessageBox.ShowDialog(
                    Message.LengthIsOutOfRange + Environment.NewLine + string.Format(Message.RangeWithDescription,
                        rangeMessage),
                    Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                textEditLength.Focus();
                textEditLength.SelectAll();
                return;
            }

            // Both values are written only after every check has passed, as uppercase hex of at
            // least four digits: total address 4096 becomes "1000".
            _ddfAddressParam.SetValue(totalAddress.ToString("X4"));
            // Parsing again succeeds because the check above already required a parsed length; 16
            // becomes "0010".
            _ddfLengthParam.SetValue(int.Parse(textEditLength.Text).ToString("X4"));
        }

        /// <summary>
        /// Keeps the device-number tooltip in step with the selected data type and clears it when
        /// nothing is selected.
        /// </summary>
        private void ComboBoxEditDeviceName_EditValueChanged(object sender, EventArgs e)
        {
            if (comboBoxEditDeviceName.EditValue == null)
            {
                textEditDeviceNumber.ToolTip = string.Empty;
                return;
            }

            textEditDeviceNumber.ToolTip = GetAddressRange();
        }

        /// <summary>
        /// Both callers reach this only after checking that EditValue is not null, which the cast
        /// to DataType needs.
        /// </summary>
        private string GetAddressRange()
        {
            var dataType = (DataType)comboBoxEditDeviceName.EditValue;
            var registerType = DdfMappingTable.GetRegisterType(_deviceType, RegisterClass.Register, dataType);
            var registerInfo = DdfMappingTable.DevicesRegisterInfo[_deviceType].RegistersInfo[registerType];
            return registerInfo.GetAddressRangeDescription(true);
        }

        /// <summary>
        /// Disposes the designer's component container, which holds the bar manager, before the
        /// base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds three label and editor rows in a nested table plus OK and Cancel buttons that set
        /// DialogResult and act as accept and cancel buttons; masks, prompts and text come from
        /// resources, and Load, Shown, FormClosing and the combo's EditValueChanged are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(Form_PlcDevice));
            tableLayoutPanel1 = new TableLayoutPanel();
            groupControl1 = new GroupControl();
            tableLayoutPanel3 = new TableLayoutPanel();
            labelControl1 = new LabelControl();
            comboBoxEditDeviceName = new LookUpEdit();
            labelControl2 = new LabelControl();
            textEditDeviceNumber = new TextEdit();
            labelControl3 = new LabelControl();
            textEditLength = new TextEdit();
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
            ((ISupportInitialize)textEditDeviceNumber.Properties).BeginInit();
            ((ISupportInitialize)textEditLength.Properties).BeginInit();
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
            tableLayoutPanel3.Controls.Add(labelControl1, 1, 0);
            tableLayoutPanel3.Controls.Add(comboBoxEditDeviceName, 2, 0);
            tableLayoutPanel3.Controls.Add(labelControl2, 1, 1);
            tableLayoutPanel3.Controls.Add(textEditDeviceNumber, 2, 1);
            tableLayoutPanel3.Controls.Add(labelControl3, 1, 2);
            tableLayoutPanel3.Controls.Add(textEditLength, 2, 2);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            //
            // labelControl1
            //
            resources.ApplyResources(labelControl1, "labelControl1");
            labelControl1.Name = "labelControl1";
            //
            // comboBoxEditDeviceName
            //
            resources.ApplyResources(comboBoxEditDeviceName, "comboBoxEditDeviceName");
            comboBoxEditDeviceName.MenuManager = barManager;
            comboBoxEditDeviceName.Name = "comboBoxEditDeviceName";
            comboBoxEditDeviceName.Properties.Buttons.AddRange(new[]
            {
                new EditorButton(
                    (ButtonPredefines)resources.GetObject("comboBoxEditDeviceName.Properties.Buttons"))
            });
            comboBoxEditDeviceName.Properties.NullValuePrompt =
                resources.GetString("comboBoxEditDeviceName.Properties.NullValuePrompt");
            comboBoxEditDeviceName.EditValueChanged += ComboBoxEditDeviceName_EditValueChanged;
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
            textEditDeviceNumber.Properties.Mask.BeepOnError =
                (bool)resources.GetObject("textEditDeviceNumber.Properties.Mask.BeepOnError");
            textEditDeviceNumber.Properties.Mask.EditMask =
                resources.GetString("textEditDeviceNumber.Properties.Mask.EditMask");
            textEditDeviceNumber.Properties.Mask.MaskType =
                (MaskType)resources.GetObject("textEditDeviceNumber.Properties.Mask.MaskType");
            textEditDeviceNumber.Properties.MaxLength = 9;
            textEditDeviceNumber.Properties.NullValuePrompt =
                resources.GetString("textEditDeviceNumber.Properties.NullValuePrompt");
            //
            // labelControl3
            //
            resources.ApplyResources(labelControl3, "labelControl3");
            labelControl3.Name = "labelControl3";
            //
            // textEditLength
            //
            resources.ApplyResources(textEditLength, "textEditLength");
            textEditLength.MenuManager = barManager;
            textEditLength.Name = "textEditLength";
            textEditLength.Properties.Mask.EditMask = resources.GetString("textEditLength.Properties.Mask.EditMask");
            textEditLength.Properties.Mask.MaskType =
                (MaskType)resources.GetObject("textEditLength.Properties.Mask.MaskType");
            textEditLength.Properties.MaxLength = 9;
            textEditLength.Properties.NullValuePrompt =
                resources.GetString("textEditLength.Properties.NullValuePrompt");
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
            // Form_PlcDevice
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
            Name = "Form_PlcDevice";
            FormClosing += PLCDeviceForm_FormClosing;
            Load += PLCDeviceForm_Load;
            Shown += PLCDeviceForm_Shown;
            tableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)groupControl1).EndInit();
            groupControl1.ResumeLayout(false);
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            ((ISupportInitialize)comboBoxEditDeviceName.Properties).EndInit();
            ((ISupportInitialize)textEditDeviceNumber.Properties).EndInit();
            ((ISupportInitialize)textEditLength.Properties).EndInit();
            tableLayoutPanel2.ResumeLayout(false);
            ((ISupportInitialize)barManager).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
