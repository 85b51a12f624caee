/*
 * Parses the per-firmware-version PLC and VFD blocks under a DDF UserDefine section into PLC and
 * VFD structures, and reports missing mandatory elements and attributes as MyResult failures whose
 * message carries a breadcrumb path. Both readers first pick one version block: an exact FWVer
 * match, or else a walk over the blocks that have children, ordered with CompareVersion. The PLC
 * reader then dispatches each non-empty child section by element name, hands several sections to
 * sibling helpers and parses the rest inline. Only after every section is read does it build the
 * mode list, because that list needs the ParamRW and DataExchange data collected along the way.
 * The LatchedParamMax section writes into the caller's parameter info objects rather than into the
 * returned structure.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DSDFEnum = SolsaVel.Define.Enum;
using CommonIntf = SolsaVel.Common.Interface.DescriptionFile;
using CommonUtil = SolsaVel.Common.Utility;
using DSDFStruct = SolsaVel.DescriptionFile.Structure;
using Structure = SolsaVel.DescriptionFile.Structure;
using DFEnum = SolsaVel.Define.Enum;
using SolsaVel.Define;
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Parser.DDF
{
    public static partial class DdfParser
    {
        #region 共用函式

        /// <summary>
        /// 讀使用者自定義區段中 CPU/ eVFD 使用 - PLC
        /// </summary>
        /// <param name="deviceType">廠牌或是系統辨識 </param>
        /// <param name="xmlElementUserDefinePlc">UserDefine底下的[PLC] </param>
        /// <param name="parameterInfoList">參數清單</param>
        /// <returns></returns>
        private static CommonUtil.MyResult<DSDFStruct.PLC> GetDdfUserDefinePLC(
            string version,
            IEnumerable<IParameterInfo> parameterInfoList,
            RoughProductSeries deviceType,
            DSDFEnum.DetailModuleType prodFuncName,
            bool validateParameterExistence,
            XElement xmlElementUserDefinePlc)
        {
            // Each direct child is one firmware-version block, and each is expected to carry an
            // FWVer attribute because the lookups below read that attribute's Value directly.
            var elements = xmlElementUserDefinePlc.Elements();
            // Equals is an ordinal, case-sensitive match on the whole string, and when several
            // blocks share a version the first one in document order wins.
            var itemWithVersion = elements.FirstOrDefault(x => x.Attribute("FWVer").Value.Equals(version));

            // 沒有對應的Version
            if (itemWithVersion is null || !itemWithVersion.HasElements)
            {
                // The fallback looks only at blocks that have children, kept in document order,
                // and the loop below assumes that order runs from oldest to newest.
                var versionForCompare = elements.Where(x => x.Elements().Any())
                                            .Select(x => x.Attribute("FWVer").Value)
                                            .ToList();

                // Starting from the first populated block means a request older than every block
                // still resolves to the earliest one; at least one block must have children, since
                // First throws on an empty list.
                var tempSelectedVersion = versionForCompare.ToList().First();
                foreach (var v in versionForCompare.ToList())
                {
                    // Reaching a populated block with exactly the requested version stops the walk
                    // without adopting it, so the version chosen so far is kept.
                    if (v == version)
                    {
                        break;
                    }

                    // Versions are compared part by part, numerically where both parts are
                    // numbers, so "10.0" sorts after "9.0". For example, asking for "1.05" with
                    // blocks "1.00", "1.02", "1.10" selects "1.02".
                    if (CompareVersion(v, version) > 0)
                    {
                        break;
                    }

                    // Every populated block that does not sort after the request replaces the
                    // candidate, so the last such block before the first newer one is chosen.
                    tempSelectedVersion = v;
                }

                // For example, a request for "0.9" with blocks "1.0" and "2.0" breaks at once on
                // "1.0" and keeps that starting value, so "1.0" is used.
                version = tempSelectedVersion;
                // The block is looked up again with the chosen version, and the reassigned version
                // also flows into the error prefix, so messages name the block actually read.
                itemWithVersion = elements.FirstOrDefault(x => x.Attribute("FWVer").Value.Equals(version));
            }

            // Every failure below is prefixed with this path, so a caller sees which version block
            // and which section rejected the input.
            var paramErrorMsg = "[UserDefine] -> [PLC] -> version = " + version + " ";

            // These children are the sections of the chosen block, and both the mandatory checks
            // and the dispatch loop walk them.
            var item2Elements = itemWithVersion.Elements();
            // MachineCode and Mode must be present before any section is parsed; Mode has no case
            // in the switch and is read only later by GetModeList.
            var machineCodeElement = item2Elements.FirstOrDefault(x => x.Name == "MachineCode");
            if (machineCodeElement is null)
            {
                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [MachineCode] is mandatory.");
            }

            var modeElement = item2Elements.FirstOrDefault(x => x.Name == "Mode");
            if (modeElement is null)
            {
                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [Mode] is mandatory.");
            }

            // The structure is filled section by section; a section that appears twice overwrites
            // the value set by its first occurrence.
            DSDFStruct.PLC result = new DSDFStruct.PLC();

            foreach (var parent in item2Elements)
            {
                // A section without child elements is skipped entirely, so an empty MachineCode
                // passes the presence check above but leaves result.MachineCode unset.
                if (!parent.HasElements)
                    continue;

                var child = parent.Elements();

                // Most case labels use nameof, so the element name must equal the
                // DdfXmlDescription or IUserDefine member name itself.
                switch (parent.Name.ToString())
                {
                    case nameof(DdfXmlDescription.DataExchange):
                        {
                            // The helper receives only this section's children, and any failure it
                            // reports stops the whole parse with the section name added to the
                            // path.
                            var xmlResult = GetDdfUserDefineDataExchange(child);

                            if (xmlResult.Result == false)
                            {
                                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "->[" + nameof(DdfXmlDescription.DataExchange) + "] " + xmlResult.ErrorMessage);
                            }

                            result.DataExchangeList = xmlResult.ReturnValue;
                        }
                        break;

                    // EDS & ESI - ExternalLink
                    case nameof(DdfXmlDescription.ExternalLink):
                        {
                            //EDS
                            var xmlResult = GetDdfUserDefineExternalLinkEds(child
                                .Where(x => x.Name == nameof(DdfXmlDescription.EDS)));

                            // EDS is checked before ESI is parsed, so an EDS failure returns
                            // without ESI ever being read; children of ExternalLink with other
                            // names are passed to neither helper.
                            if (xmlResult.Result == false)
                            {
                                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.ExternalLink)
                                    + "] ->[" + nameof(DdfXmlDescription.EDS) + "] " + xmlResult.ErrorMessage);
                            }

                            result.EdsList = xmlResult.ReturnValue;

                            //ESI
                            var esiResult = GetDdfUserDefineExternalLinkEsi(child
                                .Where(x => x.Name == nameof(DdfXmlDescription.ESI)));

                            if (esiResult.Result == false)
                            {
                                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.ExternalLink)
                                     + "] ->[" + nameof(DdfXmlDescription.ESI) + "] " + esiResult.ErrorMessage);
                            }

                            result.EsiList = esiResult.ReturnValue;
                        }
                        break;

                    case nameof(DdfXmlDescription.InstallRestrictions):
                        {
                            // The Module and CPU restrictions are independent, and either one may
                            // be absent without an error.
                            var subElement = child.FirstOrDefault(x => x.Name == nameof(DdfXmlDescription.Module));
                            if (subElement is not null)
                            {
                                var inst = new Structure.InstallRestrictions();
                                var xAttr = subElement.Attribute(DdfXmlDescription.Position);
                                if (xAttr is null)
                                {
                                    return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.InstallRestrictions)
                                         + "] ->[" + nameof(DdfXmlDescription.Module) + "] -> \"" + nameof(DdfXmlDescription.Position) + "\" is mandatory");
                                }

                                // int.Parse throws FormatException on non-numeric text, and the
                                // enum cast accepts any integer, including one with no named
                                // member.
                                inst.Position = (DSDFEnum.ModulePosition)int.Parse(xAttr.Value);

                                xAttr = subElement.Attribute(DdfXmlDescription.SupportGroup);
                                if (xAttr is null)
                                {
                                    return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.InstallRestrictions)
                                        + "] ->[" + nameof(DdfXmlDescription.Module) + "] -> \"" + nameof(DdfXmlDescription.SupportGroup) + "\" is mandatory");
                                }

                                inst.SupportGroup = (DSDFEnum.ModuleSupportGroup)int.Parse(xAttr.Value);

                                result.InstallRestrictions = inst;
                            }

                            subElement = child.FirstOrDefault(x => x.Name == nameof(DdfXmlDescription.CPU));
                            // This continue moves straight to the next section, which here has the
                            // same effect as the closing break; with no CPU element,
                            // InstallRestrictionsForCPU stays unset.
                            if (subElement is null) continue;

                            var instCPU = new Structure.InstallRestrictionsForCPU();

                            var xAttr2 = subElement.Attribute(DdfXmlDescription.RSlotCount);
                            if (xAttr2 is null)
                            {
                                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.InstallRestrictions)
                                         + "] ->[" + nameof(DdfXmlDescription.CPU) + "] -> \"" + nameof(DdfXmlDescription.RSlotCount) + "\" is mandatory");
                            }

                            // The attribute must exist but may be blank: "" or "  " gives 0, "4"
                            // gives 4, and any other non-numeric text throws from long.Parse.
                            instCPU.RSlotCount = string.IsNullOrWhiteSpace(xAttr2.Value) ? 0L : long.Parse(xAttr2.Value);

                            xAttr2 = subElement.Attribute(DdfXmlDescription.LSlotCount);
                            if (xAttr2 is null)
                            {
                                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.InstallRestrictions)
                                        + "] ->[" + nameof(DdfXmlDescription.CPU) + "] -> \"" + nameof(DdfXmlDescription.LSlotCount) + "\" is mandatory");
                            }

                            instCPU.LSlotCount = string.IsNullOrWhiteSpace(xAttr2.Value) ? 0L : long.Parse(xAttr2.Value);

                            result.InstallRestrictionsForCPU = instCPU;
                        }
                        break;

                    case nameof(DdfXmlDescription.MachineCode):
                        {
                            // The Module code is required for every module type, and any further
                            // code required depends on prodFuncName.
                            var machineCode = new Structure.MachineCode();

                            var module = child
                                .FirstOrDefault(x => x.Name == nameof(DdfXmlDescription.Module));
                            if (module is null)
                            {
                                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.MachineCode)
                                             + "] ->[" + nameof(DdfXmlDescription.Module) + "] is mandatory");
                            }

                            var xAttr = module.Attribute(DdfXmlDescription.Code);
                            if (xAttr is null)
                            {
                                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.MachineCode)
                                        + "] ->[" + nameof(DdfXmlDescription.Module) + "] -> \"" + nameof(DdfXmlDescription.Code) + "\" is mandatory");
                            }

                            machineCode.ModuleCode = xAttr.Value;

                            // Each module type reads its own extra child element and fills a
                            // different MachineCode property.
                            switch (prodFuncName)
                            {
                                // A CPU module also needs a CPU child with a Code attribute,
                                // stored as CpuCode.
                                case DetailModuleType.CPU:
                                    {
                                        var cpu = child
                                            .FirstOrDefault(x => x.Name == nameof(DdfXmlDescription.CPU));
                                        if (cpu is null)
                                        {
                                            return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.MachineCode)
                                                    + "] ->[" + nameof(DdfXmlDescription.CPU) + "] is mandatory");
                                        }

                                        xAttr = cpu.Attribute(DdfXmlDescription.Code);
                                        if (xAttr is null)
                                        {
                                            return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.MachineCode)
                                                    + "] ->[" + nameof(DdfXmlDescription.Module) + "] -> \"" + nameof(DdfXmlDescription.Code) + "\" is mandatory");
                                        }

                                        machineCode.CpuCode = xAttr.Value;
                                        break;
                                    }
                                // Both main-rack variants read the same MBD child into
                                // MainRackCode.
                                case DetailModuleType.MBD_XD:
                                case DetailModuleType.MBD_Network:
                                    {
                                        var mbd = child
                                            .FirstOrDefault(x => x.Name == nameof(DdfXmlDescription.MBD));
                                        if (mbd is null)
                                        {
                                            return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.MachineCode)
                                                    + "] ->[" + nameof(DdfXmlDescription.MBD) + "] is mandatory");
                                        }

                                        xAttr = mbd.Attribute(DdfXmlDescription.Code);
                                        if (xAttr is null)
                                        {
                                            return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.MachineCode)
                                                    + "] ->[" + nameof(DdfXmlDescription.MBD) + "] -> \"" + nameof(DdfXmlDescription.Code) + "\" is mandatory");
                                        }

                                        machineCode.MainRackCode = xAttr.Value;
                                        break;
                                    }
                                // An extension rack reads its code from the EBD child into
                                // ExtensionRackCode.
                                case DetailModuleType.EBD:
                                    {
                                        var mbd = child
                                            .FirstOrDefault(x => x.Name == nameof(DdfXmlDescription.EBD));
                                        if (mbd is null)
                                        {
                                            return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.MachineCode)
                                                    + "] ->[" + nameof(DdfXmlDescription.EBD) + "] is mandatory");
                                        }

                                        xAttr = mbd.Attribute(DdfXmlDescription.Code);
                                        if (xAttr is null)
                                        {
                                            return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.MachineCode)
                                                    + "] ->[" + nameof(DdfXmlDescription.EBD) + "] -> \"" + nameof(DdfXmlDescription.Code) + "\" is mandatory");
                                        }

                                        machineCode.ExtensionRackCode = xAttr.Value;
                                        break;
                                    }
                                // For the AH series the PWR child is not read or required, so
                                // PowerCode stays unset; module types with no case here set only
                                // ModuleCode.
                                case DetailModuleType.Power:
                                    if (deviceType != RoughProductSeries.AH)
                                    {
                                        var pwr = child
                                            .FirstOrDefault(x => x.Name == nameof(DdfXmlDescription.PWR));
                                        if (pwr is null)
                                        {
                                            return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.MachineCode)
                                                    + "] ->[" + nameof(DdfXmlDescription.PWR) + "] is mandatory");
                                        }

                                        xAttr = pwr.Attribute(DdfXmlDescription.Code);
                                        if (xAttr is null)
                                        {
                                            return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.MachineCode)
                                                    + "] ->[" + nameof(DdfXmlDescription.PWR) + "] -> \"" + nameof(DdfXmlDescription.Code) + "\" is mandatory");
                                        }

                                        machineCode.PowerCode = xAttr.Value;
                                    }
                                    break;
                            }

                            result.MachineCode = machineCode;

                            break;
                        }
                    // This label comes from the IUserDefine interface member name rather than from
                    // DdfXmlDescription.
                    case nameof(CommonIntf.IUserDefine.PurchaseList):
                        {
                            var xmlResult = GetDdfUserDefinePurchaseList(child);

                            if (xmlResult.Result == false)
                            {
                                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(CommonIntf.IUserDefine.PurchaseList) + "] "
                                    + xmlResult.ErrorMessage);
                            }

                            result.PurchaseList = xmlResult.ReturnValue;
                        }
                        break;

                    case nameof(CommonIntf.IUserDefine.ParamComm):
                        {
                            var xmlResult = GetDdfUserDefineParamComm(child);
                            if (xmlResult.Result == false)
                            {
                                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(CommonIntf.IUserDefine.ParamComm) + "] "
                                    + xmlResult.ErrorMessage);
                            }

                            result.ParamComm = xmlResult.ReturnValue;
                        }
                        break;

                    case nameof(DdfXmlDescription.ParamRW):
                        {
                            // ParamRW receives the parameter list and the validation flag, so it
                            // can check entries against known parameters.
                            var xmlResult = GetDdfUserDefineParamRW(child, parameterInfoList, validateParameterExistence);
                            if (xmlResult.Result == false)
                            {
                                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.ParamRW) + "] "
                                        + xmlResult.ErrorMessage);
                            }

                            result.ParamRWList = xmlResult.ReturnValue;
                        }
                        break;

                    case nameof(DdfXmlDescription.LatchedParamMax):
                        {
                            // Each child is expected to be named "Param-N", where N is a parameter
                            // id.
                            foreach (var item in child)
                            {
                                // For example, "Param-12" becomes "12" and parses to 12, while
                                // "Param-x" fails; Replace removes every occurrence of "Param-",
                                // not only a leading one.
                                if (!long.TryParse(item.Name.ToString().Replace("Param-", string.Empty), out long paramId))
                                {
                                    return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.LatchedParamMax)
                                        + "] -> [Param-N] is mandatory.");
                                }

                                // With validation off, only the element names are checked; Max is
                                // neither read nor required.
                                if (validateParameterExistence)
                                {
                                    // Ids with no matching parameter, or matched by an
                                    // IParameterInfo of another type, are skipped without error,
                                    // so Max is mandatory only for matched ParameterInfo entries.
                                    var paraInfo = parameterInfoList.FirstOrDefault(x => x.Id == paramId);
                                    if (paraInfo is not null
                                        && paraInfo is Structure.ParameterInfo pInfo)
                                    {
                                        var xAttr = item.Attribute(DdfXmlDescription.Max);
                                        if (xAttr is null)
                                        {
                                            return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.LatchedParamMax)
                                                + "] -> [Param-N] -> \"" + nameof(DdfXmlDescription.Max) + "\" is mandatory.");
                                        }

                                        // The maximum is written into the object held by
                                        // parameterInfoList, so the caller and any later reader
                                        // sharing that list see the change; it is kept as the raw
                                        // attribute string.
                                        pInfo.RangeMax = xAttr.Value;
                                    }
                                }
                            }
                        }
                        break;

                    case nameof(DdfXmlDescription.Slots):
                        {
                            // The Slots children go to a helper whose list replaces any previous
                            // slot list.
                            var xmlResult = GetDdfUserDefineSlots(child);
                            if (xmlResult.Result == false)
                            {
                                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.Slots) + "] "
                                        + xmlResult.ErrorMessage);
                            }

                            result.SlotList = xmlResult.ReturnValue;
                        }
                        break;

                    case nameof(DdfXmlDescription.MappingRedundant):
                        {
                            // Every child produces an entry whatever its element name, and a
                            // missing attribute simply leaves that field at its default.
                            List<DSDFStruct.MappingRedundant> list = new List<DSDFStruct.MappingRedundant>();

                            foreach (var item in child)
                            {
                                DSDFStruct.MappingRedundant info = new DSDFStruct.MappingRedundant();
                                XAttribute xAttr = item.Attribute(DdfXmlDescription.Id);
                                if (xAttr != null)
                                {
                                    // ushort.Parse throws on non-numeric or out-of-range text, for
                                    // example "70000", instead of returning a failure.
                                    info.Id = ushort.Parse(xAttr.Value);
                                }
                                xAttr = item.Attribute("BackplaneId");
                                if (xAttr != null)
                                {
                                    info.ModuleId = xAttr.Value;
                                }
                                list.Add(info);
                            }

                            result.MappingRedundantList = list;
                        }
                        break;

                    case nameof(DdfXmlDescription.SupportBackplane):
                        {
                            // Entries follow the MappingRedundant pattern, with every attribute
                            // optional and missing ones left at their defaults.
                            List<ISupportBackplane> list = new List<ISupportBackplane>();

                            foreach (var item in child)
                            {
                                Structure.SupportBackplane info = new Structure.SupportBackplane();
                                XAttribute xAttr = item.Attribute(DdfXmlDescription.Id);
                                if (xAttr != null)
                                {
                                    info.Id = ushort.Parse(xAttr.Value);
                                }
                                xAttr = item.Attribute("BackplaneId");
                                if (xAttr != null)
                                {
                                    info.ModuleID = xAttr.Value;
                                }
                                xAttr = item.Attribute(DdfXmlDescription.CommunicationRackId);
                                if (xAttr != null)
                                {
                                    info.CommunicationRackId = xAttr.Value;
                                }
                                xAttr = item.Attribute(DdfXmlDescription.IsDefault);
                                if (xAttr != null)
                                {
                                    // Only the exact text "1" sets the flag, so "true" or "01"
                                    // gives false.
                                    info.IsDefaultBackplane = (xAttr.Value == "1");
                                }
                                xAttr = item.Attribute(DdfXmlDescription.IsMain);
                                if (xAttr != null)
                                {
                                    info.IsMainBackplane = (xAttr.Value == "1");
                                }
                                list.Add(info);
                            }

                            result.SupportBackplaneList = list;
                        }
                        break;

                    case nameof(DdfXmlDescription.SupportPower):
                        {
                            // Each child yields one entry with an optional Id and PowerId.
                            List<ISupportPower> list = new List<ISupportPower>();

                            foreach (var item in child)
                            {
                                Structure.SupportPower info = new Structure.SupportPower();
                                XAttribute xAttr = item.Attribute(DdfXmlDescription.Id);
                                if (xAttr != null)
                                {
                                    info.Id = ushort.Parse(xAttr.Value);
                                }
                                xAttr = item.Attribute("PowerId");
                                if (xAttr != null)
                                {
                                    info.PowerId = xAttr.Value;
                                }
                                list.Add(info);
                            }

                            result.SupportPowerList = list;
                        }
                        break;

                    // This label is the constant's value rather than a nameof, so the element name
                    // must equal whatever DdfXmlDescription.IIoT holds.
                    case DdfXmlDescription.IIoT:
                        {
                            var iiot = new Structure.IIoT();
                            foreach (var item in child)
                            {
                                // Only CSV children are read, and when there are several, the last
                                // one replaces the earlier ones.
                                if (item.Name.ToString() == DdfXmlDescription.CSV)
                                {
                                    var csv = new Structure.CsvInfo();
                                    List<ICsvFileInfo> fileInfoList = new List<ICsvFileInfo>();
                                    foreach (var item1 in item.Elements())
                                    {
                                        var csvFileInfo = new Structure.CsvFileInfo();
                                        XAttribute xAttr = item1.Attribute(DdfXmlDescription.Name);
                                        if (xAttr != null)
                                        {
                                            csvFileInfo.FileName = xAttr.Value;
                                        }
                                        List<ICsvFileItem> fileItemList = new List<ICsvFileItem>();
                                        foreach (var item2 in item1.Elements())
                                        {
                                            var fileItemInfo = new Structure.CsvFileItem();

                                            xAttr = item2.Attribute(DdfXmlDescription.Id);
                                            // Here TryParse is used, so a missing or non-numeric
                                            // Id leaves the default instead of failing or
                                            // throwing.
                                            if (xAttr != null && uint.TryParse(xAttr.Value, out uint iicdId))
                                            {
                                                fileItemInfo.Id = iicdId;
                                            }

                                            xAttr = item2.Attribute("ParamNo");
                                            if (xAttr != null)
                                            {
                                                fileItemInfo.ParamNo = xAttr.Value;
                                            }

                                            fileItemList.Add(fileItemInfo);
                                        }
                                        csvFileInfo.FileItemList = fileItemList;

                                        fileInfoList.Add(csvFileInfo);
                                    }
                                    csv.FileInfoList = fileInfoList;

                                    iiot.CSV = csv;
                                }
                            }

                            // IIoT is assigned even when no CSV child is present, in which case
                            // its CSV property stays unset.
                            result.IIoT = iiot;
                            break;
                        }
                }
            }

            // This runs after the loop because it needs ParamRWList and DataExchangeList, which
            // are filled only while the sections are read; when those sections are absent or
            // empty, their unset values are passed.
            var modeResult = GetModeList(
                item2Elements,
                result.ParamRWList,
                result.DataExchangeList);
            if (modeResult.Result == false)
            {
                return CommonUtil.MyResult<DSDFStruct.PLC>.Failure(paramErrorMsg + "->[" + nameof(DdfXmlDescription.Mode) + "] "
                        + modeResult.ErrorMessage);
            }

            // The mode list is the last field filled, and OK is returned only after every section
            // and the mode list have succeeded.
            result.ModeList = modeResult.ReturnValue;
            return CommonUtil.MyResult<DSDFStruct.PLC>.OK(result);
        }

        /// <summary>
        /// 讀使用者自定義區段中 eVFD 使用 - VFD
        /// </summary>
        /// <param name="deviceType">廠牌或是系統辨識 </param>
        /// <param name="xmlElementUserDefineVfd">UserDefine底下的[VFD] </param>
        /// <param name="parameterInfoList">參數清單</param>
        /// <returns></returns>
        private static CommonUtil.MyResult<DSDFStruct.VFD> GetDdfUserDefineVfd(
            string version,
            IEnumerable<IParameterInfo> parameterInfoList,
            RoughProductSeries deviceType,
            DSDFEnum.DetailModuleType prodFuncName,
            bool validateParameterExistence,
            XElement xmlElementUserDefineVfd)
        {
            // The version selection repeats the PLC reader: an exact FWVer match, otherwise a
            // fallback to the latest block with children that does not sort after the requested
            // version. The same rules for missing attributes, empty sections and version ordering
            // apply.
            var elements = xmlElementUserDefineVfd.Elements();
            var itemWithVersion = elements.FirstOrDefault(x => x.Attribute("FWVer").Value.Equals(version));

            // 沒有對應的Version
            if (itemWithVersion is null || !itemWithVersion.HasElements)
            {
                var versionForCompare = elements.Where(x => x.Elements().Any())
                                            .Select(x => x.Attribute("FWVer").Value)
                                            .ToList();

                var tempSelectedVersion = versionForCompare.ToList().First();
                foreach (var v in versionForCompare.ToList())
                {
                    if (v == version)
                    {
                        break;
                    }

                    if (CompareVersion(v, version) > 0)
                    {
                        break;
                    }

                    tempSelectedVersion = v;
                }

                version = tempSelectedVersion;
                itemWithVersion = elements.FirstOrDefault(x => x.Attribute("FWVer").Value.Equals(version));
            }

            // Unlike the PLC reader, no section here is mandatory, so a block holding only unknown
            // sections still yields an empty VFD.
            var paramErrorMsg = "[UserDefine] -> [VFD] -> version = " + version + " ";

            var item2Elements = itemWithVersion.Elements();

            DSDFStruct.VFD result = new DSDFStruct.VFD();

            foreach (var parent in item2Elements)
            {
                if (!parent.HasElements)
                    continue;

                var child = parent.Elements();

                // ParamRW is the only section this reader recognizes; every other section name is
                // ignored.
                switch (parent.Name.ToString())
                {
                    case nameof(DdfXmlDescription.ParamRW):
                        {
                            // The shared ParamRW helper is called with the same parameter list and
                            // validation flag as in the PLC reader.
                            var xmlResult = GetDdfUserDefineParamRW(child, parameterInfoList, validateParameterExistence);
                            if (xmlResult.Result == false)
                            {
                                return CommonUtil.MyResult<DSDFStruct.VFD>.Failure(paramErrorMsg + "-> [" + nameof(DdfXmlDescription.ParamRW) + "] "
                                        + xmlResult.ErrorMessage);
                            }

                            result.ParamRWList = xmlResult.ReturnValue;
                        }
                        break;
                }
            }

            // Success carries whatever ParamRW produced, and ParamRWList stays unset when that
            // section is absent.
            return CommonUtil.MyResult<DSDFStruct.VFD>.OK(result);
        }

        /// <summary>
        /// Versions are split on dots and compared part by part; only the sign of the result
        /// matters to callers.
        /// </summary>
        private static int CompareVersion(string a, string b)
        {
            var pa = a.Split('.');
            var pb = b.Split('.');
            // The shorter version is padded with "0" parts, so "1.2" and "1.2.0" compare equal.
            for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
            {
                var sa = i < pa.Length ? pa[i] : "0";
                var sb = i < pb.Length ? pb[i] : "0";
                // Both parts numeric gives a numeric comparison; otherwise string.Compare is used,
                // which is culture-sensitive, for example when comparing "1.a" with "1.b".
                int c = long.TryParse(sa, out long na) && long.TryParse(sb, out long nb)
                    ? na.CompareTo(nb)
                    : string.Compare(sa, sb);
                // The first differing part decides the result, and later parts are never examined.
                if (c != 0) return c;
            }
            // Reaching this point means every part matched, including the zero padding.
            return 0;
        }


        #endregion
    }
}
