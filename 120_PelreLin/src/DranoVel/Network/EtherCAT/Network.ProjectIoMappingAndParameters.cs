/*
 * Moves one EtherCAT device's project data between the live device model and the records the
 * project file stores: I/O mapping, parameters and PDO mapping, plus slot-bound init commands that
 * are checked against module defaults. The save helpers build new project records from the device.
 * The load helpers write stored values back into the device objects in place, matching I/O mapping
 * by name and parameters by index, subindex and, for slot parameters, slot. Parameters are saved
 * only when they differ from their default or are enabled, so on load a null value or an empty
 * array means keep what the device already has. Legacy PDO mapping is read from INI sections
 * rather than from project records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
using PelreLin.DranoVel.Network.EtherCAT.IoMapping;
using PelreLin.DranoVel.Network.EtherCAT.Pdo;
using ModifySymbol = SolsaVel.ProjectFile.V0008.ModifySymbol;
using PdoMappingType = SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType;
using ValueType = SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType;

namespace PelreLin.DranoVel.Network.EtherCAT;

public partial class Network : NetworkBase
{
    /// <summary>
    /// Edits projectInitCommands in place so that slot-bound commands match the module defaults. A
    /// slot-bound Edit, Add or JustCopyProject entry stays only if some module default has the same
    /// index, subindex and slot. Defaults that already have any project entry at that key are
    /// skipped. The rest are inserted as new project entries after the last module-level entry.
    /// </summary>
    private void ResetMdpInitCommand(NodeInfo_ECAT_DeviceBase device, List<ProjectInitCommand> projectInitCommands)
    {
        // The dictionary keys are dropped when it is flattened below, so slot matching relies only
        // on each command's own DependingSlot.
        IDictionary<uint, IEnumerable<InitCommand.InitCommand>> moduleDefaultDictionary = device.InitCommandBehavior.GetModuleDefaultInitCommandCopy();

        // These are the entries that may be removed. Slot-bound entries marked Remove or
        // NativeNoChange are never in this list, so they are never deleted here.
        List<ProjectInitCommand> initCommandInSlots = projectInitCommands
            .Where(x => x.DependingSlot.HasValue && (x.ModifySymbol == ModifySymbol.Edit
                                                     || x.ModifySymbol == ModifySymbol.Add
                                                     || x.ModifySymbol == ModifySymbol.JustCopyProject))
            .ToList();
        List<InitCommand.InitCommand> moduleDefaultInitCommands = moduleDefaultDictionary
            .SelectMany(initCommandBySlot => initCommandBySlot.Value).ToList();

        // Loops over a snapshot because moduleDefaultInitCommands is changed inside the loop.
        foreach (InitCommand.InitCommand cmd in moduleDefaultInitCommands.ToList())
        {
            if (initCommandInSlots.ToList().Where(toRemove =>
                {
                    return toRemove.Index == cmd.Index
                           && toRemove.SubIndex == cmd.SubIndex
                           && toRemove.DependingSlot.HasValue && cmd.DependingSlot.HasValue
                           && toRemove.DependingSlot.Value == cmd.DependingSlot.Value;
                }).Any())
            {
                // This removal also matches the slot, so only Edit/Add/JustCopyProject slot entries
                // with the same index, subindex and slot are kept in the project; unmatched ones
                // are removed below.
                initCommandInSlots.RemoveAll(toRemove
                    => toRemove.Index == cmd.Index && toRemove.SubIndex == cmd.SubIndex
                       && toRemove.DependingSlot.HasValue && cmd.DependingSlot.HasValue
                       && toRemove.DependingSlot.Value == cmd.DependingSlot.Value);
                // The project already has its own version of this default, so the default must not
                // be inserted again.
                moduleDefaultInitCommands.Remove(cmd);
            }

            // This check covers every project entry at the same index, subindex and slot, whatever
            // its ModifySymbol, so a Remove entry also stops the default from coming back. If the
            // first check already removed cmd, List.Remove just returns false.
            if (projectInitCommands.ToList().Where(toRemove =>
                {
                    return toRemove.Index == cmd.Index
                           && toRemove.SubIndex == cmd.SubIndex
                           && toRemove.DependingSlot.HasValue && cmd.DependingSlot.HasValue
                           && toRemove.DependingSlot.Value == cmd.DependingSlot.Value;
                }).Any())
            {
                moduleDefaultInitCommands.Remove(cmd);
            }
        }

        // Entries left here are slot-bound Edit, Add or JustCopyProject entries that no module
        // default matched.
        foreach (ProjectInitCommand toRemove in initCommandInSlots)
        {
            projectInitCommands.Remove(toRemove);
        }

        // The anchor is the last module-level entry (DependingSlot null), so slot defaults go
        // after the module's own commands.
        ProjectInitCommand lastProjectInitCommandInModule = projectInitCommands.LastOrDefault(x =>
            (x.ModifySymbol == ModifySymbol.Edit
             || x.ModifySymbol == ModifySymbol.Add
             || x.ModifySymbol == ModifySymbol.NativeNoChange
             || x.ModifySymbol == ModifySymbol.JustCopyProject) && x.DependingSlot == null);

        int insertPosition = 0;

        if (lastProjectInitCommandInModule != null)
        {
            insertPosition = projectInitCommands.LastIndexOf(lastProjectInitCommandInModule);

            // A -1 here would mean the entry was not found in the list. The code then falls back
            // to the start, the same as when there is no anchor at all.
            if (insertPosition == -1)
            {
                insertPosition = 0;
            }
            else
            {
                // Insert after the anchor, not before it. If the anchor is at position 4, the
                // defaults start at position 5.
                insertPosition++;
            }
        }

        // Example: defaults for slot 1 and slot 2 both have 0x8000:01, and the project has an Edit
        // at slot 1 0x8000:01 and an Add at slot 3 0x6000:00. The slot 1 Edit is kept, the slot 3
        // Add is removed, and only the slot 2 default is inserted here. Only checked transitions
        // are copied.
        projectInitCommands.InsertRange(insertPosition, moduleDefaultInitCommands.Select(initCommand =>
            new ProjectInitCommand
            {
                Index = initCommand.Index,
                SubIndex = initCommand.SubIndex,
                Value = initCommand.Value,
                CompleteAccess = initCommand.CompleteAccess,
                ModifySymbol = initCommand.ModifySymbol,
                Comment = initCommand.Comment,
                DependingSlot = initCommand.DependingSlot,
                Transitions = initCommand.TransitionList.Where(x => x.Checked).Select(x => x.Transition).ToList()
            }));
    }

    /// <summary>
    /// Builds a new project record for each I/O mapping entry, in device order, with its name,
    /// comment, data type, offset and symbol.
    /// </summary>
    private List<ProjectIoMapping> GetProjectIoMapping(NodeInfo_ECAT_DeviceBase device)
    {
        List<ProjectIoMapping> projectIoMapping = new List<ProjectIoMapping>();

        foreach (IoMappingInfo ioMappingInfo in device.IoMapping.IoMappings)
        {
            projectIoMapping.Add(new ProjectIoMapping
            {
                Name = ioMappingInfo.Name,
                Comment = ioMappingInfo.Comment,
                DataType = ioMappingInfo.DataType,
                Offset = ioMappingInfo.Offset,
                Symbol = ioMappingInfo.Symbol
            });
        }

        return projectIoMapping;
    }

    /// <summary>
    /// Restores I/O mapping by name. Device entries with no stored record keep their current
    /// values, and stored records whose name no device entry has are ignored.
    /// </summary>
    private void LoadIoMapping(NodeInfo_ECAT_DeviceBase device, List<ProjectIoMapping> projectIoMapping)
    {
        foreach (IoMappingInfo ioMappingInfo in device.IoMapping.IoMappings)
        {
            // If stored names repeat, the first record wins.
            ProjectIoMapping loadedIoMapping = projectIoMapping.FirstOrDefault(x => x.Name == ioMappingInfo.Name);

            if (loadedIoMapping != null)
            {
                ioMappingInfo.Comment = loadedIoMapping.Comment;
                // Symbols are restored only when the mapping is editable. Otherwise the symbol is
                // set to an empty string, even if one was stored.
                ioMappingInfo.Symbol = device.IoMapping.IsEditable ? loadedIoMapping.Symbol : string.Empty;
                ioMappingInfo.Offset = loadedIoMapping.Offset;
                ioMappingInfo.DataType = loadedIoMapping.DataType;
            }
        }
    }

    /// <summary>
    /// Walks the parameter tree one level deep, so each parameter is followed by its direct
    /// subparameters. Entries for which GetProjectParameter returns null are left out.
    /// </summary>
    protected virtual List<ProjectParameter> GetProjectParameters(NodeInfo_ECAT_DeviceBase nodeInfo)
    {
        List<ProjectParameter> projectParameters = new List<ProjectParameter>();

        foreach (ParameterInfo parameterInfo in nodeInfo.Parameter.ParameterList)
        {
            ProjectParameter projectParameter = GetProjectParameter(parameterInfo);

            if (projectParameter != null)
            {
                projectParameters.Add(projectParameter);
            }

            foreach (ParameterInfo subParameterInfo in parameterInfo.ParameterSubInfo)
            {
                ProjectParameter projectSubParameter = GetProjectParameter(subParameterInfo);

                if (projectSubParameter != null)
                {
                    projectParameters.Add(projectSubParameter);
                }
            }
        }

        return projectParameters;
    }

    /// <summary>
    /// Turns one parameter into a project record, or returns null when there is nothing worth
    /// saving. Current values equal to the default are stored as null or as an empty array, and
    /// LoadParameters reads that as keep the current value.
    /// </summary>
    private ProjectParameter GetProjectParameter(ParameterInfo parameterInfo)
    {
        //判斷是否為不可修改且不在預設值中
        if (parameterInfo.FlagAccess == AccessType.RO
            && !parameterInfo.IsEnabled)
        {
            // A read-only parameter that is not enabled has no state to save.
            return null;
        }

        ProjectParameter projectParameter = new ProjectParameter();
        projectParameter.Index = parameterInfo.Index;
        projectParameter.SubIndex = parameterInfo.SubIndex;
        // -1 marks a parameter that is not tied to a slot.
        projectParameter.SlotIndex = parameterInfo.IsSlotParameter ? (int)parameterInfo.SlotIndex : -1;
        // The enabled flag is stored as 1 or 0, and LoadParameters compares it with 1.
        projectParameter.IsEnabled = parameterInfo.IsEnabled ? 1 : 0;

        // A read-only parameter that is enabled is saved with only its enabled flag and keys,
        // never a value.
        if (parameterInfo.FlagAccess == AccessType.RO)
        {
            projectParameter.Value = null;
            projectParameter.ArrayValue.Clear();
        }
        else
        {
            #region InfoType Array

            // Arrays are compared as whole display strings. Both the current and default strings
            // are built over the keys of ArrayValue in ascending order, so element positions line
            // up.
            if (parameterInfo.Info.InfoType == ObjectDataType.Array)
            {
                string projectDisplayValues = string.Empty;

                // With an element count of zero the string stays empty, so the current and default
                // strings compare equal and the array is not saved.
                if (parameterInfo.Info.ArrayElementCount > 0)
                {
                    foreach (KeyValuePair<uint, string> keyValuePair in parameterInfo.ArrayValue.OrderBy(x => x.Key))
                    {
                        uint arrayIndex = keyValuePair.Key;

                        if (string.IsNullOrEmpty(parameterInfo.ArrayValue[arrayIndex]))
                        {
                            // An empty element is shown as "-" so that it still takes up a
                            // position in the joined string.
                            projectDisplayValues += "- ";
                        }
                        else
                        {
                            MyResult<string> displayResult = parameterInfo.GetArrayDisplayValue(arrayIndex, parameterInfo.ArrayValue[arrayIndex], ValueType.Hex);
                            if (!displayResult.Result)
                            {
                                projectDisplayValues += "- ";
                            }
                            else
                            {
                                // Example: two elements where the first displays as "a" in hex and
                                // the second is empty give "0xA - " before the trim below.
                                // Upper-casing stops case alone from making values differ.
                                projectDisplayValues += $"0x{displayResult.ReturnValue.ToUpperInvariant()} ";
                            }
                        }
                    }

                    // Strips the single trailing space added after the last element.
                    projectDisplayValues =
                        projectDisplayValues.Substring(0, projectDisplayValues.Length - 1);
                }

                string defaultDisplayValues = string.Empty;

                if (parameterInfo.Info.ArrayElementCount > 0)
                {
                    foreach (KeyValuePair<uint, string> keyValuePair in parameterInfo.ArrayValue.OrderBy(x => x.Key))
                    {
                        uint arrayIndex = keyValuePair.Key;
                        // Defaults are read as hex and then go through the same display
                        // conversion, so both strings use the same form.
                        string defaultValue = parameterInfo.GetArrayDefaultValue(arrayIndex, ValueType.Hex);

                        if (string.IsNullOrEmpty(defaultValue))
                        {
                            defaultDisplayValues += "- ";
                        }
                        else
                        {
                            MyResult<string> displayResult = parameterInfo.GetArrayDisplayValue(arrayIndex, defaultValue, ValueType.Hex);
                            if (!displayResult.Result)
                            {
                                defaultDisplayValues += "- ";
                            }
                            else
                            {
                                defaultDisplayValues += $"0x{displayResult.ReturnValue.ToUpperInvariant()} ";
                            }
                        }
                    }

                    defaultDisplayValues = defaultDisplayValues.Substring(0, defaultDisplayValues.Length - 1);
                }

                // 我們只記錄非預設的值,所以projectDisplayValues和defaultDisplayValues如果一樣就捨棄掉ArrayValue就好
                if (projectDisplayValues != defaultDisplayValues)
                {
                    // Any difference saves every index listed in ArrayIndexInfo, not just the
                    // changed elements, so the whole array is restored on load.
                    foreach (KeyValuePair<uint, ArrayItemInfo> keyValue in parameterInfo.Info.ArrayIndexInfo)
                    {
                        projectParameter.ArrayValue.Add(keyValue.Key, parameterInfo.ArrayValue[keyValue.Key]);
                    }
                }
                else
                {
                    // Equal to the default, so the array is stored empty.
                    projectParameter.ArrayValue.Clear();
                }

                // An array parameter never stores a scalar Value.
                projectParameter.Value = null;
            }

            #endregion

            else
            {
                //有改變才需要紀錄,值轉換為Hex去對比,因為舊一點的EtherCAT se資料的Value只有內容只有數值而Default就會有0x,Dec對比會有問題
                if (parameterInfo.Value == parameterInfo.Info.DefaultValue)
                {
                    // The raw strings are equal, so no conversion is needed and nothing is stored.
                    projectParameter.Value = null;
                }
                else
                {
                    // The raw strings differ, but that can be only a difference in notation, so
                    // both values are compared again in hex form.
                    MyResult<string> hexValue = parameterInfo.GetDisplayValue(parameterInfo.Value, ValueType.Hex);

                    // A failed conversion becomes null. If both conversions fail, null equals null
                    // and the value is not stored.
                    string paramValue = hexValue.Result ? hexValue.ReturnValue : null;

                    MyResult<string> hexDefaultValue = parameterInfo.GetDisplayValue(parameterInfo.Info.DefaultValue, ValueType.Hex);

                    string defaultValue = hexDefaultValue.Result ? hexDefaultValue.ReturnValue : null;

                    if (paramValue != defaultValue)
                    {
                        // The raw value is stored, not its hex form, so it is saved in the
                        // parameter's own notation.
                        projectParameter.Value = parameterInfo.Value;
                    }
                }

                // A scalar parameter never stores array values.
                projectParameter.ArrayValue.Clear();
            }

            //如果是不可啟用參數且目前值為空,則不需要儲存
            if (!parameterInfo.IsEnabled && projectParameter.Value == null
                                         && !projectParameter.ArrayValue.Any())
            {
                // A parameter that is disabled and still at its default leaves no record. A
                // parameter that is enabled always gets a record, even at its default, so that its
                // enabled flag survives.
                return null;
            }
        }

        // Reached for an enabled read-only parameter, or for a writable parameter that is enabled
        // or changed.
        return projectParameter;
    }

    /// <summary>
    /// Applies stored parameter records to the device's parameter tree, one level of subparameters
    /// deep. Parameters with no matching record keep their current state.
    /// </summary>
    private void LoadParameters(NodeInfo_ECAT_DeviceBase nodeInfo, List<ProjectParameter> projectParameterList)
    {
        foreach (ParameterInfo parameter in nodeInfo.Parameter.ParameterList)
        {
            ProjectParameter loadedParameter = null;

            if (!parameter.IsSlotParameter)
            {
                // A non-slot parameter is matched by index and subindex only. The stored SlotIndex
                // is not checked, and the first matching record wins.
                loadedParameter = projectParameterList.FirstOrDefault(x =>
                    x.Index == parameter.Index &&
                    x.SubIndex == parameter.SubIndex); //手動新增的物件必須檢查是否為Slot物件
            }
            else
            {
                // A slot parameter must also match the stored slot, so the same object in
                // different module slots restores separately.
                loadedParameter = projectParameterList.FirstOrDefault(x =>
                    x.Index == parameter.Index &&
                    x.SubIndex == parameter.SubIndex &&
                    x.SlotIndex == parameter.SlotIndex);
            }

            if (loadedParameter is not null)
            {
                // The enabled flag is always restored from a matched record, even when no value is
                // applied.
                parameter.IsEnabled = loadedParameter.IsEnabled == 1;

                // An empty stored array means the saved array equaled the default, so the current
                // array is left as it is.
                if (parameter.Info.InfoType == ObjectDataType.Array)
                {
                    if (loadedParameter.ArrayValue.Any())
                    {
                        //先確定loadedParameter的ArrayValue有值才Assign
                        parameter.ArrayValue = loadedParameter.ArrayValue;
                    }
                }
                else
                {
                    // A null stored value means the saved value equaled the default or the
                    // parameter is read-only. In that case the current value is kept.
                    if (loadedParameter.Value is not null)
                    {
                        //先確定loadedParameter的Value有值才Assign,因為可能從加密載入時loadedParameter為null但不是異常狀況
                        parameter.Value = loadedParameter.Value;
                    }
                }
            }

            // Subparameters are matched the same way as their parent, against the same flat record
            // list.
            foreach (ParameterInfo subParameter in parameter.ParameterSubInfo)
            {
                ProjectParameter loadedSubParameter = null;

                if (!subParameter.IsSlotParameter)
                {
                    loadedSubParameter = projectParameterList.FirstOrDefault(x =>
                        x.Index == subParameter.Index &&
                        x.SubIndex == subParameter.SubIndex); //手動新增的物件必須檢查是否為Slot物件
                }
                else
                {
                    loadedSubParameter = projectParameterList.FirstOrDefault(x =>
                        x.Index == subParameter.Index &&
                        x.SubIndex == subParameter.SubIndex &&
                        x.SlotIndex == subParameter.SlotIndex);
                }

                if (loadedSubParameter != null)
                {
                    subParameter.IsEnabled = loadedSubParameter.IsEnabled == 1;

                    if (subParameter.Info.InfoType == ObjectDataType.Array)
                    {
                        if (loadedSubParameter.ArrayValue.Any())
                        {
                            //先確定loadedParameter的ArrayValue有值才Assign
                            subParameter.ArrayValue = loadedSubParameter.ArrayValue;
                        }
                    }
                    else
                    {
                        if (loadedSubParameter.Value is not null)
                        {
                            //先確定loadedParameter的Value有值才Assign,因為可能從加密載入時loadedParameter為null但不是異常狀況
                            subParameter.Value = loadedSubParameter.Value;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds RxPDO and TxPDO lists from an INI file. The Device section names the PDO sections,
    /// and each PDO section names its entry sections. A list whose section key is missing is left
    /// untouched. A null INI resets both lists to default instead.
    /// </summary>
    private void LoadLegacyPdoMapping(NodeInfo_ECAT_DeviceBase deviceBase, Ini nodeIniData)
    {
        // Parses one direction's PDO sections and adds them to the device in one batch. It reads
        // from nodeIniData captured from the enclosing method, which is checked for null before
        // this runs.
        void ParsePdoFromIni(PdoMappingType mappingType, IEnumerable<string> pdoSections)
        {
            // Sizes the list to the number of section names. Skipped sections leave that capacity
            // unused.
            var result = new List<PdoInfo>(pdoSections.Count());
            
            foreach (var pdoSection in pdoSections)
            {
                if (string.IsNullOrWhiteSpace(pdoSection))
                    continue;
                
                // A section with no Index, or a negative one, is skipped entirely, and its entries
                // are never read.
                int index = nodeIniData.ReadInteger(pdoSection, "Index",-1);
                if (index < 0)
                    continue;
                
                //-----只在舊格式中讀此欄位,用以判斷是否為新舊格式-----
                string symbolString = nodeIniData.ReadString(pdoSection, "Symbol", string.Empty);
                // Remove is tested first, then Edit, then Add. A missing or unrecognised Symbol
                // keeps NativeNoChange.
                PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol modifySymbol = PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.NativeNoChange;

                if (symbolString.Contains("Remove"))
                {
                    modifySymbol = PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.Remove;
                }
                else if (symbolString.Contains("Edit"))
                {
                    modifySymbol = PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.Edit;
                }
                else if(symbolString.Contains("Add"))
                {
                    modifySymbol = PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.Add;
                }
                //-----只在舊格式中讀此欄位,用以判斷是否為新舊格式-----

                bool isFixed = nodeIniData.ReadInteger(pdoSection, "Fixed", 0) == 1;
                bool isMandatory = nodeIniData.ReadInteger(pdoSection, "Mandatory", 0) == 1;
                // Any non-blank Sm value marks the PDO as depending on a slot. The value itself is
                // not used.
                bool dependsOnSlot = !string.IsNullOrWhiteSpace(nodeIniData.ReadString(pdoSection, "Sm", string.Empty));
                string pdoName = nodeIniData.ReadString(pdoSection, "Name", string.Empty).Trim();
                string[] excludes = nodeIniData.ReadString(pdoSection, "Exclude", string.Empty).Split(',');
                List<ulong> excludeList = new List<ulong>();
                foreach (string exclude in excludes)
                {
                    // ulong.TryParse with default styles accepts only decimal digits, with
                    // optional sign and surrounding whitespace. An exclude written with a 0x
                    // prefix, or left empty, is dropped without error.
                    if (ulong.TryParse(exclude, out var parsedValue))
                    {
                        excludeList.Add(parsedValue);
                    }
                }

                List<PdoEntryInfo> pdoEntries;
                {
                    // The entry section names are a comma-separated list. Blank names and entries
                    // that fail ParseEntry are skipped, so a PDO can end up with no entries.
                    string[] pdoEntrySections = nodeIniData.ReadString(pdoSection, "EntrySections", string.Empty)
                        .Split(',');
                    pdoEntries = new List<PdoEntryInfo>();
                    foreach (string entrySection in pdoEntrySections)
                    {
                        if(string.IsNullOrWhiteSpace(entrySection))
                            continue;
                        
                        PdoEntryInfo info = ParseEntry(entrySection);
                        if(info is not null)
                            pdoEntries.Add(info);
                    }
                }

                uint? slot = null;

                // The slot number is taken from the PDO name. For example, "Module 3
                // (Axis).Inputs" gives slot 3. Names without that prefix leave slot null.
                Match match = Regex.Match(pdoName, @"^Module (\d+) \(.+\)\.");
                if (match.Success)
                {
                    slot = uint.Parse(match.Groups[1].Value);
                }

                // Each PDO gets a fresh Guid on every load, so identity is not kept between loads.
                PdoInfo pdoInfo = new PdoInfo(
                    mappingType,
                    Guid.NewGuid(),
                    modifySymbol,//根據舊格式定義來轉換用,但舊格式該欄位限制使用NoChange,因此實際上使用時以新格式重新計算為準
                    (ulong)index,
                    pdoName,
                    excludeList,
                    pdoEntries,
                    isMandatory,
                    isFixed,
                    slot,
                    dependsOnSlot,
                    null); 
                
                result.Add(pdoInfo);
            }

            // The whole list is added at once, after all sections are parsed.
            deviceBase.PdoMappingImpl.AddPdos(mappingType, result, false);

            // Builds one PDO entry from its INI section. It returns null when Index, SubIndex or
            // BitLen is missing or negative. Zero is accepted for all three.
            PdoEntryInfo ParseEntry(string entrySection)
            {
                int index = nodeIniData.ReadInteger(entrySection, "Index",-1);
                if (index < 0)
                {
                    return null;
                }
                
                int subIndex = nodeIniData.ReadInteger(entrySection, "SubIndex",-1);
                if (subIndex < 0)
                {
                    return null;
                }
                
                int bitLen = nodeIniData.ReadInteger(entrySection, "BitLen",-1);
                if (bitLen < 0)
                {
                    return null;
                }
                
                string name = nodeIniData.ReadString(entrySection, "Name", string.Empty);

                // A missing, blank or "-" DataType becomes "BIT".
                string dataType = nodeIniData.ReadString(entrySection, "DataType", "BIT").Trim();
                if (string.IsNullOrWhiteSpace(dataType) || dataType == "-")
                {
                    dataType = "BIT";
                }
                
                //-----只在舊格式中讀此欄位,用以判斷是否為新舊格式-----
                string symbolString = nodeIniData.ReadString(entrySection, "Symbol", "Edit").Trim();
                // Unlike the PDO-level read, a missing Symbol defaults to "Edit" here, so an entry
                // without the key is read as Edit rather than NativeNoChange.
                PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol modifySymbol = PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.NativeNoChange;

                if (symbolString.Contains("Remove"))
                {
                    modifySymbol = PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.Remove;
                }
                else if (symbolString.Contains("Edit"))
                {
                    modifySymbol = PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.Edit;
                }
                else if(symbolString.Contains("Add"))
                {
                    modifySymbol = PelreLin.DranoVel.Network.EtherCAT.Pdo.ModifySymbol.Add;
                }
                //-----只在舊格式中讀此欄位,用以判斷是否為新舊格式-----
                
                string comment = nodeIniData.ReadString(entrySection, "Comment",string.Empty).Trim();

                // Entries read from INI are never marked fixed, whatever the section holds. The
                // name is not trimmed, but the data type and comment are.
                PdoEntryInfo info = new PdoEntryInfo
                (
                    Guid.NewGuid(),
                    modifySymbol,//根據舊格式定義來轉換用,但舊格式該欄位限制使用NoChange,因此實際上使用時以新格式重新計算為準
                    name,
                    comment,
                    false,
                    (ulong)index,
                    (uint)subIndex,
                    bitLen,
                    dataType
                );
                return info;
            }
        }

        // Without INI data, both PDO directions go back to their defaults.
        if (nodeIniData is null)
        {
            deviceBase.PdoMappingImpl.ResetToDefault(PdoMappingType.TxOrRxPdo); 
            return;
        }
        
        if (nodeIniData.HasKeyUnderSection("Device", "RxPdoSections"))
        {
            // The list is cleared only when the key exists. An empty key still clears it, because
            // splitting "" gives one blank name, which is skipped.
            deviceBase.PdoMappingImpl.RxPdos.Clear();
            string[] sections = nodeIniData.ReadString("Device", "RxPdoSections", string.Empty)
                .Split(',');
            ParsePdoFromIni(PdoMappingType.RxPdo, sections);
        }

        // TxPDOs follow the same rule as RxPDOs and are handled independently, so either list can
        // be replaced while the other is kept.
        if (nodeIniData.HasKeyUnderSection("Device", "TxPdoSections"))
        {
            deviceBase.PdoMappingImpl.TxPdos.Clear();
            string[] sections = nodeIniData.ReadString("Device", "TxPdoSections", string.Empty)
                .Split(',');
            ParsePdoFromIni(PdoMappingType.TxPdo, sections);
        }
    }

    /// <summary>
    /// Snapshots the device's current RxPDO and TxPDO lists into a new project record, in list
    /// order, with their entries in order.
    /// </summary>
    private ProjectPdoMapping GetProjectPdoMapping(NodeInfo_ECAT_DeviceBase nodeInfo)
    {
        // Copies each PDO and its entries field by field into new project objects. The Guid is not
        // copied, but IsAssigned and the slot dependency are.
        void Convert(ICollection<ProjectPdoInfo> dst, ICollection<PdoInfo> src)
        {
            foreach (var sourcePdo in src)
            {
                // Enum values are mapped through EnumConverter, and the excludes are copied into a
                // new list.
                ProjectPdoInfo targetPdo
                    = new ProjectPdoInfo()
                {
                    MappingType = PelreLin.DranoVel.Network.EtherCAT.Pdo.EnumConverter.ConvertType(sourcePdo.MappingType),
                    IsAssigned  = sourcePdo.IsAssigned,
                    ModifySymbol = PelreLin.DranoVel.Network.EtherCAT.Pdo.EnumConverter.ConvertModifySymbol(sourcePdo.ModifySymbol),
                    Index = sourcePdo.Index,
                    Name = sourcePdo.Name,
                    Excludes = sourcePdo.Excludes.ToList(),
                    Mandatory = sourcePdo.Mandatory,
                    Fixed = sourcePdo.Fixed,
                    DependingSlotIndex = sourcePdo.DependingSlotIndex,
                };
                // Entry order is preserved, since the project record keeps entries in the same
                // sequence as the device.
                foreach (var sourcePdoEntry in sourcePdo.PdoEntries)
                {
                    var targetPdoEntry = new ProjectPdoEntryInfo()
                    {
                        ModifySymbol = PelreLin.DranoVel.Network.EtherCAT.Pdo.EnumConverter.ConvertModifySymbol(sourcePdoEntry.ModifySymbol),
                        Name = sourcePdoEntry.Name,
                        Comment = sourcePdoEntry.Comment,
                        Index = sourcePdoEntry.Index,
                        Subindex = sourcePdoEntry.Subindex,
                        Fixed = sourcePdoEntry.Fixed,
                        BitLen = sourcePdoEntry.BitLen,
                        Datatype = sourcePdoEntry.Datatype,
                    };
                    targetPdo.PdoEntries.Add(targetPdoEntry);
                }
                dst.Add(targetPdo);
            }
        }

        // Rx is converted before Tx. Each direction goes into its own collection, so the order
        // between them does not affect the result.
        var projectPdoMapping = new ProjectPdoMapping();
        Convert(projectPdoMapping.RxPdos, nodeInfo.PdoMappingImpl.RxPdos);
        Convert(projectPdoMapping.TxPdos, nodeInfo.PdoMappingImpl.TxPdos);
        return projectPdoMapping;
    }
}
