/*
 * Holds optional slot limits and slot and group PDO and index increments, all null when absent,
 * plus a SlotList that the constructor starts empty so callers can add slots directly.
 */
using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class Slots
    {
        public Slots()
        {
            SlotList = new List<Slot>();
        }
        public uint? MaxSlotCount { get; set; }
        public uint? MaxSlotGroupCount { get; set; }
        public uint? SlotPdoIncrement { get; set; }
        public uint? SlotGroupPdoIncrement { get; set; }
        public uint? SlotIndexIncrement { get; set; }
        public uint? SlotGroupIndexIncrement { get; set; }
        public List<Slot> SlotList { get; set; }
    }
}
