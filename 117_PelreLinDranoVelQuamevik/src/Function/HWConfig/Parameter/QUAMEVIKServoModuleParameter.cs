/*
 * Wraps one servo-module parameter for a parameter-editing grid. A
 * QuamevikServoModuleConfiguration supplies the descriptive data: id, unit, limits, default, field
 * type and combo items. This object holds the value read from the device (Value) and the user's
 * edited value, both as a number (BufferValue) and as text (BufferValueText). Each of the three
 * constructors builds the configuration (from DDF XML, from an existing configuration, or from
 * uploaded XML) and then seeds the buffer text. Every edit to BufferValueText runs
 * BufferValueTextVerify, which checks format and range per field type, sets the error flag and
 * message, and writes the text back through the setter with a flag raised so it is not verified
 * twice; AppendXml and ParserXml save and restore that text, translating the decimal separator
 * between cultures.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// Lexium Servo Module的參數。
    /// </summary>
    public class QuamevikServoModuleParameter : ParameterItemBase, IDisposable
    {
        #region Field

        /// <summary>
        /// 表示MsxServoModuleParameter節點字串。
        /// </summary>
        public const string NODE_NAME = "Param";

        /// <summary>
        /// ObjectValue屬性。
        /// </summary>
        private long deviceValue = 0;

        /// <summary>
        /// DisplayObjectValue屬性。
        /// </summary>
        private long bufferValue = 0;

        /// <summary>
        /// ID屬性的內部資料。
        /// </summary>
        private int itemId;

        /// <summary>
        /// 韌體號碼。
        /// </summary>
        private string firmware;

        /// <summary>
        /// 用來表示參數設定是否有修改。
        /// </summary>
        private bool isBufferValueModified = false;

        /// <summary>
        /// Parameter所屬之上層參數群組。
        /// </summary>
        private QuamevikServoModuleParameterGroup quamevikParameterGroup;

        /// <summary>
        /// 參數設定。
        /// </summary>
        private QuamevikServoModuleConfiguration quamevikConfiguration;

        /// <summary>
        /// 表示暫存值設定為empty。
        /// </summary>
        private bool isBufferValueTextEmpty;

        /// <summary>
        /// 表示暫存值設定是格式錯誤或出界。
        /// </summary>
        private bool keepOriginal;

        /// <summary>
        /// 暫存值文字。
        /// </summary>
        private string bufferValueText;

        /// <summary>
        /// False:表示即將讀取DevExpress控制項，True:表示讀取完畢。。
        /// </summary>
        private bool isBufferValueTextVertify;

        /// <summary>
        /// 是否已釋放資源。
        /// </summary>
        private bool disposedValue = false;

        #endregion


        #region Property

        /// <summary>
        /// 參數設定。
        /// </summary>
        internal QuamevikServoModuleConfiguration Configure
        {
            get
            {
                return quamevikConfiguration;
            }

            // Every metadata property below reads through this configuration, so replacing it
            // raises change notifications for each of them; only the parsing helpers used by the
            // constructors and Dispose assign it.
            private set
            {
                if (quamevikConfiguration != value)
                {
                    this.quamevikConfiguration = value;


                    this.RaisePropertyChanged(() => Configure);
                    this.RaisePropertyChanged(() => Id);
                    this.RaisePropertyChanged(() => Unit);
                    this.RaisePropertyChanged(() => Description);
                    this.RaisePropertyChanged(() => DefaultValueText);
                    this.RaisePropertyChanged(() => MinimumText);
                    this.RaisePropertyChanged(() => MaximumText);
                    this.RaisePropertyChanged(() => Address);
                    this.RaisePropertyChanged(() => AddressText);
                    this.RaisePropertyChanged(() => FieldType);
                    this.RaisePropertyChanged(() => HlpLinkFileName);
                    this.RaisePropertyChanged(() => HlpLinkFilePage);
                    this.RaisePropertyChanged(() => FieldAttribute);
                    this.RaisePropertyChanged(() => IsHiddenParameter);
                    this.RaisePropertyChanged(() => IsReadOnly);
                    this.RaisePropertyChanged(() => IsRam);
                    this.RaisePropertyChanged(() => NeedReboot);
                    this.RaisePropertyChanged(() => NeedServoOff);
                    this.RaisePropertyChanged(() => IsShareType);
                    this.RaisePropertyChanged(() => ComboboxItem);

                    this.RaisePropertyChanged(() => CheckboxName);
                }
            }
        }

        /// <summary>
        /// Parameter編號。
        /// </summary>
        public override string Id
        {
            // Like the other metadata properties below, this forwards to the configuration and
            // falls back to an empty or zero value while none is set, for example after a failed
            // parse or after Dispose, so reads do not throw.
            get
            {
                if (Configure != null)
                {
                    return Configure.Id;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Parameter設定值的單位。
        /// </summary>
        public override string Unit
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.Unit;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Parameter描述。
        /// </summary>
        public override string Description
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.Description;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 裝置實際上的值。
        /// </summary>
        public long Value
        {
            get
            {
                return deviceValue;
            }

            set
            {
                // Changing the device value also re-raises ValueText and ModifiedState, because
                // the ValueModified flag compares BufferValue against this value.
                if (deviceValue != value)
                {
                    deviceValue = value;

                    this.RaisePropertyChanged(() => ValueText);

                    this.RaisePropertyChanged(() => Value);

                    this.RaisePropertyChanged(() => ModifiedState);
                }
            }
        }

        /// <summary>
        /// 裝置實際上的值。
        /// </summary>
        public override string ValueText
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.ConvertToString(Value);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 計算過後參數值(十進位)。
        /// </summary>
        public long BufferValue
        {
            get
            {
                return bufferValue;
            }

            set
            {
                // Any numeric change counts as an edit: the buffer is marked modified before
                // notifying, so ModifiedState gains PageModified.
                if (bufferValue != value)
                {
                    bufferValue = value;

                    IsBufferValueModified = true;

                    this.RaisePropertyChanged(() => BufferValueText);

                    this.RaisePropertyChanged(() => BufferValue);

                    this.RaisePropertyChanged(() => ModifiedState);

                    this.RaisePropertyChanged(() => IsBufferValueModified);
                }
            }
        }

        /// <summary>
        /// 計算過後參數值(字串)。
        /// </summary>
        public override string BufferValueText
        {
            get
            {
                if (isBufferValueTextEmpty)
                {
                    return string.Empty;
                }

                // After a rejected or empty entry the text is returned exactly as typed, so the
                // user keeps seeing their input while BufferValue still holds the last accepted
                // number.
                if (keepOriginal)
                {
                    return bufferValueText;
                }
                else
                {
                    // For an accepted entry the text is rendered back from the stored number by
                    // the configuration, so what the grid shows can differ in form from what was
                    // typed; without a configuration the stored text is returned.
                    if (Configure != null)
                    {
                        return Configure.ConvertBufferValueToString(bufferValue);
                    }

                    return bufferValueText;
                }

            }

            set
            {
                // The comparison is against the getter's current text, so re-entering the
                // displayed text changes nothing and runs no verification.
                if (BufferValueText != value)
                {
                    // 原本是十六進位輸入，再次送進來的資料非十六進位
                    if (value != null &&
                        !value.Contains('x') &&
                        this.DefaultValueText != null &&
                        this.DefaultValueText.Contains('x') &&
                        this.Configure != null)
                    {
                        // Case where the default is written with an 'x' but the new text has none:
                        // a whole decimal entry such as "31" is parsed to 31 and re-rendered by
                        // Configure.ConvertToString; text that is not a plain integer is left
                        // unchanged for verification to judge.
                        long tempIntValue = 0;
                        if (long.TryParse(value, out tempIntValue))
                        {
                            value = this.Configure.ConvertToString(tempIntValue);
                        }

                    }
                    // 原本是非十六進位輸入，再次送進來的資料是十六進位
                    if (value != null &&
                        value.Contains('x') &&
                        this.DefaultValueText != null &&
                        !this.DefaultValueText.Contains('x') &&
                        this.Configure != null)
                    {
                        long tempIntValue = 0;
                        // The first two characters are dropped as the prefix, so "0x1F" becomes
                        // 31. Only a lowercase 'x' leads here. If the text after the prefix is
                        // not hex, the text stays as typed and verification reports it.
                        if (value.Length > 2 &&
                            long.TryParse(value.Substring(2, value.Length - 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.CurrentInfo, out tempIntValue))
                        {
                            value = this.Configure.ConvertToString(tempIntValue);
                        }

                    }

                    // An ordinary edit is verified here. BufferValueTextVerify ends by assigning
                    // the text back through this setter with isBufferValueTextVertify raised, so
                    // that nested call takes the else branch, clears the flag and stores the text
                    // without verifying again; when control returns here the outer call repeats
                    // the same store.
                    if (!this.isBufferValueTextVertify)
                    {
                        this.BufferValueTextVerify(value);
                    }
                    else
                    {
                        this.isBufferValueTextVertify = false;
                    }

                    // The owning group is told about the change while the stored text still
                    // differs from the new one; during the nested call from verification the text
                    // is not stored yet, so the group is notified there.
                    if (this.BufferValueText != value && this.quamevikParameterGroup != null)
                    {
                        this.quamevikParameterGroup.InvokeDataChanged();
                    }

                    // The verification result decides how the text is stored. Rejected text and
                    // empty text are kept raw with keepOriginal set and the error flag forced on,
                    // so an empty entry counts as an error even for a field type whose check
                    // passed; BufferValue is left untouched.
                    if (this.IsBufferValueTextFormatErrorOrOutOfRange || string.IsNullOrEmpty(value))
                    {
                        isBufferValueTextEmpty = false;
                        bufferValueText = value;
                        keepOriginal = true;
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;

                    }
                    else
                    {
                        // Accepted text is parsed back into a number with
                        // Configure.ParseStringValue; BufferValue changes only when the number
                        // differs, which also marks the buffer modified and refreshes
                        // ModifiedState.
                        bufferValueText = value;

                        if (Configure != null)
                        {
                            long tempBufferValue = Configure.ParseStringValue(bufferValueText);

                            if (this.BufferValue != tempBufferValue)
                            {
                                this.BufferValue = tempBufferValue;
                            }
                        }


                        // Clearing keepOriginal switches the getter back to rendering from
                        // BufferValue.
                        isBufferValueTextEmpty = false;
                        keepOriginal = false;
                    }

                    // Set on both paths, so even a rejected entry counts as a page edit in
                    // ModifiedState.
                    IsBufferValueModified = true;

                    this.RaisePropertyChanged(() => BufferValueText);
                    this.RaisePropertyChanged(() => IsNotEqualToDefaultValue);
                }
            }
        }

        /// <summary>
        /// 原廠初值(字串)。
        /// </summary>
        public override string DefaultValueText
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.DefaultValueText;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 最小門檻值(字串)。
        /// </summary>
        public override string MinimumText
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.MinimumText;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 最大門檻值(字串)。
        /// </summary>
        public override string MaximumText
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.MaximumText;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Parameter位址。
        /// </summary>
        public override int Address
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.Address;
                }

                return 0;
            }
        }

        /// <summary>
        /// Parameter位址(字串)。
        /// </summary>
        public override string AddressText
        {
            get
            {
                if (Configure != null)
                {

                    return Configure.AddressText;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Parameter欄位輸入型態。
        /// </summary>
        public override FieldType FieldType
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.FieldType;
                }

                return (FieldType)(-1);
            }
        }

        /// <summary>
        /// Z方向的解釋檔檔名。
        /// </summary>
        public override string HlpLinkFileName
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.HlpLinkFileName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Z方向的解釋檔檔名。
        /// </summary>
        public override int HlpLinkFilePage
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.HlpLinkFilePage;
                }

                return 0;
            }
        }

        /// <summary>
        /// Parameter屬性。
        /// </summary>
        public override int FieldAttribute
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.FieldAttribute;
                }

                return 0;
            }
        }

        /// <summary>
        /// 是否支援HiddenParameter。
        /// </summary>
        public override bool IsSupportHiddenParameter
        {
            // The IsSupport flags are constants: hidden, read-only, RAM, reboot and servo-off
            // columns are supported and share type is not, even though IsShareType still forwards
            // the configuration's ShareType.
            get { return true; }
        }

        /// <summary>
        /// 是否為隱藏參數。
        /// </summary>
        public override bool IsHiddenParameter
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.IsHiddenParameter;
                }

                return false;
            }
        }

        /// <summary>
        /// 是否支援唯讀欄位。
        /// </summary>
        public override bool IsSupportReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// 是否為唯讀欄位。
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.IsReadOnly;
                }

                return false;
            }
        }

        /// <summary>
        /// 是否支援RAM。
        /// </summary>
        public override bool IsSupportRam
        {
            get { return true; }
        }

        /// <summary>
        /// 是否為RAM。
        /// </summary>
        public override bool IsRam
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.IsRam;
                }

                return false;
            }
        }

        /// <summary>
        /// 是否支援NeedReboot。
        /// </summary>
        public override bool IsSupportNeedReboot
        {
            get { return true; }
        }

        /// <summary>
        /// 是否需要重開機。
        /// </summary>
        public override bool NeedReboot
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.NeedReboot;
                }

                return false;
            }
        }

        /// <summary>
        /// 是否支援NeedServoOff。
        /// </summary>
        public override bool IsSupportNeedServoOff
        {
            get { return true; }
        }

        /// <summary>
        /// 是否需要Servo Off。
        /// </summary>
        public override bool NeedServoOff
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.NeedServoOff;
                }

                return false;
            }
        }

        /// <summary>
        /// 是否支援ShareType。
        /// </summary>
        public override bool IsSupportShareType
        {
            get { return false; }
        }

        /// <summary>
        /// 是否為ShareType。
        /// </summary>
        public override bool IsShareType
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.ShareType;
                }

                return false;
            }
        }

        /// <summary>
        /// ComboBox用的列舉項目，只有A型別與C型才會有值。
        /// </summary>
        public override Dictionary<string, object> ComboboxItem
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.ComboboxItem;
                }

                return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// CheckBox用的名稱，只有B型別才會有值。
        /// </summary>
        public override string CheckboxName
        {
            get
            {
                if (Configure != null)
                {
                    return Configure.CheckboxName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Parameter修改狀態。
        /// </summary>
        public override ModifiedType ModifiedState
        {
            get
            {
                // Builds a flag set starting from ModifiedType.Unknown. Unmodifen is added when
                // the buffer text differs from the default text, ValueModified when BufferValue
                // differs from the device Value, and PageModified when the buffer has been edited.
                // For example, an edit back to the default that still differs from the device adds
                // ValueModified and PageModified only.
                ModifiedType modifiedState = ModifiedType.Unknown;

                // Text-like field types compare the text directly; the other types do so only when
                // a configuration exists.
                if (this.FieldType == FieldType.Hexascii ||
                    this.FieldType == FieldType.HexascII ||
                    this.FieldType == FieldType.ASCII ||
                    this.FieldType == FieldType.AlphaPanel)
                {
                    if (this.BufferValueText != this.DefaultValueText)
                    {
                        modifiedState |= ModifiedType.Unmodifen;
                    }
                }
                else if (Configure != null
                    && this.BufferValueText != this.DefaultValueText)
                {
                    modifiedState |= ModifiedType.Unmodifen;
                }

                if (this.BufferValue != this.Value)
                {
                    modifiedState |= ModifiedType.ValueModified;
                }

                if (this.IsBufferValueModified)
                {
                    modifiedState |= ModifiedType.PageModified;
                }

                return modifiedState;
            }
        }

        /// <summary>
        /// Parameter設定已被修改。
        /// </summary>
        public override bool IsBufferValueModified
        {
            get
            {
                return isBufferValueModified;
            }

            // Protected, so only this class and subclasses change the edit mark: the setters above
            // raise it on every edit, and the constructors and ParserXml clear it.
            protected set
            {
                if (isBufferValueModified != value)
                {
                    isBufferValueModified = value;

                    this.RaisePropertyChanged(() => IsBufferValueModified);

                    this.RaisePropertyChanged(() => ModifiedState);
                }
            }
        }

        /// <summary>
        /// 是否支援名稱欄位。
        /// </summary>
        public override bool IsNameVisible
        {
            get
            {
                return true;
            }
        }

        public override bool IsSupportUploadColumnVisible
        {
            get
            {
                return true;
            }
        }

        public override bool IsSupportDownloadColumnVisible
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Exposes the item id given to the constructor.
        /// </summary>
        internal int parameterIndex
        {
            get
            {
                return itemId;
            }
        }

        #endregion

        #region 建構與解構

        /// <summary>
        /// 建構。
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="firmware">The firmware.</param>
        /// <param name="quamevikParameterGroup">The LXM parameter group.</param>
        /// <param name="source">來源XML。</param>
        public QuamevikServoModuleParameter(Int32 itemId, String firmware, QuamevikServoModuleParameterGroup quamevikParameterGroup, XElement source)
        {
            // Builds from DDF XML. All three inputs are required, with firmware not empty;
            // otherwise each missing input is logged and the object stays without configuration.
            // Any exception, including one from parsing, is logged by the catch below instead of
            // being thrown.
            try
            {
                if (firmware != string.Empty && quamevikParameterGroup != null && source != null)
                {
                    this.itemId = itemId;
                    this.firmware = firmware;
                    this.quamevikParameterGroup = quamevikParameterGroup;


                    // Sets Configure, which raises notifications for all forwarding properties;
                    // firmware and the group must be stored first because the parser receives
                    // them.
                    ParserDdfXml(source);

                    // The buffer starts at the configuration's default text. This assignment goes
                    // through the verifying setter and marks the buffer modified, so the mark is
                    // cleared afterwards. If parsing left Configure null, reading DefaultValueText
                    // throws and the catch logs it.
                    if (this.IsBufferValueModified == false)
                    {
                        this.BufferValueText = Configure.DefaultValueText;
                    }

                    // The edit mark is cleared through the property, which raises notifications,
                    // and again on the field.
                    this.IsBufferValueModified = false;
                    this.IsSelectedParameter = false;
                    this.isBufferValueModified = false;
                }
                else
                {
                    // Each missing input is logged on its own line with the item id, so one failed
                    // construction can log up to three messages.
                    if (firmware == string.Empty)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " firmware is empty");
                    }

                    if (quamevikParameterGroup == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " quamevikParameterGroup is null");
                    }

                    if (source == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " source is null");
                    }
                }
            }
            catch (Exception exp)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", exp);
            }
        }

        /// <summary>
        /// 建構。
        /// </summary>
        /// <param name="itemId">Id</param>
        /// <param name="source">來源MsxServoModuleConfiguration。</param>
        /// <param name="firmware">The firmware.</param>
        public QuamevikServoModuleParameter(Int32 itemId, QuamevikServoModuleConfiguration source, string firmware)
        {
            // Builds from an existing configuration, which is assigned as is; a null source is
            // only logged. The same default-seeding sequence as in the DDF constructor follows.
            try
            {
                if (source != null)
                {
                    this.itemId = itemId;
                    this.firmware = firmware;

                    ParserExistedConfiguration(source);

                    if (this.IsBufferValueModified == false)
                    {
                        this.BufferValueText = Configure.DefaultValueText;
                    }

                    this.IsBufferValueModified = false;
                    this.IsSelectedParameter = false;
                    this.isBufferValueModified = false;
                }
                else if (source == null)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " source is null");
                }
            }
            catch (Exception exp)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", exp);
            }
        }


        /// <summary>
        /// 建構。
        /// </summary>
        /// <param name="itemId">Id。</param>
        /// <param name="quamevikParameterGroup">LXM參數群組。</param>
        /// <param name="source">The source.</param>
        /// <param name="firmware">The firmware.</param>
        public QuamevikServoModuleParameter(Int32 itemId, QuamevikServoModuleParameterGroup quamevikParameterGroup, XElement source, String firmware)
        {
            // Builds from uploaded XML, which carries the edit mark, the buffer text and the
            // device value. Unlike the DDF constructor, firmware may be empty here.
            try
            {
                if (quamevikParameterGroup != null && source != null)
                {
                    this.itemId = itemId;
                    this.firmware = firmware;
                    this.quamevikParameterGroup = quamevikParameterGroup;

                    // Afterwards IsBufferValueModified is true when the XML said so, or when
                    // assigning the uploaded text changed the buffer, since that setter marks
                    // every change.
                    ParserUploadConfigurationsXml(source);



                    // The parameter starts selected only when its buffer is both edited and
                    // different from the default; the '&' operator evaluates both operands.
                    if (this.IsNotEqualToDefaultValue & this.IsBufferValueModified)
                    {
                        this.IsSelectedParameter = true;
                    }
                    else
                    {
                        this.IsSelectedParameter = false;
                    }

                    // The field is cleared directly, so unlike in the other constructors no
                    // IsBufferValueModified or ModifiedState notification is raised for this
                    // reset; the two notifications below refresh selection and the default
                    // comparison.
                    this.isBufferValueModified = false;


                    this.RaisePropertyChanged(() => IsSelectedParameter);

                    this.RaisePropertyChanged(() => IsNotEqualToDefaultValue);
                }
                else
                {
                    if (quamevikParameterGroup == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " quamevikParameterGroup is null");
                    }

                    if (source == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " source is null");
                    }
                }
            }
            catch (Exception exp)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", exp);
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">Set to <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The disposing argument is not consulted, so the finalizer and Dispose() clear the
            // same references; disposedValue makes any later call do nothing.
            if (!disposedValue)
            {
                //?Free other state (managed objects).
                firmware = null;
                quamevikParameterGroup = null;
                // Going through the property raises notifications for every forwarding property
                // before the field is cleared; the text is then reset through its setter and again
                // on the field.
                this.Configure = null;
                quamevikConfiguration = null;
                this.BufferValueText = null;
                bufferValueText = null;

                disposedValue = true;
            }
        }

        /// <summary>
        /// 解構。
        /// </summary>
        ~QuamevikServoModuleParameter()
        {
            // Finalizer path; it runs the same cleanup as Dispose().
            this.Dispose(false);
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
        }

        #endregion

        #region 方法

        /// <summary>
        /// 值轉換為顯示文字。
        /// </summary>
        /// <param name="value">十進位值。</param>
        /// <returns>顯示文字。</returns>
        public string ConvertValueToValueText(long value)
        {
            // Returns empty text when there is no configuration or the conversion throws, and logs
            // both cases. Unlike ValueText, which uses ConvertToString, this formats through
            // ConvertBufferValueToString, the routine BufferValueText uses.
            string valueText = string.Empty;

            try
            {
                if (Configure != null)
                {
                    valueText = Configure.ConvertBufferValueToString(value);
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "Configure is null");
                }
            }
            catch (Exception exp)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", exp);
            }

            return valueText;
        }

        /// <summary>
        /// 把Parameter物件之參數轉換為XML。
        /// </summary>
        /// <param name="source">輸出XML。</param>
        internal void AppendXml(XElement source)
        {
            try
            {
                // The current culture's currency decimal separator is saved with the element, so
                // ParserXml can detect a culture change on load.
                string strCulturRes = Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;

                // Text attributes are written only when not null; with a configuration present
                // they are the forwarded values. XElement.Add throws when an attribute name
                // already exists on the element, so the element must arrive without these
                // attributes; such an exception is logged by the catch, and attributes already
                // added stay.
                if (source != null && Configure != null)
                {
                    if (this.BufferValueText != null)
                    {
                        source.Add(
                            new XAttribute(
                                "BufferValueText",
                                this.BufferValueText));
                    }

                    if (this.Id != null)
                    {
                        source.Add(
                            new XAttribute(
                                "Id",
                                this.Id));
                    }

                    if (this.Description != null)
                    {
                        source.Add(
                            new XAttribute(
                                "Description",
                                this.Description));
                    }

                    if (this.Unit != null)
                    {
                        source.Add(
                            new XAttribute(
                                "Unit",
                                this.Unit));
                    }

                    if (this.MinimumText != null)
                    {
                        source.Add(
                            new XAttribute(
                                "MinimumText",
                                this.MinimumText.ToString()));
                    }

                    if (this.MaximumText != null)
                    {
                        source.Add(
                            new XAttribute(
                                "MaximumText",
                                this.MaximumText.ToString()));
                    }

                    if (this.DefaultValueText != null)
                    {
                        source.Add(
                            new XAttribute(
                                "DefaultValueText",
                                this.DefaultValueText.ToString()));
                    }



                    // Numbers are written as uppercase hex without a prefix. For example, an
                    // Address of 255 becomes "FF", and an int Address of -1 becomes "FFFFFFFF".
                    // The raw Attribute, Default, Minimum and Maximum values come from the
                    // configuration.
                    source.Add(
                                new XAttribute(
                                    "Address",
                                    this.Address.ToString("X")),
                                new XAttribute(
                                    "Attribute",
                                    Configure.Attribute.ToString("X")),
                                new XAttribute(
                                    "Default",
                                     Configure.Default.ToString("X")),
                                new XAttribute(
                                    "Minimum",
                                    Configure.Minimum.ToString("X")),
                                new XAttribute(
                                    "Maximum",
                                     Configure.Maximum.ToString("X")),
                                new XAttribute(
                                    "CultureInfo",
                                    strCulturRes));
                }
                else
                {
                    if (source == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " source is null");
                    }

                    if (Configure == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " Configure is null");
                    }
                }
            }
            catch (Exception exp)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", exp);
            }
        }

        /// <summary>
        /// 把XML轉換為Parameter物件之參數。
        /// </summary>
        /// <param name="source">輸入XML。</param>
        internal void ParserXml(XElement source)
        {
            try
            {
                // Only BufferValueText is restored from the element; the other attributes written
                // by AppendXml are not read here. Both the element and a configuration are
                // required.
                if (source != null && Configure != null)
                {
                    Boolean isDifferentCulturRes = false;

                    XAttribute oldCulturRes = source.Attribute("CultureInfo");
                    string strCulturRes = Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                    // A separator change is applied only when the element recorded a separator
                    // that differs from the current culture's and the field is not an IP address,
                    // whose dots must stay as they are.
                    if (oldCulturRes != null &&
                        oldCulturRes.Value != strCulturRes &&
                        this.Configure.FieldType != FieldType.IPAddress)
                    {
                        isDifferentCulturRes = true;
                    }
                    else
                    {
                        isDifferentCulturRes = false;
                    }

                    XAttribute bufferValueText = source.Attribute("BufferValueText");

                    if (bufferValueText != null)
                    {
                        if (isDifferentCulturRes == false)
                        {
                            this.BufferValueText = bufferValueText.Value;
                        }
                        else
                        {
                            // Every occurrence of the saved separator is replaced, so "1,5" saved
                            // where ',' was the separator loads as "1.5" where '.' is. The
                            // assignment runs the full verification.
                            this.BufferValueText = bufferValueText.Value.Replace(oldCulturRes.Value, strCulturRes);
                        }
                    }


                    // Loading does not count as an edit, so the edit mark and selection are
                    // cleared after the text is applied.
                    this.IsBufferValueModified = false;
                    this.IsSelectedParameter = false;
                }
                else
                {
                    if (source == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " source is null");
                    }

                    if (Configure == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " Configure is null");
                    }
                }
            }
            catch (Exception exp)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", exp);
            }
        }

        /// <summary>
        /// 從DDF XML解析參數設定。
        /// </summary>
        /// <param name="source">The LXM ddf XML.</param>
        private void ParserDdfXml(XElement source)
        {
            try
            {
                if (source != null)
                {
                    // The static parser receives firmware, group and item id; whatever it returns,
                    // null included, becomes the configuration.
                    Configure = QuamevikServoModuleConfiguration.ParserDdfXml(source, firmware, quamevikParameterGroup, itemId);
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " source is null");
                }
            }
            catch (Exception exp)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", exp);
            }
        }

        /// <summary>
        /// 套用既有的MsxServoModuleConfiguration。
        /// </summary>
        /// <param name="source">The Lxm configuration.</param>
        private void ParserExistedConfiguration(QuamevikServoModuleConfiguration source)
        {
            try
            {
                if (source != null)
                {
                    // The given configuration object is assigned as is and not parsed.
                    Configure = source;
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " source is null");
                }
            }
            catch (Exception exp)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", exp);
            }
        }

        /// <summary>
        /// 從上傳的XML解析參數設定。
        /// </summary>
        /// <param name="source">來源XML。</param>
        private void ParserUploadConfigurationsXml(XElement source)
        {
            try
            {
                if (source != null)
                {
                    // The configuration is parsed first because the buffer text below is verified
                    // and formatted against it.
                    Configure = QuamevikServoModuleConfiguration.ParserUploadConfigurationsXml(source, quamevikParameterGroup, itemId);

                    XAttribute bufferValueModified = source.Attribute("IsBufferValueModified");
                    if (bufferValueModified != null)
                    {
                        // bool.Parse accepts "True" or "False" in any letter case; anything else
                        // throws, the catch logs it, and the text and value below are not read.
                        this.IsBufferValueModified = bool.Parse(bufferValueModified.Value);
                    }
                    else
                    {
                        this.IsBufferValueModified = false;
                    }

                    XAttribute bufferValueText = source.Attribute("BufferValueText");
                    if (bufferValueText != null)
                    {
                        // Goes through the verifying setter, which marks the buffer modified
                        // whenever the text differs from the current one, on top of the mark just
                        // read.
                        this.BufferValueText = bufferValueText.Value;
                    }
                    else
                    {
                        // Without a stored text, the buffer falls back to the default.
                        this.BufferValueText = DefaultValueText;
                    }


                    XAttribute valueXAttribute = source.Attribute("Value");
                    if (valueXAttribute != null)
                    {
                        // The device value is read last, as a decimal long in the current culture;
                        // a malformed value throws and is logged after the buffer has already been
                        // set.
                        this.Value = long.Parse(valueXAttribute.Value);
                    }
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "PX-" + itemId.ToString() + " source is null");
                }
            }
            catch (Exception exp)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", exp);
            }
        }

        /// <summary>
        /// 檢查Range的格式與數值。
        /// </summary>
        /// <param name="bufferValueText">使用者編輯的值</param>
        public override void BufferValueTextVerify(string bufferValueText)
        {
            string maximumText = this.MaximumText;
            string minimumText = this.MinimumText;
            string defText = bufferValueText;
            double defNumber = 0;
            double maxNumber = 0;
            double minNumber = 0;

            // The message is reset first. The range check at the end fills it only when no earlier
            // check has, so the message from an earlier format check is the one kept.
            this.BufferValueTextVerifyErrorMessage = string.Empty;

            // The current culture's currency decimal separator serves as the decimal point in
            // every numeric check below.
            string strCulturRes = Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
            // Numeric field types. Text without 'x' or 'X' is checked as a decimal number, and
            // text with an 'x' is checked as hex against the form of the default and the maximum;
            // all cases end in the common range check.
            if (this.FieldType == FieldType.Decimal
                || this.FieldType == FieldType.Decnum
                || this.FieldType == FieldType.HexNumeric
                || this.FieldType == FieldType.HexNumericPanelAxis
                || this.FieldType == FieldType.HexNumericWindowAxis
                || this.FieldType == FieldType.Signed7
                || this.FieldType == FieldType.Signed8
                || this.FieldType == FieldType.UnsignedNumericNoUnit
                || this.FieldType == FieldType.UnsignedNumericAbsolute
                || this.FieldType == FieldType.UnsignedNumericSoftware
                || this.FieldType == FieldType.UnsignedNumeric
                || this.FieldType == FieldType.Unknow)
            {
                Double test;
                string formatNumber = string.Empty;

                // 某些Parameter可以接小數點有些沒有，故必須依據param的format大小比對
                // 若須傳入0作為顯示則也準備好了

                if (defText.ToUpper().IndexOf('X') < 0)
                {
                    #region Verify With No Hex
                    // formatNumber holds the text with the separator characters removed, so
                    // "12.50" becomes "1250" and the parse test checks digits only.
                    if (defText.Contains(strCulturRes))
                    {
                        string[] items = defText.Split(strCulturRes.ToCharArray());

                        foreach (var item in items)
                        {
                            formatNumber = formatNumber + item;
                        }
                    }
                    else
                    {
                        formatNumber = defText;
                    }

                    // When a minus is present, formatNumber is rebuilt from the original text with
                    // only the minus signs removed; "-1.5" becomes "1.5", which still parses.
                    if (defText.Contains('-'))
                    {
                        string[] items = defText.Split('-');
                        string tempString = string.Empty;
                        foreach (var item in items)
                        {
                            tempString = tempString + item;
                        }

                        formatNumber = tempString;
                    }

                    // Text that does not parse as a number is rejected here, unless it is just the
                    // separator or just "-"; later branches give those two a format message. Empty
                    // text leaves formatNumber empty and gives the cannot-be-empty message; other
                    // unparsable text, such as "12a", gives the only-numbers message.
                    if (!double.TryParse(formatNumber, out test) && defText.ToString() != strCulturRes && defText.ToString() != "-")
                    {

                        if (formatNumber == string.Empty)
                        {
                            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        }
                        else if (!formatNumber.Contains("-"))
                        {
                            this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_ONLYNUMBER");
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        }
                    }
                    else if (ParametersUnitLib.IsDecimalsNumber(this) && defText.Contains(strCulturRes)
                        && ((defText.Length - defText.IndexOf(strCulturRes) != maximumText.Length - maximumText.IndexOf(strCulturRes))
                        || defText.IndexOf(strCulturRes) == 0) && !ParametersUnitLib.IsPrecisionDecimalsNumber(this))
                    {

                        // For a decimal type, the number of characters from the separator to the
                        // end must match the maximum's. With '.' as separator and a maximum of
                        // "100.00", "1.50" passes (4 − 1 = 6 − 3 = 3) and "1.5" fails. A leading
                        // separator, as in ".50", also fails. Precision types skip this check.
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CHECKDIGITSAFTERDECIMALPOINT");
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                    else if ((!ParametersUnitLib.IsDecimalsNumber(this) && defText.Contains(strCulturRes) && !ParametersUnitLib.IsPrecisionDecimalsNumber(this)) ||
                        (defText.ToString() == strCulturRes) ||
                    (ParametersUnitLib.IsDecimalsNumber(this) && !defText.Contains(strCulturRes) && !ParametersUnitLib.IsPrecisionDecimalsNumber(this)))
                    {

                        // Decimal form must match the type: a non-decimal type rejects any
                        // separator, and a decimal type rejects text without one, such as "1" when
                        // the maximum is "100.00". A lone separator is always rejected. Precision
                        // types are exempt from the first two rules.
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                    else if ((!minimumText.Contains('-') && !maximumText.Contains('-') && defText.Contains('-')) ||
                        (defText.ToString() == "-") ||
                        (defText.Contains('-') && defText.IndexOf('-') == defText.Length - 1))
                    {

                        // A minus is rejected when neither bound has one, when it stands alone, or
                        // when the first minus is the last character, as in "5-".
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                    else
                    {
                        // The range values are parsed only when the maximum is not written in hex;
                        // otherwise all three stay 0 for the range check. The error flag is
                        // cleared only when no message has been set.
                        if (maximumText.ToUpper().IndexOf('X') < 0)
                        {
                            defNumber = this.Configure.ParseStringValue(defText);

                            maxNumber = this.Configure.ParseStringValue(maximumText);

                            minNumber = this.Configure.ParseStringValue(minimumText);
                        }

                        if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                        {
                            this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                        }
                    }

                    #endregion
                }
                else if (defText.Contains('@'))
                {
                    #region Verify With X@

                    // Hex text containing '@' sets no message and leaves the three numbers at 0
                    // for the range check.
                    string[] items = defText.Split('@');
                    string tempString = string.Empty;
                    foreach (var item in items)
                    {
                        tempString = tempString + item;
                    }

                    formatNumber = tempString;
                    #endregion
                }
                else if (defText.Contains('x') && !DefaultValueText.Contains('x'))
                {
                    // A lowercase 'x' is rejected when the default is not written in hex.
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else if (DefaultValueText.Contains("x") && defText.Contains("x")
                    && (defText.Length - defText.IndexOf('x') != maximumText.Length - maximumText.IndexOf('x')))
                {
                    // When both are written with an 'x', the count of characters from the 'x' to
                    // the end must match the maximum's. With a maximum of "0xFFFF" (count 5),
                    // "0x001F" passes and "0x1F" (count 3) fails.
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CHECKDIGITSAFTERXSYMBOL");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else if (defText.Length >= 2 && maximumText.Length >= 2 && minimumText.Length >= 2)
                {
                    // Otherwise the three texts are parsed as numbers for the range check. If the
                    // minimum parses larger than the maximum, both bounds are read again with
                    // ParseStringValueForVertify.
                    defNumber = this.Configure.ParseStringValue(defText);

                    maxNumber = this.Configure.ParseStringValue(maximumText);

                    minNumber = this.Configure.ParseStringValue(minimumText);

                    if (minNumber > maxNumber)
                    {
                        minNumber = this.Configure.ParseStringValueForVertify(minimumText);

                        maxNumber = this.Configure.ParseStringValueForVertify(maximumText);
                    }

                    if (defText.Length != maximumText.Length)
                    {
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                }

                // Common range check: a non-empty result from ValidateService.CheckValueRange
                // counts as out of range, but only when no earlier check left a message, so a
                // format message is never replaced by a range message.
                if (!string.IsNullOrEmpty(ValidateService.CheckValueRange(defNumber, maxNumber, minNumber))
                    && string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                {

                    // The localized out-of-range text receives a line break and the two bound
                    // texts as its format arguments.
                    this.BufferValueTextVerifyErrorMessage =
                       string.Format(
                            UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"),
                            Environment.NewLine,
                            MinimumText,
                            MaximumText);
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                {
                    this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                }
            }
            else if (this.FieldType == FieldType.ASCII ||
                this.FieldType == FieldType.Ascii_p ||
                this.FieldType == FieldType.Hexascii ||
                this.FieldType == FieldType.String ||
                this.FieldType == FieldType.AlphaPanel ||
                this.FieldType == FieldType.HexascII)
            {
                // Text-like types check length only: the character count must lie between
                // MinimumText and MaximumText read as numbers. For example, "ABC" counts 3 against
                // bounds "1" and "16".
                defNumber = Convert.ToDouble(defText.Length);
                maxNumber = Convert.ToDouble(maximumText);
                minNumber = Convert.ToDouble(minimumText);

                string message = ValidateService.CheckValueRange(defNumber, maxNumber, minNumber);

                if (!string.IsNullOrEmpty(message))
                {
                    this.BufferValueTextVerifyErrorMessage = message;
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                {
                    this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                }
            }
            else if (this.FieldType == FieldType.Selectable ||
                this.FieldType == FieldType.Directional ||
                this.FieldType == FieldType.HardwareSelect ||
                this.FieldType == FieldType.Hexadecimal ||
                this.FieldType == FieldType.RadioButton)
            {
                // Choice types accept only text that is a key of ComboboxItem; anything else, null
                // included, is a format error.
                Boolean isInComboboxItem = false;

                defText = bufferValueText;

                if (this.ComboboxItem != null &&
                    defText != null &&
                    this.ComboboxItem.ContainsKey(defText))
                {
                    isInComboboxItem = true;
                }
                else
                {
                    isInComboboxItem = false;
                }

                if (!isInComboboxItem)
                {
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                {
                    this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                }
            }
            else if (this.FieldType == FieldType.IPAddress)
            {
                // Empty or null text gives the cannot-be-empty message.
                if (string.IsNullOrEmpty(defText))
                {
                    this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                    this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                }
                else
                {
                    #region Verify with IPAddress
                    IPAddress test;
                    // Both checks are required: the pattern accepts only four dotted decimal
                    // octets from 0 to 255, and IPAddress.TryParse must also succeed. Shorthand
                    // forms that TryParse alone would accept, such as "10.1", are therefore
                    // refused.
                    bool isIp = System.Text.RegularExpressions.Regex.IsMatch(defText, "^((2[0-4]\\d|25[0-5]|[01]?\\d\\d?)\\.){3}(2[0-4]\\d|25[0-5]|[01]?\\d\\d?)$");
                    if (IPAddress.TryParse(defText, out test) && isIp)
                    {
                        byte[] defBytes = test.GetAddressBytes();
                        Array.Reverse(defBytes);
                        defNumber = BitConverter.ToUInt32(defBytes, 0);

                        // The bounds are parsed with IPAddress.Parse, which throws on text that is
                        // not an address; nothing in this method catches it.
                        byte[] maxBytes = IPAddress.Parse(maximumText).GetAddressBytes();
                        Array.Reverse(maxBytes);
                        maxNumber = BitConverter.ToUInt32(maxBytes, 0);

                        byte[] minBytes = IPAddress.Parse(minimumText).GetAddressBytes();
                        Array.Reverse(minBytes);
                        minNumber = BitConverter.ToUInt32(minBytes, 0);

                        string message = ValidateService.CheckValueRange(defNumber, maxNumber, minNumber);

                        if (!string.IsNullOrEmpty(message))
                        {
                            this.BufferValueTextVerifyErrorMessage = message;
                            this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                        }
                        else if (string.IsNullOrEmpty(this.BufferValueTextVerifyErrorMessage))
                        {
                            this.IsBufferValueTextFormatErrorOrOutOfRange = false;
                        }
                    }
                    else
                    {
                        // Text that fails either address check is a format error.
                        this.BufferValueTextVerifyErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                        this.IsBufferValueTextFormatErrorOrOutOfRange = true;
                    }
                    #endregion
                }
            }

            // The text is stored last so the setter sees the error flag just computed. With
            // isBufferValueTextVertify raised, the setter skips verification, then keeps the text
            // raw on error or parses it into BufferValue on success.
            this.isBufferValueTextVertify = true;
            this.BufferValueText = bufferValueText;
            // Cleared again because the setter leaves the flag raised when the text already equals
            // the current one; a raised flag would make the next edit skip verification.
            this.isBufferValueTextVertify = false;
        }

        #endregion
    }
}
