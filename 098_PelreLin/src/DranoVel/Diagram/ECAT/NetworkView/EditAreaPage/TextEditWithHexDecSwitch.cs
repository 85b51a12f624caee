// Adapted from 009 (./EditAreaPage/TextEditWithHexDecSwitch.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage
{
    /// <summary>
    /// A number box with a Hex/Dec switch. Text is shown with a 0x prefix in hex; InputNumber is the
    /// value of the text (0 when it does not parse). Switching keeps the number and rewrites the text.
    /// </summary>
    public class TextEditWithHexDecSwitch : XtraUserControl, INotifyPropertyChanged
    {
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill };
        private readonly CheckBox _hexSwitch = new CheckBox { Dock = DockStyle.Right, Text = "Hex", Width = 50 };
        private int _maxTextLength;

        public TextEditWithHexDecSwitch()
        {
            Controls.Add(_textBox);
            Controls.Add(_hexSwitch);
            Height = _textBox.PreferredHeight;
            _textBox.TextChanged += (s, e) => OnPropertyChanged(nameof(Text));
            _hexSwitch.CheckedChanged += (s, e) =>
            {
                var number = ParseNumber(_textBox.Text, !_hexSwitch.Checked);
                ApplyMaxLength();
                _textBox.Text = Format(number);
                OnPropertyChanged(nameof(IsHexFormat));
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsHexFormat
        {
            get { return _hexSwitch.Checked; }
            set { _hexSwitch.Checked = value; }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        public ulong InputNumber
        {
            get { return ParseNumber(_textBox.Text, IsHexFormat); }
            set { _textBox.Text = Format(value); }
        }

        public int HexMaxLength { get; set; }
        public int HexMinimumLength { get; set; }
        public ulong? MaxValue { get; set; }
        public ulong? MinValue { get; set; }

        public bool TextEditEnabled
        {
            get { return _textBox.Enabled; }
            set { _textBox.Enabled = value; _hexSwitch.Enabled = value; }
        }

        public bool TextEditReadOnly
        {
            get { return _textBox.ReadOnly; }
            set { _textBox.ReadOnly = value; _hexSwitch.Enabled = !value; }
        }

        /// <summary>Digits allowed; the 0x prefix of hex text is not counted.</summary>
        public void SetMaxAndMinValue(ulong maxValue, ulong minValue)
        {
            MaxValue = maxValue;
            MinValue = minValue;
        }

        public void SetMaxTextLength(int length)
        {
            _maxTextLength = length;
            ApplyMaxLength();
        }

        private void ApplyMaxLength() => _textBox.MaxLength = _maxTextLength <= 0 ? 32767 : _maxTextLength + (IsHexFormat ? 2 : 0);

        private string Format(ulong number) => IsHexFormat ? "0x" + number.ToString(HexMinimumLength > 0 ? "X" + HexMinimumLength : "X") : number.ToString(CultureInfo.InvariantCulture);

        private static ulong ParseNumber(string text, bool hex)
        {
            text = (text ?? string.Empty).Trim();
            ulong number;
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) { text = text.Substring(2); hex = true; }
            return ulong.TryParse(text, hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
