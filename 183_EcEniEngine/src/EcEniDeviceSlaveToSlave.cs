/*
 * Presents an EcEniDevice's slave-to-slave copy links as flat CopyLink records, and adds or
 * removes links in the device configuration. Read rebuilds CopyLinks from each slave's
 * SlaveConfig.Settings list, copying addresses, bit offsets, flags and optional PDO info. The
 * Apply and Clear methods edit the configuration directly and leave CopyLinks as it was, so call
 * Read again after any edit. Links are stored under the source slave, or in the device-level list
 * for a root slave; Read and the Clear methods only touch the per-slave lists.
 */
using EcEniEngine.EniGenerator;
using DraneZa;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine
{
    public class EcEniDeviceSlaveToSlave
    {
        public const string MasterSyncUnitNameS2SOneCycle = "S2SOneCycle";
        public const string MasterSyncUnitNameS2SOneCycleWithTraceData = "S2SOneCycle + Trace Data";
     

        //
        // public
        //
        public EcEniDevice Device
        {
            get;
            protected set;
        }

        public List<CopyLink> CopyLinks
        {
            get;
            protected set;
        }

        /// <summary>
        /// The entry index, subindex and alias offset are nullable, so an instance can name a PDO
        /// by its index alone.
        /// </summary>
        public class PdoInfo
        {
            public uint PdoIndex { get; set; }
            public uint? PdoEntryIndex { get; set; }
            public uint? PdoEntrySubIndex { get; set; }
            public uint? AliasOffset { get; set; }
        }

        /// <summary>
        /// One end of a link; PdoInfo is null when the configured link carried no PDO info on that
        /// side.
        /// </summary>
        public class CopyLinkEntry
        {
            public uint PhysAddress { get; set; }
            public uint BitOffset { get; set; }
            public PdoInfo PdoInfo { get; set; }
        }

        public class CopyLink
        {
            /// <summary>
            /// Reference to the configured link this record was built from; ClearLink passes it to
            /// Remove, so only records produced by Read can be cleared.
            /// </summary>
            internal EcConfigSlaveToSlaveCopyLink EcCopyLink
            {
                get;
                set;
            }

            public CopyLinkEntry Src { get; set; }
            public CopyLinkEntry Dst { get; set; }
            public uint BitSize { get; set; }
            public bool IsReadOnly { get; set; }
            public bool InCycle { get; set; }

            public override string ToString()
            {
                return String.Format("{0} (Offset={1}) -> {2} (Offset={3}) [BitSize={4}]", Src.PhysAddress, Src.BitOffset, Dst.PhysAddress, Dst.BitOffset, BitSize);
            }
        }

        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        private EcEniDeviceSlaveToSlave(EcEniDevice device)
        {
            Device = device;
            CopyLinks = new List<CopyLink>();
		}
      
        public static EcEniDeviceSlaveToSlave Create(EcEniDevice device)
        {
            // Returns null when AssertArgument flags the missing device, so callers of Create must
            // check for null.
            if (Logger.InternalError.AssertArgument(device!=null, "EcEniDeviceSlaveToSlave: device is null!")) return null;

            EcEniDeviceSlaveToSlave copyLinks = new EcEniDeviceSlaveToSlave(device);

            return copyLinks;
        }

        public bool Read()
        {
            // Cleared first so that repeated Read calls do not duplicate entries.
            CopyLinks.Clear();

            foreach (var slave in Device.Slaves)
            {

                foreach (var copyLink in slave.SlaveConfig.Settings.SlaveToSlaveCopyLinks)
                {
                    // The source address comes from the source slave's settings, while the
                    // destination is the raw DstSlavePhysAddr stored on the link.
                    CopyLinks.Add(new CopyLink
                    {
                        EcCopyLink = copyLink,
                        Src = new CopyLinkEntry
                        {
                            PhysAddress = copyLink.Src.Settings.PhysAddr,
                            BitOffset = copyLink.SrcBitOffs,
                            PdoInfo = copyLink.SrcPdoInfo != null ? new PdoInfo
                            {
                                PdoIndex = copyLink.SrcPdoInfo.PdoIndex,
                                PdoEntryIndex = copyLink.SrcPdoInfo.PdoEntryIndex,
                                PdoEntrySubIndex = copyLink.SrcPdoInfo.PdoEntrySubIndex,
                                AliasOffset = copyLink.SrcPdoInfo.AliasOffset
                            } : null
                        },
                        Dst = new CopyLinkEntry
                        {
                            PhysAddress = copyLink.DstSlavePhysAddr,
                            BitOffset = copyLink.DstBitOffs,
                            PdoInfo = copyLink.DstPdoInfo != null ? new PdoInfo
                            {
                                PdoIndex = copyLink.DstPdoInfo.PdoIndex,
                                PdoEntryIndex = copyLink.DstPdoInfo.PdoEntryIndex,
                                PdoEntrySubIndex = copyLink.DstPdoInfo.PdoEntrySubIndex,
                                AliasOffset = copyLink.DstPdoInfo.AliasOffset
                            } : null
                        },
                        BitSize = copyLink.BitSize,
                        IsReadOnly = copyLink.ReadOnly,
                        InCycle = copyLink.InCycle
                    });
                }

            }

            // There is no failure path; the result is true in every case.
            return true;
        }

        public void ApplyLinkWithAbsoluteOffsets(EcEniSlave srcSlave, EcEniSlave dstSlave, uint srcBitOffs, uint dstBitOffs, uint bitSize, bool readOnly = false, bool skipUpdateDependencies = false)
        {
            // Converts absolute offsets to offsets relative to each slave's first input (source)
            // or output (destination) variable. For example, source inputs at 96 and 104 with
            // srcBitOffs 112 give 16. With no matching variables, FirstOrDefault yields 0 and the
            // offsets pass through unchanged. Absolute offsets are expected to be at or above
            // these minimums.
            var minInputOffset = srcSlave.VariablesData.Variables.OrderBy(v=>v.Offset).Where(v => v.IsInput).Select(v=>v.Offset).FirstOrDefault();
            var minOutputOffset = dstSlave.VariablesData.Variables.OrderBy(v => v.Offset).Where(v => !v.IsInput).Select(v => v.Offset).FirstOrDefault();
            ApplyLinkWithRelativeOffsets(srcSlave, dstSlave, srcBitOffs - minInputOffset, dstBitOffs - minOutputOffset, bitSize, readOnly, skipUpdateDependencies);
        }

        public void ApplyLinkWithRelativeOffsets(EcEniSlave srcSlave, EcEniSlave dstSlave, uint srcBitOffs, uint dstBitOffs, uint bitSize, bool readOnly = false, bool skipUpdateDependencies = false)
        {
            // A root slave's links go to the device-level list instead of its own settings.
            var ecCopyLinks = srcSlave.IsRootSlave
                ? srcSlave.Device.ConfigDevice.SlaveToSlaveCopyLinks
                : srcSlave.SlaveConfig.Settings.SlaveToSlaveCopyLinks;

            // No PDO info or InCycle value is set here, so the link is located only by its bit
            // offsets.
            ecCopyLinks.Add(new EcConfigSlaveToSlaveCopyLink(srcSlave.SlaveConfig)
            {
                DstSlavePhysAddr = dstSlave.Address,
                SrcBitOffs = srcBitOffs,
                DstBitOffs = dstBitOffs,
                BitSize = bitSize,
                ReadOnly = readOnly
            });

            // skipUpdateDependencies lets a caller add several links and recompute dependencies
            // once at the end.
            if (!skipUpdateDependencies) Device.UpdateDependencies();
        }

        public void ApplyLinkWithPdoInfo(EcEniSlave srcSlave, EcEniSlave dstSlave, PdoInfo srcPdoInfo, PdoInfo dstPdoInfo, uint bitSize, bool readOnly = false, bool skipUpdateDependencies = false)
        {
            // Same as ApplyLinkWithPdoInfo2 with inCycle set to false.
            ApplyLinkWithPdoInfo2(srcSlave, dstSlave, srcPdoInfo, dstPdoInfo, bitSize, false, readOnly, skipUpdateDependencies);
        }

        public void ApplyLinkWithPdoInfo2(EcEniSlave srcSlave, EcEniSlave dstSlave, PdoInfo srcPdoInfo, PdoInfo dstPdoInfo, uint bitSize, bool inCycle, bool readOnly = false, bool skipUpdateDependencies = false)
        {
            var ecCopyLinks = srcSlave.IsRootSlave 
                ? srcSlave.Device.ConfigDevice.SlaveToSlaveCopyLinks
                : srcSlave.SlaveConfig.Settings.SlaveToSlaveCopyLinks;

            ecCopyLinks.Add(new EcConfigSlaveToSlaveCopyLink(srcSlave.SlaveConfig)
            {
                DstSlavePhysAddr = dstSlave.Address,
                SrcPdoInfo = srcPdoInfo,
                DstPdoInfo = dstPdoInfo,
                InCycle = inCycle,
                BitSize = bitSize,
                ReadOnly = readOnly
            });

            if (!skipUpdateDependencies) Device.UpdateDependencies();
        }

        public void ClearLink(CopyLink copyLink)
        {
            // The owning slave is found by the link's source address; if none matches, nothing is
            // removed and dependencies are not updated.
            var slave = Device.Slaves.FirstOrDefault(s => s.Address == copyLink.Src.PhysAddress);
            if (slave == null)
                return;

            slave.SlaveConfig.Settings.SlaveToSlaveCopyLinks.Remove(copyLink.EcCopyLink);
            Device.UpdateDependencies();
        }

        public void ClearLinks()
        {
            foreach (var slave in Device.Slaves)
            {
                // Only per-slave lists are cleared; the device-level list used for root slaves is
                // left as is.
                slave.SlaveConfig.Settings.SlaveToSlaveCopyLinks.Clear();
            }
            Device.UpdateDependencies();
        }
    }
}
