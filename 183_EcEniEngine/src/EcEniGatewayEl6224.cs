/*
 * Builds the process-image data for a gateway slave whose ports each hold a child device. The
 * first dependency update fills Settings with the slave's ESI PDOs and CoE init commands, and
 * appends one port child per ESI output PDO. WriteOdEntries takes per-port file data from the
 * editor, parses it into the matching child, and sets activation from how many ports loaded a
 * device. OnRebuildProcessImage rebuilds the PDOs and init commands from the ESI. It then copies
 * each child's PDO entries and init command data into them, shifted by port number. IoLinkVm turns
 * an XML device description into per-port PDO entries and an init command whose payload
 * IoLinkConfigBuilder packs.
 */
namespace EcEniEngine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;

    using EniGenerator;
    using Xml.Esi;

    /// <summary>
    /// Gateway with a fixed set of features, per-port child devices registered in Tree, and an OD
    /// view that exposes activation plus one entry per port.
    /// </summary>
    public class EcEniGatewayEl6224 : EcEniGateway
    {
        /// <summary>
        /// Cache of the OD entries built by ReadOdEntries. WriteOdEntries and UpdateSettings set it
        /// to null so the next read rebuilds it from current state.
        /// </summary>
        private List<OdEntry> _odEntries;
        /// <summary>
        /// Set on the first OnUpdateDependency call so the ESI defaults are added and the ports
        /// appended only once per instance. Without it, every dependency update would duplicate the
        /// PDOs, the init commands and the port children.
        /// </summary>
        private bool _esiDefaultsLoaded;

        /// <summary>
        /// Stores the activation flag, the PDOs and init commands used when the gateway is not
        /// activated, and the renaming map applied during rebuild.
        /// </summary>
        public El6224Settings Settings { get; set; }

        /// <summary>
        /// Returns true only when the engine enables this gateway kind, the vendor id equals 2, and
        /// the product code matches one of the listed values; every other combination yields false.
        /// </summary>
        public static bool IsSupportedGateway(EcEniSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "IsSupportedGateway: slave is null!")) return false;

            // The engine-wide switch is tested before any slave data, so turning it off makes
            // every slave unsupported.
            if (!EcEniEngineDefaults.IsSupported(EcEniEngineDefaults.EGatewaySlave.EEl6224)) return false;
            // Any vendor other than 2 is rejected before the product codes are compared.
            if (slave.VendorId != 2) return false;
            if (slave.ProductCode == 407908434) return true;
            if (slave.ProductCode == 407912530) return true;
            if (slave.ProductCode == 407912530) return true;
            if (slave.ProductCode == 408174674) return true;
            if (slave.ProductCode == 1685539657) return true;
            return false;
        }

        /// <summary>
        /// Internal, so instances come from inside the engine. Settings starts with empty
        /// collections, which OnUpdateDependency fills later.
        /// </summary>
        internal EcEniGatewayEl6224(EcEniSlave slave)
            : base(slave)
        {
            GatewayFeatures.Add(EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(EGatewayFeature.EFixedPdos);
            GatewayFeatures.Add(EGatewayFeature.ERenamePdos);
            GatewayFeatures.Add(EGatewayFeature.EHideMdpSupport);
            GatewayFeatures.Add(EGatewayFeature.ECustomView);
            // ReadOdEntries and WriteOdEntries only handle per-port entries when
            // GatewayIsSupported(EHideTree) is true.
            GatewayFeatures.Add(EGatewayFeature.EHideTree);
            Settings = new El6224Settings();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Returns the same fixed label for every instance, whatever the slave's name.
        /// </summary>
        public override string ToTreeName()
        {
            return "EL6224";
        }

        /// <summary>
        /// Reflects Settings.Activated. WriteOdEntries sets it from the Activate sub entry, and
        /// under EHideTree it then overrides it with whether any port has a device.
        /// </summary>
        public override bool GatewayIsActivated()
        {
            return Settings.Activated;
        }

        /// <summary>
        /// The base update runs on every call. The seeding below runs only on the first call.
        /// </summary>
        public override void OnUpdateDependency()
        {
            base.OnUpdateDependency();

            if (_esiDefaultsLoaded) return;

            _esiDefaultsLoaded = true;

            // Input PDOs from the ESI are converted and stored in Settings. Those whose index
            // falls in the per-port window starting at 0x1A00 have their entries cleared, because
            // OnRebuildProcessImage fills them from the port devices.
            if (Slave.EsiSlave.Information.InputPdos.Count > 0)
            {
                List<EcInfoPdo> infoInputPdos = EcInfoPdo.DeserializeXml(null, Slave.EsiSlave.Information.InputPdos);
                foreach (EcInfoPdo pdo in infoInputPdos)
                {
                    EcEniSlavePdo.Pdo pdoInstance = EcEniSlavePdo.ConvertPdo(pdo, false);
                    // The window is 0x1A00 up to, but not including, 0x1A00 plus the current
                    // number of tree entries. For example, with 4 entries, 0x1A00 to 0x1A03 are
                    // emptied and 0x1A04 keeps its ESI entries.
                    if (pdoInstance.Index >= 0x1A00 && pdoInstance.Index < (0x1A00 + Tree.Entries.Count))
                        pdoInstance.PdoEntries.Clear();
                    Settings.Pdos.Add(pdoInstance);
                }
            }

            if (Slave.EsiSlave.Information.OutputPdos.Count > 0)
            {
                List<EcInfoPdo> infoOutputPdos = EcInfoPdo.DeserializeXml(null, Slave.EsiSlave.Information.OutputPdos);
                foreach (EcInfoPdo pdo in infoOutputPdos)
                {
                    // The second argument is true here and false for the input PDOs above, so each
                    // converted PDO keeps its direction.
                    EcEniSlavePdo.Pdo pdoInstance = EcEniSlavePdo.ConvertPdo(pdo, true);
                    // Same per-port window as for inputs, but based at 0x1600 for output PDOs.
                    if (pdoInstance.Index >= 0x1600 && pdoInstance.Index < (0x1600 + Tree.Entries.Count))
                        pdoInstance.PdoEntries.Clear();
                    Settings.Pdos.Add(pdoInstance);
                }
            }

            // Init commands are read only when the ESI has both a mailbox and a CoE section.
            // Slaves without CoE leave Settings.InitCmds empty.
            if (Slave.EsiSlave.Information.Mailbox != null &&
                Slave.EsiSlave.Information.Mailbox.Coe != null &&
                Slave.EsiSlave.Information.Mailbox.Coe.CoEInitCommands.Count > 0)
            {
                foreach (EcEsiInfoCoeInitCommand cmd in Slave.EsiSlave.Information.Mailbox.Coe.CoEInitCommands)
                {
                    EcInfoCoeInitCommand infoCommand = EcInfoMailboxCoe.Convert(cmd);
                    EcEniSlaveCoe.InitCmd initCmd = EcEniSlaveCoe.ConvertInitCmd(infoCommand);
                    // Drops the link to the converted info command, so the stored init command
                    // carries only its own values.
                    initCmd.InfoCommandObject = null;
                    Settings.InitCmds.Add(initCmd);
                }
            }

            // The number of ports equals the number of output PDOs in the ESI. For example, 4
            // output PDOs create ports 1 to 4.
            int portCount = Slave.EsiSlave.Information.OutputPdos.Count;

            for (int i = 0; i < portCount; i++)
            {
                // Ports are numbered from 1 because the relocation helpers subtract 1 from the
                // port number. A port 0 would wrap around in their unsigned arithmetic.
                AppendPort(i + 1);
            }
        }

        /// <summary>
        /// When not activated, the stored Settings PDOs and init commands pass straight into piData
        /// and piData.Activated is left untouched. When activated, PDOs and init commands are
        /// rebuilt from the ESI on every call, so changes made to Settings.Pdos through
        /// OnObjectChanged are not used in this mode.
        /// </summary>
        public override void OnRebuildProcessImage(ProcessImageData piData, bool force)
        {
            if (!Settings.Activated)
            {
                piData.Pdos.AddRange(Settings.Pdos);
                piData.InitCmds.AddRange(Settings.InitCmds);
                return;
            }
            piData.Activated = true;
            // Fresh lists on every rebuild keep port entries from piling up across repeated
            // rebuilds.
            List<EcEniSlavePdo.Pdo> pdos = new List<EcEniSlavePdo.Pdo>();
            List<EcEniSlaveCoe.InitCmd> initCmds = new List<EcEniSlaveCoe.InitCmd>();

            if (Slave.EsiSlave.Information.InputPdos.Count > 0)
            {
                List<EcInfoPdo> infoInputPdos = EcInfoPdo.DeserializeXml(null, Slave.EsiSlave.Information.InputPdos);
                foreach (EcInfoPdo pdo in infoInputPdos)
                {
                    EcEniSlavePdo.Pdo pdoInstance = EcEniSlavePdo.ConvertPdo(pdo, false);
                    // Clears the per-port input PDOs so they hold only what the port devices add
                    // below. For example, with 4 tree entries, 0x1A00 to 0x1A03 start empty.
                    if (pdoInstance.Index >= 0x1A00 && pdoInstance.Index < (0x1A00 + Tree.Entries.Count))
                        pdoInstance.PdoEntries.Clear();
                    pdos.Add(pdoInstance);
                }
            }

            if (Slave.EsiSlave.Information.OutputPdos.Count > 0)
            {
                List<EcInfoPdo> infoOutputPdos = EcInfoPdo.DeserializeXml(null, Slave.EsiSlave.Information.OutputPdos);
                foreach (EcInfoPdo pdo in infoOutputPdos)
                {
                    EcEniSlavePdo.Pdo pdoInstance = EcEniSlavePdo.ConvertPdo(pdo, true);
                    if (pdoInstance.Index >= 0x1600 && pdoInstance.Index < (0x1600 + Tree.Entries.Count))
                        pdoInstance.PdoEntries.Clear();
                    pdos.Add(pdoInstance);
                }
            }

            if (Slave.EsiSlave.Information.Mailbox != null &&
                Slave.EsiSlave.Information.Mailbox.Coe != null &&
                Slave.EsiSlave.Information.Mailbox.Coe.CoEInitCommands.Count > 0)
            {
                foreach (EcEsiInfoCoeInitCommand cmd in Slave.EsiSlave.Information.Mailbox.Coe.CoEInitCommands)
                {
                    EcInfoCoeInitCommand infoCommand = EcInfoMailboxCoe.Convert(cmd);
                    EcEniSlaveCoe.InitCmd initCmd = EcEniSlaveCoe.ConvertInitCmd(infoCommand);
                    initCmd.InfoCommandObject = null;
                    initCmds.Add(initCmd);
                }
            }

            // Walks ports in sorted tree order. Tree entries whose source is not a port device are
            // skipped.
            foreach (EcEniTree.Entry entry in Tree.SortedEntries)
            {
                EcEniGatewayEl6224Slave deviceSlave = entry.Src as EcEniGatewayEl6224Slave;
                if (deviceSlave == null) continue;
                // Each port device's process-image PDO list is emptied on every activated rebuild.
                deviceSlave.ProcessImagePdos.Clear();
                // The port number is the value AppendPort stored as tree type data, starting at 1.
                uint portNr = entry.TypeDataAsUint;

                foreach (EcEniSlavePdo.Pdo inPdo in deviceSlave.Pdos)
                {
                    // Maps the device's PDO to the gateway PDO for this port. For example, device
                    // PDO 0x1A00 on port 3 maps to 0x1A02. A device PDO with no gateway
                    // counterpart is skipped.
                    uint pdiIndex = RelocatePdoIndex(portNr, inPdo.Index);
                    EcEniSlavePdo.Pdo outPdo = pdos.FirstOrDefault(p => p.Index == pdiIndex);
                    if (outPdo == null) continue;

                    foreach (EcEniSlavePdo.PdoEntry pdoEntry in inPdo.PdoEntries)
                    {
                        // Entries are cloned so the device's own PDO stays unchanged. The object
                        // link is cleared, and the index is shifted per port: 0x6000 on port 3
                        // becomes 0x6020, while padding entries with index 0 stay 0.
                        EcEniSlavePdo.PdoEntry cloned = pdoEntry.Clone();
                        cloned.EcPdoEntryObject = null;
                        cloned.Index = RelocatePdoEntryIndex(portNr, cloned.Index);
                        outPdo.PdoEntries.Add(cloned);
                    }
                }

                foreach (EcEniSlaveCoe.InitCmd initCmd in deviceSlave.InitCmds)
                {
                    // The target index depends only on the port (port 3 gives 0x8020). The device
                    // command's subindex picks the matching gateway command, whose Data is then
                    // assigned from the device command.
                    uint initCmdIndex = RelocateInitCmdIndex(portNr);
                    EcEniSlaveCoe.InitCmd outInitCmd = initCmds.FirstOrDefault(c => c.Index == initCmdIndex && c.SubIndex == initCmd.SubIndex);
                    if (outInitCmd == null) continue;

                    outInitCmd.Data = initCmd.Data;
                }

            }

            // change readable pdo names
            foreach (EcEniSlavePdo.Pdo pdo in pdos)
            {
                foreach (EcEniSlavePdo.PdoEntry pdoEntry in pdo.PdoEntries)
                {
                    // The key is made from decimal numbers, not hex. For example, PDO 0x1A00,
                    // entry 0x6000, subindex 1 gives "6656-24576-1", and PdoEntryNames must use
                    // the same form.
                    string key = string.Format("{0}-{1}-{2}", pdo.Index, pdoEntry.Index, pdoEntry.Subindex);
                    if (!Settings.PdoEntryNames.ContainsKey(key)) continue;
                    // Entries whose RootVarName is set and differs from Name are left unrenamed.
                    if (!string.IsNullOrEmpty(pdoEntry.RootVarName) && !pdoEntry.RootVarName.Equals(pdoEntry.Name))
                    {
                        continue;
                    }
                    // The flag chooses whether the mapped name replaces the full process variable
                    // name or only the entry's Name.
                    if (Settings.ChangeCompleteVariableName)
                    {
                        pdoEntry.CustomProcessVariableName = Settings.PdoEntryNames[key];
                    }
                    else
                        pdoEntry.Name = Settings.PdoEntryNames[key];
                }
            }

            // Empty lists are not appended, so piData gets nothing from a slave without PDOs or
            // init commands.
            if (pdos.Count > 0)
            {
                piData.Pdos.AddRange(pdos);
            }
            if (initCmds.Count > 0)
            {
                piData.InitCmds.AddRange(initCmds);

            }
        }

        #region on object changed event

        /// <summary>
        /// The layout of data depends on type. For add and edit: [0] is the PDO, [1] is the
        /// excluded indices or null, [2] is the entries or null, and for add only [3] is the
        /// direction. For remove: [0] is the PDO. For assignment change: [0] is the PDO and [1] is
        /// a nullable sync manager.
        /// </summary>
        protected override void OnObjectChanged(EObjectType type, object[] data)
        {
            if (type == EObjectType.EPdoAdd || type == EObjectType.EPdoEdit)
            {
                EcEniSlavePdo.Pdo pdo = (EcEniSlavePdo.Pdo)data[0];
                List<uint> excluded = (List<uint>)data[1];
                List<EcEniSlavePdo.PdoEntry> pdoEntries = (List<EcEniSlavePdo.PdoEntry>)data[2];

                // An edit keeps the PDO's existing direction; only an add takes the direction from
                // data[3].
                bool isOutput = type == EObjectType.EPdoAdd ? (bool)data[3] : pdo.IsOutput;

                // clone all changed data since above information will be set to null and data will be marked as dirty                                
                EcEniSlavePdo.Pdo clonePdo = pdo.Clone();
                // The stored clone carries no link to the editor's PDO object.
                clonePdo.EcPdoObject = null;

                clonePdo.IsOutput = isOutput;
                // A null excluded list keeps the excluded indices that were cloned from the PDO.
                if (excluded != null)
                {
                    clonePdo.Excluded.Clear();
                    clonePdo.Excluded.AddRange(excluded);
                }

                // A null entry list keeps the cloned entries. Otherwise each supplied entry is
                // cloned and unlinked in place of them.
                if (pdoEntries != null)
                {
                    clonePdo.PdoEntries.Clear();
                    foreach (EcEniSlavePdo.PdoEntry pdoEntry in pdoEntries)
                    {
                        EcEniSlavePdo.PdoEntry clonePdoEntry = pdoEntry.Clone();
                        clonePdoEntry.EcPdoEntryObject = null;
                        clonePdo.PdoEntries.Add(clonePdoEntry);
                    }
                }

                // A PDO with the same index is replaced at its existing position, and a new index
                // is appended. This keeps one stored PDO per index, provided the list had unique
                // indices before.
                EcEniSlavePdo.Pdo tmpPdo = Settings.Pdos.FirstOrDefault(p => p.Index == clonePdo.Index);
                if (tmpPdo != null)
                {
                    int tmpPdoIndex = Settings.Pdos.IndexOf(tmpPdo);
                    Settings.Pdos[tmpPdoIndex] = clonePdo;
                }
                else
                {
                    Settings.Pdos.Add(clonePdo);
                }
                // Marks the process image dirty so the next rebuild picks up the change.
                ProcessImage.MarkAsDirty();
            }

            if (type == EObjectType.EPdoRemove)
            {
                EcEniSlavePdo.Pdo pdoIn = (EcEniSlavePdo.Pdo)data[0];
                // Removal is matched by index. An unknown index changes nothing and does not mark
                // the image dirty.
                EcEniSlavePdo.Pdo tmpPdo = Settings.Pdos.FirstOrDefault(p => p.Index == pdoIn.Index);
                if (tmpPdo != null)
                {
                    Settings.Pdos.Remove(tmpPdo);
                    ProcessImage.MarkAsDirty();
                }
            }

            if (type == EObjectType.EPdoChangeAssignment)
            {
                EcEniSlavePdo.Pdo pdoIn = (EcEniSlavePdo.Pdo)data[0];
                // A null sync manager is stored as given on the matching PDO.
                uint? sm = (uint?)data[1];
                EcEniSlavePdo.Pdo pdo = Settings.Pdos.FirstOrDefault(p => p.Index == pdoIn.Index);
                if (pdo != null)
                {
                    pdo.Sm = sm;
                    ProcessImage.MarkAsDirty();
                }
            }
        }

        #endregion

        #region od entries

        /// <summary>
        /// Returns the cached list when present. Otherwise it builds entry 0x1 with the Activate
        /// switch and, under EHideTree, one read-mostly entry per port device.
        /// </summary>
        public override List<OdEntry> ReadOdEntries()
        {
            if (_odEntries != null) return _odEntries;

            List<OdEntry> entries = new List<OdEntry>();
            OdEntry entry = new OdEntry() { Index = 0x1, Name = "General", Visible = true };
            OdSubEntry subEntry = new OdSubEntry();
            subEntry.Name = "Activate";
            subEntry.DataType = OdDataType.EInt;
            subEntry.ReadOnly = false;
            // Stored as "1" or "0". WriteOdEntries parses it as an unsigned number and treats only
            // 1 as activated.
            subEntry.Value = Settings.Activated ? "1" : "0";
            subEntry.Visible = true;
            subEntry.EnumValues = new List<OdEnumEntry>() {
                new OdEnumEntry() { Name = "Not activated", Value = "0"},
				new OdEnumEntry() { Name = "Activated", Value = "1"}};
            entry.SubEntries.Add(subEntry);
            entries.Add(entry);

            if (GatewayIsSupported(EGatewayFeature.EHideTree))
            {
                // Takes a snapshot of the sorted entries before building the per-port OD entries.
                List<EcEniTree.Entry> sortedTreeEntries = Tree.SortedEntries.ToList();
                foreach (EcEniTree.Entry treeEntry in sortedTreeEntries)
                {
                    EcEniGatewayEl6224Slave deviceSlave = treeEntry.Src as EcEniGatewayEl6224Slave;
                    if (deviceSlave == null) continue;
                    uint portNum = treeEntry.TypeDataAsUint;
                    // Port entries sit at 0x8000 plus 0x10 per port: port 1 at 0x8000, port 3 at
                    // 0x8020. This is the same formula WriteOdEntries uses to read them back.
                    entry = new OdEntry()
                    {
                        Index = (0x8000 + ((portNum - 1) * 0x10)),
                        Name = string.Format("Port {0}", portNum),
                        Visible = true
                    };

                    // WriteOdEntries reads subindex 0x0 of each port entry as file data and 0x5 as
                    // its filename; keep this in mind when reordering these sub entries.
                    subEntry = new OdSubEntry();
                    subEntry.Name = "MyFile";
                    subEntry.DataType = OdDataType.EString;
                    subEntry.ReadOnly = true;
                    // Only the size is shown, for example "bytes: 2048", or an empty string when
                    // no file is loaded.
                    subEntry.Value = deviceSlave.Content != null ? "bytes: " + deviceSlave.Content.Length : "";
                    subEntry.Visible = true;
                    entry.SubEntries.Add(subEntry);

                    subEntry = new OdSubEntry();
                    subEntry.Name = "DeviceID";
                    subEntry.DataType = OdDataType.EUint;
                    subEntry.ReadOnly = true;
                    subEntry.Value = deviceSlave.DeviceId.ToString();
                    subEntry.Visible = true;
                    entry.SubEntries.Add(subEntry);

                    subEntry = new OdSubEntry();
                    subEntry.Name = "VendorID";
                    subEntry.DataType = OdDataType.EUint;
                    subEntry.ReadOnly = true;
                    subEntry.Value = deviceSlave.VendorId.ToString();
                    subEntry.Visible = true;
                    entry.SubEntries.Add(subEntry);

                    subEntry = new OdSubEntry();
                    subEntry.Name = "Name";
                    subEntry.DataType = OdDataType.EString;
                    subEntry.ReadOnly = true;
                    subEntry.Value = deviceSlave.DeviceName ?? "";
                    subEntry.Visible = true;
                    entry.SubEntries.Add(subEntry);

                    subEntry = new OdSubEntry();
                    subEntry.Name = "PortNr";
                    subEntry.DataType = OdDataType.EUint;
                    subEntry.ReadOnly = true;
                    // Always "0" and hidden. The port number is carried by the entry index
                    // instead.
                    subEntry.Value = "0";
                    subEntry.Visible = false;
                    entry.SubEntries.Add(subEntry);

                    subEntry = new OdSubEntry();
                    subEntry.Name = "Filename";
                    subEntry.DataType = OdDataType.EString;
                    subEntry.ReadOnly = false;
                    // The only editable sub entry on a port. Changing it makes WriteOdEntries
                    // reload the device from the accompanying data.
                    subEntry.Value = deviceSlave.Filename ?? "";
                    subEntry.Visible = true;
                    entry.SubEntries.Add(subEntry);
                    entries.Add(entry);
                }
            }

            _odEntries = entries;
            return _odEntries;
        }

        /// <summary>
        /// Applies the Activate value, then loads device files for ports 1 to 8 that exist in the
        /// tree. Finally it clears the OD cache and runs the dependency update.
        /// </summary>
        public override bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
        {
            // Settings
            Settings.Activated = uint.Parse(GetOdValue(entries, 0x1, 0x0, "0")) == 1;

            if (GatewayIsSupported(EGatewayFeature.EHideTree))
            {
                int deviceCount = 0;
                // portNum runs from 0 to 7 here, while tree type data starts at 1. For example,
                // portNum 2 gives OD index 32800 (0x8020) and matches the tree entry for port 3.
                for (uint portNum = 0; portNum < 8; portNum++)
                {
                    uint odIndex = (32768 + (portNum * 16));
                    EcEniTree.Entry portEntry = Tree.Entries.FirstOrDefault(e => e.TypeDataAsUint == portNum+1);
                    if (portEntry == null) continue;
                    EcEniGatewayEl6224Slave iolinkDevice = portEntry.Src as EcEniGatewayEl6224Slave;
                    if (iolinkDevice == null) continue;

                    string rawData = GetOdValue(entries, odIndex, 0x0, "");
                    string tmpFilename = GetOdValue(entries, odIndex, 0x5, "");

                    // A port is reloaded only when its filename changed, with a null stored name
                    // treated as "". The same filename with different data is not reparsed.
                    if (!(iolinkDevice.Filename ?? "").Equals(tmpFilename))
                    {
                        // The device is cleared before parsing, so an empty or unparsable file
                        // leaves the port with no device.
                        iolinkDevice.Content = null;
                        iolinkDevice.DeviceId = 0;
                        iolinkDevice.VendorId = 0;
                        iolinkDevice.DeviceName = "";
                        iolinkDevice.Filename = "";
                        iolinkDevice.Pdos.Clear();
                        iolinkDevice.InitCmds.Clear();

                        // Empty data just leaves the port cleared, marks it dirty and does not
                        // count it.
                        if (string.IsNullOrEmpty(rawData))
                        {
                            ProcessImage.MarkPiSlaveAsDirty(iolinkDevice);
                            continue;
                        }

                        byte[] data = EcTypeConverter.ConvertStringToByteArray(rawData);


                        EcIoddFile file;
                        string err;
                        // On a parse failure, a notification is sent with the slave's custom name.
                        // The continue then skips both the count and the dirty mark for this port.
                        if (!EcIoddFile.Parse(data, out file, out err))
                        {
                            Slave.Device.AppInstance.EniEngine.Notify(EcEniEngineCode.EErrParsingFileFailed, Slave.SlaveConfig.Settings.CustomName,
                                                                      "IODD", err);
                            continue;
                        }
                        iolinkDevice.Content = data;
                        iolinkDevice.DeviceId = file.DeviceId;
                        iolinkDevice.VendorId = file.VendorId;
                        iolinkDevice.DeviceName = file.DeviceName;
                        // The filename is stored only after a successful parse. A failed load
                        // leaves it empty, so writing the same name again retries.
                        iolinkDevice.Filename = tmpFilename;

                        iolinkDevice.Pdos.AddRange(file.Pdos);
                        iolinkDevice.InitCmds.AddRange(file.InitCmds);
                    }

                    // Only ports whose device id is non-zero count as loaded devices.
                    if (iolinkDevice.DeviceId != 0) deviceCount++;

                    ProcessImage.MarkPiSlaveAsDirty(iolinkDevice);
                }
                // Under EHideTree this replaces the Activate value set above. For example, two
                // loaded ports give true and none gives false.
                Settings.Activated = deviceCount>0;
            }

            // cache odEntries
            _odEntries = null;

            // Returns whatever UpdateGatewayDependencies reports, passing the skip flag through.
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        #endregion

        /// <summary>
        /// Creates the child for one port and registers it in Tree with the port number as type
        /// data. The rebuild and OD code read that number back as TypeDataAsUint.
        /// </summary>
        private void AppendPort(int portNum)
        {
            EcEniGatewayEl6224Slave device = new EcEniGatewayEl6224Slave(this);
            device.Name = string.Format("Port {0}", portNum);
            device.LoadCatalogData();
            Children.Add(device);
            ProcessImage.MarkPiSlaveAsDirty(device);
            Tree.Add(this, device, (uint)portNum);
        }

        /// <summary>
        /// For callers that change Settings directly: drops the OD cache, marks the whole process
        /// image dirty and runs the dependency update.
        /// </summary>
        public bool UpdateSettings(bool skipUpdateDependencies = false)
        {
            // cache odEntries
            _odEntries = null;
            ProcessImage.MarkAsDirty();
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        /// <summary>
        /// Shifts a PDO index by one per port after the first. For example, 0x1600 on port 4 gives
        /// 0x1603. portNr must be at least 1.
        /// </summary>
        private static uint RelocatePdoIndex(uint portNr, uint pdoIndex)
        {
            return pdoIndex + (portNr - 1);
        }

        /// <summary>
        /// Index 0 marks padding entries and stays 0. Other entries move by 0x10 per port, so
        /// 0x6000 on port 2 gives 0x6010.
        /// </summary>
        private static uint RelocatePdoEntryIndex(uint portNr, uint pdoEntryIndex)
        {
            if (pdoEntryIndex == 0) return 0;
            return pdoEntryIndex + (portNr - 1) * 16;
        }

        /// <summary>
        /// Port 1 gives 0x8000 and port 2 gives 0x8010. This is the same layout as the port OD
        /// entries and EditInitCommand.
        /// </summary>
        private static uint RelocateInitCmdIndex(uint portNr)
        {
            return 0x8000 + (portNr - 1) * 0x10;
        }

        /// <summary>
        /// The constructor creates all three collections, so they are non-null unless a caller
        /// replaces them through the setters.
        /// </summary>
        public class El6224Settings
        {
            public bool Activated { get; set; }
            public List<EcEniSlavePdo.Pdo> Pdos { get; set; }
            public bool ChangeCompleteVariableName { get; set; }
            public Dictionary<string, string> PdoEntryNames { get; set; }
            public List<EcEniSlaveCoe.InitCmd> InitCmds { get; set; }

            public El6224Settings()
            {
                Pdos = new List<EcEniSlavePdo.Pdo>();
                PdoEntryNames = new Dictionary<string, string>();
                InitCmds = new List<EcEniSlaveCoe.InitCmd>();
            }
        }

        #region IoLink

        /// <summary>
        /// Parses one port's XML device description into entries on the matching PDOs in InputPdos
        /// and OutputPdos, and into the data of the matching init command. Callers must fill those
        /// lists first: nothing is added when the PDO at 0x1A00 or 0x1600 plus (port - 1), or the
        /// command at 0x8000 plus 0x10 per port, is missing.
        /// </summary>
        internal class IoLinkVm
        {
            /// <summary>
            /// Holds entries keyed by bit offset until WriteInputPdos or WriteOutputPdos lays them
            /// out and clears them. A repeated bit offset within one datatype makes Dictionary.Add
            /// throw ArgumentException.
            /// </summary>
            readonly Dictionary<byte, EcInfoPdoEntry> _pdoInputData = new Dictionary<byte, EcInfoPdoEntry>();
            readonly Dictionary<byte, EcInfoPdoEntry> _pdoOutputData = new Dictionary<byte, EcInfoPdoEntry>();


            /// <summary>
            /// Kept so that datatype references and text lookups can open new readers over the same
            /// bytes from the start.
            /// </summary>
            byte[] _data;

            #region properties                      
            /// <summary>
            /// Receives the vendorName attribute of DeviceIdentity.
            /// </summary>
            public string Port;
            /// <summary>
            /// Converted with Convert.ToUInt32 in ReadXml, where a missing attribute (null) gives 0
            /// and non-numeric text throws FormatException.
            /// </summary>
            public string VendorId;
            public string DeviceId;

            /// <summary>
            /// Must hold this port's PDO before ReadXml runs, or its entries are dropped.
            /// </summary>
            public List<EcInfoPdo> InputPdos = new List<EcInfoPdo>();
            public List<EcInfoPdo> OutputPdos = new List<EcInfoPdo>();
            public List<EcEniSlaveCoe.InitCmd> InitCmds = new List<EcEniSlaveCoe.InitCmd>();
            #endregion

            /// <summary>
            /// Makes one forward pass that collects revision, identity, features, process data and
            /// physical-layer values. After the loop it encodes the process data lengths and writes
            /// the init command. Only the first ProcessDataIn and the first ProcessDataOut are
            /// handled.
            /// </summary>
            public void ReadXml(byte[] data, byte portNr)
            {
                _data = data;
                MemoryStream xmlDecompressed = new MemoryStream(_data);

                XmlReader reader = XmlReader.Create(xmlDecompressed);
                reader.MoveToContent();

                // ProfileRevision "major.minor" is packed into two nibbles: "1.1" becomes 0x11. A
                // value without a dot throws when the second part is read.
                byte iolRev = 0; //m_PhysIoLRev
                // Receives the encoded minimum cycle time computed in the PhysicalLayer branch.
                byte porptGetal = 0; //Cycle Time

                byte processLengthInput = 0; //ProcessDataIn size
                byte processLengthOutput = 0; //ProcessDataOut size
                // Starts at 0x03 and becomes 35 (0x23) only when the dataStorage feature parses as
                // true.
                UInt16 master_Capability = 0x03;

                // Becomes 1 when sioSupported is exactly "true". CalculateProcessDataLength puts
                // it into bit 6 of each length.
                byte sioSupport = 0x00;
                string portVariableType = "";
                string portVariableName = "";
                uint portVariableLength = 0;

                string portVariableTypeOut = "";
                string portVariableNameOut = "";
                uint portVariableLengthOut = 0;

                // Counters that let the first ProcessDataIn and ProcessDataOut through and skip
                // any later ones.
                UInt32 m_process_input = 0;
                UInt32 m_process_output = 0;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {

                        if (reader.LocalName.Equals("ProfileRevision"))
                        {
                            string profileRevision = reader.ReadString();
                            string[] RevParts = profileRevision.Split('.');
                            byte bFirstPart = Convert.ToByte(RevParts[0]);
                            byte bSecondPart = Convert.ToByte(RevParts[1]);
                            iolRev = (byte)((bFirstPart << 4) | bSecondPart);                            
                        }

                        if (reader.LocalName.Equals("DeviceIdentity"))
                        {
                            string vendorName = reader.GetAttribute("vendorName");                         
                            VendorId = reader.GetAttribute("vendorId");
                            DeviceId = reader.GetAttribute("deviceId");
                            Port = vendorName;
                        }

                        if (reader.LocalName.Equals("Features"))
                        {
                            bool databaseStorage = EcXmlUtility.ParseBoolean(reader.GetAttribute("dataStorage"));
                            if (databaseStorage)
                            {
                                master_Capability = 35;
                            }
                        }

                        if (reader.LocalName.Equals("ProcessDataIn"))
                        {
                            // A later ProcessDataIn is skipped by moving on to the next node of
                            // the main reader.
                            if (m_process_input != 0)
                            {
                                continue;
                            }
                            m_process_input++;
                            // The raw bit length is used for padding in WriteInputPdos. A value
                            // above 255 makes Convert.ToByte throw OverflowException.
                            processLengthInput = Convert.ToByte(reader.GetAttribute("bitLength"));
                            XmlReader procIn = reader.ReadSubtree();
                            while (procIn.Read())
                            {                                
                                // An inline datatype: each RecordItem inside it becomes one entry
                                // keyed by its bitOffset, and all of them are laid out once the
                                // datatype ends.
                                if (procIn.LocalName.Equals("Datatype"))
                                {
                                    XmlReader procInDataType = procIn.ReadSubtree();
                                    while (procInDataType.Read())
                                    {
                                        if (procInDataType.NodeType == XmlNodeType.Element)
                                        {
                                            if (procInDataType.LocalName.Equals("RecordItem"))
                                            {
                                                byte bitOffset = Convert.ToByte(procInDataType.GetAttribute("bitOffset"));
                                                XmlReader procInRecordItem = procInDataType.ReadSubtree();
                                                while (procInRecordItem.Read())
                                                {
                                                    if (procInRecordItem.NodeType == XmlNodeType.Element)
                                                    {
                                                        if (procInRecordItem.LocalName.Equals("SimpleDatatype"))
                                                        {
                                                            // The type names IntegerT, UIntegerT and BooleanT
                                                            // become INT, UINT and BOOL; any other name passes
                                                            // through unchanged. BOOL is forced to 1 bit.
                                                            portVariableType = procInRecordItem.GetAttribute("xsi:type");
                                                            portVariableLength = Convert.ToUInt32(procInDataType.GetAttribute("bitLength"));
                                                            if (portVariableType == "IntegerT")
                                                            {
                                                                portVariableType = "INT";
                                                            }
                                                            if (portVariableType == "UIntegerT")
                                                            {
                                                                portVariableType = "UINT";
                                                            }
                                                            if (portVariableType == "BooleanT")
                                                            {
                                                                portVariableType = "BOOL";
                                                                portVariableLength = 1;
                                                            }                                                            
                                                        }
                                                        // A record item that refers to a shared datatype
                                                        // rescans the whole document from the start for a
                                                        // Datatype in DatatypeCollection with the same id,
                                                        // then takes its type and bit length from there.
                                                        if (procInRecordItem.LocalName.Equals("DatatypeRef"))
                                                        {                                                           
                                                            var id = procInRecordItem.GetAttribute("datatypeId");
                                                            MemoryStream xmlDecompressed_ = new MemoryStream(_data);

                                                            XmlReader reader_ = XmlReader.Create(xmlDecompressed_);
                                                            reader_.MoveToContent();
                                                            while (reader_.Read())
                                                            {
                                                                if (reader_.NodeType == XmlNodeType.Element)
                                                                {
                                                                    if (reader_.LocalName.Equals("DatatypeCollection"))
                                                                    {
                                                                        XmlReader find = reader_.ReadSubtree();
                                                                        while (find.Read())
                                                                        {
                                                                            if (find.LocalName.Equals("Datatype"))
                                                                            {
                                                                                if (find.GetAttribute("id") == id)
                                                                                {
                                                                                    portVariableType = find.GetAttribute("xsi:type");
                                                                                    portVariableLength = Convert.ToUInt32(find.GetAttribute("bitLength"));
                                                                                    if (portVariableType == "IntegerT")
                                                                                    {
                                                                                        portVariableType = "INT";
                                                                                    }
                                                                                    if (portVariableType == "UIntegerT")
                                                                                    {
                                                                                        portVariableType = "UINT";
                                                                                    }
                                                                                    if (portVariableType == "BooleanT")
                                                                                    {
                                                                                        portVariableType = "BOOL";
                                                                                        portVariableLength = 1;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // The name is a text id resolved through
                                                        // GetRealName, which rescans the document for the
                                                        // matching Text element.
                                                        if (procInRecordItem.LocalName.Equals("Name"))
                                                        {                                                            
                                                            portVariableName = GetRealName(procInRecordItem.GetAttribute("textId"));
                                                        }
                                                    }
                                                }                                                
                                                // Called once the record item's subtree is finished,
                                                // so the name, type and length read inside it are in
                                                // place.
                                                CreatePdoInputEntry(portNr, portVariableName, portVariableType, portVariableLength, bitOffset);
                                            }
                                        }
                                    }
                                    // Lays out all record items collected for this datatype into
                                    // the port's input PDO and empties the collection.
                                    WriteInputPdos(portNr, processLengthInput);
                                }
                                if (reader.LocalName.Equals("DatatypeRef"))
                                {                                    
                                    var id = reader.GetAttribute("datatypeId");
                                    MemoryStream xmlDecompressed_ = new MemoryStream(_data);
                                    XmlReader reader_ = XmlReader.Create(xmlDecompressed_);
                                    reader_.MoveToContent();
                                    while (reader_.Read())
                                    {
                                        if (reader_.NodeType == XmlNodeType.Element)
                                        {
                                            if (reader_.LocalName.Equals("DatatypeCollection"))
                                            {
                                                XmlReader find = reader_.ReadSubtree();
                                                while (find.Read())
                                                {                                                    
                                                    if (find.LocalName.Equals("Datatype"))
                                                    {
                                                        if (find.GetAttribute("id") == id)
                                                        {
                                                            // Record items of the referenced datatype go through
                                                            // the same collect-then-flush steps as the inline
                                                            // case above.
                                                            XmlReader find2 = find.ReadSubtree();
                                                            while (find2.Read())
                                                            {
                                                                if (find2.NodeType == XmlNodeType.Element)
                                                                {
                                                                    if (find2.LocalName.Equals("RecordItem"))
                                                                    {
                                                                        byte bitOffset = Convert.ToByte(find2.GetAttribute("bitOffset"));
                                                                        XmlReader procInRecordItem = find2.ReadSubtree();
                                                                        while (procInRecordItem.Read())
                                                                        {                                                                            
                                                                            if (procInRecordItem.NodeType == XmlNodeType.Element)
                                                                            {
                                                                                if (procInRecordItem.LocalName.Equals("SimpleDatatype"))
                                                                                {
                                                                                    portVariableType = procInRecordItem.GetAttribute("xsi:type");
                                                                                    portVariableLength = Convert.ToUInt32(procInRecordItem.GetAttribute("bitLength"));
                                                                                    if (portVariableType == "IntegerT")
                                                                                    {
                                                                                        portVariableType = "INT";
                                                                                    }
                                                                                    if (portVariableType == "UIntegerT")
                                                                                    {
                                                                                        portVariableType = "UINT";
                                                                                    }
                                                                                    if (portVariableType == "BooleanT")
                                                                                    {
                                                                                        portVariableType = "BOOL";
                                                                                        portVariableLength = 1;
                                                                                    }
                                                                                }
                                                                                if (procInRecordItem.LocalName.Equals("Name"))
                                                                                {                                                                                    
                                                                                    portVariableName = GetRealName(procInRecordItem.GetAttribute("textId"));
                                                                                }
                                                                            }
                                                                        }
                                                                        CreatePdoInputEntry(portNr, portVariableName, portVariableType, portVariableLength, bitOffset);
                                                                    }
                                                                }
                                                            }
                                                            WriteInputPdos(portNr, processLengthInput);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Mirrors the input branch, with its own variables and collection, and
                        // targets the output PDO at 0x1600 plus (port - 1).
                        if (reader.LocalName.Equals("ProcessDataOut"))
                        {
                            if (m_process_output != 0)
                            {
                                continue;
                            }
                            m_process_output++;
                            // The raw output bit length, used for padding in WriteOutputPdos
                            // before it is encoded at the end.
                            processLengthOutput = Convert.ToByte(reader.GetAttribute("bitLength"));
                            XmlReader procOut = reader.ReadSubtree();
                            while (procOut.Read())
                            {                              
                                if (procOut.LocalName.Equals("Datatype"))
                                {
                                    XmlReader procOutDataType = procOut.ReadSubtree();
                                    while (procOutDataType.Read())
                                    {
                                        if (procOutDataType.NodeType == XmlNodeType.Element)
                                        {
                                            if (procOutDataType.LocalName.Equals("RecordItem"))
                                            {
                                                byte bitOffset = Convert.ToByte(procOutDataType.GetAttribute("bitOffset"));
                                                XmlReader procOutRecordItem = procOutDataType.ReadSubtree();
                                                while (procOutRecordItem.Read())
                                                {
                                                    if (procOutRecordItem.NodeType == XmlNodeType.Element)
                                                    {
                                                        if (procOutRecordItem.LocalName.Equals("SimpleDatatype"))
                                                        {
                                                            portVariableTypeOut = procOutRecordItem.GetAttribute("xsi:type");
                                                            portVariableLengthOut = Convert.ToUInt32(procOutRecordItem.GetAttribute("bitLength"));
                                                            if (portVariableTypeOut == "IntegerT")
                                                            {
                                                                portVariableTypeOut = "INT";
                                                            }
                                                            if (portVariableTypeOut == "UIntegerT")
                                                            {
                                                                portVariableTypeOut = "UINT";
                                                            }
                                                            if (portVariableTypeOut == "BooleanT")
                                                            {
                                                                portVariableTypeOut = "BOOL";
                                                                portVariableLengthOut = 1;
                                                            }
                                                        }
                                                        if (procOutRecordItem.LocalName.Equals("DatatypeRef"))
                                                        {                                                            
                                                            var id = procOutRecordItem.GetAttribute("datatypeId");
                                                            MemoryStream xmlDecompressed_ = new MemoryStream(_data);

                                                            XmlReader reader_ = XmlReader.Create(xmlDecompressed_);
                                                            reader_.MoveToContent();
                                                            while (reader_.Read())
                                                            {
                                                                if (reader_.NodeType == XmlNodeType.Element)
                                                                {
                                                                    if (reader_.LocalName.Equals("DatatypeCollection"))
                                                                    {
                                                                        XmlReader find = reader_.ReadSubtree();
                                                                        while (find.Read())
                                                                        {
                                                                            if (find.LocalName.Equals("Datatype"))
                                                                            {
                                                                                if (find.GetAttribute("id") == id)
                                                                                {
                                                                                    portVariableTypeOut = find.GetAttribute("xsi:type");
                                                                                    portVariableLengthOut = Convert.ToUInt32(find.GetAttribute("bitLength"));
                                                                                    if (portVariableTypeOut == "IntegerT")
                                                                                    {
                                                                                        portVariableTypeOut = "INT";
                                                                                    }
                                                                                    if (portVariableTypeOut == "UIntegerT")
                                                                                    {
                                                                                        portVariableTypeOut = "UINT";
                                                                                    }
                                                                                    if (portVariableTypeOut == "BooleanT")
                                                                                    {
                                                                                        portVariableTypeOut = "BOOL";
                                                                                        portVariableLengthOut = 1;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        if (procOutRecordItem.LocalName.Equals("Name"))
                                                        {                                                            
                                                            portVariableNameOut = GetRealName(procOutRecordItem.GetAttribute("textId"));
                                                        }
                                                    }
                                                }                                                
                                                // Adds the output entry keyed by bitOffset, with the
                                                // entry index at 0x7000 plus 0x10 per port.
                                                CreatePdoOutputEntry(portNr, portVariableNameOut, portVariableTypeOut, portVariableLengthOut, bitOffset);
                                            }
                                        }
                                    }
                                    WriteOutputPdos(portNr, processLengthOutput);
                                }
                                if (reader.LocalName.Equals("DatatypeRef"))
                                {                                    
                                    var id = reader.GetAttribute("datatypeId");
                                    MemoryStream xmlDecompressed_ = new MemoryStream(_data);
                                    XmlReader reader_ = XmlReader.Create(xmlDecompressed_);
                                    reader_.MoveToContent();
                                    while (reader_.Read())
                                    {
                                        if (reader_.NodeType == XmlNodeType.Element)
                                        {
                                            if (reader_.LocalName.Equals("DatatypeCollection"))
                                            {
                                                XmlReader find = reader_.ReadSubtree();
                                                while (find.Read())
                                                {                                                    
                                                    if (find.LocalName.Equals("Datatype"))
                                                    {
                                                        if (find.GetAttribute("id") == id)
                                                        {
                                                            XmlReader find2 = find.ReadSubtree();
                                                            while (find2.Read())
                                                            {
                                                                if (find2.NodeType == XmlNodeType.Element)
                                                                {
                                                                    if (find2.LocalName.Equals("RecordItem"))
                                                                    {
                                                                        byte bitOffset = Convert.ToByte(find2.GetAttribute("bitOffset"));
                                                                        XmlReader procOutRecordItem = find2.ReadSubtree();
                                                                        while (procOutRecordItem.Read())
                                                                        {                                                                            
                                                                            if (procOutRecordItem.NodeType == XmlNodeType.Element)
                                                                            {
                                                                                if (procOutRecordItem.LocalName.Equals("SimpleDatatype"))
                                                                                {
                                                                                    portVariableTypeOut = procOutRecordItem.GetAttribute("xsi:type");
                                                                                    portVariableLengthOut = Convert.ToUInt32(procOutRecordItem.GetAttribute("bitLength"));
                                                                                    if (portVariableTypeOut == "IntegerT")
                                                                                    {
                                                                                        portVariableTypeOut = "INT";
                                                                                    }
                                                                                    if (portVariableTypeOut == "UIntegerT")
                                                                                    {
                                                                                        portVariableTypeOut = "UINT";
                                                                                    }
                                                                                    if (portVariableTypeOut == "BooleanT")
                                                                                    {
                                                                                        portVariableTypeOut = "BOOL";
                                                                                        portVariableLengthOut = 1;
                                                                                    }
                                                                                }
                                                                                if (procOutRecordItem.LocalName.Equals("Name"))
                                                                                {                                                                                    
                                                                                    portVariableNameOut = GetRealName(procOutRecordItem.GetAttribute("textId"));
                                                                                }
                                                                            }
                                                                        }
                                                                        CreatePdoOutputEntry(portNr, portVariableNameOut, portVariableTypeOut, portVariableLengthOut, bitOffset);
                                                                    }
                                                                }
                                                            }
                                                            WriteOutputPdos(portNr, processLengthOutput);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // minCycleTime is divided by 1000 and encoded into six value bits plus a
                        // two-bit range selector. Each range's highest value gives 63: 6.3/0.1,
                        // (31.6-6.4)/0.4, (132.8-32)/1.6 and (537.6-134.4)/6.4.
                        if (reader.LocalName.Equals("PhysicalLayer"))
                        {
                            byte multiplierPortByte = 0;

                            double portNumerical = Convert.ToDouble(reader.GetAttribute("minCycleTime"));

                            portNumerical = portNumerical / 1000.0;

                            // Convert.ToByte rounds rather than truncates. For example, 2300 gives
                            // 2.3, which becomes 23 with range 0, even though 2.3/0.1 is slightly
                            // below 23 in floating point.
                            if (portNumerical >= 0 && portNumerical <= 6.3)
                            {
                                portNumerical = portNumerical / 0.1;
                                porptGetal = Convert.ToByte(portNumerical);
                                multiplierPortByte = 0;
                            }
                            else if (portNumerical >= 6.3 && portNumerical <= 31.6)
                            {
                                // For example, 10000 gives 10, then (10 - 6.4) / 0.4 = 9 with
                                // range 1, which is encoded as 0x49.
                                portNumerical = portNumerical - 6.4;
                                portNumerical = portNumerical / 0.4;
                                porptGetal = Convert.ToByte(portNumerical);
                                multiplierPortByte = 1;
                            }
                            else if (portNumerical >= 32 && portNumerical <= 132.8)
                            {
                                portNumerical = portNumerical - 32;
                                portNumerical = portNumerical / 1.6;
                                porptGetal = Convert.ToByte(portNumerical);
                                multiplierPortByte = 2;
                            }
                            else if (portNumerical >= 134.4 && portNumerical <= 537.6)
                            {
                                portNumerical = portNumerical - 134.4;
                                portNumerical = portNumerical / 6.4;
                                porptGetal = Convert.ToByte(portNumerical);
                                multiplierPortByte = 3;
                            }

                            // The range goes in bits 6 and 7 and the value in bits 0 to 5. A cycle
                            // time that falls in no range keeps value 0 and range 0.
                            porptGetal = (byte)(multiplierPortByte << 6 | porptGetal);

                            if (reader.GetAttribute("sioSupported") == "true")
                            {
                                sioSupport = 0x01;
                            }
                        }
                    }
                }

                // Encoded only after the pass is complete, because the padding above needed the
                // raw bit lengths.
                processLengthInput = CalculateProcessDataLength(processLengthInput, sioSupport);
                processLengthOutput = CalculateProcessDataLength(processLengthOutput, sioSupport);

                // Frame capability is fixed at 0x01. The id strings from DeviceIdentity are
                // converted here, where a non-numeric value throws.
                EditInitCommand(Convert.ToUInt32(DeviceId), Convert.ToUInt32(VendorId), iolRev, 0x01, master_Capability,
                                porptGetal, processLengthInput, processLengthOutput, portNr);
            }

            /// <summary>
            /// Returns the value attribute of the first Text element whose id matches. When none
            /// matches it returns the literal "error", which then becomes the entry's name.
            /// </summary>
            private string GetRealName(string variableNameIn)
            {
                MemoryStream xmlDecompressed = new MemoryStream(_data);

                XmlReader reader = XmlReader.Create(xmlDecompressed);
                reader.MoveToContent();
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName.Equals("Text"))
                        {
                            if (reader.GetAttribute("id") == variableNameIn)
                            {
                                return reader.GetAttribute("value");
                            }
                        }
                    }
                }
                return "error";
            }

            /// <summary>
            /// Packs the port settings with compatible id, reserved field and offset time set to
            /// zero. The bytes go into the init command at 0x8000 plus 0x10 per port with subindex
            /// 1, and nothing happens when that command is absent.
            /// </summary>
            public void EditInitCommand(uint deviceId, uint vendorId, byte ioLinkRevision, byte frameCapability, ushort masterControl, byte minCycleTime, byte processDataInLength, byte processDataOutLength, int portNr)
            {
                IoLinkConfigBuilder ioLinkConfigBuilder = new IoLinkConfigBuilder();
                IoLinkConfigBuilder.Port ioLinkSettingsInput = new IoLinkConfigBuilder.Port()
                {
                    DeviceId = deviceId,
                    VendorId = vendorId,
                    CompatibleId = 0x00,
                    Reserved = 0x00,
                    OffsetTime = 0x00,
                    IoLinkRevision = ioLinkRevision,
                    FrameCapability = frameCapability,
                    MasterControl = masterControl,
                    MinCycleTime = minCycleTime,
                    ProcessDataInLength = processDataInLength,
                    ProcessDataOutLength = processDataOutLength,
                };

                EcEniSlaveCoe.InitCmd initCmd = InitCmds.FirstOrDefault(ic => ic.Index == (0x8000 + (portNr - 1) * 0x10) && ic.SubIndex == 1);
                if (initCmd != null)
                    initCmd.Data = ioLinkConfigBuilder.GetData(ioLinkSettingsInput);
            }


            /// <summary>
            /// Adds an entry only when this port's input PDO exists. The index is 0x6000 plus 0x10
            /// per port (port 2 gives 0x6010), and the subindex is assigned later by
            /// WriteInputPdos.
            /// </summary>
            private void CreatePdoInputEntry(int portNr, string variableNameIn, string datatypeIn, uint sizeIn, byte bitOffsetIn)
            {
                EcInfoPdo pdo = InputPdos.FirstOrDefault(p => p.Index == (0x1A00 + (portNr - 1)));
                if (pdo != null)
                {
                    EcInfoPdoEntry entry = new EcInfoPdoEntry()
                    {
                        Name = variableNameIn,
                        Datatype = datatypeIn,
                        BitLen = sizeIn,
                        Index = (uint)(0x6000 + ((portNr - 1) * 0x10)),
                    };
                    _pdoInputData.Add(bitOffsetIn, entry);
                }
            }

            /// <summary>
            /// Output counterpart of CreatePdoInputEntry, with entry indices from 0x7000 and the
            /// PDO at 0x1600 plus (port - 1).
            /// </summary>
            private void CreatePdoOutputEntry(int portNr, string variableNameOut, string datatypeOut, uint sizeOut, byte bitOffsetOut)
            {
                EcInfoPdo pdo = OutputPdos.FirstOrDefault(p => p.Index == (0x1600 + (portNr - 1)));
                if (pdo != null)
                {
                    EcInfoPdoEntry entry = new EcInfoPdoEntry()
                    {
                        Name = variableNameOut,
                        Datatype = datatypeOut,
                        BitLen = sizeOut,
                        Index = (uint)(0x7000 + ((portNr - 1) * 0x10))
                    };
                    _pdoOutputData.Add(bitOffsetOut, entry);
                }
            }

            /// <summary>
            /// Numbers the collected entries from subindex 1 in bit-offset order. If any entry is
            /// neither 1 bit nor a whole number of bytes, the PDO becomes a plain byte array
            /// instead. Otherwise gaps and the tail are filled with padding.
            /// </summary>
            void WriteInputPdos(int portNr, UInt32 processDataInLength)
            {
                uint lastUsedBitOffset = 0x00;
                uint subIndex = 0x01;
                bool havePdoArray = false;


                EcInfoPdo pdo = InputPdos.FirstOrDefault(p => p.Index == (0x1A00 + (portNr - 1)));
                if (pdo != null)
                {
                    pdo.OverwrittenByModule = false;
                    foreach (var input in _pdoInputData.OrderBy(i => i.Key))
                    {
                        input.Value.Subindex = subIndex;
                        subIndex++;
                        if (input.Value.BitLen != 1 && input.Value.BitLen % 8 != 0)
                        {
                            havePdoArray = true;
                        }
                    }

                    if (havePdoArray)
                    {
                        CreatePdoArrayEntry(pdo, processDataInLength, portNr, true);
                    }
                    else
                    {
                        // For example, entries at offset 0 (8 bits) and offset 16 (16 bits) with a
                        // length of 40 give: entry, 8-bit padding, entry, then 8-bit padding to
                        // reach 40.
                        foreach (KeyValuePair<byte, EcInfoPdoEntry> inputPair in _pdoInputData.OrderBy(i => i.Key))
                        {
                            if (inputPair.Key > lastUsedBitOffset)
                            {
                                uint diff = inputPair.Key - lastUsedBitOffset;
                                AddIoddAlignmentPdoEntry(pdo, diff);
                                lastUsedBitOffset += diff;
                            }

                            pdo.PdoEntries.Add(inputPair.Value);
                            pdo.CalcBitLen();
                            lastUsedBitOffset += inputPair.Value.BitLen;
                        }

                        // processDataInLength is the raw bit length from the XML. When the entries
                        // already reach or pass it, no tail padding is added.
                        if (lastUsedBitOffset < processDataInLength)
                        {
                            uint diff = processDataInLength - lastUsedBitOffset;
                            AddIoddAlignmentPdoEntry(pdo, diff);
                        }
                    }


                }
                // Cleared in every case so the next datatype starts with an empty collection.
                _pdoInputData.Clear();
            }

            /// <summary>
            /// Output counterpart of WriteInputPdos, working on the output collection and the PDO
            /// at 0x1600 plus (port - 1).
            /// </summary>
            void WriteOutputPdos(int portNr, UInt32 processDataOutLength)
            {
                uint lastUsedBitOffset = 0x00;
                uint subIndex = 0x01;
                bool havePdoArray = false;


                EcInfoPdo pdo = OutputPdos.FirstOrDefault(p => p.Index == (0x1600 + (portNr - 1)));
                if (pdo != null)
                {
                    pdo.OverwrittenByModule = false;
                    foreach (var input in _pdoOutputData.OrderBy(i => i.Key))
                    {
                        input.Value.Subindex = subIndex;
                        subIndex++;
                        if (input.Value.BitLen != 1 && input.Value.BitLen % 8 != 0)
                        {
                            havePdoArray = true;
                        }
                    }

                    if (havePdoArray)
                    {
                        CreatePdoArrayEntry(pdo, processDataOutLength, portNr, false);
                    }
                    else
                    {
                        foreach (KeyValuePair<byte, EcInfoPdoEntry> inputPair in _pdoOutputData.OrderBy(i => i.Key))
                        {
                            if (inputPair.Key > lastUsedBitOffset)
                            {
                                uint diff = inputPair.Key - lastUsedBitOffset;
                                AddIoddAlignmentPdoEntry(pdo, diff);
                                lastUsedBitOffset += diff;
                            }

                            pdo.PdoEntries.Add(inputPair.Value);
                            pdo.CalcBitLen();
                            lastUsedBitOffset += inputPair.Value.BitLen;
                        }

                        if (lastUsedBitOffset < processDataOutLength)
                        {
                            uint diff = processDataOutLength - lastUsedBitOffset;
                            AddIoddAlignmentPdoEntry(pdo, diff);
                        }
                    }
                }
                _pdoOutputData.Clear();
            }

            /// <summary>
            /// Padding entries have index 0, subindex 0, and no name or type. RelocatePdoEntryIndex
            /// keeps index 0, so padding stays unshifted.
            /// </summary>
            private void AddIoddAlignmentPdoEntry(EcInfoPdo pdo, uint length)
            {
                var entry = new EcInfoPdoEntry()
                {
                    Index = 0,
                    Subindex = 0,
                    BitLen = length,
                    Name = null,
                    Datatype = null
                };
                pdo.PdoEntries.Add(entry);
                pdo.CalcBitLen();
            }

            /// <summary>
            /// Creates one USINT entry per whole byte of the length, using integer division. For
            /// example, 24 bits give "Process Data [0]" to "[2]" with subindices 1 to 3, and 12
            /// bits give only one entry.
            /// </summary>
            private void CreatePdoArrayEntry(EcInfoPdo pdo, UInt32 length, int portNr, bool input)
            {
                for (uint i = 0; i < length / 8; i++)
                {
                    EcInfoPdoEntry entry = new EcInfoPdoEntry()
                    {
                        Name = "Process Data [" + i + "]",
                        Datatype = "USINT",
                        BitLen = 0x08,
                        Subindex = i + 1
                    };

                    if (input)
                    {
                        entry.Index = (uint)(0x6000 + ((portNr - 1) * 0x10));
                    }
                    else
                    {
                        entry.Index = (uint)(0x7000 + ((portNr - 1) * 0x10));
                    }

                    pdo.PdoEntries.Add(entry);
                    pdo.CalcBitLen();
                }
            }

            /// <summary>
            /// Zero stays zero, without the SIO bit. Up to 16 bits: the SIO flag goes in bit 6 and
            /// the bit count below it, so 12 bits with SIO give 0x4C. Above 16: bit 7 is set, plus
            /// the SIO bit, plus bytes minus one, so 32 bits without SIO give 0x83.
            /// </summary>
            private byte CalculateProcessDataLength(byte length, byte sio)
            {
                if (length == 0)
                {
                    return length;
                }

                if (length <= 16)
                {
                    length = (byte)(sio << 6 | length);
                }
                else if (length > 16)
                {
                    byte bLenght = (byte)((length / 8) - 1);
                    length = (byte)(1 << 7 | sio << 6);
                    length = (byte)(length + bLenght);
                }

                return length;
            }
        }

        /// <summary>
        /// Serialises one port's settings with BinaryWriter, which writes little-endian. The byte
        /// order of fields follows the writes in GetData, not the property order in Port.
        /// </summary>
        class IoLinkConfigBuilder
        {
            /// <summary>
            /// The result is 20 bytes: two 4-byte ids, six single bytes, then three 2-byte values.
            /// </summary>
            public byte[] GetData(Port port)
            {
                using (BinaryWriter bw = new BinaryWriter(new MemoryStream()))
                {
                    bw.Write(port.DeviceId);
                    bw.Write(port.VendorId);
                    bw.Write(port.IoLinkRevision);
                    bw.Write(port.FrameCapability);
                    bw.Write(port.MinCycleTime);
                    bw.Write(port.OffsetTime);
                    bw.Write(port.ProcessDataInLength);
                    bw.Write(port.ProcessDataOutLength);
                    bw.Write(port.CompatibleId);
                    bw.Write(port.Reserved);
                    bw.Write(port.MasterControl);

                    if (bw.BaseStream.Length == 0) return null;

                    return (bw.BaseStream as MemoryStream).ToArray();
                }
            }

            /// <summary>
            /// The declared property types fix each field's width in the packed data, so changing a
            /// type changes the layout.
            /// </summary>
            public class Port
            {
                public uint DeviceId { get; set; }
                public uint VendorId { get; set; }
                public byte IoLinkRevision { get; set; }
                public byte FrameCapability { get; set; }
                public byte MinCycleTime { get; set; }
                public byte OffsetTime { get; set; }
                public byte ProcessDataInLength { get; set; }
                public byte ProcessDataOutLength { get; set; }
                public UInt16 CompatibleId { get; set; }
                public UInt16 Reserved { get; set; }
                public UInt16 MasterControl { get; set; }
            }
        }
        #endregion IoLink
    }
}
