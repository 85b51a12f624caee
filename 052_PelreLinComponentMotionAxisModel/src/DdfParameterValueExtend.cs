/*
 * Extension helpers that validate, convert and serialize IDdfParameterValue values, keyed by a
 * type code such as u16, s32 or fl64. Range limits come from the parameter's Min and Max, where
 * "*" stands for the full range of the type and is expanded to hex text by GetDDFPasaMinVal and
 * GetDDFPasaMaxVal. SetValidValue handles user text: IsInputValueValid checks the decimal input
 * against those limits, and ConvertValueToHex then produces the text handed to SetValue. The byte
 * conversions and GetParamSize are used by ParamCodec. The XML pair writes and reads the value
 * with a "0x" prefix.
 */
using PelreLin.Component.Common.Utils;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using System;
using SolsaVel.Common.Utility.Extension;
using System.Linq;
using System.Xml;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.DdfParameter;

namespace PelreLin.Component.Motion.Axis.Model
{
    public static class DdfParameterValueExtend
    {
     		/// <summary>
     		/// Returns the limit text unchanged unless it is "*". For "*" it gives the type's
     		/// lowest value as hex: s16 gives "8000" (-32768 as a 16-bit pattern), s32 gives
     		/// "80000000", u16 and u32 give "0", and fl32 and fl64 give the IEEE 754 hex of their
     		/// most negative value. An unknown type code gives the text "Error".
     		/// </summary>
     		public static string GetDDFPasaMinVal(string orgMaxValue, string paramType)
        {

            if (orgMaxValue != "*")
                return orgMaxValue;

            if (paramType == "s16")
            {
                short value = -32768;
                return value.ToString("X");
            }
            else if (paramType == "u16")
            {
                ushort value = 0;
                return value.ToString("X");
            }
            else if (paramType == "s32")
            {
                return Int32.MinValue.ToString("X");
            }
            else if (paramType == "u32")
            {
                return ((UInt32)0).ToString("X");
            }
            else if (paramType == "fl32")
            {
                return Single.MinValue.ToIEEE754HexString();
            }
            else if (paramType == "fl64")
            {
                return Double.MinValue.ToIEEE754HexString();
            }
            return "Error";
        }

        /// <summary>
        /// Upper-limit counterpart of GetDDFPasaMinVal. "*" becomes "7FFF" for s16, "FFFF" for u16,
        /// "7FFFFFFF" for s32, "FFFFFFFF" for u32, and the IEEE 754 hex of the largest finite value
        /// for fl32 and fl64.
        /// </summary>
        public static string GetDDFPasaMaxVal(string orgMaxValue, string paramType)
        {

            if (orgMaxValue != "*")
                return orgMaxValue;

            if (paramType == "s16")
            {
                short value = 32767;
                return value.ToString("X");
            }
            else if (paramType == "u16")
            {
                ushort value = 65535;
                return value.ToString("X");
            }
            else if (paramType == "s32")
            {
                return Int32.MaxValue.ToString("X");
            }
            else if (paramType == "u32")
            {
                return UInt32.MaxValue.ToString("X");
            }
            else if (paramType == "fl32")
            {
                return Single.MaxValue.ToIEEE754HexString();
            }
            else if (paramType == "fl64")
            {
                return Double.MaxValue.ToIEEE754HexString();
            }
            return "Error";
        }
        /// <summary>
        /// /轉換ee所提供的參數型態
        /// </summary>
        /// <param name="param"></param>
        /// <param name="hexStr"></param>
        /// <returns>轉換後的數值，不支援此型態時為null</returns>
        public static object ConvertHexStringToObject(this IDdfParameterValue param, string hexStr)
        {

            var type = param.Type;

            if (type == "u16")
                return hexStr.ConvertHexStringToUInt16();

            // The hex is read as an unsigned 16-bit value and reinterpreted bit for bit, so "FFFF"
            // becomes 65535 and then -1; unchecked keeps this from throwing in a checked context.
            if (type == "s16")
                return unchecked((short)hexStr.ConvertHexStringToUInt16());

            if (type == "s32")
                return hexStr.ConvertHexStringToInt32();

            if (type == "u32")
                return hexStr.ConvertHexStringToUInt32();

