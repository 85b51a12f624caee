/*
 * A consumed slot count, plus an optional connect slot.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IWidth
    {
        ushort ConsumedSlot { get; }

        ushort? ConnectSlot { get; }
    }
}
