/*
 * Builds the ordered list of EtherCAT commands for one frame: each Create method fills one
 * EcDependencyCommand with a fixed register offset or caller-supplied address, a command type and
 * the master states it is used in, then appends it to Commands. Because every method appends
 * exactly one command, the order of the frame's commands is the order in which callers invoke
 * these methods. The DC and miscellaneous commands use fixed offsets. The process data commands
 * take their addresses, lengths and sync unit pairs from callers, and the logical variant converts
 * bit addresses into byte addresses.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace EcEniEngine.EniGenerator
{
    internal class EcDependencyFrame
    {
        /// <summary>
        /// Insertion order is the frame order; nothing here sorts or removes commands.
        /// </summary>
        public List<EcDependencyCommand> Commands { get; set;}

        public EcDependencyFrame()
        {
            this.Commands = new List<EcDependencyCommand>();
        }

        public void CreateDcNopCmd()
        {
            // Addressed with Adp 0 and a 4-byte length. Cnt is left null, so no working counter is
            // recorded for this command.
            EcDependencyCommand cmdDcRecvTimes = new EcDependencyCommand()
            {
                State=new List<EcStateType>() { EcStateType.EPreop, EcStateType.ESafeop, EcStateType.EOp },
                Comment="DC; NOP; Receive Time Port 1 Register",
                Cmd=EcCommandType.ENop,
                Adp=0x0000,
                Ado=0x900,
                DataLength=4,
                CmdId = ECmdId.EDcRecvTime
            };
            this.Commands.Add(cmdDcRecvTimes);
        }

        public void CreateDcArmwCmd(ushort address, uint length)
        {
            // The caller chooses both the target Adp and the data length. The CmdId EDcSystemTime1
            // separates this ARMW command from the APWR one, which uses EDcSystemTime2.
            EcDependencyCommand cmdDcSystemTimes =
                new EcDependencyCommand()
                {
                    State = new List<EcStateType>() { EcStateType.EPreop, EcStateType.ESafeop, EcStateType.EOp },
                    Comment="DC; ARMW; System Time Register",
                    Cmd=EcCommandType.EArmw,
                    Adp=address,
                    Ado=0x910,
                    DataLength=length,
                    CmdId = ECmdId.EDcSystemTime1
                };
            this.Commands.Add(cmdDcSystemTimes);
        }

        public void CreateDcApwrCmd(ushort address, uint length)
        {
            EcDependencyCommand cmdDcSystemTimes =
                new EcDependencyCommand()
                {
                    State = new List<EcStateType>() { EcStateType.EPreop, EcStateType.ESafeop, EcStateType.EOp },
                    Comment="DC; APWR; System Time Register (Bus-Shift)",
                    Cmd=EcCommandType.EApwr,
                    Adp=address,
                    Ado=0x910,
                    DataLength=length,
                    CmdId = ECmdId.EDcSystemTime2
                };
            this.Commands.Add(cmdDcSystemTimes);
        }

        /// <summary>
        /// DataLength is not set, so it stays 0. The command shares CmdId EDcSystemTime2 with the
        /// APWR command built by CreateDcApwrCmd.
        /// </summary>
        public void CreateExternalFlag(ushort address)
        {
            EcDependencyCommand cmdDcSystemTimes =
                new EcDependencyCommand()
                {
                    State = new List<EcStateType>() { EcStateType.EPreop, EcStateType.ESafeop, EcStateType.EOp },
                    Comment="DC; NOP; System Time Register (External-Shift)",
                    Cmd=EcCommandType.ENop,
                    Adp=address,
                    Ado=0x950,
                    CmdId = ECmdId.EDcSystemTime2
                };
            this.Commands.Add(cmdDcSystemTimes);
        }

        public void CreateDcBrdCmd()
        {
            // Unlike the other DC commands, this one is limited to SAFEOP and OP and leaves out
            // PREOP.
            EcDependencyCommand cmdDcSystemTimesDiff =
                new EcDependencyCommand()
                {
                    State = new List<EcStateType>() { EcStateType.ESafeop, EcStateType.EOp },
                    Comment="DC; BRD; System Time Difference Register (Sync-Window-Monitoring)",
                    Cmd=EcCommandType.EBrd,
                    Adp=0,
                    Ado=0x92C,
                    DataLength=4,
                    CmdId = ECmdId.EDcSystemTimeDifference
                };
            this.Commands.Add(cmdDcSystemTimesDiff);
        }

        public void CreateMboxstateCmd(uint length)
        {
             // Commands
            // MISC; LRD; Poll Mailbox State
            EcDependencyCommand cmdPollMailboxState = new EcDependencyCommand()
            {
                State=new List<EcStateType>() { EcStateType.EPreop, EcStateType.ESafeop, EcStateType.EOp },
                Comment="MISC; LRD; Poll Mailbox State",
                Cmd=EcCommandType.ELrd,
                Addr=0x9000000,
                DataLength=length,
                CmdId = ECmdId.EMboxState
            };
           
            this.Commands.Add(cmdPollMailboxState);
        }

        public void CreateReadAlStatusCmd(int slaves)
        {
            // Commands
            // MISC; BRD; AL Status Register
            EcDependencyCommand cmdAlStatus2 = new EcDependencyCommand
            {
                State=new List<EcStateType>() { EcStateType.EPreop, EcStateType.ESafeop, EcStateType.EOp },
                Comment="MISC; BRD; AL Status Register",
                Cmd=EcCommandType.EBrd,
                Adp=0,
                Ado=0x130,
                DataLength=2,
                Cnt=slaves,
                CmdId = ECmdId.EAlStatus
            };
        
            this.Commands.Add(cmdAlStatus2);
        }

        public void CreateTraceDataCmd(uint traceDataByteLen)
        {
            // PD; NOP; Trace Data
            EcDependencyCommand cmdTraceData = new EcDependencyCommand
            {
                State=new List<EcStateType>() { EcStateType.EPreop, EcStateType.ESafeop, EcStateType.EOp },
                Comment = "PD; NOP; Trace Data",
                Cmd=EcCommandType.ENop,
                Adp=0,
                Ado=0x4154,
                DataLength=traceDataByteLen,
                Cnt=0,
                CmdId=ECmdId.ETraceData
            };
            
            this.Commands.Add(cmdTraceData);
        }

        public void CreateFixedPduCmd(
            EcPdoType type,
            uint physAddress,
            uint startAddress,
            uint offset,
            uint dataLength,
            EcDependencySyncUnitPair suPair = null)
        {
            // Only EOutput selects FPWR; every other type, input included, selects FPRD. The same
            // offset goes into both InputOffs and OutputOffs, and Cnt is 1 because one slave is
            // addressed by its physical address.
            EcDependencyCommand pdFixedCmd = new EcDependencyCommand
            {
                SuPairs = new List<EcDependencySyncUnitPair>(),
                State = new List<EcStateType>() { EcStateType.ESafeop, EcStateType.EOp },
                Cmd = (type == EcPdoType.EOutput ? EcCommandType.EFpwr : EcCommandType.EFprd),
                Adp = physAddress,
                Ado = startAddress,
                DataLength = dataLength,
                Cnt = 1,
                InputOffs = offset,
                OutputOffs = offset,
                CmdId =ECmdId.EPdFixed
            };
            // The comment is built from the command name, e.g. an output gives "PD, FPWR;".
            pdFixedCmd.Comment = "PD, " + pdFixedCmd.Cmd.GetName() + ";";
            
            // SuPairs always starts as an empty list, so a null suPair leaves it empty rather than
            // null.
            if(suPair != null)
                pdFixedCmd.SuPairs.Add(suPair);
            this.Commands.Add(pdFixedCmd);
        }
        public EcDependencyCommand CreateLogicalPduCmd(EcDependencyLogicalCommand lcmd)
        {
            EcDependencyLogicalAddress laddr = lcmd.LogicalAddress;
            EcDependencyCommand pdLogicalCmd = new EcDependencyCommand()
            {
                SuPairs = new List<EcDependencySyncUnitPair>(),
                State =   new List<EcStateType>() { EcStateType.ESafeop, EcStateType.EOp },
            };
            // AddRange copies the pair references into this command's own list, so later additions
            // to lcmd.SyncUnitPairs do not show up here.
            pdLogicalCmd.SuPairs.AddRange(lcmd.SyncUnitPairs);

            switch (lcmd.CommandType)
            {
                case EcProcessDataCommandType.ELrw: pdLogicalCmd.Cmd = EcCommandType.ELrw; break;
                case EcProcessDataCommandType.ELrd: pdLogicalCmd.Cmd = EcCommandType.ELrd; break;
                case EcProcessDataCommandType.ELwr: pdLogicalCmd.Cmd = EcCommandType.ELwr; break;
                // Outside debug builds an unknown type raises no error, and Cmd keeps the default
                // value of EcCommandType.
                default: Debug.Assert(false, "Unknowm EcProcessDataCommandType"); break;
            }
            pdLogicalCmd.Comment = "PD; " + pdLogicalCmd.Cmd.GetName() + ";";

            // StartAddress is a bit address and must be byte aligned; for example, bit 256 becomes
            // byte address 32.
            Debug.Assert(laddr.StartAddress % 8 == 0, "laddr.StartAddress % 8 == 0");
            pdLogicalCmd.Addr = (uint)(laddr.StartAddress / 8);
            // The byte length is the result of ByteAlignUp on the command's bit length, divided by
            // 8.
            pdLogicalCmd.DataLength = EcPdiUtils.ByteAlignUp(lcmd.BitLen) / 8;

            pdLogicalCmd.Cnt = (int)lcmd.WorkingCounter;
            pdLogicalCmd.CmdId = ECmdId.EPdLogical;

            this.Commands.Add(pdLogicalCmd);
            // The returned instance is the same object held in Commands, so a caller's later
            // changes to it also apply to the frame's list.
            return pdLogicalCmd;
        }
    }
}
