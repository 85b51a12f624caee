/*
 * Holds a list of hardware items and a separate Count that starts at 0 and is not tied to
 * ItemList.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.ProjectConverter
{
    public sealed class HardwareDevice
    {
        public HardwareDevice()
        {
            this.ItemList = new List<HardwareDeviceItem>();
            this.Count = 0;
        }

        public List<HardwareDeviceItem> ItemList { get; set; }

        public int Count { get; set; }
    }
}
