/*
 * Tracks PLC-style I/O addresses (prefixed %I, %Q or %M) for I/O mapping items, keeping one list
 * per mapping type of the items that hold an address. A candidate address is checked by turning
 * its address and bit length into an inclusive byte range and testing it against every listed item
 * in the same area. New addresses come from two corner allocators, one for inputs and one for
 * outputs. Registering a variable adds it to an allocator, and releasing it removes it. Once a
 * parent item has an address, it is split into one single-bit address per sub-item, in list order.
 */
using PelreLin.DranoVel.CornerProgramming.Address;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    public class IOMapAddressManager
    {
        private CornerAddressAllocator Input_REG_CornerAddressAllocator;
        private CornerAddressAllocator Output_REG_CornerAddressAllocator;
        private VarTypeChecker varTypeChecker;

        /// <summary>
        /// Holds exactly two keys, EtherCAT and HardwareConfiguration, both filled by the
        /// constructor. Indexing any other mapping type throws KeyNotFoundException.
        /// </summary>
        private Dictionary<IOMappingType, List<IIOMappingItem>> usedAddressIOMappingItemDict = new Dictionary<IOMappingType, List<IIOMappingItem>>();
        private IOMapMessage ioMapMsg;
        /// <summary>
        /// Type letter put between the area prefix and the byte.bit pair when sub-item bit
        /// addresses are built.
        /// </summary>
        private string DATATYPE_EXPRESSION_BOOL = "X";

        public IOMapAddressManager(VarTypeChecker varTypeChecker, CornerAddressAllocator inputAddrAllocator, CornerAddressAllocator outputAddrAllocator)
        {
            this.varTypeChecker = varTypeChecker;
            this.Input_REG_CornerAddressAllocator = inputAddrAllocator;
            this.Output_REG_CornerAddressAllocator = outputAddrAllocator;
            this.ioMapMsg = new IOMapMessage();

            List<IIOMappingItem> ioInputAssignedDict = new List<IIOMappingItem>();
            List<IIOMappingItem> ioOutputAssignedDict = new List<IIOMappingItem>();
            usedAddressIOMappingItemDict.Add(IOMappingType.EtherCAT, ioInputAssignedDict);
            usedAddressIOMappingItemDict.Add(IOMappingType.HardwareConfiguration, ioOutputAssignedDict);
        }

        /// <summary>
        /// An address counts as visible only if it is non-empty and its first two characters are
        /// %I, %Q or %M.
        /// </summary>
        public bool IsAddressVisible(string address)
        {
            if (!string.IsNullOrEmpty(address))
            {
                if (address.Substring(0, 2) == "%I" || address.Substring(0, 2) == "%Q" || address.Substring(0, 2) == "%M")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns 1 when the address is free or empty, and -2 when the data type is not an
        /// ElementaryDataType name or the address is invalid for that type in the variable sheet.
        /// Returns -3 when the range overlaps another item in either list. rltMsg holds localized
        /// text for the -3 case and the invalid-address case, but stays empty when the data type
        /// fails.
        /// </summary>
        public int IsAddressAvailable(IIOMappingItem ioMapItem, string address, string bitLength, string dataType, VarWorkSheet varSheet, IOMappingType ioMappingType,  out string rltMsg)
        {
            int rlt = -1;
            bool tagBeInUsed = false;
            rltMsg = string.Empty;
            if (Enum.TryParse(dataType, out ElementaryDataType dataTypeEnum))
            {
                ElementaryType _tagAcceptableDataType = new ElementaryType(dataTypeEnum);
                
                if (!string.IsNullOrEmpty(address))
                {
                    if (varTypeChecker.IsValidDataTypeAddressInVarTable(_tagAcceptableDataType, address, varSheet))
                    {
                        // Both lists are checked whatever the ioMappingType argument is, so
                        // EtherCAT and hardware-configuration items can never share bytes.
                        if (!IsAddressInVacancy(ioMapItem, address, bitLength, usedAddressIOMappingItemDict[IOMappingType.EtherCAT]))
                        {
                            rlt = -3;
                        }
                        else if (!IsAddressInVacancy(ioMapItem, address, bitLength, usedAddressIOMappingItemDict[IOMappingType.HardwareConfiguration]))
                        {
                            rlt = -3;
                        }
                        else
                        {
                            tagBeInUsed = true;
                            rlt= 1;
                        }

                        // Reached only when one of the two vacancy checks failed.
                        if (!tagBeInUsed)
                        {
                            rlt = -3;
                            rltMsg = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_STR_ADDRESS_REPEAT");
                        }
                    }
                    else
                    {
                        rlt = -2;
                        rltMsg = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_STR_ADDRESS_ILLEGAL");
                    }
                }
                else
                { 
                    rlt = 1;
                }
            }
            else
            {
                rlt = -2;
            }

            return rlt;
        }

        /// <summary>
        /// Does nothing unless the item has a PdoModel. Afterwards the item is in the EtherCAT list
        /// and its sub-items carry bit addresses taken from its own.
        /// </summary>
        public void SetPdoIOMapItemAddress(EtherCATIOMappingItem etherCATIOMapItem)
        {
            if ( etherCATIOMapItem?.PdoModel != null)
            {
                string address = string.Empty;
                string message = string.Empty;

                // An assigned variable with no address clears the item's address, and no new
                // address is allocated.
                if (etherCATIOMapItem.AssignedVariable != null && string.IsNullOrEmpty(etherCATIOMapItem.AssignedVariable.Address))
                {
                    etherCATIOMapItem.SetAddress(string.Empty);
                }
                else
                {
                    // A fresh address is allocated only when there is no assigned variable and the
                    // previously allocated variable is missing, has no address, or now collides
                    // with another item.
                    if (etherCATIOMapItem.AssignedVariable == null
                        && (string.IsNullOrEmpty(etherCATIOMapItem?.AllocateAddressVariable?.Address)
                            || IsAddressAvailable(etherCATIOMapItem, etherCATIOMapItem?.AllocateAddressVariable?.Address, etherCATIOMapItem.BitLength, etherCATIOMapItem.BasicDataType, null, IOMappingType.EtherCAT, out message) != 1))
                    {
                        address = GetSingleIOMapItemAddress(etherCATIOMapItem, IOMappingType.EtherCAT);
                        etherCATIOMapItem?.SetAddress(address);
                    }
                    else
                    {
                        Variable mappedVariable = etherCATIOMapItem.AssignedVariable ?? etherCATIOMapItem.AllocateAddressVariable;

                        if (mappedVariable != null)
                        {
                            // Removing before adding re-registers the variable with whichever
                            // allocator its current prefix selects. This keeps a variable from
                            // being added twice.
                            RemoveAddressAllocatorRecord(mappedVariable, etherCATIOMapItem.IOType, IOMappingType.EtherCAT);
                            AddAddressAllocatorRecord(false, etherCATIOMapItem, mappedVariable, etherCATIOMapItem.IOType, IOMappingType.EtherCAT);
                            address = mappedVariable.Address;
                        }

                        etherCATIOMapItem?.SetAddress(address);
                    }
                }

                if (usedAddressIOMappingItemDict[IOMappingType.EtherCAT]?.Contains(etherCATIOMapItem) == false)
                {
                    usedAddressIOMappingItemDict[IOMappingType.EtherCAT].Add(etherCATIOMapItem);
                }

                // Must run after the parent address is set, because sub-addresses are derived from
                // it.
                SetSubIOMapItemAddress(etherCATIOMapItem, IOMappingType.EtherCAT);
            }
        }

        /// <summary>
        /// Undoes the registration in a fixed order: list entry, allocator record, then sub-items
        /// recursively, then the item's own address. The assigned variable takes precedence over
        /// the allocated one.
        /// </summary>
        public void RemoveIOMapItemAddress(IIOMappingItem ioMapItem, IOMappingType ioMappingType)
        {
            if (usedAddressIOMappingItemDict[ioMappingType]?.Contains(ioMapItem) == true)
            {
                usedAddressIOMappingItemDict[ioMappingType].Remove(ioMapItem);
            }

            if(ioMapItem?.AssignedVariable != null)
            {
                RemoveAddressAllocatorRecord(ioMapItem.AssignedVariable, ioMapItem.IOType, ioMappingType);
            }
            else if (ioMapItem?.AllocateAddressVariable != null)
            {
                RemoveAddressAllocatorRecord(ioMapItem.AllocateAddressVariable, ioMapItem.IOType, ioMappingType);
            }

            if (ioMapItem?.SubIOMapItemList?.Count() > 0)
            {
                foreach (IIOMappingItem subItem in ioMapItem.SubIOMapItemList)
                {
                    RemoveIOMapItemAddress(subItem, ioMappingType);
                }
            }

            ioMapItem?.SetAddress(string.Empty);
        }

        /// <summary>
        /// Returns the manager's own list instance, not a copy, so callers see later changes.
        /// Returns null for a mapping type that is not a key.
        /// </summary>
        public List<IIOMappingItem> GetOccupiedAddressIOMappingItemList(IOMappingType iOMappingType)
        {
            List<IIOMappingItem> rlt = null;

            if (usedAddressIOMappingItemDict?.ContainsKey(iOMappingType) == true)
            {
                rlt = usedAddressIOMappingItemDict[iOMappingType];
            }

            return rlt;
        }

        public bool IsAddressInVacancy(IIOMappingItem ioMapItem, string startAddress, string bitLengthStr, List<IIOMappingItem> ioMapItemList)
        {
            bool isVacancy = true;

            // An empty list, or a start address whose number part does not parse as an integer,
            // leaves the result true.
            if (ioMapItemList != null && ioMapItemList.Any() && TranferToBoolTypeRange(startAddress, bitLengthStr, out int byteBeginNum1, out int byteEndNum1))
            {
                foreach (IIOMappingItem usedAddressIOMapItem in ioMapItemList)
                {
                    // The item is skipped when compared against itself, so re-checking an item's
                    // current address does not count as a conflict.
                    if (IsAddressVisible(startAddress) && IsAddressVisible(usedAddressIOMapItem.Address) && ioMapItem != usedAddressIOMapItem)
                    {
                        if (startAddress.Substring(0, 2) == usedAddressIOMapItem.Address.Substring(0, 2))
                        {
                            // Listed addresses whose number part is not an integer, such as the
                            // "%IX4.0" bit form, give no range and are ignored.
                            if (TranferToBoolTypeRange(usedAddressIOMapItem.Address, usedAddressIOMapItem.BitLength, out int byteBeginNum2, out int byteEndNum2))
                            {
                                if (byteBeginNum1 > byteEndNum2 || byteEndNum1 < byteBeginNum2)
                                {
                                    isVacancy = true;
                                }
                                else
                                {
                                    isVacancy = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return isVacancy;
        }

        /// <summary>
        /// An empty parent address clears every sub-item. Otherwise sub-item i receives the i-th
        /// bit address of the parent's range.
        /// </summary>
        public void SetSubIOMapItemAddress(IIOMappingItem ioMapItem, IOMappingType ioMappingType)
        {
            if (ioMapItem !=null && ioMapItem.SubIOMapItemList?.Count() > 0)
            {
                if(string.IsNullOrEmpty(ioMapItem.Address))
                {
                    if (ioMapItem != null && ioMapItem.SubIOMapItemList != null)
                    {
                        foreach (IIOMappingItem subIOMapItem in ioMapItem?.SubIOMapItemList)
                        {
                            subIOMapItem.SetAddress(string.Empty);
                        }
                    }
                }
                else
                {
                    List<string> subItemAddressList = GetSubItemAddressList(ioMapItem.Address, ioMapItem.BitLength);

                    if (subItemAddressList != null && subItemAddressList.Count() > 0)
                    {
                        if (ioMapItem ?.SubIOMapItemList?.Count >0)
                        {
                            for (int i = 0; i < ioMapItem.SubIOMapItemList.Count; i++)
                            {
                                ioMapItem.SubIOMapItemList[i].SetAddress(subItemAddressList[i]);
                            }
                            // The early return skips the error log, which is written only when no
                            // bit address list could be built.
                            return;
                        }
                    }

                    string rut = ioMappingType.ToString() + " IO Mapping " + ioMapItem.Description + " SetSubIOMapItemAddress Fail." + ioMapItem.Description;
                    ioMapMsg.WriteErrorLog(rut, null);
                }
            }
        }

        /// <summary>
        /// Rebuilds the parent's bit address list and picks the entry at this item's position in
        /// the parent's sub-item list. For example, the third sub-item of a "%IW2" parent gets
        /// "%IX4.2". Without a parent or a parent address, the result is empty.
        /// </summary>
        public string GetSubIOMapItemAddressAccordingToParentItem(IIOMappingItem ioMapItem)
        {
            string itemAddress = string.Empty;
            if (ioMapItem.ParentIOMappingItem != null && !string.IsNullOrEmpty(ioMapItem.ParentIOMappingItem.Address))
            {
                List<string> subItemAddressList = GetSubItemAddressList(ioMapItem.ParentIOMappingItem.Address, ioMapItem.ParentIOMappingItem.BitLength);
                int itemIndex = ioMapItem.ParentIOMappingItem.SubIOMapItemList.FindIndex(x => x == ioMapItem);
                itemAddress = subItemAddressList[itemIndex];
            }
            return itemAddress;
        }

        /// <summary>
        /// Character 2 is the type letter and everything from character 3 is the number. That
        /// number is scaled to a bit offset: times 8 for B, 16 for W, 32 for D, 64 for L, and
        /// unchanged for any other letter. Returns null if the number or bit length does not parse.
        /// </summary>
        private List<string> GetSubItemAddressList(string address, string bitLengthStr)
        {
            List<string> subItemAddressList = null;

            int addressStartIndex_Type = 2;
            int addressLength_Type = 1;
            int addressStartIndex_Num = 3;
            int dataTypeAddressStartIndex = 0;
            int dataTypeLength = 2;

            string dataType = address.Substring(addressStartIndex_Type, addressLength_Type);

            if (int.TryParse(address.Substring(addressStartIndex_Num), out int channelSn))
            {
                switch (dataType)
                {
                    case "B":
                        channelSn = channelSn * 8;
                        break;
                    case "W":
                        channelSn = channelSn * 16;
                        break;
                    case "D":
                        channelSn = channelSn * 32;
                        break;
                    case "L":
                        channelSn = channelSn * 64;
                        break;
                }

                if (int.TryParse(bitLengthStr, out int bitLength))
                {
                    subItemAddressList = new List<string>();

                    // Emits bitLength consecutive bit addresses. For example, "%QB1" with 8 starts
                    // at bit 8 and gives "%QX1.0" through "%QX1.7".
                    for (int i = 0; i < bitLength; i++)
                    {
                        int byteNum = channelSn / 8;
                        int bitNum = channelSn % 8;
                        channelSn++;
                        string subItemAddress = address.Substring(dataTypeAddressStartIndex, dataTypeLength) + DATATYPE_EXPRESSION_BOOL + byteNum.ToString() + "." + bitNum.ToString();
                        subItemAddressList.Add(subItemAddress);
                    }
                }
            }

            return subItemAddressList;
        }

        /// <summary>
        /// Uses the same type-letter scaling as GetSubItemAddressList to find the first bit. It
        /// fails, leaving both outputs 0, on an empty address, a non-integer number part or a
        /// non-integer bit length.
        /// </summary>
        private bool TranferToBoolTypeRange(string address, string bitLengthStr, out int byteBeginNum, out int byteEndNum)
        {
            bool canTransfer = false;
            byteBeginNum = 0;
            byteEndNum = 0;

            if (string.IsNullOrEmpty(address))
            {
                return canTransfer;
            }

            int addressStartIndex_Type = 2;
            int addressLength_Type = 1;
            int addressStartIndex_Num = 3;

            string dataType = address.Substring(addressStartIndex_Type, addressLength_Type);

            if (int.TryParse(address.Substring(addressStartIndex_Num), out int channelSn))
            {
                switch (dataType)
                {
                    case "B":
                        channelSn = channelSn * 8;
                        break;
                    case "W":
                        channelSn = channelSn * 16;
                        break;
                    case "D":
                        channelSn = channelSn * 32;
                        break;
                    case "L":
                        channelSn = channelSn * 64;
                        break;
                }

                if (int.TryParse(bitLengthStr, out int bitLength))
                {
                   
                    byteBeginNum = channelSn / 8;
                    // Inclusive byte range covered by the entry. Example: "%IW2" with bit length
                    // 16 gives bit 32, so the range is bytes 4 to 5, since (32 + 16 - 1) / 8 = 5.
                    byteEndNum = (channelSn + bitLength - 1) / 8;
                    canTransfer = true;
                }
            }

            return canTransfer;
        }

        /// <summary>
        /// Only EtherCAT items are handled. Any other item returns an empty string and changes
        /// nothing. The returned address is read from the variable after the allocator's Add call.
        /// </summary>
        public string AddAddressAllocatorRecord(bool isInital, IIOMappingItem ioMapItem, Variable variable, IOType ioType, IOMappingType iOMappingType)
        {
            string address = string.Empty;
            if (ioMapItem is EtherCATIOMappingItem etherCATIOMapItem)
            {

                // With isInital the variable may still have no address. The allocator then comes
                // from ioType alone.
                if (IsAddressVisible(variable?.Address) || isInital)
                {
                    CornerAddressAllocator corAllocator = null;
                    switch (ioType)
                    {
                        case IOType.Input:
                            corAllocator = Input_REG_CornerAddressAllocator;
                            break;
                        case IOType.Output:
                            corAllocator = Output_REG_CornerAddressAllocator;
                            break;
                        default:
                            break;
                    }

                    if (!isInital && variable.Address.Substring(0, 2) == "%I")
                    {
                        corAllocator = Input_REG_CornerAddressAllocator;
                    }
                    else if (!isInital && variable.Address.Substring(0, 2) == "%Q")
                    {
                        corAllocator = Output_REG_CornerAddressAllocator;
                    }

                    corAllocator?.Add(variable);
                    address = variable.Address;
                }

                // Items without a PdoModel are registered with the allocator but are not listed as
                // occupying an address.
                if (usedAddressIOMappingItemDict[iOMappingType]?.Contains(ioMapItem) == false && etherCATIOMapItem.PdoModel != null)
                {
                    usedAddressIOMappingItemDict[iOMappingType].Add(ioMapItem);
                }
            }

            return address;
        }

        /// <summary>
        /// Chooses the allocator the same way AddAddressAllocatorRecord does for a non-initial
        /// variable. The length guard keeps a short or null address from breaking the prefix test.
        /// </summary>
        public void RemoveAddressAllocatorRecord(Variable variable,IOType ioType,IOMappingType iOMappingType)
        {
            if (variable != null)
            {
                CornerAddressAllocator cornerAllocator = null;
                switch (ioType)
                {
                    case IOType.Input:
                        cornerAllocator = Input_REG_CornerAddressAllocator;
                        break;
                    case IOType.Output:
                        cornerAllocator = Output_REG_CornerAddressAllocator;
                        break;
                    default:
                        break;
                }

                if (variable != null && variable.Address?.Length > 2 && variable.Address.Substring(0, 2) == "%I")
                {
                    cornerAllocator = Input_REG_CornerAddressAllocator;
                }
                else if (variable != null && variable.Address?.Length > 2 && variable.Address.Substring(0, 2) == "%Q")
                {
                    cornerAllocator = Output_REG_CornerAddressAllocator;
                }

                cornerAllocator?.Remove(variable);
            }
        }

        /// <summary>
        /// Creates a new variable of the item's data type, registers it, and uses its resulting
        /// address. The address is empty for non-EtherCAT items or an unknown data type, in which
        /// case the previous allocated variable stays in place.
        /// </summary>
        public string GetSingleIOMapItemAddress(IIOMappingItem ioMapItem, IOMappingType ioMappingType)
        {
            string alloctAdress = string.Empty;
            Variable previousVar = null;
            Variable nextVar = null;
            if (ioMapItem is EtherCATIOMappingItem etherCATIOMapItem)
            {

                if (ioMapItem.AllocateAddressVariable != null)
                {
                    previousVar = ioMapItem.AllocateAddressVariable;
                }

                if (GetIOMapItemDataTypeMappingVariable(ioMapItem.BasicDataType, ioMapItem.ArrayCount, out nextVar))
                {
                    ioMapItem.SetAllocateAddressVariable(nextVar);
                    alloctAdress = AddAddressAllocatorRecord(true, ioMapItem, ioMapItem.AllocateAddressVariable, ioMapItem.IOType, ioMappingType);
                    // Writes the returned address back onto the new variable so that later prefix
                    // checks and releases see it.
                    nextVar.Address = alloctAdress;
                    if (usedAddressIOMappingItemDict[ioMappingType]?.Contains(ioMapItem) == false && etherCATIOMapItem.PdoModel != null)
                    {
                        usedAddressIOMappingItemDict[ioMappingType].Add(ioMapItem);
                    }

                    // The old allocated variable is released only after the new one has been
                    // registered.
                    if (previousVar != null)
                    {
                        RemoveAddressAllocatorRecord(previousVar, ioMapItem.IOType, ioMappingType);
                        previousVar = null;
                    }
                }
            }

            return alloctAdress;
        }

        /// <summary>
        /// An arrayCount of 0 yields a scalar. Any other count yields a one-dimensional array with
        /// bounds 0 to arrayCount - 1, so 4 gives [0..3]. Returns false, with a null variable, when
        /// the data type name does not parse.
        /// </summary>
        private bool GetIOMapItemDataTypeMappingVariable(string dataType, int arrayCount, out Variable variable)
        {
            bool rlt = false;
            variable = null;
            if (Enum.TryParse(dataType, out ElementaryDataType elementaryDataType))
            {
                ElementaryType type = new ElementaryType(elementaryDataType);

                if(arrayCount == 0)
                {
                    variable = new Variable("CornerAllocateVar",
                       type,
                          VarScope.Local);
                }
                else
                {
                    List<Dimension> dimension = new List<Dimension>();
                    Dimension dim = new Dimension(0, arrayCount - 1);
                    dimension.Add(dim);
                    ArrayType arrayType = new ArrayType(dimension, type);
                    variable = new Variable("CornerAllocateVar",
                         arrayType,
                            VarScope.Local);
                }

                rlt = true;

            }

            return rlt;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// After this runs, the dictionary is null, so any later call that indexes it throws. The
        /// flag makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                Input_REG_CornerAddressAllocator = null;
                Output_REG_CornerAddressAllocator = null;
                varTypeChecker=null;
                ioMapMsg = null;
                usedAddressIOMappingItemDict?.Clear();
                usedAddressIOMappingItemDict = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
