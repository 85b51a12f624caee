/*
 * Holds the slot limits and the index and PDO increments for a device with slots, plus the slot
 * list.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class DeviceSlot : IDeviceSlot
    {
        public DeviceSlot()
        {
        }

        public uint? MaxSlotCount { get; set; }
        public uint? MaxSlotGroupCount { get; set; }
        public uint? SlotPdoIncrement { get; set; }
        public uint? SlotGroupPdoIncrement { get; set; }
        public uint? SlotIndexIncrement { get; set; }
        public uint? SlotGroupIndexIncrement { get; set; }
        public bool DownloadModuleIdentList { get; set; }

        /// <summary>
        /// Unlike the other lists in these classes, SlotList is not created by the constructor and
        /// is null until assigned.
        /// </summary>
        public IReadOnlyList<IDeviceSlotItem> SlotList { get; set; }
    }
}
