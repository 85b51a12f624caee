/*
 * Undoable step that picks a free register address for one variable and writes it, or restores the
 * previous address on undo. The register area (D, M, T or C) and the span come from the variable's
 * data type. Candidate start numbers come from a caller-supplied dictionary, chosen by the
 * variable's retain flag, and each is checked against the address usages gathered from
 * AddressUsageManager. Rejected candidates are removed from that shared dictionary, so later
 * allocations that use the same dictionary skip them. A failure for lack of room is reported by
 * appending a localized message to the caller's error list.
 */
using PelreLin.DranoVel.Undo.UndoableAction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using Variable = PelreLin.DranoVel.Tag.Variable;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    public class AllocateAddressUndoableAction : AbstractUndoableAction
    {
        private VariableTableViewModel vm;
        /// <summary>
        /// Candidate start numbers per area letter; only the keys are read, and keys that fail a
        /// check are removed here, which the caller sees as well.
        /// </summary>
        private Dictionary<string, Dictionary<int, bool>> validResourceDict;
        private Dictionary<string, Dictionary<int, bool>> validRetainDict;
        private Action<int> refreshAddress;
        private Func<bool> focusView;
        private List<string> errList;
        /// <summary>
        /// Usages of each area, filled by GetUsageList according to the first letter of each
        /// usage's address.
        /// </summary>
        private List<AddressUsingInfo> usingInfoList_D = new List<AddressUsingInfo>();
        private List<AddressUsingInfo> usingInfoList_M = new List<AddressUsingInfo>();
        private List<AddressUsingInfo> usingInfoList_T = new List<AddressUsingInfo>();
        private List<AddressUsingInfo> usingInfoList_C = new List<AddressUsingInfo>();

        private ProgrammingProject programmingProject;
        private AddressManager AddressManager;
        private AddressUsageManager AddressUsageManager;
        private DutManager DutManager;
        private bool IsAddressButtonVisible;

        /// <summary>
        /// Retain flag captured at construction; it selects validRetainDict over validResourceDict
        /// and the retain variant of the error text.
        /// </summary>
        private bool isRetain;
        private Variable variable;
        private int rowIndex;
        /// <summary>
        /// Span the new address needs: the bool count for a BOOL array in M, otherwise
        /// GetTypeSizeInWords of the data type; set in ExecuteCore.
        /// </summary>
        private int typeSize;

        /// <summary>
        /// Address before allocation, captured at construction and written back by UnExecuteCore.
        /// </summary>
        private string oldAddress;

        public AllocateAddressUndoableAction(VariableTableViewModel vm, Dictionary<string, Dictionary<int, bool>> validResourceDict, Dictionary<string, Dictionary<int, bool>> validRetainDict, Action<int> refreshAddress, Func<bool> focusView, List<string> errList, ProgrammingProject programmingProject, AddressManager AddressManager, AddressUsageManager AddressUsageManager, DutManager DutManager, bool IsAddressButtonVisible, Variable variable, int rowIndex)
        {
            this.vm = vm;
            this.validResourceDict = validResourceDict;
            this.validRetainDict = validRetainDict;
            this.refreshAddress = refreshAddress;
            this.focusView = focusView;
            this.errList = errList;

            this.programmingProject = programmingProject;
            this.AddressManager = AddressManager;
            this.AddressUsageManager = AddressUsageManager;
            this.DutManager = DutManager;
            this.IsAddressButtonVisible = IsAddressButtonVisible;

            this.variable = variable;
            this.isRetain = variable.IsRetain;
            this.rowIndex = rowIndex;

            this.oldAddress = variable.Address;
        }

        /// <summary>
        /// NotSupport: no candidate dictionary exists for the area; NotEnough: a candidate's span
        /// hits a used start address; Success: a free start was found; None in every other case.
        /// </summary>
        public enum AllocResult
        {
            None,
            NotSupport,
            NotEnough,
            Success,
        }

        /// <summary>
        /// True when the variable belongs to one of the two sheets named below; it forces
        /// 16-aligned starts for BOOL arrays in M.
        /// </summary>
        public bool IsEipTag
        {
            get
            {
                var eipTag = new string[] { "EIP_Produced_Tag_Table", "EIP_Consumed_Tag_Table" };
                var sheetName = variable.VarWorkSheetName;
                if (eipTag.Contains(sheetName))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True for arrays whose innermost element type is BOOL, because IsBoolType follows nested
        /// arrays.
        /// </summary>
        public bool IsBoolArray
        {
            get
            {
                var dtAry = variable.DataType as ArrayType;
                if (dtAry != null)
                {
                    return IsBoolType(dtAry);
                }
                return false;
            }
        }


        #region Action
        protected override void ExecuteCore()
        {
            // With the address button hidden nothing is allocated, yet UnExecuteCore still writes
            // back the captured address.
            if (!IsAddressButtonVisible)
                return;

            string location;
            // The bool result is ignored; a null location means the type maps to no area, for
            // example a derived type that is not a STRUCT, ENUM or UNION, and nothing happens.
            TryGetLocationSizeByBaseType(variable.DataType, out location, out typeSize);
            if (location != null)
            {
                int? addrPos;
                AllocResult allocRlt;
                if(TryGetAllocAddress(location, out addrPos, out allocRlt))
                {
                    focusView();
                    // The address is the area letter followed by the number, so "D" and 100 give
                    // "D100"; usages are rescanned so the new address counts as used before the
                    // row is refreshed.
                    variable.Address = location + $"{addrPos}";
                    AddressUsageManager.ScanAllUsageInfo();
                    refreshAddress?.Invoke(rowIndex);
                }
                // allocRlt holds the outcome of the last candidate tried, so the message is added
                // only when that candidate failed on a used start address.
                if(allocRlt == AllocResult.NotEnough)
                {
                    var msg = isRetain == true ? "PRG_NOT_ENOUGH_RETAIN_ALLOCATION_RESOURCE" : "PRG_NOT_ENOUGH_ALLOCATION_RESOURCE";
                    // The @register placeholder in the localized text is replaced with the area
                    // letter.
                    var errMsg = UIFramework.UIFrameworkManager.LanguageManager.GetString(msg).Replace("@register", location) + "\r\n";
                    errList.Add(errMsg);
                }
            }
        }

        protected override void UnExecuteCore()
        {
            // Undo restores oldAddress and rescans usages, so the freed address becomes available
            // again.
            focusView();
            variable.Address = oldAddress;

            AddressUsageManager.ScanAllUsageInfo();
            refreshAddress?.Invoke(rowIndex);
        }
        #endregion

        /// <summary>
        /// Tries candidates in dictionary order and returns the first free start number for the
        /// area; position is null when none fits.
        /// </summary>
        private bool TryGetAllocAddress(string location, out int? position, out AllocResult allocRlt)
        {
            // Refreshes the per-area usage lists before any candidate is checked.
            GetUsageList();
            Dictionary<int, bool> addrDict = null;
            allocRlt = AllocResult.None;
            var dict = isRetain ? validRetainDict : validResourceDict;
            Dictionary<int, bool> rtnAddrDict;
            if (dict.TryGetValue(location, out rtnAddrDict))
            {
                addrDict = rtnAddrDict;
            }
            if (addrDict == null)
            {
                allocRlt = AllocResult.NotSupport;
                position = null;
                return false;
            }

            // ToList takes a snapshot because TryGetPosition_i removes rejected keys from this
            // same dictionary; removing while enumerating the live dictionary would throw.
            foreach (var pair in addrDict.ToList())
            {
                var result = false;
                var index = pair.Key;
                // An area other than D, M, T or C leaves result false, so no candidate can
                // succeed.
                if (location == "D")
                {
                    result = TryGetPosition_i(index, location, usingInfoList_D, out allocRlt);
                }
                else if (location == "M")
                {
                    result = TryGetPosition_i(index, location, usingInfoList_M, out allocRlt);
                }
                else if (location == "T")
                {
                    result = TryGetPosition_i(index, location, usingInfoList_T, out allocRlt);
                }
                else if (location == "C")
                {
                    result = TryGetPosition_i(index, location, usingInfoList_C, out allocRlt);
                }

                if (result)
                {
                    allocRlt = AllocResult.Success;
                    position = index;
                    return true;
                }
            }
            position = null;
            return false;
        }

        /// <summary>
        /// Checks whether a span of typeSize starting at number i is free among the given area's
        /// usages.
        /// </summary>
        private bool TryGetPosition_i(int i, string location, List<AddressUsingInfo> usingInfoList, out AllocResult allocRlt)
        {
            bool ret = false;
            allocRlt = AllocResult.None;
            // special case - EIP M area
            if (IsEipTag && IsBoolArray && location == "M" && i % 16 != 0)
            {
                // EIP BOOL arrays in M may start only on multiples of 16, so M32 is tried but M20
                // is skipped; this skip leaves the key in the dictionary.
                return false;
            }

            // First pass: each address in the span is compared with every usage's first range,
            // e.g. D100 and D101 for i = 100 and typeSize = 2. A usage that starts inside the span
            // rejects i as NotEnough and removes it from the candidates.
            int acquireAmt = 0;
            var typeSizeTemp = 0;
            while (typeSizeTemp < typeSize)
            {
                if (!usingInfoList.Where(x => PreRemoveModifier(x.RangeList[0]) == String.Format("{0}{1}", location, i + typeSizeTemp)).Any())
                {
                    acquireAmt++;
                }
                else
                {
                    allocRlt = AllocResult.NotEnough;
                    var _dict = isRetain ? validRetainDict : validResourceDict;
                    _dict[location].Remove(i);
                    return false;
                }
                typeSizeTemp++;
            }

            // Second pass catches usages that start before i but extend over it: a usage at D98
            // spanning 4 words covers 98 to 101, so i = 100 is removed and allocRlt stays None.
            var cnt = 0;
            foreach (var usingInfo in usingInfoList)
            {
                GetAddressInfo(PreRemoveModifier(usingInfo.RangeList[0]), out string usingLocation, out long usingNumber);
                BaseType usingDtBase = usingInfo.VariableDataType;
                int usingTypeSize = 0, arrBoolSize = 0;
                // A used span is the bool count for a BOOL array in M and the word size otherwise,
                // matching how typeSize is computed for the new variable.
                if (TryGetArrayOfBool_M(usingLocation, usingDtBase, out arrBoolSize))
                {
                    usingTypeSize = arrBoolSize;
                }
                else
                {
                    usingTypeSize = GetTypeSizeInWords(usingDtBase);
                }

                if (usingLocation == location)
                {
                    if (i >= usingNumber && i <= usingNumber + usingTypeSize - 1)
                    {
                        var _dict = isRetain ? validRetainDict : validResourceDict;
                        _dict[location].Remove(i);
                        return false;
                    }
                    cnt++;
                }
            }
            
            // Success needs every address of the span to be free and every usage in the list to
            // have parsed to this same area.
            if(acquireAmt == typeSize && cnt == usingInfoList.Count)
            {
                ret = true;
            }

            return ret;
        }

        #region Utilities
        /// <summary>
        /// Maps the data type to an area letter and a span; returns false with a null location when
        /// no area applies.
        /// </summary>
        private bool TryGetLocationSizeByBaseType(BaseType baseType, out string location, out int size)
        {
            location = null;
            var dataType = "";
            var kind = "";
            if (baseType is ElementaryType)
            {
                dataType = baseType.ToString();
                GetLocationByElementary(dataType, out location);
            }
            else if (baseType is ArrayType)
            {
                dataType = (baseType as ArrayType).BaseType.ToString();
                GetLocationByElementary(dataType, out location);
            }
            else if (baseType is DerivedType)
            {
                dataType = (baseType as DerivedType).ToString();
                // A derived type is looked up by name in DutManager; only STRUCT, ENUM or UNION
                // definitions map to D, and any other kind leaves location null.
                kind = DutManager.DataTypeList.Where(dut => dut.Name.Equals(dataType)).Select(dut => dut.BaseType.ToString()).FirstOrDefault();
                if (kind == "STRUCT" || kind == "ENUM" || kind == "UNION")
                {
                    location = "D";
                }
            }

            // Example: ARRAY of 20 BOOL gives location M and size 20, one bit per element; ARRAY
            // of 10 INT gives D and 20.
            int arraySize_M = 0;
            if (TryGetArrayOfBool_M(location, baseType, out arraySize_M))
            {
                size = arraySize_M;
            }
            else
            {
                size = GetTypeSizeInWords(variable.DataType);
            }

            if (location != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only BOOL, TIMER and COUNTER get their own areas; every other type name, WORD included,
        /// goes to D.
        /// </summary>
        private void GetLocationByElementary(string dataType, out string location)
        {
            location = null;
            switch (dataType)
            {
                case "BOOL":
                    location = "M";
                    break;
                case "WORD":
                    location = "D";
                    break;
                case "TIMER":
                    location = "T";
                    break;
                case "COUNTER":
                    location = "C";
                    break;
                default:
                    location = "D";
                    break;
            }
        }

        private void CountRegByLocation(string location, ref int cnt_D, ref int cnt_M, ref int cnt_T, ref int cnt_C)
        {
            switch (location)
            {
                case "D":
                    cnt_D++;
                    break;
                case "M":
                    cnt_M++;
                    break;
                case "T":
                    cnt_T++;
                    break;
                case "C":
                    cnt_C++;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Succeeds only for an array in M whose direct element type is BOOL, and returns its total
        /// element count.
        /// </summary>
        private bool TryGetArrayOfBool_M(string location, BaseType baseType, out int arrTotCnt)
        {
            var ret = false;
            arrTotCnt = 0;
            if (location == "M" && baseType is ArrayType && (baseType as ArrayType).BaseType.ToString() == "BOOL")
            {
                arrTotCnt = (baseType as ArrayType).GetArrayCount();
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Sorts every usage that has at least one range into the four lists by the first letter of
        /// its address after PreRemoveModifier; usages starting with any other letter are skipped.
        /// </summary>
        private void GetUsageList()
        {
            var usingInfoListDic = AddressUsageManager.UsingInfoListDic;
            foreach (var usingInfoList in usingInfoListDic)
            {
                for (int i = 0; i < usingInfoList.Value.Count; i++)
                {
                    AddressUsingInfo usingInfo = usingInfoList.Value[i];
                    if (usingInfo.RangeList.Count > 0)
                    {
                        var address = PreRemoveModifier(usingInfo.AllRangeString);
                        var locStr = usingInfo.LocationString;
                        var dataType = usingInfo.VariableDataType;
                        if (address.StartsWith("D"))
                        {
                            usingInfoList_D.Add(usingInfo);
                        }
                        else if (address.StartsWith("M"))
                        {
                            usingInfoList_M.Add(usingInfo);
                        }
                        else if (address.StartsWith("T"))
                        {
                            usingInfoList_T.Add(usingInfo);
                        }
                        else if (address.StartsWith("C"))
                        {
                            usingInfoList_C.Add(usingInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses an address through AddressManager and returns its area and starting number.
        /// </summary>
        private void GetAddressInfo(string address, out string location, out long number)
        {
            Addressing addressingContext = null;
            if (address != string.Empty)
            {
                AddressManager.ValidateAddressFormat(address, out addressingContext);
            }
            location = addressingContext.Location;
            number = addressingContext.LengthNumber;
        }

        /// <summary>
        /// Drops the first character of any address that contains DX, DY or ST before it is
        /// compared; other addresses are returned unchanged.
        /// </summary>
        private string PreRemoveModifier(string address)
        {
            string strAddress = address;
            if (strAddress.Contains("DX") || strAddress.Contains("DY") || strAddress.Contains("ST"))
            {
                strAddress = strAddress.Remove(0, 1);
            }
            return strAddress;
        }

        /// <summary>
        /// Struct, union and enum are checked first; named derived types are resolved through the
        /// project's data types and measured recursively. A name with no matching data type gives
        /// 0, as does any unhandled type.
        /// </summary>
        public int GetTypeSizeInWords(BaseType baseType)
        {
            if (baseType is StructType)
            {
                return this.GetStructSizeInWords(baseType as StructType);
            }
            if (baseType is UnionType)
            {
                return this.GetUnionSizeInWords(baseType as UnionType);
            }
            if (baseType is EnumType)
            {
                return this.GetEnumSizeInWords(baseType as EnumType);
            }
            if (baseType is DerivedType)
            {
                string name = (baseType as DerivedType).Name;
                DataType dut;
                if (this.programmingProject.TryGetDut(name, out dut))
                {
                    return this.GetTypeSizeInWords(dut.BaseType);
                }
                POU pou;
                this.programmingProject.PouManager.TryGetProgramPouByName(name, out pou);
                return 0;
            }
            else
            {
                if (baseType is ArrayType)
                {
                    return this.GetArrayTypeSizeInWords(baseType as ArrayType);
                }
                if (baseType is StringType)
                {
                    return DataTypeUtility.GetIspStringTypeSizeInWords(baseType as StringType);
                }
                if (baseType is ElementaryType)
                {
                    return this.GetElementaryTypeSizeInWords(baseType as ElementaryType);
                }
                return 0;
            }
        }

        /// <summary>
        /// Sizes per elementary type; any type not listed yields 0.
        /// </summary>
        public int GetElementaryTypeSizeInWords(ElementaryType elementaryType)
        {
            int result = 0;
            switch (elementaryType.DataType)
            {
                case ElementaryDataType.BOOL:
                    result = 1;
                    break;
                case ElementaryDataType.BYTE:
                case ElementaryDataType.SINT:
                case ElementaryDataType.USINT:
                case ElementaryDataType.CHAR:
                case ElementaryDataType.WCHAR:
                    result = 1;
                    break;
                case ElementaryDataType.WORD:
                case ElementaryDataType.INT:
                case ElementaryDataType.UINT:
                case ElementaryDataType.STRING:
                    result = 2;
                    break;
                case ElementaryDataType.DWORD:
                case ElementaryDataType.DINT:
                case ElementaryDataType.UDINT:
                case ElementaryDataType.DT:
                    result = 4;
                    break;
            }
            return result;
        }

        /// <summary>
        /// BOOL arrays pack 16 elements per word, rounded up, with at least one word: 5 gives 1, 16
        /// gives 1, 20 gives 2, and 0 still gives 1.
        /// </summary>
        private int GetBoolArraySizeInWords(int arrayCount)
        {
            var quotient = arrayCount / 16;
            var remainder = arrayCount % 16;
            if (quotient < 1)
            {
                return 1;
            }
            else
            {
                if (remainder > 0)
                {
                    return quotient + 1;
                }
                else
                {
                    return quotient;
                }
            }
        }

        /// <summary>
        /// Every enum counts as one word, whatever its values.
        /// </summary>
        public int GetEnumSizeInWords(EnumType enumType)
        {
            int result = 1;
            return result;
        }

        /// <summary>
        /// A struct is the sum of its members' sizes, each measured recursively.
        /// </summary>
        public int GetStructSizeInWords(StructType structType)
        {
            int num = 0;
            foreach (Variable var in structType.StructBody)
            {
                num += this.GetTypeSizeInWords(var.DataType);
            }
            return num;
        }

        /// <summary>
        /// A union takes the size of its largest member; with no members the result is 0.
        /// </summary>
        public int GetUnionSizeInWords(UnionType unionType)
        {
            int num = 0;
            foreach (Variable var in unionType.UnionBody)
            {
                int num2 = this.GetTypeSizeInWords(var.DataType);
                if (num2 > num)
                {
                    num = num2;
                }
            }
            return num;
        }

        /// <summary>
        /// Nested arrays multiply: for ARRAY[2] of ARRAY[3] of INT the inner array is 3 × 2 = 6 and
        /// the outer is 6 × 2 = 12. BOOL elements use the packed count instead of one word per
        /// element.
        /// </summary>
        public int GetArrayTypeSizeInWords(ArrayType arrayType)
        {
            int result = 0;
            int arrayCount = arrayType.GetArrayCount();
            if (arrayType.BaseType is ArrayType)
            {
                result = this.GetArrayTypeSizeInWords(arrayType.BaseType as ArrayType) * arrayCount;
            }
            else if (arrayType.BaseType is ElementaryType)
            {
                if (IsBoolType(arrayType.BaseType))
                {
                    result = GetBoolArraySizeInWords(arrayCount);
                }
                else
                {
                    result = (this.GetElementaryTypeSizeInWords(arrayType.BaseType as ElementaryType) * arrayCount);
                }
            }
            else
            {
                result = this.GetTypeSizeInWords(arrayType.BaseType) * arrayCount;
            }
            return result;
        }

        /// <summary>
        /// Follows nested arrays down to the element type, so an ARRAY of ARRAY of BOOL counts as
        /// BOOL.
        /// </summary>
        private bool IsBoolType(BaseType baseType)
        {
            if (baseType is ElementaryType)
            {
                if ((baseType as ElementaryType).DataType == ElementaryDataType.BOOL)
                {
                    return true;
                }
            }
            else if (baseType is ArrayType)
            {
                return IsBoolType((baseType as ArrayType).BaseType);
            }
            return false;
        }
        #endregion
    }
}
