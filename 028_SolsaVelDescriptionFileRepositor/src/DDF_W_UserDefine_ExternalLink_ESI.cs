/*
 * Ties a DDF user define, by UserDefineId, to ESI vendor, product code and revision values. It is
 * deleted with that user define.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class DDF_W_UserDefine_ExternalLink_ESI
    {
        public int Id { get; set; }
        public int UserDefineId { get; set; }
        public uint VendorId { get; set; }
        public uint ProductCode { get; set; }
        public uint RevisionNo { get; set; }
    }
}
