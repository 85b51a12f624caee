using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine.EniGenerator
{
    // Contains the device configuration.
    internal class EcConfigDevice
    {
        internal EcEniEngineApp EniEngine { get; private set; }

        public string Description { get; set; }

        public byte[] SourceMacAddress { get; set; }

        internal List<EcConfigSlave> Slaves { get; set; }

        internal EcDependencyEni Dependency { get; set; }
        
        // Settings for the device: EtherCAT cycle time, EtherCAT watchdog, ...
        public EcConfigDeviceSettings Settings { get; protected set; }

        // Neighbor slave-to-slave copy links
        // The links must be ordered.
        public List<EcConfigSlaveToSlaveCopyLink> SlaveToSlaveCopyLinks { get; private set; }

        public bool IsFinalRebuild { get; set; }

        /// <summary>
        /// Generated ESI file
        /// </summary>
        public EcEniEngine.Xml.Esi.EcEsiFile EsiFile { get; private set; }

        /// <summary>
        /// Configuration specific information
        /// </summary>
        public EcEniEngine.Xml.Esi.EcEsiConfigDevice EsiDevice { get; private set; }

        /// <summary>
        /// Calculated worst case cycle time in us
        /// </summary>
        public uint CycleTimeUs
        {
            get
            {
                // The worst case is built from the device settings only, so it ignores any faster
                // or slower per-task cycle times.
                EcEniDevice.CycleTimeInfo cycleTimeInfo =
                    new EcEniDevice.CycleTimeInfo(
                            Settings.CycleTimeUs,
                            Settings.CycleFrequency);
                return cycleTimeInfo.CycleTimeUs;

            }
        }

        /// <summary>
        /// EsiDevice is built from the EsiFile's engine, so EsiFile must be created first.
        /// </summary>
        internal EcConfigDevice(EcEniEngineApp eniEngine)
        {
            EniEngine = eniEngine;

            EsiFile = new Xml.Esi.EcEsiFile(eniEngine);
            EsiDevice = new Xml.Esi.EcEsiConfigDevice(EsiFile.EsiEngine);

            Slaves = new List<EcConfigSlave>();
            Settings = new EcConfigDeviceSettings();
            SlaveToSlaveCopyLinks = new List<EcConfigSlaveToSlaveCopyLink>();
            // Dependency receives this instance before it is fully built, so it must not read
            // other members in its constructor.
            Dependency = new EcDependencyEni(this);
        }

        /// <summary>
        /// Update process image layout and all related signals.
        /// This can be used to to:
        /// - trigger the layout calculation of the process image for ENI generation process
        /// - to update all variable information for recording and diagnosis as well.
        /// </summary>
        public void UpdateDependencies()
        {
            this.Dependency.Update();
        }

        /// <summary>
        /// Returns the associated task id of the slave.
        /// 
        /// If no task id is associated with the slave,
        /// 0 is returned.
        /// </summary>
        /// <param name="slave">Slave to check</param>
        /// <returns>Task id of the slave.</returns>
        public uint GetTaskIdOfSlave(EcConfigSlave slave)
        {
            EcConfigDeviceSyncUnitPair syncUnitPair =
                this.Settings.SyncUnitPairs.FirstOrDefault(
                    p => p.SlaveAddress == slave.Settings.PhysAddr);
            if (syncUnitPair != null)
            {
                // Sync unit ids below 10 are used directly as the task id, with no lookup.
                if (syncUnitPair.SyncUnit < 10u)
                    return syncUnitPair.SyncUnit;
                // Ids from 10 to 999 are first matched against the slave's own group; if the
                // group's MsuId differs, the master sync unit list is searched next.
                if (syncUnitPair.SyncUnit < 1000u)
                {
                    // try to find a matching group id
                    if ((slave.Settings.GroupSettings != null) &&
                        ((slave.Settings.GroupSettings.MsuId == syncUnitPair.SyncUnit)))
                        return slave.Settings.GroupSettings.TaskId;
                }

                // The master sync unit is not part of ESI cfg file -> handling runs via master sync unit config information
                EcConfigDeviceMasterSyncUnit msuCfg
                    = this.Settings.MasterSyncUnits.
                        FirstOrDefault(m => m.SyncUnitId == syncUnitPair.SyncUnit);

                // The task id is stored as a string, so a non-numeric value makes uint.Parse throw
                // here instead of returning 0.
                if (msuCfg != null)
                    return uint.Parse(msuCfg.TaskId);
            }

            // A return of 0 means "no task"; callers treat it as the device-wide cycle time.
            return 0;
        }
        /// <summary>
        /// Starts from the device cycle time and overrides it only when the slave maps to a
        /// configured cyclic task.
        /// </summary>
        public EcEniDevice.CycleTimeInfo GetCycleTimeInfoOfSlave(EcConfigSlave slave)
        {
            EcEniDevice.CycleTimeInfo cycleTimeInfo =
                new EcEniDevice.CycleTimeInfo(
                        Settings.CycleTimeUs,
                        Settings.CycleFrequency);

            uint taskId = GetTaskIdOfSlave(slave);
            if (taskId != 0)
            {
                // Task ids are compared as strings, so "01" does not match task 1.
                EcConfigDeviceCyclicTask cyclicTask =
                        Settings.CyclicTasks.FirstOrDefault(
                            x => x.TaskId.Equals(taskId.ToString()));

                if (cyclicTask != null)
                {
                    cycleTimeInfo.Update(cyclicTask.CycleTime,
                                         cyclicTask.CycleFrequency);
                }
            }

            return cycleTimeInfo;
        }

        /// <summary>
        /// Returns the cycle time of the slave in us.
        /// </summary>
        /// <param name="slave">Slave</param>
        /// <returns>Cycle time in us</returns>
        public uint GetCycleTimeOfSlave(EcConfigSlave slave)
        {
            EcEniDevice.CycleTimeInfo cycleTimeInfo =
                GetCycleTimeInfoOfSlave(slave);

            return cycleTimeInfo.CycleTimeUs;
        }
    }
} // namespace
