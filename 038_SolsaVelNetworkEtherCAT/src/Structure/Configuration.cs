using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EcEniEngine.Xml.Ebi;
using SolsaVel.Network.EtherCAT.SlaveOptions;

namespace SolsaVel.Network.EtherCAT.Structure
{
    /// <summary>
    /// The ENI builder's input (EBI config.xml): an info block, the master and the slaves, written
    /// through the engine's own EBI model (EcEniBuilderConfig / EcEbiSlave).
    /// </summary>
    public class Configuration
    {
        public Info Info { get; } = new Info();
        public Master Master { get; } = new Master();
        public List<Slave> Slaves { get; } = new List<Slave>();

        /// <summary>Adds a slave; one not on the master records the station address and port it hangs on.</summary>
        public bool AddSlave(bool isConnectMaster, Slave slave, uint previousPhyAddress, string previousPort = null)
        {
            if (!isConnectMaster)
            {
                slave.Ebi.PreviousPort = new EcEbiSlave.SlavePreviousPort { PhysAddr = previousPhyAddress, Port = previousPort };
            }
            slave.Ebi.Index = (uint)Slaves.Count;
            Slaves.Add(slave);
            return true;
        }

        public bool CheckContent()
        {
            return !string.IsNullOrWhiteSpace(Info.EniFileName) && Master.Dc != null;
        }

        /// <summary>Writes the EBI file; false when the content is incomplete or the file cannot be written.</summary>
        public bool CreateXml(string fileName)
        {
            if (!CheckContent())
            {
                return false;
            }
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                ToEbi().SaveConfiguration(fileName);
                return File.Exists(fileName);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Gives the EBI text instead of writing it to a file.</summary>
        public bool CreateXml(out string generatedXml)
        {
            generatedXml = string.Empty;
            var tmp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                if (!CreateXml(tmp))
                {
                    return false;
                }
                generatedXml = File.ReadAllText(tmp);
                return true;
            }
            finally
            {
                File.Delete(tmp);
            }
        }

        private EcEniBuilderConfig ToEbi()
        {
            var ebi = new EcEniBuilderConfig { EniFileName = Info.EniFileName };
            ebi.Device.Name = string.Empty;
            ebi.Device.CycleTimeUs = Master.CycleTimeUs;
            ebi.Device.DcInfo = new EcEbiDevice.DeviceDcInfo
            {
                DcMode = Master.Dc.DcMode,
                SyncWindowMonitoring = Master.Dc.SyncWindowMonitoring,
                SystemTime64Bit = Master.Dc.SystemTime64Bit
            };
            foreach (var group in Master.Groups)
            {
                ebi.Device.Groups.Add(new Dictionary<string, string>
                {
                    { "Members", group.Members },
                    { "Name", group.Name },
                    { "TaskId", group.TaskId.ToString() },
                    { "HcIdentificationValue", group.HcIdentificationValue.ToString() }
                });
            }
            ebi.Slaves.AddRange(Slaves.Select(x => x.Ebi));
            return ebi;
        }
    }

    public class Info
    {
        public string EsiPath { get; set; }
        public string EniFileName { get; set; }
    }

    public class Master
    {
        public class MasterDc
        {
            public string DcMode { get; set; }
            public bool SyncWindowMonitoring { get; set; }
            public bool SystemTime64Bit { get; set; }
        }

        public class Group
        {
            public short TaskId { get; set; }
            public string Name { get; set; }
            public ushort HcIdentificationValue { get; set; }
            /// <summary>Station addresses separated by ";".</summary>
            public string Members { get; set; }
        }

        public MasterDc Dc { get; set; }
        public uint CycleTimeUs { get; set; }
        public List<Group> Groups { get; } = new List<Group>();
    }

    /// <summary>
    /// One slave of the EBI: its identity, and the changes to make against its ESI defaults
    /// (PDOs, entries, excluded PDOs, modules, init commands, settings).
    /// </summary>
    public class Slave
    {
        public class SlaveDc
        {
            public string OperationMode { get; set; }
        }

        public class SlaveDescription
        {
            private readonly EcEbiSlave _ebi;
            internal SlaveDescription(EcEbiSlave ebi) { _ebi = ebi; }
            public uint VendorId { get => _ebi.VendorId; set => _ebi.VendorId = value; }
            public uint ProductCode { get => _ebi.ProductCode; set => _ebi.ProductCode = value; }
            public uint RevisionNo { get => _ebi.RevisionNo; set => _ebi.RevisionNo = value; }
        }

        internal readonly EcEbiSlave Ebi;
        private readonly Dictionary<ushort, string> _mdpNames = new Dictionary<ushort, string>();

