/*
 * Version of a DDF device, keyed by DeviceId. Child rows refer to its Id as VersionId.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_Version
    {
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public string FWVer { get; set; }

    }
}
