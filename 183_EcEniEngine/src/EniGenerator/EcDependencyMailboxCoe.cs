/*
 * Builds the ordered list of CoE mailbox init commands for one slave from its mailbox information,
 * its configuration settings and its ESI data. Update is the only entry point. It empties
 * CoEInitCommands and then appends commands in this order: PDO-assignment clears, fixed user
 * commands, PDO mapping writes, sync-manager PDO assignments, module slot lists, and finally
 * non-fixed user commands. Each generator emits one of two forms, chosen by
 * Information.CompleteAccess: several single-subindex writes followed by a count in subindex 0, or
 * one complete-access write whose payload begins with that count. Every command it creates or
 * wraps gets the settings' mailbox access timeout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// CoE dependency
    /// </summary>
    internal class EcDependencyMailboxCoe
    {
        /// <summary>
        /// Object 0x1C10 is the PDO assignment object of sync manager 0. Sync manager n uses 0x1C10
        /// + n, so sync manager 2 uses 0x1C12.
        /// </summary>
        public const uint CoeOdPdoAssignmentBaseIdx = 0x1C10;

        /// <summary>
        /// Source of everything Update reads: the access-mode flags, the slave's settings, its ESI
        /// information and the device cycle time.
        /// </summary>
        public EcInfoMailboxCoe Information { get; set; }

        /// <summary>
        /// Rebuilt on each Update call. The list order is the order in which the generators below
        /// append, and that is the order the commands are emitted in.
        /// </summary>
        public List<EcDependencyCoeInitCommand> CoEInitCommands { get; set; }

        /// <summary>
        /// The command list starts empty and stays empty until Update is called.
        /// </summary>
        public EcDependencyMailboxCoe(EcInfoMailboxCoe info)
        {
            Information = info;
            CoEInitCommands = new List<EcDependencyCoeInitCommand>();
        }

        /// <summary>
        /// Regenerates CoEInitCommands in a fixed order. Assignments are cleared before new
        /// mappings and assignments are written. Fixed user commands come before the generated
        /// ones, and non-fixed user commands come after all of them.
        /// </summary>
        public void Update()
        {
            var settings = Information.Configuration.Settings;
            var slaveInfo = Information.Configuration.Information;

            // Clearing first makes repeated Update calls replace the list instead of appending
            // duplicates.
            CoEInitCommands.Clear();

            // known pdo assign thematic...
            // clear all sm pdos if:
            //   - pdo assignment is explicit
            //   - it's EL6751 or EL6751-0010 which always need a explicit reconfiguration
            if (Information.PdoAssign || 
                slaveInfo.Type == "EL6751" || slaveInfo.Type == "EL6751-0010")
            {
                // The loop counter is the sync manager number, so each cleared object is 0x1C10
                // plus its position in SyncManagers.
                for (uint sm = 0; sm < slaveInfo.SyncManagers.Count; sm++)
                {
                    var sminfo = slaveInfo.SyncManagers[(int)sm];
                    // Only input and output sync managers are cleared. A missing Enable counts as
                    // enabled, so only an explicit false skips one.
                    if ((sminfo.Type == EcSyncManagerType.EInputs && (!sminfo.Enable.HasValue || sminfo.Enable.Value)) ||
                        (sminfo.Type == EcSyncManagerType.EOutputs && (!sminfo.Enable.HasValue || sminfo.Enable.Value)))
                    {
                        GenerateCoEInitCmdPdoClearAssignment(CoEInitCommands, sm);
                    }
                }
            }

            // add coe commands from settings
            if (settings.CoEInitCommands != null)
            {
                foreach (var coeInitCmd in settings.CoEInitCommands)
                {
                    // The first pass takes only Fixed commands. The second pass near the end takes
                    // the rest, so each settings command is emitted once.
                    if (!coeInitCmd.Fixed)
                        continue;

                    // Wraps the configured command and gives it the same mailbox timeout that the
                    // generated commands get.
                    var dependency = new EcDependencyCoeInitCommand(coeInitCmd)
                        {
                            Timeout = Information.Configuration.Settings.MailboxAccessTimout,
                        };

                    // For CiA402 slaves, rewrites the payload of interpolation time period
                    // commands with the configured cycle time before the command is kept.
                    UpdateCycleTimeCia402(coeInitCmd);

                    CoEInitCommands.Add(dependency);
                }
            }

            // configure pdos?
            if (Information.PdoConfig)
            {
                // Inputs are mapped before outputs. Both mappings are written before the
                // assignment commands below, which list these PDO indices.
                GenerateCoEInitCmdPdoConfiguration(CoEInitCommands, settings.InputPdos);
                GenerateCoEInitCmdPdoConfiguration(CoEInitCommands, settings.OutputPdos);
            }

            // configure assigned fmmus
            var OutputPdos = settings.OutputPdos.Select(p => p);
            var InputPdos = settings.InputPdos.Select(p => p);
            var AllPdos = OutputPdos.Concat(InputPdos);
            // Outputs come before inputs in the concatenation, and PDOs without a sync manager are
            // dropped. GroupBy keeps keys in order of first appearance, so outputs on SM2 and
            // inputs on SM3 produce group 2 and then group 3.
            var GroupedPdoLists = AllPdos.Where(pdo => pdo.Sm.HasValue).
                                          GroupBy(pdo => pdo.Sm.GetValueOrDefault());

            // pdo assign?, add cmds for pdo assignment to sm
            if (Information.PdoAssign ||
                 slaveInfo.Type == "EL6751" || slaveInfo.Type == "EL6751-0010")
            {
                foreach (var pdoGroup in GroupedPdoLists)
                {
                    // The group key is the sync manager number, so each group becomes the content
                    // of object 0x1C10 + key.
                    GenerateCoEInitCmdPdoAssignment(CoEInitCommands, pdoGroup.ToList(), pdoGroup.Key);
                }
            }

            // download slot lists
            if (settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds) && slaveInfo.Slots.DownloadModuleIdentList)
            {
                // The module ident list (0xF030) is written only when the MDP CoE-init feature is
                // set and the slot data requests it. Passing false selects the configuration list
                // instead of the address list.
                if (Information.CompleteAccess)
                {
                    // One complete-access write carries the whole list.
                    GenerateCoEInitCmdDownloadSlotListCompleteAccess(CoEInitCommands, false, slaveInfo.Slots.DownloadModuleListTransition);
                }
                else
                {
                    // Writes the list entry by entry, finishing with the count.
                    GenerateCoEInitCmdDownloadSlotListSingleAccess(CoEInitCommands, false, slaveInfo.Slots.DownloadModuleListTransition);
                }
            }
            // The address list (0xF020) follows the ident list and uses the same access-mode
            // choice.
            if (settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds) && slaveInfo.Slots.DownloadModuleAddressList == true)
            {
                if (Information.CompleteAccess)
                {
                    GenerateCoEInitCmdDownloadSlotListCompleteAccess(CoEInitCommands, true, slaveInfo.Slots.DownloadModuleListTransition);
                }
                else
                {
                    GenerateCoEInitCmdDownloadSlotListSingleAccess(CoEInitCommands, true, slaveInfo.Slots.DownloadModuleListTransition);
                }
            }

            // add coe commands from settings
            if (settings.CoEInitCommands != null)
            {
                // Non-fixed settings commands go last, after every generated command.
                foreach (var coeInitCmd in settings.CoEInitCommands)
                {
                    if (coeInitCmd.Fixed)
                        continue;

                    var dependency = new EcDependencyCoeInitCommand(coeInitCmd)
                    {
                        Timeout = Information.Configuration.Settings.MailboxAccessTimout,
                    };

                    UpdateCycleTimeCia402(coeInitCmd);

                    CoEInitCommands.Add(dependency);
                }
            }
        }





        #region CIA402 related CoE init commands (cycle time)

        /// <summary>
        /// Computes the mantissa and exponent, which fits to the given cycle time in us. 
        /// <param name="cycleTimeUs">cycle time in us</param>
        /// <param name="mant">output: mantissa value</param>
        /// <param name="exp">output: exponent value</param>
        /// </summary>
        private void GetMantissaAndExp(uint cycleTimeUs, out uint mant, out int exp)
        {
            // Treats the cycle time as mantissa × 10^exp seconds, starting from microseconds (exp
            // -6), and strips trailing decimal zeros, raising the exponent once per zero. For
            // example, 1000 µs gives 1 and -3, and 250 µs gives 25 and -5.
            mant = cycleTimeUs;
            exp = -6;           

            // Zero would never leave the loop because 0 % 10 is always 0, so it returns mantissa 0
            // and exponent -6.
            if (cycleTimeUs == 0)
                return;

            // decrease the mantissa separates di/10 until the mod is not 0 any longer.
            for (; (mant % 10) == 0; exp++)
            {
                mant /= 10;
            }            
        }
        
        private void UpdateCycleTimeCia402(EcInfoCoeInitCommand initCmd)
        {
            // Only slaves whose first ESI profile is CiA402 are changed. Commands for any other
            // slave pass through untouched.
            EcInfoProfile profile = Information.Configuration.Information.FirstProfile;
            if (profile == null || profile.ProfileNo != EcEsiInfoProfileNo.ECia402)
                return;

            if (!IsCia402Index(initCmd.Index))
                return;

            // calculate root exp mantissa representation of configured cycle time
            uint cycleTimeUs = Information.Configuration.ConfigurationDevice.GetCycleTimeOfSlave(Information.Configuration);

            // Both values come from GetMantissaAndExp, applied to the cycle time the configuration
            // device reports for this slave.
            uint mant;
            int exp;
            GetMantissaAndExp(cycleTimeUs, out mant, out exp);
                        
            // 0x60C2 Interpolation time period mantissa
            // 0x60C3 Interpolation time period exponent
            if (initCmd.SubIndex == 1)
            {
                // Subindex 1 receives the mantissa. The byte cast keeps only its low 8 bits.
                initCmd.Data = new Byte[] { (Byte)(mant) };
            }
            else if (initCmd.SubIndex == 2)
            {
                // Subindex 2 receives the exponent as a two's-complement byte, so -3 becomes 0xFD.
                // Other subindices keep their configured data.
                initCmd.Data = new Byte[] { (Byte)(exp) };
            }
        }


        /// <summary>
        /// Returns true if the given input is part of the cia 402 cycle time definition
        /// </summary>
        public static bool IsCia402Index(uint index)
        {
            // Accepts 0x60C2 and the indices above it in steps of 0x800 up to 0x98C2, eight
            // indices in all.
            if (index == 0x60C2)
                return true;
            if (index == 0x68C2)
                return true;
            if (index == 0x70C2)
                return true;
            if (index == 0x78C2)
                return true;
            if (index == 0x80C2)
                return true;
            if (index == 0x88C2)
                return true;
            if (index == 0x90C2)
                return true;
            if (index == 0x98C2)
                return true;
           
            return false;
        }

        #endregion





        #region Slot processing

        /// <summary>
        /// Generates the CoE commands for writing slot address/configuration lists 
        /// via single access.
        /// </summary>
        private void GenerateCoEInitCmdDownloadSlotListSingleAccess(List<EcDependencyCoeInitCommand> coeInitCmds, bool addressList, EcTransitionType transition)
        {
            // Emits, in order: a zero written to subindex 0 to clear the list, one 4-byte entry
            // per slot instance, then the entry count in subindex 0.
            var settings = Information.Configuration.Settings;
            
            // clear slots
            EcInfoCoeInitCommand cmd = new EcInfoCoeInitCommand()
            {
                Fixed = true,
                Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                Comment = (addressList ? "clear slot address 0xF020 entries" : "clear slot cfg 0xF030 entries"),
                Index = (addressList ? 0xF020u : 0xF030u),
                SubIndex = 0x00,
                Data = new byte[1],
            };
            // Only the configuration list may use the caller's transition. The address list, and a
            // zero transition, keep the PS default.
            if (addressList == false && transition != 0)
            {
                cmd.Transition = new List<EcTransitionType>() { transition };
            }
            var dependency = new EcDependencyCoeInitCommand(cmd)
            {
                Timeout = Information.Configuration.Settings.MailboxAccessTimout
            };
            // The clear command is always emitted, even when no slots follow.
            coeInitCmds.Add(dependency);

            // every slot 1..nrOfheighestAssignedSlot needs to be downloaded to the nic, 
            // so get highest used slot number
            uint maxUsedSlotNr = 0;

            // download complete slot list?
            if (settings.SlotModulePairs.Count != 0)
            {
                // The highest used slot number bounds the written entries. With no slot-module
                // pairs it stays 0, and only the clear command is produced.
                maxUsedSlotNr = settings.SlotModulePairs.Select(slot => slot.UsedSlotNumber).Max();
                Debug.Assert(maxUsedSlotNr <= 0xFFFF);
            }

            // linearSlotIndex counts emitted entries and gives each one subindex linearSlotIndex +
            // 1. slotNr is the 1-based slot number the entry represents.
            uint linearSlotIndex = 0;
            uint slotNr = 1;

            // process all physical slots of unit
            foreach (var slotInfo in Information.Configuration.Information.Slots)
            {
                // Checked once per physical slot, so every instance of a slot that starts at or
                // below the highest used number is written. Example: slot A has 2 instances and
                // slot B has 1, with pairs at slots 1 and 3. This gives entries 1 to 3 and a count
                // of 3.
                if (slotNr > maxUsedSlotNr)
                {
                    // we've processed all slots use, leave loop
                    break;
                }

                // create configurations for all instances of this fixed slot
                for (uint instanceIdx = 0; instanceIdx < slotInfo.MaxInstances; instanceIdx++)
                {
                    // Each instance gets its own entry. The payload starts as four zero bytes,
                    // which address entries and unpaired configuration slots keep.
                    cmd = new EcInfoCoeInitCommand()
                    {
                        Fixed = true,
                        Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                        Comment = (addressList ? "download slot address 0xF020 entry" : "download slot cfg 0xF030 entry"),
                        Index = (addressList ? 0xF020u : 0xF030u),
                        SubIndex = (linearSlotIndex + 1),
                        Data = new byte[4],
                    };
                    if (addressList == false && transition != 0)
                    {
                        cmd.Transition = new List<EcTransitionType>() { transition };
                    }
                    dependency = new EcDependencyCoeInitCommand(cmd)
                    {
                        Timeout = Information.Configuration.Settings.MailboxAccessTimout
                    };
                    // Each entry is added before its ident data is filled in below.
                    coeInitCmds.Add(dependency);

                    linearSlotIndex++;
                    if (addressList == false)
                    {
                        // For the configuration list, the module ident paired with this slot
                        // number is stored low byte first. For example, 0x00001234 gives 34 12 00
                        // 00.
                        var slotMod = settings.SlotModulePairs.FirstOrDefault(p => p.UsedSlotNumber == slotNr);
                        if (slotMod != null)
                        {
                            uint ident = slotMod.Module.ModuleIdent;
                            cmd.Data = new byte[]
                            {
                                (byte)(ident),
                                (byte)(ident >> 8),
                                (byte)(ident >> 16),
                                (byte)(ident >> 24)
                            };
                        }
                    }
                    // slotNr advances per instance, not per physical slot, so it stays equal to
                    // linearSlotIndex.
                    slotNr++;
                }
            }

            // download child slot count
            if (linearSlotIndex > 0)
            {
                // The count is written last, and only if at least one entry exists. The byte cast
                // keeps only the low byte of the count.
                cmd = new EcInfoCoeInitCommand()
                {
                    Fixed = true,
                    Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                    Comment = (addressList ? "download slot address 0xF020 entry count" : "download slot cfg 0xF030 entry count"),
                    Index = (addressList ? 0xF020u : 0xF030u),
                    SubIndex = 0x00,
                    Data = new byte[] { (byte)linearSlotIndex },
                };
                if (addressList == false && transition != 0)
                {
                    cmd.Transition = new List<EcTransitionType>() { transition };
                }
                dependency = new EcDependencyCoeInitCommand(cmd)
                {
                    Timeout = Information.Configuration.Settings.MailboxAccessTimout
                };
                // With the count after the entries, subindex 0 is set only once all entries are in
                // place.
                coeInitCmds.Add(dependency);
            }
        }

        /// <summary>
        /// Generates the CoE commands for writing slot address/configuration lists 
        /// via complete access.
        /// </summary>
        private void GenerateCoEInitCmdDownloadSlotListCompleteAccess(List<EcDependencyCoeInitCommand> coeInitCmds, bool addressList, EcTransitionType transition)
        {
            var settings = Information.Configuration.Settings;
            
            // every slot 1..nrOfheighestAssignedSlot needs to be downloaded to the nic, 
            // so get highest used slot number
            uint maxUsedSlotNr = 0;

            if (settings.SlotModulePairs.Count != 0)
            {
                maxUsedSlotNr = settings.SlotModulePairs.Select(slot => slot.UsedSlotNumber).Max();
                Debug.Assert(maxUsedSlotNr <= 0xFFFF);
            }

            // entry count + 4 byte per used slot
            uint cmdDataSize = maxUsedSlotNr * 4 + 2;
            // A single complete-access write to subindex 0 carries a 16-bit count, then 4 bytes
            // for every slot up to the highest used one. For example, highest slot 3 gives 3*4+2 =
            // 14 bytes. With no pairs, the payload is 2 zero bytes.
            EcInfoCoeInitCommand cmd = new EcInfoCoeInitCommand()
            {
                Fixed = true,
                CompleteAccess = true,
                Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                Comment = (addressList ? "download slot addresses" : "download slot cfg"),
                Index = (addressList ? 0xF020u : 0xF030u),
                SubIndex = 0x00,
                Data = new byte[cmdDataSize],
            };
            if (addressList == false && transition != 0)
            {
                cmd.Transition = new List<EcTransitionType>() { transition };
            }
            var dependency = new EcDependencyCoeInitCommand(cmd)
            {
                Timeout = Information.Configuration.Settings.MailboxAccessTimout
            };
            // The payload is filled in below, after the command has been added to the list.
            coeInitCmds.Add(dependency);

            // The count is stored low byte first in two bytes. The assertion above checks in debug
            // builds that it fits in 16 bits.
            cmd.Data[0] = (byte)(maxUsedSlotNr);
            cmd.Data[1] = (byte)(maxUsedSlotNr >> 8);

            // Address lists stay all zeros after the count; only configuration lists get idents.
            if (addressList == false)
            {
                foreach (var slotMod in settings.SlotModulePairs)
                {
                    uint ident = slotMod.Module.ModuleIdent;
                    // Slot n is written at offset (n-1)*4+2, so slot 3 fills bytes 10 to 13. Slots
                    // without a pair stay zero.
                    uint linearSlotIndex = slotMod.UsedSlotNumber - 1;
                    Debug.Assert(linearSlotIndex < maxUsedSlotNr);

                    // The 32-bit ident is stored low byte first.
                    cmd.Data[linearSlotIndex * 4 + 2] = (byte)(ident);
                    cmd.Data[linearSlotIndex * 4 + 3] = (byte)(ident >> 8);
                    cmd.Data[linearSlotIndex * 4 + 4] = (byte)(ident >> 16);
                    cmd.Data[linearSlotIndex * 4 + 5] = (byte)(ident >> 24);
                }
            }
        }

        #endregion





        #region Pdo processing

        /// <summary>
        /// Generates the CoE command for clearing a sm pdo assignment
        /// </summary>
        private void GenerateCoEInitCmdPdoClearAssignment(List<EcDependencyCoeInitCommand> pdoInitCmds, uint sm)
        {
            // When the slave patch default is on, three specific vendor/product-code pairs get no
            // clear command, so their existing assignment stays in place.
            if (EcEniEngineDefaults.EnableBeckhoffSlavesPatch)
            {
                // issue: ELM7153 unmount all fmmus causes kls communication to stop working, omit fmmu set clearing
                if (Information.Configuration.Id.VendorId == 0x60C8 &&
                    Information.Configuration.Information.ProductCode == 0x70)
                {
                    return;
                }

                // issue: ELM7154 unmount all fmmus causes kls communication to stop working, omit fmmu set clearing
                if (Information.Configuration.Id.VendorId == 0x60C8 &&
                    Information.Configuration.Information.ProductCode == 0x71)
                {
                    return;
                }

                // issue: slave cannot clear fmmu set
                if (Information.Configuration.Id.VendorId == 0x00000002 && 
                    Information.Configuration.Information.ProductCode == 0x1a273052)
                {
                    return;
                }
            }


            //    0x1C10    sync Manager PDO assignment
            uint pdoObjectIdx = CoeOdPdoAssignmentBaseIdx + sm;
            // Writing 0 to subindex 0 sets the assigned PDO count of 0x1C10+sm to zero. For
            // example, sm 3 gives the comment "clear sm pdos (0x1C13)".
            EcInfoCoeInitCommand cmd = new EcInfoCoeInitCommand()
            {
                Fixed = true,
                Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                Comment = String.Format("clear sm pdos (0x{0:X4})", pdoObjectIdx),
                Index = pdoObjectIdx,
                SubIndex = 0x00,
                Data = new byte[1],
            };

            var dependency = new EcDependencyCoeInitCommand(cmd)
            {
                Timeout = Information.Configuration.Settings.MailboxAccessTimout
            };
            // Only one clear command is produced per sync manager.
            pdoInitCmds.Add(dependency);
        }

        /// <summary>
        /// Generates the CoE commands for writing sm pdo assignments
        /// via single access
        /// </summary>
        private void GenerateCoEInitCmdPdoAssignmentSingleAccess(List<EcDependencyCoeInitCommand> pdoInitCmds, List<EcInfoPdo> pdoList, uint sm)
        {
            //    0x1C10    sync Manager PDO assignment
            uint pdoObjectIdx = 0;
            // Each PDO goes to subindex assigned+1 as a 16-bit index, low byte first. For example,
            // PDOs 0x1A00 and 0x1A01 on sm 3 give 0x1C13:01 = 00 1A, 0x1C13:02 = 01 1A, and then
            // 0x1C13:00 = 2.
            uint assigned = 0;
            foreach (var pdo in pdoList)
            {
                pdoObjectIdx = CoeOdPdoAssignmentBaseIdx + sm;
                EcInfoCoeInitCommand cmd = new EcInfoCoeInitCommand()
                {
                    Fixed = true,
                    Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                    Comment = String.Format("download pdo 0x{0:X4}:{1:00} index", pdoObjectIdx, assigned + 1),
                    Index = pdoObjectIdx,
                    SubIndex = assigned + 1,
                    Data = new byte[] { (byte)pdo.Index, (byte)(pdo.Index >> 8) }
                };

                var dependency = new EcDependencyCoeInitCommand(cmd)
                {
                    Timeout = Information.Configuration.Settings.MailboxAccessTimout
                };
                pdoInitCmds.Add(dependency);
                // assigned ends up equal to the number of PDOs, and that number becomes the count
                // below.
                assigned++;

            }

            // add count cmd at last index
            if (assigned > 0)
            {
                // The count goes last so that subindex 0 matches the entries already written. An
                // empty list produces no commands at all.
                EcInfoCoeInitCommand cmd = new EcInfoCoeInitCommand()
                {
                    Fixed = true,
                    Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                    Comment = String.Format("download pdo 0x{0:X4} count", pdoObjectIdx),
                    Index = pdoObjectIdx,
                    SubIndex = 0x00,
                    Data = new byte[] { (byte)assigned }
                };

                var dependency = new EcDependencyCoeInitCommand(cmd)
                {
                    Timeout = Information.Configuration.Settings.MailboxAccessTimout
                };
                pdoInitCmds.Add(dependency);
            }
        }

        /// <summary>
        /// Generates the CoE commands for writing sm pdo assignments
        /// via complete access.
        /// </summary>
        private void GenerateCoEInitCmdPdoAssignmentCompleteAccess(List<EcDependencyCoeInitCommand> pdoInitCmds, List<EcInfoPdo> pdoList, uint sm)
        {
            // An empty list produces no command, which leaves the earlier clear in effect.
            uint pdoCount = (uint)pdoList.Count;
            if (pdoCount == 0)
                return;

            // The payload is a 16-bit count plus 2 bytes per PDO, so 2 PDOs give 6 bytes.
            uint cmdDataSize = pdoCount * 2 + 2;
            uint pdoObjectIdx = CoeOdPdoAssignmentBaseIdx + sm;
            EcInfoCoeInitCommand cmd = new EcInfoCoeInitCommand()
            {
                Fixed = true,
                CompleteAccess = true,
                Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                Comment = String.Format("download pdo 0x{0:X4} index", pdoObjectIdx),
                Index = pdoObjectIdx,
                SubIndex = 0x00,
                Data = new byte[cmdDataSize]
            };

            var dependency = new EcDependencyCoeInitCommand(cmd)
            {
                Timeout = Information.Configuration.Settings.MailboxAccessTimout
            };
            pdoInitCmds.Add(dependency);

            // The count's high byte is fixed at 0, and the cast keeps only the low byte of
            // pdoCount.
            cmd.Data[0] = (byte)(pdoCount);
            cmd.Data[1] = 0;

            uint idx = 0;
            foreach (var pdo in pdoList)
            {
                // PDO i is written at bytes 2+2i and 3+2i, low byte first.
                cmd.Data[(idx * 2) + 2] = (byte)(pdo.Index);
                cmd.Data[(idx * 2) + 3] = (byte)(pdo.Index >> 8);
                idx++;
            }
        }

        /// <summary>
        /// Generates the CoE commands for writing sm pdo assignments.
        /// </summary>
        private void GenerateCoEInitCmdPdoAssignment(List<EcDependencyCoeInitCommand> pdoInitCmds, List<EcInfoPdo> pdoList, uint sm)
        {
            // CompleteAccess chooses between one complete-access write and a series of
            // single-subindex writes. Both forms set a count in subindex 0 and list the PDO
            // indices from subindex 1 upward.
            if (Information.CompleteAccess)
            {
                GenerateCoEInitCmdPdoAssignmentCompleteAccess(pdoInitCmds, pdoList, sm);
            }
            else
            {
                GenerateCoEInitCmdPdoAssignmentSingleAccess(pdoInitCmds, pdoList, sm);
            }
        }

        /// <summary>
        /// Generates the CoE commands for reconfiguring pdos (incl. entries)
        /// via single access
        /// </summary>
        private void GenerateCoEInitCmdPdoConfigurationSingleAccess(List<EcDependencyCoeInitCommand> pdoInitCmds, EcInfoPdo pdo)
        {
            // step 1: clear pdo entry list
            EcInfoCoeInitCommand cmd = new EcInfoCoeInitCommand()
            {
                Fixed = true,
                Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                Comment = String.Format("clear pdo 0x{0:X4} entries", pdo.Index),
                Index = pdo.Index,
                SubIndex = 0x00,
                Data = new byte[1],
            };

            var dependency = new EcDependencyCoeInitCommand(cmd)
            {
                Timeout = Information.Configuration.Settings.MailboxAccessTimout
            };
            pdoInitCmds.Add(dependency);

            // step 2: download entry list
            uint assigned = 0;
            // Each entry is 4 bytes: bit length, entry subindex (0 when absent), then the 16-bit
            // entry index low byte first. For example, 0x6041:00 with 16 bits gives 10 00 41 60.
            foreach (var pdoEntry in pdo.PdoEntries)
            {
                cmd = new EcInfoCoeInitCommand()
                {
                    Fixed = true,
                    Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                    Comment = String.Format("download pdo 0x{0:X4} entry", pdo.Index),
                    Index = pdo.Index,
                    SubIndex = assigned + 1,
                    Data = new byte[] 
                    { 
                        (byte)pdoEntry.BitLen, 
                        (byte)pdoEntry.Subindex.GetValueOrDefault(), 
                        (byte)pdoEntry.Index, 
                        (byte)(pdoEntry.Index >> 8) 
                    }
                };

                dependency = new EcDependencyCoeInitCommand(cmd)
                {
                    Timeout = Information.Configuration.Settings.MailboxAccessTimout
                };
                pdoInitCmds.Add(dependency);

                assigned++;
            }

            // add count cmd at last index
            if (assigned > 0)
            {
                // The count is written last. A PDO without entries gets only the clear command, so
                // its list stays empty.
                cmd = new EcInfoCoeInitCommand()
                {
                    Fixed = true,
                    Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                    Comment = String.Format("download pdo 0x{0:X4} entry count", pdo.Index),
                    Index = pdo.Index,
                    SubIndex = 0x00,
                    Data = new byte[] { (byte)assigned }
                };

                dependency = new EcDependencyCoeInitCommand(cmd)
                {
                    Timeout = Information.Configuration.Settings.MailboxAccessTimout
                };
                pdoInitCmds.Add(dependency);
            }
        }

        /// <summary>
        /// Generates the CoE commands for reconfiguring pdos (incl. entries)
        /// via complete access.
        /// </summary>
        private void GenerateCoEInitCmdPdoConfigurationCompleteAccess(List<EcDependencyCoeInitCommand> pdoInitCmds, EcInfoPdo pdo)
        {
            // The payload is a 16-bit count plus 4 bytes per entry, so 3 entries give 14 bytes. A
            // PDO without entries yields 2 zero bytes.
            uint cmdDataSize = (uint)(pdo.PdoEntries.Count * 4 + 2);
            uint pdoCount = (uint)pdo.PdoEntries.Count;

            EcInfoCoeInitCommand cmd = new EcInfoCoeInitCommand()
            {
                Fixed = true,
                CompleteAccess = true,
                Transition = new List<EcTransitionType>() { EcTransitionType.EPs },
                Comment = String.Format("download pdo 0x{0:X4} entries", pdo.Index),
                Index = pdo.Index,
                SubIndex = 0x00,
                Data = new byte[cmdDataSize]
            };

            var dependency = new EcDependencyCoeInitCommand(cmd)
            {
                Timeout = Information.Configuration.Settings.MailboxAccessTimout
            };
            // The payload is filled in below, after the command has been added.
            pdoInitCmds.Add(dependency);

            // write pdo count at index 0
            cmd.Data[0] = (byte)(pdoCount);
            cmd.Data[1] = 0;

            uint idx = 0;
            foreach (var pdoEntry in pdo.PdoEntries)
            {
                // Entry i occupies bytes 2+4i to 5+4i, in the same layout as the single-access
                // entries.
                cmd.Data[(idx * 4) + 2] = (byte)(pdoEntry.BitLen);
                cmd.Data[(idx * 4) + 3] = (byte)(pdoEntry.Subindex.GetValueOrDefault());
                cmd.Data[(idx * 4) + 4] = (byte)(pdoEntry.Index);
                cmd.Data[(idx * 4) + 5] = (byte)(pdoEntry.Index >> 8);
                idx++;
            }
        }

        /// <summary>
        /// Generates the CoE commands for writing sm pdo configurations.
        /// </summary>
        private void GenerateCoEInitCmdPdoConfiguration(List<EcDependencyCoeInitCommand> pdoInitCmds, List<EcInfoPdo> pdoList)
        {
            // Fixed PDOs keep the mapping the device defines, unless EcDependencyMdp.IsMdpAlignPdo
            // accepts them.
            foreach (var pdo in pdoList)
            {
                // omit reconfiguring of fixed pdos, only align special pdos (mdp alignpdos or fb_enums)
                if (pdo.Fixed && !EcDependencyMdp.IsMdpAlignPdo(pdo))
                    continue;

                // Each PDO uses the access mode chosen for the whole mailbox.
                if (Information.CompleteAccess)
                {
                    GenerateCoEInitCmdPdoConfigurationCompleteAccess(pdoInitCmds, pdo);
                }
                else
                {
                    GenerateCoEInitCmdPdoConfigurationSingleAccess(pdoInitCmds, pdo);
                }
            }
        }

        #endregion

    }
}
