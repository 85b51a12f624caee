using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase.Protocols.HWCONFIG.DataExchange.Dnp3
{
    /// <summary>
    /// Converts between register types and the numeric codes stored for DNP3 exchange; code 0 means
    /// D and code 1 means Io.
    /// </summary>
    public static class LocalDeviceTypeConvert
    {
        /// <summary>
        /// Maps the local device type to the corresponding Ushort.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <returns>The mapped value as a Ushort.</returns>
        public static ushort MapLocalDeviceTypeToUshort(RegisterType deviceType)
        {
            switch (deviceType)
            {
                case RegisterType.D:
                    // Map D to 0
                    return 0;
                case RegisterType.Io:
                    // Map Io to 1
                    return 1;
                // Any register type other than D or Io is stored as 0, so reading it back gives D.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Maps a Ushort value to a corresponding RegisterType.
        /// </summary>
        /// <param name="deviceType">The Ushort value to be mapped.</param>
        /// <returns>The corresponding RegisterType for the given Ushort value.</returns>
        public static RegisterType MapUshortToLocalDeviceType(ushort deviceType)
        {
            switch (deviceType)
            {
                case 0:
                    return RegisterType.D;
                case 1:
                    return RegisterType.Io;
                // Unknown codes fall back to D, the same value code 0 gives.
                default:
                    return RegisterType.D;
            }
        }

        /// <summary>
        /// Maps an unsigned short value to a Dnp3RegisterType enum.
        /// </summary>
        /// <param name="deviceType">The unsigned short value representing the device type.</param>
        /// <returns>The corresponding Dnp3RegisterType enum value.</returns>
        public static Dnp3RegisterType MapUshortToProjectLocalDeviceType(ushort deviceType)
        {
            switch (deviceType)
            {
                case 0:
                    return Dnp3RegisterType.DReceive;
                case 1:
                    return Dnp3RegisterType.D;
                // Unknown codes fall back to DReceive, the same as code 0.
                default:
                    return Dnp3RegisterType.DReceive;
            }
        }
    }
}
