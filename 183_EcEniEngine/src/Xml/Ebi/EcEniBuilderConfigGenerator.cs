/*
 * Builds an EcEniBuilderConfig from an EcEniDevice in two stages. It first copies device-wide data
 * (name, cycle time, DC mode, groups, cyclic tasks, master sync units, sync unit pairs, trace
 * variables and copy links) into string dictionaries, then creates one EcEbiSlave for each slave
 * in bus order. For each slave it creates a default reference slave from the ESI cache with the
 * same vendor, product and revision, replays the slave's modules and gateway settings onto it, and
 * compares the two. Most slave sections therefore hold only add, remove and edit differences.
 * Generate is the only entry point, and any exception turns the whole result into null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EcEniEngine.EniGenerator;
using DraneZa;

namespace EcEniEngine.Xml.Ebi
{
    #region Class-EcEniBuilderConfigGenerator (3.2.0.17)

    /// <summary>
    /// Generator of Eni Builder configuration
    /// </summary>
    /// <remarks>
    /// Version: 3.2.0.17
    /// </remarks>
    class EcEniBuilderConfigGenerator
    {
        #region Fields

        #region Section-Private

        /// <summary>
        /// An instance that represent life time of EniEngine
        /// </summary>
        EcEniEngineApp _appInstance;

        /// <summary>
        /// The generated Eni builder configuration
        /// </summary>
        readonly EcEniBuilderConfig _config;
        #endregion Section-Private

        #endregion Fields

        #region Constructor/Destructor

        #region Section-Private

        /// <summary>
        /// Constructor
        /// </summary>
        EcEniBuilderConfigGenerator()
        {
            // The constructor is private, so instances come only from Generate, which makes a new
            // one on each call; _config therefore starts empty for every device and results never
            // mix between calls.
            _config = new EcEniBuilderConfig();
        }

        #endregion Section-Private

        #endregion Constructor/Destructor

        #region Methods

        #region Section-Public

        /// <summary>
        /// Generates Eni Builder configuration code from a config device
        /// </summary>
        /// <param name="device">Device</param>
        /// <returns>Eni Builder configuration as EcEniBuilderConfig</returns>
        public static EcEniBuilderConfig Generate(EcEniDevice device)
        {
            // The assertion helper's result decides the early exit: when it returns true for a
            // null device, Generate returns null without creating a generator.
            if (DraneZa.Logger.InternalError.Assert(device != null, "Generate: device is null!"))
                return null;

            // A new generator is needed on each call because _config and _appInstance are instance
            // state that GenerateEniBuilderConfig fills in.
            var generator = new EcEniBuilderConfigGenerator();
            return generator.GenerateEniBuilderConfig(device);
        }
        #endregion Section-Public

        #region Section-Private

        /// <summary>
        /// Generates Eni Builder configuration code
        /// </summary>
        /// <returns>Eni Builder configuration as EcEniBuilderConfig</returns>
        EcEniBuilderConfig GenerateEniBuilderConfig(EcEniDevice device)
        {
            // _appInstance must be set before the try block, because both the catch handler and
            // CreateSlave report through it.
            _appInstance = device.AppInstance.EniEngine;

            // Any exception thrown while building is caught here, including one from a per-slave
            // writer. The partly filled _config is then dropped and the caller gets null, not a
            // partial configuration.
            try
            {
                GenerateEniBuilderConfigInt(device);
                return _config;
            }
            catch (Exception ex)
            {
                // The exception is reported with the EDebug code; the caller only sees the null
                // result.
                _appInstance.Notify(EcEniEngineCode.EDebug, ex);
                return null;
            }
        }

        /// <summary>
        /// Generates Eni Builder configuration code
        /// </summary>
        void GenerateEniBuilderConfigInt(EcEniDevice device)
        {
            // The ENI file name is always set to this fixed value and does not depend on the
            // device.
            _config.EniFileName = "eni.xml";

            var configDevice = device.ConfigDevice;
            var configSettings = configDevice.Settings;
            // The device name comes from the config device description, and the cycle time is
            // copied unchanged in microseconds.
            _config.Device.Name = configDevice.Description;
            _config.Device.CycleTimeUs = configDevice.CycleTimeUs;

            var dcSettings = configSettings.Dc;
            // The DC mode is stored as its name string from the helper, not as a numeric value,
            // because every field of the builder config is text.
            _config.Device.DcInfo.DcMode = EcEniEngine.EniGenerator.EcConfigDeviceDcSettings.EcDcModeHelper.GetName(dcSettings.DcMode);
            _config.Device.DcInfo.SyncWindowMonitoring = dcSettings.SyncWindowMonitoring;
            _config.Device.DcInfo.SystemTime64Bit = dcSettings.SystemTime64Bit;

            // Each group becomes one dictionary. The Members value starts with the head slave
            // address, followed by each address in group.Slaves, joined with ';'. For example,
            // head 1001 with slaves 1002 and 1003 gives "1001;1002;1003".
            foreach (EcEniDevice.GroupMember group in device.Groups)
            {
                string memberString = group.HeadSlave.Address.ToString();

                foreach (EcEniSlave slave in group.Slaves)
                    memberString += ";" + slave.Address;

                var groupSettingsDict = new Dictionary<string, string>();
                groupSettingsDict["Name"] = group.Name;
                groupSettingsDict["TaskId"] = group.TaskId.ToString();
                groupSettingsDict["Members"] = memberString;
                // Pin offsets are written only for pinned groups. Without separate offsets, both
                // keys get the same PdiOffset, so an offset of 64 yields PinInputOffset=64 and
                // PinOutputOffset=64.
                if (group.PinGroup)
                {
                    if (group.UseSeparateInOutOffset)
                    {
                        groupSettingsDict["PinInputOffset"] = group.PdiInOffset.ToString();
                        groupSettingsDict["PinOutputOffset"] = group.PdiOutOffset.ToString();
                    }
                    else
                    {
                        groupSettingsDict["PinInputOffset"] = group.PdiOffset.ToString();
                        groupSettingsDict["PinOutputOffset"] = group.PdiOffset.ToString();
                    }
                }
                // HcIdentificationValue is optional; when it is null the key is absent, not
                // written as an empty string.
                if (group.HcIdentificationValue != null)
                    groupSettingsDict["HcIdentificationValue"] = group.HcIdentificationValue.ToString();
                _config.Device.Groups.Add(groupSettingsDict);
            }

            // Each cyclic task becomes a dictionary keyed by its position in CyclicTasks. Task 0
            // carries only TaskId and Comment, while later tasks also get CycleTime.
            foreach (EcConfigDeviceCyclicTask cyclicTask in configSettings.CyclicTasks)
            {
                // IndexOf returns the position of the first matching element, which is the loop
                // position when the list holds distinct task objects.
                int taskId = configSettings.CyclicTasks.IndexOf(cyclicTask);

                var cyclicTaskDict = new Dictionary<string, string>();
                cyclicTaskDict["TaskId"] = taskId.ToString(CultureInfo.CurrentCulture);

                if (taskId == 0)
                {
                    // The comment is stored before the skip test below, but a skipped task's
                    // dictionary is never added, so the assignment has no effect in that case.
                    cyclicTaskDict["Comment"] = cyclicTask.Comment;

                    // ignore task #0 only if it is the only task declared (we 
                    // don't want to ignore it when other tasks are declared, 
                    // otherwise the task that has an ID "1" in the EtherLab 
                    // Master configuration file would be stored with an ID "0" 
                    // in both ENI and ESM configuration files...)
                    if (configSettings.CyclicTasks.Count == 1 && cyclicTask.Comment.Equals("Task 0"))
                        continue;
                }
                else
                {
                    // CycleTime is nullable, so a missing cycle time stores a null value under the
                    // CycleTime key instead of leaving the key out.
                    cyclicTaskDict["CycleTime"] = cyclicTask.CycleTime?.ToString(CultureInfo.CurrentCulture);
                    cyclicTaskDict["Comment"] = cyclicTask.Comment;
                }
                _config.Device.CyclicTasks.Add(cyclicTaskDict);
            }

            // Each master sync unit records its id, task and name. Input and output offsets are
            // added only when UseFixedOffsets is set; otherwise the keys are absent.
            foreach (EcEniEngine.EniGenerator.EcConfigDeviceMasterSyncUnit masterSyncUnit in configSettings.MasterSyncUnits)
            {
                var masterSyncDict = new Dictionary<string, string>();
                masterSyncDict["MsuId"] = masterSyncUnit.SyncUnitId.ToString(CultureInfo.CurrentCulture);
                // TaskId is already a string on the sync unit, so it is stored without formatting.
                masterSyncDict["TaskId"] = masterSyncUnit.TaskId;
                masterSyncDict["Name"] = masterSyncUnit.Name;
                if (masterSyncUnit.UseFixedOffsets)
                {
                    masterSyncDict["InputOffset"] = masterSyncUnit.InputOffset.ToString(CultureInfo.CurrentCulture);
                    masterSyncDict["OutputOffset"] = masterSyncUnit.OutputOffset.ToString(CultureInfo.CurrentCulture);
                }
                _config.Device.MasterSyncUnits.Add(masterSyncDict);
            }

            // Sync units of precompilled slaves need not be stored
            foreach (EcEniEngine.EniGenerator.EcConfigDeviceSyncUnitPair syncUnitPair in configSettings.SyncUnitPairs)
            {
                // The test skips sync unit numbers from 10 through 999 inclusive. For example, 5
                // and 1000 are stored, while 10 and 999 are dropped.
                if (syncUnitPair.SyncUnit < 1000 && syncUnitPair.SyncUnit >= 10)
                    continue;

                var syncUnitDict = new Dictionary<string, string>();
                syncUnitDict["MsuId"] = syncUnitPair.SyncUnit.ToString(CultureInfo.CurrentCulture);
                syncUnitDict["PhysAddr"] = syncUnitPair.SlaveAddress.ToString(CultureInfo.CurrentCulture);
                syncUnitDict["SlaveSu"] = syncUnitPair.SlaveSu.ToString(CultureInfo.CurrentCulture);
                _config.Device.SyncUnitPairs.Add(syncUnitDict);
            }

            // Trace variables are copied as name, data type and bit size; nothing is compared or
            // filtered.
            foreach (EcEniEngine.EniGenerator.EcConfigDeviceTraceVariable traceVariable in configSettings.TraceVariables)
            {
                var traceVarDict = new Dictionary<string, string>();
                traceVarDict["Name"] = traceVariable.Name;
                traceVarDict["DataType"] = traceVariable.DataType;
                traceVarDict["BitSize"] = traceVariable.BitSize.ToString(CultureInfo.CurrentCulture);
                _config.Device.TraceVariables.Add(traceVarDict);
            }

            // Device-level copy links are stored only when a source PDO is known. TraceVariableIdx
            // is the source PDO index in decimal, while destination indices use the "#x" hex form,
            // so 0x1600 becomes "#x1600".
            foreach (EcConfigSlaveToSlaveCopyLink link in configDevice.SlaveToSlaveCopyLinks)
            {
                if (link.SrcPdoInfo == null)
                    continue;

                var copyLinkedDict = new Dictionary<string, string>
                {
                    {"TraceVariableIdx", string.Format("{0}", link.SrcPdoInfo.PdoIndex)},
                    {"DstPhysAddr", string.Format("{0}", link.DstSlavePhysAddr)}
                };
                
                // The dictionary above is built before this test, but a link without destination
                // PDO info is never added to CopyLinks, so it is dropped completely.
                if (link.DstPdoInfo == null)
                    continue;
                
                // The entry index and alias offset are optional and appear only when they have a
                // value. The sub index is written in decimal, and the indices in hex.
                copyLinkedDict.Add("DstPdoIndex", string.Format("#x{0:x}", link.DstPdoInfo.PdoIndex));
                if (link.DstPdoInfo.PdoEntryIndex.HasValue)
                    copyLinkedDict.Add("DstPdoEntryIndex", string.Format("#x{0:x}", link.DstPdoInfo.PdoEntryIndex));
                if (link.DstPdoInfo.PdoEntrySubIndex.HasValue)
                    copyLinkedDict.Add("DstPdoEntrySubIndex", string.Format("{0}", link.DstPdoInfo.PdoEntrySubIndex));
                if (link.DstPdoInfo.AliasOffset.HasValue)
                    copyLinkedDict.Add("DstAliasOffset", string.Format("{0}", link.DstPdoInfo.AliasOffset));

                _config.Device.CopyLinks.Add(copyLinkedDict);
            }

            // Slaves are processed in bus order. A slave for which CreateSlave returns null is
            // left out, and because each slave's Index comes from the current count, later slaves
            // close the gap: with A, B and C where B fails, A gets 0 and C gets 1.
            foreach (EcEniSlave slave in device.SlavesInBusOrder)
            {
                EcEbiSlave ebiSlave = CreateSlave(slave);

                if (ebiSlave == null)
                    continue;

                _config.Slaves.Add(ebiSlave);
            }
        }

        /// <summary>
        /// Creates and fills in a node of a EBI configuration file for the specified slave if possible.
        /// </summary>
        /// <returns>The requested node or null in case of error</returns>
        EcEbiSlave CreateSlave(EcEniSlave slave)
        {
            // CreateSlave fills the identity fields first, then builds a default reference slave,
            // replays MDP and gateway changes onto it, and finally runs the section writers. These
            // compare the configured slave against that reference, so the order of the steps below
            // matters.
            string customName = slave.SlaveConfig.Settings.CustomName;
            uint physAddr = slave.SlaveConfig.Settings.PhysAddr;

            // The comment combines the station address and the ESI name; address 1001 with name
            // "X" gives "Slave 1001 (X)".
            string slaveComment = ("Slave " + physAddr + " (" +
                slave.SlaveConfig.Information.Name + ")");

            uint productCode = slave.SlaveConfig.Information.ProductCode;
            // A missing revision number becomes 0, both here and when the reference slave is
            // looked up below.
            uint revisionNo = slave.SlaveConfig.Information.RevisionNo.GetValueOrDefault();

            var ebiSlave = new EcEbiSlave()
            {
                Index = (uint) _config.Slaves.Count,
                Name = customName,
                StationAddress = physAddr,
                Comment = slaveComment,
                VendorId = slave.SlaveConfig.Id.VendorId,
                ProductCode = productCode,
                RevisionNo = revisionNo,
            };

            // The previous port node is created only when the settings say there is one; the port
            // is stored by its name from EcPortNumberHelper.
            if (slave.SlaveConfig.Settings.HasPreviousPort)
            {
                var previousPortConfig = slave.SlaveConfig.Settings.PreviousPort;
                ebiSlave.PreviousPort = new EcEbiSlave.SlavePreviousPort()
                {
                    PhysAddr = previousPortConfig.PhysAddr,
                    Port = EcPortNumberHelper.GetName(previousPortConfig.Port)
                };
            }

            var dcInfo = slave.SlaveConfig.Information.Dc;
            // DC info is written only when the slave has DC data, reports DC support, and has DC
            // enabled. It then records only the name of the selected operation mode.
            if (dcInfo != null && slave.SlaveConfig.Information.DcSupported && dcInfo.DcEnabled())
            {
                ebiSlave.DcInfo = new EcEbiSlave.SlaveDcInfo()
                {
                    OperationMode = dcInfo.SelectedOpMode.Name
                };
            }

            // copy slave from EtherCAT ENI slave cache to an new instance
            // we need new instances of EcEniSlave, EcInfoProductDesc, EcInfoModuleDesc, EcInfoInitCmdDesc and EcInfoSlot for each slave
            var orgDevice = EcEniDevice.CreateDevice(slave.Device.AppInstance);
            // orgSlave becomes the baseline for every comparison that follows. It sits on its own
            // newly created device, so changing it here leaves the configured device untouched.
            var orgSlave = EcEniSlave.CreateSlave(orgDevice,
                slave.SlaveConfig.Id.VendorId,
                slave.SlaveConfig.Information.ProductCode,
                slave.SlaveConfig.Information.RevisionNo.GetValueOrDefault());

            // Without a valid ESI cache entry there is nothing to compare against, so the error is
            // reported and the slave is left out of the configuration.
            if (orgSlave == null || !orgSlave.IsEsiInfoValid)
            {
                _appInstance.Notify(EcEniEngineCode.EErrNoEsiEntryFoundInCache, slave.Name, slave.VendorId, slave.ProductCode, slave.RevisionNo);
                return null;
            }

            // The reference slave must be on its device, and its dependencies updated, before it
            // is read; the writers below use data that this update fills in.
            orgDevice.AddSlave(orgSlave, false);
            orgDevice.VerifyUpdateDependencies(false);

            // get original copied slave from device.Slaves
            orgSlave = orgDevice.Slaves.FirstOrDefault(s => s.Address == orgSlave.Address);
            // The lookup above replaces orgSlave with the instance held in orgDevice.Slaves that
            // has the same Address. If none matches, the slave is left out without any
            // notification.
            if (orgSlave == null)
                return null;

            // WriteMdps runs before the module replay below, so it compares the configured
            // slot/module pairs with the reference's untouched default layout.
            WriteMdps(ebiSlave, slave, orgSlave);

            // For MDP slaves, the reference is made to carry the same modules as the configured
            // slave. First every slot the configured slave uses that already holds a module is
            // cleared, then modules are assigned by ident and renamed. After that, the PDO and
            // init-command writers compare against the same module layout.
            if (slave.IsSupported(EcEniSlave.EFeature.EMdp))
            {
                foreach (var sm in slave.MdpData.SlotModulePairs)
                {
                    // find slot by number
                    var slot = orgSlave.MdpData.FindSlot(sm.Slot.Nr);
                    if (slot == null)
                        continue;

                    if (!slot.IsModuleAssigned)
                        continue;

                    // Clearing all these slots before any assignment means the assignments in the
                    // second loop start from empty slots and not from the default modules.
                    orgSlave.MdpData.ClearSlot(slot);
                }

                // Dependencies are updated between the two passes so that the reference reflects
                // the cleared slots before modules are applied.
                orgSlave.Device.VerifyUpdateDependencies(false);

                foreach (var sm in slave.MdpData.SlotModulePairs)
                {
                    // find slot by number
                    var slot = orgSlave.MdpData.FindSlot(sm.Slot.Nr);
                    if (slot == null)
                        continue;

                    // find module entry by ident
                    var moduleEntry = orgSlave.MdpData.FindModuleEntry(sm.ModuleEntry.ModuleIdent);
                    if (moduleEntry == null)
                        continue;

                    // Slots or module idents that the reference does not know are skipped, so such
                    // a pair simply gives no assignment on the reference.
                    orgSlave.MdpData.ApplySlotAndMoveSubsequentAssignments(slot, moduleEntry);
                    orgSlave.MdpData.SetCustomModuleName(slot, sm.Name);
                }

                // A final dependency update makes the reference's PDO data follow the new module
                // assignments before the writers read it.
                orgSlave.Device.VerifyUpdateDependencies(false);
            }

            // WriteTypeSpecific must run before the rename block, because that block reads the
            // settings it adds to ebiSlave.TypeSpecific.Settings.
            WriteTypeSpecific(ebiSlave, slave, orgSlave);

            // When an active gateway supports PDO renaming and has type-specific settings, each
            // setting is written into the reference's gateway object dictionary. Missing OD
            // support, or OD entries that cannot be read, make the whole slave return null.
            if (slave.Gateway != null && slave.Gateway.GatewayIsActivated() && slave.Gateway.GatewayIsSupported(EcEniGatewayDevice.EGatewayFeature.ERenamePdos))
            {
                int idxRename = 0;

                if (ebiSlave.TypeSpecific.Settings.Count > 0)
                {
                    if (!slave.Gateway.GatewayIsSupported(EcEniGatewayDevice.EGatewayFeature.EOdEntries))
                        return null;

                    // device slave
                    var odEntries = slave.Gateway.ReadOdEntries();
                    if (odEntries == null)
                        return null;

                    // original slave
                    var odEntriesOrg = orgSlave.Gateway.ReadOdEntries();
                    if (odEntriesOrg == null)
                        return null;

                    foreach (var settingDict in ebiSlave.TypeSpecific.Settings)
                    {
                        string name, subName;
                        // A setting without Name or SubName is skipped silently. A missing Value
                        // becomes an empty string, so that sub entry is still written.
                        if (!EcEniBuilderConfig.ReadValue(ebiSlave, settingDict, "TypeSpecific/Settings", "Name", false, out name))
                            continue;
                        if (!EcEniBuilderConfig.ReadValue(ebiSlave, settingDict, "TypeSpecific/Settings", "SubName", false, out subName))
                            continue;

                        string value;
                        if (!EcEniBuilderConfig.ReadValue(ebiSlave, settingDict, "TypeSpecific/Settings", "Value", true, out value))
                            value = "";

                        // Names are matched exactly, with Equals. A name or sub name that the
                        // reference lacks is logged with the current idxRename and skipped.
                        var odEntryOrg = odEntriesOrg.FirstOrDefault(e => e.Name.Equals(name));
                        if (odEntryOrg == null)
                        {
                            EcEniBuilderConfig.LogError(ebiSlave, "Name of type specific setting not found TypeSpecific/Settings[{0}]", idxRename);
                            continue;
                        }
                        var odSubEntryOrg = odEntryOrg.SubEntries.FirstOrDefault(e => e.Name.Equals(subName));
                        if (odSubEntryOrg == null)
                        {
                            EcEniBuilderConfig.LogError(ebiSlave, "SubName of type specific setting not found TypeSpecific/Settings[{0}]", idxRename);
                            continue;
                        }
                        // The value is written into the list read from the configured slave, using
                        // the reference's matching sub entry. That list is then written as a whole
                        // to the reference gateway below. idxRename advances only after a
                        // successful write.
                        if (!orgSlave.Gateway.WriteOdSubEntry(odEntries, odSubEntryOrg, value))
                        {
                            EcEniBuilderConfig.LogError(ebiSlave, "Write OD sub entry failed for TypeSpecific/Settings[{0}]", idxRename);
                            continue;
                        }

                        // next setting has index + 1
                        idxRename++;
                    }

                    // If the combined write fails, the error is logged and the slave is left out.
                    if (!orgSlave.Gateway.WriteOdEntries(odEntries))
                    {
                        EcEniBuilderConfig.LogError(ebiSlave, "Write OD entries failed for TypeSpecific/Settings[{0}]", idxRename);
                        return null;
                    }

                    // The dependency update lets the reference's PDOs reflect the written OD
                    // values before WritePdos and WritePdoEntries compare against it.
                    orgSlave.Device.VerifyUpdateDependencies(false);
                }
            }

            // All of these writers see the reference after the MDP and OD replay. The differences
            // they record are therefore measured against a reference that already carries the
            // slave's modules and gateway settings.
            WritePdos(ebiSlave, slave, orgSlave);
            WritePdoEntries(ebiSlave, slave, orgSlave);
            WriteAliasVariables(ebiSlave, slave);
            WritePdoExclude(ebiSlave, slave, orgSlave);
            WriteInitCmds(ebiSlave, slave, orgSlave);
            WriteSoeInitCmds(ebiSlave, slave, orgSlave);
            WriteCopyLink(ebiSlave, slave);
            WriteEoe(ebiSlave, slave);
            WriteSettings(ebiSlave, slave, orgSlave);

            // The finished node is returned; the caller adds it to _config.Slaves, which also
            // fixes its Index.
            return ebiSlave;
        }

        /// <summary>
        /// Write all copy links for SlaveToSlave to Ebi builder config
        /// </summary>
        void WriteCopyLink(EcEbiSlave ebiSlave, EcEniSlave slave)
        {
            // Every copy link of the slave is written as a full record, not a difference.
            // Destination address and bit size are always present, and the rest depends on which
            // PDO info the link has.
            foreach (EcConfigSlaveToSlaveCopyLink copyLinkConfig in slave.SlaveConfig.Settings.SlaveToSlaveCopyLinks)
            {
                var copyLink = new Dictionary<string, string>
                {
                    { "PhysAddr", string.Format("{0}", copyLinkConfig.DstSlavePhysAddr) },
                    { "BitSize", string.Format("{0}", copyLinkConfig.BitSize) }
                };

                // all link data            
                if (copyLinkConfig.SrcPdoInfo != null && copyLinkConfig.DstPdoInfo != null)
                {
                    copyLink.Add("SrcPdoIndex", string.Format("#x{0:x}", copyLinkConfig.SrcPdoInfo.PdoIndex));
                    if (copyLinkConfig.SrcPdoInfo.PdoEntryIndex != null)
                        copyLink.Add("SrcPdoEntryIndex", string.Format("#x{0:x}", copyLinkConfig.SrcPdoInfo.PdoEntryIndex));
                    if (copyLinkConfig.SrcPdoInfo.PdoEntrySubIndex != null)
                        copyLink.Add("SrcPdoEntrySubIndex", string.Format("{0}", copyLinkConfig.SrcPdoInfo.PdoEntrySubIndex));
                    if (copyLinkConfig.SrcPdoInfo.AliasOffset != null)
                        copyLink.Add("SrcAliasOffset", string.Format("{0}", copyLinkConfig.SrcPdoInfo.AliasOffset));

                    copyLink.Add("DstPdoIndex", string.Format("#x{0:x}", copyLinkConfig.DstPdoInfo.PdoIndex));
                    if (copyLinkConfig.DstPdoInfo.PdoEntryIndex != null)
                        copyLink.Add("DstPdoEntryIndex", string.Format("#x{0:x}", copyLinkConfig.DstPdoInfo.PdoEntryIndex));
                    if (copyLinkConfig.DstPdoInfo.PdoEntrySubIndex != null)
                        copyLink.Add("DstPdoEntrySubIndex", string.Format("{0}", copyLinkConfig.DstPdoInfo.PdoEntrySubIndex));
                    if (copyLinkConfig.DstPdoInfo.AliasOffset != null)
                        copyLink.Add("DstAliasOffset", string.Format("{0}", copyLinkConfig.DstPdoInfo.AliasOffset));
                    if (copyLinkConfig.InCycle)
                        copyLink.Add("InCycle", string.Format("{0}", copyLinkConfig.InCycle));

                    ebiSlave.CopyLinks.DataToAdd.Add(copyLink);
                }
                // bit offsets only (source or destination bits are inside PdoEntry)
                else
                {
                    // Without PDO info on both sides, only bit offsets describe the link, so this
                    // form never carries PDO indices.
                    copyLink.Add("SrcBitOffs", string.Format("{0}", copyLinkConfig.SrcBitOffs));
                    copyLink.Add("DstBitOffs", string.Format("{0}", copyLinkConfig.DstBitOffs));
                    ebiSlave.CopyLinks.DataToAdd.Add(copyLink);
                }
            }
        }

        /// <summary>
        /// Write all EoE config data for Ebi builder
        /// </summary>
        void WriteEoe(EcEbiSlave ebiSlave, EcEniSlave slave)
        {
            // EoE data is written only when the slave information has a mailbox with EoE;
            // otherwise the Eoe section stays empty.
            if (slave.SlaveConfig.Information.Mailbox == null)
                return;

            if (slave.SlaveConfig.Information.Mailbox.Eoe == null)
                return;

            var eoeInfo = slave.SlaveConfig.Information.Mailbox.Eoe;
            // Boolean flags are written as "True" or "False". The key names here differ from the
            // flag names they are read from, for example PortMode is taken from IpAddressAssigned.
            ebiSlave.Eoe.Add("Enable", (eoeInfo.VirtualSwitchPortEnabled) ? "True" : "False");
            // The MAC address is written only when it is user defined; otherwise the value is
            // "Auto".
            ebiSlave.Eoe.Add("VirtualMacAddress", (!eoeInfo.UserdefinedMacAddress) ? "Auto" : EcEniSlaveEoe.MacAddressToString(eoeInfo.MacAddress));
            ebiSlave.Eoe.Add("TimeStampRequested", (eoeInfo.TimeStampSupported) ? "True" : "False");
            ebiSlave.Eoe.Add("PortMode", (eoeInfo.IpAddressAssigned) ? "True" : "False");
            ebiSlave.Eoe.Add("OverwriteIpSettings", (eoeInfo.EoESetIpRequest) ? "True" : "False");
            // Address fields are optional: null values leave the key out, and an empty DNS name is
            // treated the same as a null one.
            if (eoeInfo.IpAddress != null)
                ebiSlave.Eoe.Add("IpAddress", eoeInfo.IpAddress.ToString());
            if (eoeInfo.SubnetMask != null)
                ebiSlave.Eoe.Add("SubnetMask", eoeInfo.SubnetMask.ToString());
            if (eoeInfo.DefaultGateway != null)
                ebiSlave.Eoe.Add("DefaultGateway", eoeInfo.DefaultGateway.ToString());
            if (eoeInfo.DnsServerIpAddress != null)
                ebiSlave.Eoe.Add("DnsServer", eoeInfo.DnsServerIpAddress.ToString());
            if (!string.IsNullOrEmpty(eoeInfo.DnsName))
                ebiSlave.Eoe.Add("DnsName", eoeInfo.DnsName);
        }

        /// <summary>
        /// Write all slave settings for Ebi builder
        /// </summary>
        void WriteSettings(EcEbiSlave ebiSlave, EcEniSlave slave, EcEniSlave orgSlave)
        {
            // write settings if slave supports mechanismn and there are inputs as well as outputs
            if (slave.IsSupported(EcEniSlave.EFeature.EChangeProcessDataMode) && slave.VariablesData.Variables.Any(v => v.IsInput) && slave.VariablesData.Variables.Any(v => !v.IsInput))
            {
                // The layout of Ebi Builder checkbox "Use LRW" refers to /Device/UseCrossProcessDataOverlaps which has inverted semantics
                // So we have to invert the checkbox state
                ebiSlave.Settings.Add("DisableLRW", (slave.SettingsData.Settings.UseLrdLwr) ? "True" : "False");
            }
            // From here on, a setting is written only when the configured value differs from the
            // reference default, so unchanged defaults never appear in the output.
            if (slave.SettingsData.Settings.CheckVendorId != orgSlave.SettingsData.Settings.CheckVendorId)
            {
                ebiSlave.Settings.Add("CheckVendorId", (slave.SettingsData.Settings.CheckVendorId) ? "True" : "False");
            }
            if (slave.SettingsData.Settings.CheckProductCode != orgSlave.SettingsData.Settings.CheckProductCode)
            {
                ebiSlave.Settings.Add("CheckProductCode", (slave.SettingsData.Settings.CheckProductCode) ? "True" : "False");
            }
            if (slave.SettingsData.Settings.CheckRevisionNo != orgSlave.SettingsData.Settings.CheckRevisionNo)
            {
                // Unlike the other check flags, CheckRevisionNo is not a plain boolean; it goes
                // through ConvertCheckType to get its text.
                ebiSlave.Settings.Add("CheckRevisionNo", EcEniBuilderConfig.ConvertCheckType(slave.SettingsData.Settings.CheckRevisionNo));
            }
            if (slave.SettingsData.Settings.CheckSerialNo != orgSlave.SettingsData.Settings.CheckSerialNo)
            {
                ebiSlave.Settings.Add("CheckSerialNo", (slave.SettingsData.Settings.CheckSerialNo) ? "True" : "False");
            }
            if (slave.SettingsData.Settings.IdentificationAdo != orgSlave.SettingsData.Settings.IdentificationAdo)
            {
                ebiSlave.Settings.Add("IdentificationAdo", slave.SettingsData.Settings.IdentificationAdo.ToString());
            }
            // For nullable settings the configured value must also be non-null. A configured null
            // is therefore never written, even when the reference has a value.
            if (slave.SettingsData.Settings.WatchdogMultiplier != null && slave.SettingsData.Settings.WatchdogMultiplier != orgSlave.SettingsData.Settings.WatchdogMultiplier)
            {
                ebiSlave.Settings.Add("WatchdogMultiplier", slave.SettingsData.Settings.WatchdogMultiplier.Value.ToString());
            }
            if (slave.SettingsData.Settings.PdiWatchdog != null && slave.SettingsData.Settings.PdiWatchdog != orgSlave.SettingsData.Settings.PdiWatchdog)
            {
                ebiSlave.Settings.Add("PdiWatchdog", slave.SettingsData.Settings.PdiWatchdog.Value.ToString());
            }
            if (slave.SettingsData.Settings.SmWatchdog != null && slave.SettingsData.Settings.SmWatchdog != orgSlave.SettingsData.Settings.SmWatchdog)
            {
                ebiSlave.Settings.Add("SmWatchdog", slave.SettingsData.Settings.SmWatchdog.Value.ToString());
            }
            if (slave.SettingsData.Settings.ActivatedAsPotentialRefClock != orgSlave.SettingsData.Settings.ActivatedAsPotentialRefClock)
            {
                ebiSlave.Settings.Add("PotentialRefClock", slave.SettingsData.Settings.ActivatedAsPotentialRefClock.ToString());
            }
            // Timeouts are compared and written using their own ToString form, without a culture
            // argument; the key keeps the spelling of the property name.
            if (slave.SettingsData.Settings.MailboxAccessTimout != orgSlave.SettingsData.Settings.MailboxAccessTimout)
            {
                ebiSlave.Settings.Add("MailboxAccessTimout", slave.SettingsData.Settings.MailboxAccessTimout.ToString());
            }
            if (slave.SettingsData.Settings.PreopTimeout != orgSlave.SettingsData.Settings.PreopTimeout)
            {
                ebiSlave.Settings.Add("PreopTimeout", slave.SettingsData.Settings.PreopTimeout.ToString());
            }
            if (slave.SettingsData.Settings.SafeopOpTimeout != orgSlave.SettingsData.Settings.SafeopOpTimeout)
            {
                ebiSlave.Settings.Add("SafeopOpTimeout", slave.SettingsData.Settings.SafeopOpTimeout.ToString());
            }
            if (slave.SettingsData.Settings.BackToInitTimeout != orgSlave.SettingsData.Settings.BackToInitTimeout)
            {
                ebiSlave.Settings.Add("BackToInitTimeout", slave.SettingsData.Settings.BackToInitTimeout.ToString());
            }
            if (slave.SettingsData.Settings.BackToSafeopTimeout != orgSlave.SettingsData.Settings.BackToSafeopTimeout)
            {
                ebiSlave.Settings.Add("BackToSafeopTimeout", slave.SettingsData.Settings.BackToSafeopTimeout.ToString());
            }
            // Mailbox sizes follow the same nullable rule: written only when set and different
            // from the reference.
            if (slave.SettingsData.Settings.MailBoxOutputSize != null && slave.SettingsData.Settings.MailBoxOutputSize != orgSlave.SettingsData.Settings.MailBoxOutputSize)
            {
                ebiSlave.Settings.Add("MailBoxOutputSize", slave.SettingsData.Settings.MailBoxOutputSize.Value.ToString());
            }
            if (slave.SettingsData.Settings.MailBoxInputSize != null && slave.SettingsData.Settings.MailBoxInputSize != orgSlave.SettingsData.Settings.MailBoxInputSize)
            {
                ebiSlave.Settings.Add("MailBoxInputSize", slave.SettingsData.Settings.MailBoxInputSize.Value.ToString());
            }
        }

        /// <summary>
        /// Write all slave type specific data for Ebi builder
        /// </summary>
        void WriteTypeSpecific(EcEbiSlave ebiSlave, EcEniSlave slave, EcEniSlave orgSlave)
        {
            // Type-specific data exists only for slaves with an active gateway; every other slave
            // returns here with empty TypeSpecific lists.
            if (slave.Gateway == null || !slave.Gateway.GatewayIsActivated())
                return;

            // type specific settings
            if (slave.Gateway.GatewayIsSupported(EcEniGatewayDevice.EGatewayFeature.EOdEntries))
            {
                // If either OD list cannot be read, the method returns at once, which also skips
                // the slot/module section below.
                var odEntries = slave.Gateway.ReadOdEntries();
                if (odEntries == null)
                    return;
                var odEntriesOrg = orgSlave.Gateway.ReadOdEntries();
                if (odEntriesOrg == null)
                    return;

                for (int odEntryIdx = 0; odEntryIdx < odEntries.Count; odEntryIdx++)
                {
                    EcEniGatewayDevice.OdEntry odEntry = odEntries[odEntryIdx];
                    // OD entries are paired by position, not by name. When the reference has fewer
                    // entries, the reference entry is null and every writable sub entry of that
                    // entry is written.
                    EcEniGatewayDevice.OdEntry odEntryOrg = (odEntriesOrg.Count > odEntryIdx) ? odEntriesOrg[odEntryIdx] : null;

                    for (int odEntrySubIdx = 0; odEntrySubIdx < odEntry.SubEntries.Count; odEntrySubIdx++)
                    {
                        EcEniGatewayDevice.OdSubEntry odSubEntry = odEntry.SubEntries[odEntrySubIdx];
                        // Read-only sub entries are never written. A writable one is skipped when
                        // its value equals the reference value at the same sub index, so only
                        // changed values become settings.
                        if (odSubEntry.ReadOnly || (odEntryOrg != null && odSubEntry.Value.Equals(odEntryOrg.SubEntries[odEntrySubIdx].Value)))
                            continue;

                        var settingsDict = new Dictionary<string, string>();
                        settingsDict.Add("Name", odEntry.Name);
                        settingsDict.Add("SubName", odSubEntry.Name);
                        settingsDict.Add("Value", odSubEntry.Value);
                        // Each setting records entry name, sub entry name and value; the rename
                        // block in CreateSlave later reads these same three keys.
                        ebiSlave.TypeSpecific.Settings.Add(settingsDict);
                    }
                }
            }

            // Slot/module data is compared by slot Index. A pair is written only when the
            // reference has that slot with a module and the terminal name differs.
            if (slave.Gateway.GatewayIsSupported(EcEniGatewayDevice.EGatewayFeature.ESlotModuleData))
            {
                // variables
                var smData = slave.Gateway.ReadSlotModuleData();
                if (smData == null)
                    return;

                var smDataOrg = orgSlave.Gateway.ReadSlotModuleData();
                if (smDataOrg == null)
                    return;

                int idxVariable = 0;
                foreach (var pair in smData.Pairs)
                {
                    // Configured slots that have no counterpart in the reference, or whose
                    // counterpart is empty in the reference, produce nothing.
                    var slotOrg = smDataOrg.Slots.FirstOrDefault(s => s.Index == pair.Key.Index);
                    if (slotOrg == null || !smDataOrg.Pairs.ContainsKey(slotOrg))
                        continue;

                    var moduleOrg = smDataOrg.Pairs[slotOrg];
                    if (pair.Value.TerminalName.Equals(moduleOrg.TerminalName))
                        continue;

                    var settingsDict = new Dictionary<string, string>();
                    // The variable counter advances only for pairs actually written, so the names
                    // run "Variable 0", "Variable 1" and so on without gaps.
                    settingsDict.Add("Name", string.Format("Variable {0}", idxVariable++));
                    settingsDict.Add("Type", pair.Value.TerminalName);

                    // Only a type name of exactly "IN" goes to Inputs; any other type name goes to
                    // Outputs.
                    if (pair.Value.TypeName.Equals("IN"))
                        ebiSlave.TypeSpecific.Inputs.Add(settingsDict);
                    else
                        ebiSlave.TypeSpecific.Outputs.Add(settingsDict);
                }
            }
        }

        /// <summary>
        /// Write all MDP data for Ebi builder
        /// </summary>
        void WriteMdps(EcEbiSlave ebiSlave, EcEniSlave slave, EcEniSlave orgSlave)
        {
            // MDP differences are written only when the slave supports MDP and has both slot and
            // module descriptions.
            if (!slave.SlaveConfig.Information.MdpSupported || slave.SlaveConfig.Information.Slots == null || slave.SlaveConfig.Information.Modules == null)
                return;

            var slotModulePairs = slave.SlaveConfig.Settings.SlotModulePairs;
            var origSlotModulePairs = orgSlave.SlaveConfig.Settings.SlotModulePairs;

            // Three passes, keyed by slot number and module ident. Add gets configured pairs that
            // the reference lacks. Edit gets, for each reference pair, the matching configured
            // pair, and the reference pair itself when none matches. Remove gets reference pairs
            // that the configured slave lacks.
            var list1Add = new List<EcConfigSlotModulePair>();
            CompareSlotModulePairs(slotModulePairs, origSlotModulePairs, false, list1Add);
            var list1Edit = new List<EcConfigSlotModulePair>();
            CompareSlotModulePairs(origSlotModulePairs, slotModulePairs, true, list1Edit);
            var list1Remove = new List<EcConfigSlotModulePair>();
            CompareSlotModulePairs(origSlotModulePairs, slotModulePairs, false, list1Remove);

            foreach (var element in list1Add)
            {
                var slotModuleDict = new Dictionary<string, string>();
                slotModuleDict.Add("SlotNr", string.Format("{0}", element.UsedSlotNumber));
                slotModuleDict.Add("ModuleIdent", string.Format("#x{0:x}", element.Module.ModuleIdent));

                // Names starting with "Module " are not written. "Module 3" is left out, while
                // "Axis X" is written as the custom name.
                if (!element.CustomModuleName.StartsWith("Module "))
                    slotModuleDict.Add("Name", element.CustomModuleName);

                ebiSlave.Mdp.DataToAdd.Add(slotModuleDict);
            }

            foreach (var element in list1Edit)
            {
                // Edit records carry only slot number and custom name, so entries with a "Module "
                // name would add nothing and are skipped.
                if (element.CustomModuleName.StartsWith("Module "))
                    continue;

                var slotModuleDict = new Dictionary<string, string>();
                slotModuleDict.Add("SlotNr", string.Format("{0}", element.UsedSlotNumber));
                slotModuleDict.Add("Name", element.CustomModuleName);
                ebiSlave.Mdp.DataToEdit.Add(slotModuleDict);
            }

            // Removal needs only the slot number.
            foreach (var element in list1Remove)
            {
                var slotModuleDict = new Dictionary<string, string>();
                slotModuleDict.Add("SlotNr", string.Format("{0}", element.UsedSlotNumber));
                ebiSlave.Mdp.DataToRemove.Add(slotModuleDict);
            }
        }

        void WriteInitCmds(EcEbiSlave ebiSlave, EcEniSlave slave, EcEniSlave orgSlave)
        {
            // Slaves with an active gateway get no CoE init-command differences; the same test
            // appears in the other PDO and init-command writers.
            if (slave.Gateway != null && slave.Gateway.GatewayIsActivated())
                return;

            if (slave.SlaveConfig.Dependency.Mailbox == null || slave.SlaveConfig.Dependency.Mailbox.Coe == null || slave.SlaveConfig.Dependency.Mailbox.Coe.CoEInitCommands == null)
                return;

            // Both the configured slave and the reference must have CoE init commands, or nothing
            // is written.
            if (orgSlave.SlaveConfig.Information.Mailbox == null || orgSlave.SlaveConfig.Information.Mailbox.Coe == null || orgSlave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands == null)
                return;

            var initCmds = slave.SlaveConfig.Dependency.Mailbox.Coe.CoEInitCommands;
            var orgInitCmds = orgSlave.SlaveConfig.Dependency.Mailbox.Coe.CoEInitCommands;

            // Commands are matched by Index, SubIndex and Ccs, and commands marked Fixed are
            // ignored. Add gets configured commands absent from the reference, remove gets
            // reference commands absent from the configured slave, and edit gets configured
            // commands whose data differs from the matching reference command.
            var list2 = new List<EcDependencyCoeInitCommand>();
            CompareInitCmdList(initCmds, orgInitCmds, list2);
            var list3 = new List<EcDependencyCoeInitCommand>();
            CompareInitCmdList(orgInitCmds, initCmds, list3);
            var list4 = new List<EcDependencyCoeInitCommand>();
            CompareInitCmdListForEdit(orgInitCmds, initCmds, list4);

            foreach (var element in list2)
            {
                var initCmdDict = new Dictionary<string, string>();
                initCmdDict.Add("Index", string.Format("#x{0:x}", element.Information.Index));
                initCmdDict.Add("SubIndex", string.Format("{0}", element.Information.SubIndex));
                initCmdDict.Add("Ccs", string.Format("{0}", element.Information.Ccs));
                initCmdDict.Add("CompleteAccess", string.Format("{0}", element.Information.CompleteAccess));
                // Each transition name is followed by ';', including the last, so two transitions
                // give two names with a trailing semicolon.
                string transitions = "";
                foreach (EcTransitionType transition in element.Information.Transition)
                {
                    transitions += EcTransitionTypeHelper.GetName(transition);
                    transitions += ";";
                }
                initCmdDict.Add("Transitions", transitions);
                // Add records carry everything needed to rebuild the command: key fields,
                // CompleteAccess, transitions, data as a hex binary string, and comment.
                initCmdDict.Add("Data", EcXmlUtility.ToHexBinary(element.Information.Data));
                initCmdDict.Add("Comment", element.Information.Comment);
                ebiSlave.InitCmds.DataToAdd.Add(initCmdDict);
            }

            foreach (var element in list3)
            {
                var initCmdDict = new Dictionary<string, string>();
                initCmdDict.Add("Index", string.Format("#x{0:x}", element.Information.Index));
                initCmdDict.Add("SubIndex", string.Format("{0}", element.Information.SubIndex));
                initCmdDict.Add("Ccs", string.Format("{0}", element.Information.Ccs));
                // Removal records carry only the three key fields used for matching.
                ebiSlave.InitCmds.DataToRemove.Add(initCmdDict);
            }

            foreach (var element in list4)
            {
                var initCmdDict = new Dictionary<string, string>();
                initCmdDict.Add("Index", string.Format("#x{0:x}", element.Information.Index));
                initCmdDict.Add("SubIndex", string.Format("{0}", element.Information.SubIndex));
                initCmdDict.Add("Ccs", string.Format("{0}", element.Information.Ccs));
                // Edit records carry the key fields and the new data; transitions and comment are
                // not part of an edit.
                initCmdDict.Add("Data", string.Format("{0}", EcXmlUtility.ToHexBinary(element.Information.Data)));
                ebiSlave.InitCmds.DataToEdit.Add(initCmdDict);
            }

            // Only edit and remove records are mapped to module-relative indices; add records keep
            // the index taken from the configured slave.
            if (slave.IsSupported(EcEniSlave.EFeature.EMdp))
            {
                var allNodes = new List<Dictionary<string, string>>();
                allNodes.AddRange(ebiSlave.InitCmds.DataToEdit);
                allNodes.AddRange(ebiSlave.InitCmds.DataToRemove);
                PatchInitCmdIndex(slave, allNodes);
            }
        }

        /// <summary>
        /// SoE init commands follow the same add, remove and edit pattern as CoE ones, matched by
        /// Idn and Chn instead of Index, SubIndex and Ccs.
        /// </summary>
        void WriteSoeInitCmds(EcEbiSlave ebiSlave, EcEniSlave slave, EcEniSlave orgSlave)
        {
            if (slave.Gateway != null && slave.Gateway.GatewayIsActivated())
                return;

            if (slave.SlaveConfig.Dependency.Mailbox == null || slave.SlaveConfig.Dependency.Mailbox.Soe == null || slave.SlaveConfig.Dependency.Mailbox.Soe.SoEInitCommands == null)
                return;

            if (orgSlave.SlaveConfig.Information.Mailbox == null || orgSlave.SlaveConfig.Information.Mailbox.Soe == null || orgSlave.SlaveConfig.Information.Mailbox.Soe.SoEInitCommands == null)
                return;

            var initCmds = slave.SlaveConfig.Dependency.Mailbox.Soe.SoEInitCommands;
            var orgInitCmds = orgSlave.SlaveConfig.Dependency.Mailbox.Soe.SoEInitCommands;

            var list2 = new List<EcDependencySoeInitCommand>();
            CompareSoeInitCmdList(initCmds, orgInitCmds, list2);
            var list3 = new List<EcDependencySoeInitCommand>();
            CompareSoeInitCmdList(orgInitCmds, initCmds, list3);
            var list4 = new List<EcDependencySoeInitCommand>();
            CompareSoeInitCmdListForEdit(orgInitCmds, initCmds, list4);

            foreach (var element in list2)
            {
                var initCmdDict = new Dictionary<string, string>();
                // Idn is written in "#x" hex and Chn in decimal, in add, remove and edit records
                // alike.
                initCmdDict.Add("Idn", string.Format("#x{0:x}", element.Information.Idn));
                initCmdDict.Add("Chn", string.Format("{0}", element.Information.Chn));
                string transitions = "";
                foreach (EcTransitionType transition in element.Information.Transition)
                {
                    transitions += EcTransitionTypeHelper.GetName(transition);
                    transitions += ";";
                }
                initCmdDict.Add("Transitions", transitions);
                initCmdDict.Add("Data", EcXmlUtility.ToHexBinary(element.Information.Data));
                initCmdDict.Add("Comment", element.Information.Comment);
                ebiSlave.SoeInitCmds.DataToAdd.Add(initCmdDict);
            }

            foreach (var element in list3)
            {
                var initCmdDict = new Dictionary<string, string>();
                initCmdDict.Add("Idn", string.Format("#x{0:x}", element.Information.Idn));
                initCmdDict.Add("Chn", string.Format("{0}", element.Information.Chn));
                ebiSlave.SoeInitCmds.DataToRemove.Add(initCmdDict);
            }

            foreach (var element in list4)
            {
                var initCmdDict = new Dictionary<string, string>();
                initCmdDict.Add("Idn", string.Format("#x{0:x}", element.Information.Idn));
                initCmdDict.Add("Chn", string.Format("{0}", element.Information.Chn));
                initCmdDict.Add("Data", string.Format("{0}", EcXmlUtility.ToHexBinary(element.Information.Data)));
                ebiSlave.SoeInitCmds.DataToEdit.Add(initCmdDict);
            }
        }

        void PatchInitCmdIndex(EcEniSlave slave, List<Dictionary<string, string>> nodes)
        {
            foreach (var node in nodes)
            {
                // Reads back the hex Index written earlier. For each slot/module pair, every
                // module init command's index is relocated for that slot and compared with it. A
                // match replaces Index with the module's own command index and adds the slot
                // number.
                uint index = EcXmlUtility.ParseHexUInt32(node["Index"], null, null);
                foreach (var sm in slave.MdpData.SlotModulePairs)
                {
                    foreach (EcInfoCoeInitCommand initCmd in sm.ModuleEntry.EcEniModuleEntry.ModuleType.CoEInitCommands)
                    {
                        uint otherIndex = EcEniSlaveMdp.RelocateInitCmdIndex(sm.Slot, initCmd);
                        if (otherIndex == index)
                        {
                            node.Remove("Index");
                            node.Add("Index", string.Format("#x{0:x}", initCmd.Index));
                            node.Add("SlotNr", string.Format("{0}", sm.Slot.Nr));
                            // The break ends the search only within one module's commands; the
                            // outer loop continues with the next slot/module pair.
                            break;
                        }
                    }
                }
            }
        }

        void WritePdoExclude(EcEbiSlave ebiSlave, EcEniSlave slave, EcEniSlave orgSlave)
        {
            // PDO exclusion differences are not written for slaves with an active gateway.
            if (slave.Gateway != null && slave.Gateway.GatewayIsActivated())
                return;

            // list1 collects reference PDOs that are assigned to a sync manager by default but
            // unassigned in the configured slave; these are written as exclusions to add. list3
            // collects configured PDOs that are assigned where the reference has none, or assigned
            // to a different sync manager; these are written as exclusions to remove.
            var list1 = new List<EcInfoPdo>();
            ComparePdoExcludeList(slave.SlaveConfig.Settings.InputPdos, orgSlave.SlaveConfig.Information.InputPdos, list1, false);
            ComparePdoExcludeList(slave.SlaveConfig.Settings.OutputPdos, orgSlave.SlaveConfig.Information.OutputPdos, list1, false);
            var list3 = new List<EcInfoPdo>();
            ComparePdoExcludeList(orgSlave.SlaveConfig.Information.InputPdos, slave.SlaveConfig.Settings.InputPdos, list3, true);
            ComparePdoExcludeList(orgSlave.SlaveConfig.Information.OutputPdos, slave.SlaveConfig.Settings.OutputPdos, list3, true);

            // A slave has at least one input or output sync manager. Only one sync manager for inputs and one for outputs
            // are necessary while storing the configuration to a ENI file.
            int sumInputs = slave.SlaveConfig.Information.SyncManagers.Count(s => s.Type == EcSyncManagerType.EInputs);
            // Sync managers are counted for each direction so the removal records below can tell
            // whether a sync manager number is needed.
            int sumOutputs = slave.SlaveConfig.Information.SyncManagers.Count(s => s.Type == EcSyncManagerType.EOutputs);

            foreach (EcInfoPdo element in list1)
            {
                var pdoDict = new Dictionary<string, string>();
                pdoDict.Add("Index", string.Format("#x{0:x}", element.Index));

                ebiSlave.ExcludePdos.DataToAdd.Add(pdoDict);
            }

            foreach (EcInfoPdo element in list3)
            {
                var pdoDict = new Dictionary<string, string>();
                pdoDict.Add("Index", string.Format("#x{0:x}", element.Index));

                if (element.Sm != null)
                {
                    // The direction is chosen by whether the configured slave's information input
                    // PDOs contain the element; otherwise the output count is used.
                    int sumSyncs = slave.SlaveConfig.Information.InputPdos.Contains(element) ? sumInputs : sumOutputs;

                    // if there are more than one sync manager per direction they will be declared and have to be considered
                    if (sumSyncs > 1)
                        pdoDict.Add("SyncManager", element.Sm.Value.ToString());
                }

                ebiSlave.ExcludePdos.DataToRemove.Add(pdoDict);
            }

            if (slave.IsSupported(EcEniSlave.EFeature.EMdp))
            {
                var allNodes = new List<Dictionary<string, string>>();
                allNodes.AddRange(ebiSlave.ExcludePdos.DataToAdd);
                allNodes.AddRange(ebiSlave.ExcludePdos.DataToRemove);
                // Exclusion records keep their PDO index under "Index", so they are patched with
                // exclude set to true.
                PatchPdoIndex(slave, allNodes, true);
            }
        }

        void WritePdoEntries(EcEbiSlave ebiSlave, EcEniSlave slave, EcEniSlave orgSlave)
        {
            // Unlike the other PDO writers, an active gateway still gets entry differences here
            // when it supports PDO renaming.
            if (slave.Gateway != null && slave.Gateway.GatewayIsActivated() && !slave.Gateway.GatewayIsSupported(EcEniGatewayDevice.EGatewayFeature.ERenamePdos))
                return;

            // For MDP slaves the settings PDO lists are compared, and for all others the
            // information lists. The same choice is made for the reference, so both sides are
            // always compared list for list.
            var beckhoffBoxMoreThanRxPdo = slave.IsSupported(EcEniSlave.EFeature.EMdp);
            var list1 = beckhoffBoxMoreThanRxPdo ?
                MergePdoLists(slave.SlaveConfig.Settings.InputPdos, slave.SlaveConfig.Settings.OutputPdos) :
                MergePdoLists(slave.SlaveConfig.Information.InputPdos, slave.SlaveConfig.Information.OutputPdos);
            var list1Org = beckhoffBoxMoreThanRxPdo ?
                MergePdoLists(orgSlave.SlaveConfig.Settings.InputPdos, orgSlave.SlaveConfig.Settings.OutputPdos) :
                MergePdoLists(orgSlave.SlaveConfig.Information.InputPdos, orgSlave.SlaveConfig.Information.OutputPdos);
            // Add gets named configured entries that the reference does not have. Remove gets
            // named reference entries missing from the configured slave, unless the whole PDO is
            // missing. Edit gets configured entries whose name or comment differs.
            var list2 = new List<EcInfoPdoEntry>();
            ComparePdoEntryList(list1, list1Org, EMode.EAdd, list2);
            var list3 = new List<EcInfoPdoEntry>();
            ComparePdoEntryList(list1Org, list1, EMode.ERemove, list3);
            var list4 = new List<EcInfoPdoEntry>();
            ComparePdoEntryList(list1Org, list1, EMode.EEdit, list4);

            foreach (var element in list2)
            {
                var pdoDict = new Dictionary<string, string>();
                // The owning PDO is found by searching the configured slave's lists first and then
                // the reference's lists; the result is 0 when no list holds the entry.
                pdoDict.Add("PdoIndex", string.Format("#x{0:x}", FindPdoIndexByEntry(slave.SlaveConfig, orgSlave.SlaveConfig, element)));
                // An empty name or data type is written as "-" so the key is never empty. A
                // missing sub index becomes 0, and the size is the bit length in hex, so 16 bits
                // gives "#x10".
                pdoDict.Add("Name", string.IsNullOrEmpty(element.Name) ? "-" : element.Name);
                if (!string.IsNullOrEmpty(element.Comment))
                    pdoDict.Add("Comment", element.Comment);
                pdoDict.Add("Index", string.Format("#x{0:x}", element.Index));
                pdoDict.Add("SubIndex", string.Format("{0}", element.Subindex.GetValueOrDefault()));
                pdoDict.Add("DataType", string.IsNullOrEmpty(element.Datatype) ? "-" : element.Datatype);
                pdoDict.Add("Size", string.Format("#x{0:x}", element.BitLen));
                ebiSlave.PdoEntries.DataToAdd.Add(pdoDict);
            }

            foreach (var element in list3)
            {
                var pdoDict = new Dictionary<string, string>();
                pdoDict.Add("PdoIndex", string.Format("#x{0:x}", FindPdoIndexByEntry(slave.SlaveConfig, orgSlave.SlaveConfig, element)));
                pdoDict.Add("Index", string.Format("#x{0:x}", element.Index));
                pdoDict.Add("SubIndex", string.Format("{0}", element.Subindex.GetValueOrDefault()));
                ebiSlave.PdoEntries.DataToRemove.Add(pdoDict);
            }

            foreach (var element in list4)
            {
                var pdoDict = new Dictionary<string, string>();
                pdoDict.Add("PdoIndex", string.Format("#x{0:x}", FindPdoIndexByEntry(slave.SlaveConfig, orgSlave.SlaveConfig, element)));
                pdoDict.Add("Index", string.Format("#x{0:x}", element.Index));
                pdoDict.Add("SubIndex", string.Format("{0}", element.Subindex.GetValueOrDefault()));
                // Edit records always carry the name, but the comment only when it is non-empty.
                pdoDict.Add("Name", element.Name);
                if (!string.IsNullOrEmpty(element.Comment))
                    pdoDict.Add("Comment", element.Comment);
                ebiSlave.PdoEntries.DataToEdit.Add(pdoDict);
            }

            if (slave.IsSupported(EcEniSlave.EFeature.EMdp))
            {
                var allNodes = new List<Dictionary<string, string>>();
                allNodes.AddRange(ebiSlave.PdoEntries.DataToAdd);
                allNodes.AddRange(ebiSlave.PdoEntries.DataToRemove);
                allNodes.AddRange(ebiSlave.PdoEntries.DataToEdit);
                // Entry records keep the PDO index under "PdoIndex" and the entry index under
                // "Index", so they are patched with exclude set to false, which also translates
                // the entry index.
                PatchPdoIndex(slave, allNodes, false);
            }
        }

        void WriteAliasVariables(EcEbiSlave ebiSlave, EcEniSlave slave)
        {
            // Alias variables are skipped for active gateways. Otherwise every alias in the
            // settings is written in full, with no comparison against the reference.
            if (slave.Gateway != null && slave.Gateway.GatewayIsActivated())
                return;

            foreach (var element in slave.SlaveConfig.Settings.AliasList)
            {
                var aliasDict = new Dictionary<string, string>();
                aliasDict.Add("PdoIndex", string.Format("#x{0:x}", element.PdoIndex));
                aliasDict.Add("PdoEntryIndex", string.Format("#x{0:x}", element.PdoEntryIndex));
                aliasDict.Add("PdoEntrySubIndex", string.Format("{0}", element.PdoEntrySubIndex));
                aliasDict.Add("Direction", element.IsOutput ? "Output" : "Input");
                // Offset and size are bit values in decimal, while the PDO and entry indices use
                // "#x" hex. DataType is written only when it is non-null.
                aliasDict.Add("Offset", string.Format("{0}", element.BitOffset));
                aliasDict.Add("Name", element.Name);
                aliasDict.Add("Size", string.Format("{0}", element.BitSize));
                if (element.DataType != null)
                    aliasDict.Add("DataType", element.DataType);

                ebiSlave.AliasVariables.DataToAdd.Add(aliasDict);
            }
        }

        void WritePdos(EcEbiSlave ebiSlave, EcEniSlave slave, EcEniSlave orgSlave)
        {
            if (slave.Gateway != null && slave.Gateway.GatewayIsActivated())
                return;

            // The same choice between settings and information PDO lists as in WritePdoEntries, so
            // PDOs and their entries are compared on the same basis.
            var beckhoffBoxMoreThanRxPdo = slave.IsSupported(EcEniSlave.EFeature.EMdp);
            var list1 = beckhoffBoxMoreThanRxPdo ?
                MergePdoLists(slave.SlaveConfig.Settings.InputPdos, slave.SlaveConfig.Settings.OutputPdos) :
                MergePdoLists(slave.SlaveConfig.Information.InputPdos, slave.SlaveConfig.Information.OutputPdos);
            var list1Org = beckhoffBoxMoreThanRxPdo ? 
                MergePdoLists(orgSlave.SlaveConfig.Settings.InputPdos, orgSlave.SlaveConfig.Settings.OutputPdos) : 
                MergePdoLists(orgSlave.SlaveConfig.Information.InputPdos, orgSlave.SlaveConfig.Information.OutputPdos);
            // PDOs are matched by Index alone. Add gets configured PDOs the reference lacks,
            // remove gets reference PDOs the configured slave lacks, and edit gets configured PDOs
            // whose name differs from the reference.
            var list2 = new List<EcInfoPdo>();
            ComparePdoList(list1, list1Org, list2);
            var list3 = new List<EcInfoPdo>();
            ComparePdoList(list1Org, list1, list3);
            var list4 = new List<EcInfoPdo>();
            ComparePdoList(list1Org, list1, list4, true);

            foreach (EcInfoPdo element in list2)
            {
                var pdoDict = new Dictionary<string, string>();
                pdoDict.Add("Name", element.Name);
                pdoDict.Add("Index", string.Format("#x{0:x}", element.Index));
                // A Type value of 0 is written as "Tx"; any other value is written as "Rx".
                pdoDict.Add("Type", (element.Type == 0) ? "Tx" : "Rx");
                ebiSlave.Pdos.DataToAdd.Add(pdoDict);
            }

            foreach (EcInfoPdo element in list3)
            {
                var pdoDict = new Dictionary<string, string>();
                pdoDict.Add("Index", string.Format("#x{0:x}", element.Index));
                ebiSlave.Pdos.DataToRemove.Add(pdoDict);
            }

            foreach (EcInfoPdo element in list4)
            {
                var pdoDict = new Dictionary<string, string>();
                pdoDict.Add("Index", string.Format("#x{0:x}", element.Index));
                
                // If MDP has been changed in Master, by adding or removing TxPdos.
                // There could be also serveral TxPdos with same name. 
                // We choose the name of the file as groupName.
                if (slave.IsSupported(EcEniSlave.EFeature.EMdp))
                {
                    // For MDP slaves only the text after the last '.' is kept, so "Module
                    // 1.Inputs" gives "Inputs". A name without a dot is kept whole, because
                    // LastIndexOf returns -1 and the substring starts at 0.
                    var trimmed = element.Name.Substring(element.Name.LastIndexOf('.') + 1);
                    pdoDict.Add("Name", trimmed);
                }
                else
                {
                    pdoDict.Add("Name", element.Name);
                }
                pdoDict.Add("Type", (element.Type == 0) ? "Tx" : "Rx");
                ebiSlave.Pdos.DataToEdit.Add(pdoDict);
            }

            // Only edit records are patched to module-relative indices; add and remove records
            // keep their indices unchanged.
            if (slave.IsSupported(EcEniSlave.EFeature.EMdp))
            {
                var allNodes = new List<Dictionary<string, string>>();
                allNodes.AddRange(ebiSlave.Pdos.DataToEdit);
                PatchPdoIndex(slave, allNodes, true);
            }
        }

        uint FindPdoIndexByEntry(IEnumerable<EcInfoPdo> pdoList, EcInfoPdoEntry pdoEntry)
        {
            // Returns the Index of the first PDO in the list whose entries contain pdoEntry under
            // the == operator; an empty list or no match gives 0.
            foreach (EcInfoPdo pdo in pdoList)
            {
                foreach (EcInfoPdoEntry entry in pdo.PdoEntries)
                {
                    if (entry == pdoEntry)
                        return pdo.Index;
                }
            }

            return 0;
        }

        uint FindPdoIndexByEntry(EcConfigSlave slaveConfig, EcConfigSlave orgSlaveConfig, EcInfoPdoEntry pdoEntry)
        {
            uint pdoIndex;

            // The eight lists are searched in a fixed order: configured settings inputs and
            // outputs, configured information inputs and outputs, then the same four for the
            // reference. The first non-zero index wins.
            pdoIndex = FindPdoIndexByEntry(slaveConfig.Settings.InputPdos, pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;

            pdoIndex = FindPdoIndexByEntry(slaveConfig.Settings.OutputPdos, pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;

            pdoIndex = FindPdoIndexByEntry(slaveConfig.Information.InputPdos, pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;

            pdoIndex = FindPdoIndexByEntry(slaveConfig.Information.OutputPdos, pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;

            pdoIndex = FindPdoIndexByEntry(orgSlaveConfig.Settings.InputPdos, pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;

            pdoIndex = FindPdoIndexByEntry(orgSlaveConfig.Settings.OutputPdos, pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;

            pdoIndex = FindPdoIndexByEntry(orgSlaveConfig.Information.InputPdos, pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;

            pdoIndex = FindPdoIndexByEntry(orgSlaveConfig.Information.OutputPdos, pdoEntry);
            if (pdoIndex != 0)
                return pdoIndex;

            // A return value of 0 means the entry was found in none of the eight lists.
            return 0;
        }

        void PatchPdoIndex(EcEniSlave slave, List<Dictionary<string, string>> nodes, bool exclude)
        {
            foreach (var node in nodes)
            {
                // exclude selects which key holds the PDO index: "Index" for exclusion and PDO
                // records, "PdoIndex" for entry records. The stored hex text is parsed back to a
                // number for comparison.
                uint index = EcXmlUtility.ParseHexUInt32(exclude ? node["Index"] : node["PdoIndex"], null, null);
                foreach (var sm in slave.MdpData.SlotModulePairs)
                {
                    // Each module's Rx PDOs are checked before its Tx PDOs. Each PDO index is
                    // relocated for the slot and compared with the stored index.
                    var pdos = new List<EcInfoPdo>();
                    pdos.AddRange(sm.ModuleEntry.EcEniModuleEntry.ModuleType.RxPdo);
                    pdos.AddRange(sm.ModuleEntry.EcEniModuleEntry.ModuleType.TxPdo);

                    foreach (EcInfoPdo pdo in pdos)
                    {
                        uint otherIndex = EcEniSlaveMdp.RelocatePdoIndex(sm.Slot, pdo);
                        if (otherIndex == index)
                        {
                            // On a match, the slot-relocated index is replaced with the module's
                            // own PDO index and the slot number is added, so the record refers to
                            // the module rather than to the slave.
                            node.Remove(exclude ? "Index" : "PdoIndex");
                            node.Add(exclude ? "Index" : "PdoIndex", string.Format("#x{0:x}", pdo.Index));
                            node.Add("SlotNr", string.Format("{0}", sm.Slot.Nr));

                            // Entry records also have their entry Index translated: the first PDO
                            // entry whose relocated index equals the stored one supplies its own
                            // module index.
                            if (!exclude)
                            {
                                uint otherIndex2 = EcXmlUtility.ParseHexUInt32(node["Index"], null, null);
                                foreach (EcInfoPdoEntry pdoEntry in pdo.PdoEntries)
                                {
                                    uint index2 = EcEniSlaveMdp.RelocatePdoEntryIndex(sm.Slot, sm.ModuleEntry, pdoEntry);
                                    if (index2 == otherIndex2)
                                    {
                                        node.Remove("Index");
                                        node.Add("Index", string.Format("#x{0:x}", pdoEntry.Index));
                                        break;
                                    }
                                }
                            }
                            // The break stops after the first matching PDO of this slot/module
                            // pair; further pairs are still examined for the same record.
                            break;
                        }
                    }
                }
            }
        }

        void CompareInitCmdList(IEnumerable<EcDependencyCoeInitCommand> list1, List<EcDependencyCoeInitCommand> list2, List<EcDependencyCoeInitCommand> diffList)
        {
            foreach (var element1 in list1)
            {
                // Fixed commands of the first list are never reported. Only the first list is
                // filtered, so a Fixed command in the second list can still count as a match.
                if (element1.Information.Fixed)
                    continue;
                bool isContained = false;

                // Containment uses Index, SubIndex and Ccs only; data is not compared here, so a
                // command with changed data counts as present and is handled by the edit pass.
                foreach (var element2 in list2)
                {
                    if (element1.Information.Index == element2.Information.Index)
                    {
                        if (element1.Information.SubIndex == element2.Information.SubIndex)
                        {
                            if (element1.Information.Ccs == element2.Information.Ccs)
                            {
                                isContained = true;
                                break;
                            }
                        }
                    }
                }

                if (!isContained)                
                {
                    diffList.Add(element1);
                }
            }
        }

        void CompareInitCmdListForEdit(IEnumerable<EcDependencyCoeInitCommand> list1, List<EcDependencyCoeInitCommand> list2, List<EcDependencyCoeInitCommand> diffList)
        {
            foreach (var element1 in list1)
            {
                if (element1.Information.Fixed)
                    continue;

                foreach (var element2 in list2)
                {
                    if (element1.Information.Index == element2.Information.Index)
                    {
                        if (element1.Information.SubIndex == element2.Information.SubIndex)
                        {
                            if (element1.Information.Ccs == element2.Information.Ccs)
                            {
                                // Null data is treated as an empty array, so null and zero-length
                                // data count as equal. A difference records the second list's
                                // command, which is the configured one in WriteInitCmds, so the
                                // new data is written.
                                byte[] data1 = element1.Information.Data ?? new byte[0];
                                byte[] data2 = element2.Information.Data ?? new byte[0];
                                if (!data1.SequenceEqual(data2))
                                    diffList.Add(element2);
                                // Only the first key match is compared; later commands with the
                                // same key in the second list are ignored.
                                break;
                            }
                        }
                    }
                }
            }
        }

        void CompareSoeInitCmdList(IEnumerable<EcDependencySoeInitCommand> list1, List<EcDependencySoeInitCommand> list2, List<EcDependencySoeInitCommand> diffList)
        {
            foreach (var element1 in list1)
            {
                if (element1.Information.Fixed)
                    continue;

                bool isContained = false;
                foreach (var element2 in list2)
                {
                    // SoE commands are the same when both Idn and Chn match; data is compared only
                    // in the edit pass.
                    if (element1.Information.Idn == element2.Information.Idn && element1.Information.Chn == element2.Information.Chn)
                    {
                        isContained = true;
                        break;
                    }
                }
                if (!isContained)
                {
                    diffList.Add(element1);
                }
            }
        }

        void CompareSoeInitCmdListForEdit(IEnumerable<EcDependencySoeInitCommand> list1, List<EcDependencySoeInitCommand> list2, List<EcDependencySoeInitCommand> diffList)
        {
            foreach (var element1 in list1)
            {
                if (element1.Information.Fixed)
                    continue;

                foreach (var element2 in list2)
                {
                    if (element1.Information.Idn == element2.Information.Idn)
                    {
                        if (element1.Information.Chn == element2.Information.Chn)
                        {
                            // As with CoE, null data equals empty data, and the second list's
                            // command, the configured one, is recorded when the bytes differ.
                            byte[] data1 = element1.Information.Data ?? new byte[0];
                            byte[] data2 = element2.Information.Data ?? new byte[0];
                            if (!data1.SequenceEqual(data2))
                                diffList.Add(element2);
                            break;
                        }
                    }
                }
            }
        }

        void CompareSlotModulePairs(IEnumerable<EcConfigSlotModulePair> list1, EcConfigSlotModulePairList list2, bool edit, List<EcConfigSlotModulePair> diffList)
        {
            foreach (var element1 in list1)
            {
                bool isContained = false;

                foreach (var element2 in list2)
                {
                    // Pairs match only when both the slot number and the module ident agree; the
                    // same module in another slot counts as different.
                    if (element1.UsedSlotNumber == element2.UsedSlotNumber)
                    {
                        if (element1.Module.ModuleIdent == element2.Module.ModuleIdent)
                        {
                            isContained = true;
                            // In edit mode a match records the second list's pair. A missing match
                            // still records the first list's pair, whatever the mode.
                            if (edit)
                                diffList.Add(element2);
                            break;
                        }
                    }
                }

                if (!isContained)
                {
                    diffList.Add(element1);
                }
            }
        }

        void ComparePdoExcludeList(IEnumerable<EcInfoPdo> list1, List<EcInfoPdo> list2, List<EcInfoPdo> diffList, bool forRemove)
        {
            foreach (EcInfoPdo element1 in list1)
            {
                // Every pair with the same PDO index is checked, with no break, so repeated
                // indices in the second list can add several records.
                foreach (EcInfoPdo element2 in list2)
                {
                    if (element1.Index == element2.Index)
                    {
                        // A record is added when the first PDO has no sync manager and the second
                        // has one. In remove mode it is also added when both have sync managers
                        // with different numbers, for example 2 and 3.
                        if (!element1.Sm.HasValue && element2.Sm.HasValue)
                        {
                            diffList.Add(element2);
                        }
                        else if (forRemove && (element1.Sm.HasValue && element2.Sm.HasValue) && element1.Sm.Value != element2.Sm.Value)
                        {
                            diffList.Add(element2);
                        }
                    }
                }
            }
        }

        void ComparePdoList(IEnumerable<EcInfoPdo> list1, List<EcInfoPdo> list2, List<EcInfoPdo> diffList, bool edit = false)
        {
            foreach (var element1 in list1)
            {
                bool isContained = false;

                foreach (var element2 in list2)
                {
                    // Matching is by Index alone, and the search stops at the first hit.
                    if (element1.Index == element2.Index)
                    {
                        isContained = true;
                        if (edit)
                        {
                            // In edit mode only the name is compared, with Equals, and the second
                            // list's PDO is recorded so its name is the one written.
                            if (!element1.Name.Equals(element2.Name))
                            {
                                diffList.Add(element2);
                            }
                        }
                        break;
                    }
                }

                // In edit mode unmatched PDOs are never reported; otherwise every PDO of the first
                // list missing from the second is reported.
                if (!edit && !isContained)
                {
                    diffList.Add(element1);
                }
            }
        }

        List<EcInfoPdo> MergePdoLists(IEnumerable<EcInfoPdo> list1, IEnumerable<EcInfoPdo> list2)
        {
            // Returns a new list with the first list's PDOs followed by the second's; neither
            // source list is changed.
            var pdoList = new List<EcInfoPdo>();
            pdoList.AddRange(list1);
            pdoList.AddRange(list2);
            return pdoList;
        }

        void ComparePdoEntryList(IEnumerable<EcInfoPdo> list1, List<EcInfoPdo> list2, EMode mode, List<EcInfoPdoEntry> diffList)
        {
            foreach (EcInfoPdo element1 in list1)
            {
                foreach (EcInfoPdoEntry entry1 in element1.PdoEntries)
                {
                    // Entries without a name are ignored on both sides, so they never appear in
                    // add, remove or edit output.
                    if (entry1.Name == null)
                        continue;

                    // increment only shows a difference of ConfigNames,
                    // all other elements are written in PdoEntriesAdd
                    if (mode == EMode.EEdit && entry1.Datatype == null)
                        continue;

                    bool contained = false;
                    bool containedIndex = false;

                    // containedIndex records whether a PDO with the same index exists in the
                    // second list at all, even when none of its entries match.
                    foreach (EcInfoPdo element2 in list2)
                    {
                        if (element1.Index != element2.Index)
                            continue;
                        containedIndex = true;

                        foreach (EcInfoPdoEntry entry2 in element2.PdoEntries)
                        {
                            if (entry2.Name == null)
                                continue;

                            // Entries match by Index and Subindex; names and comments are looked
                            // at only in edit mode.
                            if (entry1.Index == entry2.Index && entry1.Subindex == entry2.Subindex)
                            {
                                if (mode == EMode.EEdit)
                                {
                                    // A different name always gives an edit. With equal names, a
                                    // null comment in the second entry gives no edit, a comment
                                    // added where the first had none gives an edit, and two
                                    // differing comments give an edit.
                                    if (!entry1.Name.Equals(entry2.Name))
                                    {
                                        diffList.Add(entry2);
                                        break;
                                    }
                                    else
                                    {
                                        if (entry2.Comment == null)
                                            break;

                                        if (entry1.Comment == null)
                                        {
                                            diffList.Add(entry2);
                                        }
                                        else
                                        {
                                            if (!entry1.Comment.Equals(entry2.Comment))
                                            {
                                                diffList.Add(entry2);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    contained = true;
                                }
                                break;
                            }
                        }
                    }

                    if (mode != EMode.EEdit)
                    {
                        // For example, a reference PDO 0x1A00 holding entry 0x6000:1: if the
                        // configured slave has no PDO 0x1A00 at all, nothing is removed; if it has
                        // 0x1A00 without that entry, the entry is written for removal.
                        if (mode == EMode.ERemove && !contained && !containedIndex)
                        {
                            // device has an extra pdo which is kept, otherwise
                            // this information would be altered when writing the eni file
                            contained = true;
                        }
                        if (!contained)
                        {
                            diffList.Add(entry1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses how ComparePdoEntryList reports entries: EAdd and ERemove report entries that
        /// are missing, and EEdit reports name or comment changes.
        /// </summary>
        enum EMode
        {
            EAdd = 0,
            ERemove = 1,
            EEdit = 2
        }

        #endregion Section-Private
        #endregion Methods
    }

    #endregion Class-EcEniBuilderConfigGenerator
}
