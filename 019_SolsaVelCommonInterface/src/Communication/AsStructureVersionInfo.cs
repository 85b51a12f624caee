/*
 * Holds a device's firmware, hardware, serial and MAC text; the constructor calls ResetVersion, so
 * both version strings start as the off-line placeholder.
 */
namespace SolsaVel.Common.Interface.Communication
{
    public class AsStructureVersionInfo
    {
        public AsStructureVersionInfo()
        {
            ResetVersion();
        }

        public string FirmwareVersion { get; set; }

        public string HardwareVersion { get; set; }

        public string SerialNumber { get; set; }
        public string MacAddress { get; set; }

        /// <summary>
        /// Resets only the two version strings; SerialNumber and MacAddress keep whatever they
        /// already held.
        /// </summary>
        public void ResetVersion()
        {
            FirmwareVersion = "-- . -- . -- (off-line)";
            HardwareVersion = "-- . -- . -- (off-line)";
        }
    }
}
