/*
 * Applies the slave's configured patch list to its init command lists, inserting or removing
 * generic commands and AoE, CoE, EoE and SoE mailbox commands. Update drives the work: it patches
 * the generic list first, then each mailbox list that exists. For every patch, the target list is
 * wrapped into HelperPatch views through Helper.Convert. The patch's finder, or the default one,
 * picks a reference view, and that view's position in the view list is used as the index into the
 * real list. The view list is rebuilt for each patch, so later patches see the effect of earlier
 * ones.
 */
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine
{
    /// <summary>
    /// Works on the single slave passed to the constructor; every update method reads the patch
    /// list from _slave.Configuration.Settings.Patches and writes into _slave's command lists in
    /// place.
    /// </summary>
    internal class EcDependencyPatchSlave
    {
        private readonly EcDependencySlave _slave;

        /// <summary>
        /// Class EcDependencyPatchSlave.
        /// </summary>
        /// <param name="slave">Object EcDependencySlave</param>
        public EcDependencyPatchSlave(EcDependencySlave slave)
        {
            _slave = slave;
        }

        /// <summary>
        /// Update of Init Commands in object and class EcDependencyPatchSlave.
        /// </summary>
        public void Update()
        {
            // The generic list is patched unconditionally and first. Nothing records which patches
            // were applied, so a second Update call applies every insert and remove again.
            UpdateSlaveInitCmds();
            // Mailbox lists follow in the fixed order AoE, CoE, EoE, SoE, each only when the
            // mailbox and that command list are non-null, so a patch aimed at an absent list is
            // silently skipped.
            if (_slave.Mailbox != null)
            {
                if (_slave.Mailbox.AoE?.AoEInitCommands != null)
                {
                    UpdateSlaveAoeInitCmds();
                }
                if (_slave.Mailbox.CoE?.CoEInitCommands != null)
                {
                    UpdateSlaveCoeInitCmds();
                }
                if (_slave.Mailbox.EoE?.EoEInitCommands != null)
                {
                    UpdateSlaveEoeInitCmds();
                }
                if (_slave.Mailbox.SoE?.SoEInitCommands != null)
                {
                    UpdateSlaveSoeInitCmds();
                }
            }
        }
        /// <summary>
        /// Maps each transition by numeric cast, so it relies on both enums sharing underlying
        /// values; a null input yields an empty list rather than null.
        /// </summary>
        private List<EcTransitionType> ConvertTransition(
            List<EcEniSlaveInitCmd.ETransition> transition)
        {
            var ret = new List<EcTransitionType>();
            if (null != transition)
            {
                foreach (var t in transition)
                    ret.Add((EcTransitionType)t);
            }
            return ret;
        }

        /// <summary>
        /// Walks every patch in order; only AddSlaveInitCmd and RemoveSlaveInitCmd entries act
        /// here, and every other patch type falls through both checks untouched.
        /// </summary>
        private void UpdateSlaveInitCmds()
        {
            foreach (var entry in _slave.Configuration.Settings.Patches)
            {
                // Helper Fields
                var type = entry.Patch;
                // A patch without its own finder uses EcEniSlavePatch.DefaultFinder; either one
                // takes the view list and the patch and returns the view to anchor on, or null.
                var find = entry.Finder ?? EcEniSlavePatch.DefaultFinder;
                // Insert
                if (type is EcEniSlavePatch.AddSlaveInitCmd icmd)
                {
                    // Copies the patch fields into a fresh command, casting the requires and
                    // command types numerically; the timeout comes from the patch itself, unlike
                    // the mailbox commands below, which take the slave's mailbox timeout.
                    var cmd = new EcDependencyInitCommand
                    {
                        Comment = icmd.Comment,
                        Transition = ConvertTransition(icmd.Transition),
                        Requires = (EcRequiresType)icmd.RequiresType,
                        Cmd = (EcCommandType)icmd.Cmd,
                        Adp = icmd.Adp,
                        Ado = icmd.Ado,
                        Data = icmd.Data,
                        Retries = icmd.Retries,
                        Cnt = icmd.Cnt,
                        BeforeSlave = icmd.BeforeSlave,
                        Addr = icmd.Addr,
                        DataLength = icmd.DataLength,
                        Timeout = icmd.Timeout
                    };

                    // Validation is attached only when the patch defines one; otherwise
                    // cmd.Validate keeps its default.
                    if (icmd.Validate != null) cmd.Validate = new EcDependencyValidate
                    {
                        Data = icmd.Validate.Data,
                        DataMask = icmd.Validate.DataMask,
                        Timeout = icmd.Validate.Timeout
                    };


                    // Builds one HelperPatch per existing command in the same order, so an index
                    // in helper is also the index of the matching command in _slave.InitCommands.
                    var helper = _slave.InitCommands.Select(Helper.Convert).ToList();
                    var refr = find(helper, icmd);
                    if (null != refr)
                    {
                        // IndexOf uses reference equality because HelperPatch does not override
                        // Equals, so the finder must return an element of helper itself rather
                        // than a new equivalent object.
                        int index = helper.IndexOf(refr);
                        // The new command goes directly after the found one: with views [A, B, C]
                        // and B found, index is 1 and the command lands at position 2, giving A,
                        // B, new, C.
                        _slave.InitCommands.Insert(index + 1, cmd);
                    }
                    else
                    {
                        // When the finder returns null the command is put first; inserting into an
                        // empty list also ends up here.
                        _slave.InitCommands.Insert(0, cmd);
                    }

                }

                // A remove patch deletes only the one command the finder returns; when nothing
                // matches, the list is left unchanged.
                if (type is EcEniSlavePatch.RemoveSlaveInitCmd rcmd)
                {
                    // The view list is rebuilt here so it reflects any insert made by an earlier
                    // patch in this same loop.
                    var helper = _slave.InitCommands.Select(Helper.Convert).ToList();
                    var refr = find(helper, rcmd);
                    if (null != refr)
                    {
                        int index = helper.IndexOf(refr);
                        _slave.InitCommands.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Same insert and remove scheme as UpdateSlaveInitCmds, applied to the AoE mailbox list
        /// with the AoE patch types.
        /// </summary>
        private void UpdateSlaveAoeInitCmds()
        {
            foreach (var entry in _slave.Configuration.Settings.Patches)
            {
                // Helper Fields
                var type = entry.Patch;
                var find = entry.Finder ?? EcEniSlavePatch.DefaultFinder;
                // Insert
                if (type is EcEniSlavePatch.AddAoeSlaveInitCmd icmd)
                {
                    var cmd = new EcDependencyAoEInitCommand(new EcInfoAoEInitCommand
                    {
                        Fixed = icmd.Fixed,
                        Transition = ConvertTransition(icmd.Transition),
                        Data = icmd.Data,
                        Comment = icmd.Comment
                    })
                    {
                        // Mailbox commands take their timeout from the slave's mailbox access
                        // timeout setting rather than from the patch.
                        Timeout = _slave.Configuration.Settings.MailboxAccessTimout
                    };

                    var helper = _slave.Mailbox.AoE.AoEInitCommands.Select(Helper.Convert).ToList();
                    var refr = find(helper, icmd);
                    if (null != refr)
                    {
                        int index = helper.IndexOf(refr);
                        _slave.Mailbox.AoE.AoEInitCommands.Insert(index + 1, cmd);
                    }
                    else
                    {
                        _slave.Mailbox.AoE.AoEInitCommands.Insert(0, cmd);
                    }
                }

                if (type is EcEniSlavePatch.RemoveAoeInitCmd rcmd)
                {
                    var helper = _slave.Mailbox.AoE.AoEInitCommands.Select(Helper.Convert).ToList();
                    var refr = find(helper, rcmd);
                    if (null != refr)
                    {
                        int index = helper.IndexOf(refr);
                        _slave.Mailbox.AoE.AoEInitCommands.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme for the CoE list; its views carry index and subindex as CustomData, so a
        /// finder can match on the object address as well as on transition and comment.
        /// </summary>
        private void UpdateSlaveCoeInitCmds()
        {
            foreach (var entry in _slave.Configuration.Settings.Patches)
            {
                // Helper Fields
                var type = entry.Patch;
                var find = entry.Finder ?? EcEniSlavePatch.DefaultFinder;

                // Insert
                if (type is EcEniSlavePatch.AddCoeSlaveInitCmd icmd)
                {
                    // Fixed, CompleteAccess, Ccs, Index, SubIndex and Data are copied unchanged
                    // into the wrapped information object; only the transitions are converted.
                    var cmd = new EcDependencyCoEInitCommand(new EcInfoCoEInitCommand
                    {
                        Fixed = icmd.Fixed,
                        CompleteAccess = icmd.CompleteAccess,
                        Ccs = icmd.Ccs,
                        Transition = ConvertTransition(icmd.Transition),
                        Index = icmd.Index,
                        SubIndex = icmd.SubIndex,
                        Data = icmd.Data,
                        Comment = icmd.Comment
                    })
                    {
                        Timeout = _slave.Configuration.Settings.MailboxAccessTimout
                    };

                    var helper = _slave.Mailbox.CoE.CoEInitCommands.Select(Helper.Convert).ToList();
                    var refr = find(helper, icmd);
                    if (null != refr)
                    {
                        int index = helper.IndexOf(refr);
                        _slave.Mailbox.CoE.CoEInitCommands.Insert(index + 1, cmd);
                    }
                    else
                    {
                        _slave.Mailbox.CoE.CoEInitCommands.Insert(0, cmd);
                    }
                }

                if (type is EcEniSlavePatch.RemoveCoeInitCmd rcmd)
                {
                    var helper = _slave.Mailbox.CoE.CoEInitCommands.Select(Helper.Convert).ToList();
                    var refr = find(helper, rcmd);
                    if (null != refr)
                    {
                        int index = helper.IndexOf(refr);
                        _slave.Mailbox.CoE.CoEInitCommands.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme for the EoE list; the frame type is cast numerically to EEoeFrameType.
        /// </summary>
        private void UpdateSlaveEoeInitCmds()
        {
            foreach (var entry in _slave.Configuration.Settings.Patches)
            {
                // Helper Fields
                var type = entry.Patch;
                var find = entry.Finder ?? EcEniSlavePatch.DefaultFinder;
                // Insert
                if (type is EcEniSlavePatch.AddEoeSlaveInitCmd icmd)
                {
                    var cmd = new EcDependencyEoEInitCommand(new EcInfoEoEInitCommand
                    {
                        Fixed = icmd.Fixed,
                        Transition = ConvertTransition(icmd.Transition),
                        EoeFrameType = (EEoeFrameType)icmd.EoeFrameType,
                        Data = icmd.Data,
                        Comment = icmd.Comment
                    })
                    {
                        Timeout = _slave.Configuration.Settings.MailboxAccessTimout
                    };

                    var helper = _slave.Mailbox.EoE.EoEInitCommands.Select(Helper.Convert).ToList();
                    var refr = find(helper, icmd);
                    if (null != refr)
                    {
                        int index = helper.IndexOf(refr);
                        _slave.Mailbox.EoE.EoEInitCommands.Insert(index + 1, cmd);
                    }
                    else
                    {
                        _slave.Mailbox.EoE.EoEInitCommands.Insert(0, cmd);
                    }
                }

                if (type is EcEniSlavePatch.RemoveEoeInitCmd rcmd)
                {
                    var helper = _slave.Mailbox.EoE.EoEInitCommands.Select(Helper.Convert).ToList();
                    var refr = find(helper, rcmd);
                    if (null != refr)
                    {
                        int index = helper.IndexOf(refr);
                        _slave.Mailbox.EoE.EoEInitCommands.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme for the SoE list with the SoE patch types.
        /// </summary>
        private void UpdateSlaveSoeInitCmds()
        {
            foreach (var entry in _slave.Configuration.Settings.Patches)
            {
                // Helper Fields
                var type = entry.Patch;
                var find = entry.Finder ?? EcEniSlavePatch.DefaultFinder;
                // Insert
                if (type is EcEniSlavePatch.AddSoeSlaveInitCmd icmd)
                {
                    var cmd = new EcDependencySoEInitCommand(new EcInfoSoEInitCommand
                    {
                        Chn = icmd.Chn,
                        Disabled = icmd.Disabled,
                        Transition = ConvertTransition(icmd.Transition),
                        Idn = icmd.Idn,
                        Data = icmd.Data,
                        Comment = icmd.Comment
                    })
                    {
                        // Fixed, OpCode, Elements and Attribute are set on the dependency command
                        // itself, not on the wrapped EcInfoSoEInitCommand; the op code and element
                        // flags are numeric casts.
                        Timeout = _slave.Configuration.Settings.MailboxAccessTimout,
                        Fixed = icmd.Fixed,
                        OpCode = (EcSoeOpCode)icmd.OpCode,
                        Elements = (EcSoeElementFlags)icmd.Elements,
                        Attribute = icmd.Attribute
                    };

                    var helper = _slave.Mailbox.SoE.SoEInitCommands.Select(Helper.Convert).ToList();
                    var refr = find(helper, icmd);
                    if (null != refr)
                    {
                        int index = helper.IndexOf(refr);
                        _slave.Mailbox.SoE.SoEInitCommands.Insert(index + 1, cmd);
                    }
                    else
                    {
                        _slave.Mailbox.SoE.SoEInitCommands.Insert(0, cmd);
                    }

                }

                if (type is EcEniSlavePatch.RemoveSoeInitCmd rcmd)
                {
                    var helper = _slave.Mailbox.SoE.SoEInitCommands.Select(Helper.Convert).ToList();
                    var refr = find(helper, rcmd);
                    if (null != refr)
                    {
                        int index = helper.IndexOf(refr);
                        _slave.Mailbox.SoE.SoEInitCommands.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// Helper class that wraps an init command as IPatch so that patch finders can locate it
        /// </summary>
        public class HelperPatch : EcEniSlavePatch.IPatch
        {
            /// <summary>
            /// The four properties back the IPatch getters one to one; each getter returns its
            /// property unchanged.
            /// </summary>
            public string Transition { get; set; }
            public string Comment { get; set; }
            public string CustomData { get; set; }
            /// <summary>
            /// ObjectData keeps the wrapped command, so a finder can inspect the real object rather
            /// than only the strings.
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
        /// Helper class used to convert an init command object to IPatch
        /// </summary>
        public class Helper
        {
            /// <summary>
            /// Concatenates the names of all transitions in list order with no separator; a null or
            /// empty list gives an empty string.
            /// </summary>
            private static string ConvertToStr(List<EcTransitionType> transition)
            {
                var ret = "";
                if (null != transition)
                {
                    foreach (var t in transition)
                        ret += EcTransitionTypeHelper.GetName(t);
                }
                return ret;
            }
            /// <summary>
            /// Generic, AoE and EoE views carry no CustomData; only the CoE and SoE views set it.
            /// </summary>
            public static EcEniSlavePatch.IPatch Convert(EcDependencyInitCommand obj)
            {
                return new HelperPatch
                {
                    Transition = ConvertToStr(obj.Transition),
                    Comment = obj.Comment,
                    CustomData = null,
                    ObjectData = obj
                };
            }

            public static EcEniSlavePatch.IPatch Convert(EcDependencyAoEInitCommand obj)
            {
                return new HelperPatch
                {
                    Transition = ConvertToStr(obj.Information.Transition),
                    Comment = obj.Information.Comment,
                    CustomData = null,
                    ObjectData = obj
                };
            }

            /// <summary>
            /// CustomData is the index as at least four upper-case hex digits and the subindex as
            /// at least three decimal digits, e.g. index 0x1C12 and subindex 1 give "0x1C12:001".
            /// </summary>
            public static EcEniSlavePatch.IPatch Convert(EcDependencyCoEInitCommand obj)
            {
                return new HelperPatch
                {
                    Transition = ConvertToStr(obj.Information.Transition),
                    Comment = obj.Information.Comment,
                    CustomData = $"0x{obj.Information.Index:X4}:{obj.Information.SubIndex:D3}",
                    ObjectData = obj
                };
            }

            public static EcEniSlavePatch.IPatch Convert(EcDependencyEoEInitCommand obj)
            {
                return new HelperPatch
                {
                    Transition = ConvertToStr(obj.Information.Transition),
                    Comment = obj.Information.Comment,
                    CustomData = null,
                    ObjectData = obj
                };
            }

            /// <summary>
            /// CustomData is the IDN as at least eight upper-case hex digits and the channel as at
            /// least two decimal digits, e.g. IDN 0x20 on channel 0 gives "0x00000020:00".
            /// </summary>
            public static EcEniSlavePatch.IPatch Convert(EcDependencySoEInitCommand obj)
            {
                return new HelperPatch
                {
                    Transition = ConvertToStr(obj.Information.Transition),
                    Comment = obj.Information.Comment,
                    CustomData = $"0x{obj.Information.Idn:X8}:{obj.Information.Chn:D2}",
                    ObjectData = obj
                };
            }
        }
    }
}
