using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.DescriptionFile.Manager;


namespace PelreLin.DranoVel.Network.EtherCAT.ObjectDictionary
{
    /// <summary>
    /// Represents a slot-aware
    /// <see cref="ObjectInformation">PDO information from the device's object dictionary</see>.
    /// </summary>
    public class SlotAwareObjectInformation : ObjectInformation
    {
        /// <summary>
        /// Initializes an <see cref="SlotAwareObjectInformation"/> instance.
        /// </summary>
        /// <param name="obj"><see cref="ObjectInformation"/> to copy.</param>
        /// <param name="dependingSlotIndex">The slot at which <paramref name="obj"/> depends.</param>
        internal SlotAwareObjectInformation(ObjectInformation obj, uint? dependingSlotIndex)
        {
            // Only these four members are copied; any other state of the source ObjectInformation
            // is not carried into the slot-aware copy.
            ObjectItem = obj.ObjectItem;
            ObjectSubItem = obj.ObjectSubItem;
            DependOnSlot = obj.DependOnSlot;
            DependOnSlotGroup = obj.DependOnSlotGroup;
            // Null means a device-level object; a value is the slot whose module supplied the
            // object and whose offset was applied to its index.
            DependingSlotIndex = dependingSlotIndex;
        }


        /// <summary>
        /// Gets the slot that this object depends upon.
        /// </summary>
        public uint? DependingSlotIndex { get; }
    }
}
