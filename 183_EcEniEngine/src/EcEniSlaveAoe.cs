/*
 * Connects one slave's AoE init commands and net id to its SlaveConfig. Read builds the read-only
 * InitCmds wrappers from the Dependency mailbox section and loads the net id. Write, AddInitCmd,
 * EditInitCmd, MoveInitCmd and RemoveInitCmd change either the Dependency settings or the
 * Information command list, then call Device.UpdateDependencies. Each InitCmd keeps its backing
 * command in InfoCommand, and edit, move and remove use that reference to find the entry. None of
 * these calls refresh InitCmds; it changes only when Read runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DraneZa.Logger;
using EcEniEngine.EniGenerator;

namespace EcEniEngine
{
    public class EcEniSlaveAoe
    {
        /// <summary>
        /// Owner whose SlaveConfig is read and changed; its Device is told to update dependencies
        /// after every successful change.
        /// </summary>
        private readonly EcEniSlave _slave;

        public AoeSettings Settings { get; private set; }
        /// <summary>
        /// Starts empty. Read replaces it only when the dependency command list is non-null;
        /// otherwise the earlier collection stays.
        /// </summary>
        public ReadOnlyCollection<InitCmd> InitCmds { get; set; }

        private EcEniSlaveAoe(EcEniSlave slave)
        {
            _slave = slave;
            InitCmds = new List<InitCmd>().AsReadOnly();
            Settings = new AoeSettings();
        }

        /// <summary>
        /// Returns null when the assert reports a null slave. The EAoe feature is added only when
        /// both Mailbox and Mailbox.Aoe exist under Information, but the object is returned in
        /// every non-null case.
        /// </summary>
        public static EcEniSlaveAoe Create(EcEniSlave slave)
        {
            if (InternalError.AssertArgument(slave != null, "EcSlaveAoe: slave is null!"))
                return null;

            var aoe = new EcEniSlaveAoe(slave);

            if (slave.SlaveConfig.Information.Mailbox == null)
                return aoe;
            if (slave.SlaveConfig.Information.Mailbox.Aoe == null)
                return aoe;

            slave.Features.Add(EcEniSlave.EFeature.EAoe);

            return aoe;
        }

        /// <summary>
        /// Expects Dependency.Mailbox.Aoe to be present, since it is dereferenced without a check.
        /// Commands whose Information is null are skipped, and each transition is converted
        /// numerically to ETransition.
        /// </summary>
        public void Read()
        {
            if (_slave.SlaveConfig.Dependency.Mailbox.Aoe.AoEInitCommands != null)
            {
                var list = new List<InitCmd>();
                foreach (var d in _slave.SlaveConfig.Dependency.Mailbox.Aoe.AoEInitCommands)
                {
                    if (d.Information == null)
                        continue;

                    var dInfoIC = d.Information;
                    var ic = new InitCmd
                    {
                        Data = dInfoIC.Data,
                        Comment = dInfoIC.Comment,
                        Fixed = dInfoIC.Fixed,
                        InfoCommand = dInfoIC,
                    };
                    foreach (var t in dInfoIC.Transition)
                    {
                        ic.Transition.Add((EcEniSlaveInitCmd.ETransition)t);
                    }
                    
                    list.Add(ic);
                }
                InitCmds = list.AsReadOnly();
            }

            Settings.NetId = _slave.SlaveConfig.Dependency.Mailbox.Aoe.NetId;
            Settings.UserdefinedNetId = _slave.SlaveConfig.Dependency.Mailbox.Aoe.UserdefinedNetId;
            // A net id that is not user defined is replaced with the one derived from the physical
            // address, so any stored value is ignored.
            if (!Settings.UserdefinedNetId)
            {
                Settings.NetId = GenerateDefaultNetId(_slave.SlaveConfig.Information.Configuration.Settings.PhysAddr);
            }
        }

        public bool Write(AoeSettings aoe)
        {
            // The stored NetId becomes null unless it is user defined, so Read will regenerate the
            // default from the address next time.
            _slave.SlaveConfig.Dependency.Mailbox.Aoe.NetId = aoe.UserdefinedNetId ? aoe.NetId : null;
            _slave.SlaveConfig.Dependency.Mailbox.Aoe.UserdefinedNetId = aoe.UserdefinedNetId;

            _slave.Device.UpdateDependencies();

            return true;
        }

        /// <summary>
        /// Appends to the Information list, not the Dependency list that Read takes commands from.
        /// Returns false when that list is absent.
        /// </summary>
        public bool AddInitCmd(InitCmd initCmd)
        {
            var infoCmdList = _slave.SlaveConfig.Information.Mailbox.Aoe.AoEInitCommands;
            if (infoCmdList == null) return false;

            var initCmdInfo = new EcInfoAoeInitCommand();
            initCmdInfo.Fixed = initCmd.Fixed;
            initCmdInfo.Data = initCmd.Data;
            initCmdInfo.Comment = initCmd.Comment;
            foreach (var t in initCmd.Transition)
            {
                initCmdInfo.Transition.Add((EcTransitionType)t);
            }

            infoCmdList.Add(initCmdInfo);

            _slave.Device.UpdateDependencies();
            return true;
        }

        public bool EditInitCmd(InitCmd initCmd)
        {
            var cmd = initCmd.InfoCommand as EcInfoAoeInitCommand;
            if (cmd == null) return false;

            cmd.Fixed = initCmd.Fixed;
            cmd.Comment = initCmd.Comment;
            cmd.Data = initCmd.Data;
            // Transitions are cleared before copying so ones removed from initCmd do not remain on
            // the stored command.
            cmd.Transition.Clear();
            foreach (var t in initCmd.Transition)
            {
                cmd.Transition.Add((EcTransitionType)t);
            }

            _slave.Device.UpdateDependencies();
            return true;
        }

        public bool CanMoveInitCmd(InitCmd initCmd, int step)
        {
            var infoCmdList = _slave.SlaveConfig.Information.Mailbox.Aoe.AoEInitCommands;
            if (infoCmdList == null) return false;
            if (initCmd.InfoCommand == null) return false;
            var infoCmd = initCmd.InfoCommand as EcInfoAoeInitCommand;
            if (infoCmd == null) return false;
            var idx = infoCmdList.IndexOf(infoCmd);
            if (idx == -1) return false;

            // A move is allowed only if the target slot is inside the list and neither the moved
            // command nor the command currently there is Fixed, so fixed commands keep their position.
            return !infoCmd.Fixed && idx + step >= 0 && idx + step < infoCmdList.Count && !infoCmdList[idx + step].Fixed;
        }

        /// <summary>
        /// Swaps the entry with the one step places away without checking range or Fixed, so
        /// callers are expected to confirm with CanMoveInitCmd first. For example, index 2 with
        /// step -1 swaps entries 1 and 2.
        /// </summary>
        public bool MoveInitCmd(InitCmd initCmd, int step)
        {
            var infoCmdList = _slave.SlaveConfig.Information.Mailbox.Aoe.AoEInitCommands;
            if (infoCmdList == null) return false;
            if (initCmd.InfoCommand == null) return false;
            var infoCmd = initCmd.InfoCommand as EcInfoAoeInitCommand;
            if (infoCmd == null) return false;
            var idx = infoCmdList.IndexOf(infoCmd);
            if (idx == -1) return false;

            var tmp = infoCmdList[idx];
            infoCmdList[idx] = infoCmdList[idx + step];
            infoCmdList[idx + step] = tmp;

            _slave.Device.UpdateDependencies();
            return true;
        }

        public bool RemoveInitCmd(InitCmd initCmd)
        {
            var cmd = initCmd.InfoCommand as EcInfoAoeInitCommand;
            if (cmd == null) return false;

            // Relies on the Information command list existing. Returns false when cmd is not in
            // it.
            if (_slave.SlaveConfig.Information.Mailbox.Aoe.AoEInitCommands.Remove(cmd))
            {
                _slave.Device.UpdateDependencies();
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when no stored command matches initCmd on both Comment and Fixed, and false when
        /// the list is absent. For example, comment "A" with Fixed true and a list holding only
        /// ("A", false) gives true.
        /// </summary>
        public bool IsGeneratedOnlyInitCmd(InitCmd initCmd)
        {
            var infoCmdList = _slave.SlaveConfig.Information.Mailbox.Aoe.AoEInitCommands;
            if (infoCmdList == null) return false;
            return !infoCmdList.Any(i => i.Comment == initCmd.Comment && i.Fixed == initCmd.Fixed);
        }

        /// <summary>
        /// Adapts the read-only collection to EcListHelper.IItemList, so list code can index and
        /// count the commands through the InitCmd base type.
        /// </summary>
        public class ItemListInitCmd : EcListHelper.IItemList
        {
            private readonly ReadOnlyCollection<InitCmd> _list;

            public ItemListInitCmd(ReadOnlyCollection<InitCmd> list)
            {
                // Throws when the assert helper reports the list as invalid, so an instance always
                // holds a list.
                if (InternalError.AssertListArgument(list, "EcEniSlaveAoe.ItemListInitCmd: list is null!"))
                    throw new ArgumentNullException("list");
                _list = list;
            }
            public EcListHelper.IItem Get(int idx)
            {
                return _list[idx];
            }

            public int Size()
            {
                return _list.Count;
            }
        }

        public class InitCmd : EcEniSlaveInitCmd
        {
            public bool Fixed { get; set; }
            public object InfoCommand { get; set; }

            /// <summary>
            /// A non-empty comment becomes the display text; otherwise the base formatting is used.
            /// </summary>
            public override string ToListItem()
            {
                return string.IsNullOrEmpty(Comment) ? base.ToListItem() : Comment;
            }
            
            /// <summary>
            /// Appends Fixed's text to the base hash before hashing again, so Fixed becomes part of
            /// the hash input. For example, base 42 and true give the string "42True".
            /// </summary>
            public override int ToHashItem()
            {
                var s = "";
                s += base.ToHashItem().ToString();
                s += this.Fixed.ToString();
                return s.GetHashCode();
            }
        }

        public class AoeSettings
        {
            public byte[] NetId { get; set; }
            public bool UserdefinedNetId { get; set; }
        }

        /// <summary>
        /// Builds four 0x01 bytes followed by the low 16 bits of physAddr, high byte first. For
        /// example, 0x00051234 gives 01 01 01 01 12 34, and the bits above 16 are dropped.
        /// </summary>
        public static byte[] GenerateDefaultNetId(uint physAddr)
        {
            var value = new byte[6];
            value[0] = 0x01; value[1] = 0x01; value[2] = 0x01; value[3] = 0x01;
            value[4] = (byte)((physAddr & 0xff00) >> 8);
            value[5] = (byte)(physAddr & 0xff);

            return value;
        }
    }
}
