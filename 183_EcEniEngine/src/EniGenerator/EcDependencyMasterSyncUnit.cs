/*
 * Builds the ordered list of master sync units (MSUs) for an EtherCAT device and maps every slave
 * sync unit to one of them through sync unit pairs. The MSUs come from four sources: default
 * per-task MSUs, configured ones with ids of 1000 and up, and extra ones derived from slave group
 * settings and from in-cycle slave-to-slave copy links. CreateSyncUnitGroups runs the steps in a
 * fixed order. CreatePinnedGroupMsus and CreateS2SInCycleMsu add MSUs and pairs first; then stale
 * pairs are pruned, task indexes are set, MSUs are sorted and one group is built per MSU. Results
 * replace the MSU, group and pair lists in the device's Dependency object. The remaining members
 * build and check the in-cycle copy links, and the nested entry type resolves a link end to its
 * slave PDO, sync unit and bit offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Schema;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Wraps one MSU's configuration together with the sync unit group built for it; in this file
    /// instances are only created by CreateSyncUnitGroups and collected in the device's
    /// Dependency.MasterSyncUnits.
    /// </summary>
    internal class EcDependencyMasterSyncUnit
    {
        /// <summary>
        /// Source MSU settings, only assignable through the constructor.
        /// </summary>
        public EcConfigDeviceMasterSyncUnit Settings { get; private set; }
        public EcConfigDevice DeviceConfig { get; set; }
        /// <summary>
        /// Group built for this MSU by CreateSyncUnitGroups.
        /// </summary>
        public EcSyncUnitGroup SyncUnitGroup{ get; set; }
        /// <summary>
        /// Frame and command pairs for this MSU; the list starts empty and is not filled in this
        /// file.
        /// </summary>
        public List<CommandElem> Commands { get; set; }
        public UInt32 InputSize { get; set; }
        public UInt32 OutputSize { get; set; }

        /// <summary>
        /// Leaves SyncUnitGroup null; CreateSyncUnitGroups assigns it right after construction.
        /// </summary>
        public EcDependencyMasterSyncUnit(EcConfigDevice deviceCfg, EcConfigDeviceMasterSyncUnit settings)
        {
            this.DeviceConfig = deviceCfg;
            this.Settings = settings;
            this.Commands = new List<CommandElem>();
        }

        /// <summary>
        /// Couples a frame with one command as a single entry of Commands.
        /// </summary>
        public class CommandElem
        {
            public EcDependencyFrame Frame { get; set; }

            public EcDependencyCommand Command { get; set; }
        }

        // Compare function to sort the master sync units by task, id range, fixed offsets and sort order.
        private static int MsuComparison(EcConfigDeviceMasterSyncUnit m1, EcConfigDeviceMasterSyncUnit m2)
        {
            // uint.Parse throws for a TaskId that is not a plain unsigned number, so every MSU
            // sorted here needs a numeric task id; the comparison is numeric, so task 2 sorts
            // before task 10.
            uint task1 = uint.Parse(m1.TaskId);
            uint task2 = uint.Parse(m2.TaskId);

            if (task1 > task2)
                return 1;
            if (task1 < task2)
                return -1;

            // Within one task, ids below 10 (the default per-task MSUs) come before ids of 10 and
            // up; for example, id 3 sorts before id 10 whatever their offsets.
            if (m1.SyncUnitId >= 10 && m2.SyncUnitId < 10)
                return 1;
            if (m1.SyncUnitId < 10 && m2.SyncUnitId >= 10)
                return -1;

            // Offsets only decide the order when both MSUs are pinned, and the key is the larger
            // of input and output offset: in 0 / out 64 (key 64) sorts after in 32 / out 32 (key
            // 32).
            if (m1.UseFixedOffsets && m2.UseFixedOffsets)
            {
                uint m1Offset = Math.Max(m1.InputOffset, m1.OutputOffset);
                uint m2Offset = Math.Max(m2.InputOffset, m2.OutputOffset);

                if (m1Offset > m2Offset)
                    return 1;
                if (m1Offset < m2Offset)
                    return -1;
            }
            // The last key is SortOrder, which CreateSyncUnitGroups sets from slave addresses;
            // equal keys return 0, and List.Sort is not stable, so such MSUs may end up in any
            // relative order.
            if (m1.SortOrder > m2.SortOrder)
            {
                return 1;
            }
            if (m1.SortOrder < m2.SortOrder)
            {
                return -1;
            }


            return 0;
        }

        /// <summary>
        /// Creates the sync unit groups that are used to create the LRD and LWR commands in
        /// the order in which the groups are processed. 
        /// </summary>
        /// <param name="configDevice">The EtherCAT device configuration for which the synch unit
        /// groups must be created.</param>
        public static void CreateSyncUnitGroups(EcConfigDevice configDevice)
        {
            // The task list is copied, so the fallback task added below does not go into the
            // settings; with no tasks configured a single task "0" is used, so there is always at
            // least one default MSU.
            List<EcConfigDeviceCyclicTask> cyclicTasks = configDevice.Settings.CyclicTasks.ToList();
            if (cyclicTasks.Count == 0)
            {
                cyclicTasks.Add(new EcConfigDeviceCyclicTask()
                {
                    TaskId = "0",
                    Comment = "Task 0",
                });
            }

            List<EcConfigDeviceMasterSyncUnit> masterSyncUnits = new List<EcConfigDeviceMasterSyncUnit>();

            // Sorted as strings, so task "10" comes before task "2"; a task's position in this
            // list later becomes DependencyCyclicTaskIdx.
            cyclicTasks = cyclicTasks.OrderBy(t => t.TaskId).ToList();

            foreach (EcConfigDeviceCyclicTask cycleTask in cyclicTasks)
            {
                // Default MSUs get consecutive ids from 0 in task order: the first task gets 0 and
                // each next task gets the highest id below 1000 plus one, so tasks "0", "1", "2"
                // get ids 0, 1 and 2.
                int syncUnitId = masterSyncUnits.Count > 0 ? masterSyncUnits.Where(m => m.SyncUnitId < 1000).Max(s => s.SyncUnitId) + 1 : 0;
                masterSyncUnits.Add(new EcConfigDeviceMasterSyncUnit()
                {
                    SyncUnitId = (ushort)syncUnitId,
                    TaskId = cycleTask.TaskId,
                    Name = "Default " + cycleTask.TaskId,
                });
            }

            // Working copy of the configured pairs; the helper steps below add to it and entries
            // are removed later, without adding to or removing from the settings list.
            List<EcConfigDeviceSyncUnitPair> syncUnitPairs = configDevice.Settings.SyncUnitPairs.ToList();

            if (configDevice.Settings.MasterSyncUnits.Count > 0)
            {
                
                foreach (EcConfigDeviceMasterSyncUnit ms in configDevice.Settings.MasterSyncUnits)
                {
                    // Ids below 1000 are used for generated MSUs, so a configured MSU with such an
                    // id is reported as an internal error and left out; ids of 1000 and up are
                    // added unchanged.
                    if (ms.SyncUnitId < 1000)
                    {
                        DraneZa.Logger.InternalError.ShowAssertion($"EcDependencyMasterSyncUnit.CreateSyncUnitGroups: Invalid MSU Id {ms.SyncUnitId}");
                    }
                    else
                    {
                        masterSyncUnits.Add(ms);
                    }
                }
            }

            // Here we cache all MSU's that has been created due some specific rule (like settings in config will result in new MSU's)
            List<EcConfigDeviceMasterSyncUnit> generatedMsu = new List<EcConfigDeviceMasterSyncUnit>();

            // Here we cache all Slave Groups that are treated as HotConnect Groups.
            // These will use the MSU Id of the Group as key to the EcConfigSlaveGroupSettings settings. 
            Dictionary<ushort, EcConfigSlaveGroupSettings> generatedHcMsu = new Dictionary<ushort, EcConfigSlaveGroupSettings>();

            // Create extra MSU for Connection data and also some HC Groups that will simulate HotConnect
            CreatePinnedGroupMsus(configDevice, cyclicTasks, masterSyncUnits, syncUnitPairs, generatedMsu , generatedHcMsu);

            // Create extra MSU for S2S InCycle is any and also create the needed SU-MSU mapping
            CreateS2SInCycleMsu(configDevice, masterSyncUnits, syncUnitPairs, generatedMsu);

            // Iterates over an array snapshot because pairs are removed from the list inside the
            // loop. A pair is dropped when no slave has its address or no MSU has its sync unit
            // id, so every remaining pair refers to a known slave and MSU.
            EcConfigDeviceSyncUnitPair[] pairs = syncUnitPairs.ToArray();
            foreach (EcConfigDeviceSyncUnitPair pair in pairs)
            {
                EcConfigSlave slave = configDevice.Slaves.FirstOrDefault(s => s.Settings.PhysAddr == pair.SlaveAddress);
                if (slave == null)
                {
                    syncUnitPairs.Remove(pair);
                    continue;
                }
                if (masterSyncUnits.All(m => m.SyncUnitId != pair.SyncUnit))
                {
                    syncUnitPairs.Remove(pair);
                    continue;
                }
            }

            // Set the DependencyCyclicTaskIdx property for every sync unit in all slaves.
            foreach (EcConfigSlave slave in configDevice.Slaves)
            {
                List<EcInfoSyncUnit> suList = slave.Information.SyncUnits;
                foreach (EcInfoSyncUnit su in suList)
                {
                    // Reset first, so a sync unit with no pair, no matching MSU or an unknown task
                    // ends up with task index 0.
                    su.DependencyCyclicTaskIdx = 0;
                    // SlaveSu is compared with the sync unit's position in the slave's list, not
                    // with any id field.
                    EcConfigDeviceSyncUnitPair pair = syncUnitPairs.FirstOrDefault(p => p.SlaveAddress == slave.Settings.PhysAddr && p.SlaveSu == suList.IndexOf(su));
                    if (pair == null)
                    {
                        continue;
                    }

                    EcConfigDeviceMasterSyncUnit msu = masterSyncUnits.FirstOrDefault(m => m.SyncUnitId == pair.SyncUnit);
                    if (msu == null)
                    {
                        continue;
                    }

                    // Tasks are matched by their string id; the stored index is the task's
                    // position in the list sorted above.
                    EcConfigDeviceCyclicTask cyclicTask = cyclicTasks.FirstOrDefault(t => t.TaskId.Equals(msu.TaskId));

                    if (cyclicTask != null)
                        su.DependencyCyclicTaskIdx = (uint)cyclicTasks.IndexOf(cyclicTask);
                }
            }

            // Create a list of all used sync units
            List<EcInfoSyncUnit> syncUnits = new List<EcInfoSyncUnit>();
            foreach (EcConfigSlave slave in configDevice.Slaves)
                syncUnits.AddRange(slave.Information.SyncUnits);

            // Create two dictionaries:
            //      1. that saves the mapping of MSU to SU for every esi sync unit
            //      2. for every slave the MSU of the first esi sync unit
            Dictionary<EcInfoSyncUnit, int> msuToSyncUnitDictionary = new Dictionary<EcInfoSyncUnit, int>();
            Dictionary<uint, int> slaveToSyncUnitDictionary = new Dictionary<uint, int>();
            // Sync units are visited in slave order, so the first entry seen for each slave is
            // that slave's first sync unit.
            foreach (EcInfoSyncUnit esiSyncUnit in syncUnits)
            {
                int suIdx;
                // A sync unit without a pair falls back to MSU 0, which is the default MSU of the
                // first task in sorted order.
                int msuId = 0;
                // Search the slave to which the esi sync unit belongs.
                EcConfigSlave slave = configDevice.Slaves.FirstOrDefault(s => s.Information.SyncUnits.Any(su => su == esiSyncUnit));
                if (slave == null)
                {
                    continue;
                }

                suIdx = slave.Information.SyncUnits.IndexOf(esiSyncUnit);

                EcConfigDeviceSyncUnitPair syncUnitPair = syncUnitPairs.FirstOrDefault(s => s.SlaveAddress == slave.Settings.PhysAddr && s.SlaveSu == suIdx);
                if (syncUnitPair != null)
                {
                    msuId = (int)syncUnitPair.SyncUnit;
                }

                // Dictionary.Add throws if the same sync unit object occurs twice across the
                // slaves.
                msuToSyncUnitDictionary.Add(esiSyncUnit, msuId);

                // Save the msu id of the first sync unit for every slave
                if (!slaveToSyncUnitDictionary.ContainsKey(slave.Settings.PhysAddr))
                    slaveToSyncUnitDictionary.Add(slave.Settings.PhysAddr, msuId);
            }


            // Create master sync units for each syncunit in the group store it in a list.
            List<EcConfigDeviceMasterSyncUnit> masterSyncUnitList = new List<EcConfigDeviceMasterSyncUnit>(); 

            // With a single task the MSUs keep their insertion order (defaults, configured, then
            // generated ones); only with several tasks do they get a SortOrder and are sorted with
            // MsuComparison.
            if (cyclicTasks.Count > 1)
            {
                // Calculate an MSU order value (here based upon whichever slave tha that MSU was first used for) and add it to the list.
                foreach (EcConfigDeviceMasterSyncUnit msu in masterSyncUnits)
                {
                    msu.SortOrder = UInt32.MaxValue;
                    // 0 means that no slave has been found yet. SortOrder becomes the lowest
                    // address among slaves whose first sync unit maps to this MSU: slaves 1002 and
                    // 1001 mapping to MSU 10 give 1001. An MSU that is no slave's first-SU MSU
                    // keeps 0.
                    uint minMasterSyncUnitDefinedOrder = 0;

                    foreach (KeyValuePair<uint, int> slaveMsu in slaveToSyncUnitDictionary)
                    {
                        if (slaveMsu.Value != msu.SyncUnitId)
                            continue;

                        if (minMasterSyncUnitDefinedOrder == 0 || minMasterSyncUnitDefinedOrder > slaveMsu.Key)
                            minMasterSyncUnitDefinedOrder = slaveMsu.Key;
                    }

                    msu.SortOrder = minMasterSyncUnitDefinedOrder;
                }
                masterSyncUnitList.AddRange(masterSyncUnits);

                masterSyncUnitList.Sort(MsuComparison);
            } 
            else
            {
                masterSyncUnitList.AddRange(masterSyncUnits);
            }

            // Add the requested MSU's
            UInt32 index = 0;
            // Holds the task of the last group that opened a task. Starting at "0" means the first
            // task-0 group does not open a new task, while the first group of any other task does.
            string taskId = "0";

            // The dependency MSU list is rebuilt from scratch on every call.
            configDevice.Dependency.MasterSyncUnits.Clear();

            List<EcSyncUnitGroup> newSyncUnitGroups = new List<EcSyncUnitGroup>();
            foreach (EcConfigDeviceMasterSyncUnit  masterSyncUnit in masterSyncUnitList)
            {
                // Every MSU in the sorted list yields one group and one dependency entry, numbered
                // from 0 in this order, even when no sync unit maps to it.
                var syncUnitId = masterSyncUnit.SyncUnitId;

                                           // All LogicalUnits that match with the MasterDevice LogicalUnit.
                List<KeyValuePair<EcInfoSyncUnit, int>> msuSyncUnits = msuToSyncUnitDictionary.Where(u => u.Value == syncUnitId).ToList();

                // Create a EcSyncUnitGroup object.
                EcConfigSlaveGroupSettings eniGroupSettings = new EcConfigSlaveGroupSettings(null);
                eniGroupSettings.MsuId = masterSyncUnit.SyncUnitId;
                eniGroupSettings.Name = masterSyncUnit.Name;

                // A group opens a new cyclic task and a new datagram only when it has sync units
                // and its task differs from the last opening group. The order task 0, 0, 1, 1 sets
                // both flags on the first task-1 group only, and an empty MSU never opens a task.
                if (msuSyncUnits.Count > 0 && !masterSyncUnit.TaskId.Equals(taskId))
                {
                    eniGroupSettings.BeginNewCyclicTask = true;
                    eniGroupSettings.BeginNewDatagram = true;
                    taskId = masterSyncUnit.TaskId;
                }

                // Fixed offsets turn into a pinned group: one shared PDI offset when input and
                // output offsets match, otherwise separate input and output offsets.
                if (masterSyncUnit.UseFixedOffsets)
                {
                    eniGroupSettings.PinGroup = true;
                    if (masterSyncUnit.InputOffset == masterSyncUnit.OutputOffset)
                    {
                        eniGroupSettings.UseSeperateInOutOffset = false;
                        eniGroupSettings.PdiOffset = masterSyncUnit.InputOffset;
                    }
                    else
                    {
                        eniGroupSettings.UseSeperateInOutOffset = true;
                        eniGroupSettings.PdiInOffset = masterSyncUnit.InputOffset;
                        eniGroupSettings.PdiOutOffset = masterSyncUnit.OutputOffset;
                    }
                }

                // Only ids below 1000 with one of the in-cycle names are flagged, so a configured
                // MSU with an id of 1000 or more never gets S2SInCycle, even if it has the same
                // name.
                if (masterSyncUnit.SyncUnitId < 1000 && IsMasterSyncUnitInOneCycle(masterSyncUnit))
                    eniGroupSettings.S2SInCycle = true;


                // MSUs registered as hot-connect groups by CreatePinnedGroupMsus take the member
                // count and identification value from the group settings registered first under
                // that id.
                if (generatedHcMsu.ContainsKey(masterSyncUnit.SyncUnitId))
                {
                    EcConfigSlaveGroupSettings groupSettings = generatedHcMsu[masterSyncUnit.SyncUnitId];

                    eniGroupSettings.GroupMemberCnt = groupSettings.GroupMemberCnt;

                    // When using 'GroupMemberCnt' then 'HotConnectGroupSettings' must be cloned from the
                    // configuration element.
                    eniGroupSettings.HotConnectGroupSettings = new EcConfigHotConnectGroupSettings(eniGroupSettings);
                    eniGroupSettings.HotConnectGroupSettings.IdentificationValue = groupSettings.HotConnectGroupSettings.IdentificationValue;
                }

                // Create the sync unit group.
                EcSyncUnitGroup newUnitGroup = new EcSyncUnitGroup
                {
                    GroupSettings = eniGroupSettings,
                    GroupNo = index++,
                    EsiSyncUnits = (from syncUnitPair in msuSyncUnits select syncUnitPair.Key).ToList(),
                };


                EcDependencyMasterSyncUnit newMaster = new EcDependencyMasterSyncUnit(configDevice, masterSyncUnit);
                newMaster.SyncUnitGroup = newUnitGroup;

                configDevice.Dependency.MasterSyncUnits.Add(newMaster);
                newSyncUnitGroups.Add(newUnitGroup);
            }

            // Publishes the groups and the pruned pair list; the pair list is cleared and refilled
            // in place rather than replaced.
            configDevice.Dependency.AllSyncUnitGroups = newSyncUnitGroups;
            configDevice.Dependency.MasterSyncUnitPairs.Clear();
            configDevice.Dependency.MasterSyncUnitPairs.AddRange(syncUnitPairs);

        }

        // Here we will now verify that the configurated MSU with S2SInCycle can be processed correctly.
        public static bool VerifyValidS2SInCycle(EcConfigDevice configDevice, EcSyncUnitGroup group, List<S2SInCycleElem> s2SInCycle, out string rule)
        {
            // Checks run in a fixed order and the first failure returns false with a readable
            // reason in rule; rule stays null when all checks pass. The first three checks skip
            // trace-variable links.
            rule = null;
            // First make sure ordering of SRC Slave is connected to DEST Slave
            foreach(S2SInCycleElem copyLink in s2SInCycle)
            {
                if (copyLink.IsTraceVariable)
                    continue;

                // Order is the position in the device's slave list: a source at index 3 with a
                // destination at index 5 passes, while equal or reversed indexes fail.
                int srcIdx = configDevice.Slaves.IndexOf(copyLink.Src.Slave);
                int dstIdx = configDevice.Slaves.IndexOf(copyLink.Dst.Slave);

                if (srcIdx >= dstIdx)
                {
                    rule = $"input slave '{copyLink.Src.SlavePhysAddr}' must be located before output slave '{copyLink.Dst.SlavePhysAddr}'";
                    return false;
                }
            }

            // Make sure that LRW is enabled for all slaves in group.
            foreach(S2SInCycleElem link in s2SInCycle)
            {
                if (link.IsTraceVariable)
                    continue;
                
                // Source and destination slaves both need UseLrw set.
                if (!link.IsTraceVariable && !link.Src.Slave.Settings.UseLrw)
                {
                    rule = $"slave '{link.Src.SlavePhysAddr}' has LRW disabled";
                    return false;
                }

                if (!link.Dst.Slave.Settings.UseLrw)
                {
                    rule = $"slave '{link.Dst.SlavePhysAddr}' has LRW disabled";
                    return false;
                }
            }

            // Here verify for all input PDO's that all attached PDOEntries are configured.
            // Then for all output PDO's that all attached PDOEntries are configured.
            var pdoTypes = new EcPdoType[] { EcPdoType.EInput , EcPdoType.EOutput };
            foreach(EcPdoType pdoType in pdoTypes)
            {
                // For inputs the link sources are checked and for outputs the destinations; each
                // distinct PDO among those ends is then checked entry by entry.
                List<S2SInCycleElemEntry> copyLinks = s2SInCycle.Where(c => !c.IsTraceVariable).Select(copyLink => pdoType == EcPdoType.EInput ? copyLink.Src : copyLink.Dst).ToList();
                IEnumerable<EcDependencyPdo> groupedPdo = copyLinks.Select((c) => { return c.Pdo; }).Distinct();

                foreach(EcDependencyPdo pdo in groupedPdo)
                {
                    List<S2SInCycleElemEntry> copyLink = copyLinks.Where(c => c.Pdo == pdo).ToList();

                    // Every entry of a used PDO must be covered by some link to that PDO, so
                    // linking only part of a PDO fails; a PDO with entries 1 and 2 and a link to
                    // entry 1 only is rejected.
                    foreach (EcDependencyPdoEntry pdoEntry in pdo.PdoEntries)
                    {
                        // An entry counts as connected when both the entry index and the entry
                        // subindex match a link.
                        if (copyLink.Any(p => p.PdoInfo.PdoEntryIndex == pdoEntry.Information.Index && p.PdoInfo.PdoEntrySubIndex == pdoEntry.Information.Subindex))
                        {
                            continue;
                        }

                        rule = $"PDO entry '{pdoEntry.Information.Name}' is not connected of PDO '{pdo.Information.Name}' of slave '{pdo.SlaveConfig.Settings.PhysAddr}'";
                        return false;
                    }
                }
            }

            // For each direction this check gathers the group's sync units of that type that hold
            // a link end, then requires every PDO of those sync units to be used by some link.
            var directions = new EcPdoType[] { EcPdoType.EInput, EcPdoType.EOutput };
            foreach (EcPdoType dir in directions)
            {
                List<EcDependencySyncUnit> syncUnits = new List<EcDependencySyncUnit>();
                foreach (S2SInCycleElem copyLink in s2SInCycle)
                {
                    if (copyLink.IsTraceVariable)
                        continue;

                    S2SInCycleElemEntry slaveEntry = dir == EcPdoType.EInput ? copyLink.Src : copyLink.Dst;

                    foreach (EcDependencySyncUnitPair syncUnitPair in group.SyncUnitPairs)
                    {
                        if (syncUnitPair.Su1.Type == dir && syncUnitPair.Su1.Information == slaveEntry.SlaveSu)
                        {
                            // Each sync unit is collected once, even when several links point into
                            // it.
                            if (syncUnits.All(s => s != syncUnitPair.Su1))
                                syncUnits.Add(syncUnitPair.Su1);
                        }

                        if (syncUnitPair.Su2 != null && syncUnitPair.Su2.Type == dir && syncUnitPair.Su2.Information == slaveEntry.SlaveSu)
                        {
                            if (syncUnits.All(s => s != syncUnitPair.Su2))
                                syncUnits.Add(syncUnitPair.Su2);
                        }
                    }

                    // Runs after each link, over all sync units gathered so far in this direction.
                    foreach(EcDependencySyncUnit su in syncUnits)
                    {
                        // The list of allowed PDOs takes the ends of all links, trace-variable
                        // links included.
                        List<EcInfoPdo> infoPdo = dir == EcPdoType.EInput ? s2SInCycle.Select(c=>c.Src.Pdo.Information).ToList() : s2SInCycle.Select(c => c.Dst.Pdo.Information).ToList();
                        foreach (EcDependencyPdo slavePdo in su.PdoList)
                        {
                            if (infoPdo.Any(p => p == slavePdo.Information))
                                continue;
                            
                            rule = $"'{slavePdo.Information.Name}' is not connected of slave '{su.SlaveConfig.Settings.PhysAddr}'";
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Per-slave copy links become source-to-destination elements and device-level links become
        /// trace-variable elements; only links marked InCycle are used. The result is sorted by
        /// destination bit offset, and OrderBy is stable, so ties keep their insertion order.
        /// </summary>
        internal static List<S2SInCycleElem> CreateS2SInCycleLinks(EcConfigDevice configDevice)
        {
            List<S2SInCycleElem> copyLinksInCycle = new List<S2SInCycleElem>();

            foreach (EcConfigSlave slaveConfig in configDevice.Slaves)
            {
                foreach (EcConfigSlaveToSlaveCopyLink copyLink in slaveConfig.Settings.SlaveToSlaveCopyLinks)
                {
                    if (!copyLink.InCycle)
                        continue;

                    S2SInCycleElemEntry src = new S2SInCycleElemEntry()
                    {
                        Slave = copyLink.Src,
                        PdoInfo = copyLink.SrcPdoInfo,
                        BitSize = copyLink.BitSize,
                    };
                    S2SInCycleElemEntry dst = new S2SInCycleElemEntry()
                    {
                        Slave = configDevice.Slaves.FirstOrDefault(s => s.Settings.PhysAddr == copyLink.DstSlavePhysAddr),
                        PdoInfo = copyLink.DstPdoInfo,
                        BitSize = copyLink.BitSize
                    };

                    // Links without PDO info on either end, or whose destination address matches
                    // no slave, are dropped.
                    if (src.PdoInfo == null || dst.PdoInfo == null || dst.Slave == null)
                        continue;

                    S2SInCycleElem s2sSaved = new S2SInCycleElem()
                    {
                        Src = src,
                        Dst = dst
                    };

                    copyLinksInCycle.Add(s2sSaved);
                }
            }

            foreach (EcConfigSlaveToSlaveCopyLink copyLink in configDevice.SlaveToSlaveCopyLinks)
            {
                if (!copyLink.InCycle)
                    continue;

                // Device-level links only supply a destination end, which serves as both source
                // and destination.
                S2SInCycleElemEntry dstL = new S2SInCycleElemEntry()
                {
                    Slave = configDevice.Slaves.FirstOrDefault(s => s.Settings.PhysAddr == copyLink.DstSlavePhysAddr),
                    PdoInfo = copyLink.DstPdoInfo,
                    BitSize = copyLink.BitSize
                };

                S2SInCycleElem s2sSaved = new S2SInCycleElem()
                {
                    Src = dstL,
                    Dst = dstL,
                    IsTraceVariable = true,
                };

                // Per-slave elements are never trace variables, so the first trace element keeps
                // its own destination as source and every later one takes the first one's source
                // end.
                S2SInCycleElem s2sSaved2 = copyLinksInCycle.FirstOrDefault(s=>s.IsTraceVariable);
                if (s2sSaved2 != null)
                    s2sSaved.Src = s2sSaved2.Src;

                copyLinksInCycle.Add(s2sSaved);
            }

            List<S2SInCycleElem> retVal = copyLinksInCycle.OrderBy(s => s.Dst.BitOffset).ToList();
            return retVal;
        }

        public static bool IsTraceVariableConnectedToS2SInCycle(EcConfigDevice configDevice, EcConfigDeviceTraceVariable traceVariable)
        {
            return GetS2SInCycleLinkOfTraceVariable(configDevice, traceVariable) != null;
        }

        public static EcConfigSlaveToSlaveCopyLink GetS2SInCycleLinkOfTraceVariable(EcConfigDevice configDevice, EcConfigDeviceTraceVariable traceVariable)
        {
            // A trace variable is identified by its position in the device's trace list, which is
            // compared with each device-level link's source PdoIndex. The first match is returned,
            // and links without source PDO info are skipped.
            int index = configDevice.Settings.TraceVariables.IndexOf(traceVariable);
            foreach (EcConfigSlaveToSlaveCopyLink copyLink in configDevice.SlaveToSlaveCopyLinks)
            {
                if (copyLink.SrcPdoInfo == null)
                    continue;

                if (copyLink.SrcPdoInfo.PdoIndex == index)
                    return copyLink;
            }

            return null;
        }

        /// <summary>
        /// Identify MSU that are expected to have all S2S connections in one cycle
        /// </summary>
        /// <param name="msu"></param>
        /// <returns></returns>
        public static bool IsMasterSyncUnitInOneCycle(EcConfigDeviceMasterSyncUnit msu)
        {
            // Case-sensitive match against the two names that CreateS2SInCycleMsu gives its MSU;
            // any other name, including a renamed one, is not treated as in-cycle.
            if (msu.Name.Equals("S2SOneCycle"))
                return true;

            if (msu.Name.Equals("S2SOneCycle + Trace Data"))
                return true;

            return false;
        }

        /// <summary>
        /// Verify S2S that can be process in same cycle and if possible create an extra MSU for it
        /// </summary>
        /// <param name="configDevice"></param>
        /// <param name="masterSyncUnits"></param>
        /// <param name="masterSyncUnitPairs"></param>
        /// <param name="generatedMsu"></param>
        private static void CreateS2SInCycleMsu(EcConfigDevice configDevice, List<EcConfigDeviceMasterSyncUnit> masterSyncUnits, List<EcConfigDeviceSyncUnitPair> masterSyncUnitPairs, List<EcConfigDeviceMasterSyncUnit> generatedMsu)
        {
            // Nothing is created when there are no in-cycle links.
            List<S2SInCycleElem> s2SInCycle = CreateS2SInCycleLinks(configDevice);

            if (s2SInCycle.Count == 0)
                return;

            List<EcConfigDeviceMasterSyncUnit> msu = masterSyncUnits.Where(m => m.SyncUnitId >= 10 && m.SyncUnitId < 1000).ToList();
            // The new MSU takes the next id in the range 10 to 999: existing 10 and 12 give 13,
            // and none gives 10. Default MSUs below 10 and configured ones from 1000 are not
            // considered here.
            int syncUnitId = msu.Count > 0 ? msu.Max(s => s.SyncUnitId) + 1 : 10;

            EcConfigDeviceMasterSyncUnit dcMasterSyncUnit = new EcConfigDeviceMasterSyncUnit()
            {
                SyncUnitId = (ushort)syncUnitId,
                TaskId = "0",
                Name = "S2SOneCycle",
            };

            // The suffix is only added when trace-variable links exist; IsMasterSyncUnitInOneCycle
            // relies on these exact names.
            if (s2SInCycle.Any(s => s.IsTraceVariable))
                dcMasterSyncUnit.Name += " + Trace Data";

            foreach (S2SInCycleElem copyLink in s2SInCycle)
            {
                // Each link end's sync unit is moved into the new MSU. A missing pair is created,
                // a pair on a default MSU (id below 10) is reassigned, and a pair already on an id
                // of 10 or more stays where it is.
                EcConfigDeviceSyncUnitPair match = masterSyncUnitPairs.FirstOrDefault(p => p.SlaveAddress == copyLink.Src.SlavePhysAddr &&
                                                                                        p.SlaveSu == copyLink.Src.SlaveSuIdx);
                if (match == null)
                {
                    EcConfigDeviceSyncUnitPair pair = new EcConfigDeviceSyncUnitPair()
                    {
                        SyncUnit = dcMasterSyncUnit.SyncUnitId,
                        SlaveAddress = copyLink.Src.SlavePhysAddr,
                        SlaveSu = copyLink.Src.SlaveSuIdx,
                    };

                    masterSyncUnitPairs.Add(pair);
                }
                else if (match.SyncUnit < 10)
                {
                    match.SyncUnit = dcMasterSyncUnit.SyncUnitId;
                }

                EcConfigDeviceSyncUnitPair match2 = masterSyncUnitPairs.FirstOrDefault(p => p.SlaveAddress == copyLink.Dst.SlavePhysAddr &&
                                                                                        p.SlaveSu == copyLink.Dst.SlaveSuIdx);
                if (match2 == null)
                {
                    EcConfigDeviceSyncUnitPair pair = new EcConfigDeviceSyncUnitPair()
                    {
                        SyncUnit = dcMasterSyncUnit.SyncUnitId,
                        SlaveAddress = copyLink.Dst.SlavePhysAddr,
                        SlaveSu = copyLink.Dst.SlaveSuIdx,
                    };

                    masterSyncUnitPairs.Add(pair);
                }
                else if (match2.SyncUnit < 10)
                {
                    match2.SyncUnit = dcMasterSyncUnit.SyncUnitId;
                }
            }

            // The MSU is added even when every link end already sat in another MSU with an id of
            // 10 or more, so it can end up with no sync units and an empty group.
            if (!masterSyncUnits.Contains(dcMasterSyncUnit))
                masterSyncUnits.Add(dcMasterSyncUnit);

            generatedMsu.Add(dcMasterSyncUnit);
        }

        /// <summary>
        /// Verify Groups that can be process in "pinned" mode and if possible create an extra MSU for it
        /// </summary>
        /// <param name="configDevice"></param>
        /// <param name="masterSyncUnits"></param>
        /// <param name="masterSyncUnitPairs"></param>
        /// <param name="generatedMsu"></param>
        /// <param name="generatedHcMsu"></param>
        public static void CreatePinnedGroupMsus(EcConfigDevice configDevice, List<EcConfigDeviceCyclicTask> cyclicTasks, List<EcConfigDeviceMasterSyncUnit> masterSyncUnits, List<EcConfigDeviceSyncUnitPair> masterSyncUnitPairs, List<EcConfigDeviceMasterSyncUnit> generatedMsu, Dictionary<ushort, EcConfigSlaveGroupSettings> generatedHcMsu)
        {
            /**
             * Generate SyncUnitGroup objects that contain the Group settings, the GroupNo and the sync units of the group.
             */
            List<EcSyncUnitGroup> configSyncUnitGroupList 
                = 
                    (
                        from TempMatch in
                        (
                            from slaveGroup in (from EcConfigSlave slave in configDevice.Slaves
                                                select slave).GroupBy(slave => new
                                                {
                                                    slave.Dependency.GroupNo
                                                })
                            select new
                            {
                                slaveGroup,
                                configSlave = slaveGroup.FirstOrDefault()
                            }
                            into a
                            where a.configSlave != null
                            select a
                        )
                        select new EcSyncUnitGroup
                        {
                            // Settings come from the first slave of each group, selected by
                            // Dependency.GroupNo; the other slaves' group settings are not read.
                            GroupSettings = TempMatch.configSlave.Settings.GroupSettings,
                            GroupNo = TempMatch.slaveGroup.Key.GroupNo,
                            EsiSyncUnits = TempMatch.slaveGroup.SelectMany((EcConfigSlave s) => s.Information.SyncUnits).ToList(),
                        }
                    ).ToList();

            // Only groups with an MSU id above 0 and a non-zero member count produce an MSU.
            List<EcSyncUnitGroup> grpSyncUnitGroupList = configSyncUnitGroupList.Where(grp => grp.GroupSettings.MsuId > 0 && grp.GroupSettings.GroupMemberCnt != 0).ToList();
            foreach (EcSyncUnitGroup syncUnitGroup in grpSyncUnitGroupList)
            {
                // The id is taken as is from the group settings, and the name falls back to
                // "Group" when none is set.
                EcConfigDeviceMasterSyncUnit masterSyncUnit = new EcConfigDeviceMasterSyncUnit()
                {
                    SyncUnitId = syncUnitGroup.GroupSettings.MsuId,
                    TaskId = syncUnitGroup.GroupSettings.TaskId.ToString(),
                    Name = string.IsNullOrEmpty(syncUnitGroup.GroupSettings.Name) ? "Group" : syncUnitGroup.GroupSettings.Name,
                };

                if (syncUnitGroup.GroupSettings.PinGroup)
                {
                    masterSyncUnit.UseFixedOffsets = true;
                    if (syncUnitGroup.GroupSettings.UseSeperateInOutOffset)
                    {
                        // Unset separate offsets become 0.
                        masterSyncUnit.InputOffset = syncUnitGroup.GroupSettings.PdiInOffset.GetValueOrDefault();
                        masterSyncUnit.OutputOffset = syncUnitGroup.GroupSettings.PdiOutOffset.GetValueOrDefault();
                    }
                    else
                    {
                        masterSyncUnit.InputOffset = syncUnitGroup.GroupSettings.PdiOffset;
                        masterSyncUnit.OutputOffset = syncUnitGroup.GroupSettings.PdiOffset;
                    }
                }

                // The first group registered for an id wins; a later group with the same MsuId
                // does not replace it.
                if (syncUnitGroup.GroupSettings.HotConnectGroupSettings != null)
                {
                    if (!generatedHcMsu.ContainsKey(masterSyncUnit.SyncUnitId))
                        generatedHcMsu.Add(masterSyncUnit.SyncUnitId, syncUnitGroup.GroupSettings);
                }

                // A group that begins a new task other than "0" and is neither pinned nor
                // hot-connect reuses the first MSU of that task instead. Defaults are added first,
                // so this is the task's default MSU when that task exists; otherwise the new MSU
                // is kept.
                if ((syncUnitGroup.GroupSettings.BeginNewCyclicTask) && (!masterSyncUnit.TaskId.Equals("0")) &&
                    (!syncUnitGroup.GroupSettings.PinGroup) && (syncUnitGroup.GroupSettings.HotConnectGroupSettings == null))
                    masterSyncUnit = masterSyncUnits.FirstOrDefault(m => m.TaskId.Equals(masterSyncUnit.TaskId)) ?? masterSyncUnit;

                // A reused MSU, or one already in the list, is not added again; new ones are also
                // recorded in generatedMsu.
                if (masterSyncUnits.Contains(masterSyncUnit))
                    continue;

                // Create Extra MSU is the above condition were true

                masterSyncUnits.Add(masterSyncUnit);
                generatedMsu.Add(masterSyncUnit);
            }
        }

        /// <summary>
        /// One end of an in-cycle copy link; every other member derives from Slave and PdoInfo, so
        /// both must be set before those members are read.
        /// </summary>
        public class S2SInCycleElemEntry
        {
            public EcConfigSlave Slave { get; set; }
            public EcEniDeviceSlaveToSlave.PdoInfo PdoInfo { get; set; }
            public uint BitSize { get; set; }
                
            public override string ToString()
            {
                return $"Slave {SlavePhysAddr}: Offset={BitOffset} Size={BitSize}";
            }

            public uint SlavePhysAddr
            {
                get
                {
                    return Slave.Settings.PhysAddr;
                }
            }


            /// <summary>
            /// Looks up the PDO by index among the slave's process data PDOs; it is recomputed on
            /// every read and is null when no PDO matches.
            /// </summary>
            public EcDependencyPdo Pdo
            {
                get
                {
                    return Slave.Dependency.ProcessData.PdoList.FirstOrDefault(p => p.Information.Index == PdoInfo.PdoIndex);
                }
            }
            public int SlaveSuIdx 
            {
                get
                {
                    // 0 when no PDO is found or the PDO has no sync unit.
                    return Pdo != null ? (int)Pdo.Information.Su.GetValueOrDefault() : 0;
                }
            }
            public EcInfoSyncUnit SlaveSu 
            {
                get
                {
                    // Indexes the slave's sync unit list with SlaveSuIdx, so the slave needs more
                    // than that many sync units.
                    return Slave.Information.SyncUnits[SlaveSuIdx];
                }
            }
            public uint BitOffset 
            { 
                get
                {
                    // Without a PDO the offset is 0. Otherwise it is the PDO's offset, replaced by
                    // the entry's bit offset when an entry index is given and found, plus
                    // AliasOffset when set; BitOffs 96 with AliasOffset 8 gives 104.
                    if (Pdo == null)
                        return 0;
                    
                    uint syncOffset = Pdo.Offset;
                    if (PdoInfo.PdoEntryIndex.HasValue)
                    {
                        EcDependencyPdoEntry entry = Pdo.PdoEntries.FirstOrDefault(p => p.Information.Index == PdoInfo.PdoEntryIndex.Value && p.Information.Subindex == PdoInfo.PdoEntrySubIndex);
                        if (entry != null)
                        {
                            syncOffset = entry.BitOffs;
                            if (PdoInfo.AliasOffset.HasValue)
                                syncOffset = entry.BitOffs + PdoInfo.AliasOffset.Value;
                        }
                    }

                    return syncOffset; 
                }
            }
        }

        /// <summary>
        /// Joins a source end to a destination end; for trace-variable elements both ends come from
        /// device-level links, as set in CreateS2SInCycleLinks.
        /// </summary>
        public class S2SInCycleElem
        {
            public S2SInCycleElemEntry Src { get; set; }
            public S2SInCycleElemEntry Dst { get; set; }
            public bool IsTraceVariable { get; set; }

            public override string ToString()
            {
                return $"{Src} -> {Dst}";
            }
        }
    }
}
