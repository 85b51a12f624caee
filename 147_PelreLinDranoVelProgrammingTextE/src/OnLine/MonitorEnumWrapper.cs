/*
 * Holds the display and lock/force state of one monitored value for online monitoring in the text
 * editor. The state covers the bit width and display format it is shown in, a default format, the
 * formats it may switch to, its base type and a value-setting string. Only IsLocked and IsForceOn
 * raise property-change notifications, and their setters are coupled so that a real change to
 * either adjusts the other. Instances are filled through the constructor or object initializers,
 * updated in place by the SetDisplayFormat overloads, and duplicated with DeepCopy.
 */
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    public class MonitorEnumWrapper : NotifyPropertyChangedModel, IForceLockState
    {
        private DisplayBit displayBit;
        private DisplayFormat displayFormat;
        private DisplayFormat defaultDisplayFormat;
        private List<DisplayFormat> displayFormatSupportList;
        private BaseType varBaseType;
        private bool isLocked;
        private bool isForceOn;
        private string valueSetting;
        private bool canSwithDisplaySize;

        public DisplayBit DisplayBit
        {
            get { return displayBit; }
            set { displayBit = value; }
        }

        public DisplayFormat DisplayFormat
        {
            get { return displayFormat; }
            set { displayFormat = value; }
        }

        public DisplayFormat DefaultDisplayFormat
        {
            get { return defaultDisplayFormat; }
            set { defaultDisplayFormat = value; }
        }

        public List<DisplayFormat> DisplayFormatSupportList
        {
            get { return displayFormatSupportList; }
            set { displayFormatSupportList = value; }
        }

        public BaseType VarBaseType
        {
            get { return varBaseType; }
            set { varBaseType = value; }
        }

        /// <summary>
        /// A real change of the lock state always clears IsForceOn, and IsLocked is raised only
        /// after that nested update has run. Assigning the current value does nothing, which is
        /// what ends the mutual calls between the two setters.
        /// </summary>
        public bool IsLocked
        {
            get { return isLocked; }
            set
            {
                if (this.isLocked != value)
                {
                    this.isLocked = value;
                    this.IsForceOn = false;
                    this.RaisePropertyChanged("IsLocked");
                }
            }
        }

        /// <summary>
        /// A real change of the force state always sets IsLocked to true. Example: with isLocked
        /// already true, setting IsForceOn to true stores true. The IsLocked assignment is then a
        /// no-op because its value is unchanged, so only IsForceOn is raised and both flags end up
        /// true.
        /// </summary>
        public bool IsForceOn
        {
            get { return isForceOn; }
            set
            {
                if (this.isForceOn != value)
                {
                    this.isForceOn = value;
                    this.IsLocked = true;
                    this.RaisePropertyChanged("IsForceOn");
                }
            }
        }

        /// <summary>
        /// Stored without a change notification, unlike the lock and force flags, so bound views
        /// are not told of new values.
        /// </summary>
        public string ValueSetting
        {
            get { return valueSetting; }
            set
            {
                if (valueSetting != value)
                {
                    valueSetting = value;
                }
            }
        }

        public bool CanSwithDisplaySize
        {
            get { return canSwithDisplaySize; }
            set { canSwithDisplaySize = value; }
        }

        /// <summary>
        /// Starts empty rather than null; no constructor sets it.
        /// </summary>
        public string TokenText { get; set; } = string.Empty;

        public MonitorEnumWrapper()
        {

        }

        /// <summary>
        /// Writes the fields directly, so the setters' lock/force coupling is skipped and any
        /// combination of isLocked and isForceOn given here is kept. CanSwithDisplaySize stays
        /// false, and the support list is stored by reference.
        /// </summary>
        public MonitorEnumWrapper(DisplayBit displayBit,
            DisplayFormat displayFormat,
            DisplayFormat defaultDisplayFormat,
            List<DisplayFormat> displayFormatSupportList,
            BaseType varBaseType,
            bool isLocked = false,
            bool isForceOn = false,
            string valueSetting = "")
        {
            this.displayBit = displayBit;
            this.displayFormat = displayFormat;
            this.defaultDisplayFormat = defaultDisplayFormat;
            this.displayFormatSupportList = displayFormatSupportList;
            this.varBaseType = varBaseType;
            this.isLocked = isLocked;
            this.isForceOn = isForceOn;
            this.valueSetting = valueSetting;
        }

        /// <summary>
        /// Takes only bit width, current format and default format from the other wrapper. The
        /// support list, base type, lock/force state and value stay unchanged, and no notification
        /// is raised. A null wrapper throws NullReferenceException.
        /// </summary>
        public void SetDisplayFormat(MonitorEnumWrapper wrapper)
        {
            this.displayBit = wrapper.DisplayBit;
            this.displayFormat = wrapper.DisplayFormat;
            this.defaultDisplayFormat = wrapper.DefaultDisplayFormat;
        }

        public void SetDisplayFormat(DisplayBit displayBit,
            DisplayFormat displayFormat,
            DisplayFormat defaultDisplayFormat)
        {
            this.displayBit = displayBit;
            this.displayFormat = displayFormat;
            this.defaultDisplayFormat = defaultDisplayFormat;
        }

        /// <summary>
        /// Changes only the current format, keeping bit width and default format.
        /// </summary>
        public void SetDisplayFormat(DisplayFormat displayFormat)
        {
            this.displayFormat = displayFormat;
        }

        public static MonitorEnumWrapper DeepCopy(MonitorEnumWrapper source)
        {
            // The support list and base type are shared with the source, not copied. The lock and
            // force fields are copied directly, past the setters that change each other, so the
            // pair matches the source.
            return new MonitorEnumWrapper()
            {
                DisplayBit = source.DisplayBit,
                DisplayFormat = source.DisplayFormat,
                DefaultDisplayFormat = source.DefaultDisplayFormat,
                DisplayFormatSupportList = source.DisplayFormatSupportList,
                VarBaseType = source.VarBaseType,
                isForceOn = source.isForceOn,
                isLocked = source.isLocked,
                ValueSetting = source.ValueSetting,
                TokenText = source.TokenText,
                CanSwithDisplaySize = source.CanSwithDisplaySize,
            };
        }
    }
}
