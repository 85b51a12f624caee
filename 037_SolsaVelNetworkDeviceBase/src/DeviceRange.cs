/*
 * Pairs input and output range details read from an IDeviceRange, both labelled "I/O" and both
 * using the same IEC representation flag.
 */
namespace SolsaVel.Network.DeviceBase
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Define.Enum;

    public sealed class DeviceRange
    {
        public DeviceRange(IDeviceRange deviceRange, bool useIecRepresentation)
        {
            // With a null source the constructor returns at once, so Input and Output both stay
            // null.
            if (deviceRange == null)
            {
                return;
            }

            this.Input = new DeviceRangeInformation("I/O", deviceRange.InputDeviceRange, useIecRepresentation);
            this.Output = new DeviceRangeInformation("I/O", deviceRange.OutputDeviceRange, useIecRepresentation);
        }

        public DeviceRangeInformation Input { get; }

        public DeviceRangeInformation Output { get; }
    }
}