        public Slave(ushort physAddr)
        {
            Ebi = new EcEbiSlave { StationAddress = physAddr, Name = string.Empty };
            Description = new SlaveDescription(Ebi);
        }

        public SlaveDescription Description { get; }

        public SlaveDc Dc
        {
            get => Ebi.DcInfo == null ? null : new SlaveDc { OperationMode = Ebi.DcInfo.OperationMode };
            set => Ebi.DcInfo = value == null || string.IsNullOrEmpty(value.OperationMode) ? null : new EcEbiSlave.SlaveDcInfo { OperationMode = value.OperationMode };
        }

        private static string Hex(uint value) => "#x" + value.ToString("X4");

        private static void Remove(List<Dictionary<string, string>> list, params string[] keyValues)
        {
            list.RemoveAll(d => Enumerable.Range(0, keyValues.Length / 2).All(i => d.TryGetValue(keyValues[2 * i], out var v) && v == keyValues[2 * i + 1]));
        }

        public void AddPdo(ushort index, string txOrRx, string name)
        {
            Ebi.Pdos.DataToAdd.Add(new Dictionary<string, string> { { "Index", Hex(index) }, { "Name", name ?? string.Empty }, { "Type", txOrRx } });
        }

        public void EditPdo(ushort index, string txOrRx, string name)
        {
            Ebi.Pdos.DataToEdit.Add(new Dictionary<string, string> { { "Index", Hex(index) }, { "Name", name ?? string.Empty }, { "Type", txOrRx } });
        }

        public void RemovePdo(ushort index)
        {
            Ebi.Pdos.DataToRemove.Add(new Dictionary<string, string> { { "Index", Hex(index) } });
        }

        public void AddPdoEntry(ushort pdoIndex, ushort index, ushort subIndex, string dataType, ushort bitLen, string name)
        {
            Ebi.PdoEntries.DataToAdd.Add(new Dictionary<string, string>
            {
                { "PdoIndex", Hex(pdoIndex) }, { "Name", name ?? string.Empty }, { "Index", Hex(index) },
                { "SubIndex", Hex(subIndex) }, { "DataType", dataType ?? string.Empty }, { "Size", bitLen.ToString() }
            });
        }

        public void EditPdoEntry(ushort pdoIndex, ushort index, ushort subIndex, string name)
        {
            Ebi.PdoEntries.DataToEdit.Add(new Dictionary<string, string>
            {
                { "PdoIndex", Hex(pdoIndex) }, { "Index", Hex(index) }, { "SubIndex", Hex(subIndex) }, { "Name", name ?? string.Empty }
            });
        }

        public void RemovePdoEntry(ushort pdoIndex, ushort index, ushort subIndex)
        {
            Ebi.PdoEntries.DataToRemove.Add(new Dictionary<string, string> { { "PdoIndex", Hex(pdoIndex) }, { "Index", Hex(index) }, { "SubIndex", Hex(subIndex) } });
        }

        /// <summary>Excludes an optional PDO from the sync manager; a later RemoveExcludePdo cancels it.</summary>
        public void AddExcludePdo(ushort index)
        {
            Remove(Ebi.ExcludePdos.DataToRemove, "Index", Hex(index));
            Ebi.ExcludePdos.DataToAdd.Add(new Dictionary<string, string> { { "Index", Hex(index) } });
        }

        public void RemoveExcludePdo(ushort index)
        {
            Remove(Ebi.ExcludePdos.DataToAdd, "Index", Hex(index));
            Ebi.ExcludePdos.DataToRemove.Add(new Dictionary<string, string> { { "Index", Hex(index) } });
        }

        /// <summary>Names the module of a slot; the name goes with the slot's added module, now or later.</summary>
        public void EditMdpName(ushort slotNr, string name)
        {
            _mdpNames[slotNr] = name;
            foreach (var entry in Ebi.Mdp.DataToAdd.Where(x => x["SlotNr"] == slotNr.ToString()))
            {
                entry["Name"] = name;
            }
        }

        public void AddMdp(ushort slotNr, uint moduleIdent)
        {
            var entry = new Dictionary<string, string> { { "SlotNr", slotNr.ToString() }, { "ModuleIdent", Hex(moduleIdent) } };
            if (_mdpNames.TryGetValue(slotNr, out var name))
            {
                entry["Name"] = name;
            }
            Ebi.Mdp.DataToAdd.Add(entry);
        }

        public void RemoveMdp(ushort slotNr)
        {
            Ebi.Mdp.DataToRemove.Add(new Dictionary<string, string> { { "SlotNr", slotNr.ToString() } });
        }

