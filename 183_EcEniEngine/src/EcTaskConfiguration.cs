/*
 * Data holders for a device's cyclic tasks, master sync units and slave-to-sync-unit assignments,
 * each with a ToString for display.
 */
using System;

namespace EcEniEngine
{
    class EcConfigDeviceCyclicTask
    {
        public string Comment { get; set; }

        public UInt32? CycleTime { get; set; }

        public UInt32? Priority { get; set; }

        public string TaskId { get; set; }

        public override string ToString()
        {
            // A missing cycle time is shown as 0.
            return String.Format("{0} (Id: {1}, CycleTime: {2})", TaskId, Comment, (UInt32)(CycleTime ?? 0));
        }
    }

    class EcConfigDeviceMasterSyncUnit
    {
        public UInt16 SyncUnitId { get; set; }

        public string TaskId { get; set; }

        public bool UseFixedOffsets { get; set; }

        public UInt32 InputOffset { get; set; }

        public UInt32 OutputOffset { get; set; }

        public string Name { get; set; }

        public UInt32 SortOrder { get; set; }

        public override string ToString()
        {
            // Only fixed-offset sync units print a pinned value, and that value is InputOffset;
            // OutputOffset is never shown.
            if (UseFixedOffsets) {
                return String.Format("{0} (Id: {1}, TaskId: {2}, Pinned: {3})", Name, SyncUnitId, TaskId, InputOffset);
            }
            return String.Format("{0} (Id: {1}, TaskId: {2})", Name, SyncUnitId, TaskId);
        }
    };

    class EcConfigDeviceSyncUnitPair
    {
        public UInt32 SyncUnit { get; set; }

        public UInt32 SlaveAddress { get; set; }

        public int SlaveSu { get; set; }

        public override string ToString()
        {
            // Example: slave address 1001, slave sync unit 0 and sync unit 2 give "1001:0 = 2".
            return String.Format("{0}:{1} = {2}", SlaveAddress, SlaveSu, SyncUnit);
        }
    }
}
