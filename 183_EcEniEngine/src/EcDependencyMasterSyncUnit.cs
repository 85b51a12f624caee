/*
 * Builds the groups of master sync units (MSUs) for a process image and then attaches frame
 * commands and PDOs to them. CreateSyncUnitGroups gathers the cyclic tasks and makes one default
 * MSU per task. It adds configured MSUs and MSUs made from slave groups by CreatePinnedGroupMsus,
 * then drops pairs whose slave or MSU does not exist. It maps every slave sync unit to an MSU id,
 * sorts the MSUs when there is more than one task, and stores one EcSyncUnitGroup and one
 * EcDependencyMasterSyncUnit per MSU on the process image. CalculateSize and PatchSyncUnitsOfPdos
 * both walk processImage.MasterSyncUnits, so they must run after CreateSyncUnitGroups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa;

namespace EcEniEngine
{
    class EcDependencyMasterSyncUnit
    {
        /// <summary>
        /// Pairs a command with the frame that carries it, so an MSU can reach both when its sizes
        /// are summed.
        /// </summary>
        public class CommandElem
        {
            public EcDependencyFrame Frame { get; set; }
            public EcDependencyCommand Command { get; set; }
        }

        /// <summary>
        /// The configuration MSU this object was built from; PatchSyncUnitsOfPdos writes its
        /// SyncUnitId into the PDOs of the group.
        /// </summary>
        public EcConfigDeviceMasterSyncUnit Settings { get; private set; }

        public EcConfigDevice DeviceConfig { get; set; }
        public EcSyncUnitGroup SyncUnitGroup { get; set; }

        /// <summary>
        /// Filled by AssignCommand, which adds each command to at most one MSU.
        /// </summary>
        public List<CommandElem> Commands { get; set; }

        /// <summary>
        /// Both sizes start at 0 and are only ever added to by CalculateSize, so they hold the byte
        /// totals of the commands listed in Commands.
        /// </summary>
        public uint InputSize { get; set; }
        public uint OutputSize { get; set; }

        /// <summary>
        /// Commands starts empty here, so AssignCommand can append to it without a null check.
        /// </summary>
        public EcDependencyMasterSyncUnit(EcConfigDevice deviceCfg, EcConfigDeviceMasterSyncUnit settings)
        {
            this.DeviceConfig = deviceCfg;
            this.Settings = settings;
            this.Commands = new List<CommandElem>();
        }


        /// <summary>
        /// Orders MSUs by four keys in turn: numeric task id, then ids below 10 before ids of 10 or
        /// more, then the larger offset when both are pinned, then SortOrder. For example, task "1"
        /// against task "2" gives -1 whatever the other keys are. uint.Parse throws if a TaskId is
        /// not a plain unsigned number.
        /// </summary>
        static int MsuComparison(EcConfigDeviceMasterSyncUnit m1, EcConfigDeviceMasterSyncUnit m2)
        {
            // first, sort their task number
            uint t1 = uint.Parse(m1.TaskId);
            uint t2 = uint.Parse(m2.TaskId);

            if (t1 > t2)
            {
                return 1;
            }
            else if (t1 < t2)
            {
                return -1;
            }

            // then, sort group sync units before mapped SU
            if (m1.SyncUnitId >= 10 && m2.SyncUnitId < 10)
            {
                return 1;
            }
            else if (m1.SyncUnitId < 10 && m2.SyncUnitId >= 10)
            {
                return -1;
            }

            // with fixed offsets sort by offset
            if (m1.UseFixedOffsets && m2.UseFixedOffsets)
            {
                // Each MSU is keyed by the larger of its two offsets; for example, offsets (16,
                // 64) against (32, 32) compare 64 with 32 and return 1.
                uint offsetM1 = Math.Max(m1.InputOffset, m1.OutputOffset);
                uint offsetM2 = Math.Max(m2.InputOffset, m2.OutputOffset);
                if (offsetM1 > offsetM2)
                {
                    return 1;
                }
                else if (offsetM1 < offsetM2)
                {
                    return -1;
                }
            }

            // and finally sort in their creation order
            if (m1.SortOrder > m2.SortOrder)
            {
                return 1;
            }
            else if (m1.SortOrder < m2.SortOrder)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Besides the results stored at the end, this sets DependencyCyclicTaskIdx on every
        /// slave's ESI sync units as a side effect.
        /// </summary>
        public static void CreateSyncUnitGroups(EcDependencyProcessImage processImage)
        {
            // Create a list with all Cyclic Tasks
            List<EcConfigDeviceCyclicTask> cyclicTasks = processImage.Configuration.Settings.CyclicTasks.ToList<EcConfigDeviceCyclicTask>();
            // With no configured tasks a single task "0" is used, so at least one default MSU
            // always exists.
            if (cyclicTasks.Count == 0)
            {
                cyclicTasks.Add(new EcConfigDeviceCyclicTask() { TaskId = "0", Comment = "Task 0" });
            }

            // Create default MasterSyncUnit elements for each Cyclic Task that was configured by the EC-Config file.
            List<EcConfigDeviceMasterSyncUnit> masterSyncUnits = new List<EcConfigDeviceMasterSyncUnit>();
            foreach (EcConfigDeviceCyclicTask task in cyclicTasks)
            {
                // Default ids count up from one past the current maximum below 1000, starting at
                // 0; three tasks give ids 0, 1 and 2.
                ushort nextId = (ushort)(masterSyncUnits.Count > 0 ? masterSyncUnits.Where(m => m.SyncUnitId < 1000).Max(s => s.SyncUnitId) + 1 : 0);
                masterSyncUnits.Add(new EcConfigDeviceMasterSyncUnit() { SyncUnitId = nextId, TaskId = task.TaskId, Name = "Default " + task.TaskId } );
            }

            // A copy, so pairs can be removed below without changing the configuration's own list.
            List<EcConfigDeviceSyncUnitPair> masterSyncUnitPairs = processImage.Configuration.Settings.SyncUnitPairs.ToList<EcConfigDeviceSyncUnitPair>();

            // add masterSyncUnits from configuration if there is any available
            if (processImage.Configuration.Settings.MasterSyncUnits.Count > 0)
            { 
                // Configured MSUs need ids of 1000 or more; lower ids would clash with the
                // defaults, so they are reported as assertions and skipped.
                foreach (EcConfigDeviceMasterSyncUnit m in processImage.Configuration.Settings.MasterSyncUnits)
                {
                    if (m.SyncUnitId < 1000)
                    {
                        DraneZa.Logger.InternalError.ShowAssertion(String.Format("EcDependencyMasterSyncUnit.CreateSyncUnitGroups: Invalid MSU Id {0}", m.SyncUnitId));
                    }
                    else
                    {
                        masterSyncUnits.Add(m);
                    }
                }
            }

            // create MasterSyncUnits and MasterSyncUnitPairs for each SyncUnit in configured HotConnectGroups or PinnedGroups
            List<EcConfigDeviceMasterSyncUnit> generatedMsu = new List<EcConfigDeviceMasterSyncUnit>();
            Dictionary<ushort, EcConfigSlaveGroupSettings> generatedHcMsu = new Dictionary<ushort, EcConfigSlaveGroupSettings>();

            // This runs before the pair filter, so pairs that name an MSU it generates are kept.
            // It may append to masterSyncUnits and fills generatedMsu and generatedHcMsu.
            CreatePinnedGroupMsus(processImage, cyclicTasks, masterSyncUnits, masterSyncUnitPairs, generatedMsu, generatedHcMsu);

            // filter pairs that point to a not existing Slave-SU Pair
            foreach (EcConfigDeviceSyncUnitPair pair in masterSyncUnitPairs.ToArray())
            { 
                if (processImage.Configuration.Slaves.All(s => s.Settings.PhysAddr != pair.SlaveAddress))
                {
                    masterSyncUnitPairs.Remove(pair);
                    continue;
                }
                if (masterSyncUnits.All(m => m.SyncUnitId != pair.SyncUnit))
                {
                    masterSyncUnitPairs.Remove(pair);
                    continue;
                }
            }


            // Assign Cyclic Task Index to ESI Sync Units for Sorting
            foreach (EcConfigSlave configSlave in processImage.Configuration.Slaves)
            {
                List<EcInfoSyncUnit> suList = configSlave.Information.SyncUnits;
                foreach (EcInfoSyncUnit su in suList)
                {
                    // Resets the index to 0, the first task, so a sync unit with no pair, no MSU
                    // or no matching task falls back to it. The stored value is the task's
                    // position in cyclicTasks, not its TaskId.
                    su.DependencyCyclicTaskIdx = 0;
                    EcConfigDeviceSyncUnitPair pair = masterSyncUnitPairs.FirstOrDefault(
                        p => p.SlaveAddress == configSlave.Settings.PhysAddr && p.SlaveSu == suList.IndexOf(su));
                    if (pair != null)
                    {
                        EcConfigDeviceMasterSyncUnit msu = masterSyncUnits.FirstOrDefault(m => m.SyncUnitId == pair.SyncUnit);
                        if (msu != null)
                        {
                            EcConfigDeviceCyclicTask cyclicTask = cyclicTasks.FirstOrDefault(t => t.TaskId.Equals(msu.TaskId));
                            if (cyclicTask != null)
                            {
                                su.DependencyCyclicTaskIdx = (uint)cyclicTasks.IndexOf(cyclicTask);
                            }
                        }
                    }
                }
            }

            // Sort slave syncmanagers by task number
            List<EcInfoSyncUnit> syncUnits = new List<EcInfoSyncUnit>();
            foreach (EcConfigSlave configSlave in processImage.Configuration.Slaves)
            {
                syncUnits.AddRange(configSlave.Information.SyncUnits);
            }

            // syncUnitsMap gives each ESI sync unit its MSU id, or 0 when it has no pair.
            // firstSyncUnitInSlave keeps, for each slave address, the MSU id of that slave's first
            // sync unit in list order.
            Dictionary<EcInfoSyncUnit, int> syncUnitsMap = new Dictionary<EcInfoSyncUnit, int>();
            Dictionary<uint, int> firstSyncUnitInSlave = new Dictionary<uint, int>();
            foreach (EcInfoSyncUnit esiSyncUnit in syncUnits)
            {
                // The owning slave is found by reference to the sync unit object.
                EcConfigSlave configSlave = processImage.Configuration.Slaves.FirstOrDefault(s => s.Information.SyncUnits.Any(su => su == esiSyncUnit));
                if (configSlave != null)
                {
                    int suIdx = configSlave.Information.SyncUnits.IndexOf(esiSyncUnit);
                    EcConfigDeviceSyncUnitPair pair = masterSyncUnitPairs.FirstOrDefault(s => s.SlaveAddress == configSlave.Settings.PhysAddr && s.SlaveSu == suIdx);
                    int syncUnitIdx = 0;
                    if (pair != null)
                    {
                        syncUnitIdx = (int)pair.SyncUnit;
                    }

                    syncUnitsMap.Add(esiSyncUnit, syncUnitIdx);
                    if (!firstSyncUnitInSlave.ContainsKey(configSlave.Settings.PhysAddr))
                    {
                        firstSyncUnitInSlave.Add(configSlave.Settings.PhysAddr, syncUnitIdx);
                    }
                }
            }

            List<EcConfigDeviceMasterSyncUnit> syncUnitsToSort = new List<EcConfigDeviceMasterSyncUnit>();
            // we need all MSUs including internal MSUs for sorting
            if (cyclicTasks.Count > 1)
            {
                // set SortOrder to the lowest slave address of the group
                foreach (EcConfigDeviceMasterSyncUnit v in masterSyncUnits)
                {
                    // SortOrder becomes the lowest address among slaves whose first sync unit maps
                    // to this MSU. For example, slaves 1002 and 1001 both starting in MSU 1000
                    // give SortOrder 1001.
                    v.SortOrder = UInt32.MaxValue;
                    uint order = 0;
                    foreach (KeyValuePair<uint, int> m in firstSyncUnitInSlave)
                    {
                        if (m.Value == v.SyncUnitId)
                        {
                            if (order == 0 || order > m.Key)
                            {
                                order = m.Key;
                            }
                        }
                    }
                    v.SortOrder = order;
                }

                // sort SyncUnits by Cyclic Task
                syncUnitsToSort.AddRange(masterSyncUnits);
                // List.Sort is not stable, but MsuComparison returns 0 only when every key ties.
                syncUnitsToSort.Sort(new Comparison<EcConfigDeviceMasterSyncUnit>(MsuComparison));
            }
            else
            {
                syncUnitsToSort.AddRange(masterSyncUnits);
            }

            // finally create EcSyncUnitGroup objects from the masterSyncUnits
            uint index = 0;
            string currentTask = "0";
            processImage.MasterSyncUnits.Clear();
            List<EcSyncUnitGroup> syncUnitGroups = new List<EcSyncUnitGroup>();
            foreach (EcConfigDeviceMasterSyncUnit msu in syncUnitsToSort)
            {
                ushort msuId = msu.SyncUnitId;
                // The ESI sync units mapped to this MSU. An MSU with none gets an empty group and
                // never starts a new task.
                List<KeyValuePair<EcInfoSyncUnit, int>> syncUnitPairs = syncUnitsMap.Where(u => u.Value == msuId).ToList();

                EcConfigSlaveGroupSettings groupSettings = new EcConfigSlaveGroupSettings(null);
                groupSettings.MsuId = msu.SyncUnitId;
                groupSettings.Name = msu.Name;

                if (syncUnitPairs.Count() > 0)
                {
                    // Datagram-Start if Task changes
                    if (msu.TaskId.Equals(currentTask) == false)
                    {
                        groupSettings.BeginNewCyclicTask = true;
                        groupSettings.BeginNewDatagram = true;
                        currentTask = msu.TaskId;
                    }
                }

                if (msu.UseFixedOffsets)
                {
                    groupSettings.PinGroup = true;

                    // Equal offsets are stored as a single PdiOffset; otherwise the input and
                    // output offsets are kept apart.
                    if (msu.InputOffset == msu.OutputOffset)
                    {
                        groupSettings.UseSeperateInOutOffset = false;
                        groupSettings.PdiOffset = msu.InputOffset;
                    }
                    else
                    {
                        groupSettings.UseSeperateInOutOffset = true;
                        groupSettings.PdiInOffset = msu.InputOffset;
                        groupSettings.PdiOutOffset = msu.OutputOffset;
                    }
                }

                // For hot-connect MSUs, the member count and identification value are copied into
                // a new hot-connect settings object owned by these group settings.
                if (generatedHcMsu.ContainsKey(msuId))
                {
                    EcConfigSlaveGroupSettings hotConnectSettings = generatedHcMsu[msuId];
                    groupSettings.GroupMemberCnt = hotConnectSettings.GroupMemberCnt;
                    groupSettings.HotConnectGroupSettings = new EcConfigHotConnectGroupSettings(groupSettings);
                    groupSettings.HotConnectGroupSettings.IdentificationValue = hotConnectSettings.HotConnectGroupSettings.IdentificationValue;
                }

                EcSyncUnitGroup syncUnitGroup = new EcSyncUnitGroup() { GroupSettings = groupSettings, GroupNo = index++, EsiSyncUnits = syncUnitPairs.Select(syncUnitPair => syncUnitPair.Key).ToList() };
                // DeviceConfig gets the whole configuration, and Settings gets the MSU being
                // turned into a group.
                EcDependencyMasterSyncUnit dependencyMasterSyncUnit = new EcDependencyMasterSyncUnit(processImage.Configuration, msu);
                dependencyMasterSyncUnit.SyncUnitGroup = syncUnitGroup;
                processImage.MasterSyncUnits.Add(dependencyMasterSyncUnit);
                syncUnitGroups.Add(syncUnitGroup);
            }

            // Replaces the groups and pairs on the process image with the sorted and filtered
            // results.
            processImage.AllSyncUnitGroups = syncUnitGroups;
            processImage.MasterSyncUnitPairs.Clear();
            processImage.MasterSyncUnitPairs.AddRange(masterSyncUnitPairs);
        }

        /// <summary>
        /// Adds an MSU for each slave group whose settings have a nonzero MsuId and GroupMemberCnt.
        /// It appends to both masterSyncUnits and generatedMsu, and records hot-connect settings in
        /// generatedHcMsu keyed by MSU id.
        /// </summary>
        public static void CreatePinnedGroupMsus(EcDependencyProcessImage processImage, List<EcConfigDeviceCyclicTask> cyclicTasks, List<EcConfigDeviceMasterSyncUnit> masterSyncUnits, List<EcConfigDeviceSyncUnitPair> masterSyncUnitPairs, List<EcConfigDeviceMasterSyncUnit> generatedMsu, Dictionary<ushort, EcConfigSlaveGroupSettings> generatedHcMsu)
        {
            // Slaves are grouped by Dependency.GroupNo, and the first slave of each group supplies
            // the GroupSettings used for the whole group.
            var use = processImage.Configuration.Slaves.Cast<EcConfigSlave>().GroupBy(slave => new { GroupNo = slave.Dependency.GroupNo }).Select(slaveGroup => new { slaveGroup, configSlave = slaveGroup.FirstOrDefault() }).Where(a => a.configSlave != null).Select(a => new EcSyncUnitGroup() { GroupSettings = a.configSlave.Settings.GroupSettings, GroupNo = a.slaveGroup.Key.GroupNo, EsiSyncUnits = a.slaveGroup.SelectMany(s => s.Information.SyncUnits).ToList() }).ToList();

            foreach (var test in use.Where(grp => grp.GroupSettings.MsuId > 0 && grp.GroupSettings.GroupMemberCnt > 0).ToList())
            {
                EcConfigDeviceMasterSyncUnit masterSyncUnit = new EcConfigDeviceMasterSyncUnit()
                    { SyncUnitId = test.GroupSettings.MsuId, TaskId = test.GroupSettings.TaskId.ToString(), Name = String.IsNullOrEmpty(test.GroupSettings.Name) ? "Group" : test.GroupSettings.Name };

                if (test.GroupSettings.PinGroup)
                {
                    masterSyncUnit.UseFixedOffsets = true;

                    if (test.GroupSettings.UseSeperateInOutOffset)
                    {
                        // A missing separate offset becomes 0.
                        masterSyncUnit.InputOffset = (uint)(test.GroupSettings.PdiInOffset ?? 0);
                        masterSyncUnit.OutputOffset = (uint)(test.GroupSettings.PdiOutOffset ?? 0);
                    }
                    else
                    {
                        masterSyncUnit.InputOffset = test.GroupSettings.PdiOffset;
                        masterSyncUnit.OutputOffset = test.GroupSettings.PdiOffset;
                    }
                }

                // When several groups share an MSU id, only the first group's hot-connect settings
                // are kept.
                if (test.GroupSettings.HotConnectGroupSettings != null && !generatedHcMsu.ContainsKey(masterSyncUnit.SyncUnitId))
                {
                    generatedHcMsu.Add(masterSyncUnit.SyncUnitId, test.GroupSettings);
                }

                // use the default MasterSyncUnit of the task
                if (test.GroupSettings.BeginNewCyclicTask && !masterSyncUnit.TaskId.Equals("0") && !test.GroupSettings.PinGroup && test.GroupSettings.HotConnectGroupSettings == null)
                {
                    masterSyncUnit = masterSyncUnits.FirstOrDefault(m => m.TaskId.Equals(masterSyncUnit.TaskId)) ?? masterSyncUnit;
                }

                // A reused default is already in the list and is not added again; a new MSU goes
                // into both lists.
                if (!masterSyncUnits.Contains(masterSyncUnit))
                {
                    masterSyncUnits.Add(masterSyncUnit);
                    generatedMsu.Add(masterSyncUnit);
                }
            }
        }

        /// <summary>
        /// Gives the command to the first MSU, in list order, whose group shares at least one sync
        /// unit pair with it, then stops. A command that matches no MSU is not recorded.
        /// </summary>
        private static void AssignCommand(EcDependencyProcessImage processImage, EcDependencyFrame frame, EcDependencyCommand cmd)
        {
            foreach (EcDependencyMasterSyncUnit master in processImage.MasterSyncUnits)
            {
                if (master.SyncUnitGroup == null || master.SyncUnitGroup.SyncUnitPairs.Count == 0)
                {
                    continue;
                }
                // "All not contained == false" means at least one pair of the group is in the
                // command's SuPairs.
                if (master.SyncUnitGroup.SyncUnitPairs.All(p => !cmd.SuPairs.Contains(p)) == false)
                {
                    CommandElem cmdElem = new CommandElem() { Frame = frame, Command = cmd };
                    master.Commands.Add(cmdElem);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs in two passes: first each command that has sync unit pairs is assigned to an MSU,
        /// then each MSU sums the data lengths of its commands.
        /// </summary>
        public static void CalculateSize(EcDependencyProcessImage processImage)
        {
            foreach (EcDependencyCyclicTask task in processImage.CyclicTasks)
            {
                foreach (EcDependencyFrame frame in task.Frames)
                {
                    foreach (EcDependencyCommand cmd in frame.Commands)
                    {
                        if (cmd.SuPairs == null || cmd.SuPairs.Count == 0)
                        {
                            continue;
                        }
                        AssignCommand(processImage, frame, cmd);
                    }
                }
            }
            foreach (EcDependencyMasterSyncUnit masterSu in processImage.MasterSyncUnits)
            {
                foreach (CommandElem cmd in masterSu.Commands)
                {
                    // Reads add to InputSize, writes add to OutputSize, and read-writes add to
                    // both; other command types are skipped. For example, an 8-byte ELrw plus a
                    // 4-byte EFprd give InputSize 12 and OutputSize 8.
                    if (cmd.Command.Cmd == EcCommandType.ELrd ||
                        cmd.Command.Cmd == EcCommandType.EFprd)
                    {
                        masterSu.InputSize += cmd.Command.DataLength;
                    }
                    else if (cmd.Command.Cmd == EcCommandType.ELwr ||
                        cmd.Command.Cmd == EcCommandType.EFpwr)
                    {
                        masterSu.OutputSize += cmd.Command.DataLength;
                    }
                    else if (cmd.Command.Cmd == EcCommandType.ELrw ||
                        cmd.Command.Cmd == EcCommandType.EFprw)
                    {
                        masterSu.InputSize += cmd.Command.DataLength;
                        masterSu.OutputSize += cmd.Command.DataLength;
                    }
                }
            }
        }

        /// <summary>
        /// Patch sm of pdos by cloned su of ESI information
        /// </summary>
        /// <param name="processImage"></param>
        public static void PatchSyncUnitsOfPdos(EcDependencyProcessImage processImage)
        {
            // Every dependency PDO first loses its Su, so any PDO not matched below ends up with
            // null.
            foreach (EcConfigSlave configSlave in processImage.Configuration.Slaves)
            {
                if (configSlave.Dependency != null)
                { 
                    foreach (EcDependencyPdo pdo in configSlave.Dependency.ProcessData.PdoList)
                    {
                        pdo.Su = null;
                    }
                }
            }

            foreach (EcDependencyMasterSyncUnit masterSu in processImage.MasterSyncUnits)
            {
                foreach (EcInfoSyncUnit syncUnitPair in masterSu.SyncUnitGroup.EsiSyncUnits)
                {
                    // MSU id 0, the default of the first task, is skipped, so PDOs of its sync
                    // units keep a null Su.
                    ushort suIdx = masterSu.Settings.SyncUnitId;
                    if (suIdx != 0)
                    {
                        // The slave is found by matching its Information object with the sync
                        // unit's owning slave.
                        EcConfigSlave configSlave = processImage.Configuration.Slaves.FirstOrDefault(s => s.Information == syncUnitPair.InformationSlave);
                        if (configSlave != null)
                        {
                            int syncUnitIdx = syncUnitPair.InformationSlave.SyncUnits.IndexOf(syncUnitPair);
                            List<EcInfoPdo> pdos = new List<EcInfoPdo>();
                            pdos.AddRange(configSlave.Settings.InputPdos);
                            pdos.AddRange(configSlave.Settings.OutputPdos);
                            foreach (EcInfoPdo pdo in pdos)
                            {
                                if (pdo != null)
                                {
                                    if (pdo.Sm.HasValue)
                                    {
                                        // A PDO with an Sm is matched when its Su, taken as 0 if
                                        // null, equals this sync unit's position in the slave.
                                        if (syncUnitIdx == (pdo.Su.HasValue ? pdo.Su.Value : 0))
                                        {
                                            // The MSU id is written onto the dependency PDO that
                                            // wraps this information PDO.
                                            EcDependencyPdo dependencyPdo = configSlave.Dependency.ProcessData.PdoList.FirstOrDefault(p => p.Information == pdo);
                                            if (dependencyPdo != null)
                                            {
                                                dependencyPdo.Su = suIdx;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
