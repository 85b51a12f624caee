/*
 * Pairs an input range with an output range, each an IDeviceRangeItem.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IDeviceRange
    {
        IDeviceRangeItem InputDeviceRange { get; }

        IDeviceRangeItem OutputDeviceRange { get; }

    }
}
