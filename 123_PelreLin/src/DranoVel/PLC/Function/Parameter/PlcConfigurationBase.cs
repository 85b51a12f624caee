using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DDF.Parser;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// Holds one controller parameter's limits, type and display kind, and converts between the raw
    /// number kept in the buffer and the text shown to the user.
    /// </summary>
    public class PlcConfigurationBase : IDisposable
    {
        #region Constants

        /// <summary>
        /// config node name
        /// </summary>
        public const string NODE_NAME = "Config";

        /// <summary>
        /// Ddf node name
        /// </summary>
        public const string DDF_ID = "DdfId";

        #region bit

        /// <summary>
        /// when parameter value should not use split char '-' to split id and parameter
        /// exist in AS Setting parameter config protocol item id
        /// </summary>
        public const string NONEED_NUM_CHAR = "-";

        /// <summary>
        /// Split char
        /// </summary>
        public const char PARAM_SPLIT_CHAR = '-';

        /// <summary>
        /// Bit prameter Split char
        /// </summary>
        public const char BITPARAM_SPLIT_CHAR = '.';
        #endregion

        /// <summary>
        /// Parameter
        /// </summary>
        protected const ushort PARAMETER = 0;

        /// <summary>
        /// Read only
        /// </summary>
        protected const ushort READONLY = 1;

        /// <summary>
        /// Read and write
        /// </summary>
        protected const ushort READWRITE = 2;

        /// <summary>
        /// Hide
        /// </summary>
        protected const ushort HIDE = 4;

        /// <summary>
        /// Reference
        /// </summary>
        protected const ushort REFERENCE = 8;

        /// <summary>
        /// Associate
        /// </summary>
        protected const ushort ASSOCIATE = 16;

        /// <summary>
        /// Extend
        /// </summary>
        protected const ushort EXTEND = 32;

        /// <summary>
        ///  Not parameter
        /// </summary>
        protected const ushort NOTPARAMETER = 64;

        /// <summary>
        /// Bit Visible
        /// </summary>
        protected const ushort BIT_VISIBLE = 0;

        /// <summary>
        /// Bit Invisible
        /// </summary>
        protected const ushort BIT_INVISIBLE = 1;

        /// <summary>
        /// Bit ReadOnly
        /// </summary>
        protected const ushort BIT_READONLY = 2;
        #endregion//Constants

        #region Properties

        /// <summary>
        /// Gets or sets id.
        /// </summary>
        /// <value>The id.</value>
        public virtual String Id { get; internal set; }

        /// <summary>
        /// Gets or sets index.
        /// </summary>
        /// <value>The index.</value>
        public virtual Int32 Idx { get; internal set; }

        /// <summary>
        /// Gets or sets unit.
        /// </summary>
        /// <value>The unit.</value>
        public virtual String Unit { get; internal set; }

        /// <summary>
        /// Gets or sets description.
        /// </summary>
        /// <value>The description.</value>
        public virtual String Description { get; internal set; }

        /// <summary>
        /// Gets or sets access.
        /// </summary>
        /// <value>The access.</value>
        public virtual Int32 ParamRW_Item { get; internal set; }

        /// <summary>
        /// Gets or sets the name of the label.
        /// </summary>
        /// <value>The name of the label.</value>
        public virtual String LabelName { get; internal set; }

        /// <summary>
        /// Gets or sets the default.
        /// </summary>
        /// <value>The default.</value>
        public virtual Double Default { get; internal set; }

        /// <summary>
        /// Gets or sets the default value text.
        /// </summary>
        /// <value>The default value text.</value>
        public virtual String DefaultValueText { get; internal set; }

        /// <summary>
        /// Gets or sets the minimum.
        /// </summary>
        /// <value>The minimum.</value>
        public virtual Double Minimum { get; internal set; }

        /// <summary>
        /// Gets or sets the minimum text.
        /// </summary>
        /// <value>The minimum text.</value>
        public virtual String MinimumText { get; internal set; }

        /// <summary>
        /// Gets or sets the maximum.
        /// </summary>
        /// <value>The maximum.</value>
        public virtual Double Maximum { get; internal set; }

        /// <summary>
        /// Gets or sets the maximum text.
        /// </summary>
        /// <value>The maximum text.</value>
        public virtual String MaximumText { get; internal set; }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public virtual Int32 Address { get; internal set; }

        /// <summary>
        /// Gets or sets the address text.
        /// </summary>
        /// <value>The address text.</value>
        public virtual String AddressText { get; internal set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public virtual String Type { get; internal set; }

        /// <summary>
        /// Gets or sets the type of the parameter.
        /// </summary>
        /// <value>The type of the parameter.</value>
        public virtual ParameterType ParameterType { get; internal set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        public virtual Int32 Size { get; internal set; }

        /// <summary>
        /// Gets or sets the type of the field.
        /// </summary>
        /// <value>The type of the field.</value>
        public virtual FieldType FieldType { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is field type string.
        /// </summary>
        /// <value><c>true</c> if this instance is field type string; otherwise, <c>false</c>.</value>
        public virtual Boolean IsFieldTypeString { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is field type password.
        /// </summary>
        /// <value><c>true</c> if this instance is field type password; otherwise, <c>false</c>.</value>
        public virtual Boolean IsFieldTypePassword { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is field type combo box.
        /// </summary>
        /// <value><c>true</c> if this instance is field type combo box; otherwise, <c>false</c>.</value>
        public virtual Boolean IsFieldTypeComboBox { get; internal set; }

        /// <summary>
        /// 取得此 Property是否為 IP Addtess 型態
        /// </summary>
        public virtual Boolean IsFieldTypeIPAddress { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is field type register combo box.
        /// </summary>
        /// <value><c>true</c> if this instance is field type register combo box; otherwise, <c>false</c>.</value>
        public virtual Boolean IsFieldTypeRegisterComboBox { get; internal set; }

        /// <summary>
        /// 取得此Property是否為暫存器態態的下拉選單
        /// </summary>
        public virtual Boolean IsFieldTypeRegisterStateComboBox { get; internal set; }

        /// <summary>
        /// Gets or sets the name of the hlp link file.
        /// </summary>
        /// <value>The name of the hlp link file.</value>
        public virtual String HlpLinkFileName { get; internal set; }

        /// <summary>
        /// Gets or sets the hlp link file page.
        /// </summary>
        /// <value>The hlp link file page.</value>
        public virtual Int32 HlpLinkFilePage { get; internal set; }

        /// <summary>
        /// 取得或設定下拉選單的項目
        /// Key: Text, Value: Item
        /// </summary>
        public virtual Dictionary<String, Object> ComboboxItemSpec { get; }

        /// <summary>
        /// Gets or sets the field attribute.
        /// </summary>
        /// <value>The field attribute.</value>
        public virtual Int16 FieldAttribute { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is hidden parameter.
        /// </summary>
        /// <value><c>true</c> if this instance is hidden parameter; otherwise, <c>false</c>.</value>
        public virtual Boolean IsHiddenParameter
        {
            // && binds tighter than ||. So a parameter is hidden if it is a label, or if it is a
            // top-level parameter whose attribute equals HIDE, or if it is a bit child whose
            // attribute equals BIT_INVISIBLE. Bit children use their own attribute scale, where 1
            // means invisible, while for a top-level parameter 1 is READONLY.
            get { return (this.FieldType == FieldType.Label) || !this.IsBitParmeterChildren && FieldAttribute == PlcConfigurationBase.HIDE || (this.IsBitParmeterChildren && FieldAttribute == PlcConfigurationBase.BIT_INVISIBLE); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
        public virtual Boolean IsReadOnly
        {
            // Compares by equality, not as a bit mask. An attribute that combines flags, such as
            // READONLY | HIDE (5), does not count as read-only here. READWRITE (2) counts as
            // read-only, as in the TC and servo configurations, and is left out of downloads.
            get { return FieldAttribute == PlcConfigurationBase.READONLY || FieldAttribute == PlcConfigurationBase.READWRITE; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is unsign.
        /// </summary>
        /// <value><c>true</c> if this instance is unsign; otherwise, <c>false</c>.</value>
        public virtual Boolean IsUnsign
        {
            // Only these three unsigned kinds count. DWORD is not among them, even though its hex
            // form is parsed through Int64.
            get { return (this.ParameterType == ParameterType.UBYTE) || (this.ParameterType == ParameterType.UShort) || (this.ParameterType == ParameterType.UInt); }
        }

        /// <summary>
        /// 傳回此參數是否為Bit的子參數
        /// </summary>
        public virtual Boolean IsBitParmeterChildren
        {
            // An Id holding the bit split char marks a bit child, as in "12.3". A null Id throws
            // here.
            get { return this.Id.Contains(BITPARAM_SPLIT_CHAR); }
        }

        /// <summary>
        /// Gets or sets the combobox Item.
        /// </summary>
        /// <value>The combobox Item. Key: Text, Value: Item.</value>
        public virtual Dictionary<String, Object> ComboboxItem { get; }

        /// <summary>
        /// 取得或設定下拉選單的項目
        /// </summary>
        public virtual List<(String Name, Object Value, string GrpNo)> ComboboxItemWithGrpNo { get; }

        /// <summary>
        /// 取得或設定核取方塊的名稱
        /// </summary>
        public virtual string CheckboxName { get; internal set; }

        /// <summary>
        /// Associate參數值的群組清單
        /// </summary>
        public virtual List<PelreLin.DranoVel.Product.Function.Parameter.IAssociationGroup> AssociationGroupsList { get; }

        /// <summary>
        /// RegisterUnit List
        /// </summary>
        protected List<RegisterUnit> RegisterList { get; set; }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// method Dispose
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>String.</returns>
        public virtual String ConvertToString(Double value)
        {
            String propObj = value.ToString();
            System.Net.IPAddress ip;
            if (this.IsFieldTypeIPAddress && System.Net.IPAddress.TryParse(propObj, out ip))
            {
                propObj = ip.ToString();
            }

            return propObj;
        }

        /// <summary>
        /// Parses the string value.
        /// </summary>
        /// <param name="valueString">The value string.</param>
        /// <returns>Double.</returns>
        public virtual Double ParseStringValue(String valueString)
        {
            Double value = 0;
            // Any text containing "0x", in either case, takes the hex path. The first two
            // characters are then dropped as the prefix.
            if (valueString.ToUpper().IndexOf("0X") < 0)
            {
                // Decimal text is read with the current culture, so the decimal separator follows
                // the user's locale. Text that does not parse leaves the result at 0. A null
                // string throws at ToUpper.
                if (Double.TryParse(valueString, NumberStyles.Any, CultureInfo.CurrentCulture, out Double parseSuccessValue))
                {
                    value = parseSuccessValue;
                }
            }
            else
            {
                try
                {
                    String hexText = valueString.Substring(2, valueString.Length - 2);
                    switch (this.ParameterType)
                    {
                        // DWORD goes through Int64 so that values above Int32.MaxValue, such as
                        // 0xFFFFFFFF = 4294967295, are kept.
                        case ParameterType.DWORD:
                            value = Int64.Parse(hexText, NumberStyles.HexNumber);
                            break;
                        case ParameterType.UBYTE:
                            value = Byte.Parse(hexText, NumberStyles.HexNumber);
                            break;

                        case ParameterType.UShort:
                            value = UInt16.Parse(hexText, NumberStyles.HexNumber);
                            break;

                        // With HexNumber the digits are read as two's complement at the type's
                        // width, so "FFFF" gives -1 here rather than 65535.
                        case ParameterType.Short:
                            value = Int16.Parse(hexText, NumberStyles.HexNumber);
                            break;

                        case ParameterType.UInt:
                            value = UInt32.Parse(hexText, NumberStyles.HexNumber);
                            break;

                        case ParameterType.Int:
                            value = Int32.Parse(hexText, NumberStyles.HexNumber);
                            break;

                        // FLOAT and DOUBLE hex text is the IEEE bit pattern, not a number:
                        // 0x3F800000 means 1.0.
                        case ParameterType.Float:
                            value = ConvertHexStringToFloat(hexText);
                            break;
                        case ParameterType.Double:
                            value = ConvertHexStringToDouble(hexText);
                            // Parameter types not listed here leave the value at 0.
                            break;
                    }
                }

                catch (Exception)
                {
                    // Any failure in the typed parse falls back to Int64. One example is an
                    // overflow such as 0x1FF for UBYTE, which gives 511 here. If this second parse
                    // also fails, the exception reaches the caller.
                    value = Int64.Parse(valueString.Substring(2, valueString.Length - 2), NumberStyles.HexNumber);
                }
            }

            return value;
        }

        /// <summary>
        /// Converts to double.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Double.</returns>
        public virtual Double ConvertToDouble(Int64 value)
        {
            // Goes through the text form, so an IP field turns into dotted text. That text does
            // not parse as a double, and the result is then 0.
            Double.TryParse(ConvertToString(value), out Double result);
            return result;
        }

        /// <summary>
        /// 取得用來將 Buffer 內的原始值轉換為 Webprop 讀值的函式
        /// <param name="value">原始值</param>
        /// </summary>
        public virtual String ConvertBufferValueToString(Double value)
        {
            String resultText = value.ToString();
            System.Net.IPAddress ip;
            // Tests FieldType directly, where ConvertToString tests the IsFieldTypeIPAddress flag.
            // The two can differ if the flag and the field type are set apart.
            if (this.FieldType == FieldType.IPAddress && System.Net.IPAddress.TryParse(resultText, out ip))
            {
                resultText = ip.ToString();
            }

            return resultText;
        }

        /// <summary>
        /// 取得或設定用來將字串轉換為 Buffer 內的原始值的函式
        /// <param name="valueString">Comobox 的 Text</param>
        /// </summary>
        public virtual Double ParseComboBoxValue(String valueString)
        {
            Double cbxValue = 0;
            // Only combo box kinds are mapped. For any other kind, or for text not in
            // ComboboxItem, the result is 0.
            if (this.IsFieldTypeComboBox || this.IsFieldTypeRegisterStateComboBox)
            {
                if (this.ComboboxItem.ContainsKey(valueString))
                {
                    // The cast unboxes, so the stored item must be a boxed Double. A boxed int or
                    // other type throws InvalidCastException.
                    cbxValue = (Double)this.ComboboxItem[valueString];
                }
            }

            return cbxValue;
        }

        /// <summary>
        /// 取得或設定用來將 Buffer 內的原始值轉換為讀值的函式
        /// <param name="value">原始值</param>
        /// </summary>
        public virtual String ConvertComboBoxValueToString(Object value)
        {
            String resultText = String.Empty;
            if (this.IsFieldTypeComboBox || this.IsFieldTypeRegisterStateComboBox)
            {
                // ContainsValue uses Equals, so a boxed int does not match a stored boxed double
                // of the same number. In that case the result stays empty.
                if (this.ComboboxItem.ContainsValue(value))
                {
                    // Matches by ToString text. With duplicate values, the first key in the
                    // dictionary's enumeration order is returned.
                    resultText = this.ComboboxItem.FirstOrDefault(x => x.Value.ToString() == value.ToString()).Key;
                }
            }

            return resultText;
        }

        /// <summary>
        /// 取得或設定用來將字串轉換為 Buffer 內的原始值的函式
        /// <param name="valueString">傳入代表字串</param>
        /// </summary>
        public virtual Double ParseIPAddressValue(String valueString)
        {
            Double longValue = 0;
            if (this.IsFieldTypeIPAddress)
            {
                IPAddress ipAddr;
                // On bad text ipAddr stays null and the result is 0.
                IPAddress.TryParse(valueString, out ipAddr);
                if (ipAddr != null)
                {
                    byte[] ipInBytes = ipAddr.GetAddressBytes();
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(ipInBytes);
                    }

                    // Reads only the first four bytes, so the value covers an IPv4 address.
                    longValue = BitConverter.ToUInt32(ipInBytes, 0);
                }
            }

            return longValue;
        }

        /// <summary>
        /// 取得或設定用來將 Buffer 內的原始值轉換為讀值的函式
        /// <param name="value">原始值</param>
        /// </summary>
        public virtual String ConvertIPAddressValueToString(Object value)
        {
            string propObj = string.Empty;
            if (this.IsFieldTypeIPAddress)
            {
                System.Net.IPAddress ipAddr;
                // A null value throws at ToString. Text that is not an address leaves the result
                // empty.
                System.Net.IPAddress.TryParse(value.ToString(), out ipAddr);
                if (ipAddr != null)
                {
                    propObj = ipAddr.ToString();
                }
            }

            return propObj;
        }

        /// <summary>
        /// 取得或設定用來將 Buffer 內的原始值轉換為讀值的函式
        /// <param name="value">原始值</param>
        /// </summary>
        public String ConvertRegisterComboBoxValueToString(Object value)
        {
            String resultText = String.Empty;
            if (this.IsFieldTypeRegisterComboBox || this.IsFieldTypeRegisterStateComboBox)
            {
                try
                {
                    ulong rawData = Convert.ToUInt64(value);
                    List<RegisterUnit> processRegList = new List<RegisterUnit>();
                    // Absolute register kinds map to Outgoing register units, and the other
                    // register kinds to Incoming. Any other field type leaves the list empty.
                    if (this.FieldType == FieldType.RegisterTypeAbsoluteComboBox || this.FieldType == FieldType.RegisterStateTypeAbsoluteComboBox || this.FieldType == FieldType.RegisterTypeOffAbsoluteComboBox)
                    {
                        processRegList = RegisterList.Where(x => x.Type == PelreLin.DranoVel.Product.DDF.Parser.Type.Outgoing).ToList();
                    }
                    else if (this.FieldType == FieldType.RegisterTypeComboBox || this.FieldType == FieldType.RegisterTypeOffComboBox || this.FieldType == FieldType.RegisterStateTypeComboBox)
                    {
                        processRegList = RegisterList.Where(x => x.Type == PelreLin.DranoVel.Product.DDF.Parser.Type.Incoming).ToList();
                    }

                    // Any exception from the conversion is swallowed, and the caller then gets
                    // whatever text was set, an empty string by default.
                    RegisterUnit.ConvertToUserAddress(processRegList, rawData, out resultText);
                }
                catch (Exception)
                {
                }
            }

            return resultText;
        }

        /// <summary>
        /// 取得或設定用來將字串轉換為 Buffer 內的原始值的函式
        /// <param name="valueString">傳入代表字串</param>
        /// </summary>
        public Double ParseRegisterComboBoxValue(String valueString)
        {
            Double regValue = 0;
            if (this.IsFieldTypeRegisterComboBox || this.IsFieldTypeRegisterStateComboBox)
            {
                bool canDot = false;
                string deviceName, oriAddress;

                // Text shaped like one or two letters, digits, a dot and optional digits, as in
                // "D100.5", gives device "D" and address "100.5". Only then does it ask for a unit
                // that allows a dot.
                if (Regex.IsMatch(valueString, "^[a-zA-Z]{1,2}[0-9]+\\.[0-9]*$"))
                {
                    canDot = true;
                    deviceName = Regex.Replace(valueString, "[^a-zA-Z]", "");
                    oriAddress = Regex.Replace(valueString, "[^0-9\\.]", "");
                }
                else if (Regex.IsMatch(valueString, "^[a-zA-Z]{1,2}[0-9]+$"))
                {
                    deviceName = Regex.Replace(valueString, "[^a-zA-Z]", "");
                    oriAddress = Regex.Replace(valueString, "[^0-9]", "");
                }
                else
                {
                    // Any other text keeps only its letters as the device name and uses address 0.
                    deviceName = Regex.Replace(valueString, "[^a-zA-Z]", "");
                    oriAddress = "0";
                }

                // Matches on device name, direction and CanDot together. It returns null when no
                // unit fits.
                RegisterUnit processReg = this.GetRegisterUnitByDeviceName(deviceName, canDot);
                ulong translateAddress = 0;
                try
                {
                    // Exceptions, including those from a null unit, leave the address at 0.
                    RegisterUnit.ConvertToHexMemAddress(processReg, oriAddress, out translateAddress);
                }
                catch (Exception)
                {
                }

                regValue = translateAddress;
            }

            return regValue;
        }

        /// <summary>
        /// ConvertHexStringToFloat
        /// </summary>
        /// <param name="inHexString">in Hex String</param>
        /// <returns>Float</returns>
        protected float ConvertHexStringToFloat(string inHexString)
        {
            string hexString = inHexString;
            // Takes two hex digits per byte, most significant first. An odd digit count makes
            // Substring throw on the last pair.
            byte[] hex = Enumerable.Range(0, hexString.Length)
                        .Where(x => x % 2 == 0)
                        .Select(x => Convert.ToByte(hexString.Substring(x, 2), 16))
                        .ToArray();

            // Reversed so that BitConverter on a little-endian host reads the digits as written:
            // "3F800000" gives 1.0f. ToSingle needs at least four bytes, so fewer than eight
            // digits throws.
            Array.Reverse(hex);
            float hexFloat = BitConverter.ToSingle(hex, 0);
            return hexFloat;
        }

        /// <summary>
        /// ReverseFloatBackToHexString
        /// </summary>
        /// <param name="hexFloat">hex Float</param>
        /// <returns>hex string</returns>
        protected string ReverseFloatBackToHexString(float hexFloat)
        {
            byte[] floatVal = BitConverter.GetBytes(hexFloat);

            // Inverse of ConvertHexStringToFloat: 1.0f gives "0x3F800000".
            Array.Reverse(floatVal);

            return "0x" + BitConverter.ToString(floatVal).Replace("-", "");
        }

        /// <summary>
        /// ConvertHexStringToDouble
        /// </summary>
        /// <param name="inHexString">in Hex String</param>
        /// <returns>Double</returns>
        protected double ConvertHexStringToDouble(string inHexString)
        {
            string hexString = inHexString;
            byte[] hex = Enumerable.Range(0, hexString.Length)
                        .Where(x => x % 2 == 0)
                        .Select(x => Convert.ToByte(hexString.Substring(x, 2), 16))
                        .ToArray();

            Array.Reverse(hex);
            double hexDouble = BitConverter.ToDouble(hex, 0);
            return hexDouble;
        }

        /// <summary>
        /// ReverseDoubleBackToHexString
        /// </summary>
        /// <param name="hexDouble">hex Double</param>
        /// <returns>hex string</returns>
        protected string ReverseDoubleBackToHexString(double hexDouble)
        {
            byte[] floatVal = BitConverter.GetBytes(hexDouble);

            // Inverse of ConvertHexStringToDouble: 1.0 gives "0x3FF0000000000000".
            Array.Reverse(floatVal);

            return "0x" + BitConverter.ToString(floatVal).Replace("-", "");
        }

        /// <summary>
        /// 透過 Device Name來取 RegisterUnit
        /// </summary>
        /// <param name="deviceName">device name</param>
        /// <returns>register unit</returns>
        protected RegisterUnit GetRegisterUnitByDeviceName(String deviceName)
        {
            PelreLin.DranoVel.Product.DDF.Parser.Type regType;
            // Outgoing for the absolute kinds, including the Off absolute kind, and Incoming for
            // all others.
            if (this.FieldType == FieldType.RegisterTypeAbsoluteComboBox || this.FieldType == FieldType.RegisterStateTypeAbsoluteComboBox || this.FieldType == FieldType.RegisterTypeOffAbsoluteComboBox)
            {
                regType = PelreLin.DranoVel.Product.DDF.Parser.Type.Outgoing;
            }
            else
            {
                regType = PelreLin.DranoVel.Product.DDF.Parser.Type.Incoming;
            }

            // Device names match exactly and case-sensitively. Returns null when no unit matches.
            // Unlike the overload below, it ignores CanDot and takes the first match.
            return RegisterList.Find(delegate (RegisterUnit regUnt) { return regUnt.DeviceName.Equals(deviceName) && regUnt.Type == regType; });
        }

        /// <summary>
        /// 透過 Device Name來取 RegisterUnit
        /// </summary>
        /// <param name="deviceName">device name</param>
        /// <param name="canDot"> parameter can dot</param>
        /// <returns>register unit</returns>
        protected RegisterUnit GetRegisterUnitByDeviceName(String deviceName, bool canDot)
        {
            PelreLin.DranoVel.Product.DDF.Parser.Type regType;
            if (this.FieldType == FieldType.RegisterTypeAbsoluteComboBox || this.FieldType == FieldType.RegisterStateTypeAbsoluteComboBox || this.FieldType == FieldType.RegisterTypeOffAbsoluteComboBox)
            {
                regType = PelreLin.DranoVel.Product.DDF.Parser.Type.Outgoing;
            }
            else
            {
                regType = PelreLin.DranoVel.Product.DDF.Parser.Type.Incoming;
            }

            // The CanDot flag must equal the unit's, so "D100" and "D100.5" can resolve to
            // different units with the same device name.
            return RegisterList.Find(delegate (RegisterUnit regUnt) { return regUnt.DeviceName.Equals(deviceName) && regUnt.Type == regType && regUnt.CanDot == canDot; });
        }

        #endregion //Methods
    }
}
