using PelreLin.DIAStudio.Programming.Address.OnLine;
using System.Collections.Generic;
namespace PelreLin.DranoVel.Programming.Address.OnLine
{
    using PelreLin.DranoVel.Programming.Utility.Conversion;
    using PelreLin.DranoVel.Tag.Type;
    using PelreLin.DranoVel.UIFramework.Mvvm;

    /// <summary>
    /// Holds the display format and the lock/force state of one monitored value.
    /// </summary>
    public class MonitorEnumWrapper : NotifyPropertyChangedModel,IForceLockState
    {
        #region Constructor
        public MonitorEnumWrapper()
        {

        }
        public MonitorEnumWrapper(DisplayBit displayBit, DisplayFormat displayFormat,
                                DisplayFormat defaultDisplayFormat,List<DisplayFormat> displayFormatSupportList,
                                BaseType varBaseType,bool isLocked=false,bool isForceOn = false,string valueSetting="")
        {
            DisplayBit = displayBit;
            DisplayFormat = displayFormat;
            DefaultDisplayFormat = defaultDisplayFormat;
            DisplayFormatSupportList = displayFormatSupportList;
            VarBaseType = varBaseType;
            // Fields are set directly, so the lock/force coupling in the setters and change
            // notification are skipped here.
            this.isLocked = isLocked;
            this.isForceOn = isForceOn;
            this.valueSetting = valueSetting;
        }
        #endregion
        #region Properties
        public DisplayBit DisplayBit { get; set; }
        /// <summary>
        /// Now display format
        /// </summary>
        public DisplayFormat DisplayFormat { get; set; }

        /// <summary>
        /// The default DisplayFormat when is not switched
        /// after relating variable is set , can set this to be the variable`s basetype
        /// ,using ExtensionBaseTypeMethod.GetDisplayFormatByBaseType()
        /// </summary>
        public DisplayFormat DefaultDisplayFormat { get; set; }
        /// <summary>
        /// The format what this enum support, can auto set by using 
        /// ExtensionBaseTypeMethod.GetSupportDisplayFormatByBaseType()
        /// </summary>
        public List<DisplayFormat> DisplayFormatSupportList { get; set; }

        public BaseType VarBaseType { get; set; }


        /// <summary>
        /// Returns 0 for any type that is not a StringType.
        /// </summary>
        public int StringTypeLength
        {
            get
            {
                if (this.VarBaseType is StringType)
                    return (this.VarBaseType as StringType).Length;
                else
                    return 0;
            }
        }
        private bool isLocked;
        public bool IsLocked
        {
            get { return this.isLocked; }
            set
            {
                // The inequality check ends the mutual calls between IsLocked and IsForceOn.
                if (this.isLocked != value)
                {
                    this.isLocked = value;
                    // Any change of lock state clears force-on.
                    this.IsForceOn = false;
                    RaisePropertyChanged(nameof(IsLocked));
                }
            }
        }
        private bool isForceOn;
        public bool IsForceOn
        {
            get {return this.isForceOn; }
            set
            {
                if (this.isForceOn != value)
                {
                    this.isForceOn = value;
                    // Any change of force-on sets locked to true.
                    this.IsLocked = true;
                    RaisePropertyChanged(nameof(IsForceOn));
                }
            }
        }
        private string valueSetting;
        public string ValueSetting
        {
            get { return this.valueSetting; }
            set
            {
                // No change notification is raised for this property.
                if (valueSetting != value)
                {
                    valueSetting = value;
                }
            }
        }
        public bool CanSwithDisplaySize { get; set; }

        public string PreviousMonitorValue { get; set; } = string.Empty;
        public string TokenText { get; set; } = string.Empty;
        #endregion
        #region method
        /// <summary>
        /// Set displayFormatInfo by call another MonitorEnumWrapper
        /// </summary>
        /// <param name="wrapper"></param>
        public void SetDisplayFormat(MonitorEnumWrapper wrapper)
        {
            this.DisplayBit = wrapper.DisplayBit;
            this.DisplayFormat = wrapper.DisplayFormat;
            this.DefaultDisplayFormat = wrapper.DefaultDisplayFormat;
            this.DisplayFormatSupportList = wrapper.DisplayFormatSupportList;
        }
        /// <summary>
        /// Set displayFormatInfo by call another DisplayFormatInfo
        /// </summary>
        public void SetDisplayFormat(DisplayBit displayBit, DisplayFormat displayFormat, DisplayFormat defaultDisplayFormat, List<DisplayFormat> displayFormatSupportList)
        {
            this.DisplayBit = displayBit;
            this.DisplayFormat = displayFormat;
            this.DefaultDisplayFormat = defaultDisplayFormat;
            this.DisplayFormatSupportList = displayFormatSupportList;
        }
        /// <summary>
        /// Set displayformat only , may be display bit the size is not same, this is not used.
        /// </summary>
        /// <param name="displayFormat"></param>
        public void SetDisplayFormat(DisplayFormat displayFormat)
        {
            this.DisplayFormat = displayFormat;
        }
        /// <summary>
        /// The support list and VarBaseType are shared with the source, not cloned. The lock and
        /// force fields are copied directly, past the coupled setters, so the pair matches the source.
        /// </summary>
        public static MonitorEnumWrapper DeepCopy(MonitorEnumWrapper source)
        {
            return new MonitorEnumWrapper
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
                PreviousMonitorValue = source.PreviousMonitorValue,
            };
        }
        #endregion
    }
    
}
