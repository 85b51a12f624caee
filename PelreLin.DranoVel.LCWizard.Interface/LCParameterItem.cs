using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.Product.DescriptionFile;

namespace PelreLin.DranoVel.LCWizard
{
    /// <summary>
    /// One parameter of the load-cell module. BufferValue is the edited value that is written to
    /// the module; BufferValueText shows it (a choice shows its name, a hexadecimal field "0x..").
    /// Text typed into BufferValueText is read back into BufferValue unless it is not a number of
    /// the field or lies outside Minimum..Maximum; then the value stays and the item keeps the
    /// error message.
    /// </summary>
    public class LCParameterItem : ILCParameterItem
    {
        private double bufferValue;
        private string bufferValueText;
        private double minimum;
        private double maximum;

        public LCParameterItem(string id, string description, double value, double bufferValue, string defaultValueText,
            double minimum, double maximum, int address, ParameterType parameterType, int size, FieldType fieldType,
            int fieldAttribute, Dictionary<string, object> comboboxItem, string checkboxName,
            ObservableCollection<IAssociationGroup> associationItemsList, bool isBufferValueModified, bool isNotEqualToDefaultValue,
            bool isBufferValueTextFormatErrorOrOutOfRange, string bufferValueTextVerifyErrorMessage)
        {
            Id = id;
            Description = description;
            Value = value;
            DefaultValueText = defaultValueText;
            this.minimum = minimum;
            this.maximum = maximum;
            Address = address;
            ParameterType = parameterType;
            Size = size;
            FieldType = fieldType;
            FieldAttribute = fieldAttribute;
            ComboboxItem = comboboxItem ?? new Dictionary<string, object>();
            CheckboxName = checkboxName;
            AssociationItemsList = associationItemsList ?? new ObservableCollection<IAssociationGroup>();
            BufferValue = bufferValue;
            IsBufferValueModified = isBufferValueModified;
            IsNotEqualToDefaultValue = isNotEqualToDefaultValue;
            IsBufferValueTextFormatErrorOrOutOfRange = isBufferValueTextFormatErrorOrOutOfRange;
            BufferValueTextVerifyErrorMessage = bufferValueTextVerifyErrorMessage;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; }
        public string Description { get; private set; }
        public double Value { get; }
        public string ValueText => ToText(Value);
        public string DefaultValueText { get; private set; }
        public string MinimumText { get; private set; }
        public string MaximumText { get; private set; }
        public int Address { get; }
        public ParameterType ParameterType { get; }
        public int Size { get; }
        public FieldType FieldType { get; }
        public int FieldAttribute { get; }
        public bool IsReadOnly { get; set; }
        public bool IsHiddenParameter { get; set; }
        public Dictionary<string, object> ComboboxItem { get; private set; }
        public string CheckboxName { get; }
        public ObservableCollection<IAssociationGroup> AssociationItemsList { get; }
        public bool IsBufferValueModified { get; private set; }
        public bool IsNotEqualToDefaultValue { get; private set; }
        public bool IsBufferValueTextFormatErrorOrOutOfRange { get; set; }
        public string BufferValueTextVerifyErrorMessage { get; set; }

        public double BufferValue
        {
            get { return bufferValue; }
            set
            {
                bufferValue = value;
                bufferValueText = ToText(value);
                IsBufferValueModified = value != Value;
                IsNotEqualToDefaultValue = bufferValueText != DefaultValueText;
                IsBufferValueTextFormatErrorOrOutOfRange = false;
                BufferValueTextVerifyErrorMessage = string.Empty;
                OnBufferChanged();
            }
        }

        public string BufferValueText
        {
            get { return bufferValueText; }
            set
            {
                double parsed;
                if (!TryParse(value, out parsed))
                {
                    Reject(value, "Format error");
                }
                else if (minimum < maximum && (parsed < minimum || parsed > maximum))
                {
                    Reject(value, "Out of range: " + MinimumText + " ~ " + MaximumText);
                }
                else
                {
                    BufferValue = parsed;
                }
            }
        }

        private void Reject(string text, string message)
        {
            bufferValueText = text;
            IsBufferValueTextFormatErrorOrOutOfRange = true;
            BufferValueTextVerifyErrorMessage = message;
            OnBufferChanged();
        }

        private bool IsChoice => FieldType == FieldType.CHOICE || FieldType == FieldType.ANYBASECHOICE || FieldType == FieldType.TABLE || FieldType == FieldType.YORN;
        private bool IsHex => FieldType == FieldType.HEXI2 || FieldType == FieldType.HEXI4 || FieldType == FieldType.BITTABLEDWORD;

        private string ToText(double value)
        {
            if (IsChoice && ComboboxItem != null)
            {
                string name = ComboboxItem.FirstOrDefault(x => Convert.ToDouble(x.Value) == value).Key;
                if (name != null)
                {
                    return name;
                }
            }
            if (ParameterType == ParameterType.Float)
            {
                return ((float)value).ToString();
            }
            return IsHex ? "0x" + ((long)value).ToString("X") : ((long)value).ToString();
        }

        private bool TryParse(string text, out double value)
        {
            value = 0;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            if (IsChoice && ComboboxItem.ContainsKey(text))
            {
                value = Convert.ToDouble(ComboboxItem[text]);
                return true;
            }
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                long hex;
                bool ok = long.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hex);
                value = hex;
                return ok;
            }
            NumberStyles styles = ParameterType == ParameterType.Float ? NumberStyles.Float : NumberStyles.Integer;
            return double.TryParse(text, styles, CultureInfo.CurrentCulture, out value);
        }

        public void SetParamDescription(string descr)
        {
            Description = descr;
            OnPropertyChanged(nameof(Description));
        }

        public void SetDefultValueText(string defaultValue)
        {
            DefaultValueText = defaultValue;
            OnPropertyChanged(nameof(DefaultValueText));
        }

        public void SetMaxValueText(string defaultValue)
        {
            MaximumText = defaultValue;
            OnPropertyChanged(nameof(MaximumText));
        }

        public void SetMinValueText(string defaultValue)
        {
            MinimumText = defaultValue;
            OnPropertyChanged(nameof(MinimumText));
        }

        public void SetComboItemsDescription(Dictionary<string, object> comboboxItems)
        {
            ComboboxItem = comboboxItems;
            bufferValueText = ToText(bufferValue);
            OnPropertyChanged(nameof(ComboboxItem));
            OnPropertyChanged(nameof(BufferValueText));
        }

        public void Dispose()
        {
            PropertyChanged = null;
        }

        private void OnBufferChanged()
        {
            foreach (string name in new[] { nameof(BufferValue), nameof(BufferValueText), nameof(IsBufferValueModified), nameof(IsNotEqualToDefaultValue),
                nameof(IsBufferValueTextFormatErrorOrOutOfRange), nameof(BufferValueTextVerifyErrorMessage) })
            {
                OnPropertyChanged(name);
            }
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
