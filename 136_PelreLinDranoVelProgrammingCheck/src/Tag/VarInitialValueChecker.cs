/*
 * Checks whether the initial value written for a tag variable fits its declared type, and returns
 * only true or false. IsValidInitialValue is the entry point and sends the value to an elementary,
 * array or derived-type check by the type's kind. The derived path looks up the user type in the
 * ProgrammingProject and calls back into IsValidInitialValue for each struct or union member, so
 * nested types are checked to any depth. Integer-like values are first turned into a binary digit
 * string of a fixed bit width through the Conversion helpers, and that string is then matched
 * against NumericPattern.BinaryRegex. HasUnionTypeDuplicateMemberInitValue is a separate public
 * check on how many union members carry an initial value.
 */
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.Checker.Tag
{
    /// <summary>
    /// Holds no state besides the two injected dependencies, so one instance can check any number
    /// of values.
    /// </summary>
    public class VarInitialValueChecker
    {
        /// <summary>
        /// Read only by the STRING check, which takes its upper length bound from
        /// GetStringTypeLengthRange.
        /// </summary>
        private IVariableOption variableOption;
        /// <summary>
        /// Source of the user-defined types looked up by name. It may be null, and then every
        /// derived-type check and the union duplicate check return false.
        /// </summary>
        private ProgrammingProject programmingProject;

        public VarInitialValueChecker(IVariableOption variableOption, ProgrammingProject programmingProject)
        {
            this.variableOption = variableOption;
            this.programmingProject = programmingProject;
        }

        /// <summary>
        /// Returns true for an empty value. Otherwise the result comes from the check for the
        /// type's kind. Struct and union checks pass each member's type and value back in here,
        /// which makes the check recursive.
        /// </summary>
        public bool IsValidInitialValue(BaseType dataType, BaseInitialValue initValue = null)
        {
            // An explicit value wins over the type's own default, which is how member values from
            // a struct initialiser get checked. With no value passed, dataType.InitialValue must
            // be non-null, because ToString is called on it next.
            BaseInitialValue initialValue = initValue == null ? dataType.InitialValue : initValue;

            // Empty counts as valid at this level. Array elements get no such pass, because
            // CheckArrayType rejects any empty element before this method is reached.
            if (string.IsNullOrEmpty(initialValue.ToString()))
            {
                return true;
            }

            if (dataType is ElementaryType)
            {
                return CheckElementaryType(dataType, initialValue);
            }
            else if (dataType is ArrayType)
            {
                return CheckArrayType(dataType, initialValue);
            }
            else if (dataType is DerivedType)
            {
                return CheckDerivedType(dataType, initialValue);
            }

            // A type of any kind other than elementary, array or derived is rejected.
            return false;
        }

        /// <summary>
        /// Accepts only a SimpleValue. A structured value, or an elementary data type not listed
        /// below, falls through to false.
        /// </summary>
        private bool CheckElementaryType(BaseType dataType, BaseInitialValue initValue)
        {
            ElementaryType refDataType = dataType as ElementaryType;
            if (initValue is SimpleValue)
            {
                string tempInitValue = initValue.ToString();
                if (string.IsNullOrEmpty(tempInitValue))
                {
                    return true;
                }

                if (refDataType.DataType == ElementaryDataType.BOOL)
                {
                    return CheckForBoolean(tempInitValue);
                }
                else if (refDataType.DataType == ElementaryDataType.WORD)
                {
                    return CheckForWord(tempInitValue);
                }
                else if (refDataType.DataType == ElementaryDataType.DWORD)
                {
                    return CheckForDword(tempInitValue);
                }
                else if (refDataType.DataType == ElementaryDataType.INT)
                {
                    return CheckForInt(tempInitValue);
                }
                else if (refDataType.DataType == ElementaryDataType.DINT)
                {
                    return CheckForDint(tempInitValue);
                }
                else if (refDataType.DataType == ElementaryDataType.REAL)
                {
                    return CheckForReal(tempInitValue);
                }
                else if (refDataType.DataType == ElementaryDataType.STRING)
                {
                    // A STRING value must keep its surrounding double quotes here. For example,
                    // "ab" in quotes is stripped to ab. A lone quote character fails the Length >
                    // 1 test. Two quotes with nothing between them give an empty text, which
                    // CheckForString accepts.
                    if (tempInitValue.Length > 1 &&
                        tempInitValue.StartsWith("\"") &&
                        tempInitValue.EndsWith("\""))
                    {
                        // The last character is removed first, so the index of the opening quote
                        // stays 0 for the second Remove.
                        tempInitValue = tempInitValue.Remove(tempInitValue.Length - 1, 1);
                        tempInitValue = tempInitValue.Remove(0, 1);
                    }
                    else
                    {
                        return false;
                    }
                    return CheckForString(refDataType, tempInitValue);
                }
                else if (refDataType.DataType == ElementaryDataType.TIMER)
                {
                    return CheckForTimer(tempInitValue);
                }
                else if (refDataType.DataType == ElementaryDataType.COUNTER)
                {
                    return CheckForCounter(tempInitValue);
                }
            }
            return false;
        }

        /// <summary>
        /// Needs an ArrayValue whose element count equals the declared count, with no empty
        /// element. Each element is then checked against the array's base type.
        /// </summary>
        private bool CheckArrayType(BaseType dataType, BaseInitialValue initValue)
        {
            ArrayType refDataType = dataType as ArrayType;
            if (initValue is ArrayValue initArrayValue)
            {
                List<BaseInitialValue> arrayValueList = initArrayValue.ArrayValueList;
                // The count is an exact match. An array counted as 3 accepts three values, and
                // rejects two or four.
                int totalInitValue = refDataType.GetArrayCount();
                if (arrayValueList != null && arrayValueList.Count() == totalInitValue)
                {
                    // An empty element fails the whole array, even though an empty top-level value
                    // is accepted.
                    if (!arrayValueList.Any(x => string.IsNullOrEmpty(x.ToString())))
                    {
                        if (refDataType.BaseType is ElementaryType)
                        {
                            foreach (var item in arrayValueList)
                            {
                                if (!CheckElementaryType(refDataType.BaseType, item))
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                        else if (refDataType.BaseType is ArrayType)
                        {
                            // For an array of arrays, each element must itself be an ArrayValue
                            // that meets the inner array's count and element rules.
                            foreach (var item in arrayValueList)
                            {
                                if (!CheckArrayType(refDataType.BaseType, item))
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                        else if (refDataType.BaseType is DerivedType)
                        {
                            foreach (var item in arrayValueList)
                            {
                                if (!CheckDerivedType(refDataType.BaseType, item))
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                    }
                }
            }
            // Reached when the value is not an ArrayValue, the list is null, the count differs, an
            // element is empty, or the base type is of another kind.
            return false;
        }

        /// <summary>
        /// Resolves the derived type by name in the project and checks the value against the
        /// struct, union or enum that the type is built on.
        /// </summary>
        private bool CheckDerivedType(BaseType dataType, BaseInitialValue initValue)
        {
            DataType tempDataType = null;
            var derivedTypeName = (dataType as DerivedType)?.Name;
            // A null project, or a name the project does not know, leaves this block skipped, and
            // the method returns false.
            if (programmingProject?.TryGetDut(derivedTypeName, out tempDataType) ?? false)
            {
                if (tempDataType.BaseType is StructType)
                {
                    return initValue is StructValue && CheckStructType(tempDataType.BaseType as StructType, initValue as StructValue);
                }
                else if (tempDataType.BaseType is UnionType)
                {
                    return initValue is StructValue && CheckUnionType(tempDataType.BaseType as UnionType, initValue as StructValue);
                }
                else if (tempDataType.BaseType is EnumType)
                {
                    // A value of the wrong shape is rejected before the struct, union or enum
                    // check is reached.
                    return initValue is SimpleValue && CheckEnumType(derivedTypeName, tempDataType.BaseType as EnumType, initValue as SimpleValue);
                }
            }

            return false;
        }

        /// <summary>
        /// Every member named in the value must exist in the struct, and its value must pass
        /// IsValidInitialValue for that member's type. Members left out of the value are not
        /// checked.
        /// </summary>
        private bool CheckStructType(StructType structType, StructValue initValue)
        {
            bool isValid = true;

            if (initValue != null)
            {
                // With an empty value list or an empty struct body the loop is skipped, and the
                // result stays true.
                if (initValue.StructValueList?.Any() == true && structType != null
                    && structType.StructBody?.Any() == true)
                {
                    foreach (var item in initValue.StructValueList)
                    {
                        // A member name that is not in the struct fails the whole value at once.
                        if (structType.TryGetElement(item.Member, out Variable found))
                        {
                            // Recursion: a member with an empty value passes at the top of
                            // IsValidInitialValue.
                            if (!IsValidInitialValue(found.DataType, item.MemberValue))
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Works the same way as CheckStructType, but against the union body. It does not limit how
        /// many members get a value; HasUnionTypeDuplicateMemberInitValue does that.
        /// </summary>
        private bool CheckUnionType(UnionType unionType, StructValue initValue)
        {
            bool isValid = true;

            if (initValue != null)
            {
                if (initValue.StructValueList?.Any() == true && unionType != null
                    && unionType.UnionBody?.Any() == true)
                {
                    foreach (var item in initValue.StructValueList)
                    {
                        if (unionType.TryGetElement(item.Member, out Variable found))
                        {
                            if (!IsValidInitialValue(found.DataType, item.MemberValue))
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Returns true when a union-typed variable ends up with more than one member value. That
        /// means two or more declared member defaults, or more than one member in the variable's
        /// own value, or one member given while a different member has a declared default. Any
        /// variable that is not of a union type returns false.
        /// </summary>
        public bool HasUnionTypeDuplicateMemberInitValue(Variable variable)
        {
            bool hasDuplicateMemberInitValue = false;

            if (variable.DataType is DerivedType derivedType)
            {
                DataType tempDataType = null;
                if (programmingProject?.TryGetDut(derivedType.Name, out tempDataType) ?? false)
                {
                    if (tempDataType.BaseType is UnionType unionType)
                    {
                        // Collects the members that have a non-empty declared initial value in the
                        // union type itself.
                        var findVariableInitValueNotEmpty = unionType.UnionBody.Where(x => !string.IsNullOrEmpty(x.InitialValue.ToString()));

                        // Two or more declared defaults already count as a duplicate, whatever the
                        // variable's own value holds.
                        if (findVariableInitValueNotEmpty != null
                            && findVariableInitValueNotEmpty.Any()
                            && findVariableInitValueNotEmpty.Count() > 1)
                        {
                            hasDuplicateMemberInitValue = true;
                        }
                        else
                        {
                            // With at most one declared default, the variable's own initialiser is
                            // checked. An initialiser that is not a StructValue, or is empty,
                            // leaves the result false.
                            if (variable.InitialValue is StructValue initValue)
                            {
                                if (initValue.StructValueList?.Any() == true)
                                {
                                    if (initValue.StructValueList.Count > 1)
                                    {
                                        hasDuplicateMemberInitValue = true;
                                    }
                                    else
                                    {
                                        // With one listed member, a declared default on any other
                                        // member counts as a duplicate. For example, with a union
                                        // declared as a := 1 and b, a variable initialised as (b
                                        // := 2) returns true, because a differs from b and has a
                                        // default. Initialised as (a := 5), it returns false.
                                        var varFirstItem = initValue.StructValueList.FirstOrDefault();
                                        hasDuplicateMemberInitValue = unionType.UnionBody.Any(
                                            x => !x.Name.Equals(varFirstItem.Member) &&
                                            !string.IsNullOrEmpty(x.InitialValue.ToString()));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return hasDuplicateMemberInitValue;
        }

        /// <summary>
        /// Accepts a value only when it names one of the enum's members. The match ignores case
        /// under the invariant culture, so red matches a member named RED. An enum with no members
        /// rejects every non-empty value.
        /// </summary>
        private bool CheckEnumType(string derivedTypeName, EnumType enumType, SimpleValue initValue)
        {
            // A null or empty value is treated as empty and accepted.
            if (string.IsNullOrEmpty(initValue?.Value))
            {
                return true;
            }
            else if (enumType != null && enumType.EnumBody?.Any() == true)
            {
                return enumType.EnumBody.Any(x => initValue.Value.Equals(x.Name, StringComparison.InvariantCultureIgnoreCase));
            }
            return false;
        }

        /// <summary>
        /// Turns a prefixed or decimal value into a 16-bit binary digit string, chosen by its
        /// prefix: 2#, 8#, 16#, or none for decimal. On success the out value holds the digits. On
        /// failure it holds the input unchanged.
        /// </summary>
        private bool IsValid16bitsConversion(string value, out string initialValue, bool checkAll)
        {
            string binary = string.Empty;
            if (value.StartsWith("2#"))
            {
                // Drops the two-character 2# prefix.
                string binaryString = value.Substring(2, value.Length - 2);

                // Keeps letters and digits. Characters that are neither these nor punctuation,
                // such as spaces, are dropped silently, while any punctuation fails the branch.
                string allowBinaryValueTemp = new string(binaryString.Where(c => char.IsDigit(c) || char.IsLetter(c)).ToArray());
                string punctuationTemp = new string(binaryString.Where(c => char.IsPunctuation(c)).ToArray());
                // The binary branch converts nothing. It returns the kept characters if there are
                // at most 16, and whether they are valid binary digits is left to the caller's
                // BinaryRegex match. For example, 2#1010 yields 1010.
                if (allowBinaryValueTemp.Length <= 16 && punctuationTemp.Length == 0)
                {
                    initialValue = allowBinaryValueTemp;
                    return true;
                }
            }
            else if (value.StartsWith("8#"))
            {
                string binaryString = value.Substring(2, value.Length - 2);

                string allowBinaryValueTemp = new string(binaryString.Where(c => char.IsDigit(c) || char.IsLetter(c)).ToArray());

                string punctuationTemp = new string(binaryString.Where(c => char.IsPunctuation(c)).ToArray());
                if (punctuationTemp.Length == 0 &&
                    Conversion.TryOctalToBinary(allowBinaryValueTemp, BitSize.Bit16, out binary))
                {
                    initialValue = binary;
                    return true;
                }
            }
            else if (value.StartsWith("16#"))
            {
                // The 16# prefix is three characters long, so the digits start at index 3.
                string binaryString = value.Substring(3, value.Length - 3);

                string allowBinaryValueTemp = new string(binaryString.Where(c => char.IsDigit(c) || char.IsLetter(c)).ToArray());

                string punctuationTemp = new string(binaryString.Where(c => char.IsPunctuation(c)).ToArray());
                if (punctuationTemp.Length == 0 &&
                    Conversion.TryHexToBinary(allowBinaryValueTemp, BitSize.Bit16, out binary))
                {
                    initialValue = binary;
                    return true;
                }
            }
            else if (IsValid16bitsDecimalToBinary(value, out binary, checkAll))
            {
                initialValue = binary;
                return true;
            }
            initialValue = value;
            return false;
        }

        /// <summary>
        /// Does the same as IsValid16bitsConversion, but with a 32-digit limit in the binary branch
        /// and Bit32 in the conversions.
        /// </summary>
        private bool IsValid32bitsConversion(string value, out string initialValue, bool checkAll)
        {
            string binary = string.Empty;
            if (value.StartsWith("2#"))
            {
                string binaryString = value.Substring(2, value.Length - 2);

                string allowBinaryValueTemp = new string(binaryString.Where(c => char.IsDigit(c) || char.IsLetter(c)).ToArray());
                string punctuationTemp = new string(binaryString.Where(c => char.IsPunctuation(c)).ToArray());
                if (allowBinaryValueTemp.Length <= 32 && punctuationTemp.Length == 0)
                {
                    initialValue = allowBinaryValueTemp;
                    return true;
                }
            }
            else if (value.StartsWith("8#"))
            {
                string binaryString = value.Substring(2, value.Length - 2);

                string allowBinaryValueTemp = new string(binaryString.Where(c => char.IsDigit(c) || char.IsLetter(c)).ToArray());

                string punctuationTemp = new string(binaryString.Where(c => char.IsPunctuation(c)).ToArray());
                if (punctuationTemp.Length == 0 &&
                    Conversion.TryOctalToBinary(allowBinaryValueTemp, BitSize.Bit32, out binary))
                {
                    initialValue = binary;
                    return true;
                }
            }
            else if (value.StartsWith("16#"))
            {
                string binaryString = value.Substring(3, value.Length - 3);

                string allowBinaryValueTemp = new string(binaryString.Where(c => char.IsDigit(c) || char.IsLetter(c)).ToArray());

                string punctuationTemp = new string(binaryString.Where(c => char.IsPunctuation(c)).ToArray());
                if (punctuationTemp.Length == 0 &&
                    Conversion.TryHexToBinary(allowBinaryValueTemp, BitSize.Bit32, out binary))
                {
                    initialValue = binary;
                    return true;
                }
            }
            else if (IsValid32bitsDecimalToBinary(value, out binary, checkAll))
            {
                initialValue = binary;
                return true;
            }
            initialValue = value;
            return false;
        }

        private bool IsValid64bitsConversion(string value, out string initialValue, bool checkAll)
        {
            string binary = string.Empty;
            if (value.StartsWith("2#"))
            {
                string binaryString = value.Substring(2, value.Length - 2);

                string allowBinaryValueTemp = new string(binaryString.Where(c => char.IsDigit(c) || char.IsLetter(c)).ToArray());
                string punctuationTemp = new string(binaryString.Where(c => char.IsPunctuation(c)).ToArray());
                if (allowBinaryValueTemp.Length <= 64 && punctuationTemp.Length == 0)
                {
                    initialValue = allowBinaryValueTemp;
                    return true;
                }
            }
            else if (value.StartsWith("8#"))
            {
                string binaryString = value.Substring(2, value.Length - 2);

                string allowBinaryValueTemp = new string(binaryString.Where(c => char.IsDigit(c) || char.IsLetter(c)).ToArray());

                string punctuationTemp = new string(binaryString.Where(c => char.IsPunctuation(c)).ToArray());
                if (punctuationTemp.Length == 0 &&
                    Conversion.TryOctalToBinary(allowBinaryValueTemp, BitSize.Bit64, out binary))
                {
                    initialValue = binary;
                    return true;
                }
            }
            else if (value.StartsWith("16#"))
            {
                string binaryString = value.Substring(3, value.Length - 3);

                string allowBinaryValueTemp = new string(binaryString.Where(c => char.IsDigit(c) || char.IsLetter(c)).ToArray());

                string punctuationTemp = new string(binaryString.Where(c => char.IsPunctuation(c)).ToArray());
                if (punctuationTemp.Length == 0 &&
                    Conversion.TryHexToBinary(allowBinaryValueTemp, BitSize.Bit64, out binary))
                {
                    initialValue = binary;
                    return true;
                }
            }
            else if (IsValid64bitsDecimalToBinary(value, out binary, checkAll))
            {
                initialValue = binary;
                return true;
            }
            initialValue = value;
            return false;
        }

        /// <summary>
        /// When checkAll is set, TryUnsignedDecimalToBinary is tried first and TryDecimalToBinary
        /// is the fallback. Otherwise only TryDecimalToBinary is tried. The binary out value comes
        /// from whichever call ran last.
        /// </summary>
        private bool IsValid16bitsDecimalToBinary(string value, out string binary, bool checkAll)
        {
            binary = string.Empty;
            if (checkAll)
            {
                if (Conversion.TryUnsignedDecimalToBinary(value, BitSize.Bit16, out binary))
                {
                    return true;
                }
            }

            if (Conversion.TryDecimalToBinary(value, BitSize.Bit16, out binary))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does the same as the 16-bit version, with BitSize.Bit32.
        /// </summary>
        private bool IsValid32bitsDecimalToBinary(string value, out string binary, bool checkAll)
        {
            binary = string.Empty;
            if (checkAll)
            {
                if (Conversion.TryUnsignedDecimalToBinary(value, BitSize.Bit32, out binary))
                {
                    return true;
                }
            }

            if (Conversion.TryDecimalToBinary(value, BitSize.Bit32, out binary))
            {
                return true;
            }
            return false;
        }

        private bool IsValid64bitsDecimalToBinary(string value, out string binary, bool checkAll)
        {
            binary = string.Empty;
            if (checkAll)
            {
                if (Conversion.TryUnsignedDecimalToBinary(value, BitSize.Bit64, out binary))
                {
                    return true;
                }
            }

            if (Conversion.TryDecimalToBinary(value, BitSize.Bit64, out binary))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts TRUE or FALSE in any letter case, or exactly 0 or 1. For example, True passes
        /// and 01 fails.
        /// </summary>
        private bool CheckForBoolean(string initialValue)
        {
            return initialValue.EqualsIgnoreCase("TRUE") ||
                initialValue.EqualsIgnoreCase("FALSE") ||
                string.IsNullOrEmpty(initialValue.ToString()) ||
                initialValue.Equals("0") ||
                initialValue.Equals("1");
        }

        /// <summary>
        /// INT uses the 16-bit conversion with checkAll false, so decimal input goes only through
        /// TryDecimalToBinary.
        /// </summary>
        private bool CheckForInt(string initialValue)
        {
            if (CheckInitialValueIsNullOrEmpty(initialValue))
            {
                return true;
            }

            string binary = string.Empty;
            if (!IsValid16bitsConversion(initialValue, out binary, false))
            {
                return false;
            }

            // The converted digits get the 2# prefix back, and must match BinaryRegex in full
            // because of the ^ and $ anchors.
            var matchIECFormat = Regex.Match("2#" + binary, "^(" + NumericPattern.BinaryRegex + ")$");
            if (!matchIECFormat.Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same steps as CheckForInt, at 32 bits.
        /// </summary>
        private bool CheckForDint(string initialValue)
        {
            if (CheckInitialValueIsNullOrEmpty(initialValue))
            {
                return true;
            }

            string binary = string.Empty;
            if (!IsValid32bitsConversion(initialValue, out binary, false))
            {
                return false;
            }

            var matchIECFormat = Regex.Match("2#" + binary, "^(" + NumericPattern.BinaryRegex + ")$");
            if (!matchIECFormat.Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// WORD differs from INT only in passing checkAll true, which adds the
        /// TryUnsignedDecimalToBinary route for decimal input.
        /// </summary>
        private bool CheckForWord(string initialValue)
        {
            if (CheckInitialValueIsNullOrEmpty(initialValue))
            {
                return true;
            }

            string binary = string.Empty;
            if (!IsValid16bitsConversion(initialValue, out binary, true))
            {
                return false;
            }

            var matchIECFormat = Regex.Match("2#" + binary, "^(" + NumericPattern.BinaryRegex + ")$");
            if (!matchIECFormat.Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same steps as CheckForWord, at 32 bits.
        /// </summary>
        private bool CheckForDword(string initialValue)
        {
            if (CheckInitialValueIsNullOrEmpty(initialValue))
            {
                return true;
            }

            string binary = string.Empty;
            if (!IsValid32bitsConversion(initialValue, out binary, true))
            {
                return false;
            }

            var matchIECFormat = Regex.Match("2#" + binary, "^(" + NumericPattern.BinaryRegex + ")$");
            if (!matchIECFormat.Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects the text with its quotes already removed. It must convert through
        /// TryConverterNonEscapeCharacter and then fit three limits. The declared type is assumed
        /// to be a StringType, because both length reads go through that cast.
        /// </summary>
        private bool CheckForString(BaseType tempDataType, string initialValue)
        {
            if (CheckInitialValueIsNullOrEmpty(initialValue))
            {
                return true;
            }

            string convertInitValue = string.Empty;
            if (!initialValue.TryConverterNonEscapeCharacter(out convertInitValue))
            {
                return false;
            }

            // The converted character count may not exceed the declared length.
            if ((tempDataType as StringType).Length >= convertInitValue.Length)
            {
                // The byte count under Encoding.Default must be at most the declared length minus
                // one. With a declared length of 10, ASCII text of 3 bytes passes, because 3 is no
                // more than 9, while 10 ASCII characters fail.
                if (Encoding.Default.GetBytes(convertInitValue).Length >
                    (tempDataType as StringType).Length - 1)
                {
                    return false;
                }

                // Finally the character count must lie within the configured upper bound from
                // variableOption.
                return convertInitValue.Length >= 0 &&
                    convertInitValue.Length <= variableOption.GetStringTypeLengthRange.UpperBound;
            }
            return false;
        }

        /// <summary>
        /// Parses with the invariant-style IecCulture from Conversion, then requires the result to
        /// fit a 32-bit float. For example, 1e39 parses as a double but is above float.MaxValue and
        /// is rejected.
        /// </summary>
        private bool CheckForReal(string initialValue)
        {
            if (CheckInitialValueIsNullOrEmpty(initialValue))
            {
                return true;
            }

            double tmp;
            return double.TryParse(initialValue, NumberStyles.Float,
                Conversion.IecCulture, out tmp) &&
                (tmp >= float.MinValue && tmp <= float.MaxValue);
        }

        /// <summary>
        /// The whole value must first match UnsignedDecimalRegex. Only then is it converted at 16
        /// bits with checkAll true and checked against BinaryRegex.
        /// </summary>
        private bool CheckForTimer(string initialValue)
        {
            if (CheckInitialValueIsNullOrEmpty(initialValue))
            {
                return true;
            }

            string binary = string.Empty;
            var matchIECFormat = Regex.Match(initialValue, "^(" + NumericPattern.UnsignedDecimalRegex + ")$");
            if (!matchIECFormat.Success)
            {
                return false;
            }

            if (!IsValid16bitsConversion(initialValue, out binary, true))
            {
                return false;
            }

            matchIECFormat = Regex.Match("2#" + binary, "^(" + NumericPattern.BinaryRegex + ")$");
            if (!matchIECFormat.Success)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// COUNTER follows the INT steps exactly: 16 bits with checkAll false.
        /// </summary>
        private bool CheckForCounter(string initialValue)
        {
            if (CheckInitialValueIsNullOrEmpty(initialValue))
            {
                return true;
            }

            string binary = string.Empty;
            if (!IsValid16bitsConversion(initialValue, out binary, false))
            {
                return false;
            }

            var matchIECFormat = Regex.Match("2#" + binary, "^(" + NumericPattern.BinaryRegex + ")$");
            if (!matchIECFormat.Success)
            {
                return false;
            }
            return true;
        }

        private bool CheckForString(string initialValue)
        {
            if (CheckInitialValueIsNullOrEmpty(initialValue))
            {
                return true;
            }

            return initialValue.Length > 1 && initialValue.StartsWith("\"") && initialValue.EndsWith("\"");
        }

        /// <summary>
        /// Wraps string.IsNullOrEmpty. Each per-type check uses it to accept an empty value before
        /// any parsing.
        /// </summary>
        private bool CheckInitialValueIsNullOrEmpty(string initialValue)
        {
            return string.IsNullOrEmpty(initialValue);
        }
    }
}
