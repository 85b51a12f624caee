using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Converts the attribute text of description files into values and enums. Text that does not
    /// convert gives the default value or the enum's unknown member.
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        /// Decimal text, or hexadecimal text with "0x" or, when isHex, without it ("0000000A" is 10);
        /// null when there is no number.
        /// </summary>
        public static int? ConvertToNullableInt(string value, bool isHex = false)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            value = value.Trim();
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                value = value.Substring(2);
                isHex = true;
            }
            if (isHex)
            {
                return int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int hex) ? hex : null;
            }
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int dec) ? dec : null;
        }

        /// <summary>
        /// A missing value gives 0; text that is no number gives 0 when isAllowNull, else throws.
        /// </summary>
        public static int ConvertToInt(string value, bool isAllowNull = false)
        {
            var result = ConvertToNullableInt(value);
            if (result == null && !isAllowNull && !string.IsNullOrWhiteSpace(value))
            {
                throw new FormatException("Not a number: " + value);
            }
            return result ?? 0;
        }

        /// <summary>
        /// Decimal or "0x" hexadecimal text; defaultValue when there is none.
        /// </summary>
        public static int ConvertToInt(string value, int defaultValue)
        {
            return ConvertToNullableInt(value) ?? defaultValue;
        }

        public static bool ConvertToBool(string value)
        {
            return bool.TryParse(value?.Trim(), out bool result) ? result : ConvertToInt(value) != 0;
        }

        public static string ConvertToString(bool value)
        {
            return value.ToString();
        }

        public static ProdCate ToProdCate(string name)
        {
            return ToEnum(name, ProdCate.Unknown);
        }

        /// <summary>
        /// From the product class name (PLC, VFD, TCxx ...) or, when isCode, from its folder code.
        /// </summary>
        public static ProductClassCode ToProdClass(string prodClass, bool isCode = false)
        {
            if (isCode)
            {
                var code = ConvertToNullableInt(prodClass);
                return code.HasValue && Enum.IsDefined(typeof(ProductClassCode), (byte)code.Value)
                    ? (ProductClassCode)(byte)code.Value : ProductClassCode.Unknown;
            }
            if (prodClass != null && prodClass.Trim().StartsWith("TC", StringComparison.OrdinalIgnoreCase))
            {
                return ProductClassCode.Tc;
            }
            return ToEnum(prodClass, ProductClassCode.Unknown);
        }

        /// <summary>
        /// The four-digit folder code of a product class: PAC gives "0012".
        /// </summary>
        public static string ToProdClassCode(string prodClass)
        {
            return ((byte)ToProdClass(prodClass)).ToString("D4");
        }

        public static HWProductFunction ToProdFunc(string prodFuncName)
        {
            return ToEnum(prodFuncName?.Replace('.', '_'), HWProductFunction.Unknown);
        }

        /// <summary>
        /// The language of a culture name such as "zh-TW"; ab when none matches.
        /// </summary>
        public static LanguageType ToLanguage(this string cultureName)
        {
            return ToEnum(cultureName?.Replace('-', '_'), LanguageType.ab);
        }

        public static ProductNodeType ToNodeType(int nodeType)
        {
            return ToEnum(nodeType, ProductNodeType.Unknown);
        }

        public static SetupPosition ToSetupPos(int? setupPos)
        {
            return setupPos.HasValue ? ToEnum(setupPos.Value, SetupPosition.Unknown) : SetupPosition.Unknown;
        }

        public static FunctionType ToFunctionType(int? type)
        {
            return type.HasValue ? ToEnum(type.Value, FunctionType.Unknown) : FunctionType.Unknown;
        }

        public static DocumentType ToDocumentType(int type)
        {
            return ToEnum(type, DocumentType.Unknown);
        }

        public static ExtFileProtocolType ToProtocolType(int? type)
        {
            return type.HasValue ? ToEnum(type.Value, ExtFileProtocolType.Unknown) : ExtFileProtocolType.Unknown;
        }

        public static WorkingMode ToWorkMode(string workMode)
        {
            return ToEnum(workMode, WorkingMode.Unknown);
        }

        public static FieldType ToFieldType(int field)
        {
            return ToEnum(field, FieldType.Null);
        }

        public static FieldAttribute ToFieldAttribute(string fieldAttr)
        {
            return ToEnum(fieldAttr, FieldAttribute.Unknown);
        }

        public static ParameterType ToParameterType(string type)
        {
            return ToEnum(type, ParameterType.None);
        }

        public static PlcAreaCode ToPlcAreaCode(int areaCode)
        {
            return ToEnum(areaCode, PlcAreaCode.Unknown);
        }

        public static CheckSum ToCheckSum(int checkSum)
        {
            return ToEnum(checkSum, CheckSum.Unknown);
        }

        public static WriteLimit ToWriteLimit(int writeLimit)
        {
            return ToEnum(writeLimit, WriteLimit.Unknown);
        }

        private static T ToEnum<T>(int value, T unknown) where T : struct
        {
            var result = (T)Enum.ToObject(typeof(T), value);
            return Enum.IsDefined(typeof(T), result) ? result : unknown;
        }

        /// <summary>
        /// Matches the member name, its Description or its number, ignoring case and blanks.
        /// </summary>
        private static T ToEnum<T>(string text, T unknown) where T : struct
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return unknown;
            }
            var number = ConvertToNullableInt(text);
            if (number.HasValue)
            {
                return ToEnum(number.Value, unknown);
            }
            var key = text.Replace(" ", string.Empty);
            foreach (var field in typeof(T).GetFields().Where(f => f.IsLiteral))
            {
                var description = field.GetCustomAttributes(typeof(DescriptionAttribute), false).Cast<DescriptionAttribute>().FirstOrDefault()?.Description;
                if (string.Equals(field.Name, key, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(description?.Replace(" ", string.Empty), key, StringComparison.OrdinalIgnoreCase))
                {
                    return (T)field.GetValue(null);
                }
            }
            return unknown;
        }

        /// <summary>
        /// Compares firmware versions part by part, numerically where both parts are numbers
        /// ("1.9" before "1.10"), else ordinally; a missing part sorts first, and null before any
        /// version.
        /// </summary>
        public static int CompareVersion(string a, string b)
        {
            if (a == null || b == null)
            {
                return a == null ? (b == null ? 0 : -1) : 1;
            }
            string[] pa = a.Split('.');
            string[] pb = b.Split('.');
            for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
            {
                string sa = i < pa.Length ? pa[i] : "";
                string sb = i < pb.Length ? pb[i] : "";
                long na, nb;
                int c = (long.TryParse(sa, out na) && long.TryParse(sb, out nb)) ? na.CompareTo(nb) : String.CompareOrdinal(sa, sb);
                if (c != 0)
                {
                    return c;
                }
            }
            return 0;
        }
    }
}
