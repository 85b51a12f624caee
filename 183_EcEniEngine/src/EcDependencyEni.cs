/*
 * Builds the master-side dependency model from which an EtherCAT configuration XML is written.
 * Update walks the configured slaves in order and assigns auto-increment addresses, group numbers
 * and virtual mailbox-state addresses, then picks the DC reference clock. It then creates a fresh
 * process image, hands it to every slave, and post-processes working counters, copy links and sync
 * units before sizing the master's mailbox-state and EoE sections. The command builders each
 * append one command to a given frame and read state that Update sets, such as Slaves and
 * FirstDcEnabledSlave. GenerateXml writes the Config element and needs Update to have run, since
 * it reads ProcessImage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Diagnostics;

using DraneZa;

namespace EcEniEngine
{
    internal class EcDependencyEni
    {
        /// <summary>
        /// Group number for slaves that belong to no group; NormalizeGroupHeads numbers real groups
        /// from 1 upward, so they never collide with it.
        /// </summary>
        public const uint DefaultGroupNo = 0;

        public EcConfigDevice          Configuration   { get; set; }
        public EcDependencyMaster      Master          { get; set; }          
        public List<EcDependencySlave> Slaves          { get; set; }    
        public EcDependencyProcessImage ProcessImage   { get; set; }
        public EcDependencySlave       FirstDcEnabledSlave { get; set; }
        public List<EcDependencyTraceVariable> TraceVariables { get; set; }

        /// <summary>
        /// Members of the current group still waiting for a number, counting the head itself; reset
        /// together with _currentGrpNo at the start of each Update.
        /// </summary>
        private uint _grpMembersLeft;
        /// <summary>
        /// Number of the most recently opened group; stays 0 until the first group head is met.
        /// </summary>
        private uint _currentGrpNo;
        
        /// <summary>
        /// Copy infos whose destination offset is still relative to the destination slave, keyed by
        /// that slave's physical address. PduCmdAttachCopyInfos adds entries and PatchCopyLinks
        /// shifts them; the same objects also sit in the commands' CopyInfos lists, so the shift
        /// reaches the commands too.
        /// </summary>
        private readonly Dictionary<uint, List<EcDependencyCopyInfo>> _copyLinkPatchTable = new Dictionary<uint, List<EcDependencyCopyInfo>>();

        /// <summary>
        /// Only the master and the empty lists are built here; ProcessImage and FirstDcEnabledSlave
        /// stay null until Update runs.
        /// </summary>
        public EcDependencyEni(EcConfigDevice cfg)
        {
            Configuration = cfg;
            Master = new EcDependencyMaster(Configuration);
            Slaves = new List<EcDependencySlave>();
            TraceVariables = new List<EcDependencyTraceVariable>();
        }
        /// <summary>
        /// Turns a bit offset into a byte offset: the ByteAlignDown result is divided by 8, and 10
        /// more bytes are subtracted when the settings report the protocol-header and VLAN-tag
        /// layout features. The result feeds both InputOffs and OutputOffs of the process-data
        /// commands.
        /// </summary>
        private uint GetByteOffset(uint offset)
        {
            return (EcDependencyProcessImage.ByteAlignDown(offset) / 8) 
                - (uint)(Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EWithProtocolHeaders | EcConfigDeviceSettings.EProcessImageLayout.EWithVlanTag) ?  10 : 0);
        }

        /// <summary>
        /// NOP to auto-increment position 0 with a 4-byte payload; unlike the ARMW and APWR
        /// builders it does not depend on FirstDcEnabledSlave.
        /// </summary>
        public void CreateDcNopCmd(EcDependencyFrame frame)
        {
            var cmd = new EcDependencyCommand
            {
                State = new List<EcStateType>
                {
                    EcStateType.EPreop,                    
                    EcStateType.ESafeop,
                    EcStateType.EOp,
                },
                Comment = "DC; NOP; Receive Time Port 1 Register",
                Cmd = EcCommandType.ENop,
                Adp = 0,
                Ado = 0x0900,
                DataLength = 4,
                CmdId = ECmdId.EDcRecvTime
            };
            frame.Commands.AddCmd(cmd);
        }
        /// <summary>
        /// Requires UpdateDc to have set FirstDcEnabledSlave; with no DC-enabled slave the property
        /// access throws. No DataLength is set here.
        /// </summary>
        public void CreateDcArmwCmd(EcDependencyFrame frame)
        {
            var cmd = new EcDependencyCommand
            {
                State = new List<EcStateType>
                {
                    EcStateType.EPreop,                    
                    EcStateType.ESafeop,
                    EcStateType.EOp,
                },
                Comment = "DC; ARMW; System Time Register",
                Cmd = EcCommandType.EArmw,
                Adp = (uint)(ushort)FirstDcEnabledSlave.AutoIncrementAddress,
                Ado = 0x0910,
                CmdId = ECmdId.EDcSystemTime1
            };	
            frame.Commands.AddCmd(cmd);
        }
        /// <summary>
        /// Targets the same slave and register as CreateDcArmwCmd and has the same
        /// FirstDcEnabledSlave precondition, but is issued as APWR under a different CmdId.
        /// </summary>
        public void CreateDcApwrCmd(EcDependencyFrame frame)
        {
            var cmd = new EcDependencyCommand
            {
                State = new List<EcStateType>
                { 
                    EcStateType.EPreop,
                    EcStateType.ESafeop,
                    EcStateType.EOp,
                },
                Comment = "DC; APWR; System Time Register (Bus-Shift)",
                Cmd = EcCommandType.EApwr,
                Adp = (uint)(ushort)FirstDcEnabledSlave.AutoIncrementAddress,
                Ado = 0x0910,
                CmdId = ECmdId.EDcSystemTime2
            };
            frame.Commands.AddCmd(cmd);
        }
        public void CreateExternalFlag(EcDependencyFrame frame)
        { 
            var cmd = new EcDependencyCommand
            {
                State = new List<EcStateType>
                {
                     EcStateType.EPreop,                    
                     EcStateType.ESafeop,
                     EcStateType.EOp,
                },
                Comment = "DC; NOP; System Time Register (External-Shift)",
                Cmd = EcCommandType.ENop,
                Ado = 0x0950,
                CmdId = ECmdId.EDcSystemTime2
            };
            // Every slave is checked and the last match wins; if none matches, Adp keeps its
            // default value. Slaves is filled by Update, so this must run after it.
            foreach (var slave in Slaves) 
            {
                if(slave.Configuration.Settings.PhysAddr == Configuration.Settings.Dc.ExternalSyncSlaveAddress)
                {
                    cmd.Adp = (uint)(ushort)slave.AutoIncrementAddress;
                }
            }

            frame.Commands.AddCmd(cmd);

        }
        public void CreateDcBrdCmd(EcDependencyFrame frame)
        {
            // Adds nothing unless a DC reference clock was found and sync-window monitoring is on;
            // the command then runs only in SafeOp and Op.
            if(FirstDcEnabledSlave != null && Configuration.Settings.Dc.SyncWindowMonitoring)
            {
                var cmd = new EcDependencyCommand
                {
                    State = new List<EcStateType>
                    {                        
                        EcStateType.ESafeop,
                        EcStateType.EOp,
                    },
                    Comment = "DC; BRD; System Time Difference Register (Sync-Window-Monitoring)",
                    Cmd = EcCommandType.EBrd,
                    Adp = 0x0,
                    Ado = 0x092C,
                    DataLength = 4,
                    CmdId = ECmdId.EDcSystemTimeDifference
                };
                frame.Commands.AddCmd(cmd);
            }
        }

        public void CreateMboxstateCmd(EcDependencyFrame frame)
        {
            var cmd = new EcDependencyCommand
            {
                State = new List<EcStateType>
                {
                    EcStateType.EPreop,                    
                    EcStateType.ESafeop,
                    EcStateType.EOp,
                },
                Comment = "MISC; LRD; Poll Mailbox State",
                Cmd = EcCommandType.ELrd,
                Addr = 0x09000000, // Targets virtual Read-Address (0x0900). May be overwritten later to not use VirtualMailboxState.
                CmdId = ECmdId.EMboxState
            };
            frame.Commands.AddCmd(cmd);
        }

        /// <summary>
        /// Reads Slaves when called, so it must run after Update has filled the list. Example: five
        /// slaves, one of them invisible, give Cnt 4.
        /// </summary>
        public void CreateReadAlStatusCmd(EcDependencyFrame frame)
        {
            var cmd = new EcDependencyCommand
            {
                State = new List<EcStateType>
                {                    
                    EcStateType.EPreop,                    
                    EcStateType.ESafeop,
                    EcStateType.EOp,
                },
                Comment = "MISC; BRD; AL Status Register",
                Cmd = EcCommandType.EBrd,
                Adp = 0,
                Ado = 0x0130,
                DataLength = 2,
                CmdId = ECmdId.EAlStatus,
                // Only visible slaves are communicating.                
                Cnt = Slaves.Where(slave => !slave.Configuration.Information.Invisible).Count()
            };
            frame.Commands.AddCmd(cmd);
        }

        /// <summary>
        /// The payload size comes entirely from the caller, Cnt is fixed at 0 and the register
        /// offset is not derived from any slave.
        /// </summary>
        public void CreateTraceDataCmd(EcDependencyFrame frame, uint traceDataByteLen)
        {
            var cmd = new EcDependencyCommand
            {
                State = new List<EcStateType>
                {                    
                    EcStateType.EPreop,                    
                    EcStateType.ESafeop,
                    EcStateType.EOp,
                },
                Comment = "PD; NOP; Trace Data",
                Cmd = EcCommandType.ENop,
                Adp = 0x0,
                Ado = 0x4154,
                DataLength = traceDataByteLen,
                Cnt = 0,
                CmdId = ECmdId.ETraceData
            };
            frame.Commands.AddCmd(cmd);
        }


        /// <summary>
        /// Adds the offset of the destination slave's LWR or LRW sync unit pair to each copy info
        /// registered for that slave. Example: a link with DstBitOffs 4 to a slave whose LWR pair
        /// has Offset 800 ends at 804. Slaves with no entry in the table are skipped.
        /// </summary>
        private void PatchCopyLinks()
        {
            foreach(var su in ProcessImage.SyncUnitPairs.Where(su => su.CommandType == EcProcessDataCommandType.ELwr || su.CommandType == EcProcessDataCommandType.ELrw))
            {                
                var targetSlaveAddress = su.SlaveConfig.Settings.PhysAddr;
                List<EcDependencyCopyInfo> copyInfos;

                if(_copyLinkPatchTable.TryGetValue(targetSlaveAddress, out copyInfos))
                {
                    foreach(var ci in copyInfos)
                    {
                        ci.DstBitOffs += su.Offset;
                    }
                }
            }
        }

        /// <summary>
        /// Sorts every command's copy infos by source offset, then fuses neighbours that are
        /// contiguous in both source and destination. Example: {Src 0, Dst 16, Size 8} and {Src 8,
        /// Dst 24, Size 4} become {Src 0, Dst 16, Size 12}. Update runs it after PatchCopyLinks, so
        /// the destination offsets compared already include the destination sync unit offset.
        /// </summary>
        private void MergeCopyInfos()
        {
            foreach(var cyclicTask in ProcessImage.CyclicTasks)
            {
                foreach(var frame in cyclicTask.Frames)
                {
                    foreach(var cmd in frame.Commands)
                    {
                        // OrderBy yields a new list, so each command's CopyInfos is replaced
                        // rather than sorted in place.
                        cmd.CopyInfos = cmd.CopyInfos.OrderBy(ci => (int)ci.SrcBitOffs).ToList();
                    
                        for(var i = 0; i < cmd.CopyInfos.Count; i++)
                        {                    
                            if(i+1 < cmd.CopyInfos.Count)
                            {
                                var curr = cmd.CopyInfos[i];
                                var next = cmd.CopyInfos[i+1];
                                if(curr.SrcBitOffs + curr.BitSize == next.SrcBitOffs && curr.DstBitOffs + curr.BitSize == next.DstBitOffs)
                                {
                                    curr.BitSize += next.BitSize;
                                    cmd.CopyInfos.RemoveAt(i+1);
                                    // Stepping back makes the loop's increment land on the same
                                    // index again, so a run of three contiguous entries collapses
                                    // into one.
                                    i--; // repeat merge check for combined copyInfo.
                                }                        
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only LRD and LRW commands get copy infos. For each slave-to-slave link of each sync unit
        /// pair, the source offset is made absolute by adding the pair's Offset, while the
        /// destination offset stays relative and is registered under the destination's physical
        /// address for PatchCopyLinks.
        /// </summary>
        private void PduCmdAttachCopyInfos(EcDependencyLogicalCommand lcmd, EcDependencyCommand cmd)
        {
            if(cmd.Cmd != EcCommandType.ELrd && cmd.Cmd != EcCommandType.ELrw)
                return;
                        
            foreach(var su in lcmd.SyncUnitPairs)
            {
                foreach(var slaveToSlaveLink in su.SlaveConfig.Settings.SlaveToSlaveCopyLinks)
                {
                    var copyInfo = new EcDependencyCopyInfo
                    {
                        BitSize = slaveToSlaveLink.BitSize,
                        SrcBitOffs = (su.Offset + slaveToSlaveLink.SrcBitOffs),
                        DstBitOffs = (slaveToSlaveLink.DstBitOffs)
                    };
                    cmd.CopyInfos.Add(copyInfo);

                    // The list for a destination address is created on first use; several links to
                    // one destination share it.
                    if(!_copyLinkPatchTable.ContainsKey(slaveToSlaveLink.DstSlavePhysAddr))
                    {
                        _copyLinkPatchTable[slaveToSlaveLink.DstSlavePhysAddr] = new List<EcDependencyCopyInfo>();
                    }

                    _copyLinkPatchTable[slaveToSlaveLink.DstSlavePhysAddr].Add(copyInfo);
                }
            }
        }

        /// <summary>
        /// A null logical command adds nothing. Otherwise the command carries all of lcmd's sync
        /// unit pairs and runs only in SafeOp and Op.
        /// </summary>
        internal void CreateLogicalPduCmd(EcDependencyFrame frame, EcDependencyLogicalCommand lcmd)
        {
            if(lcmd == null)
                return;

            var lAddress = lcmd.LogicalAddress;
            var cmd = new EcDependencyCommand() 
                {
                    SuPairs = new List<EcDependencySyncUnitPair>(),
                    State = new List<EcStateType>
                    {
                        EcStateType.ESafeop,
                        EcStateType.EOp,
                    }
                };
            
            cmd.SuPairs.AddRange(lcmd.SyncUnitPairs);
            
            // A command type outside these three leaves Cmd at its default.
            switch(lcmd.CommandType)
            {
            case EcProcessDataCommandType.ELrw:
                cmd.Cmd = EcCommandType.ELrw;
                break;
            case EcProcessDataCommandType.ELrd:
                cmd.Cmd = EcCommandType.ELrd;
                break;
            case EcProcessDataCommandType.ELwr:
                cmd.Cmd = EcCommandType.ELwr;
                break;
            }

            cmd.Comment = "PD; " + EcCommandTypeHelper.GetName(cmd.Cmd)+ ";";
            // The logical start address is in bits; dividing by 8 gives bytes, e.g. bit address
            // 256 becomes byte address 32.
            cmd.Addr = (uint)(lAddress.StartAddress / 8);
            cmd.DataLength = EcDependencyProcessImage.ByteAlignUp(lcmd.BitLen) / 8;
            cmd.Cnt = (int)lcmd.WorkingCounter;
            cmd.InputOffs = GetByteOffset(lcmd.Offset);
            cmd.OutputOffs = cmd.InputOffs;
            cmd.CmdId = ECmdId.EPdLogical;

            // Copy infos are attached before the command is added, and their patch-table entries
            // only take effect if PatchCopyLinks runs afterwards.
            PduCmdAttachCopyInfos(lcmd, cmd);

            frame.Commands.AddCmd(cmd);            
        }

        /// <summary>
        /// Builds one fixed-address command for a single sync unit pair and uses only Su1. Nothing
        /// is added when Su1 has no PDOs, or when its first PDO has no sync manager index or one
        /// beyond the slave's sync manager list.
        /// </summary>
        internal void CreateFixedPduCmd(EcDependencyFrame frame, EcDependencySyncUnitPair suPair)
        {
            var cmd = new EcDependencyCommand() 
                {
                    SuPairs = new List<EcDependencySyncUnitPair>(){ suPair },
                    State = new List<EcStateType>
                    {
                        EcStateType.ESafeop,
                        EcStateType.EOp,
                    }
                };

            var su = suPair.Su1;
            var firstPdo = su.PdoList.FirstOrDefault();
            if(firstPdo == null)
                return;
            
            if(!firstPdo.Information.Sm.HasValue || firstPdo.Information.Sm >= su.SlaveConfig.Information.SyncManagers.Count)
                return;       
            
            // The first PDO's sync manager decides which register the command addresses.
            uint address = su.SlaveConfig.Information.SyncManagers[(int)firstPdo.Information.Sm].StartAddress;

            // Output sync units are written with FPWR; every other type is read with FPRD.
            cmd.Cmd = su.Type == EcPdoType.EOutput ? EcCommandType.EFpwr : EcCommandType.EFprd;
            cmd.Comment = "PD, " + EcCommandTypeHelper.GetName(cmd.Cmd)+ ";";
            cmd.Adp = su.SlaveConfig.Settings.PhysAddr;
            cmd.Ado = address;
            cmd.DataLength = EcDependencyProcessImage.ByteAlignUp(su.BitLen) / 8;
            // Cnt is 1 because exactly one slave is addressed, by its physical address.
            cmd.Cnt = 1;
            cmd.InputOffs = GetByteOffset(su.Offset);
            cmd.OutputOffs = cmd.InputOffs;
            cmd.CmdId = ECmdId.EPdFixed;

            frame.Commands.AddCmd(cmd);            
        }

        /// <summary>
        /// Assigns group numbers in topology order. A slave with GroupMemberCnt above 0 opens a new
        /// group of that many slaves, itself included. Example: counts 3, 0, 0, 0 give group
        /// numbers 1, 1, 1 and then DefaultGroupNo 0, since the remaining count has reached zero.
        /// </summary>
        private void NormalizeGroupHeads(EcDependencySlave depSlave)
        {
            var grpCnt = depSlave.Configuration.Settings.GroupSettings.GroupMemberCnt;

            if(grpCnt > 0)
            {
                // Group heads may not overlap; if the DebugAssert call returns true, the method
                // returns and this slave's GroupNo is left untouched.
                if(DraneZa.Logger.InternalError.DebugAssert(_grpMembersLeft == 0, null))
                    return;

                ++_currentGrpNo;
                _grpMembersLeft = grpCnt;
            }

            depSlave.GroupNo = (_grpMembersLeft == 0) ? DefaultGroupNo : _currentGrpNo;

            // Count down remaining group devices
            if(_grpMembersLeft > 0)
            {
                --_grpMembersLeft;
            }        
        }

        /// <summary>
        /// Must run before GenerateXml and the DC command builders; each call rebuilds the slave
        /// list, addresses, group numbers, patch table and process image.
        /// </summary>
        public void Update()
        {
            var cfg = Configuration;
            
            //
            // Update master parameters in ENI (concerning mailbox, DC)
            //
            if(Master != null)
            {
                Master.Update();
            }

            //
            // Gather dependency information from slaves
            //
            Slaves.Clear();
            _copyLinkPatchTable.Clear();

            // Counts down from 0, so visible slaves get 0, -1, -2 and so on in bus order;
            // invisible slaves are skipped and use up no address. Example: visible, invisible,
            // visible gives 0, unchanged, -1.
            var currentAdp = 0;
            var vMbxStateStart = 0u; // Virtual Start of Read Address.
            // Counts slaves with a mailbox-state FMMU; it sizes the process image allocation and
            // Master.MailboxStates.
            var mboxCount = 0u;
            // Counts slaves with an EoE virtual switch port; each one adds a port and 20 frames to
            // the master's EoE section.
            var eoeCount = 0u;
            
            FirstDcEnabledSlave = null;
            _grpMembersLeft = 0;
            _currentGrpNo = 0;

            foreach (var slaveCfg in cfg.Slaves)
            {
                var depSlave = slaveCfg.Dependency;
                // Need mailbox polling ?
                if (EcInfoFmmu.LookupFirstOf(slaveCfg.Information.Fmmus, EcFmmuType.EMboxstate) != -1)
                {
                    mboxCount++;
                }

                NormalizeGroupHeads(depSlave);

                if (slaveCfg.Information.MailboxSupported && slaveCfg.Information.Mailbox.EoE != null && slaveCfg.Information.Mailbox.EoE.VirtualSwitchPortEnabled)
                {
                    eoeCount++;
                }

                if (!depSlave.Configuration.Information.Invisible)
                {
                    depSlave.AutoIncrementAddress = currentAdp--;
                }
                // This first slave update runs before any process image exists; UpdateWithPdi
                // follows once the image is allocated and assigned.
                depSlave.UpdateNoPdi();

                if (depSlave.Configuration.Information.MailboxSupported)
                {
                    // In virtual mode, mailbox slaves get consecutive StatusBitAddr values 0, 1, 2
                    // in bus order; in any other mode the value is cleared, so the Recv element
                    // omits it.
                    if (depSlave.Configuration.Settings.MailboxStateMode == EcMboxStateModeType.EVirtual)
                    {
                        // Each slave has two SyncManagers in MBOX state, so assign new virtual address only for each second one
                        depSlave.Configuration.Dependency.Mailbox.Recv.StatusBitAddr = vMbxStateStart++;
                    }
                    else
                    {
                        depSlave.Configuration.Dependency.Mailbox.Recv.StatusBitAddr = null;
                    }
                }

                Slaves.Add(depSlave);
            }

            // UpdateDc needs the finished Slaves list and sets FirstDcEnabledSlave before the
            // process image is built.
            UpdateDc();

            //
            // Generate process image
            //
            ProcessImage = EcDependencyProcessImage.CreateImage(cfg);
            var processImage = ProcessImage;
            processImage.Allocate(mboxCount);

            //
            // Distribute process image back to slaves
            //
            foreach (var slave in Slaves)
            {
                // Each slave gets the new image before UpdateWithPdi, and this loop only starts
                // after every slave has been through the first loop.
                slave.ProcessImage = processImage;
                slave.UpdateWithPdi();
            }

            // Working-counter recalculation, copy-link patching, merging and sync unit patching
            // run only after every slave has its PDI data, in this order.
            processImage.RecalcWkc();
            PatchCopyLinks();
            MergeCopyInfos();
            EcDependencyMasterSyncUnit.PatchSyncUnitsOfPdos(processImage);

            //
            // Create Mailbox Polling Commands when slaves require polling, or disable
            //
            if (mboxCount > 0)
            {
                if (Master.MailboxStates == null)
                {
                    Master.MailboxStates = new EcDependencyMailboxStates();
                }
                Master.MailboxStates.Count = mboxCount;
                // Same address that the mailbox polling command from CreateMboxstateCmd reads.
                Master.MailboxStates.StartAddr = 0x09000000;
            }
            else
            {
                // Without any mailbox-state slave the section is dropped, so a value left from an
                // earlier Update does not remain.
                Master.MailboxStates = null;
            }

            //
            // Are there EoE interrupt enabled devices
            //
            if (eoeCount > 0)
            {
                if (Master.EoE == null)
                {
                    Master.EoE = new EcDependencyEoE();
                }
                // Init is called on each Update, and the per-slave increments are added to
                // whatever it leaves. Example: three EoE slaves add 3 ports and 60 frames.
                Master.EoE.Init();
                Master.EoE.MaxPorts += eoeCount;
                Master.EoE.MaxFrames += 20 * eoeCount;
            }
            else
            {
                Master.EoE = null;
            }                         
        }

        /// <summary>
        /// Makes the first slave in Slaves order with an enabled DC the reference clock and stores
        /// it in FirstDcEnabledSlave; later DC-enabled slaves are not marked. When the master lacks
        /// DC support, the slave is still marked, an error is reported and the scan stops.
        /// Otherwise a warning is reported when the slave's MDP feature is not disabled and it has
        /// DC-operation-mode-dependent PDOs.
        /// </summary>
        private void UpdateDc()
        {
            // Enable the first DC-Enabled Slave found in the topology (bus-line)
            var foundDcEnabledSlave = false;
            foreach (var slave in Slaves)
            {
                if (!foundDcEnabledSlave && slave.Dc != null && slave.Dc.DcEnabled())
                {
                    slave.Dc.ReferenceClock = true;
                    foundDcEnabledSlave = true;
                    FirstDcEnabledSlave = slave;
                    if (!Configuration.Settings.Dc.DcSupported)
                    {
                        Configuration.EniEngine.Notify(EcEniEngineCode.EErrMasterHasNoDcSupport, slave.Configuration.Settings.CustomName);
                        return;
                    }
                    if (!slave.Configuration.Settings.IsMdpFeatureDisabled())
                    {
                        if(slave.Configuration.Dependency.DcOperationModeDependentPdos)
                            Configuration.EniEngine.Notify(EcEniEngineCode.EWrnDcOversamplingNotSupported, slave.Configuration.Settings.CustomName);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the document start, a creator comment that includes the assembly version only
        /// when enabled, the EtherCATConfig root with its schema location, and a Config element
        /// with master, slaves in bus order, cyclic tasks and process image, in that order. Reads
        /// ProcessImage, so Update must have run.
        /// </summary>
        public void GenerateXml(XmlWriter writer)
        {
            writer.WriteStartDocument();
            writer.WriteComment(EcEniEngineDefaults.WriteVersionStringToEni
                ? string.Format(" Created with EniEngine {0} ", EcEniEngineDefaults.AssemblyVersionString)
                : " Created with EniEngine ");
            writer.WriteStartElement("EtherCATConfig");
            writer.WriteAttributeString("xsi", "noNamespaceSchemaLocation","http://www.w3.org/2001/XMLSchema-instance","EtherCATConfig.xsd");
            writer.WriteAttributeString("Version", "1.3");

            writer.WriteStartElement("Config");
            Master.GenerateXml(writer);
            foreach(var s in Slaves)
            {
                s.GenerateXml(writer);
            }

            foreach(var t in ProcessImage.CyclicTasks)
            {
                t.GenerateXml(writer);
            }

            ProcessImage.GenerateXml(writer);
            writer.WriteEndElement(); // Config            
        }

    }
}
