/*
 * Models one row of a temperature-monitor table: a single controller register or coil, or a
 * customized parameter item, shown as an integer value with a formatted display string. The first
 * constructor binds the row to a controller address and to ITcCommunication, and the second binds
 * it to an IParameterItem buffer under a fixed virtual address. Value, DisplayValue and
 * SelectIndex are kept in step through the two SeparatorConvertor methods, which scale by
 * DotNumber or by the sensor type. UploadValue reads from the controller or the buffer into Value,
 * and DownloadValue writes a value back. The owner is expected to call ChangeCurrentSensorType,
 * RefreshDotNumber and ChangeTypeMask when the controller's configuration changes.
 */
namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor
{
    using PelreLin.DranoVel.Handler;
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.Product.Function.Communication;
    using PelreLin.DranoVel.Product.Function.Parameter;
    using PelreLin.DranoVel.Tc.Function.Communication;
    using PelreLin.DranoVel.Tc.Function.Parameter;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Globalization;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text.RegularExpressions;

    public class TcTemperatureMonitorItem : NotifyPropertyChangedModel, IDisposable
    {
        /// <summary>
        /// Address given to every item built with the customize constructor, so these rows can be
        /// told apart from real controller addresses.
        /// </summary>
        public static readonly int DOT_NUMBER_PARAM_VIRTUAL_ADDRESS = -9999;
        /// <summary>
        /// Bit mask tested against the address: any address with this bit set is read and written
        /// as a coil rather than as a holding register.
        /// </summary>
        private const ushort COILREG_PARAM_ADDRESS = 0x800;
        /// <summary>
        /// Link to the controller; it is set only by the first constructor, so customize items keep
        /// it null and never communicate.
        /// </summary>
        private ITcCommunication tcComm;
        private bool isCustomizeItem = false;
        /// <summary>
        /// Parameter item whose BufferValueText customize rows read and write in place of the
        /// controller; it is null for controller rows.
        /// </summary>
        private IParameterItem customizeParamItem = null;

        private int? address = null;
        private string name;
        private ValueTemplateType type;
        private string typeMask;
        /// <summary>
        /// Starts at -1 in the first constructor, which is outside the 0..12 range that turns on
        /// the ×10 scaling in the converters, so a new controller row shows its raw value until
        /// ChangeCurrentSensorType is called.
        /// </summary>
        private int sensorType;
        /// <summary>
        /// Raw register value; DotNumber and sensorType decide how it maps to displayValue.
        /// </summary>
        private int value;
        private int selectIndex;
        private Dictionary<string, object> comboboxItems;
        private string displayValue;
        private bool isVisible;
        /// <summary>
        /// Each pair of flags (plain and _PWD) combines into one effective IsVisible and
        /// IsReadOnly, so either side can hide a row or lock it without overwriting the other.
        /// </summary>
        private bool isVisible_PWD;
        private bool isReadOnly;
        private bool isReadOnly_PWD;
        private bool isCoilRegItem;
        private bool disposedValue;

        public TcTemperatureMonitorItem(IParameterItem item, ITcCommunication comm)
        {
            this.tcComm = comm;
            this.address = item.Address;
            this.name = item.Description;
            this.displayValue = "0";
            this.sensorType = -1;
            // The cast requires a TcParameter; any other IParameterItem makes this constructor
            // throw InvalidCastException.
            this.DotNumber = ((TcParameter)item).Configure.DotNumber;
            switch (this.address)
            {
                case 0x1000:    // 切換回步驟值
                case 0x1001:    // 真實檢出次數 MASK8
                case 0x1002:    // 設定檢出次數 MASK8
                case 0x1003:    // 檢出次數 Bit15不做LED顯示
                case 0x1016:
                    {
                        // These addresses always display with one decimal place, whatever
                        // DotNumber the parameter configuration gives.
                        this.DotNumber = 1;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            // A non-empty ComboboxItem makes the row a drop-down: BufferValueText is looked up as
            // a key and the stored object is parsed as the integer value. A text with no matching
            // key throws KeyNotFoundException, and a non-numeric entry throws FormatException,
            // uncaught here.
            if (item.ComboboxItem != null && item.ComboboxItem.Count > 0)
            {
                this.type = ValueTemplateType.ComboBoxEdit;
                this.comboboxItems = item.ComboboxItem;
                var txt = this.comboboxItems[item.BufferValueText].ToString();
                this.Value = int.Parse(txt);
            }
            else
            {
                this.type = ValueTemplateType.TextIntEdit;
                // When no combobox items exist, the buffer text is parsed as decimal or hex; if
                // parsing fails, Value stays at its default of 0.
                this.Value = this.ParamConvertToInt(item.BufferValueText);
            }
            // DotNumber must be known before this point because it picks the input mask. The masks
            // trade integer digits for fractional digits: 0 allows up to 6 digits, 2 allows up to
            // 4 integer and 2 fractional. Any other DotNumber falls back to the integer mask.
            switch (this.DotNumber)
            {
                case 0:
                    {
                        this.typeMask = @"-?\d{0,6}";
                        break;
                    }
                case 1:
                    {
                        this.typeMask = @"-?\d{0,5}(\R.\d{0,1})?";
                        break;
                    }
                case 2:
                    {
                        this.typeMask = @"-?\d{0,4}(\R.\d{0,2})?";
                        break;
                    }
                case 3:
                    {
                        this.typeMask = @"-?\d{0,3}(\R.\d{0,3})?";
                        break;
                    }
                case 4:
                    {
                        this.typeMask = @"-?\d{0,2}(\R.\d{0,4})?";
                        break;
                    }
                default:
                    {
                        this.typeMask = @"-?\d{0,6}";
                        break;
                    }
            }
            this.isVisible = true;
            this.isReadOnly = false;
            this.isVisible_PWD = true;
            this.isReadOnly_PWD = false;
            // Evaluated once here, so a later change to the address would not change whether the
            // row is handled as a coil.
            this.isCoilRegItem = ((this.address & COILREG_PARAM_ADDRESS) != 0);
            // The callback receives the listener as a parameter rather than capturing this, so the
            // lambdas hold no direct reference to the item.
            WeakEventHandler.Register<ILanguageManager, TcTemperatureMonitorItem>(
                UIFrameworkManager.LanguageManager,
                (source, eventHandler) => source.LanguageChanged += eventHandler,
                (source, eventHandler) => source.LanguageChanged -= eventHandler,
                this,
                (Listener, sender, eventArgs) => Listener.LanguageManager_LanguageChanged(sender, eventArgs));
        }

        /// <summary>
        /// Builds a row backed only by an IParameterItem, with no communication object. It gets the
        /// virtual address, and its sensorType keeps the field default of 0, which falls in the ×10
        /// scaling range. DotNumber is not set here.
        /// </summary>
        public TcTemperatureMonitorItem(IParameterItem item, bool isCustomizeItem = true)
        {
            this.isCustomizeItem = isCustomizeItem;
            this.customizeParamItem = item;
            this.address = DOT_NUMBER_PARAM_VIRTUAL_ADDRESS;
            this.name = item.Description;
            this.displayValue = "0";
            if (item.ComboboxItem != null && item.ComboboxItem.Count > 0)
            {
                this.type = ValueTemplateType.ComboBoxEdit;
                this.comboboxItems = item.ComboboxItem;
                var txt = this.comboboxItems[item.BufferValueText].ToString();
                this.Value = int.Parse(txt);
            }
            else
            {
                this.type = ValueTemplateType.TextIntEdit;
                this.Value = this.ParamConvertToInt(item.BufferValueText);
            }
            this.isVisible = true;
            this.isReadOnly = false;
            this.isVisible_PWD = true;
            this.isReadOnly_PWD = false;
            this.isCoilRegItem = ((this.address & COILREG_PARAM_ADDRESS) != 0);
            WeakEventHandler.Register<ILanguageManager, TcTemperatureMonitorItem>(
                UIFrameworkManager.LanguageManager,
                (source, eventHandler) => source.LanguageChanged += eventHandler,
                (source, eventHandler) => source.LanguageChanged -= eventHandler,
                this,
                (Listener, sender, eventArgs) => Listener.LanguageManager_LanguageChanged(sender, eventArgs));
        }

        /// <summary>
        /// The finalizer only passes false to Dispose(bool), which just marks the object as
        /// disposed.
        /// </summary>
        ~TcTemperatureMonitorItem()
        {
            Dispose(false);
        }

        public int? Address
        {
            get { return this.address; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public ValueTemplateType Type
        {
            get { return this.type; }
        }

        public string TypeMask
        {
            get { return this.typeMask; }
        }

        /// <summary>
        /// Setting Value always rebuilds displayValue through SeparatorConvertor_ToText, so the
        /// display follows DotNumber and sensorType. An equal value raises no notifications.
        /// </summary>
        public int Value
        {
            get
            {
                return this.value;
            }
            set
            {
                if (this.value != value)
                {
                    this.value = value;

                    // 更新ComboBox的選項。若無此值，則以index=0取代之。
                    if (value >= 0 && this.comboboxItems != null && value < this.comboboxItems.Count)
                    {
                        this.selectIndex = value;
                    }
                    else
                    {
                        this.selectIndex = 0;
                    }

                    // 同步更新顯示值與數值
                    this.displayValue = this.SeparatorConvertor_ToText(value);

                    this.RaisePropertyChanged(() => this.Value);
                    this.RaisePropertyChanged(() => this.SelectIndex);
                    this.RaisePropertyChanged(() => this.DisplayValue);
                }
            }
        }

        /// <summary>
        /// Unlike the Value setter, this writes the raw field directly and always raises
        /// notifications. It does not refresh displayValue, and an out-of-range index resets both
        /// index and value to 0.
        /// </summary>
        public int SelectIndex
        {
            get
            {
                return this.selectIndex;
            }
            set
            {
                if (value >= 0 && this.comboboxItems != null && value < this.comboboxItems.Count)
                {
                    this.selectIndex = value;
                    this.value = value;
                }
                else
                {
                    this.selectIndex = 0;
                    this.value = 0;
                }
                this.RaisePropertyChanged(() => this.SelectIndex);
                this.RaisePropertyChanged(() => this.Value);
            }
        }

        public Dictionary<string, object> ComboboxItems
        {
            get { return this.comboboxItems; }
        }

        /// <summary>
        /// The row is visible only when both flags are true.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.isVisible_PWD && this.isVisible;
            }

            set
            {
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    this.RaisePropertyChanged(() => this.IsVisible);
                }
            }
        }

        /// <summary>
        /// The row is read-only when either flag is true.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnly_PWD || this.isReadOnly;
            }

            set
            {
                if (this.isReadOnly != value)
                {
                    this.isReadOnly = value;

                    // 更新屬性通知
                    this.RaisePropertyChanged(() => this.IsReadOnly);
                }
            }
        }

        public bool IsReadOnly_PWD
        {
            get
            {
                return this.isReadOnly_PWD;
            }

            set
            {
                // The effective IsReadOnly depends on this flag, so its change is raised as well.
                this.SetProperty(ref this.isReadOnly_PWD, value, () => this.IsReadOnly_PWD);
                this.RaisePropertyChanged(() => this.IsReadOnly);
            }
        }

        public bool IsVisible_PWD
        {
            get
            {
                return this.isVisible_PWD;
            }

            set
            {
                // Raising IsVisible as well lets bindings on the combined visibility update when
                // only the _PWD flag changes.
                this.SetProperty(ref this.isVisible_PWD, value, () => this.IsVisible_PWD);
                this.RaisePropertyChanged(() => this.IsVisible);
            }
        }

        /// <summary>
        /// Kept in the base class property store, not in a field. Its private setter is called from
        /// the first constructor and from RefreshDotNumber.
        /// </summary>
        public int DotNumber
        {
            get
            {
                return this.GetProperty(() => this.DotNumber);
            }

            private set
            {
                this.SetProperty(() => this.DotNumber, value);
            }
        }

        /// <summary>
        /// Set to true only around the assignments that come from UploadValue or RefreshDotNumber,
        /// so listeners to the change events can tell those updates from user edits.
        /// </summary>
        public bool IsUpdatedByComm { get; set; }

        /// <summary>
        /// Typed text is parsed back into value and then formatted again, so the stored display
        /// text is normalized. For example, with DotNumber 2, "1.5" becomes value 150 and display
        /// "1.50". Notifications for both DisplayValue and Value are raised even when normalization
        /// is skipped.
        /// </summary>
        public string DisplayValue
        {
            get { return this.displayValue; }

            set
            {
                if (this.displayValue != value)
                {
                    this.displayValue = value;

                    // 僅數值項可否正規化顯示值
                    if (!string.IsNullOrEmpty(value) && Regex.IsMatch(value, @"^\-?\d"))
                    {
                        switch (this.address)
                        {
                            // For this address, numeric text is kept exactly as typed and value is
                            // not recomputed.
                            case 0x102F:
                                break;
                            default:
                                {
                                    // 取得數值與顯示值
                                    this.value = this.SeparatorConvertor_ToInteger(value);
                                    this.displayValue = this.SeparatorConvertor_ToText(this.value);
                                    break;
                                }
                        }
                    }
                    this.RaisePropertyChanged(() => this.DisplayValue);
                    this.RaisePropertyChanged(() => this.Value);
                }
            }
        }

        public string ToolTip
        {
            get
            {
                return this.GetProperty(() => this.ToolTip);
            }

            private set
            {
                this.SetProperty(() => this.ToolTip, value);
            }
        }

        public string CommunicationExceptionMessage { get; set; }

        /// <summary>
        /// Only records that disposal happened; nothing is released here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Handler for language changes; its body does nothing, so a language change does not
        /// refresh ToolTip or the exception message.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns the current value if parsing fails or if valueString is null, because the
        /// exception is swallowed.
        /// </summary>
        private int ParamConvertToInt(string valueString)
        {
            var val = this.value;
            try
            {
                // Any 'x' or 'X' selects base 16; Convert.ToInt16 with base 16 accepts an optional
                // "0x" prefix. The result is limited to the short range, so for example "0xFFFF"
                // gives -1 and "40000" fails and keeps the old value.
                if (valueString.ToUpper().IndexOf('X') < 0)
                {
                    val = Convert.ToInt16(valueString);
                }
                else
                {
                    val = Convert.ToInt16(valueString, 16);
                }

                return val;
            }
            catch (Exception)
            {
            }

            return val;
        }

        /// <summary>
        /// Turns a raw register value into display text by inserting the culture's currency decimal
        /// separator DotNumber places from the right. On any exception, the previous displayValue
        /// is returned unchanged.
        /// </summary>
        private string SeparatorConvertor_ToText(int regValue)
        {
            var displayText = this.displayValue;
            try
            {
                var separatorPoint = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                // ToolTip is cleared on every conversion and set again only by the scaled
                // sensor-type branch, so it disappears when that branch no longer applies.
                this.ToolTip = null;
                if (this.DotNumber > 0)
                {
                    // 若參數有小數前位
                    var displayValueString = regValue.ToString();
                    // The minus sign is left out when counting digits, so that the separator and
                    // any padding zeros are placed after it.
                    var negativeOffset = 0;
                    if (displayValueString.IndexOf('-') == 0)
                    {
                        negativeOffset = 1;
                    }
                    // This is the position of the separator among the digits. For example, 1234
                    // with DotNumber 2 gives index 2, so the result is "12.34".
                    var decimalPointIndex = displayValueString.Length - negativeOffset - this.DotNumber;
                    // A negative index means there are fewer digits than DotNumber, so zeros are
                    // padded after "0.". For example, -5 with DotNumber 2 gives index -1 and the
                    // result "-0.05".
                    if (decimalPointIndex < 0)
                    {
                        // 若小數點夠前位，則起始小數點凸位前位補0至足位數
                        var leadingZeros = string.Empty;
                        for (int i = 0; i < Math.Abs(decimalPointIndex); i++)
                        {
                            leadingZeros += "0";
                        }
                        displayValueString = displayValueString.Insert(negativeOffset, "0" + separatorPoint + leadingZeros);
                    }
                    else if (decimalPointIndex == 0)
                    {
                        // The digits exactly fill the fraction, so only a leading "0" is added.
                        // For example, 12 with DotNumber 2 gives "0.12".
                        displayValueString = displayValueString.Insert((decimalPointIndex + negativeOffset), "0" + separatorPoint);
                    }
                    else
                    {
                        displayValueString = displayValueString.Insert((decimalPointIndex + negativeOffset), separatorPoint);
                    }
                    displayText = displayValueString;
                }
                else if (this.DotNumber == 0 && this.sensorType >= 0 && this.sensorType <= 12)
                {
                    displayText = Math.Round(regValue * 0.1, 0, MidpointRounding.AwayFromZero).ToString();
                    this.ToolTip = UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MONITOR_SEPARATOR_TOOLTIP");
                }
                else
                {
                    displayText = regValue.ToString();
                }
            }
            catch (Exception)
            {
            }

            return displayText;
        }

        /// <summary>
        /// Inverse of SeparatorConvertor_ToText: it scales typed text back to a raw integer. If
        /// parsing fails or the input does not fit the current mode, the current value is returned.
        /// </summary>
        private int SeparatorConvertor_ToInteger(string inputValue)
        {
            var val = this.value;
            try
            {
                var separatorPoint = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                if (this.DotNumber > 0)
                {
                    // With a separator present, the text is parsed as a double in the current
                    // culture, multiplied by 10^DotNumber and rounded, halves away from zero. For
                    // example, "1.5" with DotNumber 2 gives 150.
                    if (inputValue.Contains(separatorPoint))
                    {
                        if (double.TryParse(inputValue, out var doubleValue))
                        {
                            doubleValue *= Math.Pow(10, this.DotNumber);
                            val = (int)Math.Round(doubleValue, MidpointRounding.AwayFromZero);
                        }
                    }
                    else
                    {
                        // With no separator, the text is taken as a whole number and DotNumber
                        // zeros are appended before parsing. For example, "15" with DotNumber 2
                        // becomes "1500". A result beyond the int range fails to parse and keeps
                        // the old value.
                        var valueString = inputValue;
                        for (int i = 0; i < this.DotNumber; i++)
                        {
                            valueString += "0";
                        }
                        if (int.TryParse(valueString, out var intOutputValue))
                        {
                            val = intOutputValue;
                        }
                    }
                }
                else
                {
                    // When DotNumber is zero or negative, text containing a separator is rejected
                    // and the current value stays.
                    if (!inputValue.Contains(separatorPoint))
                    {
                        if (this.DotNumber == 0 && this.sensorType >= 0 && this.sensorType <= 12)
                        {
                            // This undoes the display scaling for sensor types 0 to 12, so "26"
                            // becomes 260. Precision lost when the value was shown in whole units
                            // does not come back.
                            if (int.TryParse(inputValue, out int intOutputValue))
                            {
                                val = intOutputValue * 10;
                            }
                            this.ToolTip = UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MONITOR_SEPARATOR_TOOLTIP");
                        }
                        else
                        {
                            if (int.TryParse(inputValue, out int intOutputValue))
                            {
                                val = intOutputValue;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return val;
        }

        /// <summary>
        /// Refreshes Value from the source and returns display text. On a successful controller
        /// read, it returns the raw register number as a string, while DisplayValue receives the
        /// formatted text through the Value setter. In all other cases, it returns displayValue as
        /// it was on entry.
        /// </summary>
        public string UploadValue(ITcTemperatureMonitorResource tcResource)
        {
            var displayText = this.displayValue;
            if (!this.isCustomizeItem)
            {
                // Controller rows are read only while both the link and the resource report a
                // connection; otherwise only the localized online-mode message is recorded.
                if (this.tcComm != null && this.tcComm.IsConnected && tcResource != null && tcResource.IsOnLine)
                {
                    var communicationTimeString = string.Empty;

                    Stopwatch stopwatch = new Stopwatch();
                    byte exceptionCode;
                    bool isSucceeded;
                    if (this.isCoilRegItem == false)
                    {
                        stopwatch.Start(); // Note: include the check if TC is connected.
                        isSucceeded = this.tcComm.GetValue(this.address.Value, out short regValue, out exceptionCode);
                        stopwatch.Stop();
                        TimeSpan ts = stopwatch.Elapsed;
                        // The elapsed time is formatted only for the warning log, as
                        // hours:minutes:seconds followed by hundredths.
                        communicationTimeString = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);


                        if (isSucceeded)
                        {
                            this.CommunicationExceptionMessage = string.Empty;
                            // IsOnLine is checked again after the call, so a reply that arrives
                            // after the resource went offline is not applied to Value.
                            if (tcResource.IsOnLine)
                            {
                                this.IsUpdatedByComm = true;
                                this.Value = regValue;
                                displayText = regValue.ToString();
                                this.IsUpdatedByComm = false;
                            }
                        }
                        else
                        {
                            this.CommunicationExceptionMessage = this.GetCommExceptionMsg(exceptionCode);
                            LogService.Warn(string.Format("[{0}] [UploadValue] Failure: Address = {1}, Exception = {2}, Communication duration = {3}", tcResource.DeviceName, this.address.ToString(), exceptionCode.ToString(), communicationTimeString));
                        }
                    }
                    else
                    {
                        stopwatch.Start(); // Note: include the check if TC is connected.
                        // Reads a single coil; only the first returned byte is used as the value.
                        isSucceeded = this.tcComm.TryGetCoilStatus(this.address.Value, 1, out byte[] regValues, out exceptionCode);
                        stopwatch.Stop();
                        TimeSpan ts = stopwatch.Elapsed;
                        communicationTimeString = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);


                        if (isSucceeded)
                        {
                            this.CommunicationExceptionMessage = string.Empty;
                            if (tcResource.IsOnLine)
                            {
                                this.IsUpdatedByComm = true;
                                // The value stored is the whole first byte, not a bit taken from
                                // it.
                                this.Value = regValues[0];  //assume read coil count = 1
                                displayText = regValues[0].ToString();
                                this.IsUpdatedByComm = false;
                            }
                        }
                        else
                        {
                            this.CommunicationExceptionMessage = this.GetCommExceptionMsg(exceptionCode);
                            LogService.Warn(string.Format("        [FAILED] [{0}] [UploadValue] Failure: Address = {1}, Exception = {2}, Communication duration = {3}", tcResource.DeviceName, this.address.ToString(), exceptionCode.ToString(), communicationTimeString));
                        }
                    }
                }
                else
                {
                    this.CommunicationExceptionMessage = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_NEED_TO_IN_ONLINE_MODE");
                }
            }
            else
            {
                // For customize rows, the value is reloaded from the parameter buffer, parsed the
                // same way as in the constructors.
                if (this.customizeParamItem != null)
                {
                    if (this.customizeParamItem.ComboboxItem != null && this.customizeParamItem.ComboboxItem.Count > 0)
                    {
                        var txt = this.customizeParamItem.ComboboxItem[this.customizeParamItem.BufferValueText].ToString();
                        this.IsUpdatedByComm = true;
                        this.Value = int.Parse(txt);
                        this.IsUpdatedByComm = false;
                    }
                    else
                    {
                        this.IsUpdatedByComm = true;
                        this.Value = this.ParamConvertToInt(this.customizeParamItem.BufferValueText);
                        this.IsUpdatedByComm = false;
                    }
                }
            }
            return displayText;
        }


        /// <summary>
        /// Writes a value to the controller or to the customize buffer and reports success. For
        /// controller rows, a disconnected link or a null resource returns false with no message
        /// set.
        /// </summary>
        public bool DownloadValue(double inputValue, ITcTemperatureMonitorResource tcResource)
        {
            var isSucceeded = false;
            if (!this.isCustomizeItem)
            {
                if (this.tcComm != null && this.tcComm.IsConnected && tcResource != null)
                {
                    var communicationTimeString = string.Empty;

                    Stopwatch stopwatch = new Stopwatch();
                    byte exceptionCode;
                    bool? coilValue;
                    short regValue;

                    if (this.isCoilRegItem == false)
                    {
                        {
                            // The explicit cast drops any fractional part toward zero, so 12.9 is
                            // sent as 12.
                            regValue = (short)inputValue;
                            if (tcResource.IsOnLine)
                            {
                                stopwatch.Start(); // Note: include the check if TC is connected.

                                isSucceeded = this.tcComm.SetValue(this.address.Value, regValue, out exceptionCode);

                                stopwatch.Stop();
                                TimeSpan ts = stopwatch.Elapsed;
                                communicationTimeString = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
                                if (isSucceeded)
                                {
                                    this.CommunicationExceptionMessage = string.Empty;
                                }
                                else
                                {
                                    this.CommunicationExceptionMessage = this.GetCommExceptionMsg(exceptionCode);
                                    LogService.Warn(string.Format("[{0}] [DownloadValue] Failure: Address = {1}, CommValue = {2}, Exception = {3}, Communication duration = {4}", tcResource.DeviceName, this.address.ToString(), regValue.ToString(), exceptionCode.ToString(), communicationTimeString));
                                }
                            }
                            else
                            {
                                this.CommunicationExceptionMessage = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_NEED_TO_IN_ONLINE_MODE");
                            }
                        }
                    }
                    else
                    {
                        // bit to 8bit
                        var bitReverseArray = new BitArray(BitConverter.GetBytes((byte)inputValue));
                        coilValue = bitReverseArray[0];
                        if (tcResource.IsOnLine)
                        {
                            stopwatch.Start(); // Note: include the check if TC is connected.

                            isSucceeded = this.tcComm.TrySetCoil(this.address.Value, coilValue.Value, out exceptionCode);

                            stopwatch.Stop();
                            TimeSpan ts = stopwatch.Elapsed;
                            communicationTimeString = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
                            if (isSucceeded)
                            {
                                this.CommunicationExceptionMessage = string.Empty;
                            }
                            else
                            {
                                this.CommunicationExceptionMessage = this.GetCommExceptionMsg(exceptionCode);
                                LogService.Warn(string.Format("[{0}] [DownloadValue] Failure: Address = {1}, CommValue = {2}, Exception = {3}, Communication duration = {4}", tcResource.DeviceName, this.address.ToString(), coilValue.ToString(), exceptionCode.ToString(), communicationTimeString));
                            }
                        }
                        else
                        {
                            this.CommunicationExceptionMessage = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_NEED_TO_IN_ONLINE_MODE");
                        }
                    }
                }
            }
            else
            {
                // Customize rows ignore inputValue and store the current Value instead.
                if (this.customizeParamItem != null)
                {
                    if (this.customizeParamItem.ComboboxItem != null && this.customizeParamItem.ComboboxItem.Count > 0)
                    {
                        // Looks up the combobox key whose stored object has the same text as
                        // Value. When none is found, the default pair has a null Key, so the
                        // buffer is left as it was and false is returned.
                        var item = this.customizeParamItem.ComboboxItem.FirstOrDefault(x => x.Value.ToString() == this.Value.ToString());
                        if (item.Key != null)
                        {
                            this.customizeParamItem.BufferValueText = item.Key;
                            isSucceeded = true;
                        }
                    }
                    else
                    {
                        this.customizeParamItem.BufferValueText = this.Value.ToString();
                        isSucceeded = true;
                    }
                }
            }
            return isSucceeded;
        }

        /// <summary>
        /// Converts a controller exception code to its localized enum description. Enum.TryParse
        /// accepts any numeric string, so the IsDefined check is what filters out codes that have
        /// no named member. An unknown code gives an empty string.
        /// </summary>
        private string GetCommExceptionMsg(byte exceptionCode)
        {
            string commExceptionMsg = string.Empty;

            if (Enum.TryParse(exceptionCode.ToString(), out TCCommExceptionCode parsedCode) && Enum.IsDefined(typeof(TCCommExceptionCode), parsedCode))
            {
                commExceptionMsg = new EnumToMultiLanguage<TCCommExceptionCode>(parsedCode).Description;
            }

            return commExceptionMsg;
        }

        /// <summary>
        /// Lets the owner set a mask that matches a new DotNumber, since RefreshDotNumber does not
        /// change the mask itself.
        /// </summary>
        public void ChangeTypeMask(string newMask)
        {
            this.typeMask = newMask;
            this.RaisePropertyChanged(() => this.TypeMask);
        }

        /// <summary>
        /// Stores the new sensor type and returns true only when the old and new types are both in
        /// 1..12 or both above 12. The display is not recalculated here; the caller has to do it,
        /// for example through RefreshDotNumber. A change to or from 0 or -1 always returns false.
        /// </summary>
        public bool ChangeCurrentSensorType(int newSensorType)
        {
            bool isNeedRecalculateDisplayValue = false;
            if ((this.sensorType > 0 && this.sensorType <= 12 && newSensorType > 0 && newSensorType <= 12)
                || (this.sensorType > 12 && newSensorType > 12))
            {
                isNeedRecalculateDisplayValue = true;
            }
            this.sensorType = newSensorType;
            return isNeedRecalculateDisplayValue;
        }

        /// <summary>
        /// Changes DotNumber and formats the unchanged raw value again under the new scaling. For
        /// example, 1234 shown as "123.4" becomes "12.34" with DotNumber 2. IsUpdatedByComm is true
        /// during the change, so listeners treat it as a system update.
        /// </summary>
        public void RefreshDotNumber(int newDotNumber)
        {
            this.IsUpdatedByComm = true;
            this.DotNumber = newDotNumber;
            this.displayValue = this.SeparatorConvertor_ToText(this.value);
            this.RaisePropertyChanged(() => this.DisplayValue);
            this.IsUpdatedByComm = false;
        }

        public void Rename(string newName)
        {
            this.name = newName;
            this.RaisePropertyChanged(() => this.Name);
        }

        /// <summary>
        /// A null or empty dictionary is ignored, so a row's current options are never cleared by
        /// this method.
        /// </summary>
        public void RenameComboboxItems(Dictionary<string, object> newComboboxItems)
        {
            if (newComboboxItems != null && newComboboxItems.Count > 0)
            {
                this.comboboxItems = newComboboxItems;
                this.RaisePropertyChanged(() => this.ComboboxItems);
            }
        }

        /// <summary>
        /// Reloads the name from customizeParamItem; it throws NullReferenceException on rows built
        /// with the controller constructor, where that item is null.
        /// </summary>
        public void Rename()
        {
            this.name = this.customizeParamItem.Description;
            this.RaisePropertyChanged(() => this.Name);
        }

        /// <summary>
        /// Same precondition as Rename(): it works only on rows built with the customize
        /// constructor. Empty combobox items leave the current options in place.
        /// </summary>
        public void RenameComboboxItems()
        {
            if (this.customizeParamItem.ComboboxItem != null && this.customizeParamItem.ComboboxItem.Count > 0)
            {
                this.comboboxItems = this.customizeParamItem.ComboboxItem;
                this.RaisePropertyChanged(() => this.ComboboxItems);
            }
        }

        /// <summary>
        /// Passes true to Dispose(bool) but does not call GC.SuppressFinalize, so the finalizer can
        /// still run later.
        /// </summary>
        public void Dispose()
        {
            // 請勿變更此程式碼。
            this.Dispose(true);
        }
    }
}
