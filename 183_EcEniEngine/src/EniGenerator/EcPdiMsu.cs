/*
 * Groups cyclic process-data commands under master sync units, totals each unit's input and output
 * byte sizes, and writes each unit's id onto the slave PDOs it covers. CalculateSize walks every
 * frame of every cyclic task and passes each command that has sync-unit pairs to AssignCommand,
 * which files it under a matching unit. The sizes are then summed from those per-unit command
 * lists. PatchSyncUnitsOfPdos first clears the Su of every slave PDO, then fills it again from
 * each unit's ESI sync units.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Helper for Master Sync Unit handling.
    /// </summary>
    internal class EcPdiMsu
    {
        /// <summary>
        /// A command goes to the first unit, in list order, whose group shares at least one
        /// sync-unit pair with it. Later units that also match get nothing.
        /// </summary>
        public static void AssignCommand(EcConfigDevice configDevice, EcDependencyFrame frame, EcDependencyCommand cmd)
        {
            foreach (var msu in configDevice.Dependency.MasterSyncUnits)
            {
                if (msu.SyncUnitGroup == null ||
                    msu.SyncUnitGroup.SyncUnitPairs.Count == 0 ||
                    msu.SyncUnitGroup.SyncUnitPairs.All(p => !cmd.SuPairs.Contains(p)))
                    continue;

                msu.Commands.Add(new EcDependencyMasterSyncUnit.CommandElem {Frame = frame, Command = cmd});
                // Returning here means each call adds the command to at most one unit.
                return;
            }
        }

        public static void CalculateSize(EcConfigDevice configDevice)
        {
            foreach (var cyclicTask in configDevice.Dependency.CyclicTasks)
            {
                foreach (var frame in cyclicTask.Frames)
                {
                    foreach (var cmd in frame.Commands)
                    {
                        // Commands without sync-unit pairs cannot match any group, so they are
                        // skipped before the search.
                        if (cmd.SuPairs == null || cmd.SuPairs.Count == 0)
                            continue;

                        AssignCommand(configDevice, frame, cmd);
                    }
                }
            }

            // Fill in Input/Output sizes
            foreach (var msu in configDevice.Dependency.MasterSyncUnits)
            {
                foreach (var cmd in msu.Commands)
                {
                    // Read commands count toward input, write commands toward output, and
                    // read-write commands toward both. For example, an LRW of 8 bytes adds 8 to
                    // InputSize and 8 to OutputSize. Any other command type adds nothing.
                    if (cmd.Command.Cmd == EcCommandType.ELrd ||
                        cmd.Command.Cmd == EcCommandType.EFprd)
                    {
                        msu.InputSize += cmd.Command.DataLength;
                    }
                    else if (cmd.Command.Cmd == EcCommandType.ELwr ||
                             cmd.Command.Cmd == EcCommandType.EFpwr)
                    {
                        msu.OutputSize += cmd.Command.DataLength;
                    }
                    else if (cmd.Command.Cmd == EcCommandType.ELrw ||
                             cmd.Command.Cmd == EcCommandType.EFprw)
                    {
                        msu.InputSize += cmd.Command.DataLength;
                        msu.OutputSize += cmd.Command.DataLength;
                    }
                }
            }
        }

        /// <summary>
        /// Patch Su Id into PDO definitions.
        /// </summary>
        public static void PatchSyncUnitsOfPdos(EcConfigDevice configDevice)
        {
            foreach (var slave in configDevice.Slaves)
            {
                if (slave.Dependency == null)
                    continue;

                foreach (var dependencyPdo in slave.Dependency.ProcessData.PdoList)
                {
                    // Clearing first leaves PDOs that no used unit covers with a null Su.
                    dependencyPdo.Su = null;
                }
            }

            // Collect all pdo pairs
            foreach (var msu in configDevice.Dependency.MasterSyncUnits)
            {
                if (msu.SyncUnitGroup == null)
                    continue;

                foreach (var syncUnitPair in msu.SyncUnitGroup.EsiSyncUnits)
                {
                    // Ignore unused Master Sync Unit
                    var syncUnitId = msu.Settings.SyncUnitId;
                    // A unit with sync-unit id 0 is treated as unused and skipped.
                    if (syncUnitId == 0)
                        continue;

                    // Find slave
                    var slave =
                        configDevice.Slaves.FirstOrDefault(s => s.Information == syncUnitPair.InformationSlave);
                    if (slave == null || slave.Dependency == null)
                        continue;

                    // NOTE: We need the zero based index instead of the SyncUnitPair.Settings.Index.
                    var syncUnitIndex = syncUnitPair.InformationSlave.SyncUnits.IndexOf(syncUnitPair);

                    // Input and output PDOs are searched together, since either kind can belong to
                    // the sync unit.
                    var ifPdos = new List<EcInfoPdo>();
                    ifPdos.AddRange(slave.Settings.InputPdos);
                    ifPdos.AddRange(slave.Settings.OutputPdos);

                    // Find PDOs that uses this Sync manager.
                    foreach (var pdo in ifPdos)
                    {
                        if (pdo == null)
                            continue;

                        if (pdo.Sm == null)
                            continue;

                        // A PDO whose Su is null compares as 0, so it matches the slave's first
                        // sync unit.
                        if (syncUnitIndex != pdo.Su.GetValueOrDefault())
                            continue;

                        var pdoSettings =
                            slave.Dependency.ProcessData.PdoList.FirstOrDefault(p => p.Information == pdo);

                        // If several units cover the same PDO, the unit processed last sets its
                        // Su.
                        if (pdoSettings != null)
                            pdoSettings.Su = syncUnitId;
                    }
                }
            }
        }
    }
}
