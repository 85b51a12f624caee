/*
 * Checks whether an address string in a variable table suits the variable's declared data type,
 * using the AddressManager inherited from VarTypeChecker to parse and look up the address. Both
 * overrides uppercase the string, parse it with ValidateAddressFormatInTag, and need
 * TryGetAddressInfo to know the parsed location before any type rule applies. The first matches
 * each elementary type, or an array's elementary element type, to one size unit and decides
 * whether a decimal part is required. The second adds a 16-bit length rule for BOOL arrays on EIP
 * and OPC UA global sheets. Neither method calls the other, so each result stands on its own.
 */
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag.Type;
using System;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;

namespace PelreLin.DranoVel.CornerProgramming.Checker.Checker
{
    /// <summary>
    /// Holds no state of its own and uses only the AddressManager that the base constructor keeps.
    /// </summary>
    public class CornerVarTypeChecker : VarTypeChecker
    {
        public CornerVarTypeChecker(AddressManager addressManager, ProgrammingProject project) : base(addressManager, project)
        {
        }

        public override bool IsValidDataTypeAddressInVarTable(BaseType dataType, string addressString,VarWorkSheet varWorkSheet)
        {
            // Uppercasing first makes parsing and the location lookup case-insensitive, and a null
            // string throws here.
            addressString = addressString.ToUpper();
            Addressing addressingResult;
            // A string that fails to parse is rejected before the data type is looked at.
            if (!this.AddressManager.ValidateAddressFormatInTag(addressString, out addressingResult))
                return false;

            AddressInfo addressInfo;
            // If the manager does not know the parsed location, control falls through to the final
            // false.
            if (this.AddressManager.TryGetAddressInfo(addressingResult.Location, out addressInfo))
            {
                if (dataType is ElementaryType)
                {
                    var etype = dataType as ElementaryType;
                    // BOOL alone takes unit X and requires a non-empty decimal part. Every other
                    // listed type needs its matching unit with no decimal part, so a DINT must
                    // carry D. An elementary type in none of these lists gets no return here and
                    // ends as false.
                    if (etype.DataType == ElementaryDataType.BOOL)//Bool
                        return addressingResult.SizeUnit == SizeUnit.X && addressingResult.DecimalPlaceValue != string.Empty;
                    else if (etype.DataType == ElementaryDataType.BYTE || etype.DataType == ElementaryDataType.SINT || etype.DataType == ElementaryDataType.USINT || etype.DataType == ElementaryDataType.CHAR)//Byte
                        return addressingResult.SizeUnit == SizeUnit.B && addressingResult.DecimalPlaceValue == string.Empty;
                    else if (etype.DataType == ElementaryDataType.WORD || etype.DataType == ElementaryDataType.INT || etype.DataType == ElementaryDataType.UINT)//Word
                        return addressingResult.SizeUnit == SizeUnit.W && addressingResult.DecimalPlaceValue == string.Empty;
                    else if (etype.DataType == ElementaryDataType.DWORD || etype.DataType == ElementaryDataType.DINT || etype.DataType == ElementaryDataType.UDINT || etype.DataType == ElementaryDataType.REAL || etype.DataType == ElementaryDataType.DATE || etype.DataType == ElementaryDataType.TOD || etype.DataType == ElementaryDataType.DT)//Dword
                        return addressingResult.SizeUnit == SizeUnit.D && addressingResult.DecimalPlaceValue == string.Empty;
                    else if (etype.DataType == ElementaryDataType.LWORD || etype.DataType == ElementaryDataType.LINT || etype.DataType == ElementaryDataType.ULINT || etype.DataType == ElementaryDataType.LDATE || etype.DataType == ElementaryDataType.WSTRING || etype.DataType == ElementaryDataType.LTOD || etype.DataType == ElementaryDataType.LDT || etype.DataType == ElementaryDataType.LREAL || etype.DataType == ElementaryDataType.STRING)//Lword
                        return addressingResult.SizeUnit == SizeUnit.L && addressingResult.DecimalPlaceValue == string.Empty;
                }
                else if (dataType is ArrayType)
                {
                    // Arrays are judged by their element type with the same table, so an array of
                    // INT needs unit W. An array whose element is not elementary has no branch and
                    // ends as false.
                    if ((dataType as ArrayType).BaseType is ElementaryType)
                    {
                        var etype = (dataType as ArrayType).BaseType as ElementaryType;
                        if (etype.DataType == ElementaryDataType.BOOL)//Bool
                            return addressingResult.SizeUnit == SizeUnit.X && addressingResult.DecimalPlaceValue != string.Empty;
                        else if (etype.DataType == ElementaryDataType.BYTE || etype.DataType == ElementaryDataType.SINT || etype.DataType == ElementaryDataType.USINT || etype.DataType == ElementaryDataType.CHAR)//Byte
                            return addressingResult.SizeUnit == SizeUnit.B && addressingResult.DecimalPlaceValue == string.Empty;
                        else if (etype.DataType == ElementaryDataType.WORD || etype.DataType == ElementaryDataType.INT || etype.DataType == ElementaryDataType.UINT)//Word
                            return addressingResult.SizeUnit == SizeUnit.W && addressingResult.DecimalPlaceValue == string.Empty;
                        else if (etype.DataType == ElementaryDataType.DWORD || etype.DataType == ElementaryDataType.DINT || etype.DataType == ElementaryDataType.UDINT || etype.DataType == ElementaryDataType.REAL || etype.DataType == ElementaryDataType.DATE || etype.DataType == ElementaryDataType.TOD || etype.DataType == ElementaryDataType.DT)//Dword
                            return addressingResult.SizeUnit == SizeUnit.D && addressingResult.DecimalPlaceValue == string.Empty;
                        else if (etype.DataType == ElementaryDataType.LWORD || etype.DataType == ElementaryDataType.LINT || etype.DataType == ElementaryDataType.ULINT || etype.DataType == ElementaryDataType.LDATE || etype.DataType == ElementaryDataType.WSTRING || etype.DataType == ElementaryDataType.LTOD || etype.DataType == ElementaryDataType.LDT || etype.DataType == ElementaryDataType.LREAL || etype.DataType == ElementaryDataType.STRING)//Lword
                            return addressingResult.SizeUnit == SizeUnit.L && addressingResult.DecimalPlaceValue == string.Empty;
                    }
                }
                else if (dataType is DerivedType)
                {
                    // Derived types accept any unit except X, provided no decimal part is given.
                    return addressingResult.SizeUnit != SizeUnit.X && addressingResult.DecimalPlaceValue == string.Empty;
                }

            }
            // Reached for unknown locations, for unlisted elementary types and for any type that
            // no branch above handles.
            return false;
        }

