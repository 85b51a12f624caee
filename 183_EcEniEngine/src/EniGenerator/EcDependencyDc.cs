/*
 * Computes the distributed-clock settings of one slave and writes them out as a DC element. Update
 * works only for slaves that support DC: CalcIntermediates derives intermediate Sync0 and Sync1
 * times from the slave's task cycle and the selected operation mode's factors, Update turns them
 * into CycleTime0, CycleTime1 and ShiftTime, and then it rebuilds the output and input PDO lists
 * from the mode's sync manager assignment, expanding oversampled PDOs. GenerateXml emits the
 * results. The static SetReferenceClock marks the first DC-enabled slave, and since Update resets
 * ReferenceClock, it has to run after Update.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using EcEniEngine;

namespace EcEniEngine.EniGenerator
{
    internal class EcDependencyDc
    {
        public EcInfoDc Information { get; set; }

        /// <summary>
        /// Reference clock is only configured at one ethernet cat device
        /// </summary>
        public bool ReferenceClock { get; set; }

        /// <summary>
        /// Sync0 cycle time in nanoseconds, the unit CalcIntermediates produces.
        /// </summary>
        public UInt32 CycleTime0 { get; set; }

        /// <summary>
        /// Signed because Update builds it as an offset from Sync0 plus the mode's Sync1 shift.
        /// </summary>
        public Int32 CycleTime1 { get; set; }

        public Int32 ShiftTime { get; set; }
        
        /// <summary>
        /// Intermediate Sync0 time from CalcIntermediates; Update reads it right after computing
        /// it.
        /// </summary>
        public UInt32 IntCycleTime0 { get; set; }

        public UInt32 IntCycleTime1 { get; set; }


        /// <summary>
        /// Filled by Update through SwitchPdosForDcOperationMode and left unchanged when the slave
        /// has no PDOs of this direction.
        /// </summary>
        public List<EcInfoPdo> OutputPdos { get; protected set; }

        public List<EcInfoPdo> InputPdos { get; protected set; }


        public EcDependencyDc(EcInfoDc cfg)
        {
            Information = cfg;
            OutputPdos = new List<EcInfoPdo>();
            InputPdos = new List<EcInfoPdo>();
        }

        public bool DcEnabled()
        {
            return Information.DcEnabled();
        }

        public bool TimeLoopControlOnlyEnabled()
        {
            return Information.TimeLoopControlOnly.HasValue && Information.TimeLoopControlOnly.Value;
        }
        
        public void Update()
        {
            if (!Information.InformationSlave.DcSupported) return;

            CalcIntermediates();

            ReferenceClock = false;

            // A Sync1 time below Sync0 is raised to it, so the difference on the next line is
            // never negative; e.g. Int0 1,000,000 and Int1 0 give Int1 1,000,000 and CycleTime1
            // equal to just the Sync1 shift.
            if (IntCycleTime1 < IntCycleTime0) IntCycleTime1 = IntCycleTime0;
            CycleTime0 = IntCycleTime0;
            // Sync1 is written relative to Sync0: Int0 1,000,000, Int1 3,000,000 and shift 0 give
            // 2,000,000.
            CycleTime1 = (int) (IntCycleTime1 - IntCycleTime0 + Information.SelectedOpMode.ShiftTimeSync1);
            // Only a factor given explicitly as 0 makes the mode's fixed CycleTimeSync0 replace
            // the computed value, even when CalcIntermediates swapped in a task factor.
            CycleTime0 = (Information.SelectedOpMode.FactorCycleTimeSync0 != null && Information.SelectedOpMode.FactorCycleTimeSync0.Value == 0)
                ? Information.SelectedOpMode.CycleTimeSync0 : IntCycleTime0;
            ShiftTime = Information.SelectedOpMode.ShiftTimeSync0;

            SwitchPdosForDcOperationMode(Information.InformationSlave.OutputPdos, OutputPdos);
            SwitchPdosForDcOperationMode(Information.InformationSlave.InputPdos, InputPdos);
        }

        /// <summary>
        /// SelectedOpMode must be set before this is called, as the asserts require.
        /// </summary>
        private void CalcIntermediates()
        {
            Debug.Assert(Information != null, "information != null");
            Debug.Assert(Information.SelectedOpMode != null, "information.SelectedOpMode != null");
            EcConfigDevice ecDevice = Information.InformationSlave.Configuration.ConfigurationDevice;
            EcConfigSlave ecSlave = Information.InformationSlave.Configuration;

            //load default values from device configuration
            EcEniDevice.CycleTimeInfo taskInfo = new EcEniDevice.CycleTimeInfo(
                ecDevice.Settings.CycleTimeUs,
                ecDevice.Settings.CycleFrequency);

            //override values according to the used task
            UInt32 taskId = ecDevice.GetTaskIdOfSlave(ecSlave);
            // A task id of 0 keeps the device-wide cycle defaults loaded above.
            if (taskId != 0)
            {
                // Task ids are stored as strings, so the numeric id is matched in text form; if no
                // task matches, the defaults stay.
                EcConfigDeviceCyclicTask task = ecDevice.Settings.CyclicTasks.FirstOrDefault(t => t.TaskId.Equals(taskId.ToString()));
                if (task != null) taskInfo.Update(task.CycleTime, task.CycleFrequency);
            }

            // Microseconds to nanoseconds, e.g. 1000 µs becomes 1,000,000 ns.
            UInt32 cycleTimeNs = taskInfo.CycleTimeUs*1000;
            
            //get factor of operation mode
            Int32? factorCycleTimeSync0 = Information.SelectedOpMode.FactorCycleTimeSync0;
            // The task's factor wins only when the mode gives no factor, or a neutral one of 0 or
            // 1.
            if (taskInfo.FactorCycleTime != 0)
            {
                if (factorCycleTimeSync0 == null || factorCycleTimeSync0 == 0 || factorCycleTimeSync0 == 1)
                    factorCycleTimeSync0 = taskInfo.FactorCycleTime;
            }

            //calculate cycle time 0
            if (factorCycleTimeSync0 != null && factorCycleTimeSync0 != 0)
            {
                IntCycleTime0 = 0;
                // A positive factor multiplies and a negative one divides: with 1,000,000 ns,
                // factor 2 gives 2,000,000 and factor -4 gives 250,000.
                if (factorCycleTimeSync0 > 0) IntCycleTime0 = cycleTimeNs * (UInt32)Math.Abs((Int32)factorCycleTimeSync0);
                else if (factorCycleTimeSync0 < 0) IntCycleTime0 = cycleTimeNs / (UInt32)Math.Abs((Int32)factorCycleTimeSync0);
            }
            else if (DcEnabled() && Information.SelectedOpMode.CycleTimeSync0 > 0)
            {
                // A fixed Sync0 time from the mode is used only when DC is enabled; otherwise the
                // task cycle is used.
                IntCycleTime0 = Information.SelectedOpMode.CycleTimeSync0;
            }
            else
            {
                IntCycleTime0 = cycleTimeNs;
            }

            //calculate cycle time 1
            Int32? factorCycleTimeSync1 = Information.SelectedOpMode.FactorCycleTimeSync1;
            if (factorCycleTimeSync1 != null && factorCycleTimeSync1 != 0)
            {
                IntCycleTime1 = 0;
                // A positive Sync1 factor scales Sync0, and a negative one scales the task cycle
                // by its magnitude (it does not divide): Int0 250,000 with factor 3 gives 750,000,
                // and a cycle of 1,000,000 with factor -3 gives 3,000,000.
                if (factorCycleTimeSync1 > 0) IntCycleTime1 = (UInt32)(Math.Abs((Int32)factorCycleTimeSync1) * IntCycleTime0);
                else if (factorCycleTimeSync1 < 0) IntCycleTime1 =(UInt32)(Math.Abs((Int32)factorCycleTimeSync1) * cycleTimeNs);
            }
            else
            {
                // Without a factor, the mode's Sync1 time is taken as-is, and Update may still
                // raise it to Sync0.
                IntCycleTime1 = Information.SelectedOpMode.CycleTimeSync1;
            }
        }

        /// <summary>
        /// An empty result means no oversampling, since a factor or an index increment is missing,
        /// and the caller then keeps the template PDO. The assignment's own factor takes precedence
        /// over the template's.
        /// </summary>
        private List<EcInfoPdo> GenerateOversamplingPdos(EcInfoDcOpMode.Sm smDesc, EcInfoDcOpMode.Sm.Pdo pdoDesc, EcInfoPdo templatePdo)
        {
            List<EcInfoPdo> oversamplingPdos = new List<EcInfoPdo>();

            int? oversamplingFactor = pdoDesc.OsFac ?? templatePdo.OsFac;
            if (oversamplingFactor == null || templatePdo.OsIndexInc == null)
            {
                return oversamplingPdos;
            }

            for (int i = 0; i < oversamplingFactor; i++)
            {
                EcInfoPdo newPdo = templatePdo.Clone();
                newPdo.Name = string.Format("{0} {1}", newPdo.Name, i);
                newPdo.Sm = (uint)smDesc.No;
                // Each copy's PDO index steps by 1 and its entry indexes step by i times
                // OsIndexInc: template 0x1A00 with increment 0x10 and factor 2 gives 0x1A00 "Name
                // 0" and 0x1A01 "Name 1", whose entries sit 0x10 higher.
                newPdo.Index = newPdo.Index + (uint)i;
                if (newPdo.PdoEntries != null && newPdo.PdoEntries.Count > 0)
                {
                    // The entries are snapshotted before the clone's list is cleared, so the loop
                    // below can refill the same list while it iterates.
                    EcInfoPdoEntry[] ecPdoEntries = newPdo.PdoEntries.ToArray();
                    newPdo.PdoEntries.Clear();
                    foreach (EcInfoPdoEntry entry in ecPdoEntries)
                    {
                        EcInfoPdoEntry newEnEntry = entry.Clone();
                        newEnEntry.Index = newEnEntry.Index + (uint)(i * templatePdo.OsIndexInc).GetValueOrDefault(0);
                        newPdo.PdoEntries.Add(newEnEntry);
                    }
                }
                oversamplingPdos.Add(newPdo);
            }
            return oversamplingPdos;
        }


        /// <summary>
        /// The output follows the order of the mode's assignment; assigned indexes the slave lacks
        /// are skipped.
        /// </summary>
        private List<EcInfoPdo> ProcessPdosForSm(EcInfoDcOpMode.Sm smDesc, List<EcInfoPdo> pdoList)
        {
            List<EcInfoPdo> genPdoList = new List<EcInfoPdo>();
            foreach (EcInfoDcOpMode.Sm.Pdo pdoDesc in smDesc.Pdos)
            {
                EcInfoPdo slavePdo = pdoList.FirstOrDefault(ecpdo => ecpdo.Index == pdoDesc.Index);
                if (slavePdo == null) continue;
                // This changes the slave's own PDO object in pdoList, not a copy.
                slavePdo.Sm = (uint)smDesc.No;

                List<EcInfoPdo> oversamplingPdos = GenerateOversamplingPdos(smDesc, pdoDesc, slavePdo);
                if (oversamplingPdos.Count > 0)
                    genPdoList.AddRange(oversamplingPdos);
                else
                    genPdoList.Add(slavePdo);
            }
            return genPdoList;
        }

        private void SwitchPdosForDcOperationMode(List<EcInfoPdo> pdoList, List<EcInfoPdo> newPdoList)
        {
            // With no source PDOs, newPdoList is left as it was.
            if (pdoList.Count == 0) return;
            List<EcInfoPdo> genPdoList = new List<EcInfoPdo>();
            foreach (EcInfoDcOpMode.Sm smDesc in Information.SelectedOpMode.SmList)
            {
                List<EcInfoPdo> newGenPdoList = ProcessPdosForSm(smDesc, pdoList);
                if (newGenPdoList != null) genPdoList.AddRange(newGenPdoList);
            }

            // Only when the mode defines sync managers are virtual PDOs that have an SM and are
            // not yet generated added, as clones with their SM cleared.
            if (Information.SelectedOpMode.SmList.Count > 0)
            {
                //add virtual pdos (used pdos which are not defined in smPdoAssignList) to sm
                List<EcInfoPdo> virtualPdos = pdoList.Where(p => p.Virtual.HasValue && p.Virtual.Value && p.Sm.HasValue && genPdoList.All(p2 => p2.Index != p.Index)).ToList();
                if (virtualPdos.Count > 0)
                {
                    foreach (EcInfoPdo virtualPdo in virtualPdos)
                    {
                        EcInfoPdo newPdo = virtualPdo.Clone();
                        newPdo.Sm = null;
                        genPdoList.Add(newPdo);
                    }
                }
            }

            //update pdo list only if the list has really changed
            EcDependencyPdo.UpdatePdoListIfChanged(genPdoList, newPdoList);
        }




        /// <summary>
        /// A DC-enabled slave gets the full timing; otherwise only the potential-reference-clock
        /// flag is written.
        /// </summary>
        public void GenerateXml(EcConfigDevice configDevice, XmlWriter writer)
        {
            if (Information.InformationSlave.DcSupported && Information.DcEnabled())
            {
                writer.WriteStartElement("DC");

                // The ENI V1.00-compatible layout leaves out PotentialReferenceClock.
                if (!configDevice.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.ECompatibleToEniSpecV100))
                {
                    writer.WriteElementString("PotentialReferenceClock", Information.ActivatedAsPotentialRefClock ? "1" : "0");
                }

                writer.WriteElementString("ReferenceClock", ReferenceClock ? "1" : "0");
                writer.WriteElementString("CycleTime0", CycleTime0.ToString());
                writer.WriteElementString("CycleTime1", CycleTime1.ToString());
                writer.WriteElementString("ShiftTime", ShiftTime.ToString());
                writer.WriteEndElement();
            }
            else
            {
                // In that layout a slave without DC gets no DC element at all.
                if (configDevice.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.ECompatibleToEniSpecV100)) return;

                writer.WriteStartElement("DC");
                // Invisible slaves are never offered as a potential reference clock.
                if (!Information.InformationSlave.Invisible)
                {
                    writer.WriteElementString("PotentialReferenceClock", Information.ActivatedAsPotentialRefClock ? "1" : "0");
                }
                else
                {
                    writer.WriteElementString("PotentialReferenceClock", "0");
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Uses the order of the device's slave list: the first slave with DC enabled becomes the
        /// reference clock and FirstDcEnabledSlave, and later slaves are not touched.
        /// </summary>
        public static void SetReferenceClock(EcConfigDevice configDevice)
        {
            EcConfigDevice devCfg = configDevice;
            EcDependencyEni devDpd = devCfg.Dependency;
            bool foundRefClockSlave = false;
            foreach (EcDependencySlave slaveDpd in devCfg.Dependency.Slaves)
            {
                if (!foundRefClockSlave && slaveDpd.Dc != null && slaveDpd.Dc.DcEnabled())
                {
                    slaveDpd.Dc.ReferenceClock = true;
                    foundRefClockSlave = true;
                    devDpd.FirstDcEnabledSlave = slaveDpd;
                    // If the master lacks DC support, an error is raised and the loop stops, so
                    // the oversampling warning is skipped.
                    if (!devCfg.Settings.Dc.DcSupported)
                    {
                        devCfg.EniEngine.Notify(
                            EcEniEngineCode.EErrMasterHasNoDcSupport,
                            slaveDpd.Configuration.Settings.CustomName);
                        break;
                    }

                    // Warns when MDP is not disabled and the slave's PDOs depend on the DC
                    // operation mode.
                    if (!slaveDpd.Configuration.Settings.IsMdpFeatureDisabled() && slaveDpd.Configuration.Dependency.DcOperationModeDependentPdos)
                    {
                        devCfg.EniEngine.Notify(
                            EcEniEngineCode.EWrnDcOversamplingNotSupported,
                            slaveDpd.Configuration.Settings.CustomName);
                    }
                }
            }
        }
    }
}
