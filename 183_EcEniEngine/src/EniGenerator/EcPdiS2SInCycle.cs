using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Helper for Sync to Sync in same cycle.
    /// </summary>
    internal class EcPdiS2SInCycle
    {
        /// <summary>
        /// Link trace variables with S2SInCycle link.
        /// </summary>
        public static void PatchTraceVariables(EcConfigDevice configDevice)
        {
            if (configDevice.Dependency.TraceVariables.Count == 0)
                return;

            foreach (var traceVar in configDevice.Dependency.TraceVariables)
            {
                var copyLink = EcDependencyMasterSyncUnit.GetS2SInCycleLinkOfTraceVariable(configDevice, traceVar.Settings);
                if(copyLink == null)
                    continue;

                // The trace variable is placed at the destination slave's PDO, where the data
                // lands after the in-cycle copy.
                var dependencySlave = configDevice.Slaves.FirstOrDefault(s => s.Settings.PhysAddr == copyLink.DstSlavePhysAddr);
                if(dependencySlave == null)
                    continue;

                var dependencyPdo =
                    dependencySlave.Dependency.ProcessData.PdoList.FirstOrDefault(
                        p => p.Information.Index == copyLink.DstPdoInfo.PdoIndex);
                if(dependencyPdo == null)
                    continue;

                uint startBitOffset = dependencyPdo.Offset;
                if (copyLink.DstPdoInfo.PdoEntryIndex != null)
                {
                    var pdoEntry = dependencyPdo.PdoEntries.FirstOrDefault(
                        p =>
                            p.Information.Index == copyLink.DstPdoInfo.PdoEntryIndex.Value &&
                            p.Information.Subindex == copyLink.DstPdoInfo.PdoEntrySubIndex);
                    if (pdoEntry != null)
                    {
                        startBitOffset = pdoEntry.BitOffs;
                        if (copyLink.DstPdoInfo.AliasOffset != null)
                            startBitOffset = pdoEntry.BitOffs + copyLink.DstPdoInfo.AliasOffset.Value;
                    }
                }

                traceVar.BitOffset = startBitOffset;
            }
        }

        /// <summary>
        /// Makes sure that source and destination bit offset are at same position
        /// to make S2SInCycle work.
        /// </summary>
        public static void UpdateS2SInCycle(EcConfigDevice configDevice)
        {
            var cyclicUnitGroup =
                configDevice.Dependency.AllSyncUnitGroups.FirstOrDefault(
                    g => g.GroupSettings.S2SInCycle);
            if (cyclicUnitGroup == null)
                return;

            // get list of s2s in cyclic links
            var s2SInCyclicLinks = EcDependencyMasterSyncUnit.CreateS2SInCycleLinks(configDevice);
            // The loop check must run before any offsets are touched. On failure the engine is
            // notified and nothing is changed.
            if (s2SInCyclicLinks.Count == 0)
                return;

            // check for dead loop to avoid StackOverflow in VerifyValidS2SInCycle
            string sErrMsg;
            if (!EcDependencyMasterSyncUnit.VerifyValidS2SInCycle(configDevice,cyclicUnitGroup, s2SInCyclicLinks, out sErrMsg))
            {
                configDevice.EniEngine.Notify(EcEniEngineCode.EErrInvalidS2SInCylceFound, sErrMsg);
                return;
            }

            List<uint> srcSuPairOffsets = new List<uint>();
            List<uint> dstSuPairOffsets = new List<uint>();

            foreach (var copyLink in s2SInCyclicLinks)
            {
                var srcSuPair =
                    cyclicUnitGroup.SyncUnitPairs.FirstOrDefault(
                        s => s.SlaveConfig == copyLink.Src.Slave && s.Su1.Information == copyLink.Src.SlaveSu);
                if (srcSuPair == null)
                    continue;

                var dstSuPair =
                    cyclicUnitGroup.SyncUnitPairs.FirstOrDefault(
                        s => s.SlaveConfig == copyLink.Dst.Slave && s.Su1.Information == copyLink.Dst.SlaveSu);
                if (dstSuPair == null)
                    continue;

                srcSuPairOffsets.Add(srcSuPair.Offset);
                dstSuPairOffsets.Add(dstSuPair.Offset);
            }

            // The lowest source and destination offsets decide the copy direction for every link:
            // whichever side starts higher is moved onto the other.
            var lowestSrcValueSuPair = (srcSuPairOffsets.Count > 0 ? srcSuPairOffsets.Min() : 0);
            var lowestDstValueSuPair = (dstSuPairOffsets.Count > 0 ? dstSuPairOffsets.Min() : 0);

            List<EcDependencySyncUnitPair> changedSrcSuPairOffsets = new List<EcDependencySyncUnitPair>();
            List<EcDependencySyncUnitPair> changedDstSuPairOffsets = new List<EcDependencySyncUnitPair>();

            foreach (var copyLink in s2SInCyclicLinks)
            {
                var depSrcSuPair =
                    cyclicUnitGroup.SyncUnitPairs.FirstOrDefault(
                        s => s.SlaveConfig == copyLink.Src.Slave && s.Su1.Information == copyLink.Src.SlaveSu);
                if (depSrcSuPair == null)
                    continue;

                var depDstSuPair =
                    cyclicUnitGroup.SyncUnitPairs.FirstOrDefault(
                        s => s.SlaveConfig == copyLink.Dst.Slave && s.Su1.Information == copyLink.Dst.SlaveSu);
                if (depDstSuPair == null)
                    continue;

                if (depDstSuPair.Offset == depSrcSuPair.Offset)
                    continue; // both are in sync

                uint bitOffsetCorrection = 0;

                // When the destination is shorter than the source, the destination is shifted by
                // the source bit distance between the first link from this source slave and the
                // first link from this source slave to this destination. Example: source bits 0
                // and 32 give a correction of 32.
                if (depDstSuPair.BitLen < depSrcSuPair.BitLen)
                {
                    List<EcDependencyMasterSyncUnit.S2SInCycleElem> sameSrcSlaveCopyLinks = s2SInCyclicLinks.Where(s => s.Src.Slave == copyLink.Src.Slave).
                        OrderBy(s2 => s2.Src.BitOffset).ToList();
                    List<EcDependencyMasterSyncUnit.S2SInCycleElem> sameSrcDstSlaveCopyLinks = s2SInCyclicLinks.Where(s => s.Src.Slave == copyLink.Src.Slave && s.Dst.Slave == copyLink.Dst.Slave).
                        OrderBy(s2 => s2.Src.BitOffset).ToList();
                    if(sameSrcSlaveCopyLinks.Count >0 && sameSrcDstSlaveCopyLinks.Count >0)
                        bitOffsetCorrection = sameSrcDstSlaveCopyLinks[0].Src.BitOffset - sameSrcSlaveCopyLinks[0].Src.BitOffset;
                }
                
                // The pair references are swapped so that the pair with the higher image offset is
                // the one that gets written.
                if(lowestSrcValueSuPair > lowestDstValueSuPair)
                {
                    var swapPair = depDstSuPair;
                    depDstSuPair = depSrcSuPair;
                    depSrcSuPair = swapPair;
                }

                // If this destination was already moved for an earlier link, the source is moved
                // to it instead. If both sides were already moved, the link is skipped so earlier
                // alignments are not undone.
                if (changedDstSuPairOffsets.Any(s => s == depDstSuPair))
                {
                    if (changedSrcSuPairOffsets.Any(s => s == depSrcSuPair))
                    {
                        // Warnning while already exchanged -> maybe swap order of SU Pairs in process image
                        continue;
                    }

                    depSrcSuPair.Offset = depDstSuPair.Offset + bitOffsetCorrection;
                }
                else
                {
                    depDstSuPair.Offset = depSrcSuPair.Offset + bitOffsetCorrection;
                    changedSrcSuPairOffsets.Add(depSrcSuPair);
                    changedDstSuPairOffsets.Add(depDstSuPair);
                }
            }
        }

        /// <summary>
        /// Provides a byte offset (<see cref="StartByte"/>) in the Logical Process Image
        /// as well as the number of bytes that are used for the PDO containing the PDO obtained
        /// with EC_IOCTL_SET_FMMU  (<see cref="ByteLength"/>). Since a PDO might allocate more 
        /// than one FMMU for communicating with an EtherCAT slave the <see cref="PhysAddress"/> 
        /// and <see cref="StartByte"/> also need to be set for propper identification.
        /// The Master will calculate the number of bytes  ( <see cref="ByteLength"/> ) needed for the FMMU.
        /// <see cref="StartBit"/> and <see cref="BitLength"/> are used to indicate the bit offset and length within a PDO.
        /// </summary>
        private class LogicalAddress
        {
            /// <summary>
            /// Physical address of the slave.
            /// </summary>
            public uint PhysAddress { get; set; }
            /// <summary>
            /// The start Byte location for a specific FMMU usage. Offset of the process image.
            /// </summary>
            public ulong StartByte { get; set; }
            /// <summary>
            /// The length of the specific FMMU in Byte.
            /// </summary>
            public uint ByteLength { get; set; }
            /// <summary>
            /// The bit offset in StartByte.
            /// </summary>
            public byte StartBit { get; set; }
            /// <summary>
            /// The length of the specific FMMU in bits.
            /// </summary>
            public byte BitLength { get; set; }

            /// <summary>
            /// Create string representation of the object.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{4}: 0x{0:X8}.{1}-0x{2:X8}.{3}", StartByte, StartBit,
                    StartByte + ByteLength, StartBit + BitLength, PhysAddress);
            }
        }

        /// <summary>
        /// Reads the logical address from init command data array.
        /// </summary>
        private static LogicalAddress GetLogicalAddress(EcDependencyInitCommand initCmd)
        {
            // Data layout, little-endian: bytes 0-3 hold the logical start, 4-5 the byte length, 6
            // the start bit, and 7 the end bit (inclusive).
            var logicalAddress = new LogicalAddress
            {
                PhysAddress = initCmd.Adp.GetValueOrDefault(),
                StartByte = 0,
            };

            logicalAddress.StartByte |= ((ulong)initCmd.Data[3]) << 24;
            logicalAddress.StartByte |= ((ulong)initCmd.Data[2]) << 16;
            logicalAddress.StartByte |= ((ulong)initCmd.Data[1]) << 8;
            logicalAddress.StartByte |= (initCmd.Data[0]);

            logicalAddress.ByteLength = 0;
            logicalAddress.ByteLength |= ((uint)initCmd.Data[5]) << 8;
            logicalAddress.ByteLength |= ((uint)initCmd.Data[4]);

            logicalAddress.StartBit = initCmd.Data[6];
            // The bit count is end minus start plus 1. Example: start 2, end 5 gives 4 bits.
            logicalAddress.BitLength = (byte)(initCmd.Data[7] - logicalAddress.StartBit + 1);
            return logicalAddress;
        }

        /// <summary>
        /// Writes the logical address to init command data array.
        /// </summary>
        private static void SetLogicalAddress(EcDependencyInitCommand initCmd, LogicalAddress logicalAddress)
        {
            initCmd.Data[0] = (byte)logicalAddress.StartByte;
            initCmd.Data[1] = (byte)(logicalAddress.StartByte >> 8);
            initCmd.Data[2] = (byte)(logicalAddress.StartByte >> 16);
            initCmd.Data[3] = (byte)(logicalAddress.StartByte >> 24);
            initCmd.Data[4] = (byte)logicalAddress.ByteLength;
            initCmd.Data[5] = (byte)(logicalAddress.ByteLength >> 8);
            initCmd.Data[6] = logicalAddress.StartBit;
            // The inclusive end bit is written back, which is the inverse of the bit-length
            // calculation in GetLogicalAddress.
            initCmd.Data[7] = (byte)(logicalAddress.StartBit + logicalAddress.BitLength - 1);
        }

        /// <summary>
        ///  Reads the logical address from init commands and makes sure that source and destination bit offset are at same position
        ///  to make S2SInCycle work correctly.
        ///  'https://infosys.beckhoff.com/english.php?content=../content/1033/tb_torque_control_ec/23029771.html'
        /// </summary>
        public static bool UpdateS2SInCycle2(EcConfigDevice configDevice, EcDependencyCyclicTask curCyclicTask)
        {
            // get list of s2s in cyclic links
            var s2SInCyclicLinks = EcDependencyMasterSyncUnit.CreateS2SInCycleLinks(configDevice);
            if (s2SInCyclicLinks.Count == 0)
                return false;

            // update init commands while settings have been already done before - calculate alignment of LogicalAddress struct data
            foreach (var copyLink in s2SInCyclicLinks)
            {
                var srcSyncUnit = string.Format("set fmmu {0}", copyLink.Src.SlaveSuIdx);
                // The FMMU init command is found by its comment prefix "set fmmu N", so changing
                // that comment text breaks this lookup.
                var initCmdsSrc = copyLink.Src.Slave.Dependency.InitCommands.FirstOrDefault(c => (c.Comment != null && c.Comment.StartsWith(srcSyncUnit)));
                // GetLogicalAddress reads bytes 0 to 7. This guard only checks for at least 4
                // bytes.
                if (initCmdsSrc == null || initCmdsSrc.Data == null || (initCmdsSrc.Data.Length < 4))
                    continue;

                var dstSyncUnit = string.Format("set fmmu {0}", copyLink.Dst.SlaveSuIdx);
                var initCmdsDst = copyLink.Dst.Slave.Dependency.InitCommands.FirstOrDefault(c => (c.Comment != null && c.Comment.StartsWith(dstSyncUnit)));
                if (initCmdsDst == null || initCmdsDst.Data == null || (initCmdsDst.Data.Length < 4))
                    continue;

                LogicalAddress FMMU_src = GetLogicalAddress(initCmdsSrc);
                LogicalAddress FMMU_dst = GetLogicalAddress(initCmdsDst);

                // The destination FMMU takes the source's logical start and keeps its own length,
                // so both map the same process image bytes.
                LogicalAddress newFMMU_dst = new LogicalAddress { StartByte = FMMU_src.StartByte, ByteLength = FMMU_dst.ByteLength, StartBit = FMMU_src.StartBit, BitLength = FMMU_dst.BitLength };
                uint bitOffsetCorrection = newFMMU_dst.StartBit;

                // Lets try to recalculate the dest bit position offset caused by Channel PDO bit length mismatch long32 -> long16?
                List<EcDependencyMasterSyncUnit.S2SInCycleElem> sameSrcSlaveCopyLinks = s2SInCyclicLinks.Where(s => s.Src.Slave == copyLink.Src.Slave).
                    OrderBy(s2 => s2.Src.BitOffset).ToList();
                List<EcDependencyMasterSyncUnit.S2SInCycleElem> sameSrcDstSlaveCopyLinks = s2SInCyclicLinks.Where(s => s.Src.Slave == copyLink.Src.Slave && s.Dst.Slave == copyLink.Dst.Slave).
                    OrderBy(s2 => s2.Src.BitOffset).ToList();
              
                if (sameSrcSlaveCopyLinks.Count > 0 && sameSrcDstSlaveCopyLinks.Count > 0)
                {
                    bitOffsetCorrection += (sameSrcDstSlaveCopyLinks[0].Src.BitOffset - sameSrcSlaveCopyLinks[0].Src.BitOffset);
                }

                // Perhaps even bit addresses remain?
                newFMMU_dst.StartByte += bitOffsetCorrection / 8;
                // The bit correction is split into whole bytes and a remainder. Example: start bit
                // 3 plus a correction of 32 gives 35 bits, which is 4 more bytes and start bit 3.
                newFMMU_dst.StartBit = (byte)(bitOffsetCorrection % 8);

                // update init commands data directly 
                if (FMMU_dst.ToString().Equals(newFMMU_dst.ToString())) continue;

                SetLogicalAddress(initCmdsDst, newFMMU_dst);
            }

            // convert to LRW for auto loaded EtherCAT Master Stacks 
            foreach (var iCyclicframe in curCyclicTask.Frames)
            {
                List<EcDependencyCommand> ls2SInCommands = new List<EcDependencyCommand>();

                foreach (var iframecmd in iCyclicframe.Commands)
                {
                    var s2scyslaveconfig = configDevice.Dependency.MasterSyncUnits.FirstOrDefault(m => m.Commands.Any(c => c.Command == iframecmd));
                    if (s2scyslaveconfig == null || (!EcDependencyMasterSyncUnit.IsMasterSyncUnitInOneCycle(s2scyslaveconfig.Settings))) // check for correct group
                        continue;
                    
                    ls2SInCommands.Add(iframecmd);
                }

                // Only a frame with exactly two in-cycle commands, in the order write then read,
                // is merged. The write is removed and the read becomes one LRW starting at the
                // first pair's byte offset.
                if (ls2SInCommands.Count == 2 && ls2SInCommands[0].Cmd == EcCommandType.ELwr && ls2SInCommands[1].Cmd == EcCommandType.ELrd) // fine test master data
                {
                    var wrCmd = ls2SInCommands[0];
                    var rdCmd = ls2SInCommands[1];

                    iCyclicframe.Commands.Remove(wrCmd);

                    rdCmd.Cmd = EcCommandType.ELrw;
                    rdCmd.Comment = "PD, " + EcCommandTypeHelper.GetName(rdCmd.Cmd) + ";";
                    // Pair offsets are in bits, so dividing by 8 gives bytes. In and out share the
                    // same offset, because source and destination were aligned above.
                    rdCmd.InputOffs = rdCmd.SuPairs.First().Offset / 8;
                    rdCmd.OutputOffs = rdCmd.InputOffs;

                    continue;
                } 
                
                // The reverse order, LRW then LWR, is merged the same way: the trailing write is
                // removed.
                if (ls2SInCommands.Count == 2 && ls2SInCommands[0].Cmd == EcCommandType.ELrw && ls2SInCommands[1].Cmd == EcCommandType.ELwr) // found reverted order
                {
                    var wrCmd = ls2SInCommands[1];
                    var rwCmd = ls2SInCommands[0];

                    iCyclicframe.Commands.Remove(wrCmd);

                    rwCmd.Cmd = EcCommandType.ELrw;
                    rwCmd.Comment = "PD, " + EcCommandTypeHelper.GetName(rwCmd.Cmd) + ";";
                    rwCmd.InputOffs = rwCmd.SuPairs.First().Offset / 8;
                    rwCmd.OutputOffs = rwCmd.InputOffs;
                }
            
            }

            // True means in-cycle links existed, even when no init command or frame was changed.
            return true;
        }
    }
}