        /// <summary>
        /// Returns false in only one case. Any address that fails to parse, or whose location is
        /// unknown, passes this check.
        /// </summary>
        public override bool IsValidAlign16BitAddress(BaseType dataType, string addressString, VarWorkSheet varWorkSheet)
        {
            //限制M區位址，若此區的不滿16位元倍數則不允許編譯
            addressString = addressString.ToUpper();
            Addressing addressingResult;
            AddressInfo addressInfo;
            if (this.AddressManager.ValidateAddressFormatInTag(addressString, out addressingResult))
            {
                if (this.AddressManager.TryGetAddressInfo(addressingResult.Location, out addressInfo))
                {
                    // The rule applies only to arrays whose element type is BOOL.
                    if (dataType is ArrayType && (dataType as ArrayType).BaseType is ElementaryType && ((dataType as ArrayType).BaseType as ElementaryType).DataType == ElementaryDataType.BOOL)
                    {
                        // Other worksheet kinds skip the length rule.
                        if (varWorkSheet is EipGlobalVarWorkSheet || varWorkSheet is OpcuaGlobalVarWorkSheet)
                        {
                            // Length is converted to an integer and must be a multiple of 16 bits.
                            // A length of 32 gives 32 % 16 = 0 and passes, while 20 leaves 4 and
                            // is rejected.
                            if (addressingResult.Location == "M" && Convert.ToInt32(addressingResult.Length) % 16 != 0)
                                return false;
                        }
                    }
                }
            }
            // True means only that the alignment rule raised no objection. The format and type
            // checks are not repeated here.
            return true;
        }
    }
}
