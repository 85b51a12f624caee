/*
 * Lays out the process image by sync-unit groups and builds the cyclic frames and logical commands
 * itself, and hands everything to the default layout when IsSupported rejects the configuration.
 * Generate prepares the slaves, then GenerateOffsets builds and orders sync-unit pairs per group
 * and fixes their image bit offsets and the image sizes. GenerateCyclicCmds packs the pairs of
 * each non-pinned group into logical commands with logical addresses, and UpdateCmdOffsets places
 * all other commands behind the process data. The shared splitting, sizing, working-counter and
 * copy-info steps follow. The variable and size getters read either this object's results or the
 * fallback's, so they are only meaningful after Generate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine.EniGenerator
{
    internal class EcPdiLayoutV2 : EcDependencyProcessImage
    {
        /// <summary>
        /// Image sizes in bytes: GenerateOffsets sets both to the larger of input and output, and
        /// UpdateCmdOffsets then grows both by the data length of every non-logical command.
        /// </summary>
        private uint _imageInByteSize;
        private uint _imageOutByteSize;
        /// <summary>
        /// Only the groups that are not pinned; set by GenerateOffsets and walked by Generate to
        /// create cyclic commands, so pinned groups get no commands from this class.
        /// </summary>
        private List<EcSyncUnitGroup> _autoSyncUnitGroups;
        /// <summary>
        /// Fallback layout built on the same configuration, used whenever IsSupported fails.
        /// </summary>
        private readonly EcDependencyProcessImage _pdiLayoutDefault;
        /// <summary>
        /// Reset on every Generate; when true, GenerateVariables and both size getters delegate to
        /// the fallback instead of using this object's own results.
        /// </summary>
        private Boolean _pdiLayoutDefaultUsed;


        /// <summary>
        /// System-time width in bytes for the DC ARMW and APWR commands: 8 with 64-bit system time,
        /// otherwise 4.
        /// </summary>
        private uint DcSystemTimeBytelen
        {
            get { return (UInt32)(Configuration.Settings.Dc.SystemTime64Bit ? 8 : 4); }
        }


        public EcPdiLayoutV2(EcConfigDevice cfg)
            : base(cfg)
        {
            _pdiLayoutDefault = new EcPdiLayoutDefault(cfg);
        }


        /// <summary>
        /// Generation of process layout.
        /// </summary>
        /// <returns>Returns true if successful.</returns>
        public override bool Generate()
        {
            // The flag is cleared first so the choice of an earlier run does not carry over; for
            // an unsupported configuration the whole generation is delegated and none of the steps
            // below run.
            _pdiLayoutDefaultUsed = false;
            if (!IsSupported())
            {
                _pdiLayoutDefaultUsed = true;
                return _pdiLayoutDefault.Generate();
            }


            EcDependencyEni dep = Configuration.Dependency;
            dep.Master.Update();


            // Update slaves.
            Int32 aiIdx = 0;
            UInt32 mbStateBitCnt = 0;
            UInt32 mbStateBitAddr = 0;
            UInt32 eoeVsBitCnt = 0;
            foreach (EcConfigSlave slave in Configuration.Slaves)
            {
                EcDependencySlave slaveDep = slave.Dependency;

                // Count the slaves with mailbox state.                
                if (EcInfoFmmu.LookupFirstOf(slave.Information.Fmmus, EcFmmuType.EMboxstate) != -1)
                {
                    mbStateBitCnt++;
                }

                // Count the slaves with EoE virtual switch port detection enabled.                
                if (slave.Information.MailboxSupported && slave.Information.Mailbox.Eoe != null && slave.Information.Mailbox.Eoe.VirtualSwitchPortEnabled)
                {
                    eoeVsBitCnt++;
                }

                if (!slaveDep.Configuration.Information.Invisible)
                {
                    slaveDep.AutoIncrementAddress = aiIdx--;
                }
                slaveDep.UpdateNoPdi();

                if (slaveDep.Configuration.Information.MailboxSupported)
                {
                    if (slaveDep.Configuration.Settings.MailboxStateMode == EcMboxStateModeType.EMboxState)
                    {
                        slaveDep.Configuration.Dependency.Mailbox.Recv.StatusBitAddr = mbStateBitAddr++;
                    }
                    else
                    {
                        slaveDep.Configuration.Dependency.Mailbox.Recv.StatusBitAddr = null;
                    }
                }

                Configuration.Dependency.Slaves.Add(slaveDep);
            }


            // Update and check ref clock.
            EcDependencyDc.SetReferenceClock(Configuration);
            // GenerateOffsets has to run after the slave loop, because it orders the SU pairs by
            // the auto-increment addresses assigned there.
            GenerateOffsets();

            // Create all cyclic commands.
            uint cyclicTaskIdx = 0;
            // cmdBitoffs is the bit position in the process image for the next command's data;
            // logBitoffs is the logical address in bits, starting at 0x80000000 and carried across
            // all groups.
            uint cmdBitoffs = 0;
            uint logBitoffs = 0x80000000;

            foreach (var group in _autoSyncUnitGroups)
            {
                if (group.SyncUnitPairs.Count == 0)
                {
                    continue;
                }
                // A group whose settings ask for a new cyclic task moves on to the next task
                // index; GenerateCyclicCmds creates a new cyclic task object on every call either
                // way.
                if (group.GroupSettings != null && group.GroupSettings.BeginNewCyclicTask) cyclicTaskIdx++;
                                               
                GenerateCyclicCmds(cyclicTaskIdx, group, ref cmdBitoffs, ref logBitoffs);

                // After each group the logical offset is aligned up with mask 0x7FFFFF before the
                // next group's commands are placed.
                logBitoffs = EcPdiUtils.MaskAlignUp(logBitoffs, 0x7FFFFF);
            }

            // Update all offsets in the command descriptors.
            cmdBitoffs = EcPdiUtils.ByteAlignUp(cmdBitoffs);
            // Non-logical commands such as AL status, DC and mailbox-state reads are placed behind
            // the data of the last logical command, starting at the next byte boundary.
            UpdateCmdOffsets(cmdBitoffs);
            
            // Frames are split only after all offsets are fixed, and before command splitting and
            // sync-unit sizing.
            EcPdiCmdSplitting.SplitFrames(Configuration);

            if (!Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EDisableCommandSplitting))
            {
                EcPdiCmdSplitting.SplitCommands(Configuration);
            }
            EcPdiMsu.CalculateSize(Configuration);

            // Calc and set EtherCat P.
            EcDependencyEtherCatP.Calculate(Configuration);

            // Update slave with pdi.
            foreach (EcDependencySlave slaveDep in Configuration.Dependency.Slaves)
            {
                // Update slave.
                slaveDep.UpdateWithPdi();
            }


            // The same post-processing as in the simple layout follows: working counters, copy
            // infos, trace variables and PDO sync units, then the master's mailbox states and EoE
            // with the counts from the slave loop.
            EcPdiWkc.RecalcWkc(Configuration);
            EcPdiCopyInfo.PatchCopyLinks(Configuration);
            EcPdiCopyInfo.FilterDuplicateCopyInfos(Configuration);
            EcPdiCopyInfo.MergeCopyInfos(Configuration);
            EcPdiS2SInCycle.PatchTraceVariables(Configuration);
            EcPdiMsu.PatchSyncUnitsOfPdos(Configuration);

            // Update master.
            dep.Master.UpdateMailboxStates(mbStateBitCnt);
            dep.Master.UpdateEoe(eoeVsBitCnt);

            return true;
        }


        /// <summary>
        /// Generates the variables list.
        /// </summary>
        /// <returns>
        /// A list of variables.
        /// </returns>
        public override List<Variable> GenerateVariables(EcPdoType type)
        {
            // After a fallback the variables come from the default layout; otherwise they are read
            // from the SU pairs that GenerateOffsets collected, which include the pairs of pinned
            // groups too.
            if (_pdiLayoutDefaultUsed)
            {
                return _pdiLayoutDefault.GenerateVariables(type);
            }

            var varList = new List<Variable>();

            foreach (EcDependencySyncUnitPair suPair in Configuration.Dependency.SyncUnitPairs)
            {
                // Both halves of a pair are checked on their own, so for a combined in/out pair
                // only the half of the requested direction contributes; there is no Sm check on
                // this path.
                if (suPair.Su1 != null && suPair.Su1.Type == type)
                {
                    foreach (EcDependencyPdo pdo in suPair.Su1.PdoList)
                        GenerateVariablesOfPdo(pdo, varList);
                }
                
                if (suPair.Su2 != null && suPair.Su2.Type == type)
                {
                    foreach (EcDependencyPdo pdo in suPair.Su2.PdoList)
                        GenerateVariablesOfPdo(pdo, varList);
                }
            }

            // Output lists again get the trace variables, and both directions get the matching
            // aliases, in the same order as in the simple layout.
            if (type == EcPdoType.EOutput)
            {
                foreach (EcDependencyTraceVariable traceVar in Configuration.Dependency.TraceVariables)
                {
                    var variable = new Variable
                        {
                            Name = traceVar.Settings.Name,
                            Datatype = traceVar.Settings.DataType,
                            BitLen = traceVar.Settings.BitSize,
                            BitOffs = traceVar.BitOffset
                        };

                    varList.Add(variable);
                }
            }

            foreach (EcDependencySlave slaveDep in Configuration.Dependency.Slaves)
            {
                foreach (EcDependencyVariableAlias alias in slaveDep.AliasList)
                {
                    var isOutput = type == EcPdoType.EOutput;

                    if ((isOutput && alias.Information.IsOutput) || (!isOutput && !alias.Information.IsOutput))
                    {
                        var variable = new Variable
                        {
                            Name = alias.Name,
                            Datatype = alias.Information.DataType,
                            BitLen = alias.Information.BitSize,
                            BitOffs = alias.Offset
                        };

                        varList.Add(variable);
                    }
                }
            }

            return varList;
        }


        /// <summary>
        /// Returns the fallback's size when it was used, otherwise the byte size from
        /// GenerateOffsets plus UpdateCmdOffsets; on this path input and output sizes are always
        /// equal.
        /// </summary>
        public override uint GetImageInByteSize()
        {
            if (_pdiLayoutDefaultUsed)
                return _pdiLayoutDefault.GetImageInByteSize();
            else
                return _imageInByteSize;
        }


        public override uint GetImageOutByteSize()
        {
            if (_pdiLayoutDefaultUsed)
                return _pdiLayoutDefault.GetImageOutByteSize();
            else
                return _imageOutByteSize;
        }


        private void GenerateOffsets()
        {
            // Groups are created first; each ESI sync unit of a group then yields up to two SU
            // pairs, one for each double-buffering half.
            EcDependencyMasterSyncUnit.CreateSyncUnitGroups(Configuration);


            foreach (EcSyncUnitGroup group in Configuration.Dependency.AllSyncUnitGroups)
            {
                var hasLrdLwrSlave = false;
                var syncUnitPairList = new List<EcDependencySyncUnitPair>();
                foreach (EcInfoSyncUnit esiSyncUnit in group.EsiSyncUnits)
                {
                    var slaveCfg = esiSyncUnit.InformationSlave.Configuration;
                    var suIdx = slaveCfg.Information.SyncUnits.IndexOf(esiSyncUnit);

                    slaveCfg.Dependency.GroupInfo = group;


                    // Use LWR for this SU pair ?
                    var useLogCmd = slaveCfg.Settings.UseLrw;
                    // In single-logical-command-per-frame mode, a slave whose information requires
                    // LRD/LWR gets no logical command here, and its presence turns off the merging
                    // of command types below.
                    if (Configuration.Settings.CyclicFrameLayout == EcConfigDeviceSettings.ECyclicFrameLayoutMode.ESingleLogicalCommandPerFrame)
                    {
                        useLogCmd = (!slaveCfg.Information.UseLrdLwr) && slaveCfg.Settings.UseLrw;
                        if (slaveCfg.Information.UseLrdLwr)
                            hasLrdLwrSlave = true;
                    }
                    
                    // Create inital SU pairs.
                    var suIn = EcPdiLayoutDefault.CreateSyncUnit(slaveCfg, slaveCfg.Settings.OutputPdos, true, suIdx);
                    var suOut = EcPdiLayoutDefault.CreateSyncUnit(slaveCfg, slaveCfg.Settings.InputPdos, true, suIdx);
                    // Only a complete in/out pair is joined into one LRW; a one-sided pair still gets
                    // its own LRD or LWR (see EcDependencySyncUnitPair.CommandType).
                    EcPdiLayoutDefault.AddSuPair(syncUnitPairList, suIn, suOut, useLogCmd && suIn != null && suOut != null);


                    // Second of double buffering SU pair
                    suIn = EcPdiLayoutDefault.CreateSyncUnit(slaveCfg, slaveCfg.Settings.OutputPdos, false, suIdx);
                    suOut = EcPdiLayoutDefault.CreateSyncUnit(slaveCfg, slaveCfg.Settings.InputPdos, false, suIdx);
                    // The second double-buffering pair is never joined into a logical command.
                    EcPdiLayoutDefault.AddSuPair(syncUnitPairList, suIn, suOut, false);
                }

                // Example of the merging below: two input-only pairs and one output-only pair give
                // lrdCnt 2 and lwrCnt 1, so all three become ELrw, while two input-only pairs
                // alone become ELrd; pairs without a logical command are neither counted nor
                // changed.
                if (!hasLrdLwrSlave && Configuration.Settings.CyclicFrameLayout == EcConfigDeviceSettings.ECyclicFrameLayoutMode.ESingleLogicalCommandPerFrame)
                {
                    // this is a Single-Command layout:
                    // * when there are only LRWs replace by one LRW
                    // * when there are only LRDs replace by one LRD
                    // * when there are only LWRs replace by one LWR
                    var lrdCnt = 0;
                    var lwrCnt = 0;
                    var lrwCnt = 0;

                    foreach (var val in syncUnitPairList)
                    {
                        if (!val.UseLogicalCommand)
                        {
                            continue;
                        }

                        // A pair with a second half counts as LRW; otherwise the direction of its
                        // only half decides between LRD and LWR.
                        if (val.Su2 != null)
                            lrwCnt++;
                        else if (val.Su1.Type == EcPdoType.EInput)
                            lrdCnt++;
                        else if (val.Su1.Type == EcPdoType.EOutput)
                            lwrCnt++;
                    }

                    foreach (var val in syncUnitPairList)
                    {
                        if (!val.UseLogicalCommand)
                        {
                            continue;
                        }

                        if ((lrdCnt > 0 && lwrCnt > 0) || lrwCnt > 0)
                            val.CommandType = EcProcessDataCommandType.ELrw;
                        else if (lrdCnt > 0)
                            val.CommandType = EcProcessDataCommandType.ELrd;
                        else if (lwrCnt > 0)
                            val.CommandType = EcProcessDataCommandType.ELwr;
                    }
                }

                // Order the SU Pairs.
                var orderedSuPairList = syncUnitPairList
                    .Cast<EcDependencySyncUnitPair>()
                    .OrderBy(suPair => suPair.CommandType)
                    .ThenByDescending(suPair => suPair.SlaveConfig.Dependency.AutoIncrementAddress);

                //  Store the added SU pairs in the order list.
                group.SyncUnitPairs = orderedSuPairList.ToList();

                // The pairs were ordered by command type, then by descending auto-increment
                // address, so with addresses 0, -1, -2 the slaves keep bus order; the ordered list
                // is stored on the group and also appended to the global list that
                // GenerateVariables reads.
                Configuration.Dependency.SyncUnitPairs.AddRange(group.SyncUnitPairs);
            }


            // Only non-pinned groups take part in the automatic offset assignment below.
            var autoGroups = Configuration.Dependency.AllSyncUnitGroups
                .Cast<EcSyncUnitGroup>()
                .Where(grp => !grp.GroupSettings.PinGroup).ToList();

            // Generate offsets in the data.
            UInt32 inOffs = 0;
            // Input and output bits are counted separately; a pair goes to the input side when its
            // first half is EInput, otherwise to the output side.
            UInt32 outOffs = 0;

            foreach (var group in autoGroups)
            {
                foreach (EcDependencySyncUnitPair suPair in group.SyncUnitPairs)
                {
                    // A pair without a first half takes no space in the image.
                    if (suPair.Su1 == null)
                    {
                        continue;
                    }
                    
                    var pdoType = suPair.Su1.Type;
                    var offs = (suPair.Su1.Type == EcPdoType.EInput) ? inOffs : outOffs;
                    var alignMask = EcPdiLayoutDefault.GetAlignMask(Configuration, group, pdoType, suPair);
                    var newOffs = EcPdiUtils.MaskAlignUp(offs, alignMask);
                    // Padding example: with offs 12 and an aligned offset of 16, paddedBits is 4,
                    // the pair starts at bit 16 and the counter moves to 16 plus the pair's
                    // BitLen.
                    var paddedBits = newOffs - offs;

                    if (suPair.Su1.Type == EcPdoType.EInput)
                    {
                        suPair.Offset = inOffs + paddedBits;
                        inOffs += suPair.BitLen + paddedBits;
                    }
                    else
                    {
                        suPair.Offset = outOffs + paddedBits;
                        outOffs += suPair.BitLen + paddedBits;
                    }
                }
            }


            inOffs = EcPdiUtils.ByteAlignUp(inOffs);
            outOffs = EcPdiUtils.ByteAlignUp(outOffs);

            // Both images are rounded to whole bytes and then set to the larger size, e.g. 13
            // input bytes and 6 output bytes give 13 bytes each, which lets every command use one
            // offset for input and output.
            var maxSize = Math.Max(inOffs, outOffs);
            inOffs = maxSize;
            outOffs = maxSize;


            _imageInByteSize = inOffs/8;
            _imageOutByteSize = outOffs/8;
            _autoSyncUnitGroups = autoGroups;
        }


        private void GenerateCyclicCmds(uint cyclicTaskIdx, EcSyncUnitGroup group, ref UInt32 cmdBitoffs, ref UInt32 logBitoffs)
        {
            EcConfigDeviceCyclicTask taskCfg = null;
            // Task configs are chosen by position after sorting on TaskId; an index past the end
            // of the list leaves taskCfg null for the new cyclic task.
            var taskList = Configuration.Settings.CyclicTasks
                .OrderBy(t => t.TaskId).ToList();
                
            if (cyclicTaskIdx < taskList.Count) taskCfg = taskList[(int)cyclicTaskIdx];

            var cyclicTask = new EcDependencyCyclicTask(Configuration, taskCfg);
            Configuration.Dependency.CyclicTasks.Add(cyclicTask);

            // All logical commands of this group go into this one frame; frames are split only
            // later, in Generate.
            EcDependencyFrame curFrame = new EcDependencyFrame();
            cyclicTask.Frames.Add(curFrame);


            // The first cyclic task (Skippable as well) must contain the following commands
            //   - Check the AL state
            //   - Check DC state (Bus shift and SYNC0)
            //   - Maybe mailbox states (if MBOXSTATE FMMUs are supported)
            if (cyclicTaskIdx == 0)
            {
                MakeAdminCommands(curFrame);
            }


            // Generate the logical commands for all SU Pairs in the group
            EcDependencyLogicalCommand curCmd = null;
            var cmdList = new List<EcDependencyLogicalCommand>();
            // Precondition: the group has at least one pair, which Generate ensures by skipping
            // empty groups.
            var curPhysAddr = group.SyncUnitPairs[0].SlaveConfig.Settings.PhysAddr;
            foreach (EcDependencySyncUnitPair suPair in group.SyncUnitPairs)
            {
                if (suPair.Su1 == null)
                {
                    continue;
                }


                // Pairs that do not use a logical command get no command here.
                if (!suPair.UseLogicalCommand)
                {
                    continue;
                }


                bool newcmd = false;
                // Since pairs are ordered by command type, equal types are adjacent and share one
                // command, unless a sync unit requests its own command through SeparateSu.
                if (curCmd == null || suPair.CommandType != curCmd.CommandType || suPair.Su1.Information.SeparateSu == true)
                {
                    newcmd = true;
                }

                if (newcmd)
                {
                    curCmd = new EcDependencyLogicalCommand(suPair.CommandType, suPair.WkcIncrement);
                    cmdList.Add(curCmd);
                }

                curCmd.SyncUnitPairs.Add(suPair);

                // WKC for multiple slaves are incremented by the slaves itself and not by the master.
                if (curPhysAddr != suPair.SlaveConfig.Settings.PhysAddr && !newcmd)
                {
                    // A command starts with its first pair's WkcIncrement; a later pair adds its
                    // increment only when its physical address differs from the previous pair's,
                    // so consecutive pairs of one slave count once.
                    curCmd.WorkingCounter += suPair.WkcIncrement;
                }
                curPhysAddr = suPair.SlaveConfig.Settings.PhysAddr;
            }


            // Generate the bit offsets within the logical 4MB area and create the logical PDU commands
            foreach (EcDependencyLogicalCommand cmd in cmdList)
            {
                if (cmd.SyncUnitPairs.Count == 0)
                {
                    continue;
                }

                // The command length runs from image bit 0 to the end of its last pair: a last
                // pair at offset 64 with 16 bits gives 80.
                var length = cmd.SyncUnitPairs[cmd.SyncUnitPairs.Count - 1].Offset + cmd.SyncUnitPairs[cmd.SyncUnitPairs.Count - 1].BitLen;
                cmd.BitLen = length;


                // Set logical address info
                foreach (EcDependencySyncUnitPair suPair in cmd.SyncUnitPairs)
                {
                    suPair.LogicalAddress.StartAddress = logBitoffs;
                }


                // The PDU command is created while every pair still holds the command's base
                // address; only afterwards is each pair's address moved on by its own image
                // offset.
                var curCmdDep = curFrame.CreateLogicalPduCmd(cmd);


                // Update logical address
                foreach (EcDependencySyncUnitPair suPair in cmd.SyncUnitPairs)
                {
                    suPair.LogicalAddress.StartAddress += suPair.Offset;
                }


                // Attach copy-info referring to all SU Pairs of this command
                EcPdiCopyInfo.PduCmdAttachCopyInfos(Configuration, cmd, curCmdDep);


                // Increment offsets
                logBitoffs += length;
                // The next command starts after this one, with logBitoffs aligned up using mask
                // 0x3FFF.
                logBitoffs = EcPdiUtils.MaskAlignUp(logBitoffs, 0x3FFF);

                cmdBitoffs = cmd.Offset;
                // The command's data offset in the image is its Offset rounded down to a byte;
                // input and output share it because both images have equal size, and cmdBitoffs
                // ends at this command's end for the caller.
                curCmdDep.InputOffs = EcPdiUtils.ByteAlignDown(cmdBitoffs) / 8;
                curCmdDep.OutputOffs = curCmdDep.InputOffs;

                cmdBitoffs += length;
            }
        }


        private void MakeAdminCommands(EcDependencyFrame curFrame)
        {
            EcDependencyEni dep = Configuration.Dependency;

            // Create APRD of AL state of all slaves
            int cnt = dep.Slaves.Count(slave => !slave.Configuration.Information.Invisible);
            // The AL status read counts only visible slaves.
            curFrame.CreateReadAlStatusCmd(cnt);

            // If DC is used, create BRD+NOP+ARMW (and APWR for bus shift and external sync)
            if (dep.FirstDcEnabledSlave != null)
            {
                // DC commands are added only when a DC-enabled slave exists; they address the
                // first such slave by its auto-increment address cast to ushort, so -3 becomes
                // 0xFFFD in the default unchecked context.
                var busShift = Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeBusShift;
                var extSync = Configuration.Settings.Dc.DcMode == EcConfigDeviceDcSettings.EDcMode.EDcModeExternalSync;

                // Read DC status register
                curFrame.CreateDcNopCmd();

                // Write shadow system time to reset SYNC0 pulse generation
                curFrame.CreateDcArmwCmd((ushort)dep.FirstDcEnabledSlave.AutoIncrementAddress, DcSystemTimeBytelen);

                if (busShift)
                { 
                    // Write shadow system time ths shift shadow cycle start time shadow register
                    curFrame.CreateDcApwrCmd((ushort)dep.FirstDcEnabledSlave.AutoIncrementAddress, DcSystemTimeBytelen);
                }

                // External sync adds a second APWR and a read of the external flag, using address
                // 0 when there is no external sync slave.
                if (extSync)
                {
                    // Create shadow cycle start time 0 (see ExtSync application note)
                    curFrame.CreateDcApwrCmd((ushort)dep.FirstDcEnabledSlave.AutoIncrementAddress, DcSystemTimeBytelen);

                    // Read flag of last vDC FB
                    curFrame.CreateExternalFlag((UInt16)(dep.ExternalSyncSlave != null ? dep.ExternalSyncSlave.AutoIncrementAddress : 0));
                }
            }


            // Create LWR of mailbox states
            UInt32 mbStateBitCnt = 0;
            // The mailbox-state bits are counted again from the FMMUs, by the same rule as in
            // Generate.
            foreach (EcConfigSlave slave in Configuration.Slaves)
            {
                if (EcInfoFmmu.LookupFirstOf(slave.Information.Fmmus, EcFmmuType.EMboxstate) != -1)
                {
                    mbStateBitCnt++;
                }
            }

            if (mbStateBitCnt != 0)
            {
                // One bit per slave, padded to bytes or, with WordAlignEthercatDatagrams, to
                // words: 10 slaves give 16 bits (2 bytes), and 17 slaves give 3 bytes with byte
                // padding.
                var size = (Configuration.Settings.WordAlignEthercatDatagrams) ? EcPdiUtils.WordAlignUp(mbStateBitCnt) : EcPdiUtils.ByteAlignUp(mbStateBitCnt);
                size = size / 8;

                curFrame.CreateMboxstateCmd(size);
            }
        }


        /// <summary>
        /// Gives every non-logical command in every frame its image offset, packed one after
        /// another from the byte-aligned cmdBitoffs, and grows both image sizes by its data length;
        /// a 2-byte command at bit 160 gets offset 20, moves cmdBitoffs to 176 and adds 2 bytes to
        /// each size.
        /// </summary>
        private void UpdateCmdOffsets(UInt32 cmdBitoffs)
        {
            // Update all rest commands
            foreach (EcDependencyCyclicTask cyclicTask in Configuration.Dependency.CyclicTasks)
            {
                foreach (var curFrame in cyclicTask.Frames)
                {
                    foreach (var cmd in curFrame.Commands)
                    {
                        // Skip logical PDU commands - the CMD-offsets have been set allready
                        if (cmd.CmdId == ECmdId.EPdLogical)
                        {
                            continue;
                        }

                        var length = cmd.DataLength * 8;

                        cmd.InputOffs = EcPdiUtils.ByteAlignDown(cmdBitoffs) / 8;
                        cmd.OutputOffs = cmd.InputOffs;
                         
                        cmdBitoffs += length;

                        _imageInByteSize += length / 8;
                        _imageOutByteSize = _imageInByteSize;
                    }
                }
            }
        }


        /// <summary>
        /// Requires a final rebuild, the default layout setting, at most one cyclic task and one
        /// master sync unit, no slave-to-slave copy links at device or slave level, no group member
        /// counts, and at most 1498 bytes of used process data per direction; a failed check makes
        /// Generate use the default layout.
        /// </summary>
        private bool IsSupported()
        {

            if (!Configuration.IsFinalRebuild)
            {
                return false;
            }

            if (Configuration.Settings.ProcessImageLayout != EcConfigDeviceSettings.EProcessImageLayout.EDefaultLayout)
            {
                return false;
            }

            if (Configuration.Settings.CyclicTasks.Count > 1)
            {
                return false;
            }

            if (Configuration.SlaveToSlaveCopyLinks.Count > 0)
            {
                return false;
            }

            if (Configuration.Settings.MasterSyncUnits.Count > 1)
            {
                return false;
            }

            if (Configuration.Slaves.Any(s => s.Settings.SlaveToSlaveCopyLinks.Count > 0))
            {
                return false;
            }

            if (Configuration.Slaves.Any(s => s.Settings.GroupSettings.GroupMemberCnt != 0))
            {
                return false;
            }

            uint processImageInBits = 0;
            uint processImageOutBits = 0;
            
            foreach (EcConfigSlave slave in Configuration.Slaves)
            {
                foreach (EcInfoPdo pdo in slave.Settings.InputPdos)
                {
                    // Unused PDOs...
                    if (!pdo.Sm.HasValue)
                    {
                        continue;
                    }
                        
                    processImageInBits += pdo.BitLen;
                }

                foreach (EcInfoPdo pdo in slave.Settings.OutputPdos)
                {
                    // Unused PDOs...
                    if (!pdo.Sm.HasValue)
                    {
                        continue;
                    }

                    processImageOutBits += pdo.BitLen;
                }
            }

            // Only used PDOs (Sm set) are summed, and bits become bytes by integer division: 12000
            // bits give 1500 bytes and are rejected, while 11990 bits give 1498 bytes and pass.
            var inByte = processImageInBits / 8;
            var outByte = processImageOutBits / 8;

            // Actual frame length check is not considering additional overhead like AL status, DC etc!.
            if (inByte > 1498 || outByte > 1498)
            {
                return false;
            }

            return true;
        }
    }
}
