/*
 * Groups one device across the four file kinds. Each nullable id links one device table, and DB
 * drops the row once all four are null.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class DIA_W_Device
    {
        public int Id { get; set; }
        public int? DdfDeviceId { get; set; }
        public int? EdsDeviceId { get; set; }
        public int? EsiDeviceId { get; set; }
        public int? IoddDeviceId { get; set; }
    }
}
