/*
 * Describes a device's module slots. Counts and PDO and index increments are given at both slot
 * and slot-group level, and all are nullable.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IDeviceSlot
    {
        uint? MaxSlotCount { get; }

        uint? MaxSlotGroupCount { get; }

        uint? SlotPdoIncrement { get; }

        uint? SlotGroupPdoIncrement { get; }

        uint? SlotIndexIncrement { get; }

        uint? SlotGroupIndexIncrement { get; }

        /// <summary>
        /// true　表示此工作站支援可更換模組功能
        /// </summary>
        bool DownloadModuleIdentList { get; }

        IReadOnlyList<IDeviceSlotItem> SlotList { get; }
    }
}
