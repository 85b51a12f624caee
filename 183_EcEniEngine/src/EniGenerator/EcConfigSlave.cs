using System;
using System.Collections.Generic;
using System.Linq;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Slave configuration
    /// </summary>
    internal class EcConfigSlave
    {
        internal EcConfigSlaveId Id { get; set; }
        internal EcInfoSlave Information { get; set; }
        internal EcEsiInfoSlave EsiInformation { get { return EsiSlave.Information; } }
        internal EcConfigSlaveSettings Settings { get; set; }
        internal EcDependencySlave Dependency { get; set; }

        public EcConfigDevice ConfigurationDevice { get; protected set; }

        /// <summary>
        /// Controls if handling should work as if the module is a slot module driver
        /// </summary>
        public bool IsNiSlotSlave
        {
            get
            {
                // The product code and vendor check applies only while the patch switch is on;
                // otherwise no slave is treated as a slot slave.
                if (! EcEniEngineDefaults.EnableNiSlotSlavePatch)
                    return false;
                return ((Information.ProductCode == 0x23B8) ||
                        (Information.ProductCode == 0x23B9)) &&
                       (Id.VendorId == 0x1f9);
            }
        }

        public EcEsiConfigSlave EsiSlave { get; set; }

        public EcConfigSlave(EcConfigDevice cfg)
        {
            // Common settings
            ConfigurationDevice = cfg;

            // Required ESI online reference
            EsiSlave = new EcEsiConfigSlave(cfg.EsiDevice);

            // Generation specific settings
            Id = new EcConfigSlaveId();
            // Settings, Information and Dependency take this slave in their constructors, so Id
            // and EsiSlave are set up before them.
            Settings = new EcConfigSlaveSettings(this);

            Information = new EcInfoSlave(this);
            Dependency = new EcDependencySlave(this);
        }

        public override string ToString()
        {
            return (Information != null) && (Information.Type != null) ? 
                   Information.Type : 
                   "ConfigSlave"; 
        }

        public void UpdateDependency()
        {
            if (Dependency != null)
            {
                Dependency.UpdateNoPdi();
            }
        }

        public void LoadEsiDefaults(
            uint vendorId, uint productCode, uint revisionNo, 
            int? deviceId = null, string languageTag = "1033", bool forceReload = false)
        {
            // load the default ESI information for this saved configuration or empty template
            EcConfigSlave cfg = Information.Configuration;

            // AssertArgument returns true when the check fails, so the load is skipped when cfg is
            // null.
            if (DraneZa.Logger.InternalError.AssertArgument(
                        cfg != null,
                        "LoadEsiDefaults: cfg is null!"))
                return;

            EcEsiFile esiFile = new EcEsiFile(ConfigurationDevice.EniEngine)  {LanguageTag = languageTag};
            // A dummy slave is set first, so EsiSlave holds a placeholder even when no cached ESI
            // is found and the method returns early.
            EsiSlave = esiFile.CreateDummySlave(vendorId, productCode, revisionNo);

            // uncompress esi file if exists and parse its content using memory stream
            EcEsiCacheDb.DeviceRow deviceId2 =
                deviceId != null
                    ? EcEsiManager.Create(ConfigurationDevice.EniEngine).FindDeviceById(deviceId.Value)
                    : EcEsiManager.Create(ConfigurationDevice.EniEngine).FindFirstDevice(vendorId, productCode, revisionNo);
            if (deviceId2 == null)
                return;
            string fileName =
                EcEsiManager.Create(ConfigurationDevice.EniEngine).FindEsiFileNameByFileId(deviceId2.FileId);
            if (fileName == null)
                return;

            // Dummy esi file information
            if (!esiFile.LoadFromEsiCache(deviceId2, fileName))
                return;

            // Loads through the overload that takes a file, which replaces the dummy slave when
            // the file holds a matching vendor, product and revision.
            LoadEsiDefaults(esiFile, vendorId, productCode, revisionNo, languageTag, forceReload);
        }

        public void  LoadEsiDefaultsBin(string languageTag = "1033", bool forceReload = false)
        {
            // load the default ESI information for this saved configuration or empty template
            EcConfigSlave cfg = Information.Configuration;

            if (DraneZa.Logger.InternalError.AssertArgument(
                        cfg != null,
                        "LoadEsiDefaultsBin: cfg is null!"))
                return;

            // With forceReload the current slot assignments are copied out and cleared, then
            // reapplied after Information and Dependency are rebuilt.
            List<EcConfigSlotModulePair> slotModulePairs = new List<EcConfigSlotModulePair>();
            if (forceReload)
            {
                // preserve eventually modified settings before reloading ESI description (if required)
                slotModulePairs.AddRange(Settings.SlotModulePairs);
                Settings.SlotModulePairs.Clear();

                // A new Information is required so LoadEsiDefaults does not add to the data that
                // is already loaded.
                Information = new EcInfoSlave(this);
                Dependency = new EcDependencySlave(this);
            }

            // load infos for  unknown binary slave
            Information.LoadEsiDefaults(languageTag);

            // Merge infos if split
            MergeAlignmentPdoEntries(Information.InputPdos);
            MergeAlignmentPdoEntries(Information.OutputPdos);
                
            // restore eventually modified settings before reloading ESI description (if required)
            if (forceReload)
            {
                foreach (EcConfigSlotModulePair cur in slotModulePairs)
                {
                    // Assignments are reapplied by module ident, so a module that has left the
                    // reloaded description may no longer resolve.
                    Settings.SlotModulePairs.AddAssignment(
                        cur.UsedSlotNumber, cur.Module.ModuleIdent, cur.CustomModuleName);
                }
            }
                // restore default settings
            else
            {
                // Without forceReload, slot defaults fill only the slots that hold no pair yet.
                LoadSlotDefaults();
            }

        }

        public void LoadEsiDefaults(
            EcEsiFile esiFile,
            uint vendorId, uint productCode, uint revisionNo, 
            string languageTag = "1033", bool forceReload = false)
        {
            // load the default ESI information for this saved configuration or empty template
            EcConfigSlave cfg = Information.Configuration;

            if (DraneZa.Logger.InternalError.AssertArgument(
                        cfg != null,
                        "LoadEsiDefaults: cfg is null!"))
                return;

            // Known saved slave - the slave specific esi information are saved in configuration file
            EsiSlave = esiFile.Slaves.FirstOrDefault(s => s.Id.VendorId == vendorId && 
                                                          s.Information.ProductCode == productCode && 
                                                          s.Information.RevisionNo == revisionNo);

            // The esi file couldn't be found and the dummy slave information also not available
            if (EsiSlave == null)
                EsiSlave = esiFile.CreateDummySlave(vendorId, productCode, revisionNo);

            // Same preserve, rebuild and restore order as LoadEsiDefaultsBin; the two must stay in
            // step.
            List<EcConfigSlotModulePair> slotModulePairs = new List<EcConfigSlotModulePair>();
            if (forceReload)
            {
                // preserve eventually modified settings before reloading ESI description (if required)
                slotModulePairs.AddRange(Settings.SlotModulePairs);
                Settings.SlotModulePairs.Clear();

                Information = new EcInfoSlave(this);
                Dependency = new EcDependencySlave(this);
            }

            // load remaining information
            Information.LoadEsiDefaults(languageTag);

            // Merge infos if split
            MergeAlignmentPdoEntries(Information.InputPdos);
            MergeAlignmentPdoEntries(Information.OutputPdos);
                
            // restore eventually modified settings before reloading ESI description (if required)
            if (forceReload)
            {
                foreach (EcConfigSlotModulePair cur in slotModulePairs)
                {
                    Settings.SlotModulePairs.AddAssignment(
                        cur.UsedSlotNumber, cur.Module.ModuleIdent, cur.CustomModuleName);
                }
            }
                // restore default settings
            else
            {
                LoadSlotDefaults();
            }
        }

        /// <summary>
        /// ESI PDO definitions can contain split definitions:
        /// e.g. RTB (EL3714) for RTD 3 wires
        ///  19 0  2 INT   Input 1 (Status) PAI Control     1
        ///  23 0  1 BOOL  Input 1 (Status) Underrange      3
        ///  24 0  1 BOOL  Input 1 (Status) Overrange       3
        ///  25 0  1 BOOL  Input 1 (Status) Limit 1         3
        ///  26 0  2                        BYTE            3
        ///  28 0  1 BOOL  Input 1 (Status) Limit 2-1       3
        ///  29 0  1 BOOL  Input 1 (Status) Limit 2-2       3
        ///  30 0  1 BOOL  Input 1 (Status) Error           3
        ///  31 0  1 BOOL  Input 1 (Status) TxPDO Toggle    3
        ///  32 0 16 INT   Input 1 (Value)                  3
        ///  
        /// Requirement: a split pdo entry must have the same bit length like the split PDO entry.
        /// </summary>
        /// <param name="pdos"></param>
        private void MergeAlignmentPdoEntries(List<EcInfoPdo> pdos)
        {
            // Each entry with a parsable array datatype starts a group, and the entries after it
            // with an empty datatype belong to that group.
            if ((pdos == null) || (pdos.Count == 0))
                return;

            foreach (EcInfoPdo cur in pdos)
            {
                for(int i=0; i < cur.PdoEntries.Count; i++)
                {
                    var odd = EcEniOdArrayDataType.Parse(cur.PdoEntries[i].Datatype);
                    if (odd == null)
                        continue;

                    List<EcInfoPdoEntry> lpes = new List<EcInfoPdoEntry>() { cur.PdoEntries[i] };
                    for (int j = i + 1; j < cur.PdoEntries.Count; j++)
                    {
                        // The first entry that has its own datatype closes the group.
                        if (!string.IsNullOrEmpty(cur.PdoEntries[j].Datatype))
                        {
                            break;
                        }
                        lpes.Add(cur.PdoEntries[j]);
                    }
                    // Mark the root variable
                    if (lpes.Count > 1)
                    {
                        // Works only if the bit length is the same
                        if (odd.BitSize == lpes.Sum(e => e.BitLen))
                        {
                            // RootVarName is set only when the summed bit lengths equal the array
                            // size; for example 16 bits made of 2+1+1+1+2+1+1+1+1+... entries must
                            // add up exactly.
                            foreach (EcInfoPdoEntry e in lpes)
                            {
                                e.RootVarName = lpes[0].Name;
                            }
                        }
                    }
                }
            }
        }

        public void UpdateConfigDevice(EcConfigDevice device)
        {
            ConfigurationDevice = device;
        }

        public static EcConfigSlave LoadConfiguration(
            EcSerializationInfo serInfo,
            EcConfigSlave cfgSlave)
        {
            // When serInfo is null the method returns null, and the caller cannot tell this from a
            // skipped slave.
            if (DraneZa.Logger.InternalError.AssertArgument(
                serInfo != null,
                "EcConfigSlave.LoadConfiguration: serInfo is null."))
                return null;

            // Store here if the serialization process requires issues 
            serInfo.SlaveConfiguration = cfgSlave;

            // cfgSlave is used before any null check, so a null cfgSlave throws here.
            cfgSlave.Id.DeserializeXml(serInfo);

            // When only valid ESI slaves are processed, a slave with no vendor name or ESI file
            // name is dropped by returning null.
            if (! EcEniEngineDefaults.ProcessSlavesWithValidEsiInfo &&
                 (string.IsNullOrEmpty(cfgSlave.Id.VendorName)|| string.IsNullOrEmpty(cfgSlave.Id.EsiFileName)))
            {
                // General slave settings
                return null;
            }

            cfgSlave.Information.DeserializeXml(serInfo);

            // Slot and module defaults
            cfgSlave.LoadSlotDefaults();

            return cfgSlave;
        }

        /// <summary>
        /// Load default slot/module configurations based on the firstly seleceted module
        /// </summary>
        private void LoadSlotDefaults()
        {
            // At the beginning no slot is available
            if (Information.Slots == null)
                return;

            // These are coe slots. Default slot number is 1 for a single slot device.
            uint slotNumber = 1;
            // Slot numbers run over every instance of every slot, so they start at 1 and rise by
            // one per instance even when no module is assigned.
            foreach (EcInfoSlot curSlot in Information.Slots)
            {
                for (uint slotInstanceNumber = 0;
                     slotInstanceNumber < curSlot.MaxInstances;
                     slotInstanceNumber++)
                {
                    // keep the existing assignment of this slot
                    if (Settings.SlotModulePairs.Any(pair => pair.UsedSlotNumber == slotNumber))
                    {
                        slotNumber++;
                        continue;
                    }
                    // Determine the first module identifier
                    EcInfoModuleIdent defaultModuleIdent = curSlot.GetDefaultModule();
                    if (defaultModuleIdent == null)
                    {
                        // The number still advances so later slots keep their positions.
                        slotNumber++;
                        continue;
                    }
                    // Check if module is available in the modules list

                    // Determine the first module
                    EcInfoModuleType defaultModule = Information.Modules.GetModuleById(defaultModuleIdent.Ident);
                    if (defaultModule == null)
                    {
                        slotNumber++;
                        continue;
                    }

                    // Add the default assignment
                    Settings.SlotModulePairs.Add(new EcConfigSlotModulePair(slotNumber, curSlot, defaultModule, null));
                    slotNumber++;
                }
            }
        }
    }
}
