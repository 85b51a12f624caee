/*
 * Holds the value limits of one object entry and converts values between input text, display text
 * and communication bytes. Plain objects use MinValue, MaxValue, DefaultValue and an optional
 * enumeration list. Array objects keep a default, minimum and maximum for each element in
 * ArrayIndexInfo, keyed by element index, and all elements share ArrayBaseType. Range checks,
 * conversion and hex building are done by EsiReader. The methods here pick the case and the limits
 * to pass, then left-pad hex output to the byte width. Methods that take an array index do
 * nothing, return empty text or fail when that index has no entry.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolsaVel.DescriptionFile.Manager
{
    public class ObjectBaseInfo : IObjectInfo
    {
        /// <summary>
        /// InfoType is fixed here and decides whether the array methods or the plain-value methods
        /// apply; the enumeration list and the array dictionary start empty.
        /// </summary>
        public ObjectBaseInfo(ObjectDataType infoType = ObjectDataType.Normal)
        {
            InfoType = infoType;
            ArrayIndexInfo = new Dictionary<uint, ArrayItemInfo>();
            EnumList = new List<(string Value, string Text)>();
        }

        public ObjectDataType InfoType { get; }
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public string DefaultValue { get; set; }
        public List<(string Value, string Text)> EnumList { get; set; }

        /// <summary>
        /// Counts the entries in ArrayIndexInfo, so adding elements changes it;
        /// GetArrayDisplayValue divides the total bit size by this count.
        /// </summary>
        public uint ArrayElementCount => (uint)ArrayIndexInfo.Count;
        public string ArrayBaseType { get; set; }
        public Dictionary<uint, ArrayItemInfo> ArrayIndexInfo { get; set; }

        /// <summary>
        /// Copies the strings and InfoType, but assigns the same EnumList and ArrayIndexInfo
        /// instances. Changing enumeration entries or element limits through the clone therefore
        /// also changes them in the source.
        /// </summary>
        public ObjectBaseInfo Clone()
        {
            return new ObjectBaseInfo(InfoType)
            {
                MinValue = MinValue,
                MaxValue = MaxValue,
                DefaultValue = DefaultValue,
                EnumList = EnumList,
                ArrayBaseType = ArrayBaseType,
                ArrayIndexInfo = ArrayIndexInfo
            };
        }

        /// <summary>
        /// These setters ignore an index that has no entry rather than adding one, so elements must
        /// already exist in ArrayIndexInfo.
        /// </summary>
        internal void SetArrayInfoDefaultValue(uint index, string value)
        {
            if (!ArrayIndexInfo.ContainsKey(index)) return;

            ArrayIndexInfo[index].DefaultValue = value;
        }

        internal void SetArrayInfoMinValue(uint index, string value)
        {
            if (!ArrayIndexInfo.ContainsKey(index)) return;

            ArrayIndexInfo[index].MinValue = value;
        }

        internal void SetArrayInfoMaxValue(uint index, string value)
        {
            if (!ArrayIndexInfo.ContainsKey(index)) return;

            ArrayIndexInfo[index].MaxValue = value;
        }

        /// <summary>
        /// Checks one element against that element's own minimum and maximum, using the shared base
        /// type and the default value as the final size argument; an unknown index gives a failure.
        /// </summary>
        internal MyResult CheckArrayValueInRange(uint arrayIndex, string inputValue)
        {
            if (!ArrayIndexInfo.ContainsKey(arrayIndex)) return MyResult.Failure("Array index is error.");

            // ArrayItemInfo deconstructs in the order default, minimum, maximum, matching
            // GetArrayDefaultValue.
            var (_, minData, maxData) = ArrayIndexInfo[arrayIndex];

            return EsiReader.CheckInputValueInRange(ArrayBaseType,
                                                   inputValue,
                                                   minData,
                                                   maxData,
                                                   default);
        }

        /// <summary>
        /// When an enumeration list exists, the range limits are ignored. The input text is
        /// converted to a number, and it passes only if that number's string form equals a stored
        /// enumeration value: a result of 2 matches a stored "2" but not "0x02". Otherwise
        /// EsiReader checks MinValue and MaxValue with the given type and bit size.
        /// </summary>
        internal MyResult CheckValueInRange(string dataType,
                                            string inputValue,
                                            int bitSize)
        {
            if (EnumList.Count > 0)
            {
                foreach (var enumItem in EnumList)
                {
                    var enumValue = enumItem.Value;

                    // If this conversion fails, no entry can match and the method ends with the
                    // failure below.
                    var possibleEnumValue = EsiReader.GetDecimalFromHexDec(inputValue);

                    if (possibleEnumValue.Result)
                    {
                        if (enumValue == possibleEnumValue.ReturnValue.ToString()) return MyResult.OK();
                    }
                }

                return MyResult.Failure("This value in");
            }

            return EsiReader.CheckInputValueInRange(dataType,
                                                   inputValue,
                                                   MinValue,
                                                   MaxValue,
                                                   bitSize);
        }

        /// <summary>
        /// Formats one array element. A non-array object gives "-", an unknown index fails, and
        /// EsiReader converts the input with that element's limits. Decimal output is returned as
        /// it is. Other output is left-padded with zeros to the element's byte width, which is the
        /// total bit size divided by the element count. Example: 64 bits over 4 elements gives 16
        /// bits, 2 bytes and 4 digits, so "A" becomes "000A".
        /// </summary>
        internal MyResult<string> GetArrayDisplayValue(uint arrayIndex,
                                                       string inputValue,
                                                       int bitsize,
                                                       ValueType valueType = ValueType.Decimal)
        {
            if (InfoType != ObjectDataType.Array) return MyResult<string>.OK("-");

            if (!ArrayIndexInfo.ContainsKey(arrayIndex)) return MyResult<string>.Failure("Array index is error.");

            var (_, minData, maxData) = ArrayIndexInfo[arrayIndex];

            var displayValueResult = EsiReader.GetValueByEsiRowData(ArrayBaseType,
                                                                    inputValue,
                                                                    minData,
                                                                    maxData,
                                                                    valueType);
            if (!displayValueResult.Result) return displayValueResult;

            if (valueType == ValueType.Decimal) return displayValueResult;

            var displayValue = displayValueResult.ReturnValue;

            // The count is at least 1 here because the index was found. A width under 8 bits per
            // element gives 0 digits and no padding.
            bitsize = (int)(bitsize / ArrayElementCount);
            var byteCount = bitsize / 8;
            var digits = byteCount * 2;

            return MyResult<string>.OK(displayValue.PadLeft(digits, '0'));
        }

        /// <summary>
        /// Cases are tried in order. Arrays and empty input show "-". STRING(n) types return the
        /// input unchanged. Enumerated objects show the matching enumeration text. BOOL and BIT
        /// show TRUE or FALSE. Anything else is converted by EsiReader and, when the output is not
        /// decimal, zero-padded to bitsize/8*2 digits.
        /// </summary>
        internal MyResult<string> GetDisplayValue(string inputValue,
                                                  string dataType,
                                                  int bitsize,
                                                  ValueType valueType = ValueType.Decimal)
        {
            if (InfoType == ObjectDataType.Array) return MyResult<string>.OK("-");

            if (string.IsNullOrEmpty(inputValue)) return MyResult<string>.OK("-");

            // Matches only types that start with STRING( plus digits and ), such as "STRING(16)";
            // a bare "STRING" falls through to the later cases.
            if (Regex.Match(dataType, @"^STRING\((\d+)\)").Success) return MyResult<string>.OK(inputValue);

            if (EnumList.Any())
            {
                // The decimal form of the value is compared with the enumeration values as they are
                // stored.
                var tempDisplayResult = EsiReader.GetValueByEsiRowData(dataType,
                                                                       inputValue,
                                                                       MinValue,
                                                                       MaxValue,
                                                                       ValueType.Decimal);
                if (!tempDisplayResult.Result) return tempDisplayResult;

                var tempValue = tempDisplayResult.ReturnValue;
                // With no match, FirstOrDefault yields a default tuple whose Text is null, and the
                // next line turns that into a failure.
                var displayData = EnumList.FirstOrDefault(x => x.Value.ToString() == tempValue).Text;

                if (displayData == null) return MyResult<string>.Failure("Input value is wrong.");

                return MyResult<string>.OK(displayData);
            }

            // The type comparison is exact and case-sensitive. The value is read in hex, and only
            // the exact result "1" shows TRUE; any other successful result, including "0", shows
            // FALSE.
            if (dataType.Equals("BOOL") || dataType.Equals("BIT"))
            {
                var boolResult = EsiReader.GetValueByEsiRowData(dataType,
                                                                inputValue,
                                                                MinValue,
                                                                MaxValue,
                                                                ValueType.Hex);
                if (!boolResult.Result) return boolResult;
                if (boolResult.ReturnValue != "1") return MyResult<string>.OK("FALSE");

                return MyResult<string>.OK("TRUE");
            }

            var displayValueResult = EsiReader.GetValueByEsiRowData(dataType,
                                                                  inputValue,
                                                                  MinValue,
                                                                  MaxValue,
                                                                  valueType);
            if (!displayValueResult.Result) return displayValueResult;

            if (valueType == ValueType.Decimal) return displayValueResult;

            var displayValue = displayValueResult.ReturnValue;

            // Example: bitsize 16 gives 16/8*2 = 4 digits, so "1F" becomes "001F"; a bitsize below
            // 8 gives 0 and leaves the text unpadded.
            var digits = bitsize / 8 * 2;

            return MyResult<string>.OK(displayValue.PadLeft(digits, '0'));
        }

        /// <summary>
        /// Turns a plain object's input into bytes to send. EsiReader first builds the hex string
        /// in the requested byte order, so bad input fails for every type, strings included. A data
        /// type containing STRING then sends the raw input as ASCII bytes; other types send the
        /// parsed hex bytes.
        /// </summary>
        internal MyResult<byte[]> GetCommunicationValue(string inputValue,
                                                        string dataType,
                                                        bool isLittleEndian)
        {
            if (InfoType == ObjectDataType.Array) return MyResult<byte[]>.Failure("Array value cannot use this method.");

            if (string.IsNullOrEmpty(inputValue)) return MyResult<byte[]>.Failure("Value cannot null or empty.");

            var hexStrResult = EsiReader.GetHexStringValue(dataType,
                                                           inputValue,
                                                           isLittleEndian);

            if (!hexStrResult.Result) return MyResult<byte[]>.Failure(hexStrResult.ErrorMessage);

            if (dataType.Contains("STRING"))
            {
                return MyResult<byte[]>.OK(System.Text.Encoding.ASCII.GetBytes(inputValue));
            }

            var hexResult = DataConvert.HexStringToByteArray(hexStrResult.ReturnValue);

            return MyResult<byte[]>.OK(hexResult);
        }

        /// <summary>
        /// True only when ArrayIndexInfo has entries and EsiReader reports ArrayBaseType as a value
        /// type; an object with no elements always gives false.
        /// </summary>
        internal bool IsValueType()
        {
            return ArrayIndexInfo.Any() && EsiReader.IsValueType(ArrayBaseType);
        }

        /// <summary>
        /// Returns the element's stored default text unchanged, or an empty string for an unknown
        /// index.
        /// </summary>
        internal string GetArrayDefaultValue(uint arrayIndex,
                                             string dataType,
                                             ValueType valueType = ValueType.Decimal)
        {
            if (!ArrayIndexInfo.ContainsKey(arrayIndex)) return string.Empty;

            var (defaultData, _, _) = ArrayIndexInfo[arrayIndex];

            return defaultData;
        }

        /// <summary>
        /// Falls back to EsiReader's default for the type when DefaultValue is null, blank or "-".
        /// With an enumeration list, the result is always an enumeration value: the matching one,
        /// or else the first entry's value. Example: default "5" with entries "0" and "1" returns
        /// "0". The match is an exact string comparison.
        /// </summary>
        internal string GetDefaultValue(string dataType)
        {
            var tempValue = DefaultValue;

            if (string.IsNullOrWhiteSpace(tempValue))
            {
                tempValue = EsiReader.GetDefaultValue(dataType);
            }
            else
            {
                if (tempValue.Equals("-")) tempValue = EsiReader.GetDefaultValue(dataType);
            }

            if (!EnumList.Any()) return tempValue;

            var enumTuple = EnumList.FirstOrDefault(x => x.Value == tempValue);

            var enumValue = enumTuple.Value;

            // A non-null Text shows a real match, because FirstOrDefault returns a tuple of nulls
            // when nothing matches.
            if (enumTuple.Text != null) return enumValue;

            return EnumList.FirstOrDefault().Value;
        }

        /// <summary>
        /// Rebuilds a value from received bytes. For STRING(n) types it decodes ASCII and cuts at
        /// the first NUL. Other types become a "0x" hex literal, reversing the byte order first
        /// when the data is little-endian. That literal is converted and padded as in
        /// GetDisplayValue. Example: little-endian bytes 0x34, 0x12 are handled as 0x12, 0x34.
        /// </summary>
        internal MyResult<string> GetValueByCommunicationValue(byte[] data,
                                                               string dataType,
                                                               int bitsize,
                                                               bool isLittleEndian,
                                                               ValueType valueType = ValueType.Decimal)
        {
            if (InfoType == ObjectDataType.Array) return MyResult<string>.Failure("Not supported ARRAY of data type.");

            if (Regex.Match(dataType, @"^STRING\((\d+)\)").Success)
            {
                var strValue = System.Text.Encoding.ASCII.GetString(data);
                var len = strValue.IndexOf('\0');

                if (len != -1)
                {
                    strValue = strValue.Substring(0, len);
                }

                return MyResult<string>.OK(strValue);
            }

            string inputValue;
            if (isLittleEndian)
            {
                inputValue = "0x" + data.Reverse().ToArray().ByteArrayToHexString();
            }
            else
            {
                inputValue = "0x" + data.ToArray().ByteArrayToHexString();
            }

            var displayValueResult = EsiReader.GetValueByEsiRowData(dataType,
                                                                    inputValue,
                                                                    MinValue,
                                                                    MaxValue,
                                                                    valueType);

            if (!displayValueResult.Result) return displayValueResult;

            if (valueType == ValueType.Decimal) return displayValueResult;

            var displayValue = displayValueResult.ReturnValue;

            var digits = bitsize / 8 * 2;

            return MyResult<string>.OK(displayValue.PadLeft(digits, '0'));
        }
    }
}