            if (type == "fl32")
                return hexStr.ConvertIEEE754HexStringToFloat();

            if (type == "fl64")
                return hexStr.ConvertIEEE754HexStringToDouble();

            // Types outside the six listed, such as u8, give null, so callers must handle a null
            // result.
            return null;
        }
        /// <summary>
        /// Succeeds by returning and reports failure only by throwing. Blank text gives
        /// ArgumentException, an out-of-range value gives an Exception carrying the range text, and
        /// text that is not a decimal number of the type gives Convert's format or overflow
        /// exception. Type codes outside the checks below, such as u8, pass unchecked.
        /// </summary>
        public static void IsInputValueValid(this IDdfParameterValue param, string input)
        {

            //判斷是否為空白
            if (string.IsNullOrWhiteSpace(input))
                throw new ArgumentException(string.Empty);

            var type = param.FieldType;
            var ddfType = param.Type;
            var ddf_Min = param.Parameter.Min;
            var ddf_Max = param.Parameter.Max;
            // Only fl64 is range-checked here for these two field types; any other type code falls
            // through to the general checks below.
            if (type == FieldType.OriginalDirective || type == FieldType.ActualOriginalDirective)
            {
                //判斷fl64
                if (ddfType == "fl64")
                {
                    var min = new DoubleRange();
                    min.Minimum = GetDDFPasaMinVal(ddf_Min, ddfType).ConvertIEEE754HexStringToDouble();
                    min.Maximum = GetDDFPasaMaxVal(ddf_Max, ddfType).ConvertIEEE754HexStringToDouble();
                    var value = Convert.ToDouble(input);

                    if (!min.ContainsValue(value))
                        throw new Exception(min.ToString(string.Empty));
                    return;
                }
            }

            //判斷是否為情境
            if (type == FieldType.Directive)
                return;

            //這兩個型態的數值，需須回傳hex，因為在SetValidValue 再用此字串做轉換
            //ref SetValidValue
            if (type == FieldType.HexIntegral || type == FieldType.HexOxIntegral)
            {
                // Among the two hex field types only u16 gets a range check; every other type code
                // returns without one.
                if (ddfType == "u16")
                {
                    var range = new UShortRange();
                    var Min = GetDDFPasaMinVal(ddf_Min, ddfType).ConvertHexStringToUInt16();
                    var Max = GetDDFPasaMaxVal(ddf_Max, ddfType).ConvertHexStringToUInt16();
                    range.Minimum = Min;
                    range.Maximum = Max;
                    // The input is still parsed as decimal, so "16" is accepted while "1A" throws
                    // a FormatException.
                    var value = Convert.ToUInt16(input);
                    if (!range.ContainsValue(value))
                        throw new Exception(range.ToString(string.Empty));
                }
                return;
            }

            //其他型態，依ddf型態比較範圍
            //值，字串格式為hex
            //min.Maximum與max.Maximum的子類型若為fl64、fl32，min.Minimum與max.Minimum的子類型必須fl64、fl32
            //min.Maximum與max.Maximum，min.Minimum與max.Minimum的格式都須正確

            if (ddfType == "u16")
            {
                var range = new UShortRange();
                var Min = Convert.ToUInt16(GetDDFPasaMinVal(ddf_Min, ddfType), 16);
                var Max = Convert.ToUInt16(GetDDFPasaMaxVal(ddf_Max, ddfType), 16);
                range.Minimum = Min;
                range.Maximum = Max;
                var value = Convert.ToUInt16(input);
                if (!range.ContainsValue(value))
                    throw new Exception(range.ToString(string.Empty));
            }
            else if (ddfType == "s16")
            {
                var range = new ShortRange();
                // Convert with base 16 reads the hex limit as a 16-bit pattern, so the "*" minimum
                // "8000" becomes -32768. An input of "-40000" overflows in Convert.ToInt16 before
                // any range test.
                var Min = Convert.ToInt16(GetDDFPasaMinVal(ddf_Min, ddfType), 16);
                var Max = Convert.ToInt16(GetDDFPasaMaxVal(ddf_Max, ddfType), 16);
                range.Minimum = Min;
                range.Maximum = Max;
                var value = Convert.ToInt16(input);
                if (!range.ContainsValue(value))
                    throw new Exception(range.ToString(string.Empty));
            }
            else if (ddfType == "u32")
            {
                var range = new UIntRange();
                var Min = Convert.ToUInt32(GetDDFPasaMinVal(ddf_Min, ddfType), 16);
                var Max = Convert.ToUInt32(GetDDFPasaMaxVal(ddf_Max, ddfType), 16);
                range.Minimum = Min;
                range.Maximum = Max;
                var value = Convert.ToUInt32(input);
                if (!range.ContainsValue(value))
                    throw new Exception(range.ToString(string.Empty));
            }
            else if (ddfType == "s32")
            {
                var range = new IntRange();
                var Min = Convert.ToInt32(GetDDFPasaMinVal(ddf_Min, ddfType), 16);
                var Max = Convert.ToInt32(GetDDFPasaMaxVal(ddf_Max, ddfType), 16);
                range.Minimum = Min;
                range.Maximum = Max;
                var value = Convert.ToInt32(input);
                if (!range.ContainsValue(value))
                    throw new Exception(range.ToString(string.Empty));
            }
            else if (ddfType == "fl32")
            {
                var range = new FloatRange();
                var Min = GetDDFPasaMinVal(ddf_Min, ddfType).ConvertIEEE754HexStringToFloat();
                var Max = GetDDFPasaMaxVal(ddf_Max, ddfType).ConvertIEEE754HexStringToFloat();
                range.Minimum = Min;
                range.Maximum = Max;
                var value = Convert.ToSingle(input);
                if (!range.ContainsValue(value))
                    throw new Exception(range.ToString(string.Empty));
            }
            else if (ddfType == "fl64")
            {
                var range = new DoubleRange();
                var Min = GetDDFPasaMinVal(ddf_Min, ddfType).ConvertIEEE754HexStringToDouble();
                var Max = GetDDFPasaMaxVal(ddf_Max, ddfType).ConvertIEEE754HexStringToDouble();
                range.Minimum = Min;
                range.Maximum = Max;
                var value = Convert.ToDouble(input);
                if (!range.ContainsValue(value))
                    throw new Exception(range.ToString(string.Empty));
            }
        }
        /// <summary>
        /// Turns validated decimal text into the stored form. For Directive fields only u16 is
        /// converted, and other types are returned as given. Otherwise integers use ToString("X")
        /// at their own width: "-1" gives "FFFF" for s16 and "FFFFFFFF" for s32, and "255" gives
        /// "FF" for u8. Floats become IEEE 754 hex, and an unknown type gives an empty string.
        /// </summary>
        static public string ConvertValueToHex(this IDdfParameterValue param, string inputValue)
        {

            var type = param.FieldType;
            var ddfType = param.Type;
            //判斷是否為情境
            if (type == FieldType.Directive)
            {
                if (ddfType == "u16")
                {
                    var ushortValue = Convert.ToUInt16(inputValue);
                    return ushortValue.ToString("X");
                }
                else
                {
                    return inputValue;
                }

            }
            else
            {
                if (ddfType == "u8")
                {
                    return Convert.ToByte(inputValue).ToString("X");
                }
                else if (ddfType == "u16")
                {
                    return Convert.ToUInt16(inputValue).ToString("X");
                }
                else if (ddfType == "u32")
                {
                    return Convert.ToUInt32(inputValue).ToString("X");
                }
                else if (ddfType == "s16")
                {
                    return Convert.ToInt16(inputValue).ToString("X");
                }
                else if (ddfType == "s32")
                {
                    return Convert.ToInt32(inputValue).ToString("X");
                }
                else if (ddfType == "fl32")
                {
                    return Convert.ToSingle(inputValue).ToIEEE754HexString();
                }
                else if (ddfType == "fl64")
                {
                    return Convert.ToDouble(inputValue).ToIEEE754HexString();
                }

            }
            return string.Empty;
        }
        /// <summary>
        /// SetValue is reached only when validation and conversion both finish; an exception from
        /// either leaves the stored value untouched and reaches the caller. A null value fails at
        /// ToString with a NullReferenceException.
        /// </summary>
        public static void SetValidValue(this IDdfParameterValue param, string value)
        {

            try
            {
                param.IsInputValueValid(value.ToString());
                var result = param.ConvertValueToHex(value.ToString());
                param.SetValue(result);
            }
            catch (ArgumentException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds a new DdfParameterValue from the given one. The argument is cast with as, so any
        /// other implementation reaches that constructor as null.
        /// </summary>
        public static IDdfParameterValue Clone(this IDdfParameterValue param)
        {
            return new DdfParameterValue(param as DdfParameterValue);
        }
        /// <summary>
        /// An empty or null Default leaves the value as it is. Otherwise the default goes through
        /// the same validation and hex conversion as user input, so it must be decimal text that
        /// passes IsInputValueValid.
        /// </summary>
        public static void RestoreToDefaultValue(this IDdfParameterValue param)
        {
            if (!string.IsNullOrEmpty(param.Default))
                param.SetValidValue(param.Default);
        }

        /// <summary>
        /// For u8, the bytes are copied into a zero-filled buffer sized by GetParamSize. For
        /// example, a TFWVL field holding 5 bytes yields those 5 bytes followed by 27 zeros.
        /// BlockCopy throws if the source is longer than the buffer. Other types return their
        /// converted bytes as they are.
        /// </summary>
        public static byte[] ConvertDdfParameterToBytes(this IDdfParameterValue param)
        {
            if (param.Type == "u8")
            {
                uint channelSize = GetParamSize(param);
                byte[] originByte = (param as DdfParameterValue).GetCommunicationValue(false).ConvertHexStringToBytes();
                byte[] rByte = new byte[channelSize];
                System.Buffer.BlockCopy(originByte, 0, rByte, 0, originByte.Count());
                return rByte;

            }
            return (param as DdfParameterValue).GetCommunicationValue(false).ConvertHexStringToBytes();
        }
        /// <summary>
        /// BitConverter.ToString writes two uppercase hex digits per byte, joined by dashes that
        /// are then removed. For example, {0x0A, 0xFF} becomes "0AFF" in array order, and an empty
        /// array stores an empty string.
        /// </summary>
        public static void RestoreDdfParameterFromBytes(this IDdfParameterValue param, byte[] commData)
        {

            var temp = System.BitConverter.ToString(commData).Replace("-", string.Empty);
            param.SetValue(temp);
        }

        /// <summary>
        /// Byte length of a parameter within communication data. A TFWVL field is 32 bytes whatever
        /// its type code. Otherwise it is 2 for 16-bit types, 4 for 32-bit types and fl32, 8 for
        /// fl64, and 0 for anything else, including u8.
        /// </summary>
        public static uint GetParamSize(this IDdfParameterValue param)
        {
            if (param.FieldType == FieldType.TFWVL)
            {
                return 32;
            }
            if (param.Type == "u16" || param.Type == "s16")
            {
                return 2;
            }
            else if (param.Type == "u32" || param.Type == "s32")
            {
                return 4;
            }
            else if (param.Type == "fl32")
            {
                return 4;
            }
            else if (param.Type == "fl64")
            {
                return 8;
            }
            return 0;
        }
        public static XmlElement ToXmlElement(this IDdfParameterValue param, XmlDocument document)
        {
            // The element name carries the parameter number, e.g. "Param12". Default, Min and Max
            // are copied from the parameter definition without a prefix.
            XmlElement data = document.CreateElement("Param" + param.Param_N);
            data.SetAttribute("Type", param.Type);
            data.SetAttribute("Value", "0x" + param.Value);
            data.SetAttribute("Default", param.Parameter.Default);
            data.SetAttribute("Min", param.Parameter.Min);
            data.SetAttribute("Max", param.Parameter.Max);
            return data;
        }

        /// <summary>
        /// The attribute text is stored as read, without any "0x" prefix. A missing
        /// attribute keeps the current value.
        /// </summary>
        public static void FromXmlElement(this IDdfParameterValue param, XmlElement element)
        {
            if (element.HasAttribute("Value"))
            {
                string value = element.GetAttribute("Value");
                // Removes the prefix that ToXmlElement adds, so "0x1F" and "0X1F" both store "1F".
                if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                    value = value.Substring(2);
                param.SetValue(value);
            }
        }

    }
}
