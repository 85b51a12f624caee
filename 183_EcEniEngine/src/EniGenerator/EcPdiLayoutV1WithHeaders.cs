using System.Collections.Generic;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Allocate process image from byte 0 with protocol headers,
    /// if enabled in configuration.
    /// </summary>
    internal class EcPdiLayoutV1WithHeaders : EcPdiLayoutV1
    {
        /// <summary>
        /// Set at the start of each Generate call and read by every layout hook below, so the hooks
        /// only see a meaningful value while Generate is running.
        /// </summary>
        private bool _allocateWithHeaders;

        public EcPdiLayoutV1WithHeaders(EcConfigDevice cfg)
            : base(cfg)
        {
        }

        public override bool Generate()
        {
            // True when either the protocol header flag or the VLAN tag flag is set, assuming
            // IsProcessImageLayoutFeatureSet tests for any of the combined bits.
            _allocateWithHeaders = (Configuration.Settings.IsProcessImageLayoutFeatureSet(
                EcConfigDeviceSettings.EProcessImageLayout.EWithProtocolHeaders |
                EcConfigDeviceSettings.EProcessImageLayout.EWithVlanTag));

            return base.Generate();
        }

        protected override void MakeAdminCommandsBefore()
        {
            if (_allocateWithHeaders == false)
                base.MakeAdminCommandsBefore();
            else
            {
                // Before process data commands.
                if (!(!EcEniEngineDefaults.AddDcCommandsBeforeProcessDataCommands &&
                      EcEniEngineDefaults.CompatibilityMode != EcEniEngineDefaults.ECompatibilityMode.ETwinCat2) ||
                    EcEniEngineDefaults.CompatibilityMode == EcEniEngineDefaults.ECompatibilityMode.ETwinCat3)
                {
                    // Together with the branch in MakeAdminCommandsAfter, this places the DC time
                    // and mailbox state commands exactly once, either before or after the process
                    // data. The two conditions must stay exact complements.
                    MakeCmdsDcTime();
                    AllocateDcTime();

                    MakeCmdMboxState();
                    AllocateMboxState();
                }
            }
        }

        protected override void MakeAdminCommandsAfter()
        {
            if (_allocateWithHeaders == false)
                base.MakeAdminCommandsAfter();
            else
            {
                // After process data commands.
                if (!EcEniEngineDefaults.AddDcCommandsBeforeProcessDataCommands &&
                    EcEniEngineDefaults.CompatibilityMode != EcEniEngineDefaults.ECompatibilityMode.ETwinCat2 &&
                    EcEniEngineDefaults.CompatibilityMode != EcEniEngineDefaults.ECompatibilityMode.ETwinCat3)
                {
                    // This is the exact complement of the condition in MakeAdminCommandsBefore, so
                    // the DC time and mailbox state commands are never emitted twice.
                    MakeCmdsDcTime();
                    AllocateDcTime();

                    MakeCmdMboxState();
                    AllocateMboxState();
                }

                // The DC time difference and AL status commands are always placed after the
                // process data when headers are allocated.
                MakeCmdDcTimeDiff();
                AllocateDcTimeDiff();

                MakeCmdAlStatus();
                AllocateAlStatus();
            }
        }

        /// <summary>
        /// Calculate byte offset where cyclic (process data) datagrams start.
        /// </summary>
        public override uint GetByteOffset(uint offset)
        {
            // Converts a bit offset to bytes after aligning down, then steps back 10 bytes over
            // the datagram header when headers are allocated. Example: bit offset 2000 gives 250
            // bytes, or 240 with headers. Offsets below the 10-byte header would wrap around as
            // unsigned.
            return EcPdiUtils.ByteAlignDown(offset)/8 - (uint) (_allocateWithHeaders ? 10 : 0);
        }

        /// <summary>
        /// Prepare allocation of logical address space and distribution to datagrams.
        /// </summary>
        /// <returns>size of allocated 'In' datagram</returns>
        protected override uint AllocateAndTerminateDgram(PhyBitOffsets phyBitOffsets, uint payloadBytelen)
        {
            // Passing the flag lets the In offset also reserve header space when the datagram is
            // terminated. The returned size is that of the In datagram only.
            return phyBitOffsets.In.AllocateAndTerminateDgram(payloadBytelen, _allocateWithHeaders);
        }

        /// <summary>
        /// Begin on 1536 byte boundary.
        /// </summary>
        protected override void OnFrameNew(PhyBitOffset phyBitOffset)
        {
            if (_allocateWithHeaders == false)
                return;

            if (
                Configuration.Settings.IsProcessImageLayoutFeatureSet(
                    EcConfigDeviceSettings.EProcessImageLayout.ENoFrameAlignment) == false)
            {
                // 12*1024 is a bit count, 12288 bits = 1536 bytes, so each frame starts on a
                // 1536-byte boundary, matching OnAlignProcessImage. Alignment must come before the
                // header bytes are appended so the headers sit at the start of the frame.
                phyBitOffset.Set(EcPdiUtils.AlignUp(phyBitOffset.Get(), 12*1024));
            }

            if (
                Configuration.Settings.IsProcessImageLayoutFeatureSet(
                    EcConfigDeviceSettings.EProcessImageLayout.EWithProtocolHeaders))
            {
                // Protocol headers
                phyBitOffset.Append(16*8);
            }

            if (
                Configuration.Settings.IsProcessImageLayoutFeatureSet(
                    EcConfigDeviceSettings.EProcessImageLayout.EWithVlanTag))
            {
                phyBitOffset.Append(4*8); // VLAN tag
            }
        }

        protected override void OnNewLogicalDgram(PhyBitOffset phyBitOffset, bool appendWkc)
        {
            // Base datagram header - with or without WKC.
            uint opSizeInBits = 10*8;
            // Per datagram: a 10-byte header, plus 2 bytes of working counter when one is
            // appended, giving 80 or 96 bits.
            if (appendWkc)
                // WKC
                opSizeInBits += 2*8;

            if (_allocateWithHeaders)
                phyBitOffset.Append(opSizeInBits);
        }

        protected override void OnFixedDatagram(PhyBitOffset phyBitOffset)
        {
            // 12 bytes (96 bits) are reserved for a fixed datagram, and only when headers are
            // allocated.
            uint opSizeInBits = 6*2*8; // reserved bytes.

            if (_allocateWithHeaders)
                phyBitOffset.Append(opSizeInBits);
        }

        /// <summary>
        /// Controls the base layout where the process image starts at byte offset 0.
        /// </summary>
        protected override void OnReadOffsets(EcPdoType dir, PhyBitOffsets phyBitOffsets, PhyBitOffset phyBitOffset)
        {
            // With headers, In and Out share one layout, so both directions are read together and
            // stay equal. This equality is what the assert in OnAllocateAutoGroups relies on.
            phyBitOffsets.ReadOffsets(_allocateWithHeaders ? EcPdoType.EBoth : dir, phyBitOffset);
        }

        /// <summary>
        /// Controls the base layout where the process image starts at byte offset 0.
        /// </summary>
        protected override void OnWriteOffsets(EcPdoType dir, PhyBitOffsets phyBitOffsets, PhyBitOffset phyBitOffset)
        {
            phyBitOffsets.WriteOffsets(_allocateWithHeaders ? EcPdoType.EBoth : dir, phyBitOffset);
        }

        /// <summary>
        /// Controls the base layout where the process image starts at byte offset 0.
        /// </summary>
        /// <param name="imageByteSize">Default frame size and alignment</param>
        /// <returns>Result of alignment by specific strategies</returns>
        protected override uint OnAlignProcessImage(uint imageByteSize)
        {
            if (Configuration.Settings.ProcessImageFrameAlign || _allocateWithHeaders)
            {
                // Example: a 1000-byte image is rounded up to 1536 bytes, and a 1537-byte image to
                // 3072 bytes.
                imageByteSize = EcPdiUtils.AlignUp(imageByteSize, 1536);
            }
            return imageByteSize;
        }

        /// <summary>
        /// Controls the base layout where the process image starts at byte offset 0. 
        /// </summary>
        protected override void OnAllocateAutoGroups(PhyBitOffsets phyBitOffsets)
        {
            if (_allocateWithHeaders)
            {
                // Previous allocations are aligned or process image is empty.
                System.Diagnostics.Debug.Assert(phyBitOffsets.In.Get() == phyBitOffsets.Out.Get());

                // Padding after process data to keep the readable dwords readable.
                phyBitOffsets.Append(16);
            }
        }

        protected override void AllocatePinnedGroups(List<EcSyncUnitGroup> pinnedSyncUnitGroups)
        {
            // With headers, pinned groups are left unallocated here, so they get no offsets in
            // this layout.
            if (_allocateWithHeaders)
            {
            }
            else
                base.AllocatePinnedGroups(pinnedSyncUnitGroups);
        }
    }
}
