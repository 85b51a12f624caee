/*
 * Turns type text from a variable table into BaseType objects: elementary types, STRING with a
 * length, fixed-range arrays, variable-length arrays and other named types. GetVarType is lenient,
 * turning any unrecognised text into a DerivedType, while TryGetVariableTableType strips a leading
 * "REF_TO ", sets IsRefTo, checks names and reports failure. Array element types are parsed
 * recursively through the same entry points, so nested arrays work. The export attributes make MEF
 * share one instance per container. stringDefaultLength is the only instance state and supplies
 * missing or unparsable string lengths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Tag.Parser 
{
    /// <summary>
    /// Parser for var table type with the type string value.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(VarTypeParser))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class VarTypeParser
    {

        /// <summary>
        /// Lookups ignore case, so "dint" and "DINT" both map to DINT.
        /// </summary>
        private static readonly Dictionary<string, ElementaryDataType> varTypeEnumMapping = 
            new Dictionary<string, ElementaryDataType>(StringComparer.OrdinalIgnoreCase){
                {"BOOL", ElementaryDataType.BOOL},
                { "BYTE", ElementaryDataType.BYTE },
                { "WORD", ElementaryDataType.WORD },
                { "DWORD", ElementaryDataType.DWORD },
                { "LWORD", ElementaryDataType.LWORD },
                { "SINT", ElementaryDataType.SINT },
                { "INT", ElementaryDataType.INT },
                { "DINT", ElementaryDataType.DINT },
                { "LINT", ElementaryDataType.LINT },
                { "USINT", ElementaryDataType.USINT },
                { "UINT", ElementaryDataType.UINT },
                { "UDINT", ElementaryDataType.UDINT },
                { "ULINT", ElementaryDataType.ULINT },
                { "REAL", ElementaryDataType.REAL },
                { "LREAL", ElementaryDataType.LREAL },
                { "TIMER", ElementaryDataType.TIMER },
                { "COUNTER", ElementaryDataType.COUNTER },
                { "TIME", ElementaryDataType.TIME },
                { "LTIME", ElementaryDataType.LTIME },
                { "DATE", ElementaryDataType.DATE },
                { "LDATE", ElementaryDataType.LDATE },
                { "TOD", ElementaryDataType.TOD },
                { "LTOD", ElementaryDataType.LTOD },
                { "DT", ElementaryDataType.DT },
                { "LDT", ElementaryDataType.LDT },
                { "POINTER", ElementaryDataType.POINTER },
                { "T_POINTER", ElementaryDataType.T_POINTER },
                { "C_POINTER", ElementaryDataType.C_POINTER },
                { "HC_POINTER", ElementaryDataType.HC_POINTER },
                { "ANY", ElementaryDataType.ANY },
                { "ANY_DERIVED", ElementaryDataType.ANY_DERIVED },
                { "ANY_ELEMENTARY", ElementaryDataType.ANY_ELEMENTARY },
                { "ANY_MAGNITUDE", ElementaryDataType.ANY_MAGNITUDE },
                { "ANY_NUM", ElementaryDataType.ANY_NUM },
                { "ANY_REAL", ElementaryDataType.ANY_REAL },
                { "ANY_INT", ElementaryDataType.ANY_INT },
                { "ANY_BIT", ElementaryDataType.ANY_BIT },
                { "ANY_STRING", ElementaryDataType.ANY_STRING },
                { "ANY_DATE", ElementaryDataType.ANY_DATE },
                { "STRING", ElementaryDataType.STRING },
                { "ARRAY", ElementaryDataType.ARRAY } };
        /// <summary>
        /// Used when a STRING length is missing or cannot be parsed as an int.
        /// </summary>
        private int stringDefaultLength = 1;

        public VarTypeParser() { }

        public VarTypeParser(int stringDefaultLength)
        {
            this.stringDefaultLength = stringDefaultLength;
        }
        
        /// <summary>
        /// Parses the type string to a type class.
        /// </summary>
        /// <param name="typeString">The string value from type property of variable table.</param>
        /// <returns></returns>
        public BaseType GetVarType(string typeString)
        {
            // If type string is an elementary data type.
            if (typeString.EqualsIgnoreCase(ElementaryDataType.STRING.ToString()))
            {
                // The variable table should not have a string type without length, and it should convert to be STRING(0).
                return new StringType(0, StringUnit.STRING);
            }
            // STRING is handled above, so here it gives STRING(0) rather than a lookup result.
            if (varTypeEnumMapping.TryGetValue(typeString, out ElementaryDataType elementaryDataType))
            {
                return new ElementaryType(elementaryDataType);
            }

            // If type string is an Array.            
            if (typeString.ToUpper().Contains("ARRAY ") || (typeString.ToUpper().Contains("ARRAY[") && !IsVLAry(typeString)))
            {
                // ".." picks the range form "ARRAY[1..5] OF INT"; otherwise the count form
                // "ARRAY[5] OF INT" is assumed. The ARRAY test above matches anywhere in the text,
                // not only at the start.
                if (typeString.Contains(".."))
                {
                    // This can return null when the range text or element type fails to parse.
                    return GetStandardArrayType(typeString);
                }
                else
                {
                    return GetNoBeginIndexArrayType(typeString);
                }
            }
            // Variable table should not have a string type without length, and the length of string should be default value(stringDefaultLength).
            if (typeString.Contains("STRING("))
            {
                // The match is case-sensitive, so "string(10)" falls through to DerivedType.
                return GetStringType(typeString);
            }
            // Text reaching this point is not name-checked, unlike in TryGetVariableTableType.
            return new DerivedType(typeString);
        }

        /// <summary>
        /// Try to get variable table type
        /// </summary>
        public bool TryGetVariableTableType(string typeString, out BaseType baseType)
        {
            bool hasRefTo = false;
            // "REF_TO " is seven characters, so Substring(7) leaves the referenced type, e.g.
            // "REF_TO INT" becomes "INT".
            if (Regex.Match(typeString, @"^REF_TO\ ", RegexOptions.IgnoreCase).Success && typeString.Length >= 7)
            {
                typeString = typeString.Substring(7);
                hasRefTo = true;
            }

            // A bare STRING here gets stringDefaultLength, while GetVarType gives it length 0.
            if (Regex.Match(typeString, @"^STRING(\s*)\(", RegexOptions.IgnoreCase).Success
            || Regex.Match(typeString, @"^STRING$", RegexOptions.IgnoreCase).Success)
            {
                if(TryGetVariableStringType(typeString, out StringType stringType))
                {
                    baseType = stringType;
                    if (hasRefTo)
                    {
                        baseType.IsRefTo = true;
                    }
                }
                else
                {
                    baseType = null;
                }
                // Text such as "STRING(abc)" passes the prefix test but fails the stricter
                // pattern, giving false.
                return baseType != null;
            }
            // This lookup runs before the array checks, so an exact "ARRAY" becomes an
            // ElementaryType, not an ArrayType.
            if (varTypeEnumMapping.TryGetValue(typeString, out ElementaryDataType elementaryDataType))
            {
                baseType = new ElementaryType(elementaryDataType);
                if (hasRefTo)
                {
                    baseType.IsRefTo = true;
                }
                return true;
            }
            if (Regex.Match(typeString, @"^ARRAY ", RegexOptions.IgnoreCase).Success
            || Regex.Match(typeString, @"^ARRAY\[", RegexOptions.IgnoreCase).Success
            || Regex.Match(typeString, @"^ARRAY$", RegexOptions.IgnoreCase).Success)
            {
                if(TryGetVariableArrayType(typeString, out ArrayType arrayType))
                {
                    baseType = arrayType;
                    if (hasRefTo)
                    {
                        baseType.IsRefTo = true;
                    }
                }
                else if (IsVLAry(typeString))
                {
                    // Variable-length arrays such as "ARRAY[*] OF INT" are kept whole as a
                    // DerivedType.
                    baseType = new DerivedType(typeString);
                    if (hasRefTo)
                    {
                        baseType.IsRefTo = true;
                    }
                }
                else
                {
                    baseType = null;
                }
                return baseType != null;
            }
            // A non-empty name for which GetNameError returns a non-blank message is rejected. An
            // empty string skips this check and becomes DerivedType("") with true.
            if(typeString != string.Empty && !string.IsNullOrWhiteSpace(ValidationNameHelper.GetNameError(typeString)))
            {
                baseType = null;
                return false;
            }

            baseType = new DerivedType(typeString);
            if (hasRefTo)
            {
                baseType.IsRefTo = true;
            }
            return baseType != null;
        }

        private StringType GetStringType(string typeString)
        {
            // This assumes the text starts with "STRING(" and ends with ")": "STRING(20)" gives
            // Substring(7, 2) = "20". If the middle is not an int, the default length is used.
            if (!int.TryParse(typeString.Substring(7, typeString.Length - 8), out int length))
            {
                length = stringDefaultLength;
            }
            return new StringType(length, StringUnit.STRING);
        }

        private ArrayType GetStandardArrayType(string typeString)
        {
            // The bool result is dropped, so a failed parse returns null.
            TryGetVariableArrayType(typeString, out ArrayType arrayType);
            return arrayType;
        }

        private ArrayType GetNoBeginIndexArrayType(string typeString)
        {
            // "ARRAY[5] OF INT" splits into "ARRAY", "5" and " OF INT". Convert.ToInt32 then gives
            // 5, Substring(4) leaves "INT", and the single dimension is 0..4. Convert.ToInt32
            // throws FormatException if the bracket text is not a number.
            List<string> rangeArrayType = typeString.Split(new char[] { '[', ']' }).ToList();
            int endIndex = Convert.ToInt32(rangeArrayType.ElementAt(1));
            string otherType = rangeArrayType.ElementAt(2).Substring(4, rangeArrayType.ElementAt(2).Length - 4);
            // The element type goes back through GetVarType, so nested types are handled the same
            // way.
            return new ArrayType(new List<Dimension>() { new Dimension(0, (endIndex - 1)) }, GetVarType(otherType));
        }

        private bool TryGetVariableStringType(string typeString, out StringType stringType)
        {
            if (Regex.Match(typeString.ToUpper(),
                            @"^(STRING)(\s*)\([0-9]+\)$").Success)
            {
                // "STRING(10)" splits into "STRING", "10" and "", and removing empty entries
                // leaves the length at index 1. Iterating over a ToList copy lets entries be
                // removed during the loop.
                List<string> rangeArrayType = typeString.Split(new char[] { '(', ')' }).ToList();
                foreach (string element in rangeArrayType.ToList())
                {
                    if (string.IsNullOrEmpty(element))
                    {
                        rangeArrayType.Remove(element);
                    }
                }
                // The pattern admits only digits, so this fails only on overflow, such as a
                // 20-digit length, which then falls back to the default.
                if (!int.TryParse(rangeArrayType.ElementAt(1), out int length))
                {
                    length = stringDefaultLength;
                }

                stringType = new StringType(length, StringUnit.STRING);
            }
            else if (Regex.Match(typeString.ToUpper(),
                                 @"^(STRING)$").Success)
            {
                int length = stringDefaultLength;

                stringType = new StringType(length, StringUnit.STRING);
            }
            else
            {
                stringType = null;
            }
            return stringType != null;
        }

        private bool TryGetVariableArrayType(string typeString, out ArrayType arrayType)
        {
            arrayType = null;
            // Uppercasing and trimming serve only the pattern test; tokens and the element type
            // come from the original typeString.
            string arrayTypeString = typeString.ToUpper().Trim();
            // Accepts one or more comma-separated "a..b" ranges inside brackets, followed by OF
            // and an element type.
            if (Regex.Match(arrayTypeString,
                            @"^(ARRAY)(\s)*\[(\s)*[0-9]+(\s)*\.\.(\s)*[0-9]+(\s)*(\,(\s)*[0-9]+(\s)*\.\.(\s)*[0-9]+(\s)*)*\](\s)*(OF)(\s)+(.+)(\([0-9]+\))*$").Success)
            {
                int start = 0;
                int end = 0;
                string otherType = string.Empty;

                List<Dimension> dimensions = new List<Dimension>();
                // For "ARRAY[1..3, 0..4] OF INT", splitting and dropping empty tokens and "OF"
                // leaves ARRAY, 1, 3, 0, 4, INT.
                List<string> rangeArrayType = typeString.Split(new char[] { '[', ']', '.', ' ', ',' }).ToList();
                foreach (string element in rangeArrayType.ToList())
                {
                    if (string.IsNullOrEmpty(element))
                    {
                        rangeArrayType.Remove(element);
                    }
                    if ("OF".EqualsIgnoreCase(element))
                    {
                        rangeArrayType.Remove(element);
                    }
                }

                // Drops the leading "ARRAY" token, so the bounds start at index 0.
                rangeArrayType.RemoveAt(0);
                // The first non-integer token marks the start of the element type; the element
                // type itself is taken from the original text after "] OF".
                var index = rangeArrayType.IndexOf(rangeArrayType.FirstOrDefault(x => !int.TryParse(x, out _)));

                // If every token is an integer, IndexOf(null) gives -1, no dimensions are built
                // and the last token is used as the element type.
                if (index > -1)
                {
                    // The element type keeps its spaces, dots and brackets as written.
                    otherType = Regex.Match(typeString.Trim(), @"\](\s)*OF(\s)+(.+)$", RegexOptions.IgnoreCase).Groups[3].Value;

                    bool isEven = false;
                    // Tokens before index alternate between start and end. In the example, 1,3
                    // gives Dimension(1,3) and 0,4 gives Dimension(0,4).
                    for (int j = 0; j < index; j++)
                    {
                        if (int.TryParse(rangeArrayType.ElementAt(j), out int result))
                        {
                            if (isEven)
                            {
                                end = result;
                            }
                            else
                            {
                                start = result;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        if (isEven)
                        {
                            // A dimension is added only after its end bound, at every second
                            // integer.
                            dimensions.Add(new Dimension(start, end));
                        }
                        isEven = !isEven;
                    }
                }
                else
                {
                    otherType = rangeArrayType.Last();
                }
                // The element type is parsed with the full rules, so REF_TO, STRING lengths and
                // nested arrays are allowed. A failed element type makes the whole array fail.
                if (TryGetVariableTableType(otherType, out BaseType baseType))
                {
                    arrayType = new ArrayType(dimensions, baseType);
                }
                else
                {
                    arrayType = null;
                }
            }
            else if (arrayTypeString.Equals("ARRAY"))
            {
                // Text that is only "ARRAY" after trimming gets one 0..0 dimension of BOOL.
                List<Dimension> dimensions = new List<Dimension>();
                dimensions.Add(new Dimension(0, 0));
                arrayType = new ArrayType(dimensions, new ElementaryType(ElementaryDataType.BOOL));
            }
            else
            {
                arrayType = null;
            }

            return arrayType != null;
        }

        public bool IsVLAry(string typeString)
        {
            bool result = false;
            // Matches "ARRAY[*] OF INT" or "ARRAY[*,*] OF ...". The pattern is case-sensitive and
            // allows no spaces inside the brackets.
            if (Regex.Match(typeString,
                            @"^(ARRAY)(\s)*\[\*(\,\*)*\](\s)*(OF)(\s)+(.+)(\([0-9]+\))*$").Success)
            {
                result = true;
            }

            return result;
        }
    }
}
