using System.Collections.Generic;

namespace SolsaVel.Network.EtherCAT.ObjectDictionary
{
    public interface IObjectDictionary
    {
        /// <summary>
        /// Get all object dictionary information in manager.
        /// </summary>
        /// <returns name="SlotAwareObjectInformation"></returns>
        IEnumerable<SlotAwareObjectInformation> All();


        /// <summary>
        /// Get all object dictionary information in main device,where slot index equals 0.
        /// </summary>
        /// <returns name="SlotAwareObjectInformation"></returns>
        IEnumerable<SlotAwareObjectInformation> Device();

        /// <summary>
        /// Get all object dictionary information in slot index.
        /// </summary>
        /// <param name="slotIndex"> Given slot id that is bigger than or equal to 0.</param>
        /// <returns></returns>
        IEnumerable<SlotAwareObjectInformation> Slot(uint slotIndex);
    }
}
