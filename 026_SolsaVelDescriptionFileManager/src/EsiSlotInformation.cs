/*
 * Collects the slots of a device with device-wide optional PDO and index increments; the slot list
 * starts empty and the increments stay null until set.
 */
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Manager
{
    public class EsiSlotInformation
    {
        public EsiSlotInformation()
        {
            this.SlotList = new List<EsiDeviceSlotInfo>();
        }

        public IReadOnlyList<EsiDeviceSlotInfo> SlotList { get; set; }
        public uint? SlotPdoIncrement { get; set; }
        public uint? SlotGroupPdoIncrement { get; set; }
        public uint? SlotIndexIncrement { get; set; }
        public uint? SlotGroupIndexIncrement { get; set; }
    }
}
