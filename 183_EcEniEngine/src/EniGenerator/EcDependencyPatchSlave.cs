/*
 * Applies a slave's configured patch entries to its init command lists, adding or removing
 * commands in place. Update patches the plain init commands first, then each mailbox protocol list
 * (AoE, CoE, EoE, SoE) that exists. Every per-list method walks all entries in
 * Configuration.Settings.Patches in order. For each add or remove patch it wraps the current list
 * in HelperPatch views through Helper.Convert, lets the entry's finder (or the default one) pick
 * an anchor view, and uses that view's index in the list. The views are rebuilt for every entry,
 * so each patch sees the effects of the ones before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EcEniEngine.EniGenerator
{
    class EcDependencyPatchSlave
    {
        /// <summary>
        /// Gives any init command the IPatch shape a finder searches; each getter just returns the
        /// matching property that Helper.Convert filled in.
        /// </summary>
        public class HelperPatch : EcEniSlavePatch.IPatch
        {
            public string Transition { get; set; }
            public string Comment { get; set; }
            public string CustomData { get; set; }
            /// <summary>
            /// Holds the wrapped command object itself, so a finder can reach fields that the
            /// transition, comment and custom-data strings do not carry.
            /// </summary>
            public object ObjectData { get; set; }

            public string GetTransition()
            {
                return Transition;
            }

            public string GetComment()
            {
                return Comment;
            }

            public string GetCustomData()
            {
                return CustomData;
            }

            public object GetObjectData()
            {
                return ObjectData;
            }
        }

        /// <summary>
        /// Static converters from each init command kind to a HelperPatch view; the overload is
        /// picked by the element type when a command list is passed to Select.
        /// </summary>
        public class Helper
        {
            /// <summary>
            /// Concatenates the names of the transitions in list order with no separator, so a
            /// two-entry list gives both names back to back; a null or empty list gives an empty
            /// string.
            /// </summary>
            private static string ConvertToStr(List<EcTransitionType> transition)
            {
                string str = "";

                if (transition != null)
                {
                    foreach (EcTransitionType type in transition)
                    {
                        
                        str += EcTransitionTypeHelper.GetName(type);
                    }
                }

                return str;
            }

            /// <summary>
            /// Plain commands carry transition and comment directly on the object and have no
            /// custom data.
            /// </summary>
            public static EcEniSlavePatch.IPatch Convert(EcDependencyInitCommand obj)
            {
                HelperPatch helper = new HelperPatch()
                {
                    Transition = ConvertToStr(obj.Transition),
                    Comment = obj.Comment,
                    CustomData = null,
                    ObjectData = obj
                };
                return helper;
            }

            /// <summary>
            /// Mailbox commands keep their transition and comment under Information; AoE commands
            /// add no custom data.
            /// </summary>
            public static EcEniSlavePatch.IPatch Convert(EcDependencyAoeInitCommand obj)
            {
                HelperPatch helper = new HelperPatch()
                {
                    Transition = ConvertToStr(obj.Information.Transition),
                    Comment = obj.Information.Comment,
                    CustomData = null,
                    ObjectData = obj
                };
                return helper;
            }

            /// <summary>
            /// Custom data is the object index as four upper-case hex digits and the subindex as
            /// three decimal digits, e.g. index 0x1C12 with subindex 1 gives "0x1C12:001", a string
            /// a finder can compare against.
            /// </summary>
            public static EcEniSlavePatch.IPatch Convert(EcDependencyCoeInitCommand obj)
            {
                HelperPatch helper = new HelperPatch()
                {
                    Transition = ConvertToStr(obj.Information.Transition),
                    Comment = obj.Information.Comment,
                    CustomData = String.Format("0x{0:X4}:{1:D3}", obj.Information.Index, obj.Information.SubIndex),
                    ObjectData = obj
                };
                return helper;
            }

            /// <summary>
            /// EoE commands expose no custom data, so a finder only has transition, comment and the
            /// wrapped object to go on.
            /// </summary>
            public static EcEniSlavePatch.IPatch Convert(EcDependencyEoeInitCommand obj)
            {
                HelperPatch helper = new HelperPatch()
                {
                    Transition = ConvertToStr(obj.Information.Transition),
                    Comment = obj.Information.Comment,
                    CustomData = null,
                    ObjectData = obj
                };
                return helper;
            }

            /// <summary>
            /// Custom data is the IDN as eight hex digits and the channel as two decimal digits,
            /// e.g. IDN 32 on channel 1 gives "0x00000020:01".
            /// </summary>
            public static EcEniSlavePatch.IPatch Convert(EcDependencySoeInitCommand obj)
            {
                HelperPatch helper = new HelperPatch()
                {
                    Transition = ConvertToStr(obj.Information.Transition),
                    Comment = obj.Information.Comment,
                    CustomData = String.Format("0x{0:X8}:{1:D2}", obj.Information.Idn, obj.Information.Chn),
                    ObjectData = obj
                };
                return helper;
            }
        }

        /// <summary>
        /// The slave whose command lists are edited in place; set once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly EcDependencySlave _slave;

        public EcDependencyPatchSlave(EcDependencySlave slave)
        {
            _slave = slave;
        }

        /// <summary>
        /// Runs the plain list first and then the mailbox lists; each list is patched separately
        /// against the full patch sequence, and an entry of one kind only changes its own list.
        /// </summary>
        public void Update()
        {
            UpdateSlaveInitCmds();

            // A protocol list is patched only when the mailbox, the protocol object and its
            // command list are all non-null; otherwise that protocol's add and remove patches are
            // skipped for this slave.
            if (_slave.Mailbox != null)
            {
                if (_slave.Mailbox.Aoe != null &&
                    _slave.Mailbox.Aoe.AoEInitCommands != null) UpdateSlaveAoeInitCmds();
                if (_slave.Mailbox.Coe != null &&
                    _slave.Mailbox.Coe.CoEInitCommands != null) UpdateSlaveCoeInitCmds();
                if (_slave.Mailbox.Eoe != null &&
                    _slave.Mailbox.Eoe.EoEInitCommands != null) UpdateSlaveEoeInitCmds();
                if (_slave.Mailbox.Soe != null &&
                    _slave.Mailbox.Soe.SoEInitCommands != null) UpdateSlaveSoeInitCmds();
            }
        }

        /// <summary>
        /// Casts each patch transition to EcTransitionType by its underlying numeric value, keeping
        /// the order; a null input yields an empty list rather than null.
        /// </summary>
        List<EcTransitionType> ConvertTransition(List<EcEniSlaveInitCmd.ETransition> transition)
        {
            List<EcTransitionType> list = new List<EcTransitionType>();

            if (transition != null)
            {
                foreach (EcEniSlaveInitCmd.ETransition item in transition)
                {
                    list.Add((EcTransitionType)item);
                }
            }


            return list;
        }

        /// <summary>
        /// Each entry is tested for both the add and the remove type, and entries of any other type
        /// pass through untouched.
        /// </summary>
        private void UpdateSlaveInitCmds()
        {
            foreach (EcEniSlavePatch.Entry entry in _slave.Configuration.Settings.Patches)
            {
                EcEniSlavePatch.IPatch patch = entry.Patch;
                // An entry without its own finder falls back to the default finder wrapped in a
                // Finder delegate.
                EcEniSlavePatch.Finder finder = entry.Finder ?? new EcEniSlavePatch.Finder(EcEniSlavePatch.DefaultFinder);

                if (patch is EcEniSlavePatch.AddSlaveInitCmd)
                {
                    EcEniSlavePatch.AddSlaveInitCmd add = (EcEniSlavePatch.AddSlaveInitCmd)patch;

                    EcDependencyInitCommand initCmd = new EcDependencyInitCommand();

                    initCmd.Comment = add.Comment;
                    initCmd.Transition = ConvertTransition(add.Transition);
                    // Requires and Cmd are converted by numeric cast, so the patch enum values map
                    // to the dependency enums by number, not by name.
                    initCmd.Requires = (EcRequiresType)add.RequiresType;
                    initCmd.Cmd = (EcCommandType)add.Cmd;
                    initCmd.Adp = add.Adp;
                    initCmd.Ado = add.Ado;
                    initCmd.Data = add.Data;
                    initCmd.Retries = add.Retries;
                    initCmd.Cnt = add.Cnt;
                    initCmd.BeforeSlave = add.BeforeSlave;
                    initCmd.Addr = add.Addr;
                    initCmd.DataLength = add.DataLength;
                    initCmd.Timeout = add.Timeout;
                    // A validate block is created only when the patch carries one; otherwise the
                    // new command keeps whatever Validate it was constructed with.
                    if (add.Validate != null)
                    {
                        initCmd.Validate = new EcDependencyValidate()
                        {
                            Data = add.Validate.Data,
                            DataMask = add.Validate.DataMask,
                            Timeout = add.Validate.Timeout
                        };
                    }

                    // The view list is rebuilt from the current commands for every entry, one view
                    // per command in the same order, so a view's index equals its command's index
                    // even after earlier inserts and removals.
                    List<EcEniSlavePatch.IPatch> list = _slave.InitCommands
                        .Select(Helper.Convert).ToList();

                    // The finder receives all views and the patch, and returns the view to anchor
                    // on, or null.
                    EcEniSlavePatch.IPatch anchor = finder.Invoke(list, add);

                    if (anchor != null)
                    {
                        // IndexOf compares by reference because HelperPatch does not override
                        // Equals. An anchor that is not one of these views gives -1, and the
                        // insert below then lands at index 0.
                        int index = list.IndexOf(anchor);
                        // The new command goes right after its anchor: an anchor at index 2 places
                        // it at index 3 and shifts the later commands down by one.
                        _slave.InitCommands.Insert(index + 1, initCmd);
                    }
                    else
                    {
                        // Without an anchor the command becomes the first in the list.
                        _slave.InitCommands.Insert(0, initCmd);
                    }
                }

                // Removal uses the same finder and view list; when no view is returned, nothing is
                // removed.
                if (patch is EcEniSlavePatch.RemoveSlaveInitCmd)
                {
                    EcEniSlavePatch.RemoveSlaveInitCmd rem = (EcEniSlavePatch.RemoveSlaveInitCmd)patch;

                    List<EcEniSlavePatch.IPatch> list = _slave.InitCommands
                        .Select(Helper.Convert).ToList();

                    EcEniSlavePatch.IPatch anchor = finder.Invoke(list, rem);

                    if (anchor != null)
                    {
                        int index = list.IndexOf(anchor);
                        // Only the one command at the anchor's position is removed, even if other
                        // commands would also match the patch.
                        _slave.InitCommands.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Same add and remove flow as the plain list, applied to the AoE list; the new command is
        /// built from an info object rather than filled field by field.
        /// </summary>
        private void UpdateSlaveAoeInitCmds()
        {
            foreach (EcEniSlavePatch.Entry entry in _slave.Configuration.Settings.Patches)
            {
                EcEniSlavePatch.IPatch patch = entry.Patch;
                EcEniSlavePatch.Finder finder = entry.Finder ?? new EcEniSlavePatch.Finder(EcEniSlavePatch.DefaultFinder);

                if (patch is EcEniSlavePatch.AddAoeSlaveInitCmd)
                {
                    EcEniSlavePatch.AddAoeSlaveInitCmd add = (EcEniSlavePatch.AddAoeSlaveInitCmd)patch;

                    EcInfoAoeInitCommand info = new EcInfoAoeInitCommand();
                    info.Fixed = add.Fixed;
                    info.Transition = ConvertTransition(add.Transition);
                    info.Data = add.Data;
                    info.Comment = add.Comment;

                    // The timeout comes from the slave's MailboxAccessTimout setting, not from the
                    // patch, so every added mailbox command gets the same value.
                    EcDependencyAoeInitCommand initCmd = new EcDependencyAoeInitCommand(info)
                    {
                        Timeout = _slave.Configuration.Settings.MailboxAccessTimout
                    };

                    List<EcEniSlavePatch.IPatch> list = _slave.Mailbox.Aoe.AoEInitCommands
                        .Select(Helper.Convert).ToList();

                    EcEniSlavePatch.IPatch anchor = finder.Invoke(list, add);

                    if (anchor != null)
                    {
                        int index = list.IndexOf(anchor);
                        _slave.Mailbox.Aoe.AoEInitCommands.Insert(index + 1, initCmd);
                    }
                    else
                    {
                        _slave.Mailbox.Aoe.AoEInitCommands.Insert(0, initCmd);
                    }
                }

                if (patch is EcEniSlavePatch.RemoveAoeInitCmd)
                {
                    EcEniSlavePatch.RemoveAoeInitCmd rem = (EcEniSlavePatch.RemoveAoeInitCmd)patch;

                    List<EcEniSlavePatch.IPatch> list = _slave.Mailbox.Aoe.AoEInitCommands
                        .Select(Helper.Convert).ToList();

                    EcEniSlavePatch.IPatch anchor = finder.Invoke(list, rem);

                    if (anchor != null)
                    {
                        int index = list.IndexOf(anchor);
                        _slave.Mailbox.Aoe.AoEInitCommands.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// CoE variant: besides the common fields it copies complete access, Ccs, index and
        /// subindex, and index and subindex also feed the custom-data string that later entries'
        /// finders see.
        /// </summary>
        private void UpdateSlaveCoeInitCmds()
        {
            foreach (EcEniSlavePatch.Entry entry in _slave.Configuration.Settings.Patches)
            {
                EcEniSlavePatch.IPatch patch = entry.Patch;
                EcEniSlavePatch.Finder finder = entry.Finder ?? new EcEniSlavePatch.Finder(EcEniSlavePatch.DefaultFinder);

                if (patch is EcEniSlavePatch.AddCoeSlaveInitCmd)
                {
                    EcEniSlavePatch.AddCoeSlaveInitCmd add = (EcEniSlavePatch.AddCoeSlaveInitCmd)patch;

                    EcInfoCoeInitCommand info = new EcInfoCoeInitCommand();
                    info.Fixed = add.Fixed;
                    info.CompleteAccess = add.CompleteAccess;
                    info.Ccs = add.Ccs;
                    info.Transition = ConvertTransition(add.Transition);
                    info.Index = add.Index;
                    info.SubIndex = add.SubIndex;
                    info.Data = add.Data;
                    info.Comment = add.Comment;

                    EcDependencyCoeInitCommand initCmd = new EcDependencyCoeInitCommand(info)
                    {
                        Timeout = _slave.Configuration.Settings.MailboxAccessTimout
                    };

                    List<EcEniSlavePatch.IPatch> list = _slave.Mailbox.Coe.CoEInitCommands
                        .Select(Helper.Convert).ToList();

                    EcEniSlavePatch.IPatch anchor = finder.Invoke(list, add);

                    if (anchor != null)
                    {
                        int index = list.IndexOf(anchor);
                        _slave.Mailbox.Coe.CoEInitCommands.Insert(index + 1, initCmd);
                    }
                    else
                    {
                        _slave.Mailbox.Coe.CoEInitCommands.Insert(0, initCmd);
                    }
                }

                if (patch is EcEniSlavePatch.RemoveCoeInitCmd)
                {
                    EcEniSlavePatch.RemoveCoeInitCmd rem = (EcEniSlavePatch.RemoveCoeInitCmd)patch;

                    List<EcEniSlavePatch.IPatch> list = _slave.Mailbox.Coe.CoEInitCommands
                        .Select(Helper.Convert).ToList();

                    EcEniSlavePatch.IPatch anchor = finder.Invoke(list, rem);

                    if (anchor != null)
                    {
                        int index = list.IndexOf(anchor);
                        _slave.Mailbox.Coe.CoEInitCommands.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// EoE variant; the frame type is converted by numeric cast in the same way as the
        /// transitions.
        /// </summary>
        private void UpdateSlaveEoeInitCmds()
        {
            foreach (EcEniSlavePatch.Entry entry in _slave.Configuration.Settings.Patches)
            {
                EcEniSlavePatch.IPatch patch = entry.Patch;
                EcEniSlavePatch.Finder finder = entry.Finder ?? new EcEniSlavePatch.Finder(EcEniSlavePatch.DefaultFinder);

                if (patch is EcEniSlavePatch.AddEoeSlaveInitCmd)
                {
                    EcEniSlavePatch.AddEoeSlaveInitCmd add = (EcEniSlavePatch.AddEoeSlaveInitCmd)patch;

                    EcInfoEoeInitCommand info = new EcInfoEoeInitCommand();
                    info.Fixed = add.Fixed;
                    info.Transition = ConvertTransition(add.Transition);
                    info.EoeFrameType = (EEoeFrameType)add.EoeFrameType;
                    info.Data = add.Data;
                    info.Comment = add.Comment;

                    EcDependencyEoeInitCommand initCmd = new EcDependencyEoeInitCommand(info)
                    {
                        Timeout = _slave.Configuration.Settings.MailboxAccessTimout
                    };

                    List<EcEniSlavePatch.IPatch> list = _slave.Mailbox.Eoe.EoEInitCommands
                        .Select(Helper.Convert).ToList();

                    EcEniSlavePatch.IPatch anchor = finder.Invoke(list, add);

                    if (anchor != null)
                    {
                        int index = list.IndexOf(anchor);
                        _slave.Mailbox.Eoe.EoEInitCommands.Insert(index + 1, initCmd);
                    }
                    else
                    {
                        _slave.Mailbox.Eoe.EoEInitCommands.Insert(0, initCmd);
                    }
                }

                if (patch is EcEniSlavePatch.RemoveEoeInitCmd)
                {
                    EcEniSlavePatch.RemoveEoeInitCmd rem = (EcEniSlavePatch.RemoveEoeInitCmd)patch;

                    List<EcEniSlavePatch.IPatch> list = _slave.Mailbox.Eoe.EoEInitCommands
                        .Select(Helper.Convert).ToList();

                    EcEniSlavePatch.IPatch anchor = finder.Invoke(list, rem);

                    if (anchor != null)
                    {
                        int index = list.IndexOf(anchor);
                        _slave.Mailbox.Eoe.EoEInitCommands.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// SoE variant: channel, disabled flag, IDN, data and comment go into the info object,
        /// while Fixed, OpCode, Elements and Attribute are set on the command afterwards.
        /// </summary>
        private void UpdateSlaveSoeInitCmds()
        {
            foreach (EcEniSlavePatch.Entry entry in _slave.Configuration.Settings.Patches)
            {
                EcEniSlavePatch.IPatch patch = entry.Patch;
                EcEniSlavePatch.Finder finder = entry.Finder ?? new EcEniSlavePatch.Finder(EcEniSlavePatch.DefaultFinder);

                if (patch is EcEniSlavePatch.AddSoeSlaveInitCmd)
                {
                    EcEniSlavePatch.AddSoeSlaveInitCmd add = (EcEniSlavePatch.AddSoeSlaveInitCmd)patch;

                    EcInfoSoeInitCommand info = new EcInfoSoeInitCommand();
                    info.Chn = add.Chn;
                    info.Disabled = add.Disabled;
                    info.Transition = ConvertTransition(add.Transition);
                    info.Idn = add.Idn;
                    info.Data = add.Data;
                    info.Comment = add.Comment;

                    EcDependencySoeInitCommand initCmd = new EcDependencySoeInitCommand(info)
                    {
                        Timeout = _slave.Configuration.Settings.MailboxAccessTimout
                    };

                    // These four are assigned on the command after construction; OpCode and
                    // Elements are converted from the patch by numeric cast.
                    initCmd.Fixed = add.Fixed;
                    initCmd.OpCode = (EcSoeOpCode)add.OpCode;
                    initCmd.Elements = (EcSoeElementFlags)add.Elements;
                    initCmd.Attribute = add.Attribute;

                    List<EcEniSlavePatch.IPatch> list = _slave.Mailbox.Soe.SoEInitCommands
                        .Select(Helper.Convert).ToList();

                    EcEniSlavePatch.IPatch anchor = finder.Invoke(list, add);

                    if (anchor != null)
                    {
                        int index = list.IndexOf(anchor);
                        _slave.Mailbox.Soe.SoEInitCommands.Insert(index + 1, initCmd);
                    }
                    else
                    {
                        _slave.Mailbox.Soe.SoEInitCommands.Insert(0, initCmd);
                    }
                }

                if (patch is EcEniSlavePatch.RemoveSoeInitCmd)
                {
                    EcEniSlavePatch.RemoveSoeInitCmd rem = (EcEniSlavePatch.RemoveSoeInitCmd)patch;

                    List<EcEniSlavePatch.IPatch> list = _slave.Mailbox.Soe.SoEInitCommands
                        .Select(Helper.Convert).ToList();

                    EcEniSlavePatch.IPatch anchor = finder.Invoke(list, rem);

                    if (anchor != null)
                    {
                        int index = list.IndexOf(anchor);
                        // The next entry rebuilds its views from the shortened SoE list, so its
                        // indexes stay aligned after this removal.
                        _slave.Mailbox.Soe.SoEInitCommands.RemoveAt(index);
                    }
                }
            }
        }
    }
}
