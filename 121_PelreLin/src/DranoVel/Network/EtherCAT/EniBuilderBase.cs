/*
 * Builds an EtherCAT network configuration on EniFile's device. GenerateEniDevice takes a builder
 * config that holds a master node and a list of slave nodes. It resolves each slave against the
 * ESI device catalogue in EniFile.EsiManager, links the slaves into a topology and applies
 * per-slave edits. It then applies master-level groups, sync unit pairs, trace variables and copy
 * links, and checks the topology. Per-slave work goes through ConfigureSlave, which calls the
 * Parse helpers in a fixed order; each reads string dictionaries through EcEniBuilderConfig, edits
 * the slave's data objects and verifies dependencies after each batch, and failures surface as
 * false or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using SolsaVel.Define.Enum;
using EcEniEngine;
using EcEniEngine.Xml.Ebi;
using EcEniEngine.Xml.Esi;
using EcEsiManager = EcEniEngine.EcEsiManager;
using DraneZa.Logger;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public class EniBuilderBase
    {
        /// <summary>Whether a config value must be present (the config readers take "optional").</summary>
        private static class IsRequired { public const bool MANDATORY = false, OPTIONAL = true; }

        /// <summary>
        /// The ENI file whose Device, EsiManager and HideErrors every method here uses. It has only
        /// a protected setter, so a derived class must assign it before any call; none of the
        /// methods check it for null.
        /// </summary>
        public EcEniFile EniFile { get; protected set; }

        /// <summary>
        /// Assigned by InitLogger, or by a derived class through the protected setter. Both
        /// SetLogLevel overloads write to it, so it must be set before either is called.
        /// </summary>
        public LogManager Logger { get; protected set; }

        /// <summary>
        /// Loads the ESI cache from EsiManager with the same fixed string argument that
        /// BuildEsiCache and AddEsi pass. Call this or BuildEsiCache before generating, because
        /// slave creation looks devices up in that catalogue.
        /// </summary>
        public void LoadEsiCache()
        {
            EniFile.EsiManager.LoadCache("1033");
        }

        /// <summary>
        /// Rebuilds the whole ESI cache. AddEsi calls the same rebuild after every successful add.
        /// </summary>
        public void BuildEsiCache()
        {
            EniFile.EsiManager.BuildCache("1033");
        }

        /// <summary>
        /// The level by its log name ("DBG", "INF", "WRN"; anything else is "ERR").
        /// </summary>
        public void SetLogLevel(string logLevel)
        {
            // LogLevelHelper.Parse receives LogLevel.EInfo together with the given name, and the
            // level it returns replaces the current level on Logger.
            Logger.SetLogLevel(LogLevelHelper.Parse(LogLevel.EInfo, logLevel));
        }

        public void SetLogLevel(Level logLevel)
        {
            // Only Debug, Info and Error are mapped. Any other Level value falls through the
            // switch without a default and leaves the logger's level unchanged.
            switch (logLevel)
            {
                case Level.Debug:
                    Logger.SetLogLevel(LogLevel.EDebug);
                    break;
                case Level.Info:
                    Logger.SetLogLevel(LogLevel.EInfo);
                    break;
                case Level.Error:
                    Logger.SetLogLevel(LogLevel.EError);
                    break;
            }
        }

        public bool AddEsi(string path)
        {
            // The cache is rebuilt only when EsiManager accepts the file, so the new devices are
            // visible to the next GenerateEniDevice. Adding several files rebuilds the cache once
            // per file. On failure the cache is left as it was and false is returned.
            if (EniFile.EsiManager.AddEsi(path))
            {
                EniFile.EsiManager.BuildCache("1033");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the device in stages: master settings through CreateDevice, one EcEniSlave per
        /// slave node, topology, optional auto-renaming, per-slave configuration, then master
        /// groups, sync unit pairs, trace variables and copy links, and finally a topology check. A
        /// failing stage makes the call return null. CreateDevice hands back EniFile.Device itself,
        /// so edits made before a failure stay on that object. ignoreRevision lets a slave whose
        /// exact revision is missing from the catalogue fall back to a compatible one.
        /// </summary>
        public EcEniDevice GenerateEniDevice(EcEniBuilderConfig cfg, bool ignoreRevision)
        {
            // Kept under a second name because the master-level errors further down are logged
            // against this node.
            EcEbiDevice masterNode = cfg.Device;
            EcEniDevice device = CreateDevice(EniFile, cfg.Device);
            // CreateDevice returns EniFile.Device in every branch, so null here can only come from
            // that property.
            if (device == null)
                return null;
            // Maps each config node to the slave created for it. Later passes look slaves up by
            // node, and the values are replaced after topology verification. Add throws if the
            // same node object appears twice in cfg.Slaves.
            var dictSlaveNodeToSlave = new Dictionary<EcEbiSlave, EcEniSlave>();
            foreach (EcEbiSlave slaveNode in cfg.Slaves)
            {
                // The fallback runs only when ignoreRevision is set and the catalogue has no
                // device with the exact vendor id, product code and revision. Otherwise the
                // configured revision is used as given.
                if (ignoreRevision &&
                    EniFile.EsiManager.GetDevices(slaveNode.VendorId, slaveNode.ProductCode, slaveNode.RevisionNo).Length == 0)
                {
                    // Candidates are all catalogue devices with the same vendor id and product
                    // code, highest revision first, so the first compatible candidate found is the
                    // newest.
                    var slaveDevices =
                        EniFile.EsiManager.GetDevices(slaveNode.VendorId, slaveNode.ProductCode)
                            .OrderByDescending(d => d.RevisionNo)
                            .ToList();
                    if (slaveDevices.Count > 0)
                    {
                        foreach (EcEsiManager.Device esiDevice in slaveDevices)
                        {
                            // A probe slave is created for each candidate, with the last argument
                            // true, only to read its CheckRevisionNo setting. This code adds it
                            // nowhere; the slave actually used is created further down with the
                            // adopted revision.
                            EcEniSlave slave = device.CreateSlave(slaveNode.VendorId, slaveNode.ProductCode,
                                esiDevice.RevisionNo, true);
                            if (slave == null)
                                continue;
                            // With EEq the candidate is adopted without comparing any numbers, so
                            // the newest candidate whose probe slave could be created wins.
                            if (slave.SettingsData.Settings.CheckRevisionNo ==
                                EcEniEngine.EcEniSlaveSettings.CheckType.EEq)
                            {
                                slaveNode.RevisionNo = esiDevice.RevisionNo;
                                break;
                            }
                            else if (slave.SettingsData.Settings.CheckRevisionNo ==
                                     EcEniEngine.EcEniSlaveSettings.CheckType.EHwEq &&
                                     (ushort) (slaveNode.RevisionNo >> 16) == (ushort) (esiDevice.RevisionNo >> 16))
                            {
                                // EHwEq compares only the upper 16 bits. Example: configured
                                // 0x00020005 and candidate 0x00020007 both have high word 0x0002,
                                // so 0x00020007 is written back into the node.
                                slaveNode.RevisionNo = esiDevice.RevisionNo;
                                break;
                            }
                            else if (slave.SettingsData.Settings.CheckRevisionNo ==
                                     EcEniEngine.EcEniSlaveSettings.CheckType.ELwEq &&
                                     (ushort) slaveNode.RevisionNo == (ushort) esiDevice.RevisionNo)
                            {
                                // ELwEq compares only the lower 16 bits. Configured 0x00010003
                                // matches candidate 0x00050003 on the low word 0x0003, and the
                                // node takes 0x00050003. If no candidate matches, the node keeps
                                // its revision and the validity check below fails.
                                slaveNode.RevisionNo = esiDevice.RevisionNo;
                                break;
                            }
                        }
                    }
                }

                // The slave that is kept, created with the revision adjusted above if there was
                // one and with the last argument false.
                EcEniSlave slaveToConfigure = device.CreateSlave(slaveNode.VendorId, slaveNode.ProductCode,
                    slaveNode.RevisionNo, false);
                // A slave whose vendor id, product code and revision are not in the ESI catalogue
                // aborts the whole build. The engine is notified with the node's address and
                // identity, and null is returned.
                if (!slaveToConfigure.IsEsiInfoValid)
                {
                    device.AppInstance.EniEngine.Notify(EcEniEngineCode.EErrCreateSlaveEsiHasNoDevice,
                        slaveNode.StationAddress, slaveNode.VendorId, slaveNode.ProductCode, slaveNode.RevisionNo);
                    return null;
                }
                // Address and name come from the config node. The address is what every later
                // lookup matches on: previous port, groups, sync unit pairs and copy links.
                slaveToConfigure.Address = slaveNode.StationAddress;
                slaveToConfigure.Name = slaveNode.Name;
                dictSlaveNodeToSlave.Add(slaveNode, slaveToConfigure);
            }

            // Snapshot of all created slaves. It lets a previous slave be found by address even
            // when that slave has not been placed in the topology yet.
            var slaveList = dictSlaveNodeToSlave.Select(s => s.Value).ToList();

            foreach (EcEbiSlave slaveNode in cfg.Slaves)
            {
                EcEniSlave slave = dictSlaveNodeToSlave[slaveNode];
                // A slave counts as an HC node when it is the first member listed in any group
                // that also has an HcIdentificationValue. Members hold decimal addresses separated
                // by ';', and uint.Parse throws if the first one is not a number.
                bool isHcnodeSlave = false;
                foreach (Dictionary<string, string> groupNode in cfg.Device.Groups)
                {
                    if (groupNode.ContainsKey("Members") && groupNode.ContainsKey("HcIdentificationValue"))
                    {
                        var members = groupNode["Members"].Split(';');
                        if (members.Length > 0 && slave.Address == uint.Parse(members[0]))
                        {
                            isHcnodeSlave = true;
                            break;
                        }
                    }
                }
                // A slave with no previous port is added to the device directly, unless it is an
                // HC node; an HC node is attached as a detached HC node instead.
                if (slaveNode.PreviousPort == null && !isHcnodeSlave)
                {
                    device.AddSlave(slave);
                    continue;
                }

                if (slaveNode.PreviousPort == null & isHcnodeSlave)
                {
                    slave.AddAsDetachedHcNode();
                    continue;
                }

                if (slaveNode.PreviousPort == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Previous port is missing.");
                    return null;
                }
                // The previous slave is matched by PhysAddr against the addresses set above. The
                // configured port name is converted with ParseShortName and compared with the name
                // of each port on that slave.
                EcEniSlave prevSlave = slaveList.FirstOrDefault(s => s.Address == slaveNode.PreviousPort.PhysAddr);
                if (prevSlave == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Previous slave not found.");
                    return null;
                }
                EcEniSlave.SlavePort prevPort =
                    prevSlave.Ports.FirstOrDefault(
                        p => p.Name == EcEniSlave.SlavePort.ParseShortName(slaveNode.PreviousPort.Port));
                if (prevPort == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Previous port not found.");
                    return null;
                }

                // Port A is refused as the upstream port; the error text lists B, C and D as the
                // accepted entries.
                if (prevPort.Name == EcEniSlave.SlavePort.PortName.EPortA)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Previous port is invalid (possible entries are: B, C, D).");
                    return null;
                }

                // Links the slave behind prevPort of prevSlave. Slaves are placed one at a time in
                // cfg.Slaves order.
                device.AddSlave(prevSlave, prevPort, slave);
            }

            // With auto-renaming enabled, dependencies are first verified in EDefault mode. The
            // mode is then switched to ENoVerifications and duplicate variable names across all
            // slaves are resolved. The mode is not switched back here, so the rest of the build
            // runs with ENoVerifications.
            if (EcEniEngineDefaults.EnableAutoRenamingDuplicateVariables)
            {
                device.UpdateDependencyMode = EcEniDevice.EUpdateDependencyMode.EDefault;
                device.VerifyUpdateDependencies();
                device.UpdateDependencyMode = EcEniDevice.EUpdateDependencyMode.ENoVerifications;
                device.VerifyUniqueVariableNames(device.Slaves);
            }

            device.VerifyUpdateDependencies();

            // Replaces each dictionary value with the slave in device.Slaves that has the same
            // address, so ConfigureSlave edits the instance the device holds. If no slave matches,
            // the originally created slave stays in the dictionary.
            foreach (EcEbiSlave slaveNode in cfg.Slaves)
            {
                var slaveFound = device.Slaves.FirstOrDefault(s => s.Address == dictSlaveNodeToSlave[slaveNode].Address);
                if (slaveFound != null)
                    dictSlaveNodeToSlave[slaveNode] = slaveFound;
            }

            // Engine errors are hidden while slaves are configured, and every exit from the loop,
            // failure included, resets HideErrors to false. Configuration runs only after all
            // slaves are in the topology, so per-slave copy links can target any slave address.
            EniFile.HideErrors = true;
            foreach (EcEbiSlave slaveNode in cfg.Slaves)
            {
                if (!ConfigureSlave(slaveNode, dictSlaveNodeToSlave[slaveNode]))
                {
                    EniFile.HideErrors = false;
                    return null;
                }
            }
            EniFile.HideErrors = false;

            // Re-verifies after all per-slave edits, before any group refers to slave addresses.
            device.VerifyUpdateDependencies();

            // Parsing of groups
            if (cfg.Device.Groups.Count > 0)
            {
                // A group with an error is logged and skipped rather than failing the build.
                // Groups already added stay on the device.
                foreach (Dictionary<string, string> groupNode in cfg.Device.Groups)
                {
                    if (!groupNode.ContainsKey("Members"))
                    {
                        EcEniBuilderConfig.LogError(masterNode, "Members not found for Group[{0}]",
                            cfg.Device.Groups.IndexOf(groupNode));
                        continue;
                    }

                    EcEniSlave headSlave = null;
                    uint groupCnt = 0;

                    // Members are compared with slave addresses as decimal strings while
                    // device.Slaves is walked in order. The first member found becomes the head,
                    // and counting stops at the first non-member after it, so members must be
                    // contiguous in device order. Example: Members "1001;1002" with slaves 1001,
                    // 1002, 1003 gives head 1001 and count 2. With the order 1001, 1003, 1002 the
                    // count is 1 and the group is rejected.
                    string[] members = groupNode["Members"].Split(';');
                    foreach (var slave in device.Slaves)
                    {
                        if (members.Any(m => m.Equals(slave.Address.ToString())))
                        {
                            if (headSlave == null)
                            {
                                headSlave = slave;
                                groupCnt++;
                            }
                            else
                                groupCnt++;
                        }
                        else
                        {
                            if (headSlave != null)
                                break;
                        }
                    }

                    // The member count must equal the number of listed entries. A trailing ';'
                    // makes "1001;1002;" split into three entries, one of them empty, so the group
                    // is invalid; a repeated address has the same effect.
                    if (members.Length != groupCnt)
                    {
                        EcEniBuilderConfig.LogError(masterNode, "Members is invalid for Group[{0}]",
                            cfg.Device.Groups.IndexOf(groupNode));
                        continue;
                    }

                    // The group is described by its head slave and member count; the optional keys
                    // below fill in name, task, offsets and identification value.
                    EcEniDevice.GroupMember groupMember = new EcEniDevice.GroupMember();
                    groupMember.HeadSlave = headSlave;
                    groupMember.GroupMemberCnt = groupCnt;

                    if (groupNode.ContainsKey("Name"))
                    {
                        groupMember.Name = groupNode["Name"];
                    }

                    if (groupNode.ContainsKey("TaskId"))
                    {
                        // Values are parsed as hex, and the code treats 0xffffffff as a value that
                        // could not be read and skips the group. The result is cast to ushort, so
                        // only its low 16 bits are kept.
                        uint taskId = EcXmlUtility.ParseHexInt(groupNode["TaskId"]);
                        if (taskId == 0xffffffff)
                        {
                            EcEniBuilderConfig.LogError(masterNode, "TaskId not found for Groups[{0}]",
                                cfg.Device.Groups.IndexOf(groupNode));
                            continue;
                        }

                        groupMember.TaskId = (ushort)taskId;
                    }

                    // Pin offsets are applied only when both keys are present; one key on its own
                    // is ignored.
                    if (groupNode.ContainsKey("PinInputOffset") && groupNode.ContainsKey("PinOutputOffset"))
                    {
                        uint pinInputOffset = EcEniEngine.EcXmlUtility.ParseHexInt(groupNode["PinInputOffset"]);
                        if (pinInputOffset == 0xffffffff)
                        {
                            EcEniBuilderConfig.LogError(masterNode, "PinInputOffset not found for Groups[{0}]",
                                cfg.Device.Groups.IndexOf(groupNode));
                            continue;
                        }

                        uint pinOutputOffset = EcEniEngine.EcXmlUtility.ParseHexInt(groupNode["PinOutputOffset"]);
                        if (pinOutputOffset == 0xffffffff)
                        {
                            EcEniBuilderConfig.LogError(masterNode, "PinOutputOffset not found for Groups[{0}]",
                                cfg.Device.Groups.IndexOf(groupNode));
                            continue;
                        }

                        groupMember.PinGroup = true;
                        // Equal input and output offsets are stored as a single PdiOffset, and
                        // different ones switch the group to separate offsets. Example: 0x100 and
                        // 0x100 give PdiOffset 0x100; 0x100 and 0x200 give PdiInOffset 0x100 and
                        // PdiOutOffset 0x200.
                        if (pinInputOffset == pinOutputOffset)
                        {
                            groupMember.UseSeparateInOutOffset = false;
                            groupMember.PdiOffset = pinInputOffset;
                        }
                        else
                        {
                            groupMember.UseSeparateInOutOffset = true;
                            groupMember.PdiInOffset = pinInputOffset;
                            groupMember.PdiOutOffset = pinOutputOffset;
                        }
                    }

                    // This is the same key that made the group's first member an HC node during
                    // topology building.
                    if (groupNode.ContainsKey("HcIdentificationValue"))
                    {
                        uint hcIdValue = EcXmlUtility.ParseHexInt(groupNode["HcIdentificationValue"]);
                        if (hcIdValue == 0xffffffff)
                        {
                            EcEniBuilderConfig.LogError(masterNode, "HcIdentificationValue not found for Groups[{0}]",
                                cfg.Device.Groups.IndexOf(groupNode));
                            continue;
                        }

                        groupMember.HcIdentificationValue = (ushort)hcIdValue;
                    }

                    // Each group is added and verified on its own, so a later bad group does not
                    // undo earlier ones.
                    device.GroupAdd(groupMember);
                    device.VerifyUpdateDependencies();
                }
            }

            // Parse SyncUnitPairs.
            if (cfg.Device.SyncUnitPairs.Count > 0)
            {
                foreach (Dictionary<string, string> syncUnitPair in cfg.Device.SyncUnitPairs)
                {
                    // A pair needs an MsuId. An id of 1000 or more must name an existing master
                    // sync unit, such as those created by CreateDevice; ids below 1000 are
                    // accepted without that check.
                    if (!syncUnitPair.ContainsKey("MsuId")
                        || (EcXmlUtility.ParseUint(syncUnitPair["MsuId"]) >= 1000
                            && device.CyclicTasksData.MasterSyncUnits.All(
                                m => m.SyncUnitId != EcXmlUtility.ParseUint(syncUnitPair["MsuId"]))))
                    {
                        EcEniBuilderConfig.LogError(masterNode, "MsuId not found for SyncUnitPair[{0}]",
                            cfg.Device.SyncUnitPairs.IndexOf(syncUnitPair));
                        continue;
                    }

                    // PhysAddr must equal the address of a slave already in the device.
                    if (!syncUnitPair.ContainsKey("PhysAddr")
                        || device.Slaves.All(s => s.Address != EcXmlUtility.ParseUint(syncUnitPair["PhysAddr"])))
                    {
                        EcEniBuilderConfig.LogError(masterNode, "PhysAddr not found for SyncUnitPair[{0}]",
                            cfg.Device.SyncUnitPairs.IndexOf(syncUnitPair));
                        continue;
                    }

                    // When given, SlaveSu must not exceed the slave's number of PDO sync units.
                    // With 2 sync units, SlaveSu 2 passes and 3 is rejected.
                    if (syncUnitPair.ContainsKey("SlaveSu"))
                    {
                        EcEniSlave slave = device.Slaves.FirstOrDefault(
                            s => s.Address == EcXmlUtility.ParseUint(syncUnitPair["PhysAddr"]));

                        if (slave == null || slave.PdosData.SyncUnits.Count <
                            EcXmlUtility.ParseUint(syncUnitPair["SlaveSu"])
                        )
                        {
                            EcEniBuilderConfig.LogError(masterNode, "SlaveSu not found for SyncUnitPair[{0}]",
                                cfg.Device.SyncUnitPairs.IndexOf(syncUnitPair));
                            continue;
                        }
                    }

                    // Without a SlaveSu key the pair keeps the default SlaveSu of a new
                    // SyncUnitPair, and that default is what the replacement check below compares
                    // against.
                    EcEniDeviceCyclicTasks.SyncUnitPair newSyncUnitPair = new EcEniDeviceCyclicTasks.SyncUnitPair()
                    {
                        SyncUnit = EcXmlUtility.ParseUint(syncUnitPair["MsuId"]),
                        SlaveAddress = EcXmlUtility.ParseUint(syncUnitPair["PhysAddr"]),
                    };

                    if (syncUnitPair.ContainsKey("SlaveSu"))
                    {
                        newSyncUnitPair.SlaveSu = (int)EcXmlUtility.ParseUint(syncUnitPair["SlaveSu"]);
                    }

                    // An existing pair with the same slave address and SlaveSu is replaced, so the
                    // last config entry for a slave sync unit wins. The matches are copied with
                    // ToList first, so the collection is not changed while the query over it is
                    // still being enumerated.
                    foreach (EcEniDeviceCyclicTasks.SyncUnitPair s in device.CyclicTasksData.SyncUnitPairs
                                 .Where(s => s.SlaveAddress == newSyncUnitPair.SlaveAddress
                                             && s.SlaveSu == newSyncUnitPair.SlaveSu)
                                 .ToList())
                    {
                        device.CyclicTasksData.SyncUnitPairs.Remove(s);
                    }

                    device.CyclicTasksData.SyncUnitPairs.Add(newSyncUnitPair);
                }

                // All pairs are written to the device once, after the loop, together with the
                // current master sync units.
                device.CyclicTasksData.Write(device.CyclicTasksData.MasterSyncUnits, device.CyclicTasksData.SyncUnitPairs, false);
            }

            // Parse TraceVariables
            if (cfg.Device.TraceVariables.Count > 0)
            {
                // Configured trace variables replace any existing ones.
                device.TraceData.Variables.Clear();

                foreach (var variableNode in cfg.Device.TraceVariables)
                {
                    EcEniDeviceTraceData.Variable traceVariable = new EcEniDeviceTraceData.Variable();
                    // Name, BitSize and DataType are read with the dictionary indexer, which
                    // throws KeyNotFoundException if a key is absent.
                    traceVariable.Name = variableNode["Name"];
                    // Each offset is one more than the largest offset so far, whatever the
                    // BitSize. Three variables of 16, 32 and 8 bits get offsets 0, 1 and 2.
                    traceVariable.BitOffset = (device.TraceData.Variables.Count > 0
                        ? device.TraceData.Variables.Max(v => v.BitOffset) + 1
                        : 0);
                    traceVariable.BitSize = EcXmlUtility.ParseHexInt(variableNode["BitSize"]);
                    traceVariable.DataType = variableNode["DataType"];
                    device.TraceData.AddVariable(traceVariable);
                }

                device.VerifyUpdateDependencies();
            }

            // Parse CopyLinks
            if (cfg.Device.CopyLinks.Count > 0)
            {
                // Master copy links feed a trace variable from the root slave into a destination
                // slave. A link with an unreadable or invalid field is skipped, and the loop goes
                // on with the next one.
                foreach (var copyLink in masterNode.CopyLinks)
                {
                    uint traceVariableIdx;
                    if (EcEniBuilderConfig.ReadValueAsHexInt(masterNode, copyLink, "CopyLinks", "TraceVariableIdx",
                        IsRequired.MANDATORY, out traceVariableIdx))
                    {
                        // TraceVariableIdx is a zero-based index into the trace variables set
                        // above, so with three variables only 0 to 2 are valid.
                        if (traceVariableIdx >= device.TraceData.Variables.Count)
                        {
                            EcEniBuilderConfig.LogError(masterNode, "TraceVariable is invalid for CopyLink[{0}]", masterNode.CopyLinks.IndexOf(copyLink));
                            continue;
                        }
                        EcEniDeviceTraceData.Variable traceVariable = device.TraceData.Variables[(int)traceVariableIdx];

                        uint dstPhysAddr;
                        if (EcEniBuilderConfig.ReadValueAsHexInt(masterNode, copyLink, "CopyLinks", "DstPhysAddr",
                            IsRequired.MANDATORY, out dstPhysAddr))
                        {
                            EcEniSlave slaveDst = device.Slaves.FirstOrDefault(s => s.Address == dstPhysAddr);
                            if (slaveDst == null)
                            {
                                EcEniBuilderConfig.LogError(masterNode, "DstPhysAddr is invalid for CopyLink[{0}]", masterNode.CopyLinks.IndexOf(copyLink));
                                continue;
                            }
                            // The source PdoInfo carries the trace variable index as its PdoIndex.
                            // The destination is read from the Dst-prefixed keys by
                            // ParseCopyLinkAsPdoInfo, which returns null when DstPdoIndex is
                            // absent.
                            EcEniDeviceSlaveToSlave.PdoInfo pdoInfoSrc = new EcEniDeviceSlaveToSlave.PdoInfo();
                            pdoInfoSrc.PdoIndex = traceVariableIdx;
                            EcEniDeviceSlaveToSlave.PdoInfo pdoInfoDst = ParseCopyLinkAsPdoInfo(masterNode, copyLink, "Dst");
                            if (pdoInfoDst == null)
                            {
                                EcEniBuilderConfig.LogError(masterNode, "PdoInfo is invalid for CopyLink[{0}]", masterNode.CopyLinks.IndexOf(copyLink));
                                continue;
                            }

                            // The link runs from device.RootSlave to the destination, using the
                            // trace variable's BitSize. True is passed in the first flag after the
                            // size, the position where per-slave links pass their InCycle value.
                            device.SlaveToSlaveData.ApplyLinkWithPdoInfo2(device.RootSlave, slaveDst, pdoInfoSrc, pdoInfoDst, traceVariable.BitSize, true, false, false);
                        }
                    }
                }
            }

            device.VerifyUpdateDependencies();

            EcEniSlave invalidSlave;
            string invalidDescription;
            // Final check of the whole topology. On failure the offending slave's address and the
            // engine's description are logged, and null is returned.
            if (!device.VerifyValidTopology(out invalidSlave, out invalidDescription))
            {
                EcEniBuilderConfig.LogError(string.Format("Invalid topology from Slave '{0}' ({1}).", invalidSlave.Address, invalidDescription));
                return null;
            }
            return device;
        }

        public bool GenerateEni(EcEniBuilderConfig cfg, bool ignoreRevision)
        {
            // Returns false when the device could not be built. Otherwise it returns the result of
            // writing the ENI to cfg.EniFileName.
            EcEniDevice device = GenerateEniDevice(cfg, ignoreRevision);
            if (device == null)
            {
                return false;
            }
            return device.GenerateEni(cfg.EniFileName);
        }

        /// <summary>
        /// Replaces Logger with a new LogManager that has two sinks. A file logger writes to the
        /// path from GlobalIoManager at debug level, and a console logger is set to info. A later
        /// SetLogLevel call applies to the LogManager itself, not to either sink.
        /// </summary>
        protected void InitLogger()
        {
            // Create logger
            Logger = new LogManager();
            var fileLogger = new FileLogger(EcEniFile.GlobalIoManager.GetLogFileName(), false);
            fileLogger.SetLogLevel(LogLevel.EDebug);
            Logger.RegisterLogger(fileLogger);
            var consoleLogger = new ConsoleLogger();
            consoleLogger.SetLogLevel(LogLevel.EInfo);
            Logger.RegisterLogger(consoleLogger);
        }

        /// <summary>
        /// Applies the per-slave config sections in a fixed order and returns false at the first
        /// one that fails. DC comes first, then MDP slot changes, because the exclude, PDO and PDO
        /// entry steps relocate indices through the slot-module pairs the MDP step produces. Copy
        /// links, EoE and general settings come last.
        /// </summary>
        private bool ConfigureSlave(EcEbiSlave slaveNode, EcEniSlave slave)
        {
            // A DC block requires the slave to support DC and to offer an operation mode whose
            // Name equals the configured OperationMode. Either miss fails the slave.
            if (slaveNode.DcInfo != null)
            {
                if (!slave.IsSupported(EcEniSlave.EFeature.EDc))
                {
                    EcEniBuilderConfig.LogError(slaveNode, "No DC or DC operation modes available.");
                    return false;
                }

                EcEniSlaveDc.OpModeEntry slaveOpModeEntry =
                    slave.DcData.OpModes.FirstOrDefault(opMode => opMode.Name == slaveNode.DcInfo.OperationMode);
                if (slaveOpModeEntry == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "No DC operation mode with ID '" + slaveNode.DcInfo.OperationMode + "' found. Using default operation mode!");
                    return false;
                }

                // The settings object is taken from DcData, its operation mode is replaced, and it
                // is written back and verified at once.
                var settings = slave.DcData.Settings;
                settings.OpMode = slaveOpModeEntry;
                slave.DcData.Write(settings, false);
                slave.Device.VerifyUpdateDependencies();
            }

            if (!ParseMdpList(slave, slaveNode))
            {
                return false;
            }

            if (!ParseTypeSpecificParameters(slave, slaveNode))
            {
                return false;
            }

            if (!ParsePdoList(slave, slaveNode))
            {
                return false;
            }

            if (!ParsePdoEntryList(slave, slaveNode))
            {
                return false;
            }

            if (!ParseAliasVariablesList(slave, slaveNode))
            {
                return false;
            }

            if (!ParseExcludePdoList(slave, slaveNode))
            {
                return false;
            }

            if (!ParseInitCmdList(slave, slaveNode))
            {
                return false;
            }

            if (!ParseSoeInitCmdList(slave, slaveNode))
            {
                return false;
            }

            if (!ParseCopyLinkList(slave, slaveNode))
            {
                return false;
            }

            if (!ParseEoeParameters(slave, slaveNode))
            {
                return false;
            }

            if (!ParseSettingsParameters(slave, slaveNode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles the ExcludePdos section in two passes. Each Add entry calls ChangeAssignment
        /// with false for its PDO, and each Remove entry calls ChangeAssignment with a sync manager
        /// number. When SlotNr is given, indices are relocated through MDP slots first.
        /// </summary>
        private bool ParseExcludePdoList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            int i = 0;
            foreach (Dictionary<string, string> excludePdoNode in slaveNode.ExcludePdos.DataToAdd)
            {
                uint excludePdoIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, excludePdoNode, "ExcludePdo/Add", "Index",
                    IsRequired.MANDATORY, out excludePdoIndex))
                {
                    return false;
                }

                // An entry index of 0 tells GeneratePdoIndex to relocate only the PDO index.
                uint excludePdoEntryIndex = 0;
                if (!GeneratePdoIndex(excludePdoNode, "ExcludePdo/Add", i, slave, slaveNode, ref excludePdoIndex,
                    ref excludePdoEntryIndex))
                {
                    return false;
                }

                EcEniSlavePdo.Pdo pdo =
                    slave.PdosData.Pdos.FirstOrDefault(
                        p => p.Index == excludePdoIndex);
                if (pdo == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Pdo not found for ExcludePdo/Add/Entry[{0}]", i);
                    return false;
                }

                slave.PdosData.ChangeAssignment(pdo, false);
                ++i;
            }

            // Verification runs once per pass, and only when that pass processed at least one
            // entry.
            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            foreach (Dictionary<string, string> excludePdoNode in slaveNode.ExcludePdos.DataToRemove)
            {
                uint excludePdoIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, excludePdoNode, "ExcludePdo/Remove", "Index",
                    IsRequired.MANDATORY, out excludePdoIndex))
                {
                    return false;
                }

                uint excludePdoEntryIndex = 0;
                if (!GeneratePdoIndex(excludePdoNode, "ExcludePdo/Remove", i, slave, slaveNode, ref excludePdoIndex,
                    ref excludePdoEntryIndex))
                {
                    return false;
                }

                // SyncManager is optional; when it is absent, one is chosen below from the PDO's
                // direction.
                uint? syncManager = null;
                uint value;
                if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, excludePdoNode, "ExcludePdo/Remove", "SyncManager",
                    IsRequired.OPTIONAL, out value))
                {
                    syncManager = value;
                }

                EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == excludePdoIndex);
                if (pdo == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Pdo not found for ExcludePdo/Remove/Entry[{0}]", i);
                    return false;
                }

                // Picks the first sync manager whose type matches the PDO, EOutputs for output
                // PDOs and EInputs otherwise, and uses its position in the list. Example: if the
                // third sync manager is the first of type EOutputs, an output PDO gets 2. A
                // missing sync manager list returns false without a log entry.
                if (!syncManager.HasValue)
                {
                    if (slave.PdosData.SyncManagers == null)
                        return false;
                    EcEniSlavePdo.SyncManager SM = slave.PdosData.SyncManagers.FirstOrDefault(s => s.Type ==
                        (pdo.IsOutput
                            ? EcEniSlavePdo.ESyncManagerType.EOutputs
                            : EcEniSlavePdo.ESyncManagerType.EInputs));
                    if (SM == null)
                    {
                        EcEniBuilderConfig.LogError(slaveNode, "SyncManager not found for ExcludePdo/Remove/Entry[{0}]", i);
                        return false;
                    }

                    syncManager = (uint) slave.PdosData.SyncManagers.IndexOf(SM);
                }

                // If ChangeAssignment returns false, the error is logged and the slave fails.
                if (!slave.PdosData.ChangeAssignment(pdo, syncManager))
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Change PDO assignment failed for ExcludePdo/Remove/Entry[{0}]", i);
                    return false;
                }

                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            return true;
        }

        /// <summary>
        /// Edits the slave's PDO list in the order remove, add, edit, then optionally sorts it.
        /// Each pass stops the slave at its first bad entry.
        /// </summary>
        private bool ParsePdoList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            bool supportsMdp = slave.IsSupported(EcEniSlave.EFeature.EMdp);
            int i = 0;
            foreach (Dictionary<string, string> pdoNode in slaveNode.Pdos.DataToRemove)
            {
                uint pdoIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoNode, "Pdo/Remove", "Index",
                    IsRequired.MANDATORY, out pdoIndex))
                {
                    return false;
                }

                EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == pdoIndex);
                // When the slave supports MDP, a PDO generated from MDP cannot be removed here;
                // the check comes before the not-found check, so each case gets its own message.
                if (pdo != null && pdo.MdpGenerated && supportsMdp)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Pdo is generated from MDP for Pdo/Remove[{0}]", i);
                    return false;
                }

                if (pdo == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Pdo not found for Pdo/Remove[{0}]", i);
                    return false;
                }

                // Remove entries use Index as given; unlike the edit pass, no SlotNr relocation is
                // done.
                slave.PdosData.Delete(pdo);
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            foreach (Dictionary<string, string> pdoNode in slaveNode.Pdos.DataToAdd)
            {
                uint pdoIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoNode, "Pdo/Add", "Index",
                    IsRequired.MANDATORY, out pdoIndex))
                {
                    return false;
                }

                string pdoName;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, pdoNode, "Pdo/Add", "Name",
                    IsRequired.MANDATORY, out pdoName))
                {
                    return false;
                }

                string pdoType;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, pdoNode, "Pdo/Add", "Type",
                    IsRequired.MANDATORY, out pdoType))
                {
                    return false;
                }

                // A new PDO is an output PDO only when Type is exactly "Rx", case-sensitive; any
                // other value makes it an input. It is added and then assigned, without SlotNr
                // relocation.
                var pdo = new EcEniSlavePdo.Pdo()
                {
                    Index = pdoIndex,
                    Name = pdoName,
                    IsOutput = pdoType.Equals("Rx"),
                };

                slave.PdosData.Add(pdo, null, null, pdo.IsOutput);
                slave.PdosData.ChangeAssignment(pdo, true);
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            foreach (Dictionary<string, string> pdoNode in slaveNode.Pdos.DataToEdit)
            {
                uint pdoIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoNode, "Pdo/Edit", "Index",
                    IsRequired.MANDATORY, out pdoIndex))
                {
                    return false;
                }

                uint pdoEntryIndex = 0;
                // For edits, SlotNr relocation is applied before the PDO is looked up.
                if (!GeneratePdoIndex(pdoNode, "Pdo/Edit", i, slave, slaveNode, ref pdoIndex, ref pdoEntryIndex))
                {
                    return false;
                }

                string pdoType;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, pdoNode, "Pdo/Edit", "Type",
                    IsRequired.MANDATORY, out pdoType))
                {
                    return false;
                }

                string pdoName;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, pdoNode, "Pdo/Edit", "Name",
                    IsRequired.MANDATORY, out pdoName))
                {
                    return false;
                }

                // Type "Tx" searches the input PDOs and any other value the output PDOs. Only the
                // Name is changed before the PDO is written back.
                EcEniSlavePdo.Pdo pdo =
                    (pdoType.Equals("Tx") ? slave.PdosData.InputPdos : slave.PdosData.OutputPdos).FirstOrDefault(
                        p => p.Index == pdoIndex);

                if (pdo == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Pdo not found for Pdo/Edit[{0}]", i);
                    return false;
                }

                pdo.Name = pdoName;
                slave.PdosData.Write(pdo, null, null, false);
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            // Sorting is applied only when the optional Sorting flag is present and true. Both
            // Sort calls then run, once with true and once with false.
            bool sortingActive;
            if (EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, slaveNode.Pdos.Settings, "Pdo", "Sorting", IsRequired.OPTIONAL,
                out sortingActive))
            {
                if (sortingActive)
                {
                    slave.PdosData.Sort(true);
                    slave.PdosData.Sort(false);
                }
            }

            return true;
        }

        /// <summary>
        /// Maps a module-relative PDO index, and a nonzero entry index, to the slave's actual index
        /// for the MDP slot named by the optional SlotNr key. Without MDP support or without
        /// SlotNr, the refs are left alone and true is returned. The refs are written only when
        /// every needed relocation succeeded, so a false result leaves the caller's values
        /// unchanged.
        /// </summary>
        private bool GeneratePdoIndex(Dictionary<string, string> dictionary, string tag, int i, EcEniSlave slave,
            EcEbiSlave slaveNode, ref uint pdoIndex, ref uint pdoEntryIndex, bool pdoEntryIsOptional = false)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.EMdp))
            {
                return true;
            }

            uint mdpSlotNr;
            if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, dictionary, tag, "SlotNr", IsRequired.OPTIONAL, out mdpSlotNr))
            {
                return true;
            }

            EcEniSlaveMdp.SlotModule assignedSlotEntry =
                slave.MdpData.SlotModulePairs.FirstOrDefault(s => s.Slot.Nr == mdpSlotNr);
            if (assignedSlotEntry == null)
            {
                EcEniBuilderConfig.LogError(slaveNode, "Slot not found for {0}[{1}]", tag, i);
                return false;
            }

            uint newPdoIndex = EcEniSlaveMdp.RelocatePdoIndex(assignedSlotEntry.Slot, assignedSlotEntry.ModuleEntry,
                pdoIndex);
            // RelocatePdoIndex returning 0 is treated as the PDO not being found in the slot's
            // module.
            if (newPdoIndex == 0)
            {
                EcEniBuilderConfig.LogError(slaveNode, "Pdo index not found for {0}[{1}]", tag, i);
                return false;
            }

            uint newPdoEntryIndex = 0;
            // An entry index of 0 skips entry relocation and leaves pdoEntryIndex at 0.
            if (pdoEntryIndex > 0)
            {
                newPdoEntryIndex = EcEniSlaveMdp.RelocatePdoEntryIndex(assignedSlotEntry.Slot, assignedSlotEntry.ModuleEntry,
                    pdoIndex, pdoEntryIndex);

                if (newPdoEntryIndex == 0)
                {
                    // With pdoEntryIsOptional, a failed entry relocation keeps the configured
                    // entry index instead of failing. Only the PdoEntry add pass passes true.
                    if (!pdoEntryIsOptional)
                    {
                        EcEniBuilderConfig.LogError(slaveNode, "PdoEntry index not found for {0}[{1}]", tag, i);
                        return false;
                    }
                    else
                    {
                        newPdoEntryIndex = pdoEntryIndex;
                    }
                }
            }

            pdoIndex = newPdoIndex;
            pdoEntryIndex = newPdoEntryIndex;

            return true;
        }

        /// <summary>
        /// Edits PDO entries in the order remove, add, edit. Entries are matched by index plus
        /// subindex, with a missing subindex counted as 0. Each change writes a complete new entry
        /// list for the PDO through PdosData.Write.
        /// </summary>
        private bool ParsePdoEntryList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            int i = 0;
            foreach (Dictionary<string, string> pdoEntryNode in slaveNode.PdoEntries.DataToRemove)
            {
                uint pdoIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoEntryNode, "PdoEntry/Remove", "PdoIndex",
                    IsRequired.MANDATORY, out pdoIndex))
                {
                    return false;
                }

                uint pdoEntryIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoEntryNode, "PdoEntry/Remove", "Index",
                    IsRequired.MANDATORY, out pdoEntryIndex))
                {
                    return false;
                }

                // Relocation runs after both PdoIndex and Index are read, so both are taken in
                // module terms when SlotNr is present. SubIndex is never relocated.
                if (!GeneratePdoIndex(pdoEntryNode, "PdoEntry/Remove", i, slave, slaveNode, ref pdoIndex, ref pdoEntryIndex))
                {
                    return false;
                }

                uint pdoEntrySubIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoEntryNode, "PdoEntry/Remove", "SubIndex",
                    IsRequired.MANDATORY, out pdoEntrySubIndex))
                {
                    return false;
                }

                EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Pdo not found for PdoEntry/Remove/Entry[{0}]", i);
                    return false;
                }

                bool entryFound = false;
                foreach (EcEniSlavePdo.PdoEntry pdoEntry in pdo.PdoEntries)
                {
                    if (pdoEntry.Index == pdoEntryIndex &&
                        pdoEntrySubIndex == (pdoEntry.Subindex.HasValue ? pdoEntry.Subindex.Value : 0))
                    {
                        // The PDO's entries are copied, the match is removed, and the copy is
                        // written back. Only the first matching entry is removed.
                        List<EcEniSlavePdo.PdoEntry> newEntryList = pdo.PdoEntries.ToList();
                        newEntryList.Remove(pdoEntry);
                        slave.PdosData.Write(pdo, null, newEntryList, false);
                        slave.Device.VerifyUpdateDependencies();
                        entryFound = true;
                        break;
                    }
                }

                // An unmatched remove entry is logged but does not fail the slave, unlike a
                // missing PDO.
                if (!entryFound)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "PdoEntry not found for PdoEntry/Remove[{0}]", i);
                }

                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            foreach (Dictionary<string, string> pdoEntryNode in slaveNode.PdoEntries.DataToAdd)
            {
                uint pdoIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoEntryNode, "PdoEntry/Add", "PdoIndex",
                    IsRequired.MANDATORY, out pdoIndex))
                {
                    return false;
                }

                string pdoEntryName;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, pdoEntryNode, "PdoEntry/Add", "Name",
                    IsRequired.MANDATORY, out pdoEntryName))
                {
                    return false;
                }

                string pdoEntryComment;
                // Comment is optional and its read result is ignored. A null or empty comment is
                // not set on the entry.
                EcEniBuilderConfig.ReadValue(slaveNode, pdoEntryNode, "PdoEntry/Add", "Comment", IsRequired.OPTIONAL,
                    out pdoEntryComment);

                uint pdoEntryIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoEntryNode, "PdoEntry/Add", "Index",
                    IsRequired.MANDATORY, out pdoEntryIndex))
                {
                    return false;
                }

                if (!GeneratePdoIndex(pdoEntryNode, "PdoEntry/Add", i, slave, slaveNode, ref pdoIndex, ref pdoEntryIndex,
                    true))
                {
                    return false;
                }

                uint pdoEntrySubIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoEntryNode, "PdoEntry/Add", "SubIndex",
                    IsRequired.MANDATORY, out pdoEntrySubIndex))
                {
                    return false;
                }

                string pdoEntryDatatype;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, pdoEntryNode, "PdoEntry/Add", "DataType",
                    IsRequired.MANDATORY, out pdoEntryDatatype))
                {
                    return false;
                }

                uint pdoEntrySize;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoEntryNode, "PdoEntry/Add", "Size",
                    IsRequired.MANDATORY, out pdoEntrySize))
                {
                    return false;
                }

                var entry = new EcEniSlavePdo.PdoEntry()
                {
                    Index = pdoEntryIndex,
                    Subindex = pdoEntrySubIndex,
                    BitLen = pdoEntrySize,
                    Name = pdoEntryName,
                    Datatype = pdoEntryDatatype,
                };

                if (!string.IsNullOrEmpty(pdoEntryComment))
                {
                    entry.Comment = pdoEntryComment;
                }

                // An entry whose Name and DataType are both "-" is stored with null Name and
                // Datatype.
                if (entry.Name.Equals("-") && entry.Datatype.Equals("-"))
                {
                    entry.Name = null;
                    entry.Datatype = null;
                }

                EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Pdo not found for PdoEntry/Add/Entry[{0}]", i);
                    return false;
                }

                // The new entry is appended at the end of the PDO's entry list and verified at
                // once.
                List<EcEniSlavePdo.PdoEntry> newEntryList = pdo.PdoEntries.ToList();
                newEntryList.Add(entry);
                slave.PdosData.Write(pdo, null, newEntryList, false);

                slave.Device.VerifyUpdateDependencies();
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            foreach (Dictionary<string, string> pdoEntryNode in slaveNode.PdoEntries.DataToEdit)
            {
                uint pdoIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoEntryNode, "PdoEntry/Edit", "PdoIndex",
                    IsRequired.MANDATORY, out pdoIndex))
                {
                    return false;
                }

                uint pdoEntryIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoEntryNode, "PdoEntry/Edit", "Index",
                    IsRequired.MANDATORY, out pdoEntryIndex))
                {
                    return false;
                }

                if (!GeneratePdoIndex(pdoEntryNode, "PdoEntry/Edit", i, slave, slaveNode, ref pdoIndex,
                    ref pdoEntryIndex))
                {
                    return false;
                }

                uint pdoEntrySubIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, pdoEntryNode, "PdoEntry/Edit", "SubIndex",
                    IsRequired.MANDATORY, out pdoEntrySubIndex))
                {
                    return false;
                }

                string pdoEntryName;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, pdoEntryNode, "PdoEntry/Edit", "Name",
                    IsRequired.MANDATORY, out pdoEntryName))
                {
                    return false;
                }

                string pdoEntryComment;
                EcEniBuilderConfig.ReadValue(slaveNode, pdoEntryNode, "PdoEntry/Edit", "Comment", IsRequired.OPTIONAL,
                    out pdoEntryComment);

                EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Pdo not found for PdoEntry/Edit/Entry[{0}]", i);
                    return false;
                }

                // ToList copies the list but not the entries, so the entry changed below is the
                // same object the PDO holds. The copied list is then written back through Write.
                List<EcEniSlavePdo.PdoEntry> newEntryList = pdo.PdoEntries.ToList();
                EcEniSlavePdo.PdoEntry entry =
                    newEntryList.FirstOrDefault(
                        e => e.Index == pdoEntryIndex && pdoEntrySubIndex == (e.Subindex.HasValue ? e.Subindex.Value : 0));
                if (entry == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "PdoEntry not found for PdoEntry/Edit/Entry[{0}]", i);
                    return false;
                }

                // Only Name changes, plus Comment when it is non-empty; an empty Comment keeps the
                // old one.
                entry.Name = pdoEntryName;
                if (!string.IsNullOrEmpty(pdoEntryComment))
                {
                    entry.Comment = pdoEntryComment;
                }

                slave.PdosData.Write(pdo, null, newEntryList, false);
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            return true;
        }

        /// <summary>
        /// Adds alias variables from the AliasVariables Add list. Each entry reads its PDO or sync
        /// manager index, entry index and subindex, direction, offset, name, size and optional data
        /// type, and passes them to AddAlias. A missing mandatory field fails the slave.
        /// </summary>
        private bool ParseAliasVariablesList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            int i = 0;
            foreach (Dictionary<string, string> aliasVariablesNode in slaveNode.AliasVariables.DataToAdd)
            {
                uint pdoOrSmIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, aliasVariablesNode, "AliasVariables/Add",
                    "PdoIndex", IsRequired.MANDATORY, out pdoOrSmIndex))
                {
                    return false;
                }

                uint pdoEntryOrSmIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, aliasVariablesNode, "AliasVariables/Add",
                    "PdoEntryIndex", IsRequired.MANDATORY, out pdoEntryOrSmIndex))
                {
                    return false;
                }

                uint pdoEntryOrSmSubIndex;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, aliasVariablesNode, "AliasVariables/Add",
                    "PdoEntrySubIndex", IsRequired.MANDATORY, out pdoEntryOrSmSubIndex))
                {
                    return false;
                }

                string direction;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, aliasVariablesNode, "AliasVariables/Add", "Direction",
                    IsRequired.MANDATORY, out direction))
                {
                    return false;
                }

                bool input = direction != "Input";

                uint offset;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, aliasVariablesNode, "AliasVariables/Add", "Offset",
                    IsRequired.MANDATORY, out offset))
                {
                    return false;
                }

                string name;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, aliasVariablesNode, "AliasVariables/Add", "Name",
                    IsRequired.MANDATORY, out name))
                {
                    return false;
                }

                uint size;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, aliasVariablesNode, "AliasVariables/Add", "Size",
                    IsRequired.MANDATORY, out size))
                {
                    return false;
                }

                string datatype;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, aliasVariablesNode, "AliasVariables/Add", "DataType",
                    IsRequired.OPTIONAL, out datatype))
                {
                    // A missing DataType is passed to AddAlias as null.
                    datatype = null;
                }

                slave.VariablesData.AddAlias(pdoOrSmIndex, pdoEntryOrSmIndex, pdoEntryOrSmSubIndex, input, offset,
                    name, datatype, size);
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            return true;
        }

        /// <summary>
        /// Edits MDP slot assignments in the order remove, add, edit, and does nothing for slaves
        /// without MDP support. Missing slots, occupied slots and unknown modules are logged but do
        /// not fail the slave; only unreadable mandatory fields do.
        /// </summary>
        private bool ParseMdpList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.EMdp))
            {
                return true;
            }

            uint i = 0;
            foreach (Dictionary<string, string> mdpNode in slaveNode.Mdp.DataToRemove)
            {
                uint mdpSlotNr;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, mdpNode, "Mdp/Remove", "SlotNr",
                    IsRequired.MANDATORY, out mdpSlotNr))
                {
                    return false;
                }

                bool slotFound = false;
                // The slot must appear among the current slot-module pairs before it is cleared; a
                // slot number without a pair is reported as not found.
                foreach (var slotModuleEntry in slave.MdpData.SlotModulePairs)
                {
                    if (slotModuleEntry.Slot.Nr == mdpSlotNr)
                    {
                        EcEniSlaveMdp.Slot slot = slave.MdpData.FindSlot(mdpSlotNr);
                        if (slot == null) break;
                        slave.MdpData.ClearSlot(slot);
                        slotFound = true;
                        break;
                    }
                }

                if (!slotFound)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Slot number not found for Mdp/Remove[{0}]", i);
                }
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            foreach (Dictionary<string, string> mdpNode in slaveNode.Mdp.DataToAdd)
            {
                uint mdpSlotNr;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, mdpNode, "Mdp/Add", "SlotNr",
                    IsRequired.MANDATORY, out mdpSlotNr))
                {
                    return false;
                }

                uint mdpModuleIdent;
                // ModuleIdent is read with ReadValueAsHexIntB, unlike the other hex fields in this
                // file.
                if (!EcEniBuilderConfig.ReadValueAsHexIntB(slaveNode, mdpNode, "Mdp/Add", "ModuleIdent",
                    IsRequired.MANDATORY, out mdpModuleIdent))
                {
                    return false;
                }

                string mdpModuleName;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, mdpNode, "Mdp/Add", "Name", IsRequired.OPTIONAL,
                    out mdpModuleName))
                {
                    mdpModuleName = "";
                }

                // A module is applied only when the slot exists and is empty and the slave knows
                // the module ident. Each failing condition is logged with its own message.
                EcEniSlaveMdp.Slot slot = slave.MdpData.FindSlot(mdpSlotNr);
                EcEniSlaveMdp.ModuleEntry moduleEntry = slave.MdpData.FindModuleEntry(mdpModuleIdent);
                if (slot != null && !slot.IsModuleAssigned && moduleEntry != null)
                {
                    slave.MdpData.ApplySlotAndMoveSubsequentAssignments(slot, moduleEntry);
                    // A non-empty Name becomes the slot's custom module name.
                    if (!string.IsNullOrEmpty(mdpModuleName))
                    {
                        slave.MdpData.SetCustomModuleName(slot, mdpModuleName);
                    }
                }
                else if (slot == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Slot not found for Mdp/Add[{0}]", i);
                }
                else if (slot.IsModuleAssigned)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Slot is not empty for Mdp/Add[{0}]", i);
                }
                else
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Module not found for Mdp/Add[{0}]", i);
                }
                ++i;
            }

            if (i > 0)
            {
                // As in GenerateEniDevice, duplicate variable names are resolved after modules are
                // added, but only for this slave. The dependency mode is again left at
                // ENoVerifications.
                if (EcEniEngineDefaults.EnableAutoRenamingDuplicateVariables)
                {
                    slave.Device.UpdateDependencyMode = EcEniDevice.EUpdateDependencyMode.EDefault;
                    slave.Device.VerifyUpdateDependencies();
                    slave.Device.UpdateDependencyMode = EcEniDevice.EUpdateDependencyMode.ENoVerifications;
                    slave.Device.VerifyUniqueVariableNames(new[]{slave});
                }

                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            foreach (Dictionary<string, string> mdpNode in slaveNode.Mdp.DataToEdit)
            {
                uint mdpSlotNr;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, mdpNode, "Mdp/Edit", "SlotNr",
                    IsRequired.MANDATORY, out mdpSlotNr))
                {
                    return false;
                }

                string mdpModuleName;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, mdpNode, "Mdp/Edit", "Name", IsRequired.MANDATORY,
                    out mdpModuleName))
                {
                    return false;
                }

                EcEniSlaveMdp.Slot slot = slave.MdpData.FindSlot(mdpSlotNr);
                // Renaming needs an existing slot that already holds a module and a non-empty
                // name. Each failing condition is logged separately without failing the slave.
                if (slot != null && slot.IsModuleAssigned && !String.IsNullOrEmpty(mdpModuleName))
                {
                    slave.MdpData.SetCustomModuleName(slot, mdpModuleName);
                }
                else if (slot == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Slot not found for Mdp/Edit[{0}]", i);
                }
                else if (!slot.IsModuleAssigned)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Slot is not assigned for Mdp/Edit[{0}]", i);
                }
                else
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Name is empty for Mdp/Edit[{0}]", i);
                }
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            return true;
        }

        /// <summary>
        /// Same scheme as GeneratePdoIndex, for CoE init command indices. Without MDP or SlotNr the
        /// index is left unchanged; otherwise it is relocated through the slot's module, and a 0
        /// from RelocateInitCmdIndex fails.
        /// </summary>
        private bool GenerateInitCmdIndex(Dictionary<string, string> dictionary, string tag, int i, EcEniSlave slave,
            EcEbiSlave slaveNode, ref uint initCmdIndex)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.EMdp))
            {
                return true;
            }

            uint mdpSlotNr;
            if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, dictionary, tag, "SlotNr", IsRequired.OPTIONAL, out mdpSlotNr))
            {
                return true;
            }

            EcEniSlaveMdp.SlotModule assignedSlotEntry =
                slave.MdpData.SlotModulePairs.FirstOrDefault(s => s.Slot.Nr == mdpSlotNr);
            if (assignedSlotEntry == null)
            {
                EcEniBuilderConfig.LogError(slaveNode, "Slot not found for Pdo/Remove[{0}]", i);
                return false;
            }

            uint newInitCmdIndex = EcEniSlaveMdp.RelocateInitCmdIndex(assignedSlotEntry.Slot, assignedSlotEntry.ModuleEntry,
                initCmdIndex);

            if (newInitCmdIndex == 0)
            {
                EcEniBuilderConfig.LogError(slaveNode, "Pdo index not found for Pdo/Remove[{0}]", i);
                return false;
            }

            initCmdIndex = newInitCmdIndex;
            return true;
        }

        /// <summary>
        /// Edits CoE init commands in the order remove, add, edit, and only for slaves that support
        /// CoE. Commands are identified by index, subindex and Ccs. A remove or edit with no match
        /// is logged but does not fail the slave.
        /// </summary>
        private bool ParseInitCmdList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.ECoe))
            {
                return true;
            }

            int i = 0;
            foreach (Dictionary<string, string> initCmdNode in slaveNode.InitCmds.DataToRemove)
            {
                uint idx;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "InitCmd/Remove", "Index",
                    IsRequired.MANDATORY, out idx))
                {
                    return false;
                }

                // Remove and edit relocate the index through SlotNr; add uses the configured index
                // as given.
                if (!GenerateInitCmdIndex(initCmdNode, "InitCmd/Remove", i, slave, slaveNode, ref idx))
                {
                    return false;
                }

                uint subIdx;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "InitCmd/Remove", "SubIndex",
                    IsRequired.MANDATORY, out subIdx))
                {
                    return false;
                }

                uint ccs;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "InitCmd/Remove", "Ccs",
                    IsRequired.MANDATORY, out ccs))
                {
                    return false;
                }

                bool initCmdFound = false;
                // The loop stops at the first command with the same index, subindex and Ccs, so
                // only one command is removed even if several share that key.
                foreach (EcEniSlaveCoe.InitCmd initCmd in slave.CoeData.InitCmds)
                {
                    if (initCmd.Index == idx && initCmd.SubIndex == subIdx && initCmd.Ccs == ccs)
                    {
                        slave.CoeData.RemoveInitCmd(initCmd);
                        initCmdFound = true;
                        break;
                    }
                }

                if (!initCmdFound)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "InitCommand not found for InitCmds/Remove[{0}]", i);
                }
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            foreach (Dictionary<string, string> initCmdNode in slaveNode.InitCmds.DataToAdd)
            {
                var newInitCmd = new EcEniSlaveCoe.InitCmd();

                uint idx;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "InitCmd/Add", "Index",
                    IsRequired.MANDATORY, out idx))
                {
                    return false;
                }

                uint subIdx;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "InitCmd/Add", "SubIndex",
                    IsRequired.MANDATORY, out subIdx))
                {
                    return false;
                }

                uint ccs;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "InitCmd/Add", "Ccs",
                    IsRequired.MANDATORY, out ccs))
                {
                    return false;
                }

                string transitions;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, initCmdNode, "InitCmd/Add", "Transitions",
                    IsRequired.MANDATORY, out transitions))
                {
                    return false;
                }

                newInitCmd.Index = idx;
                newInitCmd.SubIndex = subIdx;
                newInitCmd.Ccs = ccs;

                // Transitions are ';'-separated names. Names that parse to EUndef are dropped, so
                // an unknown or empty name adds nothing and a command can end up with no
                // transitions.
                foreach (string transition in transitions.Split(';'))
                {
                    EcEniSlaveInitCmd.ETransition eTransition = EcEniSlaveInitCmd.ETransitionHelper.Parse(transition);
                    if (eTransition != EcEniSlaveInitCmd.ETransition.EUndef)
                    {
                        newInitCmd.Transition.Add(eTransition);
                    }
                }

                // Data is a hex binary string. Data, Comment and CompleteAccess are set only when
                // they are present.
                string data;
                if (EcEniBuilderConfig.ReadValue(slaveNode, initCmdNode, "InitCmd/Add", "Data", IsRequired.OPTIONAL,
                    out data))
                {
                    newInitCmd.Data = EcEniEngine.EcXmlUtility.ParseHexBinary(data);
                }

                string comment;
                if (EcEniBuilderConfig.ReadValue(slaveNode, initCmdNode, "InitCmd/Add", "Comment", IsRequired.OPTIONAL,
                    out comment))
                {
                    newInitCmd.Comment = comment;
                }

                bool completeAccess;
                if (EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, initCmdNode, "InitCmd/Add", "CompleteAccess",
                    IsRequired.OPTIONAL, out completeAccess))
                {
                    newInitCmd.CompleteAccess = completeAccess;
                }

                slave.CoeData.AddInitCmd(newInitCmd);
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            foreach (Dictionary<string, string> initCmdNode in slaveNode.InitCmds.DataToEdit)
            {
                uint idx;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "InitCmd/Edit", "Index",
                    IsRequired.MANDATORY, out idx))
                {
                    return false;
                }

                if (!GenerateInitCmdIndex(initCmdNode, "InitCmd/Edit", i, slave, slaveNode, ref idx))
                {
                    return false;
                }

                uint subIdx;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "InitCmd/Edit", "SubIndex",
                    IsRequired.MANDATORY, out subIdx))
                {
                    return false;
                }

                uint ccs;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "InitCmd/Edit", "Ccs",
                    IsRequired.MANDATORY, out ccs))
                {
                    return false;
                }

                // For an edit, Data is mandatory and is the only field replaced; the command's
                // other fields stay as they are.
                string data;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, initCmdNode, "InitCmd/Edit", "Data", IsRequired.MANDATORY,
                    out data))
                {
                    return false;
                }

                bool initCmdFound = false;
                foreach (EcEniSlaveCoe.InitCmd initCmd in slave.CoeData.InitCmds)
                {
                    if (initCmd.Index == idx && initCmd.SubIndex == subIdx && initCmd.Ccs == ccs)
                    {
                        initCmd.Data = EcEniEngine.EcXmlUtility.ParseHexBinary(data);
                        slave.CoeData.EditInitCmd(initCmd);
                        initCmdFound = true;
                        break;
                    }
                }

                if (!initCmdFound)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "InitCommand not found for InitCmds/Edit[{0}]", i);
                }
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            return true;
        }

        /// <summary>
        /// SoE counterpart of ParseInitCmdList. Commands are identified by Idn and Chn, with no Ccs
        /// and no SlotNr relocation, and unmatched removes or edits are only logged.
        /// </summary>
        private bool ParseSoeInitCmdList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.ESoe))
            {
                return true;
            }

            int i = 0;
            foreach (Dictionary<string, string> initCmdNode in slaveNode.SoeInitCmds.DataToRemove)
            {
                uint idn;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "SoeInitCmd/Remove", "Idn",
                    IsRequired.MANDATORY, out idn))
                {
                    return false;
                }

                uint chn;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "SoeInitCmd/Remove", "Chn",
                    IsRequired.MANDATORY, out chn))
                {
                    return false;
                }

                bool initCmdFound = false;
                foreach (EcEniSlaveSoe.InitCmd initCmd in slave.SoeData.InitCmds)
                {
                    if (initCmd.Idn == idn && initCmd.Chn == chn)
                    {
                        slave.SoeData.RemoveInitCmd(initCmd);
                        initCmdFound = true;
                        break;
                    }
                }

                if (!initCmdFound)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "InitCommand not found for SoeInitCmds/Remove[{0}]", i);
                }
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            foreach (Dictionary<string, string> initCmdNode in slaveNode.SoeInitCmds.DataToAdd)
            {
                var newInitCmd = new EcEniSlaveSoe.InitCmd();

                uint idn;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "SoeInitCmd/Add", "Idn",
                    IsRequired.MANDATORY, out idn))
                {
                    return false;
                }

                uint chn;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "SoeInitCmd/Add", "Chn",
                    IsRequired.MANDATORY, out chn))
                {
                    return false;
                }

                string transitions;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, initCmdNode, "SoeInitCmd/Add", "Transitions",
                    IsRequired.MANDATORY, out transitions))
                {
                    return false;
                }

                newInitCmd.Idn = idn;
                newInitCmd.Chn = chn;

                // Same transition rule as for CoE: ';'-separated names, with any that parse to
                // EUndef dropped.
                foreach (string transition in transitions.Split(';'))
                {
                    EcEniSlaveInitCmd.ETransition eTransition = EcEniSlaveInitCmd.ETransitionHelper.Parse(transition);
                    if (eTransition != EcEniSlaveInitCmd.ETransition.EUndef)
                    {
                        newInitCmd.Transition.Add(eTransition);
                    }
                }

                string data;
                if (EcEniBuilderConfig.ReadValue(slaveNode, initCmdNode, "SoeInitCmd/Add", "Data", IsRequired.OPTIONAL,
                    out data))
                {
                    newInitCmd.Data = EcEniEngine.EcXmlUtility.ParseHexBinary(data);
                }

                string comment;
                if (EcEniBuilderConfig.ReadValue(slaveNode, initCmdNode, "SoeInitCmd/Add", "Comment", IsRequired.OPTIONAL,
                    out comment))
                {
                    newInitCmd.Comment = comment;
                }

                slave.SoeData.AddInitCmd(newInitCmd);
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            foreach (Dictionary<string, string> initCmdNode in slaveNode.SoeInitCmds.DataToEdit)
            {
                uint idn;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "SoeInitCmd/Edit", "Idn",
                    IsRequired.MANDATORY, out idn))
                {
                    return false;
                }

                uint chn;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, initCmdNode, "SoeInitCmd/Edit", "Chn",
                    IsRequired.MANDATORY, out chn))
                {
                    return false;
                }

                string data;
                if (!EcEniBuilderConfig.ReadValue(slaveNode, initCmdNode, "SoeInitCmd/Edit", "Data",
                    IsRequired.MANDATORY, out data))
                {
                    return false;
                }

                bool initCmdFound = false;
                foreach (EcEniSlaveSoe.InitCmd initCmd in slave.SoeData.InitCmds)
                {
                    if (initCmd.Idn == idn && initCmd.Chn == chn)
                    {
                        initCmd.Data = EcEniEngine.EcXmlUtility.ParseHexBinary(data);

                        slave.SoeData.EditInitCmd(initCmd);
                        initCmdFound = true;
                        break;
                    }
                }

                if (!initCmdFound)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "InitCommand not found for SoeInitCmds/Edit[{0}]", i);
                }
                ++i;
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            return true;
        }

        /// <summary>
        /// Reads a PdoInfo from keys that start with the given prefix, for example SrcPdoIndex or
        /// DstPdoEntrySubIndex. Without the PdoIndex key it returns null. Entry index, entry
        /// subindex and alias offset are set only when their keys are present.
        /// </summary>
        private EcEniDeviceSlaveToSlave.PdoInfo ParseCopyLinkAsPdoInfo(EcEbiNode slaveNode,
            Dictionary<string, string> copyLink, string prefix)
        {
            uint pdoIndex;
            if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, copyLink, "CopyLink/Add", prefix + "PdoIndex", IsRequired.OPTIONAL, out pdoIndex))
                return null;

            var info = new EcEniDeviceSlaveToSlave.PdoInfo
            {
                PdoIndex = pdoIndex
            };

            uint i;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, copyLink, "CopyLink/Add", prefix + "PdoEntryIndex", IsRequired.OPTIONAL, out i))
                info.PdoEntryIndex = i;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, copyLink, "CopyLink/Add", prefix + "PdoEntrySubIndex", IsRequired.OPTIONAL, out i))
                info.PdoEntrySubIndex = i;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, copyLink, "CopyLink/Add", prefix + "AliasOffset", IsRequired.OPTIONAL, out i))
                info.AliasOffset = i;
            return info;
        }

        private bool ParseCopyLinkList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            // Adds copy links from this slave to the slave at PhysAddr. It runs after the full
            // topology exists, so any slave address in the device can be a target. When both Src
            // and Dst PDO infos are present the link is made by PDO; otherwise SrcBitOffs and
            // DstBitOffs become mandatory and relative bit offsets are used.
            foreach (Dictionary<string, string> copyLink in slaveNode.CopyLinks.DataToAdd)
            {
                uint physAddr;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, copyLink, "CopyLink/Add", "PhysAddr",
                    IsRequired.MANDATORY, out physAddr))
                    return false;

                EcEniSlave destSlave = slave.Device.Slaves.FirstOrDefault(s => s.Address == physAddr);
                if (destSlave == null)
                {
                    EcEniBuilderConfig.LogError(slaveNode, "CopyLink parameter PhysAddr is invalid");
                    return false;
                }

                uint bitSize;
                if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, copyLink, "CopyLink/Add", "BitSize",
                    IsRequired.MANDATORY, out bitSize))
                    return false;

                EcEniDeviceSlaveToSlave.PdoInfo src = ParseCopyLinkAsPdoInfo(slaveNode, copyLink, "Src");
                EcEniDeviceSlaveToSlave.PdoInfo dst = ParseCopyLinkAsPdoInfo(slaveNode, copyLink, "Dst");
                if (src != null && dst != null)
                {
                    bool inCycle;
                    // An explicit InCycle value selects ApplyLinkWithPdoInfo2, which takes it as
                    // an argument; without it ApplyLinkWithPdoInfo is used.
                    if (EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, copyLink, "CopyLink/Add", "InCycle",
                        IsRequired.OPTIONAL, out inCycle))
                    {
                        slave.Device.SlaveToSlaveData.ApplyLinkWithPdoInfo2(slave, destSlave, src, dst, bitSize, inCycle,
                            false, false);
                    }
                    else
                    {
                        slave.Device.SlaveToSlaveData.ApplyLinkWithPdoInfo(slave, destSlave, src, dst, bitSize, false,
                            false);
                    }
                }
                else
                {
                    // A link with only one of Src or Dst also ends up in this branch, so it needs
                    // the bit offsets too.
                    uint srcBitOffs;
                    if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, copyLink, "CopyLink/Add", "SrcBitOffs",
                        IsRequired.MANDATORY, out srcBitOffs))
                        return false;

                    uint dstBitOffs;
                    if (!EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, copyLink, "CopyLink/Add", "DstBitOffs",
                        IsRequired.MANDATORY, out dstBitOffs))
                        return false;

                    slave.Device.SlaveToSlaveData.ApplyLinkWithRelativeOffsets(slave, destSlave, srcBitOffs, dstBitOffs, bitSize, false, false);
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the optional EoE keys to slave.EoeData.Settings and writes the settings once at
        /// the end; slaves without EoE support are left alone. An unparsable MAC or IP value fails
        /// the slave before Write is called.
        /// </summary>
        private bool ParseEoeParameters(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.EEoe))
            {
                return true;
            }

            bool isVirtual;
            if (EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "Enable", IsRequired.OPTIONAL,
                out isVirtual))
            {
                slave.EoeData.Settings.VirtualSwitchPortEnabled = isVirtual;
            }

            string macAddrV;
            if (EcEniBuilderConfig.ReadValue(slaveNode, slaveNode.Eoe, "EoE", "VirtualMacAddress", IsRequired.OPTIONAL, out macAddrV))
            {
                // "Auto" derives a MAC from the slave address into the existing MacAddress array.
                // Any other value must parse to exactly six bytes, which are copied one by one
                // into that array.
                if (macAddrV.Equals("Auto"))
                {
                    slave.EoeData.Settings.UserdefinedMacAddress = false;
                    EcEniEngine.EcEniSlaveEoe.GenerateDefaultMacAddress(slave.Address,
                        slave.EoeData.Settings.MacAddress);
                }
                else
                {
                    slave.EoeData.Settings.UserdefinedMacAddress = true;

                    var macAddress = EcEniEngine.EcEniSlaveEoe.MacAddressFromString(macAddrV);
                    if (macAddress == null || macAddress.Length != 6)
                    {
                        EcEniBuilderConfig.LogError(slaveNode, "Eoe parameter VirtualMacAddress is invalid");
                        return false;
                    }

                    for (int j = 0; j < slave.EoeData.Settings.MacAddress.Length; ++j)
                    {
                        slave.EoeData.Settings.MacAddress[j] = macAddress[j];
                    }
                }
            }

            bool timeStamp;
            if (EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "TimeStampRequested", IsRequired.OPTIONAL,
                out timeStamp))
            {
                slave.EoeData.Settings.TimeStampSupported = timeStamp;
            }

            bool ipAddrAssigned;
            if (EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "PortMode", IsRequired.OPTIONAL,
                out ipAddrAssigned))
            {
                slave.EoeData.Settings.IpAddressAssigned = ipAddrAssigned;
            }

            bool setIpRequest;
            if (EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "OverwriteIpSettings", IsRequired.OPTIONAL,
                out setIpRequest))
            {
                slave.EoeData.Settings.EoESetIpRequest = setIpRequest;
            }

            string ipAddrV;
            if (EcEniBuilderConfig.ReadValue(slaveNode, slaveNode.Eoe, "EoE", "IpAddress", IsRequired.OPTIONAL, out ipAddrV))
            {
                IPAddress ipAddress;
                // Validation is whatever IPAddress.TryParse accepts. The same rule applies to
                // SubnetMask, DefaultGateway and DnsServer.
                if (!IPAddress.TryParse(ipAddrV, out ipAddress))
                {
                    EcEniBuilderConfig.LogError(slaveNode, "EoE parameter IpAddress is invalid");
                    return false;
                }
                slave.EoeData.Settings.IpAddress = ipAddress;
            }

            string subnetMaskV;
            if (EcEniBuilderConfig.ReadValue(slaveNode, slaveNode.Eoe, "EoE", "SubnetMask", IsRequired.OPTIONAL, out subnetMaskV))
            {
                IPAddress subnetMask;
                if (!IPAddress.TryParse(subnetMaskV, out subnetMask))
                {
                    EcEniBuilderConfig.LogError(slaveNode, "EoE parameter SubnetMask is invalid");
                    return false;
                }
                slave.EoeData.Settings.SubnetMask = subnetMask;
            }

            string gatewayAddrV;
            if (EcEniBuilderConfig.ReadValue(slaveNode, slaveNode.Eoe, "EoE", "DefaultGateway", IsRequired.OPTIONAL, out gatewayAddrV))
            {
                IPAddress defaultGateway;
                if (!IPAddress.TryParse(gatewayAddrV, out defaultGateway))
                {
                    EcEniBuilderConfig.LogError(slaveNode, "EoE parameter DefaultGateway is invalid");
                    return false;
                }
                slave.EoeData.Settings.DefaultGateway = defaultGateway;
            }

            string dnsAddrV;
            if (EcEniBuilderConfig.ReadValue(slaveNode, slaveNode.Eoe, "EoE", "DnsServer", IsRequired.OPTIONAL, out dnsAddrV))
            {
                IPAddress dnsAddress;
                if (!IPAddress.TryParse(dnsAddrV, out dnsAddress))
                {
                    EcEniBuilderConfig.LogError(slaveNode, "EoE parameter DnsServer is invalid");
                    return false;
                }
                slave.EoeData.Settings.DnsServerIpAddress = dnsAddress;
            }

            string dnsNameV;
            if (EcEniBuilderConfig.ReadValue(slaveNode, slaveNode.Eoe, "EoE", "DnsName", IsRequired.OPTIONAL, out dnsNameV))
            {
                slave.EoeData.Settings.DnsName = dnsNameV;
            }

            slave.EoeData.Write(slave.EoeData.Settings);
            return true;
        }

        /// <summary>
        /// Applies each optional Settings key and writes the whole settings object after every key
        /// that is present. It always returns true, because the parse results only decide whether a
        /// value is applied.
        /// </summary>
        private bool ParseSettingsParameters(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            bool disableLrw;
            if (EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, slaveNode.Settings, "Settings", "DisableLRW",
                IsRequired.OPTIONAL, out disableLrw))
            {
                // DisableLRW changes UseLrdLwr only when the slave supports changing the process
                // data mode, but the settings are written either way.
                if (slave.IsSupported(EcEniSlave.EFeature.EChangeProcessDataMode))
                {
                    slave.SettingsData.Settings.UseLrdLwr = disableLrw;
                }
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            bool checkVendorId;
            if(EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, slaveNode.Settings, "Settings", "CheckVendorId",
                IsRequired.OPTIONAL, out checkVendorId))
            {
                slave.SettingsData.Settings.CheckVendorId = checkVendorId;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            bool checkProductCode;
            if (EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, slaveNode.Settings, "Settings", "CheckProductCode",
                IsRequired.OPTIONAL, out checkProductCode))
            {
                slave.SettingsData.Settings.CheckProductCode = checkProductCode;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            string checkRevisionNo;
            if (EcEniBuilderConfig.ReadValue(slaveNode, slaveNode.Settings, "Settings", "CheckRevisionNo",
                IsRequired.OPTIONAL, out checkRevisionNo))
            {
                // The text is converted by ConvertCheckType. It is applied only after all slaves
                // exist, so it has no effect on the revision fallback in GenerateEniDevice.
                slave.SettingsData.Settings.CheckRevisionNo = EcEniBuilderConfig.ConvertCheckType(checkRevisionNo);
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            bool checkSerialNo;
            if (EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, slaveNode.Settings, "Settings", "CheckSerialNo",
                IsRequired.OPTIONAL, out checkSerialNo))
            {
                slave.SettingsData.Settings.CheckSerialNo = checkSerialNo;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            uint ado;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "IdentificationAdo",
                IsRequired.OPTIONAL, out ado))
            {
                // The cast to ushort keeps the low 16 bits: 0x12345 becomes 0x2345.
                slave.SettingsData.Settings.IdentificationAdo = (ushort) ado;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            uint watchdogMultiplier;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "WatchdogMultiplier",
                IsRequired.OPTIONAL, out watchdogMultiplier))
            {
                slave.SettingsData.Settings.WatchdogMultiplier = watchdogMultiplier;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            uint pdiWatchdog;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "PdiWatchdog",
                IsRequired.OPTIONAL, out pdiWatchdog))
            {
                slave.SettingsData.Settings.PdiWatchdog = pdiWatchdog;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            uint smWatchdog;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "SmWatchdog",
                IsRequired.OPTIONAL, out smWatchdog))
            {
                slave.SettingsData.Settings.SmWatchdog = smWatchdog;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            bool potRefClock;
            if (EcEniBuilderConfig.ReadValueAsBoolean(slaveNode, slaveNode.Settings, "Settings", "PotentialRefClock",
                IsRequired.OPTIONAL, out potRefClock))
            {
                slave.SettingsData.Settings.ActivatedAsPotentialRefClock = potRefClock;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            uint mailboxTimeout;
            // The key is spelled MailboxAccessTimout, the same as the settings property it sets.
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "MailboxAccessTimout",
                IsRequired.OPTIONAL, out mailboxTimeout))
            {
                slave.SettingsData.Settings.MailboxAccessTimout = mailboxTimeout;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            uint preopTimeout;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "PreopTimeout",
                IsRequired.OPTIONAL, out preopTimeout))
            {
                slave.SettingsData.Settings.PreopTimeout = preopTimeout;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            uint safeopOpTimeout;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "SafeopOpTimeout",
                IsRequired.OPTIONAL, out safeopOpTimeout))
            {
                slave.SettingsData.Settings.SafeopOpTimeout = safeopOpTimeout;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            uint backToInitTimeout;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "BackToInitTimeout",
                IsRequired.OPTIONAL, out backToInitTimeout))
            {
                slave.SettingsData.Settings.BackToInitTimeout = backToInitTimeout;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            uint backToSafeopTimeout;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "BackToSafeopTimeout",
                IsRequired.OPTIONAL, out backToSafeopTimeout))
            {
                slave.SettingsData.Settings.BackToSafeopTimeout = backToSafeopTimeout;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            uint mbxOutSize;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "MailBoxOutputSize", IsRequired.OPTIONAL, out mbxOutSize))
            {
                slave.SettingsData.Settings.MailBoxOutputSize = mbxOutSize;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            uint mbxInSize;
            if (EcEniBuilderConfig.ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "MailBoxInputSize", IsRequired.OPTIONAL, out mbxInSize))
            {
                slave.SettingsData.Settings.MailBoxInputSize = mbxInSize;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }
            return true;
        }

        /// <summary>
        /// Applies gateway-specific settings, inputs and outputs; slaves without a Gateway are
        /// skipped. If the gateway does not support a feature a section needs, the slave fails
        /// without a log entry.
        /// </summary>
        private bool ParseTypeSpecificParameters(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            if (slave.Gateway == null)
            {
                return true;
            }
            var gwDevice = slave.Gateway as EcEniEngine.EcEniGatewayDevice;
            // Dependencies are verified before the gateway's object dictionary or slot data is
            // read.
            slave.Device.VerifyUpdateDependencies();

            int i = 0;
            if (slaveNode.TypeSpecific.Settings.Count > 0)
            {
                if (!gwDevice.GatewayIsSupported(EcEniEngine.EcEniGatewayDevice.EGatewayFeature.EOdEntries))
                {
                    return false;
                }

                // OD entries are read once, and each configured sub-entry is written into this
                // list, matched by Name and SubName. The list goes back to the gateway in one
                // WriteOdEntries call after the loop. A missing Value writes an empty string.
                List<EcEniEngine.EcEniGatewayDevice.OdEntry> odEntries = gwDevice.ReadOdEntries();
                if (odEntries == null)
                    return false;

                foreach (Dictionary<string, string> settingsNode in slaveNode.TypeSpecific.Settings)
                {
                    string entryName;
                    if (!EcEniBuilderConfig.ReadValue(slaveNode, settingsNode, "TypeSpecific/Settings", "Name",
                        IsRequired.MANDATORY, out entryName))
                    {
                        return false;
                    }

                    string subEntryName;
                    if (!EcEniBuilderConfig.ReadValue(slaveNode, settingsNode, "TypeSpecific/Settings", "SubName",
                        IsRequired.MANDATORY, out subEntryName))
                    {
                        return false;
                    }

                    string value;
                    if (!EcEniBuilderConfig.ReadValue(slaveNode, settingsNode, "TypeSpecific/Settings", "Value",
                        IsRequired.OPTIONAL, out value))
                    {
                        value = "";
                    }

                    EcEniEngine.EcEniGatewayDevice.OdEntry entry =
                        odEntries.FirstOrDefault(e => e.Name.Equals(entryName));
                    if (entry == null)
                    {
                        EcEniBuilderConfig.LogError(slaveNode, "Name of type specific setting not found TypeSpecific/Settings[{0}]",
                            i);
                        return false;
                    }

                    EcEniEngine.EcEniGatewayDevice.OdSubEntry subEntry =
                        entry.SubEntries.FirstOrDefault(e => e.Name.Equals(subEntryName));
                    if (subEntry == null)
                    {
                        EcEniBuilderConfig.LogError(slaveNode,
                            "SubName of type specific setting not found TypeSpecific/Settings[{0}]", i);
                        return false;
                    }

                    if (!gwDevice.WriteOdSubEntry(odEntries, subEntry, value))
                    {
                        EcEniBuilderConfig.LogError(slaveNode, "Write OD sub entry failed for TypeSpecific/Settings[{0}]", i);
                        return false;
                    }

                    ++i;
                }

                // A failed final write fails the slave; the index in the message is the number of
                // settings processed.
                if (!gwDevice.WriteOdEntries(odEntries))
                {
                    EcEniBuilderConfig.LogError(slaveNode, "Write OD entries failed for TypeSpecific/Settings[{0}]", i);
                    return false;
                }

                slave.Device.VerifyUpdateDependencies();
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            if (slaveNode.TypeSpecific.Inputs.Count > 0)
            {
                if (!gwDevice.GatewayIsSupported(EcEniEngine.EcEniGatewayDevice.EGatewayFeature.ESlotModuleData))
                {
                    return false;
                }

                foreach (Dictionary<string, string> inputsNode in slaveNode.TypeSpecific.Inputs)
                {
                    // Slot-module data is read again for every input, because ApplySlot changes
                    // which slots are occupied. Each input takes the first slot with no module
                    // pair and a module found by its Type; true selects input modules here.
                    EcEniEngine.EcEniGatewayDevice.GatewaySlotModuleData slotModuleData = gwDevice.ReadSlotModuleData();
                    if (slotModuleData == null)
                        return false;

                    string name;
                    if (!EcEniBuilderConfig.ReadValue(slaveNode, inputsNode, "TypeSpecific/Inputs", "Name",
                        IsRequired.MANDATORY, out name))
                    {
                        return false;
                    }

                    string type;
                    if (!EcEniBuilderConfig.ReadValue(slaveNode, inputsNode, "TypeSpecific/Inputs", "Type",
                        IsRequired.MANDATORY, out type))
                    {
                        return false;
                    }

                    EcEniEngine.EcEniGatewayDevice.GatewaySlot slot =
                        slotModuleData.Slots.FirstOrDefault(
                            s => !slotModuleData.Pairs.Any(p => p.Key.Index == s.Index));
                    if (slot == null)
                    {
                        EcEniBuilderConfig.LogError(slaveNode, "No empty slot found for TypeSpecific/Inputs[{0}]", i);
                        return false;
                    }

                    EcEniEngine.EcEniGatewayDevice.GatewayModuleEntry module = EcEniEngine.EcEniGatewayDevice.FindModuleEntry(slotModuleData, type, true);
                    if (module == null)
                    {
                        EcEniBuilderConfig.LogError(slaveNode, "Type specific data type not found TypeSpecific/Inputs[{0}]", i);
                        return false;
                    }

                    if (!gwDevice.ApplySlot(slot, module))
                    {
                        EcEniBuilderConfig.LogError(slaveNode, "Apply slot failed for TypeSpecific/Inputs[{0}]", i);
                        return false;
                    }

                    slave.Device.VerifyUpdateDependencies();
                    ++i;
                }
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            i = 0;
            if (slaveNode.TypeSpecific.Outputs.Count > 0)
            {
                if (!gwDevice.GatewayIsSupported(EcEniEngine.EcEniGatewayDevice.EGatewayFeature.ESlotModuleData))
                {
                    return false;
                }

                foreach (Dictionary<string, string> outputsNode in slaveNode.TypeSpecific.Outputs)
                {
                    // Same steps as for inputs, with slot data read again each time, but false is
                    // passed to FindModuleEntry.
                    EcEniEngine.EcEniGatewayDevice.GatewaySlotModuleData slotModuleData = gwDevice.ReadSlotModuleData();
                    if (slotModuleData == null)
                        return false;

                    string name;
                    if (!EcEniBuilderConfig.ReadValue(slaveNode, outputsNode, "TypeSpecific/Outputs", "Name",
                        IsRequired.MANDATORY, out name))
                    {
                        return false;
                    }

                    string type;
                    if (!EcEniBuilderConfig.ReadValue(slaveNode, outputsNode, "TypeSpecific/Outputs", "Type",
                        IsRequired.MANDATORY, out type))
                    {
                        return false;
                    }

                    EcEniEngine.EcEniGatewayDevice.GatewaySlot slot =
                        slotModuleData.Slots.FirstOrDefault(
                            s => !slotModuleData.Pairs.Any(p => p.Key.Index == s.Index));
                    if (slot == null)
                    {
                        EcEniBuilderConfig.LogError(slaveNode, "No empty slot found TypeSpecific/Outputs[{0}]", i);
                        return false;
                    }

                    EcEniEngine.EcEniGatewayDevice.GatewayModuleEntry module = EcEniEngine.EcEniGatewayDevice.FindModuleEntry(slotModuleData, type, false);
                    if (module == null)
                    {
                        EcEniBuilderConfig.LogError(slaveNode, "Type specific data type not found TypeSpecific/Outputs[{0}]", i);
                        return false;
                    }

                    if (!gwDevice.ApplySlot(slot, module))
                    {
                        EcEniBuilderConfig.LogError(slaveNode, "Apply slot failed for TypeSpecific/Outputs[{0}]", i);
                        return false;
                    }

                    slave.Device.VerifyUpdateDependencies();
                    ++i;
                }
            }

            if (i > 0)
            {
                slave.Device.VerifyUpdateDependencies();
            }

            return true;
        }

        /// <summary>
        /// Configures the master on EniFile's existing device instead of creating a new one: name,
        /// cycle time, DC mode, cyclic tasks and master sync units. A null master node returns the
        /// device unchanged.
        /// </summary>
        private EcEniDevice CreateDevice(EcEniFile eniFile, EcEbiDevice masterNode)
        {
            EcEniDevice device = eniFile.Device;
            if (masterNode == null)
            {
                return device;
            }

            device.Name = masterNode.Name;
            device.SettingsData.CycleTimeUs = masterNode.CycleTimeUs;

            // Only the exact strings BusShift, MasterShift and ExternalSync set a DC mode; any
            // other non-empty value logs a warning and keeps the current mode. The sync window and
            // 64-bit time flags are copied whenever a DC block exists.
            if (masterNode.DcInfo != null)
            {
                if (!String.IsNullOrEmpty(masterNode.DcInfo.DcMode))
                {
                    if (masterNode.DcInfo.DcMode.Equals("BusShift"))
                    {
                        device.SettingsData.DcMode = EcEniDevice.SettingsDcMode.EDcModeBusShift;
                    }
                    else if (masterNode.DcInfo.DcMode.Equals("MasterShift"))
                    {
                        device.SettingsData.DcMode = EcEniDevice.SettingsDcMode.EDcModeMasterShift;
                    }
                    else if (masterNode.DcInfo.DcMode.Equals("ExternalSync"))
                    {
                        device.SettingsData.DcMode = EcEniDevice.SettingsDcMode.EDcModeExternalSync;
                    }
                    else
                    {
                        EcEniBuilderConfig.LogWarn(masterNode, "Wrong format for attribute Master/Dc@Mode. Using default mode");
                    }
                }
                device.SettingsData.SyncWindowMonitoring = masterNode.DcInfo.SyncWindowMonitoring;
                device.SettingsData.SystemTime64Bit = masterNode.DcInfo.SystemTime64Bit;
            }

            foreach (Dictionary<string, string> cyclicTask in masterNode.CyclicTasks)
            {
                // A cyclic task without TaskId is logged and skipped. TaskId "0", compared as a
                // string, only updates the comment of the first existing task. Any other id, even
                // "00", is appended as a new task, with no check for duplicates.
                if (!cyclicTask.ContainsKey("TaskId"))
                {
                    EcEniBuilderConfig.LogError(masterNode, "TaskId not found for CyclicTask[{0}]",
                        masterNode.CyclicTasks.IndexOf(cyclicTask));
                    continue;
                }

                // A non-empty SlaveSyncUnits value only triggers a deprecation warning and is not
                // applied.
                if (cyclicTask.ContainsKey("SlaveSyncUnits") && cyclicTask["SlaveSyncUnits"].Length > 0)
                {
                    EcEniBuilderConfig.LogWarn(masterNode,
                        "Deprecated tag 'SlaveSyncUnits' found for CyclicTask[{0}]. Please use 'SyncUnitPairs'.",
                        masterNode.CyclicTasks.IndexOf(cyclicTask));
                }

                if (cyclicTask["TaskId"].Equals("0")) // Update default task.
                {
                    if (cyclicTask.ContainsKey("Comment"))
                    {
                        device.SettingsData.CyclicTasks[0].Comment = cyclicTask["Comment"];
                    }
                }
                else
                {
                    var newCyclicTask = new EcEniDevice.Settings.CyclicTask() { TaskId = cyclicTask["TaskId"] };
                    
                    if (cyclicTask.ContainsKey("CycleTime"))
                    {
                        newCyclicTask.CycleTime = EcEniEngine.EcXmlUtility.ParseUint(cyclicTask["CycleTime"]);
                    }

                    if (cyclicTask.ContainsKey("Comment"))
                    {
                        newCyclicTask.Comment = cyclicTask["Comment"];
                    }

                    device.SettingsData.CyclicTasks.Add(newCyclicTask);
                }
            }

            // Settings, including the newly added tasks, are pushed to the device before the
            // master sync units are created.
            device.SettingsUpdate(device.SettingsData);

            // Create master sync units
            foreach (Dictionary<string, string> masterSyncUnit in masterNode.MasterSyncUnits)
            {
                if (!masterSyncUnit.ContainsKey("MsuId"))
                {
                    EcEniBuilderConfig.LogError(masterNode, "MsuId not found for MasterSyncUnit[{0}]",
                        masterNode.MasterSyncUnits.IndexOf(masterSyncUnit));
                    continue;
                }
                // A given TaskId must match one of the device's cyclic task ids as a string; the
                // comparison covers tasks added above.
                if (masterSyncUnit.ContainsKey("TaskId")
                    && device.SettingsData.CyclicTasks.All(t => !t.TaskId.Equals(masterSyncUnit["TaskId"])))
                {
                    EcEniBuilderConfig.LogError(masterNode, "TaskId not found for MasterSyncUnit[{0}]",
                        masterNode.MasterSyncUnits.IndexOf(masterSyncUnit));
                    continue;
                }

                if (masterSyncUnit.ContainsKey("MsuId"))
                {
                    // An MSU with the same id is not duplicated: only its Name is updated when
                    // given, and its other keys are ignored.
                    EcEniDeviceCyclicTasks.MasterSyncUnit msu = device.CyclicTasksData.MasterSyncUnits.FirstOrDefault(t => t.SyncUnitId == EcEniEngine.EcXmlUtility.ParseUint(masterSyncUnit["MsuId"]));
                    if (msu != null)
                    {
                        if (masterSyncUnit.ContainsKey("Name"))
                            msu.Name = masterSyncUnit["Name"];
                        continue;
                    }
                }

                // A new MSU defaults to the first cyclic task and a name such as "MasterSyncUnit
                // 3" for id 3; TaskId and Name keys override these. The id is stored as a ushort.
                ushort msuId = (ushort)EcEniEngine.EcXmlUtility.ParseUint(masterSyncUnit["MsuId"]);
                var newSyncUnit = new EcEniDeviceCyclicTasks.MasterSyncUnit()
                {
                    SyncUnitId = msuId,
                    TaskId = device.SettingsData.CyclicTasks[0].TaskId,
                    Name = $"MasterSyncUnit {msuId}",
                };

                if (masterSyncUnit.ContainsKey("TaskId"))
                {
                    newSyncUnit.TaskId = masterSyncUnit["TaskId"];
                }

                if (masterSyncUnit.ContainsKey("Name"))
                {
                    newSyncUnit.Name = masterSyncUnit["Name"];
                }

                // Fixed offsets are used only when both InputOffset and OutputOffset are given.
                if (masterSyncUnit.ContainsKey("InputOffset") && masterSyncUnit.ContainsKey("OutputOffset"))
                {
                    newSyncUnit.UseFixedOffsets = true;
                    newSyncUnit.InputOffset = EcEniEngine.EcXmlUtility.ParseUint(masterSyncUnit["InputOffset"]);
                    newSyncUnit.OutputOffset = EcEniEngine.EcXmlUtility.ParseUint(masterSyncUnit["OutputOffset"]);
                }

                device.CyclicTasksData.MasterSyncUnits.Add(newSyncUnit);
            }

            // All master sync units are written once, together with the current sync unit pairs.
            // GenerateEniDevice later checks pair MsuIds of 1000 or more against this list.
            device.CyclicTasksData.Write(device.CyclicTasksData.MasterSyncUnits, device.CyclicTasksData.SyncUnitPairs, false);

            return device;
        }
    }
}
