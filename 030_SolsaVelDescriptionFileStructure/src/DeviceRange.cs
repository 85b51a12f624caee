/*
 * Holds the input and output range items of a device. The constructor assigns neither, so both
 * stay null until they are set.
 */
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    class DeviceRange : IDeviceRange
    {
        #region Public Constructors

        public DeviceRange()
        { }

        #endregion Public Constructors

        #region Public Properties

        public IDeviceRangeItem InputDeviceRange { get; set; }

        public IDeviceRangeItem OutputDeviceRange { get; set; }

        #endregion Public Properties
    }
}
