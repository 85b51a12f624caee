/*
 * Post-processes a configured device's cyclic process-data commands, changing its dependency
 * objects in place. EcPdiCopyInfo attaches slave-to-slave copy infos to LRD and LRW commands and
 * records them in CopyLinkPatchTable under the destination slave's address. It later rewrites
 * their offsets from the PDO layout, drops duplicates and joins adjacent ranges. EcPdiWkc sets the
 * expected working counter of logical LRD, LWR and LRW commands from the slaves' FPWR init
 * commands whose logical range overlaps them. EcPdiCmdSplitting moves, cuts and splits logical
 * commands across a task's frames, counting 12 bytes per command plus its data against a 1498-byte
 * limit.
 */
namespace EcEniEngine.EniGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EcEniEngine;

    /// <summary>
    /// PduCmdAttachCopyInfos fills the patch table that PatchCopyLinks reads, so it has to run
    /// first.
    /// </summary>
    internal class EcPdiCopyInfo
    {
        /// <summary>
        /// Filters the duplicate copy infos.
        /// </summary>
        /// <param name="configDevice">The configuration device.</param>
        public static void FilterDuplicateCopyInfos(EcConfigDevice configDevice)
        {
            foreach (EcDependencyCyclicTask cyclicTask in configDevice.Dependency.CyclicTasks)
            {
                foreach (EcDependencyFrame frame in cyclicTask.Frames)
                {
                    foreach (EcDependencyCommand cmd in frame.Commands)
                    {
                        // All returns true for an empty list too, so a command with no copy infos,
                        // or only out-of-cycle ones, is left untouched.
                        if (cmd.CopyInfos.All(c => c.Configuration.InCycle == false))
                            continue;

                        // A snapshot is taken because the list is cleared and rebuilt; the first
                        // entry of each group with equal ToString text survives and the order is
                        // kept.
                        EcDependencyCopyInfo[] ciArray = cmd.CopyInfos.ToArray();
                        cmd.CopyInfos.Clear();
                        foreach (EcDependencyCopyInfo copyInfo in ciArray)
                        {
                            // Example: entries A, B, A2 where A2 prints like A leave A, B.
                            if (cmd.CopyInfos.Any(c => c.ToString().Equals(copyInfo.ToString())) == true)
                                continue;

                            cmd.CopyInfos.Add(copyInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the copy infos.
        /// </summary>
        /// <param name="configDevice">The configuration device.</param>
        public static void MergeCopyInfos(EcConfigDevice configDevice)
        {
            foreach (EcDependencyCyclicTask cyclicTask in configDevice.Dependency.CyclicTasks)
            {
                foreach (EcDependencyFrame frame in cyclicTask.Frames)
                {
                    foreach (EcDependencyCommand cmd in frame.Commands)
                    {
                        // Sorting by source bit offset places join candidates next to each other;
                        // the list is replaced by a new one.
                        cmd.CopyInfos = cmd.CopyInfos.OrderBy(ci => (int)ci.SrcBitOffs).ToList();

                        for (int i = 0; i < cmd.CopyInfos.Count; i++)
                        {
                            // The last entry has no successor to join with.
                            if (!(i + 1 < cmd.CopyInfos.Count)) continue;
                            EcDependencyCopyInfo ciCurrent = cmd.CopyInfos[i];
                            EcDependencyCopyInfo ciNext = cmd.CopyInfos[i + 1];
                            // Source and destination must both continue without a gap. Example:
                            // src 0, dst 16, size 8 followed by src 8, dst 24, size 4 joins into
                            // src 0, dst 16, size 12; a second entry at dst 32 would not join.
                            if (ciCurrent.SrcBitOffs + ciCurrent.BitSize != ciNext.SrcBitOffs || ciCurrent.DstBitOffs + ciCurrent.BitSize != ciNext.DstBitOffs) continue;
                            ciCurrent.BitSize += ciNext.BitSize;
                            cmd.CopyInfos.RemoveAt(i + 1);
                            // Stepping back compares the grown entry with its new neighbour; at
                            // index 0 this goes to -1 and the loop increment returns to 0.
                            i--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pdu commands are attached to copy informations.
        /// </summary>
        /// <param name="configDevice">The configuration device.</param>
        /// <param name="lcmd">The LCMD.</param>
        /// <param name="cmd">The command.</param>
        public static void PduCmdAttachCopyInfos(EcConfigDevice configDevice, EcDependencyLogicalCommand lcmd, EcDependencyCommand cmd)
        {
            // Only LRD and LRW commands carry copy infos.
            if ((cmd.Cmd != EcCommandType.ELrd && cmd.Cmd != EcCommandType.ELrw))
                return;

            foreach (EcDependencySyncUnitPair su in lcmd.SyncUnitPairs)
            {
                foreach (EcConfigSlaveToSlaveCopyLink sc in su.SlaveConfig.Settings.SlaveToSlaveCopyLinks)
                {
                    // add copy link only once
                    if (cmd.CopyInfos.Any(c => c.Configuration == sc))
                        continue;

                    // The source offset becomes command-relative by adding the sync unit pair's
                    // offset, e.g. pair 64 plus link 8 gives 72. The destination offset stays
                    // link-relative until PatchCopyLinks sets it.
                    EcDependencyCopyInfo newCopyInfo = new EcDependencyCopyInfo() 
                    {
                        Configuration = sc,
                        BitSize = sc.BitSize,
                        SrcBitOffs = (su.Offset) + (sc.SrcBitOffs),
                        DstBitOffs = (sc.DstBitOffs)
                    };
                    cmd.CopyInfos.Add(newCopyInfo);

                    // add copy info to dictionary (patch later)
                    if (!configDevice.Dependency.CopyLinkPatchTable.ContainsKey(sc.DstSlavePhysAddr))
                        configDevice.Dependency.CopyLinkPatchTable[sc.DstSlavePhysAddr] = new List<EcDependencyCopyInfo>();
                    // The same object goes into the command's list and the table, so patching
                    // through the table changes the command's copy info.
                    configDevice.Dependency.CopyLinkPatchTable[sc.DstSlavePhysAddr].Add(newCopyInfo);
                }
            }
        }

        /// <summary>
        /// Insert copy informations from "CopyInfos"-list (inserted by PduCmdAttachCopyInfos).
        /// </summary>
        /// <param name="configDevice">The configuration device.</param>
        public static void PatchCopyLinks(EcConfigDevice configDevice)
        {
            // Build copy info list
            // foreach sync unit pair that is write (pdi lwr and lrw)
            foreach (EcDependencySyncUnitPair su in configDevice.Dependency.SyncUnitPairs.Where(su => su.CommandType == EcProcessDataCommandType.ELwr || su.CommandType == EcProcessDataCommandType.ELrw))
            {
                // Copy infos were stored under their destination slave's address, so this finds
                // those that target this pair's slave.
                uint physAddr = su.SlaveConfig.Settings.PhysAddr;

                // get related copy infos (in copy info dictionary for the destination slave) 
                List<EcDependencyCopyInfo> copyInfoList;
                if (configDevice.Dependency.CopyLinkPatchTable.TryGetValue(physAddr, out copyInfoList))
                {
                    foreach (EcDependencyCopyInfo copyInfo in copyInfoList)
                    {
                        // Each copy info is patched once; another write pair of the same slave
                        // would otherwise add its offset again.
                        if (copyInfo.Patched)
                            continue;

                        EcConfigSlaveToSlaveCopyLink configuration = copyInfo.Configuration;

                        // Found by the link's destination address, which equals physAddr here
                        // because that is the table key; if no slave matches, the else branch
                        // rebases instead.
                        EcConfigSlave dstSlave = configDevice.Slaves.FirstOrDefault(s => s.Settings.PhysAddr == configuration.DstSlavePhysAddr);
                        if (dstSlave != null && configuration.SrcPdoInfo != null && configuration.DstPdoInfo != null)
                        {
                            // The source PDO comes from the link's source slave and the
                            // destination PDO from dstSlave, each matched by PDO index.
                            EcDependencyPdo srcPdo = configuration.Src.Dependency.ProcessData.PdoList.FirstOrDefault(p => p.Information.Index == configuration.SrcPdoInfo.PdoIndex);
                            EcDependencyPdo dstPdo = dstSlave.Dependency.ProcessData.PdoList.FirstOrDefault(p => p.Information.Index == configuration.DstPdoInfo.PdoIndex);

                            if (srcPdo != null && dstPdo != null)
                            {

                                // The offset starts at the PDO start. An entry index narrows it to
                                // the entry with that index and subindex, plus any alias offset,
                                // e.g. entry bit 40 with alias 3 gives 43. If no entry matches,
                                // the PDO start remains.
                                uint srcBitOffs = srcPdo.Offset;
                                if (configuration.SrcPdoInfo.PdoEntryIndex != null)
                                {
                                    EcDependencyPdoEntry entry = srcPdo.PdoEntries.FirstOrDefault(p => p.Information.Index == configuration.SrcPdoInfo.PdoEntryIndex.Value && p.Information.Subindex == configuration.SrcPdoInfo.PdoEntrySubIndex);
                                    if (entry != null)
                                    {
                                        srcBitOffs = entry.BitOffs;
                                        if (configuration.SrcPdoInfo.AliasOffset != null)
                                            srcBitOffs = entry.BitOffs + configuration.SrcPdoInfo.AliasOffset.Value;
                                    }
                                }

                                // Same rule as the source side, applied to the destination PDO.
                                uint dstBitOffs = dstPdo.Offset;
                                if (configuration.DstPdoInfo.PdoEntryIndex != null)
                                {
                                    EcDependencyPdoEntry entry = dstPdo.PdoEntries.FirstOrDefault(p => p.Information.Index == configuration.DstPdoInfo.PdoEntryIndex.Value && p.Information.Subindex == configuration.DstPdoInfo.PdoEntrySubIndex);
                                    if (entry != null)
                                    {
                                        dstBitOffs = entry.BitOffs;
                                        if (configuration.DstPdoInfo.AliasOffset != null)
                                            dstBitOffs = entry.BitOffs + configuration.DstPdoInfo.AliasOffset.Value;
                                    }
                                }

                                // copy info is only correct if all sub copy link BitSizes are equal
                                if (copyInfo.BitSize == configuration.BitSize)
                                {
                                    copyInfo.BitSize = configuration.BitSize;
                                    // A copy info whose size no longer equals the link's, such as
                                    // one grown by MergeCopyInfos, keeps its previous offsets.
                                    copyInfo.SrcBitOffs = srcBitOffs;
                                    copyInfo.DstBitOffs = dstBitOffs;
                                }
                            }
                        }
                        else
                        {
                            // Without destination PDO details, the link-relative destination
                            // offset is rebased onto this pair, e.g. 16 plus pair offset 128 gives
                            // 144.
                            copyInfo.DstBitOffs += su.Offset;
                        }
                        // Also set when the PDOs were not found, so such an entry keeps its
                        // offsets from then on.
                        copyInfo.Patched = true;
                    }
                }
            }
        }
    }
    
    internal class EcPdiWkc
    {
        /// <summary>
        /// Recalculates the wkc.
        /// </summary>
        /// <param name="configDevice">The configuration device.</param>
        public static void RecalcWkc(EcConfigDevice configDevice)
        {
            foreach (EcDependencyCyclicTask cyclicTask in configDevice.Dependency.CyclicTasks)
            {
                foreach (EcDependencyFrame frame in cyclicTask.Frames)
                {
                    foreach (EcDependencyCommand cmd in frame.Commands)
                    {
                        // Only logical process-data commands get a new count; all others keep Cnt.
                        if (cmd.CmdId != ECmdId.EPdLogical) 
                            continue;

                        int wkc = 0;
                        // Command types other than the three below keep their previous Cnt.
                        switch (cmd.Cmd)
                        {
                            case EcCommandType.ELrd:
                                wkc += CalculateWkc(configDevice, cmd, true);
                                cmd.Cnt = wkc; 
                                break;
                            case EcCommandType.ELwr:
                                wkc += CalculateWkc(configDevice, cmd, false);
                                cmd.Cnt = wkc; 
                                break;
                            case EcCommandType.ELrw:
                                wkc += CalculateWkc(configDevice, cmd, true);
                                // Writes count twice for LRW. Example: 3 overlapping slaves
                                // readable and 2 writable give 3 + 2 * 2 = 7.
                                wkc += CalculateWkc(configDevice, cmd, false) * 2;
                                cmd.Cnt = wkc; 
                                break;
                        }
                    }
                }
            }
        }

        private static int CalculateWkc(EcConfigDevice configDevice, EcDependencyCommand cmd, bool read)
        {
            int ret = 0;
            
            // Each slave adds at most 1 per call, because the break leaves its init command loop
            // on the first match.
            foreach (EcConfigSlave slave in configDevice.Slaves)
            {
                foreach (EcDependencyInitCommand initCmd in slave.Dependency.InitCommands)
                {
                    // nur FPWR
                    if (initCmd.Cmd == EcCommandType.EFpwr)
                    {
                        // Only Ado values with both 0x0600 bits set and a low nibble of zero are
                        // read, e.g. 0x0610 passes and 0x0614 does not.
                        if ((initCmd.Ado & 0x0600) == 0x0600 && (initCmd.Ado & 0xF) == 0)
                        {
                            // Bytes 0 to 3 form a little-endian logical start and bytes 4 and 5 a
                            // length; the data needs at least 13 bytes, since bytes 11 and 12 are
                            // read too.
                            int scLogAddr = (initCmd.Data[3] << 24) | (initCmd.Data[2] << 16) | (initCmd.Data[1] << 8) | initCmd.Data[0];
                            int scLen = (initCmd.Data[5] << 8) | (initCmd.Data[4]);

                            // A zero length never counts. Only ranges that share at least one byte
                            // count; a command that ends exactly where this range starts does not.
                            if (scLen != 0 && (cmd.Addr) < (scLogAddr + scLen) && (cmd.Addr + cmd.DataLength > scLogAddr))
                            {
                                // A zero byte 12 skips only this init command; later init commands
                                // of the same slave are still checked.
                                if (initCmd.Data[12] == 0)
                                {
                                    // don't calc Wkc: fixed input SM/PDO-assingment.
                                    continue;
                                }

                                // Bit 0 of byte 11 counts for reads, bit 1 for writes.
                                if (read == true && (initCmd.Data[11] & 0x01) == 0x01)
                                {
                                    ret++;
                                    break;
                                }
                                else
                                    if (read == false && (initCmd.Data[11] & 0x02) == 0x02)
                                    {
                                        ret++;
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
            // The result is the number of slaves with a qualifying overlap in the requested
            // direction.
            return ret;
        }
    }

    /// <summary>
    /// Frame sizes here count 12 bytes per command plus its data length.
    /// </summary>
    internal class EcPdiCmdSplitting
    {
        /// <summary>
        /// Moves PDI-EcCommands between frames so that the frames are filled up
        /// </summary>
        /// <param name="configDevice"></param>
        public static void SplitCommands(EcConfigDevice configDevice)
        {
            foreach (EcDependencyCyclicTask cyclicTask in configDevice.Dependency.CyclicTasks)
            {
                // A single frame has nowhere to move commands to.
                if (!(cyclicTask.Frames.Count > 1)) continue;
                long collectedData = 0;
                // collectedData sums the free space of every frame before the last.
                for (int i = 1; i <= cyclicTask.Frames.Count; i++)
                {
                    long remainingFrameSize = 0;
                    foreach (EcDependencyCommand cmd in cyclicTask.Frames[i - 1].Commands)
                    {
                        remainingFrameSize += 12;
                        remainingFrameSize += cmd.DataLength;
                    }

                    // An oversized frame starts compaction at once.
                    if (remainingFrameSize > 1498)
                    {
                        // CorrectCommandSize moves or cuts one command per call and returns false
                        // when it changed something, so the empty loop repeats until a pass
                        // changes nothing.
                        while (CorrectCommandSize(configDevice, cyclicTask) == false)
                        {
                        }
                        break;
                    }
                    if (i == cyclicTask.Frames.Count)
                    {
                        // The last frame's content plus one 12-byte header per earlier frame is
                        // compared with the free space collected. Example: frames of 1000 and 300
                        // bytes give 498 free against 312 needed, so compaction runs.
                        remainingFrameSize += 12 * (cyclicTask.Frames.Count - 1);
                        if (collectedData >= remainingFrameSize)
                        {
                            while (CorrectCommandSize(configDevice, cyclicTask) == false)
                            {
                            }
                            break;
                        }
                    }
                    else
                    {
                        collectedData += 1498 - remainingFrameSize;
                    }
                }
            }

            foreach (EcDependencyCyclicTask cyclicTask in configDevice.Dependency.CyclicTasks)
            {
                foreach (EcDependencyFrame frame in cyclicTask.Frames)
                {
                    if (frame.Commands.Count == 0)
                    {
                        // Only the first empty frame of each task is removed; the break also ends
                        // the foreach before the changed list is enumerated again.
                        cyclicTask.Frames.Remove(frame);
                        break;
                    }
                }
            }
        }

        private static bool CorrectCommandSize(EcConfigDevice configDevice, EcDependencyCyclicTask cyclicTask)
        {
            int spaceMax = 1498;
            if (configDevice.Settings.EtherTypeUdp)
            {
                // UDP framing lowers the limit by 28 bytes.
                spaceMax -= 28;
            }
            int frameCnt = 0;
            if (!(cyclicTask.Frames.Count > 1)) return true;
            foreach (EcDependencyFrame frame in cyclicTask.Frames)
            {
                uint dataSize = 0;
                frameCnt++;
                foreach (EcDependencyCommand cmd in frame.Commands)
                {
                    dataSize += 12;
                    dataSize += cmd.DataLength;
                }
                // Only the first frame with room for another header plus at least one byte is
                // acted on, and its result is returned directly.
                if (dataSize + 12 < spaceMax)
                {
                    // This is pure data room after reserving the moved command's 12-byte header.
                    // Example: one 1000-byte command gives 1012, and 1498 - 1024 = 474.
                    long remainingFrameSize = spaceMax - (dataSize + 12);
                    return MoveCmdFromNextFrame(cyclicTask, frameCnt - 1, (uint)remainingFrameSize);
                }
            }
            // True means no frame had room, so nothing moved.
            return true;
        }

        private static bool MoveCmdFromNextFrame(EcDependencyCyclicTask cyclicTask, int frameNumber, uint remainingFrameSize)
        {
            // True, meaning nothing changed, when there is no following frame or it is empty.
            if (!(cyclicTask.Frames.Count > (frameNumber + 1))) return true;
            if (cyclicTask.Frames[frameNumber + 1].Commands.Count == 0) return true;
            // A command that fits moves whole to the end of this frame; the next frame's other
            // commands keep their order.
            if (remainingFrameSize >= cyclicTask.Frames[frameNumber + 1].Commands[0].DataLength)
            {
                cyclicTask.Frames[frameNumber].Commands.Add(cyclicTask.Frames[frameNumber + 1].Commands[0]);
                cyclicTask.Frames[frameNumber + 1].Commands.Remove(cyclicTask.Frames[frameNumber + 1].Commands[0]);
                return false;
            }
            // Only logical commands are cut; any other command that does not fit stays, and true
            // is returned.
            if ((remainingFrameSize < cyclicTask.Frames[frameNumber + 1].Commands[0].DataLength) && (cyclicTask.Frames[frameNumber + 1].Commands[0].Cmd == EcCommandType.ELrd || cyclicTask.Frames[frameNumber + 1].Commands[0].Cmd == EcCommandType.ELrw || cyclicTask.Frames[frameNumber + 1].Commands[0].Cmd == EcCommandType.ELwr))
            {
                // The first part keeps the original address and offsets and takes exactly the free
                // room.
                EcDependencyCommand firstPartOfCmd = new EcDependencyCommand()
                {
                    SuPairs = cyclicTask.Frames[frameNumber + 1].Commands[0].SuPairs,
                    InputOffs = cyclicTask.Frames[frameNumber + 1].Commands[0].InputOffs,
                    OutputOffs = cyclicTask.Frames[frameNumber + 1].Commands[0].OutputOffs,
                    Cmd = cyclicTask.Frames[frameNumber + 1].Commands[0].Cmd,
                    State = cyclicTask.Frames[frameNumber + 1].Commands[0].State,
                    Comment = cyclicTask.Frames[frameNumber + 1].Commands[0].Comment,
                    Addr = cyclicTask.Frames[frameNumber + 1].Commands[0].Addr,
                    DataLength = remainingFrameSize,
                    CmdId = cyclicTask.Frames[frameNumber + 1].Commands[0].CmdId,
                    Ado = cyclicTask.Frames[frameNumber + 1].Commands[0].Ado,
                    Adp = cyclicTask.Frames[frameNumber + 1].Commands[0].Adp
                };
                cyclicTask.Frames[frameNumber].Commands.Add(firstPartOfCmd);
                // The rest advances by the same amount in address and both offsets. Example: 474
                // free and a 1600-byte command at 0x2000 give a 474-byte part at 0x2000 and a
                // 1126-byte rest at 0x21DA.
                cyclicTask.Frames[frameNumber + 1].Commands[0].DataLength -= remainingFrameSize;
                cyclicTask.Frames[frameNumber + 1].Commands[0].Addr += remainingFrameSize;
                cyclicTask.Frames[frameNumber + 1].Commands[0].InputOffs += remainingFrameSize;
                cyclicTask.Frames[frameNumber + 1].Commands[0].OutputOffs += remainingFrameSize;

                // A rest longer than 1486 bytes, a full frame minus one header, is split further.
                if (cyclicTask.Frames[frameNumber + 1].Commands[0].DataLength > (1498 - 12))
                {
                    SplitCommand(cyclicTask.Frames, frameNumber, cyclicTask);
                }
                return false;
            }
            return true;
        }

        private static void SplitCommand(List<EcDependencyFrame> frame, int frameNumber, EcDependencyCyclicTask cyclicTask)
        {
            // frame is the task's frame list; the first command of the frame after frameNumber is
            // cut to 1486 bytes.
            uint restSize = frame[frameNumber + 1].Commands[0].DataLength - (1498 - 12);
            frame[frameNumber + 1].Commands[0].DataLength = (1498 - 12);
            var newFrame = new EcDependencyFrame();
            var newCommand = new EcDependencyCommand()
            {
                SuPairs = frame[frameNumber + 1].Commands[0].SuPairs,
                Cmd = frame[frameNumber + 1].Commands[0].Cmd,
                State = frame[frameNumber + 1].Commands[0].State,
                Comment = frame[frameNumber + 1].Commands[0].Comment,
                Addr = frame[frameNumber + 1].Commands[0].Addr + frame[frameNumber + 1].Commands[0].DataLength,
                DataLength = restSize,
                Ado = frame[frameNumber + 1].Commands[0].Ado,
                Adp = frame[frameNumber + 1].Commands[0].Adp,
                CmdId = frame[frameNumber + 1].Commands[0].CmdId,
                InputOffs = frame[frameNumber + 1].Commands[0].InputOffs + frame[frameNumber + 1].Commands[0].DataLength,
                OutputOffs = frame[frameNumber + 1].Commands[0].OutputOffs + frame[frameNumber + 1].Commands[0].DataLength
            };
            newFrame.Commands.Add(newCommand);
            // IndexOf plus 2 places the new frame directly behind the frame whose command was cut.
            cyclicTask.Frames.Insert(cyclicTask.Frames.IndexOf(frame[frameNumber]) + 2, newFrame);
            // The recursive call cuts newCommand itself to 1486 and moves its rest into yet
            // another frame, so this loop ends after one round. Example: 3500 bytes become 1486
            // plus 2014, then 1486 plus 528.
            while (newCommand.DataLength > (1498 - 12))
            {
                SplitCommand(frame, cyclicTask.Frames.IndexOf(newFrame) - 1, cyclicTask);
            }
        }

        /// <summary>
        /// Split PDI-Frame, if size > 1500 Byte
        /// </summary>
        /// <param name="configDevice"></param>
        public static void SplitFrames(EcConfigDevice configDevice)
        {
            foreach (EcDependencyCyclicTask cyclicTask in configDevice.Dependency.CyclicTasks)
            {
                // Frames[Count - 1] below needs at least one frame.
                if (cyclicTask.Frames.Count == 0) continue;
                while (true)
                {
                    // Only the last frame is checked; a split appends the cut-off tail as the new
                    // last frame, which is checked next, until a check moves nothing.
                    EcDependencyFrame actFrame = cyclicTask.Frames[cyclicTask.Frames.Count - 1];
                    if (SplitFrame(cyclicTask, actFrame) == false)
                        break;
                }
            }
        }

        public static bool SplitFrame(EcDependencyCyclicTask task, EcDependencyFrame frame)
        {
            long sum = 0;
            for (int i = 0; i < frame.Commands.Count; i++)
            {
                // The first command is counted but never moved. A frame always keeps at
                // least it, so an oversized single command cannot cause an endless loop.
                if (i == 0) { sum += 12 + frame.Commands[i].DataLength; continue; }
                uint cmdSize = 12 + frame.Commands[i].DataLength;
                // The first command whose addition passes 1498, and every command after it, go to
                // a new frame. Example: commands of 1000, 400 and 200 bytes sum to 1012, 1424,
                // then 1636, so the third moves.
                if ((sum + cmdSize) > 1498)
                {
                    var newFrame = new EcDependencyFrame();
                    for (int j = i; j < frame.Commands.Count; j++)
                    {
                        newFrame.Commands.Add(frame.Commands[j]);
                    }
                    while (frame.Commands.Count > i)
                    {
                        frame.Commands.RemoveAt(frame.Commands.Count - 1);
                    }

                    // Appended at the end of the task; SplitFrames always passes the last frame,
                    // so this is directly behind it there.
                    task.Frames.Add(newFrame);

                    return true;
                }
                sum += cmdSize;
            }
            // False means the frame fits and nothing moved.
            return false;
        }
    }
}
