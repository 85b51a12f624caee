/*
 * Links a device ID to an optional previous device ID and port number.
 */
namespace SolsaVel.DescriptionFile.Manager
{
    public class SubDeviceInformation
    {
        public int DiaDeviceId { get; set; }
        public int? PreviousDevice { get; set; }
        public int? PreviousPortNo { get; set; }
    }
}
