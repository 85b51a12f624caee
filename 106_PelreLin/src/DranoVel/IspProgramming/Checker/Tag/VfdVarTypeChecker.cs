/*
 * Checks whether a variable-table entry's data type can be placed at a given VFD address string.
 * Each check uppercases the address, parses it with AddressManager into an Addressing, and looks
 * up the AddressInfo for its location. Type rules then use the location name, the area's SizeUnit
 * and the address's decimal part. A separate check applies a 16-bit length rule to BOOL arrays in
 * EIP and OPC UA global sheets.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.IspProgramming.Checker.Tag
{
    /// <summary>
    /// Relies on the AddressManager and project passed to the base class.
    /// </summary>
    public class VfdVarTypeChecker : VarTypeChecker
    {
        public VfdVarTypeChecker(AddressManager addressManager, ProgrammingProject project) : base(addressManager, project)
        {
        }

        /// <summary>
        /// Returns false when the address cannot be parsed, its location is unknown, or the type is
        /// not covered by a rule below.
        /// </summary>
        public override bool IsValidDataTypeAddressInVarTable(BaseType dataType, string addressString, VarWorkSheet varWorkSheet)
        {
            // Uppercasing lets lowercase input parse and match the uppercase location literals
            // such as "T", "C" and "HC".
            addressString = addressString.ToUpper();

            Addressing addressing;
            if (!AddressManager.ValidateAddressFormatInTag(addressString, out addressing))
            {
                return false;
            }

            AddressInfo addressInfo;
            if (AddressManager.TryGetAddressInfo(addressing.Location, out addressInfo))
            {
                if (dataType is ElementaryType)
                {
                    ElementaryType elementaryType = dataType as ElementaryType;

                    if (elementaryType.DataType == ElementaryDataType.BOOL)
                    {
                        // A scalar BOOL rejects locations T, C and HC. The array branch below
                        // rejects only T and C.
                        if (addressing.Location == "T" || addressing.Location == "C" || addressing.Location == "HC")
                        {
                            return false;
                        }
                        return CheckBoolSizeUnit(addressInfo, addressing, dataType);
                    }
                    else if (elementaryType.DataType == ElementaryDataType.SINT
                        || elementaryType.DataType == ElementaryDataType.INT
                        || elementaryType.DataType == ElementaryDataType.DINT
                        || elementaryType.DataType == ElementaryDataType.USINT
                        || elementaryType.DataType == ElementaryDataType.UINT
                        || elementaryType.DataType == ElementaryDataType.UDINT)
                    {
                        // All six integer widths share one rule: the location must not be T or C,
                        // and the area must be word or byte sized with no decimal part.
                        if (addressing.Location == "T" || addressing.Location == "C")
                        {
                            return false;
                        }

                        return CheckSizeUnit(addressInfo, addressing);
                    }
                    else if (elementaryType.DataType == ElementaryDataType.TIME)
                    {
                        // TIME fits only location T, and COUNTER only location C. Any other
                        // elementary type falls through to false.
                        return addressing.Location == "T";
                    }
                    else if (elementaryType.DataType == ElementaryDataType.COUNTER)
                    {
                        return addressing.Location == "C";
                    }
                }
                else if (dataType is ArrayType && (dataType as ArrayType).BaseType is ElementaryType)
                {
                    ElementaryType elementaryType = (dataType as ArrayType).BaseType as ElementaryType;

                    if (elementaryType.DataType == ElementaryDataType.BOOL)
                    {
                        if (addressing.Location == "T" || addressing.Location == "C")
                        {
                            return false;
                        }
                        return CheckBoolSizeUnit(addressInfo, addressing, dataType);
                    }
                    else if (elementaryType.DataType == ElementaryDataType.SINT
                        || elementaryType.DataType == ElementaryDataType.INT
                        || elementaryType.DataType == ElementaryDataType.DINT
                        || elementaryType.DataType == ElementaryDataType.USINT
                        || elementaryType.DataType == ElementaryDataType.UINT
                        || elementaryType.DataType == ElementaryDataType.UDINT)
                    {
                        if (addressing.Location == "T" || addressing.Location == "C")
                        {
                            return false;
                        }

                        return CheckSizeUnit(addressInfo, addressing);
                    }
                    else if (elementaryType.DataType == ElementaryDataType.TIME)
                    {
                        return addressing.Location == "T";
                    }
                    else if (elementaryType.DataType == ElementaryDataType.COUNTER)
                    {
                        return addressing.Location == "C";
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true unless every condition below holds, so a failed parse or an unknown
        /// location also yields true. For example, a BOOL array at M with length 32 passes, but one
        /// with length 20 fails because 20 % 16 = 4.
        /// </summary>
        public override bool IsValidAlign16BitAddress(BaseType dataType, string addressString, VarWorkSheet varWorkSheet)
        {
            addressString = addressString.ToUpper();
            Addressing addressing;
            AddressInfo addressInfo;
            if (AddressManager.ValidateAddressFormatInTag(addressString, out addressing)
                && AddressManager.TryGetAddressInfo(addressing.Location, out addressInfo)
                && dataType is ArrayType
                && (dataType as ArrayType).BaseType is ElementaryType
                && ((dataType as ArrayType).BaseType as ElementaryType).DataType == ElementaryDataType.BOOL) //只有布尔数组才有这条限制
            {
                // Only EIP and OPC UA global worksheets enforce the rule. In every other sheet,
                // M-area BOOL arrays of any length pass.
                if (varWorkSheet is EipGlobalVarWorkSheet || varWorkSheet is OpcuaGlobalVarWorkSheet)
                {
                    if (addressing.Location == "M" && System.Convert.ToInt32(addressing.Length) % 16 != 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For bit, byte or word areas (X, B, W), a BOOL must have no decimal part. For any other
        /// unit, an array needs a decimal part of exactly "0", while a scalar needs any non-empty
        /// one. So a decimal part of "3" passes for a scalar but not for an array.
        /// </summary>
        private bool CheckBoolSizeUnit(AddressInfo addressInfo, Addressing address, BaseType dataType)
        {
            if (addressInfo.SizeUnit == SizeUnit.X
                || addressInfo.SizeUnit == SizeUnit.B
                || addressInfo.SizeUnit == SizeUnit.W) // bool数组时，无单元格类型时地址值可为0或空
            {
                return address.DecimalPlaceValue == string.Empty;
            }
            else
            {
                if (dataType is ArrayType)
                {
                    return address.DecimalPlaceValue == "0";
                }
                else
                {
                    return address.DecimalPlaceValue != string.Empty;
                }
            }
        }

        /// <summary>
        /// Element width is not compared with the area unit, so every integer type passes or fails
        /// this test in the same way.
        /// </summary>
        private bool CheckSizeUnit(AddressInfo addressInfo, Addressing address)
        {
            return (addressInfo.SizeUnit == SizeUnit.W || addressInfo.SizeUnit == SizeUnit.B) && address.DecimalPlaceValue == string.Empty;
        }
    }
}
