/*
 * Holds ConsumedSlot, which defaults to 0, and ConnectSlot, which stays null until set.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Width : IWidth
    {
        public ushort ConsumedSlot { get; set; }
        public ushort? ConnectSlot { get; set; }
    }
}
