/*
 * Moves EtherCAT node parameter, PDO mapping and init command state between the live node objects
 * and project-file records, and also reads the older INI node format. For parameters,
 * GetProjectParameter reduces one ParameterInfo to a ProjectParameter that holds only what differs
 * from the defaults, and LoadParameters writes such records back onto a node's parameters and
 * sub-parameters. For PDOs, GetProjectPdoMapping copies the node's Rx and Tx lists into project
 * DTOs, and LoadPdoMapping hands a project mapping to the node. The legacy loaders follow
 * comma-separated section lists stored under keys of the INI "Device" section. For init commands,
 * hex data goes through StringToByteArray, BeforeConnvertData and GetValueFromDataType into typed
 * text. No fields are shared; every method works only on the node and data it is passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherCAT.InitCommand;
using SolsaVel.Network.EtherCAT.Pdo;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using ModifySymbol = SolsaVel.ProjectFile.V0008.ModifySymbol;

namespace SolsaVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        #region Method
        /// <summary>
        /// Builds the project record for one parameter, or returns null when nothing needs saving.
        /// Values equal to their defaults are left out (Value null, ArrayValue empty), so the
        /// record carries only the enabled flag and real changes.
        /// </summary>
        private ProjectParameter GetProjectParameter(ParameterInfo parameterInfo)
        {
            // A parameter with undefined access that is also disabled has nothing to persist. An
            // enabled one with undefined access still gets a record so that its enabled state is
            // kept.
            if (parameterInfo.FlagAccess == AccessType.Undefined && parameterInfo.IsEnabled == false)
            {
                return null;
            }

            var paramProject = new ProjectParameter();

            paramProject.Index = parameterInfo.Index;
            paramProject.SubIndex = parameterInfo.SubIndex;
            // Non-slot parameters store -1 as the slot index. LoadParameters ignores the slot when
            // matching those, so -1 only marks "no slot".
            paramProject.SlotIndex = parameterInfo.IsSlotParameter
                ? (int)parameterInfo.SlotIndex
                : -1;

            // The project format stores the flag as an integer. LoadParameters treats 1 as enabled
            // and any other value as disabled.
            paramProject.IsEnabled = parameterInfo.IsEnabled ? 1 : 0;

            // Undefined access means there is no value to compare against a default, so both value
            // fields are cleared and only the flag is saved.
            if (parameterInfo.FlagAccess == AccessType.Undefined)
            {
                paramProject.Value = null;
                paramProject.ArrayValue.Clear();
            }
            else
            {
                // Array parameters are compared as whole strings. Current and default elements are
                // rendered the same way and then joined, and the stored array is written only when
                // the two strings differ.
                if (parameterInfo.Info.InfoType == ObjectDataType.Array)
                {
                    // ArrayValue
                    var valueSB = string.Empty;
                    // Each element in key order becomes "0x" plus its upper-cased hex text and a
                    // space, or "- " when it is blank or cannot be converted. For example, an
                    // element whose hex text is 1f followed by a blank element gives "0x1F -" once
                    // the trailing space is trimmed.
                    if (parameterInfo.Info.ArrayElementCount > 0)
                    {
                        foreach (var keyPair in parameterInfo.ArrayValue.OrderBy(x => x.Key))
                        {
                            var i = keyPair.Key;
                            if (string.IsNullOrEmpty(parameterInfo.ArrayValue[i]))
                            {
                                valueSB += "- ";
                                continue;
                            }

                            var result = parameterInfo.GetArrayDisplayValue(
                                i,
                                parameterInfo.ArrayValue[i],
                                SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);

                            if (result.Result == false)
                            {
                                valueSB += "- ";
                                continue;
                            }

                            valueSB += "0x" + result.ReturnValue.ToUpperInvariant() + " ";
                        }

                        // Remove last empty string
                        valueSB = valueSB.Substring(0, valueSB.Length - 1);
                    }

                    // Default ArrayValue
                    var defaultValueSB = string.Empty;
                    // This loops over the same keys as the current-value pass, so position k of
                    // both strings refers to the same element. The default is fetched as decimal
                    // and then rendered as hex, the same way as the current value.
                    if (parameterInfo.Info.ArrayElementCount > 0)
                    {
                        foreach (var keyPair in parameterInfo.ArrayValue.OrderBy(x => x.Key))
                        {
                            var i = keyPair.Key;

                            var defaultValue = parameterInfo.GetArrayDefaultValue(
                                i,
                                SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);

                            if (string.IsNullOrEmpty(defaultValue))
                            {
                                defaultValueSB += "- ";
                                continue;
                            }

                            var result = parameterInfo.GetArrayDisplayValue(
                                i,
                                defaultValue,
                                SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);

                            if (result.Result == false)
                            {
                                defaultValueSB += "- ";
                                continue;
                            }

                            defaultValueSB += "0x" + result.ReturnValue.ToUpperInvariant() + " ";
                        }

                        // Remove last empty string
                        defaultValueSB = defaultValueSB.Substring(0, defaultValueSB.Length - 1);
                    }

                    // When any element differs, every key in ArrayIndexInfo is copied from the
                    // current ArrayValue, not only the changed ones. The whole array is then
                    // restored together on load.
                    if (valueSB != defaultValueSB)
                    {
                        foreach (var i in parameterInfo.Info.ArrayIndexInfo)
                        {
                            paramProject.ArrayValue.Add(i.Key, parameterInfo.ArrayValue[i.Key]);
                        }
                    }
                    else
                    {
                        paramProject.ArrayValue.Clear();
                    }

                    // Arrays keep their data in ArrayValue only. Value stays null so that
                    // LoadParameters does not treat the record as a scalar.
                    paramProject.Value = null;
                }
                else
                {
                    // An exact text match with the default is accepted at once. Otherwise both
                    // sides are rendered as hex, so texts that encode the same number count as
                    // default and are not stored. If both conversions fail, both sides are null
                    // and the value is also not stored.
                    if (parameterInfo.Value == parameterInfo.Info.DefaultValue)
                    {
                        paramProject.Value = null;
                    }
                    else
                    {
                        var conversionResultItem = parameterInfo.GetDisplayValue(
                            parameterInfo.Value,
                            SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);
                        var value = conversionResultItem.Result ? conversionResultItem.ReturnValue : null;
                        conversionResultItem = parameterInfo.GetDisplayValue(
                            parameterInfo.Info.DefaultValue,
                            SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Hex);
                        var defaultValue = conversionResultItem.Result ? conversionResultItem.ReturnValue : null;
                        if (value != defaultValue)
                        {
                            paramProject.Value = parameterInfo.Value;
                        }
                    }

                    // A scalar record never carries array data, even if the ArrayValue collection
                    // had entries before.
                    paramProject.ArrayValue.Clear();
                }

                // A disabled parameter with no stored change produces no record. The project
                // therefore holds only enabled or modified parameters.
                if (parameterInfo.IsEnabled == false &&
                    paramProject.Value == null &&
                    paramProject.ArrayValue.Any() == false)
                {
                    return null;
                }
            }

            return paramProject;
        }

        /// <summary>
        /// Applies saved records to a node: each parameter and each of its sub-parameters is
        /// matched by Index and SubIndex, plus SlotIndex for slot parameters. If several records
        /// match, the first one in the list wins.
        /// </summary>
        private void LoadParameters(NodeInfo_ECAT_DeviceBase nodeInfo, List<ProjectParameter> projectParameterList)
        {
            foreach (var parameter in nodeInfo.Parameter.ParameterList)
            {
                ProjectParameter paramProject = null;
                if (!parameter.IsSlotParameter)
                {

                    paramProject = projectParameterList.FirstOrDefault(x => x.Index == parameter.Index
                                                                            && x.SubIndex == parameter.SubIndex);
                }
                else
                {
                    paramProject = projectParameterList.FirstOrDefault(x => x.Index == parameter.Index
                                                                            && x.SubIndex == parameter.SubIndex
                                                                            && x.SlotIndex == parameter.SlotIndex);
                }

                // Without a record the parameter keeps its current state. Even with a record, a
                // null Value or empty ArrayValue leaves the current value as it is, because
                // GetProjectParameter writes those when the value equals the default.
                if (paramProject is not null)
                {
                    parameter.IsEnabled = paramProject.IsEnabled == 1 ? true : false;
                    if (parameter.Info.InfoType == ObjectDataType.Array)
                    {
                        if (paramProject.ArrayValue.Any())
                        {
                            parameter.ArrayValue = paramProject.ArrayValue;
                        }
                    }
                    else
                    {
                        if (paramProject.Value != null)
                        {
                            parameter.Value = paramProject.Value;
                        }
                    }
                }

                // Sub-parameters are searched even when the parent had no record, because
                // GetProjectParameter saves each one separately by its own index and subindex.
                foreach (var subParameter in parameter.ParameterSubInfo)
                {
                    ProjectParameter subParamProject = null;
                    if (!subParameter.IsSlotParameter)
                    {

                        subParamProject = projectParameterList.FirstOrDefault(x => x.Index == subParameter.Index
                                                                                   && x.SubIndex ==
                                                                                   subParameter.SubIndex);
                    }
                    else
                    {
                        subParamProject =
                            projectParameterList.FirstOrDefault(x => x.Index == subParameter.Index
                                                                     && x.SubIndex == subParameter.SubIndex
                                                                     && x.SlotIndex == subParameter.SlotIndex);
                    }

                    if (subParamProject is null)
                    {
                        continue;
                    }

                    subParameter.IsEnabled = subParamProject.IsEnabled == 1 ? true : false;

                    if (subParameter.Info.InfoType == ObjectDataType.Array)
                    {
                        if (subParamProject.ArrayValue.Any())
                        {
                            subParameter.ArrayValue = subParamProject.ArrayValue;
                        }
                    }
                    else
                    {
                        if (subParamProject.Value != null)
                        {
                            subParameter.Value = subParamProject.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the node's Rx and Tx PDO lists from INI sections. The Device keys RxPdoSections
        /// and TxPdoSections hold comma-separated names of PDO sections, and each PDO section's
        /// EntrySections key names its entry sections.
        /// </summary>
        private void LoadLegacyPdoMapping(NodeInfo_ECAT_DeviceBase deviceBase, Ini nodeIniData)
        {
            // Parses one direction and hands the whole list to the node in a single AddPdos call.
            // A section that is blank or has no non-negative Index is skipped.
            void ParsePdoFromIni(SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType mappingType,
                IEnumerable<string> pdoSections)
            {
                List<PdoInfo> resultPdoList = new List<PdoInfo>(pdoSections.Count());
                foreach (var pdoSection in pdoSections)
                {
                    if (string.IsNullOrWhiteSpace(pdoSection))
                    {
                        continue;
                    }

                    var index = nodeIniData.ReadInteger(pdoSection, "Index", -1);
                    if (index < 0)
                    {
                        continue;
                    }

                    var symbol = nodeIniData.ReadString(pdoSection, "Symbol", string.Empty);
                    // Substrings are tested in the order Remove, Edit, Add, so a symbol containing
                    // more than one of them takes the first match. A PDO with no Symbol key stays
                    // NativeNoChange.
                    var modifySymbol = Pdo.ModifySymbol.NativeNoChange;
                    if (symbol.Contains("Remove"))
                    {
                        modifySymbol = Pdo.ModifySymbol.Remove;
                    }
                    else if (symbol.Contains("Edit"))
                    {
                        modifySymbol = Pdo.ModifySymbol.Edit;
                    }
                    else if (symbol.Contains("Add"))
                    {
                        modifySymbol = Pdo.ModifySymbol.Add;
                    }

                    // Only the integer 1 means true for Fixed and Mandatory. A PDO counts as
                    // assigned when its Sm key has any non-blank text.
                    var fixedMapping = nodeIniData.ReadInteger(pdoSection, "Fixed", 0) == 1;
                    var mandatory = nodeIniData.ReadInteger(pdoSection, "Mandatory", 0) == 1;
                    var assigned = !string.IsNullOrWhiteSpace(nodeIniData.ReadString(pdoSection, "Sm", string.Empty));
                    var chineseName =
                        nodeIniData.ReadString(pdoSection, "Name", string.Empty).Trim();

                    // Exclude values are parsed as plain decimal ulongs, and anything that does
                    // not parse is dropped. For example, "6656,x,6657" gives [6656, 6657].
                    var excludeCsv = nodeIniData.ReadString(pdoSection, "Exclude", string.Empty).Split(',');
                    List<ulong> excludes = new List<ulong>();
                    foreach (var exclude in excludeCsv)
                    {
                        if (ulong.TryParse(exclude, out var excludeLong))
                        {
                            excludes.Add(excludeLong);
                        }
                    }

                    // Each listed entry section is parsed with ParseEntry. Entries it rejects are
                    // left out, and the PDO itself is still kept.
                    var entrySectionCsv =
                        nodeIniData.ReadString(pdoSection, "EntrySections", string.Empty).Split(',');
                    List<PdoEntryInfo> pdoEntries = new List<PdoEntryInfo>();
                    foreach (string entrySection in entrySectionCsv)
                    {
                        if (string.IsNullOrWhiteSpace(entrySection))
                        {
                            continue;
                        }

                        var parseEntryInfo = ParseEntry(entrySection);
                        if (parseEntryInfo != null)
                        {
                            pdoEntries.Add(parseEntryInfo);
                        }
                    }

                    // A name such as "Module 3 (Inputs).x" ties the PDO to slot 3. Names without
                    // that prefix get no depending slot.
                    uint? dependingSlotIndex = null;
                    var dependingSlotMatch =
                        Regex.Match(chineseName, @"^Module (\d+) \(.+\)\.");
                    if (dependingSlotMatch.Success)
                    {
                        dependingSlotIndex = uint.Parse(dependingSlotMatch.Groups[1].Value);
                    }

                    // Each PDO gets a fresh Guid, so identities differ every time the same INI is
                    // loaded.
                    var pdoInfo = new PdoInfo(
                        mappingType,
                        Guid.NewGuid(),
                        modifySymbol,
                        (ulong)index,
                        chineseName,
                        excludes,
                        pdoEntries,
                        mandatory,
                        fixedMapping,
                        dependingSlotIndex,
                        assigned,
                        null);
                    resultPdoList.Add(pdoInfo);
                }

                deviceBase.PdoMappingImpl.AddPdos(mappingType, resultPdoList, false);
            }

            // Reads one PDO entry and returns null when Index, SubIndex or BitLen is missing or
            // negative. The default of -1 is what makes a missing key fail these checks.
            PdoEntryInfo ParseEntry(string entrySection)
            {
                var index = nodeIniData.ReadInteger(entrySection, "Index", -1);
                if (index < 0)
                {
                    return null;
                }

                var subIndex = nodeIniData.ReadInteger(entrySection, "SubIndex", -1);
                if (subIndex < 0)
                {
                    return null;
                }

                var bitLen = nodeIniData.ReadInteger(entrySection, "BitLen", -1);
                if (bitLen < 0)
                {
                    return null;
                }

                var name = nodeIniData.ReadString(entrySection, "Name", string.Empty);
                // A missing, blank or "-" data type is normalised to "BIT".
                var dataType = nodeIniData.ReadString(entrySection, "DataType", "BIT").Trim();
                if (string.IsNullOrWhiteSpace(dataType) || dataType == "-")
                {
                    dataType = "BIT";
                }

                // Unlike PDO sections, an entry with no Symbol key defaults to "Edit" and so
                // becomes ModifySymbol.Edit.
                var symbol = nodeIniData.ReadString(entrySection, "Symbol", "Edit").Trim();
                var modifySymbol = Pdo.ModifySymbol.NativeNoChange;
                if (symbol.Contains("Remove"))
                {
                    modifySymbol = Pdo.ModifySymbol.Remove;
                }
                else if (symbol.Contains("Edit"))
                {
                    modifySymbol = Pdo.ModifySymbol.Edit;
                }
                else if (symbol.Contains("Add"))
                {
                    modifySymbol = Pdo.ModifySymbol.Add;
                }

                var comment = nodeIniData.ReadString(entrySection, "Comment", string.Empty).Trim();
                return new PdoEntryInfo(
                    Guid.NewGuid(),
                    modifySymbol,
                    name,
                    comment,
                    false,
                    (ulong)index,
                    (uint)subIndex,
                    bitLen,
                    dataType);
            }
#region PDO Legacy init
            // With no INI data the node's mapping is reset to its defaults for both directions,
            // passing on whether detail-change notifications may fire.
            if (nodeIniData is null)
            {
                deviceBase.PdoMappingImpl.ResetToDefault(
                    SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.TxOrRxPdo, AllowTriggerSlaveDetailedChanged);
                return;
            }

            // parse Rx pdo
            if (nodeIniData.HasKeyUnderSection("Device", "RxPdoSections"))
            {
                // A direction is cleared and refilled only when its key exists. A direction whose
                // key is missing keeps its current PDOs untouched.
                deviceBase.PdoMappingImpl.RxPdos.Clear();
                var rxPdoSectionCsv = nodeIniData.ReadString("Device", "RxPdoSections", string.Empty).Split(',');
                ParsePdoFromIni(SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.RxPdo, rxPdoSectionCsv);
            }

            // parse Tx Pdo
            if (nodeIniData.HasKeyUnderSection("Device", "TxPdoSections"))
            {
                deviceBase.PdoMappingImpl.TxPdos.Clear();
                var txPdoSectionCsv = nodeIniData.ReadString("Device", "TxPdoSections", string.Empty).Split(',');
                ParsePdoFromIni(SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType.TxPdo, txPdoSectionCsv);
            }
#endregion
        }

        /// <summary>
        /// Copies the node's Rx and Tx PDOs and their entries into project DTOs, converting enum
        /// types through EnumConverter. The Guids are not copied, so LoadLegacyPdoMapping and the
        /// node's LoadFrom create or keep identities on their own side.
        /// </summary>
        private ProjectPdoMapping GetProjectPdoMapping(NodeInfo_ECAT_DeviceBase nodeInfo)
        {
            void Convert(ICollection<ProjectPdoInfo> dst, ICollection<PdoInfo> src)
            {
                foreach (var sPdoInfo in src)
                {
                    var dPdoInfo = new ProjectPdoInfo()
                    {
                        MappingType = Pdo.EnumConverter.ConvertType(sPdoInfo.MappingType),
                        IsAssigned = sPdoInfo.IsAssigned,
                        ModifySymbol =
                            Pdo.EnumConverter.ConvertModifySymbol(sPdoInfo.ModifySymbol),
                        Index = sPdoInfo.Index,
                        Name = sPdoInfo.Name,
                        Excludes = sPdoInfo.Excludes.ToList(),
                        Mandatory = sPdoInfo.Mandatory,
                        Fixed = sPdoInfo.Fixed,
                        DependingSlotIndex = sPdoInfo.DependingSlotIndex
                    };
                    foreach (var sPdoEntryInfo in sPdoInfo.PdoEntries)
                    {
                        var dPdoEntryInfo = new ProjectPdoEntryInfo()
                        {
                            ModifySymbol =
                                Pdo.EnumConverter.ConvertModifySymbol(sPdoEntryInfo.ModifySymbol),
                            Name = sPdoEntryInfo.Name,
                            Comment = sPdoEntryInfo.Comment,
                            Index = sPdoEntryInfo.Index,
                            Subindex = sPdoEntryInfo.Subindex,
                            Fixed = sPdoEntryInfo.Fixed,
                            BitLen = sPdoEntryInfo.BitLen,
                            Datatype = sPdoEntryInfo.Datatype,
                        };
                        dPdoInfo.PdoEntries.Add(dPdoEntryInfo);
                    }

                    dst.Add(dPdoInfo);
                }
            }

            var result = new ProjectPdoMapping();
            Convert(result.RxPdos, nodeInfo.PdoMappingImpl.RxPdos);
            Convert(result.TxPdos, nodeInfo.PdoMappingImpl.TxPdos);
            return result;
        }

        /// <summary>
        /// LoadFrom on the node's mapping implementation does the restore; it is the counterpart of
        /// GetProjectPdoMapping.
        /// </summary>
        private void LoadPdoMapping(NodeInfo_ECAT_DeviceBase nodeInfo, ProjectPdoMapping project)
        {
            nodeInfo.PdoMappingImpl.LoadFrom(project);
        }

        /// <summary>
        /// Replaces the node's init commands with those listed in the Device key InitCmdSections.
        /// If the INI is null or has no such key, the existing commands are kept unchanged.
        /// </summary>
        private void LoadLegacyInitCmd(NodeInfo_ECAT_DeviceBase deviceBase, Ini nodeIniData)
        {
            if (nodeIniData == null || !nodeIniData.HasKeyUnderSection("Device", "InitCmdSections"))
            {
                return;
            }

            deviceBase.InitCommandBehavior.InitCommands.Clear();

            var initCmdSectionCsv = nodeIniData.ReadString("Device", "InitCmdSections", string.Empty).Split(',');

            foreach (var initCmdSection in initCmdSectionCsv)
            {
                if (!string.IsNullOrWhiteSpace(initCmdSection))
                {
                    var symbol = nodeIniData.ReadString(initCmdSection, "Symbol", string.Empty);
                    // Substring matching runs in the order Remove, Edit, Add, as for PDOs, but the
                    // fallback here is ModifySymbol.None.
                    ModifySymbol modifySymbol = ModifySymbol.None;
                    if (symbol.Contains("Remove"))
                    {
                        modifySymbol = ModifySymbol.Remove;
                    }
                    else if (symbol.Contains("Edit"))
                    {
                        modifySymbol = ModifySymbol.Edit;
                    }
                    else if (symbol.Contains("Add"))
                    {
                        modifySymbol = ModifySymbol.Add;
                    }

                    var transitionCsv = nodeIniData.ReadString(initCmdSection, "Transition", string.Empty);
                    var transitionStrings = transitionCsv.Split(',');
                    List<Transition> transitions = new List<Transition>();
                    foreach (var transitionStr in transitionStrings)
                    {
                        if (!string.IsNullOrWhiteSpace(transitionStr))
                        {
                            // Each comma-separated token has to equal a Transition's ENI generator
                            // keyword exactly. Blank tokens are skipped.
                            Transition? transition = EnumExtension.GetEnumList<Transition>().Where(x =>
                                x.GetEniGeneratorKeyword().Equals(transitionStr)).Select(x => (Transition?)x).FirstOrDefault();
                            transitions.Add((Transition)transition!);
                        }
                    }

                    // Index and SubIndex are read as 64-bit values and then narrowed to uint for
                    // the command. A missing Type is treated as "SINT".
                    var index = nodeIniData.ReadInteger64(initCmdSection, "Index", 0);
                    var subIndex = nodeIniData.ReadInteger64(initCmdSection, "SubIndex", 0);
                    var type = nodeIniData.ReadString(initCmdSection, "Type", "SINT");
                    var data = nodeIniData.ReadString(initCmdSection, "Data", string.Empty);
                    // The hex Data is decoded by type and passed on as text. For example, UINT
                    // with data "3412" gives bytes [0x34, 0x12], which reads as 4660 on a
                    // little-endian machine, so "4660" is stored.
                    var value = GetValueFromDataType(type, data);
                    var comment = nodeIniData.ReadString(initCmdSection, "Comment", string.Empty);
                    // The slot is set only when a Slot key exists, so a command without one stays
                    // slot-independent (null).
                    uint? slotIndex = null;
                    if (nodeIniData.HasKeyUnderSection(initCmdSection, "Slot"))
                    {
                        slotIndex = (uint)nodeIniData.ReadInteger(initCmdSection, "Slot", 0);
                    }

                    deviceBase.InitCommandBehavior.CreateInitCmdImplementLoad(
                        modifySymbol,
                        false,
                        transitions,
                        (uint)index,
                        (uint)subIndex,
                        value.ToString(),
                        comment,
                        slotIndex);
                }
            }
        }

        /// <summary>
        /// Turns hex text into a value of the named IEC type by loading the bytes in order as the
        /// least significant bytes first. Known types with no data get fixed fallbacks such as
        /// 0xFF, 0xFFFF, 0x7F or -1. BOOL, unknown types and any exception, such as invalid hex,
        /// return the raw string.
        /// </summary>
        private object GetValueFromDataType(string dataType, string rawData)
        {
            try
            {
                var rawValueByte = StringToByteArray(rawData);
                if (dataType.Equals("USINT") || dataType.Equals("BYTE"))
                {
                    if (rawValueByte != null && rawValueByte.Length >= 1)
                    {
                        return rawValueByte[0];
                    }

                    // Empty data produces an empty byte array, so an empty USINT or BYTE becomes
                    // 0xFF.
                    return (byte)0xFF;
                }
                else if (dataType.Equals("UINT") || dataType.Equals("WORD"))
                {
                    var cv = BeforeConnvertData(2, false, rawValueByte);
                    if (cv != null)
                    {
                        return BitConverter.ToUInt16(cv, 0);
                    }

                    return (UInt16)0xFFFF;
                }
                else if (dataType.Equals("UINT24") || dataType.Equals("UDINT") || dataType.Equals("DWORD"))
                {
                    var cv = BeforeConnvertData(4, false, rawValueByte);
                    if (cv != null)
                    {
                        return BitConverter.ToUInt32(cv, 0);
                    }

                    // UINT24 shares the 4-byte path: three raw bytes are padded with a zero high
                    // byte.
                    return 0xFFFFFFFF;
                }
                else if (dataType.Equals("UINT40") || dataType.Equals("UINT48") || dataType.Equals("UINT56") ||
                         dataType.Equals("ULINT"))
                {
                    var cv = BeforeConnvertData(8, false, rawValueByte);
                    if (cv != null)
                    {
                        return BitConverter.ToUInt64(cv, 0);
                    }

                    return UInt64.MaxValue;
                }
                else if (dataType.Equals("BOOL"))
                {
                    return rawData;
                }
                else if (dataType.Equals("SINT"))
                {
                    if (rawValueByte != null && rawValueByte.Length >= 1)
                    {
                        return (sbyte)rawValueByte[0];
                    }

                    return (SByte)0x7F;
                }
                else if (dataType.Equals("INT"))
                {
                    var cv = BeforeConnvertData(2, true, rawValueByte);
                    if (cv != null)
                    {
                        return BitConverter.ToInt16(cv, 0);
                    }

                    // This fallback is a boxed int rather than a short. LoadLegacyInitCmd uses
                    // only ToString, where both give "-1".
                    return -1;
                }
                else if (dataType.Equals("INT24") || dataType.Equals("DINT"))
                {
                    var cv = BeforeConnvertData(4, true, rawValueByte);
                    if (cv != null)
                    {
                        return BitConverter.ToInt32(cv, 0);
                    }

                    return -1;
                }
                else if (dataType.Equals("INT40") || dataType.Equals("INT48") || dataType.Equals("INT56") ||
                         dataType.Equals("LINT"))
                {
                    var cv = BeforeConnvertData(8, true, rawValueByte);
                    if (cv != null)
                    {
                        return BitConverter.ToInt64(cv, 0);
                    }

                    return -1;
                }
            }
            catch
            {
            }

            return rawData;
        }

        /// <summary>
        /// Parses pairs of hex digits in string order after trimming trailing whitespace. An
        /// odd-length string gets a leading zero, so "ABC" becomes [0x0A, 0xBC]. A non-hex pair
        /// makes Convert.ToByte throw, and GetValueFromDataType catches that.
        /// </summary>
        private byte[] StringToByteArray(string hexStr)
        {
            hexStr = hexStr.TrimEnd(Array.Empty<char>());
            if (hexStr.Length % 2 != 0)
            {
                hexStr = "0" + hexStr;
            }

            var len = hexStr.Length;
            var bytes = new byte[len / 2];
            for (var i = 0; i < len; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hexStr.Substring(i, 2), 16);
            }

            return bytes;
        }

        /// <summary>
        /// Pads or cuts raw bytes to byteLen for BitConverter and returns null for empty input or
        /// widths over 8. When signed is set and the last raw byte has its high bit set, the
        /// padding is 0xFF. For example, DINT "0080" gives [0x00, 0x80, 0xFF, 0xFF], which is
        /// -32768 on little-endian.
        /// </summary>
        private byte[] BeforeConnvertData(uint byteLen, bool signed, byte[] rawValue)
        {
            if (rawValue == null || rawValue.Length < 1 || byteLen > 8)
            {
                return null;
            }

            var newValue = new byte[byteLen];

            if (signed == true)
            {
                if ((rawValue[rawValue.Length - 1] & 0x80) != 0)
                {
                    for (int i = 0; i < byteLen; i++)
                    {
                        newValue[i] = 0xFF;
                    }
                }
            }

            // Raw bytes longer than byteLen are cut to the first byteLen bytes. The sign was
            // already taken from the last raw byte before this copy.
            Buffer.BlockCopy(rawValue, 0, newValue, 0, Math.Min(rawValue.Length, (int)byteLen));
            return newValue;
        }
        #endregion
    }
}
