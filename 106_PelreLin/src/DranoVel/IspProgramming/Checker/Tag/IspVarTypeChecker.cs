/*
 * Decides whether a global variable's declared data type may sit at a given address string on an
 * ISP project's variable sheets, overriding two checks from VarTypeChecker. Both checks uppercase
 * the address, parse it with the AddressManager into an Addressing (location code, decimal place
 * value, length) and look up the AddressInfo for that location. IsValidDataTypeAddressInVarTable
 * branches on scalar elementary, array and derived types, then on the sheet kind (hardware config,
 * EIP, OPC UA, C), rejecting location codes that combination does not allow. For bit and word
 * types it finishes by asking CheckBoolSizeUnit or CheckSizeUnit whether the decimal place value
 * fits the location's size unit. IsValidAlign16BitAddress only rejects BOOL arrays at M on EIP
 * sheets whose length is not a multiple of 16.
 */
using System;

using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.IspProgramming.Checker.Tag
{
    /// <summary>
    /// Isp專案全域變數位址的正確性檢查
    /// </summary>
    public class IspVarTypeChecker : VarTypeChecker
    {
        /// <summary>
        /// Only forwards to the base; the AddressManager and Project properties used by every check
        /// below come from these arguments.
        /// </summary>
        public IspVarTypeChecker(AddressManager addressManager, ProgrammingProject project)
            : base(addressManager, project)
        {
        }

        /// <summary>
        /// 檢查資料型態與位址的值是否相容
        /// 例如BOOL型態不能使用字組位址
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="addressString"></param>
        /// <returns></returns>
        public override bool IsValidDataTypeAddressInVarTable(BaseType dataType, string addressString, VarWorkSheet varWorkSheet)
        {
            // 硬體配置的全域變數表不需要顯示error
            if (varWorkSheet is HwConfigGlobalVarWorkSheet)
                return true;

            // Uppercasing lets lowercase input match the uppercase location literals compared
            // below; a null address throws here, though hardware-config sheets return before
            // reaching this line.
            addressString = addressString.ToUpper();
            Addressing addressing;
            // A malformed address fails at once; on success addressing carries the location code
            // and decimal place value that every later rule reads.
            if (!this.AddressManager.ValidateAddressFormatInTag(addressString, out addressing))
            {
                return false;
            }

            AddressInfo addressInfo;
            // A location with no AddressInfo skips every branch and reaches the final false.
            if (this.AddressManager.TryGetAddressInfo(addressing.Location, out addressInfo))
            {
                #region ElementaryType
                // FR is rejected for every scalar elementary type before the per-type rules run.
                if (dataType is ElementaryType)
                {
                    if (addressing.Location == "FR")
                        return false;

                    var eleType = dataType as ElementaryType;

                    if (eleType.DataType == ElementaryDataType.BOOL)
                    {

                        // On EIP sheets a scalar BOOL must be at D or M, so an empty location
                        // fails here, unlike on OPC UA and C sheets where an empty location skips
                        // the check.
                        if (varWorkSheet is EipGlobalVarWorkSheet && addressing.Location != "D" && addressing.Location != "M")
                        {
                            return false;
                        }

                        // OPC UA sheets let empty and W through; any other location drops its
                        // first character when it starts with DX or DY, so "DX" becomes "X", and
                        // must then be X, Y, M or D.
                        if (varWorkSheet is OpcuaGlobalVarWorkSheet && !string.IsNullOrEmpty(addressing.Location) && addressing.Location != "W")
                        {
                            string location = addressing.Location;
                            if (location.StartsWith("DX") || location.StartsWith("DY")) 
                            {
                                location = location.Substring(1, location.Length - 1);
                            }
                            if (location != "X" && location != "Y" && location != "M" && location != "D")
                            {
                                return false;
                            }
                        }

                        // C sheets accept only D, W or an empty location; sheet checks are
                        // cumulative, so an address passing them still faces the ST and size-unit
                        // rules below.
                        if (varWorkSheet is CGlobalVarWorkSheet && addressing.Location != "D"
                            && !string.IsNullOrEmpty(addressing.Location) && addressing.Location != "W")
                        {
                            return false;
                        }

                        // ST is rejected for a scalar BOOL whatever the sheet.
                        if (addressing.Location == "ST")
                        {
                            return false;
                        }

                        // The final verdict depends on whether the decimal place value matches the
                        // location's size unit.
                        return this.CheckBoolSizeUnit(addressInfo, addressing, dataType);
                    }
                    else if (eleType.DataType == ElementaryDataType.BYTE || eleType.DataType == ElementaryDataType.WORD
                        || eleType.DataType == ElementaryDataType.UWORD || eleType.DataType == ElementaryDataType.INT
                        || eleType.DataType == ElementaryDataType.UINT || eleType.DataType == ElementaryDataType.REAL)
                    {

                        // EIP word-sized types depend on HasEIP_TAG_XYWEnable: when it is true,
                        // empty, W and D pass; otherwise only D does, and an empty location fails.
                        if (varWorkSheet is EipGlobalVarWorkSheet)
                        {
                            if (this.AddressManager.HasEIP_TAG_XYWEnable == true)
                            {
                                if (!string.IsNullOrEmpty(addressing.Location) && addressing.Location != "W" && addressing.Location != "D")
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                if (addressing.Location != "D")
                                {
                                    return false;
                                }
                            }
                        }
                        // Same DX/DY normalisation as the BOOL case, but M is not accepted for
                        // word-sized types.
                        if (varWorkSheet is OpcuaGlobalVarWorkSheet && !string.IsNullOrEmpty(addressing.Location) && addressing.Location != "W")
                        {
                            string location = addressing.Location;
                            if (location.StartsWith("DX") || location.StartsWith("DY"))
                            {
                                location = location.Substring(1, location.Length - 1);
                            }
                            if (location != "X" && location != "Y" && location != "D")
                            {
                                return false;
                            }
                        }
                        if (varWorkSheet is CGlobalVarWorkSheet && addressing.Location != "D"
                            && !string.IsNullOrEmpty(addressing.Location) && addressing.Location != "W")
                        {
                            return false;
                        }
                        // In the scalar branch only UINT and REAL reject SR and E; BYTE, WORD,
                        // UWORD and INT may still use them if the size-unit check passes.
                        if (eleType.DataType == ElementaryDataType.UINT)
                        {
                            if (addressing.Location == "SR" || addressing.Location == "E")
                            {
                                return false;
                            }
                        }
                        else if (eleType.DataType == ElementaryDataType.REAL)
                        {
                            if (addressing.Location == "SR" || addressing.Location == "E")
                            {
                                return false;
                            }
                        }

                        // T, C, ST and HC are kept for the TIME and COUNTER branches, so no
                        // word-sized type may use them.
                        if (addressing.Location == "T" || addressing.Location == "C" || addressing.Location == "ST"
                            || addressing.Location == "HC")
                        {
                            return false;
                        }

                        // 其餘非Bool值需檢查是否為正確長度單位
                        return this.CheckSizeUnit(addressInfo, addressing);
                    }
                    else if (eleType.DataType == ElementaryDataType.TIME)
                    {
                        // TIME is judged by location alone, with no sheet or size-unit check;
                        // elementary types not named in this chain fall out of it and reach the
                        // final false.
                        return (addressing.Location == "T" || addressing.Location == "ST");
                    }
                    else if (eleType.DataType == ElementaryDataType.COUNTER)
                    {
                        // COUNTER likewise accepts only C or HC, regardless of sheet or decimal
                        // place value.
                        return (addressing.Location == "C" || addressing.Location == "HC");
                    }
                }
                #endregion

                #region ArrayType
                else if (dataType is ArrayType)
                {
                    // 陣列型態的基型必為ElementaryType
                    if ((dataType as ArrayType).BaseType is ElementaryType)
                    {

                        // Arrays of elementary types reject FR before the per-type rules, as
                        // scalars do.
                        if (addressing.Location == "FR")
                            return false;

                        var eleType = (dataType as ArrayType).BaseType as ElementaryType;

                        if (eleType.DataType == ElementaryDataType.BOOL)
                        {

                            // Unlike a scalar BOOL, a BOOL array on an EIP sheet honours
                            // HasEIP_TAG_XYWEnable: when true it accepts empty, W, or after DX/DY
                            // normalisation X, Y, M and D; when false only D or M.
                            if (varWorkSheet is EipGlobalVarWorkSheet)
                            {
                                if (this.AddressManager.HasEIP_TAG_XYWEnable == true)
                                {
                                    if (!string.IsNullOrEmpty(addressing.Location) && addressing.Location != "W")
                                    {
                                        string location = addressing.Location;
                                        if (location.StartsWith("DX") || location.StartsWith("DY"))
                                        {
                                            location = location.Substring(1, location.Length - 1);
                                        }
                                        if (location != "X" && location != "Y" && location != "M" && location != "D")
                                        {
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    if (addressing.Location != "D" && addressing.Location != "M")
                                    {
                                        return false;
                                    }
                                }
                            }
                            // OPC UA BOOL arrays follow the same rule as scalar BOOLs: empty or W,
                            // else X, Y, M or D after dropping the leading D of DX/DY.
                            if (varWorkSheet is OpcuaGlobalVarWorkSheet && !string.IsNullOrEmpty(addressing.Location) && addressing.Location != "W")
                            {
                                string location = addressing.Location;
                                if (location.StartsWith("DX") || location.StartsWith("DY"))
                                {
                                    location = location.Substring(1, location.Length - 1);
                                }
                                if (location != "X" && location != "Y" && location != "M" && location != "D")
                                {
                                    return false;
                                }
                            }
                            // C sheets again allow only D, W or an empty location.
                            if (varWorkSheet is CGlobalVarWorkSheet && addressing.Location != "D"
                                && !string.IsNullOrEmpty(addressing.Location) && addressing.Location != "W")
                            {
                                return false;
                            }

                            // BOOL arrays reject SM as well as ST, whereas scalar BOOLs reject
                            // only ST.
                            if (addressing.Location == "SM" || addressing.Location == "ST")
                            {
                                return false;
                            }

                            // Passing dataType lets CheckBoolSizeUnit demand exactly "0" as the
                            // decimal value on non-bit locations for arrays.
                            return this.CheckBoolSizeUnit(addressInfo, addressing, dataType);
                        }
                        else if (eleType.DataType == ElementaryDataType.BYTE || eleType.DataType == ElementaryDataType.WORD
                            || eleType.DataType == ElementaryDataType.UWORD || eleType.DataType == ElementaryDataType.INT
                            || eleType.DataType == ElementaryDataType.UINT || eleType.DataType == ElementaryDataType.REAL)
                        {

                            // EIP rules for word-sized arrays match the scalar ones: with the flag
                            // true, empty, W and D pass; otherwise only D.
                            if (varWorkSheet is EipGlobalVarWorkSheet)
                            {
                                if (this.AddressManager.HasEIP_TAG_XYWEnable == true)
                                {
                                    if (!string.IsNullOrEmpty(addressing.Location) && addressing.Location != "W" && addressing.Location != "D")
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    if (addressing.Location != "D")
                                    {
                                        return false;
                                    }
                                }
                            }
                            // OPC UA word-sized arrays accept empty or W, else X, Y or D after
                            // DX/DY normalisation; M is not allowed.
                            if (varWorkSheet is OpcuaGlobalVarWorkSheet && !string.IsNullOrEmpty(addressing.Location) && addressing.Location != "W")
                            {
                                string location = addressing.Location;
                                if (location.StartsWith("DX") || location.StartsWith("DY"))
                                {
                                    location = location.Substring(1, location.Length - 1);
                                }
                                if (location != "X" && location != "Y" && location != "D")
                                {
                                    return false;
                                }
                            }
                            // C sheets allow only D, W or an empty location for word-sized arrays.
                            if (varWorkSheet is CGlobalVarWorkSheet && addressing.Location != "D"
                                && !string.IsNullOrEmpty(addressing.Location) && addressing.Location != "W")
                            {
                                return false;
                            }

                            // In the array branch BYTE, WORD, UWORD, INT and UINT reject SR and E,
                            // while REAL arrays are not tested against them here.
                            if (eleType.DataType == ElementaryDataType.BYTE)
                            {
                                if (addressing.Location == "SR" || addressing.Location == "E")
                                {
                                    return false;
                                }
                            }
                            else if (eleType.DataType == ElementaryDataType.WORD)
                            {
                                if (addressing.Location == "SR" || addressing.Location == "E")
                                {
                                    return false;
                                }
                            }
                            else if (eleType.DataType == ElementaryDataType.UWORD)
                            {
                                if (addressing.Location == "SR" || addressing.Location == "E")
                                {
                                    return false;
                                }
                            }
                            else if (eleType.DataType == ElementaryDataType.INT)
                            {
                                if (addressing.Location == "SR" || addressing.Location == "E")
                                {
                                    return false;
                                }
                            }
                            else if (eleType.DataType == ElementaryDataType.UINT)
                            {
                                if (addressing.Location == "SR" || addressing.Location == "E")
                                {
                                    return false;
                                }
                            }

                            // Timer and counter locations are closed to word-sized arrays just as
                            // to scalars.
                            if (addressing.Location == "T" || addressing.Location == "C" || addressing.Location == "ST"
                                || addressing.Location == "HC")
                            {
                                return false;
                            }

                            // 其餘非Bool值需檢查是否為正確長度單位
                            return this.CheckSizeUnit(addressInfo, addressing);
                        }
                        else if (eleType.DataType == ElementaryDataType.TIME)
                        {
                            // TIME arrays accept only T or ST, with no size-unit check.
                            return (addressing.Location == "T" || addressing.Location == "ST");
                        }
                        else if (eleType.DataType == ElementaryDataType.COUNTER)
                        {
                            // COUNTER arrays accept only C or HC; any other elementary base type
                            // falls through to the final false.
                            return (addressing.Location == "C" || addressing.Location == "HC");
                        }

                    }
                    else if ((dataType as ArrayType).BaseType is DerivedType)
                    {
                        // 若陣列型態的基型為DerivedType
                        // 該變數宣告可能是結構或聯合變數
                        var baseType = (dataType as ArrayType).BaseType as DerivedType;

                        // 檢查是否為結構或聯合型態
                        if (this.Project.IsStructDefined(baseType.Name) || this.Project.IsUnionDefined(baseType.Name))
                        {
                            // Struct or union arrays must not carry a decimal place value at all,
                            // whatever the location.
                            if (!string.IsNullOrEmpty(addressing.DecimalPlaceValue))
                            {
                                return false;
                            }

                            // Only the listed locations pass, and ST and FR are among them even
                            // though they are rejected for other types; no size-unit check
                            // follows.
                            switch (addressing.Location)
                            {
                                case "SR":
                                case "E":
                                case "X":
                                case "Y":
                                case "W":
                                case "U":
                                case "D":
                                case "ST":
                                case "FR":
                                    // 暫時不卡任何代號
                                    break;

                                default:
                                    return false;
                            }

                            return true;
                        }
                        else
                        {
                            // An array of a derived type that is neither struct nor union may only
                            // use W, U or D.
                            if (addressing.Location == "FR")
                                return false;

                            return (addressing.Location == "W" || addressing.Location == "U" || addressing.Location == "D");
                        }

                    }
                    else
                    {
                        // An array whose base type is neither elementary nor derived is limited to
                        // W, U or D, with no check on FR or the decimal place value.
                        return (addressing.Location == "W" || addressing.Location == "U" || addressing.Location == "D");
                    }

                }
                #endregion

                #region 其他Derived type
                else if (dataType is DerivedType)
                {
                    // The scalar derived-type branch covers any DerivedType, including struct and
                    // union variables declared without an array.
                    var derivedType = dataType as DerivedType;

                    // STEP變數只能使用系統配置的位址
                    if (derivedType.Name.ToUpper() == "STEP")
                    {
                        // A STEP variable must sit at an address the AddressManager reports as
                        // system-allocated; the name test ignores case because it is uppercased
                        // before comparing.
                        if (!this.AddressManager.IsSystemAllocateAddress(addressInfo, addressing)
                            && !string.IsNullOrEmpty(addressString))
                        {
                            return false;
                        }
                    }

                    // FR is rejected for scalar derived types before the location test.
                    if (addressing.Location == "FR")
                        return false;

                    // Because && binds tighter than ||, the empty-decimal rule applies only to D:
                    // a W or U address with a decimal place value returns true, a D address with
                    // one returns false.
                    return (addressing.Location == "W" || addressing.Location == "U" || addressing.Location == "D"
                        // 若該變數為Derived type，D位址不允許使用小數點位值
                        && string.IsNullOrEmpty(addressing.DecimalPlaceValue));
                }
                #endregion
            }

            // Reached when the location lookup failed or when an elementary data type matched none
            // of the branches above.
            return false;
        }

        /// <summary>
        /// 檢查使用16-bit對齊位址的資料型態是否為16-bit對齊
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="addressString"></param>
        /// <returns></returns>
        public override bool IsValidAlign16BitAddress(BaseType dataType, string addressString, VarWorkSheet varWorkSheet)
        {
            // A null address throws here; a malformed address or unknown location returns true
            // below, leaving those errors to IsValidDataTypeAddressInVarTable.
            addressString = addressString.ToUpper();
            Addressing addressing;
            AddressInfo addressInfo;
            if (this.AddressManager.ValidateAddressFormatInTag(addressString, out addressing)
                && this.AddressManager.TryGetAddressInfo(addressing.Location, out addressInfo))
            {
                // Only a BOOL array on an EIP sheet at location M is tested: its length must
                // divide by 16, so 32 passes while 20 fails because 20 % 16 = 4.
                if (dataType is ArrayType && (dataType as ArrayType).BaseType is ElementaryType
                        && ((dataType as ArrayType).BaseType as ElementaryType).DataType == ElementaryDataType.BOOL
                        && varWorkSheet is EipGlobalVarWorkSheet && addressing.Location == "M"
                        && Convert.ToInt32(addressing.Length) % 16 != 0)
                {
                    return false;
                }
            }

            // Every other type, sheet or location counts as aligned.
            return true;
        }

        #region member method
        /// <summary>
        /// 檢查是否為符合規範的Bool位址單位
        /// </summary>
        /// <param name="addressInfo"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        private bool CheckBoolSizeUnit(AddressInfo addressInfo, Addressing address, BaseType dataType)
        {
            // For bit-kind size units (None, X, BitImdiate) a BOOL address must have no decimal
            // place value; the test is against string.Empty, so a null value also fails.
            if (addressInfo.SizeUnit == SizeUnit.None || addressInfo.SizeUnit == SizeUnit.X
                || addressInfo.SizeUnit == SizeUnit.BitImdiate)
            {
                return address.DecimalPlaceValue == string.Empty;
            }
            else
            {
                // On any other size unit a BOOL array must start at bit "0" of the unit, while a
                // scalar BOOL needs some non-empty decimal value, such as "3" on a W-unit
                // location.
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
        /// 檢查是否為符合規範的位元之外的位址單位
        /// </summary>
        /// <param name="addressInfo"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        private bool CheckSizeUnit(AddressInfo addressInfo, Addressing address)
        {
            // Word-sized values need a location whose size unit is W or X and an address with no
            // decimal place value; a W-unit location with decimal value "5" returns false.
            return ((addressInfo.SizeUnit == SizeUnit.W || addressInfo.SizeUnit == SizeUnit.X)
                && address.DecimalPlaceValue == string.Empty);
        }
        #endregion
    }
}