        private static Dictionary<string, string> InitCmd(ushort index, ushort subIndex, ushort ccs, string transitions, string data, string comment, string completeAccess, string depend)
        {
            var entry = new Dictionary<string, string>
            {
                { "Index", Hex(index) }, { "SubIndex", Hex(subIndex) }, { "Ccs", ccs.ToString() },
                { "Transitions", transitions ?? string.Empty }, { "Data", data ?? string.Empty }, { "CompleteAccess", completeAccess }
            };
            if (!string.IsNullOrEmpty(comment)) entry["Comment"] = comment;
            if (!string.IsNullOrEmpty(depend)) entry["SlotNr"] = depend;
            return entry;
        }

        public void AddInitCmd(ushort index, ushort subIndex, ushort ccs, string transitions, string data, string comment, string completeAccess, string depend)
        {
            Ebi.InitCmds.DataToAdd.Add(InitCmd(index, subIndex, ccs, transitions, data, comment, completeAccess, depend));
        }

        public void EditInitCmd(ushort index, ushort subIndex, ushort ccs, string transitions, string data, string comment, string completeAccess, string depend)
        {
            Ebi.InitCmds.DataToEdit.Add(InitCmd(index, subIndex, ccs, transitions, data, comment, completeAccess, depend));
        }

        public void RemoveInitCmd(ushort index, ushort subIndex, ushort ccs)
        {
            Ebi.InitCmds.DataToRemove.Add(new Dictionary<string, string> { { "Index", Hex(index) }, { "SubIndex", Hex(subIndex) }, { "Ccs", ccs.ToString() } });
        }

        /// <summary>
        /// Writes the slave's start-up checks, watchdogs, timeouts and mailbox sizes; the
        /// identification address only for a hot-connect group master (offset given).
        /// </summary>
        public void WriteSettings(ISlaveOptions options, ulong? hcIdentificationOffset)
        {
            if (options == null)
            {
                return;
            }
            var s = Ebi.Settings;
            s["DisableLRW"] = options.ProcessDataMode_DisableLrw.ToString();
            s["CheckVendorId"] = options.StartupChecking_CheckVendorId.ToString();
            s["CheckProductCode"] = options.StartupChecking_CheckProductCode.ToString();
            s["CheckRevisionNo"] = CheckTypeName(options.StartupChecking_CheckRevisionNumber);
            s["CheckSerialNo"] = options.StartupChecking_CheckSerialNumber.ToString();
            if (hcIdentificationOffset != null)
            {
                s["IdentificationAdo"] = hcIdentificationOffset.Value.ToString();
            }
            if (options.OverwriteWatchdog_SetMultiplier) s["WatchdogMultiplier"] = options.OverwriteWatchdog_SetMultiplierValue.ToString();
            if (options.OverwriteWatchdog_SetPdiWatchdog) s["PdiWatchdog"] = options.OverwriteWatchdog_SetPdiWatchdogValue.ToString();
            if (options.OverwriteWatchdog_SetSmWatchdog) s["SmWatchdog"] = options.OverwriteWatchdog_SetSmWatchdogValue.ToString();
            s["PotentialRefClock"] = options.DistributedClocks_PotentialReferenceClock.ToString();
            s["MailboxAccessTimout"] = options.Timeouts_SdoAccess.ToString();
            s["PreopTimeout"] = options.Timeouts_InitToPreOp.ToString();
            s["SafeopOpTimeout"] = options.Timeouts_PreOpToSafeOp_SafeOpToOp.ToString();
            s["BackToInitTimeout"] = options.Timeouts_BackToPreOp_Init.ToString();
            s["BackToSafeopTimeout"] = options.Timeouts_OpToSafeOp.ToString();
            if (options.OverwriteMailboxSize_OutputSize) s["MailBoxOutputSize"] = options.OverwriteMailboxSize_OutputSizeValue.ToString();
            if (options.OverwriteMailboxSize_InputSize) s["MailBoxInputSize"] = options.OverwriteMailboxSize_InputSizeValue.ToString();
        }

        /// <summary>The engine's names of the revision checks.</summary>
        private static string CheckTypeName(RevisionNumberCheckType type)
        {
            switch (type)
            {
                case RevisionNumberCheckType.EEq: return "EQ";
                case RevisionNumberCheckType.EEqOrG: return "EQ_OR_G";
                case RevisionNumberCheckType.ELwEq: return "LW_EQ";
                case RevisionNumberCheckType.ELwEqHwEqOrG: return "LW_EQ_HW_EQ_OR_G";
                case RevisionNumberCheckType.EHwEq: return "HW_EQ";
                case RevisionNumberCheckType.EHwEqLwEqOrG: return "HW_EQ_LW_EQ_OR_G";
                default: return "NONE";
            }
        }
    }
}
