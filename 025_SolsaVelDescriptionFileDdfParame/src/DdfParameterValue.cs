/*
 * Wraps one parameter from a device description file and holds its current value as hex text,
 * converting between that hex form, the display text and the optionally word-swapped form used for
 * communication. Writes come through SetValue or SetCommunicationValue, which strip any 0x prefix,
 * pad to the type's width, optionally swap, and pass InRange before Value changes and raises
 * PropertyChanged. Min, Max and Default turn the description's hex limits into display strings,
 * and InRange reads those strings back to compare values. A parameter may be split into bit
 * entries whose offsets follow their order in _setList; each entry carries its own visibility and
 * enable flags, which the parameter-level Visible and Enabled setters push down, and their bits
 * are read and written inside the single Value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Language;

namespace SolsaVel.DescriptionFile.DdfParameter
{
    public sealed class DdfParameterValue : PropertyObservable, IDdfParameterValue
    {
        /// <summary>
        /// The default is applied first; Visible and Enabled are assigned only after _setList is
        /// filled because their setters push the flags down to each bit entry. An unknown Type
        /// makes GetParameterSize throw, so construction fails.
        /// </summary>
        public DdfParameterValue(IParameterInfo parameter, string moduleName, bool isNeedShowWarningMessage = true)
        {
            ComboGrpNoMap = new Dictionary<string, string>();

            Parameter = parameter;
            _moduleName = moduleName;
            _isNeedShowWarningMessage = isNeedShowWarningMessage;
            // ByteSize is the value's width in bytes and Size that width in 16-bit words, so a u8
            // parameter whose description Size is "5" gets ByteSize 5 and Size 2 after integer
            // division.
            ByteSize = GetParameterSize(parameter);
            Size = ByteSize / 2;
            // Enum.Parse throws if parameter.Field names no FieldType member, which aborts
            // construction.
            FieldType fieldType = (FieldType)Enum.Parse(typeof(FieldType), parameter.Field);
            if (fieldType == FieldType.TextEdit_UnicodeString)
            {
                // Unicode string defaults are stored as hex text of their UTF-16 bytes, two bytes
                // per character, so they match the hex form Value holds.
                var defaultValue = ByteExtension.ByteArrayToHexString(Encoding.Unicode.GetBytes(parameter.Default));
                _default = defaultValue;
            }
            else if (fieldType == FieldType.StringLan)
            {
                // LAN string defaults are encoded with the system default code page and likewise
                // stored as hex; Default decodes them back with ConvertHexStringToAnsiString.
                var defaultValue = ByteExtension.ByteArrayToHexString(Encoding.Default.GetBytes(parameter.Default));
                _default = defaultValue;
            }
            else
            {
                // Other field types keep the description's default text as given, which may carry
                // a 0x prefix; SetValue strips it.
                _default = parameter.Default;
            }
            // Applies _default through the normal range check and falls back to Parameter.Min when
            // the default is rejected.
            SetDefaultValue();

            foreach (var setN in parameter.BitParList)
            {
                // Bit entries start hidden and disabled; the Visible and Enabled assignments below
                // set them.
                _setList.Add(new BitValue { Size = setN.Size, SetN = setN.Id });
            }

            // _isVisible starts false, so this assignment raises Visible; when FieldAttr has bit
            // 0x04 the parameter and its bit entries stay hidden instead and no notification
            // fires.
            Visible = true;
            Enabled = true;
            // ResetUserComments sizes the array to the number of bit entries with at least one
            // slot; the loop blanks one slot per bit entry, so a parameter without bit entries
            // keeps its single slot null.
            ResetUserComments();
            for (var i = 0; i < _userComments.Length; ++i)
            {
                if (i >= _setList.Count)
                    break;
                _userComments[i] = String.Empty;
            }
        }

        /// <summary>
        /// Copies another instance without re-running range checks or re-encoding the default.
        /// Parameter is shared by reference, the bit entries are rebuilt as new objects, and
        /// ComboGrpNoMap and MappingInformation go through DeepClone.
        /// </summary>
        public DdfParameterValue(DdfParameterValue ddfParameterValue)
        {
            Parameter = ddfParameterValue.Parameter;
            _moduleName = ddfParameterValue._moduleName;
            _isNeedShowWarningMessage = ddfParameterValue._isNeedShowWarningMessage;
            Size = ddfParameterValue.Size;
            ByteSize = ddfParameterValue.ByteSize;
            // Enabled is assigned while _setList is still empty, so its setter touches no bit
            // entries; their Enable flags are copied one by one below. With FieldAttr bit 0x01 the
            // copy ends up disabled whatever the source had.
            Enabled = ddfParameterValue.Enabled;
            ComboGrpNoMap = ddfParameterValue.ComboGrpNoMap.DeepClone();

            // 數值
            _default = ddfParameterValue._default;
            // Value fields are copied directly, bypassing the Value setter, so no PropertyChanged
            // is raised for them.
            _value = ddfParameterValue._value;
            _isVisible = ddfParameterValue._isVisible;

            MappingInformation = ddfParameterValue.MappingInformation.DeepClone();

            foreach (var setN in ddfParameterValue._setList)
            {
                _setList.Add(new BitValue { SetN = setN.SetN, Enable = setN.Enable, Size = setN.Size, IsVisible = setN.IsVisible });
            }
            // The fresh comment array is filled slot by slot from the source, and any slot beyond
            // the source's length is left empty.
            ResetUserComments();
            for (var i = 0; i < _userComments.Length; ++i)
            {
                if (i >= ddfParameterValue._userComments.Length)
                    _userComments[i] = String.Empty;
                else
                    _userComments[i] = ddfParameterValue._userComments[i];
            }
        }

        /// <summary>
        /// One bit field inside the parameter's value: Size is its width in bits and SetN the id
        /// from the description's BitParList, plus per-field visibility and enable flags. Its
        /// offset is not stored; it is the sum of the sizes of the entries before it in _setList.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Local")]
        private sealed class BitValue
        {
            public bool IsVisible
            {
                get;
                set;
            }
            public uint Size
            {
                get;
                set;
            }
            public uint SetN
            {
                get;
                set;
            }
            public bool Enable
            {
                get;
                set;
            }
        }

        /// <summary>
        /// InRange returns this flag for values outside Min/Max, so when true such values are
        /// logged and still accepted, and when false they are rejected.
        /// </summary>
        public bool DoNotCheckRange { get; set; }

        public IParameterInfo Parameter { get; private set; }
        /// <summary>
        /// Turns the description's Min into display text: TextEdit_String gets the stripped hex
        /// unchanged, IP and MAC fields go through their address converters, and numeric types show
        /// the decimal value of the hex. A "*" in the limit or unparsable text yields the type's
        /// own minimum; for example s16 "0xFFF6" gives "-10" and u16 "*" gives "0".
        /// </summary>
        public string Min
        {
            get
            {
                var minHexValue = Parameter.Min.Replace("0x", String.Empty).Replace("0X", String.Empty);
                if (FieldType == FieldType.TextEdit_String)
                    return minHexValue;
                if (FieldType == FieldType.TextEdit_Ip || (int)FieldType == 132 || (int)FieldType == 133)
                    return minHexValue.ConvertHexStringToIpAddress();
                if (FieldType == FieldType.TextEdit_Mac)
                    return minHexValue.ConvertHexStringToMacAddress();
                if (Type == "u8")
                {
                    // An empty u8 limit yields an empty string rather than 0; InRange does not
                    // read Min for u8, which is only length-checked.
                    if (String.IsNullOrWhiteSpace(minHexValue))
                        return String.Empty;
                    byte minValue;
                    TryParseMin(minHexValue, out minValue, Byte.MinValue);
                    return minValue.ToString();
                }
                if (Type == "s16")
                {
                    short minValue;
                    TryParseMin(minHexValue, out minValue, Int16.MinValue);
                    return minValue.ToString();
                }
                if (Type == "u16")
                {
                    ushort minValue;
                    TryParseMin(minHexValue, out minValue, UInt16.MinValue);
                    return minValue.ToString();
                }
                if (Type == "s32")
                {
                    int minValue;
                    TryParseMin(minHexValue, out minValue, Int32.MinValue);
                    return minValue.ToString();
                }
                if (Type == "u32")
                {
                    uint minValue;
                    TryParseMin(minHexValue, out minValue, UInt32.MinValue);
                    return minValue.ToString();
                }
                if (Type == "fl32")
                {
                    float minValue;
                    TryParseMin(minHexValue, out minValue, Single.MinValue);
                    // Only the unbounded extreme is printed with G9, so the text parses back to
                    // exactly Single.MinValue when InRange reads it; ordinary limits use the
                    // default format.
                    if (minValue != Single.MinValue)
                        return minValue.ToString();
                    return minValue.ToString("G9");
                }
                if (Type == "fl64")
                {
                    double minValue;
                    TryParseMin(minHexValue, out minValue, Double.MinValue);
                    // G17 keeps enough digits that Double.Parse in InRange reads back exactly
                    // Double.MinValue; a shorter form can round past the range of double.
                    if (minValue != Double.MinValue)
                        return minValue.ToString();
                    return minValue.ToString("G17");
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Mirrors Min for the upper limit: a "*" or an unparsable limit yields the type's maximum,
        /// so u16 "*" shows as "65535" and InRange then accepts any u16 up to that.
        /// </summary>
        public string Max
        {
            get
            {
                var maxHexValue = Parameter.Max.Replace("0x", String.Empty).Replace("0X", String.Empty);
                if (FieldType == FieldType.TextEdit_String)
                    return maxHexValue;
                if (FieldType == FieldType.TextEdit_Ip || (int)FieldType == 132 || (int)FieldType == 133)
                    return maxHexValue.ConvertHexStringToIpAddress();
                if (FieldType == FieldType.TextEdit_Mac)
                    return maxHexValue.ConvertHexStringToMacAddress();
                if (Type == "u8")
                {
                    if (String.IsNullOrWhiteSpace(maxHexValue))
                        return String.Empty;
                    byte maxValue;
                    TryParseMax(maxHexValue, out maxValue, Byte.MaxValue);
                    return maxValue.ToString();
                }
                if (Type == "s16")
                {
                    short maxValue;
                    TryParseMax(maxHexValue, out maxValue, Int16.MaxValue);
                    return maxValue.ToString();
                }
                if (Type == "u16")
                {
                    ushort maxValue;
                    TryParseMax(maxHexValue, out maxValue, UInt16.MaxValue);
                    return maxValue.ToString();
                }
                if (Type == "s32")
                {
                    int maxValue;
                    TryParseMax(maxHexValue, out maxValue, Int32.MaxValue);
                    return maxValue.ToString();
                }
                if (Type == "u32")
                {
                    uint maxValue;
                    TryParseMax(maxHexValue, out maxValue, UInt32.MaxValue);
                    return maxValue.ToString();
                }
                if (Type == "fl32")
                {
                    float maxValue;
                    TryParseMax(maxHexValue, out maxValue, Single.MaxValue);
                    if (maxValue != Single.MaxValue)
                        return maxValue.ToString();
                    return maxValue.ToString("G9");
                }
                if (Type == "fl64")
                {
                    double maxValue;
                    TryParseMax(maxHexValue, out maxValue, Double.MaxValue);
                    if (maxValue != Double.MaxValue)
                        return maxValue.ToString();
                    return maxValue.ToString("G17");
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Renders _default much as GetValue renders Value; unlike Min, StringLan and Unicode
        /// string defaults are decoded back from the hex the constructor produced. An unparsable
        /// integer default shows as 0 because TryParse leaves default(T) in place.
        /// </summary>
        public string Default
        {
            get
            {
                var hexValue = _default.Replace("0x", String.Empty).Replace("0X", String.Empty);
                if (FieldType == FieldType.TextEdit_String)
                    return hexValue;
                if (FieldType == FieldType.StringLan)
                    return hexValue.ConvertHexStringToAnsiString();
                if (FieldType == FieldType.TextEdit_Ip || (int)FieldType == 132 || (int)FieldType == 133)
                    return hexValue.ConvertHexStringToIpAddress();
                if (FieldType == FieldType.TextEdit_Mac)
                    return hexValue.ConvertHexStringToMacAddress();
                if (FieldType == FieldType.TextEdit_UnicodeString)
                    return hexValue.ConvertHexStringToUnicodeString();
                if (Type == "u8")
                {
                    if (string.IsNullOrWhiteSpace(hexValue))
                        return String.Empty;
                    byte value;
                    TryParse(hexValue, out value);
                    return value.ToString();
                }
                if (Type == "s16")
                {
                    short value;
                    TryParse(hexValue, out value);
                    return value.ToString();
                }
                if (Type == "u16")
                {
                    ushort value;
                    TryParse(hexValue, out value);
                    return value.ToString();
                }
                if (Type == "s32")
                {
                    int value;
                    TryParse(hexValue, out value);
                    return value.ToString();
                }
                if (Type == "u32")
                {
                    uint value;
                    TryParse(hexValue, out value);
                    return value.ToString();
                }
                if (Type == "fl32")
                {
                    Single value;
                    TryParse(hexValue, out value);
                    return value.ToString();
                }
                if (Type == "fl64")
                {
                    Double value;
                    TryParse(hexValue, out value);
                    return value.ToString();
                }
                return String.Empty;
            }
        }

        public uint Size { get; set; }

        public uint ByteSize { get; set; }

        public uint Param_N
        {
            get
            {
                return Parameter.Id;
            }
        }

        /// <summary>
        /// Hex text without a 0x prefix, padded by ZeroPadding when set through
        /// SetCommunicationValue; the private setter raises PropertyChanged only when the text
        /// actually changes.
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            private set
            {
                if (_value == value) return;
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Returns the live array, so callers writing into it bypass SetUserComment and raise no
        /// change notification.
        /// </summary>
        public string[] UserComments
        {
            get
            {
                return _userComments;
            }
        }

        public IParameterDeviceMappingInformation MappingInformation
        {
            get
            {
                return _parameterDeviceMappingInformation;
            }
            set
            {
                _parameterDeviceMappingInformation = value;
                OnPropertyChanged("MappingInformation");
            }
        }

        /// <summary>
        /// FieldAttr bit 0x04 forces the parameter hidden whatever is assigned; FieldAttr is read
        /// as hex, so "05" both hides and disables it. Bit entries that differ are updated before
        /// the equality check, so they follow even when the parameter's own flag is unchanged; the
        /// parameter's Visible notification fires only on a change.
        /// </summary>
        public bool Visible
        {
            get { return _isVisible; }
            set
            {
                if ((Parameter.FieldAttr.ConvertHexStringToInt32() & 0x04) == 0x04)
                {
                    SetAllSetNVisible(false);
                    if (Visible.Equals(false))
                        return;
                    _isVisible = false;
                }
                else
                {
                    SetAllSetNVisible(value);
                    if (Visible.Equals(value))
                        return;
                    _isVisible = value;
                }
                OnPropertyChanged("Visible");

            }
        }

        /// <summary>
        /// FieldAttr bit 0x01 forces the parameter disabled. Every bit entry is set first, and the
        /// parameter's own flag and notification change only when it differs.
        /// </summary>
        public bool Enabled
        {
            get { return _isEnabled; }
            set
            {
                if ((Parameter.FieldAttr.ConvertHexStringToInt32() & 0x01) == 0x01)
                {
                    SetAllSetNEnabled(false);
                    if (Enabled.Equals(false))
                        return;
                    _isEnabled = false;
                }
                else
                {
                    SetAllSetNEnabled(value);
                    if (Enabled.Equals(value))
                        return;
                    _isEnabled = value;
                }
                OnPropertyChanged("Enabled");
            }
        }

        public Dictionary<string, string> ComboGrpNoMap { get; private set; }

        /// <summary>
        /// Parsed from Parameter.Field on every read; several checks below compare its integer
        /// value directly.
        /// </summary>
        public FieldType FieldType
        {
            get
            {
                return (FieldType)Enum.Parse(typeof(FieldType), Parameter.Field);
            }
        }

        public string Type
        {
            get
            {
                return Parameter.Type;
            }
        }

        public string Address
        {
            get
            {
                return Parameter.Address;
            }
        }

        /// <summary>
        /// Returns true exactly when setN matches a bit entry; the value text is not read.
        /// </summary>
        public bool ValidateNValue(int setN, string value)
        {
            var setValue = _setList.FirstOrDefault(x => x.SetN == setN);
            if (setValue == null)
                return false;

            return true;
        }

        /// <summary>
        /// Runs the same normalisation and range check as SetValue without storing the result.
        /// Value is saved and restored because InRange's failure path calls SetValue(_default),
        /// which would otherwise overwrite the current value; any exception, such as a null
        /// argument, gives false.
        /// </summary>
        public bool ValidateValue(string hexValue)
        {
            try
            {
                hexValue = hexValue.Replace("0x", String.Empty).Replace("0X", String.Empty);
                // Padding first means the numeric parsers and the byte-count check in InRange see
                // the full type width.
                hexValue = ZeroPadding(hexValue);
                var currentValue = Value;
                var result = InRange(ref hexValue);
                Value = currentValue;
                return result;
            }
            catch (Exception exp)
            {
                Log.Write(Level.Debug, exp.Message);
                return false;
            }
        }

        /// <summary>
        /// Entry point for writes; returns false when the text is rejected or something throws.
        /// InRange may already have reset Value to the default when it hit an exception.
        /// </summary>
        public bool SetCommunicationValue(string hexValue, bool needSwap)
        {
            try
            {
                hexValue = hexValue.Replace("0x", String.Empty).Replace("0X", String.Empty);
                hexValue = ZeroPadding(hexValue);
                // The swap runs after padding so it acts on the full-width value, and before
                // InRange so both the check and the stored Value use the swapped order.
                if (needSwap)
                    hexValue = hexValue.WordSwap();
                // InRange takes the string by ref and may shorten an overlong value, so the stored
                // text is whatever it leaves.
                if (!InRange(ref hexValue))
                    return false;
                Value = hexValue;
                return true;
            }
            catch (Exception exp)
            {
                Log.Write(Level.Debug, exp.Message);
                return false;
            }
        }

        /// <summary>
        /// Same as SetCommunicationValue without swapping; SetDefaultValue and InRange's failure
        /// path write through it.
        /// </summary>
        public bool SetValue(string hexValue)
        {
            return SetCommunicationValue(hexValue, false);
        }

        /// <summary>
        /// Converts the stored hex into the text shown to users, choosing by field type first and
        /// by numeric Type last; text forms trim trailing NUL characters left by fixed-width
        /// padding.
        /// </summary>
        public string GetValue()
        {
            var hexValue = Value.Replace("0x", String.Empty).Replace("0X", String.Empty);
            if (FieldType == FieldType.TextEdit_String)
                return hexValue;
            if (FieldType == FieldType.StringLan || FieldType == FieldType.Memo_String || (int)FieldType == 140)
            {
                return hexValue.ConvertHexStringToAnsiString().TrimEnd('\0');
            }
            if (FieldType == FieldType.TextEdit_Ip || (int)FieldType == 132 || (int)FieldType == 133)
                return hexValue.ConvertHexStringToIpAddress();
            if (FieldType == FieldType.TextEdit_Mac)
                return hexValue.ConvertHexStringToMacAddress();
            if (FieldType == FieldType.TextEdit_Password_Base64)
            {
                //因為使用者如果不輸入任何字串 ,在web UI 上會是空字串 ,這時候回去按照規則轉base64 會是ABC string.
                //按照base64規則 當空字串不做轉換的時候 會是一個0的byte[] 造成在方法ByteArrayToHexString
                string asss;
                 try
                {
                    // Zero bytes are dropped before decoding, so right-padding from ZeroPadding
                    // does not reach the Base64 decoder; the remaining ASCII is Base64 text whose
                    // decoded bytes are read as ASCII again, and invalid Base64 lands in the
                    // catch.
                    var Array = hexValue.ConvertHexStringToBytes().Where(x => x != 0);
                    var bytes = Array.ToArray();
                    string bytesToHexString = Encoding.ASCII.GetString(bytes);
                     asss = Encoding.ASCII.GetString(Convert.FromBase64String(bytesToHexString));
                }
                catch (Exception)
                {
                   return String.Empty;
                }
                return asss;
            }
            if (FieldType == FieldType.TextEdit_UnicodeString)
            {
                return hexValue.ConvertHexStringToUnicodeString().TrimEnd('\0');
            }
            if (FieldType == FieldType.STRING_L || (int)FieldType == 138)
            {
                // For module names containing any of these substrings, the STRING_L text is itself
                // Base64: it is decoded and the bytes read with the system default code page, and
                // bad Base64 yields an empty string. Other modules get the plain text.
                if (_moduleName.Contains("500") || _moduleName.Contains("510") || _moduleName.Contains("520") || _moduleName.Contains("530"))
                {
                    string tmp = string.Empty;
                    try
                    {
                        byte[] temp = Convert.FromBase64String(hexValue.ConvertHexStringToAnsiString().TrimEnd('\0'));
                         tmp = Encoding.Default.GetString(temp);
                    }
                    catch (Exception)
                    {
                        tmp = string.Empty;
                    }

                    return tmp;
                }
                return hexValue.ConvertHexStringToAnsiString().TrimEnd('\0');
            }
            if (FieldType == FieldType.STRINGG || (int)FieldType == 139)
            {
                return hexValue.ConvertHexStringToAnsiString().TrimEnd('\0');
            }
            // Fields with this type code show the raw hex unchanged.
            if ((int)FieldType == 129)
                return hexValue;
            // Integer types parse the hex as two's complement in their own width, so s16 "FFFE"
            // shows "-2"; unparsable text shows 0.
            if (Type == "u8")
            {
                byte value;
                TryParse(hexValue, out value);
                return value.ToString();
            }
            if (Type == "s16")
            {
                short value;
                TryParse(hexValue, out value);
                return value.ToString();
            }
            if (Type == "u16")
            {
                ushort value;
                TryParse(hexValue, out value);
                return value.ToString();
            }
            if (Type == "s32")
            {
                int value;
                TryParse(hexValue, out value);
                return value.ToString();
            }
            if (Type == "u32")
            {
                uint value;
                TryParse(hexValue, out value);
                return value.ToString();
            }
            if (Type == "fl32")
            {
                Single value;
                TryParse(hexValue, out value);
                // The custom format avoids exponent notation and shows up to 17 decimals, so
                // 1.5E-05 prints as "0.000015".
                return value.ToString("0.#################");
            }
            if (Type == "fl64")
            {
                Double value;
                TryParse(hexValue, out value);
                return value.ToString("0.#################");
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns the stored hex for transmission, word-swapped when requested;
        /// SetCommunicationValue with the same flag accepts that form back.
        /// </summary>
        public string GetCommunicationValue(bool needSwap)
        {
            var hexValue = Value.Replace("0x", String.Empty).Replace("0X", String.Empty);
            if (needSwap)
                return hexValue.WordSwap();
            return hexValue;
        }

        /// <summary>
        /// An index past the array raises ArgumentException; a negative index fails in the array
        /// access itself.
        /// </summary>
        public void SetUserComment(int i, string comment)
        {
            if (i >= _userComments.Length)
                throw new ArgumentException();
            _userComments[i] = comment;
            OnPropertyChanged("UserComments");
        }

        /// <summary>
        /// A bit entry is reported hidden when it is unknown, when its BitParList FieldAttr has bit
        /// 0x01 set, or when its own flag is false. Note the per-bit masks differ from the
        /// parameter-level ones: 0x01 hides and 0x02 disables here.
        /// </summary>
        public bool IsSetNVisible(int setN)
        {
            var setValue = _setList.FirstOrDefault(x => x.SetN == setN);
            if (setValue == null)
                return false;
            var bitPar = Parameter.BitParList.FirstOrDefault(x => x.Id == setN);
            if (!String.IsNullOrWhiteSpace(bitPar.FieldAttr) && (bitPar.FieldAttr.ConvertHexStringToInt32() & 1) == 1)
                return false;
            return setValue.IsVisible;
        }

        /// <summary>
        /// FieldAttr bit 0x01 on the bit definition forces the entry hidden. The finally block
        /// raises Visible on every call, including for an unknown setN and forced cases, so
        /// bindings recheck IsSetNVisible.
        /// </summary>
        public void SetSetNVisible(int setN, bool visible)
        {
            try
            {
                var setValue = _setList.FirstOrDefault(x => x.SetN == setN);
                if (setValue == null)
                    return;
                var bitPar = Parameter.BitParList.FirstOrDefault(x => x.Id == setN);
                if (!String.IsNullOrWhiteSpace(bitPar.FieldAttr) && (bitPar.FieldAttr.ConvertHexStringToInt32() & 1) == 1)
                {
                    setValue.IsVisible = false;
                    return;
                }
                setValue.IsVisible = visible;
            }
            finally
            {
                OnPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// Skips entries already at the requested state, so only changed entries raise a Visible
        /// notification through SetSetNVisible.
        /// </summary>
        public void SetAllSetNVisible(bool visible)
        {
            foreach (var setN in _setList)
            {
                if (setN.IsVisible == visible)
                    continue;
                SetSetNVisible((int)setN.SetN, visible);
            }
        }

        /// <summary>
        /// FieldAttr bit 0x02 on the bit definition reports the entry disabled regardless of its
        /// own flag.
        /// </summary>
        public bool IsSetNEnable(int setN)
        {
            var setValue = _setList.FirstOrDefault(x => x.SetN == setN);
            if (setValue == null)
                return false;
            var bitPar = Parameter.BitParList.FirstOrDefault(x => x.Id == setN);
            if (!String.IsNullOrWhiteSpace(bitPar.FieldAttr) && (bitPar.FieldAttr.ConvertHexStringToInt32() & 2) == 2)
                return false;
            return setValue.Enable;
        }

        /// <summary>
        /// Raises no notification, unlike SetSetNVisible.
        /// </summary>
        public void SetSetNEnable(int setN, bool enable)
        {
            var setValue = _setList.FirstOrDefault(x => x.SetN == setN);
            if (setValue == null)
                return;
            var bitPar = Parameter.BitParList.FirstOrDefault(x => x.Id == setN);
            if (!String.IsNullOrWhiteSpace(bitPar.FieldAttr) && (bitPar.FieldAttr.ConvertHexStringToInt32() & 2) == 2)
            {
                setValue.Enable = false;
            }
            setValue.Enable = enable;
        }

        /// <summary>
        /// Applies to each entry, with no skip for unchanged ones.
        /// </summary>
        public void SetAllSetNEnabled(bool enable)
        {
            foreach (var setN in _setList)
            {
                SetSetNEnable((int)setN.SetN, enable);
            }
        }

        /// <summary>
        /// The offset is the sum of the sizes of the entries before setN in _setList; with sizes 4,
        /// 2 and 3 the third entry starts at bit 6. The loop ends because the FirstOrDefault check
        /// already proved setN is in the list. Value is read as a 32-bit integer, GetRangeValue
        /// receives the offset and width, and the result is returned as uppercase hex without
        /// padding.
        /// </summary>
        public string GetSetNValue(int setN)
        {
            var setValue = _setList.FirstOrDefault(x => x.SetN == setN);
            if (setValue == null)
                return string.Empty;
            uint offset = 0;
            for (var i = 0; setN != _setList[i].SetN; ++i)
            {
                offset += _setList[i].Size;
            }
            return $"{((Value.ConvertHexStringToInt32()).GetRangeValue((int)offset, (int)setValue.Size)):X}";

        }

        /// <summary>
        /// Same offset computation as GetSetNValue; an unknown setN returns 0, the same as the
        /// first entry's offset.
        /// </summary>
        public uint GetSetNOffset(int setN)
        {
            var setValue = _setList.FirstOrDefault(x => x.SetN == setN);
            if (setValue == null)
                return 0;
            uint offset = 0;
            for (var i = 0; setN != _setList[i].SetN; ++i)
            {
                offset += _setList[i].Size;
            }

            return offset;

        }

        /// <summary>
        /// Clears the field's bits in Value and ORs in the new value shifted to its offset: Value
        /// "FF", offset 4, width 2 and value "1" clear bits 4 and 5 to give 0xCF, then OR 0x10 for
        /// "DF". The result goes straight to Value, without padding or range check.
        /// </summary>
        public void SetSetNValue(int setN, string value)
        {
            var setValue = _setList.FirstOrDefault(x => x.SetN == setN);
            if (setValue == null)
                return;
            uint offset = 0;
            for (var i = 0; setN != _setList[i].SetN; ++i)
            {
                offset += _setList[i].Size;
            }

            var ivalue = Value.ConvertHexStringToInt32();
            for (var i = offset; i < offset + setValue.Size; ++i)
            {
                ivalue &= ~(1 << (int)i);
            }
            Value = $"{(ivalue | (value.ConvertHexStringToInt32() << (int)offset)):X}";
        }

        /// <summary>
        /// Goes through the Enabled setter, so each bit entry is disabled too.
        /// </summary>
        public void LockParameter()
        {
            Enabled = false;
        }

        /// <summary>
        /// Returns true in every case, so callers cannot tell whether the default or the Min
        /// fallback was accepted. The fallback passes Parameter.Min's raw text, not the Min display
        /// string.
        /// </summary>
        public bool SetDefaultValue()
        {
            var result = SetValue(_default);
            if (!result)
                SetValue(Parameter.Min);
            return true;
        }

        /// <summary>
        /// Replaces the array, discarding all comments, and raises UserComments; the new slots are
        /// null until written.
        /// </summary>
        public void ResetUserComments()
        {
            _userComments = new string[Math.Max(1, _setList.Count)];
            OnPropertyChanged("UserComments");
        }

        /// <summary>
        /// Decides whether hexValue fits this parameter, checking by field type first and numeric
        /// Type last. Out-of-range values are logged and the result is DoNotCheckRange, so that
        /// flag decides acceptance; an unknown Type returns false. Any exception is logged, Value
        /// is reset to the default, and false is returned.
        /// </summary>
        private bool InRange(ref string hexValue)
        {
            try
            {
                var size = hexValue.ConvertHexStringToBytes().Count();
                // An overlong value is logged and cut by ref to Size*2 characters starting after
                // the surplus leading bytes, so the caller stores the shortened text.
                if (size > ByteSize)
                {
                    Log.Write(Level.Debug, $"Param-{Param_N} {Parameter.Name} val: {hexValue} 長度 {size} 超過 {ByteSize}");
                    hexValue = hexValue.Substring((int)(size - ByteSize) * 2, (int)Size * 2);
                }

                // Here Min and Max return the raw stripped hex, so they are parsed as hex with
                // TryParseMin and TryParseMax, and "*" or bad text falls back to the type's
                // extreme. Types other than the four integers are decided by DoNotCheckRange
                // alone.
                if (FieldType == FieldType.TextEdit_String)
                {
                    if (Type == "s16")
                    {
                        short maxValue;
                        short minValue;
                        short value;
                        TryParse(hexValue, out value);
                        TryParseMin(Min, out minValue, Int16.MinValue);
                        TryParseMax(Max, out maxValue, Int16.MaxValue);
                        if (value < minValue || value > maxValue)
                        {
                            WriteOutOfRangeLog(value.ToString(), minValue.ToString(), maxValue.ToString());
                            return DoNotCheckRange;
                        }
                        return true;
                    }
                    if (Type == "u16")
                    {
                        ushort maxValue;
                        ushort minValue;
                        ushort value;
                        TryParse(hexValue, out value);
                        TryParseMin(Min, out minValue, UInt16.MinValue);
                        TryParseMax(Max, out maxValue, UInt16.MaxValue);
                        if (value < minValue || value > maxValue)
                        {
                            WriteOutOfRangeLog(value.ToString(), minValue.ToString(), maxValue.ToString());
                            return DoNotCheckRange;
                        }
                        return true;
                    }
                    if (Type == "s32")
                    {
                        int maxValue;
                        int minValue;
                        int value;
                        TryParse(hexValue, out value);
                        TryParseMin(Min, out minValue, Int32.MinValue);
                        TryParseMax(Max, out maxValue, Int32.MaxValue);
                        if (value < minValue || value > maxValue)
                        {
                            WriteOutOfRangeLog(value.ToString(), minValue.ToString(), maxValue.ToString());
                            return DoNotCheckRange;
                        }
                        return true;
                    }
                    if (Type == "u32")
                    {
                        uint maxValue;
                        uint minValue;
                        uint value;
                        TryParse(hexValue, out value);
                        TryParseMin(Min, out minValue, UInt32.MinValue);
                        TryParseMax(Max, out maxValue, UInt32.MaxValue);
                        if (value < minValue || value > maxValue)
                        {
                            WriteOutOfRangeLog(value.ToString(), minValue.ToString(), maxValue.ToString());
                            return DoNotCheckRange;
                        }
                        return true;
                    }
                    return DoNotCheckRange;
                }

                // IP limits and the value are compared as unsigned integers built from the address
                // text.
                if (FieldType == FieldType.TextEdit_Ip || (int)FieldType == 132 || (int)FieldType == 133)
                {
                    var minIpValue = Min.IpAddressStringToUint();
                    var maxIpValue = Max.IpAddressStringToUint();
                    var value = hexValue.ConvertHexStringToIpAddress().IpAddressStringToUint();
                    if (value < minIpValue || value > maxIpValue)
                    {
                        Log.Write(Level.Debug, _moduleName + " ParamN:" + Param_N + " " + Parameter.Name + ": " + Message.SizeOutOfRange);
                        return DoNotCheckRange;
                    }
                    return true;
                }

                if (FieldType == FieldType.Combobox || FieldType == FieldType.Combobox_NoRepeat)
                {
                    string tmpHexValue = hexValue;
                    // A value is accepted if some combo entry's Index equals its decimal form,
                    // otherwise if it is below the entry count. With entries indexed "0", "1" and
                    // "5", value "05" matches by Index, "02" passes because 2 is below 3, and "04"
                    // is out of range.
                    if (Parameter.ComboParList.Any(x => x.Index == tmpHexValue.ConvertHexStringToInt32().ToString()))
                        return true;
                    if (hexValue.ConvertHexStringToInt32() >= Parameter.ComboParList.Count)
                    {
                        WriteOutOfRangeLog(hexValue.ConvertHexStringToInt32().ToString(), "0", Parameter.ComboParList.Count.ToString());
                        return DoNotCheckRange;
                    }
                    return true;
                }

                // These field types are accepted without any check.
                if (FieldType == FieldType.Group || FieldType == FieldType.TextEdit_Mac || FieldType == FieldType.Memo_String ||
                    FieldType == FieldType.TextEdit_Password_Base64 || (int)FieldType == 29 ||
                    FieldType == FieldType.ObjectReference || FieldType == FieldType.DiscoverDevice ||
                    FieldType == FieldType.PortmappingButton || FieldType == FieldType.PortmappingButtonEX ||
                    FieldType == FieldType.LookUpEDS_Button || FieldType == FieldType.upButton)
                    return true;
                if (FieldType == FieldType.Combobox_TimeZone)
                {
                    // Time-zone indexes must be below the length of the shared time-zone name
                    // table.
                    if (hexValue.ConvertHexStringToInt32() >=
                        SolsaVel.Define.Protocol.HWCONFIG.TimeZone.TimeZoneENGArray.Count())
                    {
                        WriteOutOfRangeLog(hexValue.ConvertHexStringToInt32().ToString(), "0",
                            Parameter.ComboParList.Count.ToString());
                        return DoNotCheckRange;
                    }

                    return true;
                }

                if (Type == "u8")
                {
                    // u8 values are only checked for length. This compares the byte count with
                    // ByteSize.
                    if (hexValue.ConvertHexStringToBytes().Length > ByteSize)
                    {
                        Log.Write(Level.Debug, _moduleName + " ParamN:" + Param_N + " " + Parameter.Name + ": " + Message.SizeOutOfRange);
                        return DoNotCheckRange;
                    }
                    return true;
                }
                if (Type == "s16")
                {
                    short value;
                    TryParse(hexValue, out value);
                    // Min and Max here are decimal display strings, so Parse reads them with the
                    // current culture; an unparsable limit throws and lands in the catch below.
                    var minValue = short.Parse(Min);
                    var maxValue = short.Parse(Max);
                    if (value < minValue || value > maxValue)
                    {
                        WriteOutOfRangeLog(value.ToString(), minValue.ToString(), maxValue.ToString());
                        return DoNotCheckRange;
                    }
                    return true;
                }
                if (Type == "u16")
                {
                    ushort value;
                    TryParse(hexValue, out value);
                    var minValue = ushort.Parse(Min);
                    var maxValue = ushort.Parse(Max);
                    if (value < minValue || value > maxValue)
                    {
                        WriteOutOfRangeLog(value.ToString(), minValue.ToString(), maxValue.ToString());
                        return DoNotCheckRange;
                    }
                    return true;
                }
                if (Type == "s32")
                {
                    int value;
                    TryParse(hexValue, out value);
                    var minValue = Int32.Parse(Min);
                    var maxValue = Int32.Parse(Max);
                    if (value < minValue || value > maxValue)
                    {
                        WriteOutOfRangeLog(value.ToString(), minValue.ToString(), maxValue.ToString());
                        return DoNotCheckRange;
                    }
                    return true;
                }
                if (Type == "u32")
                {
                    uint value;
                    TryParse(hexValue, out value);
                    var minValue = UInt32.Parse(Min);
                    var maxValue = UInt32.Parse(Max);
                    if (value < minValue || value > maxValue)
                    {
                        WriteOutOfRangeLog(value.ToString(), minValue.ToString(), maxValue.ToString());
                        return DoNotCheckRange;
                    }
                    return true;
                }
                if (Type == "fl32")
                {
                    Single value;
                    TryParse(hexValue, out value);
                    // Float limits are text that Min and Max formatted in the current culture, and
                    // Parse reads them back with that same culture.
                    var minValue = Single.Parse(Min);
                    var maxValue = Single.Parse(Max);
                    if (value < minValue || value > maxValue)
                    {
                        WriteOutOfRangeLog(value.ToString(CultureInfo.CurrentCulture), minValue.ToString(CultureInfo.CurrentCulture), maxValue.ToString(CultureInfo.CurrentCulture));
                        return DoNotCheckRange;
                    }
                    return true;
                }
                if (Type == "fl64")
                {
                    Double value;
                    TryParse(hexValue, out value);
                    var minValue = Double.Parse(Min);
                    var maxValue = Double.Parse(Max);
                    if (value < minValue || value > maxValue)
                    {
                        WriteOutOfRangeLog(value.ToString(CultureInfo.CurrentCulture), minValue.ToString(CultureInfo.CurrentCulture), maxValue.ToString(CultureInfo.CurrentCulture));
                        return DoNotCheckRange;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // Failure path: the value is reread as an IEEE 754 double only for the log, the
                // parameter is reset through SetValue(_default), and false is returned. An
                // exception thrown here, such as Double.Parse on a non-numeric Min, propagates to
                // the caller's own catch.
                Log.Write(Level.Error, _moduleName + " ParamN:" + Param_N + " " + Parameter.Name + ": " + Message.SetParamValueFail);
                var value = hexValue.ConvertIEEE754HexStringToDouble();
                var minValue = Double.Parse(Min);
                var maxValue = Double.Parse(Max);
                WriteOutOfRangeLog(value.ToString(CultureInfo.CurrentCulture), minValue.ToString(CultureInfo.CurrentCulture), maxValue.ToString(CultureInfo.CurrentCulture));
                SetValue(_default);
                return false;
            }
        }

        /// <summary>
        /// Numeric types are left-padded to their full hex width, so "1F" for u16 becomes "001F".
        /// u8 data is right-padded to 2*ByteSize characters, so the bytes keep their leading position.
        /// </summary>
        private string ZeroPadding(string hexValue)
        {
            if (Type == "u8")
                return hexValue.PadRight(2 * (int)ByteSize, '0');
            if (Type == "s16")
                return hexValue.PadLeft(4, '0');
            if (Type == "u16")
                return hexValue.PadLeft(4, '0');
            if (Type == "s32")
                return hexValue.PadLeft(8, '0');
            if (Type == "u32")
                return hexValue.PadLeft(8, '0');
            if (Type == "fl32")
                return hexValue.PadLeft(8, '0');
            if (Type == "fl64")
                return hexValue.PadLeft(16, '0');
            return hexValue;
        }

        /// <summary>
        /// u8 parameters are byte arrays whose length comes from the description's Size; other
        /// types have fixed widths, and any other Type throws NotImplementedException.
        /// </summary>
        private uint GetParameterSize(IParameterInfo parameter)
        {
            if (parameter.Type == "u8")
                return uint.Parse(parameter.Size);
            if (parameter.Type == "s16")
                return 2;
            if (parameter.Type == "u16")
                return 2;
            if (parameter.Type == "s32")
                return 4;
            if (parameter.Type == "u32")
                return 4;
            if (parameter.Type == "fl32")
                return 4;
            if (parameter.Type == "fl64")
                return 8;
            throw new NotImplementedException();
        }

        /// <summary>
        /// Logging only; suppressed when the instance was built with isNeedShowWarningMessage
        /// false.
        /// </summary>
        private void WriteOutOfRangeLog(string value, string min, string max)
        {
            if (!_isNeedShowWarningMessage)
            {
                return;
            }
            Log.Write(Level.Debug, _moduleName + " Param-" + Param_N + ": " + Parameter.Name + " Min:" + min + " Max:" + max + " Value:" + value + " " + Message.OutOfRange);
        }

        /// <summary>
        /// Parses hex into T. Integer types use HexNumber with the invariant culture, which reads
        /// the digits as the type's raw bits, so "FFFFFFFF" gives -1 as int and 4294967295 as uint.
        /// A failure leaves value at default(T) and is logged; an unsupported T throws.
        /// </summary>
        private bool TryParse<T>(string hexValue, out T value)
        {
            value = default(T);
            var result = false;
            Type t = typeof(T);
            if (t == typeof(byte))
            {
                byte tempValue;
                result = Byte.TryParse(hexValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat, out tempValue);
                if (result)
                    value = (T)Convert.ChangeType(tempValue, typeof(T));
            }
            else if (t == typeof(short))
            {
                short tempValue;
                result = Int16.TryParse(hexValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat, out tempValue);
                if (result)
                    value = (T)Convert.ChangeType(tempValue, typeof(T));
            }
            else if (t == typeof(ushort))
            {
                ushort tempValue;
                result = UInt16.TryParse(hexValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat, out tempValue);
                if (result)
                    value = (T)Convert.ChangeType(tempValue, typeof(T));
            }
            else if (t == typeof(int))
            {
                int tempValue;
                result = Int32.TryParse(hexValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat, out tempValue);
                if (result)
                    value = (T)Convert.ChangeType(tempValue, typeof(T));
            }
            else if (t == typeof(uint))
            {
                uint tempValue;
                result = UInt32.TryParse(hexValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture.NumberFormat, out tempValue);
                if (result)
                    value = (T)Convert.ChangeType(tempValue, typeof(T));
            }
            else if (t == typeof(float))
            {
                // Floats are decoded from their IEEE 754 bit pattern; value is set even when the
                // check fails, and result only tells whether the decoded number prints back to
                // parseable text.
                var tempValue = hexValue.ConvertIEEE754HexStringToFloat();
                float output;
                result = float.TryParse(tempValue.ToString(), out output);
                value = (T)Convert.ChangeType(tempValue, typeof(T));
            }
            else if (t == typeof(double))
            {
                var tempValue = hexValue.ConvertIEEE754HexStringToDouble();
                double output;
                // G17 keeps the double's full precision for the round-trip test.
                result = double.TryParse(tempValue.ToString("G17"), out output);
                value = (T)Convert.ChangeType(tempValue, typeof(T));
            }
            else
            {
                throw new NotImplementedException("Not defined data type:" + t);
            }
            if (result == false)
            {
                Log.Write(Level.Debug, $"{t}.TryParse() failed: {hexValue}");
            }
            return result;
        }

        /// <summary>
        /// A "*" anywhere means unbounded: value becomes defaultValue, which callers pass as the
        /// type's minimum, and true is returned. A failed parse also leaves defaultValue but
        /// returns false.
        /// </summary>
        private bool TryParseMin<T>(string hexValue, out T value, T defaultValue = default(T))
        {
            value = defaultValue;
            if (hexValue.Contains("*"))
            {
                return true;
            }
            T tempValue;
            var result = TryParse(hexValue, out tempValue);
            if (result)
                value = tempValue;
            return result;
        }

        /// <summary>
        /// Same as TryParseMin; callers pass the type's maximum as defaultValue.
        /// </summary>
        private bool TryParseMax<T>(string hexValue, out T value, T defaultValue = default(T))
        {
            value = defaultValue;
            if (hexValue.Contains("*"))
            {
                return true;
            }
            T tempValue;
            var result = TryParse(hexValue, out tempValue);
            if (result)
                value = tempValue;
            return result;
        }

        /// <summary>
        /// Bit entries in description order; that order defines each entry's bit offset.
        /// </summary>
        private readonly List<BitValue> _setList = new List<BitValue>();
        private readonly string _moduleName;
        /// <summary>
        /// Default in the form SetValue accepts: hex for Unicode and LAN strings, the description's
        /// text otherwise.
        /// </summary>
        private readonly string _default;
        private readonly bool _isNeedShowWarningMessage;
        private string _value;
        /// <summary>
        /// One slot per bit entry, with at least one slot.
        /// </summary>
        private string[] _userComments;
        private bool _isVisible;
        private bool _isEnabled;
        private IParameterDeviceMappingInformation _parameterDeviceMappingInformation;
    }
}
