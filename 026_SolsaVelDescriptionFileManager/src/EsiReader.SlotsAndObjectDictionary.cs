/*
 * Turns parsed ESI device description data into the manager's own structures. It maps array type
 * strings to numeric type indexes, finds a module by its ident, expands a device's slots into
 * numbered slot instances with the modules each may hold, and builds the object dictionary.
 * GetEsiModuleInfo resolves the ESI file path and parses that file's modules only on the first
 * request for the path, keeping them in the shared static _cacheModuleList for later calls.
 * GetObjectDictionary builds a base entry and sub-items for each object through helper methods. It
 * then lays default, minimum and maximum values from the object's info block over either the
 * object itself or its matching sub-items.
 */
namespace SolsaVel.DescriptionFile.Manager
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using SolsaVel.Common.Interface.DescriptionFile.ESI;
    using SolsaVel.Common.Logger;
    using SolsaVel.Common.Utility;
    using SolsaVel.DescriptionFile.Parser.ESI;
    using SolsaVel.Define.Enum;

    public static partial class EsiReader
    {
        #region Private Method

        /// <summary>
        /// Returns a fixed type index chosen only by the element type of an "ARRAY [0..n] OF X"
        /// string. Input that is null, blank or not in that form yields a Failure result.
        /// </summary>
        private static MyResult<ushort> GetEsiArrayDataTypeIndex(string baseDataType)
        {
            string errorMessage = string.Empty;

            // Trimming and upper-casing let mixed-case input match the upper-case pattern. For
            // example, " array [0..3] of uint " becomes "ARRAY [0..3] OF UINT", matches, and
            // returns 11.
            baseDataType = baseDataType?.Trim().ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(baseDataType))
            {
                return MyResult<ushort>.Failure("Base data type is null or white space.");
            }

            // Group 1 captures the upper bound and group 2 the element type; only group 2 decides
            // the result. The anchors and single-space separators require the whole string to
            // match this exact layout.
            string pattern = "^ARRAY\\s\\[0..(\\d+)\\]\\sOF\\s(BYTE|UINT|INT|SINT|DINT|UDINT)$";
            var match = Regex.Match(baseDataType, pattern);
            if (match.Success)
            {
                // The regex alternation admits only the six names below, so the default branch
                // cannot be reached by a successful match.
                switch (match.Groups[2].Value)
                {
                    case "BYTE":
                        return MyResult<ushort>.OK(10);

                    case "UINT":
                        return MyResult<ushort>.OK(11);

                    case "INT":
                        return MyResult<ushort>.OK(608);

                    case "SINT":
                        return MyResult<ushort>.OK(609);

                    case "DINT":
                        return MyResult<ushort>.OK(610);

                    case "UDINT":
                        return MyResult<ushort>.OK(611);

                    default:
                        return MyResult<ushort>.Failure("Base data type is not array data type.");
                }
            }

            return MyResult<ushort>.Failure("Base data type is not array data type.");
        }

        /// <summary>
        /// Finds the module whose ModuleIdent equals moduleIdent in the ESI file that belongs to
        /// esiDevice. A failure to resolve the file path, an empty module list or no matching ident
        /// each yield a Failure result.
        /// </summary>
        private static MyResult<IModule> GetEsiModuleInfo(IEsiDevice esiDevice, uint moduleIdent)
        {
            var mResult = GetEsiFilePathByEsiDevice(esiDevice);
            if (!mResult.Result)
            {
                return MyResult<IModule>.Failure(mResult.ErrorMessage);
            }

            string filePath = mResult.ReturnValue;

            var warningMessages = new List<string>();
            IReadOnlyList<IModule> modules;
            // A cache hit skips parsing, so warningMessages stays empty and warnings are logged
            // only on the call that first parses a file.
            if (_cacheModuleList.ContainsKey(filePath))
            {
                modules = _cacheModuleList[filePath];
            }
            else
            {
                modules = EsiParser.GetModules(filePath, out warningMessages);

                // An empty module list is returned as a failure before it is cached, so a later
                // call for the same file parses it again.
                if (!modules.Any())
                {
                    return MyResult<IModule>.Failure($"There was not had module information in ESI. {esiDevice.VendorId}/{esiDevice.ProductCode}/{esiDevice.RevisionNo}(VendorId/ProductCode/RevisionNo)");
                }

                _cacheModuleList.Add(filePath, modules);
            }

            if (warningMessages.Any())
            {
                warningMessages.ForEach(warning =>
                {
                    Log.Write(Level.Warn, warning);
                });
            }

            // If several modules share the ident, the first in the parser's order is used.
            var module = modules.FirstOrDefault(x => x.Type.ModuleIdent == moduleIdent);
            if (module == null)
            {
                // The X8 format pads to eight hex digits, so ident 0x1A prints as "#x0000001A".
                return MyResult<IModule>.Failure($"Cannot found module information by ModuleIdent : #x{moduleIdent:X8}");
            }

            return MyResult<IModule>.OK(module);
        }

        /// <summary>
        /// Expands the device's slot definitions into one entry per allowed instance. A null
        /// device, a missing slot block or an empty slot list yields an empty EsiSlotInformation.
        /// </summary>
        private static EsiSlotInformation GetEsiDeviceSlotListByDevice(IDevice device)
        {
            if (device == null)
            {
                return new EsiSlotInformation();
            }

            if (device.Slot == null)
            {
                return new EsiSlotInformation();
            }

            if (!device.Slot.SlotList.Any())
            {
                return new EsiSlotInformation();
            }

            var slotList = new List<EsiDeviceSlotInfo>();
            // Index starts at 1 and runs on across all slots. If slot A allows 2 instances and
            // slot B allows 3, A gets 1 and 2 and B gets 3, 4 and 5.
            uint index = 1;
            foreach (var item in device.Slot.SlotList)
            {
                string slotName = item.DisplayName;
                // A slot that lists module classes is handled here. A slot with neither classes
                // nor idents adds no entries and does not advance the index.
                if (item.ModuleClassList.Any())
                {
                    // Each instance builds its own module lists, so instances of one slot do not
                    // share list or info objects.
                    for (int i = 0; i < item.MaxInstances; i++)
                    {
                        var eachSlot = new EsiDeviceSlotInfo
                        {
                            Index = index,
                            SlotName = slotName,
                            SlotImage = item.Image,
                            MinInstances = item.MinInstances,
                            SlotGroup = item.SlotGroup,
                            SlotPdoIncrement = item.SlotPdoIncrement,
                            SlotIndexIncrement = item.SlotIndexIncrement,
                            SlotGroupPdoIncrement = item.SlotGroupPdoIncrement,
                            SlotGroupIndexIncrement = item.SlotGroupIndexIncrement,
                        };

                        var canInsertModuleList = new List<EsiGroupModuleInfo>();
                        foreach (var moduleClass in item.ModuleClassList)
                        {
                            var groupModule = new EsiGroupModuleInfo
                            {
                                GroupClass = moduleClass.Class,
                                GroupImage = moduleClass.Image,
                            };

                            var moduleInfoList = new List<EsiModuleInfo>();
                            foreach (var module in moduleClass.ModuleList)
                            {
                                var eachModuleInfo = new EsiModuleInfo
                                {
                                    ModuleName = module.Type.Value,
                                    ModuleIdent = module.Type.ModuleIdent,
                                    Description = module.DisplayName,
                                    ModuleClass = groupModule.GroupClass,
                                    ProfileType = module.Profile,
                                };

                                // A module without its own image inherits its class image.
                                // Otherwise the module's image is used, which may be null.
                                if (module.Image == null && moduleClass.Image != null)
                                {
                                    eachModuleInfo.ModuleImage = moduleClass.Image;
                                }
                                else
                                {
                                    eachModuleInfo.ModuleImage = module.Image;
                                }

                                moduleInfoList.Add(eachModuleInfo);
                            }

                            groupModule.ModuleInfoList = moduleInfoList;
                            canInsertModuleList.Add(groupModule);
                        }

                        eachSlot.CanInsertModuleList = canInsertModuleList;
                        slotList.Add(eachSlot);
                        index++;
                    }
                }
                else if (item.ModuleIdentList.Any())
                {
                    for (int i = 0; i < item.MaxInstances; i++)
                    {
                        var eachSlot = new EsiDeviceSlotInfo
                        {
                            Index = index,
                            SlotName = slotName,
                            MinInstances = item.MinInstances,
                            SlotPdoIncrement = item.SlotPdoIncrement,
                            SlotIndexIncrement = item.SlotIndexIncrement,
                            SlotGroupPdoIncrement = item.SlotGroupPdoIncrement,
                            SlotGroupIndexIncrement = item.SlotGroupIndexIncrement,
                        };

                        var canInsertModuleList = new List<EsiGroupModuleInfo>();
                        var groupModule = new EsiGroupModuleInfo
                        {
                            GroupClass = "All Modules",
                        };

                        var moduleInfoList = new List<EsiModuleInfo>();
                        foreach (var moduleIdent in item.ModuleIdentList)
                        {
                            // An ident entry with no resolved module adds no module. If it is
                            // marked default, only its ident is kept as the slot's
                            // DefaultModuleIdent.
                            if (moduleIdent.Module == null)
                            {
                                if (moduleIdent.Default)
                                {
                                    eachSlot.DefaultModuleIdent = moduleIdent.DefaultModuleIdent;
                                }

                                continue;
                            }

                            var eachModuleInfo = new EsiModuleInfo
                            {
                                ModuleName = moduleIdent.Module.Type.Value,
                                ModuleIdent = moduleIdent.Module.Type.ModuleIdent,
                                Description = moduleIdent.Module.DisplayName,
                                ModuleImage = moduleIdent.Module.Image,
                                ModuleClass = groupModule.GroupClass,
                                ProfileType = moduleIdent.Module.Profile,
                            };

                            // A resolved default entry is both set as DefaultModule and added to
                            // the list, so DefaultModule refers to an object inside
                            // CanInsertModuleList.
                            if (moduleIdent.Default)
                            {
                                eachSlot.DefaultModule = eachModuleInfo;
                            }

                            moduleInfoList.Add(eachModuleInfo);
                        }

                        groupModule.ModuleInfoList = moduleInfoList;
                        canInsertModuleList.Add(groupModule);

                        eachSlot.CanInsertModuleList = canInsertModuleList;
                        slotList.Add(eachSlot);
                        index++;
                    }
                }
            }

            // The device-level increment values are copied beside the expanded list. Each entry
            // also carries its own slot's increments.
            return new EsiSlotInformation
            {
                SlotList = slotList,
                SlotGroupPdoIncrement = device.Slot.SlotGroupPdoIncrement,
                SlotPdoIncrement = device.Slot.SlotPdoIncrement,
                SlotIndexIncrement = device.Slot.SlotIndexIncrement,
                SlotGroupIndexIncrement = device.Slot.SlotGroupIndexIncrement,
            };
        }

        /// <summary>
        /// Builds one ObjectInformation per object in the dictionary and returns an empty list for
        /// a null or empty dictionary. An object is left out if it is marked OverwrittenByModule,
        /// or if its enum or array helper returns null.
        /// </summary>
        private static List<ObjectInformation> GetObjectDictionary(IDictionaryType dictionaryType)
        {
            if (dictionaryType == null)
            {
                return new List<ObjectInformation>();
            }

            if (!dictionaryType.ObjectList.Any())
            {
                return new List<ObjectInformation>();
            }

            var dictionary = new List<ObjectInformation>();

            foreach (var objItem in dictionaryType.ObjectList)
            {
                // The comparison with true also skips the object when OverwrittenByModule is a
                // nullable flag that is unset.
                if (objItem.Index.OverwrittenByModule == true)
                {
                    continue;
                }

                var eachObject = new ObjectInformation
                {
                    DependOnSlot = objItem.Index.DependOnSlot,
                    DependOnSlotGroup = objItem.Index.DependOnSlotGroup,
                };

                // The object itself is always recorded at sub-index 0, and any sub-items are
                // attached through ObjectSubItem.
                var objectBase = new ObjectBase
                {
                    Index = (uint)objItem.Index.Value,
                    SubIndex = 0,
                    Name = objItem.DisplayName,
                    Type = objItem.Type.Name,
                    BitSize = objItem.BitSize,
                };

                // Access is copied only when present, so FlagAccess otherwise keeps its default
                // value.
                if (objItem.Flags != null)
                {
                    objectBase.PdoMapping = objItem.Flags.PdoMapping;
                    if (objItem.Flags.Access != null)
                    {
                        objectBase.FlagAccess = objItem.Flags.Access.Value;
                    }
                }

                // Stays false except on the sub-item path, where it records whether the sub-items
                // behave as an array. The SubItem info case later uses it to match sub-items by
                // position.
                bool meetSubitem = false;
                // Type data is checked in a fixed order: enum info first, then array info, then
                // plain or structured. An object that has both enum and array info is treated as
                // an enum.
                if (objItem.Type.EnumInfoList.Any())
                {
                    var enumTypeObject = GetEnumTypeObject(objItem, objectBase);
                    if (enumTypeObject == null)
                    {
                        continue;
                    }

                    objectBase.Info = enumTypeObject;
                }
                else if (objItem.Type.ArrayInfoList.Any())
                {
                    var arrayTypeObject = GetArrayTypeObject(objItem);
                    if (arrayTypeObject == null)
                    {
                        continue;
                    }

                    objectBase.Info = arrayTypeObject;
                }
                else
                {
                    var objInfo = new ObjectBaseInfo();
                    if (!objItem.Type.SubItemList.Any())
                    {
                        // Limits come only from the base type name. If GetLimitByBaseDataType
                        // fails, MaxValue and MinValue stay unset.
                        var limitResult = GetLimitByBaseDataType(objectBase.Type);
                        if (limitResult.Result)
                        {
                            objInfo.MaxValue = limitResult.ReturnValue.maxValue;
                            objInfo.MinValue = limitResult.ReturnValue.minValue;
                        }

                        objectBase.Info = objInfo;
                    }
                    else
                    {
                        meetSubitem = IsSubObjectArrayType(objItem);
                        var subItemObjectList = GetSubObjects(objItem, ref objectBase, meetSubitem);
                        eachObject.ObjectSubItem = subItemObjectList;
                    }
                }

                // Set value
                if (objItem.Info != null)
                {
                    if (objItem.Info.InfoType != null)
                    {
                        switch (objItem.Info.InfoType.ObjectInfoType)
                        {
                            case ObjectInfoType.DefaultString:
                                // Hex values written as "#x" are rewritten as "0x", so "#x10"
                                // becomes "0x10".
                                objectBase.Info.DefaultValue = objItem.Info.InfoType.DefaultString?.Replace("#x", "0x");
                                break;
                            case ObjectInfoType.SequenceData:

                                if (objItem.Info.InfoType.DefaultData != null)
                                {
                                    byte[] defaultdata = new byte[objItem.Info.InfoType.DefaultData.Length];
                                    // Types whose name contains STRING decode the raw bytes as
                                    // ASCII text. Other types have their bytes reversed before hex
                                    // conversion, so {0x34, 0x12} is passed as {0x12, 0x34}.
                                    if (objectBase.Type.IndexOf("STRING", System.StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        defaultdata = objItem.Info.InfoType.DefaultData;
                                        objectBase.Info.DefaultValue = System.Text.Encoding.ASCII.GetString(defaultdata);
                                    }
                                    else
                                    {
                                        defaultdata = objItem.Info.InfoType.DefaultData.Reverse().ToArray();
                                        objectBase.Info.DefaultValue = EsiConvert.ParseHexBinaryToHexString(defaultdata);
                                    }
                                }

                                // Minimum and maximum follow the same STRING or reversed-bytes
                                // rule as the default, and each is set only when its data is
                                // present.
                                if (objItem.Info.InfoType.MinData != null)
                                {
                                    byte[] mindata = new byte[objItem.Info.InfoType.MinData.Length];
                                    if (objectBase.Type.IndexOf("STRING", System.StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        mindata = objItem.Info.InfoType.MinData;
                                        objectBase.Info.MinValue = System.Text.Encoding.ASCII.GetString(mindata);
                                    }
                                    else
                                    {
                                        mindata = objItem.Info.InfoType.MinData.Reverse().ToArray();
                                        objectBase.Info.MinValue = EsiConvert.ParseHexBinaryToHexString(mindata);
                                    }
                                }

                                if (objItem.Info.InfoType.MaxData != null)
                                {
                                    byte[] maxdata = new byte[objItem.Info.InfoType.MaxData.Length];
                                    if (objectBase.Type.IndexOf("STRING", System.StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        maxdata = objItem.Info.InfoType.MaxData;
                                        objectBase.Info.MaxValue = System.Text.Encoding.ASCII.GetString(maxdata);
                                    }
                                    else
                                    {
                                        maxdata = objItem.Info.InfoType.MaxData.Reverse().ToArray();
                                        objectBase.Info.MaxValue = EsiConvert.ParseHexBinaryToHexString(maxdata);
                                    }
                                }

                                break;
                            case ObjectInfoType.SequenceValue:
                                // The maximum is replaced only when a non-blank value is given,
                                // which keeps any limit set earlier. The minimum and default are
                                // always assigned and may become null.
                                if (!string.IsNullOrWhiteSpace(objItem.Info.InfoType.MaxValue))
                                {
                                    objectBase.Info.MaxValue = objItem.Info.InfoType.MaxValue?.Replace("#x", "0x");
                                }

                                objectBase.Info.MinValue = objItem.Info.InfoType.MinValue?.Replace("#x", "0x");
                                objectBase.Info.DefaultValue = objItem.Info.InfoType.DefaultValue?.Replace("#x", "0x");
                                break;
                            case ObjectInfoType.SubItem:
                                // nIndex is the zero-based position of the info sub-item in its
                                // list. The helper turns it into the matching ESI sub-item, its
                                // sub-index and a count.
                                foreach (var (subItem, nIndex) in objItem.Info.InfoType.SubItemList.Select((item, idx) => (item, idx)))
                                {
                                    IndexEsiDataTypeByEsiInfoType(objItem, meetSubitem, subItem, nIndex, out var eachsubitem, out int nSubIdx, out int iSubItemCount);
                                    if (eachsubitem != null)
                                    {
                                        IObjectInfo objInfo = null;
                                        bool bIsArray = false;
                                        // Sub-index 0 refers to the object's own info, and a
                                        // STRING base type marks the data as text for the
                                        // SequenceData case.
                                        if (eachsubitem.SubIdx == 0)
                                        {
                                            objInfo = objectBase.Info;
                                            bIsArray = objectBase.Type.IndexOf("STRING", System.StringComparison.OrdinalIgnoreCase)>=0;
                                        }
                                        else
                                        {
                                            // Sub-items are matched by name first.
                                            var eachObjectItem = eachObject.ObjectSubItem.FirstOrDefault(x => x.Name == subItem.Name);
                                            if (eachObjectItem == null)
                                            {
                                                // A name miss is skipped unless the sub-items are
                                                // array-like, in which case matching falls back to
                                                // position.
                                                if (!meetSubitem)
                                                {
                                                    continue;
                                                }

                                                // The position fallback uses nIndex - 1. For
                                                // example, nIndex 3 selects ObjectSubItem[2],
                                                // provided nSubIdx does not exceed the sub-item
                                                // count.
                                                if (nIndex > 0 && nSubIdx <= eachObject.ObjectSubItem.Count)
                                                {
                                                    eachObjectItem = eachObject.ObjectSubItem[nIndex - 1];
                                                    objInfo = eachObjectItem.Info;
                                                }

                                                if (eachObjectItem == null)
                                                {
                                                    continue;
                                                }

                                                if (objInfo == null)
                                                {
                                                    continue;
                                                }
                                               
                                            }
                                            else
                                            {
                                                objInfo = eachObjectItem.Info;

                                            }
                                            // Whether the data is text is judged by the matched
                                            // sub-item's own type, not by the parent object's
                                            // type.
                                            bIsArray = eachObjectItem.Type.IndexOf("STRING", System.StringComparison.OrdinalIgnoreCase) >= 0;

                                        }
                                        if (subItem.Info != null)
                                        {
                                            if (subItem.Info.InfoType != null)
                                            {
                                                switch (subItem.Info.InfoType.ObjectInfoType)
                                                {
                                                    case ObjectInfoType.DefaultString:
                                                        objInfo.DefaultValue = subItem.Info.InfoType.DefaultString.Replace("#x", "0x");
                                                        break;
                                                    case ObjectInfoType.SequenceData:

                                                        // bIsArray tells the helper whether this sub-item's
                                                        // type is a STRING type.
                                                        SetObjectInfoWhenInfoIsSequenceData(subItem, objInfo, bIsArray);
                                                        break;
                                                    case ObjectInfoType.SequenceValue:
                                                        // Unlike the object-level case, each of maximum,
                                                        // minimum and default is overwritten only by a
                                                        // non-blank value, so earlier limits survive blank
                                                        // entries.
                                                        objInfo.MaxValue = string.IsNullOrWhiteSpace(subItem.Info.InfoType.MaxValue) ? objInfo.MaxValue : subItem.Info.InfoType.MaxValue.Replace("#x", "0x");
                                                        objInfo.MinValue = string.IsNullOrWhiteSpace(subItem.Info.InfoType.MinValue) ? objInfo.MinValue : subItem.Info.InfoType.MinValue.Replace("#x", "0x");
                                                        objInfo.DefaultValue = string.IsNullOrWhiteSpace(subItem.Info.InfoType.DefaultValue) ? objInfo.DefaultValue : subItem.Info.InfoType.DefaultValue.Replace("#x", "0x");
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }

                                break;
                        }
                    }
                }

                // The base entry is attached last, after every info value has been applied to it.
                eachObject.ObjectItem = objectBase;
                dictionary.Add(eachObject);
            }

            return dictionary;
        }

        #endregion Private Method
    }
}
