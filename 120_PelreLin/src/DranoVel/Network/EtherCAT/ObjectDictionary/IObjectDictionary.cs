/*
 * Queries object information for everything, for the device alone, or for one slot by index.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Network.EtherCAT.ObjectDictionary
{
    public interface IObjectDictionary
    {
        IEnumerable<SlotAwareObjectInformation> All();

        IEnumerable<SlotAwareObjectInformation> Device();

        IEnumerable<SlotAwareObjectInformation> Slot(uint slotIndex);
    }
}
