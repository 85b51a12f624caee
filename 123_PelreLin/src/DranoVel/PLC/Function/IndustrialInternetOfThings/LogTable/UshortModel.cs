/*
 * Holds a ushort Value bound to a range and a default. The setter keeps the old value when the new
 * one falls outside MinimumValue..MaximumValue inclusive. The constructor sets the value to the
 * default without a range check, and ChangeValueRule replaces the rules without rechecking the
 * current value.
 */
namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable
{
    //因為DX的Grid EditCell問題，建立此class return. Ref. https://www.devexpress.com/Support/Center/Question/Details/Q368153
    public sealed class UshortModel
    {
        private ushort _value;

        public UshortModel(ushort defaultValue, ushort minimumValue, ushort maximumValue)
        {
            DefaultValue = defaultValue;
            MinimumValue = minimumValue;
            MaximumValue = maximumValue;
            _value = defaultValue;
        }

        public string GetWarningMessage
        {
            get
            {
                // Formats the range and the current value, for example "Max: 10 Min: 1 Value: 5".
                return "Max: " + MaximumValue.ToString() + " Min: " + MinimumValue.ToString() + " Value: " + Value.ToString();
            }
        }

        public ushort DefaultValue { get; private set; }

        public ushort MinimumValue { get; private set; }

        public ushort MaximumValue { get; private set; }

        public ushort Value
        {
            get
            {
                return _value;
            }
            set
            {
                // IsNewValueIllegal returns true for in-range values: with a range of 1..10,
                // setting 12 is silently ignored and Value stays unchanged.
                if (this.IsNewValueIllegal(value))
                {
                    _value = value;
                }
            }
        }

        public void ChangeValueRule(ushort defaultValue, ushort minimumValue, ushort maximumValue)
        {
            DefaultValue = defaultValue;
            MinimumValue = minimumValue;
            MaximumValue = maximumValue;
        }

        public bool IsNewValueIllegal(ushort value)
        {
            if (value < MinimumValue || value > MaximumValue)
            {
                return false;
            }
            return true;
        }

        public void SetDefaultValueToValue()
        {
            // Goes through the setter, so a default outside the current range leaves Value as it
            // was.
            Value = DefaultValue;
        }
    }
}
