// Adapted from 009 (./EditAreaPage/EditValue/EditValueForm_Uint.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using SolsaVel.Common.CustomUI;
using SolsaVel.DescriptionFile.Manager;
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MyESIValueType = SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.EditValue
{
    public class EditValueForm_Uint : MyRestoreXtraForm
    {
        /* === 全域變數 === */
        private SolsaVel.DescriptionFile.Manager.ObjectBase _objectInfo;

        private IContainer components = null;
        private TablePanel tablePanel1;
        private GroupControl groupControl1;
        private TablePanel tablePanel2;
        private GroupControl groupControlUint;
        private TablePanel tablePanel3;
        private LabelControl labelControl1;
        private LabelControl labelControlDataType;
        private LabelControl labelControl3;
        private LabelControl labelControlRange;
        private CheckEdit checkEditUseDefaultValue;
        private LabelControl labelControlDefault;
        private TextEditWithHexDecSwitch textEditWithHexDecSwitchUint;
        private SimpleButton buttonCancel;
        private SimpleButton buttonOK;

        /// <summary>
        ///     顯示值
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        ///     顯示值
        /// </summary>
        public string DisplayValue => Value;

        /// <summary>
        ///     EditValueForm_Uint Constructor
        /// </summary>
        /// <param name="value"></param>
        /// <param name="objectInfo"></param>
        public EditValueForm_Uint(string value, ObjectBase objectInfo)
        {
            InitializeComponent();
            _objectInfo = objectInfo;
            UpdateUI(value);
        }

        /// <summary>
        ///     更新UI
        /// </summary>
        /// <param name="value"></param>
        public void UpdateUI(string value)
        {
            labelControlDataType.Text = _objectInfo.Type;

            if (string.IsNullOrEmpty(value))
            {
                textEditWithHexDecSwitchUint.IsHexFormat = false;
            }
            else
            {
                // Only a lowercase "0x" prefix selects hex. Any other text, including "0X", is
                // treated as decimal.
                textEditWithHexDecSwitchUint.IsHexFormat = value.StartsWith("0x");
            }

            // The hex or decimal choice made above also decides how min, max, default and the
            // current value are shown, so all labels follow the input's format.
            var typeIsHex = (textEditWithHexDecSwitchUint.IsHexFormat) ? MyESIValueType.Hex : MyESIValueType.Decimal;

            var minValue = _objectInfo.GetDisplayValue(_objectInfo.Info.MinValue, typeIsHex);
            if (!minValue.Result)
            {
                labelControlRange.Text = "?";
            }
            else
            {
                labelControlRange.Text = (textEditWithHexDecSwitchUint.IsHexFormat) ? "0x" + minValue.ReturnValue.ToUpperInvariant() : minValue.ReturnValue;
            }

            var maxValue = _objectInfo.GetDisplayValue(_objectInfo.Info.MaxValue, typeIsHex);
            if (!maxValue.Result)
            {
                labelControlRange.Text += " - ?";
            }
            else
            {
                if (textEditWithHexDecSwitchUint.IsHexFormat)
                {
                    labelControlRange.Text += " - 0x" + maxValue.ReturnValue.ToUpperInvariant();
                }
                else
                {
                    labelControlRange.Text += " - " + maxValue.ReturnValue;
                }
            }

            if (string.IsNullOrEmpty(_objectInfo.Info.DefaultValue))
            {
                labelControlDefault.Text = "-";
            }
            else
            {
                var defaultValue = _objectInfo.GetDisplayValue(_objectInfo.Info.DefaultValue, typeIsHex);

                if (!defaultValue.Result)
                {
                    labelControlDefault.Text = "-";
                }
                else
                {
                    labelControlDefault.Text = (textEditWithHexDecSwitchUint.IsHexFormat) ? "0x" + defaultValue.ReturnValue.ToUpperInvariant() : defaultValue.ReturnValue;
                }
            }

            if (string.IsNullOrEmpty(value))
            {
                textEditWithHexDecSwitchUint.Text = null;
            }
            else
            {
                // The value is first clamped into the range, then shown in the current format. For
                // example, with min 10 and max 100, an input of "0x200" (512) is shown as "0x64".
                var iValue = _objectInfo.GetDisplayValue(CheckAndResetValue(value).ToString(), typeIsHex);

                if (!iValue.Result)
                {
                    // If the clamped value cannot be converted, the box takes the default label's
                    // text, which may be "-".
                    textEditWithHexDecSwitchUint.Text = labelControlDefault.Text;
                }
                else
                {
                    textEditWithHexDecSwitchUint.Text = (textEditWithHexDecSwitchUint.IsHexFormat) ? "0x" + iValue.ReturnValue.ToUpperInvariant() : iValue.ReturnValue;
                }
            }

            // A bound that failed to convert counts as length 0. The prefix is not counted, so a
            // max of "FFFF" allows 4 characters.
            var minValueLength = !minValue.Result ? 0 : minValue.ReturnValue.Length;
            var maxValueLength = !maxValue.Result ? 0 : maxValue.ReturnValue.Length;

            // The longer of the two bounds sets the input length limit, so either bound can be
            // typed in full.
            if (maxValueLength > minValueLength)
            {
                textEditWithHexDecSwitchUint.SetMaxTextLength(maxValueLength);
            }
            else
            {
                textEditWithHexDecSwitchUint.SetMaxTextLength(minValueLength);
            }
        }

        /// <summary>
        ///     Uint Func: 輸入值時觸發, 負責檢查與同步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEditWithHexDecSwitchUint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every edit goes back through UpdateUI, so the text is clamped and reformatted on
            // each change.
            UpdateUI(textEditWithHexDecSwitchUint.Text);
        }

        /// <summary>
        ///     Use Default Value Change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckEditUseDefaultValue_CheckedChanged(object sender, EventArgs e)
        {
            if (checkEditUseDefaultValue.Checked)
            {
                // Unchecking leaves the loaded default in the box, and the group becomes editable
                // again.
                UpdateUI(_objectInfo.Info.DefaultValue);
            }

            // The input is locked while the default is in use, so the default cannot be edited by
            // hand.
            groupControlUint.Enabled = !checkEditUseDefaultValue.Checked;
        }

        /// <summary>
        ///     EditValueForm關閉後結果紀錄
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditValueForm_Uint_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // 如果輸入值都沒有，並且配置檔中並沒有預設值，則Value保持不變
                // 例如：EEPROM Data
                if (string.IsNullOrEmpty(textEditWithHexDecSwitchUint.Text) && string.IsNullOrEmpty(_objectInfo.Info.DefaultValue))
                {
                    Value = _objectInfo.Info.DefaultValue;
                    return;
                }

                // 檢查填寫是否正確, 如果有誤提示
                var checkResult = _objectInfo.CheckValueInRange(textEditWithHexDecSwitchUint.Text);
                if (!checkResult.Result)
                {
                    MyRestrictMessageBox.ShowDialog(checkResult.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    // Cancelling the close keeps the dialog open, so the user can correct the
                    // input.
                    e.Cancel = true;
                    return;
                }

                var typeIsHex = (textEditWithHexDecSwitchUint.IsHexFormat) ? MyESIValueType.Hex : MyESIValueType.Decimal;
                var iValue = _objectInfo.GetDisplayValue(textEditWithHexDecSwitchUint.Text, typeIsHex);

                if (!iValue.Result)
                {
                    // If the checked text cannot be converted, the default is kept instead.
                    Value = _objectInfo.Info.DefaultValue;
                    return;
                }

                // Hex results are stored with a "0x" prefix and uppercase digits, the same form
                // UpdateUI recognises.
                Value = (textEditWithHexDecSwitchUint.IsHexFormat) ? "0x" + iValue.ReturnValue.ToUpperInvariant() : iValue.ReturnValue;
            }
        }

        /// <summary>
        ///     沿用舊資料定檢查資料是否超過Range, 如果有, 值以Range內的為主
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private ulong CheckAndResetValue(string value)
        {
            // Default Value (10進位數字)
            ulong iDefault = 0;
            if (!string.IsNullOrEmpty(_objectInfo.Info.DefaultValue))
            {
                var result = EsiReader.GetDecimalFromHexDec(_objectInfo.Info.DefaultValue);
                if (result.Result)
                {
                    iDefault = result.ReturnValue;
                }
            }

            // Min Value (10進位數字)
            ulong min = 0;
            if (!string.IsNullOrEmpty(_objectInfo.Info.MinValue))
            {
                var result = EsiReader.GetDecimalFromHexDec(_objectInfo.Info.MinValue);
                if (result.Result)
                {
                    min = result.ReturnValue;
                }
            }

            // Max Value (10進位數字)
            ulong max = ulong.MaxValue;
            if (!string.IsNullOrEmpty(_objectInfo.Info.MaxValue))
            {
                var result = EsiReader.GetDecimalFromHexDec(_objectInfo.Info.MaxValue);
                if (result.Result)
                {
                    max = result.ReturnValue;
                }
            }

            // Value (10進位數字)
            ulong iValue = 0;
            var iDisplayValue = EsiReader.GetDecimalFromHexDec(value);
            if (iDisplayValue.Result)
            {
                // Input that fails to convert stays 0, so it is then raised to min.
                iValue = iDisplayValue.ReturnValue;
            }

            // 檢查有效範圍, 如果不是, 以範圍邊界值為主
            if (string.IsNullOrEmpty(value))
            {
                // Empty input returns the default as it is, without checking it against the range.
                return iDefault;
            }
            else if (iValue < min)
            {
                // The lower bound is checked first, so if min is above max, the result is min.
                return min;
            }
            else if (iValue > max)
            {
                return max;
            }
            else
            {
                return iValue;
            }
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(EditValueForm_Uint));
            tablePanel1 = new TablePanel();
            groupControl1 = new GroupControl();
            tablePanel2 = new TablePanel();
            labelControl1 = new LabelControl();
            labelControlDataType = new LabelControl();
            labelControl3 = new LabelControl();
            labelControlRange = new LabelControl();
            checkEditUseDefaultValue = new CheckEdit();
            labelControlDefault = new LabelControl();
            groupControlUint = new GroupControl();
            textEditWithHexDecSwitchUint = new TextEditWithHexDecSwitch();
            tablePanel3 = new TablePanel();
            buttonCancel = new SimpleButton();
            buttonOK = new SimpleButton();
            ((ISupportInitialize)tablePanel1).BeginInit();
            tablePanel1.SuspendLayout();
            ((ISupportInitialize)groupControl1).BeginInit();
            groupControl1.SuspendLayout();
            ((ISupportInitialize)tablePanel2).BeginInit();
            tablePanel2.SuspendLayout();
            ((ISupportInitialize)checkEditUseDefaultValue.Properties).BeginInit();
            ((ISupportInitialize)groupControlUint).BeginInit();
            groupControlUint.SuspendLayout();
            ((ISupportInitialize)tablePanel3).BeginInit();
            tablePanel3.SuspendLayout();
            SuspendLayout();
            //
            // tablePanel1
            //
            resources.ApplyResources(tablePanel1, "tablePanel1");
            tablePanel1.Columns.AddRange(new TablePanelColumn[]
            {
                new TablePanelColumn(TablePanelEntityStyle.Relative, 100F)
            });
            tablePanel1.Controls.Add(groupControl1);
            tablePanel1.Controls.Add(groupControlUint);
            tablePanel1.Controls.Add(tablePanel3);
            tablePanel1.Name = "tablePanel1";
            tablePanel1.Rows.AddRange(new TablePanelRow[]
            {
                new TablePanelRow(TablePanelEntityStyle.Absolute, 111F),
                new TablePanelRow(TablePanelEntityStyle.Relative, 50F),
                new TablePanelRow(TablePanelEntityStyle.Absolute, 40F)
            });
            //
            // groupControl1
            //
            resources.ApplyResources(groupControl1, "groupControl1");
            tablePanel1.SetColumn(groupControl1, 0);
            groupControl1.Controls.Add(tablePanel2);
            groupControl1.Name = "groupControl1";
            tablePanel1.SetRow(groupControl1, 0);
            //
            // tablePanel2
            //
            resources.ApplyResources(tablePanel2, "tablePanel2");
            tablePanel2.Columns.AddRange(new TablePanelColumn[]
            {
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 110F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 50F)
            });
            tablePanel2.Controls.Add(labelControl1);
            tablePanel2.Controls.Add(labelControlDataType);
            tablePanel2.Controls.Add(labelControl3);
            tablePanel2.Controls.Add(labelControlRange);
            tablePanel2.Controls.Add(checkEditUseDefaultValue);
            tablePanel2.Controls.Add(labelControlDefault);
            tablePanel2.Name = "tablePanel2";
            tablePanel2.Rows.AddRange(new TablePanelRow[]
            {
                new TablePanelRow(TablePanelEntityStyle.Absolute, 26F),
                new TablePanelRow(TablePanelEntityStyle.Absolute, 26F),
                new TablePanelRow(TablePanelEntityStyle.Absolute, 26F)
            });
            //
            // labelControl1
            //
            resources.ApplyResources(labelControl1, "labelControl1");
            tablePanel2.SetColumn(labelControl1, 0);
            labelControl1.Name = "labelControl1";
            tablePanel2.SetRow(labelControl1, 0);
            //
            // labelControlDataType
            //
            resources.ApplyResources(labelControlDataType, "labelControlDataType");
            tablePanel2.SetColumn(labelControlDataType, 1);
            labelControlDataType.Name = "labelControlDataType";
            tablePanel2.SetRow(labelControlDataType, 0);
            //
            // labelControl3
            //
            resources.ApplyResources(labelControl3, "labelControl3");
            tablePanel2.SetColumn(labelControl3, 0);
            labelControl3.Name = "labelControl3";
            tablePanel2.SetRow(labelControl3, 1);
            //
            // labelControlRange
            //
            resources.ApplyResources(labelControlRange, "labelControlRange");
            tablePanel2.SetColumn(labelControlRange, 1);
            labelControlRange.Name = "labelControlRange";
            tablePanel2.SetRow(labelControlRange, 1);
            //
            // checkEditUseDefaultValue
            //
            resources.ApplyResources(checkEditUseDefaultValue, "checkEditUseDefaultValue");
            tablePanel2.SetColumn(checkEditUseDefaultValue, 0);
            checkEditUseDefaultValue.Name = "checkEditUseDefaultValue";
            checkEditUseDefaultValue.Properties.Caption = resources.GetString("checkEditUseDefaultValue.Properties.Caption");
            checkEditUseDefaultValue.Properties.DisplayValueChecked = resources.GetString("checkEditUseDefaultValue.Properties.DisplayValueChecked");
            checkEditUseDefaultValue.Properties.DisplayValueGrayed = resources.GetString("checkEditUseDefaultValue.Properties.DisplayValueGrayed");
            checkEditUseDefaultValue.Properties.DisplayValueUnchecked = resources.GetString("checkEditUseDefaultValue.Properties.DisplayValueUnchecked");
            checkEditUseDefaultValue.Properties.GlyphVerticalAlignment = (DevExpress.Utils.VertAlignment)resources.GetObject("checkEditUseDefaultValue.Properties.GlyphVerticalAlignment");
            tablePanel2.SetRow(checkEditUseDefaultValue, 2);
            checkEditUseDefaultValue.CheckedChanged += CheckEditUseDefaultValue_CheckedChanged;
            //
            // labelControlDefault
            //
            resources.ApplyResources(labelControlDefault, "labelControlDefault");
            tablePanel2.SetColumn(labelControlDefault, 1);
            labelControlDefault.Name = "labelControlDefault";
            tablePanel2.SetRow(labelControlDefault, 2);
            //
            // groupControlUint
            //
            resources.ApplyResources(groupControlUint, "groupControlUint");
            tablePanel1.SetColumn(groupControlUint, 0);
            groupControlUint.Controls.Add(textEditWithHexDecSwitchUint);
            groupControlUint.Name = "groupControlUint";
            tablePanel1.SetRow(groupControlUint, 1);
            //
            // textEditWithHexDecSwitchUint
            //
            resources.ApplyResources(textEditWithHexDecSwitchUint, "textEditWithHexDecSwitchUint");
            textEditWithHexDecSwitchUint.HexMaxLength = 16;
            textEditWithHexDecSwitchUint.HexMinimumLength = 0;
            textEditWithHexDecSwitchUint.InputNumber = 0UL;
            textEditWithHexDecSwitchUint.IsHexFormat = false;
            textEditWithHexDecSwitchUint.MaxValue = null;
            textEditWithHexDecSwitchUint.MinValue = null;
            textEditWithHexDecSwitchUint.Name = "textEditWithHexDecSwitchUint";
            textEditWithHexDecSwitchUint.TextEditEnabled = true;
            textEditWithHexDecSwitchUint.TextEditReadOnly = false;
            textEditWithHexDecSwitchUint.PropertyChanged += TextEditWithHexDecSwitchUint_PropertyChanged;
            //
            // tablePanel3
            //
            resources.ApplyResources(tablePanel3, "tablePanel3");
            tablePanel1.SetColumn(tablePanel3, 0);
            tablePanel3.Columns.AddRange(new TablePanelColumn[]
            {
                new TablePanelColumn(TablePanelEntityStyle.Relative, 50F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 84F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 15F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 84F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 50F)
            });
            tablePanel3.Controls.Add(buttonCancel);
            tablePanel3.Controls.Add(buttonOK);
            tablePanel3.Name = "tablePanel3";
            tablePanel1.SetRow(tablePanel3, 2);
            tablePanel3.Rows.AddRange(new TablePanelRow[]
            {
                new TablePanelRow(TablePanelEntityStyle.Absolute, 26F)
            });
            //
            // buttonCancel
            //
            resources.ApplyResources(buttonCancel, "buttonCancel");
            tablePanel3.SetColumn(buttonCancel, 3);
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            tablePanel3.SetRow(buttonCancel, 0);
            //
            // buttonOK
            //
            resources.ApplyResources(buttonOK, "buttonOK");
            tablePanel3.SetColumn(buttonOK, 1);
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Name = "buttonOK";
            tablePanel3.SetRow(buttonOK, 0);
            //
            // EditValueForm_Uint
            //
            AcceptButton = buttonOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            Controls.Add(tablePanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("EditValueForm_Uint.IconOptions.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EditValueForm_Uint";
            FormClosing += EditValueForm_Uint_FormClosing;
            ((ISupportInitialize)tablePanel1).EndInit();
            tablePanel1.ResumeLayout(false);
            ((ISupportInitialize)groupControl1).EndInit();
            groupControl1.ResumeLayout(false);
            ((ISupportInitialize)tablePanel2).EndInit();
            tablePanel2.ResumeLayout(false);
            tablePanel2.PerformLayout();
            ((ISupportInitialize)checkEditUseDefaultValue.Properties).EndInit();
            ((ISupportInitialize)groupControlUint).EndInit();
            groupControlUint.ResumeLayout(false);
            ((ISupportInitialize)tablePanel3).EndInit();
            tablePanel3.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
